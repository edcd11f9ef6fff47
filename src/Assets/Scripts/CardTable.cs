/*
 * Holds the cards played in the current trick, keyed by player, together with the colour led, and
 * decides the trick winner with CardComparator. The nested CardPile tracks, per suit, which card
 * values are still out, ordered strongest first, so AmITheHighestColor can tell whether a card is
 * the top one left in its suit. removeAll feeds the played cards into the pile before clearing the
 * table. Reset empties both and rebuilds the pile in plain order, so DecideTrumpColor must be
 * called again after it to restore trump ordering.
 */
using System.Collections.Generic;
using System.Text;

public class CardTable
{

    /// <summary>
    /// Each suit list is kept strongest first, so index 0 is the strongest value not yet removed.
    /// Entries are placeholder cards with colour NONE, and only their value is read.
    /// </summary>
    public class CardPile
    {

        private IList<CardModel> spades;
        private IList<CardModel> hearts;
        private IList<CardModel> diamonds;
        private IList<CardModel> clubs;

        public CardPile()
        {
            Initialize();
        }

        public void Initialize()
        {
            spades = new List<CardModel>();
            hearts = new List<CardModel>();
            diamonds = new List<CardModel>();
            clubs = new List<CardModel>();

            FillArray(spades);
            FillArray(hearts);
            FillArray(diamonds);
            FillArray(clubs);
        }

        /// <summary>
        /// Reorders only the trump suit, to J, 9, A, 10, K, Q, 8, 7; a colour outside the four
        /// suits changes nothing. Because the list is cleared first, calling this after removals
        /// brings that suit's removed values back.
        /// </summary>
        public void DecideTrumpColor(CardColor trump)
        {


            switch (trump)
            {
                case CardColor.HEART:
                    FillTrumpArray(hearts);
                    break;
                case CardColor.SPADE:
                    FillTrumpArray(spades);
                    break;
                case CardColor.DIAMOND:
                    FillTrumpArray(diamonds);
                    break;
                case CardColor.CLUB:
                    FillTrumpArray(clubs);
                    break;
            }
        }

        public void Reset()
        {
            Initialize();
        }

        /// <summary>
        /// Removes the first entry in the card's suit list with the same value. The break is needed
        /// because the list is modified inside the foreach, and continuing the loop would throw. An
        /// absent value leaves the list unchanged.
        /// </summary>
        public void RemoveCard(CardModel card)
        {
            IList<CardModel> list = FindList(card.Color);
            foreach (CardModel c in list)
            {
                if (c.value == card.value)
                {
                    list.Remove(c);
                    break;
                }
            }
        }

        private void FillArray(IList<CardModel> list)
        {
            CardValue[] vals = new CardValue[] {CardValue.ACE, CardValue.TEN,CardValue.KING,CardValue.QUEEN,CardValue.JACK,CardValue.NINE,CardValue.EIGHT,CardValue.SEVEN };
            foreach (CardValue v in vals)
            {
                list.Add(new CardModel(CardColor.NONE, v, null));
            }
        }

        private void FillTrumpArray(IList<CardModel> list)
        {
            list.Clear();
            CardValue[] vals = new CardValue[] { CardValue.JACK,CardValue.NINE, CardValue.ACE, CardValue.TEN, CardValue.KING,  CardValue.QUEEN, CardValue.EIGHT, CardValue.SEVEN };
            foreach (CardValue v in vals)
            {
                list.Add(new CardModel(CardColor.NONE, v, null));
            }
        }

        private IList<CardModel> FindList(CardColor color)
        {
            // Any colour other than the four suits, such as NONE, falls back to hearts.
            IList<CardModel> list = hearts;
            switch (color)
            {
                case CardColor.HEART:
                    list = hearts;
                    break;
                case CardColor.SPADE:
                    list = spades;
                    break;
                case CardColor.DIAMOND:
                    list = diamonds;
                    break;
                case CardColor.CLUB:
                    list = clubs;
                    break;
            }
            return list;
        }

        static Dictionary<string, int> anm = new Dictionary<string, int>
        {
            { "7", (int)CardValue.SEVEN },  // seven
            { "8", (int)CardValue.EIGHT },  // eight
            { "9", (int)CardValue.NINE },    // nine
           { "J", (int)CardValue.JACK },    // jack
           { "Q", (int)CardValue.QUEEN },    // queen
            { "K", (int)CardValue.KING },     // king
            {  "10", (int)CardValue.TEN },
            {  "A", (int)CardValue.ACE },
        };


