/*
 * Records one trick: the player who won it, the round colour, and each card played paired with its
 * player, in the order AddCardRecord was called.
 */
using System.Collections.Generic;

public class TrickRecord
{
	public Player trickWinnerPlayer;
	public CardColor roundColor;
	public List<CardRecord> cardRecords = new List<CardRecord>();

	public void AddCardRecord(Player player, CardModel card)
	{
		cardRecords.Add(new CardRecord(player, card));
	}
	public struct CardRecord
	{
		public Player player;
		public CardModel card;
		public CardRecord(Player player, CardModel card)
		{
			this.player = player;
			this.card = card;
		}
	}
}
