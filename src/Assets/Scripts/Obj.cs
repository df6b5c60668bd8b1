//A map object (barracks, palisade, treasure, camp points ...) on a tile of the battlefield.
public class Obj {
	public const byte OBJ_TYPE_ALLY_BARRACKS = 1;
	public const byte OBJ_TYPE_ENEMY_BARRACKS = 2;
	public const byte OBJ_TYPE_NEUTRAL_BARRACKS = 3;
	public const byte OBJ_TYPE_ALLY_PALISADE = 4;
	public const byte OBJ_TYPE_ENEMY_PALISADE = 5;
	public const byte TYPE_TREASURE = 6;
	public const byte OBJ_TYPE_CHEST = 7;
	public const byte OBJ_TYPE_MARKER = 8;
	public const byte OBJ_TYPE_MARKER_ENEMY = 9;
	public const byte OBJ_TYPE_MESSAGE_POINT = 10;
	public const byte OBJ_TYPE_STANDS = 11;
	public const byte OBJ_TYPE_DECISION_POINT = 20;
	public const byte OBJ_TYPE_LOAD_GAME = 21;
	public const byte OBJ_TYPE_SAVE_GAME = 22;
	public const byte OBJ_TYPE_OPTIONS = 23;

	/// <summary>
	/// Type is the only field that changes after construction, through SetType;
	/// ObjList.SwitchFaction uses it to swap ally and enemy.
	/// </summary>
	private byte type;
	private string info;
	private int x;
	private int y;

	public Obj(byte type, string info, int x, int y) {
		this.type = type;
		this.info = info;
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Declared with new, so it hides object.GetType. A call through an Obj-typed reference gets
	/// this byte, but a call through an object-typed reference returns the runtime Type.
	/// </summary>
	public new byte GetType() {
		return type;
	}

	public void SetType(byte type) {
		this.type = type;
	}

	//treasure: "G<gold>", "R" (random) or "<item type>#<item lvl>"
	public string GetInfo() {
		return info;
	}

	public int GetX() {
		return x;
	}

	public int GetY() {
		return y;
	}

	/// <summary>
	/// Builds a new Coord on each call, so changing the result does not move the object.
	/// </summary>
	public Coord GetXY() {
		return new Coord(x, y);
	}
}
