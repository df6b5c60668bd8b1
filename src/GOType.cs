//The kinds of map object sprites PrefabFactory.CreateObject makes.
public class GOType {
	/// <summary>
	/// ObjList.GetGOType maps barracks of every faction here; the faction shows by sprite frame
	/// instead.
	/// </summary>
	public const byte RECRUITMENT_POST = 1;
	public const byte PALISADE = 2;
	/// <summary>
	/// ObjList.GetGOType gives this to Obj.OBJ_TYPE_STANDS.
	/// </summary>
	public const byte PALISADE_NO_PASS = 3;
	public const byte TREASURE = 4;
	public const byte MARKER = 5;
	public const byte MARKER_ENEMY = 6;
	public const byte MESSAGE_POINT = 7;
	public const byte DECISION_POINT = 8;
	public const byte LOAD_GAME = 9;
	public const byte SAVE_GAME = 10;
	public const byte OPTIONS = 11;
}
