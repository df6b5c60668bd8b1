/*
 * Tests sprite layout and movement on bare GameObjects: a screen sprite's size, placement and hit
 * area, where a tile grid's blocks stand, and a character walking a path. CreateSprite builds each
 * sprite from a mesh filter, a renderer whose material carries the texture, and the sprite
 * component. Moving sprites are advanced with PlayerLoop.RunFrame until they are no longer busy,
 * or until 5 s pass.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

namespace KingsTurn.Tests
{
	public class SpriteTests
	{
		private static T CreateSprite<T>(string name, Texture texture) where T : MonoBehaviour
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshFilter>();
			Material material = new Material();
			material.mainTexture = texture;
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			return go.AddComponent<T>();
		}

		private static void RunFramesWhileBusy(GridSprite sprite)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (sprite.IsBusy() && watch.ElapsedMilliseconds < 5000)
			{
				// The 5 ms sleep lets frame time advance between frames.
				Thread.Sleep(5);
				PlayerLoop.RunFrame();
			}
		}

		[Fact]
		public void ScreenSpriteCoversItsFrameFromTheTopLeftAndIsHitThereEvenWhenHidden()
		{
			// An orthographic size of 480 is half the 960-pixel height, so one world unit is one
			// pixel and the world origin sits at the screen centre.
			Screen.width = 640;
			Screen.height = 960;
			Camera camera = new GameObject("ortho").AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 480;

			ScreenSprite sprite = CreateSprite<ScreenSprite>("button", null);
			sprite.Init(new SystemRegistry(), camera, 1, 2, new Texture2D(180, 230));
			sprite.SetPosition(0.719f, 0.8805f, 0f);

			// The width covers the whole 180-pixel texture, but the height is 115, half the 230
			// pixels.
			Assert.Equal(180f / 640f, sprite.GetWidthInScreenSpace(), 4);
			Assert.Equal(115f / 960f, sprite.GetHeightInScreenSpace(), 4);
			// The sprite's top-left corner is what gets placed: x = -320 + 0.719 * 640 = 140.16
			// and y = 480 - 0.8805 * 960 = -365.28.
			Assert.Equal(-320f + 0.719f * 640f, sprite.transform.position.x, 2);
			Assert.Equal(480f - 0.8805f * 960f, sprite.transform.position.y, 2);

			float left = 0.719f * 640f;
			float top = 960f - 0.8805f * 960f;
			// left is 460.16 and top is 114.72. The sprite spans x 460.16 to 640.16 and y -0.28 to
			// 114.72, so (639, 1) is inside, while 2 pixels left of it or above it is not.
			Assert.True(sprite.HitTest(new Vector3(left + 90f, top - 57f, 0f)));
			Assert.True(sprite.HitTest(new Vector3(639f, 1f, 0f)));
			Assert.False(sprite.HitTest(new Vector3(left - 2f, top - 57f, 0f)));
			Assert.False(sprite.HitTest(new Vector3(left + 90f, top + 2f, 0f)));

			sprite.SetActive(false);
			// Hit testing ignores whether the sprite is active.
			Assert.True(sprite.HitTest(new Vector3(left + 90f, top - 57f, 0f)));
		}

		// a grid on a tileset of 7 x 8 images, 448 pixels wide and textureHeight high
		private static TileGrid CreateGrid(int textureHeight, int[,] tiles, int blockSize)
		{
			TileGrid grid = new GameObject("grid").AddComponent<TileGrid>();
			grid.tilesetMaterial = new Material();
			grid.tilesetMaterial.mainTexture = new Texture2D(448, textureHeight);
			grid.tilesetColsCount = 7;
			grid.tilesetRowsCount = 8;
			grid.Init(tiles, new bool[] { true }, blockSize);
			return grid;
		}

		[Fact]
		public void TileGridBlocksOfTallTilesStandWhereTheGridPutsTheirRows()
		{
			// A 1024-pixel-high texture over 8 rows gives 128-pixel tiles, twice as tall as the
			// 64-pixel width. Blocks of 2 rows split the 3 rows into rows 1 to 2 and row 3.
			TileGrid grid = CreateGrid(1024, new int[,] { { 1 }, { 1 }, { 1 } }, 2);

			// the second block begins at row 3
			Assert.Equal(grid.GetWorldY(3), grid.transform.GetChild(1).position.y, 3);
		}

		[Fact]
		public void CharacterMovedAlongPathStandsOnItsTargetAtOnceAndWalksThereUntilNoLongerBusy()
		{
			TileGrid grid = CreateGrid(512, new int[,] { { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 1 } }, 6);

			GridSpriteChar character = CreateSprite<GridSpriteChar>("char", new Texture2D(256, 256));
			// The 256-pixel texture is cut into 4 frame columns.
			character.frameColsCount = 4;
			character.Init(grid, character.GetComponent<Renderer>().sharedMaterial);
			character.SetXY(1, 1);

			CoordList path = new CoordList();
			path.Add(new Coord(2, 1));
			path.Add(new Coord(2, 2));
			path.Add(new Coord(3, 2));
			character.MoveAlongPath(path, 0.05f);

			// The grid position jumps to the path's last tile at once, while the walk animation
			// keeps the sprite busy.
			Assert.True(character.GetXY().Equals(new Coord(3, 2)));
			Assert.True(character.IsBusy());
			RunFramesWhileBusy(character);
			Assert.False(character.IsBusy());
			Assert.Equal(grid.GetWorldX(3), character.transform.position.x, 3);
			Assert.Equal(grid.GetWorldY(2), character.transform.position.y, 3);

			character.HalfStepTo(4, 2);
			Assert.True(character.IsBusy());
			// Finishing the half step at once leaves the character on column 3, both in grid
			// position and in world x.
			character.ExecuteActiveMovementImmediately();
			Assert.False(character.IsBusy());
			Assert.Equal(3, character.GetX());
			Assert.Equal(grid.GetWorldX(3), character.transform.position.x, 3);
		}
	}
}
