/*
 * Drives the main menu screen. A refresh coroutine copies the player's avatar, level, experience,
 * coins, rank and friend counts into the UI every half second, while Update handles connectivity,
 * one-off startup checks and hotkeys. Start caches the loading overlay and the connection
 * indicator parts, and Reset rebuilds the circular menu's tweens and restarts the refresh loop.
 * The shared `timer` must climb to `timerLimit` while the server connection holds before the store
 * or quick play will open, and it drops to zero whenever the connection is lost. Account-linking
 * flows chain callbacks through social login, the game API and a cloud data reload, keeping the
 * loading overlay up in between.
 */
#undef DEBUG_MODE

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UITransition.Effect;
using UnityStandardAssets.ImageEffects;
using TouchScript.Gestures;
using manvscode.unity;
using manvscode.unity.examples;
using manvscode.unity.utilities;
using KiiCorp.Cloud.Storage.Connector;
using KiiCorp.Cloud.Storage;
using ArabicSupport;
using Stores;

/// <summary>
/// Main menu controller. ToggleCircleBar depends on the tween fields that only Reset assigns, so
/// Reset must run before the circle is toggled.
/// </summary>
public class NGUIMainBehaviour : NGUIMenuBehaviour
{
	public GameObject CircleBar;
	public NGUIFriendBehaviour friendMenu;
	public UIPanel dailyBonus;
	public UISprite avatar;
	public GameObject PremiumBagdeObj;
	public UILabel lvl;
	public UILabel userName;
	public UILabel money;
    public UISprite RankSprite;
	public UIProgressBar exp;
	public NGUIOutOfCoinsBehaviour outOfCoins;
	public UILabel[] newNotifications;
	public GameObject facebookLoginContainer;
    public UILabel onlineFriends;
    public GameObject connectingObject;
    public GameObject note;
    public GameObject reconnectionPopup;
    public GameObject roomDisconnectPopup;
    public GameObject roomsManager;
    /// <summary>
    /// Start clears this flag. Once set, the reconnection popup is not shown again until the next
    /// Start.
    /// </summary>
    public static bool Reconnectprompted = false ;
    /// <summary>
    /// No shown code clears this once it is set, so this instance shows the room-disconnect popup
    /// at most once.
    /// </summary>
    bool roomDisconnectPrompted;

    public GameObject offlinePlayPopup;
    public GameObject BanMusic;

    // Start privet Varialbl;
    static bool checkedForDailyBonus = false;
    /// <summary>
    /// Static. It stays false during the first Start, so no ad is shown the first time the menu
    /// opens.
    /// </summary>
    static bool openedBefore = false;

	/// <summary>
	/// Records which way the circle tweens last played, forward (open) or reverse (closed).
	/// </summary>
	bool circleOpened = false;
	TweenScale circleScaler;
	TweenRotation circleRotator;

	NetworkLoadingBehaviour loadingBehaviour;

	//Connecting Object
	TweenAlpha connectingTweener;
	UILabel connectingLabel;
    public GameObject connectingSprite;

    bool longCodeShown;

    /// <summary>
    /// Bonus value recorded by CheckForDailyBonus. ClaimDailyBonus later passes it to analytics.
    /// </summary>
    int amount;
	// End varialble 

