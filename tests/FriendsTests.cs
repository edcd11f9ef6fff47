using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using ArabicSupport;
using Xunit;

// Friends, notifications, gifts, leaderboards, teams and the level selection, from the start with two players
// (Ali = player 1, Sara = player 2; Omar signed up but away). The game's server code is not rebuilt: what it would have
// stored (friendships, notification records, Ali's level 10) is written into the cloud stand-in's data before the run,
// and what it would push is sent to the user's topic at that point of the script.
public class FriendsTests
{
	/// <summary>
	/// The ids the cloud gives the three sign-ups, in sign-up order.
	/// </summary>
	const string Ali = "user00001", Sara = "user00002", Omar = "user00003";
	const string Friends = "UI Root/FriendPopup/BG/Tween/Sprite/Scroller/Scroll View/Friends", Popup = "show UI Root/NotifPopup/NotificationPopup";
	const string Notis = "UI Root/NotifPopup/Menu/BG/Tween/Scroller/Scroll View/Notifications";
	/// <summary>
	/// A returning data folder for the three players. Ali's exp is 4500, which shows as level 10.
	/// records may change the mydata and notifications buckets before the run.
	/// </summary>
	static string Cloud(Action<JsonObject, JsonObject> records = null)
	{
		return GameRun.Returning("Ali Sara Omar", cloud =>
		{
			JsonObject my = cloud["Buckets"]["mydata"].AsObject();
			my[Ali]["Fields"]["exp"] = 4500;
			records?.Invoke(my, cloud["Buckets"]["notifications"].AsObject());
		});
	}

	/// <summary>
	/// Replaces Ali's friends with the others, in order, and adds Ali to each of theirs. Each of
	/// those records must already hold a friends array.
	/// </summary>
	static void Befriend(JsonObject my, params string[] others)
	{
		my[Ali]["Fields"]["friends"] = new JsonArray(others.Select(o => (JsonNode)o).ToArray());
		foreach (string o in others) my[o]["Fields"]["friends"].AsArray().Add(Ali);
	}

	/// <summary>
	/// Builds a notification record dated now. Values go in unescaped, so they must hold no quotes.
	/// more goes inside "data" and must start with a comma.
	/// </summary>
	static string Noti(string id, string type, string from, string name, string more = "")
	{
		return "{\"id\":\"" + id + "\",\"type\":\"" + type + "\",\"relatedUser\":\"" + from + "\",\"date\":" + DateTimeOffset.Now.ToUnixTimeMilliseconds()
			+ ",\"data\":{\"senderName\":\"" + name + "\",\"senderAvatar\":2" + more + "}}";
	}

	// the server's actions: a push to a user's topic (for the sender's action), an answer of a server code entry
	static Action Push(string from, string to, string type, string name, string more = "")
	{
		// Built now but sent only when the script reaches it. A gift goes to the receiver's
		// "ReceivedGift" topic, and any other type goes to the topic of that name.
		string noti = Noti("-1", type, from, name, more);
		return () => KiiCloud.SendMessage(from, to, type == "Gift" ? "ReceivedGift" : type, new JsonObject { ["stringifiedData"] = noti }.ToJsonString());
	}
	/// <summary>
	/// The override stays for every later call of the entry, until it is replaced.
	/// </summary>
	static Action Reply(string entry, string json) { return () => KiiCloud.SetServerCodeReply(entry, json); }

	// the notification popup's close button: the next waiting notification shows a second (of real time) later
	static readonly object[] NextPopup = { "call NGUINotificationBehaviour.SkipPopup", (Action)(() => Thread.Sleep(1100)), "wait 0.2" };

	// runs the commands and actions with two players and returns what was printed
	static string Run(string data, params object[] lines)
	{
		// An object[] item such as NextPopup is spread into its parts.
		return GameRun.Run(_ => new Lines(lines.SelectMany(l => l as object[] ?? new[] { l })), data, 2);
	}

	/// <summary>
	/// Feeds the script one line at a time. Actions run when the next line is asked for, so they
	/// run after the previous command has finished. null ends the script.
	/// </summary>
	class Lines(IEnumerable<object> items) : TextReader
	{
		readonly Queue<object> lines = new Queue<object>(items);
		public override string ReadLine()
		{
			while (lines.Count > 0 && lines.Peek() is Action a) { lines.Dequeue(); a(); }
			return lines.Count > 0 ? (string)lines.Dequeue() : null;
		}
	}

