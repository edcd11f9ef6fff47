/*
 * Fills the store, profile and popup objects that MenuManager already holds with their widgets and
 * bindings. StoreParts hands everything to StoreLayout.Make. Make builds one tab and one grid per
 * entry of the parallel grids, tabs and prices tables, then the item popup, the change-name,
 * emoji-quantity and promo popups, and then calls Profile and Popups. Buttons are bound either by
 * method name through Scenes.Button or by lambda through Click. Their targets are
 * NGUIStoreBehaviour, an NGUIStorePurchaseBehaviour added to the store's object, or the
 * MenuManager. Hidden parts start inactive or at alpha 0 and are shown through SetActive or by
 * toggling a TweenAlpha.
 */
using System;
using UnityEngine;

namespace Host
{
	// MenuScene's store parts: the store menu (tabs, item grids, item popup, change-name, emoji quantity and
	// promo-code popups), the profile menu, the out-of-coins popup, the new-user discount popup and the main
	// menu's coins button and discount banner.
	public static partial class Scenes
	{
		static partial void StoreParts(GameObject root, MenuManager mm)
		{
			StoreLayout.Make(root, mm);
		}

		/// <summary>
		/// Holds the store's layout tables and builders; index g means the same grid in grids, tabs
		/// and prices.
		/// </summary>
		static class StoreLayout
		{
			// the scroll view's grids, in the store's tab order (NGUIStoreBehaviour.Show*), and each item's price
			// (blessings count from 1: 0 is none)
			static readonly string[] grids = { "CurrencyGrid", "AvatarsGrid", "CardsGrid", "PacksGrid", "BlessingsGrid", "Emojis", "ChatGrid" };
			/// <summary>
			/// tabs[g] is the NGUIStoreBehaviour method that tab g's button calls, for example
			/// "Tabs/CardsGrid" calls ShowCards.
			/// </summary>
			static readonly string[] tabs = { "ShowCurrency", "ShowAvatars", "ShowCards", "ShowPacks", "ShowBlessings", "ShowEmojis", "ShowChat" };
			/// <summary>
			/// Six coin packs; index 0 is the free, video-rewarded one, and the others are shown
			/// as-is as prices.
			/// </summary>
			static readonly string[] coins = { "Free", "$0.99", "$4.99", "$9.99", "$19.99", "$49.99" };
			/// <summary>
			/// prices[g][i] is item i's price in grid g, and prices[0] is null because the currency
			/// grid uses coins instead. Lengths are avatars 6, cards 7, packs 7, blessings 4,
			/// emojis 4 and chat 6.
			/// </summary>
			static readonly int[][] prices = {
				null,
				new[] { 0, 250, 500, 1000, 1500, 3000 },
				new[] { 500, 750, 1000, 1500, 2000, 1000, 0 },
				new[] { 100, 300, 600, 1000, 200, 400, 800 },
				new[] { 0, 200, 400, 600 },
				new[] { 10, 10, 20, 20 },
				new[] { 0, 300, 300, 500, 500, 800 } };
			/// <summary>
			/// Four emoji names, matching prices[5]'s length and the consumCount array.
			/// </summary>
			static readonly string[] emojis = { "Bomb", "Tomato", "Knife", "Gun" };

