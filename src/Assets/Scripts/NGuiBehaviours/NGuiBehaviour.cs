/*
 * Runs the NGUI card-table screen: on wake it restyles tagged sprites from one atlas, then it
 * fills the player seats, bidding menus, trump marker, project bubbles, chat bubbles, turn timers
 * and the round, win and loss panels. Player data mostly comes from GlobalGameObject.game and from
 * Photon player properties. Button handlers pass the player's choice to
 * GameNetworkController.networkInstance and then, for most choices, close the bidding menus. Seats
 * are addressed by HandCardPosition, which becomes an array index through PositionToIndex or a
 * child name such as "Player South" built from the enum name. Update runs the result-screen
 * countdown that the win and loss setup starts, and the project toggles share counters with
 * SetProjectValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using System;
using UnityStandardAssets.ImageEffects;
using I2.Loc;

public abstract class NGuiBehaviour : MonoBehaviour {

	public float fadeDuration = 0.15f;

	/// <summary>
	/// Hand-assigned scene references; the methods below look up children by fixed names under
	/// these objects, so renaming a child in the scene breaks the matching Find call.
	/// </summary>
	public GameObject gameNGui;
	public GameObject tableNGui;
	public GameObject takeBidCard;
	public GameObject takeBidColor;
	public GameObject takeBidSuns;
	public GameObject takeBidDouble;
	public GameObject takeDoubleOpened;
	public GameObject waitingText;
	public GameObject waitingMidGame;
	/// <summary>
	/// Indexed by PositionToIndex, so elements must be ordered South, West, North, East;
	/// goldBubbles and timers use the same order.
	/// </summary>
	public ChatBubble[] bubbles;
	public ChatBubble[] goldBubbles;
	public TurnTimer[] timers;
	public InGameProfile profilePopup;
	public Transform playersContainer;
	public NGUISendGiftBehaviour sendGift;

	public UIPanel winningScreen;
	public UIPanel lossScreen;
	public UIPanel roundResultScreen;
	public UIWidget lastTrick;
	public UISprite trump;
	public UILabel doubleText;
	public TurnTimer keedTimer;
	public GameObject projectsContainer;
	public GameObject keedContainer;

	/// <summary>
	/// Filled by ShowBidColor with the three selectable colours; ChooseColor1..3 read indexes 0..2,
	/// so ShowBidColor must run before any of them.
	/// </summary>
	protected CardColor[] bidColors;

	/// <summary>
	/// Card sprites of the last-trick widget in child order; ChangeLastTrick writes lastTable[i]
	/// into element i.
	/// </summary>
	protected UISprite[] lastTrickCards;

	/// <summary>
	/// Countdown in seconds shown on the result screen's l_timer label; Update counts it down only
	/// while timeTicking is true, and resets it to 10 when it runs out.
	/// </summary>
	public float time = 10f;
	public bool timeTicking = false;
	[HideInInspector]public UILabel timer;
	/// <summary>
	/// True while a leave-game confirmation prompt is open, so repeated Escape presses or button
	/// taps do not stack prompts.
	/// </summary>
	private bool awaitingConfirmation = false;

	/// <summary>
	/// Per-type project counts the local player picks in the projects panel; each toggle cycles its
	/// count, and previousTotal holds the last sum so that label colours change only when the sum
	/// crosses 2.
	/// </summary>
	private int numSira;
	private int num50;
	private int num100;
	private int num400;
	private int previousTotal;

	/// <summary>
	/// Round-result labels, looked up once on the first ShowRoundResults call and reused
	/// afterwards.
	/// </summary>
	private UILabel ourTitle;
	private UILabel theirTitle;
	private UILabel ourPointsLabel;
	private UILabel theirPointsLabel;
	private UILabel ourGroundLabel;
	private UILabel theirGroundLabel;
	private UILabel ourRoundedLabel;
	private UILabel theirRoundedLabel;
	private UILabel ourSumLabel;
	private UILabel theirSumLabel;
	private UILabel[] ourProjectLabels;
	private UILabel[] theirProjectLabels;

	public abstract void ShowProfile();
	public abstract void AddFriend();
	public abstract void SendGift();

	protected virtual void Awake() {
		// Zero duration so the mid-game waiting overlay is hidden at once rather than fading.
		TweenAlpha.Begin(waitingMidGame, 0, 0);

		// Change UI style
		List<UISprite> sprites = new List<UISprite>();
		// The true argument includes inactive sprites, so hidden panels are restyled too.
		transform.root.GetComponentsInChildren<UISprite>(true, sprites);
		sprites.AddRange(GameObject.FindWithTag("UIBG").transform.GetComponentsInChildren<UISprite>(true));
		// Play-now games and offline games always use style "0". A networked room uses its BGStyle
		// custom property, so the room must carry that property or this line fails.
		UIAtlas atlas = Resources.Load<UIAtlas>("GameStyles/GameStyle" + (GlobalGameObject.game.isPlayNowGame || !GlobalGameObject.game.networkGame ? "0" : PhotonNetwork.room.customProperties["BGStyle"].ToString()));

		// Only sprites tagged GameStyleDependant get the style atlas; every other sprite keeps its
		// own atlas.
		foreach (UISprite sprite in sprites) {
			if (sprite.CompareTag ("GameStyleDependant")) {
				sprite.GetComponent<UISprite> ().atlas = atlas;
			}
		}

		// The last-trick widget starts hidden; ChangeLastTrick fades it in when the first trick is
		// recorded.
		lastTrick.alpha = 0;
		lastTrickCards = lastTrick.transform.Find("Cards").GetOrderedComponentsInChildren<UISprite>();
	}

	protected virtual void Start(){
		// The local player always takes the SOUTH seat; the other three seats are filled by
		// SetPlayerInfo calls from elsewhere.
		SetPlayerInfo(HandCardPosition.SOUTH, GlobalGameObject.game.storeManager.AvatarIndex, GlobalGameObject.game.userName, GlobalGameObject.game.experienceManager.Level, GlobalGameObject.game.storeManager.HasPremiumPack(), GlobalGameObject.game.elo);
		winningScreen.transform.FindDeepChild ("name").GetComponent<UILabel> ().text = GlobalGameObject.game.userName;
		winningScreen.transform.FindDeepChild ("avatar").GetComponent<UISprite> ().spriteName = "avatar"+GlobalGameObject.game.storeManager.AvatarIndex;;
		lossScreen.transform.FindDeepChild ("name").GetComponent<UILabel> ().text = GlobalGameObject.game.userName;
		lossScreen.transform.FindDeepChild ("avatar").GetComponent<UISprite> ().spriteName = "avatar"+GlobalGameObject.game.storeManager.AvatarIndex;;
	}

	/// <summary>
	/// Sets the totals and seats at once, but the panel only fades in and the confetti only plays
	/// inside the callback, after the blur capture has finished.
	/// </summary>
	public virtual void ShowWinningScreen(int ourScore, int theirScore, int moneyWon, int myId, int myFriendId, int enemyId1, int enemyId2){
		SoundManager.PlaySFX("WinGame");

		Transform table = winningScreen.transform.Find ("Table");
		table.Find ("TotalUs").GetComponent<UILabel> ().text = "" + ourScore;
		table.Find ("TotalThem").GetComponent<UILabel> ().text = "" + theirScore;

		ShowAvatarsAndNamesWin(myId, myFriendId, enemyId1, enemyId2);

		GlobalGameObject.game.GetComponent<GenerateBlur>().Capture((Texture tex) =>
			{
				TweenAlpha.Begin(winningScreen.gameObject, 0.15f, 1);

				Transform confetti = winningScreen.transform.Find("Confetti");
				confetti.GetComponent<ParticleSystem>().Play();
				// GetComponentsInChildren also returns the root's own ParticleSystem, so Play is
				// called on it again here along with the nested systems.
				foreach (ParticleSystem ps in confetti.GetComponentsInChildren<ParticleSystem>())
				{
					ps.Play();
				}
			});
	}

	public virtual void ShowLossScreen(int ourScore, int theirScore, int moneyLost, int myId, int myFriendId, int enemyId1, int enemyId2){
		SoundManager.PlaySFX("LoseGame");

		Transform table = lossScreen.transform.Find ("Table");
		table.Find ("TotalUs").GetComponent<UILabel> ().text = "" + ourScore;
		table.Find ("TotalThem").GetComponent<UILabel> ().text = "" + theirScore;

		ShowAvatarsAndNamesLoss(myId, myFriendId, enemyId1, enemyId2);

		// As on the win screen, the panel fades in only after the blur capture calls back.
		GlobalGameObject.game.GetComponent<GenerateBlur>().Capture((Texture tex) =>
			{
				TweenAlpha.Begin(lossScreen.gameObject, 0.15f, 1);
			});
	}

	/// <summary>
	/// Fills the four seats of the win panel. An id above 0 is a Photon player id whose name,
	/// goldUser and avatarIndex properties are read. Any other id is treated as a bot and gets the
	/// fixed Arabic label and sprite avatar106. Setting timer and timeTicking here starts the
	/// countdown that Update draws.
	/// </summary>
	public void ShowAvatarsAndNamesWin(int myId, int myFriendId, int enemyId1, int enemyId2){
		Transform menu = winningScreen.transform.Find ("Menu");
		menu.FindDeepChild ("avatar").GetComponent<UISprite> ().spriteName = "avatar"+GlobalGameObject.game.storeManager.AvatarIndex;
		if (GlobalGameObject.game.storeManager.HasPremiumPack ()) {
			menu.Find ("s_goldUser").gameObject.SetActive (true);	
		}
		timer = winningScreen.transform.FindDeepChild ("l_timer").GetComponent<UILabel> ();
		timeTicking = true;

		Transform Player1 = winningScreen.transform.FindDeepChild ("Player1");
		Transform Player2 = winningScreen.transform.FindDeepChild ("Player2");
		Transform Player3 = winningScreen.transform.FindDeepChild ("Player3");
		Transform Player4 = winningScreen.transform.FindDeepChild ("Player4");

		Player1.FindDeepChild ("name").GetComponent<UILabel> ().text = GlobalGameObject.game.userName;
		Player2.FindDeepChild ("name").GetComponent<UILabel> ().text = myFriendId > 0 ? GameNetworkController.networkInstance.GetPhotonPlayerById (myFriendId).customProperties ["name"].ToString () : ArabicFixer.Fix ("آلي");
		Player3.FindDeepChild ("name").GetComponent<UILabel> ().text = enemyId1 > 0 ? GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId1).customProperties ["name"].ToString () : ArabicFixer.Fix ("آلي");
		Player4.FindDeepChild ("name").GetComponent<UILabel> ().text = enemyId2 > 0 ? GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId2).customProperties ["name"].ToString () : ArabicFixer.Fix ("آلي");

		if (GlobalGameObject.game.storeManager.HasPremiumPack ()) {
			Player1.FindDeepChild ("s_goldUser").gameObject.SetActive (true);	
		}
		// The bool cast needs the player to carry a boolean goldUser property; the id check comes
		// first, so bot seats never reach the lookup.
		if (myFriendId > 0 && (bool)GameNetworkController.networkInstance.GetPhotonPlayerById (myFriendId).customProperties ["goldUser"]) {
			Player2.FindDeepChild ("s_goldUser").gameObject.SetActive (true);
		}
		if (enemyId1 > 0 && (bool)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId1).customProperties ["goldUser"]) {
			Player3.FindDeepChild ("s_goldUser").gameObject.SetActive (true);
		}
		if (enemyId2 > 0 && (bool)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId2).customProperties ["goldUser"]) {
			Player4.FindDeepChild ("s_goldUser").gameObject.SetActive (true);
		}

		Player1.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = "avatar"+GlobalGameObject.game.storeManager.AvatarIndex;
		// The int cast needs avatarIndex to be stored as an int; for example, index 12 gives
		// sprite "avatar12".
		Player2.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = myFriendId > 0 ? "avatar"+(int)GameNetworkController.networkInstance.GetPhotonPlayerById (myFriendId).customProperties ["avatarIndex"] : "avatar106";
		Player3.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = enemyId1 > 0 ? "avatar"+(int)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId1).customProperties ["avatarIndex"] : "avatar106";
		Player4.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = enemyId2 > 0 ? "avatar"+(int)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId2).customProperties ["avatarIndex"] : "avatar106";
	}

	/// <summary>
	/// Same seat filling as ShowAvatarsAndNamesWin, applied to the loss panel, and it also starts
	/// the countdown.
	/// </summary>
	public void ShowAvatarsAndNamesLoss(int myId, int myFriendId, int enemyId1, int enemyId2){
		Transform menu = lossScreen.transform.Find ("Menu");
		menu.FindDeepChild ("avatar").GetComponent<UISprite> ().spriteName = "avatar"+GlobalGameObject.game.storeManager.AvatarIndex;
		if (GlobalGameObject.game.storeManager.HasPremiumPack ()) {
			menu.Find ("s_goldUser").gameObject.SetActive (true);	
		}
		timer = lossScreen.transform.FindDeepChild ("l_timer").GetComponent<UILabel> ();
		timeTicking = true;

		Transform Player1 = lossScreen.transform.FindDeepChild ("Player1");
		Transform Player2 = lossScreen.transform.FindDeepChild ("Player2");
		Transform Player3 = lossScreen.transform.FindDeepChild ("Player3");
		Transform Player4 = lossScreen.transform.FindDeepChild ("Player4");

		Player1.FindDeepChild ("name").GetComponent<UILabel> ().text = GlobalGameObject.game.userName;
		Player2.FindDeepChild ("name").GetComponent<UILabel> ().text = myFriendId > 0 ? GameNetworkController.networkInstance.GetPhotonPlayerById (myFriendId).customProperties ["name"].ToString () : ArabicFixer.Fix ("آلي");
		Player3.FindDeepChild ("name").GetComponent<UILabel> ().text = enemyId1 > 0 ? GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId1).customProperties ["name"].ToString () : ArabicFixer.Fix ("آلي");
		Player4.FindDeepChild ("name").GetComponent<UILabel> ().text = enemyId2 > 0 ? GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId2).customProperties ["name"].ToString () : ArabicFixer.Fix ("آلي");

		if (GlobalGameObject.game.storeManager.HasPremiumPack ()) {
			Player1.FindDeepChild ("s_goldUser").gameObject.SetActive (true);	
		}
		if (myFriendId > 0 && (bool)GameNetworkController.networkInstance.GetPhotonPlayerById (myFriendId).customProperties ["goldUser"]) {
			Player2.FindDeepChild ("s_goldUser").gameObject.SetActive (true);
		}
		if (enemyId1 > 0 && (bool)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId1).customProperties ["goldUser"]) {
			Player3.FindDeepChild ("s_goldUser").gameObject.SetActive (true);
		}
		if (enemyId2 > 0 && (bool)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId2).customProperties ["goldUser"]) {
			Player4.FindDeepChild ("s_goldUser").gameObject.SetActive (true);
		}

		Player1.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = "avatar"+GlobalGameObject.game.storeManager.AvatarIndex;
		Player2.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = myFriendId > 0 ? "avatar"+(int)GameNetworkController.networkInstance.GetPhotonPlayerById (myFriendId).customProperties ["avatarIndex"] : "avatar106";
		Player3.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = enemyId1 > 0 ? "avatar"+(int)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId1).customProperties ["avatarIndex"] : "avatar106";
		Player4.FindDeepChild ("avatar").GetComponent<UIShaderSprite> ().spriteName = enemyId2 > 0 ? "avatar"+(int)GameNetworkController.networkInstance.GetPhotonPlayerById (enemyId2).customProperties ["avatarIndex"] : "avatar106";
	}	

	#region Options
	/// <summary>
	/// Sets cancelRematch before leaving the room, so the rematch flow sees the flag. In a
	/// networked game it leaves the Photon room, and then it starts the screen share with empty
	/// strings.
	/// </summary>
	public void Share(){
		GlobalGameObject.game.cancelRematch = true;
		if (GlobalGameObject.game.networkGame)
			PhotonNetwork.LeaveRoom (true);
		GlobalGameObject.game.fbManager.ShareScreen (string.Empty, string.Empty);
	}

	/// <summary>
	/// Plain value holder for a profile popup; GetAiProfile builds one with fixed values for bot
	/// seats.
	/// </summary>
	public struct GameProfileData {
		public int lastRank;
		public int highestRank;
		public int money;
		public int avatarIndex;
		public int totalExp;
		public int noGames;
		public int gamesWon;
		public int elo;
		public int highestElo;
		public string name;
		public bool isPremium;

		public GameProfileData(int lastRank, int highestRank, string name, int money, int avatarIndex, int totalExp, int noGames, int gamesWon, int elo, int highestElo, bool isPremium){
			this.lastRank = lastRank;
			this.highestRank = highestRank;
			this.name = name;
			this.money = money;
			this.avatarIndex = avatarIndex;
			this.totalExp = totalExp;
			this.noGames = noGames;
			this.gamesWon = gamesWon;
			this.elo = elo;
			this.highestElo = highestElo;
			this.isPremium = isPremium;
		}
	}
	#endregion

	/// <summary>
	/// Finds the seat by turning the enum name into title case, e.g. WEST gives "W" + "est", so the
	/// child is "Player West". It sets avatar, name, level, the premium badge and the rank sprite
	/// derived from elo, then copies avatar and name into the table overlay.
	/// </summary>
	public virtual void SetPlayerInfo(HandCardPosition pos, int avatarIndex, string name, int level, bool isPremium, int elo){
		var playerT = playersContainer.Find("Player " + (pos+"")[0] + (pos+"").ToLower().Substring(1));
		playerT.FindDeepChild("avatar").GetComponent<UISprite>().spriteName = "avatar" + avatarIndex;
		playerT.FindDeepChild("Name").GetComponent<UILabel>().text = name;
		playerT.FindDeepChild("Level").GetComponent<UILabel>().text = level + "";
		playerT.FindDeepChild("s_PremUser").gameObject.SetActive(isPremium);

		Debug.Log ("Hereeeeeeeeeeeeee" + level);
		Debug.Log (playerT.FindDeepChild ("Rank").name);
		GlobalGameObject.game.RankSpriteUpdate(playerT.FindDeepChild("Rank").GetComponent<UISprite>(), GlobalGameObject.game.GetEloRank(elo));

		// Table NGUI
		string basePath = string.Empty;

		// The overlay numbers seats SOUTH 1, NORTH 2, WEST 3, EAST 4, which differs from the
		// PositionToIndex order; any other value leaves basePath empty, so Find looks for
		// Mask/avatar directly under tableNGui.
		switch (pos){
		case HandCardPosition.WEST:
			basePath = "TableContent/Players/Player3/";
			break;
		case HandCardPosition.NORTH:
			basePath = "TableContent/Players/Player2/";
			break;
		case HandCardPosition.EAST:
			basePath = "TableContent/Players/Player4/";
			break;
		case HandCardPosition.SOUTH:
			basePath = "TableContent/Players/Player1/";
			break;
		}

		tableNGui.transform.Find(basePath + "Mask/avatar").GetComponent<UISprite>().spriteName = "avatar" + avatarIndex;
		tableNGui.transform.Find(basePath + "Name").GetComponent<UILabel>().text = name;

	}

	#region tableNgui
	/// <summary>
	/// Fades the score-table overlay in, reloads its rows so they show current scores, and reports
	/// the opening to analytics.
	/// </summary>
	public virtual void ShowTableNGUI(){
		TweenAlpha.Begin (tableNGui, fadeDuration, 1);
		tableNGui.GetComponentInChildren<TableContentScript> ().ReloadRows ();
		GlobalGameObject.game.analyticsManager.OpenedTable ();
	}

	/// <summary>
	/// Returns to the game view by fading the table overlay out; Update's Escape handling checks
	/// this overlay's alpha.
	/// </summary>
	public void ShowGameNGUI(){
		TweenAlpha.Begin (tableNGui, fadeDuration, 0);
	}
	#endregion

	#region go to main menu
	public void GoToMainMenuWithoutPrompting(){
		GoToMainMenu(false);
	}
	public void GoToMainMenuWithPrompting(){
		GoToMainMenu(true);
	}
	/// <summary>
	/// Without a prompt it loads MenuScene at once and does no network cleanup. With a prompt it
	/// opens at most one confirmation dialog, and the flag is cleared in the callback whether the
	/// player confirms or cancels.
	/// </summary>
	public void GoToMainMenu(bool prompt = true){
		if (!prompt)
		{
			GlobalGameObject.game.LoadScene("MenuScene");
			return;
		}
		if (awaitingConfirmation) {
			return;
		}
		awaitingConfirmation = true;
		GlobalGameObject.game.PromptForConfirmation (confirmed => {
			awaitingConfirmation = false;
			if (confirmed) {
				// On confirm, analytics runs first. Then: if the game is offline or has not
				// started, it just leaves the room; if it is disconnected or has no internet, it
				// goes to LoadingScene; otherwise it reports a mid-game leave through the network
				// controller.
				GlobalGameObject.game.analyticsManager.ExitGame(PhotonNetwork.player.ID.ToString(), GameNetworkController.networkInstance.gameId);
				if (!GlobalGameObject.game.networkGame || !GameNetworkController.networkInstance.gameStarted)
					PhotonNetwork.LeaveRoom (true);
				else if (!PhotonNetwork.connected || Application.internetReachability == NetworkReachability.NotReachable)
					GlobalGameObject.game.LoadScene ("LoadingScene");
				else
					GameNetworkController.networkInstance.PlayerLeftMidGame ();
			}
		}, "You will lose the game.Are you sure you want to exit?", "تأكيد", "إلغاء");
	}

	/// <summary>
	/// Hides the last trick, resets scores and starts a new game through the network controller,
	/// then fades out both result panels, whichever one is showing.
	/// </summary>
	public virtual void Rematch(){
		TweenAlpha.Begin(lastTrick.gameObject, 0.15f, 0);
		GameNetworkController.networkInstance.ResetScores();
		GameNetworkController.networkInstance.startGame ();
		TweenAlpha.Begin(winningScreen.gameObject, 0.15f, 0);
		TweenAlpha.Begin(lossScreen.gameObject, 0.15f, 0);
	}
	#endregion

	/// <summary>
	/// Fades in only while the widget is under half alpha, so a tween that is already visible is
	/// not restarted each trick. lastTable needs at least as many entries as lastTrickCards; each
	/// sprite name is Symbol + "-" + Text.
	/// </summary>
	public void ChangeLastTrick(CardDef[] lastTable) {
		if (lastTrick.alpha < 0.5f) {
			TweenAlpha.Begin(lastTrick.gameObject, fadeDuration * 3, 1);
		}
		for(int i = 0 ; i < lastTrickCards.Length ; i++) {
			ChangeSingleTrickCard(lastTrickCards[i], lastTable[i].Symbol + "-" + lastTable[i].Text);
		}
	}

	/// <summary>
	/// The sprite is swapped only when the fade-out finishes, so the card never visibly jumps to
	/// the new face; it then fades back in.
	/// </summary>
	void ChangeSingleTrickCard(UISprite card, string spriteName) {
		TweenAlpha.Begin(card.gameObject, 0.15f, 0).SetOnFinished(delegate() {
				card.spriteName = spriteName;
				TweenAlpha.Begin(card.gameObject, 0.15f, 1).SetOnFinished(delegate() {});
			});
	}

	#region MENUS
	/// <summary>
	/// Playing the tweens on the biddingBg-tagged object forward brings the bidding background in;
	/// HideMenus plays them in reverse. This needs exactly one object with that tag.
	/// </summary>
	public void ShowBidCard(bool showAshkel) {
		var toResetPositions = GameObject.FindGameObjectWithTag("biddingBg").GetComponents<UITweener>();
		foreach(var tRP in toResetPositions) {
			tRP.PlayForward();
		}
		takeBidCard.SetActive(true);
		takeBidCard.transform.Find("Card").GetComponent<UISprite>().spriteName = GameNetworkController.networkInstance.model.BidCard.Def.Symbol + "-" + GameNetworkController.networkInstance.model.BidCard.Def.Text;
		takeBidCard.transform.Find("Ashkel").gameObject.SetActive(showAshkel);
	}

	public void ShowBidColor() {
		var toResetPositions = GameObject.FindGameObjectWithTag("biddingBg").GetComponents<UITweener>();
		foreach(var tRP in toResetPositions) {
			tRP.PlayForward();
		}
		// Collects every CardColor except the bid card's colour and NONE, in enum order. The array
		// has room for 3, so the enum must have four colours besides NONE. For example, with a
		// CLUB bid card the three other colours land in Card1..Card3.
		bidColors = new CardColor[3];
		takeBidColor.SetActive(true);
		int j = 0;
		CardColor bidColor = GameNetworkController.networkInstance.model.BidCard.Color;
		foreach(CardColor color in Enum.GetValues(typeof(CardColor))) {
			if(color != bidColor && color != CardColor.NONE) {
				bidColors[j] = color;
				j++;
			}
		}
		for(j = 1 ; j <= 3 ; j++) {
			// Title-cases the enum name to form the sprite, e.g. CLUB gives "Club-7"; the label
			// text is the localized term keyed by the enum name.
			string spriteColor = bidColors[j-1].ToString()[0] + bidColors[j-1].ToString().Substring(1).ToLower();
			takeBidColor.transform.Find("Card" + j).GetComponent<UISprite>().spriteName = spriteColor + "-7";
			takeBidColor.transform.Find("Card" + j + "/Color" + j).GetChild(0).GetComponent<UILabel>().text = ArabicFixer.Fix(LocalizationManager.GetTermTranslation(bidColors[j-1].ToString()));
		}
	}

	public void ShowSunRound() {
		var toResetPositions = GameObject.FindGameObjectWithTag("biddingBg").GetComponents<UITweener>();
		foreach(var tRP in toResetPositions) {
			tRP.PlayForward();
		}
		takeBidSuns.SetActive(true);
	}

	public void ShowDoubleOpened() {
		var toResetPositions = GameObject.FindGameObjectWithTag("biddingBg").GetComponents<UITweener>();
		foreach(var tRP in toResetPositions) {
			tRP.PlayForward();
		}
		takeDoubleOpened.SetActive(true);
	}

	/// <summary>
	/// Closes every bidding panel and the double caption, then slides the bidding background back
	/// out by reversing the tweens that the Show methods played forward.
	/// </summary>
	public void HideMenus() {
		takeBidCard.SetActive(false);
		takeBidColor.SetActive(false);
		takeBidSuns.SetActive(false);
		takeDoubleOpened.SetActive(false);
		takeBidDouble.SetActive(false);
		doubleText.gameObject.SetActive(false);
		var toResetPositions = GameObject.FindGameObjectWithTag("biddingBg").GetComponents<UITweener>();
		foreach(var tRP in toResetPositions) {
			tRP.PlayReverse();
		}
	}

	/// <summary>
	/// Each manual bidding action resets autoPlayCounter to 0 before it sends the choice.
	/// </summary>
	public void TakeCard() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidCard(true);
	}

	public void PassCard() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidCard(false);
	}

	/// <summary>
	/// Passing on a sun round sends the same TakeBidCard(false) as passing on the bid card.
	/// </summary>
	public void PassSun() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidCard(false);
	}

	public void Sun() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.Sun();
		HideMenus();
	}

	public void Ashkel() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.Ashkel();
		HideMenus();
	}

	public void ChooseColor1() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidColor((byte)bidColors[0]);
		HideMenus();
	}

	public void ChooseColor2() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidColor((byte)bidColors[1]);
		HideMenus();
	}

	public void ChooseColor3() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidColor((byte)bidColors[2]);
		HideMenus();
	}

	/// <summary>
	/// A pass is sent as CardColor.NONE through the same TakeBidColor call that the colour choices
	/// use.
	/// </summary>
	public void PassColor() {
		GameNetworkController.networkInstance.autoPlayCounter = 0;
		GameNetworkController.networkInstance.TakeBidColor((byte)CardColor.NONE);
		HideMenus();
	}
	#endregion

	#region bubbles
	/// <summary>
	/// Only the regular bubbles are hidden here; goldBubbles are not touched.
	/// </summary>
	protected void HideAllBubbles() {
		foreach (var bubble in bubbles)
		{
			bubble.Hide();
		}
	}

	/// <summary>
	/// Only chat indexes below 8 are shown; higher values do nothing. Premium senders use
	/// goldBubbles, and pack 6 is shown without the popup sound.
	/// </summary>
	public virtual void ShowBubble(HandCardPosition pos, int selectedPack, int chatToSend, bool isPremium) {
		if(chatToSend < 8) {
			if(isPremium) {
				goldBubbles[PositionToIndex(pos)].Show(GameConstants.ChatValues(selectedPack, chatToSend));
			} else {
				bubbles[PositionToIndex(pos)].Show(GameConstants.ChatValues(selectedPack, chatToSend));
			}
			if(selectedPack != 6) {
				SoundManager.PlaySFX("ChatPopup");
			}
		}
	}
	/// <summary>
	/// Free-text variant that always plays the popup sound, then picks the gold or regular bubble
	/// by the premium flag.
	/// </summary>
	public virtual void ShowBubble(HandCardPosition pos, string str, bool ispremium) {
		SoundManager.PlaySFX("ChatPopup");
		if (ispremium) {
			goldBubbles[PositionToIndex(pos)].Show(str);	
		} else {
			bubbles[PositionToIndex(pos)].Show(str);	
		}
	}
	#endregion

	#region timers
	/// <summary>
	/// A null customTime is passed straight to TurnTimer.Begin, which decides the default duration.
	/// </summary>
	public void StartTimer(HandCardPosition pos, int? customTime = null) {
		timers[PositionToIndex(pos)].Begin(customTime);
	}

	public void StartKeedTimer(int? customTime = null) {
		keedTimer.Begin(customTime);
	}

	public void StopTimer(HandCardPosition pos) {
		timers[PositionToIndex(pos)].Stop();
	}

	public void StopKeedTimer() {
		keedTimer.Stop();
	}

	/// <summary>
	/// When the keed panel is open, the timeout is reported as a keed timeout for the local Photon
	/// player; otherwise a normal forced play is requested.
	/// </summary>
	public virtual void ForcePlay() {
		if(GameNetworkController.networkInstance.keedPanelIsOpen) {
			GameNetworkController.networkInstance.TimeOutKeed(PhotonNetwork.player.ID);
		} else {
			GameNetworkController.networkInstance.ForcePlay(true);
		}
	}
	#endregion

	/// <summary>
	/// Maps seats to the index order of bubbles, goldBubbles and timers: SOUTH 0, WEST 1, NORTH 2,
	/// EAST 3. Any other value also returns 0.
	/// </summary>
	protected int PositionToIndex(HandCardPosition pos) {
		switch (pos){
		case HandCardPosition.WEST:
			return 1;
		case HandCardPosition.NORTH:
			return 2;
		case HandCardPosition.EAST:
			return 3;
		case HandCardPosition.SOUTH:
			return 0;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Walks up from the collider the UI camera last hit, checking at most 11 levels, until the
	/// parent is named "Players". It then parses the word after the space in the seat name,
	/// ignoring case, e.g. "Player West" gives WEST. The hit must sit inside a seat named "Player
	/// &lt;position&gt;".
	/// </summary>
	protected HandCardPosition GetClickedPlayer() {
		int maxDepth = 10;
		Transform t = UICamera.lastHit.collider.transform;
		for(int i = maxDepth ; i >= 0; i--) {
			if(t.parent.name == "Players") {
				break;
			}
			t = t.parent;
		}
		string playerStr = t.name.Split(' ')[1];
		HandCardPosition pos = (HandCardPosition)Enum.Parse(typeof(HandCardPosition), playerStr, true);
		return pos;
	}

	#region trump
	/// <summary>
	/// "None" hides the marker and "Sun" uses the sprite of that name. Any other shape is prefixed,
	/// e.g. "Club" becomes "TrumpClub". The marker is then moved onto the Trump anchor of the
	/// taker's seat; other seat values leave its position unchanged.
	/// </summary>
	public void SetTrump(string shape, HandCardPosition takerPos) {
		// Set sprite
		if (shape == "None") {
			trump.gameObject.SetActive(false);
		} else if (shape == "Sun") {
			trump.spriteName = shape;
			trump.gameObject.SetActive(true);
		} else {
			trump.spriteName = "Trump" + shape;
			trump.gameObject.SetActive(true);
		}
		// Set position
		switch(takerPos) {
		case HandCardPosition.SOUTH:
			trump.transform.position = playersContainer.Find("Player South").FindDeepChild("Trump").position;
			break;
		case HandCardPosition.WEST:
			trump.transform.position = playersContainer.Find("Player West").FindDeepChild("Trump").position;
			break;
		case HandCardPosition.NORTH:
			trump.transform.position = playersContainer.Find("Player North").FindDeepChild("Trump").position;
			break;
		case HandCardPosition.EAST:
			trump.transform.position = playersContainer.Find("Player East").FindDeepChild("Trump").position;
			break;
		default:
			break;
		}
	}
	#endregion

	/// <summary>
	/// Returns the same fixed profile each time; avatar 106 matches the bot avatar used on the
	/// result screens.
	/// </summary>
	public GameProfileData GetAiProfile(int diff){
		int lastRank, highestRank, money;
		string name;
		int avatarIndex, totalExp, noGames;
		int gamesWon, elo, highestElo;

		lastRank = 1201;
		highestRank = 1201;
		name = ArabicFixer.Fix("لاعب آلي");
		money = 5000;
		avatarIndex = 106;
		totalExp = 5700;
		noGames = 6001;
		gamesWon = 6001;
		elo = 130;
		highestElo = 130;

		return new GameProfileData(lastRank, highestRank, name, money, avatarIndex, totalExp, noGames, gamesWon, elo, highestElo, false);
	}

	/// <summary>
	/// The countdown label shows the ceiling of the remaining time, e.g. 9.2 shows "10". On
	/// reaching zero the time resets to 10 and ticking stops, so the label keeps its last value.
	/// </summary>
	protected virtual void Update() {
		if(timeTicking){
			timer.text = Mathf.CeilToInt(time).ToString();
			time -= Time.deltaTime;
			if (time <= 0f) {
				time = 10f;
				timeTicking = false;
			}
		}

		// Escape first closes the table overlay if any of it is visible; only when it is hidden
		// does it flag LeaveBtn and open the leave prompt.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (tableNGui.GetComponent<UIPanel> ().alpha > 0) {
				ShowGameNGUI ();
			} else {
				GlobalGameObject.game.LeaveBtn = true;
				GoToMainMenu (true);
			}
		}
		// Debug-build keys: X shows one sample project at the West seat, C shows two, and Z shows
		// the double prompt with factor 2.
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.X)) {
			// Pos, Proj1, Proj2
			ShowProjects(HandCardPosition.WEST, new Project(ProjectType.Sira, new System.Collections.Generic.List<CardModel>{new CardModel(CardColor.CLUB, CardValue.TEN, new CardDef(null, null, "8", "Club")), new CardModel(CardColor.CLUB, CardValue.JACK, new CardDef(null, null, "8", "Club")), new CardModel(CardColor.CLUB, CardValue.QUEEN, new CardDef(null, null, "8", "Club"))}));
		}
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Z)) {
			ShowDouble(2);
		}
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.C)) {
			// Pos, Proj1, Proj2
			ShowProjects(HandCardPosition.WEST, new Project(ProjectType.Sira, new System.Collections.Generic.List<CardModel>{new CardModel(CardColor.CLUB, CardValue.TEN, new CardDef(null, null, "8", "Club")), new CardModel(CardColor.CLUB, CardValue.JACK, new CardDef(null, null, "8", "Club")), new CardModel(CardColor.CLUB, CardValue.QUEEN, new CardDef(null, null, "8", "Club"))}), new Project(ProjectType.Sira, new System.Collections.Generic.List<CardModel>{new CardModel(CardColor.CLUB, CardValue.TEN, new CardDef(null, null, "8", "Club")), new CardModel(CardColor.CLUB, CardValue.JACK, new CardDef(null, null, "8", "Club")), new CardModel(CardColor.CLUB, CardValue.QUEEN, new CardDef(null, null, "8", "Club"))}));
		}
	}

	#region keed & projects
	public int NumSira { get {  return numSira; } }	
	public int Num50 { get {  return num50; } }
	public int Num100 { get {  return num100; } }
	public int Num400 { get {  return num400; } }

	/// <summary>
	/// For each child, PlayForward sets the tween direction, ResetToBeginning puts it at its start
	/// pose, and disabling it holds that pose; the tween is left to be run later.
	/// </summary>
	public void ShowKeed(){
		keedContainer.SetActive(true);
		foreach (Transform child in keedContainer.transform) {
			var tweenPos = child.GetComponentInChildren<TweenPosition> ();
			tweenPos.PlayForward ();
			tweenPos.ResetToBeginning ();
			tweenPos.enabled = false;
		}
	}

	/// <summary>
	/// Plays the t_brawn position tween in reverse, then deactivates the whole keed container.
	/// </summary>
	public void HideKeed(){
		TweenPosition tweenPos = keedContainer.transform.FindDeepChild ("t_brawn").GetComponent<TweenPosition> ();
		tweenPos.PlayReverse ();
		keedContainer.SetActive (false);
	}

	/// <summary>
	/// Resets all four counts and rewrites their labels; the SetProjectValue calls also recompute
	/// the total, so red labels left from an earlier selection turn white again. The child tweens
	/// are reset the same way ShowKeed resets its tweens.
	/// </summary>
	public void ShowProjects(){
		numSira = num50 = num100 = num400 = 0;
		SetProjectValue("Sira", numSira);
		SetProjectValue("50", num50);
		SetProjectValue("100", num100);
		SetProjectValue("400", num400);
		foreach (Transform child in projectsContainer.transform) {
			TweenPosition tweenPos = child.GetComponent<TweenPosition> ();
			if (tweenPos) {
				tweenPos.PlayForward ();
				tweenPos.ResetToBeginning ();
				tweenPos.enabled = false;
			}
		}
		projectsContainer.SetActive(true);
	}

	public void HideProjects(){
		projectsContainer.SetActive(false);
	}

	/// <summary>
	/// Cycles 0, 1, 2, 0; Toggle50 and Toggle100 do the same, while Toggle400 cycles only 0, 1, 0.
	/// </summary>
	public void ToggleSira(){
		numSira++;
		if(numSira > 2)
			numSira = 0;
		SetProjectValue("Sira", numSira);
	}

	public void Toggle50(){
		num50++;
		if(num50 > 2)
			num50 = 0;
		SetProjectValue("50", num50);
	}

	public void Toggle100(){
		num100++;
		if(num100 > 2)
			num100 = 0;
		SetProjectValue("100", num100);
	}

	public void Toggle400(){
		num400++;
		if(num400 > 1)
			num400 = 0;
		SetProjectValue("400", num400);
	}

	/// <summary>
	/// Writes one count, then shows the sum of all four over 2. Colours change only when the sum
	/// crosses 2. For example, Sira at 2 and 50 going from 0 to 1 moves the total from 2 to 3,
	/// which turns the labels red; a later 3 to 4 changes nothing.
	/// </summary>
	private void SetProjectValue(string name, int value) {
		projectsContainer.transform.Find("Container").transform.Find(name + "/Amount/Label").GetComponent<UILabel>().text = value + "";

		int total = numSira + num50 + num100 + num400;
		projectsContainer.transform.Find("Container").transform.Find("Number").GetComponent<UILabel>().text = total + "/2";
		if(previousTotal <= 2 && total > 2) {
			SetProjectLabelColors(Color.red);
		} else if(previousTotal > 2 && total <= 2) {
			SetProjectLabelColors(Color.white);
		}
		previousTotal = total;
	}

	/// <summary>
	/// The Number label maps black to white, but the four amount labels take the colour as given.
	/// </summary>
	private void SetProjectLabelColors(Color col) {
		projectsContainer.transform.Find("Container/Number").GetComponent<UILabel>().color = (col == Color.black ? Color.white : col);
		projectsContainer.transform.Find("Container/Sira/Amount/Label").GetComponent<UILabel>().color = col;
		projectsContainer.transform.Find("Container/50/Amount/Label").GetComponent<UILabel>().color = col;
		projectsContainer.transform.Find("Container/100/Amount/Label").GetComponent<UILabel>().color = col;
		projectsContainer.transform.Find("Container/400/Amount/Label").GetComponent<UILabel>().color = col;
	}

	/// <summary>
	/// Shows one or two declared projects in the seat's bubble, with up to 5 cards each on children
	/// C0..C4; cards beyond the fifth are not shown and unused slots are hidden.
	/// </summary>
	public void ShowProjects(HandCardPosition pos, Project p1, Project p2 = null) {
		var playerT = playersContainer.Find("Player " + (pos+"")[0] + (pos+"").ToLower().Substring(1));

		Transform project1;
		Transform project2;

		project1 = playerT.transform.Find("OverPanel/ProjectBubble/Projects/Project1").transform;
		project2 = playerT.transform.Find("OverPanel/ProjectBubble/Projects/Project2").transform;

		PlayProjectSound(p1);
		for(int i = 0 ; i < 5 ; i++) {
			var card = project1.Find("C" + i);
			if(i < p1.projectCards.Count) {
				card.gameObject.SetActive(true);
				card.GetComponent<UISprite>().spriteName = p1.projectCards[i].def.Symbol + "-" + p1.projectCards[i].def.Text;
			} else {
				card.gameObject.SetActive(false);
			}
		}
		project1.GetComponent<UIGrid>().Reposition();

		// With one project, the bubble edge is anchored to project1: the right anchor at -9 for
		// West, the left anchor at 25 for the other seats. With two projects it is anchored to
		// project2 at 3. ResetAndUpdateAnchors applies the change.
		if(p2 == null) {
			project2.gameObject.SetActive(false);
			if(pos == HandCardPosition.WEST) {
				project2.parent.GetComponent<UIWidget>().rightAnchor.target = project1;
				project2.parent.GetComponent<UIWidget>().rightAnchor.absolute = -9;
			} else {
				project2.parent.GetComponent<UIWidget>().leftAnchor.target = project1;
				project2.parent.GetComponent<UIWidget>().leftAnchor.absolute = 25;
			}
			project2.parent.GetComponent<UIWidget>().ResetAndUpdateAnchors();
		} else {
			project2.gameObject.SetActive(true);
			PlayProjectSound(p2);
			if(pos == HandCardPosition.WEST) {
				project2.parent.GetComponent<UIWidget>().rightAnchor.target = project2;
				project2.parent.GetComponent<UIWidget>().rightAnchor.absolute = 3;
			} else {
				project2.parent.GetComponent<UIWidget>().leftAnchor.target = project2;
				project2.parent.GetComponent<UIWidget>().leftAnchor.absolute = 3;
			}
			project2.parent.GetComponent<UIWidget>().ResetAndUpdateAnchors();
			for(int i = 0 ; i < 5 ; i++) {
				var card = project2.Find("C" + i);
				if(i < p2.projectCards.Count) {
					card.gameObject.SetActive(true);
					card.GetComponent<UISprite>().spriteName = p2.projectCards[i].def.Symbol + "-" + p2.projectCards[i].def.Text;
				} else {
					card.gameObject.SetActive(false);
				}
			}
			project2.GetComponent<UIGrid>().Reposition();
		}

		// Restarts the bubble's fade from its first frame, so a bubble that is already showing
		// replays its animation.
		project2.parent.parent.GetComponent<TweenAlpha>().ResetToBeginning();
		project2.parent.parent.GetComponent<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Plays the sound for the project type; other types play nothing.
	/// </summary>
	void PlayProjectSound(Project p) {
		switch(p.type) {
		case ProjectType.Sira:
			SoundManager.PlaySFX("Sra");
			break;
		case ProjectType.Fifty:
			SoundManager.PlaySFX("50");
			break;
		case ProjectType.Hundred:
			SoundManager.PlaySFX("100");
			break;
		case ProjectType.Fourhundred:
			SoundManager.PlaySFX("400");
			break;
		}
	}
	#endregion

	/// <summary>
	/// Factors 2 to 5 pick a localized term; any other factor leaves the label's previous text,
	/// which is still reshaped for Arabic. The caption always shows, but the double button appears
	/// only when canDouble is true. The bidding background then slides in.
	/// </summary>
	public void ShowDouble(int doubleFactor, bool canDouble = true) {
		var label = takeBidDouble.transform.Find("Double/Label").GetComponent<UILabel>();
		switch(doubleFactor) {
		case 2:
			label.text = LocalizationManager.GetTermTranslation("Double");
			break;
		case 3:
			label.text = LocalizationManager.GetTermTranslation("Triple");
			break;
		case 4:
			label.text = LocalizationManager.GetTermTranslation("Quadruple");
			break;
		case 5:
			label.text = LocalizationManager.GetTermTranslation("Gahwa");
			break;
		}
		label.text = ArabicFixer.Fix(label.text);
		doubleText.gameObject.SetActive(true);
		doubleText.text = "؟" + label.text;
		if(canDouble) {
			takeBidDouble.SetActive(true);
		}
		var toResetPositions = GameObject.FindGameObjectWithTag("biddingBg").GetComponents<UITweener>();
		foreach(var tRP in toResetPositions) {
			tRP.PlayForward();
		}
	}

	public void Double() {
		GameNetworkController.networkInstance.Double(true);
		HideMenus();
	}

	public void PassDouble() {
		GameNetworkController.networkInstance.PassDouble();
		HideMenus();
	}

	public void ShowRoundResults(int ourPoints, int theirPoints, bool weBought, bool sun, int multiplier, int ourGround, int theirGround,
		List<Project> ourProjects, List<Project> theirProjects, int ourRoundedPoints, int theirRoundedPoints, bool themBelote, bool usBelote,
		int ourSum, int theirSum, bool contractFailed) {
		// Labels are looked up only on the first call, when ourTitle is still null. Column team2
		// is our side and team1 theirs. Rows 1, 2 and 8 hold points, ground and sum, rows 3 to 7
		// hold projects, and Row9, outside Row Grid, holds rounded points.
		if(ourTitle == null) {
			Transform roundResults = roundResultScreen.transform.Find("TableContent");
			ourTitle = roundResults.transform.Find("Players/Us").GetComponent<UILabel>();
			theirTitle = roundResults.transform.Find("Players/Them").GetComponent<UILabel>();
			ourPointsLabel = roundResults.transform.Find("Row Grid/Row1/Grid/team2").GetComponent<UILabel>();
			theirPointsLabel = roundResults.transform.Find("Row Grid/Row1/Grid/team1").GetComponent<UILabel>();
			ourGroundLabel = roundResults.transform.Find("Row Grid/Row2/Grid/team2").GetComponent<UILabel>();
			theirGroundLabel = roundResults.transform.Find("Row Grid/Row2/Grid/team1").GetComponent<UILabel>();
			ourSumLabel = roundResults.transform.Find("Row Grid/Row8/Grid/team2").GetComponent<UILabel>();
			theirSumLabel = roundResults.transform.Find("Row Grid/Row8/Grid/team1").GetComponent<UILabel>();
			ourRoundedLabel = roundResults.transform.Find("Row9/Grid/team2").GetComponent<UILabel>();
			theirRoundedLabel = roundResults.transform.Find("Row9/Grid/team1").GetComponent<UILabel>();
			ourProjectLabels = new UILabel[5];
			theirProjectLabels = new UILabel[5];
			for(int i = 0 ; i < 5 ; i++) {
				ourProjectLabels[i] = roundResults.transform.Find(string.Format("Row Grid/Row{0}/Grid/team2", i + 3)).GetComponent<UILabel>();
				theirProjectLabels[i] = roundResults.transform.Find(string.Format("Row Grid/Row{0}/Grid/team1", i + 3)).GetComponent<UILabel>();
			}
		}
		// Builds the contract tag from the sun flag plus a suffix for multipliers 2 to 5, wrapped
		// in parentheses; only the buying team's title gets it.
		string mode = sun ? "صن" : "حكم";
		switch(multiplier) {
		case 2:
			mode += " دبل";
			break;
		case 3:
			mode += " ثرى";
			break;
		case 4:
			mode += " فور";
			break;
		case 5:
			mode += " قهوه";
			break;
		}
		mode = "(" + mode + ")";

		ourTitle.text = ArabicFixer.Fix("نحن" + (weBought ? mode : string.Empty));
		theirTitle.text = ArabicFixer.Fix("هم" + (!weBought ? mode : string.Empty));

		ourPointsLabel.text = ourPoints + "";
		theirPointsLabel.text = theirPoints + "";
		ourGroundLabel.text = ourGround + "";
		theirGroundLabel.text = theirGround + "";
		// The failed-contract marker goes only in front of the buying team's sum.
		ourSumLabel.text = ArabicFixer.Fix(contractFailed && weBought ? "(خسرانه) " : string.Empty) + ourSum;
		theirSumLabel.text = ArabicFixer.Fix(contractFailed && !weBought ? "(خسرانه) " : string.Empty) + theirSum;
		ourRoundedLabel.text = ourRoundedPoints + "";
		theirRoundedLabel.text = theirRoundedPoints + "";

		// Projects fill rows from the top, and the belote line worth 20 takes the row just after
		// the last project. For example, 2 projects with usBelote give rows 0 and 1 as projects,
		// row 2 as belote 20, and rows 3 and 4 empty. With 5 projects the belote line gets no row.
		for(int i = 0 ; i < 5 ; i++) {
			if(i < ourProjects.Count) {
				ourProjectLabels[i].text = ArabicFixer.Fix(ourProjects[i].ToString()) + " " + ourProjects[i].GetScore();
			} else if(i == ourProjects.Count && usBelote) {
				ourProjectLabels[i].text = ArabicFixer.Fix("بالوت") + " " + 20;
			} else {
				ourProjectLabels[i].text = string.Empty;
			}
			if(i < theirProjects.Count) {
				theirProjectLabels[i].text = ArabicFixer.Fix(theirProjects[i].ToString()) + " " + theirProjects[i].GetScore();
			} else if(i == theirProjects.Count && themBelote) {
				theirProjectLabels[i].text = ArabicFixer.Fix("بالوت") + " " + 20;
			} else {
				theirProjectLabels[i].text = string.Empty;
			}
		}

		TweenAlpha.Begin(roundResultScreen.gameObject, 0.15f, 1);
	}

	/// <summary>
	/// Clears the loading state of the three seats other than South, then fades out both waiting
	/// texts.
	/// </summary>
	public void StopWaiting() {
		StopWaiting(playersContainer.Find("Player West"));
		StopWaiting(playersContainer.Find("Player North"));
		StopWaiting(playersContainer.Find("Player East"));
		TweenAlpha.Begin (waitingText, 0.15f, 0);
		TweenAlpha.Begin (waitingMidGame, 0.15f, 0);
	}

	/// <summary>
	/// Fades the seat's loading indicator out and brings its name and level back in.
	/// </summary>
	private void StopWaiting(Transform t) {
		TweenAlpha.Begin(t.FindDeepChild("Loading").gameObject, 0.15f, 0);
		TweenAlpha.Begin(t.FindDeepChild("Name").gameObject, 0.15f, 1);
		TweenAlpha.Begin(t.FindDeepChild("LevelContainer").gameObject, 0.15f, 1);
	}
}
