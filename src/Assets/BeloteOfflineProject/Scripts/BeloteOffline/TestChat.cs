using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Keeps the friend list's online marks and the notification popups in step with the friend menu
// (the drawing itself is NGUIFriendBehaviour's, the online tracking GlobalPhotonNetworkManager's)
public class TestChat : MonoBehaviour
{
	private static TestChat instance;

	public static TestChat Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("TestChat").AddComponent<TestChat>();
			}
			return instance;
		}
	}

	private bool followOnlineFriends;
	private List<string> shownOnlineFriends;

	public IEnumerator FillFriendList()
	{
		do
		{
			yield return null;
		}
		while (GlobalGameObject.game.friNotiManager == null || GlobalGameObject.game.friNotiManager.friends == null);
		ShowOnlineFriends();
	}

	// popups: notification popups may show; friendsOnline: the open friend list follows online changes at once
	public void InitNotifications(bool popups, bool friendsOnline)
	{
		MenuManager.Instance.NotifPopup.enabled = popups;
		followOnlineFriends = friendsOnline;
	}

	void Update()
	{
		if (followOnlineFriends && GlobalGameObject.game.friNotiManager != null && GlobalGameObject.game.friNotiManager.onlineFriends != shownOnlineFriends)
		{
			ShowOnlineFriends();
		}
	}

	private void ShowOnlineFriends()
	{
		shownOnlineFriends = GlobalGameObject.game.friNotiManager.onlineFriends;
		NGUIFriendBehaviour friendMenu = MenuManager.Instance.FriendPopup;
		if (friendMenu.GetComponent<UIPanel>().alpha > 0)
		{
			friendMenu.ForceUpdateOnlineStatus();
		}
	}
}
