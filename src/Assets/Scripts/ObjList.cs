/*
 * Keeps the scenario's map objects in insertion order. Objects created through Add(type, info, x,
 * y) also get a factory-made GridSprite, keyed by the Obj reference. Tile lookups scan the list
 * linearly. SwitchFaction rewrites an object's type and UpdateFrame then re-picks the sprite
 * frame, so the frame follows the type. Remove and Clear destroy sprites together with list
 * entries; objects added with Add(Obj) have no sprite entry and are skipped by the frame and
 * destroy steps.
 */
using System.Collections;
using System.Collections.Generic;

//The map objects of the scenario; each one added by type shows as a sprite on the battlefield.
public class ObjList {
	public const int ACTION_DECISION_POINT_NEXT_SCEN_OR_DISPLAY_ALLY = Obj.OBJ_TYPE_DECISION_POINT;

	// barracks and palisades show their faction by frame
	private static int[] FRAME_SEQUENCE_ALLY = new int[] { 0 };
	private static int[] FRAME_SEQUENCE_ENEMY = new int[] { 1 };
	private static int[] FRAME_SEQUENCE_NEUTRAL = new int[] { 2 };

	private SystemRegistry mReg;
	private FlexList objList;
	/// <summary>
	/// Obj keeps default reference equality, so a key matches only the exact Obj instance; another
	/// Obj with the same values finds no sprite.
	/// </summary>
	private Dictionary<Obj, GridSprite> sprites;

	public ObjList(SystemRegistry reg) {
		this.mReg = reg;
		this.objList = new FlexList();
		this.sprites = new Dictionary<Obj, GridSprite>();
	}

	//adds an object to the list only (no sprite)
	public void Add(Obj o) {
		objList.Add(o);
	}

	//adds a new object of the given type and shows it on the battlefield
	public void Add(byte type, string info, int x, int y) {
		Obj o = new Obj(type, info, x, y);
		objList.Add(o);
		GridSprite sprite = mReg.factory.CreateObject(mReg, GetGOType(type));
		sprite.SetXY(x, y);
		// Stored before UpdateFrame, which looks the sprite up in this dictionary to set the
		// faction frame.
		sprites[o] = sprite;
		UpdateFrame(o);
	}

	public void Remove(Obj o) {
		objList.Remove(o);
		DestroySprite(o);
	}

	public void Clear() {
		// Sprites are destroyed while the list still holds every object; clearing the list first
		// would leave them on the battlefield.
		for (int i = 0; i < objList.Count; i++) {
			DestroySprite((Obj)objList[i]);
		}
		objList.Clear();
		sprites.Clear();
	}

	public int GetSize() {
		return objList.Count;
	}

	public IEnumerator GetEnumerator() {
		return objList.GetEnumerator();
	}

	/// <summary>
	/// Returns the first object on the tile in insertion order, or null; other objects on the same
	/// tile are not reached.
	/// </summary>
	public Obj Get(int x, int y) {
		for (int i = 0; i < objList.Count; i++) {
			Obj o = (Obj)objList[i];
			if (o.GetX() == x && o.GetY() == y) {
				return o;
			}
		}
		return null;
	}

	public bool IsType(int type, int x, int y) {
		for (int i = 0; i < objList.Count; i++) {
			Obj o = (Obj)objList[i];
			if (o.GetType() == type && o.GetX() == x && o.GetY() == y) {
				return true;
			}
		}
		return false;
	}

	public bool IsAllyBarracks(int x, int y) {
		return IsType(Obj.OBJ_TYPE_ALLY_BARRACKS, x, y);
	}

	public bool IsEnemyBarracks(int x, int y) {
		return IsType(Obj.OBJ_TYPE_ENEMY_BARRACKS, x, y);
	}

	public bool IsBarracks(int x, int y) {
		return IsAllyBarracks(x, y) || IsEnemyBarracks(x, y) || IsType(Obj.OBJ_TYPE_NEUTRAL_BARRACKS, x, y);
	}

	public bool IsAllyPalisade(int x, int y) {
		return IsType(Obj.OBJ_TYPE_ALLY_PALISADE, x, y);
	}

	public bool IsEnemyPalisade(int x, int y) {
		return IsType(Obj.OBJ_TYPE_ENEMY_PALISADE, x, y);
	}

	public bool IsPalisade(int x, int y) {
		return IsAllyPalisade(x, y) || IsEnemyPalisade(x, y);
	}

	public bool IsDecisionPoint(int x, int y) {
		return IsType(Obj.OBJ_TYPE_DECISION_POINT, x, y);
	}

	public bool IsLoadGame(int x, int y) {
		return IsType(Obj.OBJ_TYPE_LOAD_GAME, x, y);
	}

	public bool IsSaveGame(int x, int y) {
		return IsType(Obj.OBJ_TYPE_SAVE_GAME, x, y);
	}

	public bool IsOptions(int x, int y) {
		return IsType(Obj.OBJ_TYPE_OPTIONS, x, y);
	}

