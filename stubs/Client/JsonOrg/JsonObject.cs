// Stand-in for the JsonOrg library bundled with the Kii Cloud Unity SDK (a C# port of org.json):
// JsonObject, JsonArray and JsonException, with org.json's getters (a missing key or a wrong type throws).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace JsonOrg
{
	public class JsonException : Exception
	{
		public JsonException(string message) : base(message) { }
	}

	public class JsonObject
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object>();

		public JsonObject() { }

		public JsonObject(string json)
		{
			JsonObject parsed = Json.Parse(json) as JsonObject;
			if (parsed == null) throw new JsonException("A JsonObject text must begin with '{'");
			map = parsed.map;
		}

		// As org.json: a null value removes the key; other values than JSON's are kept as their text.
		public JsonObject Put(string key, object value)
		{
			if (key == null) throw new JsonException("Null key.");
			if (value == null) map.Remove(key);
			else map[key] = Json.Wrap(value);
			return this;
		}

		public object Get(string key)
		{
			object v;
			if (key == null || !map.TryGetValue(key, out v)) throw new JsonException("JsonObject[" + Json.Quote(key) + "] not found.");
			return v;
		}

		/// <summary>
		/// Here Has(null) and IsNull(null) throw ArgumentNullException from the dictionary, while
		/// org.json answers false for a null key.
		/// </summary>
		public bool Has(string key) { return map.ContainsKey(key); }
		public bool IsNull(string key) { object v; return !map.TryGetValue(key, out v) || v == Json.Null; }
		public IEnumerable<string> Keys() { return new List<string>(map.Keys); }

		public string GetString(string key) { return Json.AsString(Get(key)); }
		public int GetInt(string key) { return (int)Json.AsNumber(Get(key), "JsonObject[" + Json.Quote(key) + "]"); }
		public long GetLong(string key) { return (long)Json.AsNumber(Get(key), "JsonObject[" + Json.Quote(key) + "]"); }
		public double GetDouble(string key) { return Json.AsNumber(Get(key), "JsonObject[" + Json.Quote(key) + "]"); }
		public bool GetBoolean(string key) { return Json.AsBool(Get(key), "JsonObject[" + Json.Quote(key) + "]"); }
		public JsonObject GetJsonObject(string key) { return Json.As<JsonObject>(Get(key), "JsonObject[" + Json.Quote(key) + "]"); }
		public JsonArray GetJsonArray(string key) { return Json.As<JsonArray>(Get(key), "JsonObject[" + Json.Quote(key) + "]"); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Json.Write(sb, this);
			return sb.ToString();
		}

		internal IEnumerable<KeyValuePair<string, object>> Entries { get { return map; } }
	}

	public class JsonArray
	{
		readonly List<object> list = new List<object>();

		public JsonArray() { }

		public JsonArray(string json)
		{
			JsonArray parsed = Json.Parse(json) as JsonArray;
			if (parsed == null) throw new JsonException("A JsonArray text must start with '['");
			list = parsed.list;
		}

		public static JsonArray FromCollection(IEnumerable values)
		{
			JsonArray a = new JsonArray();
			foreach (object v in values) a.Put(v);
			return a;
		}

		public JsonArray Put(object value)
		{
			list.Add(value == null ? Json.Null : Json.Wrap(value));
			return this;
		}

		public int Length() { return list.Count; }

		public object Get(int index)
		{
			if (index < 0 || index >= list.Count) throw new JsonException("JsonArray[" + index + "] not found.");
			return list[index];
		}

		public string GetString(int index) { return Json.AsString(Get(index)); }
		public int GetInt(int index) { return (int)Json.AsNumber(Get(index), "JsonArray[" + index + "]"); }
		public JsonObject GetJsonObject(int index) { return Json.As<JsonObject>(Get(index), "JsonArray[" + index + "]"); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Json.Write(sb, this);
			return sb.ToString();
		}
	}

	// Parsing (System.Text.Json's reader), writing (compact, as org.json) and value conversions.
	static class Json
	{
		internal static readonly object Null = new NullValue();

		sealed class NullValue
		{
			public override string ToString() { return "null"; }
		}

		internal static object Parse(string text)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text ?? ""))
					return FromElement(doc.RootElement);
			}
			catch (System.Text.Json.JsonException e)
			{
				throw new JsonException(e.Message);
			}
		}

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						o.Put(p.Name, FromElement(p.Value));
					}
					return o;
				case JsonValueKind.Array:
					JsonArray a = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray()) a.Put(FromElement(item));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					int i; long l;
					if (e.TryGetInt32(out i)) return i;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				default: return Null;
			}
		}

		internal static object Wrap(object v)
		{
			// A NaN or infinite double passes Put in this stub and is rejected only when written
			// out. org.json rejects it already in put.
			if (v is string || v is int || v is long || v is double || v is bool || v is JsonObject || v is JsonArray || v == Null) return v;
			if (v is float f) return (double)f;
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		internal static string AsString(object v)
		{
			if (v is string s) return s;
			StringBuilder sb = new StringBuilder();
			Write(sb, v);
			return sb.ToString();
		}

		internal static double AsNumber(object v, string what)
		{
			if (v is int i) return i;
			if (v is long l) return l;
			if (v is double d) return d;
			double parsed;
			if (v is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) return parsed;
			throw new JsonException(what + " is not a number.");
		}

		internal static bool AsBool(object v, string what)
		{
			if (v is bool b) return b;
			if (v is string s && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("false", StringComparison.OrdinalIgnoreCase)))
				return s.Equals("true", StringComparison.OrdinalIgnoreCase);
			throw new JsonException(what + " is not a Boolean.");
		}

		internal static T As<T>(object v, string what) where T : class
		{
			T t = v as T;
			if (t == null) throw new JsonException(what + " is not a " + typeof(T).Name + ".");
			return t;
		}

		internal static void Write(StringBuilder sb, object v)
		{
			if (v is JsonObject o)
			{
				sb.Append('{');
				bool first = true;
				foreach (KeyValuePair<string, object> p in o.Entries)
				{
					if (!first) sb.Append(',');
					first = false;
					sb.Append(Quote(p.Key)).Append(':');
					Write(sb, p.Value);
				}
				sb.Append('}');
			}
			else if (v is JsonArray a)
			{
				sb.Append('[');
				for (int i = 0; i < a.Length(); i++)
				{
					if (i > 0) sb.Append(',');
					Write(sb, a.Get(i));
				}
				sb.Append(']');
			}
			else if (v is string s) sb.Append(Quote(s));
			else if (v is bool b) sb.Append(b ? "true" : "false");
			else if (v is double d)
			{
				if (double.IsNaN(d) || double.IsInfinity(d)) throw new JsonException("JSON does not allow non-finite numbers.");
				sb.Append(d == Math.Floor(d) && Math.Abs(d) < 1e15 ? ((long)d).ToString(CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
			}
			else if (v is int || v is long) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else sb.Append("null");
		}

		internal static string Quote(string s)
		{
			if (s == null) return "\"\"";
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					// This stub writes '/' unescaped, while org.json escapes it in some positions.
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
	}
}
