using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// MenuScene: the persistent GlobalGameObject, then UI Root with the MenuManager and its menus, the main menu's
	// header and buttons, the e-mail sign-in panel, the rate-us, news, leagues and out-of-date popups.
	public static partial class Scenes
	{
		/// <summary>
		/// Global() runs before Scene(...), so the persistent GlobalGameObject is built before the
		/// menus that follow.
		/// </summary>
		static void MenuScene()
		{
			Global();
			Scene(root =>
			{
				GameObject menus = Build.Obj(root.transform, "Menus", typeof(MenuManager), typeof(PlayNowRoomLogic));
				MenuManager mm = menus.GetComponent<MenuManager>();
				mm.LoginMenu = Menu<NGUILanguageBehaviour>(menus, "LoginMenu");
				// The language menu is the login menu's own behaviour, not a second object.
				mm.LanguageMenu = mm.LoginMenu;
				mm.MainMenu = Menu<NGUIMainBehaviour>(menus, "MainMenu");
				mm.StoreMenu = Menu<NGUIStoreBehaviour>(menus, "StoreMenu");
				mm.ProfileMenu = Menu<NGUIProfileBehaviour>(menus, "ProfileMenu");
				mm.LevelSelectionMenu = Menu<NGUILevelSelectionBehaviour>(menus, "LevelSelectionMenu");
				// AI selection shares the level selection menu's behaviour.
				mm.AISelectionMenu = mm.LevelSelectionMenu;
				mm.TournamentMenu = Menu<NGUITournamentBehaviour>(menus, "TournamentMenu");
				mm.SettingsPopup = Menu<NGUISettingsBehaviour>(menus, "SettingsPopup");
				// These three popups are built under root beside the Menus object, not through
				// Menu<T>.
				mm.FriendPopup = Build.Obj(root.transform, "FriendPopup", typeof(UIPanel), typeof(NGUIFriendBehaviour)).GetComponent<NGUIFriendBehaviour>();
				mm.NotifPopup = Build.Obj(root.transform, "NotifPopup", typeof(UIPanel), typeof(NGUINotificationBehaviour)).GetComponent<NGUINotificationBehaviour>();
				mm.LeaderboardPopup = Build.Obj(root.transform, "LeaderboardPopup", typeof(UIPanel), typeof(NGUILeaderboardsBehaviour)).GetComponent<NGUILeaderboardsBehaviour>();
				// MainMenu was built as an NGUIMainBehaviour just above, so this cast holds.
				NGUIMainBehaviour main = (NGUIMainBehaviour)mm.MainMenu;
				MainMenu(root, main);
				// The e-mail forms must be built before LoginMenu and Settings, because both wire
				// buttons to reg.
				ManualRegisterationManager reg = EmailForms(root, mm);
				LoginMenu((NGUILanguageBehaviour)mm.LoginMenu, mm, main, reg);
				Settings(mm, reg);
				RateUs(root, main);
				// The panel starts at alpha 0, so its label stays hidden with it until the panel
				// is shown.
				Hidden(root, "OutDate", typeof(UIPanel)).tag = "outDate";
				Label(root, "OutDate/Label", "Update");
				// A partial with no body in another file is dropped along with its call.
				StoreParts(root, mm);
				FriendsParts(root, mm);
				RoomsParts(root, mm);
				// The true argument also finds an inactive RoomsManager added by RoomsParts.
				// Without one, an inactive placeholder is made so main.roomsManager is never null.
				RoomsManager rooms = root.GetComponentInChildren<RoomsManager>(true);
				main.roomsManager = rooms != null ? rooms.gameObject : Build.At(root.transform, "RoomsManager");
				if (rooms == null) main.roomsManager.SetActive(false);
			});
		}

		// the main menu: header (filled by Wire), connection line, notes, daily bonus, buttons, news feed, leagues
		static void MainMenu(GameObject root, NGUIMainBehaviour main)
		{
			GameObject go = main.gameObject;
			main.CircleBar = Button(go, "CircleBar", main, "ToggleCircleBar").gameObject;
			// This path must be the button's own object, because the next line reads both tweens
			// from main.CircleBar.
			Build.At(go.transform, "CircleBar", typeof(TweenScale), typeof(TweenRotation));
			// NGUI tweens play while enabled, so they are switched off until the bar is toggled.
			main.CircleBar.GetComponent<TweenScale>().enabled = main.CircleBar.GetComponent<TweenRotation>().enabled = false;
			Button(go, "CircleBar/Profile", main, "ShowProfile");
			Button(go, "CircleBar/Leaderboards", main, "ShowSocialLeaderBoards");
			main.connectingObject = Build.At(go.transform, "Connecting", typeof(UIWidget), typeof(TweenAlpha));
			main.connectingObject.GetComponent<TweenAlpha>().enabled = false;
			Build.At(go.transform, "Connecting/Label", typeof(UILabel));
			main.connectingSprite = Build.At(go.transform, "Connecting/Canceled", typeof(UISprite));
			main.connectingSprite.SetActive(false);
			main.note = Build.At(go.transform, "Note", typeof(TweenPosition));
			main.note.GetComponent<TweenPosition>().enabled = false;
			Build.At(go.transform, "Note/Label", typeof(UILabel));
			// The array size matches the two counters, Notifications0 and Notifications1.
			main.newNotifications = new UILabel[2];
			for (int i = 0; i < 2; i++)
			{
				Build.At(go.transform, "Notifications" + i, typeof(UISprite), typeof(TweenScale)).GetComponent<TweenScale>().enabled = false;
				main.newNotifications[i] = Build.At(go.transform, "Notifications" + i + "/Count", typeof(UILabel)).GetComponent<UILabel>();
			}
			main.selectionMenu = Build.At(go.transform, "SelectionMenu", typeof(UIPanel), typeof(TweenAlpha));
			// At alpha 0, Show leaves the selection menu out until it fades in.
			main.selectionMenu.GetComponent<UIPanel>().alpha = 0;
			main.selectionMenu.GetComponent<TweenAlpha>().enabled = false;
			Button(go, "SelectionMenu/PlayNow", main, "OpenLevelSelection");
			foreach (string popup in new[] { "roomDisconnectPopup", "offlinePlayPopup", "PremiumBagdeObj" })
				Build.At(go.transform, popup).SetActive(false);
			main.reconnectionPopup = Build.At(go.transform, "reconnectionPopup", typeof(TweenScale), typeof(AnimationTweenStarter));
			main.reconnectionPopup.GetComponent<TweenScale>().enabled = false;
			// The starter gets the popup's own scale tween. The popup is deactivated only after
			// this setup.
			main.reconnectionPopup.GetComponent<AnimationTweenStarter>().tweeners = new UITweener[] { main.reconnectionPopup.GetComponent<TweenScale>() };
			main.reconnectionPopup.GetComponent<AnimationTweenStarter>().tweenOnEnable = true;
			Label(main.reconnectionPopup, "Label", "Reconnected");
			Click(main.reconnectionPopup, "Reload", () => GlobalGameObject.game.LoadScene("MenuScene"));
			main.reconnectionPopup.SetActive(false);
			Button(go, "Sound", main, "ToggleSound");
			main.BanMusic = Build.At(go.transform, "Sound/BanMusic", typeof(UISprite));
			main.facebookLoginContainer = Build.At(go.transform, "SocialLogin");
			Button(go, "SocialLogin/Facebook", main, "LinkFacebook");
			Button(go, "SocialLogin/Twitter", main, "linkTwitter");
			Button(go, "Play", main, "OpenChooseMenu");
			Button(go, "Store", main, "ShowStore");
			Button(go, "Friends", main, "ShowFriendMenu");
			// go's parent is the Menus object, since Menu<T> built the main menu under it, so this
			// finds the MenuManager.
			Button(go, "Settings", go.transform.parent.GetComponent<MenuManager>(), "OpenSettingsPopup");

			main.dailyBonus = Hidden(go, "DailyBonus", typeof(UIPanel)).GetComponent<UIPanel>();
			// There are seven rewards: "reward 0".."reward 6" are labelled "1".."7".
			for (int i = 0; i < 7; i++)
			{
				Label(go, "DailyBonus/reward " + i + "/Day", (i + 1).ToString());
				Build.At(go.transform, "DailyBonus/reward " + i + "/s_highLighted", typeof(UISprite)).SetActive(false);
			}
			Click(go, "DailyBonus/Claim", () => main.ClaimDailyBonus());

			GameObject gift = Build.At(go.transform, "TimeGift", typeof(BoxCollider), typeof(UIButton), typeof(RefreshTimeGift));
			Build.At(gift.transform, "Timer", typeof(UILabel), typeof(CountdownTimer)).GetComponent<CountdownTimer>().Stop();
			main.refreTimeGift = gift.GetComponent<RefreshTimeGift>();

			GameObject status = Build.At(go.transform, "ConnectionStatus", typeof(UISprite));
			Build.At(status.transform, "s_mozamanahGuy", typeof(TweenPosition), typeof(Animator)).GetComponent<TweenPosition>().enabled = false;
			Label(status, "s_mozamanahGuy/l_mozamana", "Synchronizing");
			Label(status, "s_mozamanahGuy/l_connected", "Connected");
			Label(status, "s_mozamanahGuy/l_disconnected", "No Connection");
			ConnectionStatus connection = Build.Get<ConnectionStatus>(status);
			connection.refreTimeGift = main.refreTimeGift;
			// SocialLogin/Facebook must already exist (it is built above); otherwise Find returns
			// null and .gameObject throws.
			connection.facebookLoginButton = go.transform.Find("SocialLogin/Facebook").gameObject;

			NewFeedManager news = Build.At(go.transform, "NewsFeed", typeof(NewFeedManager)).GetComponent<NewFeedManager>();
			UIPanel newsPanel = Hidden(root, "NewsFeedPanel", typeof(UIPanel)).GetComponent<UIPanel>();
			UI_popupAnimControl newsPopup = Build.At(newsPanel.transform, "Popup", typeof(UI_popupAnimControl)).GetComponent<UI_popupAnimControl>();
			Build.At(newsPanel.transform, "Popup/Table/Item", typeof(UI_NewsFeedItem));
			Build.At(newsPanel.transform, "Popup/Table/Item/Image", typeof(UITexture)).SetActive(false);
			Build.At(newsPanel.transform, "Popup/Table/Item/Text", typeof(UILabel));
			Click(newsPanel.gameObject, "Popup/Close", () => newsPopup.AnimateClose(null, newsPanel, false));
			// Set reaches fields by name, so these strings must match the component's field names
			// exactly.
			Set(news, "newsFeedPanel", newsPanel);
			Set(news, "newsFeedTable", Build.At(newsPanel.transform, "Popup/Table", typeof(UITable)).GetComponent<UITable>());
			UIButton newsButton = Button(go, "NewsFeed/Open", news, "ShowNewsFeed");
			Build.Get<TweenRotation>(newsButton.gameObject).enabled = false;
			Set(news, "openNewsFeedButton", newsButton);
			Set(news, "newMark", Build.At(newsButton.transform, "New", typeof(UISprite)));

			LeaguesInformationDisplay leagues = Build.At(go.transform, "Leagues", typeof(LeaguesInformationDisplay)).GetComponent<LeaguesInformationDisplay>();
			UIPanel leaguesPanel = Hidden(root, "LeaguesInfoPanel", typeof(UIPanel)).GetComponent<UIPanel>();
			UI_popupAnimControl leaguesPopup = Build.At(leaguesPanel.transform, "Popup", typeof(UI_popupAnimControl)).GetComponent<UI_popupAnimControl>();
			ParticleSystem[] effects = new ParticleSystem[3];
			// Three effects, Effect0..Effect2; closing the popup stops them first.
			for (int i = 0; i < 3; i++) effects[i] = Build.At(leaguesPanel.transform, "Popup/Effect" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			Click(leaguesPanel.gameObject, "Popup/Close", () => { leagues.StopEffects(); leaguesPopup.AnimateClose(null, leaguesPanel, false); });
			Set(leagues, "LeaguesInfoPanel", leaguesPanel);
			Set(leagues, "textInfo", Label(leaguesPanel.gameObject, "Popup/Text", ""));
			Set(leagues, "effects", effects);
			Set(leagues, "CupObject", Button(go, "Leagues/Cup", leagues, "ShowCupInfoPanel").gameObject);
		}

		// the first launch's menu: the language, then play as a guest, sign in by e-mail, or link Facebook
		static void LoginMenu(NGUILanguageBehaviour login, MenuManager mm, NGUIMainBehaviour main, ManualRegisterationManager reg)
		{
			GameObject go = login.gameObject;
			login.enToggle = Language(go, "Languages/enToggle", "English", 0f);
			// Each language has its own y offset: English at 0, Arabic at -0.5.
			login.frToggle = Language(go, "Languages/frToggle", "Arabic", -0.5f);
			// OpenMainMenu is appended after Save, so it runs once Save has run.
			Button(go, "Play", login, "Save").onClick.Add(new EventDelegate(mm, "OpenMainMenu"));
			Button(go, "Email", reg, "OpenManualRegisterationWindow");
			Button(go, "Facebook", main, "LinkFacebook");
		}

		// a language toggle (I2's language setter in the scene file), its label scaled and faded by ScrollingText
		static UIToggle Language(GameObject menu, string path, string language, float y)
		{
			UIToggle toggle = Build.At(menu.transform, path, typeof(BoxCollider), typeof(UIToggle)).GetComponent<UIToggle>();
			// A shared group makes the language toggles mutually exclusive.
			toggle.group = 1;
			// Only the toggle of the current language starts on.
			toggle.value = language == I2.Loc.LocalizationManager.CurrentLanguage;
			toggle.transform.localPosition = new Vector3(0f, y, 0f);
			// onChange also fires on the toggle being switched off; the check lets only the newly
			// on toggle set the language.
			toggle.onChange.Add(new EventDelegate(() => { if (toggle.value) I2.Loc.LocalizationManager.CurrentLanguage = language; }));
			Label(toggle.gameObject, "Label", language).gameObject.AddComponent<ScrollingText>();
			return toggle;
		}

		// ManualRegisterationManager's panel (login and sign-up forms), the reset-password and change-password panels
		static ManualRegisterationManager EmailForms(GameObject root, MenuManager mm)
		{
			GameObject go = Hidden(root, "ManualRegisteration", typeof(UIPanel));
			ManualRegisterationManager reg = Build.Get<ManualRegisterationManager>(go);
			reg.MainMenu = mm.MainMenu;
			reg.LoginForm = Build.At(go.transform, "LoginForm", typeof(UIWidget));
			UIInput email = Field(reg.LoginForm, "Email"), password = Field(reg.LoginForm, "Password");
			Click(reg.LoginForm, "Login", () => reg.Login(email, password));
			Button(reg.LoginForm, "SignUp", reg, "SwitchToSignUpForm");
			reg.SignupForm = Build.At(go.transform, "SignupForm", typeof(UIWidget));
			// The sign-up form starts hidden; the login form shows first.
			reg.SignupForm.GetComponent<UIWidget>().alpha = 0;
			UIInput newEmail = Field(reg.SignupForm, "Email"), newPassword = Field(reg.SignupForm, "Password"),
				confirm = Field(reg.SignupForm, "PasswordConfirm"), userName = Field(reg.SignupForm, "UserName");
			Click(reg.SignupForm, "Register", () => reg.ValidateInputFormAndRegister(newEmail, newPassword, confirm, userName));
			Button(reg.SignupForm, "ToLogin", reg, "SwitchToLoginForm");
			Button(go, "Back", reg, "BackToHome");

			reg.ResetPasswordPanel = Panel(root, "ResetPassword");
			UIInput resetEmail = Field(reg.ResetPasswordPanel.gameObject, "Email");
			Click(reg.ResetPasswordPanel.gameObject, "Send", () => reg.CheckAndResetPassword(resetEmail));
			// Forgot can only be wired once the reset panel exists, since its target is that
			// panel's TweenAlpha.
			Button(reg.LoginForm, "Forgot", reg.ResetPasswordPanel, "Toggle");
			reg.ChangePasswordPanel = Panel(root, "ChangePassword");
			GameObject change = reg.ChangePasswordPanel.gameObject;
			UIInput oldPw = Field(change, "Old"), newPw = Field(change, "New"), confirmPw = Field(change, "Confirm");
			Click(change, "Change", () => reg.CheckAndChangePassword(oldPw, newPw, confirmPw));
			Button(change, "Close", reg.ChangePasswordPanel, "Toggle");
			return reg;
		}

		// the settings popup: Facebook link/unlink, sign in/out (LoginButtonShift), change password
		static void Settings(MenuManager mm, ManualRegisterationManager reg)
		{
			NGUISettingsBehaviour settings = (NGUISettingsBehaviour)mm.SettingsPopup;
			GameObject go = settings.gameObject;
			Button(go, "Facebook", settings, "ToggleFacebook");
			LoginButtonShift shift = Build.At(go.transform, "LoginButton", typeof(BoxCollider), typeof(LoginButtonShift)).GetComponent<LoginButtonShift>();
			shift.MyLabel = Label(go, "LoginButton/Label", "");
			shift.LoginMenu = mm.LoginMenu;
			Button(go, "ChangePassword", reg, "OpenChangePasswordPanel");
			Button(go, "Close", mm, "OpenSettingsPopup");
		}

		static void RateUs(GameObject root, NGUIMainBehaviour main)
		{
			GameObject go = Hidden(root, "RateUs", typeof(UIPanel));
			RateUsPopupUIManager rate = Build.Get<RateUsPopupUIManager>(go);
			UIToggle[] stars = new UIToggle[5];
			for (int i = 0; i < 5; i++)
			{
				// `star` is a new local on each pass, so each closure gets its own toggle. The
				// names run Star1..Star5 for indices 0..4.
				UIToggle star = stars[i] = Build.At(go.transform, "HelpUs_Content/Star" + (i + 1), typeof(BoxCollider), typeof(UIToggle)).GetComponent<UIToggle>();
				star.onChange.Add(new EventDelegate(() => rate.UpdateRateUsStars(star.transform)));
			}
			Build.Get<UI_popupAnimControl>(go.transform.Find("HelpUs_Content").gameObject);
			UIButton confirm = Button(go, "HelpUs_Content/Confirm", rate, "SubmitStars");
			// Confirm starts disabled.
			confirm.isEnabled = false;
			UI_popupAnimControl sorry = Build.At(go.transform, "Unfortunate_Content", typeof(UI_popupAnimControl)).GetComponent<UI_popupAnimControl>();
			Label(sorry.gameObject, "Label", "Thanks");
			Click(sorry.gameObject, "Close", () => sorry.AnimateClose(null, go.GetComponent<UIPanel>(), false));
			sorry.gameObject.SetActive(false);
			Set(rate, "rateusStars", stars);
			Set(rate, "bConfirm", confirm);
			Set(rate, "bla", main);
		}

		// The LoadingScene: LoadingBehaviour goes back to the menu; a tip shows meanwhile.
		static void LoadingScene()
		{
			Scene(root =>
			{
				GameObject go = Build.Obj(root.transform, "Loading", typeof(LoadingBehaviour));
				Build.At(go.transform, "Tip", typeof(UILabel), typeof(TipsBehaviour));
			});
		}

		static T Menu<T>(GameObject menus, string name) where T : NGUIMenuBehaviour
		{
			return Build.Obj(menus.transform, name, typeof(UIPanel), typeof(T)).GetComponent<T>();
		}

		// an object whose widget or panel starts hidden (alpha 0)
		static GameObject Hidden(GameObject parent, string path, Type rect)
		{
			GameObject go = Build.At(parent.transform, path, rect);
			((UIRect)go.GetComponent(rect)).alpha = 0;
			return go;
		}

		// a panel shown and hidden by its TweenAlpha's Toggle
		static TweenAlpha Panel(GameObject parent, string path)
		{
			TweenAlpha tween = Build.Get<TweenAlpha>(Hidden(parent, path, typeof(UIPanel)));
			// A 0.2 s fade from 0 to 1. It is disabled so the panel does not fade in at start.
			tween.from = 0;
			tween.to = 1;
			tween.duration = 0.2f;
			tween.enabled = false;
			return tween;
		}

		static UILabel Label(GameObject parent, string path, string text)
		{
			UILabel label = Build.At(parent.transform, path, typeof(UILabel)).GetComponent<UILabel>();
			label.text = text;
			return label;
		}

		static UIInput Field(GameObject parent, string path)
		{
			return Build.At(parent.transform, path, typeof(UIInput)).GetComponent<UIInput>();
		}

		// a button whose scene entry passes arguments (the scene file's parameters)
		static UIButton Click(GameObject parent, string path, EventDelegate.Callback call)
		{
			UIButton b = Build.At(parent.transform, path, typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
			b.onClick.Add(new EventDelegate(call));
			return b;
		}

		// a private [SerializeField] of a game component, as the scene file sets it
		static void Set(Component c, string field, object value)
		{
			// GetField returns null for a wrong name, and this line then throws. Private fields
			// declared in a base class are not found.
			c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(c, value);
		}

		// the parts of MenuScene that belong to the store, the friends and the rooms (their own files)
		static partial void StoreParts(GameObject root, MenuManager mm);
		static partial void FriendsParts(GameObject root, MenuManager mm);
		static partial void RoomsParts(GameObject root, MenuManager mm);
	}
}