			public static void Make(GameObject root, MenuManager mm)
			{
				NGUIStoreBehaviour store = (NGUIStoreBehaviour)mm.StoreMenu;
				GameObject go = store.gameObject;
				// The purchase behaviour is added here, so every Buy, Use and Confirm lambda below
				// calls this one instance.
				NGUIStorePurchaseBehaviour purchase = go.AddComponent<NGUIStorePurchaseBehaviour>();
				store.moneyLabel = Label(go, "Money", "");
				Button(go, "Back", store, "GoToMainMenu");
				store.Next = Button(go, "Next", store, "PressNext");
				store.Prev = Button(go, "Prev", store, "PressPrev");

				store.scrollView = Build.At(go.transform, "Scroll View", typeof(UIPanel), typeof(UIScrollView));
				// One selection sprite per tab, stored in tab order.
				store.ButtonControlsSelection = new GameObject[grids.Length];
				// One count label per consumable emoji, filled by Item for grid 5.
				store.consumCount = new UILabel[emojis.Length];
				for (int g = 0; g < grids.Length; g++)
				{
					Button(go, "Tabs/" + grids[g], store, tabs[g]);
					store.ButtonControlsSelection[g] = Build.At(go.transform, "Tabs/" + grids[g] + "/Selected", typeof(UISprite));
					Sprite(store.ButtonControlsSelection[g], "Store-tab-on");
					GameObject grid = Build.At(store.scrollView.transform, grids[g], typeof(UIGrid), typeof(UICenterOnChild));
					// The currency grid takes its six entries from coins and has no prices row.
					if (g == 0)
						for (int k = 0; k < coins.Length; k++) Coins(grid, k, purchase);
					else
						for (int i = 0; i < prices[g].Length; i++)
							if (g != 4 || i > 0) Item(grid, g, i, store, purchase);
				}

				// the item popup, with one container per grid
				store.popupContainer = Panel(go, "Popup");
				// The item popup starts inactive.
				store.popupContainer.gameObject.SetActive(false);
				store.popupTitle = Label(store.popupContainer.gameObject, "Title", "");
				store.popupDescription = Label(store.popupContainer.gameObject, "Description", "");
				store.popupButtons = Build.At(store.popupContainer.transform, "Buttons").transform;
				Button(store.popupContainer.gameObject, "Close", store, "ClosePopup");
				store.popupSpecificContainers = Build.At(store.popupContainer.transform, "Containers").transform;
				foreach (string name in grids)
				{
					GameObject c = Build.At(store.popupSpecificContainers, name);
					if (name == "ChatGrid")
						for (int i = 1; i <= 8; i++) Label(c, "chats/" + i, "");
					else if (name == "CardsGrid")
						foreach (string card in new[] { "Spade-A", "Heart-K", "Diamond-Q", "Club-J" }) Sprite(Build.At(c.transform, "Cards/" + card, typeof(UISprite)), "");
					else
						Build.At(c.transform, "Sprite", typeof(UISprite));
				}

				// the change-name popup (opened by the name-change pack, 0) and the emoji quantity popup
				store.changeNameContainer = Panel(go, "ChangeName");
				// The change-name popup also starts inactive.
				store.changeNameContainer.gameObject.SetActive(false);
				store.changeNameInput = Build.At(store.changeNameContainer.transform, "Input", typeof(UIInput)).GetComponent<UIInput>();
				UIInput nameInput = store.changeNameInput;
				// Submitting the name first asks the purchase behaviour to change it, then closes
				// the popup.
				nameInput.onSubmit.Add(new EventDelegate(() => { purchase.ChangeName(nameInput.value); store.CloseChangeName(); }));
				Button(store.changeNameContainer.gameObject, "Close", store, "CloseChangeName");

				purchase.EmojiPopup = Build.At(go.transform, "EmojiPopup", typeof(UIWidget));
				// The Quantity input also carries the PurchasePopUpControl that the Plus and Minus
				// buttons below call.
				purchase.emojiInpute = Build.At(purchase.EmojiPopup.transform, "Quantity", typeof(UIInput), typeof(PurchasePopUpControl)).GetComponent<UIInput>();
				PurchasePopUpControl quantity = purchase.emojiInpute.GetComponent<PurchasePopUpControl>();
				Button(purchase.EmojiPopup, "Plus", quantity, "Increase");
				Button(purchase.EmojiPopup, "Minus", quantity, "Decrease");
				UIInput emojiInput = purchase.emojiInpute;
				// Confirm passes the input object itself, not its text, to ConfirmBuying.
				Click(purchase.EmojiPopup, "Confirm", () => purchase.ConfirmBuying(emojiInput));
				GameObject emojiPopup = purchase.EmojiPopup;
				Click(emojiPopup, "Cancel", () => emojiPopup.SetActive(false));
				// Hidden only after all its children and handlers are in place.
				emojiPopup.SetActive(false);

				// the promo-code popup
				GameObject promo = Popup(go, "PromoPopup", typeof(PromoCode));
				// Redeem hands the UIInput itself to CheckAndActivatePromoCode.
				UIInput code = Build.At(promo.transform, "Code", typeof(UIInput)).GetComponent<UIInput>();
				Click(promo, "Redeem", () => promo.GetComponent<PromoCode>().CheckAndActivatePromoCode(code));
				Click(promo, "Close", () => promo.GetComponent<TweenAlpha>().Toggle());
				// The popup's Close button and the store's PromoButton both toggle the one
				// TweenAlpha; Toggle reverses its direction each call, so the popup alternates
				// between fading in and fading out.
				Click(go, "PromoButton", () => promo.GetComponent<TweenAlpha>().Toggle());

				Profile(mm);
				// The profile and popup parts come after the store, since Popups binds the main
				// menu's coins button to OpenStoreCoinsMenu.
				Popups(root, mm);
			}

