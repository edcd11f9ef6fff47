/*
 * Click handler on a card of a hand: it plays the card only when enabled, when the hand is a
 * PlayerHandCards and when its player is the current one, using the card's index in cardObjects; a
 * card not in that list is ignored.
 */
using UnityEngine;

public class PlayerCardController : MonoBehaviour
{
	public HandCards handCards;

	private bool cardEnabled = false;

	public void EnableCard()
	{
		cardEnabled = true;
	}

	public void DisableCard()
	{
		cardEnabled = false;
	}

	public void SetDimmed(bool dimmed)
	{
		GetComponent<UISprite>().color = dimmed ? Color.gray : Color.white;
	}

	void OnClick()
	{
		if (!cardEnabled || !(handCards is PlayerHandCards) || GameNetworkController.networkInstance.model.CurrentPlayer != handCards.player)
		{
			return;
		}

		int index = handCards.cardObjects.IndexOf(gameObject);
		if (index >= 0)
		{
			handCards.ChooseCardToPlay(index);
		}
	}
}
