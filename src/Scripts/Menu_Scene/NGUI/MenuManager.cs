/*
 * Switches the menu scene's menus and popups, each a child NGUIMenuBehaviour set up in Awake.
 * ChangeMenu fades out the current menu and opens the new one once the fade ends. ChangePopup
 * toggles or swaps popups, then ignores calls for MenuToggleInterval seconds. The other entry
 * points pick a menu and set options on it first. Some of them first check data refresh or Photon
 * connection, or fetch a profile. Start opens the main menu, or the login menu on first launch,
 * which it records in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class MenuManager : MonoBehaviour {
	private NGUIMenuBehaviour[] menus;
	
	/// <summary>
	/// Assigned in Awake, so the most recently awakened manager is the one reached.
	/// </summary>
	public static MenuManager Instance;

    public float MenuToggleInterval = 0.4F;
    public bool ReadyToChange = true;
	public NGUIMenuBehaviour CurrentMenu;
	public NGUIMenuBehaviour CurrentPopup;
	public NGUINotificationBehaviour NotifPopup;
	public NGUIFriendBehaviour FriendPopup;
	public NGUILeaderboardsBehaviour LeaderboardPopup;
	public NGUIMenuBehaviour LanguageMenu;
	public NGUIMenuBehaviour LoginMenu;
	public NGUIMenuBehaviour MainMenu;
	public NGUIMenuBehaviour StoreMenu;
	public NGUIProfileBehaviour ProfileMenu;
	public NGUIMenuBehaviour AISelectionMenu;
	public NGUILevelSelectionBehaviour LevelSelectionMenu;
	public NGUIMenuBehaviour TournamentMenu;
	public NGUIMenuBehaviour SettingsPopup;
	
	public RoomsManager roomsManager;
	
	private NetworkLoadingBehaviour loadingBehaviour;
	
	void Awake () {
		Instance = this;
        // Starts the shared internet check only while GlobalPhotonNetworkManager allows it.
        CallCheckInternetConnection();
		// Passing true also finds inactive children. Init activates each one, caches its panel,
		// sets alpha to 0 and deactivates it.
		menus = GetComponentsInChildren<NGUIMenuBehaviour>(true);
		foreach (NGUIMenuBehaviour menu in menus) menu.Init();
		
		GlobalGameObject.game.api.GetLatestNews(null);
	}

    void delayedJoinLobby()
    {
        Debug.Log("joining general lobbbbbyyyyyyyy");
        GlobalGameObject.game.photonManager.GoToLobby("GeneralLobby");
    }
	
	void Start () {
		loadingBehaviour = NetworkLoadingBehaviour.Instance;
		// ChangePopup compares against CurrentPopup, so the settings popup stands in until another
		// popup opens.
		CurrentPopup = SettingsPopup;
		
		Debug.Log(PlayerPrefs.HasKey("openedOnce"));
		// A first launch also mutes music and saves that volume before showing the login menu.
		if (PlayerPrefs.HasKey("openedOnce")) {
            CurrentMenu = MainMenu;
        }
		else {
			
			SoundManager.SetVolumeMusic(0.0f);
			PlayerPrefs.SetFloat("musicVol", 0.0f);
			Debug.Log("zed was hereeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
			CurrentMenu = LoginMenu;
			PlayerPrefs.SetString("openedOnce", "true");
		}
		CurrentMenu.Open();
	}
	
	public void ChangeMenu (NGUIMenuBehaviour menu) {
		// The callback runs after the fade-out ends, when CurrentMenu has already been reassigned
		// below, so it opens the new menu.
		CurrentMenu.Close( delegate { CurrentMenu.Open(); });
		CurrentMenu = menu;
	}
	
	public void ChangePopup (NGUIMenuBehaviour PopupObj) {

        if (!ReadyToChange)
        {
            return;
        }
		// The friend, notification and leaderboard popups are hidden on every call that gets past
		// the guard.
		FriendPopup.Hide();
		NotifPopup.CloseNofiticationMenu();
		LeaderboardPopup.Hide();
        ReadyToChange = false;
        // With the default 0.4, a second call within 0.4 seconds returns at the guard above.
        Invoke("CanChangeMenu", MenuToggleInterval);
		
		Debug.Log(CurrentPopup.name);
		Debug.Log(PopupObj.name);

        // Alpha is compared exactly with 0 and 1, so a popup caught mid-fade at 0.5 matches no
        // branch and nothing opens or closes.
        if (CurrentPopup == PopupObj)
        {
            if ((PopupObj.GetComponent<UIPanel>()).alpha == 0)
            {
                PopupObj.Open();
            }
            else if ((PopupObj.GetComponent<UIPanel>()).alpha == 1)
            {
                PopupObj.Close();
            }

        } else if ((CurrentPopup.GetComponent<UIPanel>()).alpha == 1)
        {
                CurrentPopup.Close();
                PopupObj.Open();
                CurrentPopup = PopupObj;

        } else if ((CurrentPopup.GetComponent<UIPanel>()).alpha == 0)
        {
            CurrentPopup = PopupObj;
            CurrentPopup.Open();
        }
	}

    private void CanChangeMenu()
    {
        ReadyToChange = true;
    }

	public void OpenMainMenu () {
		ChangeMenu (MainMenu);
	}
	
	public void OpenMainMenuWithDelay () {
		NetworkLoadingBehaviour.Instance.StartLoading();
		OpenMainMenu();
		// The overlay stays about 2.5 seconds: 1.5 here plus EndLoading's one-second delay.
		Invoke("CancelLoading", 1.5f);
	}
	
	void CancelLoading () {
		NetworkLoadingBehaviour.Instance.EndLoading();
	}
	
	public void OpenStoreMenu () {
		ChangeMenu(StoreMenu);
	}
	
	public void OpenStoreAvatarMenu () {
		((NGUIStoreBehaviour)StoreMenu).customGridIndex = 1;
		ChangeMenu(StoreMenu);
	}
	
	public void OpenStorePacksMenu () {
		((NGUIStoreBehaviour)StoreMenu).customGridIndex = 3;
		ChangeMenu(StoreMenu);
	}
	
	public void OpenStoreCoinsMenu () {
		if (GlobalGameObject.game.dataRefreshed){
            // While the rooms panel is shown, the player is asked to confirm before leaving for
            // the store.
            if (RoomsManager.Instance != null && RoomsManager.Instance.RoomsPanel.active)
            {
                RoomsManager.Instance.DisplayConfirmGoToStorePopup();
            }
            else
            {
                ((NGUIStoreBehaviour)StoreMenu).customGridIndex = 0;
                ChangeMenu(StoreMenu);
            }
        }
		else {
			GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("يرجى الانتظار ... جاري الاتصال بالخادم"));
		}
	}
	
	public void OpenProfileMenu () {
		ChangePopup(ProfileMenu);
	} 
	
	public void OpenUserProfile (string userId) {
		NetworkLoadingBehaviour.Instance.StartLoading();
		GlobalGameObject.game.api.GetUserProfile(userId, delegate(BeloteAPI.UserDataResponse response) {
			NetworkLoadingBehaviour.Instance.EndLoading();
			if (response.error == null) {
				ProfileMenu.otherUserId = userId;
				ProfileMenu.otherUser = response.user;
                // The profile popup opens 0.3 seconds after the data arrives, through
                // DelayedOpenProfile.
                StartCoroutine( "DelayedOpenProfile");
				
			} else {
				GlobalGameObject.game.ShowMessage("Error retreiving user info");
			}
		});
	}

    System.Collections.IEnumerator DelayedOpenProfile()
    {
        yield return new WaitForSeconds(0.3f);
        ChangePopup(ProfileMenu);
        
    }

    public void OpenUserProfileNotById(BeloteAPI.BeloteAPIUser otherUserr)
    {
        ProfileMenu.otherUser = otherUserr;
        ChangePopup(ProfileMenu);
    }

	public void OpenLevelSelectionMenu () {
		if (GlobalGameObject.game.photonManager.connected){
			// Null clears any invite left from OpenFriendMatchingMenu, so level selection opens
			// without a friend.
			LevelSelectionMenu.invitedFriendId = null;
			ChangeMenu (LevelSelectionMenu);
		}
		else {
			GlobalGameObject.game.ShowMessage("Can't connect, please check your connection");
		}
	}
	
	public void OpenAISelectionMenu () {
		ChangeMenu (AISelectionMenu);
	}
	
	public void OpenTournamentMenu () {
		ChangeMenu (TournamentMenu);
	}
	
	public void OpenFriendMatchingMenu (string friendId) {
		if (GlobalGameObject.game.photonManager.connected){
			LevelSelectionMenu.invitedFriendId = friendId;
			ChangeMenu (LevelSelectionMenu);
		}
		else {
			GlobalGameObject.game.ShowMessage("Can't connect, please check your connection");
		}
	}
	
	public void OpenSettingsMenu (bool showContact = false) {
	}
    void Update()
    {
        
    }
	
	public void OpenSettingsPopup () {
		ChangePopup(SettingsPopup);
	}

    public void CallCheckInternetConnection() {
        // The flag is cleared before the coroutine starts, so no second check begins until
        // something sets it back. The result is stored in isInternet when the coroutine calls
        // back.
        if (GlobalPhotonNetworkManager.CanCallCheckInternet)
        {
            GlobalPhotonNetworkManager.CanCallCheckInternet = false;
            StartCoroutine(GlobalPhotonNetworkManager.checkInternetConnection((CheckInternetConnection) => {
                GlobalPhotonNetworkManager.isInternet = CheckInternetConnection;
            }));
        }
    }
}
