using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	// One player's client: the frame loop on simulated time, the typed commands, and the screen.
	public class Player
	{
		/// <summary>
		/// At 0.05 s a frame, one simulated second is 20 frames.
		/// </summary>
		public const float FrameStep = 0.05f;
		readonly string prefix;
		bool paused;

		public Player(int index, string dataPath, bool offline, bool many, bool admin)
		{
			// The prefix is only used with several players, e.g. "[2] ".
			prefix = many ? "[" + index + "] " : "";
			Runtime.Reset();
			Runtime.FrameStep = FrameStep;
			Runtime.DataPath = dataPath;
			System.IO.Directory.CreateDirectory(dataPath);
			Runtime.Offline = offline;
			Runtime.Log = line => Console.WriteLine(prefix + line);
			Runtime.Scenes = Scenes.Names;
			Runtime.SceneBuilder = Scenes.Load;
			Scenes.RegisterResources();
			// --admin opens AdminScene; otherwise the first scene name is loaded. One frame then
			// runs.
			UnityEngine.SceneManagement.SceneManager.LoadScene(admin ? "AdminScene" : Scenes.Names[0]);
			Runtime.Frame();
		}

		public bool Execute(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				// While paused, frame commands do nothing.
				case "frame": if (!paused) Runtime.Frame(); break;
				case "quit": Runtime.Quit(); break;
				// Invariant culture, so "0.5" parses in any locale.
				case "wait": Runtime.RunFor(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "tap": Tap(arg); break;
				case "drag": Drag(arg); break;
				case "call": Call(arg); break;
				case "type": TypeText(arg); break;
				// Key names match without regard to case.
				case "key": Runtime.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
				case "show": Console.Write(Show(arg)); break;
				case "pause": Runtime.Pause(paused = true); break; // the app goes to the background: no frames until resumed
				case "resume": Runtime.Pause(paused = false); break;
				// Any argument other than "off" brings the internet back.
				case "internet": Runtime.Offline = arg == "off"; break;
				case "calls": Console.WriteLine(KiiCloud.FormatServerCodeCalls()); break; // the server code called so far
				default: Say("unknown command: " + line); return false;
			}
			return true;
		}

		void Say(string text) { Console.WriteLine(prefix + text); }

		public static GameObject Find(string path)
		{
			// NAME#N: the N-th of the children named NAME (a list's rows share one name)
			var nth = System.Text.RegularExpressions.Regex.Match(path, @"^(.*)/([^/]+)#(\d+)(/.*)?$");
			if (nth.Success)
			{
				GameObject parent = Find(nth.Groups[1].Value);
				Transform row = parent == null ? null : parent.transform.Cast<Transform>().Where(c => c.name == nth.Groups[2].Value).Skip(int.Parse(nth.Groups[3].Value) - 1).FirstOrDefault();
				Transform t = row == null || nth.Groups[4].Value == "" ? row : row.Find(nth.Groups[4].Value.Substring(1));
				return t == null ? null : t.gameObject;
			}
			GameObject go = GameObject.Find(path);
			if (go != null) return go;
			// also reach objects under inactive parents, as a scene file's references do
			string[] names = path.Split('/');
			foreach (GameObject root in Runtime.Roots)
			{
				// The first name must equal a root's name exactly.
				if (root.name != names[0]) continue;
				if (names.Length == 1) return root;
				Transform t = root.transform.Find(string.Join("/", names.Skip(1)));
				if (t != null) return t.gameObject;
			}
			return null;
		}

		void Tap(string path)
		{
			GameObject go = Find(path);
			if (go == null || !UICamera.Tap(go)) Say("nothing to tap at " + path);
		}

		// drag PATH DX DY: a finger on PATH moves by DX, DY, stays down for a frame, then lifts
		void Drag(string arg)
		{
			string[] parts = arg.Split(' ');
			// The last two words are DX and DY; everything before them, spaces included, is the
			// path.
			string path = string.Join(" ", parts.Take(parts.Length - 2));
			var delta = new Vector2(float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture));
			if (!UICamera.Drag(Find(path), delta, Runtime.Frame)) Say("nothing to drag at " + path);
		}

		void TypeText(string arg)
		{
			// the path may hold spaces ("UI Root/..."): the text starts after the first space that ends an input's path
			int cut = arg.IndexOf(' ');
			while (cut >= 0 && Find(arg.Substring(0, cut))?.GetComponent<UIInput>() == null) cut = arg.IndexOf(' ', cut + 1);
			string path = cut < 0 ? arg : arg.Substring(0, cut);
			GameObject go = Find(path);
			UIInput input = go == null ? null : go.GetComponent<UIInput>();
			if (input == null) { Say("no input at " + path); return; }
			// With no text after the path, the input is emptied and still submitted.
			input.value = cut < 0 ? "" : arg.Substring(cut + 1);
			input.Submit();
		}

		// call TYPE.METHOD [args]: a button wired in a scene file calls a public method on the active component of that type
		void Call(string arg)
		{
			string[] parts = arg.Split(new[] { ' ' }, 2);
			int dot = parts[0].LastIndexOf('.');
			if (dot < 0) { Say("no method " + parts[0]); return; }
			string typeName = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1);
			// Runtime.Behaviours is searched first, then active objects. The first match on the
			// short type name wins.
			MonoBehaviour target = Runtime.Behaviours.FirstOrDefault(b => b.GetType().Name == typeName)
				?? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == typeName);
			if (target == null) { Say("no active " + typeName); return; }
			// Arguments are split on single spaces, so a string argument cannot hold a space.
			string[] values = parts.Length > 1 ? parts[1].Split(' ') : new string[0];
			MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= values.Length && x.GetParameters().Length >= values.Length);
			if (m == null) { Say("no method " + parts[0]); return; }
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = i < values.Length ? Convert(values[i], ps[i].ParameterType) : ps[i].DefaultValue;
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static object Convert(string value, Type type)
		{
			if (type == typeof(string)) return value;
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (typeof(GameObject) == type) return Find(value);
			if (typeof(Component).IsAssignableFrom(type)) { GameObject go = Find(value); return go == null ? null : go.GetComponent(type); }
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// The screen: active objects under PATH with their label texts, sprite names, textures and bars; hidden panels and widgets are left out.
		public static string Show(string path)
		{
			var sb = new StringBuilder();
			// An empty path shows every root; a path that finds nothing shows nothing.
			IEnumerable<GameObject> roots = string.IsNullOrEmpty(path) ? Runtime.Roots : new[] { Find(path) }.Where(g => g != null);
			foreach (GameObject root in roots) Show(root.transform, 0, sb);
			return sb.ToString();
		}

		static void Show(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf) return;
			UIRect rect = t.GetComponent<UIRect>();
			// An object at alpha 0 hides its whole subtree.
			if (rect != null && rect.alpha <= 0f) return;
			var parts = new List<string>();
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) parts.Add("\"" + label.text + "\"");
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) parts.Add("[" + sprite.spriteName + "]");
			UIInput input = t.GetComponent<UIInput>();
			if (input != null) parts.Add("<input \"" + input.value + "\">");
			UIToggle toggle = t.GetComponent<UIToggle>();
			if (toggle != null) parts.Add(toggle.value ? "(on)" : "(off)");
			UITexture texture = t.GetComponent<UITexture>();
			if (texture != null && texture.mainTexture != null) parts.Add("<texture " + texture.mainTexture.width + "x" + texture.mainTexture.height + ">");
			UIProgressBar bar = t.GetComponent<UIProgressBar>();
			// A bar value from 0 to 1 is shown as a percentage: 0.456 gives "<46%>".
			if (bar != null) parts.Add("<" + Math.Round(bar.value * 100) + "%>");
			UIButton button = t.GetComponent<UIButton>();
			// Only buttons with a click handler are marked.
			if (button != null && button.onClick.Count > 0) parts.Add("(button)");
			sb.Append(new string(' ', depth * 2)).Append(t.name);
			if (parts.Count > 0) sb.Append("  ").Append(string.Join(" ", parts));
			sb.Append('\n');
			foreach (Transform c in t) Show(c, depth + 1, sb);
		}
	}
}
