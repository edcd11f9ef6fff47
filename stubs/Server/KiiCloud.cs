// Stand-in for the Kii Cloud service behind the Kii SDK, shared by every player's client in the process:
// users and access tokens, app-scope buckets of objects (fields and a body), topics, ACLs, subscriptions,
// push installations and per-user push inboxes, and the game's server code entries (KiiCloudServerCode.cs).
// Kept in memory, saved to DataFile on each change and loaded from it at first use; a fresh cloud is
// seeded from kii-data.json (SeedFile; an object's body as text in "body", or as bytes in "bodyBase64").
// Clients exchange plain data only: ids, JSON text, bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

// An error answer of the service, with its HTTP status (400, 401, 403, 404, 409).
public class KiiCloudException : Exception
{
	public readonly int Status;
	public KiiCloudException(int status, string message) : base(message) { Status = status; }
}

public static partial class KiiCloud
{
	public static string DataFile;
	public static string SeedFile = Path.Combine(AppContext.BaseDirectory, "kii-data.json");

	class User
	{
		public string Id, UserName, Email, Password, Token, DisplayName;
		public JsonObject Fields = new JsonObject();
		public bool PushInstalled;
	}

	class Obj
	{
		public string Owner;        // null: the app (seed data, server code)
		public JsonObject Fields;
		public string Body;         // base64
	}

	class State
	{
		public int Counter;
		public Dictionary<string, User> Users = new Dictionary<string, User>();
		public Dictionary<string, Dictionary<string, Obj>> Buckets = new Dictionary<string, Dictionary<string, Obj>>();
		public Dictionary<string, Topic> Topics = new Dictionary<string, Topic>();
		public Dictionary<string, List<JsonObject>> Inbox = new Dictionary<string, List<JsonObject>>();
	}

	static readonly object sync = new object();
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static State state;
	static JsonObject seed;

	static State Data
	{
		get
		{
			if (state != null) return state;
			if (DataFile != null && File.Exists(DataFile))
				return state = JsonSerializer.Deserialize<State>(File.ReadAllText(DataFile), options);
			state = new State();
			if (Seed["buckets"] is JsonObject buckets)
				foreach (var b in buckets)
					foreach (var o in (JsonObject)b.Value)
					{
						JsonObject fields = (JsonObject)o.Value.DeepClone();
						string body = fields.ContainsKey("body") ? Convert.ToBase64String(Encoding.UTF8.GetBytes((string)fields["body"])) : (string)fields["bodyBase64"];
						fields.Remove("body");
						fields.Remove("bodyBase64");
						Bucket(b.Key)[o.Key] = new Obj { Fields = fields, Body = body };
					}
			Save();
			return state;
		}
	}

	static JsonObject Seed
	{
		get { return seed ?? (seed = File.Exists(SeedFile) ? (JsonObject)JsonNode.Parse(File.ReadAllText(SeedFile)) : new JsonObject()); }
	}

	static void Save()
	{
		if (DataFile != null) File.WriteAllText(DataFile, JsonSerializer.Serialize(state, options));
	}

	static string Json(JsonNode n) { return n == null ? "null" : n.ToJsonString(options); }

	public static void Reset()
	{
		lock (sync)
		{
			state = null;
			seed = null;
			DataFile = null;
			ServerCodeCalls.Clear();
			dataOverrides.Clear();
			replyOverrides.Clear();
		}
	}

	// ---- Users (JSON views: id, userName, email, displayName, fields, and token for the signed-in user) ----

	static string View(User u, bool withToken)
	{
		JsonObject v = new JsonObject { ["id"] = u.Id, ["userName"] = u.UserName, ["email"] = u.Email, ["displayName"] = u.DisplayName, ["fields"] = u.Fields.DeepClone() };
		if (withToken) v["token"] = u.Token;
		return Json(v);
	}