			// a coin pack: its Buy button is NGUIStorePurchaseBehaviour.BuyIAP("k") (0: the rewarded video)
			static void Coins(GameObject grid, int k, NGUIStorePurchaseBehaviour purchase)
			{
				GameObject item = Build.Obj(grid.transform, "Coins " + k, typeof(OpenStorePopup));
				// For k = 0 the title is "Free coins" and the description is "Watch a video"; for
				// k = 3 they are "Coin pack 3" and "$9.99".
				item.GetComponent<OpenStorePopup>().title = k == 0 ? "Free coins" : "Coin pack " + k;
				item.GetComponent<OpenStorePopup>().description = k == 0 ? "Watch a video" : coins[k];
				Sprite(Build.At(item.transform, "Bg", typeof(UISprite)), "coins" + k);
				// The index is turned into a string once, so the lambda calls, for example,
				// BuyIAP("3").
				string id = k.ToString();
				// Click returns the Buy button, whose GameObject then gets the button sprite.
				Sprite(Click(item, "Buttons/Buy", () => purchase.BuyIAP(id)).gameObject, "Store-03");
				Label(item, "Buttons/Buy/price", coins[k]);
			}

			// an item "2Free i": Buttons/Free (buy), Buttons/Owned (use), Buttons/Active (in use)
			static void Item(GameObject grid, int g, int i, NGUIStoreBehaviour store, NGUIStorePurchaseBehaviour purchase)
			{
				string type = grids[g];
				GameObject item = Build.Obj(grid.transform, "2Free " + i, typeof(OpenStorePopup));
				// Grid 1, item 2 gets the title "Avatars 2"; "Emojis" has no "Grid" to strip, so
				// it stays "Emojis 2".
				item.GetComponent<OpenStorePopup>().title = type.Replace("Grid", "") + " " + i;
				item.GetComponent<OpenStorePopup>().description = prices[g][i] + "";
				// For grid 5 the sprite is the emoji's name. Otherwise it is a prefix plus i: g =
				// 1, i = 0 gives "avatar0"; g = 4, i = 1 gives "bless1"; cards get "-back", so g =
				// 2, i = 3 gives "Cards3-back".
				Sprite(Build.At(item.transform, "Bg", typeof(UISprite)), g == 5 ? emojis[i] : new[] { "", "avatar", "Cards", "pack", "bless", "", "chat" }[g] + i + (g == 2 ? "-back" : ""));
				Transform t = item.transform;
				// Packs (g = 3) go straight to MakeActive when bought, and every other grid calls
				// MakeOwned. The cast gives the conditional a delegate type, since the two lambdas
				// alone have none.
				UIButton free = Click(item, "Buttons/Free", g == 3 ? (EventDelegate.Callback)(() => purchase.MakeActive(t, type)) : () => purchase.MakeOwned(t, type));
				Sprite(free.gameObject, "Store-03");
				Label(item, "Buttons/Free/price", prices[g][i] + "");
				Label(item, "Buttons/Free/displayP", "").gameObject.SetActive(false);
				// Owned opens the change-name popup for packs, calls MakeActive for the other
				// grids, and has no handler for emojis.
				if (g == 3)
					Button(item, "Buttons/Owned", store, "OpenChangeName");
				else if (g != 5)
					Click(item, "Buttons/Owned", () => purchase.MakeActive(t, type));
				Label(item, "Buttons/Owned/Label", g == 3 ? "Change name" : "Use");
				Sprite(Build.At(t, "Buttons/Active", typeof(UISprite)), "Store-active");
				if (g == 3)
					Build.At(t, "Buttons/Active/Timer", typeof(UILabel), typeof(CountdownTimer)).GetComponent<UILabel>().enabled = false;
				if (g == 4)
					Label(item, "Buttons/Active/l_numOfGames", "");
				if (g == 5)
					store.consumCount[i] = Label(item, "Count", "");
				// Under Buttons the children were created as Free, Owned, Active, so hiding
				// children 1 and 2 leaves each item showing only its Free button.
				for (int b = 1; b < 3; b++) t.Find("Buttons").GetChild(b).gameObject.SetActive(false);
			}

