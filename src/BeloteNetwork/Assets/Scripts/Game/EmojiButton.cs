/*
 * Emoji button: a click passes itself to SpendEmojs on the network controller.
 */
using UnityEngine;

public class EmojiButton : MonoBehaviour
{
	public string Myeffect;
	public string[] mysounds;

	void OnClick()
	{
		GameNetworkController.networkInstance.SpendEmojs(this);
	}
}
