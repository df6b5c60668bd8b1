/*
 * Defines the three faction ids and decides hostility between them. Ally and enemy are always at
 * war, and a faction is never at war with itself. Neutral's stance toward each side is held in two
 * static flags set by the Declare methods.
 */
using System;

public class Faction {

    public const int ALLY = 0;
    public const int ENEMY = 1;
    public const int NEUTRAL = 2;

    //only function-equal, no meaning
    static bool flagWarNeutralAlly;

    static bool flagWarNeutralEnemy = false; //initialize to avoid sweeping everywhere...
    public static void DeclareWarNeutralEnemy(bool flag) { flagWarNeutralEnemy = flag; }
    public static bool IsWarNeutralEnemy() { return flagWarNeutralEnemy; }

    public static void DeclareWarNeutralAlly(bool flag) { flagWarNeutralAlly = flag; }
    public static bool IsWarNeutralAlly() { return flagWarNeutralAlly; }

    public static String GetName (int factionId) {
	
	    if (factionId == ALLY) {
		    return "ALLY";
	    } else if (factionId == ENEMY) {
		    return "ENEMY";
	    } else {
            return "NEUTRAL";
        }
    }
	
	public static int GetColor(int factionId){
		if (factionId == ALLY){
			return GameConfiguration.COLOR_BLUE;
		}else if (factionId == ENEMY){ 
			return GameConfiguration.COLOR_RED;
		}else {
			return GameConfiguration.COLOR_TEXT;
		}
	}

	//called to check the faction relationships 
	public static bool IsWarBetween (int faction1, int faction2) {

        // The table is rebuilt on each call so it reflects the current flags. Rows and columns are
        // faction ids, so IsWarBetween(NEUTRAL, ENEMY) reads row 2, column 1.
        bool[][] tbl = new bool[][] { 
            new bool[] {false, true, IsWarNeutralAlly()},
            new bool[] {true, false, IsWarNeutralEnemy()},
            new bool[] { IsWarNeutralAlly(), IsWarNeutralEnemy(), false} };
        return tbl[faction1][faction2];
	}
	
}
