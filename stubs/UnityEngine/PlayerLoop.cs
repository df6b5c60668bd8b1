// Stand-in for Unity's player loop: Time, coroutines and the per-frame dispatch of MonoBehaviour messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeTime;
		internal int steppedInFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// runs until the next yield that waits; false once finished
		internal bool Advance()
		{
			while (stack.Count > 0) {
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) {
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) {
					stack.Push(nested);
					continue;
				}
				// Any other yielded value, a Coroutine or other YieldInstruction included, just
				// waits one frame, whereas Unity waits for a yielded coroutine to finish.
				WaitForSeconds wait = current as WaitForSeconds;
				resumeTime = wait != null ? Time.time + wait.seconds : 0f;
				return true;
			}
			return false;
		}
	}

	public static class PlayerLoop
	{
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> pendingDestroys = new List<Object>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static int frame;

		public static void RunFrame()
		{
			float now = (float)clock.Elapsed.TotalSeconds;
			// Unscaled wall-clock time: there is no timeScale and no cap on deltaTime as in Unity.
			Time.deltaTime = now - Time.time;
			Time.time = now;
			frame++;

			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot) {
				if (!mb.started && mb.IsRunning()) {
					mb.started = true;
					Send(mb, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, not at Unity's fixed time step, and no
			// LateUpdate is sent.
			foreach (MonoBehaviour mb in snapshot) {
				if (mb.started && mb.IsRunning()) Send(mb, "FixedUpdate");
			}
			foreach (MonoBehaviour mb in snapshot) {
				if (mb.started && mb.IsRunning()) Send(mb, "Update");
			}
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
					coroutines.Remove(co);
				} else if (co.steppedInFrame != frame && Time.time >= co.resumeTime) {
					Step(co);
				}
			}
			Object[] destroys = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach (Object o in destroys) {
				DestroyNow(o);
			}
			Input.EndFrame();
		}

		internal static void Register(MonoBehaviour mb)
		{
			behaviours.Add(mb);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Console.Error.WriteLine("Coroutine couldn't be started because the game object of " + owner.GetType().Name + " is inactive");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			co.steppedInFrame = frame;
			try {
				if (!co.Advance()) coroutines.Remove(co);
			} catch (Exception e) {
				coroutines.Remove(co);
				Console.Error.WriteLine("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
			}
		}

		// OnDisable; deactivation and destruction (not enabled = false) also stop the coroutines
		internal static void Disable(MonoBehaviour mb, bool stopCoroutines)
		{
			if (stopCoroutines) coroutines.RemoveAll(co => co.owner == (object)mb);
			Send(mb, "OnDisable");
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
		}

		private static void DestroyNow(Object obj)
		{
			// No OnDestroy message is sent, unlike Unity.
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				List<MonoBehaviour> running = new List<MonoBehaviour>();
				go.CollectRunning(running);
				foreach (MonoBehaviour mb in running) {
					Disable(mb, true);
				}
				Transform parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
				MarkDestroyed(go);
			} else {
				obj.destroyed = true;
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			GameObject.all.Remove(go);
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour mb) behaviours.Remove(mb);
			}
			foreach (Transform child in go.transform.children) {
				MarkDestroyed(child.gameObject);
			}
		}

		// Unity messages are found by name on the most derived class that declares them, private ones included
		private static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo method = FindMessage(mb.GetType(), message);
			if (method == null) return;
			try {
				method.Invoke(mb, null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine("Exception in " + mb.GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		private static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> table;
			if (!messages.TryGetValue(type, out table)) {
				table = new Dictionary<string, MethodInfo>();
				messages[type] = table;
			}
			MethodInfo method;
			if (table.TryGetValue(message, out method)) return method;
			for (Type t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == message && m.GetParameters().Length == 0) {
						method = m;
						break;
					}
				}
			}
			table[message] = method;
			return method;
		}
	}
}
