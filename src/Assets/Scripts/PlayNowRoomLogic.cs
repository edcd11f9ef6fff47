/*
 * Runs the quick-match flow over Photon. CallPlayNow publishes the local player's profile as
 * custom properties and, in the lobby named InGameLobby, schedules a search of the lobby room
 * list. A matching room is joined; otherwise, after a random number of repeated searches, a
 * four-seat room is created. Once inside a room, OnJoinedRoom waits a delay derived from the
 * player ID, DelayedJoinRoom claims the first free seat and sets TeamPosition, and
 * StartPlayNowGame fills game.networkPlayers by seat and loads GameScene. Create and join failures
 * reschedule the search for three specific error codes.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using ArabicSupport;
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayNowRoomLogic : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the most recently awakened instance wins.
    /// </summary>
    public static PlayNowRoomLogic Instance;

    /// <summary>
    /// trials counts searches that found no room. trialsLimit is drawn once in Awake from
    /// Random.Range(6, 13), giving an int from 6 to 12 because the integer overload excludes the
    /// upper bound.
    /// </summary>
    private int trials = 0;
    private int trialsLimit;


    /// <summary>
    /// Gates OnCreatedRoom and OnJoinedRoom, so these Photon callbacks act only for rooms reached
    /// through CallPlayNow.
    /// </summary>
    public bool isPlayNowGame = false;
    void Awake()
    {
        Instance = this;
        trialsLimit = UnityEngine.Random.Range(6, 13);
    }
    void Start()
    {
        // A room still joined when this component starts is left, so the quick match begins
        // outside any room.
        if (PhotonNetwork.inRoom)
        {
            Debug.Log("we rabena m,a tale3 mn el room");
            PhotonNetwork.LeaveRoom();
        }
    }
    void OnLeftRoom()
    {
        Debug.Log("we rabena tala3t");
    }
    public void CallPlayNow()
    {

        isPlayNowGame = true;

        // set player's progress info
        Hashtable props = new Hashtable();
        // TeamPosition is sent as null here. It gets a value later, from OnCreatedRoom for the
        // creator or from DelayedJoinRoom for a joiner.
        props.Add("goldUser", GlobalGameObject.game.storeManager.HasPremiumPack());
        props.Add("currentScene", "menuScene");
        props.Add("TeamPosition", null);
        props.Add("name", GlobalGameObject.game.userName);
        props.Add("avatarIndex", GlobalGameObject.game.storeManager.AvatarIndex);
        props.Add("level", GlobalGameObject.game.experienceManager.Level);
        props.Add("lastRank", GlobalGameObject.game.profileManager.LastRank);
        props.Add("highestRank", GlobalGameObject.game.profileManager.HighestRank);
        props.Add("elo", GlobalGameObject.game.elo);
        props.Add("highestElo", GlobalGameObject.game.highestElo);
        props.Add("totalExp", GlobalGameObject.game.experienceManager.TotalExp);
        props.Add("money", GlobalGameObject.game.moneyManager.Money);
        props.Add("hardcurrency", GlobalGameObject.game.moneyManager.Hardcurrency);
        props.Add("noGames", GlobalGameObject.game.profileManager.NoGames);
        props.Add("gamesWon", GlobalGameObject.game.profileManager.GamesWon);

        GlobalGameObject.game.analyticsManager.PlayedRandomGame(GlobalGameObject.game.experienceManager.Level, 0);


        PhotonNetwork.player.SetCustomProperties(props);

        Debug.Log("-------setting player's avatar with " + GlobalGameObject.game.storeManager.AvatarIndex);
        if (!isPlayNowGame) return;
        // The search is scheduled only when the current lobby is named InGameLobby; otherwise this
        // call only sets properties.
        if (PhotonNetwork.lobby.Name == "InGameLobby")
        {
            Invoke("DelayedJoinLobby", 0.5f);
        }

    }

    void DelayedJoinLobby()
    {
        try
        {
            foreach (var room in PhotonNetwork.GetRoomList())
            {
                Debug.Log("Searching for rooms");
                // A room qualifies only if it is open, its C8 is PlayersType.Original, its C4 is
                // empty, its GS is true and it has a free slot. The first such room is joined and
                // the search ends. These keys come from the lobby room list, so they must be among
                // a room's customRoomPropertiesForLobby.
                if (room.open == true && (Enums.PlayersType)room.customProperties["C8"] == Enums.PlayersType.Original && room.customProperties["C4"].ToString() == string.Empty && (bool)room.customProperties["GS"] && room.playerCount < room.maxPlayers)
                {
                    PhotonNetwork.JoinRoom(room.name);
                    return;
                }
            }
            //if none found
            CreateNewRoom();
        }
        catch (Exception)
        {
            // An exception anywhere in the scan ends the loading screen and shows a fixed message
            // instead of joining. One example is a qualifying key missing from a room, so that its
            // cast or ToString fails.
            NetworkLoadingBehaviour.Instance.EndLoading();
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("حدث خطأ في دخول الغرفة ... يرجى المحاولة بعد قليل"), null);
        }


    }
    void CreateNewRoom()
    {
        // Each miss counts a trial and scans the room list again, and a room is created only once
        // trials reaches trialsLimit. With trialsLimit 8, the ninth miss in a row leads to
        // creation.
        if (trials >= trialsLimit)
        {
            StartCoroutine(_CreateNewRoom());
        }
        else
        {
            trials++;
            DelayedJoinLobby();
        }
    }

    IEnumerator _CreateNewRoom()
    {
        // Waits a random 0.5 to 2 seconds before creating, which spreads out creation by clients
        // that missed at the same moment.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
        // The four seat slots below match maxPlayers = 4. The creator fills index 0, with
        // PlayersIDs[0] set to "1", and the other three start null, which DelayedJoinRoom treats
        // as free.
        RoomOptions options = new RoomOptions() { isVisible = true, maxPlayers = 4, isOpen = true };

        options.customRoomProperties = new Hashtable();
        options.customRoomProperties.Add("GS", false);//start game
        options.customRoomProperties.Add("C3", 0);//match started
        options.customRoomProperties.Add("C0", Guid.NewGuid().ToString("N") + "_1");//room code
        options.customRoomProperties.Add("C4", string.Empty);//join password
        options.customRoomProperties.Add("C5", 15);//bid start time
        options.customRoomProperties.Add("C6", Enums.PlaySystem.Restricted);//play style
        options.customRoomProperties.Add("C7", Enums.GameType.Ranked); //game type ranked normal
        options.customRoomProperties.Add("C8", Enums.PlayersType.Original);//Room Type

        options.customRoomProperties.Add(Constants.RoomProperty.Players[0], GlobalGameObject.game.userName);
        options.customRoomProperties.Add(Constants.RoomProperty.Players[1], null);
        options.customRoomProperties.Add(Constants.RoomProperty.Players[2], null);
        options.customRoomProperties.Add(Constants.RoomProperty.Players[3], null);


        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIcons[0], "avatar" + GlobalGameObject.game.storeManager.AvatarIndex);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIcons[1], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIcons[2], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIcons[3], null);

        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIDs[0], "1");
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIDs[1], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIDs[2], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersIDs[3], null);

        options.customRoomProperties.Add(Constants.RoomProperty.PlayersPremStates[0], GlobalGameObject.game.storeManager.HasPremiumPack());
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersPremStates[1], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersPremStates[2], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersPremStates[3], null);

        options.customRoomProperties.Add(Constants.RoomProperty.PlayersRanks[0], GlobalGameObject.game.elo);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersRanks[1], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersRanks[2], null);
        options.customRoomProperties.Add(Constants.RoomProperty.PlayersRanks[3], null);


        options.customRoomProperties.Add("RC", "--");
        options.customRoomProperties.Add("BC", "--");
        // Only the keys listed here are sent with the lobby room list, which is where
        // DelayedJoinLobby reads C4, C8 and GS. C0 is not listed, so it is not part of the lobby
        // view.
        options.customRoomPropertiesForLobby = new string[] {
           "C3", "C4", "C5", "C6", "C7","C8", "GS",Constants.RoomProperty.Players[0],Constants.RoomProperty.Players[1],
             Constants.RoomProperty.Players[2],Constants.RoomProperty.Players[3],Constants.RoomProperty.PlayersIcons[0],
            Constants.RoomProperty.PlayersIcons[1],Constants.RoomProperty.PlayersIcons[2],Constants.RoomProperty.PlayersIcons[3],Constants.RoomProperty.PlayersIDs[0],
            Constants.RoomProperty.PlayersIDs[1],Constants.RoomProperty.PlayersIDs[2],Constants.RoomProperty.PlayersIDs[3],
            Constants.RoomProperty.PlayersPremStates[0],Constants.RoomProperty.PlayersPremStates[1],Constants.RoomProperty.PlayersPremStates[2],
            Constants.RoomProperty.PlayersPremStates[3],Constants.RoomProperty.PlayersRanks[0],Constants.RoomProperty.PlayersRanks[1],
            Constants.RoomProperty.PlayersRanks[2],Constants.RoomProperty.PlayersRanks[3],"RC","BC"
             };
        // The room name is the player's shortCode followed by a fixed label and a number equal to
        // the current lobby room count plus one; for example, 3 listed rooms give 4.
        PhotonNetwork.CreateRoom(" " + GlobalGameObject.game.shortCode + " " + ArabicFixer.Fix(" غرفة " + ( PhotonNetwork.GetRoomList().Length + 1 ) + "#") , options, TypedLobby.Default);
    }
    void OnCreatedRoom()
    {
        if (!isPlayNowGame) return;
        Hashtable props = new Hashtable();
        // The creator takes TeamPosition 1, matching the Players[0] entry written at creation, and
        // then sets BGStyle 0 on the room.
        props.Add("TeamPosition", 1);
        PhotonNetwork.player.SetCustomProperties(props);

        Hashtable roomProps = new Hashtable();
        roomProps.Add("BGStyle", 0);//random bg
        PhotonNetwork.room.SetCustomProperties(roomProps);
    }
    void OnJoinedRoom()
    {
        if (!isPlayNowGame) return;

        // This is the delay before claiming a seat. ID 1 waits 0 s, IDs 2 to 4 wait ID − 1 s, and
        // larger IDs wait (ID % 4) plus the player count. For example, ID 6 in a room of 4 players
        // gives 2 + 4 = 6, so DelayedJoinRoom runs after 6.5 s.
        float offSetDelay = PhotonNetwork.player.ID == 1 ? 0f : (PhotonNetwork.player.ID <= 4 ? (PhotonNetwork.player.ID - 1f) : (PhotonNetwork.player.ID % 4) + PhotonNetwork.playerList.Length) ;
        Debug.Log("Joining play now room after delay " + offSetDelay);
        Invoke("DelayedJoinRoom", 0.5f + offSetDelay );
    }
    public void DelayedJoinRoom()
    {
        if (GlobalGameObject.game.fromDC) return;
            
        
        // Finds the first seat whose Players entry is still null, stopping as soon as one is
        // found. A room with seats 0 and 1 taken yields position 2, which becomes TeamPosition 3.
        int position = -1;
        for (int i = 0; i < 4 && position < 0; i++)
        {
            if (PhotonNetwork.room.customProperties[Constants.RoomProperty.Players[i]] == null)
                position = i;
        }
        // No null seat means all four are taken, and the method returns without starting the game.
        if (position < 0)
        {
            Debug.Log("no logical!!!! im the 5th and the room max players is 4");
            return;//no logical!!!! im the 5th and the room max players is 4
        }

            
        

        //If i'm not the master then the room seats are free i can join the room
        if (!PhotonNetwork.isMasterClient)
        {
           
            Debug.Log(position + 1 + " the new position im going intoooooooooooooooo");

            // A non-master writes its ID, name, avatar, premium flag and elo into the room slots
            // at the chosen index, then stores position + 1 as its own TeamPosition. The master
            // client skips both writes.
            Hashtable props = new Hashtable();
            props.Add(Constants.RoomProperty.PlayersIDs[position], PhotonNetwork.player.ID.ToString());
            props.Add(Constants.RoomProperty.Players[position], GlobalGameObject.game.userName);
            props.Add(Constants.RoomProperty.PlayersIcons[position], "avatar" + GlobalGameObject.game.storeManager.AvatarIndex);
            props.Add(Constants.RoomProperty.PlayersPremStates[position], GlobalGameObject.game.storeManager.HasPremiumPack());
            props.Add(Constants.RoomProperty.PlayersRanks[position], GlobalGameObject.game.elo);
            PhotonNetwork.room.SetCustomProperties(props);

            //----- Set his teamPosition
            Hashtable positionProps = new Hashtable();
            positionProps.Add("TeamPosition", position + 1);
            PhotonNetwork.player.SetCustomProperties(positionProps);

            GlobalGameObject.game.joinedLateGame = true;
        }
        
        // Runs for master and non-master alike once a seat check has passed.
        StartPlayNowGame();
    }

    void StartPlayNowGame()
    {
        //----- Set Network Players
        GlobalGameObject.game.networkPlayers = new PhotonPlayer[4];
        // TeamPosition 1 to 4 maps to array index 0 to 3. Players whose TeamPosition is still null
        // leave their slot null, and BlessingsGameManager skips such slots.
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].customProperties["TeamPosition"] != null)
                GlobalGameObject.game.networkPlayers[(int)PhotonNetwork.playerList[i].customProperties["TeamPosition"] - 1] = PhotonNetwork.playerList[i];

            Debug.Log("PlayNow Class --> networkPlayers updated toooo : " + (PhotonNetwork.playerList[i].customProperties["TeamPosition"] == null ? "null" : PhotonNetwork.playerList[i].ID.ToString()));
        }
        GlobalGameObject.game.networkGame = true;

        Hashtable myProps = new Hashtable();

        // BlessingsIndex is -1 when no blessings are owned, and BlessingsGameManager shows a
        // sprite only for values of 1 or more.
        myProps.Add("BlessingsIndex", GlobalGameObject.game.storeManager.BlessingsOwned.Count > 0 ? GlobalGameObject.game.storeManager.BlessingIndex : -1);
        PhotonNetwork.player.SetCustomProperties(myProps);

        // The int cast needs the local TeamPosition already set, by OnCreatedRoom or by the
        // non-master path of DelayedJoinRoom.
        Debug.Log("loading game scene " + (int)PhotonNetwork.player.customProperties["TeamPosition"]);
        NetworkLoadingBehaviour.Instance.EndLoading();
        GlobalGameObject.game.gameStyle = 0;
        GlobalGameObject.game.LoadScene("GameScene");
    }

    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        // Reads game.isPlayNowGame, which is a different flag from this component's isPlayNowGame
        // field.
        if (GlobalGameObject.game.isPlayNowGame)
        {
            Debug.Log("OnPhotonCreateRoomFailed INVOKED &#$*^@&@%*&#$^(*#$*&#@$^&@#$^!#*&@$*%@&@&");
            // Only these three error codes reschedule the search, and any other code ends the flow
            // here. The IsInvoking check keeps at most one DelayedJoinLobby pending.
            if (codeAndMsg[0].ToString() == "32765" || codeAndMsg[0].ToString() == "32766" || codeAndMsg[0].ToString() == "32758")
            {
                if (!IsInvoking("DelayedJoinLobby"))
                    Invoke("DelayedJoinLobby", 0.5f);
            }
        }
    }

    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        if (GlobalGameObject.game.isPlayNowGame)
        {
            Debug.Log("OnPhotonJoinRoomFailed INVOKED &#$*^@&@%*&#$^(*#$*&#@$^&@#$^!#*&@$*%@&@&");
            // Same rule as a failed creation: the three codes reschedule the lobby search 0.5 s
            // later unless one is already pending.
            if (codeAndMsg[0].ToString() == "32765" || codeAndMsg[0].ToString() == "32766" || codeAndMsg[0].ToString() == "32758")
            {
                if (!IsInvoking("DelayedJoinLobby"))
                    Invoke("DelayedJoinLobby", 0.5f);
            }
        }
    }
}
