/*
 * Fills in MenuScene's social menus on behaviours that MenuManager already references. Each
 * builder takes one behaviour, finds or creates the child objects at the paths its script uses
 * through Build.At, stores some of them in the behaviour's fields, and hooks buttons to method
 * names on a target. The send-gift menu and the opponent chooser are new objects under root; every
 * other part hangs off an existing menu. Label, Sprite, Panel, Grid and Row are shared widget
 * helpers. Panels start at alpha 0, so they stay invisible while their objects remain active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	// MenuScene's friend popup, notifications, send-gift popup, leaderboards, team menu, level selection and
	// opponent chooser, as the scene file holds them (rows are inactive templates the scripts copy).
	public static partial class Scenes
	{
		/// <summary>
		/// Needs the MenuManager's menu fields to be set already, since each builder dereferences
		/// its argument straight away. The Notifications0 button goes on the main menu with
		/// NotifPopup as its target, so it reaches the same behaviour that Notifications fills on
		/// the line before.
		/// </summary>
		static partial void FriendsParts(GameObject root, MenuManager mm)
		{
			FriendsUi.FriendPopup(mm.FriendPopup, mm);
			FriendsUi.Notifications(mm.NotifPopup);
			Button(mm.MainMenu.gameObject, "Notifications0", mm.NotifPopup, "ShowHideNotificationMenu");
			FriendsUi.SendGift(root);
			FriendsUi.Leaderboards(mm.LeaderboardPopup);
			// The explicit cast throws if TournamentMenu holds any other kind of object.
			FriendsUi.Tournament((NGUITournamentBehaviour)mm.TournamentMenu);
			FriendsUi.LevelSelection(root, mm.LevelSelectionMenu);
		}

		// the parts, and their widgets
		static class FriendsUi
		{
			public static void FriendPopup(NGUIFriendBehaviour f, MenuManager mm)
			{
				GameObject go = f.gameObject;
				// Alpha 0 hides the popup without deactivating it. The UIPanel must already be on
				// the object: otherwise GetComponent returns null and the assignment throws.
				go.GetComponent<UIPanel>().alpha = 0;
				// Build.At makes every missing segment of the path, so BG, Tween and Sprite are
				// created here and the later paths below reuse them.
				f.addFriendPanel = Build.At(go.transform, "BG/Tween/Sprite/AddFriend", typeof(UIPanel)).GetComponent<UIPanel>();
				f.myCode = Label(go, "BG/Tween/Sprite/MyCode").GetComponent<UILabel>();
				f.myCode2 = Label(go, "BG/Tween/Sprite/AddFriend/MyCode").GetComponent<UILabel>();
				Button(go, "BG/Close", mm.MainMenu, "ShowFriendMenu");
				GameObject grid = Grid(go, "BG/Tween/Sprite/Scroller/Scroll View/Friends");
				GameObject row = f.friendItem = Row(grid, "FriendItem");
				Label(row, "FriendID");
				Label(row, "labels/Name");
				Label(row, "labels/Description");
				Sprite(row, "s_PremUser");
				// Sprite adds the extra types through Build.Get, so a collider and button are
				// attached only where missing. The spriteName becomes the last path segment, here
				// 'avatar'.
				Sprite(row, "avatar", typeof(BoxCollider), typeof(UIButton));
				Sprite(row, "online").SetActive(false);
				// Makes four button sprites under Buttons, each with its own BoxCollider and
				// UIButton. Each spriteName follows its object's name, e.g. 'gift'.
				foreach (string b in new[] { "gift", "remove", "ask", "invite" }) Sprite(row, "Buttons/" + b, typeof(BoxCollider), typeof(UIButton));
				// Find walks the path made on the line above; ask is the only row button that is
				// hidden.
				row.transform.Find("Buttons/ask").gameObject.SetActive(false);
				Label(row, "Buttons/invite/Label").GetComponent<UILabel>().text = "دعوة";
				// Build.At finds the invite object made above and only adds UI_InviteFriendButton.
				// The click delegate targets InvitePlayerNew on the notification behaviour and is
				// built with this row's transform as a third argument.
				Build.At(row.transform, "Buttons/invite", typeof(UI_InviteFriendButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(mm.NotifPopup, "InvitePlayerNew", row.transform));
			}

			public static void Notifications(NGUINotificationBehaviour n)
			{
				GameObject go = n.gameObject;
				// Panel hides Menu by alpha, and the behaviour keeps it as notificationMenu.
				n.notificationMenu = Panel(go, "Menu");
				Button(go, "Menu/BG/Close", n, "ShowHideNotificationMenu");
				Button(go, "Menu/BG/Clear", n, "ClearNotifications");
				// The row made inside the grid is stored as notificationItem. Its labels, sprites
				// and buttons are built on the lines that follow.
				GameObject row = n.notificationItem = Row(Grid(go, "Menu/BG/Tween/Scroller/Scroll View/Notifications"), "NotificationItem");
				Label(row, "labels/Name");
				Label(row, "labels/Description");
				Sprite(row, "s_PremUser");
				Sprite(row, "avatar", typeof(BoxCollider), typeof(UIButton));
				Sprite(row, "online");
				// Each key names a child under Buttons and picks the NotificationButton type set
				// on it; e.g. 'accept' gets FriendAccept.
				var types = new Dictionary<string, NotificationButton.NotificationButtonType> {
					{ "accept", NotificationButton.NotificationButtonType.FriendAccept }, { "refuse", NotificationButton.NotificationButtonType.FriendRefuse },
					{ "gift", NotificationButton.NotificationButtonType.SendGift }, { "delete", NotificationButton.NotificationButtonType.Delete } };
				foreach (var t in types)
					Sprite(row, "Buttons/" + t.Key, typeof(BoxCollider), typeof(NotificationButton)).GetComponent<NotificationButton>().type = t.Value;
				// Adds two more popups. Each is a panel at alpha 0 with a content label and
				// buttons that call methods on the same behaviour.
				n.notificationPopup = Panel(go, "NotificationPopup");
				Label(go, "NotificationPopup/content");
				Button(go, "NotificationPopup/Close", n, "SkipPopup");
				n.invitePopup = Panel(go, "InvitePopup");
				Label(go, "InvitePopup/content");
				Button(go, "InvitePopup/Accept", n, "Accept");
				Button(go, "InvitePopup/Reject", n, "Reject");
			}

			public static void SendGift(GameObject root)
			{
				// Unlike the other parts, this menu is a new object under root. Build.Obj adds the
				// panel and the behaviour, then activates the object because a parent is given.
				GameObject go = Build.Obj(root.transform, "SendGiftMenu", typeof(UIPanel), typeof(NGUISendGiftBehaviour));
				// Unity throws when a tag is assigned that is not defined in the project's tag
				// list.
				go.tag = "SendGiftMenu";
				go.GetComponent<UIPanel>().alpha = 0;
				NGUISendGiftBehaviour s = go.GetComponent<NGUISendGiftBehaviour>();
				// The behaviour's panel is the one on its own object, so hiding it hides the whole
				// menu.
				s.sendMenuGift = go.GetComponent<UIPanel>();
				Sprite(go, "avatar");
				Label(go, "name");
				s.uiSlider = Build.At(go.transform, "Slider", typeof(UISlider)).GetComponent<UISlider>();
				// Slider changes call ChangeMoneyLabel on the behaviour. The Money and Total
				// labels made next are children of the slider.
				s.uiSlider.onChange.Add(new EventDelegate(s, "ChangeMoneyLabel"));
				s.moneyLabel = Label(go, "Slider/Money").GetComponent<UILabel>();
				s.totalMoneyLabel = Label(go, "Slider/Total").GetComponent<UILabel>();
				Button(go, "Send", s, "SendGift");
				Button(go, "Close", s, "HideSendGiftMenu");
			}

			public static void Leaderboards(NGUILeaderboardsBehaviour l)
			{
				GameObject go = l.gameObject;
				// Uses the panel already on the leaderboard object and hides it with alpha 0.
				l.leaderboardMenu = go.GetComponent<UIPanel>();
				l.leaderboardMenu.alpha = 0;
				l.tweenPos = Build.At(go.transform, "BG", typeof(TweenPosition)).GetComponent<TweenPosition>();
				// Disabled, so the position tween does not run as soon as the object is active.
				l.tweenPos.enabled = false;
				Button(go, "BG/Close", l, "ToggleShow");
				l.Avatar = Sprite(go, "BG/MyRank/Avatar").GetComponent<UISprite>();
				l.RankAvatarSprite = Sprite(go, "BG/MyRank/Rank").GetComponent<UISprite>();
				l.EloLable = Label(go, "BG/MyRank/Elo").GetComponent<UILabel>();
				l.RankSlider = Build.At(go.transform, "BG/MyRank/Slider", typeof(UISlider)).GetComponent<UISlider>();
				l.sgold = Sprite(go, "BG/MyRank/s_gold");
				l.EnableRankSprites = new List<LeaderBoardRankSprites>();
				// Makes one disabled star per rank, each wrapped in its own LeaderBoardRankSprites
				// entry. The objects are named after the enum values, e.g. 'Stars/Gold'.
				foreach (EloRank r in new[] { EloRank.Bronze, EloRank.Silver, EloRank.Gold })
				{
					UISprite star = Sprite(go, "BG/MyRank/Stars/" + r).GetComponent<UISprite>();
					star.enabled = false;
					l.EnableRankSprites.Add(new LeaderBoardRankSprites { rank = r, Sprites = new List<UISprite> { star } });
				}
				l.grid = Grid(go, "BG/Scroll View/Grid").GetComponent<UIGrid>();
				// Overrides the Alphabetic sorting that Grid sets, so rows keep their child order.
				l.grid.sorting = UIGrid.Sorting.None;
				GameObject row = l.leaderboardItem = Row(l.grid.gameObject, "LeaderboardItem");
				Label(row, "labels/Name");
				Label(row, "labels/Rank");
				Sprite(row, "avatarFrame/s_gold");
				Sprite(row, "avatarFrame/avatar", typeof(BoxCollider), typeof(UIButton));
				Sprite(row, "avatarFrame/avatar/Rank");
				Label(row, "Index");
				Sprite(row, "s_rankSprite");
			}

			public static void Tournament(NGUITournamentBehaviour t)
			{
				GameObject go = t.gameObject;
				// Each name is both the child object and the method on the tournament behaviour;
				// e.g. the Join button calls Join.
				foreach (string b in new[] { "Create", "Join", "GetInfo", "Search", "ListTeams", "KickMember", "LeaveTeam", "DeleteTeam", "SubmitTeam" })
					Button(go, b, t, b);
				// The Back target is the MenuManager on the menu's parent, so the tournament menu
				// must sit directly under that object.
				Button(go, "Back", go.transform.parent.GetComponent<MenuManager>(), "OpenMainMenu");
			}

			public static void LevelSelection(GameObject root, NGUILevelSelectionBehaviour s)
			{
				GameObject go = s.gameObject;
				// The scroll view carries panel, scroll view, grid and center-on-child on one
				// object, so that grid lays out the Level_ children below.
				GameObject levels = Build.At(go.transform, "Scroll View", typeof(UIPanel), typeof(UIScrollView), typeof(UIGrid), typeof(UICenterOnChild));
				// Cells are placed 400 units apart.
				levels.GetComponent<UIGrid>().cellWidth = 400;
				// Makes six levels, Level_0 to Level_5. Each is a button calling SelectLevel, with
				// a picture whose Lock and Dots overlays start hidden.
				for (int i = 0; i < 6; i++)
				{
					Button(go, "Scroll View/Level_" + i, s, "SelectLevel");
					Sprite(go, "Scroll View/Level_" + i + "/LevelPic");
					Sprite(go, "Scroll View/Level_" + i + "/Lock").SetActive(false);
					Sprite(go, "Scroll View/Level_" + i + "/Dots").SetActive(false);
				}
				s.bidLbl = Label(go, "Bid").GetComponent<UILabel>();
				s.rewardLbl = Label(go, "Reward").GetComponent<UILabel>();
				s.moneyLbl = Label(go, "Money").GetComponent<UILabel>();
				Button(go, "Next", s, "PressNext");
				Button(go, "Prev", s, "PressPrev");
				Button(go, "Back", go.transform.parent.GetComponent<MenuManager>(), "OpenMainMenu");
				s.cancelPanel = Panel(go, "CancelInvite");
				Button(go, "CancelInvite/Cancel", s, "CancelInvite");

				// The opponent chooser is a separate object under root, not under the level menu.
				// The level behaviour still holds it as choosingOpponent.
				GameObject chooser = Build.Obj(root.transform, "ChoosingOpponent", typeof(UIPanel), typeof(ChoosingOpponent));
				chooser.GetComponent<UIPanel>().alpha = 0;
				ChoosingOpponent c = s.choosingOpponent = chooser.GetComponent<ChoosingOpponent>();
				c.positionTweener = Build.At(chooser.transform, "Opponents", typeof(TweenPosition)).GetComponent<TweenPosition>();
				// A 2-second position tween, kept disabled so it does not run when the chooser
				// becomes active.
				c.positionTweener.duration = 2f;
				c.positionTweener.enabled = false;
				Label(chooser, "Opponents/Label").GetComponent<UILabel>().text = "...";
			}

			public static GameObject Label(GameObject parent, string path) { return Build.At(parent.transform, path, typeof(UILabel)); }

			// a sprite named after its object (the art's sprite name)
			public static GameObject Sprite(GameObject parent, string path, params Type[] more)
			{
				// Build.At reuses an existing object, so calling Sprite twice on one path keeps a
				// single UISprite and simply sets its spriteName again.
				GameObject go = Build.At(parent.transform, path, typeof(UISprite));
				// For example, path 'Buttons/gift' gives spriteName 'gift'.
				go.GetComponent<UISprite>().spriteName = go.name;
				foreach (Type t in more) Build.Get(go, t);
				return go;
			}

			public static UIPanel Panel(GameObject parent, string path)
			{
				UIPanel p = Build.At(parent.transform, path, typeof(UIPanel)).GetComponent<UIPanel>();
				p.alpha = 0;
				return p;
			}

			// a sorted list of rows, laid out from the top
			public static GameObject Grid(GameObject parent, string path)
			{
				// The segment before the last '/' gets the panel and scroll view; e.g. 'BG/Scroll
				// View/Grid' puts them on Scroll View. A path without '/' makes LastIndexOf return
				// -1, and Substring then throws.
				Build.At(parent.transform, path.Substring(0, path.LastIndexOf('/')), typeof(UIPanel), typeof(UIScrollView));
				GameObject go = Build.At(parent.transform, path, typeof(UIGrid));
				UIGrid g = go.GetComponent<UIGrid>();
				g.arrangement = UIGrid.Arrangement.Vertical;
				g.sorting = UIGrid.Sorting.Alphabetic;
				// Inactive children take no cell, so a hidden template row leaves no gap.
				g.hideInactive = true;
				return go;
			}

			public static GameObject Row(GameObject grid, string name)
			{
				// UIDragScrollView passes drags on the row to the scroll view above it.
				return Build.At(grid.transform, name, typeof(UIWidget), typeof(UIDragScrollView));
			}
		}
	}
}
