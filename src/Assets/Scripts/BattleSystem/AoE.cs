//Areas of effect by aoe type: the tiles an SPM hits around its target tile.
public class AoE {

	// the target tile only
	private static int[,] PATTERN_SINGLE = { {0, 0} };

	// the target tile and its 4 neighbours
	private static int[,] PATTERN_CROSS = { {0, 0}, {0, -1}, {1, 0}, {0, 1}, {-1, 0} };

	// 3x3 square around the target tile
	private static int[,] PATTERN_SQUARE = {
		{-1, -1}, {0, -1}, {1, -1},
		{-1, 0}, {0, 0}, {1, 0},
		{-1, 1}, {0, 1}, {1, 1}
	};

	// the target tile and its 4 diagonal neighbours
	private static int[,] PATTERN_DIAGONALS = { {0, 0}, {-1, -1}, {1, -1}, {-1, 1}, {1, 1} };

	// the 8 tiles around the target tile, without the target tile
	private static int[,] PATTERN_RING = {
		{-1, -1}, {0, -1}, {1, -1},
		{-1, 0}, {1, 0},
		{-1, 1}, {0, 1}, {1, 1}
	};

	/// <summary>
	/// The offsets {x, y} of the affected tiles, relative to the target tile.
	/// </summary>
	public static int[,] GetPattern(int aoeType) {
		switch (aoeType) {
			case 2:
				return PATTERN_CROSS;
			case 3:
				return PATTERN_SQUARE;
			case 4:
				return PATTERN_DIAGONALS;
			case 5:
				return PATTERN_RING;
			default:
				return PATTERN_SINGLE;
		}
	}

	public static CoordList GetAreaEffectCoords(Coord c, int aoeType) {
		int[,] pattern = GetPattern(aoeType);
		CoordList coords = new CoordList();
		for (int i = 0; i < pattern.GetLength(0); i++) {
			coords.Add(new Coord(c.GetX() + pattern[i, 0], c.GetY() + pattern[i, 1]));
		}
		return coords;
	}
}
