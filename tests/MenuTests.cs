using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ArabicSupport;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The start and the menu screens' jobs, run from the host's start by typed commands.
public class MenuTests
{
	/// <summary>
	/// Msg prints the popup's label, then closes the popup. The half second lets it go before the
	/// next command.
	/// </summary>
	const string M = "UI Root/Menus/MainMenu/", R = "UI Root/ManualRegisteration/", Msg = "show UI Root/MessagePopup(Clone)/messageLbl\ntap UI Root/MessagePopup(Clone)/Popup/OK\nwait 0.5\n";
	const string Guest = "wait 2\ntap UI Root/Menus/LoginMenu/Play\nwait 3\n", Settings = "tap " + M + "Settings\nwait 1\n";
	const string SignUp = "wait 2\ntap UI Root/Menus/LoginMenu/Email\ntap " + R + "LoginForm/SignUp\n";
	static readonly string Registered = SignUp + Fill("SignupForm", "Email a@b.com", "Password secret1", "PasswordConfirm secret1", "UserName Sami", "Register") + "wait 3\n";

	// typed fields of a form, and a tap on its button last
	static string Fill(string form, params string[] fields)
	{
		return string.Concat(fields.Select(f => (f.Contains(' ') ? "type " : "tap ") + R + form + "/" + f + "\n"));
	}

	/// <summary>
	/// The label line as `show` prints it, with the text passed through ArabicFixer as the game
	/// shows it.
	/// </summary>
	static string Said(string text) { return "messageLbl  \"" + ArabicFixer.Fix(text) + "\""; }

	// the output of each `show` command, in order
	static string[] Shows(string output)
	{
		// Each command's echo starts a line with "> ", or "[2]> " when player 2 typed it.
		// Splitting there and keeping blocks that begin with "show" gives one block per show
		// command.
		return System.Text.RegularExpressions.Regex.Split(output, @"\n(?:\[\d+\])?> ").Where(b => b.StartsWith("show")).ToArray();
	}

	static JsonNode Cloud(string data, Action<JsonNode> edit = null)
	{
		string file = Path.Combine(data, "kii-cloud.json");
		JsonNode cloud = JsonNode.Parse(File.ReadAllText(file));
		// The file is written back only when there is an edit.
		if (edit != null) { edit(cloud); File.WriteAllText(file, cloud.ToJsonString()); }
		return cloud;
	}

	static JsonNode MyData(JsonNode cloud, string user) { return cloud["Buckets"]["mydata"][user]["Fields"]; }

	[Fact]
	public void FirstRunShowsLoginMenuThenTheMainMenuHeaderShowsThePlayersData()
	{
		string data = GameRun.NewDataFolder();
		Assert.Contains("LoginMenu\n    Languages", GameRun.Script("wait 2\nshow UI Root/Menus", data, 2));
		Cloud(data, c =>
		{
			// Per the header check below, exp 250 shows as "Lvl. 2" at 75%, and elo 1600 shows the
			// Gold rank.
			foreach (var (key, value) in new[] { ("exp", 250), ("money", 1234), ("elo", 1600) }) MyData(c, "user00001")[key] = value;
			// Friends on both sides. With two players running, the header counts user00002 as "1
			// online".
			MyData(c, "user00001")["friends"] = new JsonArray("user00002");
			MyData(c, "user00002")["friends"] = new JsonArray("user00001");
			// One friend request notification, which the header counts as "1".
			c["Buckets"]["notifications"]["user00001"]["Fields"]["notifications"] = JsonNode.Parse("[{\"id\":\"n1\",\"type\":\"FriendRequest\",\"relatedUser\":\"user00002\",\"date\":"
				+ DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds() + ",\"data\":null}]");
		});
		string header = Shows(GameRun.Script("wait 7\nshow UI Root/Menus/MainMenu", data, 2))[0];
		foreach (string part in new[] { "Count  \"1\"", "avatar  [avatar0]", "lvl  \"Lvl. 2\"", "userName  \"Player\"", "money  \"1234\"", "RankSprite  [Gold]", "exp  <75%>", "onlineFriends  \"1 online\"" })
			Assert.Contains(part, header);
	}

