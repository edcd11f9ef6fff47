/*
 * Base for card collections such as CardStack, holding CardModel objects in an ordered list that
 * subclasses reach directly. Membership queries, ordered equality and sorting all work on that
 * list. The index helpers scan it with CardModel.compareTo under a given trump colour to pick the
 * strongest or weakest card, overall, per colour or outside the trump colour. They return
 * positions in the list, so any sort, add or remove between getting an index and using it makes
 * that index stale.
 */
using System.Collections.Generic;
using System.Text;

public abstract class CardSet
{

	/// <summary>
	/// Order matters: Equals compares position by position, and every index helper returns
	/// positions in this list.
	/// </summary>
	protected internal List<CardModel> cards;
	protected GameModel model;

	public CardSet()
	{
		this.cards = new List<CardModel>();
	}

	public CardSet(GameModel model) : this()
	{
		this.model = model;
	}

    /// <summary>
    /// Matches by reference identity, not by CardModel.Equals, so an equal but distinct card object
    /// gives -1, as does an absent card.
    /// </summary>
    public int GetCardIndex(CardModel c)
    {
        int i = 0;
        foreach (CardModel card in cards)
        {
            if ((object)card == (object)c)
            {
                return i;
            }
            i += 1;
        }
        return -1;
    }

	public virtual CardModel getCard(int index)
	{
		return cards[index];
	}

	/// <summary>
	/// Returns the first card matching both value and colour, or null when none does.
	/// </summary>
	public virtual CardModel getCard(CardValue cardValue, CardColor cardColor)
	{
		foreach (CardModel card in cards)
		{
			if (card.Value.Equals(cardValue))
			{
				if (card.Color.Equals(cardColor))
				{
					return card;
				}
			}
		}

		return null;
	}

	public virtual List<CardModel> Cards
	{
		get
		{
			return cards;
		}
	}

	public virtual void sort(IComparer<CardModel> comparator)
	{
		cards.Sort(comparator);
	}

	public override string ToString()
	{
		StringBuilder strBuilder = new StringBuilder();
		foreach (CardModel card in cards)
		{
			strBuilder.Append(card);
		}
		return strBuilder.ToString();
	}

	/// <summary>
	/// Two sets are equal only when they hold equal cards in the same order; the same cards in a
	/// different order compare unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (this == obj)
		{
			return true;
		}

		if (!(obj is CardSet))
		{
			return false;
		}

