using System;
using System.IO;
using System.Runtime.Loader;
using ArabicSupport;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The store, purchases and profiles, run from the start as a player would, against the Kii stand-in's answers.
public class StoreTests
{
	const string M = "UI Root/Menus/", S = M + "StoreMenu/", G = S + "Scroll View/", V = S + "Scroll View", Popup = S + "Popup/Buttons/Buttons(Clone)/";
	const string Yes = "tap UI Root/ConfirmationPopup(Clone)/Yes\nwait 0.5\n", Ok = "tap UI Root/MessagePopup(Clone)/Popup/OK\nwait 0.5\n";
	/// <summary>
	/// After login a message popup is dismissed with OK before the main menu's Store can be tapped.
	/// </summary>
	const string Start = "wait 2\ntap UI Root/Menus/LoginMenu/Play\nwait 4\n" + Ok + "tap " + M + "MainMenu/Store\nwait 1\n";

	class SetupReader : StringReader
	{
		Action setup;
		public SetupReader(string s, Action setup) : base(s) { this.setup = setup; }
		/// <summary>
		/// The setup is cleared before it is called, so it runs exactly once, just before the first
		/// script line is read.
		/// </summary>
		public override string ReadLine() { Action a = setup; setup = null; if (a != null) a(); return base.ReadLine(); }
	}

	// a new player opens the store, then SCRIPT; setup runs once the clients exist (server answers, billing)
	static string Run(string script, Action setup = null)
	{
		// Each run gets a new data folder, so saved money and purchases never carry over between
		// tests.
		return GameRun.Run(_ => new SetupReader(Start + script, setup), GameRun.NewDataFolder());
	}

	static string Buy(string grid, string item) { return "tap " + S + "Tabs/" + grid + "\ntap " + G + grid + "/" + item + "/Buttons/Free\n" + Yes + "show " + V + "\n"; }

	/// <summary>
	/// A missing command makes IndexOf answer -1, and Substring then throws, so the test fails
	/// instead of matching the whole output.
	/// </summary>
	static string After(string output, string command) { return output.Substring(output.IndexOf("> " + command)); }

	// a GlobalGameObject not yet awake, for the game's own classes that read it
	static GlobalGameObject Global()
	{
		Runtime.Reset();
		GameObject go = new GameObject("GlobalGameObject");
		// The object is made inactive before the component is added, so the component does not
		// awaken while the test fills in its fields.
		go.SetActive(false);
		return go.AddComponent<GlobalGameObject>();
	}