	static User UserById(string id)
	{
		User u;
		if (id == null || !Data.Users.TryGetValue(id, out u)) throw new KiiCloudException(404, "Requested entity not found: USER_NOT_FOUND " + id);
		return u;
	}

	static User Find(Func<User, bool> match, string what)
	{
		User u = Data.Users.Values.FirstOrDefault(match);
		if (u == null) throw new KiiCloudException(404, "Requested entity not found: USER_NOT_FOUND " + what);
		return u;
	}

	static bool Same(string a, string b) { return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

	// A new user, and the game server's new-user hook: the user's mydata and notifications objects
	// from the seed's "newUser" template, with a unique shortCode, and the user field longCode.
	static User NewUser(string userName, string email, string password, string displayName)
	{
		if (userName != null && Data.Users.Values.Any(x => Same(x.UserName, userName))) throw new KiiCloudException(409, "Conflict: USER_ALREADY_EXISTS loginName " + userName);
		if (email != null && Data.Users.Values.Any(x => Same(x.Email, email))) throw new KiiCloudException(409, "Conflict: USER_ALREADY_EXISTS emailAddress " + email);
		int n = ++Data.Counter;
		string id = "user" + n.ToString("D5");
		User u = new User { Id = id, UserName = userName, Email = email, Password = password, DisplayName = displayName, Token = "token-" + id + "-" + Code(n, 8) };
		u.Fields["longCode"] = Unique(n, 10, c => Data.Users.Values.Any(x => (string)x.Fields["longCode"] == c));
		Data.Users[id] = u;
		JsonObject template = Seed["newUser"] as JsonObject ?? new JsonObject();
		JsonObject mydata = template["mydata"] is JsonObject m ? (JsonObject)m.DeepClone() : new JsonObject();
		mydata["shortCode"] = Unique(n, 6, c => Bucket("mydata").Values.Any(o => (string)o.Fields["shortCode"] == c));
		Bucket("mydata")[id] = new Obj { Fields = mydata };
		Bucket("notifications")[id] = new Obj { Fields = template["notifications"] is JsonObject t ? (JsonObject)t.DeepClone() : new JsonObject() };
		Save();
		return u;
	}

	static string Code(long n, int length)
	{
		const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		long modulus = (long)Math.Pow(36, length), step = (long)(modulus * 0.6180339887) | 1;
		if (step % 3 == 0) step += 2;
		long v = (long)((UInt128)n * (UInt128)step % (UInt128)modulus);
		char[] c = new char[length];
		for (int i = length - 1; i >= 0; i--, v /= 36) c[i] = digits[(int)(v % 36)];
		return new string(c);
	}

	static string Unique(long n, int length, Func<string, bool> taken)
	{
		string c = Code(n, length);
		while (taken(c)) c = Code(n += 7919, length);
		return c;
	}

	public static string RegisterPseudoUser(string displayName)
	{
		lock (sync) return View(NewUser(null, null, null, displayName), true);
	}

	public static string RegisterUser(string userName, string email, string password)
	{
		lock (sync) return View(NewUser(userName, email, password, null), true);
	}

	public static string LoginWithToken(string token)
	{
		lock (sync)
		{
			User u = Data.Users.Values.FirstOrDefault(x => token != null && x.Token == token);
			if (u == null) throw new KiiCloudException(401, "Unauthorized: invalid access token");
			return View(u, true);
		}
	}

	// identifier: the e-mail address or the user name.
	public static string LogIn(string identifier, string password)
	{
		lock (sync)
		{
			User u = Data.Users.Values.FirstOrDefault(x => Same(x.Email, identifier) || Same(x.UserName, identifier));
			if (u == null || u.Password == null || u.Password != password) throw new KiiCloudException(400, "Bad request: invalid_grant (wrong user identifier or password)");
			return View(u, true);
		}
	}

	public static string GetUser(string id) { lock (sync) return View(UserById(id), false); }
	public static string FindUserByEmail(string email) { lock (sync) return View(Find(x => Same(x.Email, email), email), false); }

	// email / displayName: null leaves them as they are.
	public static string UpdateUser(string id, string email, string displayName)
	{
		lock (sync)
		{
			User u = UserById(id);
			if (email != null && Data.Users.Values.Any(x => x != u && Same(x.Email, email))) throw new KiiCloudException(409, "Conflict: USER_ALREADY_EXISTS emailAddress " + email);
			if (email != null) u.Email = email;
			if (displayName != null) u.DisplayName = displayName;
			Save();
			return View(u, true);
		}
	}

	// A user who never had a password (a pseudo user given an e-mail address) takes any old password.
	public static void ChangePassword(string id, string newPassword, string oldPassword)
	{
		lock (sync)
		{
			User u = UserById(id);
			if (u.Password != null && u.Password != oldPassword) throw new KiiCloudException(400, "Bad request: WRONG_PASSWORD the old password is wrong");
			if (string.IsNullOrEmpty(newPassword)) throw new KiiCloudException(400, "Bad request: INVALID_INPUT_DATA password");
			u.Password = newPassword;
			Save();
		}
	}

	public static void ResetPassword(string email) { lock (sync) Find(x => Same(x.Email, email), email); }

	// ---- Buckets and objects (fields as JSON text) ----

	static Dictionary<string, Obj> Bucket(string name)
	{
		Dictionary<string, Obj> b;
		if (!Data.Buckets.TryGetValue(name, out b)) Data.Buckets[name] = b = new Dictionary<string, Obj>();
		return b;
	}

	static Obj Object(string bucket, string id)
	{
		Obj o;
		if (id == null || !Bucket(bucket).TryGetValue(id, out o)) throw new KiiCloudException(404, "Requested entity not found: OBJECT_NOT_FOUND " + bucket + "/" + id);
		return o;
	}

	public static string GetObject(string bucket, string id) { lock (sync) return Json(Object(bucket, id).Fields); }

	// Creates the object, or replaces all its fields; only its owner may replace an existing one.
	public static void SaveObject(string userId, string bucket, string id, string fieldsJson)
	{
		lock (sync)
		{
			if (userId == null) throw new KiiCloudException(401, "Unauthorized: no signed-in user");
			Obj o;
			if (Bucket(bucket).TryGetValue(id, out o) && o.Owner != userId) throw new KiiCloudException(403, "Forbidden: WRONG_TOKEN the user may not write " + bucket + "/" + id);
			if (o == null) Bucket(bucket)[id] = o = new Obj { Owner = userId };
			o.Fields = (JsonObject)JsonNode.Parse(fieldsJson);
			Save();
		}
	}

	// All objects of the bucket: a JSON object of id -> fields.
	public static string QueryBucket(string bucket)
	{
		lock (sync)
		{
			JsonObject all = new JsonObject();
			foreach (var o in Bucket(bucket)) all[o.Key] = o.Value.Fields.DeepClone();
			return Json(all);
		}
	}

	public static byte[] GetBody(string bucket, string id)
	{
		lock (sync)
		{
			Obj o = Object(bucket, id);
			if (o.Body == null) throw new KiiCloudException(404, "Requested entity not found: OBJECT_BODY_NOT_FOUND " + bucket + "/" + id);
			return Convert.FromBase64String(o.Body);
		}
	}

	// Only a user owning every object of the bucket may drop it; a bucket that was never made is not found.
	public static void DeleteBucket(string userId, string bucket)
	{
		lock (sync)
		{
			if (!Data.Buckets.ContainsKey(bucket)) throw new KiiCloudException(404, "Requested entity not found: BUCKET_NOT_FOUND " + bucket);
			if (Bucket(bucket).Values.Any(o => o.Owner == null || o.Owner != userId)) throw new KiiCloudException(403, "Forbidden: BUCKET_ACCESS_DENIED " + bucket);
			Data.Buckets.Remove(bucket);
			Save();
		}
	}
}