		CardSet otherCardStack = (CardSet) obj;
		if (cards.Count != otherCardStack.cards.Count)
		{
			return false;
		}
		for (int i = 0;i < cards.Count;i++)
		{
			if (cards[i].Equals(otherCardStack.cards[i])==false)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Rejects a card that contains already finds (by CardModel equality) and returns false, so
	/// this method never adds a duplicate.
	/// </summary>
	public virtual bool addCard(CardModel card)
	{
		if (contains(card))
		{
			return false;
		}
		cards.Add(card);
		return true;
	}

	public virtual bool removeCard(CardModel card)
	{
		return cards.Remove(card);
	}

	public virtual void reset()
	{
		cards.Clear();
	}

	public virtual bool contains(CardModel card)
	{
		return cards.Contains(card);
	}

	public virtual bool containsColor(CardColor color)
	{
		foreach (CardModel card in cards)
		{
			if (card.Color == color)
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool containsOtherColorThan(CardColor color)
	{
		foreach (CardModel card in cards)
		{
			if (card.Color != color)
			{
				return true;
			}
		}
		return false;
	}

	public virtual int Size
	{
		get
		{
			return cards.Count;
		}
	}

	/// <summary>
	/// Returns 1 as soon as any held card of the given card's colour beats it under the trump
	/// colour, else -1. It never returns 0, so an empty set or one lacking that colour gives -1.
	/// </summary>
	public virtual int compareTo(CardModel card, CardColor trumpColor)
	{
		foreach (CardModel c in cards)
		{
			if (c.Color == card.Color)
			{
				if (c.compareTo(card, trumpColor) > 0)
				{
					return 1;
				}
			}
		}
		return -1;
	}

    /// <summary>
    /// Returns -1 when no card has that colour. Only a strictly higher card replaces the current
    /// best, so ties keep the earlier index.
    /// </summary>
    public int GetBestCardIndexWithColor(CardColor color, CardColor trump)
    {
        CardModel bestCard = null;
        int index = 0;
        int resultIndex = -1;
        foreach (CardModel card in cards)
        {
            if (card.color == color)
            {
                if (bestCard == null)
                {
                    bestCard = card;
                    resultIndex = index;
                }
                else
                {
                    if (card.compareTo(bestCard, trump) > 0)
                    {
                        bestCard = card;
                        resultIndex = index;
                    }
                }
            }
            index++;
        }
        return resultIndex;
    }

    /// <summary>
    /// Mirror of GetBestCardIndexWithColor: finds the lowest card of the colour, returns -1 if
    /// there is none, and keeps the earlier index on ties.
    /// </summary>
    protected int GetWorstCardIndexWithColor(CardColor color, CardColor trump)
    {
        CardModel worstCard = null;
        int index = 0;
        int resultIndex = -1;
        foreach (CardModel card in cards)
        {
            if (card.color == color)
            {
                if (worstCard == null)
                {
                    worstCard = card;
                    resultIndex = index;
                }
                else
                {
                    if (card.compareTo(worstCard, trump) < 0)
                    {
                        worstCard = card;
                        resultIndex = index;
                    }
                }
            }
            index++;
        }
        return resultIndex;
    }

    /// <summary>
    /// Needs at least one card, because cards[0] throws on an empty set. Position 0 starts as best,
    /// so the method returns 0 when nothing beats the first card.
    /// </summary>
    protected int GetMyBestCardIndex(CardColor trump)
    {
        CardModel bestcard = cards[0];
        int index = 0;
        int resultIndex = 0;

        foreach (CardModel card in cards)
        {
            if (card.compareTo(bestcard, trump) > 0)
            {
                bestcard = card;
                resultIndex = index;
            }
            index++;
        }
        return resultIndex;
    }

    /// <summary>
    /// Skips every position listed in ignoreCards and returns -1 when the set is empty or every
    /// position is ignored. Example: for cards [A, B, C] with ignoreCards {0}, the result is 1 or
    /// 2, whichever of B and C compares higher.
    /// </summary>
    protected int GetMyBestCardIndexFromRest(CardColor trump, List<int> ignoreCards)
    {
        CardModel bestcard = null;
        int index = 0;
        int resultIndex = -1;

        foreach (CardModel card in cards)
        {
            if (!ignoreCards.Contains(index) && (bestcard == null || card.compareTo(bestcard, trump) > 0))
            {
                bestcard = card;
                resultIndex = index;
            }
            index++;
        }
        return resultIndex;
    }

    protected IList<int> GetMyBestCardsWithoutTrumpColorIndex(CardColor trump)
    {
        CardModel bestcard = cards[0];
        int index = 0;
        IList<int> result = new List<int>();

        // Walks every CardColor value except the trump, including any non-suit value such as NONE.
        // It adds the best index of each colour actually held, so the result has at most one index
        // per colour.
        foreach (CardColor color in System.Enum.GetValues(typeof(CardColor)))
        {
            if (color != trump)
            {
                index = GetBestCardIndexWithColor(color, trump);
                if (index != -1)
                {
                    result.Add(index);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk as above, but keeps the weakest card of each non-trump colour held.
    /// </summary>
    protected IList<int> GetMyWorsrCardsWithoutTrumpColorIndex(CardColor trump)
    {
        CardModel bestcard = cards[0];
        int index = 0;
        IList<int> result = new List<int>();

        foreach (CardColor color in System.Enum.GetValues(typeof(CardColor)))
        {
            if (color != trump)
            {
                index = GetWorstCardIndexWithColor(color, trump);
                if (index != -1)
                {
                    result.Add(index);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns -1 when every held card is trump. Otherwise it picks the strongest of the per-colour
    /// bests, and on a tie keeps the colour that comes first in enum order.
    /// </summary>
    protected int GetMyBestCardWithOutTrump(CardColor trump)
    {
        IList<int> results = GetMyBestCardsWithoutTrumpColorIndex(trump);
        if (results.Count == 0)
        {
            return -1;
        }
        int bestcardIndex = results[0];
        CardModel bestcard = this.cards[bestcardIndex];
        foreach (int result_index in results)
        {
            CardModel card = this.cards[result_index];
            if (card.compareTo(bestcard, trump) > 0)
            {
                bestcard = card;
                bestcardIndex = result_index;
            }
        }
        return bestcardIndex;
    }

    /// <summary>
    /// Needs a non-empty set. The position comes from IndexOf, which finds the first card equal to
    /// the weakest one; this matches the scan position when the set holds no equal cards.
    /// </summary>
    protected int GetMyWorstCardIndex(CardColor trump)
	{
		CardModel worstcard = cards[0];
		int resultIndex = 0;

		foreach (CardModel card in cards)
		{
			if (card.compareTo(worstcard, trump) < 0)
			{
				worstcard = card;
				resultIndex = cards.IndexOf(card);
			}
		}
		return resultIndex;
	}

    /// <summary>
    /// Returns 0 when no non-trump card is held or the set is empty. It never returns -1.
    /// </summary>
    protected int GetMyWorstCardIndexNonTrump(CardColor trump)
    {
        CardModel worstcard = null;
        int resultIndex = 0;
        int index = 0;

        foreach (CardModel card in cards)
        {
            if (card.Color != trump)
            {
                if (worstcard == null)
                {
                    worstcard = cards[index];
                    resultIndex = index;
                }
                else
                {
                    if (card.compareTo(worstcard, trump) < 0)
                    {
                        worstcard = card;
                        resultIndex = index;
                    }
                }
            }
            index++;
        }
        return resultIndex;
    }

}
