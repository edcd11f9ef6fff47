using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	// Builds scene objects from code the way a scene file holds them: the objects are made inactive, their
	// serialized fields are filled (Unity gives unset arrays, lists and strings empty values; references to
	// widgets get a child object named after the field; references to the game's own components point to
	// the one already in the scene), then the scene is activated and Awake/OnEnable run.
	public static class Build
	{
		// references a scene leaves empty on purpose (the code checks them for null)
		static readonly HashSet<string> Optional = new HashSet<string> { "TweenObj" };
		static readonly Assembly game = typeof(GlobalGameObject).Assembly;

		public static GameObject Obj(Transform parent, string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Type t in components) go.AddComponent(t);
			if (parent != null) go.SetActive(true);
			return go;
		}

		// the object at PATH under root (made where missing), with the components added where missing
		public static GameObject At(Transform root, string path, params Type[] components)
		{
			Transform t = root;
			foreach (string name in path.Split('/'))
			{
				Transform c = t.Find(name);
				t = c != null ? c : Obj(t, name).transform;
			}
			foreach (Type type in components) Get(t.gameObject, type);
			return t.gameObject;
		}

		public static Component Get(GameObject go, Type type)
		{
			Component c = go.GetComponent(type);
			return c != null ? c : go.AddComponent(type);
		}

		public static T Get<T>(GameObject go) where T : Component { return (T)Get(go, typeof(T)); }

		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = Runtime.Prefab(name);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (; type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))
						&& !f.IsDefined(typeof(HideInInspector)) && !f.IsInitOnly)
						yield return f;
		}

		// Fills the unset serialized fields of every component under root (see the class comment).
		public static void Wire(GameObject root)
		{
			var done = new HashSet<Component>();
			for (int pass = 0; pass < 4; pass++)
			{
				Component[] all = root.GetComponentsInChildren<Component>(true).Where(c => !done.Contains(c)).ToArray();
				if (all.Length == 0) break;
				foreach (Component c in all)
				{
					done.Add(c);
					foreach (FieldInfo f in SerializedFields(c.GetType())) Fill(root, c, f);
				}
			}
		}

		static void Fill(GameObject root, Component c, FieldInfo f)
		{
			object value = f.GetValue(c);
			Type t = f.FieldType;
			if (t == typeof(string)) { if (value == null) f.SetValue(c, ""); return; }
			if (t.IsArray) { if (value == null) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0)); return; }
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { if (value == null) f.SetValue(c, Activator.CreateInstance(t)); return; }
			if (!typeof(UnityEngine.Object).IsAssignableFrom(t))
			{
				if (value == null && t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t))
					f.SetValue(c, t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
				return;
			}
			if ((value as UnityEngine.Object) != null) return;
			if (Optional.Contains(f.Name)) return;
			if (t == typeof(GameObject)) { f.SetValue(c, Child(c, f.Name).gameObject); return; }
			if (!typeof(Component).IsAssignableFrom(t))
			{
				if (!t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t)); // art: a blank placeholder
				return;
			}
			if (t.IsAbstract || t == typeof(Component) || t == typeof(MonoBehaviour)) return;
			if (c.gameObject.GetComponent(t) != null) { f.SetValue(c, c.gameObject.GetComponent(t)); return; }
			if (t.Assembly == game)
			{
				// the game's own component: the one in the scene, if any
				Component existing = root.GetComponentsInChildren(t, true).FirstOrDefault();
				if (existing != null) f.SetValue(c, existing);
				return;
			}
			f.SetValue(c, Get(Child(c, f.Name).gameObject, t));
		}

		static Transform Child(Component c, string name)
		{
			Transform t = c.transform.Find(name);
			return t != null ? t : Obj(c.transform, name).transform;
		}
	}
}
