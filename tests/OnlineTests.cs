using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using ArabicSupport;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static CardColor;
using static CardValue;

// Online play, several players' clients in one run (Ali = player 1, Sami = 2, Nora = 3, Huda = 4), from the start:
// the rooms screen, play now, games between people. Deals are random: players take the turned-up card, pass on Sun and
// double, and their turn timers play their cards.
public class OnlineTests
{
	/// <summary>
	/// Row is the first room item's path; its seats and labels are reached by appending to it
	/// </summary>
	const string Rooms = "UI Root/Menus/RoomsManager/", Inside = Rooms + "RoomInside", Row = Rooms + "RoomsList/roomsListGridView/roomsListGrid/RoomItem(Clone)/";
	/// <summary>
	/// Open ends with a one-second wait so the rooms list has loaded before the next line taps it
	/// </summary>
	const string G = "UI Root/GameNGUI/", Seats = G + "Players", Open = "tap UI Root/Menus/MainMenu/Play\ntap UI Root/Menus/MainMenu/SelectionMenu/Rooms\nwait 1\n";
	/// <summary>
	/// Both: Ali, then Sami five seconds later, press play now and the script waits 63 s before
	/// going on
	/// </summary>
	const string PlayNow = "tap UI Root/Menus/MainMenu/Play\ntap UI Root/Menus/MainMenu/SelectionMenu/PlayNow\n", Both = "wait 2\nplayer 1\n" + PlayNow + "wait 5\nplayer 2\n" + PlayNow + "wait 63\n";
	// the script, run with returning players named Ali, Sami, Nora and Huda
	static string Run(string script, int players = 2, Func<string, string> react = null)
	{
		// every script starts with a three-second wait; players is how many clients the run opens
		return GameRun.Run(output => new Lines("wait 3\n" + script, output, react), GameRun.Returning("Ali Sami Nora Huda"), players);
	}

	// react: the command for a line "react", given what has been printed so far
	internal class Lines(string script, StringWriter output, Func<string, string> react = null) : StringReader(script)
	{
		/// <summary>
		/// set while an until line is running: [0] the count n, [1] the text, then the lines to
		/// repeat
		/// </summary>
		string[] until;
		readonly Queue<string> body = new Queue<string>();
		int waited;

		public override string ReadLine()
		{
			// output is only checked when the previous batch is used up, so a whole batch always
			// runs before the next check
			string text = until == null || body.Count > 0 ? null : output.ToString();
			// the count is over the whole output so far, not since the until began: "ab x ab"
			// holds "ab" (7 - 3) / 2 = 2 times, so Until(1, ...) on text already printed runs
			// nothing
			if (text != null && waited++ < 300 && (text.Length - text.Replace(until[1], "").Length) / until[1].Length < int.Parse(until[0]))
				foreach (string l in until.Skip(2)) body.Enqueue(l);
			if (body.Count > 0)
			{
				string next = body.Dequeue();
				// a "react" line becomes whatever react returns for all the output so far, so the
				// command can depend on what was just shown
				return next == "react" ? react(output.ToString()) : next;
			}
			// reached when the count is met or the 300 batches are spent; the next script line
			// follows
			until = null;
			string line = base.ReadLine();
			if (line == null || !line.StartsWith("until ")) return line;
			// "until 24 [1] Card Player by|wait 1" becomes { "24", "[1] Card Player by", "wait 1"
			// }; only the first space after the count splits, so the text may hold spaces but
			// neither text nor lines may hold '|'
			until = (line.Substring(6, line.IndexOf(' ', 6) - 6) + "|" + line.Substring(line.IndexOf(' ', 6) + 1)).Split('|');
			waited = 0;
			// the until line itself is never handed on: this returns its first repeated line, or
			// the line after it when the count is already met
			return ReadLine();
		}
	}

	// a line of Lines' own: these lines again and again until the output holds TEXT n times
	internal static string Until(int n, string text, string lines = "wait 1\n") { return "until " + n + " " + text + "|" + lines.TrimEnd('\n').Replace('\n', '|') + "\n"; }

	static string[] Shows(string output)
	{
		// the output is split at each echoed prompt ("\n> " or "\n[2]> "), and only blocks of show
		// commands are kept, in order, each starting with its own command line
		return System.Text.RegularExpressions.Regex.Split(output, @"\n(?:\[\d+\])?> ").Where(b => b.StartsWith("show")).ToArray();
	}