	// what the last such command printed
	static string After(string output, string command)
	{
		// Runs from the last "]> command" prompt to the next prompt, or to the end. The + 3 skips
		// this prompt's own "]> ".
		int i = output.LastIndexOf("]> " + command + "\n"), end = output.IndexOf("]> ", i + 3);
		Assert.True(i >= 0, command);
		return output.Substring(i, (end < 0 ? output.Length : end) - i);
	}

	// invited from the main menu, online friends come first (their rows' names sort before the others'); a friend removed
	[Fact]
	public void FriendListShowsOnlineFriendsFirstAndRemovesAFriend()
	{
		// Omar is befriended first, yet online Sara sorts as row 0.
		string output = Run(Cloud((my, n) => Befriend(my, Omar, Sara)), "wait 6", "call NGUIMainBehaviour.OpenFriendInvite", "wait 1", "show " + Friends, "show UI Root/Menus/MainMenu/onlineFriends",
			"tap " + Friends + "/1-Omar/Buttons/remove", "wait 0.5", "tap UI Root/ConfirmationPopup(Clone)/Yes", "wait 3", "show " + Friends);
		// 8HXZJY is Sara's friend code, used in the next test.
		Assert.Contains("\n  0-Sara\n    FriendID  \"8HXZJY\"\n    labels\n      Name  \"Sara\"\n      Description  \"LVL. 1\"\n    avatar  [avatar0] (button)\n    online  [online]\n", output);
		Assert.Matches("\n  1-Omar\n(    .*\n)*?    avatar .*\n    Buttons", output);
		Assert.Contains("onlineFriends  \"1 online\"", output);
		Assert.Contains("server code removeFriend {\"friendId\":\"user00003\"} by user00001", KiiCloud.FormatServerCodeCalls());
		Assert.DoesNotContain("Omar", After(output, "show " + Friends));
		// past the 2.5 s online refresh: the removed row is no longer walked, and Sara keeps her online dot
		Assert.Contains("    online  [online]\n", After(output, "show " + Friends));
		Assert.DoesNotContain("NullReferenceException", output);
	}

