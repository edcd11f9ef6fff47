/*
 * Builds the card models once, for every color but NONE and every value, then deals from a working
 * copy: Reset refills it from that full list, Shuffle permutes it, and PopCardModel takes from its
 * end. CreateCardAndMoveToPosition spawns a card view at the deck and flies it to a given
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDeck : MonoBehaviour
{
	public GameObject cardPrefab;
	public UIAtlas atlas;
	public string back = "Back";
	public float flyTime = 0.2f;

	private List<CardModel> allCards;
	private List<CardModel> cards = new List<CardModel>();

	private static readonly string[] texts = new string[] { "7", "8", "9", "J", "Q", "K", "10", "A" };

	public void Initialize()
	{
		if (allCards != null)
		{
			return;
		}

		allCards = new List<CardModel>();
		foreach (CardColor color in System.Enum.GetValues(typeof(CardColor)))
		{
			if (color == CardColor.NONE)
			{
				continue;
			}
			// Capitalizes only the first letter of the color name, so HEART becomes Heart, for the
			// sprite symbol.
			string symbol = color.ToString()[0] + color.ToString().Substring(1).ToLower();
			foreach (CardValue value in System.Enum.GetValues(typeof(CardValue)))
			{
				// The value's enum index picks its text, so texts must follow CardValue order; TEN
				// (6) gives "10".
				allCards.Add(new CardModel(color, value, new CardDef(atlas, back, texts[(int)value], symbol)));
			}
		}
	}

	public void Reset()
	{
		cards = new List<CardModel>(allCards);
	}

	// Shuffles the deck and returns the swaps, so that ShuffleWithSwaps can give the same order elsewhere.
	public int[] Shuffle()
	{
		// Fisher-Yates shuffle: each swaps[i] is a random index from 0 to i, and replaying the
		// same array on the same starting order gives the same result.
		int[] swaps = new int[cards.Count];
		for (int i = swaps.Length - 1; i > 0; i--)
		{
			swaps[i] = Random.Range(0, i + 1);
		}
		ShuffleWithSwaps(swaps);
		return swaps;
	}

	public void ShuffleWithSwaps(int[] swaps)
	{
		for (int i = swaps.Length - 1; i > 0; i--)
		{
			CardModel card = cards[i];
			cards[i] = cards[swaps[i]];
			cards[swaps[i]] = card;
		}
	}

	public CardModel PopCardModel()
	{
		CardModel card = cards[cards.Count - 1];
		cards.RemoveAt(cards.Count - 1);
		return card;
	}

	public Card CreateCardAndMoveToPosition(Vector3 position, CardDef def, Quaternion rotation, float scale)
	{
		GameObject cardObject = Instantiate(cardPrefab, transform);
		cardObject.SetActive(true);
		cardObject.transform.rotation = rotation;
		cardObject.transform.localScale = cardPrefab.transform.localScale * scale;

		Card card = cardObject.GetComponent<Card>();
		card.Definition = def;
		card.SetFlyTarget(transform.position, position, flyTime, 0f, null);
		return card;
	}
}
