/*
 * On start, makes sure Photon is connected, out of any room and inside the "InGameLobby" lobby,
 * then loads MenuScene through the global game object a tenth of a second later.
 */
using UnityEngine;



public class LoadingBehaviour : MonoBehaviour
{

		public string sceneName;

		private AsyncOperation async;

		private float amount = 0.02f;

		void Start ()
		{
				if (!PhotonNetwork.connected) {
						PhotonNetwork.Reconnect ();
				}
				if (PhotonNetwork.inRoom) {
						PhotonNetwork.LeaveRoom ();
				}

				if (!PhotonNetwork.insideLobby) {
						PhotonNetwork.JoinLobby(new TypedLobby("InGameLobby", LobbyType.Default));
				}

				Invoke ("LoadGameScene", .1f);
		}

		void LoadGameScene ()
		{
				GlobalGameObject.game.LoadScene("MenuScene");
		}
}
