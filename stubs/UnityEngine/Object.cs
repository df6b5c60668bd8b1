// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static void Destroy(Object obj)
		{
			PlayerLoop.QueueDestroy(obj);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be cloned; passing a component throws an invalid cast, whereas
			// Unity clones that component's GameObject and returns the matching component.
			return (T)(Object)((GameObject)(Object)original).Clone();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in GameObject.all) {
				if (!go.activeInHierarchy) continue;
				// Only components are searched, so a GameObject type is never found, unlike Unity.
				foreach (Component c in go.components) {
					if (c is T t) return t;
				}
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.all) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is T t) found.Add(t);
				}
			}
			return found.ToArray();
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform ownTransform;
		private bool activeSelf = true;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.Attach(this);
			all.Add(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelf) return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			List<MonoBehaviour> wasRunning = new List<MonoBehaviour>();
			CollectRunning(wasRunning);
			activeSelf = value;
			foreach (MonoBehaviour mb in wasRunning) {
				// Reactivation sends nothing, while Unity sends OnEnable.
				if (!mb.IsRunning()) PlayerLoop.Disable(mb, true);
			}
		}

		internal void CollectRunning(List<MonoBehaviour> list)
		{
			foreach (Component c in components) {
				if (c is MonoBehaviour mb && mb.IsRunning()) list.Add(mb);
			}
			foreach (Transform child in ownTransform.children) {
				child.gameObject.CollectRunning(list);
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in all) {
				// The name must match exactly; Unity also accepts a slash-separated hierarchy
				// path.
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.Attach(this);
			return c;
		}

		internal GameObject Clone()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(map);
			copy.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component src && !(src is Transform)) {
					CopyFields(src, (Component)pair.Value, map);
				}
			}
			copy.ownTransform.localPosition = ownTransform.position;
			copy.ownTransform.localRotation = ownTransform.rotation;
			return copy;
		}

		private GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.layer = layer;
			copy.activeSelf = activeSelf;
			map[this] = copy;
			map[ownTransform] = copy.ownTransform;
			copy.ownTransform.localPosition = ownTransform.localPosition;
			copy.ownTransform.localRotation = ownTransform.localRotation;
			foreach (Component c in components) {
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				map[c] = cc;
			}
			foreach (Transform child in ownTransform.children) {
				GameObject childCopy = child.gameObject.CloneTree(map);
				childCopy.ownTransform.parentTransform = copy.ownTransform;
				copy.ownTransform.children.Add(childCopy.ownTransform);
			}
			return copy;
		}

		private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).isEnabled = b.isEnabled;
			// Private value-type, string and Unity object fields are copied as well, whereas Unity
			// copies only serialized fields; public references to plain classes are shared here
			// rather than deep-copied.
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(src);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) {
						value = mapped;
					} else if (!f.IsPublic && value != null && !(value is Object) && !(value is string) && !f.FieldType.IsValueType) {
						continue;
					}
					f.SetValue(dst, value);
				}
			}
		}
	}

	public class Component : Object
	{
		private GameObject owner;

		internal virtual void Attach(GameObject go)
		{
			owner = go;
			go.components.Add(this);
		}

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				bool wasRunning = this is MonoBehaviour mb && mb.IsRunning();
				isEnabled = value;
				// Only OnDisable is sent; setting enabled back to true sends no OnEnable, unlike
				// Unity.
				if (wasRunning && !value) PlayerLoop.Disable((MonoBehaviour)this, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			// Registration only: no Awake or OnEnable is sent here, whereas Unity sends both at
			// once when the component is added to an active object.
			PlayerLoop.Register(this);
		}

		internal bool IsRunning()
		{
			return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}
	}

	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null) return localPosition;
				return parentTransform.position + parentTransform.rotation * localPosition;
			}
			set
			{
				if (parentTransform == null) {
					localPosition = value;
				} else {
					localPosition = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				}
			}
		}

		public Quaternion rotation
		{
			get
			{
				if (parentTransform == null) return localRotation;
				return parentTransform.rotation * localRotation;
			}
			set
			{
				if (parentTransform == null) {
					localRotation = value;
				} else {
					localRotation = Quaternion.Inverse(parentTransform.rotation) * value;
				}
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Translate(float x, float y, float z)
		{
			Translate(x, y, z, Space.Self);
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Vector3 v = new Vector3(x, y, z);
			position = position + (relativeTo == Space.World ? v : rotation * v);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
	}
}
