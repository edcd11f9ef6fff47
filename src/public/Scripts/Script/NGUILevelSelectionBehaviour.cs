/*
 * Drives the level picker: a scroll view of Level_N children centred by UICenterOnChild, with
 * labels showing the centred level's bid and reward from GameConstants. Reset gathers components
 * and greys out and locks levels above the player's experience level. Update follows the centred
 * child, and SelectLevel either recentres on a tapped level or starts a game on it. With a null
 * invitedFriendId, starting runs play-now matchmaking; otherwise it sends a friend invitation.
 * While that invitation is pending, a send failure, a 30-second timeout, a refusal push or a
 * cancel returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KiiCorp.Cloud.Storage;
using KiiCorp.Cloud.Analytics;
using JsonOrg;

public class NGUILevelSelectionBehaviour : NGUIMenuBehaviour {

		public ChoosingOpponent choosingOpponent;

		public UILabel bidLbl;

		public UILabel rewardLbl;

		public UILabel moneyLbl;

		//transforms of gameObjects
		private UICenterOnChild centerOnChildComp;
		private UIGrid grid;

		//centered level
		private int centeredLevel;
		private GameObject lastCenteredObject;

		[HideInInspector]
		public string invitedFriendId;

		public UIPanel cancelPanel;

		void Awake ()
		{
				// Attached before any invitation exists, so a refusal is caught whenever it
				// arrives.
				GlobalGameObject.game.api.OnGameRefuse += RejectionHandler;
		}

		void Update ()
		{
				// Depends on centerOnChildComp, which only Reset assigns. The body runs only when
				// the centred child changes: it refreshes bid and reward and moves the Dots marker
				// from the previous child to the new one.
				if (lastCenteredObject != centerOnChildComp.centeredObject) {
						// The index is the part after the underscore, so Level_3 gives 3; a name
						// without an underscore throws.
						centeredLevel = int.Parse (centerOnChildComp.centeredObject.name.Split ('_') [1]);
						bidLbl.text = GameConstants.levels [centeredLevel].bid + "";
						rewardLbl.text = GameConstants.levels [centeredLevel].reward + "";

						if (lastCenteredObject != null)
								lastCenteredObject.transform.Find ("Dots").gameObject.SetActive (false);

						centerOnChildComp.centeredObject.transform.Find ("Dots").gameObject.SetActive (true);

						lastCenteredObject = centerOnChildComp.centeredObject;
				}
		}

		protected override void Reset ()
		{
				centerOnChildComp = GetComponentInChildren<UICenterOnChild> ();
				grid = GetComponentInChildren<UIGrid> ();
				moneyLbl.text = GlobalGameObject.game.moneyManager.Money + "";

				// Handles exactly six levels, Level_0 to Level_5. Each must exist under the grid
				// with LevelPic and Lock children; locked levels get a dark grey tint and a
				// visible Lock.
				for (int i = 0; i < 6; i++) {
						if (GlobalGameObject.game.experienceManager.Level < GameConstants.levels [i].requiredLevel) {
								grid.transform.Find ("Level_" + i + "/LevelPic").GetComponent<UISprite> ().color = new Color (.20f, .20f, .20f);    
								grid.transform.Find ("Level_" + i + "/Lock").gameObject.SetActive (true);
						} else {
								grid.transform.Find ("Level_" + i + "/LevelPic").GetComponent<UISprite> ().color = Color.white;   
								grid.transform.Find ("Level_" + i + "/Lock").gameObject.SetActive (false);
						}
				}
		}

		public void PressNext ()
		{
				int index = grid.GetIndex (centerOnChildComp.centeredObject.transform);
				// Does nothing at the last child; PressPrev mirrors this at index 0.
				if (index >= grid.GetChildList ().Count - 1) {
						return;
				}

				index++;
				centerOnChildComp.Recenter ();
				centerOnChildComp.CenterOn (grid.GetChild (index));
		}

		public void PressPrev ()
		{
				int index = grid.GetIndex (centerOnChildComp.centeredObject.transform);
				if (index <= 0) {
						return;
				}

				index--;
				centerOnChildComp.Recenter ();
				centerOnChildComp.CenterOn (grid.GetChild (index));
		}

		public void SelectLevel ()
		{
				// UIButton.current is the button raising this event, so this must be wired to
				// buttons named Level_N.
				int level = int.Parse (UIButton.current.name.Split ('_') [1]);
				// A tap on a level that is not centred only scrolls to it; a tap on the centred
				// level starts play.
				if (level != centeredLevel) {
						centerOnChildComp.CenterOn (transform.Find ("Scroll View/Level_" + level));
				} else {
						if (GlobalGameObject.game.experienceManager.Level < GameConstants.levels [level].requiredLevel) {
								// The required level fills {0} in the localized text, which then
								// passes through ArabicFixer.
								GlobalGameObject.game.ShowMessage (ArabicSupport.ArabicFixer.Fix (string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("Reach level {0} to unlock"), GameConstants.levels [level].requiredLevel)));
								return;
						}

						// These are set before the coin check, so they stay set even when the
						// out-of-coins screen opens.
						GlobalGameObject.game.skillLevel = level;
						GlobalGameObject.game.networkGame = true;

						if (GlobalGameObject.game.moneyManager.Money < GameConstants.levels [level].bid) {
								NGUIOutOfCoinsBehaviour.Instance.Show ();
						} else {
								if (invitedFriendId == null) {
										// Matchmaking runs as ChoosingOpponent's callback, so it
										// starts only after that tween finishes and only if the
										// panel was not hidden first.
										choosingOpponent.Show (new EventDelegate (() => {
												Debug.Log ("Starting level " + level);
												PhotonNetwork.LeaveRoom(true);
												GlobalGameObject.game.isPlayNowGame = true;
												NetworkLoadingBehaviour.Instance.StartLoading (false);
												PlayNowRoomLogic.Instance.CallPlayNow ();
										}));
								} else {
										GlobalGameObject.game.analyticsManager.InvitedFriend (GlobalGameObject.game.experienceManager.Level, level);
										InviteFriend ();
								}
						}
				}
		}

		//sending invitation to a specific user.  right now, it is set to a fixed test user to test the flow
		public void InviteFriend ()
		{
				// Shows loading and the cancel panel, then asks the photon manager for a room for
				// invitedFriendId. A null room id ends loading and returns to the main menu. Any
				// other id starts the timeout and sends a GameInvite push whose JSON carries the
				// sender name, level, bid and room id.
				Debug.Log ("Inviting friend");
				NetworkLoadingBehaviour.Instance.StartLoading (false);
				TweenAlpha.Begin (cancelPanel.gameObject, .15f, 1);
				GlobalGameObject.game.photonManager.InviteFriendToRoom (invitedFriendId, delegate(string roomId) {
						if (roomId != null) {
								// The timeout starts before the push is sent, so the failure
								// branch below must stop it.
								StartCoroutine ("FriendInviteTimeout");
								NGuiNotification notification = new NGuiNotification ("-1", NGuiNotification.NotiType.GameInvite, KiiUser.CurrentUser.ID, System.DateTime.Now, new JsonObject ()
										.Put ("show", true).Put ("senderName", GlobalGameObject.game.userName).Put ("level", GlobalGameObject.game.skillLevel).Put ("bid", GameConstants.levels [GlobalGameObject.game.skillLevel].bid)
										.Put ("roomId", roomId));
								KiiPushMessageData kiiMessage = new KiiPushMessageData ().Put ("stringifiedData", UnityConstants.ConvertNGuiNotificationToJsonObject (notification).ToString ());
								GlobalGameObject.game.api.SendNotificationToUser (invitedFriendId, "GameInvite", kiiMessage, delegate(bool success) {
										// Only failure is handled here; on success the loading
										// overlay and cancel panel stay up.
										if (!success) {
												NetworkLoadingBehaviour.Instance.EndLoading ();
												TweenAlpha.Begin (cancelPanel.gameObject, .15f, 0);
												GlobalGameObject.game.ShowMessage ("Failed to invite friend");
												GlobalGameObject.game.photonManager.CancelInvite ();
												menuManager.OpenMainMenu ();
												StopCoroutine ("FriendInviteTimeout");
										}
								});
						} else {
								NetworkLoadingBehaviour.Instance.EndLoading ();
								TweenAlpha.Begin (cancelPanel.gameObject, .15f, 0);
								GlobalGameObject.game.ShowMessage ("Failed to invite friend");
								menuManager.OpenMainMenu ();
						}
				});
		}

		/// <summary>
		/// Started and stopped by name, so the strings in StartCoroutine and StopCoroutine must
		/// match this method's name.
		/// </summary>
		private IEnumerator FriendInviteTimeout ()
		{
				//timeout after 30 seconds since friend is hanging on 
				yield return new WaitForSeconds (30);
				// Acts only if the invite is still pending, so an invite already resolved is left
				// alone.
				if (GlobalGameObject.game.photonManager.invitingFriend) {
						NetworkLoadingBehaviour.Instance.EndLoading ();
						GlobalGameObject.game.ShowMessage ("Friend invitiation cancelled because there was no response from the user");
						GlobalGameObject.game.photonManager.CancelInvite ();
						TweenAlpha.Begin (cancelPanel.gameObject, .15f, 0);
						menuManager.OpenMainMenu ();
				}

		}

		void RejectionHandler (PushToUserMessage message)
		{
				//sometime friend's screen does not show invitation message, and he can't reject.  Just open main menu when this happenes
				StopCoroutine ("FriendInviteTimeout");
				// Runs only while invitingFriend is true, so a refusal after a cancel or timeout
				// shows nothing; the timeout is stopped either way.
				if (GlobalGameObject.game.photonManager.invitingFriend) {
						NetworkLoadingBehaviour.Instance.EndLoading ();
						GlobalGameObject.game.ShowMessage ("Friend rejected the game");
						GlobalGameObject.game.photonManager.CancelInvite ();
						TweenAlpha.Begin (cancelPanel.gameObject, .15f, 0);
						menuManager.OpenMainMenu ();
				}
		}

		public void CancelInvite ()
		{
				// Same teardown as a refusal but without a message; with no pending invite it only
				// stops the timeout.
				StopCoroutine ("FriendInviteTimeout");
				if (GlobalGameObject.game.photonManager.invitingFriend) {
						NetworkLoadingBehaviour.Instance.EndLoading ();
						TweenAlpha.Begin (cancelPanel.gameObject, .15f, 0);
						GlobalGameObject.game.photonManager.CancelInvite ();
						menuManager.OpenMainMenu ();
				}
		}

}
