/*
 * Acts as the single persistent object that owns the player's managers, account fields and network
 * flags, reached by other code through the static game field. Awake keeps the first instance
 * across scene loads, fills component references, prepares PlayerPrefs defaults and calls Load.
 * Load rebuilds the experience, money, profile, store and AI managers from a binary save file, or
 * creates fresh ones. Save writes the same values back and is called by managers such as
 * GameProfileManager after each finished game. The rest provides popups, rank lookups, a Photon
 * room rejoin, scene switching and a blocking internet check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Net;
using ArabicSupport;
public class GlobalGameObject : MonoBehaviour
{
    /// <summary>
    /// Used to return a function if a popup returns true (Confirmation Popups mostly !!)
    /// </summary>
    /// <param name="confirmed"></param>
    /// 
    public delegate void ConfirmationDelegate(bool confirmed);
    /// <summary>
    /// Callback run when a message popup is clicked; see ShowMessage.
    /// </summary>
    public delegate void VoidDelegate();

    /// <summary>
    /// PromptForConfirmation sets this and Confirm calls it. It is not cleared after use, so every
    /// later Confirm call reaches the last delegate stored.
    /// </summary>
    private ConfirmationDelegate confirmTo;
    /// <summary>
    /// Set in Awake by the first instance; managers call GlobalGameObject.game.Save through it.
    /// </summary>
    public static GlobalGameObject game;
    [HideInInspector]
    public GlobalPhotonNetworkManager photonManager;
    //---- MEMBERS    
    [HideInInspector]
    public BeloteAPI api = new BeloteAPI();
    [HideInInspector]
    public UnityFacebookManager fbManager;


    //Managers

    public GameFriendNotificationManager friNotiManager;
    /// <summary>
    /// Load assigns this manager and the next four, from the save or as fresh objects, replacing
    /// whatever they held before.
    /// </summary>
    public GameExperienceManager experienceManager;
    public GameMoneyManager moneyManager;
    public GameProfileManager profileManager;
    public GameStoreManager storeManager;
    public GameAIManager aIManager;
    public MyKiiInitializeBehaviour kiiManager;
    public LocalNotificationManager localNotiManager;
    public Wizzo wizzoManager;
    [HideInInspector] public UnityAnalyticsIntegration analyticsManager;
    [HideInInspector]
    public UnityStandardAssets.ImageEffects.GenerateBlur blurGenerator;
    [HideInInspector]
    public UnityAdColonyManager adColonyManager;
    [HideInInspector]
    public UnityAdsManager unityAdsManager;
    //

    public string email;

    [HideInInspector]
    public LeaderboardsManager leaderboardManager;
    // ---- MEMBERS

    public List<EloRankSystem> RankSystem;
    public EloRank MyRank;

    //--Variables
    public bool dataRefreshed;


   
    public bool outdatedVersion;
    /// <summary>
    /// Friend requests block status
    /// </summary>
    public bool friendRequestsBlocked;
    /// <summary>
    /// Gift requests block status
    /// </summary>
    public bool giftRequestsBlocked;
    /// <summary>
    /// Only highestElo goes into and comes back from the save file; elo is not part of PlayerData.
    /// </summary>
    public int elo;
    public int highestElo;
    public string fbid;
    public string tid;
    public int aiDifficulty;
    public int TournamentIndex;
    public  int skillLevel;
    public int gameStyle;
    /// <summary>
    /// Default name until Load restores the saved one.
    /// </summary>
    public string userName="Player";
    public string shortCode=string.Empty;
    public string note=string.Empty;
    
    /// <summary>
    /// Starts at launch time and is replaced from the save when one loads.
    /// </summary>
    public System.DateTime refreshGiftTimer=System.DateTime.Now;
    
    //network variables
    public PhotonPlayer[] networkPlayers;
    public bool networkGame = true;
    public bool joinedLateGame;
    public bool isPlayNowGame;
    public bool cancelRematch;
    bool gamePaused = false;
    public int currentLevel = -1;
    public string invitedRoom = string.Empty;
    public bool hasInvite;
    public bool fromDC;
    public bool LeaveBtn;

    public bool promptedForRoomReturn;
    public bool fromRoomsPanel;


    public int posId;
    public string roomName;


    /// <summary>
    /// True when either fbid or email is non-empty; both null or empty gives false.
    /// </summary>
    public bool IsRegistered()
    {
        return !string.IsNullOrEmpty(fbid) || !string.IsNullOrEmpty(email);
    }



    /// <summary>
    /// The first instance survives scene loads and becomes game. Any later copy, such as one in a
    /// reloaded scene, destroys itself so only one set of managers exists.
    /// </summary>
    void Awake()
    {
        if (game == null)
        {
            DontDestroyOnLoad(gameObject);
            game = this;
            
            photonManager = GetComponent<GlobalPhotonNetworkManager>();

            fbManager = GetComponent<UnityFacebookManager>();

            analyticsManager = GetComponent<UnityAnalyticsIntegration>();

            blurGenerator = GetComponent<UnityStandardAssets.ImageEffects.GenerateBlur>();

            kiiManager = GetComponent<MyKiiInitializeBehaviour>();

            adColonyManager = GetComponent<UnityAdColonyManager>();

            unityAdsManager = GetComponent<UnityAdsManager>();

            localNotiManager = GetComponent<LocalNotificationManager>();
            MyRank = EloRank.None;
            // Only reports a mismatch between the two test flags; start-up continues either way.
            if (kiiManager.isTest != photonManager.isTestVersion)
            {
                ShowMessage("Kii Manager and photon are not on test check your settings");
            }
            // If creating Wizzo fails, the error is shown as a message and start-up carries on.
            try
            {

                 wizzoManager = new Wizzo(true);
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message);
            }
            if (PlayerPrefs.HasKey("musicVol"))
            {
                SoundManager.SetVolumeMusic(PlayerPrefs.GetFloat("musicVol"));
            }
            if(PlayerPrefs.HasKey("soundVol"))
            {
                SoundManager.SetVolumeSFX(PlayerPrefs.GetFloat("soundVol"));
            }
            if (!PlayerPrefs.HasKey("NOVWT")) {
                PlayerPrefs.SetInt("NOVWT",0);
            }
            // Resets the NOVWT counter once per calendar day. The stored short-date string is
            // compared with today's, so the first launch on a new day sets the counter to 0 and
            // records the new date.
            if (!PlayerPrefs.HasKey("LastDayPlayed"))
            {
                PlayerPrefs.SetString("LastDayPlayed" , System.DateTime.Today.ToString("d"));
            }
            else
            {
                if (System.DateTime.Today.ToString("d") != PlayerPrefs.GetString("LastDayPlayed"))
                {
                    PlayerPrefs.SetInt("NOVWT", 0);
                    PlayerPrefs.SetString("LastDayPlayed", System.DateTime.Today.ToString("d"));
                }
            }
            if (!PlayerPrefs.HasKey("lv")) {
                PlayerPrefs.SetInt("lv", 1);
            }
            if (!PlayerPrefs.HasKey("Voted"))
            {
                PlayerPrefs.SetInt("Voted" , 0);
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
           
            leaderboardManager = GetComponent<LeaderboardsManager>();
         
            // Load runs before the localization setup and creates every manager that the rest of
            // the game reads.
            Load();
            //arabic Localization
            I2.Loc.LocalizationManager.CurrentLanguage = "Arabic";
            // Arabic with right-to-left layout is set on every start, and LocalizeAll then
            // refreshes the localized components that already exist.
            I2.Loc.LocalizationManager.IsRight2Left = true;
            I2.Loc.LocalizationManager.LocalizeAll();
            Debug.Log("Language !! " + I2.Loc.LocalizationManager.CurrentLanguage);
            List<string> languages = I2.Loc.LocalizationManager.GetAllLanguages();
            foreach (string l in languages)
            {
                Debug.Log(l);
            }

            Application.targetFrameRate = 30;

        }
        else if (game != this)
        {
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// Receives the user's answer; does nothing if no prompt has stored a delegate yet.
    /// </summary>
    public void Confirm(bool c)
    {
        if (confirmTo != null)
        {
            confirmTo(c);

        }
    }
    /// <summary>
    /// Returns the rank of the first RankSystem entry whose inclusive MinElo to MaxElo range holds
    /// the value, so overlapping entries resolve by list order. With ranges such as 0–999 and
    /// 1000–1499, 1000 gives the second rank and 1500 gives EloRank.None.
    /// </summary>
    public EloRank GetEloRank(int Currentelo)
    {
        for (int i = 0; i < RankSystem.Count; i++)
        {
            if (Currentelo >= RankSystem[i].MinElo && Currentelo <= RankSystem[i].MaxElo)
                return RankSystem[i].Rank;
        }
        return EloRank.None;
    }
    /// <summary>
    /// Plain division with no clamping: 750 gives 0.5, 1500 gives 1 and 3000 gives 2.
    /// </summary>
    public float FillSliderByElo(int elo)
    {
        return (float)elo / 1500;
    }
    /// <summary>
    /// None hides the sprite; Bronze, Silver and Gold show it using the sprite of the same name;
    /// any other rank leaves it unchanged.
    /// </summary>
    public void RankSpriteUpdate(UISprite RankSprite , EloRank Rank)
    {
        switch (Rank)
        {
            case EloRank.None: RankSprite.enabled = false;
                break;
            case EloRank.Bronze: RankSprite.spriteName = "Bronze";RankSprite.enabled = true;
                break;
            case EloRank.Silver: RankSprite.spriteName = "Silver"; RankSprite.enabled = true;
                break;
            case EloRank.Gold: RankSprite.spriteName = "Gold"; RankSprite.enabled = true;
                break;

        }
    }
    /// <summary>
    /// If the message is a localization term with a translation, the translation is passed through
    /// ArabicFixer.Fix; otherwise the raw text goes to the popup. The delegate is stored before the
    /// popup is created so Confirm can reach it. Button labels are overwritten only when the caller
    /// passes text other than the default labels.
    /// </summary>
    public void PromptForConfirmation(ConfirmationDelegate d, string customMessage = null,string yes ="تأكيد", string no = "إلغاء")
    {
        if (customMessage != null && ! string.IsNullOrEmpty(I2.Loc.LocalizationManager.GetTermTranslation(customMessage)))
        {
            
            customMessage = ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(customMessage));
        }

        confirmTo = d;
        GameObject p = NGUITools.AddChild(GameObject.Find("UI Root"), (GameObject)Resources.Load("ConfirmationPopup"));
        p.GetComponent<ConfirmationPopup>().customMessage = customMessage;
        if(yes!= "تأكيد") {
            p.transform.FindDeepChild("Yes").Find("Label").GetComponent<UILabel>().text = ArabicFixer.Fix(yes);
        }
        if (no != "إلغاء")
        {
            p.transform.FindDeepChild("No").Find("Label (1)").GetComponent<UILabel>().text = ArabicFixer.Fix(no);
        }
    }
    /// <summary>
    /// Shows the panel on the object tagged outDate by setting its alpha to 1; that object must
    /// exist in the current scene.
    /// </summary>
    public void PromptForUpdate()
    {
        GameObject.FindGameObjectWithTag("outDate").GetComponent<UIPanel>().alpha = 1;
    }

    #region Network + Photon 

    /// <summary>
    /// Rejoins the Photon room of the current game. Outside a scene named gamescene (in any letter
    /// case) it returns at once unless fromRoomsPanel is set, and that flag is cleared after one
    /// use. The room name and seat come from the API callback, and the player's properties are set
    /// before JoinRoom is called.
    /// </summary>
    public void ReturnToRoom()
    {
        if (!fromRoomsPanel)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() != "gamescene")
                return;
        }
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        game.fromDC = true;
        fromRoomsPanel = false;
        game.api.GetGameParameters((BeloteAPI.GameParamterResponse response) =>
        {
            networkGame = true;
            posId = response.gameParamters.positionID;
            roomName = response.gameParamters.roomName;
            game.isPlayNowGame = false;
            ExitGames.Client.Photon.Hashtable playerProps = new ExitGames.Client.Photon.Hashtable();
            // goldUser comes from HasPremiumPack, and currentScene is always sent as menuScene
            // here.
            playerProps.Add("goldUser", game.storeManager.HasPremiumPack());
            playerProps.Add("currentScene", "menuScene");
            playerProps.Add("TeamPosition", posId);
            playerProps.Add("name", game.userName);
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
            PhotonNetwork.JoinRoom(roomName);

        
                            return;
        });
    }
    #endregion

    /// <summary>
    /// Always creates the SceneLoading popup. Going from GameScene to MenuScene is handled
    /// separately: sl.Load is called only when not in a room, and when in a room it asks to leave.
    /// That path also reconnects if disconnected and joins the InGameLobby lobby if outside one.
    /// Any other scene pair goes straight to sl.Load.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        SceneLoadingBehaviour sl = NGUITools.AddChild(GameObject.Find("UI Root"), (GameObject)Resources.Load("SceneLoading")).GetComponent<SceneLoadingBehaviour>();
       if(sceneName == "MenuScene" && Application.loadedLevelName == "GameScene")
        {
            if (!PhotonNetwork.inRoom)
            {
                sl.Load(sceneName);
            }

            if (!PhotonNetwork.connected)
            {
                PhotonNetwork.Reconnect();
            }

            if(PhotonNetwork.inRoom)
            {
                PhotonNetwork.LeaveRoom();
            }

            if (!PhotonNetwork.insideLobby)
            {
                PhotonNetwork.JoinLobby(new TypedLobby("InGameLobby", LobbyType.Default));
            }
                Debug.Log("New Scene Loading Logic !!!!!!");
        }
        else
            sl.Load(sceneName);
    }

    /// <summary>
    /// Text is translated as in PromptForConfirmation. With no delegate, OnClick is left unset.
    /// </summary>
    public void ShowMessage(string message, VoidDelegate d = null)
    {
        message = string.IsNullOrEmpty(I2.Loc.LocalizationManager.GetTermTranslation(message)) ? message : ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(message));
        MessagePopup mp = NGUITools.AddChild(GameObject.Find("UI Root"), (GameObject)Resources.Load("MessagePopup")).GetComponent<MessagePopup>();
        mp.message = message;
        if(d!=null)
        {
            mp.OnClick = new EventDelegate(()=> 
              {
                  d();
              });
        }
    }

    #region Save & Load

    /// <summary>
    /// Serializable snapshot of every persisted value. Fields marked OptionalField can be absent
    /// from a stream and still deserialize. A field added without that attribute makes files
    /// written before it existed fail with SerializationException, which Load treats as no save.
    /// </summary>
    [System.Serializable]
    private class PlayerData
    {
        public int totalExp;
        public int money;
        public int noGames;
        public int gamesWon;
        public int gamesLost;
        [System.Runtime.Serialization.OptionalField]
        public System.DateTime boosterDate = System.DateTime.Now;
        [System.Runtime.Serialization.OptionalField]
        public System.DateTime moneyBoosterDate = System.DateTime.Now;
        public int storeCardIndex;
        public int storeAvatarIndex;
        public List<int> chatOwned;
        public List<int> cardsOwned;
        public List<int> avatarsOwned;
        public List<int> packsActive;
        public List<int> defeatedBots;
        public int highestRank;
        public int lastRank;
        public string playerName;
        [System.Runtime.Serialization.OptionalField]
        public string shortCode = string.Empty;
        public System.DateTime lastSeenNotification;
        [System.Runtime.Serialization.OptionalField]
        public int highestElo = 1000;
        [System.Runtime.Serialization.OptionalField]
        public bool friendsBlocked;
        [System.Runtime.Serialization.OptionalField]
        public bool giftsBlocked;

        [System.Runtime.Serialization.OptionalField]
        public string fbid;
        [System.Runtime.Serialization.OptionalField]
        public string tid;
        [System.Runtime.Serialization.OptionalField]
        public int CurrentNumberofNetworkWonGames;

        [System.Runtime.Serialization.OptionalField]
        public List<int> blessingsOwned;
        [System.Runtime.Serialization.OptionalField]
        public int storeBlessingIndex;
        [System.Runtime.Serialization.OptionalField]
        public int RemaningBlessingMatches;
        [System.Runtime.Serialization.OptionalField]
        public List<int> EmojisOwned;
        [System.Runtime.Serialization.OptionalField]
        public System.DateTime refreshGiftTimer=System.DateTime.Now;

        [System.Runtime.Serialization.OptionalField]
        public int Hardcurrency;
        /// <summary>
        /// Argument order must match the Save call exactly, since the many adjacent int parameters
        /// would swap silently if reordered. A null ln falls back to the current time.
        /// </summary>
        public PlayerData(int e, int m, int n, int w, int lost, int sci, int sai, int hr, int lr, string pn, System.DateTime? ln, string sc, bool fb, bool gb, string fbid, string tid, int highestElo, System.DateTime boosterDate, System.DateTime moneyBoosterDate, int currentNumberofNetworkWonGames , int sbi , int RemaningBlessingMatches, System.DateTime _refreshGiftTimer, int hardcurrency)
        {
            totalExp = e;
            money = m;
            noGames = n;
            gamesWon = w;
            gamesLost = lost;
            highestRank = hr;
            lastRank = lr;
            storeCardIndex = sci;
            storeAvatarIndex = sai;
            storeBlessingIndex = sbi;
            playerName = pn;
            lastSeenNotification = ln == null ? System.DateTime.Now : ln.Value;
            shortCode = sc;
            giftsBlocked = gb;
            friendsBlocked = fb;
            this.fbid = fbid;
            this.tid = tid;
            this.highestElo = highestElo;
            this.boosterDate = boosterDate;
            this.moneyBoosterDate = moneyBoosterDate;
            this.CurrentNumberofNetworkWonGames = currentNumberofNetworkWonGames;
            this.RemaningBlessingMatches = RemaningBlessingMatches;
            this.refreshGiftTimer = _refreshGiftTimer;
            this.Hardcurrency = hardcurrency;
        }

        /// <summary>
        /// Lists are stored by reference, not copied, so Save serializes the managers' live lists.
        /// </summary>
        public void setPlayerDataStoreArrays(List<int> cho, List<int> cao, List<int> avo, List<int> paa, List<int> db , List<int> _blessingsOwend, List<int> _emojisOwned)
        {
            chatOwned = cho;
            cardsOwned = cao;
            avatarsOwned = avo;
            packsActive = paa;
            defeatedBots = db;
            blessingsOwned = _blessingsOwend;
            EmojisOwned = _emojisOwned;
        }
    }

    /// <summary>
    /// Only lets the save file's own types be read back.
    /// </summary>
    sealed class PlayerDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Accepts only PlayerData and List&lt;int&gt;. List&lt;int&gt; is matched by a name
        /// prefix, so whatever assembly details follow the element type are ignored. Any other type
        /// name, or a null one, throws SerializationException, which Load catches.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(PlayerData).FullName)
                return typeof(PlayerData);
            if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Int32,"))
                return typeof(List<int>);
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    /// <summary>
    /// File.Create truncates any existing GameData.dat, so each call replaces the whole save. Every
    /// manager read here must be non-null, which Load ensures. Reading the store lists through
    /// their getters also stamps storeManager.lastUpdate.
    /// </summary>
    public void Save()
    {

     
        BinaryFormatter bf = new BinaryFormatter();
       FileStream file =  File.Create(Application.persistentDataPath + "/GameData.dat");
        PlayerData playerData = new PlayerData(experienceManager.TotalExp, moneyManager.Money, profileManager.NoGames, profileManager.GamesWon, profileManager.GamesLost,
            storeManager.CardIndex, storeManager.AvatarIndex,profileManager.HighestRank, profileManager.LastRank, userName , GameFriendNotificationManager.lastSeenNotification, shortCode,friendRequestsBlocked, giftRequestsBlocked,
            fbid, tid,highestElo , storeManager.BoosterDate , storeManager.MoneyBoosterDate, profileManager.CurrentNumberofNewtworkGameWon , storeManager.BlessingIndex, storeManager.RemaningBlessingMatches, refreshGiftTimer, moneyManager.Hardcurrency);

        playerData.setPlayerDataStoreArrays(storeManager.ChatOwned, storeManager.CardsOwned, storeManager.AvatarsOwned, storeManager.PacksActive, aIManager.DefeatedBots, storeManager.BlessingsOwned, storeManager.EmojisOwned);

        bf.Serialize(file, playerData);
        file.Close();
    }

    /// <summary>
    /// Rebuilds all five managers. A missing file, or one rejected with SerializationException,
    /// leaves playerData null and produces fresh default managers. gamesLost is not read back,
    /// because GamesLost is derived from noGames and gamesWon.
    /// </summary>
    public void Load()
    {
        PlayerData playerData = null;
        if(File.Exists(Application.persistentDataPath + "/GameData.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/GameData.dat",FileMode.Open);
            try
            {
                playerData = (PlayerData)bf.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // an unreadable save: start as without one
            }
            file.Close();
        }
        if (playerData != null)
        {
            experienceManager = new GameExperienceManager(playerData.totalExp);
            moneyManager = new GameMoneyManager(playerData.money, playerData.Hardcurrency);
            profileManager = new GameProfileManager(playerData.noGames, playerData.gamesWon, playerData.lastRank, playerData.highestRank, playerData.CurrentNumberofNetworkWonGames);
            storeManager = new GameStoreManager(playerData.storeCardIndex, playerData.storeAvatarIndex);
            // Set through properties after construction, since the constructor takes only the card
            // and avatar indexes; each setter also stamps lastUpdate.
            storeManager.BlessingIndex = playerData.storeBlessingIndex;
            storeManager.RemaningBlessingMatches = playerData.RemaningBlessingMatches;
            storeManager.BoosterDate = playerData.boosterDate;
            storeManager.MoneyBoosterDate = playerData.moneyBoosterDate;
            storeManager.setGameStoreArrays(playerData.chatOwned, playerData.cardsOwned, playerData.avatarsOwned, playerData.packsActive, playerData.blessingsOwned, playerData.EmojisOwned);
            aIManager = new GameAIManager(playerData.defeatedBots);
            userName = playerData.playerName;
            GameFriendNotificationManager.lastSeenNotification = playerData.lastSeenNotification;
            shortCode = playerData.shortCode;
            friendRequestsBlocked = playerData.friendsBlocked;
            giftRequestsBlocked = playerData.giftsBlocked;
            this.fbid = playerData.fbid;
            this.tid = playerData.tid;
            this.highestElo = playerData.highestElo;
            this.refreshGiftTimer = playerData.refreshGiftTimer;

        }
        else
        {
            experienceManager = new GameExperienceManager();
            moneyManager = new GameMoneyManager();
            profileManager = new GameProfileManager();
            storeManager = new GameStoreManager();
            aIManager = new GameAIManager();
        }
    }
    #endregion

    #region  Network Utilities
    // Publick functions //

    public bool HasInternet()
    {
        // Makes a synchronous request that blocks the caller until it gets a response or fails.
        // Any exception, including the WebException that GetResponse throws for error statuses,
        // returns false.
        string results = string.Empty;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"http://google.com");
        try
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {

                // Only statuses 200 through 298 are read. The first 80 characters of the body must
                // contain the marker string, so a response from any other page returns false.
                bool resultsReceived = (int)response.StatusCode >= 200 && (int)response.StatusCode < 299;

                if (resultsReceived)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            results += ch;
                        }
                    }



                }
            }
        }
        catch
        {
            return false;
        }

        if (!results.Contains("schema.org/WebPage"))
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Application Controlls
    /// <summary>
    /// Forwards pause and resume to wizzoManager through the static game reference.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            game.wizzoManager.OnPause();
        }
        else {
            game.wizzoManager.OnResume();
                }
    }

    /// <summary>
    /// Keeps one pending notification of this kind: the id stored under 5DN is cancelled first,
    /// then the id returned by RegisterFiveDaysNotification is stored for the next quit.
    /// </summary>
    void OnApplicationQuit()
    {
        if (PlayerPrefs.HasKey("5DN"))
        {
            SA_Singleton<UM_NotificationController>.Instance.CancelLocalNotification(PlayerPrefs.GetInt("5DN"));
        }
        PlayerPrefs.SetInt("5DN" , game.localNotiManager.RegisterFiveDaysNotification());
    }
    #endregion

}
namespace Assets.Scripts.GamePlayObjects
{
    /// <summary>
    /// An empty class named List in its own namespace. It is unrelated to the generic
    /// List&lt;int&gt; used above, which comes from System.Collections.Generic.
    /// </summary>
    class List
    {
    }
}