        /// <summary>
        /// True when the card's value heads its suit list. Example: in a non-trump suit, once the
        /// ace has been removed, a ten returns true. Throws when the suit list is empty.
        /// </summary>
        public bool AmITheHighestColor(CardModel card)
        {
            IList<CardModel> list = FindList(card.Color);
            return (list[0].value  == card.value); 
        }

        public bool AmITheHighestColor(CardDef def)
        {
            // Enum.Parse throws when the upper-cased Symbol names no CardColor member. An
            // unrecognised Text leaves the value at SEVEN.
            CardColor cardColor = (CardColor)System.Enum.Parse(typeof(CardColor), def.Symbol.ToUpper());
            CardValue cardValue = CardValue.SEVEN;
            switch (def.Text)
            {
                case "7":
                    cardValue = CardValue.SEVEN;
                    break;
                case "8":
                    cardValue = CardValue.EIGHT;
                    break;
                case "9":
                    cardValue = CardValue.NINE;
                    break;
                case "10":
                    cardValue = CardValue.TEN;
                    break;
                case "J":
                    cardValue = CardValue.JACK;
                    break;
                case "K":
                    cardValue = CardValue.KING;
                    break;
                case "Q":
                    cardValue = CardValue.QUEEN;
                    break;
                case "A":
                    cardValue = CardValue.ACE;
                    break;

            }
            IList<CardModel> list = FindList(cardColor);
            return (list[0].value == cardValue);
        }
    }

	/// <summary>
	/// At most one card per player for the current trick.
	/// </summary>
	protected IDictionary<Player, CardModel> table;
	/// <summary>
	/// Colour of the first card added to an empty table; it stays until the table is empty and a
	/// first card is added again.
	/// </summary>
	private CardColor askedColor;
    private CardPile pile;

	public CardTable()
	{
		table = new Dictionary<Player, CardModel>(4);
        pile = new CardPile();
	}

    public bool ContainColor(CardColor cardcolor)
    {
        foreach (KeyValuePair<Player, CardModel> card in table)
        {
            if (card.Value.color == cardcolor)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the played cards before clearing, marks each one as gone in the pile so later
    /// AmITheHighestColor checks see the updated ranking, and returns the copy.
    /// </summary>
    public IList<CardModel> removeAll()
    {
        IList<CardModel> list = new List<CardModel>(table.Values);

        foreach (CardModel c in list)
        {
            pile.RemoveCard(c);
        }
        table.Clear();
        return list;
    }

    public void Reset()
    {
        table.Clear();
        pile.Reset();
    }

	/// <summary>
	/// Only the first card on an empty table sets the asked colour. Adding again for the same
	/// player replaces that player's card rather than adding a second entry.
	/// </summary>
	public void add(Player player, CardModel card)
	{
		if (table.Count == 0)
		{
			askedColor = card.Color;
		}
		table[player] = card;
	}

	public virtual CardModel getCard(Player player)
	{
		return table.ContainsKey(player) ? table[player] : null;
	}

	/// <summary>
	/// Returns 1 if any played card of the same colour beats the given card under trump, else -1;
	/// it never returns 0.
	/// </summary>
	public virtual int compareTo(CardModel card, CardColor trumpColor)
	{
		foreach (CardModel c in table.Values)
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

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();

		foreach (Player player in table.Keys)
		{
			sb.Append(player.Name).Append(":");
			sb.Append(table[player]).Append("\n");
		}

		return sb.ToString();
	}

	public virtual bool Empty
	{
		get
		{
			return table.Count == 0;
		}
	}

	public virtual int Count
	{
		get
		{
			return table.Count;
		}
	}

	/// <summary>
	/// A trick is complete at four entries, one per player.
	/// </summary>
	public bool Complete()
	{
		return table.Count == 4;
	}

	public CardColor AskedColor
	{
		get
		{
			return askedColor;
		}
	}

    public CardPile Pile
    {
        get
        {
            return pile;
        }
    }

	/// <summary>
	/// Returns null on an empty table. It starts from the first key the dictionary yields and
	/// switches only to a strictly stronger card, so on equal comparisons the earlier player stays.
	/// The comparator depends on both the trump colour and the asked colour that add sets.
	/// </summary>
	public virtual Player getWinner(CardColor trumpColor)
	{
		Player winner = null;

		foreach (Player player in table.Keys)
		{
			winner = player;
			break;	
		}

		foreach (Player player in table.Keys)
		{
			CardComparator compartor = CardComparator.instance(trumpColor, askedColor);
			if (compartor.Compare(table[player], table[winner]) > 0)
			{
				winner = player;
			}
		}

		return winner;
	}


}
