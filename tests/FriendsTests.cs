using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

// Issue 6: friends, notifications, gifts, leaderboards, teams and the level selection, run from the start with two
// players (Ali = player 1, Sara = player 2). The game's server code is not rebuilt: what it would have stored
// (friendships, notification records, Ali's level 10) is written into the cloud stand-in's data before the run,
// and what it would have pushed is sent to the user's topic at the point of the script where it would be.
public class FriendsTests
{
	const string Ali = "user00001", Sara = "user00002", Omar = "user00003";
	const string Friends = "UI Root/FriendPopup/BG/Tween/Sprite/Scroller/Scroll View/Friends/";
	const string Notis = "UI Root/NotifPopup/Menu/BG/Tween/Scroller/Scroll View/Notifications/NotificationItem(Clone)/";
	static readonly Lazy<string> signedUp = new Lazy<string>(() => { string d = GameRun.NewDataFolder(); GameRun.Script("wait 3\nquit", d, 3); return d; });

	// the three players signed up, then the server's records
	static string Cloud(Action<JsonObject, JsonObject> records = null)
	{
		string data = GameRun.NewDataFolder();
		foreach (string f in Directory.GetFiles(signedUp.Value, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(data, Path.GetRelativePath(signedUp.Value, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		string file = Path.Combine(data, "kii-cloud.json");
		JsonObject cloud = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		JsonObject my = cloud["Buckets"]["mydata"].AsObject(), notis = cloud["Buckets"]["notifications"].AsObject();
		my[Ali]["Fields"]["name"] = "Ali";
		my[Ali]["Fields"]["exp"] = 4500;
		my[Sara]["Fields"]["name"] = "Sara";
		my[Omar]["Fields"]["name"] = "Omar";
		records?.Invoke(my, notis);
		File.WriteAllText(file, cloud.ToJsonString());
		return data;
	}

	static void Befriend(JsonObject my, string a, params string[] others)
	{
		my[a]["Fields"]["friends"] = new JsonArray(others.Select(o => (JsonNode)o).ToArray());
		foreach (string o in others) my[o]["Fields"]["friends"].AsArray().Add(a);
	}

	static string Noti(string id, string type, string from, string name, string more = "")
	{
		return "{\"id\":\"" + id + "\",\"type\":\"" + type + "\",\"relatedUser\":\"" + from + "\",\"date\":" + DateTimeOffset.Now.ToUnixTimeMilliseconds()
			+ ",\"data\":{\"senderName\":\"" + name + "\",\"senderAvatar\":2" + more + "}}";
	}

	static void Records(JsonObject notis, string user, params string[] list)
	{
		notis[user]["Fields"]["notifications"] = JsonNode.Parse("[" + string.Join(",", list) + "]");
	}

	// what the server pushes to a user's topic
	static Action Push(string to, string topic, string noti)
	{
		return () => KiiCloud.SendMessage(Omar, to, topic, new JsonObject { ["stringifiedData"] = noti }.ToJsonString());
	}

	static Action Reply(string entry, string json) { return () => KiiCloud.SetServerCodeReply(entry, json); }
	static Action Data(string entry, string json) { return () => KiiCloud.SetServerCodeData(entry, json); }

	// the notification popup's close button; the next queued notification shows a second (of real time) later
	static readonly object[] NextPopup = { "call NGUINotificationBehaviour.SkipPopup", (Action)(() => Thread.Sleep(1100)), "wait 0.2" };

	// runs the lines (commands, actions, or lists of them) with two players and returns what was printed
	static string Run(string data, params object[] lines)
	{
		var output = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(output);
		try { Host.Program.Run(new[] { "--data", data, "--players", "2" }, new Lines(lines.Concat(new[] { "quit" }))); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	class Lines : TextReader
	{
		readonly Queue<object> lines = new Queue<object>();
		public Lines(IEnumerable<object> items) { foreach (object i in items) if (i is object[] a) foreach (object x in a) lines.Enqueue(x); else lines.Enqueue(i); }
		public override string ReadLine()
		{
			while (lines.Count > 0 && lines.Peek() is Action a) { lines.Dequeue(); a(); }
			return lines.Count > 0 ? (string)lines.Dequeue() : null;
		}
	}

	// what a command printed (up to the next command)
	static string After(string output, string command)
	{
		int i = output.IndexOf("]> " + command + "\n");
		Assert.True(i >= 0, command);
		int end = output.IndexOf("]> ", i + command.Length + 4);
		return output.Substring(i, (end < 0 ? output.Length : end) - i);
	}

	[Fact]
	public void FriendListShowsEachFriendWithItsOnlineDot()
	{
		string output = Run(Cloud((my, n) => Befriend(my, Ali, Sara, Omar)), "wait 6", "tap UI Root/Menus/MainMenu/Friends", "wait 1",
			"show " + Friends + "Sara", "show " + Friends + "Omar", "show UI Root/Menus/MainMenu/onlineFriends");
		Assert.Contains("Name  \"Sara\"\n        Description  \"LVL. 1\"\n        avatar  [avatar0] (button)\n        online  [online]\n        Buttons\n          gift", After(output, "show " + Friends + "Sara"));
		Assert.DoesNotContain("online", After(output, "show " + Friends + "Omar"));
		Assert.Contains("onlineFriends  \"1 online\"", output);
	}

	// invited from the main menu, the online friends come first: their rows' names sort before the others'
	[Fact]
	public void InvitingFromTheMainMenuListsOnlineFriendsFirst()
	{
		string output = Run(Cloud((my, n) => Befriend(my, Ali, Sara, Omar)), "wait 6", "call NGUIMainBehaviour.OpenFriendInvite", "wait 1", "show " + Friends);
		string list = After(output, "show " + Friends);
		Assert.Contains("      0-Sara\n", list);
		Assert.Contains("      1-Omar\n", list);
	}
}
