// Stand-in for UnityEngine.Object: name, "fake null" for destroyed objects, Instantiate, Destroy, Find*OfType.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;

		public string name
		{
			get { var c = this as Component; return c != null ? (c.go != null ? c.go.objName : null) : objName; }
			set { var c = this as Component; if (c != null) { if (c.go != null) c.go.objName = value; } else objName = value; }
		}

		internal Object ShallowCopy()
		{
			// MemberwiseClone leaves arrays, lists and other reference fields shared with the
			// original, where Unity's Instantiate copies the serialized data.
			var o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Runtime.Clone(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Runtime.Clone(original, parent); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Runtime.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t)); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.go;
			if (go == null) return;
			if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else go.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in Runtime.FindObjects(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var l = new List<T>();
			foreach (var o in Runtime.FindObjects(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
	}
}
