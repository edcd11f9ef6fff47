// Stand-in for UnityEngine.GameObject: a node of the scene tree with components, tag, active state and messages.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool prefab;
		internal bool dontDestroy;
		readonly Transform tr;

		/// <summary>
		/// Any string is accepted here, whereas Unity's tag setter throws for a tag not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			this.prefab = prefab;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!prefab) Runtime.roots.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = tr; t != null; t = t.parentT)
					if (!t.go.activeFlag) return false;
				return true;
			}
		}
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal bool InScene
		{
			get
			{
				var t = tr;
				while (t.parentT != null) t = t.parentT;
				return !t.go.prefab && !destroyed;
			}
		}
		internal bool Live { get { return activeInHierarchy && InScene; } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Runtime.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Runtime.Attach(this, c);
			var b = c as MonoBehaviour;
			if (b != null) Runtime.UpdateState(b);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Runtime.Collect<T>(this, false, true); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var all = Runtime.Collect(this, type, includeInactive, false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() { return Runtime.Collect<T>(this, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Runtime.Collect<T>(this, includeInactive, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Runtime.Collect(this, type, includeInactive, false); }

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parentT)
			{
				if (!t.go.activeInHierarchy) continue;
				var c = t.go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public void SendMessage(string methodName) { Runtime.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Runtime.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Runtime.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.Send(this, methodName, value, true, options); }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (var go in Runtime.SceneObjects())
					if (go.name == name) return go;
				return null;
			}
			var parts = name.TrimStart('/').Split('/');
			foreach (var root in Runtime.roots)
			{
				if (root.destroyed || !root.activeFlag || root.name != parts[0]) continue;
				var t = root.tr;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform next = null;
					foreach (var c in t.children)
						if (c.go.activeFlag && c.go.name == parts[i]) { next = c; break; }
					t = next;
				}
				if (t != null) return t.go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Runtime.SceneObjects())
				if (go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var go in Runtime.SceneObjects())
				if (go.tag == tag) l.Add(go);
			return l.ToArray();
		}
	}
}
