using System;
using UnityEngine;

namespace Host
{
	// MenuScene: the persistent GlobalGameObject, then UI Root with the MenuManager and its menus.
	public static partial class Scenes
	{
		static void MenuScene()
		{
			Global();
			Scene(root =>
			{
				GameObject menus = Build.Obj(root.transform, "Menus", typeof(MenuManager), typeof(PlayNowRoomLogic));
				MenuManager mm = menus.GetComponent<MenuManager>();
				mm.LoginMenu = Menu<NGUILanguageBehaviour>(menus, "LoginMenu");
				mm.LanguageMenu = mm.LoginMenu;
				mm.MainMenu = Menu<NGUIMainBehaviour>(menus, "MainMenu");
				mm.StoreMenu = Menu<NGUIStoreBehaviour>(menus, "StoreMenu");
				mm.ProfileMenu = Menu<NGUIProfileBehaviour>(menus, "ProfileMenu");
				mm.LevelSelectionMenu = Menu<NGUILevelSelectionBehaviour>(menus, "LevelSelectionMenu");
				mm.AISelectionMenu = mm.LevelSelectionMenu;
				mm.TournamentMenu = Menu<NGUITournamentBehaviour>(menus, "TournamentMenu");
				mm.SettingsPopup = Menu<NGUISettingsBehaviour>(menus, "SettingsPopup");
				mm.FriendPopup = Build.Obj(root.transform, "FriendPopup", typeof(UIPanel), typeof(NGUIFriendBehaviour)).GetComponent<NGUIFriendBehaviour>();
				mm.NotifPopup = Build.Obj(root.transform, "NotifPopup", typeof(UIPanel), typeof(NGUINotificationBehaviour)).GetComponent<NGUINotificationBehaviour>();
				mm.LeaderboardPopup = Build.Obj(root.transform, "LeaderboardPopup", typeof(UIPanel), typeof(NGUILeaderboardsBehaviour)).GetComponent<NGUILeaderboardsBehaviour>();
				MainMenu((NGUIMainBehaviour)mm.MainMenu);
			});
		}

		// the main menu's header, connection line, notes and popups
		static void MainMenu(NGUIMainBehaviour main)
		{
			GameObject go = main.gameObject;
			main.CircleBar = Build.At(go.transform, "CircleBar", typeof(TweenScale), typeof(TweenRotation));
			main.CircleBar.GetComponent<TweenScale>().enabled = main.CircleBar.GetComponent<TweenRotation>().enabled = false;
			main.connectingObject = Build.At(go.transform, "Connecting", typeof(UIWidget), typeof(TweenAlpha));
			main.connectingObject.GetComponent<TweenAlpha>().enabled = false;
			Build.At(go.transform, "Connecting/Label", typeof(UILabel));
			Build.At(go.transform, "Connecting/Canceled", typeof(UISprite)).SetActive(false);
			main.note = Build.At(go.transform, "Note", typeof(TweenPosition));
			main.note.GetComponent<TweenPosition>().enabled = false;
			Build.At(go.transform, "Note/Label", typeof(UILabel));
			main.newNotifications = new UILabel[2];
			for (int i = 0; i < 2; i++)
			{
				Build.At(go.transform, "Notifications" + i, typeof(UISprite), typeof(TweenScale)).GetComponent<TweenScale>().enabled = false;
				main.newNotifications[i] = Build.At(go.transform, "Notifications" + i + "/Count", typeof(UILabel)).GetComponent<UILabel>();
			}
			main.selectionMenu = Build.At(go.transform, "SelectionMenu", typeof(UIPanel), typeof(TweenAlpha));
			main.selectionMenu.GetComponent<UIPanel>().alpha = 0;
			main.selectionMenu.GetComponent<TweenAlpha>().enabled = false;
			foreach (string popup in new[] { "reconnectionPopup", "roomDisconnectPopup", "offlinePlayPopup" })
				Build.At(go.transform, popup).SetActive(false);
		}

		static T Menu<T>(GameObject menus, string name) where T : NGUIMenuBehaviour
		{
			return Build.Obj(menus.transform, name, typeof(UIPanel), typeof(T)).GetComponent<T>();
		}

		static void GameScene()
		{
		}
	}
}
