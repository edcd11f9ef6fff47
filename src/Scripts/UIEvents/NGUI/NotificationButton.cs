/*
 * Handles a button on a notification row. Its type chooses between sending a gift to the
 * notification's user, accepting a friend request, and deleting the notification on the server.
 * Refusing is handled as deleting. After a successful accept or delete, the row is removed from
 * the friNotiManager list and its scroll item is destroyed. The send-gift menu is found by the
 * SendGiftMenu tag and held in a static field shared by every button.
 */
using UnityEngine;

public class NotificationButton : MonoBehaviour {
	public enum NotificationButtonType { SendGift, FriendAccept, FriendRefuse, Delete }
	public NotificationButtonType type;
	public NGuiNotification noti;

	static NGUISendGiftBehaviour sendBehaviour = null;

	void Awake () {
		// The lookup runs again when the cached menu is missing or destroyed, and also when it is
		// active in the hierarchy.
		if (sendBehaviour == null || sendBehaviour.gameObject.activeInHierarchy)
		{
            sendBehaviour = GameObject.FindGameObjectWithTag("SendGiftMenu").GetComponent<NGUISendGiftBehaviour>();
		}
		
	}

	void OnClick () {
		Debug.Log("OnClick" + type);
		switch (type) {
		case NotificationButtonType.SendGift: SendGift (); break;
		case NotificationButtonType.FriendAccept: FriendAccept (); break;
		case NotificationButtonType.FriendRefuse: Delete (); break;
		case NotificationButtonType.Delete: Delete (); break;
		}
	}

	void SendGift () {
		// When the notification data lacks a field, the name shown is "Unknown User" and the
		// avatar is 0.
		sendBehaviour.ShowSendGiftMenu (noti.relatedUser, noti.data != null && noti.data.Has("senderName") ? noti.data.GetString("senderName") : "Unknown User", noti.data != null && noti.data.Has("senderAvatar") ? noti.data.GetInt("senderAvatar") : 0);
	}
	
	void FriendAccept () {
		NetworkLoadingBehaviour.Instance.StartLoading();
		GlobalGameObject.game.api.AcceptFriend(noti.relatedUser, delegate(BeloteAPI.UserDataResponse response) {
			NetworkLoadingBehaviour.Instance.EndLoading();
			if (response.error != null) {
				GlobalGameObject.game.ShowMessage("Error adding friend");
				return;
			}
			// Also removes other rows with the same notification type and user, such as repeated
			// requests from one person.
			RemoveSimilar();
			RemoveSelf ();
			// Skips adding an id that is already a friend, so it is not listed twice.
			if (!GlobalGameObject.game.friNotiManager.friendIds.Contains(noti.relatedUser))
			GlobalGameObject.game.friNotiManager.AddFriends(new string[] { noti.relatedUser });
			GlobalGameObject.game.analyticsManager.AcceptedFriend(GlobalGameObject.game.experienceManager.Level);
		});
	}
	
	void FriendRefuse() {
		Delete();
	}
	
	void Delete () {
		NetworkLoadingBehaviour.Instance.StartLoading();
		GlobalGameObject.game.api.DeleteNotification(noti.id, delegate(BeloteAPI.BeloteAPIError error) {
			NetworkLoadingBehaviour.Instance.EndLoading();
			if (error != null) {
				GlobalGameObject.game.ShowMessage("Error deleting notification");
				return;
			}
			RemoveSelf();
		});
	}
	
	public void RemoveSelf () {
		GlobalGameObject.game.friNotiManager.Notifications.Remove (noti);
		// The row's root is the nearest UIDragScrollView above this button's parent, and that
		// whole item is destroyed.
		Transform trans = transform.parent.GetComponentInParents<UIDragScrollView>().transform;
		Destroy (trans.gameObject);
		trans.parent.GetComponent<UIGrid>().enabled = true;
	}

	void RemoveSimilar () {
		NotificationButton[] badges = 
			transform.parent.GetComponentInParents<UIDragScrollView>().transform.parent.GetComponentsInChildren<NotificationButton>();
		foreach (NotificationButton badge in badges) {
			// Skips this button's own notification. RemoveSelf on this row runs separately.
			if (badge != null && badge.noti != noti && badge.noti.type == noti.type && badge.noti.relatedUser == noti.relatedUser) badge.RemoveSelf();
		}
	}
}
