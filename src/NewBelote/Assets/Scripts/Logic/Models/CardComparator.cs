using System;
using System.Collections.Generic;

/// <summary>
/// Trump and played colors are static and shared by every caller. Each instance overload overwrites
/// both, so get the comparer again just before each sort.
/// </summary>
public class CardComparator : IComparer<CardModel>
{
    protected internal static CardColor trumpColor;
    protected internal static CardColor playedColor;

    protected internal static CardComparator sharedInstance = new CardComparator();

    private CardComparator()
    {
    }

    public static CardComparator instance()
    {
        trumpColor = CardColor.NONE;
        playedColor = CardColor.NONE;
        return sharedInstance;
    }

    public static CardComparator instance(CardColor trumpColor)
    {
        CardComparator.trumpColor = trumpColor;
        playedColor = CardColor.NONE;
        return sharedInstance;
    }

    public static CardComparator instance(CardColor trumpColor, CardColor playedColor)
    {
        CardComparator.trumpColor = trumpColor;
        CardComparator.playedColor = playedColor;
        return sharedInstance;
    }

    /// <summary>
    /// Two cards are equal only with the same color and value. Trump beats the played color, which
    /// beats the rest. Off-color ties fall back to a fixed color order.
    /// </summary>
    public virtual int Compare(CardModel c1, CardModel c2)
    {
        if (c1.color == c2.color && c1.value == c2.value)
        {
            return 0;
        }
        if (trumpColor == CardColor.NONE)
        {
            if (playedColor == CardColor.NONE)
            {
                if (c1.Color == c2.Color)
                {
                    return ((int)c1.Value).CompareTo((int)c2.Value);
                }
                else
                {
                    return ((int)c1.Color).CompareTo((int)c2.Color);
                }
            }
            else
            {
                if (c1.Color == playedColor && c1.Color != c2.Color)
                {
                    return 1;
                }
                else if (c2.Color == playedColor && c1.Color != c2.Color)
                {
                    return -1;
                }
                else if (c1.Color == playedColor && c1.Color == c2.Color)
                {
                    return ((int)c1.Value).CompareTo((int)c2.Value);
                }
                else
                {
                    // With no trump, two cards that are neither of the played color count as
                    // equal, whatever their colors and values.
                    return 0;
                }
            }
        }
        if (c1.Color == c2.Color)
        {
            return c1.compareTo(c2, trumpColor);
        }
        else if (c1.Color == trumpColor)
        {
            return 1;
        }
        else if (c2.Color == trumpColor)
        {
            return -1;
        }
        else if (playedColor != CardColor.NONE && c1.Color == playedColor)
        {
            return 1;
        }
        else if (playedColor != CardColor.NONE && c2.Color == playedColor)
        {
            return -1;
        }
        else
        {
            // Default order is heart 0, club 1, diamond 2, spade 3. Diamond trump swaps diamond
            // and heart. Club trump gives diamond 3 and spade 2.
            Dictionary<CardColor, int> testColorMap = new Dictionary<CardColor, int>();
            testColorMap.Add(CardColor.HEART, 0);
            testColorMap.Add(CardColor.CLUB, 1);
            testColorMap.Add(CardColor.DIAMOND, 2);
            testColorMap.Add(CardColor.SPADE, 3);

            if (trumpColor == CardColor.DIAMOND)
            {
                testColorMap[CardColor.DIAMOND] = 0;
                testColorMap[CardColor.HEART] = 2;
            }
            else if (trumpColor == CardColor.CLUB)
            {
                testColorMap[CardColor.DIAMOND] = 3;
                testColorMap[CardColor.SPADE] = 2;
            }
            return testColorMap[c1.Color].CompareTo(testColorMap[c2.Color]);
        }
    }
}