	private IEnumerator UpdateInfo()
	{
		while(true)
		{


			avatar.spriteName = "avatar" + GlobalGameObject.game.storeManager.AvatarIndex;
			PremiumBagdeObj.SetActive(GlobalGameObject.game.storeManager.HasPremiumPack());
			lvl.text = "Lvl. " + GlobalGameObject.game.experienceManager.Level;
			// The float cast makes the division fractional. For example, Exp 150 out of a level
			// total of 600 gives a bar value of 0.25.
			exp.value = (float)GlobalGameObject.game.experienceManager.Exp / GlobalGameObject.game.experienceManager.GetLevelExp();
			userName.text = GlobalGameObject.game.userName;
			money.text = GlobalGameObject.game.moneyManager.Money + "";
			// The rank is recomputed from elo on every pass and stored on the global game object,
			// so other readers of MyRank see the updated value.
			GlobalGameObject.game.MyRank = GlobalGameObject.game.GetEloRank(GlobalGameObject.game.elo);

			GlobalGameObject.game.RankSpriteUpdate(RankSprite, GlobalGameObject.game.MyRank);

			// Every label in the array gets the same count. Each label's parent must carry a
			// UISprite and a TweenScale, because both are looked up on every pass.
			foreach(UILabel notiLabel in newNotifications)
			{
				if(GlobalGameObject.game.friNotiManager != null && GlobalGameObject.game.friNotiManager.NewNotificationCount > 0)
				{
					notiLabel.transform.parent.GetComponent<UISprite>().color = Color.red;
					notiLabel.transform.parent.GetComponent<TweenScale>().enabled = true;
					notiLabel.text = GlobalGameObject.game.friNotiManager.NewNotificationCount + "";
				}
				else
				{
					notiLabel.transform.parent.GetComponent<UISprite>().color = Color.black;
					notiLabel.transform.parent.GetComponent<TweenScale>().enabled = false;
					notiLabel.text = 0 + "";
				}
			}

            // An empty string hides the online count when no friend manager exists or no friends
            // are online.
            if (GlobalGameObject.game.friNotiManager != null && GlobalGameObject.game.friNotiManager.onlineFriends.Count > 0)
				{
					onlineFriends.text = GlobalGameObject.game.friNotiManager.onlineFriends.Count + " online";
				}
				else
				{
					onlineFriends.text = string.Empty;
				}

			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Runs once when the menu starts. It caches components that Update then uses every frame.
	/// </summary>
	void Start()
	{
        Reconnectprompted = false;
		loadingBehaviour = NetworkLoadingBehaviour.Instance;
        connectingTweener = connectingObject.GetComponent<TweenAlpha>();
		connectingLabel = connectingObject.GetComponentInChildren<UILabel>();
        // The active state of the "Canceled" child also serves as the offline marker. Update and
        // OpenLevelSelection both test it.
        connectingSprite = connectingObject.transform.Find("Canceled").gameObject;

        // On every opening after the first, an ad runs when Random.value is above 0.05, which is
        // roughly 95% of the time. Premium pack owners never see it.
        if(openedBefore && Random.value > 0.05f)
		{
			if (GlobalGameObject.game.storeManager.HasPremiumPack() == false)
			{
				GlobalGameObject.game.unityAdsManager.ShowAd();
			}

		}
		openedBefore = true;

		// The muted-music icon is shown only when the music volume is exactly zero.
		if (SoundManager.GetVolumeMusic() > 0f)
		{
			BanMusic.SetActive(false);
		}
		else
			BanMusic.SetActive(true);

		// Lets the network connection survive up to 40 seconds with the app in the background.
		PhotonNetwork.BackgroundTimeout = 40f;
	}

    void Update()
    {
        // Escape on key release asks for confirmation while the rooms panel is hidden. On Android
        // a confirmed prompt moves the app to the background through the current activity, and on
        // other platforms it quits.
        if (Input.GetKeyUp(KeyCode.Escape) && roomsManager.activeSelf == false)
        {
            GlobalGameObject.game.PromptForConfirmation(delegate (bool confirmed) {
                if (confirmed)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                        androidJavaObject.Call<bool>("moveTaskToBack", new object[] { true });
                    }
                    else
                    {
                        Application.Quit();
                    }
                    
                }
            }, ArabicFixer.Fix("هل ترغب في إغلاق اللعبة؟"), "تأكيد", "إلغاء");
        }

        HideCircleOnClickedOutside();



        // Runs once after the first data refresh. It checks the daily bonus and submits the
        // player's elo to the leaderboard.
        if (!checkedForDailyBonus && GlobalGameObject.game.dataRefreshed)
        {
            checkedForDailyBonus = true;
            CheckForDailyBonus();

            GlobalGameObject.game.leaderboardManager.SubmitElo(GlobalGameObject.game.elo);

        }

        // CheckForLongCode sets checkedForLongCode only when all of its own conditions pass. Until
        // then this block retries every frame.
        if (!checkedForLongCode && GlobalGameObject.game.dataRefreshed && !PlayerPrefs.HasKey("shownLongCode"))
        {
            CheckForLongCode();
        }


        // Marked as checked even when the note is empty, so the note slides in at most once per
        // menu instance.
        if (!checkedForNote && GlobalGameObject.game.dataRefreshed)
        {
            checkedForNote = true;
            if (!string.IsNullOrEmpty(GlobalGameObject.game.note))
            {
                note.GetComponentInChildren<UILabel>().text = GlobalGameObject.game.note;
                note.GetComponent<TweenPosition>().PlayForward();
            }
        }


        // The same Escape press also resets the menu on key down, unless a network load is in
        // progress.
        if (Input.GetKeyDown(KeyCode.Escape) && loadingBehaviour.IsLoading == false)
        {
            Reset();
        }

        // Reset money testing 
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.R))
        {
            GlobalGameObject.game.api.resetTimeBonus(delegate (BeloteAPI.UserDataResponse respone)
            {
                if (respone.error != null)
                {
                    if (respone.error.code == 1)
                    {
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لا يوجد رصيد كافي"), null);
                    }
                    else
                    {
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("حدث خطأ اثناء تنفيذ العملية .... برجاء إعادة المحاولة"), null);
                    }

                    NetworkLoadingBehaviour.Instance.EndLoading();
                }
                else
                {
                    print("mafesh error asln");
                    refreTimeGift.GetTime();
                }
            });
        }


        // is game disconnected ?
        if (Application.internetReachability == NetworkReachability.NotReachable || GlobalGameObject.game.outdatedVersion == true)
        {
            if (!connectingSprite.gameObject.activeSelf)
            {
                timer = 0;
                connectingSprite.gameObject.SetActive(true);
                connectingTweener.GetComponent<UIWidget>().alpha = 1;
                connectingTweener.enabled = false;
                connectingLabel.alpha = 1;
                connectingLabel.text = ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("No Connection"));


                playOffline = true;
            }
            // The room-disconnect popup appears only if the rooms panel is open when the
            // connection drops.
            if (roomsManager.activeSelf == true && roomDisconnectPrompted == false)
            {
                roomDisconnectPrompted = true;
                roomDisconnectPopup.SetActive(true);
            }

        }
        else
        {
            // Back online with the offline marker still showing: the reconnection popup opens
            // once.
            if (connectingSprite.gameObject.activeSelf == true && GlobalGameObject.game.photonManager.connected == true && Reconnectprompted == false)
            {
                Reconnectprompted = true;

                reconnectionPopup.SetActive(true);

                connectingSprite.gameObject.SetActive(true);

            }
            else if (GlobalGameObject.game.photonManager.connected)
            {
                if (timer < timerLimit)
                {
                    timer += Time.deltaTime;
                }

                // Hides the connection label once it has been showing. The rate-us check below
                // therefore runs once per hide, not every frame.
                if (connectingLabel.alpha > 0)
                {
                    connectingTweener.GetComponent<UIWidget>().alpha = 0;

                    connectingTweener.enabled = false;
                    connectingLabel.alpha = 0;


                    // Shows the rate-us popup only if the player has not voted, the level in the
                    // player's custom properties is above the last level saved under "lv", and it
                    // is at least 2. For example, level 3 with "lv" at 2 shows the popup and saves
                    // 3, so it waits until level 4.
                    if (PlayerPrefs.GetInt ("Voted") == 0 && PhotonNetwork.connected )
                    {
                        if ((int)PhotonNetwork.player.customProperties["level"] > PlayerPrefs.GetInt("lv") && (int)PhotonNetwork.player.customProperties["level"] >= 2)
                        {
                            Debug.LogError("Rate Us Shown");
                            PlayerPrefs.SetInt("lv", (int)PhotonNetwork.player.customProperties["level"]);
                            RateUsPopupUIManager.Instance.ShowRateus();
                        }
                    }

                }
            }
            else
            {
                // With no server connection, the timer restarts and the "Synchronizing" fade
                // starts. It is restarted only while the tweener is disabled, so it is not rewound
                // every frame.
                timer = 0;
                if (connectingTweener.enabled == false)
                {
                    connectingTweener.ResetToBeginning();
                    connectingTweener.PlayForward();
                    connectingLabel.alpha = 1;
                    connectingLabel.text = ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("Synchronizing"));
                }

            }
        }

        // Q starts quick play and O starts the rewarded-ad double bonus, the same paths the menu
        // buttons use.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            OpenLevelSelection();
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            ClaimDoubleDailyBonus();
        }

    }

	/// <summary>
	/// Switches between muted and half volume, saves the choice under "musicVol" and keeps the
	/// muted icon in step.
	/// </summary>
	public void ToggleSound()
	{
		if (SoundManager.GetVolumeMusic() > 0)
		{
			SoundManager.SetVolumeMusic(0);
			PlayerPrefs.SetFloat("musicVol", 0);

			BanMusic.SetActive(true);
		}
		else
		{
			SoundManager.SetVolumeMusic(0.5f);
			PlayerPrefs.SetFloat("musicVol", 0.5f);

			BanMusic.SetActive(false);
		}
	}
	/// <summary>
	/// Shows the unique code only for accounts with neither social id, when nothing is loading.
	/// PlayerPrefs records that it was shown, so it appears once per install.
	/// </summary>
	public void CheckForLongCode()
	{
		if (!NetworkLoadingBehaviour.Instance.IsLoading && string.IsNullOrEmpty(GlobalGameObject.game.fbid) && string.IsNullOrEmpty(GlobalGameObject.game.tid) && !PlayerPrefs.HasKey("shownLongCode"))
		{
			checkedForLongCode = true;

			GlobalGameObject.game.api.GetLongCode(delegate (string code)
			{
				PlayerPrefs.SetInt("shownLongCode", 1);
				GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("UniqueID")) + "\n[c][66b2ff]" + code + "[-][/c]", null);
			});
		}
	}

	/// <summary>
	/// Checks run in order: outdated version, then data refreshed, then the connection timer.
	/// Without refreshed data, or before the timer reaches its limit, a wait message appears
	/// instead of the store.
	/// </summary>
	public void ShowStore()
	{
		if (GlobalGameObject.game.outdatedVersion)
		{
			GlobalGameObject.game.PromptForUpdate();
		}
		else if (GlobalGameObject.game.dataRefreshed)
		{
            if (timer >= timerLimit)
            {
                menuManager.OpenStoreMenu();
            }
            else
            {
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يرجى الانتظار ... جاري تحميل المتجر"), null);
            }
			
		}
		else
		{
			GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"), null);
		}
	}

	/// <summary>
	/// The circle menu toggles even when the update prompt shows instead of the profile.
	/// </summary>
	public void ShowProfile()
	{
		if (GlobalGameObject.game.outdatedVersion)
		{
			GlobalGameObject.game.PromptForUpdate();
		}
		else
		{
			menuManager.OpenProfileMenu();
		}

		ToggleCircleBar();
	}

	public void ShowSocialLeaderBoards()
	{
		GlobalGameObject.game.leaderboardManager.ShowLeaderboards();
	}

	/// <summary>
	/// Flips the state and plays both tweens in the matching direction. The rotation and the scale
	/// always move together.
	/// </summary>
	public void ToggleCircleBar()
	{
		circleOpened = !circleOpened;
		if (circleOpened)
		{
			circleRotator.PlayForward();
			circleScaler.PlayForward();
		}
		else
		{
			circleRotator.PlayReverse();
			circleScaler.PlayReverse();
		}
	}
	
	/// <summary>
	/// Acts only when the panel alpha is exactly 0 or 1. If the panel is mid-fade nothing opens or
	/// closes, but the circle still toggles. Opening fills the friend list through a coroutine on
	/// this behaviour.
	/// </summary>
	public void ShowFriendMenu()
	{
		{
			if(friendMenu.GetComponent<UIPanel>().alpha == 0f)
			{
				if (GlobalGameObject.game.outdatedVersion)
				{
					GlobalGameObject.game.PromptForUpdate();
				}
				else
				{
					friendMenu.Show(false);
					StartCoroutine(TestChat.Instance.FillFriendList());
					TestChat.Instance.InitNotifications(false, true);
				}
			}
			else if(friendMenu.GetComponent<UIPanel>().alpha == 1f)
			{
				friendMenu.Hide();
				TestChat.Instance.InitNotifications(true, false);
			}
		}
		
		ToggleCircleBar();

	}

	public void CloseFriendMenu()
	{
		if(friendMenu.GetComponent<UIPanel>().alpha == 1f)
		{
			friendMenu.Hide();
		}
	}
	
	/// <summary>
	/// Invites need a live connection and at least the first level's bid in coins. With fewer
	/// coins, the out-of-coins panel opens instead.
	/// </summary>
	public void OpenFriendInvite()
	{
		if (GlobalGameObject.game.outdatedVersion)
		{
			GlobalGameObject.game.PromptForUpdate();
		}
		else if (!GlobalGameObject.game.photonManager.connected || Application.internetReachability == NetworkReachability.NotReachable)
		{
			GlobalGameObject.game.ShowMessage("Can't connect, please check your connection", null);
		}
		else
		{
			if (GlobalGameObject.game.moneyManager.Money < GameConstants.levels[0].bid)
			{
				outOfCoins.Show();
			}
			else
			{
				friendMenu.Show(true);
			}
		}
	}

	public void OpenChooseMenu()
	{
		selectionMenu.GetComponent<TweenAlpha>().Toggle();
	}

	/// <summary>
	/// Quick play entry. Checks run in order: device or network offline, outdated version, outside
	/// the lobby, offline flags, server not connected, network not connected, connection timer.
	/// Only when every gate passes does the game start loading and call play-now.
	/// </summary>
	public void OpenLevelSelection()
	{
        if (Application.internetReachability == NetworkReachability.NotReachable || GlobalPhotonNetworkManager.isInternet == false)
        {

            GlobalGameObject.game.ShowMessage("Can't connect, please check your connection", null);
            Debug.Log("Condition met at RoomsManager Script:  else if (NGUIMainBehaviour.playOffline && Application.internetReachability == NetworkReachability.NotReachable)");
            return;
        }
        

        if (GlobalGameObject.game.outdatedVersion == true)
            GlobalGameObject.game.PromptForUpdate();
        else
        {

            // While online but outside the lobby named "InGameLobby", it reconnects and asks the
            // player to wait.
            if (PhotonNetwork.lobby.Name != "InGameLobby" && playOffline == false)
            {
                Debug.Log("outta lobby ... cant update");

                PhotonNetwork.Reconnect();
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"), null);
            }
            else
            if ((playOffline || connectingSprite.gameObject.activeSelf))
            {
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("غير متصل بالانترنت .. تأكد من جودة الاتصال"), null);
                Debug.Log("offlineeeeeeeeee");
            }
            else if (!GlobalGameObject.game.photonManager.connected || Application.internetReachability == NetworkReachability.NotReachable || GlobalPhotonNetworkManager.isInternet == false)
            {


                Debug.Log("Condition met at NGUIMainBehaviour Script:  else if(!GlobalGameObject.game.photonManager.connected || Application.internetReachability == NetworkReachability.NotReachable)");
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"), null);
            }
            else if (!PhotonNetwork.connected)
            {
                Debug.Log("Condition met at NGUIMainBehaviour Script: if (!PhotonNetwork.connected)");

                PhotonNetwork.Reconnect();
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"), null);

            }
            else if (timer >= timerLimit)
            {
                Debug.Log("Condition met at NGUIMainBehaviour Script:  if(timer >= timerLimit)");

                GlobalGameObject.game.isPlayNowGame = true;
                NetworkLoadingBehaviour.Instance.StartLoading(false);

                // The parent object must carry a PlayNowRoomLogic component. The loading overlay
                // started above is left for that path to close.
                transform.parent.GetComponent<PlayNowRoomLogic>().CallPlayNow();
            }
            else
            {
                Debug.Log("Condition met at NGUIMainBehaviour Script:  last else");
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"), null);

            }

        }
	}
	
	/// <summary>
	/// Casts a ray from the first camera under the pointer on a left click. Any click whose hit is
	/// not CircleBar's own collider closes the open circle, including empty space and colliders on
	/// its children.
	/// </summary>
	private void HideCircleOnClickedOutside()
	{
		if(circleOpened && Input.GetMouseButtonDown(0))
		{
			var ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
			var hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider == null || hit.collider.transform != CircleBar.transform)
			{
				ToggleCircleBar();
			}
		}
	}

	/// <summary>
	/// The type is 0 for a normal claim and 1 after a rewarded ad. The panel fades out before the
	/// request is sent. On success, the money manager is replaced with one built from the server's
	/// coin total, and a local notification is registered.
	/// </summary>
	public void ClaimDailyBonus(int type = 0)
	{
		TweenAlpha.Begin(dailyBonus.gameObject, 0.15f, 0.0f);
		NetworkLoadingBehaviour.Instance.StartLoading(false);
		GlobalGameObject.game.api.ClaimDailyBonus(delegate (BeloteAPI.ClaimDailyBonusResponse response)
		{
			NetworkLoadingBehaviour.Instance.EndLoading();
			
			if(response.error != null)
			{
				GlobalGameObject.game.ShowMessage("Error adding daily bonus", null);
			}
			else
			{
				GlobalGameObject.game.moneyManager = new GameMoneyManager(response.money);
				GlobalGameObject.game.analyticsManager.ClaimedDailyBonus(GlobalGameObject.game.experienceManager.Level, amount);
				GlobalGameObject.game.localNotiManager.RegisterDailyBonus();
				
			}
		}, type);
	}
	/// <summary>
	/// The overlay starts before the ad. On success ClaimDailyBonus starts it again and closes it
	/// in its own callback. On failure it is closed here.
	/// </summary>
	private void ClaimDoubleDailyBonus()
	{
		NetworkLoadingBehaviour.Instance.StartLoading(false);
		GlobalGameObject.game.unityAdsManager.ShowRewardedAd(delegate (bool success)
		{
			if (success == true)
			{
				ClaimDailyBonus(1);
			}
			else
			{
				GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Error loading reward video"))), null);

				NetworkLoadingBehaviour.Instance.EndLoading();
			}
		});
	}
	


	/// <summary>
	/// Skipped for outdated versions. If the bonus can be claimed, the highlight under the child
	/// named "reward " plus the index is turned on, so index 2 finds "reward 2". The panel fades in
	/// only after the blur capture calls back.
	/// </summary>
	private void CheckForDailyBonus()
	{
		if (!GlobalGameObject.game.outdatedVersion)
		{
			GlobalGameObject.game.api.CheckDailyBonus(delegate (BeloteAPI.CheckDailyBonusResponse response)
			{
                Debug.Log("Checking for daily bonus");
                if (response.error != null)
				{
					checkedForDailyBonus = false;
				}
				else
				{
					if (response.canClaim)
					{
                        Debug.Log("Daily bonus: "+response.currentBonus);

						TransformDeepChildExtension.FindDeepChild(TransformDeepChildExtension.FindDeepChild(dailyBonus.transform, "reward " + response.currentBonusIndex).transform, "s_highLighted").gameObject.SetActive(true);
						amount = response.currentBonus;
						GlobalGameObject.game.blurGenerator.Capture(delegate (Texture tex)
						{
							TweenAlpha.Begin(dailyBonus.gameObject, 0.15f, 1.0f);
						}); 
					}
				}
			});
		}
	}

	/// <summary>
	/// Checks run in order: outdated version, no refreshed data, already linked. Otherwise it
	/// fetches friend ids and then links the account on the server, sending an empty friend array.
	/// </summary>
	public void LinkFacebook()
	{
		if (GlobalGameObject.game.outdatedVersion)
		{
			GlobalGameObject.game.PromptForUpdate();
		}
		else if (!GlobalGameObject.game.dataRefreshed)
		{
			GlobalGameObject.game.ShowMessage("Failed to connect, please make sure you have an internet connection", null);
		}
		else if (!string.IsNullOrEmpty(GlobalGameObject.game.fbid))
		{
			GlobalGameObject.game.ShowMessage("Already linked to facebook", null);
		}
		else
		{
			NetworkLoadingBehaviour.Instance.StartLoading(false);
            GlobalGameObject.game.fbManager.GetFriendIds(delegate (string[] friendIds)
            {
                if (friendIds == null)
				{
					GlobalGameObject.game.ShowMessage("Failed to fetch facebook data, please make sure you provided the required info", null);
					NetworkLoadingBehaviour.Instance.EndLoading();
				}
				else
				{
					GlobalGameObject.game.api.LinkFacebook(GlobalGameObject.game.fbManager.FacebookAccessToken, new string[0], delegate (BeloteAPI.UserDataResponse response)
					{
						NetworkLoadingBehaviour.Instance.EndLoading();
						if (response.error != null)
						{
							// Error code 11 leads to a restore prompt. Confirming logs in with the
							// social token, which replaces the current account with the linked
							// one.
							if (response.error.code == 11)
							{
								GlobalGameObject.game.PromptForConfirmation(delegate (bool confirmed)
										{
									if (confirmed)
									{
										NetworkLoadingBehaviour.Instance.StartLoading(false);
                                        KiiUser.LoginWithFacebookToken(GlobalGameObject.game.fbManager.FacebookAccessToken, delegate (KiiUser user, System.Exception e)
                                        {
                                            if (e != null)
										{
											NetworkLoadingBehaviour.Instance.EndLoading();
											print("##### Failed to login with FB + " + e);
											GlobalGameObject.game.ShowMessage("Failed to download account, please try again.", null);
										}
										else
										{
											// The new access token is saved under "token", which
											// linkTwitter also reads.
											PlayerPrefs.SetString("token", KiiUser.AccessToken);
											Debug.Log("Logged User URI : " + KiiUser.CurrentUser.ID);

													// The hook is assigned before LoadMyData, so it is
													// in place when that load reports back. It closes
													// the overlay and offers to add friends.
													GlobalGameObject.game.kiiManager.connectedCallback = delegate ()
													{
														NetworkLoadingBehaviour.Instance.EndLoading();

														GlobalGameObject.game.PromptForConfirmation(delegate (bool confirmed2)
														{
															if (confirmed2)
															{
																AddFacebookFriend();
															}
													}, "your friends will be added","تأكيد","إلغاء");
														facebookLoginContainer.SetActive(false);
													};

											GlobalGameObject.game.kiiManager.LoadMyData();
												NewUserDiscountManager.Instance.checkedForNewUser = false;
										}
										});
									}
										}, "Facebook account is already linked\n" +
"Restoring it will remove the current account\n" +
"Restore account?", "تأكيد", "إلغاء");
							}
							else
							{
								GlobalGameObject.game.ShowMessage(response.error.message, null);
							}
						}
						else
						{
							// On a successful link, the id is stored, the returned friends are
							// added and the game is saved. Then an offer to add more friends
							// follows.
							GlobalGameObject.game.fbid = GlobalGameObject.game.fbManager.FacebookId;
							GlobalGameObject.game.friNotiManager.AddFriends(response.user.friendIds);
							facebookLoginContainer.SetActive(false);
							GlobalGameObject.game.fbManager.TrackUser();
							GlobalGameObject.game.analyticsManager.LinkedFacebook(friendIds.Length);
							GlobalGameObject.game.Save();
							NewUserDiscountManager.Instance.checkedForNewUser = false;
							GlobalGameObject.game.PromptForConfirmation(delegate (bool confirmed2)
							{
								if (confirmed2)
								{
									AddFacebookFriend();
								}
							}, "your friends will be added", "تأكيد", "إلغاء");
						}
					});
				}
			}, 100);
		}
	}

	/// <summary>
	/// Needs an existing link. It re-fetches friend ids, sends them all to the server and merges
	/// the returned friend list before saving.
	/// </summary>
	public void AddFacebookFriend()
	{
		if (GlobalGameObject.game.outdatedVersion)
		{
			GlobalGameObject.game.PromptForUpdate();
		}
		else if (!GlobalGameObject.game.dataRefreshed)
		{
			GlobalGameObject.game.ShowMessage("Failed to connect, please make sure you have an internet connection", null);
		}
		else if (string.IsNullOrEmpty(GlobalGameObject.game.fbid))
		{
			GlobalGameObject.game.ShowMessage("link to facebook first", null);
		}
		else
		{
			NetworkLoadingBehaviour.Instance.StartLoading(false);
			GlobalGameObject.game.fbManager.GetFriendIds(delegate (string[] friendIds)
            {
				if (friendIds == null)
				{
					GlobalGameObject.game.ShowMessage("Failed to fetch facebook data, please make sure you provided the required info", null);
					NetworkLoadingBehaviour.Instance.EndLoading();
				}
				else
				{
					GlobalGameObject.game.api.AddFacebookFriends(friendIds, delegate (BeloteAPI.UserDataResponse response)
					{
						NetworkLoadingBehaviour.Instance.EndLoading();
						if (response.error != null)
						{
							GlobalGameObject.game.ShowMessage(response.error.message, null);
						}
						else
						{
							GlobalGameObject.game.friNotiManager.AddFriends(response.user.friendIds);
							GlobalGameObject.game.Save();
						}
					});
				}
			}, 100);
		}
	}


	#region Twitber

	/// <summary>
	/// With no saved token it connects to the cloud service first. Linking then continues only on
	/// Android, either initialising the plugin or, if it is already initialised, authenticating
	/// right away.
	/// </summary>
	public void linkTwitter()
	{
		if (GlobalGameObject.game.outdatedVersion == true) GlobalGameObject.game.PromptForUpdate();
		else
		{
			if (GlobalGameObject.game.dataRefreshed == false)

				GlobalGameObject.game.ShowMessage("Failed to connect, please make sure you have an internet connection", null);

			else
			{
				string accessToken = PlayerPrefs.GetString("token");
				if (string.IsNullOrEmpty(accessToken))
				{
					GlobalGameObject.game.kiiManager.Connect();
				}

				if ((Application.platform == RuntimePlatform.Android))
				{

					Debug.Log("===========link twitter===========");
					if (!SA_Singleton<SPTwitter>.Instance.IsInited)
					{
						SA_Singleton<SPTwitter>.Instance.Init();

						SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += Instance_OnTwitterInitedAction;
					}
					else
					{
						SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
						SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += Instance_OnAuthCompleteAction;
					}

				}
				else
				{
				}


			}

		}
	}


	/// <summary>
	/// Unsubscribes first so the handler runs once per initialisation. Then it links if already
	/// authenticated, or starts authentication.
	/// </summary>
	private void Instance_OnTwitterInitedAction(TWResult obj)
	{
		SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction -= Instance_OnTwitterInitedAction;


		if (obj.IsSucceeded)
		{

			Debug.Log(obj.data);


			if (SA_Singleton<SPTwitter>.Instance.IsAuthed)
			{
				linkCurrentUserWithTwitter();
			}
			else
			{
				SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
				SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += Instance_OnAuthCompleteAction;
			}
		}
		else
		{
			Debug.Log(obj.data);

		}


	}
	/// <summary>
	/// Also unsubscribes itself before acting, so a later authentication does not link twice.
	/// </summary>
	private void Instance_OnAuthCompleteAction(TWResult obj)
	{
		SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= Instance_OnAuthCompleteAction;


		if (obj.IsSucceeded)
		{

			linkCurrentUserWithTwitter();

		}
		else
		{

			Debug.Log(obj.data);
		}
	}

	/// <summary>
	/// Links the current cloud user with the access token and secret. An error message containing
	/// "Conflict" offers to restore the linked account instead. Other errors are shown as they are.
	/// </summary>
	private void linkCurrentUserWithTwitter()
	{
		Dictionary<string, string> accessCredential = new Dictionary<string, string>();

		accessCredential.Add("accessToken", SA_Singleton<AndroidTwitterManager>.Instance.AccessToken);
		accessCredential.Add("accessTokenSecret", SA_Singleton<AndroidTwitterManager>.Instance.AccessTokenSecret);

		KiiUser.CurrentUser.LinkWithSocialNetwork(accessCredential, Provider.TWITTER, delegate (KiiUser user, System.Exception exception)
		{
			
			if (exception != null)
			{
				if (exception.Message.Contains("Conflict"))
				{

					GlobalGameObject.game.PromptForConfirmation(delegate (bool confirmed)
					{
						if (confirmed)
						{


							NetworkLoadingBehaviour.Instance.StartLoading(false);
							KiiUser.LoginWithSocialNetwork(accessCredential, Provider.TWITTER, delegate (KiiUser cuser, System.Exception e)
							{
								if (e != null)
								{
									NetworkLoadingBehaviour.Instance.EndLoading();
									print("##### Failed to login with twitter + " + e);
									GlobalGameObject.game.ShowMessage("Failed to download account, please try again.", null);
								}
								else
								{
									PlayerPrefs.SetString("token", KiiUser.AccessToken);
									Debug.Log("Logged User URI : " + KiiUser.CurrentUser.ID);

									GlobalGameObject.game.kiiManager.connectedCallback = delegate ()
									{
										NetworkLoadingBehaviour.Instance.EndLoading();
										facebookLoginContainer.SetActive(false);
									};

									GlobalGameObject.game.kiiManager.LoadMyData();

									// The Twitter id is read from the user's linked accounts right
									// after login, not from the plugin.
									GlobalGameObject.game.tid = KiiUser.CurrentUser.LinkedSocialAccounts[Provider.TWITTER].SocialAccountId;


									//========================================================
									// save game for tweeter to do not show the form again 
									GlobalGameObject.game.Save();
									// Saving "openedOnce" alongside the game keeps the login form
									// from appearing again.
									PlayerPrefs.SetString("openedOnce", "true");
									//========================================================


								}
							});


						}
						else
						{
						}
					}, ArabicFixer.Fix("عضوية تويتر موجودة بالفعل ، استرداد العضوية سيقوم بمسح العضوية الحالية ؟"), "تأكيد", "إلغاء");



				}
				else
				{
					GlobalGameObject.game.ShowMessage(exception.Message, null);
				}
			}
			else
			{
				// A clean link is then registered with the game API. Cloud data is reloaded and
				// the id is saved only if that call succeeds.
				GlobalGameObject.game.api.LinkTwitter(KiiUser.CurrentUser.LinkedSocialAccounts[Provider.TWITTER].SocialAccountId, delegate (BeloteAPI.UserDataResponse response)
				{
					if (response.error != null)
					{
						GlobalGameObject.game.ShowMessage(response.error.message, null);
					}
					else
					{
						GlobalGameObject.game.kiiManager.LoadMyData();

						GlobalGameObject.game.tid = KiiUser.CurrentUser.LinkedSocialAccounts[Provider.TWITTER].SocialAccountId;

						GlobalGameObject.game.Save();
					}
				});

			}
		}

);
	}
	#endregion


	/// <summary>
	/// Playing each tween forward and then rewinding it puts both at their start, and disabling
	/// them stops any motion. The transform is then set to the tweens' from values, so the circle
	/// shows closed.
	/// </summary>
	protected override void Reset()
	{
		
		circleScaler = CircleBar.GetComponent<TweenScale>();
		circleRotator = CircleBar.GetComponent<TweenRotation>();

		circleScaler.PlayForward();
		circleRotator.PlayForward();
		
		circleScaler.ResetToBeginning();
		circleRotator.ResetToBeginning();
		
		circleRotator.enabled = false;
		circleScaler.enabled = false;
		
		CircleBar.transform.localScale = circleScaler.from;
		CircleBar.transform.localRotation = Quaternion.Euler(circleRotator.from);
		
		// Stopping every coroutine on this behaviour also ends any friend list fill that
		// ShowFriendMenu started.
		StopAllCoroutines();
		StartCoroutine(UpdateInfo());

		friendMenu.Hide();
        onlineFriends.text = string.Empty;
	}
	/// <summary>
	/// Set by CheckForLongCode once its conditions pass, and it stops Update from calling it again.
	/// </summary>
	private bool checkedForLongCode = false;
	private bool checkedForNote = false;
	/// <summary>
	/// Seconds the server connection must hold before the store and quick play open.
	/// </summary>
	public float timerLimit = 3.5f;

	/// <summary>
	/// Counted up in Update while connected, and reset to zero on disconnect or when the server is
	/// not connected.
	/// </summary>
	public float timer = 0;
	/// <summary>
	/// Static, so the offline state persists across menu reloads. OpenLevelSelection reads it to
	/// refuse online play.
	/// </summary>
	public static bool playOffline = false;

	public GameObject selectionMenu;

	public RefreshTimeGift refreTimeGift;

	/// <summary>
	/// Marks the player as having voted, which stops the rate-us check in Update, then opens the
	/// store page for this app's identifier.
	/// </summary>
	public void OpenStoreForVote()
	{


		PlayerPrefs.SetInt("Voted", 1);
		Application.OpenURL("market://details?id=" + Application.identifier); // Make a link of our game


	}

	/// <summary>
	/// Sets the same "Voted" flag without opening the store, so the rate-us popup stops appearing.
	/// </summary>
	public void NoVote()
	{
		PlayerPrefs.SetInt("Voted", 1); // make the game not show the diloge again 
	}
}
