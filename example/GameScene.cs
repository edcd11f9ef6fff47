/*
 * Builds the card-game scene in code. GameScene first makes and registers the throwing-emoji
 * prefabs when Resources has none. Inside Scene it then builds the table, the GameNGUI HUD, the
 * round tables, the end screens and the popups. It does this with small local helpers that find or
 * create objects by path and hide panels by alpha. Created objects are wired into
 * GameNetworkController fields, partly through reflection with field names formed from the seat
 * names. At the end, one set of references is handed to both HUD behaviours, which start disabled.
 * ComputerGameChoice adds a Computer entry to the main menu's game-mode chooser.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	// GameScene: the card table (GameNetworkController and GameNetworkManager on one PhotonView, the deck, the hand and
	// table positions, the two hand prefabs) and GameNGUI with the paths the game's scripts look up; the same scene
	// serves the game against the computer (AISceneNGUIBehaviour) and the online game (NetworkSceneNGUIBehaviour).
	public static partial class Scenes
	{
		/// <summary>
		/// Seat order used throughout the scene. Index 0 is South: its timer calls ForcePlay and it
		/// gets no profile or gift buttons. The index also picks the matching hand position and
		/// last-trick card.
		/// </summary>
		static readonly string[] Seats = { "South", "West", "North", "East" };

		// the main menu's game-mode chooser: a game against the computer
		static partial void ComputerGameChoice()
		{
			// The chooser comes from the main menu behaviour's selectionMenu field, so the main
			// menu must already exist at this path.
			GameObject chooser = Player.Find("UI Root/Menus/MainMenu").GetComponent<NGUIMainBehaviour>().selectionMenu;
			Build.At(chooser.transform, "Computer", typeof(BoxCollider), typeof(ComputerGameButton));
			Build.At(chooser.transform, "Computer/Label", typeof(UILabel)).GetComponent<UILabel>().text = "Computer";
		}

		static partial void GameScene()
		{
			// the Resources prefabs of the throwing emojis: ThrowingEmojis/<id+1> the button, ThrowingEmojis/<type> the thrown object
			if (Resources.Load("ThrowingEmojis/1") == null)
				foreach (EmojisActionType type in Enum.GetValues(typeof(EmojisActionType)))
				{
					GameObject thrown = Build.Prefab(type.ToString(), typeof(Animator));
					Register("ThrowingEmojis/" + type, thrown);
					// The button prefab is named after the enum value plus one, e.g. a type whose
					// value is 0 gives '1', the name checked above. The thrown prefab is named
					// after the type itself.
					GameObject button = Build.Prefab(((int)type + 1).ToString(), typeof(BoxCollider), typeof(AddActionButn));
					AddActionButn add = button.GetComponent<AddActionButn>();
					add.counter = Build.At(button.transform, "Quantity/Count", typeof(UILabel)).GetComponent<UILabel>();
					Build.At(button.transform, "Coins");
					add.unityPrefab = thrown;
					// One disabled TweenPosition serves as the container, avatar-button and
					// emoji-button tween at once.
					add.MyContainer = add.AvatarButton = add.ThrowingEmojisButton = button.AddComponent<TweenPosition>();
					add.MyContainer.enabled = false;
					Register("ThrowingEmojis/" + ((int)type + 1), button);
					add.Action.ActionType = type;
				}
			Scene(root =>
			{
				// Local shorthands used below: p finds or creates a path with components, o does
				// so without components, and label and panel return the widget. tween adds a
				// tweener and keeps it disabled. Fade adds a hidden panel with a disabled
				// TweenAlpha that starts from 0.
				Func<string, Type[], GameObject> p = (path, t) => Build.At(root.transform, path, t);
				Func<string, GameObject> o = path => Build.At(root.transform, path);
				Func<string, UILabel> label = path => p(path, new[] { typeof(UILabel) }).GetComponent<UILabel>();
				Func<string, float, GameObject> panel = (path, alpha) => { GameObject g = p(path, new[] { typeof(UIPanel) }); g.GetComponent<UIPanel>().alpha = alpha; return g; };
				Func<string, Type, GameObject> tween = (path, t) => { GameObject g = p(path, new[] { t }); ((Behaviour)g.GetComponent(t)).enabled = false; return g; };
				Func<string, GameObject> Fade = path => { GameObject g = panel(path, 0); TweenAlpha t = g.AddComponent<TweenAlpha>(); t.from = 0; t.enabled = false; return g; };
				// Set writes a public field chosen by name at run time, so names such as
				// 'SouthAvatarFace' can be built from Seats. GetField returns null for a name that
				// is not a public field, and the call then throws NullReferenceException.
				Action<object, string, object> Set = (target, field, value) => target.GetType().GetField(field).SetValue(target, value);
				o("BG").tag = "UIBG";

				// the table: controller, network manager, deck, hand and table positions
				GameObject game = p("Game", new[] { typeof(PhotonView), typeof(GameNetworkManager), typeof(GameNetworkController) });
				// A fixed view ID for the one PhotonView that the controller and the network
				// manager share.
				game.GetComponent<PhotonView>().viewID = 1;
				GameNetworkController gnc = game.GetComponent<GameNetworkController>();
				GameNetworkManager gnm = game.GetComponent<GameNetworkManager>();
				gnc.Deck = p("Cards/Deck", new[] { typeof(CardDeck) }).GetComponent<CardDeck>();
				gnc.Deck.cardPrefab = Build.Prefab("Card", typeof(UISprite), typeof(BoxCollider), typeof(Card), typeof(PlayerCardController));
				gnc.playerGameObject = Build.Prefab("PlayerHand", typeof(PlayerHandCards));
				gnc.computerGameObject = Build.Prefab("ComputerHand", typeof(ComputerHandCards));
				// Local positions in Seats order: South below, West left, North above, East right.
				Vector3[] hands = { new Vector3(0, -300, 0), new Vector3(-450, 0, 0), new Vector3(0, 300, 0), new Vector3(450, 0, 0) };
				gnc.handCardsPositions = Seats.Select((s, i) => { Transform t = o("Cards/Hand" + s).transform; t.localPosition = hands[i]; return t; }).ToArray();
				// Table cards sit at a quarter of the hand offset, e.g. South at (0, -75, 0) and
				// East at (112.5, 0, 0). BidCard is appended as a fifth entry at index 4.
				gnc.tableCardsPositions = Seats.Select((s, i) => { Transform t = o("Cards/Table" + s).transform; t.localPosition = hands[i] / 4; return t; })
					.Concat(new[] { o("Cards/BidCard").transform }).ToArray();
				gnc.DoubleSprite = o("GameNGUI/DoubleSprite");
				label("GameNGUI/DoubleSprite/DoubleFactor");
				gnc.FactorSprite = o("GameNGUI/FactorSprite");
				gnc.QahwaSprite = o("GameNGUI/QahwaSprite");
				gnc.QahwaSprite.SetActive(false);

				// GameNGUI: both HUD behaviours share it; GameNetworkController enables the one for this game
				GameObject ui = panel("GameNGUI", 1);
				// Build.Get returns components already present, so repeated calls on GameNGUI give
				// the same AI, network and proxy instances.
				AISceneNGUIBehaviour ai = Build.Get<AISceneNGUIBehaviour>(ui);
				NetworkSceneNGUIBehaviour net = Build.Get<NetworkSceneNGUIBehaviour>(ui);
				NGuiBehaviourProxy proxy = Build.Get<NGuiBehaviourProxy>(ui);
				ai.enabled = net.enabled = false;
				gnc.aiNguiBehaviour = ai;
				gnc.networkNguiBehaviour = net;
				foreach (string s in new[] { "ScoreUs", "ScoreThem", "TotalUs", "TotalThem" }) label("GameNGUI/Table/" + s);
				tween("GameNGUI/BiddingBg", typeof(TweenPosition)).tag = "biddingBg";
				BlessingsGameManager blessings = p("GameNGUI/Blessings", new[] { typeof(BlessingsGameManager) }).GetComponent<BlessingsGameManager>();
				// The name labels are stored in Seats order, so index 0 is South.
				blessings.PlayersNamesLabels = Seats.Select(s => label("GameNGUI/Players/Player " + s + "/Name")).ToArray();
				foreach (string s in Seats)
				{
					string b = "GameNGUI/Players/Player " + s;
					p(b + "/avatar", new[] { typeof(UISprite) });
					label(b + "/Level");
					o(b + "/s_PremUser");
					p(b + "/Rank", new[] { typeof(UISprite) });
					o(b + "/Trump");
					p(b + "/Loading", new[] { typeof(UIWidget) });
					p(b + "/LevelContainer", new[] { typeof(UIWidget) });
					// a seat's projects: the bubble shows them, then fades by itself
					TweenAlpha bubble = Fade(b + "/OverPanel/ProjectBubble").GetComponent<TweenAlpha>();
					bubble.duration = 4f;
					// Over the 4-second duration the bubble fades in by 0.4 s, stays fully visible
					// until 3.4 s and is gone at 4 s.
					bubble.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(0.85f, 1f), new Keyframe(1f, 0f));
					p(b + "/OverPanel/ProjectBubble/Projects", new[] { typeof(UIWidget) });
					// Makes two project rows per seat, each a grid of five card sprites, C0 to C4.
					for (int n = 1; n <= 2; n++)
					{
						p(b + "/OverPanel/ProjectBubble/Projects/Project" + n, new[] { typeof(UIGrid) });
						for (int c = 0; c < 5; c++) p(b + "/OverPanel/ProjectBubble/Projects/Project" + n + "/C" + c, new[] { typeof(UISprite) });
					}
					GameObject face = p(b + "/Face", new[] { typeof(UISprite) });
					// All three tweens go on the same Face object: tween reuses it through
					// Build.At, and each tweener is disabled.
					foreach (Type t in new[] { typeof(TweenPosition), typeof(TweenRotation), typeof(TweenScale) }) tween(b + "/Face", t);
					// Field names come from the seat, e.g. SouthAvatarFace and DistSouth on the
					// controller.
					Set(gnc, s + "AvatarFace", face.GetComponent<UISprite>());
					Set(gnc, "Dist" + s, o(b + "/Dealer"));
					// The South seat has no profile, emoji, friend or gift buttons; the rest of
					// the loop covers only the other three seats.
					if (s == "South") continue;
					// These button paths are relative to ui, which is GameNGUI, so they reach the
					// same objects as the 'GameNGUI/...' paths. The profile button also gets a
					// disabled TweenPosition.
					Button(ui, "Players/Player " + s + "/Buttons/ProfileButton", proxy, "ShowProfile").gameObject.AddComponent<TweenPosition>().enabled = false;
					tween(b + "/Buttons/EmojiButton", typeof(TweenPosition));
					Button(ui, "Players/Player " + s + "/Buttons/AddFriend", proxy, "AddFriend");
					Button(ui, "Players/Player " + s + "/Buttons/SendGift", proxy, "SendGift");
				}
				// Builds, per seat under the given set, a label and a panel at alpha 0 with a
				// ChatBubble. It is called again for each behaviour below, finds the same objects
				// and returns the same components in new arrays.
				ChatBubble[] Bubbles(string set) => Seats.Select(s =>
				{
					label("GameNGUI/" + set + "/" + s + "/Label");
					return Build.Get<ChatBubble>(panel("GameNGUI/" + set + "/" + s, 0));
				}).ToArray();
				// The Tween child is made before anything else under the timer, so it is child 0;
				// the onFinished hookups below rely on that.
				TurnTimer Timer(string path)
				{
					tween(path + "/Tween", typeof(TweenPosition));
					return p(path, new[] { typeof(UILabel), typeof(TurnTimer) }).GetComponent<TurnTimer>();
				}
				TurnTimer[] timers = Seats.Select(s => Timer("GameNGUI/Timers/" + s)).ToArray();
				foreach (TurnTimer t in timers) t.tag = "Timer";
				// When South's timer tween finishes, the proxy forces a play.
				timers[0].transform.GetChild(0).GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(proxy, "ForcePlay"));
				for (int i = 1; i < 4; i++)
				{
					string seat = "Player " + Seats[i]; // another seat's time ran out: it is played away if it stays inactive
					// seat is declared inside the loop, so each delegate captures its own value,
					// e.g. 'Player West' for i = 1.
					timers[i].transform.GetChild(0).GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(() => proxy.ForcePlayAway(seat)));
				}
				TurnTimer keedTimer = Timer("GameNGUI/KeedTimer");
				// Marks this fifth timer as the keed timer. It is not part of timers and gets no
				// onFinished hookup.
				keedTimer.keedTimer = true;
				UIWidget lastTrick = p("GameNGUI/LastTrick", new[] { typeof(UIWidget) }).GetComponent<UIWidget>();
				// Card objects are named by position and seat, e.g. '1 South' through '4 East'.
				for (int i = 0; i < 4; i++) p("GameNGUI/LastTrick/Cards/" + (i + 1) + " " + Seats[i], new[] { typeof(UISprite) });

				// bidding, doubling and projects menus (scene buttons through NGuiBehaviourProxy)
				GameObject takeBidCard = o("GameNGUI/TakeBidCard");
				p("GameNGUI/TakeBidCard/Card", new[] { typeof(UISprite) });
				Button(ui, "TakeBidCard/Take", proxy, "TakeCard");
				Button(ui, "TakeBidCard/Sun", proxy, "Sun");
				Button(ui, "TakeBidCard/Ashkel", proxy, "Ashkel");
				Button(ui, "TakeBidCard/Pass", proxy, "PassCard");
				GameObject takeBidColor = o("GameNGUI/TakeBidColor");
				// Three colour choices call ChooseColor1 to ChooseColor3. Each has a sprite and a
				// label L under Color<j>.
				for (int j = 1; j <= 3; j++)
				{
					Button(ui, "TakeBidColor/Card" + j, proxy, "ChooseColor" + j).gameObject.AddComponent<UISprite>();
					label("GameNGUI/TakeBidColor/Card" + j + "/Color" + j + "/L");
				}
				Button(ui, "TakeBidColor/Pass", proxy, "PassColor");
				GameObject takeBidSuns = o("GameNGUI/TakeBidSuns");
				Button(ui, "TakeBidSuns/Sun", proxy, "Sun");
				Button(ui, "TakeBidSuns/Pass", proxy, "PassCard");
				GameObject takeBidDouble = o("GameNGUI/TakeBidDouble");
				Button(ui, "TakeBidDouble/Double", proxy, "Double");
				label("GameNGUI/TakeBidDouble/Double/Label");
				Button(ui, "TakeBidDouble/Pass", proxy, "PassDouble");
				GameObject takeDoubleOpened = o("GameNGUI/TakeDoubleOpened");
				UILabel doubleText = label("GameNGUI/DoubleText");
				GameObject projects = o("GameNGUI/Projects");
				// Method names are built from the project names, e.g. Toggle50 and ToggleSira.
				foreach (string n in new[] { "Sira", "50", "100", "400" })
				{
					Button(ui, "Projects/Container/" + n, proxy, "Toggle" + n);
					label("GameNGUI/Projects/Container/" + n + "/Amount/Label");
				}
				label("GameNGUI/Projects/Container/Number");
				GameObject keedButtons = o("GameNGUI/Keed");
				// Keed buttons call methods on the controller itself, e.g. QateeClicked, and carry
				// a disabled TweenPosition.
				foreach (string n in new[] { "Qatee", "Daqq", "Kabbar", "Rabba" })
					Button(ui, "Keed/" + n, gnc, n + "Clicked").gameObject.AddComponent<TweenPosition>().enabled = false;
				p("GameNGUI/Keed/EkkaInDouble", new[] { typeof(BoxCollider), typeof(UIButton) });
				tween("GameNGUI/Keed/EkkaInDouble", typeof(TweenPosition));
				label("GameNGUI/Keed/EkkaInDouble/Label");
				tween("GameNGUI/Keed/t_brawn", typeof(TweenPosition));
				gnc.sawaButton = Button(ui, "Sawa", gnc, "Sawa").gameObject;
				gnc.chatButton = o("GameNGUI/ChatButton");
				Button(ui, "Menu/Leave", proxy, "GoToMainMenuWithoutPrompting");
				Button(ui, "Menu/Table", proxy, "ShowTableNGUI");
				GameObject waiting = label("GameNGUI/WaitingText").gameObject;
				GameObject waitingMidGame = label("GameNGUI/WaitingMidGame").gameObject;
				label("GameNGUI/WaitingMidGame/Dots");
				// Chat bubbles exist only for West, North and East. Each is a faded panel with
				// CloseBubble, stored in fields such as chatWest.
				foreach (string s in Seats.Skip(1))
				{
					GameObject chat = Fade("GameNGUI/Chat/" + s);
					chat.AddComponent<CloseBubble>();
					label("GameNGUI/Chat/" + s + "/Label");
					Set(gnc, "chat" + s, chat);
				}
				// what a player waiting to join mid-game sees
				foreach (string s in Seats)
				{
					string w = "GameNGUI/WaitingMidGame/";
					Set(gnc, "tempHand" + s, Enumerable.Range(1, 8).Select(n => p(w + "Hand" + s + "/" + n, new[] { typeof(UISprite) })).ToArray());
					Set(gnc, "tempCard" + s, p(w + "Card" + s, new[] { typeof(UISprite) }).GetComponent<UISprite>());
					Set(gnc, "tempTable" + s, o(w + "Table" + s).transform);
					Set(gnc, "tempCardHand" + s, o(w + "HandPosition" + s).transform);
					Set(gnc, "tempTrump" + s, p(w + "Trump" + s, new[] { typeof(UISprite) }).GetComponent<UISprite>());
					o(w + "Trump" + s).SetActive(false);
				}

				// the table of rounds, the round result, the end screens
				GameObject table = panel("TableNGui", 0);
				for (int i = 1; i <= 4; i++) { p("TableNGui/TableContent/Players/Player" + i + "/Mask/avatar", new[] { typeof(UISprite) }); label("TableNGui/TableContent/Players/Player" + i + "/Name"); }
				TableContentScript rows = p("TableNGui/TableContent/Rows", new[] { typeof(UIGrid), typeof(TableContentScript) }).GetComponent<TableContentScript>();
				// The row template gets its labels first and is then set inactive.
				rows.rowTemplate = o("TableNGui/TableContent/Row");
				foreach (string n in new[] { "Grid/team1", "Grid/team2", "Round Grid/1" }) label("TableNGui/TableContent/Row/" + n);
				rows.rowTemplate.SetActive(false);
				rows.sum = o("TableNGui/TableContent/Rows/Sum");
				label("TableNGui/TableContent/Rows/Sum/Grid/team1"); label("TableNGui/TableContent/Rows/Sum/Grid/team2");
				Button(table, "Close", proxy, "ShowGameNGUI");
				UIPanel result = panel("RoundResult", 0).GetComponent<UIPanel>();
				label("RoundResult/TableContent/Players/Us"); label("RoundResult/TableContent/Players/Them");
				// Rows 1 to 8 sit under 'Row Grid' and row 9 directly under TableContent, e.g.
				// 'RoundResult/TableContent/Row9/Grid/team1'.
				for (int r = 1; r <= 9; r++)
					foreach (string team in new[] { "team1", "team2" }) label("RoundResult/TableContent/" + (r < 9 ? "Row Grid/" : "") + "Row" + r + "/Grid/" + team);
				gnc.CancelButtonResult = p("RoundResult/Close", new[] { typeof(BoxCollider) });
				gnc.ResultTimerLabel = label("RoundResult/Timer");
				// Builds one end screen. Labels, avatars, four player slots, confetti and the
				// experience bar are made first. panel(s, 0) then finds the same root object and
				// adds the hidden panel, so nothing is duplicated.
				UIPanel EndScreen(string s)
				{
					foreach (string n in new[] { "name", "Table/TotalUs", "Table/TotalThem", "l_timer", "NewAI/Label", "Level", "Percentage", "elo", "money", "exp", "Buttons/Rematch/RematchStatus" }) label(s + "/" + n);
					p(s + "/avatar", new[] { typeof(UISprite) }); p(s + "/Menu/avatar", new[] { typeof(UISprite) }); o(s + "/Menu/s_goldUser").SetActive(false);
					for (int i = 1; i <= 4; i++) { label(s + "/Players/Player" + i + "/name"); p(s + "/Players/Player" + i + "/avatar", new[] { typeof(UIShaderSprite) }); o(s + "/Players/Player" + i + "/s_goldUser").SetActive(false); }
					p(s + "/Confetti", new[] { typeof(ParticleSystem) }); p(s + "/ExpSlider", new[] { typeof(UIProgressBar) });
					o(s + "/NewAI").SetActive(false);
					GameObject screen = panel(s, 0);
					if (GlobalGameObject.game.networkGame) Button(screen, "Buttons/Rematch", proxy, "Rematch"); // the vote; against the computer the next game starts by itself
					Button(screen, "Cancel", proxy, "GoToMainMenuWithoutPrompting");
					Button(screen, "b_cancelRematch", gnm, "CancelRematch");
					Button(screen, "Fb", proxy, "Share");
					return screen.GetComponent<UIPanel>();
				}
				// Win and Loss get identical structures.
				UIPanel win = EndScreen("Win"), loss = EndScreen("Loss");

				// popups: profile, gift, keed, emojis, out of focus, reconnecting
				GameObject profile = panel("Profile", 0);
				InGameProfile inGameProfile = Build.Get<InGameProfile>(profile);
				// Label objects come in the fixed order LastRank, HighestRank, Level, Name, Money.
				inGameProfile.labels = new[] { "LastRank", "HighestRank", "Level", "Name", "Money" }.Select(n => label("Profile/" + n).gameObject).ToArray();
				// Each slider entry is the parent of the Bar progress bar, e.g.
				// Profile/LevelSlider, not the bar itself.
				inGameProfile.sliders = new[] { "LevelSlider", "WonSlider", "LostSlider" }.Select(n => p("Profile/" + n + "/Bar", new[] { typeof(UIProgressBar) }).transform.parent.gameObject).ToArray();
				Button(profile, "AddFriend", inGameProfile, "AddFriend");
				Button(profile, "Close", inGameProfile, "Hide");
				GameObject gift = panel("SendGift", 0);
				Build.Get<NGUISendGiftBehaviour>(gift);
				p("SendGift/avatar", new[] { typeof(UISprite) }); label("SendGift/name");
				GameObject keed = panel("KeedPanel", 0);
				gnc.keed = Build.Get<KeedBehaviour>(keed);
				p("KeedPanel/Scroll", new[] { typeof(UIScrollView) });
				p("KeedPanel/Scroll/Table", new[] { typeof(UITable) });
				label("KeedPanel/Scroll/Table/Item/Bg/Title");
				foreach (string s in Seats)
				{
					// KeedPanel uses lower-case seat names, e.g. 'south'. Each is a toggle with
					// checkbox and checkmark sprites.
					p("KeedPanel/Scroll/Table/Item/Bg/" + s.ToLower(), new[] { typeof(UISprite), typeof(UIToggle) });
					p("KeedPanel/Scroll/Table/Item/Bg/" + s.ToLower() + "/checkbox", new[] { typeof(UISprite) });
					p("KeedPanel/Scroll/Table/Item/Bg/" + s.ToLower() + "/checkmark", new[] { typeof(UISprite) });
				}
				// The submit button calls Kayedha on the KeedBehaviour and starts hidden.
				gnc.keedSubmit = Button(keed, "Submit", gnc.keed, "Kayedha").gameObject;
				gnc.keedSubmit.SetActive(false);
				panel("KeedPanel/p_KeedPopup", 0).AddComponent<UI_KeedDetectPopup>();
				p("KeedPanel/p_KeedPopup/Popup", new[] { typeof(UI_popupAnimControl) });
				p("Emojis", new[] { typeof(ActionsAnimationController) });
				foreach (string s in Seats) tween("Emojis/" + s + "Emoji", typeof(TweenPosition)).AddComponent<UISprite>();
				GameObject thrower = tween("Emojis/Throwing", typeof(TweenPosition));
				ThrowingEmoji throwing = Build.Get<ThrowingEmoji>(thrower);
				p("Emojis/Throwing/Grid", new[] { typeof(UIGrid) }).GetComponent<UIGrid>().enabled = false;
				throwing.throwningEmojiGrid = o("Emojis/Throwing/Grid");
				// These are the button containers built in the seat loop, for every seat except
				// South.
				throwing.westProfileAndEmojiButton = o("GameNGUI/Players/Player West/Buttons");
				throwing.northProfileAndEmojiButton = o("GameNGUI/Players/Player North/Buttons");
				throwing.eastProfileAndEmojiButton = o("GameNGUI/Players/Player East/Buttons");
				gnc.outOfFocusPopup = o("OutOfFocus");
				gnc.outOfFocusPopup.SetActive(false);
				gnm.reconnecting = panel("Reconnecting", 0);

				// Both HUD behaviours get the same references, so whichever one is enabled finds a
				// complete HUD. Bubbles runs once per behaviour but returns the same components.
				foreach (NGuiBehaviour n in new NGuiBehaviour[] { ai, net })
				{
					n.gameNGui = ui; n.tableNGui = table; n.playersContainer = ui.transform.Find("Players");
					n.takeBidCard = takeBidCard; n.takeBidColor = takeBidColor; n.takeBidSuns = takeBidSuns; n.takeBidDouble = takeBidDouble;
					n.takeDoubleOpened = takeDoubleOpened; n.projectsContainer = projects; n.keedContainer = keedButtons;
					n.doubleText = doubleText; n.waitingText = waiting; n.waitingMidGame = waitingMidGame;
					n.bubbles = Bubbles("Bubbles"); n.goldBubbles = Bubbles("GoldBubbles"); n.timers = timers; n.keedTimer = keedTimer;
					n.lastTrick = lastTrick; n.roundResultScreen = result; n.winningScreen = win; n.lossScreen = loss;
					n.profilePopup = inGameProfile; n.sendGift = gift.GetComponent<NGUISendGiftBehaviour>();
				}
				// The bidding, doubling, projects and keed menus, the double text and the Sawa
				// button all start hidden.
				foreach (GameObject g in new[] { takeBidCard, takeBidColor, takeBidSuns, takeBidDouble, takeDoubleOpened, doubleText.gameObject, projects, keedButtons, gnc.sawaButton })
					g.SetActive(false);
			});
		}
	}
}
