/*
 * Tests board rules without a running scene: step distance, action range types and their patterns,
 * area-of-effect shapes, walking paths around walls and occupied tiles, map object queries and
 * side switching, and handing out unique names. CreateRegistry wires a minimal registry by hand
 * from a battlefield object, a prefab factory with sprite templates and a grass tile grid built
 * from the given tile images. ObjList and EngineCharacter then work on that registry, and the path
 * and object tests use it. Coordinates are 1-based: column 3 of WALLED_MAP is x = 3.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests
{
	// grass tileset: image 1 can be walked on, image 8 can't (Landscape.WALKABLE_GRASS)
	private const int FREE = 1;
	private const int WALL = 8;

	// 5 x 5 grass map with a wall in column 3, rows 2 to 4
	private static int[,] WALLED_MAP = {
		{ FREE, FREE, FREE, FREE, FREE },
		{ FREE, FREE, WALL, FREE, FREE },
		{ FREE, FREE, WALL, FREE, FREE },
		{ FREE, FREE, WALL, FREE, FREE },
		{ FREE, FREE, FREE, FREE, FREE },
	};

	/// <summary>
	/// The template carries a mesh filter, a renderer and the component T, so the factory has every
	/// part a map-object sprite needs.
	/// </summary>
	private static GameObject CreateSpriteTemplate<T>(string name) where T : Component
	{
		GameObject template = new GameObject(name);
		template.AddComponent<MeshFilter>();
		template.AddComponent<MeshRenderer>();
		template.AddComponent<T>();
		return template;
	}

	// the registry as GameController wires it: battlefield, prefab factory, tile grid, lists
	private static SystemRegistry CreateRegistry(int[,] tiles)
	{
		SystemRegistry reg = new SystemRegistry();
		reg.battlefield = new GameObject("Battlefield");
		reg.factory = new GameObject("PrefabFactory").AddComponent<PrefabFactory>();

		GameObject tileGrass = new GameObject("tileGrass");
		TileGrid grassGrid = tileGrass.AddComponent<TileGrid>();
		// A 448 x 512 texture split into 7 columns and 8 rows gives 64 x 64-pixel tile images.
		grassGrid.tilesetMaterial = new Material();
		grassGrid.tilesetMaterial.mainTexture = new Texture2D(448, 512);
		grassGrid.tilesetColsCount = 7;
		grassGrid.tilesetRowsCount = 8;
		reg.factory.tileGrass = tileGrass;
		reg.factory.objBarracks = CreateSpriteTemplate<GridSprite>("objBarracks");
		reg.factory.objPalisades = CreateSpriteTemplate<GridSprite>("objPalisades");
		reg.factory.objTreasure = CreateSpriteTemplate<GridSprite>("objTreasure");
		reg.factory.objDecisionPoint = CreateSpriteTemplate<GridSprite>("objDecisionPoint");

		reg.charList = new CharList(reg);
		reg.objList = new ObjList(reg);
		reg.tileGrid = reg.factory.CreateTileGrid(reg, LandscapeType.GRASS, tiles);
		reg.ce = new EngineCharacter(reg);
		return reg;
	}

	[Fact]
	public void DistanceCountsStepsWithoutDiagonals()
	{
		// Distance is |dx| + |dy|; from (1,1) to (5,4) that is 4 + 3 = 7.
		Assert.Equal(0, new Coord(3, 3).GetDistance(3, 3));
		Assert.Equal(1, new Coord(3, 3).GetDistance(new Coord(3, 4)));
		Assert.Equal(2, new Coord(3, 3).GetDistance(new Coord(4, 4)));
		Assert.Equal(7, new Coord(1, 1).GetDistance(new Coord(5, 4)));
	}

	[Fact]
	public void RangeTypesReachTheirTiles()
	{
		Coord actor = new Coord(5, 5);

		// 0: the actor's own tile only
		Assert.True(ActRng.IsInRange(actor, new Coord(5, 5), 0));
		Assert.False(ActRng.IsInRange(actor, new Coord(5, 6), 0));

		// 1: melee, the 4 adjacent tiles
		Assert.True(ActRng.IsInRange(actor, new Coord(6, 5), 1));
		Assert.False(ActRng.IsInRange(actor, new Coord(6, 6), 1));
		Assert.False(ActRng.IsInRange(actor, new Coord(5, 5), 1));
		Assert.Equal(4, ActRng.GetRangePattern(1).GetLength(0));

		// 4: a shot reaches 2 to 4 tiles, not the adjacent ones
		Assert.True(ActRng.IsInRange(actor, new Coord(7, 7), 4));
		Assert.True(ActRng.IsInRange(actor, new Coord(5, 1), 4));
		Assert.False(ActRng.IsInRange(actor, new Coord(5, 6), 4));
		Assert.False(ActRng.IsInRange(actor, new Coord(8, 7), 4));
		Assert.Equal(4, ActRng.GetMaxRange(4));

		// 3: spells up to 3 tiles, the caster's own tile included
		Assert.True(ActRng.IsInRange(actor, actor, 3));
		Assert.True(ActRng.IsInRange(actor, new Coord(7, 6), 3));

		// 11: a charge along a row or column only
		Assert.True(ActRng.IsInRange(actor, new Coord(5, 8), 11));
		Assert.False(ActRng.IsInRange(actor, new Coord(6, 7), 11));
	}

	[Fact]
	public void RangePatternHoldsExactlyTheTilesInRange()
	{
		// Range types 6 to 9 are not checked.
		foreach (int rangeType in new int[] { 0, 1, 2, 3, 4, 5, 10, 11 }) {
			int[,] pattern = ActRng.GetRangePattern(rangeType);
			int max = ActRng.GetMaxRange(rangeType);
			int inRange = 0;
			// Counts the in-range tiles in the square of side 2 * max + 1 around the origin. The
			// pattern must have that many entries, each of them in range; for type 1 the 3 x 3
			// square holds 4 such tiles.
			for (int dx = -max; dx <= max; dx++) {
				for (int dy = -max; dy <= max; dy++) {
					if (ActRng.IsInRange(new Coord(0, 0), new Coord(dx, dy), rangeType)) {
						inRange++;
					}
				}
			}
			Assert.Equal(inRange, pattern.GetLength(0));
			for (int i = 0; i < pattern.GetLength(0); i++) {
				Assert.True(ActRng.IsInRange(new Coord(0, 0), new Coord(pattern[i, 0], pattern[i, 1]), rangeType));
			}
		}
	}

	[Fact]
	public void AreaOfEffectCoversItsTiles()
	{
		Coord target = new Coord(4, 4);

		// Area types as asserted: 1 is the target alone, 2 a 5-tile cross, 3 a 9-tile square, and
		// 5 an 8-tile ring.
		CoordList single = AoE.GetAreaEffectCoords(target, 1);
		Assert.Equal(1, single.GetSize());
		Assert.True(single.ContainsContent(target));

		CoordList cross = AoE.GetAreaEffectCoords(target, 2);
		Assert.Equal(5, cross.GetSize());
		Assert.True(cross.ContainsContent(4, 3) && cross.ContainsContent(5, 4) && cross.ContainsContent(4, 5) && cross.ContainsContent(3, 4));
		Assert.False(cross.ContainsContent(5, 5));

		CoordList square = AoE.GetAreaEffectCoords(target, 3);
		Assert.Equal(9, square.GetSize());
		Assert.True(square.ContainsContent(3, 3) && square.ContainsContent(5, 5));

		// the ring around the actor leaves the actor out
		CoordList ring = AoE.GetAreaEffectCoords(target, 5);
		Assert.Equal(8, ring.GetSize());
		Assert.False(ring.ContainsContent(target));

		Assert.Equal(AoE.GetPattern(3).GetLength(0), square.GetSize());
	}

	[Fact]
	public void WalkingPathGoesAroundBlockedAndOccupiedTiles()
	{
		SystemRegistry reg = CreateRegistry(WALLED_MAP);
		Coord from = new Coord(2, 3);
		Coord to = new Coord(4, 3);

		// The start and the walls are excluded from the free tiles; (3,3) lies inside the wall.
		CoordList free = reg.ce.GetUnoccupiedPositionsInWalkingDistance(from, 6);
		Assert.False(free.ContainsContent(3, 3));

		CoordList path = free.GetWalkingPath(from, to, 6);
		Assert.NotNull(path);
		// The path leaves out the start and ends on the target: (2,2), (2,1), (3,1), (4,1), (4,2),
		// (4,3) is 6 steps, which is why a range of 5 gives null.
		Assert.Equal(6, path.GetSize());
		Assert.Equal(to, path.GetLast());
		Coord prev = from;
		foreach (Coord step in path) {
			Assert.Equal(1, prev.GetDistance(step));
			Assert.True(reg.tileGrid.IsWalkable(step.GetX(), step.GetY()));
			prev = step;
		}

		// too short a range for the way around
		Assert.Null(free.GetWalkingPath(from, to, 5));

		// a character on the upper gap: the path takes the lower one
		free.Remove(new Coord(3, 1));
		// The lower route (2,4), (2,5), (3,5), (4,5), (4,4), (4,3) is also 6 steps, so range 6
		// still reaches the target.
		path = free.GetWalkingPath(from, to, 6);
		Assert.NotNull(path);
		Assert.True(path.ContainsContent(3, 5));
		Assert.False(path.ContainsContent(3, 1));

		// both gaps taken: no way at all
		free.Remove(new Coord(3, 5));
		Assert.Null(free.GetWalkingPath(from, to, -1));
	}

	[Fact]
	public void MapObjectsAnswerTheirQueries()
	{
		SystemRegistry reg = CreateRegistry(WALLED_MAP);
		ObjList objs = reg.objList;
		objs.Add(Obj.OBJ_TYPE_ALLY_BARRACKS, "", 1, 1);
		objs.Add(Obj.OBJ_TYPE_ENEMY_BARRACKS, "", 5, 5);
		objs.Add(Obj.OBJ_TYPE_ENEMY_PALISADE, "", 5, 1);
		objs.Add(Obj.TYPE_TREASURE, "G50", 1, 5);
		objs.Add(Obj.OBJ_TYPE_DECISION_POINT, "", 2, 2);

		Assert.Equal(5, objs.GetSize());
		Assert.True(objs.IsAllyBarracks(1, 1) && objs.IsBarracks(1, 1));
		Assert.True(objs.IsEnemyBarracks(5, 5) && !objs.IsAllyBarracks(5, 5));
		Assert.True(objs.IsEnemyPalisade(5, 1) && objs.IsPalisade(5, 1) && !objs.IsBarracks(5, 1));
		Assert.True(objs.IsDecisionPoint(2, 2));
		Assert.True(objs.IsType(ObjList.ACTION_DECISION_POINT_NEXT_SCEN_OR_DISPLAY_ALLY, 2, 2));
		Assert.False(objs.IsBarracks(3, 3));
		Assert.Equal("G50", objs.Get(1, 5).GetInfo());
		Assert.Null(objs.Get(3, 3));

		Assert.Equal(new Coord(5, 5), objs.GetCoords(2).GetFirst());
		// No characters are placed, so the one ally barracks counts as unoccupied.
		Assert.Equal(1, objs.GetCoordsUnoccupied(1).GetSize());

		// a captured barracks changes sides; so does a palisade
		objs.SwitchFaction(5, 5);
		objs.SwitchFaction(5, 1);
		// The captured enemy barracks joins the ally barracks at (1,1), making 2.
		Assert.Equal(2, objs.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS).GetSize());
		Assert.Equal(0, objs.GetCoords(Obj.OBJ_TYPE_ENEMY_BARRACKS).GetSize());
		Assert.True(objs.IsAllyPalisade(5, 1));

		objs.Remove(objs.Get(1, 5));
		Assert.Equal(4, objs.GetSize());
		objs.Clear();
		Assert.Equal(0, objs.GetSize());
	}

	[Fact]
	public void MapObjectsShowOnTheirTiles()
	{
		SystemRegistry reg = CreateRegistry(WALLED_MAP);
		// The count taken before Add is the index the new object's child takes, provided Add
		// appends the sprite under the battlefield.
		int before = reg.battlefield.transform.childCount;
		reg.objList.Add(Obj.OBJ_TYPE_ENEMY_BARRACKS, "", 4, 2);

		GridSprite sprite = reg.battlefield.transform.GetChild(before).GetComponent<GridSprite>();
		Assert.NotNull(sprite);
		Assert.Equal(new Coord(4, 2), sprite.GetXY());
	}

	[Fact]
	public void NamesAreUniqueUntilReleased()
	{
		SystemRegistry reg = new SystemRegistry();
		NameDB.Reset(new CharPool(reg, 0));

		List<string> names = new List<string>();
		for (int i = 0; i < 30; i++) {
			// i % 2 alternates the two name lists, so each list hands out and locks 15 names.
			string name = NameDB.GetUniqueName(i % 2);
			Assert.DoesNotContain(name, names);
			NameDB.LockUniqueName(i % 2, name);
			names.Add(name);
		}

		NameDB.ReleaseUniqueName(0, names[0]);
		// names[2] was locked and never released, yet it is drawn again after Reset, so Reset also
		// frees locked names.
		NameDB.Reset(new CharPool(reg, 0));
		HashSet<string> afterReset = new HashSet<string>();
		for (int i = 0; i < 40; i++) {
			string name = NameDB.GetUniqueName(0);
			NameDB.LockUniqueName(0, name);
			afterReset.Add(name);
		}
		Assert.Contains(names[0], afterReset);
		Assert.Contains(names[2], afterReset);
		// All 40 draws after the reset are distinct, because each name is locked as soon as it is
		// drawn.
		Assert.Equal(40, afterReset.Count);
	}
}
