// Stand-in for Unity's meshes, renderers, GUIText, MeshCollider and Physics.Raycast: data holders plus ray/triangle tests.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool keepVertexLayout)
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		/// <summary>
		/// Empty, while Unity's version reorders the vertex and triangle data.
		/// </summary>
		public void Optimize()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool enabled = true;
		public bool receiveShadows = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class GUIText : Behaviour
	{
		public Material material = new Material();
	}

	public class Collider : Component
	{
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public int triangleIndex;
	}

	public static class Physics
	{
		// nearest hit on the triangles of every enabled MeshCollider of an active GameObject (both faces)
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject go in GameObject.all) {
				if (!go.activeInHierarchy) continue;
				MeshCollider mc = go.GetComponent<MeshCollider>();
				if (mc == null || mc.sharedMesh == null) continue;
				Vector3 pos = go.transform.position;
				Quaternion rot = go.transform.rotation;
				Vector3[] v = mc.sharedMesh.vertices;
				int[] tri = mc.sharedMesh.triangles;
				// Vertices are rotated and moved but not scaled, triangles are hit from either
				// side and layers are not checked, whereas Unity by default ignores back faces and
				// the Ignore Raycast layer.
				for (int i = 0; i + 2 < tri.Length; i += 3) {
					float t = Intersect(ray, pos + rot * v[tri[i]], pos + rot * v[tri[i + 1]], pos + rot * v[tri[i + 2]]);
					if (t >= 0 && t < best) {
						best = t;
						hitInfo.transform = go.transform;
						hitInfo.triangleIndex = i / 3;
					}
				}
			}
			return best < float.PositiveInfinity;
		}

		// Moeller-Trumbore: distance along the ray, or -1 when missed
		private static float Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 e1 = b - a;
			Vector3 e2 = c - a;
			Vector3 p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-8f) return -1;
			float inv = 1f / det;
			Vector3 s = ray.origin - a;
			float u = Vector3.Dot(s, p) * inv;
			if (u < 0 || u > 1) return -1;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(ray.direction, q) * inv;
			if (w < 0 || u + w > 1) return -1;
			float t = Vector3.Dot(e2, q) * inv;
			return t >= 0 ? t : -1;
		}
	}
}
