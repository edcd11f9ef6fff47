using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

// The console game (`--console`): the real ConsoleController (South) and AIControllers over the game's model,
// deck, table and referee, with the console's input given as a stream. Each game runs in its own load context,
// as in its own process (the deck is the game's static CardDeckModel.Instance).
public class ConsoleGameTests
{
	class Fresh : AssemblyLoadContext
	{
		public Fresh() : base(true) { }
		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name != "Server" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
		}
	}

	/// <summary>
	/// Runs the console game on the given input and returns its output. The console is restored
	/// even when Main throws.
	/// </summary>
	static string Play(string input)
	{
		TextReader oldIn = Console.In;
		TextWriter oldOut = Console.Out;
		var output = new StringWriter();
		Console.SetIn(new StringReader(input));
		Console.SetOut(output);
		Assembly host = new Fresh().LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		try { host.GetType("Host.Program").GetMethod("Main").Invoke(null, new object[] { new[] { "--console" } }); }
		finally { Console.SetIn(oldIn); Console.SetOut(oldOut); }
		return output.ToString();
	}

	[Fact]
	public void TypedAnswersPlayARoundToItsScore()
	{
		// pass the bid card; then "X" is a wrong trump, caught and asked again; "D" is the trump unless it is the bid
		// card's suit (then also refused and "H" is the trump; else "H" is a wrong card number, asked again); card 1 eight times
		string output = Play("N\nX\nD\nH\n" + string.Concat(Enumerable.Repeat("1\n", 8)));

		Assert.Equal(2, Regex.Matches(output, "Take it\\?").Count); // this deal's first round, and the next deal's
		// At least two asks, because "X" is refused and asked again. A refused "D" adds one more.
		Assert.True(Regex.Matches(output, "Choose the trump").Count >= 2);
		// Either "D" was taken or, if refused, "H".
		Assert.Matches("Player South takes, trump (DIAMOND|HEART)\n", output);

		// eight tricks of four cards: the whole 32-card deck, each card once
		var cards = Regex.Matches(output, "Trick \\d:\n((?:Player \\w+:\\w+ \\w+\n\n){4})")
			.SelectMany(m => Regex.Matches(m.Groups[1].Value, ":(\\w+ \\w+)").Select(c => c.Groups[1].Value)).ToList();
		// 8 tricks × 4 cards.
		Assert.Equal(32, cards.Count);
		Assert.Equal(32, cards.Distinct().Count());

		// the referee's score for South's team (the taker's): the view shows the totals the round added
		Match round = Regex.Match(output, "Round: (\\w+) for Team 1; Team 1 \\+(\\d+), Team 2 \\+(\\d+)\n");
		Assert.True(round.Success);
		int ours = int.Parse(round.Groups[2].Value), theirs = int.Parse(round.Groups[3].Value);
		// In the first round the running totals equal what this round added, since both start at
		// 0.
		Assert.Contains("Team 1: " + ours + " - Team 2: " + theirs + "\nRound:", output);
		// A won contract leaves the taker's team at least level. Otherwise the taker's team gets 0
		// and the other team scores.
		Assert.True(round.Groups[1].Value == "WON_CONTRACT" ? ours >= theirs : ours == 0 && theirs > 0);

		// the next round is dealt, and the end of the input stops the game at South's next answer
		Assert.EndsWith("Take it? (Y/N)\nIO error trying to read your answer!\n", output.Replace("\r\n", "\n"));
	}

	[Fact]
	public void AllPassingDealsAgainAndTakingInRoundOneMakesTheBidSuitTrump()
	{
		// South passes in both rounds, so the cards are dealt again. "Y" then takes in the new
		// deal's first round.
		string output = Play("N\nN\nY\n");

		Assert.Contains("Choose the trump", output);
		Assert.Contains("All passed: new deal\n", output);
		// The last bid card shown belongs to the new deal.
		string bid = Regex.Matches(output, "Bid card: \\w+ (\\w+)\n").Last().Groups[1].Value;
		Assert.Contains("Player South takes, trump " + bid + "\n", output);
		// the new deal has the returned cards: South holds eight after taking
		Assert.Contains("Card to play (1-8)?", output);
		Assert.EndsWith("IO error trying to read your answer!\n", output.Replace("\r\n", "\n"));
	}
}
