// Stand-in for UnityEngine.PlayerPrefs: typed key/values kept in a JSON file in the player's data folder (Runtime.DataPath).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> [kind ("i", "f" or "s"), value]
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;

		static string FilePath { get { return string.IsNullOrEmpty(Runtime.DataPath) ? null : Path.Combine(Runtime.DataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				var path = FilePath;
				if (prefs == null || path != loadedFrom)
				{
					loadedFrom = path;
					prefs = path != null && File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path))
						: new Dictionary<string, string[]>();
				}
				return prefs;
			}
		}

		internal static void Forget() { prefs = null; loadedFrom = null; }

		static string Get(string key, string kind)
		{
			string[] v;
			return Prefs.TryGetValue(key, out v) && v[0] == kind ? v[1] : null;
		}

		static void Set(string key, string kind, string value)
		{
			Prefs[key] = new[] { kind, value };
			// Writes the whole file on every set; Unity keeps changes in memory until
			// PlayerPrefs.Save is called or the application quits.
			Save();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			var v = Get(key, "i");
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key)
		{
			var v = Get(key, "f");
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
		}
		public static string GetString(string key) { return Get(key, "s") ?? ""; }

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		static void Save()
		{
			var path = FilePath;
			if (path == null || prefs == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(prefs));
		}
	}
}
