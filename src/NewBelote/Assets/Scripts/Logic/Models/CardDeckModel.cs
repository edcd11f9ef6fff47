using System;
using System.Collections.Generic;

/// <summary>
/// Single shared deck. Cards taken with removeCardOnTop stay out until they are put back with
/// addCards.
/// </summary>
public class CardDeckModel : CardSet
{
    protected internal static readonly CardDeckModel cardDeck = new CardDeckModel();

    private CardDeckModel()
    {
        init();
    }

    public static CardDeckModel Instance
    {
        get
        {
            return cardDeck;
        }
    }

    /// <summary>
    /// One card for each non-NONE color paired with each CardValue, all with a null def.
    /// </summary>
    protected internal virtual void init()
    {
        foreach (CardColor color in Enum.GetValues(typeof(CardColor)))
        {
            if (color == CardColor.NONE)
            {
                continue;
            }
            foreach (CardValue value in Enum.GetValues(typeof(CardValue)))
            {
                addCard(new CardModel(color, value, null));
            }
        }
    }

    /// <summary>
    /// Takes the card at index 0. Returns null when the deck is empty.
    /// </summary>
    public virtual CardModel removeCardOnTop()
    {
        if (cards.Count > 0)
        {
            CardModel card = cards[0];
            cards.RemoveAt(0);
            return card;
        }
        else
        {
            return null;
        }
    }

    public virtual void shuffle()
    {
        __Fisher_Yates_CardDeck_Shuffle(cards);
    }

    private static List<CardModel> __Fisher_Yates_CardDeck_Shuffle(List<CardModel> aList)
    {
        Random _Random = new Random();

        int n = aList.Count;
        CardModel tmp = null;
        for (int i = 0; i < n; ++i)
        {
            // NextDouble is below 1, so change lies in [i, n-1]. Each card is swapped with a
            // random card at or after it.
            int change = i + (int)(_Random.NextDouble() * (n - i));
            tmp = aList[change];
            aList[change] = aList[i];
            aList[i] = tmp;
        }

        return aList;
    }

    public virtual void addCards(CardSet cardSet)
    {
        foreach (CardModel card in cardSet.cards)
        {
            addCard(card);
        }
    }

    public override int compareTo(CardModel card, CardColor trumpColor)
    {
        throw new NotSupportedException();
    }
}
