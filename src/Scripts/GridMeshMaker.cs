/*
 * Turns a list of tile coordinates into one Unity mesh, with one textured quad per tile, each
 * scaled to the grid's tile size in world space.
 */
using UnityEngine;

//Builds the mesh of a set of tiles: one quad per tile, placed relative to the grid position of the sprite that shows it.
public class GridMeshMaker
{
	/// <summary>
	/// Copies the coordinate list into an n-by-2 array, with x in column 0 and y in column 1, and
	/// builds the mesh from that.
	/// </summary>
	public static Mesh CreatePatternMesh(TileGrid tg, CoordList coords)
	{
		int[,] pattern = new int[coords.GetSize(), 2];
		for (int i = 0; i < coords.GetSize(); i++) {
			pattern[i, 0] = coords.Get(i).GetX();
			pattern[i, 1] = coords.Get(i).GetY();
		}
		return CreatePatternMesh(tg, pattern);
	}

	public static Mesh CreatePatternMesh(TileGrid tg, int[,] pattern)
	{
		float width = tg.GetTileWidthInWorldSpace();
		float height = tg.GetTileHeightInWorldSpace();
		int count = pattern.GetLength(0);

		Vector3[] vertices = new Vector3[4 * count];
		int[] triangles = new int[6 * count];
		Vector3[] normals = new Vector3[4 * count];
		Vector2[] uv = new Vector2[4 * count];

		for (int i = 0; i < count; i++) {
			float left = pattern[i, 0] * width;
			// Y is negated so that higher rows lie lower in world space; with 1x1 tiles, tile
			// (2,3) starts at (2,-3).
			float bottom = -pattern[i, 1] * height;
			vertices[i * 4] = new Vector3(left, bottom, 0);//bottom left
			vertices[i * 4 + 1] = new Vector3(left + width, bottom, 0);//bottom right
			vertices[i * 4 + 2] = new Vector3(left, bottom + height, 0);//top left
			vertices[i * 4 + 3] = new Vector3(left + width, bottom + height, 0);//top right
			// Each quad gets two triangles, (bottom left, top left, bottom right) and (top left,
			// top right, bottom right), wound clockwise as seen from the -z side that the normals
			// face.
			triangles[i * 6] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 2;
			triangles[i * 6 + 2] = i * 4 + 1;
			triangles[i * 6 + 3] = i * 4 + 2;
			triangles[i * 6 + 4] = i * 4 + 3;
			triangles[i * 6 + 5] = i * 4 + 1;
			normals[i * 4] = Vector3.back;
			normals[i * 4 + 1] = Vector3.back;
			normals[i * 4 + 2] = Vector3.back;
			normals[i * 4 + 3] = Vector3.back;
			// Every quad maps the whole texture; GridSprite.SetMesh overwrites these UVs with the
			// sub-rectangle of one frame.
			uv[i * 4] = new Vector2(0, 0);
			uv[i * 4 + 1] = new Vector2(1, 0);
			uv[i * 4 + 2] = new Vector2(0, 1);
			uv[i * 4 + 3] = new Vector2(1, 1);
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uv;
		return mesh;
	}
}
