// Stand-in for Unity's Camera and Screen: perspective and orthographic projection maths, nothing drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);

		// the first active camera on a GameObject named "Main Camera"
		public static Camera main
		{
			get
			{
				// Matched by name in this stub; Unity's Camera.main looks for the MainCamera tag
				// instead.
				foreach (GameObject go in GameObject.all) {
					if (go.name == "Main Camera" && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.width / p.height;
			}
		}

		// camera-space offset of viewport point (vx, vy) at distance z along the view direction
		private Vector3 ViewportToLocal(float vx, float vy, float z)
		{
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
			float halfW = halfH * aspect;
			return new Vector3((2 * vx - 1) * halfW, (2 * vy - 1) * halfH, z);
		}

		private Vector3 ScreenToViewport(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ViewportToLocal(position.x, position.y, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewport(position);
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * local.z;
			float halfW = halfH * aspect;
			Rect r = pixelRect;
			float vx = (local.x / halfW + 1) / 2;
			float vy = (local.y / halfH + 1) / 2;
			return new Vector3(r.x + vx * r.width, r.y + vy * r.height, local.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640x960 and writable in this stub; in Unity, Screen.width and height report the
		/// actual display and are read-only.
		/// </summary>
		public static int width = 640;
		public static int height = 960;
	}
}