	[Fact]
	public void LanguageChoiceThenPlayOpensTheMainMenu()
	{
		string[] shows = Shows(GameRun.Script("wait 2\ntap UI Root/Menus/LoginMenu/Languages/enToggle\nshow UI Root/Menus/LoginMenu/Languages\n"
			+ "tap UI Root/Menus/LoginMenu/Play\nwait 1\nshow UI Root/Menus"));
		Assert.Contains("enToggle  (on)\n    Label  \"English\"\n  frToggle  (off)", shows[0]);
		Assert.StartsWith("show UI Root/Menus\nMenus\n  MainMenu\n", shows[1]);
	}

	[Fact]
	public void SoundToggleHidesAndShowsTheMutedMark()
	{
		string sound = "show " + M + "Sound\ntap " + M + "Sound\n";
		// Each show comes before its tap, so the muted mark reads on, off, on.
		Assert.Equal(new[] { true, false, true }, Shows(GameRun.Script(Guest + sound + sound + sound)).Select(x => x.Contains("BanMusic")));
	}

	[Fact]
	public void DailyBonusIsOfferedThenClaimedAndDoubledThroughTheRewardedVideo()
	{
		// Claim first, then key O for the rewarded video. The money show comes before the video,
		// so it holds only the first claim.
		string[] shows = Shows(GameRun.Script(Guest + "show " + M + "DailyBonus/reward 0\ntap " + M + "DailyBonus/Claim\nwait 2\nshow " + M + "DailyBonus\nshow " + M + "money\nkey O\nwait 2"));
		Assert.Contains("s_highLighted", shows[0]);
		Assert.DoesNotContain("\nDailyBonus", shows[1]);
		Assert.Contains("money  \"1100\"", shows[2]);
		string[] claims = KiiCloud.ServerCodeCalls.Where(c => c.Entry == "claimDailyBonus").Select(c => c.Arguments).ToArray();
		// Type 0 is the claim and Type 1 the doubling through the video, in that order.
		Assert.Equal(new[] { "{\"Type\":0}", "{\"Type\":1}" }, claims);
	}

	[Fact]
	public void TimedGiftIsClaimedFromTheServer()
	{
		Assert.Contains("money  \"1050\"", GameRun.Script(Guest + "wait 3\ntap " + M + "TimeGift\nwait 1\nshow " + M + "money"));
	}

	[Fact]
	public void UniqueIdMessageShowsOnceAndTheStartThrowsNothing()
	{
		string data = GameRun.NewDataFolder();
		// Both runs use one data folder, so the second start is a returning player who must not
		// see the message again.
		string first = GameRun.Script(Guest + Msg, data), second = GameRun.Script("wait 3\n" + Msg, data);
		// The message ends with the player's longCode in a colour tag, read back from the cloud
		// file.
		Assert.Contains("messageLbl  \"" + ArabicFixer.Fix("هذا رمزك الخاص، شاركه مع أصدقائك ليضيفوك") + "\n[c][66b2ff]" + Cloud(data)["Users"]["user00001"]["Fields"]["longCode"] + "[-][/c]\"", first);
		Assert.DoesNotContain("\nmessageLbl", Shows(second)[0]);
		Assert.DoesNotMatch(@"Error: [\w.]*Exception", first + second);
	}

	[Fact]
	public void RegistrationFormChecksItsFieldsThenLinksTheEmail()
	{
		string data = GameRun.NewDataFolder();
		// Five attempts in turn: an empty form, a bad email, a mismatched confirmation, a short
		// password, then a valid one. Each of the first four has its own message below.
		string script = SignUp + Fill("SignupForm", "Register") + "wait 0.5\n" + Msg + Fill("SignupForm", "Password abc", "UserName Sami", "Email ab.com", "PasswordConfirm abc", "Register") + "wait 0.5\n" + Msg
			+ Fill("SignupForm", "Email a@b.com", "PasswordConfirm abd", "Register") + "wait 0.5\n" + Msg + Fill("SignupForm", "PasswordConfirm abc", "Register") + "wait 0.5\n" + Msg
			+ Fill("SignupForm", "Password secret1", "PasswordConfirm secret1", "Register") + "wait 3\nshow UI Root/Menus";
		string[] shows = Shows(GameRun.Script(script, data));
		Assert.Equal(new[] { "من فضلك قم بملئ جميع الفراغات المطلوبة", "من فضلك أدخل بريد الكتروني صحيح", "كلمات المرور غير متطابقة", "كلمة المرور يجب أن تكون أكثر من 6 أحرف أو أرقام" }.Select(Said),
			shows.Take(4).Select(s => s.Split('\n')[1]));
		Assert.StartsWith("show UI Root/Menus\nMenus\n  MainMenu\n", shows[4]);
		Assert.Equal("a@b.com", (string)Cloud(data)["Users"]["user00001"]["Email"]);
	}

