/*
 * Forwards UI button events to the NGuiBehaviour held by the network controller, so widgets can
 * trigger game actions without holding that object themselves. Most methods pass straight through,
 * a few check or set game state first, and three do nothing. Leaving without a prompt branches on
 * whether the game is networked and whether Photon is still in a room.
 */
using UnityEngine;
using KiiCorp.Cloud.Analytics;
using KiiCorp.Cloud.Storage;

public class NGuiBehaviourProxy : MonoBehaviour {

	private NGuiBehaviour ngui;

	/// <summary>
	/// The target is captured once here, so the network controller's nGui must already be set when
	/// Start runs; every forwarding call below uses this cached value and throws if it was null.
	/// </summary>
	private void Start ()
	{
		ngui = GameNetworkController.networkInstance.nGui;
	}

	public void TakeCard()
	{
		ngui.TakeCard();
	}

	public void PassCard()
	{
		ngui.PassCard();
	}

	public void Sun()
	{
		ngui.Sun();
	}

	public void Ashkel()
	{
		ngui.Ashkel();
	}

	public void PassColor()
	{
		ngui.PassColor();
	}

	public void ChooseColor1()
	{
		ngui.ChooseColor1();
	}

	public void ChooseColor2()
	{
		ngui.ChooseColor2();
	}

	public void ChooseColor3()
	{
		ngui.ChooseColor3();
	}

	public void ToggleSira()
	{
		ngui.ToggleSira();
	}

	public void Toggle50()
	{
		ngui.Toggle50();
	}

	public void Toggle100()
	{
		ngui.Toggle100();
	}

	public void Toggle400()
	{
		ngui.Toggle400();
	}
	
	public void Double()
	{
		ngui.Double();
	}

	public void PassDouble()
	{
		ngui.PassDouble();
	}
	
	public void ShowDoubleOpened()
	{
	}

	public void DoubleOpened()
	{
	}

	public void DoubleClosed()
	{
	}

	public void ForcePlay()
	{
		ngui.ForcePlay();
	}	

	/// <summary>
	/// Goes to the network controller directly rather than through ngui, passing the seat string
	/// unchanged.
	/// </summary>
	public void ForcePlayAway(string pos)
	{
		GameNetworkController.networkInstance.ForcePlayInactivePlayer(pos);
	}

	public void AddFriend()
	{
		ngui.AddFriend();
	}

	/// <summary>
	/// Profile taps are ignored until the networked game has started.
	/// </summary>
	public void ShowProfile()
	{
		if(!GameNetworkController.networkInstance.gameStarted) return;
		ngui.ShowProfile();
	}

	public void SendGift()
	{
		ngui.SendGift();
	}

	public void GoToMainMenuWithPrompting()
	{
		GlobalGameObject.game.LeaveBtn = true;
		ngui.GoToMainMenuWithPrompting();
	}

	/// <summary>
	/// Shows the loading overlay first. A networked game still in a room flags LeaveBtn and leaves
	/// the room; a networked game already out of a room lets ngui handle the return; an offline
	/// game loads MenuScene directly.
	/// </summary>
	public void GoToMainMenuWithoutPrompting()
	{
		NetworkLoadingBehaviour.Instance.StartLoading(false);
		if(GlobalGameObject.game.networkGame)
		{
			if(PhotonNetwork.inRoom)
			{
				GlobalGameObject.game.LeaveBtn = true;
				PhotonNetwork.LeaveRoom(true);
			}
			else
			{
				ngui.GoToMainMenuWithoutPrompting();
			}
		}
		else
		{
			GlobalGameObject.game.LoadScene("MenuScene");
		}
	}

	public void ShowTableNGUI()
	{
		ngui.ShowTableNGUI();
	}

	public void Share()
	{
		ngui.Share();
	}

	public void Rematch()
	{
		ngui.Rematch();
	}

	public void GoToMainMenu()
	{
		ngui.GoToMainMenu(true);
	}

	public void ShowGameNGUI()
	{
		ngui.ShowGameNGUI();
	}

	public void ShowKeed()
	{
		ngui.ShowKeed();
	}

	public void HideKeed()
	{
		ngui.HideKeed();
	}
}