	public CoordList GetCoords(int type) {
		CoordList coords = new CoordList();
		for (int i = 0; i < objList.Count; i++) {
			Obj o = (Obj)objList[i];
			if (o.GetType() == type) {
				coords.Add(o.GetXY());
			}
		}
		return coords;
	}

	/// <summary>
	/// GetCoords returns a fresh list, so RemoveOccupied drops tiles where reg.charList finds a
	/// character without touching the objects.
	/// </summary>
	public CoordList GetCoordsUnoccupied(int type) {
		CoordList coords = GetCoords(type);
		coords.RemoveOccupied(mReg);
		return coords;
	}

	//the barracks or palisade at x, y changes hands between allies and enemies
	public void SwitchFaction(int x, int y) {
		// Checks every object on the tile, so several objects there each switch; neutral barracks
		// and all other types stay unchanged.
		for (int i = 0; i < objList.Count; i++) {
			Obj o = (Obj)objList[i];
			if (o.GetX() != x || o.GetY() != y) {
				continue;
			}
			switch (o.GetType()) {
				case Obj.OBJ_TYPE_ALLY_BARRACKS:
					o.SetType(Obj.OBJ_TYPE_ENEMY_BARRACKS);
					break;
				case Obj.OBJ_TYPE_ENEMY_BARRACKS:
					o.SetType(Obj.OBJ_TYPE_ALLY_BARRACKS);
					break;
				case Obj.OBJ_TYPE_ALLY_PALISADE:
					o.SetType(Obj.OBJ_TYPE_ENEMY_PALISADE);
					break;
				case Obj.OBJ_TYPE_ENEMY_PALISADE:
					o.SetType(Obj.OBJ_TYPE_ALLY_PALISADE);
					break;
				default:
					// Skips UpdateFrame for types that did not change.
					continue;
			}
			UpdateFrame(o);
		}
	}

	/// <summary>
	/// Maps an object type to the sprite kind for mReg.factory.CreateObject; for example type 7
	/// (chest) and any unlisted type give GOType.TREASURE.
	/// </summary>
	private static byte GetGOType(byte type) {
		switch (type) {
			case Obj.OBJ_TYPE_ALLY_BARRACKS:
			case Obj.OBJ_TYPE_ENEMY_BARRACKS:
			case Obj.OBJ_TYPE_NEUTRAL_BARRACKS:
				return GOType.RECRUITMENT_POST;
			case Obj.OBJ_TYPE_ALLY_PALISADE:
			case Obj.OBJ_TYPE_ENEMY_PALISADE:
				return GOType.PALISADE;
			case Obj.OBJ_TYPE_STANDS:
				return GOType.PALISADE_NO_PASS;
			case Obj.OBJ_TYPE_MARKER:
				return GOType.MARKER;
			case Obj.OBJ_TYPE_MARKER_ENEMY:
				return GOType.MARKER_ENEMY;
			case Obj.OBJ_TYPE_MESSAGE_POINT:
				return GOType.MESSAGE_POINT;
			case Obj.OBJ_TYPE_DECISION_POINT:
				return GOType.DECISION_POINT;
			case Obj.OBJ_TYPE_LOAD_GAME:
				return GOType.LOAD_GAME;
			case Obj.OBJ_TYPE_SAVE_GAME:
				return GOType.SAVE_GAME;
			case Obj.OBJ_TYPE_OPTIONS:
				return GOType.OPTIONS;
			case Obj.TYPE_TREASURE:
			case Obj.OBJ_TYPE_CHEST:
			default:
				return GOType.TREASURE;
		}
	}

	private void UpdateFrame(Obj o) {
		GridSprite sprite;
		// Objects added without a sprite, or whose stored sprite is null, are left alone.
		if (!sprites.TryGetValue(o, out sprite) || sprite == null) {
			return;
		}
		// Only barracks and palisades get a frame sequence here; sprites of other kinds are not
		// touched.
		switch (o.GetType()) {
			case Obj.OBJ_TYPE_ALLY_BARRACKS:
			case Obj.OBJ_TYPE_ALLY_PALISADE:
				sprite.SetFrameSequence(FRAME_SEQUENCE_ALLY);
				break;
			case Obj.OBJ_TYPE_ENEMY_BARRACKS:
			case Obj.OBJ_TYPE_ENEMY_PALISADE:
				sprite.SetFrameSequence(FRAME_SEQUENCE_ENEMY);
				break;
			case Obj.OBJ_TYPE_NEUTRAL_BARRACKS:
				sprite.SetFrameSequence(FRAME_SEQUENCE_NEUTRAL);
				break;
		}
	}

	private void DestroySprite(Obj o) {
		GridSprite sprite;
		if (!sprites.TryGetValue(o, out sprite)) {
			return;
		}
		// The entry is removed even when the sprite is null, so no stale key stays in the
		// dictionary.
		sprites.Remove(o);
		if (sprite != null) {
			sprite.Destroy();
		}
	}
}
