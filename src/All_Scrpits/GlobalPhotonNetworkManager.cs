/*
 * Keeps one Photon connection matched to the signed-in Kii user. Update names the Photon player
 * after the Kii user ID and asks to connect once. OnConnectedToMaster joins the chosen lobby, and
 * OnJoinedLobby publishes the player's profile as custom properties. A coroutine asks Photon every
 * five seconds which friend ids are online, and each answer replaces the friend manager's
 * onlineFriends. A friend invite creates a hidden room, reports its name once through
 * inviteCallback, and starts the game when the invited user takes a team position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KiiCorp.Cloud.Storage;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GlobalPhotonNetworkManager : MonoBehaviour
{
    public static bool isInternet = true;
    public static bool CanCallCheckInternet = true;

    const float friendsUpdateInterval = 5f;

    public bool isTestVersion;

    [HideInInspector]
    public bool connected;
    [HideInInspector]
    public bool invitingFriend;

    bool connectRequested;
    string lobbyName = "InGameLobby";
    string invitedUserId;
    Action<string> inviteCallback;

    /// <summary>
    /// Waits one frame, reports whether Unity sees any network route, and only then sets
    /// CanCallCheckInternet back to true.
    /// </summary>
    public static IEnumerator checkInternetConnection(Action<bool> action)
    {
        yield return null;
        action(Application.internetReachability != NetworkReachability.NotReachable);
        CanCallCheckInternet = true;
    }

    void Start()
    {
        // With automatic lobby joining off, OnConnectedToMaster joins the lobby named in
        // lobbyName.
        PhotonNetwork.autoJoinLobby = false;
        StartCoroutine(UpdateOnlineFriends());
    }

    void Update()
    {
        if (KiiUser.CurrentUser == null)
            return;

        // The player name has to equal the Kii user ID, because FindFriends looks friends up by
        // these names.
        if (PhotonNetwork.playerName != KiiUser.CurrentUser.ID)
            PhotonNetwork.playerName = KiiUser.CurrentUser.ID;

        // connectRequested stops a new connect on every frame. It is cleared on a failed
        // connection and after an offline game is left, so a later Update tries again.
        if (!connectRequested && !PhotonNetwork.offlineMode && Application.internetReachability != NetworkReachability.NotReachable)
        {
            connectRequested = true;
            PhotonNetwork.ConnectUsingSettings(GameConstants.version);
        }
    }

    /// <summary>
    /// Without a connection only lobbyName changes, and it is used on the next master connection.
    /// Inside a room, leaving brings Photon back to the master server, where OnConnectedToMaster
    /// joins the new lobby. Otherwise the lobby is joined directly unless the player is already in
    /// it.
    /// </summary>
    public void GoToLobby(string name)
    {
        lobbyName = name;
        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();
        else if (PhotonNetwork.connected && (!PhotonNetwork.insideLobby || PhotonNetwork.lobby.Name != name))
            PhotonNetwork.JoinLobby(new TypedLobby(name, LobbyType.Default));
    }

    public void InviteFriendToRoom(string userId, Action<string> callback)
    {
        invitedUserId = userId;
        inviteCallback = callback;
        invitingFriend = true;

        GlobalGameObject game = GlobalGameObject.game;
        // The host takes team position 1 before creating the room and fills player slot 0 of its
        // properties.
        PublishPlayer(1);

        RoomOptions options = new RoomOptions() { isVisible = false, isOpen = true, maxPlayers = 4 };
        options.customRoomProperties = new Hashtable();
        options.customRoomProperties.Add("C0", Guid.NewGuid().ToString("N") + "_0");
        options.customRoomProperties.Add("C3", 0);
        options.customRoomProperties.Add("C4", string.Empty);
        options.customRoomProperties.Add("C5", 15);
        options.customRoomProperties.Add("C6", Enums.PlaySystem.Restricted);
        options.customRoomProperties.Add("C7", Enums.GameType.Ranked);
        options.customRoomProperties.Add("C8", Enums.PlayersType.Original);
        options.customRoomProperties.Add("GS", false);
        options.customRoomProperties.Add("WSN", false);
        options.customRoomProperties.Add(RoomProperty.Players[0], game.userName);
        options.customRoomProperties.Add(RoomProperty.PlayersIcons[0], "avatar" + game.storeManager.AvatarIndex);
        options.customRoomProperties.Add(RoomProperty.PlayersIDs[0], "1");
        options.customRoomProperties.Add(RoomProperty.PlayersPremStates[0], game.storeManager.HasPremiumPack());
        options.customRoomProperties.Add(RoomProperty.PlayersRanks[0], game.elo);
        // The room name is the first 8 of a GUID's 32 hex digits. Because the room is not visible
        // in lobby listings, it is found only by that name.
        PhotonNetwork.CreateRoom(Guid.NewGuid().ToString("N").Substring(0, 8), options, TypedLobby.Default);
    }

    public void CancelInvite()
    {
        invitingFriend = false;
        invitedUserId = null;
        inviteCallback = null;
        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();
    }

    IEnumerator UpdateOnlineFriends()
    {
        while (true)
        {
            yield return new WaitForSeconds(friendsUpdateInterval);
            GameFriendNotificationManager friendManager = GlobalGameObject.game.friNotiManager;
            // Friends are polled only when friend ids exist, the connection is online and the
            // player is outside any room.
            if (friendManager != null && friendManager.friendIds.Count > 0 && PhotonNetwork.connected && !PhotonNetwork.offlineMode && !PhotonNetwork.inRoom)
                PhotonNetwork.FindFriends(friendManager.friendIds.ToArray());
        }
    }

    void OnUpdatedFriendList()
    {
        if (GlobalGameObject.game.friNotiManager == null)
            return;
        List<string> online = new List<string>();
        foreach (FriendInfo friend in PhotonNetwork.Friends)
        {
            if (friend.IsOnline)
                online.Add(friend.Name);
        }
        // A new list is assigned instead of the old one being changed, so readers that compare
        // list references see the update.
        GlobalGameObject.game.friNotiManager.onlineFriends = online;
    }

    void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby(new TypedLobby(lobbyName, LobbyType.Default));
    }

    void OnJoinedLobby()
    {
        connected = true;
        // Republishes the player's current TeamPosition unchanged.
        PublishPlayer(PhotonNetwork.player.customProperties["TeamPosition"]);
    }

    // the player's profile as the menus and the other players read it
    void PublishPlayer(object teamPosition)
    {
        GlobalGameObject game = GlobalGameObject.game;
        Hashtable playerProps = new Hashtable();
        playerProps.Add("goldUser", game.storeManager.HasPremiumPack());
        playerProps.Add("currentScene", "menuScene");
        playerProps.Add("TeamPosition", teamPosition);
        playerProps.Add("name", game.userName);
        playerProps.Add("avatarIndex", game.storeManager.AvatarIndex);
        playerProps.Add("level", game.experienceManager.Level);
        playerProps.Add("lastRank", game.profileManager.LastRank);
        playerProps.Add("highestRank", game.profileManager.HighestRank);
        playerProps.Add("elo", game.elo);
        playerProps.Add("highestElo", game.highestElo);
        playerProps.Add("totalExp", game.experienceManager.TotalExp);
        playerProps.Add("money", game.moneyManager.Money);
        playerProps.Add("hardcurrency", game.moneyManager.Hardcurrency);
        playerProps.Add("noGames", game.profileManager.NoGames);
        playerProps.Add("gamesWon", game.profileManager.GamesWon);
        PhotonNetwork.player.SetCustomProperties(playerProps);

    }

    // the game against the computer, or an online game by its Leave button, is left: back to the menu
    void OnLeftRoom()
    {
        // Leaving an offline game switches back to online play and lets Update reconnect. Any
        // other online leave returns the player to the menu only when LeaveBtn is set.
        if (PhotonNetwork.offlineMode)
        {
            PhotonNetwork.offlineMode = false;
            connectRequested = false;
        }
        else if (!GlobalGameObject.game.LeaveBtn)
            return;
        if (Application.loadedLevelName == "GameScene")
            GlobalGameObject.game.LoadScene("MenuScene");
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        connected = false;
        // Clearing connectRequested lets Update retry on a later frame while the network is
        // reachable.
        connectRequested = false;
    }

    void OnDisconnectedFromPhoton()
    {
        connected = false;
    }

    void OnCreatedRoom()
    {
        if (inviteCallback == null)
            return;
        // The callback is cleared before it runs, so each invite reports only once and rooms
        // created later do not call it.
        Action<string> callback = inviteCallback;
        inviteCallback = null;
        callback(PhotonNetwork.room.name);
    }

    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        if (inviteCallback == null)
            return;
        Action<string> callback = inviteCallback;
        inviteCallback = null;
        invitingFriend = false;
        callback(null);
    }

    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[0];
        // invitingFriend is cleared first, so later property updates from the same player do
        // nothing.
        if (invitingFriend && player.name == invitedUserId && ((Hashtable)playerAndUpdatedProps[1])["TeamPosition"] != null && RoomsManager.Instance != null)
        {
            invitingFriend = false;
            NetworkLoadingBehaviour.Instance.EndLoading();
            RoomsManager.Instance.StartGame();
        }
    }

    void OnJoinedRoom()
    {
        // Only a rejoin after a disconnect to the remembered room loads the game here; every other
        // join returns.
        if (!GlobalGameObject.game.fromDC || PhotonNetwork.room.name != GlobalGameObject.game.roomName)
            return;
        GlobalGameObject.game.networkGame = true;
        // The game style falls back to 0 when the room has no BGStyle.
        GlobalGameObject.game.gameStyle = PhotonNetwork.room.customProperties["BGStyle"] == null ? 0 : (int)PhotonNetwork.room.customProperties["BGStyle"];
        NetworkLoadingBehaviour.Instance.EndLoading();
        // Photon messages are held so room events wait while GameScene loads.
        PhotonNetwork.isMessageQueueRunning = false;
        GlobalGameObject.game.LoadScene("GameScene");
    }
}
