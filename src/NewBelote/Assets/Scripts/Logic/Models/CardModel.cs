using System;

public class CardModel
{
    protected internal CardColor color;
    protected internal CardValue value;
    protected internal CardDef def;

    public CardModel(CardColor color, CardValue value, CardDef def)
    {
        this.color = color;
        this.value = value;
        this.def = def;
    }

    public virtual CardColor Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
        }
    }

    public virtual CardValue Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }


    public virtual CardDef Def
    {
        get
        {
            return def;
        }
    }

    /// <summary>
    /// Compares the color name in title case, such as HEART giving "Heart", with def.Symbol. Needs
    /// a non-null def.
    /// </summary>
    public bool IsSameColor(CardColor cardColor)
    {
        return cardColor.ToString()[0] + cardColor.ToString().Substring(1).ToLower() ==this.def.Symbol;
    }

    /// <summary>
    /// Ties in points never return 0. With zero-point cards, seven against eight gives -1, nine
    /// against eight gives 1, and eight against nine gives -1, so the order is 7 &lt; 8 &lt; 9.
    /// </summary>
    public int compareTo(CardModel card, CardColor trumpColor)
    {
        int res = getPoints(trumpColor).CompareTo(card.getPoints(trumpColor));
        if (res == 0)
        {
            if (this.value == CardValue.SEVEN || card.value == CardValue.NINE)
            {
                res = -1;
            }
            else
            {
                res = 1;
            }
        }
        return res;
    }

    /// <summary>
    /// Trump jack is 20 and trump nine is 14. Ace is 11, ten is 10, king 4, queen 3, an off-trump
    /// jack 2, and the rest 0. So a trump jack beats an ace, 20 to 11.
    /// </summary>
    public virtual int getPoints(CardColor trumpColor)
    {
        if (this.value == CardValue.NINE && this.color == trumpColor)
        {
            return 14;
        }
        else if (this.value == CardValue.JACK && this.color == trumpColor)
        {
            return 20;
        }
        else if (this.value == CardValue.JACK && this.color != trumpColor)
        {
            return 2;
        }
        else if (this.value == CardValue.QUEEN)
        {
            return 3;
        }
        else if (this.value == CardValue.KING)
        {
            return 4;
        }
        else if (this.value == CardValue.ACE)
        {
            return 11;
        }
        else if (this.value == CardValue.TEN)
        {
            return 10;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Cards are equal by color and value alone. The def is ignored.
    /// </summary>
    public override Boolean Equals(object obj)
    {
        if (this == obj)
        {
            return true;
        }
        if (!(obj is CardModel))
        {
            return false;
        }
        CardModel other = (CardModel)obj;
        if (this.color == other.Color && this.value == other.Value)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return string.Format("{0} {1}\n", this.Value, this.Color);
    }
}
