using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static CardColor;
using static CardValue;

public class RulesTests
{
	static CardModel Card(CardColor color, CardValue value)
	{
		return new CardModel(color, value, null);
	}

	// Seat (index in model.Players) of the trick's winner, the four cards played from seat 0 on.
	static int Trick(GameModel model, CardColor trump, params (CardColor, CardValue)[] cards)
	{
		// The same model is reused for several tricks in one test, so the table is cleared first;
		// otherwise earlier cards would still count.
		model.Table.Reset();
		for (int i = 0; i < 4; i++)
		{
			model.Table.add(model.Players[i], Card(cards[i].Item1, cards[i].Item2));
		}
		// IndexOf answers -1 if the winner is not one of model.Players.
		return Array.IndexOf(model.Players, model.Table.getWinner(trump));
	}

	[Fact]
	public void TrickWinner_TrumpBeatsLedColourWhichBeatsTheRest()
	{
		GameModel model = new GameModel();
		// In hokm the trump nine outranks the trump ace, so seat 2's heart nine takes seat 1's
		// heart ace.
		Assert.Equal(2, Trick(model, HEART, (SPADE, ACE), (HEART, ACE), (HEART, NINE), (SPADE, TEN)));
		// No trump is played, so the led club decides: the club nine beats the club eight, and
		// both aces are off-suit.
		Assert.Equal(2, Trick(model, HEART, (CLUB, EIGHT), (SPADE, ACE), (CLUB, NINE), (DIAMOND, ACE)));
		// In sun the diamond ten beats the king and the jack; the spade ace does not follow the
		// led suit.
		Assert.Equal(2, Trick(model, NONE, (DIAMOND, KING), (DIAMOND, JACK), (DIAMOND, TEN), (SPADE, ACE)));
	}

	[Fact]
	public void CardPoints_HokmTrumpOrderElseSunOrder()
	{
		CardValue[] values = { JACK, NINE, ACE, TEN, KING, QUEEN, EIGHT, SEVEN };
		// The trump suit is worth 20+14+11+10+4+3 = 62 points.
		Assert.Equal(new[] { 20, 14, 11, 10, 4, 3, 0, 0 }, values.Select(v => Card(HEART, v).getPoints(HEART)));
		// A plain suit in hokm is worth 30 (2+11+10+4+3), so a deck is 62 + 3×30 = 152.
		Assert.Equal(new[] { 2, 0, 11, 10, 4, 3, 0, 0 }, values.Select(v => Card(SPADE, v).getPoints(HEART)));
	}

	[Fact]
	public void NewModel_EachSeatHasItsOwnId()
	{
		Assert.Equal(new[] { -1, -2, -3, -4 }, new GameModel().Players.Select(p => p.ID));
	}

	// A hand as the computer player's choices read it (CardSet's best-card helpers), answering card indexes.
	class Hand : CardHand
	{
		/// <summary>
		/// Cards are added in argument order, and that order is the index the helpers answer with.
		/// </summary>
		public Hand(params CardModel[] cards) : base(new GameModel()) { foreach (CardModel card in cards) addCard(card); }
		public int BestWithoutTrump(CardColor trump) { return GetMyBestCardWithOutTrump(trump); }
		public int BestOfTheRest(CardColor trump, params int[] ignored) { return GetMyBestCardIndexFromRest(trump, ignored.ToList()); }
	}

	[Fact]
	public void BestCard_StrongestOfEachSuitsBest_AndOfTheCardsNotSetAside()
	{
		Hand hand = new Hand(Card(CLUB, ACE), Card(SPADE, KING), Card(DIAMOND, SEVEN), Card(HEART, JACK));
		Assert.Equal(0, hand.BestWithoutTrump(HEART)); // the club ace, not the diamond seven
		Assert.Equal(1, hand.BestOfTheRest(NONE, 0)); // the ace set aside: the spade king
		// With the ace and the king set aside, the heart jack (3) beats the diamond seven in sun.
		Assert.Equal(3, hand.BestOfTheRest(NONE, 0, 1));
	}

