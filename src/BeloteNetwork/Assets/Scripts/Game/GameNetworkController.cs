/*
 * Runs one four-seat card table in a Unity scene, either online through Photon or offline against
 * bots. The client that starts the game shuffles and sends the deck's swap list with a seat ID
 * array, and every joined client replays that swap list so each holds the same deck. Each client
 * then deals, runs bidding as an IEnumerable stepped by RPCs, optionally doubling, then trick play
 * and round scoring, all driven by the same RPC sequence. Positive player IDs are humans; negative
 * IDs are bots, whose moves only the master client decides and broadcasts. Flow control leans on
 * pausing PhotonNetwork.isMessageQueueRunning during animations and resuming it in Play or the
 * deal coroutines, so incoming RPCs wait until the local table has caught up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using System.Linq;

/// <summary>
/// State is spread across fields shared by RPC handlers and coroutines; clients only stay in step
/// because each one applies the same RPCs in the same order to its own copy of the model.
/// </summary>
public class GameNetworkController : MonoBehaviour
{
	/// <summary>
	/// Seconds per turn pushed into every TurnTimer by RoomProperties; network games overwrite it
	/// from the room property C5, offline games reset it to 60.
	/// </summary>
	public int roomTimer = 60;
	public bool isRankedGame = true;

	public GameObject playerGameObject;
	public GameObject computerGameObject;
	public GameModel model;
	public CardDeck Deck;
	public Transform[] handCardsPositions;
	public Transform[] tableCardsPositions;
	public TableRoundScore tableRoundScore;
	public List<TrickRecord> trickRecords;

	/// <summary>
	/// Records human plays that a bot saw as not allowed; the master replaces it with a fresh
	/// record in startGame at the start of each deal.
	/// </summary>
	public AICheaterRecord aiCheaterRecord = new AICheaterRecord();

	public GameObject DoubleSprite, FactorSprite, QahwaSprite;
	public UILabel ResultTimerLabel;
	public GameObject CancelButtonResult;

	/// <summary>
	/// Maps each model Player to the HandCards component that draws its cards; when a human joins
	/// or leaves, the entry for that Player is replaced by a new component while the Player object
	/// is reused.
	/// </summary>
	public IDictionary<Player, HandCards> pcCards;
	/// <summary>
	/// Photon ID per team position index (TeamPosition minus one), 0 for an empty seat;
	/// PlayerLeftGame uses it to find which seat a departing ID held.
	/// </summary>
	public int[] MyIDs = new int[4];

	protected internal RefereeEngine referee;
	protected internal NGuiBehaviour nGui;

	protected bool isBidding = false;
	/// <summary>
	/// Target trick points for the local team; Update animates newUsScore up to this value.
	/// </summary>
	protected int usScore = 0;
	protected int themScore = 0;

	/// <summary>
	/// Displayed, animated values; ChangeTableTotalScore zeroes them together with the targets at
	/// each round end.
	/// </summary>
	protected float newUsScore = 0.0F;
	protected float newThemScore = 0.0F;
	public bool biddingDone = false;
	public bool gameHosted = false;
	public bool gamePlaying = false;
	public bool gameStarted = false;
	public string gameId;
	public int autoPlayCounter = 0;

	public NetworkSceneNGUIBehaviour networkNguiBehaviour;
	public AISceneNGUIBehaviour aiNguiBehaviour;
	/// <summary>
	/// Lookup from Player.ID to model Player; bots are stored under negative keys, so the key set
	/// changes whenever a seat switches between human and bot.
	/// </summary>
	public IDictionary<int, Player> playerById;
	/// <summary>
	/// Seat ID array in the order sent by the host; startGameController seats index 0 and 1 on the
	/// first team and index 2 and 3 on the second.
	/// </summary>
	private int[] playersIds;
	public int myId;

	private GameNetworkManager network;
	public PhotonView pv;
	/// <summary>
	/// Current bidding sequence; RPC handlers call MoveNext on it to advance one turn, and
	/// TakeBidCard or TakeBidColor swap it for the sun round.
	/// </summary>
	private System.Collections.IEnumerator biddingEnumerator;
	/// <summary>
	/// Count of Rematch RPCs received; reaching 4 resets it to 0.
	/// </summary>
	public int rematchStatus = 0;

	protected UILabel[] tableScoreText;
	public string result;
	public bool joinedGame = false;

	public bool cheatingAllowed;
	public bool CheckCheating = false;
	public KeedBehaviour keed;
	public GameObject keedSubmit;
	public bool keedPanelIsOpen = false;
	private bool cheatingCalled = false;
	public int[] ids;
	public UISprite bugSprite;
	public BlessingsGameManager blessings;

	public Coroutine awayPlayerCoroutine;
	private bool sawaChosen = false;
	public GameObject sawaButton;

	public GameObject  DistEast, DistWest , DistNorth , DistSouth ;

	public GameObject lastTrick;
	public GameObject chatButton;
	public GameObject chatNorth, chatSouth, chatEast, chatWest;
	public ActionsAnimationController Controller;
	public EmojsAction action;
	public List<string> ChatHistory;
	public UISprite NorthAvatarFace, SouthAvatarFace, EastAvatarFace, WestAvatarFace;
	public UISprite tempCardNorth, tempCardSouth, tempCardEast, tempCardWest;
	public Transform tempTableNorth, tempTableSouth, tempTableEast, tempTableWest;
	public Transform tempCardHandNorth, tempCardHandSouth, tempCardHandEast, tempCardHandWest;
	public UISprite tempTrumpNorth, tempTrumpSouth, tempTrumpEast, tempTrumpWest;
	private bool knowTempTrump = false;
	private bool updatedTempHands = false;
	public GameObject[] tempHandNorth, tempHandSouth, tempHandEast, tempHandWest;
	/// <summary>
	/// Each counter starts at 1 so the first hidden spectator card is tempHand[Length - 1], the
	/// last element of that array.
	/// </summary>
	private int indexNorth = 1, indexSouth = 1, indexEast = 1, indexWest = 1;

	private string roomName;
	public bool playerOutOfFocus = false;
	public GameObject outOfFocusPopup;
	/// <summary>
	/// ID of the last player whose card RPC was applied; PlayerPlayedThisCard drops a repeat from
	/// the same ID until FinishRound or FinishRoundCheating sets it back to 0.
	/// </summary>
	private int lastPlayerId;
	public TweenAlpha outOfFocus;

	private Card displayCard;
	private bool waitingForAI = false;
	/// <summary>
	/// Number of opponents counted as passing on the double offer; a bot opponent counts as one
	/// pass up front in BidCardChosenContinueGame.
	/// </summary>
	private int doublesPassed = 0;
	private bool isDoubling = false;
	/// <summary>
	/// -1 outside bidding; 0 to 3 is the bid-card round, 4 to 7 the colour round, and
	/// startSunsBidding uses 7 to 10.
	/// </summary>
	private int biddingRound = -1;
	/// <summary>
	/// Stake multiplier state: 2 means no double yet, each accepted double adds one, a sun double
	/// jumps to 3 and the final trump step sets 6; the round screen shows doubleFactor - 1.
	/// </summary>
	public int doubleFactor = 2;

	void Awake()
	{
		nGui = GameObject.Find("UI Root").GetComponentInChildren<NGuiBehaviour>();
		gameHosted = false;
		gamePlaying = false;
		network = GetComponent<GameNetworkManager>();
		//Unfortunately we need to store pv into a member var because when we attempt to access it,
		//in non-multiplayer levels, it throws an error saying that the photonview cannot be accessed
		//in awake or on initializer, so we will search for it here in Awake().
		pv = GetComponent<PhotonView>();
		
		// Replaces the UI behaviour found above with the network or AI scene behaviour, chosen by
		// the global network flag, so all later nGui calls go to the one that fits the mode.
		nGui = GlobalGameObject.game.networkGame ? (NGuiBehaviour)networkNguiBehaviour : (NGuiBehaviour)aiNguiBehaviour;
		nGui.enabled = true;

		// Dealer markers start hidden; StartNetworkGame shows the one for the current dealer and
		// the deal and bidding code hide them again.
		DistEast.SetActive(false );
		DistNorth.SetActive(false);
		DistSouth.SetActive(false);
		DistWest.SetActive(false);

		action.sprite = new UISprite();
	}


	void Start()
	{
		if (!GlobalGameObject.game.networkGame)
		{
			chatButton.SetActive(false);
		}
		else 
		{
			// Online only: tells the backend which room and seat this session uses, read from the
			// local player's TeamPosition property.
			GlobalGameObject.game.api.SetGameParameters(PhotonNetwork.room.name, (int)PhotonNetwork.player.customProperties["TeamPosition"], null);
			roomName = PhotonNetwork.room.name;
		}
		// Publishes hasFocus as the string "true"; UpdatePausedPlayersState compares that text on
		// every seated player to decide whether to freeze the table.
		ExitGames.Client.Photon.Hashtable focus = new ExitGames.Client.Photon.Hashtable();
		focus.Add("hasFocus", "true");
		PhotonNetwork.player.SetCustomProperties(focus);

		DoubleSprite.SetActive(false);
		FactorSprite.SetActive(true);
		QahwaSprite.SetActive(false);
	}

	void Update()
	{
		// Counts the shown score up towards the target: 50 points per second while the gap is 8 or
		// more, 10 per second when closer, clamped at the target. Example: target 26 from 0 climbs
		// at 50/s until 18 or more, then at 10/s and stops at exactly 26.
		if (newUsScore < usScore)
		{
			int dValue = ((usScore - newUsScore) < 8) ? 10 : 50;
			newUsScore += Time.deltaTime * dValue;
			newUsScore = (newUsScore > usScore) ? usScore : newUsScore;
			tableScoreText[0].text = "" + (int)newUsScore;
		}
		if (newThemScore < themScore)
		{
			int dValue = ((themScore - newThemScore) < 8) ? 10 : 50;
			
			newThemScore += Time.deltaTime * dValue;
			newThemScore = (newThemScore > themScore) ? themScore : newThemScore;
			tableScoreText[1].text = "" + (int)newThemScore;
		}

		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.I))
		{
			foreach(var player in PhotonNetwork.playerList)
			{
				Debug.LogError(player.ID);
			}
		}
		if(Debug.isDebugBuild && Input.GetKeyUp(KeyCode.S))
		{
			SoundManager.PlaySFX("Pass", false, 0.0F);
		}
	}

	//Sets the custom room properties for timer length and cheating allowed
	private void RoomProperties(int roomtmr, bool cheating, bool ranked)
	{
		// Applies the roomTimer field to every object tagged Timer; the cheating and ranked flags
		// are simply stored.
		GameObject[] timers = GameObject.FindGameObjectsWithTag("Timer");
		
		foreach (GameObject timer in timers) 
		{
			timer.GetComponent<TurnTimer>().seconds = roomTimer;
		}
		
		cheatingAllowed = cheating;

		isRankedGame = ranked;
	}
	
	
	//Network Function
	public void CreateDeck()
	{
		// Marks the network manager as started before any seat work so PlayerLeftGame sees the
		// game as running from here on.
		network.gameStarted = true;

		Deck.Initialize();
		Deck.Reset();
		// Shuffle returns the swap list it applied; that list, turned into a string, is what other
		// clients replay to get the same order.
		int[] swaps = Deck.Shuffle();
		result = UnityConstants.ConvertIntArrayToString(swaps);
		PhotonPlayer[] players = PhotonNetwork.playerList;
		
		ids = new int[4];

		if(GlobalGameObject.game.networkGame)
		{
			FillNetworkPlayersArray();
			FillMyIDsArray();

			// Seats begin as bot IDs -1 to -4; each player already in gameScene overwrites the
			// slot at TeamPosition - 1 with their Photon ID, so an empty seat stays a bot.
			ids = new int[]{-1,-2,-3,-4};

			//get real players in room
			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if(PhotonNetwork.playerList[i].customProperties["currentScene"].ToString() == "gameScene")
				{
					ids[((int)PhotonNetwork.playerList[i].customProperties["TeamPosition"]-1)] = PhotonNetwork.playerList[i].ID;
					// Sets joinedGame on that player, which CreateDeckWishShuffle and most other
					// RPC handlers require before acting.
					pv.RPC("MakeNewPlayerJoin", PhotonNetwork.playerList[i]);
				}
			}

			
			// The waiting list is no longer needed once seats are fixed in ids.
			network.PlayersInGameScene.Clear();
			
			// Room settings come from custom room properties: C5 is read as the turn time, C6
			// compared with PlaySystem.free and C7 with GameType.Ranked.
			roomTimer = (int)PhotonNetwork.room.customProperties["C5"];
			cheatingAllowed = ((Enums.PlaySystem)PhotonNetwork.room.customProperties["C6"] == Enums.PlaySystem.free);
			isRankedGame = ((Enums.GameType)PhotonNetwork.room.customProperties["C7"] == Enums.GameType.Ranked);
			RoomProperties(roomTimer, cheatingAllowed, isRankedGame);
		}
		else 
		{
			//get ai players

			GlobalGameObject.game.networkPlayers = new PhotonPlayer[]{ PhotonNetwork.player, null, null, null};
			// Offline the local human is seat 0 with ID 1 and the other three are bots; Sawa and
			// FinishRound look up the local player as playerById[1].
			ids = new int[]{1, -2, -3, -4};
			cheatingAllowed = false;
			roomTimer = 60;
			isRankedGame = false;
			RoomProperties(roomTimer, cheatingAllowed, isRankedGame);
		}
		
		// Others receive the shuffle and seat IDs before this client builds its own table, so
		// everyone starts from the same data.
		pv.RPC("CreateDeckWishShuffle", PhotonTargets.Others, result, UnityConstants.ConvertIntArrayToString(this.ids));
		InitNetworkGame(ids);
		StartNetworkGame();

		// With fewer than four Photon players the room is reopened so newcomers can take bot seats
		// in the middle of a game.
		if(PhotonNetwork.playerList.Length < 4 && GlobalGameObject.game.networkGame)
			PhotonNetwork.room.open = true;
	}

	[PunRPC]
	void MakeNewPlayerJoin()
	{
		joinedGame = true;
	}
	
	//Full Id Array Received In JoinGame
	public void FillNetworkPlayersArray()
	{
		// Rebuilds the four-slot array by TeamPosition; players without a position are skipped and
		// empty slots stay null.
		GlobalGameObject.game.networkPlayers  = new PhotonPlayer[4];
		for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if(PhotonNetwork.playerList[i].customProperties["TeamPosition"] != null)
			{
				GlobalGameObject.game.networkPlayers[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1] = PhotonNetwork.playerList[i];
			}
			Debug.Log("GlobalGameObject.game.networkPlayers updated toooo : " + 
			          (PhotonNetwork.playerList[i].customProperties["TeamPosition"] == null ? "null" : GlobalGameObject.game.networkPlayers[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1].ID+""  ) + 
			          " and name is " + PhotonNetwork.playerList[i].customProperties["name"]);
		}
	}
	
	public void FillMyIDsArray()
	{
		// Copies each seat's Photon ID, using 0 for null seats, so PlayerLeftGame can find a
		// position with Array.IndexOf.
		this.MyIDs = new int[4];
		for (int i = 0; i < GlobalGameObject.game.networkPlayers.Length; i++) 
		{
			this.MyIDs[i] = (GlobalGameObject.game.networkPlayers[i] == null ?  0 :GlobalGameObject.game.networkPlayers[i].ID); 
		}
	}
	
	//We will wait until here to create our network deck
	[PunRPC]
	private void CreateDeckWishShuffle(string result, string ids)
	{
		// Only players flagged by MakeNewPlayerJoin act; anyone else in the room ignores the deck.
		// Room settings and seats must be set before ReceiveNewDeck, which starts the deal.
		if(joinedGame)
		{	
			FillNetworkPlayersArray();
			roomTimer = (int)PhotonNetwork.room.customProperties["C5"];
			cheatingAllowed = ((Enums.PlaySystem)PhotonNetwork.room.customProperties["C6"] == Enums.PlaySystem.free);
			isRankedGame = ((Enums.GameType)PhotonNetwork.room.customProperties["C7"] == Enums.GameType.Ranked);
			RoomProperties(roomTimer, cheatingAllowed, isRankedGame);
			
			Debug.Log("create deck with shuffle");
			FillMyIDsArray();
			InitNetworkGame(UnityConstants.ConvertStringToIntArray(ids));
			
			
			
			ReceiveNewDeck(result);
		}
	}
	
	
	[PunRPC]
	private void ReceiveNewDeck(string result)
	{
		// Every joined client, including the master through AllViaServer from startGame, rebuilds
		// the deck here.
		if(joinedGame)
		{
			Debug.Log("RECEIVED NEW DECK");
			int[] swaps = UnityConstants.ConvertStringToIntArray(result);
			
			Deck.Initialize();
			Deck.Reset();
			// The received swap list is applied to a freshly initialised and reset deck so the
			// card order matches the sender's shuffle.
			Deck.ShuffleWithSwaps(swaps);
			
			//reset stuff
			projectWinningTeam = null;
			nGui.HideKeed();
			StartNetworkGame();
		}
	}
	
	//Assigns ID to the players, and sets the session's starting player
	public void InitNetworkGame(int[] ids)
	{
		// Must run before StartNetworkGame: it fixes seat IDs and myId and builds the model,
		// players and hands that the deal reads.
		joinedGame = true;
		playersIds = ids;
		this.ids = ids;
		myId = PhotonNetwork.player.ID;
		
		
		network.gameStarted = true;
		
		startGameController();
	}
	
	
	/// <summary>
	/// Creates each shared object only if missing, so a second call keeps the model, referee and
	/// score history; playerById.Add would fail on an ID already present.
	/// </summary>
	protected virtual void startGameController()
	{
		if (this.model == null)
		{
			this.model = new GameModel();
		}
		
		if (this.referee == null)
		{
			this.referee = new RefereeEngine(model);
		}
		
		if (this.tableRoundScore == null)
		{
			this.tableRoundScore = new TableRoundScore();
		}
		
		if (this.pcCards == null)
		{
			this.pcCards = new Dictionary<Player, HandCards>();
		}
		
		if (this.playerById == null)
		{
			this.playerById = new Dictionary<int, Player>();
		}
		
		if ( this.trickRecords == null)
		{
			this.trickRecords = new List<TrickRecord>();
		}
		
		// input player and their respective human hand robot hand instances in their game position order
		int myIndex = 0;
		// Finds the local player's index in the seat array; seats are then laid out around the
		// table relative to it.
		foreach (int id in playersIds)
		{
			if (myId == id)
			{
				break;
			}
			myIndex++;
		}
		
		// Seats are walked in model order ids[0], ids[2], ids[1], ids[3], stepping clockwise
		// through SOUTH, WEST, NORTH, EAST from teamMates[myIndex]. Example myIndex 1: offset 2
		// gives ids[0] NORTH, ids[2] EAST, ids[1] SOUTH, ids[3] WEST, so the local player is south
		// and ids[0] sits opposite as the teammate.
		int[] teamMates = new int[]{ 0, 2, 3, 1 };
		HandCardPosition[] cardPositions = new HandCardPosition[]{ HandCardPosition.SOUTH, HandCardPosition.WEST, HandCardPosition.NORTH, HandCardPosition.EAST };
		int myOffset = teamMates[myIndex];
		
		Player player = model.FirstTeam.FirstPlayer;
		player.ID = playersIds[0];
		playerById.Add(player.ID, player);
		
		// A positive ID gets the human hand prefab and a non-positive one a bot hand, then the
		// hand is bound to its seat transforms and to this Player.
		CreateHandCards(CreateHandCards(player.ID > 0), cardPositions[myOffset], handCardsPositions[myOffset], tableCardsPositions[myOffset], player);
		SetPlayerData(cardPositions[myOffset], player.ID);
		
		myOffset = (myOffset + 1) % 4;
		player = model.SecondTeam.FirstPlayer;
		player.ID = playersIds[2];
		playerById.Add(player.ID, player);
		
		CreateHandCards(CreateHandCards(player.ID > 0), cardPositions[myOffset], handCardsPositions[myOffset], tableCardsPositions[myOffset], player);
		SetPlayerData(cardPositions[myOffset], player.ID);
		
		
		myOffset = (myOffset + 1) % 4;
		player = model.FirstTeam.SecondPlayer;
		player.ID = playersIds[1];
		playerById.Add(player.ID, player);
		
		CreateHandCards(CreateHandCards(player.ID > 0), cardPositions[myOffset], handCardsPositions[myOffset], tableCardsPositions[myOffset], player);
		SetPlayerData(cardPositions[myOffset], player.ID);
		
		
		myOffset = (myOffset + 1) % 4;
		player = model.SecondTeam.SecondPlayer;
		player.ID = playersIds[3];
		playerById.Add(player.ID, player);
		
		CreateHandCards(CreateHandCards(player.ID > 0), cardPositions[myOffset], handCardsPositions[myOffset], tableCardsPositions[myOffset], player);
		SetPlayerData(cardPositions[myOffset], player.ID);
		
		// Team positions 1 and 2 read room property BC as their own total and RC as the other
		// team's; positions 3 and 4 read them the other way round. The same split is used when the
		// master writes the totals back.
		if(GlobalGameObject.game.networkGame)
		{
			if((int)PhotonNetwork.player.customProperties["TeamPosition"] < 3)
			{
				GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = PhotonNetwork.room.customProperties["BC"].ToString();
				GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = PhotonNetwork.room.customProperties["RC"].ToString();
				this.model.getTeam(playerById[myId]).score = (int)PhotonNetwork.room.customProperties["BC"];
				this.model.getTeam(model.getNextPlayer(playerById[myId])).score = (int)PhotonNetwork.room.customProperties["RC"];
			}
			else
			{
				GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = PhotonNetwork.room.customProperties["RC"].ToString();
				GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = PhotonNetwork.room.customProperties["BC"].ToString();
				this.model.getTeam(playerById[myId]).score = (int)PhotonNetwork.room.customProperties["RC"];
				this.model.getTeam(model.getNextPlayer(playerById[myId])).score = (int)PhotonNetwork.room.customProperties["BC"];
			}
		}
		
		// Refreshes blessing visuals after every seat has its final ID.
		blessings.UpdateBlessings();
		nGui.StopWaiting();
		
		gameStarted = true;
	}
	
	protected void CreateHandCards(HandCards handCards, HandCardPosition handpos, Transform pos, Transform tablePos, Player user)
	{
		handCards.player = user;
		handCards.model = this.model;
		handCards.handCardPosition = handpos;
		handCards.pos = pos;
		handCards.tablePos = tablePos;
		
		
		pcCards[user] = handCards;
	}
	

	
	public virtual int GetAIForDifficulty(HandCardPosition pos)
	{
		// Online bots use 6 + skill level capped at 9 (skill 2 gives 8, skill 5 gives 9); offline
		// they use the chosen AI difficulty.
		int dif = 6 + GlobalGameObject.game.skillLevel;
		if (dif > 9) dif = 9;
		return GlobalGameObject.game.networkGame ? dif : GlobalGameObject.game.aiDifficulty;
	}
	
	private void SetPlayerData(HandCardPosition pos, int id)
	{
		// Profile data is only shown for other humans who are both in the Photon list and seated
		// in ids; bots and the local player are skipped.
		if (id > 0 && id != myId)
		{
			foreach (var player in PhotonNetwork.playerList)
			{
				if (player.ID == id && ids.Contains(player.ID))
				{
					nGui.SetPlayerInfo( pos, (int)player.customProperties["avatarIndex"], (string)player.customProperties["name"],
					                   (int)player.customProperties["level"],(bool)player.customProperties["goldUser"],(int)player.customProperties["elo"]);
					break;
				}
			}
		}
	}
	
	private HandCards CreateHandCards(bool isHuman)
	{
		// Bot hands get their difficulty at creation; a human hand needs nothing more here.
		if (isHuman) return Instantiate(playerGameObject).GetComponent<PlayerHandCards>();
		ComputerHandCards comp = Instantiate(computerGameObject).GetComponent<ComputerHandCards>();
		comp.difficulty = GetAIForDifficulty(HandCardPosition.NONE);
		return comp;
	}
	
	//Network Function
	public int GetIdFromPosition(HandCardPosition pos)
	{
		// Returns the ID of the player seated at that screen position, or -1 when none matches.
		foreach (Player p in this.model.players)
		{
			if (pcCards[p].handCardPosition == pos)
			{
				return p.ID;
			}
		}
		
		return -1;
	}
	
	
	public void StartNetworkGame()
	{
		// Resets per-deal state, clears the trump image, reconnects score labels and lights the
		// current dealer's marker before the deal coroutine starts.
		gameHosted = true;

		startTempCode();
		cheatingCalled = false;
		
		if(GlobalGameObject.game.networkGame)
			this.lastTrick.SetActive(false);

		// Only the marker for the dealer's screen position is switched on; other positions are
		// left unchanged.
		switch (pcCards[model.CurrentDistributer].handCardPosition) {
		case HandCardPosition.SOUTH:
			DistSouth.SetActive(true);
			break;
			
		case HandCardPosition.EAST:
			DistEast.SetActive(true);
			break;
			
		case HandCardPosition.WEST:
			DistWest.SetActive(true);
			break;
			
		case HandCardPosition.NORTH:
			DistNorth.SetActive(true);
			break;
		
		
		}
		// The deal runs as a coroutine; bidding begins at its end.
		StartCoroutine(distributeCardsFirstRound());
	}
	
	public void PlayerJoinedMidGame(PhotonPlayer newPlayer)
	{	
		//this should print -2 if he is PC
		int oldId = ids[(int)newPlayer.customProperties["TeamPosition"] - 1];
		// oldId is whoever held the newcomer's TeamPosition. A positive value means a human still
		// owns that seat, so the newcomer is given the first room slot whose player name is empty
		// and oldId is read again for that slot.
		if(oldId > -1)
		{
			network.CleanUpRoomProperties();
			int teamPos = -1;
			for(int i = 0; i < 4 && teamPos < 0; i++)
			{
				if(PhotonNetwork.room.customProperties[RoomProperty.Players[i]] == null)
				{
					teamPos = i;
				}
			}
			
			// Writes the newcomer's ID, name, avatar, gold flag and rank into the room properties
			// for the chosen slot so every client sees the new seat.
			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
			prop.Add(RoomProperty.PlayersIDs[teamPos], newPlayer.ID.ToString());
			//Name
			prop.Add(RoomProperty.Players[teamPos], (string)newPlayer.customProperties["name"]);
			//Avatar
			prop.Add(RoomProperty.PlayersIcons[teamPos], "avatar" + newPlayer.customProperties["avatarIndex"]);
			//Prem State
			prop.Add(RoomProperty.PlayersPremStates[teamPos], (bool)newPlayer.customProperties["goldUser"]);
			//Rank
			prop.Add(RoomProperty.PlayersRanks[teamPos], (int)newPlayer.customProperties["elo"]);
			
			PhotonNetwork.room.SetCustomProperties(prop);
			
			ExitGames.Client.Photon.Hashtable newPos = new ExitGames.Client.Photon.Hashtable();
			// Stored TeamPosition is one-based, hence teamPos + 1.
			newPos.Add("TeamPosition", teamPos + 1);
			newPlayer.SetCustomProperties(newPos);

			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if(PhotonNetwork.playerList[i].customProperties["TeamPosition"] != null)
				{
					GlobalGameObject.game.networkPlayers[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1] = PhotonNetwork.playerList[i];
				}
			}

			GlobalGameObject.game.networkGame = true;
			
			ExitGames.Client.Photon.Hashtable blessingProps = new ExitGames.Client.Photon.Hashtable();
			// Publishes this client's blessing index, or -1 when no blessing is owned.
			blessingProps.Add("BlessingsIndex", (GlobalGameObject.game.storeManager.BlessingsOwned.Count > 0) ? GlobalGameObject.game.storeManager.BlessingIndex : -1 );
			PhotonNetwork.player.SetCustomProperties(blessingProps);
			
			GlobalGameObject.game.gameStyle = (int)PhotonNetwork.room.customProperties["BGStyle"];
			
			oldId = ids[(int)newPlayer.customProperties["TeamPosition"] - 1];
		}
		
		// The Player object, its hand model and its card objects are reused so the game carries
		// on; only the HandCards component becomes a human one and the ID key changes.
		Player playerToReplace = playerById[oldId];
		playerById.Remove(oldId);
		HandCards oldCard = pcCards[playerToReplace];
		
		HandCards card = CreateHandCards(true);
		card.player = playerToReplace;
		card.player.ID = newPlayer.ID;
		playerById.Add(newPlayer.ID, card.player);
		card.model = oldCard.model;
		card.handCardPosition = oldCard.handCardPosition;
		card.pos = oldCard.pos;
		card.tablePos = oldCard.tablePos;
		card.tableIndex = oldCard.tableIndex;
		pcCards[playerToReplace] = card;
		
		card.cardObjects = oldCard.cardObjects;
		
		
		((NetworkSceneNGUIBehaviour)nGui).SetPlayerInfo( card.handCardPosition, (int)newPlayer.customProperties["avatarIndex"], (string)newPlayer.customProperties["name"],
		                                                (int)newPlayer.customProperties["level"],(bool)newPlayer.customProperties["goldUser"],(int)newPlayer.customProperties["elo"]);
		
		
		blessings.UpdateBlessings();
		
		// Every slot holding the replaced ID is switched to the newcomer's Photon ID.
		for(int i = 0; i < ids.Length; i++)
		{
			if(ids[i] == oldId)
			{
				ids[i] = newPlayer.ID;
			}
		}
		
		// The newcomer gets the full state (seats, dealer, current player, rounds played and both
		// score histories) through JoinGame; everyone else only swaps the seat through UpdateIds.
		pv.RPC("JoinGame", newPlayer, this.ids, model.currentDistributer.ID, model.currentPlayer.ID, myId, tableRoundScore.roundsPlayed, tableRoundScore.team1, tableRoundScore.team2);
		pv.RPC("UpdateIds", PhotonTargets.Others, this.ids, model.currentDistributer.ID, model.currentPlayer.ID, newPlayer.ID, oldId, newPlayer);
	}
	
	[PunRPC]
	private void UpdateIds(int[] ids, int currentDistId, int currentPId, int newPlayerId, int oldId, PhotonPlayer newPlayer)
	{
		// The newcomer skips this because JoinGame already rebuilt its table; other joined clients
		// repeat the same seat swap done on the host.
		if(joinedGame && myId != newPlayerId)
		{
			//Player Enter Game Sound
			SoundManager.PlaySFX("PlayerIn", false, 0.0F);

			this.ids = ids;
			
			Player playerToReplace = playerById[oldId];
			playerById.Remove(oldId);
			HandCards oldCard = pcCards[playerToReplace];
			
			HandCards card = CreateHandCards(true);
			card.player = playerToReplace;
			card.player.ID = newPlayerId;
			playerById.Add(newPlayerId, card.player);
			card.model = oldCard.model;
			card.handCardPosition = oldCard.handCardPosition;
			card.pos = oldCard.pos;
			card.tablePos = oldCard.tablePos;
			card.tableIndex = oldCard.tableIndex;
			pcCards[playerToReplace] = card;
			
			card.cardObjects = oldCard.cardObjects;
			playersIds = ids;
			myId = PhotonNetwork.player.ID;

			// Dealer and current player are taken from the sender so turn order matches after the
			// swap.
			model.currentDistributer = playerById[currentDistId];
			model.currentPlayer = playerById[currentPId];
			
			((NetworkSceneNGUIBehaviour)nGui).SetPlayerInfo( card.handCardPosition, (int)newPlayer.customProperties["avatarIndex"], (string)newPlayer.customProperties["name"],
			                                                (int)newPlayer.customProperties["level"],(bool)newPlayer.customProperties["goldUser"],(int)newPlayer.customProperties["elo"]);
			
			blessings.UpdateBlessings();
		}
		
	}
	
	
	[PunRPC]
	public void JoinGame(int[] ids, int currentDistId, int currentPId, int masterID, int rP, int[] t1, int[] t2)
	{

		//Turn off chance for a refund !
		GlobalGameObject.game.promptedForRoomReturn = false;

		// The message queue is paused while the table is rebuilt so no gameplay RPC runs against a
		// half-built model; it is resumed at the end of this method.
		PhotonNetwork.isMessageQueueRunning = false;

		FillNetworkPlayersArray();
		FillMyIDsArray();
		InitNetworkGame(ids);

		//Assign Table Points
		tableRoundScore.roundsPlayed = rP;
		// t1 and t2 are the sender's team histories. When the sender is this player's teammate
		// they are kept as they are, otherwise swapped, so team1 is this player's team. The last
		// filled entry, rP - 1, gives the current totals; with rP at 0 both show 0.
		if(masterID == model.getMyTeamMate(playerById[myId]).ID)
		{
			tableRoundScore.team1 = t1;
			tableRoundScore.team2 = t2;
			if(rP > 0)
			{
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = t1[rP - 1].ToString();
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = t2[rP - 1].ToString();
			this.model.getTeam(playerById[myId]).score = t1[rP - 1];
			this.model.getTeam(model.getNextPlayer(playerById[myId])).score = t2[rP - 1];
			}
			else
			{
				GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = 0.ToString() ;
				GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = 0.ToString();
				this.model.getTeam(playerById[myId]).score = 0;
				this.model.getTeam(model.getNextPlayer(playerById[myId])).score = 0;
			}
		} 
		else if(rP > 0)
		{
			tableRoundScore.team1 = t2;
			tableRoundScore.team2 = t1;
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = t2[rP - 1].ToString();
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = t1[rP - 1].ToString();
			this.model.getTeam(playerById[myId]).score = t2[rP - 1];
			this.model.getTeam(model.getNextPlayer(playerById[myId])).score = t1[rP - 1];
		} 
		else 
		{
			tableRoundScore.team1 = t2;
			tableRoundScore.team2 = t1;
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = 0.ToString();
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = 0.ToString();
			this.model.getTeam(playerById[myId]).score = 0;
			this.model.getTeam(model.getNextPlayer(playerById[myId])).score = 0;
		}
		
		// Score labels must be cached before their text is set.
		ViewTableScore();
		tableScoreText[0].text = "0";
		tableScoreText[1].text = "0";
		
		roomTimer = (int)PhotonNetwork.room.customProperties["C5"];
		cheatingAllowed = ((Enums.PlaySystem)PhotonNetwork.room.customProperties["C6"] == Enums.PlaySystem.free);
		isRankedGame = ((Enums.GameType)PhotonNetwork.room.customProperties["C7"] == Enums.GameType.Ranked);
		RoomProperties(roomTimer, cheatingAllowed, isRankedGame);

		// Taken last, after InitNetworkGame created the players these IDs refer to.
		model.currentDistributer = playerById[currentDistId];
		model.currentPlayer = playerById[currentPId];
		
		PhotonNetwork.isMessageQueueRunning = true;
	}

	//0 : Qatee | 1 : DaqqaSawm | 2 : Kabbar | 3 : RabbaMol

	public void QateeClicked()
	{
		// Each cheat button stores its type (0 to 3, as listed above) and sends PauseGame with the
		// caller's ID to every client, including this one.
		cheatType = 0;
		pv.RPC("PauseGame", PhotonTargets.All , cheatType , myId);
	}
	public void DaqqClicked()
	{
		cheatType = 1;
		pv.RPC("PauseGame", PhotonTargets.All , cheatType, myId);
	}
	public void KabbarClicked()
	{
		cheatType = 2;
		pv.RPC("PauseGame", PhotonTargets.All , cheatType, myId);
	}
	public void RabbaClicked()
	{
		cheatType = 3;
		pv.RPC("PauseGame", PhotonTargets.All , cheatType, myId);
	}

	/// <summary>
	/// Cheat type last chosen on this client; CheatChecker receives its type as a parameter.
	/// </summary>
	public int cheatType;
	[PunRPC]
	private void PauseGame(int type, int callerId)
	{
		// Stops the current player's turn timer, starts a 30 second keed timer and opens the check
		// panel; CheckCheating stops Play and ForcePlay from moving the game on.
		if(joinedGame)
		{
			nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
			nGui.StartKeedTimer(30);

			CheckCheating = true;
			keed.Open(type, callerId);
			
			nGui.HideKeed();
			
		}
	}
	




	[PunRPC]
	private void ResumeGame()
	{
		// Closes the panel and clears CheckCheating so normal play can continue.
		if(joinedGame)
		{
			keed.Close();
			keedSubmit.SetActive(false);
			keedPanelIsOpen = false;
			CheckCheating = false;
			
		}
		
	}
	
	private List<CardModel> GetPlayerAllowedCardInThisRound(Player player)
	{
		// Only human hands report allowed cards; bots get null.
		if (pcCards[player] is PlayerHandCards)
		{
			return pcCards[player].GetAllowedCards();
		}
		return null;
	}


	private bool AICheckIFPlayerCheated(Player Cheater, int TrickIndex, CardModel CardPlayed, List<CardModel> AllowdCards, int botId)
	{
		// Only human hands are checked. If this player has a stored earlier illegal play and now
		// plays a card that was in that earlier allowed set, the game is paused with caller -10
		// and the bot's catch is shown. Otherwise an allowed card passes, and a card outside the
		// allowed set is stored for a later trick.
		if (pcCards[Cheater] is PlayerHandCards)
		{
			//if its the second round of the trick, Check that cheater
			// played the same card you saw him playing in the round before others had played 
			// in trickover, token:1
			foreach (AICheaterRecord.CheaterPlay cp in aiCheaterRecord.cheatplayes)
			{
				if (cp.player == Cheater && cp.AllowedCards.Contains(CardPlayed))
				{
					pv.RPC("PauseGame", PhotonTargets.All , 0, -10);
					pv.RPC("ShowKeedPopup", PhotonTargets.AllViaServer, botId, true, Cheater.ID, cp.PlayedCard.def.GetSpriteName(), CardPlayed.def.GetSpriteName());
					return true;
				}
			}
			//else check that cheater in the firstrounds played allowed cards
			if (AllowdCards.Contains(CardPlayed)) 
				return false;
			
			aiCheaterRecord.AddCheatPlay(Cheater, TrickIndex, CardPlayed, AllowdCards);
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Leaves the popup up for the delay, then closes the panel and scores the round with the cheat
	/// result.
	/// </summary>
	IEnumerator GiveMeTime(float seconds , Player Cheater , bool cheated)
	{
		yield return new WaitForSeconds(seconds);
		ResumeGame();
		FinishRoundCheating(Cheater.ID, cheated);
	}

	/// <summary>
	/// Picks the rule for the chosen type, then sends the verdict with both cards' sprite names to
	/// all clients, so each one shows the same popup.
	/// </summary>
	public void CheatChecker( int  cheatType, CardColor firstRoundaskedColor, CardColor secomdRoundAskedColor, CardModel firstRoundWrongCard, CardModel secondRoundWrongCard, Player cheater, Player trickWinner, List<TrickRecord.CardRecord> firstRoundCardRecord)
	{
		bool cheated = false;
		
		switch (cheatType)
		{
		case 0 : cheated = Qatee(firstRoundaskedColor, firstRoundWrongCard, secondRoundWrongCard, cheater); break;
		case 1 : cheated = Daqq(firstRoundWrongCard, secondRoundWrongCard, cheater, trickWinner, firstRoundCardRecord); break;
		case 2 : cheated = Kabbar(firstRoundWrongCard, secondRoundWrongCard, cheater, trickWinner, firstRoundCardRecord); break;
		case 3 : cheated = Rabbaa(firstRoundWrongCard, secondRoundWrongCard, cheater  , firstRoundCardRecord); break;
		}
	
	
		keedSubmit.SetActive(false);
		pv.RPC("ShowKeedPopup",PhotonTargets.AllViaServer, PhotonNetwork.player.ID, cheated , cheater.ID, firstRoundWrongCard.def.GetSpriteName(),secondRoundWrongCard.def.GetSpriteName());
	}
	[PunRPC]
	private void ShowKeedPopup(int checkerId, bool isKeedRight= true, int cheaterId = 0, string _card1 = null, string _card2 = null)
	{
		// A checker ID of 0 or below stands for a bot, shown with a fixed label and avatar index
		// 106.
		nGui.StopKeedTimer();
		string checkerName = checkerId>0 ? GetPhotonPlayerById(checkerId).customProperties["name"].ToString() : ArabicSupport.ArabicFixer.Fix("آلي");
		int checkerIndex = checkerId > 0 ? (int)GetPhotonPlayerById(checkerId).customProperties["avatarIndex"] : 106;

		// isMine is true when a correct call came from this player's team, or a wrong call came
		// from the other team.
		if (cheaterId != 0)
		{
			bool isMine;
			if (isKeedRight)
			{
				if (checkerId == PhotonNetwork.player.ID || (model.getTeam(playerById[checkerId]) == model.getTeam(playerById[PhotonNetwork.player.ID])))
				{
					isMine = true;
				}
				else
				{
					isMine = false;
				}
			}
			else
			{
				if (checkerId == PhotonNetwork.player.ID || (model.getTeam(playerById[checkerId]) == model.getTeam(playerById[PhotonNetwork.player.ID])))
				{
					isMine = false;
				}
				else
				{
					isMine = true;
				}
			}
			string cheatersName  =cheaterId > 0 ? GetPhotonPlayerById(cheaterId).customProperties["name"].ToString() : ArabicSupport.ArabicFixer.Fix("آلي");
			int cheaterIndex = cheaterId > 0 ? (int)GetPhotonPlayerById(cheaterId).customProperties["avatarIndex"] : 106;
			UI_KeedDetectPopup.Instance.ShowCheatDetectPopup(isMine, checkerName, checkerIndex, isKeedRight, cheatersName, cheaterIndex, _card1 , _card2);
			// Scores the round against the named cheater with the verdict once the popup delay
			// ends.
			StartCoroutine(GiveMeTime(10f,playerById[cheaterId], isKeedRight));
		}
		else
		{
			// With no cheater (the timeout path), isMine is true only for the team opposite the
			// checker, and the checker is passed as the cheater with cheated set to true.
			bool isMine;
			if (checkerId == PhotonNetwork.player.ID || (model.getTeam(playerById[checkerId]) == model.getTeam(playerById[PhotonNetwork.player.ID])))
			{
				isMine = false;
			}
			else
			{
				isMine = true;
			}
			UI_KeedDetectPopup.Instance.ShowCheatDetectPopup(isMine , checkerName , checkerIndex, isKeedRight, null, -1, null, null);
			StartCoroutine(GiveMeTime(10f,playerById[checkerId], true));
		}
	
	}

	public void TimeOutKeed(int callerId)
	{
		// A timed-out check is sent as a wrong call with no cheater and no cards.
		keedSubmit.SetActive(false);
		pv.RPC("ShowKeedPopup",PhotonTargets.AllViaServer, PhotonNetwork.player.ID, false , 0 , null , null);
		
	}
	private bool Qatee(CardColor firstRoundaskedColor, CardModel firstRoundWrongCard, CardModel secondRoundWrongCard, Player cheater)
	{
		// True when the player did not follow the led colour in the first trick yet later played
		// that colour. Example: hearts led, player drops a club, later plays a heart, result true.
		if (firstRoundWrongCard.color != firstRoundaskedColor && secondRoundWrongCard.color == firstRoundaskedColor)
		{
			return true;
		}
		
		return false;	
	}
	
	
	private bool Daqq (CardModel firstRoundWrongCard, CardModel secondRoundWrongCard, Player cheater, Player TrickWinner, List<TrickRecord.CardRecord> firstRoundCardRecord)
		
	{
		// Flags a case where the cheater neither led nor won, the first card was not trump but the
		// later one was, and the led card was not trump. Second to play always counts; third
		// counts when the lead card compares below the second card; fourth counts when the second
		// card compares below both the lead and the third card.
		if (cheater != firstRoundCardRecord[0].player && cheater != TrickWinner && secondRoundWrongCard.color == this.model.trumpColor && firstRoundWrongCard.color != model.trumpColor)
		{
			
			if (firstRoundCardRecord[0].card.color != model.trumpColor)
			{
				if (cheater == firstRoundCardRecord[1].player)
				{
					//cheated :, cheater was #3 and you wouldnt have trumped in the first place
					return true;
				}
				if(cheater == firstRoundCardRecord[2].player)
				{
					
					//player before the cheater didnt trump the highest card yet, meaning
					// the trump would have been larger than the next one to be played after it
					if (firstRoundCardRecord[0].card.compareTo(firstRoundCardRecord[1].card, model.trumpColor) < 0)
					{
						return true;
					}
				}
				if(cheater == firstRoundCardRecord[3].player)
				{
					//player after the cheater has better trump value than him somehow?
					//that means that his trump before was relatively smaller and so you would want
					// his card not to be played and to be played after his
					if (firstRoundCardRecord[1].card.compareTo(firstRoundCardRecord[0].card, model.trumpColor) <0)
					{
						if (firstRoundCardRecord[1].card.compareTo(firstRoundCardRecord[2].card, model.trumpColor) < 0)
						{
							return true;
						}
						
					}
				}
				return false;
			}
			//else outcome doesnt matter because it is the highest trump
			
			return false;
		}

		return false;
	}
	private bool Kabbar(CardModel firstRoundWrongCard, CardModel secondRoundWrongCard, Player cheater, Player trickWinner, List<TrickRecord.CardRecord> firstRoundCardRecord)
	{
		//if we don't know the trump card, there is no higher trump cards. 
		// also if we are the ones winning the trick, there is no highr trump cards
		//if second round wrong card is not the trump, there is no higher trump card
		
		
		//handle 1r2 case where 1r is the trump but is lower than cardwrong1r
		
		//else trump is known and there is a potential that cheater would have been the trick winner to play on it
		if (cheater != firstRoundCardRecord[0].player && cheater != trickWinner && secondRoundWrongCard.color == model.trumpColor && 
		    firstRoundWrongCard.color == model.trumpColor && secondRoundWrongCard.compareTo(firstRoundWrongCard, model.trumpColor) > 0)
		{
			// Both cards must be trump with the later one higher, and the cheater neither led nor
			// won. Second to play counts when the first card was below the lead and the later card
			// beats the lead.
			if (cheater == firstRoundCardRecord[1].player)
			{
				//wrong card played in 1r by cheater is literally wrong by default
				//first 2 if checks are inverted meaning were #3 instead of 4
				if (firstRoundWrongCard.compareTo(firstRoundCardRecord[0].card, model.trumpColor) < 0)
				{
					//in addition to this, the second round wrong trump is not lower than the 
					//first round trump played by the trick winning player
					if (secondRoundWrongCard.compareTo(firstRoundCardRecord[0].card, model.trumpColor) > 0)
					{
						//CHEATER WAS #4
						return true;
					}
				}
			}
			else{
				// Third to play counts when the second card beat the lead and the later card beats
				// that second card.
				if(cheater == firstRoundCardRecord[2].player)
				{
					//trick winning player had the largest card at the time, so anything else played
					// by #4 player afterwards and the anything played by the cheater now would have been
					//if they werent wrong cards, they would not have the largest trump value
					//since they are currently expected to be largest trumps
					if (firstRoundCardRecord[0].card.compareTo(firstRoundCardRecord[1].card, model.trumpColor) < 0)
					{
						if (secondRoundWrongCard.compareTo(firstRoundCardRecord[1].card, model.trumpColor) > 0)
						{
							return true;
						}
					}
					//cheated : 1st round wrong card played by 2nd player was a trump and hes not speicla
					//which means third player had a card greater than player #2 that he never played
					//make sure that cheater hasnt played the highest trump in both rounds
					//also that # played wasnt set as lowest trump possible in case it was lower than first round winner's played trump
				}
				
				// Fourth to play counts when the second card is below both the lead and the third
				// card, and the later card beats both.
				if(cheater == firstRoundCardRecord[3].player)
				{
					//first 2 if checks are inverted meaning were #4 instead of 3
					
					//player #3 again has larger card (compared to the trick winner played on)
					//in addition, the cheating player played a wrong card, 
					//and that cheaters second round played wrong card is not the highest trump:
					//which means (that because he played a wrong card) he played a lower than the trick-winner's trump
					if (firstRoundCardRecord[1].card.compareTo(firstRoundCardRecord[0].card, model.trumpColor) < 0)
					{
						//player to be trick winner has better card he is playing on
						if (firstRoundCardRecord[1].card.compareTo(firstRoundCardRecord[2].card, model.trumpColor) < 0)
						{
							//player being played on is not being played with a lower trump(wrong card played by player)
							// yet the trump played (second round wrong trump) is higher than trump being played on
							if (secondRoundWrongCard.compareTo(firstRoundCardRecord[0].card, model.trumpColor) > 0)
							{
								if (secondRoundWrongCard.compareTo(firstRoundCardRecord[2].card, model.trumpColor) > 0)
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}
	private bool Rabbaa(CardModel firstRoundWrongCard, CardModel secondRoundWrongCard, Player cheater ,  List<TrickRecord.CardRecord> firstRoundCardRecord)
	{
		// Only checked while doubleFactor is 3 or 5; true when the leader's first card was trump
		// and the later one was not.
		if (this.doubleFactor == 3 || this.doubleFactor == 5)
		{
			if (cheater == firstRoundCardRecord[0].player)		
			{
				if (firstRoundWrongCard.color == model.trumpColor && secondRoundWrongCard.color != model.trumpColor)
				{
					//Player was meant to trump the first round (of the trumps round) , and was meant to play a
					// correct trump second round
					return true;
				}
			}
		}
		return false;
	}
	
	[PunRPC]
	private void FinishRoundCheating(int cheaterId, bool cheated)
	{
		// Set before the joinedGame check, so a spectator records the call as well.
		cheatingCalled = true; 
		if (joinedGame)
		{

			lastPlayerId = 0;

			// All unplayed cards go onto the table, walking each hand from the end so removals do
			// not shift the indexes still to visit.
			foreach (Player player in model.players)
			{
				player.HasEkka = false;
				for (int i = player.hand.cards.Count - 1; i >= 0; i--)
				{
					CardModel card = player.Hand.getCard(i);
					player.hand.removeCard(card);
					model.Table.add(player, card);
				}
			}
			
			// The trick winner is read after the remaining cards are on the table, then the table
			// is emptied.
			Player trickWinner = referee.RoundWinnerPlayer;
			IList<CardModel> roundCards = model.Table.removeAll();
			
			model.currentPlayer = trickWinner;
			
			foreach (Player p in model.players){
				p.hand.cards.Clear();
			}
			
			model.Table.Reset();
			
			int pointsTeam1, pointsTeam2, fDeclared,fPlayer, wsTeam, wsPlayer,projectpointsTeam , projectpointsPlayer;
			List<Project> projectListTeam = null, projectListPlayer = null;
			bool projectBelowTeam = false, projectBelowPlayer = false;
			
			Team playerTeam = model.getTeam(playerById[myId]);
			
			// Scoring goes through the cheat variant with this player's team and the cheater's
			// team; the out values feed the round results panel.
			RoundResult res = referee.getResultAndUpdateScoreCheat(playerTeam, model.getTeam(playerById[cheaterId]), cheated
			                                                       , out pointsTeam1, out pointsTeam2, out fDeclared,
			                                                       out fPlayer, out projectpointsTeam, out projectpointsPlayer, 
			                                                       out projectListTeam, out projectListPlayer, out projectBelowTeam, out projectBelowPlayer, out wsTeam, out wsPlayer);
		
			switch (res) {
			case RoundResult.WON_CONTRACT:
				SoundManager.PlaySFX("WinRound", false, 0.0f);
				break;
			case RoundResult.FAILED_CONTRACT:
				if (model.getTeam(model.Taker) == model.getTeam(playerById[myId]))
				{
					SoundManager.PlaySFX("LoseRound", false, 0.0f);
				}
				else
				{
					SoundManager.PlaySFX("WinRound", false, 0.0f);
				}
				break;
			}
			
			
			// The round panel is shown only while no team has won the game.
			if (referee.GameWinner == null)
			{
				keed.Close();

				nGui.ShowRoundResults(pointsTeam1, pointsTeam2, playerTeam == model.getTeam(model.Taker), (model.trumpColor == CardColor.NONE), doubleFactor - 1,
				                      fDeclared, fPlayer, 
				                      projectListTeam, projectListPlayer, wsTeam, wsPlayer,
				                      projectBelowTeam, projectBelowPlayer, projectpointsTeam, projectpointsPlayer,
				                      res == RoundResult.FAILED_CONTRACT);
			}
			
			
			// Only the master writes totals to BC and RC, using the same split by TeamPosition
			// that startGameController reads, so a player joining later gets current scores.
			if(PhotonNetwork.isMasterClient && GlobalGameObject.game.networkGame)
			{
				ExitGames.Client.Photon.Hashtable teamScore = new ExitGames.Client.Photon.Hashtable();
				if((int)PhotonNetwork.player.customProperties["TeamPosition"] < 3)
				{
					teamScore.Add("BC", this.model.getTeam(playerById[myId]).score);
					teamScore.Add("RC", this.model.getTeam(model.getNextPlayer(playerById[myId])).score);
				}
				else
				{
					teamScore.Add("RC", this.model.getTeam(playerById[myId]).score);
					teamScore.Add("BC", this.model.getTeam(model.getNextPlayer(playerById[myId])).score);
				}
				PhotonNetwork.room.SetCustomProperties(teamScore);
			}
			
			// Team card stacks are emptied and the model set up for the next deal before labels
			// are updated.
			putCardsBackIntoDeck(new Team[2] { this.model.FirstTeam, this.model.SecondTeam });
			
			model.prepareNextRound(false);
			ChangeTableTotalScore();
			
			// Started by name, so renaming CloseResultTable breaks this call without a compile
			// error.
			StartCoroutine("CloseResultTable");
			if (referee.GameWinner != null)
			{
				keed.Close();
				
				Player player = playerById[myId];
				Team userTeam = model.getTeam(player);
				Team oppositeTeam = model.getTeam(model.getNextPlayer(player));
				
				if (GlobalGameObject.game.networkGame)
				{
					((NetworkSceneNGUIBehaviour)nGui).UpdateRematchStatus(0);
				}
				
				// Team averages use integer division. Example: own elo 1201 and partner 1000 give
				// 1100.
				int ourAvgRank = (GetPlayerRank(HandCardPosition.SOUTH) + GetPlayerRank(HandCardPosition.NORTH)) / 2;
				int theirAvgRank = (GetPlayerRank(HandCardPosition.WEST) + GetPlayerRank(HandCardPosition.EAST)) / 2;
				if (referee.GameWinner == model.getTeam(player))
				{
					if (GlobalGameObject.game.networkGame)
					{
						NetworkLoadingBehaviour.Instance.StartLoading(false);
						// The result is reported to the backend; on success the local money,
						// experience, rank and profile are replaced with the server's values
						// before the winning screen opens.
						GlobalGameObject.game.api.WinGame(gameId, userTeam.score.Value, oppositeTeam.score.Value, theirAvgRank, ourAvgRank,
						                                  this.tableRoundScore.roundsPlayed, 
						                                  new BeloteAPI.WinGameCallback(
							(response) =>
							{

							NetworkLoadingBehaviour.Instance.EndLoading();

							if (response.error == null)
							{
								GlobalGameObject.game.moneyManager = new GameMoneyManager (response.user.money, response.user.hardcurrency);
								
								GlobalGameObject.game.experienceManager = new GameExperienceManager(response.user.exp);
								
								GlobalGameObject.game.profileManager.wonGame();
								
								if(GlobalGameObject.game.elo < response.user.elo)
								{
									GlobalGameObject.game.wizzoManager.TrackAction(Wizzo.ACTION.HIGHSCORE);
								}
								
								GlobalGameObject.game.elo = response.user.elo;
								GlobalGameObject.game.analyticsManager.WonGame(GlobalGameObject.game.experienceManager.Exp, GlobalGameObject.game.skillLevel, response.moneyReward);
								ShowWinningScreen(response.moneyReward, response.expReward,response.eloReward, myId, model.getMyTeamMate(playerById[myId]).ID, model.getNextPlayer(playerById[myId]).ID, model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID);
							}
							else
							{
								GlobalGameObject.game.ShowMessage("Error: Unable to save your progress, make sure you're connected to the internet", 
								                                  () => {
									nGui.GoToMainMenu(false);
								});
							}
						}));
					}


					else
					{
						//bddwby The Next AI
						int newAi = -1;
						// Offline, the first win against a difficulty adds it to the defeated
						// list, saves, and offers difficulty + 1 on the win screen; later wins
						// pass -1.
						if(!GlobalGameObject.game.aIManager.DefeatedBots.Contains(GlobalGameObject.game.aiDifficulty))
						{
							newAi = GlobalGameObject.game.aiDifficulty + 1;
							
							GlobalGameObject.game.aIManager.DefeatedBots.Add(GlobalGameObject.game.aiDifficulty);
							GlobalGameObject.game.Save();
						}
						GlobalGameObject.game.analyticsManager.WonAI( GlobalGameObject.game.experienceManager.Level, GlobalGameObject.game.aiDifficulty);
						ShowWinningScreen (newAi);
					}
					
					StartCoroutine(StartNewGameAfterDelay(true));
					
				}
				
				else
				{
					if (GlobalGameObject.game.networkGame)
					{
						
						NetworkLoadingBehaviour.Instance.StartLoading(false);
						GlobalGameObject.game.api.LoseGame(gameId, userTeam.score.Value, oppositeTeam.score.Value, theirAvgRank, ourAvgRank, this.tableRoundScore.roundsPlayed,
						                                   new BeloteAPI.LoseGameCallback(
							(response) =>
							{
							NetworkLoadingBehaviour.Instance.EndLoading();

							if (response.error == null)
							{
								GlobalGameObject.game.experienceManager = new GameExperienceManager(response.user.exp);

								GlobalGameObject.game.profileManager.lostGame();
								
								GlobalGameObject.game.elo = response.user.elo;
								GlobalGameObject.game.analyticsManager.LostGame(GlobalGameObject.game.experienceManager.Exp, GlobalGameObject.game.skillLevel, GameConstants.levels[GlobalGameObject.game.skillLevel].bid );
								ShowLossScreen (0, response.expReward, response.eloReward);
							}
							else
							{
								GlobalGameObject.game.ShowMessage("Error: Unable to save your progress, make sure you're connected to the internet", 
								                                  () => {
									nGui.GoToMainMenu(false);
								});
							}

							
						}), false);
					}
					else
					{
						GlobalGameObject.game.analyticsManager.LostAI( GlobalGameObject.game.experienceManager.Level, GlobalGameObject.game.aiDifficulty);
						ShowLossScreen();
					}
					
					StartCoroutine(StartNewGameAfterDelay(false));
					
				}
				// Cleared so OnApplicationQuit no longer reports a loss for a finished game.
				gameStarted = false;
				
			}
			else
			{
				// No game winner yet: the master seats waiting players, then the next deal starts.
				if (PhotonNetwork.isMasterClient)
				{
					CheckForPlayersInLimbo();
				}
				
				CheckCheating = false;
				biddingDone = false;
				
				startGame();
				
			}
			
		}
		
	}
	
	public void PlayerLeftMidGame()
	{
	    // Reports a loss to the backend on behalf of this player and leaves the room only after
	    // the report succeeds.
	    NetworkLoadingBehaviour.Instance.StartLoading(false);
		Player player = playerById[myId];
		Team userTeam = model.getTeam(player);
		Team oppositeTeam = model.getTeam(model.getNextPlayer(player));
		int ourAvgRank = (GetPlayerRank(HandCardPosition.SOUTH) + GetPlayerRank(HandCardPosition.NORTH)) / 2;
		int theirAvgRank = (GetPlayerRank(HandCardPosition.WEST) + GetPlayerRank(HandCardPosition.EAST)) / 2;

		GlobalGameObject.game.api.LoseGame(gameId, userTeam.score.Value, oppositeTeam.score.Value, theirAvgRank, ourAvgRank, this.tableRoundScore.roundsPlayed, 
		                                   new BeloteAPI.LoseGameCallback(
			(response) =>
			{
			if (response.error == null)
			{
				GlobalGameObject.game.experienceManager = new GameExperienceManager(response.user.exp);
				GlobalGameObject.game.profileManager.lostGame();

				GlobalGameObject.game.elo = response.user.elo;
				GlobalGameObject.game.analyticsManager.LostGame(GlobalGameObject.game.experienceManager.Exp, GlobalGameObject.game.skillLevel, GameConstants.levels[GlobalGameObject.game.skillLevel].bid );
				
				PhotonNetwork.LeaveRoom();
			}
			else
			{
				GlobalGameObject.game.ShowMessage("Error: Unable to save your progress, make sure you're connected to the internet", 
				                                  () => {
					nGui.GoToMainMenu(false);
				});
			}
		}), true);
	}

	IEnumerator StartNewGameAfterDelay(bool weWon)
	{
		// The master zeroes the shared totals at once so anyone joining during the countdown sees
		// a new game.
		if (PhotonNetwork.isMasterClient)
		{
			GlobalGameObject.game.analyticsManager.Rematched();
			ExitGames.Client.Photon.Hashtable teamScore = new ExitGames.Client.Photon.Hashtable();
			teamScore.Add("RC", 0);
			teamScore.Add("BC", 0);
			PhotonNetwork.room.SetCustomProperties(teamScore);
		}

		// After 10 seconds the rematch and share buttons are locked; 3 seconds later the new game
		// begins, unless the player left the room or cancelled in between.
		yield return new WaitForSeconds(10f);

		if (PhotonNetwork.inRoom && !GlobalGameObject.game.cancelRematch)
		{

			if (weWon)
			{
				nGui.winningScreen.transform.FindDeepChild("b_cancelRematch").GetComponent<UIButton>().isEnabled = false;
				nGui.winningScreen.transform.FindDeepChild("Fb").GetComponent<UIButton>().isEnabled = false;
				nGui.winningScreen.transform.FindDeepChild("Cancel").GetComponent<UIButton>().isEnabled = false;

				Transform conffeti = nGui.winningScreen.transform.Find("Confetti");
				conffeti.GetComponent<ParticleSystem>().Stop();
				foreach (ParticleSystem ps in conffeti.GetComponentsInChildren<ParticleSystem>())
				{
					ps.Stop();
				}
			}
			else
			{
				nGui.lossScreen.transform.FindDeepChild("b_cancelRematch").GetComponent<UIButton>().isEnabled = false;
				nGui.lossScreen.transform.FindDeepChild("Fb").GetComponent<UIButton>().isEnabled = false;
				nGui.lossScreen.transform.FindDeepChild("Cancel").GetComponent<UIButton>().isEnabled = false;
			}


		}



		yield return new WaitForSeconds(3f);

		if (PhotonNetwork.inRoom && !GlobalGameObject.game.cancelRematch)
		{


			// Scores, referee, round history, trick records and doubleFactor are rebuilt so the
			// next game starts clean while seats stay the same.
			model.firstTeam.score = 0;
			model.secondTeam.score = 0;
			referee = new RefereeEngine(model);
			
			tableRoundScore = new TableRoundScore();
			trickRecords = new List<TrickRecord>();

			doubleFactor = 2;

			
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalUs").gameObject.GetComponent<UILabel>().text = 0.ToString() ;
			GameObject.Find("UI Root").transform.Find("GameNGUI").Find("Table").Find("TotalThem").gameObject.GetComponent<UILabel>().text = 0.ToString();
			
			if(GlobalGameObject.game.networkGame)
			{
				TweenAlpha.Begin(((NetworkSceneNGUIBehaviour)nGui).lossScreen.gameObject, 0.15f, 0.0f);
				TweenAlpha.Begin(((NetworkSceneNGUIBehaviour)nGui).winningScreen.gameObject, 0.15f, 0.0f);
			}
			else
			{
				TweenAlpha.Begin(((AISceneNGUIBehaviour)nGui).lossScreen.gameObject, 0.15f, 0.0f);
				TweenAlpha.Begin(((AISceneNGUIBehaviour)nGui).winningScreen.gameObject, 0.15f, 0.0f);
			}

			nGui.winningScreen.transform.FindDeepChild("b_cancelRematch").GetComponent<UIButton>().isEnabled = true;
			nGui.winningScreen.transform.FindDeepChild("Fb").GetComponent<UIButton>().isEnabled = true;
			nGui.winningScreen.transform.FindDeepChild("Cancel").GetComponent<UIButton>().isEnabled = true;

			nGui.lossScreen.transform.FindDeepChild("b_cancelRematch").GetComponent<UIButton>().isEnabled = true;
			nGui.lossScreen.transform.FindDeepChild("Fb").GetComponent<UIButton>().isEnabled = true;
			nGui.lossScreen.transform.FindDeepChild("Cancel").GetComponent<UIButton>().isEnabled = true;

			// Only the master seats waiting players and reshuffles; other clients wait for
			// ReceiveNewDeck.
			if (PhotonNetwork.isMasterClient)
			{
				CheckForPlayersInLimbo();
				startGame();
			} 

			gameStarted = true;

		}
		else
		{
			network.CancelRematch();
		}


	}
	
	//Restructured based on a remote leave via photon event
	//Serves the set up CPU ai in the empty slot and preps various variables for the next round
	public void PlayerLeftGame(int id)
	{
		// Before the game starts, the leaver is only removed from the list of players waiting in
		// the scene.
		if (!network.gameStarted)
		{
			for(int i = 0;i<network.PlayersInGameScene.Count;i++ )
			{
				if(network.PlayersInGameScene[i].ID == id)
				{
					network.PlayersInGameScene.RemoveAt(i);
					Debug.Log("i should print (Im not in myIdsss list) and then return"); 
					break;
				}
			}
		}
		
		// A position below zero means the ID held no seat at the table, so only room visibility is
		// checked again.
		int teamPosition = System.Array.IndexOf(MyIDs, id);	
		
		
		Debug.Log("Invoked Player Left Game!!!!!!!!!!!!!!!! ... PositionIndex = " + (teamPosition));
		//disconnected player isnt in this game at all
		if (teamPosition < 0)
		{
			Debug.Log ("Im not in myIdsss list"); 
			network.CheckRoomVisibleOpen ();
			return;
		}
		
		if (PhotonNetwork.room.customProperties[RoomProperty.Players[teamPosition]] == null)
		{
			Debug.Log ("This case should not be happening because this player entered the game scene without room property set");
			network.CheckRoomVisibleOpen();
			return;
		}
		
		
		
		// Frees the room slot for good after 40 seconds if this client is then master.
		StartCoroutine(ClearRoomPosition());
		
		ExitGames.Client.Photon.Hashtable roomChange = new ExitGames.Client.Photon.Hashtable();
		// The leaver's name slot is filled with a fixed placeholder label at once, so the seat
		// does not look free before the cleanup runs.
		roomChange.Add(RoomProperty.Players[teamPosition], ArabicSupport.ArabicFixer.Fix("محجوز") );
		PhotonNetwork.room.SetCustomProperties(roomChange);
		
		
		GlobalGameObject.game.networkPlayers[teamPosition] = null;
		MyIDs[teamPosition] = 0;
		
		if (joinedGame)
		{
			//Player Exit Game Sound
			SoundManager.PlaySFX("PlayerExit", false, 0.0F);



			// The bot gets an ID one below the smallest key in use, forced negative. Examples:
			// keys {5, 7, -2} give -3; keys {5, 7, 9, 11} give 4, which becomes -1.
			int newId = Int32.MaxValue;
			foreach (int key in playerById.Keys)
			{
				if (key < newId) newId = key;
			}
			newId--;
			
			if (newId >= 0) newId = -1;
			
			
			// A leaver not in ids was not playing in this game, so the master only reopens the
			// room.
			if (!ids.Contains(id))
			{
				if (PhotonNetwork.isMasterClient)
				{
					PhotonNetwork.room.open = true;
				}
				return;
			}
			
			if (playerById.ContainsKey(id))
			{
				Player playerToReplace = playerById[id];
				Debug.Log("Removed ID: " + id);
				playerById.Remove(id);
				
				for(int i = 0; i < ids.Length; i++)
				{
					if(ids[i] == id)
						ids[i] = newId;
				}
				
				// The leaver's seat becomes a bot hand that reuses the Player object and its card
				// objects, so the deal continues.
				HandCards oldCard = pcCards[playerToReplace];
				
				HandCards card = CreateHandCards(false);
				card.player = playerToReplace;
				card.player.ID = newId;
				playerById.Add(newId, card.player);
				card.model = model;
				card.handCardPosition = oldCard.handCardPosition;
				card.pos = oldCard.pos;
				card.tablePos = oldCard.tablePos;
				card.tableIndex = oldCard.tableIndex;
				pcCards[playerToReplace] = card;
				
				card.cardObjects = oldCard.cardObjects;
				
				((NetworkSceneNGUIBehaviour)nGui).ReplacePlayerWithBot(oldCard.handCardPosition);
				
				// Card objects still point at the old hand component and are rebound to the new
				// bot hand.
				foreach (GameObject cardO in card.cardObjects)
				{
					cardO.GetComponent<PlayerCardController>().handCards = card;
				}
				
				Debug.Log("Player Left Game");
				// The master restarts whatever step was waiting on the leaver: finish the trick,
				// continue bidding, or play the bot's card when not doubling and not paused.
				if (PhotonNetwork.isMasterClient)
				{
					if (model.Table.Complete())
					{
						//finish round
						StartCoroutine(_FinishRound());
					}
					else if ((waitingForAI && isBidding)|| (biddingRound > -1 && model.CurrentPlayer.ID < 0) )
					{
						ContinueBidding();
					}
					else if (!isDoubling && !playerOutOfFocus)
					{
						PhotonNetwork.isMessageQueueRunning = false;
						StartCoroutine(_Play());
					}
				}
				
				// An open double offer is dropped and the second deal starts straight away;
				// doublingCanceled makes later Double and PassDouble calls return early.
				if (isDoubling)
				{
					
					doublingCanceled = true;
					isDoubling = false;
					nGui.HideMenus();
					foreach (Player p in model.players)
					{
						nGui.StopTimer(pcCards[p].handCardPosition);
					}
					PhotonNetwork.isMessageQueueRunning = false;
					StartCoroutine(distributeCardsSecondRound());
				}
				
			}
			
			blessings.UpdateBlessings();
		}
	}
	
	public IEnumerator ClearRoomPosition()
	{
		yield return new WaitForSeconds(40f);
		if(!PhotonNetwork.isMasterClient)
			yield break;
		network.CleanUpRoomProperties();
	}
	
	//Playing Logic Below
	[PunRPC]
	private void PlayerSelectedProjects(int id, int index, int selectedSira , int selected50 , int selected100 , int selected400, bool bot)
	{

		// Handles a player's first card together with their project choice; every branch ends by
		// applying the card and either finishing the trick or playing on.
		if (joinedGame)
		{
			Player player = playerById[id];
			HandCards hand = pcCards[player];
			
			int total = selectedSira + selected50 + selected100 + selected400;
			// A human choice totalling 0 or more than 2 declares nothing, so only the card is
			// played.
			if (total > 2 || total <= 0)
			{
				if (!bot)
				{
					nGui.StopTimer(hand.handCardPosition);
					
					_PlayerPlayedThisCard(id, index);
					
					
					if (model.Table.Complete())
					{
						if (PhotonNetwork.isMasterClient)
						{
							StartCoroutine(_FinishRound());
						}
					}
					else
					{
						PhotonNetwork.isMessageQueueRunning = false;
						StartCoroutine(_Play());
					}
					return;
				}
			}
			
			
			// SetupProjects gets the requested counts and may change them; the changed counts are
			// read back for display.
			player.hand.selectedSira = selectedSira;
			player.hand.selected50 = selected50;
			player.hand.selected100 = selected100;
			player.hand.selected400 = selected400;
			
			player.hand.SetupProjects(this.model.trumpColor);
			
			selectedSira = player.hand.selectedSira;
			selected50 = player.hand.selected50;
			selected100 = player.hand.selected100;
			selected400 = player.hand.selected400;
			
			//deducting which projects to show to others starts from here
			if (bot)
			{
				//choose the biggest project type for bots
				if (player.hand.projects.Count == 0)
				{
					nGui.StopTimer(hand.handCardPosition);
					
					_PlayerPlayedThisCard(id, index);
					
					
					if (model.Table.Complete())
					{
						if (PhotonNetwork.isMasterClient)
						{
							StartCoroutine(_FinishRound());
						}
					}
					else
					{
						PhotonNetwork.isMessageQueueRunning = false;
						StartCoroutine(_Play());
					}
					
					return;
				}
				selectedSira = player.hand.selectedSira = 0;
				selected50 = player.hand.selected50 = 0;
				selected100 = player.hand.selected100 = 0;
				selected400 = player.hand.selected400 = 0;
				
				switch (player.hand.projects[0].type)
				{
				case ProjectType.Sira:
					selectedSira++;
					break;
				case ProjectType.Fifty:
					selected50++;
					break;
				case ProjectType.Hundred:
					selected100++;
					break;
				case ProjectType.Fourhundred:
					selected400++;
					break;
				default:
					break;
				}
				
				if (player.hand.projects.Count >= 2)
				{	
					switch (player.hand.projects[1].type)
					{
					case ProjectType.Sira:
						selectedSira++;
						break;
					case ProjectType.Fifty:
						selected50++;
						break;
					case ProjectType.Hundred:
						selected100++;
						break;
					case ProjectType.Fourhundred:
						selected400++;
						break;
					default:
						break;
					}
				}
			}
			
			//Show project
			string proj = string.Empty;
			
			// Builds the bubble text joined by " - ". Example: one 50 and one 100 give "50 - 100".
			for (; selectedSira > 0; selectedSira--)
			{
				proj += (proj == string.Empty ? string.Empty : " - ") + ArabicSupport.ArabicFixer.Fix("سرا");
			}
			
			for (; selected50 > 0; selected50--)
			{
				proj += (proj == string.Empty ? string.Empty : " - ") + "50";
			}
			
			for (; selected100 > 0; selected100--)
			{
				proj += (proj == string.Empty ? string.Empty : " - ") + "100";
			}
			
			for (; selected400 > 0; selected400--)
			{
				proj += (proj == string.Empty ? string.Empty : " - ") + "400";
			}
			
			if (player.hand.projects.Count > 0)
			{
				// The bubble is shown only if the hand kept at least one project.
				nGui.ShowBubble(pcCards[player].handCardPosition, proj,PhotonNetwork.offlineMode ? false : (player.ID < 0 ? false : (bool)GetPhotonPlayerById(player.ID).customProperties["goldUser"]));
			}
			
			nGui.StopTimer(hand.handCardPosition);
			
			_PlayerPlayedThisCard(id, index);
			
			if (model.Table.Complete())
			{
				if (PhotonNetwork.isMasterClient)
				{
					StartCoroutine(_FinishRound());
				}
			}
			else
			{
				PhotonNetwork.isMessageQueueRunning = false;
				StartCoroutine(_Play());
			}
		}
		
		
	}
	
	[PunRPC]
	private void PlayerPlayedThisCard(int id, int index)
	{
		if (joinedGame)
		{
			// Drops a second card RPC from the same player before FinishRound clears lastPlayerId.
			if (id == lastPlayerId) return;
				lastPlayerId = id;

			
			if (PhotonNetwork.player.ID == id && isBidding)
			{
				nGui.HideMenus();
			}
			Debug.Log("(PlayerPlayedThisCard) " + id + ", " + index);
			
			Player player = playerById[id];
			HandCards handC = pcCards[player];
			
			CardModel card = player.hand.getCard(index);
			List<CardModel> myAllowedCards = null;
			
			// With cheating allowed and a bot on the opposing team, the master checks each human
			// card; the trick index is 8 minus the current player's hand size.
			if (PhotonNetwork.isMasterClient && cheatingAllowed)
			{
				Team playerOppTeam = model.getOppositeTeam ( model.getTeam(player) );
				if (playerOppTeam.firstPlayer.ID < 0
				    || playerOppTeam.secondPlayer.ID < 0
				    )
				{
					myAllowedCards = this.GetPlayerAllowedCardInThisRound(player);
					AICheckIFPlayerCheated(player, 8 - model.CurrentPlayer.Hand.Size, card, myAllowedCards, playerOppTeam.firstPlayer.ID < 0 ? playerOppTeam.firstPlayer.ID : playerOppTeam.secondPlayer.ID);
				}
			}
			
			// A bot's first card is drawn on the table here; the master then sends
			// PlayerSelectedProjects, which applies the card to the model, so this path returns to
			// avoid applying it twice.
			if (id < 0 && player.hand.cards.Count == 8)
			{
				//simulate choice since bots don't choose
				Debug.Log("Game Netwoooooooooooooork" + index);
				handC.PutCardOnTable(index);
				if (PhotonNetwork.isMasterClient)
				{
					pv.RPC("PlayerSelectedProjects", PhotonTargets.AllViaServer, id, index, 2, 2, 2, 1, true);
				}
				return;
			}
			
			else
			{
				// Remote players' cards are drawn here; the local player's first card instead goes
				// out with the chosen projects.
				if (myId != id)
				{
					
					handC.PutCardOnTable(index);
				}
				else
				{
					if (myId == id && player.hand.cards.Count == 8)
					{
						nGui.HideProjects();
						pv.RPC("PlayerSelectedProjects", PhotonTargets.AllViaServer, id, index, nGui.NumSira, nGui.Num50, nGui.Num100, nGui.Num400, false);
						return;
					}
					
				}
				
				// With 8 cards this is a remote player's first card, which waits for their
				// PlayerSelectedProjects. With 7 it is their second card, when winning projects
				// are revealed.
				if (player.hand.cards.Count == 8)
				{
					return;
				}				
				else if (player.hand.cards.Count == 7)
				{
					CalculateAndShowProject(player);
				}
				
				nGui.StopTimer(handC.handCardPosition);
				
				_PlayerPlayedThisCard(id, index);
				
				if (model.Table.Complete())
				{
					if (PhotonNetwork.isMasterClient)
					{
						StartCoroutine(_FinishRound());
					}
				}
				else
				{
					// The queue stays paused until Play runs after the card animations finish.
					PhotonNetwork.isMessageQueueRunning = false;
					StartCoroutine(_Play());
				}
			}
		}
	}
	
	private void CalculateAndShowProject(Player player)
	{
		// The winning team is worked out once per deal, on the first second card, and reused for
		// the other players.
		if (projectWinningTeam == null)
			SetProjectWinningTeam();
		
		if (model.getTeam(player) == projectWinningTeam)
		{
			if (player.hand.projects.Count == 1)
			{
				nGui.ShowProjects(pcCards[player].handCardPosition, player.hand.projects[0], null);
			}
			else if (player.hand.projects.Count == 2)
			{
				nGui.ShowProjects(pcCards[player].handCardPosition, player.hand.projects[0], player.hand.projects[1]);
			}
		}
	}
	
	public Team projectWinningTeam = null;
	private void SetProjectWinningTeam()
	{
		// Starts with the player after the dealer and compares against the next three players in
		// turn; a tie keeps the earlier player. If nobody has a project, that first player's team
		// is taken.
		Player p1 = model.getNextPlayer(model.CurrentDistributer);
		Player p2 = model.getNextPlayer(p1);
		for (int i = 0; i < 3; i++)			
			//first player to play or compare will be the player after the distributer
			//the rest will be compared one after another
			//clockwise direction
			//which will be easier to make sure they get compared because hthe only people who can have the same project type at the same time are teammates
		{
			if (p2.hand.projects.Count != 0) // = 0 means that her has no project since always the maximum project will be stored as the last in the prpject list
			{
				p1 = ComparePlayerProjects(p1, p2);
			}
			p2 = model.getNextPlayer(p2);
		}
		
		projectWinningTeam = model.getTeam(p1);
	}
	
	private Player ComparePlayerProjects(Player p1, Player p2)
	{
		if (p1.hand.projects.Count == 0 && p2.hand.projects.Count == 0)
		{	
			//consition will never occur since we call this method only under condition where both players have projects
			return p1;
		}
		else if (p1.hand.projects.Count == 0)
		{
			return p2;
		}
		else if (p2.hand.projects.Count == 0)
		{
			return p1;
		}
		
		//note that if P1 and P2 are teammates, will return the first one anyways and therefore wont change the value
		
		if (p1.hand.projects[p1.hand.projects.Count - 1].CompareTo(p2.hand.projects[p2.hand.projects.Count - 1]) > -1)
		{
			return p1;
		}
		else
		{
			return p2;
		}
		
	}
	
	private IEnumerator _FinishRound()
	{
		// A short pause lets the last card land; AllViaServer makes every client, including this
		// one, run FinishRound in the same order.
		yield return new WaitForSeconds(0.35f);
		pv.RPC("FinishRound", PhotonTargets.AllViaServer);
	}
	
	private IEnumerator _Play()
	{
		// Polls every 10 ms until none of the four hands is waiting for a card flight, then hands
		// control to Play.
		yield return new WaitForSeconds(0.11f);
		while (true)
		{
			
			int finishedHands = 0;
			foreach (HandCards hands in pcCards.Values)
			{
				if (!hands.waitingForFly)
				{
					finishedHands++;
				}
			}
			
			if (finishedHands == 4)
				break;

			yield return new WaitForSeconds(0.01f);
		}
		//waits for other cards to finish the fly-in animation so that there isnt a poor animation left
		
		Play();
	}
	
	public virtual void ForcePlay(bool fromTimer)
	{
		// Runs the action for a timed-out turn; skipped offline and while the table is paused for
		// focus.
		if (!GlobalGameObject.game.networkGame || playerOutOfFocus)
			return;


		// During bidding it passes, during doubling it passes the double, and in play it disables
		// the cards and lets the hand's AI choose.
		if (!CheckCheating)
		{
			Player player = model.CurrentPlayer;
			HandCards hand = pcCards[player];
			
			if (isBidding)
			{
				nGui.HideMenus();	
				GlobalPassBidding();	
			}
			else if (isDoubling)
			{
				PassDouble();
			}
			else if (hand is PlayerHandCards)
			{
				foreach (GameObject card in hand.cardObjects)
				{
					PlayerCardController pCard = card.GetComponent<PlayerCardController>();
					pCard.DisableCard();
					pCard.SetDimmed(false);
				}
				int chosen = player.Hand.AiPlayCard(0);
				hand.ChooseCardToPlay(chosen);
				nGui.StopTimer(hand.handCardPosition);
			}
			
			// autoPlayCounter is cleared in FinishRound, so a second forced action before the
			// trick ends disconnects this client.
			autoPlayCounter++;
			print("autoPlayCounterrrrrrrrrrrrrrrrrrrrrrrrrrrrrr: " + autoPlayCounter);
			if (autoPlayCounter == 2)
			{
				autoPlayCounter = 0;
				PhotonNetwork.Disconnect();
			}
			
		}
		else
		{
			// While a cheat check is open, only the table model is reset.
			model.table.Reset();
		}
	}
	
	private void Play()
	{
		// Resuming the queue here lets held RPCs run now that animations are done.
		PhotonNetwork.isMessageQueueRunning = true;
		biddingDone = true;
		
		if (!gamePlaying || model.Table.Complete() || CheckCheating)
			return;
		
		Player player = model.CurrentPlayer;
		CardModel card = null;
		HandCards hand = pcCards[player];
		nGui.StartTimer(hand.handCardPosition);
		
		// The local human is asked to play; with one card object left the choice is made at once
		// through ForcePlay.
		if (hand is PlayerHandCards && myId == player.ID)
		{
			hand.AskUserToPlay();
			
			// that means player is only choosing a project since he has no valid options for playing cards
			if (hand.cardObjects.Count == 1)
			{
				ForcePlay(false);
			}
		}
		
		else if (hand is PlayerHandCards && myId != player.ID)
		{
			//wait for the player turn to come so he can play a card
			return;
		}
		
		else if (PhotonNetwork.isMasterClient && hand is ComputerHandCards)
		{
			card = hand.ChooseCardToPlay(0);
			int cardIndex = player.Hand.GetCardIndex(card);
			
			if (hand.cardObjects.Count == 1)
			{
				Debug.Log("!!!! Called PlayerPlayedThisCard " + player.ID + " " + cardIndex);
				pv.RPC("PlayerPlayedThisCard", PhotonTargets.AllViaServer, player.ID, cardIndex);
			}
			else
			{
				StartCoroutine(AIDelayedRpc(player.ID, cardIndex));
			}
		}
	}
	
	//this function also exists in the profile script
	public PhotonPlayer GetPhotonPlayerById(int id)
	{
		// Linear search of the room; returns null for bots or players who have left.
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if (PhotonNetwork.playerList[i].ID == id)
			{
				return PhotonNetwork.playerList[i];
			}
		}
		return null;
	}
	
	public void ForcePlayInactivePlayer(string pos)
	{
		int id;
		// The position string comes from the UI object names; south, the local seat, is not
		// handled here.
		if (pos == "Player East")
		{
			id = GetIdFromPosition(HandCardPosition.EAST);
		}
		else if (pos == "Player West")
		{
			id = GetIdFromPosition(HandCardPosition.WEST);
		}
		else if (pos == "Player North")
		{
			id = GetIdFromPosition(HandCardPosition.NORTH);
		}
		else return;


		// The phase and hand size are stored now so the coroutine can tell whether the player
		// acted during the wait.
		awayPlayerCoroutine = StartCoroutine(KickInactivePlayerAfterDelay(id, isBidding, isDoubling, playerById[id].Hand.Size));
	}

	public int GetNewMasterId(int inactivePlayer)
	{
		// Picks the smallest positive seat ID that is neither the master nor the inactive player;
		// Int32.MaxValue when none. Example: ids {12, -2, 7, 9}, master 7, inactive 9 gives 12.
		int newId = Int32.MaxValue;
		for(int i = 0; i < ids.Length; i++)
		{
			if (ids[i] != PhotonNetwork.masterClient.ID
				&& ids[i] > 0 && ids[i] < newId && ids[i] != inactivePlayer)
				newId = ids[i];
		}

		return newId;
	}

	[PunRPC]
	private void StopOutOfFocusCoroutine()
	{
		// Stops the kick timer only on joined clients that started one.
		if (awayPlayerCoroutine != null)
		if (joinedGame)
			StopCoroutine(awayPlayerCoroutine);
	}

	private IEnumerator ForcePlayAfterDelay()
	{
		yield return new WaitForSeconds(0.5f);
		ForcePlay(false);
	}
	
	private IEnumerator KickInactivePlayerAfterDelay(int id, bool bidding, bool doubling, int tricks)
	{
		Debug.Log("Will Kick Player with ID: " + id + " after 7 seconds");
		// After 7 seconds, the kick only goes ahead if the player is still in the same phase or
		// still holds the same number of cards.
		yield return new WaitForSeconds(7f);
		
		int oldMasterId = PhotonNetwork.masterClient.ID;
		
		//phase check
		if ((bidding && isBidding) || (doubling && isDoubling) || tricks == playerById[id].Hand.Size)
		{
			//player is master or ai, assign new Master
			//if I was master, kick that player
			
			if ((PhotonNetwork.masterClient.ID == id || pcCards[playerById[id]] is ComputerHandCards) && !PhotonNetwork.isMasterClient)
			{
				Debug.Log("inactive player is either a master or abot (controlled by master)");
				int newMasterId = GetNewMasterId(id);
				
				if (newMasterId == PhotonNetwork.player.ID) //I will be the next master
				{
					PhotonNetwork.SetMasterClient(PhotonNetwork.player);
					yield return new WaitForSeconds(1.5f);
					
					//I need to make sure I am not master when the player is AI
					//because then when I am master the timer will be inactive
					
					if (model.currentPlayer.ID == id && id > 0)
					{
						PhotonNetwork.CloseConnection(GetPhotonPlayerById(id));
						pv.RPC("SynchronizeDisconnection", PhotonTargets.AllViaServer, id);
					}
					else if (model.currentPlayer.ID == id && pcCards[playerById[id]] is ComputerHandCards)
					{
						PhotonNetwork.CloseConnection(GetPhotonPlayerById(oldMasterId));
						pv.RPC("SynchronizeDisconnection", PhotonTargets.AllViaServer, oldMasterId);
					}
				}
			}
			else if (PhotonNetwork.isMasterClient)
			{
				// When the master is present it removes a stuck human itself and tells all
				// clients.
				if (model.currentPlayer.ID == id && id > 0)
				{
					Debug.Log("inactive player is not master and master will handle it");
					PhotonNetwork.CloseConnection(GetPhotonPlayerById(id));
					pv.RPC("SynchronizeDisconnection", PhotonTargets.AllViaServer, id);
				}
			}
			else
			{
				// Neither side acted: after another 7 seconds the next chosen client takes master
				// and kicks the player if it is still their turn.
				Debug.Log("player and master are away, Will Kick Player with ID: " + id + " after 7 seconds");
				yield return new WaitForSeconds(7f);
				
				int newMasterId = GetNewMasterId(id);
				
				if (newMasterId == PhotonNetwork.player.ID && model.currentPlayer.ID == id) //I will be the next master, the master has not kicked
				{
					PhotonNetwork.SetMasterClient(PhotonNetwork.player);
					yield return new WaitForSeconds(1.5f);
					
					if (model.currentPlayer.ID == id && id > 0)
					{
						Debug.Log("Will Kick Player with ID: " + id + "now");
						PhotonNetwork.CloseConnection(GetPhotonPlayerById(id));
						pv.RPC("SynchronizeDisconnection", PhotonTargets.AllViaServer, id);
					}
				}
			}
			
			// Every branch ends here: after 5 more seconds, if the same human still holds the
			// turn, this client makes itself master and kicks them.
			Debug.Log("newly assigned master is away too, Will assign myself as master and then Kick Player with ID: " + id + " after 5 seconds");
			yield return new WaitForSeconds(5f);
			if (model.currentPlayer.ID != id || id <= 0)
				yield break;
			PhotonNetwork.SetMasterClient(PhotonNetwork.player);
			yield return new WaitForSeconds(1.5f);
			
			if (model.currentPlayer.ID == id &&
			    id > 0)
			{
				Debug.Log("Will Kick Player with ID: " + id + "now");
				PhotonNetwork.CloseConnection(GetPhotonPlayerById(id));
				pv.RPC("SynchronizeDisconnection", PhotonTargets.AllViaServer, id);
			}


		}
	}
	private IEnumerator _ForcePlayInactivePlayer(Player p, int index)
	{
		// After 5 seconds the master passes or plays the given card for a player who has still not
		// acted.
		yield return new WaitForSeconds(5f);
		// if (player didn't chose a card yet)
		if (p == model.currentPlayer && joinedGame && !CheckCheating && PhotonNetwork.isMasterClient)
		{
			if (isBidding)
			{
				Debug.Log("IsBidding Is True!");
				GlobalPassBidding();
			}	
			else if (isDoubling)
			{
				Debug.Log("IsDoubling Is True!");
				PassDouble();
			}
			else
			{
				pv.RPC("PlayerPlayedThisCard", PhotonTargets.AllViaServer, p.ID, index);
			}
		}
	
	}
	
	private IEnumerator AIDelayedRpc(int playerID, int index)
	{
		yield return new WaitForSeconds(0.35f);
		Debug.Log("!!!! Called PlayerPlayedThisCard AI Delayed RPC " + playerID + " " + index);
		pv.RPC("PlayerPlayedThisCard", PhotonTargets.AllViaServer, playerID, index);
	}
	
	public void IChooseThisCard(int index)
	{
		// Stops the timer and hides the offer button before sending the card to all clients
		// through the server.
		nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
		
		sawaButton.SetActive(false);
		
		pv.RPC("PlayerPlayedThisCard", PhotonTargets.AllViaServer, myId, index);
	}
	
	public void SendChat(int selectedPack, int chatToSend)
	{
		// Chat goes only to others; PlayerSaid also ignores the sender's own ID.
		pv.RPC("PlayerSaid", PhotonTargets.Others, myId, selectedPack, chatToSend);
	}

	[PunRPC]
	private void PlayerSaid(int playerId, int selectedPack,  int chatToRecieve)
	{
		if (joinedGame)
		{
			if (playerId == myId)
				return;

			
			foreach (Player player in model.players)
			{
				if (player.ID == playerId)
				{

					nGui.ShowBubble(pcCards[player].handCardPosition, selectedPack , chatToRecieve, PhotonNetwork.offlineMode ? false : (playerId < 0 ? false : (bool)GetPhotonPlayerById(playerId).customProperties["goldUser"]));
				}
			}
			
		}
		
	}
	
	[PunRPC]
	private void FinishRound()
	{
		if (joinedGame)
		{

			// Clearing these here lets the next trick's first card from any player through.
			lastPlayerId = 0;
			autoPlayCounter = 0;

			if (playerOutOfFocus)
				return;
			
			// An empty table without a declared claim means this trick was already closed, so a
			// repeat call does nothing.
			if (model.Table.Empty && !sawaChosen)
				return;

			// Spectators clear their temporary card images before the next trick.
			pv.RPC("DisableTempCards", PhotonTargets.Others);

			Player trickWinner = null;
			Team trickWinningTeam = null;
			if (!sawaChosen)
			{
				trickWinner = referee.RoundWinnerPlayer;
				// The winner is written into the finished trick record and a new record is opened
				// for the next trick.
				trickRecords[trickRecords.Count - 1].trickWinnerPlayer = trickWinner;
				trickRecords.Add(new TrickRecord());
				
				trickWinningTeam = model.getTeam(trickWinner);
				IList<CardModel> roundCards = model.Table.removeAll();
				
				trickWinningTeam.CardStack.addAll(roundCards);
				model.currentPlayer = trickWinner;
				
				ChangeTableTrickScore();
			}
			else
			{
				// A claim gives the round to the local player, ID 1, without taking the table.
				trickWinner = playerById[1];
				trickWinningTeam = model.getTeam(trickWinner);
				model.currentPlayer = trickWinner;
				
			}
			
			// Cards left in the winner's hand stand for every hand, since each trick takes one
			// card from each player.
			int cardsNumber = model.CurrentPlayer.Hand.Size;
			
			//Ekka 2arib zay basra
			int numOfHumans = 0;
			
			
			// After two tricks (6 cards left) the cheat panel opens; its Ekka button is only
			// enabled when doubleFactor is odd, with its label chosen by 3 or 5.
			if (cardsNumber == 6 && cheatingAllowed)
			{			
				nGui.ShowKeed();
				
				Transform EkkaQaribBasraInDouble = TransformDeepChildExtension.FindDeepChild(nGui.keedContainer.transform, "EkkaInDouble");
				
				if (doubleFactor == 2 || doubleFactor == 4 || doubleFactor == 6)
				{
					EkkaQaribBasraInDouble.GetComponent<UIButton>().isEnabled = false;
				}
				else
				{
					EkkaQaribBasraInDouble.GetComponent<UIButton>().isEnabled = true;

					if (doubleFactor == 3)
					{
						EkkaQaribBasraInDouble.GetComponentInChildren<UILabel>().text = ArabicSupport.ArabicFixer.Fix("ربع في الدبل");
					}
					else
					{
						EkkaQaribBasraInDouble.GetComponentInChildren<UILabel>().text = ArabicSupport.ArabicFixer.Fix("ربع في الفور");
					}
					
				}
			}
			
			// Offline, the local player may claim the remaining tricks while holding 2 to 5 cards,
			// when the hand's Sawa check allows it.
			if (!GlobalGameObject.game.networkGame && cardsNumber < 6 && cardsNumber > 1 && model.CurrentPlayer == playerById[1])
			{
				if (model.CurrentPlayer.hand.Sawa())
				{
					sawaButton.SetActive(true);
				}
			}
			
			
			if (!sawaChosen)
			{
				CardDef[] recordedCards = new CardDef[4];
				foreach (HandCards h in pcCards.Values)
				{
					// Stores each seat's table card by position for the last-trick view, then
					// moves the cards to the winner.
					recordedCards[(int)h.handCardPosition] = h.cardObjects[h.tableIndex].GetComponent<Card>().Definition;
					h.RemoveCardOnTable(pcCards[trickWinner].pos);
					if (pcCards[trickWinner].handCardPosition == HandCardPosition.SOUTH)
					{
						SoundManager.PlaySFX("TrickWin", false, 0.0F);
					}
					
				}
				nGui.ChangeLastTrick(recordedCards);
			}
			
			
			
			
			foreach (Player player in model.players)
			{
				player.HasEkka = false;
			}
			
			
			// More cards left: spectators are updated and play continues; otherwise the round is
			// scored unless a cheat check is open.
			if (cardsNumber > 0 && !sawaChosen)
			{
				
				if (GlobalGameObject.game.networkGame)
				{
					foreach(int id in ids)
					{
						if( id > 0) 
						{
							numOfHumans++;
						}
						
					}
					
					// More room players than seated humans means someone is watching, and each
					// watcher gets the trick count and scores from the seat they are waiting on.
					if(numOfHumans < PhotonNetwork.playerList.Length)
					{
						foreach(PhotonPlayer listener in PhotonNetwork.playerList)
						{
							if(!ids.Contains(listener.ID) && listener.customProperties["currentScene"].ToString() == "gameScene")
							{
								pv.RPC("UpdateRemainingTricks", listener , cardsNumber);
								pv.RPC("UpdateTempHands", listener,
								       cardsNumber,
								       referee.GetCardStackScore(this.model.getTeam(playerById[ids[(int)listener.customProperties["TeamPosition"] - 1]]), model.TrumpColor),
								       referee.GetCardStackScore(this.model.getTeam(model.getNextPlayer(playerById[ids[(int)listener.customProperties["TeamPosition"] - 1]])), model.TrumpColor),
								       this.model.getTeam(playerById[ids[(int)listener.customProperties["TeamPosition"] - 1]]).Score,
								       this.model.getTeam(model.getNextPlayer(playerById[ids[(int)listener.customProperties["TeamPosition"] - 1]])).Score
								       );
							}
							
						}
					}
					
				}
				
				PhotonNetwork.isMessageQueueRunning = false;
				StartCoroutine(_Play());
				
			}
			
			else if (!CheckCheating)
			{
				// Round end: playing stops, a claimed round empties the hands, and the referee
				// scores the round with the last trick's team.
				gamePlaying = false;
				if (sawaChosen == true)
				{
					foreach (Player p in model.players)
					{
						p.hand.cards.Clear();
					}
					sawaChosen = false;
					sawaButton.SetActive(false);
				}
				
				model.Table.Reset();
				
				int pointsTeam1, pointsTeam2, fDeclared, fPlayer, wsTeam, wsPlayer, projectpointsTeam, projectpointsPlayer;
				List<Project> projectListTeam = null, projectListPlayer = null;
				bool projectBelowTeam = false, projectBelowPlayer = false;
				
				Team playerTeam = model.getTeam(playerById[myId]);
				
				RoundResult res = referee.getResultAndUpdateScore(playerTeam, trickWinningTeam, out pointsTeam1, out pointsTeam2, out fDeclared,
				                                                  out fPlayer, out projectpointsTeam, out projectpointsPlayer, out projectListTeam, out projectListPlayer, 
				                                                  out projectBelowTeam, out projectBelowPlayer, out wsTeam, out wsPlayer);
				switch (res) {
				case RoundResult.WON_CONTRACT:
					SoundManager.PlaySFX("WinRound", false, 0.0f);
					break;
				case RoundResult.FAILED_CONTRACT:
					if (model.getTeam(model.Taker) == model.getTeam(playerById[myId]))
					{
						SoundManager.PlaySFX("LoseRound", false, 0.0f);
					}
					else
					{
						SoundManager.PlaySFX("WinRound", false, 0.0f);
					}
					break;
				}
				
				if (referee.GameWinner == null)
				{
					nGui.ShowRoundResults(pointsTeam1, pointsTeam2, playerTeam == model.getTeam(model.Taker), (model.trumpColor == CardColor.NONE), doubleFactor - 1,
					                      fDeclared, fPlayer, projectListTeam, projectListPlayer, wsTeam, wsPlayer,
					                      projectBelowTeam, projectBelowPlayer, projectpointsTeam, projectpointsPlayer,
					                      res == RoundResult.FAILED_CONTRACT);
				}
				
				
				if(PhotonNetwork.isMasterClient && GlobalGameObject.game.networkGame)
				{
					ExitGames.Client.Photon.Hashtable teamScore = new ExitGames.Client.Photon.Hashtable();
					if((int)PhotonNetwork.player.customProperties["TeamPosition"] < 3)
					{
						teamScore.Add("BC", this.model.getTeam(playerById[myId]).score);
						teamScore.Add("RC", this.model.getTeam(model.getNextPlayer(playerById[myId])).score);
					}
					else
					{
						teamScore.Add("RC", this.model.getTeam(playerById[myId]).score);
						teamScore.Add("BC", this.model.getTeam(model.getNextPlayer(playerById[myId])).score);
					}
					
					PhotonNetwork.room.SetCustomProperties(teamScore);
				}
				
				putCardsBackIntoDeck(new Team[2] { this.model.FirstTeam, this.model.SecondTeam });
				
				model.prepareNextRound(false);
				ChangeTableTotalScore();
				
				StartCoroutine("CloseResultTable");
				if (referee.GameWinner != null)
				{
					Player player = playerById[myId];
					Team userTeam = model.getTeam(player);
					Team oppositeTeam = model.getTeam(model.getNextPlayer(player));

					if (GlobalGameObject.game.networkGame)
					{
						((NetworkSceneNGUIBehaviour)nGui).UpdateRematchStatus(0);
					}
					
					int ourAvgRank = (GetPlayerRank(HandCardPosition.SOUTH) + GetPlayerRank(HandCardPosition.NORTH)) / 2;
					int theirAvgRank = (GetPlayerRank(HandCardPosition.WEST) + GetPlayerRank(HandCardPosition.EAST)) / 2;
					if (referee.GameWinner == model.getTeam(player))
					{
						if (GlobalGameObject.game.networkGame)
						{
							NetworkLoadingBehaviour.Instance.StartLoading(false);
							GlobalGameObject.game.api.WinGame(gameId, userTeam.score.Value, oppositeTeam.score.Value, theirAvgRank, ourAvgRank, 
							                                  this.tableRoundScore.roundsPlayed, 
							                                  new BeloteAPI.WinGameCallback(
								(response) =>
								{

								NetworkLoadingBehaviour.Instance.EndLoading();

								if (response.error == null)
								{
									GlobalGameObject.game.moneyManager = new GameMoneyManager (response.user.money, response.user.hardcurrency);

									GlobalGameObject.game.experienceManager = new GameExperienceManager(response.user.exp);

									GlobalGameObject.game.profileManager.wonGame();
									
									if(GlobalGameObject.game.elo < response.user.elo)
									{
										GlobalGameObject.game.wizzoManager.TrackAction(Wizzo.ACTION.HIGHSCORE);
									}
									
									GlobalGameObject.game.elo = response.user.elo;
									GlobalGameObject.game.analyticsManager.WonGame(GlobalGameObject.game.experienceManager.Exp, GlobalGameObject.game.skillLevel, response.moneyReward);
									ShowWinningScreen(response.moneyReward, response.expReward,response.eloReward, myId, model.getMyTeamMate(playerById[myId]).ID, model.getNextPlayer(playerById[myId]).ID, model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID);
								}
								else
								{
									Debug.Log("The Error Code And Message Are: " + response.error.code + "  " + response.error.message);
									GlobalGameObject.game.ShowMessage("Error: Unable to save your progress, make sure you're connected to the internet", 
									                                  () => {
										nGui.GoToMainMenu(false);
									});
								}
							}));
						}

						
						else
						{
							//bddwby The Next AI
							int newAi = -1;
							if(!GlobalGameObject.game.aIManager.DefeatedBots.Contains(GlobalGameObject.game.aiDifficulty))
							{
								newAi = GlobalGameObject.game.aiDifficulty + 1;
								GlobalGameObject.game.aIManager.DefeatedBots.Add(GlobalGameObject.game.aiDifficulty);
								GlobalGameObject.game.Save();
							}
							GlobalGameObject.game.analyticsManager.WonAI ( GlobalGameObject.game.experienceManager.Level,  GlobalGameObject.game.aiDifficulty);
							ShowWinningScreen (newAi);
						}

						StartCoroutine(StartNewGameAfterDelay(true));
						
					}
					
					else
					{
						if (GlobalGameObject.game.networkGame)
						{
							NetworkLoadingBehaviour.Instance.StartLoading(false);
							GlobalGameObject.game.api.LoseGame(gameId, userTeam.score.Value, oppositeTeam.score.Value, theirAvgRank, ourAvgRank, this.tableRoundScore.roundsPlayed,
							                                   new BeloteAPI.LoseGameCallback(
								(response) =>
								{
								NetworkLoadingBehaviour.Instance.EndLoading();

								if (response.error == null)
								{
									GlobalGameObject.game.experienceManager = new GameExperienceManager(response.user.exp);

									GlobalGameObject.game.profileManager.lostGame();
									
									GlobalGameObject.game.elo = response.user.elo;
									GlobalGameObject.game.analyticsManager.LostGame(GlobalGameObject.game.experienceManager.Exp, GlobalGameObject.game.skillLevel, GameConstants.levels[GlobalGameObject.game.skillLevel].bid );
									ShowLossScreen (0, response.expReward, response.eloReward);
								}
								else
								{
									GlobalGameObject.game.ShowMessage("Error: Unable to save your progress, make sure you're connected to the internet", 
									                                  () => {
										nGui.GoToMainMenu(false);
									});
								}
							}), false);
						}
						else
						{
							GlobalGameObject.game.analyticsManager.LostAI( GlobalGameObject.game.experienceManager.Level, GlobalGameObject.game.aiDifficulty);
							ShowLossScreen();
						}
						
						StartCoroutine(StartNewGameAfterDelay(false));
						
					}
					gameStarted = false;
					
					
				}
				else
				{
					if (PhotonNetwork.isMasterClient)
					{
						CheckForPlayersInLimbo();
					}
					
					
					if (!CheckCheating)
					{
						biddingDone = false;
						startGame();
					}
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Returns every hand and the bid card to the given deck model and empties the hands.
	/// </summary>
	protected internal virtual void putCardsBackIntoDeck(CardDeckModel deck, Player[] players, CardModel bidCard)
	{
		foreach (Player player in players)
		{
			deck.addCards(player.Hand);
			player.Hand.reset();
		}
		deck.addCard(bidCard);
	}
	
	/// <summary>
	/// Empties both teams' won-card stacks between rounds.
	/// </summary>
	protected internal virtual void putCardsBackIntoDeck(Team[] teams)
	{
		foreach (Team team in teams)
		{
			team.CardStack.reset();
		}
	}
	
	private int GetPlayerRank(HandCardPosition pos)
	{
		// The local player is always shown south, so south uses this client's own rank; west and
		// east are the other team's first and second players.
		if (pos == HandCardPosition.SOUTH)
		{
			return GlobalGameObject.game.elo;
		}
		
		int id = 0;
		
		if (pos == HandCardPosition.NORTH)
		{
			id = model.getMyTeamMate(playerById[myId]).ID;
		}
		else if (pos == HandCardPosition.WEST)
		{
			id = model.getOppositeTeam(model.getTeam(playerById[myId])).firstPlayer.ID;
		}
		else
		{
			id = model.getOppositeTeam(model.getTeam(playerById[myId])).secondPlayer.ID;
		}
		
		// 1000 is kept if the ID is neither a bot nor found in the room.
		int elo = 1000; //Incase something goes horribly wrong. better number is by default again bottom
		
		if (id < 0)
		{
			// Bots use the rank from the AI profile for their difficulty.
			int diff = networkInstance.GetAIForDifficulty(pos);
			
			NGuiBehaviour.GameProfileData profile = nGui.GetAiProfile(diff);
			
			elo = profile.elo;
		}
		else
		{
			foreach (PhotonPlayer player in PhotonNetwork.playerList)
			{
				if (player.ID == id)
				{
					elo = (int)player.customProperties["elo"];
				}
			}
		}
		
		return elo;
	}
	
	
	
	protected void ShowWinningScreen(int moneyWon, int expBonus, int eloBonus, int myId, int myFriendId, int enemyId1, int enemyId2)
	{
		
		// Network version: scores are ordered by this player's team first and ordered rewards come
		// from the server.
		Player player = playerById[myId];
		Team userTeam = model.getTeam(player);
		Team oppositeTeam = model.getTeam(model.getNextPlayer(player));
		((NetworkSceneNGUIBehaviour)(nGui)).ShowWinningScreen((int)userTeam.score, (int)oppositeTeam.Score, moneyWon, expBonus, eloBonus, myId, myFriendId, enemyId1, enemyId2);
	}
	
	
	protected virtual void ShowWinningScreen(int newAi)
	{
		// Offline version: scores use the model's first and second team order.
		nGui.ShowWinningScreen((int)model.FirstTeam.score, (int)model.SecondTeam.Score, newAi, myId, model.getMyTeamMate(playerById[myId]).ID, model.getNextPlayer(playerById[myId]).ID, model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID);
	}
	
	protected void ShowLossScreen(int moneyLost, int expBonus, int eloLost)
	{
		// Only network games show this screen; offline losses use the parameterless overload.
		if (GlobalGameObject.game.networkGame)
		{
			Player player = playerById[myId];
			Team userTeam = model.getTeam(player);
			Team oppositeTeam = model.getTeam(model.getNextPlayer(player));
			((NetworkSceneNGUIBehaviour)(nGui)).ShowLossScreen((int)userTeam.score, (int)oppositeTeam.Score, moneyLost, expBonus, eloLost, myId, model.getMyTeamMate(playerById[myId]).ID, model.getNextPlayer(playerById[myId]).ID, model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID);
		}
	}
	
	protected virtual void ShowLossScreen()
	{
		nGui.ShowLossScreen((int)model.FirstTeam.score, (int)model.SecondTeam.Score, 0, myId, model.getMyTeamMate(playerById[myId]).ID, model.getNextPlayer(playerById[myId]).ID, model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID);
	}
	
	
	
	private void _PlayerPlayedThisCard(int id, int index)
	{
		Debug.Log("Card Player by " + id + ", index: " + index);
		
		// Applies one card to the model: sets the actor as current, moves the card from hand to
		// table, advances the turn and records it in the open trick.
		Player player = playerById[id];
		model.CurrentPlayer = player;
		CardModel card = player.Hand.getCard(index);
		player.Hand.removeCard(card);
		
		// The master sends each played card to spectators before the model moves on.
		if (PhotonNetwork.isMasterClient && GlobalGameObject.game.networkGame)
		{
			LetWaitingPlayersSeeTempCard(id, card);
		}

		model.Table.add(player, card);
		model.nextPlayer();
		
		
		//deducting cards records in the trick for cheating options
		
		trickRecords[trickRecords.Count - 1].AddCardRecord(playerById[id], card);
		
		// The first card of a trick sets its led colour for the cheat rules.
		if (trickRecords[trickRecords.Count - 1].cardRecords.Count == 1)
		{
			trickRecords[trickRecords.Count - 1].roundColor = card.color;
		}
	}

	void LetWaitingPlayersSeeTempCard(int id, CardModel card)
	{

		int idOfTarget;
		
		// For each spectator in gameScene who is not seated, works out the player's position as
		// seen from the seat the spectator waits for: same seat south, teammate north, next player
		// east, anyone else west. The taker's position is sent the same way.
		for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			//check if player is watching
			if(!ids.Contains(PhotonNetwork.playerList[i].ID) 
			   && PhotonNetwork.playerList[i].customProperties["currentScene"].ToString() == "gameScene")
			{
				idOfTarget = ids[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1];
				
				if(idOfTarget == id)
				{
					pv.RPC("ShowCardForWaitingPlayer", PhotonNetwork.playerList[i], card.def.Symbol + "-" + card.def.Text, HandCardPosition.SOUTH);
				}
				else if(model.getMyTeamMate(playerById[idOfTarget]).ID == id)
				{
					pv.RPC("ShowCardForWaitingPlayer", PhotonNetwork.playerList[i], card.def.Symbol + "-" + card.def.Text, HandCardPosition.NORTH);
				}
				else if(model.getNextPlayer(playerById[idOfTarget]).ID == id)
				{
					pv.RPC("ShowCardForWaitingPlayer", PhotonNetwork.playerList[i], card.def.Symbol + "-" + card.def.Text, HandCardPosition.EAST);
				} 
				else 
				{
					pv.RPC("ShowCardForWaitingPlayer", PhotonNetwork.playerList[i], card.def.Symbol + "-" + card.def.Text, HandCardPosition.WEST);				
				}
				
				if(model.Taker.ID == idOfTarget)
				{
					pv.RPC("ShowTrumpForWaitingPlayer", PhotonNetwork.playerList[i], HandCardPosition.SOUTH, model.trumpColor);
				}
				else if(model.Taker.ID == model.getMyTeamMate(playerById[idOfTarget]).ID)
				{
					pv.RPC("ShowTrumpForWaitingPlayer", PhotonNetwork.playerList[i], HandCardPosition.NORTH, model.trumpColor);
				}
				else if(model.Taker.ID == model.getNextPlayer(playerById[idOfTarget]).ID)
				{
					pv.RPC("ShowTrumpForWaitingPlayer", PhotonNetwork.playerList[i], HandCardPosition.EAST, model.trumpColor);
				} 
				else 
				{
					pv.RPC("ShowTrumpForWaitingPlayer", PhotonNetwork.playerList[i], HandCardPosition.WEST, model.trumpColor);				
				}
			}
		}
	}
	
	
	
	protected internal virtual void setBidCard()
	{
		// The bid card is drawn from the deck after the first deal and held by the model until the
		// second deal.
		CardModel card = Deck.PopCardModel();
		model.BidCard = card;
	}
	
	protected internal virtual IEnumerator distributeCardsFirstRound()
	{
		// The master makes the room visible again when dealing starts.
		if (PhotonNetwork.isMasterClient && GlobalGameObject.game.networkGame)
			PhotonNetwork.room.visible = true;
		
		CardModel card = null;
		Player player = model.CurrentDistributer;
		
		// Deals 3 cards to each player, then 2 each, starting left of the dealer: 5 cards per hand
		// before bidding.
		for (int i = 0; i < model.Players.Length; i++)
		{
			player = model.getNextPlayer(player);
			for (int cardNum = 0; cardNum < 3; cardNum++)
			{
				card = Deck.PopCardModel();
				player.Hand.addCard(card);
				pcCards[player].DistributeCards(Deck, card.def);
				
				player.Hand.sort();
				pcCards[player].SortCards(Deck, true);
				yield return new WaitForSeconds(0.011f);
			}
			yield return new WaitForSeconds(0.22f);
		}
		
		for (int i = 0; i < model.Players.Length; i++)
		{
			player = model.getNextPlayer(player);
			for (int cardNum = 0; cardNum < 2; cardNum++)
			{
				card = Deck.PopCardModel();
				//to be in order with real distribution
				player.Hand.addCard(card);
				pcCards[player].DistributeCards(Deck, card.def);
				
				player.Hand.sort();
				pcCards[player].SortCards(Deck, true);
				yield return new WaitForSeconds(0.011f);
			}
			player.Hand.sort();
			pcCards[player].SortCards(Deck, true);
			yield return new WaitForSeconds(0.2f);
		}
		
		model.TrumpColor = CardColor.NONE;
		setBidCard();
		// The bid card is shown face up at the fifth table anchor until the taker receives it.
		displayCard = Deck.CreateCardAndMoveToPosition(tableCardsPositions[4].position, model.bidCard.def, Quaternion.identity, 1.3f);
		SoundManager.PlaySFX("First", false, 0.0F);
		
		nGui.ShowBubble(pcCards[player].handCardPosition, 6, 2, PhotonNetwork.offlineMode ? false : (player.ID < 0 ? false : (bool)GetPhotonPlayerById(player.ID).customProperties["goldUser"]));

		// The first MoveNext runs the bidding up to the first turn; the queue is then resumed so
		// turn RPCs can arrive.
		biddingEnumerator = startNetworkBidding().GetEnumerator();
		biddingEnumerator.MoveNext();
		PhotonNetwork.isMessageQueueRunning = true;
	}
	
	private void ContinueBidding()
	{
		// Only the master sends the step, through the server, so every client advances its bidding
		// together.
		if (PhotonNetwork.isMasterClient)
		{
			pv.RPC("_ContinueBidding", PhotonTargets.AllViaServer);
		}
	}
	
	[PunRPC]
	public void _ContinueBidding()
	{
		if (joinedGame)
		{
			biddingEnumerator.MoveNext();
		}
	}
	
	private IEnumerable<int> startNetworkBidding()
	{
		isBidding = true;
		
		
		// Eight turns: 0 to 3 decide on the bid card (take, sun or pass), 4 to 7 choose a colour.
		// Each yield waits for an RPC that calls MoveNext again.
		for (int i = 0; i < model.Players.Length * 2; i++)
		{
			biddingRound = i;
			
			if (biddingRound == 4)
			{
				SoundManager.PlaySFX("Second", false, 0.0F);
			}
			
			if (model.CurrentPlayer.ID == myId)
			{
				if (i > 3)
				{
					nGui.ShowBidColor();
				}
				else
				{
					// The bid card menu gets a flag that is true for the dealer and for the
					// dealer's first non-teammate.
					nGui.ShowBidCard(model.currentPlayer == model.CurrentDistributer || model.currentPlayer == model.getMyFirstNonTeamMate(model.CurrentDistributer));
				}
				
				nGui.StartTimer(pcCards[model.currentPlayer].handCardPosition);
				yield return (i);
			}
			else if (model.CurrentPlayer.ID > 0)
			{
				nGui.StartTimer(pcCards[model.currentPlayer].handCardPosition);
				yield return (i);
			}
			//handle ai turns here
			else
			{
				nGui.StartTimer(pcCards[model.currentPlayer].handCardPosition);
				// either take the card back or take the sun
				waitingForAI = true;
				
				// Only the master decides for a bot; taking, sun or a colour ends this sequence
				// through a delayed RPC, otherwise a pass step is sent after one second.
				if (PhotonNetwork.isMasterClient)
				{
					if (i <= 3 && model.CurrentPlayer.hand.RandomTakeCard())
					{
						StartCoroutine(TakeBidCardRoutine(true));
						yield break;
					}
					else if (i <= 3 && model.CurrentPlayer.hand.RandomTakeSun())
					{
						StartCoroutine(SunRoutine());
						yield break;
					}
					else if (i > 3)
					{
						CardColor result;
						if ((result = model.CurrentPlayer.hand.RandomTakeColor()) != CardColor.NONE)
						{
							StartCoroutine(TakeBidColorRoutine((byte)result));
							yield break;
						}
					}
					Invoke("ContinueBidding", 1.0f);
				}
				
				
				//stop here and wait for message
				//"foward" to ensure that everyone, including the client, takes an action
				yield return (i);
				
				
				// Every client plays the bot's pass here: a special bubble on the last turn with
				// no trump, another in the colour round, a plain pass in the first round.
				waitingForAI = false;
				
				if (i == model.Players.Length * 2 - 1 && model.TrumpColor == CardColor.NONE)
				{
					SoundManager.PlaySFX("Waraq", false, 0.0F);
					nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition,ArabicSupport.ArabicFixer.Fix("ورق") , PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.currentPlayer.ID).customProperties["goldUser"]));
				}
				else  if (biddingRound > 3 && model.TrumpColor == CardColor.NONE)
				{
					SoundManager.PlaySFX("Wala", false, 0.0F);
					nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, ArabicSupport.ArabicFixer.Fix("ولا") , PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.currentPlayer.ID).customProperties["goldUser"]));			
				}
				else 
				{
					SoundManager.PlaySFX("Pass", false, 0.0F);
					nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 4, false);			
				}
				
				nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
				
				model.nextPlayer();
			}
		}
		
		
		// Everyone passed: hands, views and dealer markers are reset, the model moves to the next
		// round and the master deals again.
		foreach (Player player in model.Players)
		{
			player.Hand.reset();
			
			pcCards[player].Reset();
			
			DistEast.SetActive(false );
			DistNorth.SetActive(false);
			DistSouth.SetActive(false);
			DistWest.SetActive(false);
		}
		
		model.prepareNextRound(false);
		
		isBidding = false;
		startGame();
	}
	
	private IEnumerable<int> startSunsBidding()
	{
		// After a take, four turns starting with the player after the taker give each player a
		// chance to call sun; the taker's turn comes last.
		model.nextPlayer();
		
		for (int i = 0; i < model.Players.Length; i++)
		{
			biddingRound = 7 + i;
			
			if (model.CurrentPlayer.ID == myId)
			{
				nGui.ShowSunRound();
				nGui.StartTimer(pcCards[model.currentPlayer].handCardPosition);
				yield return (i);
			}
			else if (model.CurrentPlayer.ID > 0)
			{
				nGui.StartTimer(pcCards[model.currentPlayer].handCardPosition);
				yield return (i);
			}
			else
			{
				if (PhotonNetwork.isMasterClient)
				{
					// A bot passes after 0.35 seconds, sent by the master.
					Invoke("ContinueBidding", 0.35f);
				}
				
				nGui.StartTimer(pcCards[model.currentPlayer].handCardPosition);
				waitingForAI = true;
				yield return (i);
				
				waitingForAI = false;
				
				SoundManager.PlaySFX("Pass", false, 0.0F);
				nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 4, false);
				nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
				
				model.nextPlayer();
			}
		}
		
		// All four turns done without sun: the taken trump stands and the game moves to doubling
		// or the second deal.
		BidCardChosenContinueGame();
	}
	
	
	protected IEnumerator TakeBidCardRoutine(bool taken)
	{
		yield return new WaitForSeconds(0.7f);
		TakeBidCard(taken);
	}

	IEnumerator TakeBidColorRoutine(byte colorByte)
	{
		yield return new WaitForSeconds(0.35f);
		TakeBidColor(colorByte);
	}

	IEnumerator SunRoutine()
	{
		yield return new WaitForSeconds(0.35f);
		Sun();
	}

	[PunRPC]
	public void TakeBidCard(bool taken)
	{
		if (joinedGame)
		{
			nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
			
			// The acting client, the local human or the master for a bot, forwards the choice to
			// others; receivers do not forward it again.
			if (model.CurrentPlayer.ID == myId || (model.CurrentPlayer.ID < 0 && PhotonNetwork.isMasterClient))
			{
				nGui.HideMenus();
				pv.RPC("TakeBidCard", PhotonTargets.Others, taken);
			}
			
			if (model.CurrentPlayer.ID < 0)
			{
				waitingForAI = false;
			}
			
			// Taking makes the bid card's colour trump and opens the sun round; declining is
			// handled as a pass.
			if (taken)
			{
				model.CurrentPlayer.IsTaker = true;
				model.TrumpColor = model.BidCard.Color;
				
				SoundManager.PlaySFX("Hakam", false, 0.0F);
				nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 3, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
				
				biddingEnumerator = startSunsBidding().GetEnumerator();
				biddingEnumerator.MoveNext();
			}
			else
			{
				//player is passing
				PassBidding();
			}
		}
	}
	
	public virtual void TakeBidColor(CardColor color)
	{
		nGui.StopTimer(pcCards[model.CurrentPlayer].handCardPosition);
		nGui.HideMenus();
		
		// Local colour choice; NONE passes and moves the turn, other colours set trump and go on
		// to the next stage.
		if (color == CardColor.NONE)
		{
			//player is passing
			SoundManager.PlaySFX("Pass", false, 0.0F);
			nGui.ShowBubble(HandCardPosition.SOUTH, 6, 4, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
			
			nGui.StopTimer(pcCards[model.CurrentPlayer].handCardPosition);
			model.nextPlayer();
		}
		else
		{
			switch(color)
			{
			case CardColor.CLUB:
				SoundManager.PlaySFX("Sherea", false, 0.0F);
				break;
			case CardColor.HEART:
				SoundManager.PlaySFX("Has", false, 0.0F);
				break;
			case CardColor.DIAMOND:
				SoundManager.PlaySFX("Diman", false, 0.0F);
				break;
			case CardColor.SPADE:
				SoundManager.PlaySFX("Spet", false, 0.0F);
				break;
			}
			
			nGui.ShowBubble(HandCardPosition.SOUTH, 6, 3, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
			nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 3, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
			model.CurrentPlayer.IsTaker = true;
			model.TrumpColor = color;
			
			BidCardChosenContinueGame();
		}
	}
	
	[PunRPC]
	public void TakeBidColor(byte colorByte)
	{
		if (joinedGame)
		{
			nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
			
			// The colour arrives as a byte and is cast back to CardColor.
			CardColor color = (CardColor)colorByte;
			
			if (model.CurrentPlayer.ID == myId || (model.CurrentPlayer.ID < 0 && PhotonNetwork.isMasterClient))
			{
				nGui.HideMenus();
				pv.RPC("TakeBidColor", PhotonTargets.Others, (byte)color);
			}

			if (model.CurrentPlayer.ID < 0)
			{
				waitingForAI = false;
			}
			
			if (color != CardColor.NONE)
			{
				model.CurrentPlayer.IsTaker = true;
				model.TrumpColor = color;
				
				SoundManager.PlaySFX("HakamTany", false, 0.0F);
				nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 3, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
				
				biddingEnumerator = startSunsBidding().GetEnumerator();
				biddingEnumerator.MoveNext();
			}
			else
			{
				//player is passing
				PassBidding();
			}
		}
	}
	
	[PunRPC]
	protected void PassBidding()
	{
		if (joinedGame)
		{
			// The pass bubble depends on the phase: a special text at biddingRound 7 with no
			// trump, another in the colour round, a plain pass otherwise. The turn then moves on
			// and bidding steps once.
			if (biddingRound == 7 && model.TrumpColor == CardColor.NONE)
			{
				SoundManager.PlaySFX("Waraq", false, 0.0F);
				nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, ArabicSupport.ArabicFixer.Fix("ورق"), PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.currentPlayer.ID).customProperties["goldUser"]));			
			}
			else  if (biddingRound > 3 && model.TrumpColor == CardColor.NONE)
			{
				SoundManager.PlaySFX("Wala", false, 0.0F);
				nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, ArabicSupport.ArabicFixer.Fix("ولا"), PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.currentPlayer.ID).customProperties["goldUser"]));			
			}
			else 
			{
				SoundManager.PlaySFX("Pass", false, 0.0F);
				nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 4, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));			
			}
			
			nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
			
			model.nextPlayer();
			
			biddingEnumerator.MoveNext();
		}
	}
	
	public void GlobalPassBidding()
	{
		// Others get the pass by RPC and this client applies it directly, so it runs once
		// everywhere.
		pv.RPC("PassBidding", PhotonTargets.Others);
		PassBidding();
	}
	
	[PunRPC]
	public void Sun()
	{
		if (joinedGame)
		{


			// Sun ends bidding with no trump and the caller as taker.
			if (model.CurrentPlayer.ID == myId || (model.CurrentPlayer.ID < 0 && PhotonNetwork.isMasterClient))
			{
				pv.RPC("Sun", PhotonTargets.Others);
			}

			nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);

			model.CurrentPlayer.IsTaker = true;			
			model.TrumpColor = CardColor.NONE;
			BidCardChosenContinueGame();
			SoundManager.PlaySFX("Sun", false, 0.0F);
			nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 1, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
		}
	}
	
	[PunRPC]
	public void Ashkel()
	{
		if (joinedGame)
		{
			// The caller's teammate becomes taker of a no-trump game.
			if (model.CurrentPlayer.ID == myId)
			{
				pv.RPC("Ashkel", PhotonTargets.Others);
			}
			
			nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
			
			model.getMyTeamMate(model.CurrentPlayer).IsTaker = true;			
			model.TrumpColor = CardColor.NONE;
			BidCardChosenContinueGame();
			SoundManager.PlaySFX("Ashkel", false, 0.0F);
			nGui.ShowBubble(pcCards[model.CurrentPlayer].handCardPosition, 6, 6, PhotonNetwork.offlineMode ? false : (model.currentPlayer.ID < 0 ? false : (bool)GetPhotonPlayerById(model.CurrentPlayer.ID).customProperties["goldUser"]));
		}
	}
	
	private bool iCanDouble = true;
	public void Double(bool opened = true)
	{
		// UI entry point that offers the current factor.
		Double(doubleFactor);
	}
	
	[PunRPC]
	public void Double(int currentDoubleFactor, bool networked = false, int? id = null)
	{
		if (joinedGame)
		{
			// A canceled offer, or a second local press before this client's last request is
			// handled, is ignored.
			if (doublingCanceled || (!iCanDouble && id == null))
			{
				return;
			}
			
			if ((id == myId && id != null) || id == null)
			{
				iCanDouble = false;
			}
			
			// A local press is sent to all clients with this player's ID; each one applies it in
			// the networked branch below.
			if (!networked)
			{
				pv.RPC("Double", PhotonTargets.AllViaServer, currentDoubleFactor, true, myId);
			}
			else
			{
				if (model.trumpColor != CardColor.NONE && doubleFactor < 5)
				{
					// A request made at a lower factor than the current one arrives too late and
					// is dropped. Example: at factor 2 both opponents press; the first makes it 3
					// and the second, still carrying 2, is ignored.
					if (doubleFactor > currentDoubleFactor)
					{
						return;
					}
					
					doublesPassed = 0;
					doubleFactor++;
					
					if (doubler == null)
					{
						doubler = playerById[(int)id];
						nGui.StopTimer(pcCards[model.getMyTeamMate(doubler)].handCardPosition);
					}
					
					nGui.StopTimer(pcCards[doubler].handCardPosition);
					nGui.StopTimer(pcCards[model.Taker].handCardPosition);
					
					// The turn swaps sides: factors 3 and 5 wait on the taker, 4 on the first
					// doubler.
					Player nextTurnBy = doubleFactor == 3 || doubleFactor == 5 ? model.Taker : doubler;
					
					nGui.HideMenus();
					nGui.StartTimer(pcCards[nextTurnBy].handCardPosition, 10);
					string actionWord = string.Empty;
					
					DoubleSprite.SetActive(true);
					QahwaSprite.SetActive(false);
					
					switch (doubleFactor -1)
					{
					case 2:
						actionWord = I2.Loc.LocalizationManager.GetTermTranslation("Double");
						DoubleSprite.transform.Find("DoubleFactor").GetComponent<UILabel>().text = "2";
						QahwaSprite.SetActive(false);
						SoundManager.PlaySFX("Double", false, 0.0F);
						break;
						
					case 3:
						actionWord = I2.Loc.LocalizationManager.GetTermTranslation("Triple");
						DoubleSprite.transform.Find("DoubleFactor").GetComponent<UILabel>().text = "3";
						QahwaSprite.SetActive(false);
						SoundManager.PlaySFX("Three", false, 0.0F);
						break;
						
					case 4:
						actionWord = I2.Loc.LocalizationManager.GetTermTranslation("Quadruple");
						DoubleSprite.transform.Find("DoubleFactor").GetComponent<UILabel>().text = "4";
						QahwaSprite.SetActive(false);
						SoundManager.PlaySFX("Four", false, 0.0F);
						break;
					}
					
					nGui.ShowBubble(pcCards[playerById[(int)id]].handCardPosition,
					                ArabicSupport.ArabicFixer.Fix(actionWord), 
					                PhotonNetwork.offlineMode ? false : (id < 0 ? false : (bool)GetPhotonPlayerById((int)id).customProperties["goldUser"]));
					
					
					// The next decider gets the menu; a bot decider run by the master passes after
					// 0.35 seconds.
					if (playerById[myId] == nextTurnBy)
					{
						nGui.ShowDouble(doubleFactor, true);
					}
					else
					{
						if (nextTurnBy.ID <= -1 && PhotonNetwork.isMasterClient)
						{
							StartCoroutine(PassDoubleRoutine(false, nextTurnBy.ID));
							return;
						}
						else
						{
							nGui.ShowDouble(doubleFactor, false);
						}
					}
					
					if (id == myId && id != null)
					{
						iCanDouble = true;
					}
					
				}
				else
				{

					// In a no-trump game, or once the factor has reached 5, this request ends
					// doubling: sun goes to 3, trump goes to 6, and the second deal starts.
					if (doubler == null)
					{
						doubler = playerById[(int)id];
					}

					nGui.StopTimer(pcCards[doubler].handCardPosition);
					nGui.StopTimer(pcCards[model.Taker].handCardPosition);
					
					nGui.HideMenus();
					if (model.trumpColor == CardColor.NONE)
					{
						//Show Qahwa if trump is sun
						SoundManager.PlaySFX("Double", false, 0.0F);
						DoubleSprite.SetActive(true);
						string Double = I2.Loc.LocalizationManager.GetTermTranslation("Double");
						DoubleSprite.transform.Find("DoubleFactor").GetComponent<UILabel>().text = "2";
						QahwaSprite.SetActive(false);
						nGui.ShowBubble(pcCards[playerById[(int)id]].handCardPosition, ArabicSupport.ArabicFixer.Fix(Double),PhotonNetwork.offlineMode ? false : (id < 0 ? false : (bool)GetPhotonPlayerById((int)id).customProperties["goldUser"]));
						
						doubleFactor = 3;
					}
					else
					{
						doubleFactor = 6;
						FactorSprite.SetActive(false);
						QahwaSprite.SetActive(true);
						SoundManager.PlaySFX("Coffee", false, 0.0F);
						nGui.ShowBubble(pcCards[playerById[(int)id]].handCardPosition, ArabicSupport.ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("Gahwa")), PhotonNetwork.offlineMode ? false : (id < 0 ? false : (bool)GetPhotonPlayerById((int)id).customProperties["goldUser"]));
						
					}
					
					isDoubling = false;
					PhotonNetwork.isMessageQueueRunning = false;
					
					StartCoroutine(distributeCardsSecondRound());
				}
			}
		}
	}
	
	private IEnumerator PassDoubleRoutine(bool networked = false, int? id = null)
	{
		yield return new WaitForSeconds(0.35f);
		PassDouble(networked, id);
	}


	[PunRPC]
	public void PassDouble(bool networked = false, int? id = null)
	{
		if (joinedGame)
		{
			if (doublingCanceled || (!iCanDouble && id == null))
			{
				return;
			}
			
			// As in Double, a local request locks this client until its own RPC comes back.
			if ((id == myId && id != null) || id == null)
			{
				iCanDouble = false;
			}
			
			if (!networked)
			{
				pv.RPC("PassDouble", PhotonTargets.AllViaServer, true, id != null ? id : myId);
			}
			else
			{
				Player player = playerById[(int)id];
				
				if (player.ID == myId)
				{
					nGui.HideMenus();
				}
				
				SoundManager.PlaySFX("Pass", false, 0.0F);
				nGui.ShowBubble(pcCards[player].handCardPosition, 6, 4, PhotonNetwork.offlineMode ? false : (player.ID < 0 ? false : (bool)GetPhotonPlayerById(player.ID).customProperties["goldUser"]));
				nGui.StopTimer(pcCards[player].handCardPosition);
				
				doublesPassed++;
				
				// A bot teammate passes too, so one human pass counts for both.
				if (model.getMyTeamMate(player).ID < 0)
				{
					doublesPassed++;

					if (doublesPassed == 2 && doubleFactor == 2)
					{
						SoundManager.PlaySFX("Pass", false, 0.0F);
						nGui.ShowBubble(pcCards[model.getMyTeamMate(player)].handCardPosition, 6, 4, PhotonNetwork.offlineMode ? false : (model.getMyTeamMate(player).ID < 0 ? false : (bool)GetPhotonPlayerById(model.getMyTeamMate(player).ID).customProperties["goldUser"]));
					}
				}
				// Doubling ends after two passes, or after any pass once the factor has gone past
				// 2.
				if (doublesPassed >= 2 || doubleFactor > 2)
				{
					isDoubling = false;
					nGui.HideMenus();
					
					
					PhotonNetwork.isMessageQueueRunning = false;
					
					StartCoroutine(distributeCardsSecondRound());
				}
			}
		}
	}
	
	private bool doublingCanceled = false;
	private Player doubler = null;
	
	
	private void BidCardChosenContinueGame()
	{
		// Ends bidding, applies the trump to the table pile and image, then opens doubling or
		// deals the rest.
		isBidding = false;
		biddingRound = -1;
		
		model.Table.Pile.DecideTrumpColor(model.TrumpColor);
		ChangeTrumpImg(model.TrumpColor);
		
		if (model.trumpColor != CardColor.NONE)
		{
			switch (model.TrumpColor)
			{
			case CardColor.CLUB:
				SoundManager.PlaySFX("Sherea", false, 0.0F);
				break;
			case CardColor.HEART:
				SoundManager.PlaySFX("Has", false, 0.0F);
				break;
			case CardColor.DIAMOND:
				SoundManager.PlaySFX("Diman", false, 0.0F);
				break;
			case CardColor.SPADE:
				SoundManager.PlaySFX("Spet", false, 0.0F);
				break;
			}
		}
		
		// Doubling is offered in any trump game, or in sun when exactly one team has 100 or more
		// and the taker's team is ahead. Example: taker's team 120 and the other 80 opens it; 110
		// against 120 for the other team does not.
		if (model.trumpColor != CardColor.NONE || (((model.firstTeam.score >= 100 && model.secondTeam.score < 100) || (model.firstTeam.score < 100 && model.secondTeam.score >= 100))
		    && model.trumpColor == CardColor.NONE && model.getMyOppositeTeam(model.Taker).score < model.getTeam(model.Taker).score))
		{
			doubleFactor = 2;
			isDoubling = true;
			
			//check if both/one of the other team players are bots
			
			doubler = null;
			
			doublesPassed = 0;
			
			doublingCanceled = false;
			
			iCanDouble = true;
			
			// Bot opponents count as passes and only human opponents get a 15 second timer; with
			// two bots the second deal starts at once.
			if (model.getMyOppositeTeam(model.Taker).firstPlayer.ID < 0)
			{
				doublesPassed++;
			}
			else
			{
				nGui.StartTimer(pcCards[model.getMyOppositeTeam(model.Taker).firstPlayer].handCardPosition, 15);
			}
			
			if (model.getMyOppositeTeam(model.Taker).secondPlayer.ID < 0)
			{
				doublesPassed++;
			}
			else
			{
				nGui.StartTimer(pcCards[model.getMyOppositeTeam(model.Taker).secondPlayer].handCardPosition, 15);
			}
			
			if (model.getTeam(playerById[myId]) != model.getTeam(model.Taker))
			{
				nGui.ShowDouble(doubleFactor, true);
			}
			else
			{
				nGui.ShowDouble(doubleFactor, false);
			}
			
			if (doublesPassed >= 2)
			{
				isDoubling = false;
				nGui.HideMenus();
				
				
				PhotonNetwork.isMessageQueueRunning = false;
				
				StartCoroutine(distributeCardsSecondRound());
			}
		}
		else
		{
			PhotonNetwork.isMessageQueueRunning = false;
			StartCoroutine(distributeCardsSecondRound());
		}
	}
	

	protected internal virtual IEnumerator distributeCardsSecondRound()
	{
		// Gives each player 3 more cards, or the bid card plus 2 for the taker, so every hand
		// reaches 8.
		PhotonNetwork.isMessageQueueRunning = true;
		
		CardModel card = null;
		Player player = model.CurrentDistributer;
		for (int i = 0; i < model.Players.Length; i++)
		{
			player = model.getNextPlayer(player);
			if (player.Equals(model.Taker))
			{
				player.Hand.addCard(model.BidCard);
				pcCards[player].DistributeCards(Deck, model.bidCard.def);
				player.Hand.sort(model.TrumpColor);
				pcCards[player].SortCards(Deck, true);
				
				(displayCard).SetFlyTarget(displayCard.transform.position, pcCards[model.Taker].pos.position, 0.11f, 0.1f, () =>
				                           {
					Destroy(displayCard.gameObject);
					displayCard = null;
				});
				yield return new WaitForSeconds(0.011f);
				model.BidCard = null;
				for (int cardNum = 0; cardNum < 2; cardNum++)
				{
					card = Deck.PopCardModel();
					player.Hand.addCard(card);
					pcCards[player].DistributeCards(Deck, card.def);
					player.Hand.sort(model.TrumpColor);
					pcCards[player].SortCards(Deck, true);
					
					yield return new WaitForSeconds(0.011f);
				}
				yield return new WaitForSeconds(0.22f);
			} else {
				for (int cardNum = 0; cardNum < 3; cardNum++)
				{
					card = Deck.PopCardModel();
					player.Hand.addCard(card);
					pcCards[player].DistributeCards(Deck, card.def);
					player.Hand.sort(model.TrumpColor);
					pcCards[player].SortCards(Deck, true);
					
					yield return new WaitForSeconds(0.011f);
				}
				yield return new WaitForSeconds(0.22f);
				
			}
			player.Hand.sort(model.TrumpColor);
			pcCards[player].SortCards(Deck, true);
			player.hand.selectedSira = player.hand.selected50 = player.hand.selected100 = player.hand.selected400 = 0;
			yield return new WaitForSeconds(0.2f);
		}
		
		// Play begins with the player after the dealer, the project menu is shown and a new trick
		// record opened; after 2 seconds _Play takes the first turn.
		gamePlaying = true;
		
		model.CurrentPlayer = model.getNextPlayer(model.CurrentDistributer);
		
		nGui.ShowProjects();
		PhotonNetwork.isMessageQueueRunning = false;
		
		
		//trick records
		trickRecords = new List<TrickRecord>();
		trickRecords.Add(new TrickRecord());
		
		
		DistEast.SetActive(false );
		DistNorth.SetActive(false);
		DistSouth.SetActive(false);
		DistWest.SetActive(false );
		
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(_Play());
	}
	
	protected void startTempCode()
	{
		ChangeTrumpImg(null);
		ViewTableScore();
	}
	
	protected void ViewTableScore()
	{
		// Caches the four score labels: index 0 and 1 for trick scores, 2 and 3 for totals.
		Transform score = GameObject.Find("UI Root").transform.Find("GameNGUI").transform.Find("Table").transform;
		tableScoreText = new UILabel[4];
		tableScoreText[0] = score.Find("ScoreUs").gameObject.GetComponent<UILabel>();
		tableScoreText[1] = score.Find("ScoreThem").gameObject.GetComponent<UILabel>();
		tableScoreText[2] = score.Find("TotalUs").gameObject.GetComponent<UILabel>();
		tableScoreText[3] = score.Find("TotalThem").gameObject.GetComponent<UILabel>();
	}
	
	protected void ChangeTrumpImg(CardColor? name)
	{
		// Builds the trump image name: null gives "None", NONE gives "Sun", other colours are
		// capitalised (HEART becomes "Heart").
		string image = "None";
		if (name != null)
		{
			if (name == CardColor.NONE && name != null)
			{
				image = "Sun";
			}
			else
			{
				image = name.ToString();
				image = image[0] + image.Substring(1).ToLower();
			}
		}
		
		nGui.SetTrump(image, model.Taker != null ? pcCards[model.Taker].handCardPosition : HandCardPosition.NONE);
	}
	
	public void startGame()
	{
		// Removes any leftover bid card, then the master reshuffles and sends the swap list to
		// every client, itself included.
		if (displayCard != null)
		{
			Destroy(displayCard.gameObject);
		}
		displayCard = null;
		
		
		if (PhotonNetwork.isMasterClient)
		{
			aiCheaterRecord = new AICheaterRecord();

			Deck.Initialize();
			Deck.Reset();
			int[] swaps = Deck.Shuffle();
			pv.RPC("ReceiveNewDeck", PhotonTargets.AllViaServer, UnityConstants.ConvertIntArrayToString(swaps));
		}
	}
	
	public void SendRematch()
	{
		pv.RPC("Rematch", PhotonTargets.AllViaServer);
	}
	
	[PunRPC]
	public void Rematch()
	{
		// Counts rematch votes; at 4 the counter and display go back to 0.
		if (joinedGame)
		{
			if (GlobalGameObject.game.networkGame)
			{
				rematchStatus++;
				((NetworkSceneNGUIBehaviour)nGui).UpdateRematchStatus(rematchStatus);
				if (rematchStatus == 4)
				{
					((NetworkSceneNGUIBehaviour)nGui).UpdateRematchStatus(0);
					rematchStatus = 0;
				}
			}
		}
	}
	
	protected void ChangeTableTrickScore()
	{
		Player player = playerById[myId];
		
		// Sets the trick score targets that Update then animates.
		usScore = referee.GetCardStackScore(model.getTeam(player), model.TrumpColor);
		themScore = referee.GetCardStackScore(model.getTeam(model.getNextPlayer(player)), model.TrumpColor);
	}
	
	public virtual void ResetScores()
	{
		doubleFactor = 2;
		model.firstTeam.resetScore();
		model.secondTeam.resetScore();
		ChangeTableTotalScore();
		tableRoundScore = new TableRoundScore();
	}
	
	protected void ChangeTableTotalScore()
	{
		// Records this round's totals in the history, resets trick scores and the double display,
		// and sets factor back to 2.
		Player player = playerById[myId];
		
		Team userTeam = model.getTeam(player);
		Team oppositeTeam = model.getTeam(model.getNextPlayer(player));
		
		newUsScore = newThemScore = usScore = themScore = 0;
		
		tableRoundScore.AddScore((int)userTeam.Score, (int)oppositeTeam.Score);
		
		tableScoreText[0].text = "0";
		tableScoreText[1].text = "0";
		tableScoreText[2].text = "" + userTeam.Score;
		tableScoreText[3].text = "" + oppositeTeam.Score;
		
		doubleFactor = 2;
		DoubleSprite.SetActive(false);
		FactorSprite.SetActive(true);
		QahwaSprite.SetActive(false);
	}
	
	private static GameNetworkController _networkInstance;

	public static bool isActive
	{
		get
		{
			return _networkInstance != null;
		}
	}
	
	public static GameNetworkController networkInstance
	{
		get
		{
			// Finds the controller in the scene or, if none exists, creates a persistent object
			// holding one.
			if (_networkInstance == null)
			{
				_networkInstance = FindObjectOfType (typeof(GameNetworkController)) as GameNetworkController;
				if (_networkInstance == null)
				{
					GameObject go = new GameObject("_gameNetworkController");
					DontDestroyOnLoad(go);
					_networkInstance = go.AddComponent<GameNetworkController>();
				}
			}
			return _networkInstance;
		}
	}
	
	
	IEnumerator CloseResultTable()
	{
		// Leaves the round panel open with a 5 second countdown and a close button, then fades it
		// out.
		timer = 5;
		CancelButtonResult.GetComponent<BoxCollider>().enabled = true;
		StartCoroutine(StartTimer());
		yield return new WaitForSeconds(5f);
		CancelButtonResult.GetComponent<BoxCollider>().enabled = false;
		TweenAlpha.Begin(nGui.roundResultScreen.gameObject, 0.15f, 0f);
	}
	
	private int timer = 5;
	
	private IEnumerator StartTimer()
	{
		// Shows 4, 3, 2, 1, 0 a second apart.
		while (timer > 0)
		{
			timer -= 1;
			ResultTimerLabel.text = timer.ToString();
			yield return new WaitForSeconds(1f);
		}
	}
	
	public void OnButton(string msg)
	{
		switch (msg) {
		case "PlayAgain":
			startGame();
			break;
		}
	}
	
	private void CheckForPlayersInLimbo()
	{	
		// The master seats any unseated player in gameScene who has focus and whose position's ID
		// slot is still set in the room.
		if(!GlobalGameObject.game.networkGame)
			return;
		
		for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			//if player is joinable
			if(!ids.Contains(PhotonNetwork.playerList[i].ID)
			   && PhotonNetwork.playerList[i].customProperties["currentScene"].ToString() == "gameScene"
			   && PhotonNetwork.playerList[i].customProperties["hasFocus"].ToString() == "true")
			{
				if((PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1]] != null)
				   && (PhotonNetwork.playerList[i].customProperties["hasFocus"].ToString() != "false"))
				{
					PlayerJoinedMidGame(PhotonNetwork.playerList[i]);
				}
			}
		}
	}
	
	public void Sawa()
	{
		// A claim moves every card still held by all four seats into the local team's stack, then
		// closes the trick through the claim path.
		sawaChosen = true;
		
		nGui.StopTimer(pcCards[model.currentPlayer].handCardPosition);
		
		foreach (int id in ids)
		{
			foreach (CardModel card in playerById[id].hand.cards)
			{
				
				model.getTeam(playerById[1]).cardStack.cards.Add(card);
			}
		}
		FinishRound();
	}
	
	void OnApplicationQuit()
	{
		// Quitting mid-game in a network game reports a loss.
		if(GlobalGameObject.game.networkGame && PhotonNetwork.inRoom && joinedGame && gameStarted)
		{
			PlayerLeftMidGame();
		}
	}
	
	public void SpendEmojs(EmojiButton emoji)
	{
		if(GlobalGameObject.game.networkGame){
			// The sound is picked by the sender so all receivers play the same one.
			pv.RPC("SendEmojiActionRPC", PhotonTargets.Others, emoji.Myeffect,emoji.mysounds[UnityEngine.Random.Range(0,emoji.mysounds.Length)] ,myId);
			GlobalGameObject.game.analyticsManager.EmojiUsed ( emoji.Myeffect);
		}
	}
	
	private IEnumerator SetDefaultEmoji(UISprite sprite)
	{
		yield return new WaitForSeconds(3f);
		
		sprite.spriteName = "NormalEmoji";
	}
	
	[PunRPC]
	public void SendEmojiActionRPC(string EmojiSpriteName ,string Sound, int senderID)
	{
		
		if (joinedGame)
		{
			
			// The sender's avatar is chosen by where they sit relative to this player: teammate
			// north, next player east, teammate's next west.
			if(senderID == model.getMyTeamMate(playerById[myId]).ID)
			{
				
				NorthAvatarFace.spriteName = EmojiSpriteName;
				
				if (EmojiSpriteName == "HappyEmoji" || EmojiSpriteName == "CryEmoji")
				{
					NorthAvatarFace.gameObject.GetComponent<TweenPosition>().Toggle();
				}
				else
				{
					NorthAvatarFace.gameObject.GetComponent<TweenRotation>().Toggle();
				}
				
				NorthAvatarFace.gameObject.GetComponentInParent<TweenScale>().Toggle();
				SoundManager.PlaySFX(Sound, false, 0.0F);
				StartCoroutine(SetDefaultEmoji(NorthAvatarFace));
				
			}
			else if(senderID == model.getNextPlayer(playerById[myId]).ID)
			{
				EastAvatarFace.spriteName = EmojiSpriteName;
				
				if (EmojiSpriteName == "HappyEmoji" || EmojiSpriteName == "CryEmoji")
				{
					EastAvatarFace.gameObject.GetComponent<TweenPosition>().Toggle();
				}
				else
				{
					EastAvatarFace.gameObject.GetComponent<TweenRotation>().Toggle();
				}
				
				EastAvatarFace.gameObject.GetComponentInParent<TweenScale>().Toggle();
				SoundManager.PlaySFX(Sound, false, 0.0F);
				StartCoroutine(SetDefaultEmoji(EastAvatarFace));
				
			}else if(senderID == model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID)
			{
				
				WestAvatarFace.spriteName = EmojiSpriteName;
				
				if (EmojiSpriteName == "HappyEmoji" || EmojiSpriteName == "CryEmoji")
				{
					WestAvatarFace.gameObject.GetComponent<TweenPosition>().Toggle();
				}
				else
				{
					WestAvatarFace.gameObject.GetComponent<TweenRotation>().Toggle();
				}
				
				WestAvatarFace.gameObject.GetComponentInParent<TweenScale>().Toggle();
				SoundManager.PlaySFX(Sound, false, 0.0F);
				StartCoroutine(SetDefaultEmoji(WestAvatarFace));
				
			}
		}
	}
	public void SendChatNew(GameObject chatLabel)
	{
		ChatHistory.Add(chatLabel.GetComponent<UILabel>().text);
		GlobalGameObject.game.analyticsManager.ChatUsed( chatLabel.GetComponent<UILabel>().text);
		
		// Sent buffered to all; the sender matches no seat branch and only hears the sound, since
		// its own history was added above.
		if(GlobalGameObject.game.networkGame) pv.RPC("ShowChatMessage", PhotonTargets.AllBuffered, chatLabel.GetComponent<UILabel>().text, myId);
	}
	
	[PunRPC]
	private void ShowChatMessage(string Message , int senderID)
	{
		if (joinedGame)
		{
			if(senderID == model.getMyTeamMate(playerById[myId]).ID)
			{
				chatNorth.GetComponent<CloseBubble>().opened = true;
				chatNorth.GetComponent<TweenAlpha>().Toggle();
				chatNorth.GetComponentInChildren<UILabel>().text = Message;
				chatNorth.GetComponent<CloseBubble>().Close();
				ChatHistory.Add(Message);
				
			}
			else if(senderID == model.getNextPlayer(playerById[myId]).ID)
			{
				chatEast.GetComponent<CloseBubble>().opened = true;
				chatEast.GetComponent<TweenAlpha>().Toggle();
				chatEast.GetComponentInChildren<UILabel>().text = Message;
				chatEast.GetComponent<CloseBubble>().Close();
				ChatHistory.Add(Message);
				
			}else if(senderID == model.getNextPlayer(model.getMyTeamMate(playerById[myId])).ID)
			{
				chatWest.GetComponent<CloseBubble>().opened = true;
				chatWest.GetComponent<TweenAlpha>().Toggle();
				chatWest.GetComponentInChildren<UILabel>().text = Message;
				chatWest.GetComponent<CloseBubble>().Close();
				ChatHistory.Add(Message);
				
			}
			
			SoundManager.PlaySFX("ChatPopup", false, 0.0F);
			
			
		}
	}
	
	
	[PunRPC]
	public void addActionRPC(int IDFrom, int IDTo, EmojisActionType ActionType, string prefabName)
	{
		Debug.Log("in Emojis Rpccccccccccccccccccccccccccccccccccc");
		// Queues an emoji action between the two players' seats, drops it if either seat has no
		// position, and starts the animation when none is running.
		EmojsAction action = new EmojsAction(Controller.MapEmojiAction[ActionType]);
		action.PrefabName = prefabName;
		action.From = pcCards[playerById[IDFrom]].handCardPosition;
		action.To = pcCards[playerById[IDTo]].handCardPosition;
		if(action.From == HandCardPosition.NONE || action.To == HandCardPosition.NONE)
		{
			Debug.Log("bugggggggggggggggggggggggggggggggggggggg");
		}
		else
		{
			Controller.Actions.Add(action);	
		}
		
		if(!Controller.IfThrowingEmojiNow)
		{
			Controller.ActiveAnim();
		}
	}
	
	
	private IEnumerator AnimateCard(Transform card, Vector2 target)
	{
		float t = 0f;
		// Moves the card a fixed fraction of the way each frame for about 0.3 seconds.
		while(t < 0.3f)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			card.position = Vector2.Lerp(card.position, target, Time.deltaTime * 10);
			t += Time.deltaTime;
		}
	}
	
	[PunRPC]
	private void ShowCardForWaitingPlayer(string card, HandCardPosition pos)
	{
		// Only spectators, who have not joined, handle this.
		if(joinedGame)
			return;
		
		switch(pos)
		{
		case HandCardPosition.NORTH:
			// Each card shown hides the next card from the end of that seat's dummy hand.
			TweenAlpha.Begin(tempHandNorth[tempHandNorth.Length - indexNorth++], 0.3f, 0f);
			tempCardNorth.spriteName = card;
			TweenAlpha.Begin(tempCardNorth.gameObject, 0.1f, 1f);
			StartCoroutine(AnimateCard(tempCardNorth.transform, tempTableNorth.position));
			break;
		case HandCardPosition.SOUTH:
			TweenAlpha.Begin(tempHandSouth[tempHandSouth.Length - indexSouth++], 0.3f, 0f);
			tempCardSouth.spriteName = card;
			TweenAlpha.Begin(tempCardSouth.gameObject, 0.1f, 1f);
			StartCoroutine(AnimateCard(tempCardSouth.transform, tempTableSouth.position));
			break;
		case HandCardPosition.WEST:
			TweenAlpha.Begin(tempHandWest[tempHandWest.Length - indexWest++], 0.3f, 0f);
			tempCardWest.spriteName = card;
			TweenAlpha.Begin(tempCardWest.gameObject, 0.1f, 1f);
			StartCoroutine(AnimateCard(tempCardWest.transform, tempTableWest.position));
			break;
		case HandCardPosition.EAST:
			TweenAlpha.Begin(tempHandEast[tempHandEast.Length - indexEast++], 0.3f, 0f);
			tempCardEast.spriteName = card;
			TweenAlpha.Begin(tempCardEast.gameObject, 0.1f, 1f);
			StartCoroutine(AnimateCard(tempCardEast.transform, tempTableEast.position));
			break;
		}
	}
	
	[PunRPC]
	private void ShowTrumpForWaitingPlayer(HandCardPosition trumpPos, CardColor trump)
	{
		if(joinedGame)
			return;
		
		if(!knowTempTrump)
		{
			// Sent every card but applied once per spectator; the name is "Sun" or "Trump" plus
			// the capitalised colour, such as "TrumpSpade".
			string sprite = (trump == CardColor.NONE) ? "Sun" : "Trump" + trump.ToString().Substring(0, 1) + trump.ToString().Substring(1).ToLower();
			
			switch(trumpPos)
			{
			case HandCardPosition.NORTH:
				tempTrumpNorth.spriteName = sprite;
				tempTrumpNorth.gameObject.SetActive(true);
				break;
			case HandCardPosition.SOUTH:
				tempTrumpSouth.spriteName = sprite;
				tempTrumpSouth.gameObject.SetActive(true);
				break;
			case HandCardPosition.WEST:
				tempTrumpWest.spriteName = sprite;
				tempTrumpWest.gameObject.SetActive(true);
				break;
			case HandCardPosition.EAST:
				tempTrumpEast.spriteName = sprite;
				tempTrumpEast.gameObject.SetActive(true);
				break;
			}
			
			this.knowTempTrump = true;
		}
	}
	
	[PunRPC]
	private void DisableTempCards()
	{
		if(!joinedGame)
		{
			tempCardNorth.alpha = 0;
			tempCardSouth.alpha = 0;
			tempCardWest.alpha = 0;
			tempCardEast.alpha = 0;
			tempCardNorth.transform.position = tempCardHandNorth.position;
			tempCardSouth.transform.position = tempCardHandSouth.position;
			tempCardWest.transform.position = tempCardHandWest.position;
			tempCardEast.transform.position = tempCardHandEast.position;
		}
	}
	
	[PunRPC]
	private void UpdateTempHands(int num, int myScore, int theirScore, int myTotal, int theirTotal)
	{
		if(joinedGame)
			return;
		
		// On the first update the spectator hides cards already played: each index advances until
		// 8 - num + 1. Example: 5 cards left hides 3 per hand.
		if(!updatedTempHands)
		{
			ViewTableScore();
			
			while(indexNorth != 8 - num + 1)
			{
				TweenAlpha.Begin(tempHandNorth[tempHandNorth.Length - indexNorth++], 0f, 0f);
			}
			while(indexSouth != 8 - num + 1)
			{
				TweenAlpha.Begin(tempHandSouth[tempHandSouth.Length - indexSouth++], 0f, 0f);
			}
			while(indexWest != 8 - num + 1)
			{
				TweenAlpha.Begin(tempHandWest[tempHandWest.Length - indexWest++], 0f, 0f);
			}
			while(indexEast != 8 - num + 1)
			{
				TweenAlpha.Begin(tempHandEast[tempHandEast.Length - indexEast++], 0f, 0f);
			}
			tableScoreText[2].text = myTotal.ToString();
			tableScoreText[3].text = theirTotal.ToString();
			
		}
		
		tableScoreText[0].text = myScore.ToString();
		tableScoreText[1].text = theirScore.ToString();
		
	}
	
	
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{	
		if(!joinedGame)
			return;
		
		UpdatePausedPlayersState(true);

	}
	
	/// <summary>
	/// A paused app publishes hasFocus false and sends it at once; resuming restores time and
	/// focus.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(!GlobalGameObject.game.networkGame)
			return;
		
		PhotonNetwork.isMessageQueueRunning = true;
		
		if(paused)
		{
			ExitGames.Client.Photon.Hashtable focus = new ExitGames.Client.Photon.Hashtable();
			focus.Add("hasFocus", "false");
			PhotonNetwork.player.SetCustomProperties(focus);
			PhotonNetwork.networkingPeer.SendOutgoingCommands();
		}
		else
		{
			Time.timeScale = 1;
			outOfFocusPopup.SetActive(false);
			playerOutOfFocus = false;
			ExitGames.Client.Photon.Hashtable focus = new ExitGames.Client.Photon.Hashtable();
			focus.Add("hasFocus", "true");
			PhotonNetwork.player.SetCustomProperties(focus);
			PhotonNetwork.networkingPeer.SendOutgoingCommands();
		}
		
	}
	
	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		// Any player's focus change rechecks whether the table should freeze.
		if((playerAndUpdatedProps[1] as ExitGames.Client.Photon.Hashtable).ContainsKey("hasFocus"))
		{
			UpdatePausedPlayersState();
			outOfFocus.Toggle();
		}
	}
	private void UpdatePausedPlayersState(bool fromDC = false)
	{
		// Any seated player out of focus freezes the game with a near-zero time scale; when
		// everyone is back the master restarts the trick finish or a bot's turn.
		PhotonNetwork.isMessageQueueRunning = true;
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(ids.Contains(player.ID) && player.customProperties["hasFocus"].ToString() == "false")
			{
				if(playerOutOfFocus)
					return;
				
				if(PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.isMessageQueueRunning)
				{
					playerOutOfFocus = true;
					outOfFocusPopup.SetActive(true);
					Time.timeScale = 0.0000001f;
				}
				
				return;
			}
		}
		Time.timeScale = 1;
		playerOutOfFocus = false;
		outOfFocusPopup.SetActive(false);
		
		if(!fromDC && PhotonNetwork.isMasterClient && model != null)
		{
			if(biddingDone && model.Table.Complete())
			{
				StartCoroutine(_FinishRound());
			}
			else if(model.CurrentPlayer.ID < 0)
			{
				StartCoroutine(_Play());
			}
		}
	}
    
	private void OnDisconnectedFromPhoton()
	{	
		Time.timeScale = 1;
		outOfFocusPopup.SetActive(false);
		
		// Unless only one human is seated, the room name and a yyyyMMddHHmmss timestamp are saved
		// to PlayerPrefs.
		if(!GlobalGameObject.game.networkGame || IsMasterAlone())
			return;
		
		PlayerPrefs.SetString("RoomName", roomName);
		PlayerPrefs.SetString("DCTime", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
	}
    
	private void OnLeftRoom()
	{
		Time.timeScale = 1;
		
		if(!GlobalGameObject.game.networkGame || IsMasterAlone())
			return;
		
		PlayerPrefs.SetString("RoomName", roomName);
		PlayerPrefs.SetString("DCTime", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
	}
	
	private bool IsMasterAlone()
	{
		// Counts positive seat IDs; true when at most one human is seated.
		int humans = 0;
		
		foreach(int id in ids)
		{
			if(id > 0)
			{
				humans++;
			}
		}
		
		if(humans > 1)
		{
			return false;
		}
		
		return true;
		
	}
	
	public void OutOfFocusTimer()
	{
		// Rechecks focus, and flips the focus notice if the table is still paused.
		if(playerOutOfFocus)
		{
			PhotonNetwork.isMessageQueueRunning = true;
			UpdatePausedPlayersState(false);
			
			if(playerOutOfFocus)
				this.outOfFocus.Toggle();
		}
		
	}
}
