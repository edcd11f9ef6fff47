/*
 * The hand of one player, with the decisions the computer players make from it. Bids compare a
 * strength estimate against a random threshold. Projects are found as four of a kind and as
 * same-suit runs, then cut down to the counts the player selected. Play first filters the cards by
 * the rules, then picks at random or by a simple plan, with difficulty setting the odds. The
 * owning player is found by searching the model's players for this hand.
 */
using System.Collections.Generic;

public class CardHand : CardSet
{

	/// <summary>
	/// Before SetupProjects, the selected counts give how many projects of each type are wanted;
	/// afterwards they hold how many were kept.
	/// </summary>
	public List<Project> projects = new List<Project>();
	public int selectedSira;
	public int selected50;
	public int selected100;
	public int selected400;

	/// <summary>
	/// This order decides ties: RandomTakeColor keeps the earlier of two equally strong colors, and
	/// a leading computer player tries the colors in this order.
	/// </summary>
	private static readonly CardColor[] colors = new CardColor[] { CardColor.CLUB, CardColor.HEART, CardColor.DIAMOND, CardColor.SPADE };

	public CardHand(GameModel model) : base(model)
	{
	}

	public virtual void sort()
	{
		sort(CardComparator.instance());
	}

	public virtual void sort(CardColor trump)
	{
		sort(CardComparator.instance(trump));
	}

	private Player Owner
	{
		get
		{
			foreach (Player player in model.Players)
			{
				if (player.hand == this)
				{
					return player;
				}
			}
			return null;
		}
	}

	#region bidding

	// What the hand is worth with this color as trump: trump points, trump length and the aces beside it.
	private int HokmStrength(CardColor trump, CardModel extraCard)
	{
		int strength = 0;
		List<CardModel> hand = new List<CardModel>(cards);
		if (extraCard != null)
		{
			hand.Add(extraCard);
		}
		foreach (CardModel card in hand)
		{
			if (card.Color == trump)
			{
				// A trump worth p points adds p + 4 and a side ace adds 6, so two side aces alone
				// give 12.
				strength += card.getPoints(trump) + 4;
			}
			else if (card.Value == CardValue.ACE)
			{
				strength += 6;
			}
		}
		return strength;
	}

	private int SunStrength(CardModel extraCard)
	{
		// extraCard is read without a null check here, so it has to be present.
		int strength = extraCard.getPoints(CardColor.NONE);
		foreach (CardModel card in cards)
		{
			strength += card.getPoints(CardColor.NONE);
		}
		return strength;
	}

	public virtual bool RandomTakeCard()
	{
		// Random.Range with ints excludes its maximum, so the threshold is 34 to 49. Strength
		// below 34 never takes the card, and 49 or more always does.
		return HokmStrength(model.BidCard.Color, model.BidCard) >= UnityEngine.Random.Range(34, 50);
	}

	public virtual bool RandomTakeSun()
	{
		// The threshold here runs from 36 to 47.
		return SunStrength(model.BidCard) >= UnityEngine.Random.Range(36, 48);
	}

	public virtual CardColor RandomTakeColor()
	{
		CardColor best = CardColor.NONE;
		int bestStrength = 0;
		foreach (CardColor color in colors)
		{
			int strength = HokmStrength(color, null);
			// The bid card's color is excluded, and strength is measured without the bid card. If
			// no other color scores above 0, NONE stays the result.
			if (color != model.BidCard.Color && strength > bestStrength)
			{
				best = color;
				bestStrength = strength;
			}
		}
		return bestStrength >= UnityEngine.Random.Range(34, 50) ? best : CardColor.NONE;
	}

	#endregion

	#region projects

