// Stand-in for the game's Kii server code (not rebuilt): every entry answers
// {"returnedValue":{"error":false,"errorCode":0,"data":<data>}}, <data> being the caller's user record
// (their mydata fields plus "id") with the fields of kii-data.json "serverCode"."<entry>" laid over it
// (a non-object value replaces it); SetGameParamaters also stores its arguments in that record. Each call
// is logged; a test or the host may override an entry.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static partial class KiiCloud
{
	public class ServerCodeCall
	{
		public string Entry, Arguments, UserId;
	}

	public static readonly List<ServerCodeCall> ServerCodeCalls = new List<ServerCodeCall>();
	static readonly Dictionary<string, string> dataOverrides = new Dictionary<string, string>();
	static readonly Dictionary<string, string> replyOverrides = new Dictionary<string, string>();

	// dataJson: used instead of the data file's entry (null removes the override).
	public static void SetServerCodeData(string entry, string dataJson)
	{
		lock (sync) { if (dataJson == null) dataOverrides.Remove(entry); else dataOverrides[entry] = dataJson; }
	}

	// replyJson: the whole reply, e.g. {"returnedValue":{"error":true,"errorCode":7}} (null removes the override).
	public static void SetServerCodeReply(string entry, string replyJson)
	{
		lock (sync) { if (replyJson == null) replyOverrides.Remove(entry); else replyOverrides[entry] = replyJson; }
	}

	public static string FormatServerCodeCalls()
	{
		lock (sync) return string.Join("\n", ServerCodeCalls.Select(c => "server code " + c.Entry + " " + (c.Arguments ?? "null") + " by " + (c.UserId ?? "nobody")));
	}

	// argumentsJson: the entry's argument object, or null. Returns the reply as JSON text.
	public static string ExecuteServerCode(string entry, string argumentsJson, string userId)
	{
		lock (sync)
		{
			ServerCodeCalls.Add(new ServerCodeCall { Entry = entry, Arguments = argumentsJson, UserId = userId });
			// SetGameParamaters keeps the game's room and seat in the caller's record, which GetGameParamaters answers
			Obj caller;
			if (entry == "SetGameParamaters" && argumentsJson != null && userId != null && Bucket("mydata").TryGetValue(userId, out caller))
			{
				foreach (var p in ((JsonObject)JsonNode.Parse(argumentsJson)).ToList())
					caller.Fields[p.Key] = p.Value?.DeepClone();
				Save();
			}
			string reply;
			if (replyOverrides.TryGetValue(entry, out reply)) return reply;
			string overridden;
			JsonNode over = dataOverrides.TryGetValue(entry, out overridden) ? JsonNode.Parse(overridden)
				: (Seed["serverCode"] as JsonObject)?[entry]?.DeepClone();
			JsonNode data = over;
			if (over == null || over is JsonObject)
			{
				Obj mine;
				JsonObject record = userId != null && Bucket("mydata").TryGetValue(userId, out mine) ? (JsonObject)mine.Fields.DeepClone() : new JsonObject();
				if (userId != null && !record.ContainsKey("id")) record["id"] = userId;
				if (over != null)
					foreach (var p in ((JsonObject)over).ToList())
						record[p.Key] = p.Value?.DeepClone();
				data = record;
			}
			return Json(new JsonObject { ["returnedValue"] = new JsonObject { ["error"] = false, ["errorCode"] = 0, ["data"] = data } });
		}
	}
}
