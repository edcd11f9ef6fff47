/*
 * Drives the online rooms menu on top of Photon PUN. It gates entry on connectivity and lobby
 * state, lists lobby rooms into two NGUI grids (all rooms and rooms with a free seat), and creates
 * or joins rooms. Inside a room it manages four seats and the countdown to the game scene. Seats
 * live in room custom properties under the per-slot keys of RoomProperty, indexed 0 to 3, while
 * team positions are 1-based, hence the frequent "- 1". The master client decides seat moves
 * through RPCs, and PUN callbacks keep the UI and the shared properties in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RoomsManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference assigned in Awake. Every scene load that runs Awake replaces it with the
    /// newest instance.
    /// </summary>
    public static RoomsManager Instance;
    /// <summary>
    /// Used only to show its reconnectionPopup when offline play is flagged but the internet is
    /// reachable.
    /// </summary>
    public NGUIMainBehaviour ngui;
    #region Rooms Screens Variables
    /// <summary>
    /// Number of rooms per listing page. Listing loops stop at (page + 1) * maxPageItemsNumber
    /// rooms, so with 1 the first page holds one room and each page step adds one more.
    /// </summary>
    [SerializeField]
    private int maxPageItemsNumber = 1;
    [SerializeField]
    AudioClip roomsTrack;
    // Rooms screens
    public GameObject RoomsPanel;
    [SerializeField] GameObject MainMenuPanel;
    [SerializeField] UIPanel NewRoomPanel, RoomsListPanel, RoomInsidePanel, EnterRoomPasswordPanel, FailurePopupPanel,
        GoldenUsersWarningPopupPanel, ConfirmGoToStorePopupPanel, ConfirmExitRoomPopupPanel, ConfirmExitRoomToMainPopupPanel, ConfirmKickPlayerPopupPanel;
    [SerializeField] UIGrid roomsListGrid;
    [SerializeField] UIGrid joinableRoomsListGrid;
    [SerializeField] GameObject roomItemPrefab;
    [SerializeField] Transform tDragIndicator;
    [SerializeField] TweenAlpha loadingWord;
    [SerializeField] Transform SearchRoomMark, SearchJoinableRoomMark;
    [SerializeField] UIToggle joinableToggle;
    /// <summary>
    /// Assigned true here and read nowhere in this class.
    /// </summary>
    bool CanEnableDisconnectMessage = true;

    // Inside room
    List<string> LastRooms = new List<string>();
    [SerializeField] UIInput roomsNameInput;
    [SerializeField] UIInput[] roomsPasswordInput;
    [SerializeField] UIToggle[] TimerOptions;
    [SerializeField] UIToggle[] PlaySystemOptions;
    [SerializeField] UIToggle[] RoomTypeOptions;
    [SerializeField] UIToggle PremPeopleOption;
    [SerializeField] GameObject notPremiumUserNote, PremiumRoomObjects, FreeRoomObjects;
    [SerializeField] UIInput enterPassword;
    [SerializeField] UILabel passwordWrong, failureMsg, failureTitle;

    [SerializeField] GameObject[] InsideRoomDetails;
    [SerializeField] Transform startGameButton, inviteFriendButton;
    [SerializeField] UI_PlayerInsideRoomItem[] playersItems;
    [SerializeField] UIButton CancelButton;
    [SerializeField] GameObject GameStartingNote;

    [SerializeField] UISprite RankSprit;

    string lastJoinedRoom;

    /// <summary>
    /// Local seat: -1 when not seated, 1 to 4 for a seat, and 0 briefly while OnJoinedRoom searches
    /// for a free seat on an invite and finds none. Slot lookups subtract 1 from it.
    /// </summary>
    int cashedTeamPosition = -1;
    /// <summary>
    /// Room whose password popup is open. TryRoomPasswordThenJoin needs it, and
    /// InitJoiningAfterDelay clears it when closing the popup.
    /// </summary>
    RoomInfo cashedRoomInfo = null;
    /// <summary>
    /// Filled by PositionPlayersInArray with one entry per seat; a null entry means the seat has no
    /// networked player.
    /// </summary>
    PhotonPlayer[] players;
    #endregion

    [HideInInspector]
    public PhotonView pv;

    /// <summary>
    /// NGUI centering helpers for the two grids. PressNext, PressPrev, the search scroll and Update
    /// move the visible page by centering on a child index.
    /// </summary>
    UICenterOnChild centerOnChildComp_allRooms, centerOnChildComp_joinableRooms;
    private bool updateGrid;

    /// <summary>
    /// Room name to list item, one map per grid. ListCurrentRooms and the search coroutines use
    /// these to update an existing item instead of creating a duplicate; Dictionary.Add would throw
    /// on a repeated name.
    /// </summary>
    Dictionary<string, GameObject> AllRoomsDictionary, JoinableRoomsDictionary;
    /// <summary>
    /// Page counters for the two grids, raised by PressNext, LoadNextPage and ScrollToFoundRoom.
    /// The grid page counters are only reset in Awake.
    /// </summary>
    int pageIndex, joinablePageIndex, currentGridPage, joinableCurrentGridPage;
    /// <summary>
    /// canLoadNextPage is a 3-second cooldown for drag paging. isSearchingNow makes
    /// OnReceivedRoomListUpdate skip relisting while a search coroutine runs.
    /// </summary>
    bool canLoadNextPage, isSearchingNow;

    //Call At Menu Scene Load
    void Awake()
    {
        // The object disables itself straight away. DelayedOpenRoomsPanel re-enables it, which
        // fires OnEnable and the invite check.
        Instance = this;
        gameObject.SetActive(false);

        cashedTeamPosition = -1;
        cashedRoomInfo = null;
        AllRoomsDictionary = new Dictionary<string, GameObject>();
        JoinableRoomsDictionary = new Dictionary<string, GameObject>();
        LastRooms = new List<string>();
        canLoadNextPage = true;
        pv = GetComponent<PhotonView>();

        centerOnChildComp_allRooms = roomsListGrid.transform.GetComponent<UICenterOnChild>();
        centerOnChildComp_joinableRooms = joinableRoomsListGrid.transform.GetComponent<UICenterOnChild>();

        // Seat moves start allowed, and no move is pending (-1).
        allowPlayersChangeLocation = true;
        targetPosToChangeCashed = -1;

        currentGridPage = 0;
        joinableCurrentGridPage = 0;
    }

    void OnEnable()
    {
        Debug.Log("stated rooms");
        // Runs on every activation. A pending invite joins the invited room directly, skipping the
        // list.
        if (GlobalGameObject.game.hasInvite)
            StartCoroutine(JoinFromInvitation());
    }

    IEnumerator JoinFromInvitation()
    {
        Debug.Log("IEnumerator JoinFromInvitation()");
        // Half-second pause before joining; OnJoinedRoom then picks a seat because hasInvite is
        // still set.
        yield return new WaitForSeconds(0.5f);
        // Only exceptions thrown synchronously by JoinRoom land here. A server-side refusal
        // instead arrives in OnPhotonJoinRoomFailed.
        try
        {
            PhotonNetwork.JoinRoom(GlobalGameObject.game.invitedRoom);

        }
        catch
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            DisplayFailureMessageInArabic("الغرفة ممتلئة", "عفوا، لا يوجد مكان متاح بالغرفة الآن!");
            BackToRoomsList();
			GlobalGameObject.game.hasInvite = false;
            CancelInvoke("UpdateInsideRoomUI");
        }
    }

    /// <summary>
    /// Entry point for the rooms button. It first checks whether a disconnect was recorded less
    /// than 30 seconds ago and offers to return to that session; otherwise it opens the list when
    /// connected or shows the loading screen.
    /// </summary>
    public void OpenRoomsPanel()
    {
        
        if ( PlayerPrefs.HasKey( "DCTime" ) )
        {
            // DCTime is stored as "yyyyMMddHHmmss". For example, a value written 10 seconds ago
            // gives an elapsed time of 10, which is under 30, so the return prompt appears.
            if ((DateTime.Now - DateTime.ParseExact(PlayerPrefs.GetString("DCTime"), "yyyyMMddHHmmss", null)).TotalSeconds < 30.00 )
            {
                // Auto-dismisses the prompt a little after the 30-second window ends. At 10
                // seconds elapsed, CancelPopUp runs 32 - 10 = 22 seconds later.
                Invoke("CancelPopUp", 32 - (float)(DateTime.Now - DateTime.ParseExact(PlayerPrefs.GetString("DCTime"), "yyyyMMddHHmmss", null)).TotalSeconds);
                GlobalGameObject.game.PromptForConfirmation(
                    delegate(bool confirmed)
                    {
                        if (confirmed == true)
                        {
                            GlobalGameObject.game.fromRoomsPanel = true;
                            // Writing DateTime.MinValue in the same format makes any later
                            // elapsed-time check far above 30 seconds, so the prompt is not shown
                            // again for this disconnect.
                            PlayerPrefs.SetString("DCTime", DateTime.MinValue.ToString("yyyyMMddHHmmss"));
                            GlobalGameObject.game.ReturnToRoom ();
                        }
                        else
                        {
                            PlayerPrefs.SetString("DCTime", DateTime.MinValue.ToString("yyyyMMddHHmmss"));
                            GlobalGameObject.game.fromDC = false;
                            // Declining resets the disconnect marker the same way and continues
                            // into the normal opening path.
                            DelayedOpenRoomsPanel();
                        }
                    },
                    ArabicSupport.ArabicFixer.Fix("هل تود العودة للجلسة السابقة؟"), "نعم", "لا"
                    );
            }
            else
            {
               
                // No recent disconnect: clear the disconnect flag before opening.
                GlobalGameObject.game.fromDC = false;
                if (GlobalPhotonNetworkManager.isInternet && PhotonNetwork.connected)
                {
                    DelayedOpenRoomsPanel();
                }
                else
                {

                    NetworkLoadingBehaviour.Instance.StartLoading(true);
                }
            }
        }
        else
        {
            
            GlobalGameObject.game.fromDC = false;
            if (GlobalPhotonNetworkManager.isInternet && PhotonNetwork.connected)
            {
                DelayedOpenRoomsPanel();
            }
            else
            {

                NetworkLoadingBehaviour.Instance.StartLoading(true);
            }
        }
    }
    void CancelPopUp()
    {
        // Presses No on the confirmation popup, looked up by its instantiated object name. If the
        // popup is already gone, Find returns null and this line throws.
        GameObject.Find("ConfirmationPopup(Clone)").GetComponent<ConfirmationPopup>().No();
    }
    /// <summary>
    /// Runs a chain of early-return gates: reachability, outdated version, offline mode, manager
    /// connection, Photon connection, lobby membership. Only when all pass does it show the list
    /// and publish the local player's profile. Each failing gate shows a message or starts a
    /// reconnect or lobby join, so the player has to press again once connected.
    /// </summary>
    public void DelayedOpenRoomsPanel()
    {
        PhotonNetwork.Reconnect();
        if (Application.internetReachability == NetworkReachability.NotReachable || !GlobalPhotonNetworkManager.isInternet)
        {
            GlobalGameObject.game.ShowMessage("Can't connect, please check your connection");
            Debug.Log("Condition met at RoomsManager Script:  else if (NGUIMainBehaviour.playOffline && Application.internetReachability == NetworkReachability.NotReachable)");
            return;
           
        }
        if (GlobalGameObject.game.outdatedVersion)
        {
            GlobalGameObject.game.PromptForUpdate();
            return;
        }
        if (NGUIMainBehaviour.playOffline)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable || !GlobalPhotonNetworkManager.isInternet)
            {
                GlobalGameObject.game.ShowMessage("Can't connect, please check your connection");
                Debug.Log("Condition met at RoomsManager Script:  else if (NGUIMainBehaviour.playOffline && Application.internetReachability == NetworkReachability.NotReachable)");
                return;
            }
        }
        // Offline mode with a working connection shows the reconnection popup instead of the
        // rooms.
        if (NGUIMainBehaviour.playOffline && (Application.internetReachability != NetworkReachability.NotReachable && GlobalPhotonNetworkManager.isInternet)  )
        {
            ngui.reconnectionPopup.SetActive(true);
            Debug.Log("Condition met at RoomsManager Script:  else if(NGUIMainBehaviour.playOffline && Application.internetReachability != NetworkReachability.NotReachable)");
            return;
        }

        if (!GlobalGameObject.game.photonManager.connected)
        {
            GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"));
            Debug.Log("Condition met at RoomsManager Script:  else if (!GlobalGameObject.game.photonManager.connected || Application.internetReachability == NetworkReachability.NotReachable)");
            return;
        }
        if (!PhotonNetwork.connected)
        {
            Debug.Log("Condition met at RoomsManager Script:  else if (!PhotonNetwork.connected)");
            PhotonNetwork.Reconnect();
            GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"));
            return;
        }
        if (!PhotonNetwork.insideLobby)
        {
            Debug.Log("Condition met at RoomsManager Script:  else if (!PhotonNetwork.insideLobby))");
            // Joins the named lobby that UpdateRoomsScreen and OnJoinedLobby later check by name.
            // OnJoinedLobby lists the rooms once the join completes.
            PhotonNetwork.JoinLobby(new TypedLobby("InGameLobby", LobbyType.Default));
            GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"));
            return;
        }
            SoundManager.Play(roomsTrack, false);

            Debug.Log("Condition met at RoomsManager Script:  last else)");

            // Fades the main menu out immediately (duration 0) before the rooms panel is
            // activated.
            TweenAlpha.Begin(MainMenuPanel, 0f, 0f);
            gameObject.SetActive(true);
            RoomsPanel.SetActive(true);
            // The three screens are switched by alpha, not activation. RoomInsidePanel's alpha is
            // later read as "inside a room" by DisplayConfirmGoToStorePopup.
            RoomsListPanel.alpha = 1f;
            NewRoomPanel.alpha = 0f;
            RoomInsidePanel.alpha = 0f;
            UpdateRoomsScreen();
            GlobalGameObject.game.isPlayNowGame = false;

            // Send player's info as custom properties to the lobby
            ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
            bundle.Add("goldUser", GlobalGameObject.game.storeManager.HasPremiumPack());
            bundle.Add("currentScene", "menuScene");
            // A null TeamPosition marks the player as not seated; KickPlayer,
            // PositionPlayersInArray and the disconnect handler skip players without it.
            bundle.Add("TeamPosition", null);
            bundle.Add("name", GlobalGameObject.game.userName);
            bundle.Add("avatarIndex", GlobalGameObject.game.storeManager.AvatarIndex);

            bundle.Add("level", GlobalGameObject.game.experienceManager.Level);
            bundle.Add("lastRank", GlobalGameObject.game.profileManager.LastRank);
            bundle.Add("highestRank", GlobalGameObject.game.profileManager.HighestRank);
            bundle.Add("elo", GlobalGameObject.game.elo);
            bundle.Add("highestElo", GlobalGameObject.game.highestElo);
            bundle.Add("totalExp", GlobalGameObject.game.experienceManager.TotalExp);

            bundle.Add("money", GlobalGameObject.game.moneyManager.Money);
            bundle.Add("hardcurrency", GlobalGameObject.game.moneyManager.Hardcurrency);
            bundle.Add("noGames", GlobalGameObject.game.profileManager.NoGames);
            bundle.Add("gamesWon", GlobalGameObject.game.profileManager.GamesWon);

            // These player properties travel with the player into rooms. ChangeMyLocation later
            // reads "goldUser" and "elo" from them, so they must be set before any seat move.
            PhotonNetwork.player.SetCustomProperties(bundle);

            Debug.Log("-------setting player's avatar with " + GlobalGameObject.game.storeManager.AvatarIndex);
    }

    /// <summary>
    /// Leaves the rooms screen for the main menu. While the room's WSN flag is true it does
    /// nothing, which locks players in during the start countdown.
    /// </summary>
    public void CloseRoomsPanel()
    {
        if ( PhotonNetwork.inRoom )
        {
            if ( PhotonNetwork.room.customProperties [ "WSN" ] != null &&  (bool) PhotonNetwork.room.customProperties [ "WSN" ] )
                return;
        }
        TweenAlpha.Begin(MainMenuPanel, 1f, 1f);
        RoomsPanel.SetActive(false);
        BackToMainMenu();
        SoundManager.PlayConnection("MenuScene", false, 0);
    }

    /// <summary>
    /// Shows the create-room form in its premium or free layout. It records which layout is active
    /// in IfFreeUserCreateRoom, which CreateRoom reads to pick the password field and option
    /// toggles. Calling CreateRoom without this step leaves it null, and the "== true" checks then
    /// take the premium branch.
    /// </summary>
    public void OpenCreateNewRoomPanel()
    {
        if (GlobalGameObject.game.storeManager.HasPremiumPack())
        {
            // Premium users type the password into field 0 and free users into field 1. The change
            // handler is attached to whichever field is shown.
            EventDelegate.Add(roomsPasswordInput[0].onChange, CheckAndAutoAdjustRoomsOptions);
            IfFreeUserCreateRoom = false;
            EnablePremiumUserRoomInputs(true);
        }
        else
        {
            EventDelegate.Add(roomsPasswordInput[1].onChange, CheckAndAutoAdjustRoomsOptions);
            IfFreeUserCreateRoom = true;
            EnablePremiumUserRoomInputs(false);
        }

        RoomsListPanel.alpha = 0f;
        NewRoomPanel.alpha = 1f;
        RoomInsidePanel.alpha = 0f;
    }

    /// <summary>
    /// Builds and creates a four-seat room with the creator in seat 1. Connection failures reload
    /// the menu scene, and an invalid name stops with a popup from ValidateRoomName.
    /// </summary>
    public void CreateRoom()
    {
        if (!PhotonNetwork.insideLobby ||
            !GlobalGameObject.game.photonManager.connected ||
            Application.internetReachability == NetworkReachability.NotReachable ||
            !PhotonNetwork.connected)
        {
            PhotonNetwork.Reconnect();
            GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix(" يرجي التأكد من جودة الاتصال بالانترنتsss"));

            GlobalGameObject.game.LoadScene("MenuScene");
            return;
        }

        if (!ValidateRoomName ()) {
			return;
		}

        // Begin the loading animation first
        NetworkLoadingBehaviour.Instance.StartLoading(false);

        // Basic room options
        RoomOptions roomOptions = new RoomOptions() { isVisible = true, maxPlayers = 4, isOpen = true	 };
        roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();

        // Room keys as used in this class: GS is read as "game started" for late joining, C4 is
        // the password (an empty string means none), C5 the timer, C6 play system, C7 game type,
        // C8 required player type.
        roomOptions.customRoomProperties.Add("C3", 0);
        roomOptions.customRoomProperties.Add("GS", false);
        // The password is stored as plain text and compared by CheckRoomPassword and
        // TryRoomPasswordThenJoin against the entered text.
        roomOptions.customRoomProperties.Add("C4", IfFreeUserCreateRoom == true ? roomsPasswordInput[1].value : roomsPasswordInput[0].value);
        if (IfFreeUserCreateRoom == true)
        {
            // Normal user input
            roomOptions.customRoomProperties.Add("C6", PlaySystemOptions[2].value ? Enums.PlaySystem.free : Enums.PlaySystem.Restricted);
            roomOptions.customRoomProperties.Add("C7", RoomTypeOptions[2].value ? Enums.GameType.Ranked : Enums.GameType.Normal);
            // Timer selection: toggle 3 gives 10, else toggle 4 gives 15, else 20. The premium
            // layout uses toggles 0 and 1 the same way.
            roomOptions.customRoomProperties.Add("C5", TimerOptions[3].value ? 10 : TimerOptions[4].value ? 15 : 20);
        }
        else
        {
            // Premium user input
            roomOptions.customRoomProperties.Add("C6", PlaySystemOptions[0].value ? Enums.PlaySystem.free : Enums.PlaySystem.Restricted);
            roomOptions.customRoomProperties.Add("C7", RoomTypeOptions[0].value ? Enums.GameType.Ranked : Enums.GameType.Normal);
            roomOptions.customRoomProperties.Add("C5", TimerOptions[0].value ? 10 : TimerOptions[1].value ? 15 : 20);
        }
        // A Golden C8 makes CheckRoomPassword refuse joiners without the premium pack.
        roomOptions.customRoomProperties.Add("C8", PremPeopleOption.value == true ? Enums.PlayersType.Golden : Enums.PlayersType.Original);

        // C0 is a 32-hex-digit GUID with "_1" appended for Normal rooms and "_0" for Ranked ones,
        // for example "<guid>_0" for a ranked room.
        roomOptions.customRoomProperties.Add("C0", GenerateID() + ((Enums.GameType)roomOptions.customRoomProperties["C7"] == Enums.GameType.Normal ? "_1" : "_0"));

        // Seat 1 holds the creator's name with "Master" appended and player ID "1"; seats 2 to 4
        // start null, which the listing treats as free.
        roomOptions.customRoomProperties.Add(RoomProperty.Players[0], GlobalGameObject.game.userName + "Master");
        roomOptions.customRoomProperties.Add(RoomProperty.Players[1], null);
        roomOptions.customRoomProperties.Add(RoomProperty.Players[2], null);
        roomOptions.customRoomProperties.Add(RoomProperty.Players[3], null);


        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIcons[0], "avatar" + GlobalGameObject.game.storeManager.AvatarIndex);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIcons[1], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIcons[2], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIcons[3], null);

        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIDs[0], "1");
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIDs[1], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIDs[2], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersIDs[3], null);

        roomOptions.customRoomProperties.Add(RoomProperty.PlayersPremStates[0], GlobalGameObject.game.storeManager.HasPremiumPack());
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersPremStates[1], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersPremStates[2], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersPremStates[3], null);

        roomOptions.customRoomProperties.Add(RoomProperty.PlayersRanks[0], GlobalGameObject.game.elo);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersRanks[1], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersRanks[2], null);
        roomOptions.customRoomProperties.Add(RoomProperty.PlayersRanks[3], null);

        roomOptions.customRoomProperties.Add("RC", "--");
        roomOptions.customRoomProperties.Add("BC", "--");
        // WSN is the start-countdown lock. CallStartGame sets it true, and OnMasterClientSwitched
        // resets it to false.
        roomOptions.customRoomProperties.Add("WSN", false); //waiting since now

        // Expose the key values to the lobby (used for lobby filtering)
        roomOptions.customRoomPropertiesForLobby = new string[] {
            "C3", "C4", "C5", "C6", "C7", "C8", "GS",
            RoomProperty.Players[0], RoomProperty.Players[1], RoomProperty.Players[2], RoomProperty.Players[3],
            RoomProperty.PlayersIcons[0], RoomProperty.PlayersIcons[1], RoomProperty.PlayersIcons[2], RoomProperty.PlayersIcons[3],
            RoomProperty.PlayersIDs[0], RoomProperty.PlayersIDs[1], RoomProperty.PlayersIDs[2], RoomProperty.PlayersIDs[3],
            RoomProperty.PlayersPremStates[0], RoomProperty.PlayersPremStates[1], RoomProperty.PlayersPremStates[2], RoomProperty.PlayersPremStates[3],
            RoomProperty.PlayersRanks[0], RoomProperty.PlayersRanks[1], RoomProperty.PlayersRanks[2], RoomProperty.PlayersRanks[3], "RC", "BC"
        };

        // Create room
        PhotonNetwork.CreateRoom(ArabicSupport.ArabicFixer.Fix(roomsNameInput.value.Trim()), roomOptions, TypedLobby.Default);
        // The creator takes seat 1, matching the properties written into slot index 0 above.
        cashedTeamPosition = 1;
    }
    /// <summary>
    /// Stores the target seat item and opens the confirmation popup. ConfirmKickPlayer or
    /// DismissKickPlayer then consumes or clears the stored item.
    /// </summary>
    public void RequestKickPlayer(UI_PlayerInsideRoomItem playerToBeKicked)
    {
        ConfirmKickPlayerPopupPanel.alpha = 1f;
        ConfirmKickPlayerPopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
        cashedKickPlayer = playerToBeKicked;
    }
    private UI_PlayerInsideRoomItem cashedKickPlayer = null;
    /// <summary>
    /// Kicks only if an item is stored, then clears it either way, so a double confirm kicks once.
    /// </summary>
    public void ConfirmKickPlayer()
    {
        if (cashedKickPlayer)
            cashedKickPlayer.KickPlayer();

        cashedKickPlayer = null;
    }
    public void DismissKickPlayer()
    {
        cashedKickPlayer = null;
    }

    // Public method triggered when kicking a player in room
    public void KickPlayer(int playerPos)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        PhotonPlayer p = null;
        for (int i = 0; p == null && i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].customProperties["TeamPosition"] != null && (int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] == playerPos)
                p = PhotonNetwork.playerList[i];

        }
        if (p != null)
        {
            PhotonNetwork.CloseConnection(p);
        }
    }

    // Public method called when player presses exit room button
    public void RequestRoomExit()
    {
        ConfirmExitRoomPopupPanel.alpha = 1f;
        ConfirmExitRoomPopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
    }

    /// <summary>
    /// Inside a room it asks for confirmation (unless the start countdown is running); outside a
    /// room it closes the panel right away.
    /// </summary>
    public void RequestRoomExitToMainMenu()
    {
        if (PhotonNetwork.inRoom)
            if (PhotonNetwork.room.customProperties["WSN"] != null && (bool)PhotonNetwork.room.customProperties["WSN"])
                return;
        if (PhotonNetwork.inRoom)
        {
            ConfirmExitRoomToMainPopupPanel.alpha = 1f;
            ConfirmExitRoomToMainPopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
        }
        else
        {

            CloseRoomsPanel();
        }
    }

    // Public method called to back out from room and go back to rooms list
    public void BackToRoomsList()
    {
        if (PhotonNetwork.inRoom)
            if (PhotonNetwork.room.customProperties["WSN"] != null && (bool)PhotonNetwork.room.customProperties["WSN"])
                return;
        RoomsListPanel.alpha = 1f;
        RoomInsidePanel.alpha = 0f;
        NewRoomPanel.alpha = 0f;
        JoinRoomsLobby();
        cashedTeamPosition = -1;
    }

    /// <summary>
    /// Handles a seat click in a listed room. It refuses premium-only rooms to non-premium users
    /// and seats already filled in the lobby data. Otherwise it stores positionIndex (1 to 4) as
    /// the wanted seat and either opens the password popup or joins directly. The seat is only
    /// claimed later, in InitJoiningAfterDelay, after the room is joined.
    /// </summary>
    public void CheckRoomPassword(RoomInfo info, int positionIndex)
    {
        // Check if the desired room is premium and the player has no premium inside
        if ((int)info.customProperties["C8"] == (int)Enums.PlayersType.Golden && GlobalGameObject.game.storeManager.HasPremiumPack() == false)
        {
            DisplayFailureMessageInArabic("خطأ في دخول الغرفة!", "لابد أن تكون مشترك ذهبي لكي تتمكن من دخول هذه الغرفة");
            return;
        }

        // Check if this required team position is available in the room
        if (info.customProperties[RoomProperty.Players[positionIndex - 1]] != null)
        {
            DisplayFailureMessageInArabic("هذا المكان غير متاح حاليا بالغرفة!", "من فضلك اختر مكان آخر خالي أو انشأ غرفة جديدة");
            return;
        }

        // Cash the target team position to be saved in custom properties
        cashedTeamPosition = positionIndex;

        Debug.Log("el passss " + info.customProperties["C4"].ToString());
        // A room counts as password-protected when C4 is non-empty.
        if (info.customProperties["C4"].ToString() != string.Empty)
        {
            Debug.Log("it has a password");
            EnterRoomPasswordPanel.alpha = 1f;
            EnterRoomPasswordPanel.transform.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
            cashedRoomInfo = info;
            enterPassword.Clear();

        }
        else
        {
            JoinTheRoom(info);
        }
    }
    /// <summary>
    /// Compares the typed text with the stored password. A match on a visible room joins at once; a
    /// hidden room, as set while a start countdown runs, is retried every second until it is
    /// visible again.
    /// </summary>
    public void TryRoomPasswordThenJoin(string passwordInput)
    {
        passwordWrong.enabled = false;
        if (cashedRoomInfo == null)
        {
            Debug.Log("Error joining room with password: cashed room info is null");
            return;
        }
        if (cashedRoomInfo.customProperties["C4"].ToString() == passwordInput)
        {
            if (cashedRoomInfo.visible)
                JoinTheRoom(cashedRoomInfo);
            else
                StartCoroutine(TryJoinRoomAfterDelay(cashedRoomInfo));
        }
        else
        {
            passwordWrong.enabled = true;
        }
    }

    /// <summary>
    /// Checks visibility once per second and restarts itself until the room is visible; there is no
    /// retry limit.
    /// </summary>
    IEnumerator TryJoinRoomAfterDelay(RoomInfo roomInfo)
    {
        yield return new WaitForSeconds(1f);
        if (roomInfo.visible)
            JoinTheRoom(roomInfo);
        else
            StartCoroutine(TryJoinRoomAfterDelay(roomInfo));
    }

    /// <summary>
    /// Closing the password popup also forgets the chosen seat.
    /// </summary>
    public void CancelEnterPassword()
    {
        EnterRoomPasswordPanel.transform.GetComponentInChildren<UI_popupAnimControl>().AnimateClose(null, EnterRoomPasswordPanel, false);
        cashedTeamPosition = -1;
    }

    /// <summary>
    /// Opens the premium-people warning and forces that option on, unless every option is at its
    /// default: no password and play system, room type and timer toggles 1 all selected.
    /// </summary>
    public void WarnPlayerAboutPremiumOption()
    {
        if (roomsPasswordInput[0].value.Length == 0 && PlaySystemOptions[1].value && RoomTypeOptions[1].value && TimerOptions[1].value)
            return;
        GoldenUsersWarningPopupPanel.alpha = 1f;
        GoldenUsersWarningPopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
        PremPeopleOption.Set(true);
    }

    // Mark the room as waiting to start so the joined players get notified through custom properties
    public void CallStartGame()
    {
        NetworkLoadingBehaviour.Instance.StartLoading(false);

        ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
        bundle.Add("WSN", true);
        GlobalGameObject.game.analyticsManager.PlayOnline();
        PhotonNetwork.room.SetCustomProperties(bundle);

    }

    /// <summary>
    /// Asks the master to move this player from cashedTeamPosition to newLocation. The loading
    /// screen stays until OnPhotonPlayerPropertiesChanged reports the new seat or
    /// NotAbleToChangeLocation answers.
    /// </summary>
    public void RequestChangingLocation(int newLocation)
    {
        targetPosToChangeCashed = newLocation;
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        pv.RPC("ChangeMyLocation", PhotonTargets.MasterClient, newLocation, cashedTeamPosition, PhotonNetwork.player);
    }

    /// <summary>
    /// Advances the visible grid by a step that shrinks near the end. It does nothing for short
    /// lists (fewer than 6 children and fewer than 4 rooms). When the step would pass the last
    /// usable child it loads another page if more rooms exist.
    /// </summary>
    public void PressNext()
    {
        if (joinableToggle.value)
        {
            if (joinableRoomsListGrid.GetChildList().Count < 6 && PhotonNetwork.GetRoomList().Length < 4)
                return;

            centerOnChildComp_joinableRooms.Recenter();
            // Items after the centered one. Example: 12 children with child 3 centered gives
            // remaining 8, so the step is 6 and newIndex is 9; since 9 < 10 the grid centers on
            // child 9.
            int remaining = (joinableRoomsListGrid.GetChildList().Count - 1 - joinableRoomsListGrid.GetIndex(centerOnChildComp_joinableRooms.centeredObject.transform));
            int newIndex = joinableRoomsListGrid.GetIndex(centerOnChildComp_joinableRooms.centeredObject.transform) + (remaining < 6 ? 2 : remaining < 8 ? 4 : 6);

            // new index depends on how many items remains in the list
            if (newIndex < joinableRoomsListGrid.GetChildList().Count - 2)
                centerOnChildComp_joinableRooms.CenterOn(joinableRoomsListGrid.GetChild(newIndex));
            else if (PhotonNetwork.GetRoomList().Length > (joinablePageIndex + 1) * maxPageItemsNumber)
            {

                joinablePageIndex++;
                ListCurrentRooms();

            }
        }
        else
        {
            if (roomsListGrid.GetChildList().Count < 6 && PhotonNetwork.GetRoomList().Length < 4)
                return;

            centerOnChildComp_allRooms.Recenter();
            int remaining = (roomsListGrid.GetChildList().Count - 1 - roomsListGrid.GetIndex(centerOnChildComp_allRooms.centeredObject.transform));
            int newIndex = roomsListGrid.GetIndex(centerOnChildComp_allRooms.centeredObject.transform) + (remaining < 6 ? 2 : remaining < 8 ? 4 : 6);

            // new index depends on how many items remains in the list
            if (newIndex < roomsListGrid.GetChildList().Count - 2)
                centerOnChildComp_allRooms.CenterOn(roomsListGrid.GetChild(newIndex));
            else if (PhotonNetwork.GetRoomList().Length > (pageIndex + 1) * maxPageItemsNumber)
            {
                pageIndex++;
                ListCurrentRooms();
            }
        }
    }

    /// <summary>
    /// Moves back by a step chosen from the centered index itself. Example: index 9 steps 6 to 3,
    /// index 4 steps 2 to 2, and index 3 would reach 1, which the "&gt; 1" check rejects.
    /// </summary>
    public void PressPrev()
    {
        if (joinableToggle.value)
        {
            if (joinableRoomsListGrid.GetChildList().Count < 6)
                return;

            centerOnChildComp_joinableRooms.Recenter();

            // Unlike PressNext, "remaining" here is the centered index, that is, the items before
            // it.
            int remaining = (joinableRoomsListGrid.GetIndex(centerOnChildComp_joinableRooms.centeredObject.transform));
            int newIndex = joinableRoomsListGrid.GetIndex(centerOnChildComp_joinableRooms.centeredObject.transform) - (remaining < 6 ? 2 : remaining < 8 ? 4 : 6);

            Debug.Log("indexxxx oksem bellah " + newIndex);
            // new index depends on how many items remains in the list
            if (newIndex > 1)
                centerOnChildComp_joinableRooms.CenterOn(joinableRoomsListGrid.GetChild(newIndex));
        }
        else
        {
            if (roomsListGrid.GetChildList().Count < 6)
                return;

            centerOnChildComp_allRooms.Recenter();

            int remaining = (roomsListGrid.GetIndex(centerOnChildComp_allRooms.centeredObject.transform));
            int newIndex = roomsListGrid.GetIndex(centerOnChildComp_allRooms.centeredObject.transform) - (remaining < 6 ? 2 : remaining < 8 ? 4 : 6);

            Debug.Log("indexxxx oksem bellah " + newIndex);
            // new index depends on how many items remains in the list
            if (newIndex > 1)
                centerOnChildComp_allRooms.CenterOn(roomsListGrid.GetChild(newIndex));
        }
    }

    /// <summary>
    /// Ignores an empty or single-space query, starts the search-mark animation, and runs
    /// SearchRoom by name. The isSearchingNow flag pauses automatic relisting.
    /// </summary>
    public void CallSearchRoom(string nameInput)
    {
        if (nameInput == string.Empty || nameInput == " ")
            return;

        SearchRoomMark.GetComponent<TweenPosition>().enabled = true;
        SearchRoomMark.GetComponent<TweenScale>().enabled = true;
        isSearchingNow = true;
        StartCoroutine("SearchRoom", nameInput);
    }

    /// <summary>
    /// Same as CallSearchRoom but for the joinable grid, running SearchJoinableRoom.
    /// </summary>
    public void CallSearchJoinableRoom(string nameInput)
    {
        if (nameInput == string.Empty || nameInput == " ")
            return;

        SearchJoinableRoomMark.GetComponent<TweenPosition>().enabled = true;
        SearchJoinableRoomMark.GetComponent<TweenScale>().enabled = true;
        isSearchingNow = true;
        StartCoroutine("SearchJoinableRoom", nameInput);
    }

    /// <summary>
    /// Centers child 2 of the visible grid when it has at least 6 children. Index 2 is also where
    /// PressPrev stops.
    /// </summary>
    public void GoToSearchButton()
    {
        if (joinableToggle.value)
        {
            if (joinableRoomsListGrid.GetChildList().Count < 6)
                return;

            int newIndex = 2;
            Debug.Log("goiing to search room index " + newIndex);
            if (newIndex > 1)
                centerOnChildComp_joinableRooms.CenterOn(joinableRoomsListGrid.GetChild(newIndex));
        }
        else
        {
            if (roomsListGrid.GetChildList().Count < 6)
                return;

            int newIndex = 2;
            Debug.Log("goiing to search room index " + newIndex);
            if (newIndex > 1)
                centerOnChildComp_allRooms.CenterOn(roomsListGrid.GetChild(newIndex));
        }
    }

    /// <summary>
    /// Shows the grid chosen by the joinable toggle and hides the other, then triggers a
    /// repositioning window.
    /// </summary>
    public void ToggleGridsDisplay()
    {
        if (joinableToggle.value)
        {
            roomsListGrid.gameObject.SetActive(false);
            joinableRoomsListGrid.gameObject.SetActive(true);
        }
        else
        {
            roomsListGrid.gameObject.SetActive(true);
            joinableRoomsListGrid.gameObject.SetActive(false);
        }

        UpdateRoomsGrids();
    }

    #region Private Methods

    // Make sure that the user is inside the lobby and list current rooms
    private void UpdateRoomsScreen()
    {
        if (PhotonNetwork.lobby.Name == "InGameLobby")
        {
            if (joinableToggle.value)
            {
                roomsListGrid.gameObject.SetActive(false);
                joinableRoomsListGrid.gameObject.SetActive(true);
            }
            else
            {
                roomsListGrid.gameObject.SetActive(true);
                joinableRoomsListGrid.gameObject.SetActive(false);
            }
            // Cancel plus Invoke debounces: several calls within 0.3 seconds end in a single
            // ListCurrentRooms.
            CancelInvoke("ListCurrentRooms");
            Invoke("ListCurrentRooms", 0.3f);
        }
        else
        {
            Debug.Log("outta lobby ... cant update");
            PhotonNetwork.Reconnect();
            GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"));
            CloseRoomsPanel();
        }
    }

    private void JoinRoomsLobby()
    {
        GlobalGameObject.game.photonManager.GoToLobby("InGameLobby");
    }

    // BackToMainMenu
    private void BackToMainMenu()
    {
        JoinRoomsLobby();
        cashedTeamPosition = -1;
    }

    /// <summary>
    /// Keeps both grids in step with the lobby room list, within the current page window.
    /// </summary>
    void ListCurrentRooms()
    {
        // Check and update current grid pages
        if (PhotonNetwork.insideLobby)
        {
            // First fill. Each room up to the page limit gets an item in the all-rooms grid, and a
            // second item in the joinable grid if any seat is null. For the page limit, the first
            // fill uses the page counter of the visible grid.
            if (LastRooms == null || LastRooms.Count == 0)
            {
                Debug.Log("the rooms list length is:  " + PhotonNetwork.GetRoomList().Length);
                for (int i = 0; i < PhotonNetwork.GetRoomList().Length && i < (joinableToggle.value ? (joinablePageIndex + 1) * maxPageItemsNumber : (pageIndex + 1) * maxPageItemsNumber); i++)
                {
                    RoomInfo info = PhotonNetwork.GetRoomList()[i];

                    // Instantiate all room items
                    GameObject go = Instantiate(roomItemPrefab);
                    roomsListGrid.AddChild(go.transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.position = Vector3.zero;

                    Debug.Log("the playr nameeeee " + info.customProperties[RoomProperty.Players[0]] + " and " + (info.customProperties[RoomProperty.Players[1]] == null ? "noone" : info.customProperties[RoomProperty.Players[1]]) + " and " + (info.customProperties[RoomProperty.Players[2]] == null ? "noone" : info.customProperties[RoomProperty.Players[2]]) + " and " + (info.customProperties[RoomProperty.Players[3]] == null ? "noone" : info.customProperties[RoomProperty.Players[3]]));
                    go.GetComponent<UI_RoomListItem>().SetItemData(info);

                    // LastRooms mirrors the all-rooms grid in order; the update branch below
                    // depends on that.
                    LastRooms.Add(info.name);

                    AllRoomsDictionary.Add(info.name, go);

                    if (info.customProperties[RoomProperty.Players[0]] == null || info.customProperties[RoomProperty.Players[1]] == null || info.customProperties[RoomProperty.Players[2]] == null || info.customProperties[RoomProperty.Players[3]] == null)
                    {
                        GameObject go2 = Instantiate(roomItemPrefab);
                        joinableRoomsListGrid.AddChild(go2.transform);
                        go2.transform.localScale = Vector3.one;
                        go2.transform.position = Vector3.zero;

                        go2.GetComponent<UI_RoomListItem>().SetItemData(info);
                        JoinableRoomsDictionary.Add(info.name, go2);
                    }
                }
            }
            else
            {
                Debug.Log("updating the old rooms list");

                // Rooms left at the front of the list after the update are no longer available
                int lastStaleIndex = LastRooms.Count - 1;
                // The window uses the larger of the two page counters. Rooms beyond it are not
                // visited and count as stale, so their items are removed.
                for (int i = 0; i < PhotonNetwork.GetRoomList().Length && i < (Mathf.Max(pageIndex, joinablePageIndex) + 1) * maxPageItemsNumber; i++)
                {
                    RoomInfo info = PhotonNetwork.GetRoomList()[i];
                    int index = LastRooms.IndexOf(info.name);
                    if (index >= 0)
                    {
                        LastRooms.Add(LastRooms[index]);
                        LastRooms.RemoveAt(index);
                        lastStaleIndex--;
                    }

                    if (AllRoomsDictionary.ContainsKey(info.name))
                    {
                        // update the room info
                        AllRoomsDictionary[info.name].GetComponent<UI_RoomListItem>().SetItemData(info);

                        if (JoinableRoomsDictionary.ContainsKey(info.name))
                        {
                            // update the room info
                            JoinableRoomsDictionary[info.name].GetComponent<UI_RoomListItem>().SetItemData(info);

                            // if room full, remove from joinable
                            if (info.customProperties[RoomProperty.Players[0]] != null && info.customProperties[RoomProperty.Players[1]] != null && info.customProperties[RoomProperty.Players[2]] != null && info.customProperties[RoomProperty.Players[3]] != null)
                            {
                                Destroy(JoinableRoomsDictionary[info.name]);
                                JoinableRoomsDictionary.Remove(info.name);
                            }
                        }
                        else
                        {
                            // add to joinable
                            if (info.customProperties[RoomProperty.Players[0]] == null || info.customProperties[RoomProperty.Players[1]] == null || info.customProperties[RoomProperty.Players[2]] == null || info.customProperties[RoomProperty.Players[3]] == null)
                            {
                                GameObject go2 = Instantiate(roomItemPrefab);
                                joinableRoomsListGrid.AddChild(go2.transform);
                                go2.transform.localScale = Vector3.one;
                                go2.transform.position = Vector3.zero;

                                go2.GetComponent<UI_RoomListItem>().SetItemData(info);
                                JoinableRoomsDictionary.Add(info.name, go2);
                            }
                        }
                    }
                    else
                    {
                        GameObject go = Instantiate(roomItemPrefab);
                        roomsListGrid.AddChild(go.transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.position = Vector3.zero;

                        go.GetComponent<UI_RoomListItem>().SetItemData(info);

                        // New names are appended after the stale region, so the RemoveRange below
                        // never touches them.
                        LastRooms.Add(info.name);
                        AllRoomsDictionary.Add(info.name, go);

                        if (!JoinableRoomsDictionary.ContainsKey(info.name))
                        {
                            // add to joinable
                            if (info.customProperties[RoomProperty.Players[0]] == null || info.customProperties[RoomProperty.Players[1]] == null || info.customProperties[RoomProperty.Players[2]] == null || info.customProperties[RoomProperty.Players[3]] == null)
                            {
                                GameObject go2 = Instantiate(roomItemPrefab);
                                joinableRoomsListGrid.AddChild(go2.transform);
                                go2.transform.localScale = Vector3.one;
                                go2.transform.position = Vector3.zero;

                                go2.GetComponent<UI_RoomListItem>().SetItemData(info);
                                JoinableRoomsDictionary.Add(info.name, go2);
                            }
                        }

                    }

                }

                // Destroys items for the leading stale names in both maps, then trims them from
                // LastRooms in one range.
                if (lastStaleIndex >= 0)
                {
                    for (int i = 0; i < lastStaleIndex + 1; i++)
                    {


                        if (JoinableRoomsDictionary.ContainsKey(LastRooms[i]))
                        {
                            Destroy(JoinableRoomsDictionary[LastRooms[i]]);
                            JoinableRoomsDictionary.Remove(LastRooms[i]);
                        }

                        Debug.Log("Destroying --> " + AllRoomsDictionary[LastRooms[i]]);
                        Destroy(AllRoomsDictionary[LastRooms[i]]);
                        AllRoomsDictionary.Remove(LastRooms[i]);
                    }

                    LastRooms.RemoveRange(0, lastStaleIndex + 1);
                }

            }
        }


        UpdateRoomsGrids();
        // Recenters only when more than 4 rooms exist; shorter lists are reset by Update instead.
        if (PhotonNetwork.GetRoomList().Length > 4)
            centerOnChildComp_allRooms.Recenter();
    }

    /// <summary>
    /// Opens or extends a 2-second window in which Update repositions both grids every frame. A
    /// call inside the window restarts the 2 seconds.
    /// </summary>
    void UpdateRoomsGrids()
    {
        updateGrid = true;
        CancelInvoke("StopUpdatingGrid");
        Invoke("StopUpdatingGrid", 2f);
    }

    void StopUpdatingGrid()
    {
        updateGrid = false;
    }

    private void ClearRoomsGrid()
    {
        // Starts at child 2, leaving the first two children of the grid in place.
        for (int i = 2; i < roomsListGrid.GetChildList().Count; i++)
            Destroy(roomsListGrid.transform.GetChild(i).gameObject);
    }

    private void JoinTheRoom(RoomInfo info)
    {
        // Joins only from the lobby; otherwise it returns silently and shows no loading screen.
        if (!PhotonNetwork.insideLobby)
            return;

        NetworkLoadingBehaviour.Instance.StartLoading(false);
        PhotonNetwork.JoinRoom(info.name);
    }

    /// <summary>
    /// Runs after joining: immediately for the master, staggered for others (see OnJoinedRoom). It
    /// claims the cached seat in room properties, or shows a failure and leaves if that seat was
    /// filled meanwhile. It then either enters a running game or shows the inside-room panel.
    /// </summary>
    private void InitJoiningAfterDelay()
    {
        NetworkLoadingBehaviour.Instance.EndLoading();

        // First check if the position is still available
        if (!PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties[RoomProperty.Players[cashedTeamPosition - 1]] != null)
        {
            DisplayFailureMessageInArabic("هذا المكان غير متاح حاليا بالغرفة!", "من فضلك اختر مكان آخر خالي أو انشأ غرفة جديدة");

            BackToRoomsList();
            CancelInvoke("UpdateInsideRoomUI");
            return;
        }

        if (cashedTeamPosition != -1)
        {
            // Clears the invite flag here so OnEnable won't retry the invite join.
            GlobalGameObject.game.hasInvite = false;
            ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
            bundle.Add("TeamPosition", cashedTeamPosition);
            // The TeamPosition player property is what KickPlayer, StartGame and the disconnect
            // handler use to find this player's seat.
            PhotonNetwork.player.SetCustomProperties(bundle);

            // Send player's properties
            ExitGames.Client.Photon.Hashtable bundle2 = new ExitGames.Client.Photon.Hashtable();
            // The five slot keys for the seat are written in one update, with cashedTeamPosition -
            // 1 as the slot index.
            bundle2.Add(RoomProperty.Players[cashedTeamPosition - 1], GlobalGameObject.game.userName);
            bundle2.Add(RoomProperty.PlayersIcons[cashedTeamPosition - 1], "avatar" + GlobalGameObject.game.storeManager.AvatarIndex);
            bundle2.Add(RoomProperty.PlayersIDs[cashedTeamPosition - 1], PhotonNetwork.player.ID.ToString());
            bundle2.Add(RoomProperty.PlayersPremStates[cashedTeamPosition - 1], GlobalGameObject.game.storeManager.HasPremiumPack());
            bundle2.Add(RoomProperty.PlayersRanks[cashedTeamPosition - 1], GlobalGameObject.game.elo);

            // Send the datas
            PhotonNetwork.room.SetCustomProperties(bundle2);

            // Close the room if the room is full
            if (PhotonNetwork.room.customProperties[RoomProperty.Players[0]] != null && PhotonNetwork.room.customProperties[RoomProperty.Players[1]] != null && PhotonNetwork.room.customProperties[RoomProperty.Players[2]] != null && PhotonNetwork.room.customProperties[RoomProperty.Players[3]] != null)
            {
                PhotonNetwork.room.open = false;
                Debug.Log("Closing the roooom " + PhotonNetwork.room.playerCount);
            }
        }

        // Check if the game is playing and let this player join it
        if (PhotonNetwork.room.customProperties["GS"] != null && (bool)PhotonNetwork.room.customProperties["GS"])
        {
            Debug.Log("team position in rooms ........ " + PhotonNetwork.player.customProperties["TeamPosition"]);
            GlobalGameObject.game.joinedLateGame = true;
            StartGame();
        }
        else
        {
            GlobalGameObject.game.joinedLateGame = false;
            UpdateInsideRoomUI();
            RoomsListPanel.alpha = 0f;
            RoomInsidePanel.alpha = 1f;
            NewRoomPanel.alpha = 0f;
            //Re-initialize the room chat when you join
            RoomsChatManager.Instance.ClearLastChatMessages();

            // Close the password window
            if (cashedRoomInfo != null)
            {
                EnterRoomPasswordPanel.transform.GetComponentInChildren<UI_popupAnimControl>().AnimateClose(null, EnterRoomPasswordPanel, false);
                cashedRoomInfo = null;
            }
        }
    }

    /// <summary>
    /// Redraws the room header and seats from room properties. It runs 0.5 seconds after every room
    /// property change, on master switches, and after joining.
    /// </summary>
    private void UpdateInsideRoomUI()
    {
        if (!PhotonNetwork.inRoom)
            return;

        startGameButton.gameObject.SetActive(PhotonNetwork.isMasterClient);
        inviteFriendButton.gameObject.SetActive(PhotonNetwork.isMasterClient);


        // Room details
        InsideRoomDetails[0].GetComponent<UILabel>().text = PhotonNetwork.room.name;
        // Exactly one of the two password sprites is enabled, depending on whether C4 is empty.
        InsideRoomDetails[1].transform.Find("s_passwordProtected").GetComponent<UISprite>().enabled = PhotonNetwork.room.customProperties["C4"].ToString() != string.Empty;
        InsideRoomDetails[1].transform.Find("s_notPasswordProtected").GetComponent<UISprite>().enabled = PhotonNetwork.room.customProperties["C4"].ToString() == string.Empty;
        InsideRoomDetails[2].transform.Find("l_roomTimer").GetComponent<UILabel>().text = PhotonNetwork.room.customProperties["C5"].ToString();
        InsideRoomDetails[3].transform.Find("s_ban").GetComponent<UISprite>().enabled = (Enums.PlaySystem)PhotonNetwork.room.customProperties["C6"] == Enums.PlaySystem.Restricted;
        InsideRoomDetails[4].transform.Find("s_ranked").GetComponent<UISprite>().enabled = (Enums.GameType)PhotonNetwork.room.customProperties["C7"] == Enums.GameType.Ranked;
        InsideRoomDetails[4].transform.Find("s_friendly").GetComponent<UISprite>().enabled = (Enums.GameType)PhotonNetwork.room.customProperties["C7"] != Enums.GameType.Ranked;
        InsideRoomDetails[5].GetComponent<UISprite>().enabled = (Enums.PlayersType)PhotonNetwork.room.customProperties["C8"] == Enums.PlayersType.Golden;
        UpdateGameStyleGrid(InsideRoomDetails[6].GetComponent<UIGrid>());
        // The master can always cancel. Others can cancel only while WSN is false, and they see
        // the starting note exactly when they cannot.
        CancelButton.isEnabled = PhotonNetwork.isMasterClient ? true : !(bool)PhotonNetwork.room.customProperties["WSN"];
        GameStartingNote.SetActive(PhotonNetwork.isMasterClient ? false : !CancelButton.isEnabled);

        // Update inside room positions (players)
        for (int i = 0; i < playersItems.Length; i++)
        {
            // if there's no player at cerain position
            if (PhotonNetwork.room.customProperties[RoomProperty.Players[i]] == null)
            {
                playersItems[i].SetupPlayerData(true, null, null, null, null, false);
            }
            else
            {
                // Filled seats are drawn only once the local player has a TeamPosition. The last
                // argument, which allows kicking, is false for the player's own seat and otherwise
                // true only on the master.
                if (PhotonNetwork.player.customProperties["TeamPosition"] != null)
                    playersItems[i].SetupPlayerData(
                        false,
                        PhotonNetwork.room.customProperties[RoomProperty.PlayersIDs[i]].ToString(),
                        PhotonNetwork.room.customProperties[RoomProperty.Players[i]].ToString(),
                        PhotonNetwork.room.customProperties[RoomProperty.PlayersIcons[i]].ToString(),
                        int.Parse(PhotonNetwork.room.customProperties[RoomProperty.PlayersRanks[i]].ToString()),
                        i == ((int)PhotonNetwork.player.customProperties["TeamPosition"] - 1) ? false : PhotonNetwork.isMasterClient
                    );
            }
        }
    }

    /// <summary>
    /// From child 1 onward, shows each style's "premUser" marker only when the local player lacks
    /// the premium pack.
    /// </summary>
    private void UpdateGameStyleGrid(UIGrid gameStyleGrid)
    {
        for (int i = 1; i < gameStyleGrid.GetChildList().Count; i++)
        {
            if (gameStyleGrid.GetChild(i).Find("premUser") != null)
            {
                gameStyleGrid.GetChild(i).Find("premUser").gameObject.SetActive(!GlobalGameObject.game.storeManager.HasPremiumPack());
            }
        }
    }

    // Position players in array by their team positions
    private void PositionPlayersInArray()
    {
        players = new PhotonPlayer[4];
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i] != null && PhotonNetwork.playerList[i].customProperties["TeamPosition"] != null)
                players[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1] = PhotonNetwork.playerList[i];
        }
    }

    /// <summary>
    /// Loads one more page of the all-rooms list and starts a 3-second cooldown. It uses pageIndex
    /// even when the drag came from the joinable grid.
    /// </summary>
    void LoadNextPage()
    {
        if (PhotonNetwork.GetRoomList().Length > (pageIndex + 1) * maxPageItemsNumber)
        {
            pageIndex++;
            ListCurrentRooms();
            loadingWord.Toggle();
            Invoke("EndDelayForNextPageLoad", 3f);
            canLoadNextPage = false;
        }
    }

    void EndDelayForNextPageLoad()
    {
        canLoadNextPage = true;
    }

    #region Search Room

    /// <summary>
    /// Waits 1.5 seconds, then looks for a room named exactly the trimmed and fixed query. It adds
    /// an item if the room is not listed yet and scrolls to it; otherwise it shows a not-found
    /// popup. The search mark is reset and relisting resumes either way.
    /// </summary>
    IEnumerator SearchRoom(string roomNameText)
    {
        yield return new WaitForSeconds(1.5f);
        if (PhotonNetwork.insideLobby)
        {
            GameObject go;
            RoomInfo info;

            bool roomFound = false;
            for (int i = 0; i < PhotonNetwork.GetRoomList().Length && !roomFound; i++)
            {
                info = PhotonNetwork.GetRoomList()[i];
                if (info.name == ArabicSupport.ArabicFixer.Fix(roomNameText.Trim()))
                {
                    roomFound = true;
                    if (AllRoomsDictionary.ContainsKey(info.name))
                    {
                        // update the room info
                        AllRoomsDictionary[info.name].GetComponent<UI_RoomListItem>().SetItemData(info);
                    }
                    else
                    {
                        // Instantiate all room items
                        go = Instantiate(roomItemPrefab);
                        roomsListGrid.AddChild(go.transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.position = Vector3.zero;
                        go.GetComponent<UI_RoomListItem>().SetItemData(info);

                        LastRooms.Add(info.name);

                        AllRoomsDictionary.Add(info.name, go);

                    }

                    // The grid index of the found item is passed on; ScrollToFoundRoom derives the
                    // page and centering from it.
                    ScrollToFoundRoom(roomsListGrid.GetChildList().IndexOf(AllRoomsDictionary[info.name].transform));
                }
            }

            if (!roomFound)
                DisplayFailureMessageInArabic("لم نتمكن من الوصول لهذه الغرفة!", "من فضلك تأكد من صحة اسم الغرفة الذي أدخلته");
        }

        SearchRoomMark.GetComponent<TweenPosition>().enabled = false;
        SearchRoomMark.GetComponent<TweenScale>().enabled = false;
        // Returns the search mark to its resting local position once its tweens are stopped.
        SearchRoomMark.localPosition = new Vector3(42, -1, 0);

        UpdateRoomsGrids();
        isSearchingNow = false;
    }

    /// <summary>
    /// Like SearchRoom but only matches rooms with fewer than 4 players. A room found this way is
    /// also added to the all-rooms grid and LastRooms if missing, keeping the two maps consistent.
    /// </summary>
    IEnumerator SearchJoinableRoom(string roomNameText)
    {
        yield return new WaitForSeconds(1.5f);
        if (PhotonNetwork.insideLobby)
        {
            GameObject go;
            RoomInfo info;

            bool roomFound = false;
            for (int i = 0; i < PhotonNetwork.GetRoomList().Length && !roomFound; i++)
            {
                info = PhotonNetwork.GetRoomList()[i];
                if (info.name == ArabicSupport.ArabicFixer.Fix(roomNameText.Trim()) && info.playerCount < 4)
                {
                    roomFound = true;
                    if (JoinableRoomsDictionary.ContainsKey(info.name))
                    {
                        // update the room info
                        JoinableRoomsDictionary[info.name].GetComponent<UI_RoomListItem>().SetItemData(info);
                    }
                    else
                    {
                        // Instantiate all room items
                        go = Instantiate(roomItemPrefab);
                        joinableRoomsListGrid.AddChild(go.transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.position = Vector3.zero;
                        go.GetComponent<UI_RoomListItem>().SetItemData(info);

                        if (!AllRoomsDictionary.ContainsKey(info.name))
                        {
                            LastRooms.Add(info.name);

                            GameObject go2 = Instantiate(roomItemPrefab);
                            roomsListGrid.AddChild(go2.transform);
                            go2.transform.localScale = Vector3.one;
                            go2.transform.position = Vector3.zero;
                            go2.GetComponent<UI_RoomListItem>().SetItemData(info);
                            AllRoomsDictionary.Add(info.name, go2);
                        }

                        JoinableRoomsDictionary.Add(info.name, go);
                    }

                    ScrollToFoundRoom(joinableRoomsListGrid.GetChildList().IndexOf(JoinableRoomsDictionary[info.name].transform));
                }
            }

            if (!roomFound)
                DisplayFailureMessageInArabic("لم نتمكن من الوصول لهذه الغرفة!", "من فضلك تأكد من صحة اسم الغرفة الذي أدخلته");
        }

        SearchJoinableRoomMark.GetComponent<TweenPosition>().enabled = false;
        SearchJoinableRoomMark.GetComponent<TweenScale>().enabled = false;
        SearchJoinableRoomMark.localPosition = new Vector3(42, -1, 0);

        UpdateRoomsGrids();
        isSearchingNow = false;
    }

    /// <summary>
    /// Sets the page counter to targetIndex / 6 (for example index 13 gives page 2). It centers
    /// only when the index is above 4, then sends "Toggle" to the item.
    /// </summary>
    void ScrollToFoundRoom(int targetIndex)
    {
        Debug.Log("room found!!!!!!!!!!!!!! at index " + targetIndex);
        if (joinableToggle.value)
        {
            joinablePageIndex = targetIndex / 6;
            if (targetIndex > 4)
                centerOnChildComp_joinableRooms.CenterOn(joinableRoomsListGrid.GetChild(targetIndex));

            joinableRoomsListGrid.GetChildList()[targetIndex].gameObject.SendMessage("Toggle");
        }
        else
        {
            pageIndex = targetIndex / 6;
            if (targetIndex > 4)
                centerOnChildComp_allRooms.CenterOn(roomsListGrid.GetChild(targetIndex));

            roomsListGrid.GetChildList()[targetIndex].gameObject.SendMessage("Toggle");
        }
    }

    #endregion

    #endregion
    /// <summary>
    /// Master-side gate for seat moves. OnPhotonPlayerConnected closes it; it reopens on a room
    /// property change with no null values or when an unseated player leaves.
    /// </summary>
    bool allowPlayersChangeLocation;
    /// <summary>
    /// Seat requested in a pending move, or -1. OnMasterClientSwitched uses it to re-send a request
    /// that the old master may never answer.
    /// </summary>
    int targetPosToChangeCashed = -1;
    /// <summary>
    /// Re-sends the stored move request to the current master, after NotAbleToChangeLocation asked
    /// this client to wait.
    /// </summary>
    void DelayedChangeRequest()
    {
        pv.RPC("ChangeMyLocation", PhotonTargets.MasterClient, targetPosToChangeCashed, cashedTeamPosition, PhotonNetwork.player);
    }

    #region PUN Callbacks

    /// <summary>
    /// PUN callback; after joining the rooms lobby it shows the right grid and schedules a
    /// debounced relist.
    /// </summary>
    void OnJoinedLobby()
    {
        if (PhotonNetwork.lobby.Name == "InGameLobby")
        {

            if (joinableToggle.value)
            {
                roomsListGrid.gameObject.SetActive(false);
                joinableRoomsListGrid.gameObject.SetActive(true);
            }
            else
            {
                roomsListGrid.gameObject.SetActive(true);
                joinableRoomsListGrid.gameObject.SetActive(false);
            }
            CancelInvoke("ListCurrentRooms");
            Invoke("ListCurrentRooms", 0.3f);
        }
    }

    void OnCreatedRoom()
    {
        // Show next panel now
        if (PhotonNetwork.room.name == roomsNameInput.value)
        {
            RoomsListPanel.alpha = 0f;
            RoomInsidePanel.alpha = 1f;
            lastJoinedRoom = roomsNameInput.value;
            Debug.Log(roomsNameInput.value + " --- " + PhotonNetwork.room.customProperties["C4"]);
        }

        NetworkLoadingBehaviour.Instance.EndLoading();

    }
    void OnDisconnectedFromPhoton()
    {
        // Reconnects automatically only when the player held a seat.
        if (cashedTeamPosition != -1)
        {
            PhotonNetwork.Reconnect();
            NetworkLoadingBehaviour.Instance.EndLoading();
        }
        
    }
    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		// Play-now games handle their own failures, so only the rooms flow shows a popup here.
		if (!GlobalGameObject.game.isPlayNowGame) {
			// Stop the loading screen
			NetworkLoadingBehaviour.Instance.EndLoading ();

			// Only this error code gets a popup; any other code is just logged.
			if (codeAndMsg [0].ToString () == "32766") {
                // display a message : a room with the same name already exists
                DisplayFailureMessageInArabic("خطأ في انشاء الغرفة!", "هناك غرفة بنفس هذا الاسم، من فضلك اختر اسم آخر");
			}

			Debug.Log("room faileddd:  code->" + codeAndMsg[0] + ",, msg->" + codeAndMsg[1]);
		}

    }
    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // Stop the loading screen
        NetworkLoadingBehaviour.Instance.EndLoading();
        // The loading screen ends in every case, but play-now joins return before the invite and
        // disconnect flags are cleared.
        if ( GlobalGameObject.game.isPlayNowGame )
            return;
        GlobalGameObject.game.hasInvite = false;
        GlobalGameObject.game.fromDC = false;
        // This code also refreshes the room list after showing its popup; the other two codes
        // below only show the full-room popup.
        if (codeAndMsg[0].ToString() == "32758")
        {
            // Display warning message
            DisplayFailureMessageInArabic("خطأ في دخول الغرفة!", "هذه الغرفة لم تعد موجودة");
            UpdateRoomsScreen();
        }
        if (codeAndMsg[0].ToString() == "32764" || codeAndMsg[0].ToString() == "32765")
        {
            DisplayFailureMessageInArabic("الغرفة ممتلئة!", "لم يعد هناك مكان خالي بالغرفة");
        }

        Debug.Log("room faileddd:  code->" + codeAndMsg[0] + ",, msg->" + codeAndMsg[1]);
    }

    /// <summary>
    /// Leaving a room returns to the list if seated, and always clears the TeamPosition player
    /// property.
    /// </summary>
    void OnLeftRoom()
    {
        // Remove team position custom property
        if (cashedTeamPosition != -1)
        {
            cashedTeamPosition = -1;
            BackToRoomsList();
        }
        ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
        bundle.Add("TeamPosition", null);
        PhotonNetwork.player.SetCustomProperties(bundle);
    }
    /// <summary>
    /// Schedules a debounced relist unless a search coroutine is running.
    /// </summary>
    void OnReceivedRoomListUpdate()
    {
        Debug.Log("--------------Rooms Updated--------------");
        if (isSearchingNow)
            return;

        CancelInvoke("ListCurrentRooms");
        Invoke("ListCurrentRooms", 0.3f);
    }


    /// <summary>
    /// Picks a seat for invited players, re-checks the seat for normal joiners, then claims it
    /// through InitJoiningAfterDelay.
    /// </summary>
    private void OnJoinedRoom()
    {
        Debug.Log("onjoinedroom");
        if (GlobalGameObject.game.hasInvite)
        {
            cashedTeamPosition = 0;
            // Invites scan from seat 4 down to seat 1 and take the first empty one, so the highest
            // free seat is chosen. A master never matches here.
            for (int i = 4; i > 0; i--)
            {
                if (!PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties[RoomProperty.Players[i - 1]] == null)
                {
                    cashedTeamPosition = i;
                    GlobalGameObject.game.hasInvite = false;
                    break;
                }
            }

            // Zero means no free seat was found, so the player is sent back to the list.
            if (cashedTeamPosition == 0)
            {
                // then there's no team position available ..don't join the player
                NetworkLoadingBehaviour.Instance.EndLoading();
                DisplayFailureMessageInArabic("الغرفة ممتلئة", "عفوا، لا يوجد مكان متاح بالغرفة الآن!");
                BackToRoomsList();
				GlobalGameObject.game.hasInvite = false;
                CancelInvoke("UpdateInsideRoomUI");
                return;
            }
        }
        else
            if (!PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties[RoomProperty.Players[cashedTeamPosition - 1]] != null)
            {
                // This check is required because RPC is not guaranteed to be received before UpdateInsideRoom method
                NetworkLoadingBehaviour.Instance.EndLoading();
                DisplayFailureMessageInArabic("هذا المكان غير متاح حاليا بالغرفة!", "من فضلك اختر مكان آخر خالي أو انشأ غرفة جديدة");

                BackToRoomsList();
                CancelInvoke("UpdateInsideRoomUI");
                return;
            }

        if (PhotonNetwork.isMasterClient)
        {
            InitJoiningAfterDelay();
        }
        else
        {
            // Staggers non-master joins by player ID: ID 2 waits 1 second, ID 3 waits 2, ID 4
            // waits 3. IDs above 4 wait ID % 4 plus the player count; ID 7 with 3 players waits 6.
            // The Invoke adds 0.5 seconds to each.
            float timeToJoin = PhotonNetwork.player.ID == 1 ? 0 : PhotonNetwork.player.ID <= 4 ? PhotonNetwork.player.ID - 1 : PhotonNetwork.player.ID % 4 + PhotonNetwork.playerList.Length;
            Debug.Log("Joining NOTPlayNow room after delay " + timeToJoin);

            Invoke("InitJoiningAfterDelay", 0.5f + timeToJoin);
        }
    }

    /// <summary>
    /// On the master, a departing seated player has all five of their slot keys nulled and the room
    /// is reopened. An unseated leaver only re-allows seat moves.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Act according to the player who left the room
        if (PhotonNetwork.isMasterClient)
        {
            if (otherPlayer.customProperties["TeamPosition"] == null)
            {
                allowPlayersChangeLocation = true;
                return;// no one could leave the room...it's just spectators
            }
            int teamPositionIndex = (int)otherPlayer.customProperties["TeamPosition"];


            ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
            bundle.Add(RoomProperty.Players[teamPositionIndex - 1], null);
            bundle.Add(RoomProperty.PlayersIcons[teamPositionIndex - 1], null);
            bundle.Add(RoomProperty.PlayersIDs[teamPositionIndex - 1], null);
            bundle.Add(RoomProperty.PlayersPremStates[teamPositionIndex - 1], null);
            bundle.Add(RoomProperty.PlayersRanks[teamPositionIndex - 1], null);

            PhotonNetwork.room.SetCustomProperties(bundle);
            Debug.Log("leeeeeeeeh keedddaaaaaaa");
            PhotonNetwork.room.open = true;
            Debug.Log("Opening the roooom " + PhotonNetwork.room.playerCount);
        }
    }

    /// <summary>
    /// Refreshes the UI. A client that becomes master makes the room visible and clears WSN, which
    /// cancels a pending start. A pending seat move is re-sent after 2 seconds to the new master.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        UpdateInsideRoomUI();
        if (newMasterClient == PhotonNetwork.player)
        {
            PhotonNetwork.room.visible = true;
            ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
            bundle.Add("WSN", false);
            PhotonNetwork.room.SetCustomProperties(bundle);
        }

        // Reset the player local position movements if there were any requests waiting
        if (targetPosToChangeCashed != -1)
            NotAbleToChangeLocation(true);
    }

    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        Debug.Log("custom property changed");
        // Seat moves are re-allowed only by updates carrying no null value, such as a joiner
        // writing a seat. Updates that clear a seat leave the gate as it is.
        if (!propertiesThatChanged.ContainsValue(null))
        {
            allowPlayersChangeLocation = true;
            Debug.Log("el property be null");
        }

        // Only the master acts on WSN turning true: it hides the room from the lobby and starts
        // the game in 5 seconds.
        if (PhotonNetwork.isMasterClient && propertiesThatChanged["WSN"] != null && (bool)propertiesThatChanged["WSN"])
        {
            PhotonNetwork.room.visible = false;
            Invoke("StartGame", 5);
        }

        Invoke("UpdateInsideRoomUI", 0.5f);
    }

    /// <summary>
    /// When the master writes a TeamPosition for this player, it becomes the local seat and the
    /// pending move and loading screen end. Updates for other players, or with a null position, are
    /// ignored.
    /// </summary>
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        // Get the team position assigned by the master client
        if (((PhotonPlayer)playerAndUpdatedProps[0]).ID == PhotonNetwork.player.ID)
        {
            if (((ExitGames.Client.Photon.Hashtable)playerAndUpdatedProps[1])["TeamPosition"] == null)
                return;

            cashedTeamPosition = (int)((ExitGames.Client.Photon.Hashtable)playerAndUpdatedProps[1])["TeamPosition"];
            NetworkLoadingBehaviour.Instance.EndLoading();
            targetPosToChangeCashed = -1;
            Debug.Log("team position changed to " + cashedTeamPosition);
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
    {
        // A new arrival blocks seat moves on the master until a non-null room update arrives, so a
        // move cannot collide with the joiner's seat claim.
        if (PhotonNetwork.isMasterClient)
            allowPlayersChangeLocation = false;
    }

    /// <summary>
    /// Runs on every client. The master triggers it locally after the WSN delay, then sends it to
    /// the others by RPC; late joiners call it directly. It records seat order, shares blessing and
    /// style choices, pauses the message queue and loads the game scene.
    /// </summary>
    [PunRPC]
	public void StartGame()
    {
        // First, let the all game scripts know the players of the current networked game
        PositionPlayersInArray();
        GlobalGameObject.game.networkGame = true;
        GlobalGameObject.game.networkPlayers = new PhotonPlayer[] { players[0], players[1], players[2], players[3] };

        Debug.Log((players[0] == null ? "AI" : players[0].ID.ToString()) + " ,,, " + (players[1] == null ? "AI" : players[1].ID.ToString()) + " ,,, " + (players[2] == null ? "AI" : players[2].ID.ToString()) + " ,,, " + (players[3] == null ? "AI" : players[3].ID.ToString()));
        Debug.Log("I'm ID " + PhotonNetwork.player.ID);

        // Save the blessings data on custom properties so all players and late joiners get the same data
        ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
        // -1 means no blessing is owned.
        bundle.Add("BlessingsIndex", GlobalGameObject.game.storeManager.BlessingsOwned.Count > 0 ? GlobalGameObject.game.storeManager.BlessingIndex : -1);
        PhotonNetwork.player.SetCustomProperties(bundle);

        // Load the desired game style index
        if (PhotonNetwork.isMasterClient)
        {
            // The master's style is 0 without the premium pack, otherwise the index of the
            // centered style item. It is published as BGStyle before the RPC is sent, and
            // non-masters read it back from the room.
            GlobalGameObject.game.gameStyle = !GlobalGameObject.game.storeManager.HasPremiumPack() ? 0 : InsideRoomDetails[6].GetComponent<UIGrid>().GetIndex(InsideRoomDetails[6].GetComponent<UICenterOnChild>().centeredObject.transform);
            ExitGames.Client.Photon.Hashtable bundle2 = new ExitGames.Client.Photon.Hashtable();
            bundle2.Add("BGStyle", GlobalGameObject.game.gameStyle);
            PhotonNetwork.room.SetCustomProperties(bundle2);
        }
        else
        {
            GlobalGameObject.game.gameStyle = (int)PhotonNetwork.room.customProperties["BGStyle"];
        }
        Debug.Log("the skill level is " + GlobalGameObject.game.gameStyle);

        // Stops PUN from dispatching incoming messages while the scene loads, so events for the
        // game scene wait in the queue.
        PhotonNetwork.isMessageQueueRunning = false;

        // If master client, send request to all players to start the game
        if (PhotonNetwork.isMasterClient)
        {
            pv.RPC("StartGame", PhotonTargets.Others, null);
        }
		GlobalGameObject.game.LoadScene("GameScene");
    }

    /// <summary>
    /// Master-side seat move. It is ignored unless the old seat is occupied and newPos is positive.
    /// While moves are blocked the requester is told to retry; a free target seat receives the five
    /// slot keys from the old seat; a taken seat is refused.
    /// </summary>
    [PunRPC]
    public void ChangeMyLocation(int newPos, int oldPos, PhotonPlayer targetPlayer)
    {
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties[RoomProperty.Players[oldPos - 1]] != null)
        {
            if (newPos < 0)
                return;
            if (!allowPlayersChangeLocation)
            {
                pv.RPC("NotAbleToChangeLocation", targetPlayer, true);
                return;
            }
            Debug.Log("checknig for changing location _____  " + newPos);
            if (PhotonNetwork.room.customProperties[RoomProperty.Players[newPos - 1]] == null)
            {
                // Get the item's values
                string name = PhotonNetwork.room.customProperties[RoomProperty.Players[oldPos - 1]].ToString();
                string gameIcon = PhotonNetwork.room.customProperties[RoomProperty.PlayersIcons[oldPos - 1]].ToString();

                // Remove from old position
                ExitGames.Client.Photon.Hashtable bundle = new ExitGames.Client.Photon.Hashtable();
                bundle.Add(RoomProperty.Players[oldPos - 1], null);
                bundle.Add(RoomProperty.PlayersIcons[oldPos - 1], null);
                bundle.Add(RoomProperty.PlayersIDs[oldPos - 1], null);
                bundle.Add(RoomProperty.PlayersPremStates[oldPos - 1], null);
                bundle.Add(RoomProperty.PlayersRanks[oldPos - 1], null);

                // Add to new position
                bundle.Add(RoomProperty.Players[newPos - 1], name);
                bundle.Add(RoomProperty.PlayersIcons[newPos - 1], gameIcon);
                bundle.Add(RoomProperty.PlayersIDs[newPos - 1], targetPlayer.ID.ToString());
                bundle.Add(RoomProperty.PlayersPremStates[newPos - 1], (bool)targetPlayer.customProperties["goldUser"]);
                bundle.Add(RoomProperty.PlayersRanks[newPos - 1], (int)targetPlayer.customProperties["elo"]);
                PhotonNetwork.room.SetCustomProperties(bundle);

                // Change the player's local data
                ExitGames.Client.Photon.Hashtable bundle2 = new ExitGames.Client.Photon.Hashtable();
                // Setting the target's TeamPosition triggers OnPhotonPlayerPropertiesChanged on
                // that client, which completes its request.
                bundle2.Add("TeamPosition", newPos);
                targetPlayer.SetCustomProperties(bundle2);
            }
            else
            {
                pv.RPC("NotAbleToChangeLocation", targetPlayer, false);
            }
        }
    }
    /// <summary>
    /// Sent by the master or called locally. With waitForChange true it re-sends the request after
    /// 2 seconds; otherwise it drops the pending move and shows a failure popup.
    /// </summary>
    [PunRPC]
    void NotAbleToChangeLocation(bool waitForChange)
    {
        if (waitForChange)
        {
            Invoke("DelayedChangeRequest", 2f);
            return;
        }
        targetPosToChangeCashed = -1;
        NetworkLoadingBehaviour.Instance.EndLoading();
        DisplayFailureMessageInArabic("خطأ في تغيير المكان!", " من فضلك اختر مكان آخر أو انتظر لحظات ثم حاول مرة أخرى");
    }

    #endregion
    #region UI Button Touches

    /// <summary>
    /// Swaps the premium and free input groups, empties the name and both password fields, and
    /// turns the premium-people option off.
    /// </summary>
    void EnablePremiumUserRoomInputs(bool enable)
    {
        PremiumRoomObjects.SetActive(enable);
        FreeRoomObjects.SetActive(!enable);

        roomsNameInput.Clear();
        roomsPasswordInput[0].Clear();
        roomsPasswordInput[1].Clear();

        PremPeopleOption.Set(false);
    }
    /// <summary>
    /// Null until OpenCreateNewRoomPanel sets it; true selects the free layout's inputs in
    /// CreateRoom.
    /// </summary>
    bool? IfFreeUserCreateRoom = null;
    public void CheckAndAutoAdjustRoomsOptions()
    {
    }
    
    #endregion
    #region Methods
    /// <summary>
    /// Returns a fresh GUID as 32 hex digits without hyphens, used as the base of the room's C0
    /// value.
    /// </summary>
    public string GenerateID()
    {
        return System.Guid.NewGuid().ToString("N");
    }
    // Popup message for error
    void DisplayFailureMessageInArabic(string title, string msg)
    {
        FailurePopupPanel.alpha = 1f;
        FailurePopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
        failureTitle.text = ArabicSupport.ArabicFixer.Fix(title);
        failureMsg.text = ArabicSupport.ArabicFixer.Fix(msg);
    }
    // Room creation validation
    bool ValidateRoomName()
    {
        if (roomsNameInput.value == string.Empty)
        {
            DisplayFailureMessageInArabic("خطأ في إنشاء الغرفة!", "اسم الغرفة يجب ألا يكون خالي");
            return false;
        }
        else if (roomsNameInput.value.Length > 0)
        {
            if (roomsNameInput.value.Length <= 3 || roomsNameInput.value[0] == ' ')
            {
                DisplayFailureMessageInArabic("خطأ في إنشاء الغرفة!", " اسم الغرفة يجب أن يكون أكثر من ثلاثة حروف ولا يبدأ بمسافة");
                return false;
            }
        }

        return true;
    }
    #endregion

    // store confirm
    public void DisplayConfirmGoToStorePopup()
    {
        // Outside a room (inside panel not fully shown) it goes straight to the store. Inside, it
        // asks for confirmation unless the start countdown is running.
        if ( RoomInsidePanel.alpha < 1.0f )
        {
            CloseRoomsPanel ();
            transform.parent.GetComponent<MenuManager>().OpenStoreCoinsMenu();
            return;
        }
        if (PhotonNetwork.inRoom)
            if (PhotonNetwork.room.customProperties["WSN"] != null && (bool)PhotonNetwork.room.customProperties["WSN"])
                return;
        ConfirmGoToStorePopupPanel.alpha = 1f;
        ConfirmGoToStorePopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
    }

    public void GoToStoreFromRooms()
    {

        // The popup closes first; the WSN check then decides whether the panel actually closes.
        ConfirmGoToStorePopupPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateClose(null, ConfirmGoToStorePopupPanel, true);
        if (PhotonNetwork.inRoom)
            if (PhotonNetwork.room.customProperties["WSN"] != null && (bool)PhotonNetwork.room.customProperties["WSN"])
                return;
        // Close the current menu and call the menus parent to close the store with it's animation
        CloseRoomsPanel();
        transform.parent.GetComponent<MenuManager>().OpenStoreCoinsMenu();
    }

    /// <summary>
    /// Each frame it repositions both grids during a refresh window, loads another page when a drag
    /// pulls the last item past tDragIndicator, reconnects when disconnected, and rejoins the lobby
    /// when in neither a lobby nor a room.
    /// </summary>
    void Update()
    {
        // Call grid reposition
        if (updateGrid)
        {
            roomsListGrid.Reposition();
            joinableRoomsListGrid.Reposition();

            if (joinableToggle.value)
            {
                // Fewer than 7 items fit without scrolling, so the scroll view is reset instead of
                // recentered.
                if (joinableRoomsListGrid.GetChildList().Count < 7)
                    joinableRoomsListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
                else
                    centerOnChildComp_joinableRooms.Recenter();
            }
            else
            {
                if (roomsListGrid.GetChildList().Count < 7)
                    roomsListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
                else
                    centerOnChildComp_allRooms.Recenter();
            }

        }

        // Load new page when requested
        if (roomsListGrid.GetComponentInParent<UIScrollView>().isDragging &&
            canLoadNextPage &&
            roomsListGrid.GetChildList()[(roomsListGrid.GetChildList().Count - 1)].transform.position.x < tDragIndicator.position.x)
        {
            LoadNextPage();
            Debug.Log("load nowwwwwwwwwwwwwww");
        }
        if (joinableRoomsListGrid.GetComponentInParent<UIScrollView>().isDragging &&
            canLoadNextPage &&
            joinableRoomsListGrid.GetChildList()[(joinableRoomsListGrid.GetChildList().Count - 1)].transform.position.x < tDragIndicator.position.x)
        {
            LoadNextPage();
            Debug.Log("load nowwwwwwwwwwwwwww");
        }
        // Runs every frame while this object is active, so a lost connection is retried
        // continuously.
        if (!PhotonNetwork.connected)
            PhotonNetwork.Reconnect();

        if (!PhotonNetwork.insideLobby && !PhotonNetwork.inRoom)
            JoinRoomsLobby();
    }
}