	[Fact]
	public void StoreOpensOnEachTab()
	{
		string script = "";
		foreach (string tab in new[] { "CurrencyGrid", "AvatarsGrid", "CardsGrid", "PacksGrid", "BlessingsGrid", "Emojis", "ChatGrid" })
			script += "tap " + S + "Tabs/" + tab + "\nshow " + V + "\n";
		string output = Run(script);
		foreach (string shown in new[] { "CurrencyGrid\n    Coins 0", "AvatarsGrid\n    0Active 0", "CardsGrid\n    2Free 0", "0Active 6",
			"PacksGrid\n    2Free 0", "BlessingsGrid\n    2Free 1", "Emojis\n    2Free 0", "ChatGrid\n    1Owned 0" })
			Assert.Contains(shown, output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void BoughtAvatarIsActiveUntilAnotherIsSet()
	{
		string output = Run("tap " + S + "Tabs/AvatarsGrid\ntap " + G + "AvatarsGrid/2Free 2\nwait 0.5\ntap " + Popup + "Free\n" + Yes
			+ "show " + V + "\ntap " + G + "AvatarsGrid/1Owned 0/Buttons/Owned\nwait 0.5\nshow " + M + "StoreMenu");
		string bought = After(output, "show " + V), set = After(output, "tap " + G + "AvatarsGrid/1Owned 0");
		Assert.Contains("0Active 2\n      Bg  [avatar2]", bought);
		Assert.Contains("1Owned 2", set);
		// The player starts with 1000, so buying avatar 2 leaves 500.
		Assert.Contains("Money  \"500\"", set);
	}

	[Fact]
	public void BoughtBlessingShowsItsGamesAndAnotherOwnedOneCanBeSet()
	{
		string output = Run(Buy("BlessingsGrid", "2Free 2") + "tap " + G + "BlessingsGrid/1Owned 1/Buttons/Owned\nwait 0.5\nshow " + V);
		string bought = After(output, "show " + V), set = After(output, "tap " + G + "BlessingsGrid/1Owned 1");
		Assert.Contains("[bless2]\n      Buttons\n        Active  [Store-active]\n          l_numOfGames  \"10\"", bought);
		Assert.Contains("0Active 1", set);
	}

	[Fact]
	public void ChatPackCardsAndEmojisTakeTheServersOwnedArrays()
	{
		string output = Run(Buy("ChatGrid", "2Free 2") + Buy("PacksGrid", "2Free 0")
			+ "tap " + S + "Tabs/Emojis\ntap " + G + "Emojis/2Free 1/Buttons/Free\ntap " + S + "EmojiPopup/Plus\ntap " + S + "EmojiPopup/Plus\ntap " + S + "EmojiPopup/Minus\n"
			+ "show " + S + "EmojiPopup\ntap " + S + "EmojiPopup/Confirm\nwait 0.5\nshow " + V + "\n" + Buy("CardsGrid", "2Free 5") + "show " + S + "Money");
		// The emoji count starts at 1; two Plus and one Minus leave 2.
		Assert.Contains("<input \"2\">", output);
		foreach (string owned in new[] { "1Owned 2\n      Bg  [chat2]", "1Owned 0\n      Bg  [pack0]", "displayP  \"10\"\n      Count  \"2\"", "0Active 5\n      Bg  [Cards5-back]", "1Owned 6", "Money  \"0\"" })
			Assert.Contains(owned, output);
	}

	[Fact]
	public void ServerRefusalsLeaveTheStoreAsItWas()
	{
		const string poor = "{\"returnedValue\":{\"error\":true,\"errorCode\":1,\"errorMessage\":\"not enough money\"}}";
		string output = Run(Buy("AvatarsGrid", "2Free 2") + "tap " + S + "Tabs/Emojis\ntap " + G + "Emojis/2Free 1/Buttons/Free\ntap " + S + "EmojiPopup/Confirm\nwait 0.5\nshow\n" + Ok
			+ "tap " + S + "PromoButton\ntype " + S + "PromoPopup/Code USED\ntap " + S + "PromoPopup/Redeem\nwait 0.5\nshow UI Root/MessagePopup(Clone)\nshow " + S + "Money", () =>
			{
				KiiCloud.SetServerCodeReply("buyAvatar", poor);
				KiiCloud.SetServerCodeReply("buyEmoji", poor);
				KiiCloud.SetServerCodeReply("ClaimPromoCode", "{\"returnedValue\":{\"error\":true,\"errorCode\":18,\"errorMessage\":\"used\"}}");
			});
		// The refused avatar is still offered as Free, not as owned.
		Assert.Contains("2Free 2\n      Bg  [avatar2]\n      Buttons\n        Free", output);
		Assert.Contains(ArabicFixer.Fix(ArabicFixer.Fix("لا توجد عملات تحدي كافية لتنفيذ عملية الشراء")), output);
		Assert.Contains("Count  \"0\"", output);
		Assert.Contains(ArabicFixer.Fix(ArabicFixer.Fix("هذا الرمز الترويجي تم استخدامه مسبقا  ")), output);
		// Nothing is charged when the server refuses, and the used code credits nothing, so the
		// money stays at 1000.
		Assert.Contains("Money  \"1000\"", After(output, "show " + S + "Money"));
	}

	[Fact]
	public void PromoCodeCreditsTheDifference()
	{
		string output = Run("tap " + S + "PromoButton\nwait 0.5\ntype " + S + "PromoPopup/Code BALOOT\ntap " + S + "PromoPopup/Redeem\nwait 0.5\nshow");
		Assert.Contains(ArabicFixer.Fix("مبروك لقد حصلت على " + 500 + "  عملة تحدي"), output);
		// The promo code adds 500 to the starting 1000.
		Assert.Contains("Money  \"1500\"", output);
		Assert.DoesNotContain("PromoPopup", After(output, "show"));
	}

	[Fact]
	public void NameChangesThroughTheNameChangePack()
	{
		string output = Run("tap " + S + "Back\nwait 1\ntap " + M + "MainMenu/CircleBar/Profile\nwait 1\ntap " + M + "ProfileMenu/ChangeName\nwait 1\n"
			+ "tap " + G + "PacksGrid/2Free 0/Buttons/Free\n" + Yes + "tap " + G + "PacksGrid/1Owned 0/Buttons/Owned\ntap " + S + "ChangeName/Close\nwait 1\n"
			+ "tap " + G + "PacksGrid/1Owned 0/Buttons/Owned\nshow " + S + "ChangeName\ntype " + S + "ChangeName/Input Abu Fahad\nwait 1\n"
			+ "show " + V + "\ntap " + S + "Back\nwait 1\ntap " + M + "MainMenu/CircleBar/Profile\nwait 1\nshow " + M + "ProfileMenu");
		// The name field opens empty.
		Assert.Contains("ChangeName\n  Input  <input \"\">", After(output, "show " + S + "ChangeName"));
		Assert.Contains("2Free 0\n      Bg  [pack0]", After(output, "show " + V));
		Assert.Contains("Name  \"Abu Fahad\"\n", After(output, "show " + M + "ProfileMenu"));
	}

	// an item's popup localizes its title and its description each by its own flag
	[Fact]
	public void ItemPopupLocalizesTheDescriptionByItsOwnFlag()
	{
		GlobalGameObject.game = Global();
		GlobalGameObject.game.moneyManager = new GameMoneyManager();
		GlobalGameObject.game.analyticsManager = GlobalGameObject.game.gameObject.AddComponent<UnityAnalyticsIntegration>();
		Transform store = GlobalGameObject.game.transform, grid = new GameObject("Grids").transform;
		NGUIStoreBehaviour menu = Host.Build.At(store, "StoreMenu", typeof(NGUIStoreBehaviour)).GetComponent<NGUIStoreBehaviour>();
		menu.popupContainer = Host.Build.At(store, "Popup", typeof(UIPanel)).GetComponent<UIPanel>();
		menu.popupTitle = Host.Build.At(store, "Popup/Title", typeof(UILabel)).GetComponent<UILabel>();
		menu.popupDescription = Host.Build.At(store, "Popup/Description", typeof(UILabel)).GetComponent<UILabel>();
		menu.popupButtons = Host.Build.At(store, "Popup/Buttons").transform;
		menu.popupSpecificContainers = Host.Build.At(store, "Popup/Containers/CurrencyGrid").transform.parent;
		Host.Build.At(grid, "CurrencyGrid/Coins 1/Buttons/Buy/price", typeof(UILabel));
		Host.Build.At(grid, "CurrencyGrid/Coins 1/Buttons/Buy", typeof(UISprite));
		OpenStorePopup item = Host.Build.At(grid, "CurrencyGrid/Coins 1", typeof(OpenStorePopup)).GetComponent<OpenStorePopup>();
		item.storeBehaviour = menu;
		// Title and description are the same term, so only the description, with localizeDesc set,
		// comes out translated.
		item.title = item.description = "Tip1";
		item.localizeDesc = true;
		item.gameObject.SendMessage("OnClick");
		Assert.Equal(("Tip1", ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("Tip1"))), (menu.popupTitle.text, menu.popupDescription.text));
		// The static game object is cleared so later tests do not find this one.
		GlobalGameObject.game = null;
	}

	[Fact]
	public void CoinPacksAnswerUnpaidAndTheVideoGivesFreeCoins()
	{
		string output = Run("tap " + S + "Back\nwait 1\nshow UI Root/NewUserDiscount\ntap UI Root/NewUserDiscount/Buy\nwait 1\n"
			+ "tap " + G + "CurrencyGrid/Coins 5/Buttons/Buy\n" + Yes + "show UI Root/MessagePopup(Clone)\n" + Ok
			+ "tap " + G + "CurrencyGrid/Coins 0/Buttons/Buy\nwait 0.5\nshow");
		// The new-user discount timer starts just under 24 hours.
		Assert.Contains("Banner  [Sale]\n    Timer  \"23:59:5", output);
		Assert.Contains("item ID ==> 8", output);
		// Billing is unpaid by default, so the discounted pack is declined.
		Assert.Contains("Purchase of coins_5_discount failed: PaymentDeclined", output);
		Assert.Contains("messageLbl  \"Error while processing purchase\"", output);
		Assert.Contains(ArabicFixer.Fix(string.Format("مبروك، لقد ربحت {0} عملة", 15)), output);
		// Only the video's 15 coins are added to the 1000.
		Assert.Contains("Money  \"1015\"", After(output, "show\n"));
	}

	[Fact]
	public void PaidCoinPackIsCreditedByTheServer()
	{
		Action<bool> paid = value =>
		{
			// The game's Client assembly may be loaded in more than one load context, so the Paid
			// flag is set on every copy of Billing.
			foreach (AssemblyLoadContext context in AssemblyLoadContext.All)
				foreach (var a in context.Assemblies)
					if (a.GetName().Name == "Client") a.GetType("UnityEngine.Purchasing.Billing").GetField("Paid").SetValue(null, value);
		};
		try
		{
			string output = Run("tap " + S + "Tabs/CurrencyGrid\ntap " + G + "CurrencyGrid/Coins 1/Buttons/Buy\n" + Yes + "show " + S + "Money", () => paid(true));
			Assert.Contains("item ID ==> 0", output);
			Assert.Contains("\"IAPId\":0", KiiCloud.FormatServerCodeCalls());
			// Money reaches 2000 only through the server call that carries IAPId 0.
			Assert.Contains("Money  \"2000\"", After(output, "show " + S + "Money"));
		}
		finally { paid(false); }
	}

	[Fact]
	public void OutOfCoinsPopupOffersVideoStoreAndHelp()
	{
		string o = "UI Root/OutOfCoins";
		string open = "tap " + S + "Back\nwait 1\ncall NGUIMainBehaviour.OpenFriendInvite\nwait 1\n";
		string output = Run(Buy("CardsGrid", "2Free 5") + open + "show " + o + "\ntap " + o + "/BuyCoins\nwait 1\nshow " + V + "\n"
			+ open + "tap " + o + "/AskForHelp\nwait 1\nshow UI Root/FriendPopup\n"
			+ "call NGUIMainBehaviour.OpenFriendInvite\nwait 1\ntap " + o + "/WatchVideo\nwait 1\nshow UI Root/MessagePopup(Clone)\n" + Ok + "show " + o + "\nshow " + M + "MainMenu/money\n");
		Assert.Contains("CurrencyGrid\n    Coins 0", After(output, "tap " + o + "/BuyCoins"));
		Assert.Contains("FriendPopup", After(output, "show UI Root/FriendPopup"));
		Assert.Contains("Congrats, You've been rewarded 200 coins", output);
		// Nothing is printed between this show and the next command, so the popup has closed after
		// the video.
		Assert.Contains("show " + o + "\n> show", output);
		Assert.Contains("money  \"1015\"", output);
	}

	[Fact]
	public void OwnAndOtherPlayersProfiles()
	{
		string p = M + "ProfileMenu";
		string output = Run("tap " + S + "Back\nwait 1\ntap " + M + "MainMenu/CircleBar/Profile\nwait 1\nshow " + p + "\ntap " + p + "/Close\nwait 1\n"
			+ "call MenuManager.OpenUserProfile user00002\nwait 1\nshow " + p + "\ntap " + p + "/AddFriend\nwait 1\nshow UI Root/MessagePopup(Clone)");
		Assert.Contains("Name  \"Player\"\n  Level  \"Lvl. 1\"", output);
		string other = After(output, "call MenuManager.OpenUserProfile");
		Assert.Contains("Name  \"Saad\"\n  Level  \"Lvl. 7\"", other);
		Assert.Contains("Premium  [PremiumBadge]\n  AddFriend  (button)", other);
		Assert.Contains("messageLbl  \"Friend request sent\"", other);
	}

	[Fact]
	public void InGameProfileOfABot()
	{
		string output = Run("tap " + S + "Back\nwait 1\ntap " + M + "MainMenu/Play\ntap " + M + "MainMenu/SelectionMenu/Computer\nwait 3\n"
			+ "tap UI Root/GameNGUI/Players/Player West/Buttons/ProfileButton\nwait 1\nshow UI Root/Profile\ntap UI Root/Profile/AddFriend\nwait 0.5\nshow UI Root/MessagePopup(Clone)\n" + Ok
			+ "tap UI Root/GameNGUI/Players/Player West/Buttons/SendGift\nwait 0.5\nshow UI Root/MessagePopup(Clone)");
		// The bot's profile shows 5000.
		Assert.Contains("Money  \"5000\"", After(output, "show UI Root/Profile"));
		Assert.Contains(ArabicFixer.Fix("لا يمكنك إضافة اللاعب الآلي"), output);
		Assert.Contains("doesn't accept gifts from humans", output);
	}

	[Fact]
	public void PremiumPacksTimersAndCollisions()
	{
		var store = new GameStoreManager();
		store.setGameStoreArrays(null, null, null, new System.Collections.Generic.List<int> { 0, 2, 5 }, null, null);
		store.BoosterDate = DateTime.Now.AddHours(1);
		store.MoneyBoosterDate = DateTime.Now.AddHours(-1);
		Assert.True(store.HasPremiumPack());
		// Only pack 2 has a timer, taken from BoosterDate; packs 0 and 5 have none.
		Assert.Equal(new DateTime?[] { null, store.BoosterDate, null }, new[] { store.GetPackTimer(0), store.GetPackTimer(2), store.GetPackTimer(5) });
		Assert.Equal(new[] { 0, 2 }, store.PacksActive);
		Assert.Equal(new[] { false, true }, new[] { store.IsPackAvailable(3), store.IsPackAvailable(4) });
		store.BoosterDate = DateTime.Now.AddHours(-1);
		Assert.Null(store.GetPackTimer(2));
		// Once BoosterDate has passed and no blessing is set, no premium pack is reported.
		Assert.False(store.HasPremiumPack());
		store.BlessingIndex = 1;
		// A blessing index alone counts as a premium pack.
		Assert.True(store.HasPremiumPack());
	}

	[Fact]
	public void SavedGameKeepsRanksAndBlessingGames()
	{
		GlobalGameObject game = Global();
		Runtime.DataPath = GameRun.NewDataFolder();
		game.Load();
		// The third and fourth arguments come back as LastRank and HighestRank.
		game.profileManager = new GameProfileManager(3, 2, 7, 9, 1);
		game.storeManager.RemaningBlessingMatches = 5;
		game.Save();
		game.Load();
		// The values are read after a second Load, so they must survive the save file.
		Assert.Equal(new[] { 7, 9, 5 }, new[] { game.profileManager.LastRank, game.profileManager.HighestRank, game.storeManager.RemaningBlessingMatches });
	}

	[Fact]
	public void BlessingShowsBesideItsPlayersName()
	{
		GlobalGameObject.game = Global();
		BlessingsGameManager blessings = new GameObject("Blessings").AddComponent<BlessingsGameManager>();
		UISprite[] sprites = new UISprite[4];
		UILabel[] names = new UILabel[4];
		string[] seats = { "South", "West", "North", "East" };
		for (int i = 0; i < 4; i++)
		{
			sprites[i] = new GameObject(seats[i]).AddComponent<UISprite>();
			names[i] = new GameObject("Name").AddComponent<UILabel>();
			names[i].transform.SetParent(new GameObject("Player " + seats[i]).transform);
			names[i].text = i == 2 ? "Ali" : "Bot";
		}
		blessings.southBlessing = sprites[0]; blessings.westBlessing = sprites[1]; blessings.northBlessing = sprites[2]; blessings.eastBlessing = sprites[3];
		blessings.PlayersNamesLabels = names;
		// Only seat 0 has a network player, and the blessing is matched to the label whose text
		// equals that player's "name".
		GlobalGameObject.game.networkPlayers = new[] { PhotonNetwork.player, null, null, null };
		foreach (int index in new[] { 2, -1 })
		{
			PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "name", "Ali" }, { "BlessingsIndex", index } });
			blessings.UpdateBlessings();
			// Index 2 shows bless2 beside "Ali" at North, and -1 hides it; no other seat ever
			// shows one.
			Assert.Equal(index > 0, sprites[2].enabled);
			Assert.False(sprites[0].enabled || sprites[1].enabled || sprites[3].enabled);
		}
		Assert.Equal("bless2", sprites[2].spriteName);
		GlobalGameObject.game = null;
	}
}
