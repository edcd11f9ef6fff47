/*
 * Builds in code the menu scene's rooms screen and the online parts of the game scene. RoomsParts
 * creates the RoomsManager object with a fixed PhotonView ID. It then lays out the list, new-room,
 * inside-room and popup panels under that object, storing each widget into one of the manager's
 * fields by name through Set. Buttons, toggles and inputs are bound to the manager's methods, by
 * method name or by lambda. OnlineGameParts returns at once for games that aren't network games;
 * otherwise it binds the chat bar, face emojis and emoji-throwing avatar buttons, with
 * GameNetworkController.networkInstance as the hub. The Room* helpers each create one widget at a
 * path and return its component so the caller can keep or extend it.
 */
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	// MenuScene's online parts: the game-mode chooser's Rooms choice, the rooms screen (RoomsManager with its PhotonView,
	// inactive until DelayedOpenRoomsPanel: its Awake hides it), its list, new-room and inside-room panels, popups and
	// room chat (RoomsChatManager with its own PhotonView), the room list row prefab, and the main menu's room
	// disconnect popup (PlayNowRoomLogic is on the Menus object). The viewIDs are the same on every client.
	public static partial class Scenes
	{
		/// <summary>
		/// Each must differ from every other PhotonView ID in the scene, since Photon finds a view
		/// by this number; the manager gets 2 and the room chat gets 3.
		/// </summary>
		public const int RoomsViewId = 2, RoomsChatViewId = 3;

		static partial void RoomsParts(GameObject root, MenuManager mm)
		{
			// The cast throws InvalidCastException unless the menu manager's MainMenu really is an
			// NGUIMainBehaviour.
			NGUIMainBehaviour main = (NGUIMainBehaviour)mm.MainMenu;
			GameObject go = Build.Obj(mm.transform, "RoomsManager", typeof(PhotonView), typeof(RoomsManager));
			go.GetComponent<PhotonView>().viewID = RoomsViewId;
			RoomsManager rm = go.GetComponent<RoomsManager>();
			mm.roomsManager = rm;
			// The binding is by method name through an NGUI EventDelegate, so renaming
			// OpenRoomsPanel on RoomsManager breaks this link at run time rather than at compile
			// time.
			Button(main.selectionMenu, "Rooms", rm, "OpenRoomsPanel");
			// RoomsPanel points at the manager's own GameObject, which RoomPanel makes the parent
			// of every panel built below.
			Set(rm, "RoomsPanel", go);
			Set(rm, "MainMenuPanel", main.gameObject);

			// the rooms list
			GameObject list = RoomPanel(rm, "RoomsListPanel", "RoomsList", 1f);
			// The list panel is the only one created visible (alpha 1); the new-room, inside-room
			// and popup panels all start at alpha 0.
			Button(list, "b_back", rm, "RequestRoomExitToMainMenu");
			Button(list, "b_newRoom", rm, "OpenCreateNewRoomPanel");
			Button(list, "b_store", rm, "DisplayConfirmGoToStorePopup");
			UIToggle joinable = Build.At(list.transform, "t_joinable", typeof(UIToggle)).GetComponent<UIToggle>();
			// Every change of the joinable toggle's value calls ToggleGridsDisplay on the manager.
			joinable.onChange.Add(new EventDelegate(rm, "ToggleGridsDisplay"));
			Set(rm, "joinableToggle", joinable);
			// NGUI sets UIInput.current to the input raising onSubmit, so the lambda reads this
			// field's text without capturing the input itself.
			RoomInput(list, "i_search", () => rm.CallSearchRoom(UIInput.current.value));
			RoomInput(list, "i_searchJoinable", () => rm.CallSearchJoinableRoom(UIInput.current.value));
			foreach (string mark in new[] { "SearchRoomMark", "SearchJoinableRoomMark" })
			{
				GameObject m = Build.At(list.transform, mark, typeof(TweenPosition), typeof(TweenScale));
				// Both tweens are switched off in one chained assignment, so neither mark moves or
				// scales until code enables it.
				m.GetComponent<TweenPosition>().enabled = m.GetComponent<TweenScale>().enabled = false;
				Set(rm, mark, m.transform);
			}
			foreach (string grid in new[] { "roomsListGrid", "joinableRoomsListGrid" })
				Set(rm, grid, Build.At(list.transform, grid + "View/" + grid, typeof(UIGrid), typeof(UICenterOnChild)).GetComponent<UIGrid>());
			// The scroll view goes on the grid's parent path, so each grid scrolls inside its own
			// view.
			Build.At(list.transform, "roomsListGridView", typeof(UIScrollView));
			Build.At(list.transform, "joinableRoomsListGridView", typeof(UIScrollView));
			Set(rm, "tDragIndicator", Build.At(list.transform, "DragIndicator").transform);
			TweenAlpha loading = Build.Get<TweenAlpha>(Build.At(list.transform, "l_loading", typeof(UILabel)));
			// Disabled so the loading label's fade doesn't run until the manager starts it.
			loading.enabled = false;
			Set(rm, "loadingWord", loading);
			// One row prefab is built here and handed to the manager.
			Set(rm, "roomItemPrefab", RoomItemPrefab());

			// a new room: name, password, turn timer, play system, game type (premium users' inputs or the free ones), golden users only
			GameObject create = RoomPanel(rm, "NewRoomPanel", "NewRoom", 0f);
			Set(rm, "roomsNameInput", RoomInput(create, "i_name", null));
			// Each array holds the premium set's toggles first and the free set's after: timers
			// 3+3, systems 2+2, types 2+2.
			var timers = new UIToggle[6];
			var systems = new UIToggle[4];
			var types = new UIToggle[4];
			var passwords = new UIInput[2];
			string[] sets = { "PremiumRoomObjects", "FreeRoomObjects" };
			// s is 0 for PremiumRoomObjects and 1 for FreeRoomObjects, matching the order of sets.
			for (int s = 0; s < 2; s++)
			{
				GameObject set = Build.At(create.transform, sets[s]);
				Set(rm, sets[s], set);
				passwords[s] = RoomInput(set, "i_password", null);
				// The names are t_timer10, t_timer15 and t_timer20 (10 + 5·i). The group is 10·s +
				// 1, so premium timers share group 1 and free ones group 11, and the two sets
				// never uncheck each other. The middle one, 15, starts on.
				for (int i = 0; i < 3; i++) timers[s * 3 + i] = RoomToggle(set, "t_timer" + (10 + 5 * i), 10 * s + 1, i == 1);
				systems[s * 2] = RoomToggle(set, "t_free", 10 * s + 2, false);
				// Play system uses groups 2 and 12, with restricted on by default.
				systems[s * 2 + 1] = RoomToggle(set, "t_restricted", 10 * s + 2, true);
				types[s * 2] = RoomToggle(set, "t_ranked", 10 * s + 3, false);
				// Game type uses groups 3 and 13, with friendly on by default.
				types[s * 2 + 1] = RoomToggle(set, "t_friendly", 10 * s + 3, true);
			}
			// Only the premium set's non-default choices fire the warning: timer 10, timer 20, the
			// free play system and ranked. UIToggle raises onChange on every value change, so the
			// warning also runs when one of these is unchecked.
			foreach (UIToggle t in new[] { timers[0], timers[2], systems[0], types[0] })
				t.onChange.Add(new EventDelegate(rm, "WarnPlayerAboutPremiumOption"));
			// Index 0 is the premium set's password input and 1 is the free set's.
			Set(rm, "roomsPasswordInput", passwords);
			Set(rm, "TimerOptions", timers);
			Set(rm, "PlaySystemOptions", systems);
			Set(rm, "RoomTypeOptions", types);
			Set(rm, "notPremiumUserNote", Build.At(create.transform, "FreeRoomObjects/l_notPremiumUserNote", typeof(UILabel)));
			// Group 0 means NGUI puts this toggle in no radio group, so it works as a plain on/off
			// box.
			Set(rm, "PremPeopleOption", RoomToggle(create, "t_goldenOnly", 0, false));
			Button(create, "b_create", rm, "CreateRoom");
			Button(create, "b_back", rm, "BackToRoomsList");

			// inside a room: its details, the four seats, start, leave, and the room chat
			GameObject inside = RoomPanel(rm, "RoomInsidePanel", "RoomInside", 0f);
			// The manager receives this order: 0 name label, 1 password marks, 2 timer, 3 play
			// system, 4 game type, 5 golden sprite, 6 styles grid.
			var details = new GameObject[7];
			details[0] = Build.At(inside.transform, "Details/l_name", typeof(UILabel));
			details[1] = Build.At(inside.transform, "Details/password");
			details[2] = Build.At(inside.transform, "Details/timer");
			details[3] = Build.At(inside.transform, "Details/playSystem");
			details[4] = Build.At(inside.transform, "Details/gameType");
			details[5] = Build.At(inside.transform, "Details/s_golden", typeof(UISprite));
			details[6] = Build.At(inside.transform, "Details/styles", typeof(UIGrid), typeof(UICenterOnChild));
			RoomSprite(details[1], "s_passwordProtected").spriteName = "lock";
			RoomSprite(details[1], "s_notPasswordProtected").spriteName = "open";
			Build.At(details[2].transform, "l_roomTimer", typeof(UILabel));
			RoomSprite(details[3], "s_ban").spriteName = "restricted";
			RoomSprite(details[4], "s_ranked").spriteName = "ranked";
			RoomSprite(details[4], "s_friendly").spriteName = "friendly";
			details[5].GetComponent<UISprite>().spriteName = "golden";
			// Three style entries, style0 to style2, each get a lock sprite named premUser.
			for (int i = 0; i < 3; i++) Build.At(details[6].transform, "style" + i + "/premUser", typeof(UISprite)).GetComponent<UISprite>().spriteName = "lock";
			Set(rm, "InsideRoomDetails", details);
			var seats = new UI_PlayerInsideRoomItem[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject seat = Build.At(inside.transform, "Seat" + (i + 1));
				// The Empty child is a tappable "+" shown for an open seat.
				Build.At(seat.transform, "Empty", typeof(BoxCollider), typeof(UIButton), typeof(UILabel)).GetComponent<UILabel>().text = "+";
				foreach (string part in new[] { "Player/l_name", "Player/s_avatar", "Player/s_rank" })
					Build.At(seat.transform, part, part.Contains("l_") ? typeof(UILabel) : typeof(UISprite));
				Build.At(seat.transform, "Player/b_kick", typeof(BoxCollider), typeof(UIButton));
				// UI_PlayerInsideRoomItem is added to the seat only after its children exist.
				seats[i] = Build.Get<UI_PlayerInsideRoomItem>(seat);
				// Positions are 1-based (1 to 4), matching the Seat1 to Seat4 names.
				seats[i].position = i + 1;
			}
			Set(rm, "playersItems", seats);
			Set(rm, "startGameButton", Button(inside, "b_start", rm, "CallStartGame").transform);
			// Invite calls ShowFriendMenu on the main menu, not on the rooms manager.
			Set(rm, "inviteFriendButton", Button(inside, "b_invite", main, "ShowFriendMenu").transform);
			// The leave button is stored as a UIButton, while the start and invite buttons are
			// stored as transforms.
			Set(rm, "CancelButton", Button(inside, "b_leave", rm, "RequestRoomExit"));
			Set(rm, "GameStartingNote", Build.At(inside.transform, "l_gameStarting", typeof(UILabel)));
			// The chat lives inside the room panel but has its own PhotonView, separate from the
			// manager's.
			GameObject chat = Build.At(inside.transform, "Chat", typeof(PhotonView), typeof(RoomsChatManager));
			chat.GetComponent<PhotonView>().viewID = RoomsChatViewId;
			RoomsChatManager chatManager = chat.GetComponent<RoomsChatManager>();
			Set(chatManager, "ChatArea", Build.At(chat.transform, "ChatArea", typeof(UILabel), typeof(UITextList)).GetComponent<UITextList>());
			RoomInput(chat, "i_message", () => chatManager.SendChatMessage(UIInput.current.value));

			// the popups
			GameObject popup = RoomPopup(rm, "EnterRoomPasswordPanel", "EnterPassword");
			// Submitting the password passes its text straight to TryRoomPasswordThenJoin.
			Set(rm, "enterPassword", RoomInput(popup, "i_password", () => rm.TryRoomPasswordThenJoin(UIInput.current.value)));
			UILabel wrong = Label(popup, "l_wrong", "Wrong password");
			// The "Wrong password" label is hidden at first.
			wrong.enabled = false;
			Set(rm, "passwordWrong", wrong);
			Button(popup, "b_cancel", rm, "CancelEnterPassword");
			popup = RoomPopup(rm, "FailurePopupPanel", "Failure");
			Set(rm, "failureTitle", Build.At(popup.transform, "l_title", typeof(UILabel)).GetComponent<UILabel>());
			Set(rm, "failureMsg", Build.At(popup.transform, "l_message", typeof(UILabel)).GetComponent<UILabel>());
			RoomClose(popup, "b_ok");
			RoomClose(RoomPopup(rm, "GoldenUsersWarningPopupPanel", "GoldenUsersWarning"), "b_ok");
			popup = RoomPopup(rm, "ConfirmGoToStorePopupPanel", "ConfirmGoToStore");
			Button(popup, "b_yes", rm, "GoToStoreFromRooms");
			RoomClose(popup, "b_no");
			popup = RoomPopup(rm, "ConfirmExitRoomPopupPanel", "ConfirmExitRoom");
			// RoomClose adds its close delegate first, so NGUI runs the popup's close before
			// BackToRoomsList in the same click.
			RoomClose(popup, "b_yes").onClick.Add(new EventDelegate(rm, "BackToRoomsList"));
			RoomClose(popup, "b_no");
			popup = RoomPopup(rm, "ConfirmExitRoomToMainPopupPanel", "ConfirmExitRoomToMain");
			RoomClose(popup, "b_yes").onClick.Add(new EventDelegate(rm, "CloseRoomsPanel"));
			RoomClose(popup, "b_no");
			popup = RoomPopup(rm, "ConfirmKickPlayerPopupPanel", "ConfirmKickPlayer");
			RoomClose(popup, "b_yes").onClick.Add(new EventDelegate(rm, "ConfirmKickPlayer"));
			// Both answers close the popup; yes then calls ConfirmKickPlayer and no calls
			// DismissKickPlayer.
			RoomClose(popup, "b_no").onClick.Add(new EventDelegate(rm, "DismissKickPlayer"));

			// the main menu's popup when the connection drops on the rooms screen
			GameObject dc = Build.At(main.transform, "roomDisconnectPopup", typeof(UIPanel), typeof(RoomDisconnectPopup));
			// This popup hangs off the main menu, not the rooms manager, so it exists even while
			// the rooms screen is hidden.
			RoomDisconnectPopup dcPopup = dc.GetComponent<RoomDisconnectPopup>();
			dcPopup.messageLabel = Build.At(dc.transform, "Message", typeof(UILabel)).GetComponent<UILabel>();
			Button(dc, "Yes", dcPopup, "Yes");
			Button(dc, "No", dcPopup, "No");
		}

		// GameScene's wiring for games between people (left out of a game against the computer): the chat bar (its phrases
		// from a CSV text asset) that shows the player's bubble and sends it to the others, the face emojis, the avatars'
		// buttons that aim the throwing emojis, and the out-of-focus popup's tween that checks whether the away player is back
		static partial void OnlineGameParts()
		{
			// This guard skips every line below, including any use of
			// GameNetworkController.networkInstance, in games against the computer.
			if (!GlobalGameObject.game.networkGame)
				return;
			GameObject ui = Player.Find("UI Root/GameNGUI");
			GameNetworkController gnc = GameNetworkController.networkInstance;
			// When the outOfFocus tween finishes it calls OutOfFocusTimer.
			gnc.outOfFocus.onFinished.Add(new EventDelegate(gnc, "OutOfFocusTimer"));

			GameObject bubble = Build.At(ui.transform, "Chat/South", typeof(UIPanel), typeof(TweenAlpha), typeof(CloseBubble));
			// The bubble starts fully transparent, and its fade tween starts disabled from alpha 0
			// until a chat button uses it.
			bubble.GetComponent<UIPanel>().alpha = 0;
			TweenAlpha fade = bubble.GetComponent<TweenAlpha>();
			fade.from = 0;
			fade.enabled = false;
			Build.At(bubble.transform, "Label", typeof(UILabel));
			GameObject bar = Build.At(ui.transform, "ChatBar", typeof(TweenPosition), typeof(CSVReader), typeof(ChatButtonLabelControl));
			bar.GetComponent<TweenPosition>().enabled = false;
			// The CSV has four newline-separated rows, one for each of the four phrase buttons
			// built below.
			bar.GetComponent<CSVReader>().csvFile = new TextAsset("السلام عليكم\nبالتوفيق\nيلا بسرعة\nأحسنت\n");
			var labels = new UILabel[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject phrase = Build.At(bar.transform, "Phrase" + (i + 1), typeof(BoxCollider), typeof(UIButton), typeof(ChatButton));
				ChatButton chat = phrase.GetComponent<ChatButton>();
				chat.ChatBubble = bubble;
				chat.MyContainer = bar;
				labels[i] = Build.At(phrase.transform, "Label", typeof(UILabel)).GetComponent<UILabel>();
				// label is declared inside the loop body, so each button's lambda captures its own
				// phrase label; capturing i instead would leave all four closures seeing its final
				// value.
				GameObject label = labels[i].gameObject;
				phrase.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => gnc.SendChatNew(label)));
			}
			// The same four labels go to ChatButtonLabelControl in Phrase1 to Phrase4 order.
			bar.GetComponent<ChatButtonLabelControl>().ChatButtons = labels;
			ChatBarAnimation open = Build.Get<ChatBarAnimation>(gnc.chatButton);
			open.Container = bar;
			// The chat-bar button is found again by its name under the UI root and made to open
			// the bar via ChatBarAnimation.Click.
			Click(ui, gnc.chatButton.name, open.Click);

			foreach (string face in new[] { "HappyEmoji", "CryEmoji", "AngryEmoji" })
			{
				EmojiButton emoji = Build.At(ui.transform, "FaceEmojis/" + face, typeof(BoxCollider), typeof(UISprite), typeof(EmojiButton)).GetComponent<EmojiButton>();
				emoji.GetComponent<UISprite>().spriteName = emoji.Myeffect = face;
				emoji.mysounds = new[] { face };
			}

			ThrowingEmoji throwing = UnityEngine.Object.FindObjectOfType<ThrowingEmoji>();
			// Only West, North and East get throw buttons; the local player's own bubble sits at
			// South.
			foreach (string seat in new[] { "West", "North", "East" })
			{
				// avatar is a per-iteration local, so each click handler aims at its own seat, for
				// example "Player North".
				string avatar = "Player " + seat;
				Click(ui, "Players/" + avatar + "/Buttons/EmojiButton", () =>
				{
					throwing.SetAvatar(avatar);
					// The target is set before the thrower's position tween plays forward.
					throwing.GetComponent<TweenPosition>().PlayForward();
				});
			}
		}

		// a row of the rooms list: name, lock and golden marks, and four seats to tap (UI_RoomListItem); a finger drags the list by it
		static GameObject RoomItemPrefab()
		{
			// The BoxCollider and UIDragScrollView on the row's root let a drag that starts on a
			// row scroll the list.
			GameObject p = Build.Prefab("RoomItem", typeof(UI_RoomListItem), typeof(BoxCollider), typeof(UIDragScrollView));
			Build.At(p.transform, "l_roomName", typeof(UILabel));
			RoomSprite(p, "s_passwordProtected").spriteName = "lock";
			RoomSprite(p, "s_premium").spriteName = "golden";
			// The highlight sprite exists but starts inactive.
			RoomSprite(p, "s_highlight").gameObject.SetActive(false);
			for (int i = 1; i <= 4; i++)
			{
				Build.At(p.transform, "Seat" + i, typeof(BoxCollider), typeof(UIButton));
				Build.At(p.transform, "Seat" + i + "/l_name", typeof(UILabel));
				RoomSprite(p, "Seat" + i + "/s_avatar");
			}
			// The prefab is wired only after every child is in place, as Register does for the
			// Resources prefabs.
			Build.Wire(p);
			return p;
		}

		/// <summary>
		/// The panel goes under the manager's transform, and the UIPanel is stored in the field
		/// named field. The GameObject is returned so that callers can hang children off it.
		/// </summary>
		static GameObject RoomPanel(RoomsManager rm, string field, string name, float alpha)
		{
			GameObject go = Build.At(rm.transform, name, typeof(UIPanel));
			go.GetComponent<UIPanel>().alpha = alpha;
			Set(rm, field, go.GetComponent<UIPanel>());
			return go;
		}

		// a popup: a hidden panel whose "Popup" child opens and closes with UI_popupAnimControl
		static GameObject RoomPopup(RoomsManager rm, string field, string name)
		{
			// The field gets the outer panel, but the returned object is the Popup child, so
			// anything built on the return value sits under Popup.
			return Build.At(RoomPanel(rm, field, name, 0f).transform, "Popup", typeof(UI_popupAnimControl));
		}

		// a button that closes its popup
		static UIButton RoomClose(GameObject popup, string path)
		{
			UIButton b = Build.At(popup.transform, path, typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
			// popup must be a RoomPopup result: the anim control is read from it, and its parent
			// must carry the UIPanel that AnimateClose fades.
			UI_popupAnimControl anim = popup.GetComponent<UI_popupAnimControl>();
			// The parent panel is looked up at click time, not when the button is built.
			b.onClick.Add(new EventDelegate(() => anim.AnimateClose(null, popup.transform.parent.GetComponent<UIPanel>(), false)));
			// Returning the button lets callers add a second delegate, which runs after the close.
			return b;
		}

		static UIInput RoomInput(GameObject parent, string path, EventDelegate.Callback submit)
		{
			UIInput input = Build.At(parent.transform, path, typeof(UIInput)).GetComponent<UIInput>();
			// With a null submit the input has no handler; the name and password inputs are stored
			// instead.
			if (submit != null) input.onSubmit.Add(new EventDelegate(submit));
			return input;
		}

		static UIToggle RoomToggle(GameObject parent, string path, int group, bool on)
		{
			UIToggle t = Build.At(parent.transform, path, typeof(BoxCollider), typeof(UIToggle)).GetComponent<UIToggle>();
			t.group = group;
			// Each radio group gets exactly one toggle created on, set through value after its
			// group.
			t.value = on;
			return t;
		}

		static UISprite RoomSprite(GameObject parent, string path)
		{
			// Returns the sprite so callers can set spriteName at once.
			return Build.At(parent.transform, path, typeof(UISprite)).GetComponent<UISprite>();
		}
	}
}
