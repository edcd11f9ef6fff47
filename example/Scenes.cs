using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	// The scenes and Resources prefabs, built from code when the game loads them (what Unity's scene files hold).
	public static partial class Scenes
	{
		public static readonly string[] Names = { "MenuScene", "GameScene", "LoadingScene", "AdminScene" };

		public static void Load(string name)
		{
			if (name == "MenuScene") { MenuScene(); ComputerGameChoice(); }
			else if (name == "GameScene") { GameScene(); OnlineGameParts(); }
			else if (name == "LoadingScene") LoadingScene();
			else if (name == "AdminScene") AdminScene();
		}

		static partial void GameScene();
		// GameScene's parts for games between people (RoomsScene.cs)
		static partial void OnlineGameParts();
		// the game-mode chooser's choice of a game against the computer (GameScene.cs)
		static partial void ComputerGameChoice();

		// a scene under "UI Root": built inactive, wired, then activated (Awake and OnEnable run)
		static GameObject Scene(Action<GameObject> fill)
		{
			GameObject root = new GameObject("UI Root");
			root.SetActive(false);
			Build.Obj(root.transform, "Camera", typeof(Camera)).tag = "MainCamera";
			fill(root);
			Build.Wire(root);
			root.SetActive(true);
			return root;
		}

		// The Resources folder's prefabs.
		public static void RegisterResources()
		{
			GameObject p = Build.Prefab("ConfirmationPopup", typeof(UIPanel), typeof(ConfirmationPopup));
			Button(p, "Yes", p.GetComponent<ConfirmationPopup>(), "Yes");
			Build.At(p.transform, "Yes/Label", typeof(UILabel));
			Button(p, "No", p.GetComponent<ConfirmationPopup>(), "No");
			Build.At(p.transform, "No/Label (1)", typeof(UILabel));
			Register("ConfirmationPopup", p);

			p = Build.Prefab("MessagePopup", typeof(UIPanel), typeof(MessagePopup));
			Build.At(p.transform, "Popup", typeof(UI_popupAnimControl));
			Button(p, "Popup/OK", p.GetComponent<MessagePopup>(), "Close");
			Register("MessagePopup", p);

			Register("SceneLoading", Build.Prefab("SceneLoading", typeof(UIPanel), typeof(SceneLoadingBehaviour)));

			p = Build.Prefab("NetworkLoading", typeof(UIPanel), typeof(NetworkLoadingBehaviour));
			Build.At(p.transform, "Popup", typeof(UI_popupAnimControl), typeof(UILabel)).GetComponent<UILabel>().text = "...";
			Register("NetworkLoading", p);
		}

		static void Register(string path, GameObject prefab)
		{
			Build.Wire(prefab);
			Runtime.Register(path, prefab);
		}

		// a button at PATH under parent that calls target.method (a scene file's onClick entry)
		public static UIButton Button(GameObject parent, string path, MonoBehaviour target, string method)
		{
			GameObject go = Build.At(parent.transform, path, typeof(BoxCollider), typeof(UIButton));
			UIButton b = go.GetComponent<UIButton>();
			b.onClick.Add(new EventDelegate(target, method));
			return b;
		}

		// The persistent object of the first scene: GlobalGameObject and the services beside it.
		static void Global()
		{
			GameObject go = new GameObject("GlobalGameObject");
			go.SetActive(false);
			var kii = go.AddComponent<MyKiiInitializeBehaviour>();
			kii.liveAppID = "belote-app";
			kii.liveAppKey = "belote-key";
			foreach (Type t in new[] { typeof(KiiPushPlugin), typeof(GlobalPhotonNetworkManager), typeof(UnityFacebookManager),
				typeof(UnityAnalyticsIntegration), typeof(UnityStandardAssets.ImageEffects.GenerateBlur), typeof(UnityAdColonyManager),
				typeof(UnityAdsManager), typeof(LocalNotificationManager), typeof(LeaderboardsManager) })
				go.AddComponent(t);
			var ggo = go.AddComponent<GlobalGameObject>();
			ggo.RankSystem = new List<EloRankSystem> {
				new EloRankSystem { MinElo = 0, MaxElo = 999, Rank = EloRank.Bronze },
				new EloRankSystem { MinElo = 1000, MaxElo = 1499, Rank = EloRank.Silver },
				new EloRankSystem { MinElo = 1500, MaxElo = int.MaxValue, Rank = EloRank.Gold } };
			Build.Wire(go);
			go.SetActive(true);
		}
	}
}