	// Ali (or player p) creates the room Majlis (or name) with these options (toggles, or input:text)
	static string Create(string options, int p = 1, string name = "Majlis")
	{
		// an option with ':' is typed, the rest tapped: "i_password:1234" gives "type
		// …/FreeRoomObjects/i_password 1234"
		return "player " + p + "\n" + Open + "tap " + Rooms + "RoomsList/b_newRoom\ntype " + Rooms + "NewRoom/i_name " + name + "\n" + string.Concat(options.Split(' ')
			.Select(o => (o.Contains(':') ? "type " : "tap ") + Rooms + "NewRoom/FreeRoomObjects/" + o.Replace(':', ' ') + "\n")) + "tap " + Rooms + "NewRoom/b_create\nwait 2\n";
	}

	static string Join(int p, int seat, string password = null)
	{
		// the password is typed only when one is given; the last four seconds let the room open
		return "player " + p + "\n" + Open + "tap " + Row + "Seat" + seat + "\n" + (password == null ? "" : "type " + Rooms + "EnterPassword/Popup/i_password " + password + "\n") + "wait 4\n";
	}

	// players answer the bidding menus (a second timed-out turn in a trick counts as away)
	static string Bid(int seconds, params int[] players) { return string.Concat(Enumerable.Repeat(Answer("Pass", players), seconds / 2)); }

	static string Answer(string toDouble, params int[] players)
	{
		// every listed player answers all three menus in turn, then one two-second wait for all of
		// them
		return string.Concat(players.Select(p => "player " + p + "\ntap " + G + "TakeBidCard/Take\ntap " + G + "TakeBidSuns/Pass\ntap " + G + "TakeBidDouble/" + toDouble + "\n")) + "wait 2\n";
	}

	/// <summary>
	/// opens the scores table from the game menu, then shows its rows
	/// </summary>
	const string Table = "tap " + G + "Menu/Table\nshow UI Root/TableNGui/TableContent/Rows\n";

	/// <summary>
	/// the form a seat's name takes in a show of the seats
	/// </summary>
	static string Named(string seat, string name) { return "Player " + seat + "\n    Name  \"" + name + "\""; }

	[Fact]
	public void RoomsCreateWithOptionsJoinWithPasswordChatChangeSeatKickAndLeave()
	{
		// the shows, in order: 0 room details, 1 list row, 2 taken-seat popup, 3 wrong password, 4
		// the room for Ali, 5 the list for Nora, 6 the disconnect popup, 7 the room after Sami
		// left
		string output = Run(Create("i_password:1234 t_timer20 t_free t_ranked") + "show " + Inside + "/Details\nplayer 2\n" + Open + "show " + Row.TrimEnd('/')
			+ "\ntap " + Row + "Seat1\nshow " + Rooms + "Failure/Popup\ntap " + Rooms + "Failure/Popup/b_ok\ntap " + Row + "Seat3\ntype " + Rooms + "EnterPassword/Popup/i_password 9999\n"
			+ "show " + Rooms + "EnterPassword\ntype " + Rooms + "EnterPassword/Popup/i_password 1234\nwait 3\ntype " + Inside + "/Chat/i_message مرحبا\ntap " + Inside + "/Seat2/Empty\nwait 1\n"
			+ Join(3, 4, "1234") + Join(4, 3, "1234") + "wait 1\nplayer 1\nshow " + Inside + "\ntap " + Inside + "/Seat4/Player/b_kick\ntap " + Rooms + "ConfirmKickPlayer/Popup/b_yes\nwait 2\n"
			+ "player 3\nshow " + Rooms + "RoomsList/roomsListGridView\ninternet off\nwait 1\nshow UI Root/Menus/MainMenu/roomDisconnectPopup/Message\nplayer 2\ntap " + Inside + "/b_leave\ntap " + Rooms + "ConfirmExitRoom/Popup/b_yes\nwait 2\nplayer 1\nshow " + Inside + "\n", 4);
		string[] shows = Shows(output);
		// the options: password, 20 s a turn, free play (no ban), ranked
		Assert.Contains("password\n    s_passwordProtected  [lock]\n    s_notPasswordProtected\n  timer\n    l_roomTimer  \"20\"\n  playSystem\n    s_ban\n  gameType\n    s_ranked  [ranked]\n", shows[0]);
		// the list row; a taken seat, a wrong password are refused
		Assert.Contains("l_roomName  \"Majlis\"\n  s_passwordProtected  [lock]\n  s_premium\n  Seat1  (button)\n    l_name  \"Ali\"", shows[1]);
		Assert.Contains("l_title  \"" + ArabicFixer.Fix("هذا المكان غير متاح حاليا بالغرفة!") + "\"", shows[2]);
		Assert.Contains("l_wrong  \"Wrong password\"", shows[3]);
		// Ali (master) sees Sami moved from seat 3 to 2, Huda, Nora, all kickable, Sami's chat; the full room closes, reopens
		foreach (string seat in new[] { "2\n    Player\n      l_name  \"Sami\"", "3\n    Player\n      l_name  \"Huda\"", "4\n    Player\n      l_name  \"Nora\"" })
			Assert.Contains("Seat" + seat + "\n      s_avatar  [avatar0]\n      s_rank  [Silver]\n      b_kick  (button)", shows[4]);
		// closing and opening are read from the players' logs, not from a show
		Assert.Contains("[4] Closing the roooom 4", output);
		Assert.Contains("[1] Opening the roooom 3", output);
		Assert.Contains("ChatArea  \"[BF3433FF]Sami[-]\n[4E4E4EFF]\n" + ArabicFixer.Fix("مرحبا") + "\n[-]\"", shows[4]);
		// Nora, kicked, is back on the list; Sami leaves; Nora loses her connection: the popup asks to reconnect
		Assert.Contains("Seat3  (button)\n        l_name  \"Huda\"\n        s_avatar  [avatar0]\n      Seat4  (button)\n        l_name\n", shows[5]);
		Assert.Contains("Seat2\n    Empty  \"+\" (button)\n  Seat3\n    Player\n      l_name  \"Huda\"", shows[7]);
		Assert.EndsWith("Message  \"" + ArabicFixer.Fix("انقطع الاتصال بالإنترنت. هل ترغب بمحاولة الاتصال الآن؟") + "\"", shows[6]);
	}