	static Project Run(CardColor color, params CardValue[] values)
	{
		// Three cards make a Sira and any other count makes a Fifty, so this helper never builds a
		// Hundred.
		return new Project(values.Length == 3 ? ProjectType.Sira : ProjectType.Fifty, values.Select(v => Card(color, v)).ToList());
	}

	[Fact]
	public void ProjectCompare_TypeFirstThenTopCardInSequenceOrder()
	{
		// The type is compared first: a Fifty wins even though its top card, the ten, is below the
		// Sira's ace.
		Assert.Equal(1, Run(SPADE, SEVEN, EIGHT, NINE, TEN).CompareTo(Run(HEART, QUEEN, KING, ACE)));
		// For equal types the top card decides in sequence order, where the jack is above the ten,
		// even though the ten has more points.
		Assert.Equal(1, Run(HEART, NINE, TEN, JACK).CompareTo(Run(SPADE, EIGHT, NINE, TEN)));
	}

	[Fact]
	public void ProjectScore()
	{
		ProjectType[] types = { ProjectType.Sira, ProjectType.Fifty, ProjectType.Hundred };
		// No cards are given, so the score can only come from the type.
		Assert.Equal(new[] { 20, 50, 100 }, types.Select(t => new Project(t, null).GetScore()));
	}

	[Fact]
	public void RoundUpScores_HokmToTensThenDividedBy10_SunBy5()
	{
		RefereeEngine referee = new RefereeEngine(new GameModel { TrumpColor = HEART });
		int taker = 95, opponent = 67;
		referee.RoundUpScores(ref taker, ref opponent);
		// Hokm example: 95 and 67 become 9 and 7.
		Assert.Equal((9, 7), (taker, opponent));

		referee = new RefereeEngine(new GameModel { TrumpColor = NONE });
		taker = 68;
		opponent = 62;
		referee.RoundUpScores(ref taker, ref opponent);
		// Sun example: 68 and 62 are divided by 5 (13.6 and 12.4) and become 14 and 12.
		Assert.Equal((14, 12), (taker, opponent));
	}

	// A round as GameNetworkController ends it: the first team's first player bought `trump`, the first team
	// won the tricks holding the cards `takerTook` picks and the second team the rest of the deck.
	static GameNetworkController Round(CardColor trump, Func<CardModel, bool> takerTook, int doubleFactor = 2)
	{
		GameNetworkController gnc = Game.Controller();
		GameModel model = gnc.model;
		model.TrumpColor = trump;
		model.FirstTeam.FirstPlayer.IsTaker = true;
		// Factor 2 leaves the scores unmultiplied in these tests; 3, 4 and 6 are the doubled
		// cases.
		gnc.doubleFactor = doubleFactor;
		gnc.projectWinningTeam = model.FirstTeam;
		// Every card of the deck goes to exactly one team, so the two point totals always add up
		// to the deck's worth.
		foreach (CardColor color in new[] { CLUB, HEART, DIAMOND, SPADE })
		{
			foreach (CardValue value in Enum.GetValues(typeof(CardValue)))
			{
				CardModel card = Card(color, value);
				(takerTook(card) ? model.FirstTeam : model.SecondTeam).CardStack.addCard(card);
			}
		}
		return gnc;
	}

	static bool HeartsAndAces(CardModel card)
	{
		// With hearts as trump this gives the takers 62 + 3×11 = 95 of the 152 points.
		return card.Color == HEART || card.Value == ACE;
	}

	// getResultAndUpdateScore's answer from myTeam's side (us/them), then the teams' game scores (first/second).
	static string Score(GameNetworkController gnc, Team myTeam, Team lastTrick)
	{
		RoundResult result = new RefereeEngine(gnc.model).getResultAndUpdateScore(myTeam, lastTrick,
			out int ourPoints, out int theirPoints, out int ourGround, out int theirGround, out int ourSum, out int theirSum,
			out List<Project> ourProjects, out List<Project> theirProjects, out bool themBelote, out bool usBelote,
			out int ourRounded, out int theirRounded);
		return $"{result} points {ourPoints}/{theirPoints} ground {ourGround}/{theirGround} projects {ourProjects.Count}/{theirProjects.Count}"
			+ $" belote {usBelote}/{themBelote} sum {ourSum}/{theirSum} rounded {ourRounded}/{theirRounded}"
			+ $" game {gnc.model.FirstTeam.Score}/{gnc.model.SecondTeam.Score}";
	}

