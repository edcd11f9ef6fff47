// Stand-in for the Unity engine loop: scene tree, message dispatch, frames, coroutines, Invoke, Destroy, scene loads.
// The host drives it through Runtime (Frame, RunFor, PressKey, Register, Prefab, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
	public static class Runtime
	{
		public static float FrameStep = 0.02f;
		public static string DataPath;
		public static bool Offline;
		public static Action<string> Log = Console.WriteLine;
		public static Action<string> SceneBuilder;
		public static string[] Scenes = new string[0];
		public static event Action BeforeUpdate;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static List<Action> posted = new List<Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string sceneName = "";
		internal static int sceneIndex = -1;
		internal static string pendingScene;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
		}

		sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
			public MethodInfo OnApplicationPause, OnApplicationQuit, OnLevelWasLoaded;
		}
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// ---- host API ----

		public static void Post(Action a) { posted.Add(a); }

		public static void Frame()
		{
			Time.Advance(FrameStep);
			keys = pressed;
			pressed = new HashSet<KeyCode>();

			var handlers = BeforeUpdate;
			if (handlers != null)
				foreach (Action h in handlers.GetInvocationList()) Guard(h);
			var actions = posted;
			posted = new List<Action>();
			foreach (var a in actions) Guard(a);

			foreach (var b in behaviours.ToArray())
			{
				if (!b.isOn || b.started || b.destroyed) continue;
				b.started = true;
				var m = MessagesOf(b).Start;
				if (m == null) continue;
				var r = Call(m, b, null) as IEnumerator;
				if (r != null) StartCoroutine(b, r, null);
			}
			Broadcast(m => m.Update, null, true);
			RunInvokes();
			RunCoroutines(false);
			Broadcast(m => m.LateUpdate, null, true);
			RunCoroutines(true);
			RunDestroys();
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				LoadScene(name);
				RunDestroys(); // what the new scene's Awake destroyed is gone before its Start
			}
			keys = new HashSet<KeyCode>();
		}

		public static void RunFor(float seconds)
		{
			double end = Time.unscaledNow + seconds - FrameStep * 0.001;
			while (Time.unscaledNow < end) Frame();
		}

		public static void PressKey(KeyCode k) { pressed.Add(k); }

		public static void Register(string path, Object o) { resources[path] = o; }

		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		public static void Pause(bool paused)
		{
			Broadcast(m => m.OnApplicationPause, new object[] { paused }, false);
		}

		public static void Quit() { Broadcast(m => m.OnApplicationQuit, null, false); }

		public static IEnumerable<GameObject> Roots
		{
			get
			{
				foreach (var r in roots.ToArray())
					if (!r.destroyed) yield return r;
			}
		}

		public static IEnumerable<MonoBehaviour> Behaviours
		{
			get
			{
				foreach (var b in behaviours.ToArray())
					if (b.isOn && !b.destroyed) yield return b;
			}
		}

		public static void Reset()
		{
			foreach (var r in roots.ToArray())
				foreach (var go in Subtree(r)) MarkDestroyed(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			posted.Clear();
			resources.Clear();
			keys.Clear();
			pressed.Clear();
			sceneName = "";
			sceneIndex = -1;
			pendingScene = null;
			Time.ResetClock();
			PlayerPrefs.Forget();
		}

		// ---- engine internals ----

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		static Messages MessagesOf(MonoBehaviour b)
		{
			var t = b.GetType();
			Messages m;
			if (messageCache.TryGetValue(t, out m)) return m;
			var none = Type.EmptyTypes;
			m = new Messages
			{
				Awake = Message(t, "Awake", none),
				OnEnable = Message(t, "OnEnable", none),
				Start = Message(t, "Start", none),
				Update = Message(t, "Update", none),
				LateUpdate = Message(t, "LateUpdate", none),
				OnDisable = Message(t, "OnDisable", none),
				OnDestroy = Message(t, "OnDestroy", none),
				OnApplicationPause = Message(t, "OnApplicationPause", new[] { typeof(bool) }),
				OnApplicationQuit = Message(t, "OnApplicationQuit", none),
				OnLevelWasLoaded = Message(t, "OnLevelWasLoaded", new[] { typeof(int) }),
			};
			messageCache[t] = m;
			return m;
		}

		static MethodInfo Message(Type t, string name, Type[] ps)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ps, null);
				if (m != null) return m;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
			methodCache[key] = found;
			return found;
		}

		static void Broadcast(Func<Messages, MethodInfo> pick, object[] args, bool startedOnly)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (!b.isOn || b.destroyed || (startedOnly && !b.started)) continue;
				var m = pick(MessagesOf(b));
				if (m != null) Call(m, b, args);
			}
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			var b = c as MonoBehaviour;
			if (b != null) behaviours.Add(b);
		}

		internal static void UpdateState(MonoBehaviour b)
		{
			if (b.destroyed || b.go == null || b.go.destroyed) return;
			if (!b.awoken && b.go.Live)
			{
				b.awoken = true;
				var a = MessagesOf(b).Awake;
				if (a != null) Call(a, b, null);
			}
			bool on = b.enabledFlag && !b.destroyed && b.go.Live;
			if (on && !b.isOn)
			{
				b.isOn = true;
				var m = MessagesOf(b).OnEnable;
				if (m != null) Call(m, b, null);
			}
			else if (!on && b.isOn)
			{
				b.isOn = false;
				var m = MessagesOf(b).OnDisable;
				if (m != null) Call(m, b, null);
			}
		}

		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			if (!go.Live)
				foreach (var c in go.components)
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			foreach (var t in go.transform.children.ToArray()) Refresh(t.go);
		}

		static List<GameObject> Subtree(GameObject go)
		{
			var l = new List<GameObject>();
			AddSubtree(go.transform, l);
			return l;
		}
		static void AddSubtree(Transform t, List<GameObject> l)
		{
			l.Add(t.go);
			foreach (var c in t.children) AddSubtree(c, l);
		}

		// active scene objects, depth first
		internal static List<GameObject> SceneObjects()
		{
			var l = new List<GameObject>();
			foreach (var r in roots)
				if (!r.destroyed) AddActive(r.transform, l);
			return l;
		}
		static void AddActive(Transform t, List<GameObject> l)
		{
			if (!t.go.activeFlag) return;
			l.Add(t.go);
			foreach (var c in t.children) AddActive(c, l);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var go in SceneObjects())
			{
				foreach (var c in go.components.ToArray())
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Component[] Collect(GameObject go, Type type, bool includeInactive, bool selfOnly)
		{
			var l = new List<Component>();
			if (selfOnly)
			{
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c)) l.Add(c);
			}
			else if (includeInactive || go.activeInHierarchy) CollectTree(go.transform, type, includeInactive, l);
			return l.ToArray();
		}
		static void CollectTree(Transform t, Type type, bool includeInactive, List<Component> l)
		{
			foreach (var c in t.go.components)
				if (type.IsInstanceOfType(c)) l.Add(c);
			foreach (var ch in t.children)
				if (includeInactive || ch.go.activeFlag) CollectTree(ch, type, includeInactive, l);
		}
		internal static T[] Collect<T>(GameObject go, bool includeInactive, bool selfOnly)
		{
			return Array.ConvertAll(Collect(go, typeof(T), includeInactive, selfOnly), c => (T)(object)c);
		}

		// ---- messages by name ----

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool Deliver(GameObject go, string name, object value, bool hasValue)
		{
			if (go.destroyed || !go.Live) return false;
			bool received = false;
			foreach (var c in go.components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				var t = b.GetType();
				var m = hasValue ? (FindMethod(t, name, 1) ?? FindMethod(t, name, 0)) : FindMethod(t, name, 0);
				if (m == null) continue;
				received = true;
				Call(m, b, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return received;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour b, string name, float time)
		{
			invokes.Add(new Invocation { owner = b, name = name, at = Time.now + time });
		}

		internal static void CancelInvokes(MonoBehaviour b, string name)
		{
			invokes.RemoveAll(i => i.owner == (object)b && (name == null || i.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour b, string name)
		{
			return invokes.Exists(i => i.owner == (object)b && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.now < i.at - 1e-6) continue;
				invokes.Remove(i);
				var m = FindMethod(i.owner.GetType(), i.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				else Call(m, i.owner, null);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.go == null || !owner.go.Live || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (var c in coroutines)
				if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			c.stepFrame = Time.frameCount;
			c.waitFor = null;
			while (true)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				var y = e.Current;
				var nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				c.waitFor = y;
				var w = y as WaitForSeconds;
				if (w != null) c.resumeAt = Time.now + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.stepFrame >= Time.frameCount) return false;
			var w = c.waitFor;
			if (w is WaitForSeconds) return Time.now >= c.resumeAt - 1e-6;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || (c.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && !Ready(c)) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.go;
			if (srcGo == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneNode(srcGo, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			root.name = srcGo.name + "(Clone)";
			root.prefab = false;
			if (parent != null)
			{
				root.transform.parentT = parent;
				parent.children.Add(root.transform);
			}
			else roots.Add(root);
			Refresh(root);
			return map[original];
		}

		static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
			dst.activeFlag = src.activeFlag;
			map[src] = dst;
			foreach (var c in src.components)
			{
				var st = c as Transform;
				if (st != null)
				{
					var dt = dst.transform;
					dt.localPosition = st.localPosition;
					dt.localRotation = st.localRotation;
					dt.localScale = st.localScale;
					map[st] = dt;
					continue;
				}
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				var sb = c as Behaviour;
				if (sb != null) ((Behaviour)d).enabledFlag = sb.enabledFlag;
				Attach(dst, d);
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (var ch in src.transform.children)
			{
				var cg = CloneNode(ch.go, map, pairs);
				cg.prefab = false;
				cg.transform.parentT = dst.transform;
				dst.transform.children.Add(cg.transform);
			}
			return dst;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			var type = src.GetType();
			List<FieldInfo> fields;
			if (!fieldCache.TryGetValue(type, out fields))
			{
				fields = new List<FieldInfo>();
				// Gathers every instance field, private and [NonSerialized] ones included, so all
				// of them are copied into the clone; Unity's Instantiate copies serialized fields
				// only and leaves the rest as the new instance's constructor set them.
				for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
				fieldCache[type] = fields;
			}
			foreach (var f in fields) f.SetValue(dst, Remap(f.GetValue(src), map, 0));
		}

		// As Unity's serializer: Object references into the clone are remapped; arrays, List<T> and the game's
		// [Serializable] classes/structs are copied (to a small depth); everything else is shared.
		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null) return map.TryGetValue(o, out var m) ? m : v;
			// From depth 8 on, the value is shared with the original rather than copied; Unity's
			// serializer instead stops at its own depth limit and does not carry deeper values
			// over.
			if (depth > 7) return v;
			var a = v as Array;
			if (a != null)
			{
				var copy = (Array)a.Clone();
				if (a.Rank == 1)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			var t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) l.Add(Remap(x, map, depth + 1));
				return l;
			}
			// Values of types not marked [Serializable] end up shared between original and clone
			// here; Unity's serializer does not copy such fields at all, so there the clone keeps
			// what its constructor set.
			if (t.IsPrimitive || t.IsEnum || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly
				|| (t.Namespace != null && t.Namespace.StartsWith("System")))
				return v;
			var clone = RuntimeHelpers.GetUninitializedObject(t);
			for (var ft = t; ft != null && ft != typeof(object) && ft != typeof(ValueType); ft = ft.BaseType)
				foreach (var f in ft.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(clone, Remap(f.GetValue(v), map, depth + 1));
			return clone;
		}


		// ---- Destroy ----

		static void RunDestroys()
		{
			while (true)
			{
				var due = destroys.FindAll(d => d.Value <= Time.now + 1e-6);
				if (due.Count == 0) return;
				destroys.RemoveAll(d => d.Value <= Time.now + 1e-6);
				foreach (var d in due) DestroyNow(d.Key);
			}
		}

		static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			var go = o as GameObject;
			if (go != null) { DestroyTree(go); return; }
			if (o is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			var c = o as Component;
			if (c == null) { o.destroyed = true; return; }
			var b = c as MonoBehaviour;
			if (b != null)
			{
				Retire(b);
				if (b.awoken) CallMessage(b, MessagesOf(b).OnDestroy);
				behaviours.Remove(b);
			}
			if (c.go != null) c.go.components.Remove(c);
			c.destroyed = true;
		}

		static void Retire(MonoBehaviour b)
		{
			StopCoroutines(b, x => true);
			CancelInvokes(b, null);
			if (b.isOn)
			{
				b.isOn = false;
				CallMessage(b, MessagesOf(b).OnDisable);
			}
		}

		static void CallMessage(MonoBehaviour b, MethodInfo m) { if (m != null) Call(m, b, null); }

		static void DestroyTree(GameObject go)
		{
			var all = Subtree(go);
			foreach (var g in all)
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour) Retire((MonoBehaviour)c);
			foreach (var g in all)
				foreach (var c in g.components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b != null && b.awoken && !b.destroyed) CallMessage(b, MessagesOf(b).OnDestroy);
				}
			if (!go.destroyed) go.transform.Detach();
			foreach (var g in all) MarkDestroyed(g);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components) c.destroyed = true;
		}

		// ---- scenes ----

		internal static void LoadScene(string name)
		{
			foreach (var r in roots.ToArray())
				if (!r.dontDestroy && !r.destroyed) DestroyTree(r);
			sceneName = name;
			sceneIndex = Array.IndexOf(Scenes, name);
			if (SceneBuilder != null) Guard(() => SceneBuilder(name));
			Broadcast(m => m.OnLevelWasLoaded, new object[] { sceneIndex }, false);
		}
	}
}