	[Fact]
	public void DraggingTheRoomsListShowsEveryRoomAndTheLastIsJoinedThroughItsSeat()
	{
		string list = Rooms + "RoomsList/roomsListGridView/roomsListGrid", drag = "drag " + list + "/RoomItem(Clone) -250 0\nwait 3\n";
		// Sami's list is shown once before the two drags and once after; "#3" picks the third room
		// item in the list
		string output = Run(Create("t_timer10") + Create("t_timer10", 3, "Diwan") + Create("t_timer10", 4, "Saloon") + "player 2\n" + Open + "show " + list + "\n"
			+ drag + drag + "show " + list + "\ntap " + list + "/RoomItem(Clone)#3/Seat2\nwait 4\nshow " + Inside + "/Details/l_name\n", 4);
		string[] shows = Shows(output);
		// Sami sees the first room; each drag of the list brings the next one; he joins the third through its seat
		Assert.Equal(new[] { "Majlis" }, Regex.Matches(shows[0], "l_roomName  \"(.*)\"").Select(m => m.Groups[1].Value));
		Assert.Equal(new[] { "Majlis", "Diwan", "Saloon" }, Regex.Matches(shows[1], "l_roomName  \"(.*)\"").Select(m => m.Groups[1].Value));
		Assert.EndsWith("l_name  \"Saloon\"\n", shows[2]);
	}

	[Fact]
	public void AJoinableSearchKeepsTheListWholeAndAGoneRoomsSeatSaysSo()
	{
		string list = Rooms + "RoomsList/joinableRoomsListGridView/joinableRoomsListGrid", drag = "drag " + list + "/RoomItem(Clone) -250 0\nwait 3\n";
		string output = Run(Create("t_timer10") + Create("t_timer10", 3, "Diwan") + "player 2\n" + Open + "tap " + Rooms + "RoomsList/t_joinable\ntype " + Rooms + "RoomsList/i_searchJoinable Diwan\nwait 2\n"
			+ Create("t_timer10", 4, "Saloon") + "player 2\nwait 1\n" + drag + drag + "show " + list + "\nplayer 3\ntap " + Inside + "/b_leave\ntap " + Rooms + "ConfirmExitRoom/Popup/b_yes\n"
			+ "player 2\ntap " + list + "/RoomItem(Clone)#2/Seat2\nwait 3\nshow " + Rooms + "Failure/Popup\n", 4);
		string[] shows = Shows(output);
		// Sami finds Diwan among the rooms with a free seat; Saloon opens, his drags list every room
		Assert.Equal(new[] { "Majlis", "Diwan", "Saloon" }, Regex.Matches(shows[0], "l_roomName  \"(.*)\"").Select(m => m.Groups[1].Value));
		// Nora leaves Diwan, which closes, as Sami taps its seat: he is told the room is gone
		Assert.Contains("l_message  \"" + ArabicFixer.Fix("هذه الغرفة لم تعد موجودة") + "\"", shows[1]);
	}