	[Fact]
	public void AnotherDeviceLogsInWithTheEmailAccount()
	{
		// "player 2" sends the commands that follow to the second client. A wrong password comes
		// first, then the right one.
		string output = GameRun.Script(Registered + "player 2\ntap UI Root/Menus/LoginMenu/Email\n" + Fill("LoginForm", "Email a@b.com", "Password wrong11", "Login") + "wait 2\n" + Msg
			+ Fill("LoginForm", "Password secret1", "Login") + "wait 3\nshow UI Root/Menus", null, 2);
		Assert.Contains(Said("البيانات غير صحيحة"), output);
		Assert.Contains("[2] signeeeeeeeeeeeeeeeeeeeeeed", output);
		Assert.Contains("[2] Failed to subscribe to a topic Conflict: PUSH_SUBSCRIPTION_ALREADY_EXISTS", output);
		Assert.StartsWith("show UI Root/Menus\nMenus\n  MainMenu\n", Shows(output).Last());
	}

	[Fact]
	public void PasswordChangeChecksTheFormThenSignsOut()
	{
		string change = "type UI Root/ChangePassword/Old {0}\ntype UI Root/ChangePassword/New {1}\ntype UI Root/ChangePassword/Confirm {1}\ntap UI Root/ChangePassword/Change\nwait 2\n" + Msg;
		// Three changes: the same password, a wrong old one, then a valid one. Skip(1) drops the
		// registration's message from Registered + Msg.
		string output = GameRun.Script(Registered + Msg + Settings + "tap UI Root/Menus/SettingsPopup/ChangePassword\nwait 1\n"
			+ string.Format(change, "secret1", "secret1") + string.Format(change, "wrong11", "secret2") + string.Format(change, "secret1", "secret2"));
		Assert.Equal(new[] { "كلمة المرور الجديدة لابد أن تكون مختلفة عن كلمة المرور السابقة", "كلمة المرور السابقة غير صحيحة", "تم تغيير كلمة المرور بنجاح" }.Select(Said),
			Shows(output).Skip(1).Select(s => s.Split('\n')[1]));
		// Searching only after "change password done" shows the sign-out and the new guest
		// registration come after the change.
		Assert.Contains("Registered User URI : user00002", output.Substring(output.IndexOf("change password done")));
	}

	[Fact]
	public void SettingsLoginButtonSignsOutThenOpensTheLoginMenu()
	{
		// shows[0] is the registration message. shows[1] shows the logged-in label, shows[2] the
		// label after signing out, and shows[3] the login menu.
		string[] shows = Shows(GameRun.Script(Registered + Msg + Settings + "show UI Root/Menus/SettingsPopup\ntap UI Root/Menus/SettingsPopup/LoginButton\nwait 3\n"
			+ Settings + Settings + "show UI Root/Menus/SettingsPopup/LoginButton\ntap UI Root/Menus/SettingsPopup/LoginButton\nwait 1\nshow UI Root/Menus/LoginMenu/Email"));
		Assert.Contains("Facebook  (button)\n  LoginButton\n    Label  \"" + ArabicFixer.Fix("تسجيل الخروج") + "\"\n  ChangePassword  (button)", shows[1]);
		Assert.Contains("Label  \"" + ArabicFixer.Fix("تسجيل الدخول") + "\"", shows[2]);
		Assert.Contains("Email  (button)", shows[3]);
	}

	[Fact]
	public void LinkingFacebookAndTwitterReportsNotSignedIn()
	{
		string output = GameRun.Script(Guest + Msg + "tap " + M + "SocialLogin/Facebook\nwait 2\n" + Msg + "tap " + M + "SocialLogin/Twitter\nwait 1");
		Assert.Contains("messageLbl  \"Failed to fetch facebook data, please make sure you provided the required info\"", output);
		Assert.Contains("===========link twitter===========\nTwitter inited\n> wait 1\nTwitter sign-in is not available", output);
	}