			static void Profile(MenuManager mm)
			{
				NGUIProfileBehaviour profile = mm.ProfileMenu;
				GameObject go = profile.gameObject;
				profile.nameLabel = Label(go, "Name", "");
				profile.levelLabel = Label(go, "Level", "");
				profile.expBar = Build.At(go.transform, "Exp", typeof(UIProgressBar)).GetComponent<UIProgressBar>();
				profile.moneyLabel = Label(go, "Money", "");
				profile.gamesLabel = Label(go, "Games", "");
				profile.gamesWonLabel = Label(go, "GamesWon", "");
				profile.avatar = Build.At(go.transform, "Avatar", typeof(UISprite)).GetComponent<UISprite>();
				profile.rankSprite = Build.At(go.transform, "Rank", typeof(UISprite)).GetComponent<UISprite>();
				profile.premiumBadge = Build.At(go.transform, "Premium", typeof(UISprite));
				Sprite(profile.premiumBadge, "PremiumBadge");
				profile.changeNameButton = Button(go, "ChangeName", profile, "ChangeName").gameObject;
				profile.addFriendButton = Button(go, "AddFriend", profile, "AddFriend").gameObject;
				// The profile's Close button is bound to MenuManager.OpenProfileMenu.
				Button(go, "Close", mm, "OpenProfileMenu");
			}

			// the out-of-coins and new-user discount popups, and the main menu's coins button and discount banner
			static void Popups(GameObject root, MenuManager mm)
			{
				// The out-of-coins popup hangs off the scene root, not the store.
				GameObject outOfCoins = Popup(root, "OutOfCoins", typeof(NGUIOutOfCoinsBehaviour));
				Build.At(outOfCoins.transform, "Blur", typeof(UITexture));
				NGUIOutOfCoinsBehaviour ooc = outOfCoins.GetComponent<NGUIOutOfCoinsBehaviour>();
				// Each button's name is also the NGUIOutOfCoinsBehaviour method it calls.
				foreach (string m in new[] { "WatchVideo", "BuyCoins", "AskForHelp", "Hide" }) Button(outOfCoins, m, ooc, m);

				GameObject discount = Popup(root, "NewUserDiscount", typeof(NewUserDiscountManager));
				Banner(discount, "Banner");
				// Buy first fades the discount popup out, then opens the coin store.
				Click(discount, "Buy", () => { discount.GetComponent<TweenAlpha>().Toggle(); mm.OpenStoreCoinsMenu(); });
				Click(discount, "Close", () => discount.GetComponent<TweenAlpha>().Toggle());

				NGUIMainBehaviour main = (NGUIMainBehaviour)mm.MainMenu;
				Button(main.gameObject, "CoinsButton", mm, "OpenStoreCoinsMenu");
				// The empty path makes Button bind the banner object itself as the clickable.
				Button(Banner(main.gameObject, "DiscountBanner"), "", mm, "OpenStoreCoinsMenu");
			}

			// a banner tagged "discount" with the sale's countdown
			static GameObject Banner(GameObject parent, string name)
			{
				GameObject banner = Build.At(parent.transform, name, typeof(UISprite), typeof(SaleBanner), typeof(BoxCollider), typeof(UIButton));
				banner.tag = "discount";
				Sprite(banner, "Sale");
				Build.At(banner.transform, "Timer", typeof(UILabel), typeof(CountdownTimer)).GetComponent<UILabel>().enabled = false;
				return banner;
			}

			// a hidden panel that a TweenAlpha on it fades in and out
			static GameObject Popup(GameObject parent, string name, Type component)
			{
				// The extra component goes on the same object as the panel and tween, where
				// callers fetch it with GetComponent.
				GameObject go = Build.At(parent.transform, name, typeof(UIPanel), typeof(TweenAlpha), component);
				go.GetComponent<UIPanel>().alpha = 0;
				TweenAlpha tween = go.GetComponent<TweenAlpha>();
				tween.from = 0;
				tween.to = 1;
				// Each popup fades between alpha 0 and 1 over 0.2 seconds.
				tween.duration = 0.2f;
				tween.enabled = false;
				return go;
			}

			static UIPanel Panel(GameObject parent, string name)
			{
				return Build.At(parent.transform, name, typeof(UIPanel)).GetComponent<UIPanel>();
			}

			static UIButton Button(GameObject parent, string path, MonoBehaviour target, string method)
			{
				// A non-empty path uses the scene-wide builder; an empty one makes parent itself
				// the button, reusing or adding its collider and UIButton.
				if (path.Length > 0) return Scenes.Button(parent, path, target, method);
				Build.Get<BoxCollider>(parent);
				UIButton b = Build.Get<UIButton>(parent);
				b.onClick.Add(new EventDelegate(target, method));
				return b;
			}

			static void Sprite(GameObject go, string name)
			{
				Build.Get<UISprite>(go).spriteName = name;
			}
		}
	}
}
