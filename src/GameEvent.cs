/*
 * Describes one scripted scenario event: a trigger kind (EVT_ constants), an action (ACTION_
 * constants) and its parameters, plus a fired flag. The constructor sets every field, and
 * afterwards only the fired flag is reassigned, through SetFired. Parameters that an action does
 * not use are filled with the IGNORE_ values.
 */
using System;

//Stores the ingame triggered/unfired events defined happen in scenario.

public class GameEvent {

	public const int EVT_NEW_SCENARIO = 1;
	public const int EVT_KILLED = 2;
	public const int EVT_TURN_ENDED = 3;
	public const int EVT_SCENARIO_WON = 4;
	public const int EVT_SCENARIO_LOST = 5;
	public const int EVT_POOL_CONQUERED = 6;
	public const int EVT_TURN_STARTED = 7;

	public const int ACTION_NONE = 0;
	public const int ACTION_SCEN_WON = 1;
	public const int ACTION_SCEN_WON_AFTER_POSITION_REACHED = 2;
	public const int ACTION_SCEN_LOSS = 3;
	public const int ACTION_TALK = 4;
	public const int ACTION_TALK_AFTER_POSITION_REACHED = 5;
	public const int ACTION_SCEN_LOSS_AFTER_POSITION_REACHED = 6;
	public const int ACTION_SCEN_LOSS_ALL_DEFEATED = 7;

	/// <summary>
	/// Action ids are not contiguous (for example 8, 9 and 13 to 18 are unused), so code should not
	/// assume they form a range.
	/// </summary>
	public const int ACTION_SET_POOL_FLAG = 10;
    public const int ACTION_SET_POOL_FLAG_AFTER_POSITION_REACHED = 11;

    public const int ACTION_SET_ELITE_LVL_AFTER_POSITION_REACHED = 12;

	public const int ACTION_DISABLE_ALLY = 19;
	public const int ACTION_ACTIVATE_ALLY = 20;
    public const int ACTION_ACTIVATE_ENEMY_OR_NEUTRAL = 21;
	public const int ACTION_DEACTIVATE_CHAR = 22;
	public const int ACTION_SET_CURSOR = 23;
	public const int ACTION_SPAWN_RANDOM_ALLY = 25;
	public const int ACTION_SPAWN_RANDOM_ENEMY = 26;
	public const int ACTION_ACTIVATE_RANDOM_ALLY = 27;

	public const int ACTION_MARK_AS_HUNTED = 30;
	public const int ACTION_SET_COURIER_POS = 31;
	public const int ACTION_SET_HP = 32;

    public const int ACTION_DECLARE_WAR = 40;
    public const int ACTION_DECLARE_PEACE = 41;

    //0001 ITEM
    public const int ACTION_ADD_ITEM_TO_INVENTORY = 50;
public const int ACTION_EQUIP_ITEM = 51;
public const int ACTION_ADD_GOLD = 52;

    //0002 RESCUENG
    public const int ACTION_FORCE_SET = 53;

    //0003 EXT.TEAM
    public const int ACTION_ADD_HIRABLE_MERC = 54;

	public const int ACTION_HINTS = 90;
	public const int ACTION_FORCE_END_TURN = 91;
	public const int ACTION_START_NEXT_SCENARIO = 92;

    //static dummies
    public static Coord IGNORE_COORD = new Coord(0,0);
    public const int IGNORE_NUMBER = -1;
    public const string IGNORE_STRING = "";
	/// <summary>
	/// A const of an array type can only be null, so null is the only value this placeholder can
	/// have.
	/// </summary>
	public const string[,] IGNORE_DATA_ARRAY = null;

    /// <summary>
    /// The trigger kind, compared against the EVT_ constants.
    /// </summary>
    int eventType;
    /// <summary>
    /// The effect to perform, compared against the ACTION_ constants.
    /// </summary>
    int actionType;
    /// <summary>
    /// Holds the character name given to the constructor, or IGNORE_STRING when no character
    /// applies.
    /// </summary>
    string affectedChar;
    int number; //Cursor position jump destination, HP/health setting at that particular turn
    Coord coord;
    String[,] dataArray; //Conversation talk data
    /// <summary>
    /// False after construction, and changed only through SetFired.
    /// </summary>
    bool flagFired;


    /// <summary>
    /// The conversation array is stored by reference, so GetDataArray returns the same array the
    /// caller passed in.
    /// </summary>
    public GameEvent(int eventType, int actionType, string affectedChar, int number, Coord coord, String[,] conversation) {
        
		    this.eventType = eventType;
		    this.actionType = actionType;
		    this.affectedChar = affectedChar;
		    this.number = number;
		    this.coord = coord;
		    this.dataArray = conversation;	    
		    this.flagFired = false;
    }

    
    public int GetEventType() {
	    return eventType;
    } 
    public int GetActionType() {
	    return actionType;
    }
    public string GetCharName() {
	    return affectedChar;
    } 
    public int GetNumber() {
	    return number;
    } 

    public Coord GetCoord() {
	    return coord;
    } 
    public String[,] GetDataArray() {
	    return dataArray;
    }
    
    public void SetFired(bool flag) {
        flagFired = flag;
    }
    public bool IsFired() {
        return flagFired;
    }
}
