using System.Collections.Generic;
using UnityEngine;

public abstract class HandCards : MonoBehaviour
{
	public Player player;
	public GameModel model;
	public HandCardPosition handCardPosition;
	public Transform pos;
	public Transform tablePos;
	/// <summary>
	/// -1 means no card of this hand is on the table.
	/// </summary>
	public int tableIndex = -1;
	public List<GameObject> cardObjects = new List<GameObject>();
	public bool waitingForFly = false;
	public bool HasBeloteRebelote = false;

	public float spacing = 40f;
	public float flyTime = 0.2f;

	public abstract CardModel ChooseCardToPlay(int index);

	public virtual void AskUserToPlay()
	{
	}

	protected virtual bool ShowFaces
	{
		get
		{
			return false;
		}
	}

	public List<CardModel> GetAllowedCards()
	{
		return player.Hand.GetAllowedCards();
	}

	public void DistributeCards(CardDeck deck, CardDef def)
	{
		Card card = deck.CreateCardAndMoveToPosition(pos.position, def, pos.rotation, 1f);
		card.FaceUp = ShowFaces;
		card.transform.parent = pos;

		PlayerCardController controller = card.GetComponent<PlayerCardController>();
		if (controller != null)
		{
			controller.handCards = this;
			// A dealt card starts disabled; AskUserToPlay enables the playable ones.
			controller.DisableCard();
		}

		cardObjects.Add(card.gameObject);
		Arrange(true);
	}

	// Puts the card objects in the order of the player's hand and lays them out.
	public void SortCards(CardDeck deck, bool animate)
	{
		List<CardModel> hand = player.Hand.Cards;
		// Cards are matched to the hand by sprite name. A card not found in the hand gets -1 and
		// sorts first.
		cardObjects.Sort((a, b) => IndexInHand(hand, a).CompareTo(IndexInHand(hand, b)));
		HasBeloteRebelote = player.Hand.HasBeloteRebelote(model.TrumpColor);
		Arrange(animate);
	}

	private static int IndexInHand(List<CardModel> hand, GameObject cardObject)
	{
		string spriteName = cardObject.GetComponent<Card>().Definition.GetSpriteName();
		return hand.FindIndex(c => c.Def.GetSpriteName() == spriteName);
	}

	public virtual void PutCardOnTable(int index)
	{
		// The card stays in cardObjects until RemoveCardOnTable; meanwhile Arrange skips it by
		// tableIndex.
		tableIndex = index;
		Card card = cardObjects[index].GetComponent<Card>();
		card.FaceUp = true;
		card.transform.parent = tablePos;

		PlayerCardController controller = card.GetComponent<PlayerCardController>();
		if (controller != null)
		{
			controller.DisableCard();
			controller.SetDimmed(false);
		}

		Fly(card, tablePos.position);
	}

	public virtual void RemoveCardOnTable(Transform winnerPos)
	{
		// Requires a card put on the table first; with tableIndex -1 this throws.
		GameObject cardObject = cardObjects[tableIndex];
		cardObjects.RemoveAt(tableIndex);
		tableIndex = -1;

		cardObject.GetComponent<Card>().SetFlyTarget(cardObject.transform.position, winnerPos.position, flyTime, 0f, () =>
		{
			Destroy(cardObject);
		});
		Arrange(true);
		// The removed card is no longer in the list, so its flight does not keep waitingForFly
		// set.
		UpdateWaitingForFly();
	}

	public virtual void Reset()
	{
		foreach (GameObject cardObject in cardObjects)
		{
			Destroy(cardObject);
		}
		cardObjects.Clear();
		tableIndex = -1;
		waitingForFly = false;
		HasBeloteRebelote = false;
	}

	private void Arrange(bool animate)
	{
		// Hands at WEST and EAST are laid out vertically; the others horizontally.
		Vector3 step = (handCardPosition == HandCardPosition.WEST || handCardPosition == HandCardPosition.EAST) ? Vector3.up * spacing : Vector3.right * spacing;
		for (int i = 0; i < cardObjects.Count; i++)
		{
			if (i == tableIndex)
			{
				continue;
			}
			Card card = cardObjects[i].GetComponent<Card>();
			card.transform.SetSiblingIndex(i);
			// Centred on pos. With 4 cards and spacing 40, the offsets are -60, -20, 20, 60. A
			// card on the table still counts, leaving a gap at its slot.
			Vector3 target = pos.TransformPoint(step * (i - (cardObjects.Count - 1) / 2f));
			if (animate)
			{
				Fly(card, target);
			}
			else
			{
				card.transform.position = target;
			}
		}
	}

	private void Fly(Card card, Vector3 target)
	{
		// Cleared when a flight ends and no card in the list is still flying.
		waitingForFly = true;
		card.SetFlyTarget(card.transform.position, target, flyTime, 0f, UpdateWaitingForFly);
	}

	private void UpdateWaitingForFly()
	{
		foreach (GameObject cardObject in cardObjects)
		{
			if (cardObject.GetComponent<Card>().IsFlying)
			{
				return;
			}
		}
		waitingForFly = false;
	}
}
