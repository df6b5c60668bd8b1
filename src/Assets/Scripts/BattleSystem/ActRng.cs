//Action ranges by range type: the tiles a character or SPM can reach from its position.
//Distances count steps without diagonals (see Coord.GetDistance).
public class ActRng {
	private const int SELF = 0;				// the actor's own tile
	private const int MELEE = 1;				// adjacent tiles
	private const int ADJACENT_FIELD = 2;	// adjacent tiles (calling onto a free field)
	private const int SPELL = 3;				// up to 3 tiles, the actor's tile included
	private const int SHOT = 4;				// 2 to 4 tiles
	private const int REACH = 5;				// 1 to 2 tiles
	private const int SHORT_SHOT = 10;		// 2 to 3 tiles
	private const int ROW = 11;				// 1 to 4 tiles in a straight row or column

	public static int GetMaxRange(int rangeType) {
		switch (rangeType) {
			case MELEE:
			case ADJACENT_FIELD:
				return 1;
			case SPELL:
			case SHORT_SHOT:
				return 3;
			case SHOT:
			case ROW:
				return 4;
			case REACH:
				return 2;
			default:
				return 0;
		}
	}

	private static int GetMinRange(int rangeType) {
		switch (rangeType) {
			case MELEE:
			case ADJACENT_FIELD:
			case REACH:
			case ROW:
				return 1;
			case SHOT:
			case SHORT_SHOT:
				return 2;
			default:
				return 0;
		}
	}

	public static bool IsInRange(Coord from, Coord to, int rangeType) {
		int dx = to.GetX() - from.GetX();
		int dy = to.GetY() - from.GetY();
		return IsInPattern(dx, dy, rangeType);
	}

	private static bool IsInPattern(int dx, int dy, int rangeType) {
		if (rangeType == ROW && dx != 0 && dy != 0) {
			return false;
		}
		if (rangeType != SELF && GetMaxRange(rangeType) == 0) {
			return false;
		}
		int dist = System.Math.Abs(dx) + System.Math.Abs(dy);
		return dist >= GetMinRange(rangeType) && dist <= GetMaxRange(rangeType);
	}

	/// <summary>
	/// The offsets {x, y} of all tiles in range, relative to the actor.
	/// </summary>
	public static int[,] GetRangePattern(int rangeType) {
		int max = GetMaxRange(rangeType);
		System.Collections.Generic.List<int> offsets = new System.Collections.Generic.List<int>();
		for (int dy = -max; dy <= max; dy++) {
			for (int dx = -max; dx <= max; dx++) {
				if (IsInPattern(dx, dy, rangeType)) {
					offsets.Add(dx);
					offsets.Add(dy);
				}
			}
		}
		int[,] pattern = new int[offsets.Count / 2, 2];
		for (int i = 0; i < offsets.Count / 2; i++) {
			pattern[i, 0] = offsets[i * 2];
			pattern[i, 1] = offsets[i * 2 + 1];
		}
		return pattern;
	}
}
