using Connector = KiiCorp.Cloud.Storage.Connector;
using System;
using System.Collections.Generic;
using UnityEngine;
using KiiCorp.Cloud.Unity;
using KiiCorp.Cloud.Storage;

public class MyKiiInitializeBehaviour : KiiInitializeBehaviour
{
    public bool isTest;

    [Header("Test Server Paramaters")]
    public string testAppID;
    public string testAppKey;
    [Header("Live Server Paramaters")]
    public string liveAppID;
    public string liveAppKey;

    public delegate void VoidCallback();
    public VoidCallback connectedCallback;

    /// <summary>
    /// The test or live pair is chosen before base.Awake runs, so the selection is in place when
    /// the base class initializes.
    /// </summary>
    public override void Awake()
    {
        if (isTest)
        {
            AppID = testAppID;
            AppKey = testAppKey;
        }
        else
        {
            AppID = liveAppID;
            AppKey = liveAppKey;
        }
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        Connect();
    }

    /// <summary>
    /// Signs in with the token stored under "token", or registers a pseudo user when there is none.
    /// Every failure calls Connect again, with no delay and no limit, so this only ends once a
    /// sign-in succeeds.
    /// </summary>
    public void Connect()
    {
        string token = PlayerPrefs.GetString("token");
        if(string.IsNullOrEmpty( token))
        {
            // Only a fresh registration schedules the daily bonus and sets the analytics user id.
            // A sign-in with a stored token does neither.
            KiiUser.RegisterAsPseudoUser(null, (user, exception) =>
            {
                // Check exception
                if (exception != null)
                {
                    Debug.Log("##### Failed to register user");
                    Connect();
                    return;
                }
                // The token is stored so the next launch takes the LoginWithToken branch instead
                // of creating another pseudo user.
                PlayerPrefs.SetString("token", KiiUser.AccessToken);
                // Get user URI.
                Debug.Log("Registered User URI : " + KiiUser.CurrentUser.ID);
                LoadMyData();
                GlobalGameObject.game.localNotiManager.RegisterDailyBonus();
                GlobalGameObject.game.analyticsManager.SetUserId(KiiUser.CurrentUser.ID);
            });
        }
        else
        {
            KiiUser.LoginWithToken(token, (user, exception) =>
            {
                // Check exception
                if (exception != null)
                {
                    Debug.Log("##### Failed to login + " + exception.ToString());
                    // Only an UnauthorizedException clears the token, so the retry registers a new
                    // pseudo user. Any other error retries with the same token.
                    if (exception is UnauthorizedException) PlayerPrefs.SetString("token", string.Empty);
                    Connect();
                    return;
                }
                LoadMyData();
                // Get user URI.
                Debug.Log("Logged User URI : " + KiiUser.CurrentUser.ID);
            });
        }
    }