	public virtual void SetupProjects(CardColor trump)
	{
		List<CardModel> free = new List<CardModel>(cards);
		List<Project> found = new List<Project>();

		foreach (CardValue value in new CardValue[] { CardValue.ACE, CardValue.KING, CardValue.QUEEN, CardValue.JACK, CardValue.TEN })
		{
			List<CardModel> same = free.FindAll(c => c.Value == value);
			// Four aces with no trump make a Fourhundred; any other four of a kind from ace to ten
			// makes a Hundred. Those cards then leave free and cannot join a run.
			if (same.Count == 4)
			{
				found.Add(new Project(value == CardValue.ACE && trump == CardColor.NONE ? ProjectType.Fourhundred : ProjectType.Hundred, same));
				free.RemoveAll(c => c.Value == value);
			}
		}

		foreach (CardColor color in colors)
		{
			List<CardModel> suit = free.FindAll(c => c.Color == color);
			suit.Sort(ProjectCardComparator.instance());
			int start = 0;
			// The loop runs up to suit.Count itself so the last run gets closed. For example,
			// project values 3,4,5,7 close a run of length 3 at i = 3, which is a Sira, and 7 then
			// stands alone.
			for (int i = 1; i <= suit.Count; i++)
			{
				if (i < suit.Count && ProjectCardComparator.GetProjectValue(suit[i].Value) == ProjectCardComparator.GetProjectValue(suit[i - 1].Value) + 1)
				{
					continue;
				}
				int length = i - start;
				if (length >= 3)
				{
					// A run of 3 is a Sira, 4 a Fifty, and 5 or more a Hundred.
					found.Add(new Project(length == 3 ? ProjectType.Sira : (length == 4 ? ProjectType.Fifty : ProjectType.Hundred), suit.GetRange(start, length)));
				}
				start = i;
			}
		}

		// keep the strongest projects the player selected, two at most
		found.Sort();
		// Both arrays are indexed by (int)ProjectType, in the order Sira, Fifty, Hundred,
		// Fourhundred.
		int[] wanted = new int[] { selectedSira, selected50, selected100, selected400 };
		int[] taken = new int[4];
		projects.Clear();
		for (int i = found.Count - 1; i >= 0 && projects.Count < 2; i--)
		{
			int type = (int)found[i].type;
			if (taken[type] < wanted[type])
			{
				taken[type]++;
				// Inserting at the front keeps the kept projects in ascending order. A type asked
				// for twice but found once ends with a count of 1.
				projects.Insert(0, found[i]);
			}
		}

		selectedSira = taken[(int)ProjectType.Sira];
		selected50 = taken[(int)ProjectType.Fifty];
		selected100 = taken[(int)ProjectType.Hundred];
		selected400 = taken[(int)ProjectType.Fourhundred];
	}

	public virtual bool HasBeloteRebelote(CardColor trump)
	{
		return trump != CardColor.NONE && getCard(CardValue.KING, trump) != null && getCard(CardValue.QUEEN, trump) != null;
	}

	#endregion

	#region playing

	// Cards the rules allow now: follow the asked color (raising in trump), else trump when the
	// partner is not winning (over-trumping when possible); no trump lead in a closed double.
	public virtual List<CardModel> GetAllowedCards()
	{
		CardTable table = model.Table;
		CardColor trump = model.TrumpColor;

		if (table.Empty)
		{
			// A trump lead is blocked only in network games with doubleFactor 3 or 5, and only
			// when the hand holds a non-trump card.
			if (trump != CardColor.NONE && containsOtherColorThan(trump) && GameNetworkController.isActive
			    && (GameNetworkController.networkInstance.doubleFactor == 3 || GameNetworkController.networkInstance.doubleFactor == 5))
			{
				return cards.FindAll(c => c.Color != trump);
			}
			return new List<CardModel>(cards);
		}

		CardColor asked = table.AskedColor;
		if (containsColor(asked))
		{
			List<CardModel> follow = cards.FindAll(c => c.Color == asked);
			if (asked == trump)
			{
				// If no trump passes table.compareTo, any card of the asked trump color may be
				// played.
				List<CardModel> higher = follow.FindAll(c => table.compareTo(c, trump) < 0);
				if (higher.Count > 0)
				{
					return higher;
				}
			}
			return follow;
		}

		// The whole hand is allowed when there is no trump, the hand holds no trump, or the
		// partner is winning the trick.
		if (trump == CardColor.NONE || !containsColor(trump) || table.getWinner(trump) == model.getMyTeamMate(Owner))
		{
			return new List<CardModel>(cards);
		}

		List<CardModel> trumps = cards.FindAll(c => c.Color == trump);
		List<CardModel> overTrumps = trumps.FindAll(c => table.compareTo(c, trump) < 0);
		return overTrumps.Count > 0 ? overTrumps : trumps;
	}