	[Fact]
	public void WonContract_EachTeamScoresItsOwn()
	{
		GameNetworkController gnc = Round(HEART, HeartsAndAces);
		Team takers = gnc.model.FirstTeam;
		takers.SecondPlayer.Hand.projects.Add(Run(CLUB, SEVEN, EIGHT, NINE));
		gnc.pcCards[takers.FirstPlayer].HasBeloteRebelote = true;
		// Sum 145 = 95 points + 10 ground + 20 Sira + 20 belote. It rounds to 14, and 57 rounds to
		// 6.
		Assert.Equal("WON_CONTRACT points 95/57 ground 10/0 projects 1/0 belote True/False sum 145/57 rounded 14/6 game 14/6",
			Score(gnc, takers, takers));
	}

	[Fact]
	public void FailedContract_DefendersTakeAllWithTheTakersProjects()
	{
		GameNetworkController gnc = Round(HEART, card => !HeartsAndAces(card));
		Team defenders = gnc.model.SecondTeam;
		gnc.model.FirstTeam.SecondPlayer.Hand.projects.Add(Run(CLUB, SEVEN, EIGHT, NINE));
		// The takers' Sira is counted on the defenders' side. The defenders then get the whole
		// round: 105 and 77 round to 10 and 8, which makes 18.
		Assert.Equal("FAILED_CONTRACT points 95/57 ground 10/0 projects 0/1 belote False/False sum 105/77 rounded 18/0 game 0/18",
			Score(gnc, defenders, defenders));
	}

	[Fact]
	public void Capot_AllTricksScore44InSunAnd25InHokm()
	{
		GameNetworkController gnc = Round(NONE, card => true);
		// Sun capot: 120 points + 100 ground = 220, divided by 5 gives 44.
		Assert.Equal("WON_CONTRACT points 120/0 ground 100/0 projects 0/0 belote False/False sum 220/0 rounded 44/0 game 44/0",
			Score(gnc, gnc.model.FirstTeam, gnc.model.FirstTeam));

		gnc = Round(HEART, card => false);
		// Hokm capot: 152 + 100 = 252 gives 25.
		Assert.Equal("FAILED_CONTRACT points 0/152 ground 0/100 projects 0/0 belote False/False sum 0/252 rounded 0/25 game 0/25",
			Score(gnc, gnc.model.FirstTeam, gnc.model.SecondTeam));
	}

	[Fact]
	public void Double_RoundWinnerTakesAllTimesTheFactor()
	{
		GameNetworkController gnc = Round(HEART, HeartsAndAces, 3);
		// The whole round, 105 + 57 = 162, rounds to 16. Factor 3 gives 32, and factor 4 gives 48
		// below.
		Assert.Equal("WON_CONTRACT points 95/57 ground 10/0 projects 0/0 belote False/False sum 105/57 rounded 32/0 game 32/0",
			Score(gnc, gnc.model.FirstTeam, gnc.model.FirstTeam));

		gnc = Round(HEART, card => !HeartsAndAces(card), 4);
		Assert.Equal("FAILED_CONTRACT points 57/95 ground 0/10 projects 0/0 belote False/False sum 57/105 rounded 0/48 game 0/48",
			Score(gnc, gnc.model.FirstTeam, gnc.model.SecondTeam));
	}

	[Fact]
	public void Gahwa_RoundWinnerTakes152()
	{
		GameNetworkController gnc = Round(HEART, HeartsAndAces, 6);
		// Factor 6 answers a flat 152, whatever the points.
		Assert.Equal("WON_CONTRACT points 95/57 ground 10/0 projects 0/0 belote False/False sum 105/57 rounded 152/0 game 152/0",
			Score(gnc, gnc.model.FirstTeam, gnc.model.FirstTeam));

		gnc = Round(HEART, card => !HeartsAndAces(card), 6);
		Assert.Equal("FAILED_CONTRACT points 57/95 ground 0/10 projects 0/0 belote False/False sum 57/105 rounded 0/152 game 0/152",
			Score(gnc, gnc.model.FirstTeam, gnc.model.SecondTeam));
	}
}
