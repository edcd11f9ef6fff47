/*
 * Collects recorded plays for players, each with the trick index, the card played and the cards
 * that were allowed at that point.
 */
using System.Collections.Generic;

public class AICheaterRecord
{
	public List<CheaterPlay> cheatplayes;
	public AICheaterRecord() { cheatplayes = new List<CheaterPlay>(); }

	public void AddCheatPlay(Player Cheater, int trickIndex, CardModel playedCard, List<CardModel> allowedCards)
	{
		cheatplayes.Add(new CheaterPlay(Cheater, trickIndex, playedCard, allowedCards));
	}
	public struct CheaterPlay
	{
		public Player player;
		public int FirstTrickNumber;
		public CardModel PlayedCard;
		public List<CardModel> AllowedCards;
		/// <summary>
		/// Copies allowedCards into a new list, so later changes to the caller's list do not alter
		/// the record; the card objects themselves are shared. A null list throws in the foreach.
		/// </summary>
		public CheaterPlay(Player Cheater, int trickIndex, CardModel playedCard, List<CardModel> allowedCards)
		{
			player = Cheater;
			FirstTrickNumber = trickIndex;
			PlayedCard = playedCard;
			AllowedCards = new List<CardModel>();
			foreach(CardModel card in allowedCards)
			{
				AllowedCards.Add(card);
			}
		}
	}
}
