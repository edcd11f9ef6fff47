/*
 * Runs one four-seat card match over Photon, or an offline room against AI when the game is not
 * networked. For network games, Start publishes the local player's scene and focus properties, the
 * master client seeds room properties, and a delayed start is scheduled. Photon callbacks for
 * joins, departures, master switches and disconnects keep the room's four seat slots, its open
 * flag and the GameNetworkController arrays in step. Late joiners announce themselves by RPC, and
 * the master answers with UpdateNetworkPlayers and SetGameStarted and then moves them into their
 * requested seat. Reconnecting depends on a "DCTime" PlayerPrefs timestamp being less than 30
 * seconds old.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ArabicSupport;

public class GameNetworkManager : MonoBehaviour
{
    /// <summary>
    /// Counts failed cloud registrations and is compared against maxRegisterTrials in
    /// RegisterGameOnCloud.
    /// </summary>
    private int currentRegisterTrials = 0;

	public string gameId;

	public float eloRange = 500;
	public float eloRangeIncrement = 100;

	public int rangeTries = 5;

	/// <summary>
	/// Seconds that StartGameAfterDelay waits before it checks whether all players are ready.
	/// </summary>
	public float maxWaitSeconds = 60;

	public int maxRegisterTrials = 3;

	public NetworkSceneNGUIBehaviour networkNGUI;

	public GameObject reconnecting;

	/// <summary>
	/// Records whether the reconnecting overlay is faded in, so Update starts a tween only when
	/// reachability changes.
	/// </summary>
	bool noConnectionPopupVisible;

	private int trialCount;

	public bool gameStarted;

	private PhotonView pv;

	private IList<int> players;

	private bool masterSwitched;

	/// <summary>
	/// The master's ID, taken in Start and refreshed in OnPhotonPlayerDisconnected, lets that
	/// callback tell when the cached master left before the game started.
	/// </summary>
	private int cachedMasterId;

	private bool gameLostFocus;

	public UISprite MyRankSprite;

	/// <summary>
	/// A value of 8 means no round progress has been received, and UpdateRemainingTricks opens the
	/// waiting screen only while it is still 8.
	/// </summary>
	public int numTricksRemaining = 8;

	/// <summary>
	/// The lobby joined after a reconnect, and OnJoinedLobby then chooses between returning to the
	/// room and going to LoadingScene.
	/// </summary>
	TypedLobby GameLobby = new TypedLobby("InGameLobby", LobbyType.Default);
	void Start()
	{
		// Resumes dispatch of incoming Photon messages, so RPCs and property events reach this
		// object.
		PhotonNetwork.isMessageQueueRunning = true;

		if (!GlobalGameObject.game.networkGame)
		{
			if (PhotonNetwork.connected)
				PhotonNetwork.Disconnect();
			// In offline mode CreateRoom makes a local room with no server, so the AI game can
			// start at once.
			PhotonNetwork.offlineMode = true;
			PhotonNetwork.CreateRoom("AIRoom");
			StartGame();
		}
		else
		{
			// The RPC handlers below rely on pv, players and PlayersInGameScene being created
			// here. currentScene is what StartGameAfterDelay and OnPhotonPlayerPropertiesChanged
			// compare against "gameScene".
			var playerHash = new ExitGames.Client.Photon.Hashtable();
			playerHash.Add("HasFocus", true);
			playerHash.Add("currentScene", "gameScene");
			playerHash.Add("Warnings",0);
			PhotonNetwork.player.SetCustomProperties(playerHash);
			PhotonNetwork.offlineMode = false;
			PlayersInGameScene = new List<PhotonPlayer>();
			pv = gameObject.GetComponent<PhotonView>();
			players = new List<int>();

			cachedMasterId = PhotonNetwork.masterClient.ID;

			// Every other client runs NotifyOtherPlayersImConnected with this player as its
			// argument.
			if (!PhotonNetwork.isMasterClient)
				pv.RPC("NotifyOtherPlayersImConnected", PhotonTargets.Others, PhotonNetwork.player);

			if (PhotonNetwork.isMasterClient)
			{
				var roomHash = new ExitGames.Client.Photon.Hashtable();
				roomHash.Add("GS", true);
				roomHash.Add("RC", 0);
				roomHash.Add("BC", 0);
				PhotonNetwork.room.SetCustomProperties(roomHash);

				CheckRoomVisibleOpen();

				// The coroutine is started by name, and OnPhotonPlayerPropertiesChanged starts the
				// same one, so several runs can be pending at the same time.
				StartCoroutine("StartGameAfterDelay");
			}

			gameId = (string)PhotonNetwork.room.customProperties["C0"];
			GameNetworkController.networkInstance.gameId = gameId;
			Debug.Log("GAME ID Set up ----> " + gameId + " Registering game on cloud");
			RegisterGameOnCloud();

			// Photon keeps the connection alive for 5 seconds while the app is in the background.
			PhotonNetwork.BackgroundTimeout = 5f;

		}
	}

    /// <summary>
    /// Calls JoinGame and retries on error. Error code 1, or a failure once currentRegisterTrials
    /// has reached maxRegisterTrials, disconnects instead. The counter is raised after the retry is
    /// issued, so with a limit of 3 and asynchronous replies the fourth failure disconnects. A
    /// successful reply copies the server's money value into moneyManager.
    /// </summary>
    private void RegisterGameOnCloud()
    {
        GlobalGameObject.game.api.JoinGame(gameId, GlobalGameObject.game.skillLevel,
            response =>
            {
                if (response.error != null)
                {
                    if ((response.error.code == 1 || currentRegisterTrials >= maxRegisterTrials))
                    {
                        Debug.LogError("disconnect failed to register");
                        PhotonNetwork.Disconnect();
                        return;
                    }
                    RegisterGameOnCloud();
                    currentRegisterTrials++;
                    return;
                }
                GlobalGameObject.game.moneyManager.Money = response.user.money;
            }
        );
    }

    /// <summary>
    /// After maxWaitSeconds a play-now game starts at once. Otherwise, if any player's currentScene
    /// is not "gameScene", StartGame is scheduled 20 s later as a fallback. If all players are
    /// ready, any scheduled StartGame is cancelled and the game starts now. For example, with 3 of
    /// 4 players ready at 60 s, the game starts at 80 s.
    /// </summary>
    IEnumerator StartGameAfterDelay()
	{
		yield return new WaitForSeconds(maxWaitSeconds);

		if (GlobalGameObject.game.isPlayNowGame)
		{
			StartGame();
		}
		else
		{
			bool allReady = true;
			foreach(var player in PhotonNetwork.playerList)
			{
				if (player.customProperties["currentScene"].ToString() != "gameScene")
				{
					allReady = false;
					Invoke("StartGame", 20f);
					break;
				}
			}
			
			if (allReady)
			{
				if (IsInvoking("StartGame"))
					CancelInvoke("StartGame");
				StartGame();
			}
		}
		
	}

	/// <summary>
	/// Used by a client that becomes master before the game starts: it waits the given number of
	/// seconds, then calls StartGame.
	/// </summary>
	IEnumerator ForceStartAfterWaitng(int seconds)
	{
		Debug.Log("Will force start in 10 secs");
		yield return new WaitForSeconds(seconds);
		StartGame();
	}

	/// <summary>
	/// Does nothing once gameStarted is set. Otherwise it refreshes the room's open flag and asks
	/// the controller to create the deck.
	/// </summary>
	void StartGame()
	{
		if (gameStarted)
			return;

		CheckRoomVisibleOpen();


		Debug.Log("Starting game");

		GameNetworkController.networkInstance.CreateDeck();
	}

	public string GenerateID()
	{
		// The "N" format gives 32 hex digits with no hyphens.
		return Guid.NewGuid().ToString("N");
	}

	/// <summary>
	/// A seat counts as gone when its stored ID, compared as a string, matches no current player's
	/// ID. For example, seat ID "7" with players 1, 3 and 5 is gone. A seat with a null ID also
	/// counts as gone and is cleared again. Each gone seat has its five properties set to null, and
	/// the room is reopened.
	/// </summary>
	public void CleanUpRoomProperties()
	{
		for (int i = 0; i < 4; i++)
		{
			bool isGone = true;
			int j = 0;
			while (j < PhotonNetwork.playerList.Length && isGone)
			{
				if (PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[i]] != null)
				{
					if (PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[i]].ToString() == PhotonNetwork.playerList[j].ID.ToString())
					{
						isGone = false;
					}
				}
				j++;
			}
			if (isGone)
			{
				var playersIDsHash = new ExitGames.Client.Photon.Hashtable();
				playersIDsHash.Add(RoomProperty.PlayersIDs[i], null);
				playersIDsHash.Add(RoomProperty.Players[i], null);
				playersIDsHash.Add(RoomProperty.PlayersIcons[i], null);
				playersIDsHash.Add(RoomProperty.PlayersPremStates[i], null);
				playersIDsHash.Add(RoomProperty.PlayersRanks[i], null);
				PhotonNetwork.room.SetCustomProperties(playersIDsHash);
				PhotonNetwork.room.open = true;
			}
		}
	}

	public void Disconnect ()
	{
		if (!PhotonNetwork.connected)
			return;
		PhotonNetwork.Disconnect ();
	}

	/// <summary>
	/// The returned flag is a value copy taken at call time, so changes made after the coroutine
	/// starts have no effect on it. It is checked after 10 seconds.
	/// </summary>
	IEnumerator DisconnectAfterDelay(PhotonPlayer player, bool returned)
	{
		yield return new WaitForSeconds(10);

		if (!returned)
			PhotonNetwork.CloseConnection(player);
	}

	/// <summary>
	/// When the cached master left before the game started and this client is now master, it clears
	/// the seats of departed players and re-caches the master ID. Unlike CleanUpRoomProperties,
	/// this scan does not reopen the room. Every client then reports the departure to the
	/// controller. Only the master logs analytics.
	/// </summary>
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if (player.ID == cachedMasterId && PhotonNetwork.isMasterClient && !gameStarted)
		{
			for (int i = 0; i < 4; i++)
			{
				bool isGone = true;
				int j = 0;
				while (j < PhotonNetwork.playerList.Length && isGone)
				{
					if (PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[i]] != null)
					{
						if (PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[i]].ToString() == PhotonNetwork.playerList[j].ID.ToString())
						{
							isGone = false;
						}
					}
					j++;
				}
				if (isGone)
				{
					Debug.Log("im removing for index: "+i+" with position number "+ PhotonNetwork.room.customProperties["TeamPosition"]);
					var playersIDsHash = new ExitGames.Client.Photon.Hashtable();
					playersIDsHash.Add(RoomProperty.PlayersIDs[i], null);
					playersIDsHash.Add(RoomProperty.Players[i], null);
					playersIDsHash.Add(RoomProperty.PlayersIcons[i], null);
					playersIDsHash.Add(RoomProperty.PlayersPremStates[i], null);
					playersIDsHash.Add(RoomProperty.PlayersRanks[i], null);
					PhotonNetwork.room.SetCustomProperties(playersIDsHash);
				}
			}
			
			// Caching the new master ID lets a later departure of this master be detected the same
			// way.
			cachedMasterId = PhotonNetwork.masterClient.ID;
		}
		GameNetworkController.networkInstance.PlayerLeftGame(player.ID);
		if (PhotonNetwork.isMasterClient)
			GlobalGameObject.game.analyticsManager.PlayerDisconnected(GlobalGameObject.game.skillLevel);
		StartCoroutine(GameNetworkController.networkInstance.ClearRoomPosition());
		CheckRoomVisibleOpen();
	}

	/// <summary>
	/// A new master whose ID is missing from the controller's ids list is treated as kicked. Each
	/// client then asks GetNewMasterId for a replacement, and only the client whose own ID is
	/// returned claims the master role.
	/// </summary>
	void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		Debug.Log("Master disconnected");
		if (newMasterClient.ID == PhotonNetwork.player.ID)
		{
			Debug.Log("I'm the new master");
			if (!gameStarted)
				StartCoroutine(ForceStartAfterWaitng(10));
		}
		else if (!GameNetworkController.networkInstance.ids.Contains(newMasterClient.ID))
		{
			Debug.Log("new master is kicked");
			int newId = GameNetworkController.networkInstance.GetNewMasterId(newMasterClient.ID);
			if (newId == PhotonNetwork.player.ID)
			{
				PhotonNetwork.SetMasterClient(PhotonNetwork.player);
				Debug.Log("I'm the new master");
			}
		}

	}

	/// <summary>
	/// Ignored in offline games. After the player dismisses the message, the client reconnects only
	/// if DCTime is less than 30 seconds old. A missing or older timestamp falls to
	/// FailedToReconnect.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		if (!GlobalGameObject.game.networkGame)
			return;


		StopCoroutine("StartWithBots");
		GlobalGameObject.game.ShowMessage("Disconnected from server", () =>
		{
			if (PlayerPrefs.HasKey("DCTime"))
			{
				// DCTime is read as local time in the format yyyyMMddHHmmss, and ParseExact throws
				// on any other format. A timestamp 20 s old reconnects, while one 45 s old does
				// not.
				DateTime oldDate = DateTime.ParseExact(PlayerPrefs.GetString("DCTime"), "yyyyMMddHHmmss", null);
				double seconds = (DateTime.Now - oldDate).TotalSeconds;
				if (seconds < 30)
				{
					PhotonNetwork.Reconnect();
				}
				else
				{
					FailedToReconnect();

				}
			}
			else
				FailedToReconnect();
		});
	}


	/// <summary>
	/// Has an effect only outside a room: it shows the message and then loads LoadingScene.
	/// </summary>
	void FailedToReconnect()
	{
		if (!PhotonNetwork.inRoom)
			GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لم نتمكن من إعادتك إلى الجلسة ... يرجى التأكد من جودة الاتصال!"), () =>
			{
				GlobalGameObject.game.LoadScene("LoadingScene");
			});
	}

	void OnConnectedToPhoton()
	{
		PhotonNetwork.JoinLobby(GameLobby);
	}

	/// <summary>
	/// Returns early when the player pressed Leave or cancelled a rematch. A DCTime less than 30 s
	/// old returns the player to the room. Any other case loads LoadingScene.
	/// </summary>
	void OnJoinedLobby()
	{
		if (GlobalGameObject.game.LeaveBtn || GlobalGameObject.game.cancelRematch)
		{
			return;
		}

		if (PlayerPrefs.HasKey("DCTime"))
		{
			DateTime oldDate = DateTime.ParseExact(PlayerPrefs.GetString("DCTime"), "yyyyMMddHHmmss", null);
			double seconds = (DateTime.Now - oldDate).TotalSeconds;
			if (seconds < 30)
			{
				GlobalGameObject.game.promptedForRoomReturn = true;
				// Overwriting DCTime with DateTime.MinValue makes the next check see a huge
				// elapsed time, so the same disconnect cannot trigger a second return.
				PlayerPrefs.SetString("DCTime", DateTime.MinValue.ToString("yyyyMMddHHmmss"));
				DebugConsole.Log("Returning room from network manager", "warning");
				GlobalGameObject.game.ReturnToRoom();
				return;
			}
		}
		GlobalGameObject.game.LoadScene("LoadingScene");
	}


	void OnJoinedRoom()
	{
	}


	/// <summary>
	/// A join may fill the fourth seat, and CheckRoomVisibleOpen then closes the room when run on
	/// the master.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		CheckRoomVisibleOpen();
	}

	/// <summary>
	/// Waits 0.2 s, then reads the joiner's 1-based TeamPosition. A non-int value or one outside 1
	/// to 4 stops the coroutine. If the seat holds a different ID, the joiner takes the seat, and
	/// the previous occupant moves to the first seat with a null name. For example, TeamPosition 3
	/// maps to index 2, and a displaced player sent to index 0 gets TeamPosition 1.
	/// </summary>
	IEnumerator AdjustPlayerPos(PhotonPlayer player)
	{
		yield return new WaitForSeconds(0.2f);
		object teamPosition = player.customProperties["TeamPosition"];
		if (!(teamPosition is int))
			yield break;
		int seatIndex = (int)teamPosition - 1;
		if (seatIndex < 0 || seatIndex >= 4)
			yield break;
		int oldId = GameNetworkController.networkInstance.MyIDs[seatIndex];

		if (oldId != player.ID)
		{
			var playersIDsHash = new ExitGames.Client.Photon.Hashtable();
			playersIDsHash.Add(RoomProperty.PlayersIDs[seatIndex], player.ID.ToString());
			playersIDsHash.Add(RoomProperty.Players[seatIndex], player.customProperties["name"].ToString());
			playersIDsHash.Add(RoomProperty.PlayersIcons[seatIndex], "avatar" + player.customProperties["avatarIndex"]);
			playersIDsHash.Add(RoomProperty.PlayersPremStates[seatIndex], (bool)player.customProperties["goldUser"]);
			playersIDsHash.Add(RoomProperty.PlayersRanks[seatIndex], (int)player.customProperties["elo"]);
			PhotonNetwork.room.SetCustomProperties(playersIDsHash);

			GameNetworkController.networkInstance.MyIDs[seatIndex] = player.ID;



			PhotonPlayer oldPlayer = GameNetworkController.networkInstance.GetPhotonPlayerById(oldId);
			int newPos = -1;
			for (int i = 0; i < 4 && newPos < 0; i++)
			{
				if (PhotonNetwork.room.customProperties[RoomProperty.Players[i]] == null)
				{
					newPos = i;
				}
			}
			if (oldPlayer != null && newPos >= 0)
			{
				var oldPlayerHash = new ExitGames.Client.Photon.Hashtable();
				oldPlayerHash.Add(RoomProperty.PlayersIDs[newPos], oldPlayer.ID.ToString());
				oldPlayerHash.Add(RoomProperty.Players[newPos], oldPlayer.customProperties["name"].ToString());
				oldPlayerHash.Add(RoomProperty.PlayersIcons[newPos], "avatar" + oldPlayer.customProperties["avatarIndex"]);
				oldPlayerHash.Add(RoomProperty.PlayersPremStates[newPos], (bool)oldPlayer.customProperties["goldUser"]);
				oldPlayerHash.Add(RoomProperty.PlayersRanks[newPos], (int)oldPlayer.customProperties["elo"]);
				PhotonNetwork.room.SetCustomProperties(oldPlayerHash);

				var playerPosHash = new ExitGames.Client.Photon.Hashtable();
				playerPosHash.Add("TeamPosition", newPos + 1);
				oldPlayer.SetCustomProperties(playerPosHash);

				GameNetworkController.networkInstance.MyIDs[(int)oldPlayer.customProperties["TeamPosition"] - 1] = oldPlayer.ID;
			}

			// Clears the seats of departed players and reopens the room, then every client
			// rebuilds its player and ID arrays.
			CleanUpRoomProperties();

			pv.RPC("UpdateNetworkPlayers", PhotonTargets.All);
		}
	}
	/// <summary>
	/// Sent by the master to a late joiner with the value 8, which puts that client on the
	/// waiting-for-round screen.
	/// </summary>
	[PunRPC]
	void SetGameStarted(int tricksRemaining)
	{
		numTricksRemaining = tricksRemaining;
		networkNGUI.WaitingForRound();
	}

	[PunRPC]
	void UpdateNetworkPlayers()
	{
		GameNetworkController.networkInstance.FillNetworkPlayersArray();
		GameNetworkController.networkInstance.FillMyIDsArray();
	}

	/// <summary>
	/// Runs only on clients not yet in the running game. It shows the trick count on the Dots
	/// label. At 0 it hides the dots and shows the preparing message. This handler never changes
	/// numTricksRemaining.
	/// </summary>
	[PunRPC]
	void UpdateRemainingTricks(int tricks)
	{
		if (!GameNetworkController.networkInstance.joinedGame)
		{
			if (numTricksRemaining == 8)
			{
				networkNGUI.WaitingForRound();
			}
			GameObject.Find("WaitingMidGame").transform.Find("Dots").GetComponent<UILabel>().text = tricks.ToString();
			if (tricks == 0)
			{
				GameObject.Find("WaitingMidGame").transform.Find("Dots").gameObject.SetActive(false);
				GameObject.Find("WaitingMidGame").GetComponent<UILabel>().text = ArabicFixer.Fix("جاري التحضير للجولة الجديدة!");
			}
		}
	}

	/// <summary>
	/// Receivers add the sender to PlayersInGameScene only before the game starts, and every
	/// receiver refreshes its arrays. The master closes the room at 4 players. Once the game has
	/// started, the master brings a joiner up to date and seats them, provided fewer than 5 players
	/// are present.
	/// </summary>
	[PunRPC]
	void NotifyOtherPlayersImConnected(PhotonPlayer player)
	{
		if (!gameStarted)
			PlayersInGameScene.Add(player);

		Debug.Log("JOINED LATE GAME");
		GameNetworkController.networkInstance.FillNetworkPlayersArray();
		GameNetworkController.networkInstance.FillMyIDsArray();

		if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length == 4)
			PhotonNetwork.room.open = false;
		if (gameStarted)
		{
			Debug.Log("JOINED LATE GAME and GAME STARTED");
			if (PhotonNetwork.playerList.Length < 5 && PhotonNetwork.isMasterClient)
			{
				pv.RPC("UpdateNetworkPlayers", player);
				pv.RPC("SetGameStarted", player, 8);
				StartCoroutine(AdjustPlayerPos(player));
			}
		}
	}

    /// <summary>
    /// Only the master changes the flag: the room is open unless it holds exactly 4 players.
    /// Outside a room the method only logs.
    /// </summary>
    public void CheckRoomVisibleOpen()
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.Log("I can't do CheckRoomVisibleOpen because im ouside a room");
			return;
		}

		if (PhotonNetwork.isMasterClient)
		{
			PhotonNetwork.room.open = PhotonNetwork.playerList.Length == 4 ? false : true;
		}
	}

	/// <summary>
	/// Checks the player's current scene, not which property changed. Any property update from a
	/// player already in "gameScene", such as a HasFocus change, therefore starts another
	/// StartGameAfterDelay run.
	/// </summary>
	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		if (!PhotonNetwork.isMasterClient || GlobalGameObject.game.isPlayNowGame)
			return;
		if (((PhotonPlayer)playerAndUpdatedProps[0]).customProperties["currentScene"].ToString() == "gameScene")
		{
			StartCoroutine("StartGameAfterDelay");
		}
	}



	bool allReady = false;

    public List<PhotonPlayer> PlayersInGameScene;
    public bool returned = false;

    /// <summary>
    /// In network games, fades the reconnecting overlay in over 0.15 s while the internet is
    /// unreachable and fades it out once reachability returns. Debug builds also react to the N, D,
    /// P, O and S keys.
    /// </summary>
    void Update()
	{
		if (GlobalGameObject.game.networkGame)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				if (!noConnectionPopupVisible)
				{
					TweenAlpha.Begin(reconnecting, 0.15f, 1);
					noConnectionPopupVisible = true;
				}
			}
			else
			{
				if (noConnectionPopupVisible)
				{
					TweenAlpha.Begin(reconnecting, 0.15f, 0);
					noConnectionPopupVisible = false;
				}
			}
		}


		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.N))
		{
			Debug.Log("THERE ARE " + PhotonNetwork.playerList.Length + " PLAYERS IN THE GAME!!!!!");
			Debug.LogError((string)PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[1]]);
		}
		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.D))
			PhotonNetwork.Disconnect();
		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.P))
		{
			Debug.Log("Current player ID: " + PhotonNetwork.player.ID);
			Debug.Log("Position Index For this player is " + PhotonNetwork.player.customProperties["TeamPosition"].ToString() + "/4");
		}
		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.O))
		{
			foreach (PhotonPlayer p in GlobalGameObject.game.networkPlayers)
			{
				Debug.Log("Current players in networkPlayers ID: " + p.ID);
			}
		}
		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.S))
		{
			foreach (PhotonPlayer p in PhotonNetwork.playerList)
			{
				// Hands the master role to the first other player who is listed in the
				// controller's ids and is not already master.
				if (p.ID != PhotonNetwork.player.ID && GameNetworkController.networkInstance.ids.Contains(p.ID) && p.ID != PhotonNetwork.masterClient.ID)
				{
					PhotonNetwork.SetMasterClient(p);
					Debug.LogError("New Master ID: " + p.ID);
					break;
				}
			}
		}
	}

	/// <summary>
	/// On resume, a client that is out of its room or disconnected shows a message and returns to
	/// LoadingScene, unless a rematch was cancelled.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (!GlobalGameObject.game.networkGame)
			return;

		if (!paused)
		{
			if (!PhotonNetwork.inRoom || !PhotonNetwork.connected)
			{
				if (!GlobalGameObject.game.cancelRematch)
					GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("انقطع الاتصال!"), () =>
					{
						GlobalGameObject.game.LoadScene("LoadingScene");
					});
			}
		}
	}

    public GameObject[] rematchTimerObject;
	/// <summary>
	/// Sets cancelRematch, which OnJoinedLobby and OnApplicationPause check. It then hides every
	/// rematch timer object and, in network games, leaves the room.
	/// </summary>
	public void CancelRematch()
	{
		GlobalGameObject.game.cancelRematch = true;
		for (int i = 0; i < rematchTimerObject.Length; i++)
		{
			rematchTimerObject[i].SetActive(false);
		}

		if (GlobalGameObject.game.networkGame)
			PhotonNetwork.LeaveRoom(true);
	}
}
