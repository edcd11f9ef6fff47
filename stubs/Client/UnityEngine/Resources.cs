// Stand-in for UnityEngine.Resources: what the host registered under a path (Runtime.Register); a blank asset for missing art.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Runtime.resources.TryGetValue(path, out o) && !Object.IsNull(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			var o = Load(path);
			var go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
			if (o != null) return o as T;
			if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract) return null;
			var blank = (T)Activator.CreateInstance(typeof(T), true);
			blank.name = path.Substring(path.LastIndexOf('/') + 1);
			Runtime.resources[path] = blank;
			return blank;
		}
	}
}
