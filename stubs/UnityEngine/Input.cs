// Stand-in for Unity's Input: the start program sets mouse, keys, axes and touches before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static readonly bool[] held = new bool[3];
		private static readonly bool[] pressedThisFrame = new bool[3];
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		// press (down) or release a mouse button; a press counts as GetMouseButtonDown until the end of the next frame
		public static void SetMouseButton(int button, bool down)
		{
			if (down && !held[button]) pressedThisFrame[button] = true;
			held[button] = down;
		}

		public static bool GetMouseButton(int button)
		{
			return held[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return pressedThisFrame[button];
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) keys.Add(key); else keys.Remove(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < pressedThisFrame.Length; i++) pressedThisFrame[i] = false;
		}
	}
}
