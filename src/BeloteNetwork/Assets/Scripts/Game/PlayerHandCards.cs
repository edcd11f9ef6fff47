using System.Collections.Generic;
using UnityEngine;

public class PlayerHandCards : HandCards
{
	protected override bool ShowFaces
	{
		get
		{
			// Faces are shown only for the local player's own hand.
			return player.ID == GameNetworkController.networkInstance.myId;
		}
	}

	// Only the cards the rules allow can be tapped, the others are dimmed; in a free-play room (cheating allowed,
	// caught by keed) every card can be played.
	public override void AskUserToPlay()
	{
		List<CardModel> allowed = GetAllowedCards();
		for (int i = 0; i < cardObjects.Count; i++)
		{
			PlayerCardController controller = cardObjects[i].GetComponent<PlayerCardController>();
			// Card object i stands for hand card i, so this needs the order that SortCards keeps.
			bool playable = GameNetworkController.networkInstance.cheatingAllowed || allowed.Contains(player.Hand.getCard(i));
			if (playable)
			{
				controller.EnableCard();
			}
			else
			{
				controller.DisableCard();
			}
			controller.SetDimmed(!playable);
		}
	}

	public override CardModel ChooseCardToPlay(int index)
	{
		foreach (GameObject cardObject in cardObjects)
		{
			PlayerCardController controller = cardObject.GetComponent<PlayerCardController>();
			// Every card is disabled and undimmed first, so no second card can be tapped.
			controller.DisableCard();
			controller.SetDimmed(false);
		}

		CardModel card = player.Hand.getCard(index);
		PutCardOnTable(index);
		GameNetworkController.networkInstance.IChooseThisCard(index);
		return card;
	}
}