	[Fact]
	public void AddingAFriendByCodeAndTheServersRefusals()
	{
		// The first call gets the default reply. The two replies set later answer the second and
		// third calls.
		string output = Run(Cloud(), "wait 2", "call NGUIFriendBehaviour.AddFriendWithCode 8HXZJY", Reply("addFriendByCode", "{\"returnedValue\":{\"error\":true,\"errorCode\":8,\"errorMessage\":\"\"}}"),
			"call NGUIFriendBehaviour.AddFriendWithCode X1", Reply("addFriendByCode", "{\"returnedValue\":{\"error\":true,\"errorCode\":7,\"errorMessage\":\"\"}}"),
			"call NGUIFriendBehaviour.AddFriendWithCode 8HXZJY", "wait 1", "show UI Root", "player 2", Push(Ali, Sara, "FriendRequest", "Ali"), "wait 0.5", NextPopup, Popup);
		// The code is sent in lower case.
		Assert.Contains("server code addFriendByCode {\"shortCode\":\"8hxzjy\"} by user00001\nserver code addFriendByCode {\"shortCode\":\"x1\"}", KiiCloud.FormatServerCodeCalls());
		foreach (string message in new[] { "Friend request sent", "User not found", "Friend already added" }) Assert.Contains("messageLbl  \"" + message + "\"", output);
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("أرسل لك Ali طلب صداقة") + "\"", output);
	}

	// accepting a request also drops that user's other requests; the server then tells the sender by push
	[Fact]
	public void AcceptingAFriendRequest()
	{
		// Accepting one of Ali's two requests should drop both and leave Omar's acceptance.
		string data = Cloud((my, n) => n[Sara]["Fields"]["notifications"] = JsonNode.Parse("[" + Noti("n1", "FriendRequest", Ali, "Ali") + "," + Noti("n2", "FriendRequest", Ali, "Ali") + "," + Noti("n3", "FriendAccept", Omar, "Omar") + "]"));
		string output = Run(data, "wait 2", "player 2", "call NGUINotificationBehaviour.ShowHideNotificationMenu", "wait 1", "tap " + Notis + "/NotificationItem(Clone)/Buttons/accept", "wait 1",
			"show " + Notis, "call NGUINotificationBehaviour.ShowHideNotificationMenu", "wait 1", "call NGUIMainBehaviour.ShowFriendMenu", "wait 1", "show " + Friends,
			"player 1", Push(Sara, Ali, "FriendAccept", "Sara"), "wait 0.5", NextPopup, Popup);
		Assert.Contains("server code acceptFriend {\"friendId\":\"user00001\"} by user00002", KiiCloud.FormatServerCodeCalls());
		Assert.Contains("Name  \"Omar\"", After(output, "show " + Notis));
		Assert.DoesNotContain("Ali", After(output, "show " + Notis));
		// Level 10 comes from Ali's exp of 4500.
		Assert.Contains("Name  \"Ali\"\n      Description  \"LVL. 10\"", After(output, "show " + Friends));
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("قبل Sara طلب صداقتك") + "\"", output);
	}

	// short of coins for a level, the out-of-coins popup's "ask" lists the friends with only that button
	[Fact]
	public void AskingAFriendForHelp()
	{
		// The second tap starts the level. Level 5 needs more coins than Ali holds, so the
		// out-of-coins popup opens.
		const string Level5 = "tap UI Root/Menus/LevelSelectionMenu/Scroll View/Level_5", Row = Friends + "/0-Sara/Buttons";
		string output = Run(Cloud((my, n) => Befriend(my, Sara)), "wait 3", "call MenuManager.OpenLevelSelectionMenu", "wait 1", Level5, "wait 0.5", Level5, "wait 0.5",
			"call NGUIOutOfCoinsBehaviour.AskForHelp", "wait 1", "show " + Row, "tap " + Row + "/ask", "wait 1", "show " + Friends,
			"player 2", Push(Ali, Sara, "AskedForHelp", "Ali"), "wait 0.5", NextPopup, Popup);
		Assert.Matches("Buttons\n(  gift.*\n)?  ask  \\[ask\\] \\(button\\)\n\\[", After(output, "show " + Row));
		Assert.Contains("server code askForHelp {\"friendId\":\"user00002\"} by user00001", KiiCloud.FormatServerCodeCalls());
		Assert.Contains("\n  90-Sara\n", After(output, "show " + Friends));
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("يحتاج Ali مساعدتك، أرسل له هدية") + "\"", output);
	}

	// from level 10, up to the day's allowance the server gives; the amount is the slider's share of it
	[Fact]
	public void SendingAGiftAndTheDailyLimit()
	{
		const string Gift = "tap " + Friends + "/Sara/Buttons/gift", Money = "show UI Root/Menus/MainMenu/money";
		// The slider's 10% of the 500 allowance sends 50, so Ali has 1000 − 50 = 950. An allowance
		// of 0 then hits the daily limit. Sara, at level 1, is refused by the level-10 rule.
		string output = Run(Cloud((my, n) => Befriend(my, Sara)), "wait 2", "tap UI Root/Menus/MainMenu/Friends", "wait 1", Gift, "wait 1", "show UI Root/SendGiftMenu",
			"tap UI Root/SendGiftMenu/Send", "wait 1", Money, (Action)(() => KiiCloud.SetServerCodeData("GetAvaliableGoldGift", "{\"GiftGold\":0}")), Gift, "wait 1", "show UI Root",
			"player 2", Push(Ali, Sara, "Gift", "Ali", ",\"amount\":50"), "wait 0.5", NextPopup, "wait 0.5", Popup, Money,
			"tap UI Root/Menus/MainMenu/Friends", "wait 1", "tap " + Friends + "/Ali/Buttons/gift", "wait 1", "show UI Root");
		Assert.Contains("  name  \"Sara\"\n  Slider  <10%>\n    Money  \"50\"\n    Total  \"500\"", After(output, "show UI Root/SendGiftMenu"));
		Assert.Contains("server code sendGift {\"receiverId\":\"user00002\",\"amount\":50,\"Type\":0} by user00001", KiiCloud.FormatServerCodeCalls());
		// Sara gets 1000 + 50 = 1050 from the gift.
		Assert.Matches("money  \"950\"(.*\n)*.*money  \"1050\"", output);
		Assert.Contains("messageLbl  \"" + ArabicFixer.Fix("عفوا لقد تجاوزت الحد المسموح لارسال الهداية يومياً"), output);
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("أرسل لك Ali هدية بقيمة 50 عملة") + "\"", output);
		Assert.Contains("messageLbl  \"" + ArabicFixer.Fix("عفوا ارسال الهداية متاح فقط بداية من المستوي العاشر"), output);
	}

	// the server's list: its unread count, one deleted, then all cleared after confirming
	[Fact]
	public void NotificationsListDeleteAndClear()
	{
		const string Count = "show UI Root/Menus/MainMenu/Notifications0";
		// The items are listed in this order. n1 is premium, and n3's amount is a string.
		string data = Cloud((my, n) => n[Sara]["Fields"]["notifications"] = JsonNode.Parse("[" + Noti("n2", "FriendAccept", Ali, "Ali") + ","
			+ Noti("n1", "FriendRequest", Omar, "Omar", ",\"isPremium\":true") + "," + Noti("n3", "Gift", Ali, "Ali", ",\"amount\":\"50\"") + "]"));
		string output = Run(data, "player 2", "wait 2", Count, "tap UI Root/Menus/MainMenu/Notifications0", "wait 1", "show " + Notis,
			"tap " + Notis + "/NotificationItem(Clone)/Buttons/delete", "wait 1", "show " + Notis + "/NotificationItem(Clone)/labels",
			"tap UI Root/NotifPopup/Menu/BG/Clear", "wait 0.5", "tap UI Root/ConfirmationPopup(Clone)/Yes", "wait 1", "show " + Notis, "wait 1", Count);
		Assert.Matches("\"Ali\"\n.*\"Accepted your friend request\"(.*\n){4} *delete.*\n(.*\n)*.*\"Omar\"\n.*\"Sent you a friend request\"\n *s_PremUser(.*\n){4} *accept.*\n *refuse"
			+ ".*\n(.*\n)*.*\"Ali\"\n.*\"" + UnityConstants.ConvertToNGUIArabicText("أرسل لك هدية بقيمة 50 عملة") + "\"(.*\n){4} *gift", output);
		// The first delete button belongs to n2, the first item.
		Assert.Matches("deleteNotification {\"notificationId\":\"n2\"} by user00002\n(.*\n)*server code clearNotifications null", KiiCloud.FormatServerCodeCalls());
		Assert.Contains("Name  \"Omar\"", After(output, "show " + Notis + "/NotificationItem(Clone)/labels"));
		Assert.DoesNotContain("Item", After(output, "show " + Notis));
		// The unread count is 3 before the list is cleared and 0 after.
		Assert.Matches("Count  \"3\"(.*\n)*.*Count  \"0\"", output);
	}

	// each topic reaches its handler: refusals show at once, notifications one at a time, and one already waiting is not queued twice (another from the same sender is)
	[Fact]
	public void PushesAreDispatchedByTopicAndAWaitingDuplicateIsDropped()
	{
		// The same gift is sent twice. The copy sent while the first is still waiting is dropped,
		// so only 50 is credited (1000 → 1050).
		Action gift = Push(Omar, Ali, "Gift", "Omar", ",\"amount\":50");
		string output = Run(Cloud(), "wait 2", gift, gift, Push(Omar, Ali, "FriendRequest", "Omar"), Push(Omar, Ali, "FriendAccept", "Omar"), Push(Omar, Ali, "GameRefuseInGame", "Omar"), "wait 0.5", Popup, NextPopup, NextPopup, NextPopup, NextPopup, "wait 0.5", "show UI Root/Menus/MainMenu/money");
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("صديقك Omar يلعب في غرفة أخرى!") + "\"", output);
		// The refusal is sent last but served first. The other notifications follow in the order
		// sent.
		Assert.Equal(new[] { "GameRefuseInGame", "Gift", "FriendRequest", "FriendAccept" }, output.Split('\n').Where(l => l.Contains("serving popup for")).Select(l => l.Substring(l.IndexOf(" for") + 4)));
		Assert.Contains("money  \"1050\"", output);
	}

	[Fact]
	public void InvitingAFriendFromTheLevelSelectionAndTheRefusal()
	{
		// Picking a level with Sara's id invites her to that game.
		string output = Run(Cloud((my, n) => Befriend(my, Sara)), "wait 3", "call MenuManager.OpenFriendMatchingMenu user00002", "wait 1",
			"tap UI Root/Menus/LevelSelectionMenu/Scroll View/Level_0", "wait 1", "player 2", "show UI Root/NotifPopup/InvitePopup",
			"tap UI Root/NotifPopup/InvitePopup/Reject", "wait 1", "player 1", Popup, "show UI Root");
		Assert.Matches("content  \"\\w{8} .* Ali .*\"\n  Accept  \\(button\\)\n  Reject", After(output, "show UI Root/NotifPopup/InvitePopup"));
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("رفض Sara دعوتك للعب") + "\"", output);
		Assert.Contains("messageLbl  \"Friend rejected the game\"", output);
	}

	// a second invite shown after the first was skipped is rejected by its own 30 s timer, not the first's; the I key (a
	// tester's invite) does nothing in a released build
	[Fact]
	public void ASkippedInvitesTimerLeavesTheNextInviteAndTheTestKeyDoesNothing()
	{
		// The refusal is served on player 2, Sara's side.
		const string Refused = "[2] !!!!!!!!!serving popup forGameRefuse";
		// Omar's invite arrives at about 2 s and expires at about 32 s. Sara's arrives at about 12
		// s and expires at about 42 s. The check at about 38 s falls between the two, and the wait
		// 6 that follows passes Sara's timer.
		string output = Run(Cloud(), "wait 2", "key I", Push(Omar, Ali, "GameInvite", "Omar", ",\"roomId\":\"R1\""), "wait 10",
			Push(Sara, Ali, "GameInvite", "Sara", ",\"roomId\":\"R2\""), NextPopup, "wait 25", "show UI Root/NotifPopup/InvitePopup", "wait 6");
		Assert.Contains("content  \"" + UnityConstants.ConvertToNGUIArabicText("يدعوك صديقك Sara للانضمام إليه في الغرفة R2") + "\"", After(output, "show UI Root/NotifPopup/InvitePopup"));
		Assert.DoesNotContain(Refused, output.Substring(0, output.IndexOf("]> wait 6")));
		Assert.Contains(Refused, After(output, "wait 6"));
		Assert.DoesNotContain("at NGUINotificationBehaviour.Update", output);
	}

	// the friends' data did not load (the internet dropped at the start): online friends missing from the list are passed over
	[Fact]
	public void OnlineStatusOfFriendsMissingFromTheList()
	{
		// Going offline for a second just after the start makes Sara's data fail to load, yet she
		// still counts as online.
		string output = Run(Cloud((my, n) => Befriend(my, Sara)), "wait 0.1", "internet off", "wait 1", "internet on", "wait 2", "call NGUIMainBehaviour.ShowFriendMenu", "wait 8",
			"show UI Root/Menus/MainMenu/onlineFriends");
		Assert.Contains("Failed to load friend user00002", output);
		Assert.Contains("onlineFriends  \"1 online\"", output);
		Assert.DoesNotContain("KeyNotFoundException", output);
	}

	// around me: the server's players before and after me, and my own row; the top: ranked, with medals
	[Fact]
	public void LeaderboardsAroundMeAndTheTop()
	{
		const string Grid = "show UI Root/LeaderboardPopup/BG/Scroll View/Grid";
		// MyRankChanged false switches to the top list.
		string output = Run(Cloud(), "wait 2", "call NGUILeaderboardsBehaviour.ToggleShow", "wait 1", "show UI Root/LeaderboardPopup/BG/MyRank", Grid,
			"call NGUILeaderboardsBehaviour.MyRankChanged false", "wait 1", Grid);
		Assert.Contains("Rank  [Silver]\n  Elo  \"1000/1500\"", output);
		Assert.Matches("\"Khalid\"\n.*\"1030\"(.*\n)*.*\"Ali\"\n.*\"1000\"(.*\n)*.*\"Faisal\"\n.*\"980\"\n *avatarFrame\n *s_gold(.*\n)*.*MyRankChanged", output);
		Assert.Matches("\"Abu Fahad\"(.*\n)* *Index  \"1\"\n *s_rankSprite  \\[lb_gold\\](.*\n)*.*\"Saad\"(.*\n)*.*lb_silver(.*\n)*.*\"Noura\"(.*\n)*.*Index  \"3\"\n.*lb_bronze", After(output, Grid));
	}

	// a locked level asks for the level it needs; an open one shows the opponent chooser, then the game starts
	[Fact]
	public void LevelSelectionAndTheOpponentChooser()
	{
		const string Menu = "UI Root/Menus/LevelSelectionMenu";
		// Sara is level 1, so Level_1 is locked. Next shows the following page's bid, Prev goes
		// back, and Level_0 opens the chooser.
		string output = Run(Cloud(), "wait 3", "player 2", "call MenuManager.OpenLevelSelectionMenu", "wait 1", "show " + Menu, "tap " + Menu + "/Next", "wait 0.5",
			"show " + Menu + "/Bid", "tap " + Menu + "/Scroll View/Level_1", "wait 0.5", "show UI Root", "tap " + Menu + "/Prev", "wait 0.5",
			"tap " + Menu + "/Scroll View/Level_0", "wait 1", "show UI Root/ChoosingOpponent", "wait 2");
		Assert.Matches("Level_0  \\(button\\)\n *LevelPic.*\n *Dots.*\n *Level_1  \\(button\\)\n *LevelPic.*\n *Lock(.*\n)*  Bid  \"100\"\n  Reward  \"200\"\n  Money  \"1000\"", After(output, "show " + Menu));
		Assert.Contains("Bid  \"250\"", output);
		Assert.Contains("messageLbl  \"Reach level 2 to unlock\"", output);
		Assert.Contains("ChoosingOpponent\n  Opponents", output);
		Assert.Contains("[2] Starting level 0", output);
	}

	// two players choose a level: the first opens a public game as Play now does, the second joins it; each plays at his
	// level's bid, computer players take the empty seats
	[Fact]
	public void TwoPlayersChoosingALevelPlayOneGame()
	{
		const string Level = "tap UI Root/Menus/LevelSelectionMenu/Scroll View/Level_";
		// Ali opens level 1 first. Sara joins through level 0 five seconds later. 66 s leaves time
		// for the seats to fill and the cards to be dealt.
		string output = Run(Cloud(), "wait 3", "call MenuManager.OpenLevelSelectionMenu", "wait 1", Level + "1", "wait 0.5", Level + "1", "wait 5", "player 2",
			"call MenuManager.OpenLevelSelectionMenu", "wait 1", Level + "0", "wait 66", "show UI Root/Cards/HandSouth", "player 1", "show UI Root/GameNGUI/Players", "show UI Root/Cards");
		// Sara sits North, opposite Ali. The computer players take West and East.
		Assert.Matches("Player West\n    Name  \"1# " + ArabicFixer.Fix("لاعب آلي") + "\"(.*\n)*  Player North\n    Name  \"Sara\"(.*\n)*  Player East\n    Name  \"3# ", After(output, "show UI Root/GameNGUI/Players"));
		Assert.Matches("\nHandSouth\n  \\w+-\\w+ ", After(output, "show UI Root/Cards/HandSouth"));
		Assert.Matches("\n  HandSouth\n    \\w+-\\w+ ", After(output, "show UI Root/Cards"));
		string[] games = KiiCloud.ServerCodeCalls.Where(c => c.Entry == "joinGame").Select(c => c.UserId + " " + c.Arguments).ToArray();
		// \1 requires Sara's gameId to be Ali's, while each sends his own level.
		Assert.Matches("^" + Ali + " \\{\"gameId\":\"(\\w+)\",\"level\":1,.*\n" + Sara + " \\{\"gameId\":\"\\1\",\"level\":0,", string.Join("\n", games));
	}

	[Fact]
	public void TeamCallsReachTheServer()
	{
		const string Menu = "tap UI Root/Menus/TournamentMenu/";
		// "type" fills the named input field before the button is tapped.
		string output = Run(Cloud(), "wait 2", "call MenuManager.OpenTournamentMenu", "wait 1", "type createTeamName Falcons", "type createTeamPassword 1234", Menu + "Create",
			"type JoinTeamId team1", Menu + "Join", "type searchName Fal", Menu + "Search", Menu + "ListTeams", "type getInfoId team1", Menu + "GetInfo",
			Menu + "KickMember", Menu + "LeaveTeam", Menu + "DeleteTeam", Menu + "SubmitTeam", "wait 1");
		Assert.Matches("TEAM CREATED: team1\n(.*\n)*.*TEAM JOINED\n(.*\n)*.*==========TEAM team1 ==========\n.*Falcons\n.*True\n(.*\n)*.*TEAM INFO", output);
		// The calls come in tap order. The last four send an empty object and listTeams sends a
		// page size of 10.
		Assert.Equal(new[] { "createTeam {\"name\":\"Falcons\",\"password\":\"1234\"}", "joinTeam {\"teamId\":\"team1\"}", "searchTeams {\"name\":\"Fal\"}", "listTeams {\"pageSize\":10}",
			"getTeamInfo {\"teamId\":\"team1\"}", "kickTeamMember {}", "leaveTeam {}", "deleteTeam {}", "submitTeam {}" },
			KiiCloud.ServerCodeCalls.Where(c => c.Entry.Contains("Team")).Select(c => c.Entry + " " + (c.Arguments ?? "null")));
	}
}
