/*
 * CardSet built without a model; addAll appends cards without addCard's duplicate check.
 */
using System.Collections.Generic;

public class CardStack : CardSet
{

	public CardStack() : base()
	{
	}

	public virtual void addAll(IList<CardModel> cards)
	{
		this.cards.AddRange(cards);
	}

}
