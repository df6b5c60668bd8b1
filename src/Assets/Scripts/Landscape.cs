/// <summary>
/// Static tables of booleans, one table per landscape kind, where each entry marks an index as
/// walkable or not. The tables differ in length: 56 for grass, 48 for town, 32 for cave and
/// dungeon, 16 for forest and 24 for swamp. An index is valid only below its own table's length.
/// LandscapeType supplies byte codes for the kinds, with 0 as NULL.
/// </summary>
public class Landscape
{
    public Landscape()
    {
    }

    /// <summary>
    /// Written seven to a row, so an index is row * 7 + column; index 10 is the fourth entry of the
    /// second row and is true.
    /// </summary>
    public static bool[] WALKABLE_GRASS = {
        true,  true,  true,  true,  true,  true,  true,
        false, false, false, true,  false, true,  true,
        true,  true,  false, false, true,  true,  true,
        true,  true,  true,  true,  true,  true,  true,
        true,  true,  true,  true, false, true, false,
        false, false, false, true, false, false, false,
        false, false, false, true, true, false, false,
        false, true,  true,  true,  true,  false, false,
    };

    /// <summary>
    /// The last row holds six entries, which brings the total to 48.
    /// </summary>
    public static bool[] WALKABLE_TOWN = {
         true,  true,  true,  true,  true,  true, false,
        false, false,  true, false, false, false,  true,
        false, false, false,  true,  true,  true,  true,
        false, false, false, false,  true,  true,  true,
         true, false, false, false,  true, false, false,
        false, false, false,  true, false, false, false,
        false, false, false, false, false, false,
    };

    public static bool[] WALKABLE_CAVE = {
        false,  true,  true,  true, false, false, false,
        false, false, false, false,  true,  true, false,
        false, false,  true,  true,  true, false,  true,
        true, false,  true,  true, false, false,  true,
        true, false, false, false
    };

    public static bool[] WALKABLE_DUNGEON = {
        false,  true,  true,  true,  true,  true, false,
        false,  true, false, false, false, false, false,
        false, false, false,  true, false, false,  true,
        true, false, false,  true, false, false,  true,
        true,  true,  true, false
    };

    public static bool[] WALKABLE_FOREST = {
        true, true, true, true, true, false, false,
        false, false,  true, false, false, true, false,
        false, false
    };

    /// <summary>
    /// The last row holds ten entries, which brings the total to 24.
    /// </summary>
    public static bool[] WALKABLE_SWAMP = {
        true,  true,  true,  true,  true, false, false,
        false, false,  true, false, false, false, false,
        false, false, false, false, true, true, true, true, true, true
    };
}

/// <summary>
/// Byte codes for the landscape kinds; GRASS_SNOW and UNDERGROUND_TOWN have no table of their own
/// in Landscape.
/// </summary>
public class LandscapeType
{
    public const byte NULL = 0;
    public const byte GRASS = 1;
    public const byte CAVE = 2;
    public const byte TOWN = 3;
    public const byte DUNGEON = 4;
    public const byte FOREST = 5;
    public const byte SWAMP = 6;
    public const byte GRASS_SNOW = 7;
    public const byte UNDERGROUND_TOWN = 8;
}