    /// <summary>
    /// The first step of a chain: LoadMyData, then LoadNotifications, then LoadVersion. Each step
    /// starts the next only after it succeeds, and each retries itself on failure.
    /// </summary>
    public void LoadMyData()
    {
        // One object per user in "mydata", keyed by the user's ID.
        KiiObject obj = Kii.Bucket("mydata").NewKiiObject(KiiUser.CurrentUser.ID);
        obj.Refresh((refreshedObj, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Failed to load user data: " + exception.ToString();
                Debug.Log(message);
                LoadMyData();
                return;
            }

            if( KiiUser.CurrentUser.LinkedSocialAccounts.ContainsKey( Connector.Provider.FACEBOOK))
            {
                GlobalGameObject.game.fbid = KiiUser.CurrentUser.LinkedSocialAccounts[Connector.Provider.FACEBOOK].SocialAccountId;
            }
            else
            {
                GlobalGameObject.game.fbid = null;
            }

            if (KiiUser.CurrentUser.LinkedSocialAccounts.ContainsKey(Connector.Provider.TWITTER))
            {
                GlobalGameObject.game.tid = KiiUser.CurrentUser.LinkedSocialAccounts[Connector.Provider.TWITTER].SocialAccountId;
            }
            else
            {
                GlobalGameObject.game.tid = null;
            }

            if (!string.IsNullOrEmpty( KiiUser.CurrentUser.Email))
            {
                GlobalGameObject.game.email = KiiUser.CurrentUser.Email;
            }
            else
            {
                GlobalGameObject.game.email = null;
            }

            GlobalGameObject.game.userName = (string)refreshedObj["name"];
            GlobalGameObject.game.experienceManager = new GameExperienceManager((int)refreshedObj["exp"]);

            // When "hardcurrency" is missing, the money manager is built from "money" alone, and
            // the server is asked to create the hard currency field.
            if( refreshedObj.Has("hardcurrency"))
            {
                GlobalGameObject.game.moneyManager = new GameMoneyManager((int)refreshedObj["money"], (int)refreshedObj["hardcurrency"]);
            }
            else
            {
                GlobalGameObject.game.moneyManager = new GameMoneyManager((int)refreshedObj["money"]);
                GlobalGameObject.game.api.InitHardCurrency(null);
            }

            int noGames = (int)refreshedObj["noGames"];
            int gamesWon = (int)refreshedObj["gamesWon"];
            int lastRank = (int)refreshedObj["lastRank"];
            int highestRank = (int)refreshedObj["highestRank"];
            int currentNumberofNewtworkGameWon = (int)refreshedObj["currentNumberofNewtworkGameWon"];

            GlobalGameObject.game.profileManager = new GameProfileManager( noGames, gamesWon, lastRank, highestRank, currentNumberofNewtworkGameWon);

            //Friends Manager
            JsonOrg.JsonArray friends = (JsonOrg.JsonArray)obj["friends"];
            string[] friendsArray = UnityConstants.ConvertJsonArrayToStringArray(friends);
            GlobalGameObject.game.friNotiManager = new GameFriendNotificationManager(friendsArray);

            // Reads CardIndex from the current storeManager, so a storeManager must already exist
            // before this runs.
            GlobalGameObject.game.storeManager = new GameStoreManager(GlobalGameObject.game.storeManager.CardIndex, (int)refreshedObj["activeAvatar"]);
            GlobalGameObject.game.storeManager.BlessingIndex = (int)refreshedObj["activeBlessing"];
            if( refreshedObj.Has("RemaningBlessingGames"))
            {
                GlobalGameObject.game.storeManager.RemaningBlessingMatches = (int)refreshedObj["RemaningBlessingGames"];
            }
            else
            {
                GlobalGameObject.game.storeManager.RemaningBlessingMatches = 0;
            }

            GlobalGameObject.game.storeManager.setGameStoreArrays(
                new List<int>(UnityConstants.ConvertJsonArrayToIntArray(refreshedObj.GetJsonArray("chatOwned"))),
                new List<int>(UnityConstants.ConvertJsonArrayToIntArray(refreshedObj.GetJsonArray("cardsOwned"))),
                new List<int>(UnityConstants.ConvertJsonArrayToIntArray(refreshedObj.GetJsonArray("avatarsOwned"))),
                new List<int>(UnityConstants.ConvertJsonArrayToIntArray(refreshedObj.GetJsonArray("packsActive"))),
                new List<int>(UnityConstants.ConvertJsonArrayToIntArray(refreshedObj.GetJsonArray("blessingsOwned"))),
                refreshedObj.Has("emojisOwned") ? new List<int>(UnityConstants.ConvertJsonArrayToIntArray( refreshedObj.GetJsonArray("emojisOwned"))) : null
                );

            Debug.Log("booster Date");

            // Skipped when the field is absent or reads as the text "null". BoosterDate then keeps
            // the value it had before.
            if (refreshedObj.Has("boosterDate") && refreshedObj.GetString("boosterDate") != "null")
            {
                GlobalGameObject.game.storeManager.BoosterDate = UnityConstants.ConvertJSDateToDateTime(refreshedObj.GetLong("boosterDate"));
            }
            if (refreshedObj.Has("moneyBoosterDate") && refreshedObj.GetString("moneyBoosterDate") != "null")
            {
                GlobalGameObject.game.storeManager.MoneyBoosterDate = UnityConstants.ConvertJSDateToDateTime(refreshedObj.GetLong("moneyBoosterDate"));
            }
            if (refreshedObj.Has("freeAvatar"))
            {
                GlobalGameObject.game.storeManager.FreeAvatar = refreshedObj.GetInt("freeAvatar");
            }
            if (refreshedObj.Has("freeCards"))
            {
                GlobalGameObject.game.storeManager.FreeCards = refreshedObj.GetInt("freeCards");
            }
            if (refreshedObj.Has("elo"))
            {
                GlobalGameObject.game.elo = refreshedObj.GetInt("elo");
            }
            if (refreshedObj.Has("highestElo"))
            {
                GlobalGameObject.game.highestElo = refreshedObj.GetInt("highestElo");
            }
            if (refreshedObj.Has("shortCode"))
            {
                GlobalGameObject.game.shortCode = refreshedObj.GetString("shortCode");
            }
            if( refreshedObj.Has("preventFriendRequests"))
            {
                GlobalGameObject.game.friendRequestsBlocked = refreshedObj.GetBoolean("preventFriendRequests");
            }
            if (refreshedObj.Has("preventGiftRequests"))
            {
                GlobalGameObject.game.giftRequestsBlocked = refreshedObj.GetBoolean("preventGiftRequests");
            }
            if (refreshedObj.Has("elo"))
            {
                GlobalGameObject.game.elo = refreshedObj.GetInt("elo");
            }
            if (refreshedObj.Has("refreshGiftTimer"))
            {
                GlobalGameObject.game.refreshGiftTimer = UnityConstants.ConvertJSDateToDateTime(refreshedObj.GetLong("refreshGiftTimer"));
            }

            // Runs alongside the rest of the chain. On success, the ranks and active packs from
            // the server replace the values just read, and the game is saved. On error, the stored
            // values stay.
            GlobalGameObject.game.api.GetRank((BeloteAPI.UserDataResponse response) =>
            {
                if (response.error == null)
                {
                    GlobalGameObject.game.profileManager.LastRank = response.user.lastRank;
                    GlobalGameObject.game.profileManager.HighestRank = response.user.highestRank;
                    GlobalGameObject.game.storeManager.PacksActive = response.user.packsActive;
                    GlobalGameObject.game.Save();
                }
            });

            LoadNotifications();
            GlobalGameObject.game.api.SetupMyTopics();
        });
    }

    void LoadNotifications()
    {
        KiiObject obj = Kii.Bucket("notifications").NewKiiObject(KiiUser.CurrentUser.ID);
        obj.Refresh((refreshedObj, exception) =>
        {
            // Check exception
            if (exception != null)
            {
                string message = "Execution failed : " + exception.ToString();
                Debug.Log(message);
                LoadNotifications();
                return;
            }

            // Fires at most once, because the callback is cleared after it runs. It fires before
            // Notifications is replaced below, so it still sees the previous list.
            if (connectedCallback != null)
            {
                connectedCallback();
                connectedCallback = null;
            }

            if (obj.Has("notifications"))
            {
                JsonOrg.JsonArray notifications = (JsonOrg.JsonArray)obj["notifications"];
                GlobalGameObject.game.friNotiManager.Notifications = new LinkedList<NGuiNotification>(UnityConstants.ConvertJsonArrayToNGuiNotification(notifications));
            }
            else
            {
                GlobalGameObject.game.friNotiManager.Notifications = new LinkedList<NGuiNotification>();
            }
            LoadVersion();
        });
    }

    /// <summary>
    /// An empty or null version is retried at once. Both version strings must have at least two
    /// dot-separated integer parts, or int.Parse throws.
    /// </summary>
    void LoadVersion()
    {
        GlobalGameObject.game.api.GetLatestVersionAndNotes((version, note) =>
        {
            if (string.IsNullOrEmpty(version))
            {
                LoadVersion();

            }
            else
            {
                // Set before the comparison, so the data counts as refreshed whether or not an
                // update is needed.
                GlobalGameObject.game.dataRefreshed = true;

                int currentMajor = int.Parse(GameConstants.version.Split('.')[0]);
                int currentMinor = int.Parse(GameConstants.version.Split('.')[1]);
                int latestMajor = int.Parse(version.Split('.')[0]);
                int latestMinor = int.Parse(version.Split('.')[1]);

                // Only major and minor are compared, and they are compared as numbers. For
                // example, current "1.4" against latest "1.10" gives 4 < 10, so it is outdated.
                // Current "2.0" against latest "1.9" is not outdated.
                if (currentMajor < latestMajor || (currentMajor == latestMajor && currentMinor < latestMinor))
                {
                    GlobalGameObject.game.outdatedVersion = true;
                    GlobalGameObject.game.PromptForUpdate();
                    // Needs a MenuManager in the scene. FindObjectOfType returns null otherwise.
                    GameObject.FindObjectOfType<MenuManager>().OpenMainMenu();

                }
                GlobalGameObject.game.note = note;
            }
        });
    }
}