	// Index of the card to play: a random allowed card, or, more often the higher the difficulty, a considered one.
	public virtual int AiPlayCard(int difficulty)
	{
		List<CardModel> allowed = GetAllowedCards();
		// Random.Range(0, 10) draws 0 to 9, so difficulty 0 always plays at random, difficulty 3
		// chooses with care 30% of the time, and 10 or more always does.
		if (UnityEngine.Random.Range(0, 10) >= difficulty)
		{
			return GetCardIndex(allowed[UnityEngine.Random.Range(0, allowed.Count)]);
		}

		int index = ChooseConsideredCard(model.TrumpColor);
		// If the careful choice finds nothing or breaks the rules, the weakest allowed card is
		// played instead.
		if (index < 0 || !allowed.Contains(cards[index]))
		{
			index = GetCardIndex(Weakest(allowed, model.TrumpColor));
		}
		return index;
	}

	private int ChooseConsideredCard(CardColor trump)
	{
		CardTable table = model.Table;
		if (table.Empty)
		{
			// Leads the best card of the first color whose top card is the highest still out, or
			// otherwise the worst non-trump card.
			foreach (CardColor color in colors)
			{
				int best = GetBestCardIndexWithColor(color, trump);
				if (best >= 0 && table.Pile.AmITheHighestColor(cards[best]))
				{
					return best;
				}
			}
			return GetMyWorstCardIndexNonTrump(trump);
		}

		CardColor asked = table.AskedColor;
		Player winner = table.getWinner(trump);
		bool partnerWins = winner == model.getMyTeamMate(Owner);
		if (containsColor(asked))
		{
			int best = GetBestCardIndexWithColor(asked, trump);
			// The best card is played only when the opponents are winning and it beats their
			// winning card; otherwise the worst card of the asked color goes.
			if (!partnerWins && CardComparator.instance(trump, asked).Compare(cards[best], table.getCard(winner)) > 0)
			{
				return best;
			}
			return GetWorstCardIndexWithColor(asked, trump);
		}
		if (!partnerWins && trump != CardColor.NONE && containsColor(trump))
		{
			return GetWorstCardIndexWithColor(trump, trump);
		}
		return GetMyWorstCardIndexNonTrump(trump);
	}

	private static CardModel Weakest(List<CardModel> list, CardColor trump)
	{
		// The list must not be empty. A non-trump card always replaces a trump. Cards of the same
		// color compare by rank, and cards of different colors by points; ties keep the earlier
		// card.
		CardModel weakest = list[0];
		foreach (CardModel card in list)
		{
			bool trumpCard = card.Color == trump, weakestTrump = weakest.Color == trump;
			if (trumpCard != weakestTrump ? weakestTrump
			    : (card.Color == weakest.Color ? card.compareTo(weakest, trump) < 0 : card.getPoints(trump) < weakest.getPoints(trump)))
			{
				weakest = card;
			}
		}
		return weakest;
	}

	// True when no other hand holds a card that could take one of this hand's cards.
	public virtual bool Sawa()
	{
		CardColor trump = model.TrumpColor;
		Player owner = Owner;
		foreach (Player other in model.Players)
		{
			if (other == owner)
			{
				continue;
			}
			foreach (CardModel theirs in other.hand.cards)
			{
				foreach (CardModel mine in cards)
				{
					// Any higher card of the same color, or any trump against a non-trump card,
					// means another hand could take the trick.
					if ((theirs.Color == mine.Color && theirs.compareTo(mine, trump) > 0)
					    || (trump != CardColor.NONE && theirs.Color == trump && mine.Color != trump))
					{
						return false;
					}
				}
			}
		}
		// An empty hand never counts as Sawa.
		return cards.Count > 0;
	}

	#endregion
}