	// the rooms screen's Next button (wired in the scene file) pages the rooms with a free seat (a fifth player, new)
	[Fact]
	public void NextListsTheFollowingRoomsWithAFreeSeat()
	{
		// PressNext is called directly, not tapped
		string list = Rooms + "RoomsList/joinableRoomsListGridView/joinableRoomsListGrid", next = "call RoomsManager.PressNext\nwait 1\n";
		string output = Run("player 5\ntap UI Root/Menus/LoginMenu/Play\nwait 4\n" + Create("t_timer10") + Create("t_timer10", 3, "Diwan") + Create("t_timer10", 4, "Saloon")
			+ Create("t_timer10", 5, "Khaima") + "player 2\n" + Open + "tap " + Rooms + "RoomsList/t_joinable\nwait 1\n" + next + next + "show " + list + "\n", 5);
		Assert.Equal(new[] { "Majlis", "Diwan", "Saloon" }, Regex.Matches(Shows(output)[0], "l_roomName  \"(.*)\"").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void PlayNowIntoAStartedGameTheLateJoinerTakesASeatChatEmojisAndARoundReachEveryoneALeaverIsReplaced()
	{
		// shows: 0 Sami waiting mid-game, 1 Ali's seats, 2 Sami's chat, 3 North's face, 4 and 5
		// the two tables, 6 the seats after Sami left
		string output = Run("wait 2\nplayer 1\n" + PlayNow + "wait 66\n" + Bid(16, 1) + "player 2\n" + PlayNow + "wait 8\nshow " + G + "WaitingMidGame\n"
			+ Until(1, "[1] RECEIVED NEW DECK", Answer("Pass", 1, 2)) + Bid(20, 1, 2) + "player 1\nshow " + Seats + "\ntap " + G + "ChatButton\ntap " + G + "ChatBar/Phrase2\n"
			+ "tap " + G + "FaceEmojis/HappyEmoji\ntap " + Seats + "/Player North/Buttons/EmojiButton\ntap UI Root/Emojis/Throwing/Grid/2(Clone)\nwait 0.5\nplayer 2\n"
			+ "show " + G + "Chat\nshow " + Seats + "/Player North/Face\n" + Bid(200, 1, 2) + Table + "player 1\n" + Table + "player 2\ntap " + G + "Menu/Leave\nwait 3\nplayer 1\nshow " + Seats + "\n");
		string[] shows = Shows(output);
		// Ali plays with three computer players; Sami joins the started game and watches the round (tricks left, hands' backs)
		Assert.Contains("JOINED LATE GAME and GAME STARTED", output);
		Assert.Matches(@"WaitingMidGame\n  Dots.*\n  HandSouth\n    1\n", shows[0]);
		// from the next round Sami (seat 2) plays North, Ali's partner; computer players West and East
		Assert.Contains("2 the new position im going intoooooooooooooooo", output);
		Assert.Contains(Named("North", "Sami"), shows[1]);
		Assert.Contains(Named("West", "1# " + ArabicFixer.Fix("لاعب آلي")), shows[1]);
		// Ali's chat, face and thrown tomato reach Sami
		Assert.Equal("show " + G + "Chat\nChat\n  North\n    Label  \"" + ArabicFixer.Fix("بالتوفيق") + "\"", shows[2]);
		Assert.Equal("show " + Seats + "/Player North/Face\nFace  [HappyEmoji]", shows[3]);
		Assert.Contains("[2] in Emojis Rpccccccccccccccccccccccccccccccccccc\n[2] Activeeeeeeeeeeeeeeeeee Anim: Tomato\n[2] NORTH-SOUTH", output);
		// the round's row is the same on both tables; Sami leaves: a computer player takes North
		string row = shows[4].Substring(shows[4].LastIndexOf("Row(Clone)"));
		Assert.Matches("team1  \"[0-9]+\"\n +team2  \"[0-9]+\"", row);
		Assert.Equal(row, shows[5].Substring(shows[5].LastIndexOf("Row(Clone)")));
		Assert.Contains("[1] Player Left Game", output);
		Assert.Contains(Named("North", " 2#" + ArabicFixer.Fix("لاعب آلي")), shows[6]);
	}

	[Fact]
	public void APlayNowGamesLeaverReachesTheMenu()
	{
		string output = Run("wait 1\n" + PlayNow + "wait 10\ntap " + G + "Menu/Leave\nwait 3\nshow UI Root/Menus/MainMenu/Play\nshow " + Seats + "\n", 1);
		string[] shows = Shows(output);
		Assert.Contains("loading game scene", output);
		Assert.Equal("show UI Root/Menus/MainMenu/Play\nPlay  (button)", shows[0]);
		Assert.Equal("show " + Seats, shows[1].TrimEnd());
	}

	[Fact]
	public void ADisconnectedPlayerRejoinsTheRoomAndFocusLostPausesTheTableForTheOthers()
	{
		const string Message = "UI Root/MessagePopup(Clone)";
		// Until(24, …) holds the script until Ali's log has 24 plays before Sami drops
		string output = Run(Both + Bid(40, 1, 2) + Until(24, "[1] Card Player by") + "player 2\ninternet off\nwait 2\nshow " + Message + "/messageLbl\nshow UI Root/Reconnecting\n"
			+ "internet on\ntap " + Message + "/Popup/OK\nwait 8\nshow UI Root/GameNGUI/WaitingMidGame\n" + Until(1, "[1] RECEIVED NEW DECK")
			+ "player 2\npause\nwait 3\nplayer 1\nshow UI Root/OutOfFocus\nplayer 2\nresume\nwait 1\nplayer 1\nshow UI Root/OutOfFocus\n" + Bid(10, 1, 2) + "player 1\nshow " + Seats + "\nplayer 2\nshow " + Seats + "\n");
		string[] shows = Shows(output);
		// Sami's connection drops: message, reconnecting panel, a computer player in his seat; back online he returns to
		// the room (its seat is kept 40 s), watches the round's end, then plays his seat again
		Assert.Contains("messageLbl  \"Disconnected from server\"", shows[0]);
		Assert.Equal("show UI Root/Reconnecting\nReconnecting", shows[1]);
		Assert.Contains("[1] Player Left Game", output);
		Assert.Contains("[2] [warning] Returning room from network manager", output);
		Assert.Contains("WaitingMidGame\n  Dots", shows[2]);
		Assert.Contains(Named("North", "Sami"), shows[5]);
		Assert.Contains(Named("North", "Ali"), shows[6]);
		// while Sami's game is in the background, Ali's table waits
		Assert.Equal("show UI Root/OutOfFocus\nOutOfFocus", shows[3]);
		Assert.Equal("show UI Root/OutOfFocus", shows[4]);
	}

	[Fact]
	public void AnAwayPlayerIsKickedOnceAndTheOthersTakeNoMasterAfterIt()
	{
		// Ali (the master), then Sami, goes to the background at his turn and comes back after it ran out: Sami (next in line), then
		// Ali (the master) kicks him; Nora takes the master from neither
		foreach (int p in new[] { 1, 2 })
		{
			// each loop answers the bids and shows the timers; react then pauses player p once his
			// own (South) timer runs, and the loop ends when that pause is echoed
			string output = Run("wait 2\nplayer 1\n" + PlayNow + "wait 5\nplayer 2\n" + PlayNow + "wait 5\nplayer 3\n" + PlayNow + "wait 63\n" + Until(1, "[" + p + "]> pause",
				Answer("Pass", 1, 2, 3) + "player " + p + "\nshow " + G + "Timers\nreact\n") + "wait 30\nplayer " + p + "\nresume\nwait 30\n", 3,
				o => o.Contains("Card Player by") && o.Substring(o.LastIndexOf("> show")).Contains("South") ? "pause" : "wait 0.5");
			// only when the master himself is away does Sami become master
			Assert.Equal(p == 1, output.Contains("[2] I'm the new master"));
			Assert.Contains("[3] Player Left Game", output);
			Assert.DoesNotContain("[3] I'm the new master", output);
		}
	}

	[Fact]
	public void ALateJoinerOnAHumansSeatIsListedUnderHisOwnNameInTheSeatHeTakes()
	{
		// Sami drops and returns to his seat (its list entry is cleared 40 s after the drop); Nora joins the started game on that seat
		string output = Run(Create("t_timer10") + Join(2, 2) + "player 1\ntap " + Inside + "/b_start\nwait 66\n" + Bid(40, 1, 2) + Until(24, "[1] Card Player by")
			+ "player 2\ninternet off\nwait 2\ninternet on\ntap UI Root/MessagePopup(Clone)/Popup/OK\nwait 8\n" + Until(1, "[1] RECEIVED NEW DECK", Answer("Pass", 1, 2))
			+ Bid(40, 1, 2) + Join(3, 2) + Until(2, "[1] RECEIVED NEW DECK", Answer("Pass", 1, 2)) + "player 1\nshow " + Seats + "\nplayer 4\n" + Open + "show " + Row.TrimEnd('/') + "\n", 4);
		string[] shows = Shows(output);
		// Nora, moved to the first free seat (West on Ali's table), is listed there, not under Ali's name
		Assert.Contains(Named("West", "Nora"), shows[0]);
		Assert.Contains("Seat3  (button)\n    l_name  \"Nora\"", shows[1]);
	}

	[Fact]
	public void ALateJoinerWhoDropsAsHeReachesTheTableLeavesHisSeatFree()
	{
		// Nora joins the started game and loses her connection as the table opens, before the master seats her
		string output = Run(Create("t_timer10") + Join(2, 2) + "player 1\ntap " + Inside + "/b_start\nwait 66\n" + Bid(10, 1, 2) + "player 3\n" + Open + "tap " + Row + "Seat3\n"
			+ Until(1, "[1] JOINED LATE GAME and GAME STARTED", "wait 0.05\n") + "player 3\ninternet off\nwait 3\nplayer 4\n" + Open + "show " + Row + "Seat3\n", 4);
		Assert.Contains("[1] Invoked Player Left Game", output);
		Assert.DoesNotContain("AdjustPlayerPos", output);
		// the master completes her seat's entry: with nobody to move out of it, the room's clean-up frees it
		Assert.Contains("Seat3  (button)\n  l_name\n", Shows(output)[0]);
	}

	[Fact]
	public void StartFromTheRoomThenAWrongKeedGivesTheRoundToTheAccusedTeam()
	{
		string output = Run(Create("t_free t_timer10") + Join(2, 2) + "player 1\ntap " + Inside + "/b_start\nwait 1\nplayer 2\nshow " + Inside + "/l_gameStarting\nwait 66\n"
			+ Bid(40, 1, 2) + Until(8, "[1] Card Player by") + "wait 2\nplayer 1\ntap " + G + "Keed/Qatee\nwait 1\ntap UI Root/KeedPanel/Scroll/Table/2item/Bg/west\n"
			+ "tap UI Root/KeedPanel/Scroll/Table/1item/Bg/west\ntap UI Root/KeedPanel/Submit\nwait 1\nshow UI Root/KeedPanel/p_KeedPopup\nplayer 2\nshow UI Root/KeedPanel/p_KeedPopup\n"
			+ "wait 11\nshow UI Root/RoundResult/TableContent/Row Grid/Row1\n");
		string[] shows = Shows(output);
		// Ali starts the room's game, Sami sees it coming; a friendly room's game id ends in _1
		Assert.Equal("show " + Inside + "/l_gameStarting\nl_gameStarting", shows[0]);
		Assert.Matches(@"\[2\] GAME ID Set up ----> [0-9a-f]{32}_1 ", output);
		// Ali accuses West (a computer player) of not following suit: wrong, on both tables; West's team takes the round
		foreach (string popup in new[] { shows[1], shows[2] })
			Assert.Contains("resultLabel  \"" + ArabicFixer.Fix("قيد خاطئ - النقاط للفريق الخصم") + "\"\n  checkerNameLabel  \"Ali\"", popup);
		Assert.Matches("team1  \"(162|135)\"\n +team2  \"0\"", shows[3]);
	}

	[Fact]
	public void TheComputerPlayersKeedIsScoredOnEveryTable()
	{
		// Ali plays another suit than the one led (not trump) while holding it; then he taps, before a trick's last card, a
		// card he held back: the computer player (the other team's) catches him (a tap reaches every table in one frame)
		string[] held = null;
		string cheat = null;
		string React(string output)
		{
			// each call reads only the latest cards shown, the show run just before "react" in the
			// until's lines
			string shown = output.Substring(output.LastIndexOf("> show UI Root/Cards\n"));
			// the cards listed under a place line, the lines indented four spaces that follow it,
			// by their suit-value names
			string[] Cards(string place) => Regex.Matches(shown, "(?<=\n)  " + place + "\n((?:    .*\n)*)")
				.SelectMany(m => Regex.Matches(m.Groups[1].Value, @"^    (\w+-\w+)", RegexOptions.Multiline).Select(c => c.Groups[1].Value)).ToArray();
			string Suit(string card) => card.Split('-')[0];
			string[] hand = Cards("HandSouth"), table = Cards(@"Table\w+");
			if (cheat != null && hand.Contains(cheat))
				held = null; // tapped before his turn
			// a led suit exists only while one to three cards lie on the table, all of one suit
			string led = table.Length is > 0 and < 4 && table.All(c => Suit(c) == Suit(table[0])) ? Suit(table[0]) : null;
			// he breaks suit once only, when the led suit is not trump and he holds both that suit
			// and another
			if (held == null && led != null && !shown.Contains("[Trump" + led + "]") && hand.Any(c => Suit(c) == led) && hand.Any(c => Suit(c) != led))
			{
				held = hand.Where(c => Suit(c) == led).ToArray();
				return "tap UI Root/Cards/HandSouth/" + (cheat = hand.First(c => Suit(c) != led));
			}
			// before the trick's third card he taps a held-back card of the led suit; with three
			// down he plays a card outside them
			string[] play = held == null ? new string[0] : table.Length < 3 ? hand.Intersect(held).ToArray() : hand.Except(held).ToArray();
			// "player 1" is the line to give when there is nothing to tap: player 1 is already the
			// one acting
			return play.Length > 0 ? "tap UI Root/Cards/HandSouth/" + play[0] : "player 1";
		}
		const string Popup = "show UI Root/KeedPanel/p_KeedPopup\n";
		string output = Run(Create("t_free t_timer10") + Join(2, 2) + Join(3, 3) + "player 1\ntap " + Inside + "/b_start\nwait 66\n"
			+ Until(1, "checkerNameLabel", "player 1\nshow UI Root/Cards\nshow " + G + "trump\nreact\n" + Answer("Pass", 1, 2, 3) + "player 1\n" + Popup)
			+ "player 2\n" + Popup + "player 3\n" + Popup + "wait 9\n" + string.Concat(new[] { 1, 2, 3 }.Select(p => "player " + p + "\nshow UI Root/RoundResult/TableContent\n")), 3, React);
		// the until's lines show the popup every batch, so only shows that hold a checker count as
		// popups
		string[] popups = Shows(output).Where(s => s.Contains("checkerNameLabel")).ToArray(), results = Shows(output).Where(s => s.StartsWith("show UI Root/RoundResult")).ToArray();
		// the computer player caught Ali, on every table; the round goes to Nora's team (team2 is the table's own team)
		Assert.Equal(3, popups.Length);
		foreach (string popup in popups)
			Assert.Contains("checkerNameLabel  \"" + ArabicFixer.Fix("آلي") + "\"\n  checkerAvatarSprite  [avatar106]\n  cheaterContainer\n  cheaterNameLabel  \"Ali\"", popup);
		foreach (string ours in new[] { results[0], results[1] })
			Assert.Matches("Row9\n +Grid\n +team1  \"[1-9][0-9]*\"\n +team2  \"0\"", ours);
		Assert.Matches("Row9\n +Grid\n +team1  \"0\"\n +team2  \"[1-9][0-9]*\"", results[2]);
	}

	[Fact]
	public void KeedVerdicts()
	{
		GameNetworkController gnc = Game.Controller();
		gnc.model.TrumpColor = HEART;
		Player[] p = gnc.model.Players;
		// the verdict methods are private, called by name; args follow each method's own parameter
		// order
		Func<string, object[], bool> keed = (name, args) => (bool)typeof(GameNetworkController).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gnc, args);
		CardModel C(CardColor color, CardValue value) => new CardModel(color, value, null);
		// the i-th card is paired with p[i], so the first card is p[0]'s lead
		TrickRecord.CardRecord[] Trick(params CardModel[] cards) => cards.Select((c, i) => new TrickRecord.CardRecord(p[i], c)).ToArray();
		// Qatee: not following the asked colour in a trick, then playing that colour later
		Assert.True(keed("Qatee", new object[] { SPADE, C(CLUB, ACE), C(SPADE, SEVEN), p[1] }));
		Assert.False(keed("Qatee", new object[] { SPADE, C(SPADE, ACE), C(SPADE, SEVEN), p[1] }));
		// Daqq: the second to play did not trump the led colour, then showed a trump
		var led = Trick(C(SPADE, KING), C(CLUB, SEVEN), C(SPADE, ACE), C(SPADE, EIGHT)).ToList();
		Assert.True(keed("Daqq", new object[] { C(CLUB, SEVEN), C(HEART, EIGHT), p[1], p[2], led }));
		Assert.False(keed("Daqq", new object[] { C(CLUB, SEVEN), C(DIAMOND, EIGHT), p[1], p[2], led }));
		// Kabbar: under-trumped the leader's trump while holding a higher one
		var trumps = Trick(C(HEART, NINE), C(HEART, SEVEN), C(SPADE, ACE), C(SPADE, EIGHT)).ToList();
		Assert.True(keed("Kabbar", new object[] { C(HEART, SEVEN), C(HEART, JACK), p[1], p[0], trumps }));
		Assert.False(keed("Kabbar", new object[] { C(HEART, SEVEN), C(HEART, QUEEN), p[1], p[0], trumps }));
		// Rabba: in a tripled (or qahwa) round the leader trumped, then played no trump
		gnc.doubleFactor = 3;
		Assert.True(keed("Rabbaa", new object[] { C(HEART, NINE), C(SPADE, ACE), p[0], trumps }));
		gnc.doubleFactor = 2;
		Assert.False(keed("Rabbaa", new object[] { C(HEART, NINE), C(SPADE, ACE), p[0], trumps }));
	}

	// the emoji grid's buttons are those the animation controller lists; a sprite emoji thrown before the seats' anchors are
	// read (3 s after the start) flies once they are
	[Fact]
	public void TheEmojiGridsButtonsAndAnEarlySpriteEmoji()
	{
		Runtime.Reset();
		GameObject scene = new GameObject("Emojis"), global = new GameObject("Global"), button = Runtime.Prefab("1");
		// both stay inactive while built, so their components do not wake before the children and
		// fields below are wired
		scene.SetActive(false);
		global.SetActive(false);
		GlobalGameObject.game = global.AddComponent<GlobalGameObject>();
		GlobalGameObject.game.moneyManager = new GameMoneyManager();
		// only emoji 2 is owned
		GlobalGameObject.game.storeManager = new GameStoreManager { EmojisOwned = new List<int> { 2 } };
		button.AddComponent<AddActionButn>();
		Host.Build.At(button.transform, "Quantity/Count", typeof(UILabel));
		Host.Build.At(button.transform, "Coins");
		Host.Build.Wire(button);
		Runtime.Register("ThrowingEmojis/1", button);
		ActionsAnimationController controller = scene.AddComponent<ActionsAnimationController>();
		ThrowingEmoji throwing = Host.Build.At(scene.transform, "Throwing", typeof(ThrowingEmoji)).GetComponent<ThrowingEmoji>();
		throwing.throwningEmojiGrid = Host.Build.At(scene.transform, "Throwing/Grid", typeof(UIGrid));
		throwing.eastProfileAndEmojiButton = Host.Build.At(scene.transform, "East/ProfileButton").transform.parent.gameObject;
		Host.Build.At(scene.transform, "East/EmojiButton");
		Host.Build.Wire(scene);
		controller.SouthEmoji.gameObject.AddComponent<TweenPosition>();
		controller.EastEmojiAnchor.transform.localPosition = new Vector3(100, 0, 0);
		// the controller wakes only now, with everything wired
		scene.SetActive(true);
		// long enough for the grid to be filled from the registered prefab
		Runtime.RunFor(0.2f);
		Assert.Same(throwing.throwningEmojiGrid.transform.GetChild(0).GetComponent<AddActionButn>(), controller.AllEmojiAction[0]);
		// thrown before the 3 s after the start, when the anchors are read
		controller.AddTargetPos(new EmojsAction(controller.test) { From = HandCardPosition.SOUTH, To = HandCardPosition.EAST, Type = EmojiType.Moving, sprite = controller.SouthEmoji, sprite02 = controller.EastEmoji });
		Runtime.RunFor(3f);
		// the tween goes to East's anchor, set to (100, 0, 0) above
		Assert.Equal(new Vector3(100, 0, 0), ((TweenPosition)controller.CurrentTweens[0]).to);
		// three more seconds and the throw is over
		Runtime.RunFor(3f);
		Assert.False(controller.IfThrowingEmojiNow);
		// the static is cleared so later tests start without this object
		GlobalGameObject.game = null;
	}

	[Fact]
	public void OpponentsDoubleUpToQahwaWhichEndsTheGameThenBothVoteForARematch()
	{
		// both answer Double every round until the win is logged
		string output = Run(Create("t_timer10") + Join(2, 3) + "player 1\ntap " + Inside + "/b_start\nwait 66\n" + Until(1, "Win game executed in", Answer("Double", 1, 2))
			+ "wait 1\nplayer 1\ntap UI Root/Win/Buttons/Rematch\nplayer 2\ntap UI Root/Win/Buttons/Rematch\nwait 1\nshow UI Root/Win/Buttons/Rematch/RematchStatus\n"
			+ "player 1\nshow UI Root/Loss/Buttons/Rematch/RematchStatus\nwait 14\nshow " + G + "Table\n");
		// Ali and Sami on opposite teams: one takes, the other doubles, three, four, qahwa decides the game; the rematch vote
		Assert.Contains("Gahwa condition", output);
		// the 2/4 status is seen on the Win popup of one and the Loss popup of the other
		Assert.Equal(2, Shows(output).Count(s => s.EndsWith("RematchStatus  \"2/4\"")));
		// 14 s later a new game's totals stand at zero
		Assert.Contains("TotalUs  \"0\"\n  TotalThem  \"0\"", Shows(output).Last());
	}
}
