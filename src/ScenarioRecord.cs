/// <summary>
/// Holds one scenario's data from the campaign file plus an accomplished flag that starts false.
/// availableAfterId names the scenario whose completion unlocks this one, and x and y become its
/// map coordinate.
/// </summary>
public class ScenarioRecord {
	
	public const int TYPE_MAIN_STORY = 0;
	public const int TYPE_BONUS_ONCE = 1;
	public const int TYPE_BONUS_REPEAT = 2;
	
	public int id;
	public int availableAfterId;
	public string title;
	public int level;
	public bool flagAccomplished;
	public int type; //Scenario type; normal/optional/bonus...401
	public Coord mapCoord; //Coord on continent for campaign theme 403
	
	public ScenarioRecord(int id, int availableAfterId, string title, int level, int type, int x, int y) {
		this.id = id;
		this.availableAfterId = availableAfterId;
		this.title = title;
		this.level = level;
		this.flagAccomplished = false;
		this.type = type;
		this.mapCoord = new Coord(x,y);
	}
}