	[Fact]
	public void RateUsShowsAtLevelTwoAndFewStarsThank()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Script("wait 2", data);
		// Written between runs, so the second start reads exp 150, which this test takes as level
		// two.
		Cloud(data, c => MyData(c, "user00001")["exp"] = 150);
		string[] shows = Shows(GameRun.Script("wait 4\ntap UI Root/RateUs/HelpUs_Content/Star3\nshow UI Root/RateUs\ntap UI Root/RateUs/HelpUs_Content/Confirm\nwait 1\nshow UI Root/RateUs", data));
		// Tapping Star3 lights every star up to it.
		Assert.Contains("Star1  (on)\n    Star2  (on)\n    Star3  (on)\n    Star4  (off)", shows[0]);
		Assert.Contains("Unfortunate_Content\n    Label  \"Thanks\"", shows[1]);
	}

	[Fact]
	public void NewsFeedShowsTheTextAndImageFromTheNewsBucket()
	{
		string[] shows = Shows(GameRun.Script(Guest + "show " + M + "NewsFeed\ntap " + M + "NewsFeed/Open\nwait 1\nshow UI Root/NewsFeedPanel\nshow " + M + "NewsFeed"));
		Assert.Contains("Open  (button)\n    New", shows[0]);
		Assert.Contains("Image  <texture 4x3>\n        Text  \"" + ArabicFixer.Fix("مرحبا بكم في بلوت", false, false) + "\"", shows[1]);
		Assert.DoesNotContain("    New", shows[2]);
	}

	[Fact]
	public void LeaguesInformationOpensAndCloses()
	{
		string[] shows = Shows(GameRun.Script(Guest + "tap " + M + "Leagues/Cup\nwait 1\nshow UI Root/LeaguesInfoPanel\ntap UI Root/LeaguesInfoPanel/Popup/Close\nwait 1\nshow UI Root/LeaguesInfoPanel"));
		Assert.Contains("Text  \"" + ArabicFixer.Fix("دوري البلوت: العب مباريات مصنفة واجمع النقاط") + "\"", shows[0]);
		Assert.DoesNotContain("\nLeaguesInfoPanel", shows[1]);
	}

	[Fact]
	public void ConnectionStatusOfflineThenReconnectedAndReloaded()
	{
		string status = "show " + M + "ConnectionStatus\n";
		string[] shows = Shows(GameRun.Script(Guest + status + "internet off\nwait 1\n" + status + "show " + M + "Connecting\ninternet on\nwait 2\nshow " + M + "reconnectionPopup\n"
			+ "tap " + M + "reconnectionPopup/Reload\nwait 4\n" + status));
		// Each expected text goes with the show at the same index.
		string[] expected = { "[GreenCircle]\n  s_mozamanahGuy\n    l_connected  \"Connected\"", "[RedCircle]\n  s_mozamanahGuy\n    l_disconnected  \"No Connection\"",
			"Connecting\n  Label  \"No Connection\"", "reconnectionPopup\n  Label  \"Reconnected\"", "[GreenCircle]" };
		for (int i = 0; i < expected.Length; i++) Assert.Contains(expected[i], shows[i]);
	}

	[Fact]
	public void OfflineLoadingEndsWithAMessageThatReloadsTheMenu()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Script(Guest, data);
		// --offline makes the cloud calls fail. The two Msg close the two messages that the failed
		// loading and the failed claim put up.
		string output = GameRun.Script("wait 3\ntap " + M + "DailyBonus/Claim\nshow UI Root/NetworkLoading(Clone)\nwait 2\n" + Msg + Msg + "wait 1\nshow UI Root/Menus/MainMenu/lvl", data, 1, "--offline");
		Assert.Contains("NetworkLoading(Clone)\n  Popup  \"...\"", output);
		Assert.Contains(Said(" يرجي التأكد من جودة الاتصال بالانترنت"), output);
		Assert.Contains("\nTrue\n", output.Substring(output.IndexOf("Error: Error in loading")));
		Assert.Contains("lvl  \"Lvl. 1\"", Shows(output).Last());
		Assert.Contains("messageLbl  \"Error adding daily bonus\"", output);
		// No claim reached the server in offline mode.
		Assert.DoesNotContain(KiiCloud.ServerCodeCalls, c => c.Entry == "claimDailyBonus");
	}

	// a save file that cannot be read: the game starts as without one, shows the player's data and saves over it
	[Fact]
	public void AnUnreadableSaveFileIsStartedOver()
	{
		// The save file lives in the first player's own folder under the data folder.
		string data = GameRun.NewDataFolder(), save = Path.Combine(data, "player1", "GameData.dat");
		GameRun.Script(Guest, data);
		File.WriteAllText(save, "not a save");
		string output = GameRun.Script("wait 3\ntap " + M + "DailyBonus/Claim\nwait 2\nshow " + M + "money", data);
		Assert.Contains("money  \"1100\"", Shows(output).Last());
		Assert.NotEqual("not a save", File.ReadAllText(save));
	}

	// the connection drops in the menu, then a claim fails: its own message only, no rooms' connection message
	[Fact]
	public void ALoadingNotForTheRoomsEndsWithoutTheRoomsConnectionMessage()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Script(Guest, data);
		// shows[0] is the claim's message. shows[1] comes after OK, when no further popup may
		// remain.
		string[] shows = Shows(GameRun.Script("wait 3\ninternet off\nwait 1\ntap " + M + "DailyBonus/Claim\nwait 2\n" + Msg + "wait 1\nshow UI Root/MessagePopup(Clone)", data));
		Assert.Contains("messageLbl  \"Error adding daily bonus\"", shows[0]);
		Assert.DoesNotContain("\nMessagePopup(Clone)", shows[1]);
	}

	// with no internet the cloud's calls fail: a new player's registration is tried again
	[Fact]
	public void WithNoInternetTheCloudCallsFail()
	{
		Assert.Contains("##### Failed to register user", GameRun.Script("wait 1", null, 1, "--offline"));
	}

	// a cloud call that fails with no internet answers once: not tried again, no rank request instead
	[Fact]
	public void FailedCloudCallsAnswerOnce()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Script(Guest, data);
		// One line starting with "Exception " per failed call.
		Func<string, int> failures = output => output.Split('\n').Count(l => l.StartsWith("Exception "));
		// the rank, asked once the player's data is loaded
		string rank = GameRun.Run(o => new OnlineTests.Lines(OnlineTests.Until(1, "Logged User URI", "wait 0.05") + "internet off\nwait 1", o), data);
		// Counting only after the connection is cut leaves out failures from before.
		Assert.Equal(1, failures(rank.Substring(rank.IndexOf("> internet off"))));
		// the timed gift's claim, then its time
		string gift = GameRun.Script("wait 4\ninternet off\ntap " + M + "TimeGift\nwait 1\ninternet on\nwait 1", data);
		Assert.Equal(2, failures(gift));
		Assert.Single(KiiCloud.ServerCodeCalls, c => c.Entry == "getPlayerRank");
		// the video's coins
		string video = GameRun.Script("wait 4\ntap " + M + "Store\nwait 1\ninternet off\ntap UI Root/Menus/StoreMenu/Scroll View/CurrencyGrid/Coins 0/Buttons/Buy\nwait 1\ninternet on\nwait 1", data);
		Assert.Equal(1, failures(video));
		Assert.Single(KiiCloud.ServerCodeCalls, c => c.Entry == "getPlayerRank");
	}

	// a saved token the cloud no longer knows (revoked): login fails once, then a new player is registered
	[Fact]
	public void RevokedTokenRegistersANewPlayer()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Script(Guest, data);
		// A token the cloud won't know, so the saved login must fail.
		Cloud(data, c => c["Users"]["user00001"]["Token"] = "revoked");
		string output = GameRun.Script("wait 3\nshow " + M + "lvl", data);
		Assert.Single(output.Split('\n'), l => l.StartsWith("##### Failed to login"));
		Assert.Contains("Registered User URI : user00002", output);
		Assert.Contains("lvl  \"Lvl. 1\"", output);
	}

	[Fact]
	public void EscapeAsksBeforeLeavingTheGame()
	{
		string output = GameRun.Script(Guest + Msg + "key Escape\nwait 1\nshow UI Root/ConfirmationPopup(Clone)/messageLabel\ntap UI Root/ConfirmationPopup(Clone)/No\nwait 1\n"
			+ "show UI Root/ConfirmationPopup(Clone)\nkey Escape\nwait 1\ntap UI Root/ConfirmationPopup(Clone)/Yes\nwait 1");
		Assert.Contains("messageLabel  \"" + ArabicFixer.Fix("هل ترغب في إغلاق اللعبة؟") + "\"", output);
		Assert.DoesNotContain("\nConfirmationPopup", Shows(output)[2]);
		// Yes sends the Android task to the back, seen here through the logged AndroidJava call.
		Assert.Contains("AndroidJava com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(True)", output);
	}

	[Fact]
	public void NewerServerVersionPromptsForUpdate()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Script("wait 2", data);
		// A server version of 1.1 must stop the start at the update prompt, before the daily bonus
		// check. A version of 1.0 must not.
		foreach (var (version, outdated) in new[] { ("1.1", true), ("1.0", false) })
		{
			Cloud(data, c => c["Buckets"]["meta"]["a0"]["Fields"]["version"]["android"] = version);
			string output = GameRun.Script("wait 3\nshow UI Root/OutDate", data);
			Assert.Equal(outdated, output.Contains("OutDate\n  Label"));
			Assert.Equal(!outdated, output.Contains("Checking for daily bonus"));
		}
	}

	// a GlobalGameObject whose Awake has not run (its object is inactive)
	static GlobalGameObject Game()
	{
		GameObject go = new GameObject("g");
		go.SetActive(false);
		return go.AddComponent<GlobalGameObject>();
	}

	[Fact]
	public void SaveAndLoadRoundTrip()
	{
		Runtime.Reset();
		GlobalGameObject saved = Game(), loaded = Game();
		// Set after the objects exist but before Save, so the file goes into a fresh folder.
		Runtime.DataPath = GameRun.NewDataFolder();
		saved.experienceManager = new GameExperienceManager(250);
		saved.moneyManager = new GameMoneyManager(1234, 7);
		saved.profileManager = new GameProfileManager(5, 3, 8, 2, 1);
		saved.storeManager = new GameStoreManager(2, 4) { BlessingIndex = 3, RemaningBlessingMatches = 6 };
		saved.aIManager = new GameAIManager(new List<int> { 1, 2 });
		saved.userName = "Sami"; saved.shortCode = "ABC"; saved.fbid = "fb"; saved.highestElo = 1300;
		saved.Save();
		loaded.Load();
		// Constructor arguments come back as read: GameProfileManager(5, 3, 8, 2, 1) gives
		// LastRank 8 and HighestRank 2, and GameStoreManager(2, 4) gives CardIndex 2 and
		// AvatarIndex 4.
		Assert.Equal((250, 1234, 7, 8, 2, 2, 4, 3, 6), (loaded.experienceManager.TotalExp, loaded.moneyManager.Money, loaded.moneyManager.Hardcurrency, loaded.profileManager.LastRank,
			loaded.profileManager.HighestRank, loaded.storeManager.CardIndex, loaded.storeManager.AvatarIndex, loaded.storeManager.BlessingIndex, loaded.storeManager.RemaningBlessingMatches));
		Assert.Equal(("Sami", "ABC", "fb", 1300), (loaded.userName, loaded.shortCode, loaded.fbid, loaded.highestElo));
		Assert.Equal(new List<int> { 1, 2 }, loaded.aIManager.DefeatedBots);
	}

	[Fact]
	public void RankFromElo()
	{
		Runtime.Reset();
		GlobalGameObject game = Game();
		game.RankSystem = new List<EloRankSystem> { new EloRankSystem { MinElo = 0, MaxElo = 999, Rank = EloRank.Bronze }, new EloRankSystem { MinElo = 1000, MaxElo = 1499, Rank = EloRank.Silver } };
		// Both bounds count: 999 is Bronze and 1000 is Silver. Elo outside every range (-1, 1500)
		// is None.
		Assert.Equal(new[] { EloRank.None, EloRank.Bronze, EloRank.Silver, EloRank.None }, new[] { -1, 999, 1000, 1500 }.Select(game.GetEloRank));
	}

	[Fact]
	public void TipsAndScrollingText()
	{
		Runtime.Reset();
		GameObject tip = new GameObject("Tip");
		tip.AddComponent<UILabel>();
		tip.AddComponent<TipsBehaviour>();
		// The tip's text must be neither empty nor a bare key such as "Tip3".
		Assert.DoesNotMatch("^(Tip[0-9]+)?$", tip.GetComponent<UILabel>().text);
		GameObject list = new GameObject("List"), grid = new GameObject("Grid"), item = new GameObject("Item");
		grid.transform.SetParent(list.transform, false);
		item.transform.SetParent(grid.transform, false);
		item.transform.localPosition = new Vector3(0f, 1f, 0f);
		UILabel label = item.AddComponent<UILabel>();
		item.AddComponent<ScrollingText>();
		// One frame lets ScrollingText set the scale and alpha for the item at local y 1.
		Runtime.Frame();
		Assert.Equal((0.5f, 0.95f), (label.transform.localScale.x, (float)Math.Round(label.color.a, 2)));
	}
}
