using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static CardColor;
using static CardValue;

// A game against three computer players, from the main menu's game-mode chooser, and the rules it rests on.
public class OfflineGameTests
{
	/// <summary>
	/// 32 names in "Suit-Rank" form: clubs, hearts, diamonds, spades, each from 7 to A, e.g.
	/// "Club-7" to "Spade-A".
	/// </summary>
	static readonly string[] Deck = new[] { "Club", "Heart", "Diamond", "Spade" }.SelectMany(s => new[] { "7", "8", "9", "J", "Q", "K", "10", "A" }.Select(t => s + "-" + t)).ToArray();

	[Fact]
	public void ChooserStartsTheGameAgainstTheComputer_BidsPassAndTapsPlayUntilATrickIsWon()
	{
		// each second: pass when asked to bid or double, tap every card name in the hand (only an allowed card plays)
		var script = new StringBuilder("wait 2\ntap UI Root/Menus/LoginMenu/Play\nwait 3\ntap UI Root/Menus/MainMenu/Play\nwait 1\n"
			+ "tap UI Root/Menus/MainMenu/SelectionMenu/Computer\nwait 3\nshow UI Root/GameNGUI/Players/Player West\n");
		// About 90 seconds of turns, enough here for at least one trick to be played.
		for (int i = 0; i < 90; i++)
		{
			foreach (string menu in new[] { "TakeBidCard", "TakeBidColor", "TakeBidSuns", "TakeBidDouble" }) script.Append("tap UI Root/GameNGUI/" + menu + "/Pass\n");
			foreach (string card in Deck) script.Append("tap UI Root/Cards/HandSouth/" + card + "\n");
			script.Append("wait 1\n");
		}
		script.Append("show UI Root/GameNGUI/LastTrick\n");
		string output = GameRun.Script(script.ToString());

		Assert.Contains("Player West\n  Name  \"1# " + ArabicSupport.ArabicFixer.Fix("لاعب آلي") + "\"", output);
		Assert.Contains("Card Player by 1, index:", output);
		string lastTrick = output.Substring(output.LastIndexOf("> show UI Root/GameNGUI/LastTrick"));
		// The last trick lists all four seats, each holding a card.
		Assert.Matches(@"1 South  \[\w+-\w+\]\n\s+2 West  \[\w+-\w+\]\n\s+3 North  \[\w+-\w+\]\n\s+4 East  \[\w+-\w+\]", lastTrick);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AProjectBubbleShowsASeatsProjectsThenFadesByItself()
	{
		// pass, tap the hand's cards and look at the seats each second until a bubble shows a seat's projects, then four turns more
		string turn = string.Concat(new[] { "TakeBidCard", "TakeBidColor", "TakeBidSuns", "TakeBidDouble" }.Select(m => "tap UI Root/GameNGUI/" + m + "/Pass\n"))
			+ string.Concat(Deck.Select(card => "tap UI Root/Cards/HandSouth/" + card + "\n")) + "wait 1\n", players = "show UI Root/GameNGUI/Players\n";
		string script = "wait 2\ntap UI Root/Menus/LoginMenu/Play\nwait 3\ntap UI Root/Menus/MainMenu/Play\nwait 1\ntap UI Root/Menus/MainMenu/SelectionMenu/Computer\nwait 3\n"
			+ OnlineTests.Until(1, "ProjectBubble", turn + players) + string.Concat(Enumerable.Repeat(turn, 4)) + players;
		string[] shows = GameRun.Run(output => new OnlineTests.Lines(script, output), GameRun.NewDataFolder()).Split("> " + players);
		// shows[^2] is the last look inside the wait loop, where the bubble first showed.
		// shows[^1] is four turns later, when it must be gone.
		Assert.Matches(@"OverPanel\n +ProjectBubble\n +Projects\n +Project1\n +C0  \[\w+-\w+\]", shows[^2]);
		Assert.DoesNotContain("ProjectBubble", shows[^1]);
	}

	static CardModel C(CardColor color, CardValue value)
	{
		// The definition gets no sprites. Only its value and colour names are used.
		return new CardModel(color, value, new CardDef(null, null, value.ToString(), color.ToString()));
	}

	// South's allowed cards holding `hand` after the cards played so far from seat `leader` on (seats S, W, N, E as
	// GameNetworkController places model.Players; the play goes to the right: S, E, N, W)
	static string Allowed(CardColor trump, int leader, CardModel[] played, params CardModel[] hand)
	{
		GameModel model = new GameModel { TrumpColor = trump };
		model.Table.Pile.DecideTrumpColor(trump);
		Player p = model.Players[leader];
		foreach (CardModel card in played)
		{
			// Cards are played from the leader onward, to the right. Leader 1 (West) with one
			// card, or leader 2 (North) with two, leaves South to play.
			model.Table.add(p, card);
			p = model.getNextPlayer(p);
		}
		// Guards the inputs: the cards played must bring the turn round to South.
		Assert.Same(model.Players[0], p);
		foreach (CardModel card in hand) p.Hand.addCard(card);
		return string.Join(" ", p.Hand.GetAllowedCards().Select(c => c.Color + "-" + c.Value));
	}

	[Fact]
	public void LegalCards_FollowTheLedColour_ElseTrumpOverTheOpponent_RaisingInTrump()
	{
		// A spade was led and South holds spades, so only spades may follow.
		Assert.Equal("SPADE-KING SPADE-EIGHT", Allowed(HEART, 1, new[] { C(SPADE, SEVEN) }, C(SPADE, KING), C(SPADE, EIGHT), C(HEART, JACK), C(CLUB, ACE)));
		// No club to follow and an opponent leads, so South must trump, with any heart.
		Assert.Equal("HEART-SEVEN HEART-JACK", Allowed(HEART, 1, new[] { C(CLUB, SEVEN) }, C(SPADE, KING), C(HEART, SEVEN), C(HEART, JACK), C(DIAMOND, ACE)));
		// No trump and no club, so any card.
		Assert.Equal("SPADE-KING HEART-SEVEN", Allowed(NONE, 1, new[] { C(CLUB, SEVEN) }, C(SPADE, KING), C(HEART, SEVEN)));
		// the partner (North) led and West trumped with the nine: over-trump with the jack
		Assert.Equal("HEART-JACK", Allowed(HEART, 2, new[] { C(CLUB, EIGHT), C(HEART, NINE) }, C(HEART, SEVEN), C(HEART, JACK), C(SPADE, ACE)));
		// the partner wins the trick: any card
		Assert.Equal("HEART-SEVEN SPADE-KING", Allowed(HEART, 2, new[] { C(CLUB, ACE), C(CLUB, SEVEN) }, C(HEART, SEVEN), C(SPADE, KING)));
		// trump led: a higher trump when there is one, else any trump
		Assert.Equal("HEART-JACK", Allowed(HEART, 1, new[] { C(HEART, NINE) }, C(HEART, JACK), C(HEART, SEVEN), C(SPADE, ACE)));
		Assert.Equal("HEART-SEVEN HEART-EIGHT", Allowed(HEART, 1, new[] { C(HEART, NINE) }, C(HEART, SEVEN), C(HEART, EIGHT), C(SPADE, ACE)));
	}

	static string Projects(CardColor trump, int sira, int fifty, int hundred, int fourHundred, params CardModel[] cards)
	{
		CardHand hand = new GameModel().Players[0].Hand;
		foreach (CardModel card in cards) hand.addCard(card);
		hand.selectedSira = sira; hand.selected50 = fifty; hand.selected100 = hundred; hand.selected400 = fourHundred;
		hand.SetupProjects(trump);
		return string.Join(" ", hand.projects.Select(p => p.type + ":" + string.Join(",", p.projectCards.Select(c => c.Value))));
	}

	[Fact]
	public void Projects_FoundWithinTheSelectedCounts_StrongestLast()
	{
		CardModel[] sira50 = { C(HEART, SEVEN), C(HEART, EIGHT), C(HEART, NINE), C(SPADE, TEN), C(SPADE, JACK), C(SPADE, QUEEN), C(SPADE, KING), C(CLUB, ACE) };
		// With counts of one Sira and no Fifty, the Fifty found above is left out.
		Assert.Equal("Sira:SEVEN,EIGHT,NINE Fifty:TEN,JACK,QUEEN,KING", Projects(HEART, 2, 2, 2, 1, sira50));
		Assert.Equal("Sira:SEVEN,EIGHT,NINE", Projects(HEART, 1, 0, 0, 0, sira50));
		CardModel[] fiveAndAces = { C(DIAMOND, NINE), C(DIAMOND, TEN), C(DIAMOND, JACK), C(DIAMOND, QUEEN), C(DIAMOND, KING), C(CLUB, ACE), C(HEART, ACE), C(SPADE, ACE) };
		// Five in sequence count as a Hundred. The three aces form no project.
		Assert.Equal("Hundred:NINE,TEN,JACK,QUEEN,KING", Projects(HEART, 2, 2, 2, 1, fiveAndAces));
		CardModel[] fourAces = { C(DIAMOND, ACE), C(CLUB, ACE), C(HEART, ACE), C(SPADE, ACE), C(CLUB, KING), C(HEART, KING), C(SPADE, KING), C(DIAMOND, KING) };
		// With no trump, four aces are a Fourhundred. With a trump (next line) they fall to a
		// Hundred.
		Assert.Equal("Hundred:KING,KING,KING,KING Fourhundred:ACE,ACE,ACE,ACE", Projects(NONE, 2, 2, 2, 1, fourAces));
		Assert.Equal("Hundred:KING,KING,KING,KING Hundred:ACE,ACE,ACE,ACE", Projects(SPADE, 2, 2, 2, 1, fourAces));
	}

	[Fact]
	public void Belote_KingAndQueenOfTrump()
	{
		CardHand hand = new GameModel().Players[0].Hand;
		foreach (CardModel card in new[] { C(HEART, KING), C(HEART, QUEEN), C(SPADE, KING) }) hand.addCard(card);
		// Only hearts holds both king and queen of trump. Spades has the king alone, and NONE has
		// no trump.
		Assert.Equal(new[] { true, false, false }, new[] { HEART, SPADE, NONE }.Select(t => hand.HasBeloteRebelote(t)));
	}

	[Fact]
	public void BiddingGoesToTheRightFromTheDealer_ARedealMovesTheDealer()
	{
		GameModel model = Game.Controller().model;
		Player[] seat = model.Players; // South, West, North, East
		var order = new List<Player>();
		// Starting after South, the turn runs East, North, West, South.
		for (Player p = model.getNextPlayer(seat[0]); order.Count < 4; p = model.getNextPlayer(p)) order.Add(p);
		Assert.Equal(new[] { seat[3], seat[2], seat[1], seat[0] }, order);

		model.CurrentDistributer = seat[3];
		model.TrumpColor = HEART;
		// The redeal moves the dealer from East to North, hands the turn to West and clears the
		// trump.
		model.prepareNextRound(false);
		Assert.Equal((seat[2], seat[1], NONE), (model.CurrentDistributer, model.CurrentPlayer, model.TrumpColor));
	}

	[Fact]
	public void ShuffleWithSwapsGivesTheDeckShuffleGave_AfterTheRpcString()
	{
		Runtime.Reset();
		CardDeck[] decks = { new GameObject("A").AddComponent<CardDeck>(), new GameObject("B").AddComponent<CardDeck>() };
		foreach (CardDeck deck in decks) { deck.Initialize(); deck.Reset(); }
		// The swaps go through the same string round trip as the RPC before the second deck
		// replays them.
		string swaps = UnityConstants.ConvertIntArrayToString(decks[0].Shuffle());
		decks[1].ShuffleWithSwaps(UnityConstants.ConvertStringToIntArray(swaps));
		string[][] order = decks.Select(d => Enumerable.Range(0, 32).Select(i => d.PopCardModel().Def.GetSpriteName()).ToArray()).ToArray();
		Assert.Equal(order[0], order[1]);
		// Same 32 cards, and the order was changed: it is not Deck in reverse.
		Assert.Equal(Deck.OrderBy(s => s), order[0].OrderBy(s => s));
		Assert.NotEqual(Deck, order[0].Reverse());
	}
}
