/*
 * Runs a tabbed store screen made of NGUI grids under one scroll view, and keeps item prices,
 * button states, owned and active markers and pack timers in step with the money and store
 * managers. Each frame, Update compares the current money and the store manager's lastUpdate stamp
 * with cached copies, and on a change it rebuilds item states in a fixed order. SelectCurrentGrid
 * caches the grid and centering component that Update, PressNext and PressPrev read, so Reset must
 * select a tab before those run. Item lookups rely on child names whose second word is the item
 * index, such as "2Free 3" or "1Owned 3". Popups show a copy of the pressed item's Buttons subtree
 * and fade in and out with TweenAlpha.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NGUIStoreBehaviour : NGUIMenuBehaviour
{
	public GameObject scrollView;
	/// <summary>
	/// Indexed by the same tab index as the scroll view's children; SelectCurrentGrid turns on only
	/// the entry at that index, so both orders must match.
	/// </summary>
	public GameObject[] ButtonControlsSelection;
	/// <summary>
	/// Label i shows EmojisOwned[i], so EmojisOwned needs at least as many entries as there are
	/// labels.
	/// </summary>
	public UILabel[] consumCount;
	public UILabel moneyLabel;

	// Current Tab selection
	private GameObject currentGrid;
	private UIGrid grid;
	private UICenterOnChild centerOnChildComp;
	private UIScrollView mScrollView;

	public UIButton Next;
	public UIButton Prev;

	// Popup
	public float popupSpeed = 0.2f;
	public UIPanel popupContainer;
	public UILabel popupTitle;
	public UILabel popupDescription;
	public Transform popupButtons;
	public Transform popupSpecificContainers;

	// Chage name
	public UIPanel changeNameContainer;
	public UIInput changeNameInput;

	/// <summary>
	/// When its scrollChangeName flag is set, the next switch to tab 3 scrolls to that grid's
	/// fourth child, and then the flag is cleared.
	/// </summary>
	public NGUIProfileBehaviour bate5Behavior;

	/// <summary>
	/// Starting at -1000 makes the first Update refresh the money-dependent state, unless Money
	/// happens to equal -1000.
	/// </summary>
	private int lastMoney = -1000;
	/// <summary>
	/// Set one hour back so that the first Update rebuilds the grids whenever the store manager's
	/// lastUpdate is later than that.
	/// </summary>
	private DateTime lastStoreMgrUpdate = DateTime.Now.Subtract(new TimeSpan(1,0,0));

	/// <summary>
	/// Holds the real prices of items relabelled "Free", indexed by item number. A non-null array
	/// tells Update that labels must be restored, and the Remove methods set it back to null.
	/// </summary>
	private int[] avatarPrices;
	private int[] cardsPrices;

	/// <summary>
	/// A value of 0 or more makes Reset open that tab instead of currency, and it then goes back to
	/// -1 so it applies only once.
	/// </summary>
	public int customGridIndex = -1;
	
	void Awake()
	{
        // Goes through every item in every grid. A numeric label at Buttons/Free/price is hidden
        // and displayP shows a shorter form: 2500000 becomes "2.5m", and 750 stays "750". Items
        // with no price child or with non-numeric text are left unchanged.
        foreach (Transform grid in scrollView.transform)
        {
            foreach (Transform item in grid)
            {
                Transform free = item.Find("Buttons/Free/price");

                float toFloat;
                if (free != null && float.TryParse(free.GetComponent<UILabel>().text, out toFloat))
                {
                    // Find returns null when displayP is absent, so any item that has a numeric
                    // price label needs a displayP sibling.
                    UILabel displayP = item.Find("Buttons/Free/displayP").GetComponent<UILabel>();
                    displayP.gameObject.SetActive(true);
                    free.gameObject.SetActive(false);

                    if (toFloat >= 1e6)
                    {
                        displayP.text = toFloat / 1e6 + "m";
                    }
                    else
                    {
                        displayP.text = toFloat + "";
                    }
                }
            }
        }
		
		updateConsume ();
	}

	void updateConsume()
	{
		for(int i=0; i<consumCount.Length; i++)
		{
			consumCount[i].text = GlobalGameObject.game.storeManager.EmojisOwned[i].ToString();
		}
	}
	
	void Update()
	{
		// A money change only refreshes affordability, pack availability and the balance label;
		// grid contents stay as they are.
		if (GlobalGameObject.game.moneyManager.Money != lastMoney)
		{
			DisableUnavailableMoney();
			DisableUnavailablePacks();
			moneyLabel.text = GlobalGameObject.game.moneyManager.Money + "";
			lastMoney = GlobalGameObject.game.moneyManager.Money;
		}
		
		// The order matters. Items are reset, and prices hidden behind "Free" are restored before
		// ownership is applied and new free offers are made. The disable passes run last, so items
		// now labelled "Free" fail the numeric parse and keep the enabled state that MakeFree set.
		if (GlobalGameObject.game.storeManager.lastUpdate > lastStoreMgrUpdate)
		{
			ResetAllGrids();
			
			if (avatarPrices != null) RemoveFreeAvatars();
			if (cardsPrices != null) RemoveFreeCards();
			
			
			InitializeGridItems();
			
			if (GlobalGameObject.game.storeManager.FreeAvatar > 0) MakeFreeAvatars();
			if (GlobalGameObject.game.storeManager.FreeCards > 0) MakeFreeCards();
			
			DisableUnavailableMoney();
			DisableUnavailablePacks();
			ResetCountdownTimers();
			updateConsume();
			
			// Storing the stamp means the next rebuild waits for another store manager change.
			lastStoreMgrUpdate = GlobalGameObject.game.storeManager.lastUpdate;
		}

		print (centerOnChildComp.centeredObject.transform);
		print (grid.GetIndex(centerOnChildComp.centeredObject.transform));
		int m = grid.GetIndex(centerOnChildComp.centeredObject.transform) - 1;
		int p = grid.GetIndex(centerOnChildComp.centeredObject.transform) + 1;

	}
	
	private void MakeFreeAvatars()
	{
		// Passing true also collects buttons on inactive objects. The array gets half the button
		// count, which gives one slot per item when every item carries two buttons.
		UIButton[] dems = scrollView.transform.Find("AvatarsGrid").GetComponentsInChildren<UIButton>(true);
		this.avatarPrices = new int[dems.Length / 2];
		
		foreach(UIButton button in dems)
		{
			int price;
			// The item index is the second word of the button's grandparent name, so "2Free 4"
			// gives 4.
			int index = int.Parse(button.transform.parent.parent.name.Split(' ')[1]);

			if (button.name == "Free" && int.TryParse(button.transform.GetComponentsInChildren<UILabel>(true)[0].text, out price))
			{
				int[] tiers = GameConstants.avatarTiers;
				// A FreeAvatar value of 1 frees prices up to tiers[0], and 2 frees prices up to
				// tiers[1]; any other value frees nothing. With value 1, an item priced above
				// tiers[0] keeps its price.
				if((GlobalGameObject.game.storeManager.FreeAvatar == 1 && price <= tiers[0]) || 
				   (GlobalGameObject.game.storeManager.FreeAvatar == 2 && price <= tiers[1])) 
				{
					// The price is saved so RemoveFreeAvatars can put it back. The button is
					// enabled even if money is short, and the later money check skips it because
					// "Free" is not numeric.
					avatarPrices[index] = price;

					button.transform.GetComponentsInChildren<UILabel>(true)[0].text = "Free";
					button.isEnabled = true;
				}

			}
		}
		
	}
	
	private void MakeFreeCards()
	{
		// Works the same way as MakeFreeAvatars, but uses the cards grid, the FreeCards count and
		// cardsTiers.
		UIButton[] dems = scrollView.transform.Find("CardsGrid").GetComponentsInChildren<UIButton>(true);
		this.cardsPrices = new int[dems.Length / 2];
		foreach(UIButton button in dems)
		{
			int price;
			int index = int.Parse(button.transform.parent.parent.name.Split(' ')[1]);
			
			if (button.name == "Free" && int.TryParse(button.transform.GetComponentsInChildren<UILabel>(true)[0].text, out price))
			{
				
				int[] tiers = GameConstants.cardsTiers;
				if((GlobalGameObject.game.storeManager.FreeCards == 1 && price <= tiers[0]) || 
				   (GlobalGameObject.game.storeManager.FreeCards == 2 && price <= tiers[1])) 
				{
					
					cardsPrices[index] = price;
					
					button.transform.GetComponentsInChildren<UILabel>(true)[0].text = "Free";
					button.isEnabled = true;
				}
				
			}
		}
		
	}
	
	private void RemoveFreeAvatars()
	{
		UIButton[] dems = scrollView.transform.Find("AvatarsGrid").GetComponentsInChildren<UIButton>(true);

		foreach(UIButton button in dems)
		{
			int index = int.Parse(button.transform.parent.parent.name.Split(' ')[1]);
			// Only labels that still read "Free" get their saved price back. Setting the array to
			// null afterwards stops Update from calling this again until a new free offer is made.
			if (button.name == "Free" && button.transform.GetComponentsInChildren<UILabel>(true)[0].text == "Free")
			{
				button.transform.GetComponentsInChildren<UILabel>(true)[0].text = avatarPrices[index] + "";
			}
		}
		
		avatarPrices = null;
	}
	
	/// <summary>
	/// Works the same way as RemoveFreeAvatars, but restores from cardsPrices on the cards grid.
	/// </summary>
	private void RemoveFreeCards()
	{
		UIButton[] dems = scrollView.transform.Find("CardsGrid").GetComponentsInChildren<UIButton>(true);
		foreach(UIButton button in dems)
		{
			int index = int.Parse(button.transform.parent.parent.name.Split(' ')[1]);
			if (button.name == "Free" && button.transform.GetComponentsInChildren<UILabel>(true)[0].text == "Free")
			{
				button.transform.GetComponentsInChildren<UILabel>(true)[0].text = cardsPrices[index] + "";
			}
		}

		cardsPrices = null;
	}
	
	// grays unavailable menu items (due to insufficient money)
	private void DisableUnavailableMoney()
	{
		UIButton[] dems = scrollView.GetComponentsInChildren<UIButton>(true);
		foreach(UIButton button in dems)
		{
			int price;
			// Only "Free" buttons with a numeric label are affected. With price 500, money of 300
			// disables the button and money of 500 enables it.
			if (button.name == "Free" && int.TryParse(button.transform.GetComponentsInChildren<UILabel>(true)[0].text, out price))
			{
				button.isEnabled = price <= GlobalGameObject.game.moneyManager.Money;
			}
		}
	}
	
	private void DisableUnavailablePacks()
	{
		UIButton[] dems = scrollView.transform.Find("PacksGrid").GetComponentsInChildren<UIButton>(true);
		foreach(UIButton button in dems)
		{
			int index = int.Parse(button.transform.parent.parent.name.Split(' ')[1]);
			// This only disables buttons and never enables them; re-enabling comes from
			// DisableUnavailableMoney, which Update always runs just before.
			if (button.name == "Free" && !GlobalGameObject.game.storeManager.IsPackAvailable(index))
			{
				button.isEnabled = false;
			}
		}
	}
	
	private void ResetCountdownTimers()
	{
		CountdownTimer[] timers = scrollView.transform.Find("PacksGrid").GetComponentsInChildren<CountdownTimer>(true);
		
		Debug.Log ("Awake rest timers" + timers.Length);
		foreach(CountdownTimer timer in timers)
		{
			// The timer sits three levels below its item, so the item index comes from its
			// great-grandparent's name.
			int index = int.Parse(timer.transform.parent.parent.parent.name.Split(' ')[1]);
			
			// A null time means the pack has no running countdown, so the timer is stopped.
			DateTime? time = GlobalGameObject.game.storeManager.GetPackTimer(index);
			if (time != null)
			{
				Debug.Log("count to time = "+ time.Value);
				timer.StartCountdown(time.Value, true);
			}
			else
			{
				timer.Stop();
			}
		}
	}
	
	private void DisableAllScrollViewElements()
	{
		foreach(Transform child in scrollView.transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	private void DisableAllSelections()
	{
		foreach(GameObject child in ButtonControlsSelection)
		{
			child.SetActive(false);
		}
	}

	public void ShowCurrency()
	{
		SelectCurrentGrid(0);
	}

	public void ShowChat()
	{
		SelectCurrentGrid(6);
	}

	public void ShowCards()
	{
		SelectCurrentGrid(2);
	}
	
	public void ShowAvatars()
	{
		SelectCurrentGrid(1);
	}
	
	public void ShowPacks()
	{
		SelectCurrentGrid(3);
	}

	public void ShowBlessings()
	{
		SelectCurrentGrid(4);
	}

	public void ShowEmojis()
	{
		SelectCurrentGrid(5);
	}

	/// <summary>
	/// The Show methods map tabs to indices: 0 currency, 1 avatars, 2 cards, 3 packs, 4 blessings,
	/// 5 emojis, 6 chat. The scroll view's children must be in that order.
	/// </summary>
	private void SelectCurrentGrid(int index)
	{
		DisableAllScrollViewElements();
		DisableAllSelections();

		currentGrid = scrollView.transform.GetChild(index).gameObject;
		currentGrid.SetActive(true);
		ButtonControlsSelection[index].SetActive(true);

		// These cached references serve Update, PressNext and PressPrev until the next tab switch.
		grid = currentGrid.GetComponent<UIGrid>();
		centerOnChildComp = currentGrid.GetComponent<UICenterOnChild>();

		// mScrollView is assigned in Reset, so this method needs Reset to have run first.
		mScrollView.ResetPosition();

		grid.Reposition();

		// temporarily only for buyling new pack
		if (bate5Behavior.scrollChangeName) {
			if (index == 3) {
				StartCoroutine (DelayedScroll (centerOnChildComp, grid));
				bate5Behavior.scrollChangeName = false;
			}
		}
	}

	private IEnumerator DelayedScroll(UICenterOnChild coc, UIGrid g) {
		// Waiting for the end of the frame lets the Reposition done in SelectCurrentGrid take
		// effect before the view centers on the child at index 3.
		yield return new WaitForEndOfFrame();
		coc.CenterOn (g.GetChild (3));
	}
	
	private void ResetGrid(string name)
	{
		GameStoreManager storeManager = GlobalGameObject.game.storeManager;

		Transform grid = scrollView.transform.Find(name);
        
        // Each direct child of the named grid goes through MakeItemFree.
        for (int i = 0; i < grid.childCount; i++)
        {
            NGUIStorePurchaseBehaviour.MakeItemFree(grid.GetChild(i));
        }
	}
	
	private void ResetAllGrids()
	{
		// Only these five grids are reset; the currency and emoji grids are not touched.
		ResetGrid("ChatGrid");
		ResetGrid("CardsGrid");
		ResetGrid("AvatarsGrid");
		ResetGrid("PacksGrid");
		ResetGrid("BlessingsGrid");
	}
	
	private void InitializeGridItems()
	{


		GameStoreManager storeManager = GlobalGameObject.game.storeManager;
		
		Transform grid = scrollView.transform.Find("ChatGrid");


        // Owned items are found by their "2Free i" names and switched into the owned state.
        foreach (int i in storeManager.ChatOwned)
        {            
            NGUIStorePurchaseBehaviour.MakeItemOwned(grid.Find("2Free " + i));
            
        }


        grid = scrollView.transform.Find("CardsGrid");

        foreach (int i in storeManager.CardsOwned)
        {
            Debug.Log("Wee " + i);
            NGUIStorePurchaseBehaviour.MakeItemOwned(grid.Find("2Free " + i));
        }
        

        Debug.Log("beeeee " + storeManager.CardIndex);
		// If no item is named "1Owned" plus CardIndex, the selection falls back to the first owned
		// card, so CardsOwned must then be non-empty.
		if (grid.Find("1Owned " + storeManager.CardIndex) == null)
		{
			storeManager.CardIndex = storeManager.CardsOwned[0];
		}
		NGUIStorePurchaseBehaviour.MakeItemActive(grid.Find("1Owned " + storeManager.CardIndex));
		
		grid = scrollView.transform.Find("AvatarsGrid");

        foreach (int i in storeManager.AvatarsOwned)
        {
            NGUIStorePurchaseBehaviour.MakeItemOwned(grid.Find("2Free " + i));
        }

        NGUIStorePurchaseBehaviour.MakeItemActive(grid.Find("1Owned " + storeManager.AvatarIndex));

		grid = scrollView.transform.Find("BlessingsGrid");

        // Blessings are shown only when at least one is owned and BlessingIndex is non-zero. The
        // active item's l_numOfGames label shows the remaining match count.
        if (storeManager.BlessingsOwned.Count > 0 && storeManager.BlessingIndex != 0) {
    		foreach(int i in storeManager.BlessingsOwned)
    		{
    			Debug.Log("Owned blessings ID: " + i);
    			NGUIStorePurchaseBehaviour.MakeItemOwned(grid.Find("2Free " + i));

    		}


            Transform blessingActiveGrid = grid.Find("1Owned " + storeManager.BlessingIndex);
            UILabel remainingLabel = blessingActiveGrid.FindDeepChild("Active").Find("l_numOfGames").GetComponent<UILabel>();
            remainingLabel.text = GlobalGameObject.game.storeManager.RemaningBlessingMatches.ToString();

    		NGUIStorePurchaseBehaviour.MakeItemActive(grid.Find("1Owned " + storeManager.BlessingIndex));
        }


		grid = scrollView.transform.Find("PacksGrid");




        // Pack 0 is marked owned, and every other listed pack is marked active.
        foreach (int i in storeManager.PacksActive)
        {
            if (i == 0)
            {
                // free
                NGUIStorePurchaseBehaviour.MakeItemOwned(grid.Find("2Free " + i));
            }
            else
            {
                NGUIStorePurchaseBehaviour.MakeItemActive(grid.Find("2Free " + i));
            }
            
        }
	}

	// popup when pressing on menu item
	public void OpenPopup(bool isCurrency, Transform item, string title, string description, string[] chats = null, CountdownTimer packTimer = null) {
		// The name of the item's parent grid picks the matching child of popupSpecificContainers;
		// all the others are hidden.
		string gridName = item.parent.name;
		// The popup starts fully transparent and fades to 1 through the tween at the end of this
		// method.
		popupContainer.alpha = 0;
		popupContainer.gameObject.SetActive(true);

		popupDescription.text = description;
		popupTitle.text = title;


		for (int i = 0; i < popupSpecificContainers.childCount; i++)
		{
			popupSpecificContainers.GetChild (i).gameObject.SetActive (false);
		}

		Transform activeContiner = popupSpecificContainers.Find (gridName);
		activeContiner.gameObject.SetActive (true);

		// Sprite could be null for chat
		Transform sprite = activeContiner.FindDeepChild("Sprite");
		if (sprite != null && !isCurrency) sprite.GetComponent<UISprite> ().spriteName = item.FindDeepChild("Bg").GetComponent<UISprite> ().spriteName;

		// Buttons
		if (popupButtons.childCount > 0) Destroy (popupButtons.GetChild (0).gameObject);

		Transform buttons = (Transform) Instantiate (item.Find("Buttons"));
		
		buttons.parent = popupButtons;
		buttons.localPosition = Vector3.zero;
		buttons.localScale = Vector3.one;


		// The copy is restyled: currency items resize the Buy button, and other items resize and
		// move the Free button and its displayP label.
		if (isCurrency) {
			buttons.Find ("Buy").GetComponent<UISprite>().spriteName = "Store-04";
			buttons.Find ("Buy").GetComponent<UISprite>().MakePixelPerfect ();
			buttons.Find ("Buy").Find ("price").localPosition = new Vector3 (0, -22.4f, 0);
			buttons.Find ("Buy").Find ("price").GetComponent<UILabel>().fontSize = 38;
		} else {
			buttons.Find ("Free").GetComponent<UISprite>().spriteName = "Store-04";
			buttons.Find ("Free").GetComponent<UISprite>().MakePixelPerfect();
			buttons.Find ("Free").localPosition = new Vector3 (4, -54, 0);
			buttons.Find ("Free").Find ("displayP").localPosition = new Vector3 (0, -22.4f, 0);
			buttons.Find ("Free").Find ("displayP").GetComponent<UILabel>().fontSize = 57;
		}

		// The countdown is copied only when the source timer's label is enabled, and the copy
		// counts to the same target time.
		if (packTimer != null && packTimer.transform.GetComponent<UILabel> ().enabled == true) {

			buttons.Find ("Active").GetComponent<UISprite> ().MakePixelPerfect ();
			buttons.FindDeepChild ("Timer").GetComponent<UILabel> ().enabled = true;
			buttons.FindDeepChild ("Timer").GetComponent<UILabel> ().fontSize = 48;
			buttons.FindDeepChild ("Timer").GetComponent<CountdownTimer> ().StartCountdown (packTimer.countToTime, true);
		}

		UIButton activeBtn = buttons.GetComponentInChildren<UIButton> ();

		// The delegate removes itself from onClick when it runs, so it fires once for this copy.
		EventDelegate closeDelegate = null;
		closeDelegate = new EventDelegate (delegate() {
			activeBtn.onClick.Remove(closeDelegate);
		});

		if (activeBtn != null) {
			activeBtn.onClick.Add (closeDelegate);
		}

		// set data specific to what they clicked on
		switch (gridName) {
		case "ChatGrid":
				UILabel[] chatLabels = activeContiner.Find ("chats").GetComponentsInChildren<UILabel> ();
				// The chat index is the item name's second word, and the first eight labels get
				// that chat's values, so at least eight labels must exist.
				int index = int.Parse(item.name.Split(' ')[1]);
				for (int i = 0; i < 8; i++) {
					chatLabels [i].text = GameConstants.ChatValues (index, i);
				}
			break;
		case "CardsGrid":
				// The prefix before '-' in the item's Bg sprite is combined with each card
				// sprite's own name; a Bg of "X-Y" turns a sprite named "Z" into "X-Z".
				string activeSprite = item.FindDeepChild("Bg").GetComponent<UISprite> ().spriteName.Split ('-')[0];
				UISprite[] conatinedSprites = activeContiner.Find ("Cards").GetComponentsInChildren<UISprite> ();
				for (int i = 0; i < conatinedSprites.Length; i++) {
					conatinedSprites [i].spriteName = activeSprite + "-" + conatinedSprites [i].name;
				}
			break;
		}

		// open animation
		TweenAlpha.Begin(popupContainer.gameObject, popupSpeed, 1);
	}
	
	public void ClosePopup() {
		// The panel is deactivated only after the fade ends, and the callback removes itself so
		// repeated closes do not pile up handlers.
		TweenAlpha tweener = TweenAlpha.Begin(popupContainer.gameObject, popupSpeed, 0);
		EventDelegate d = null;
		d = new EventDelegate(() =>
		{
			popupContainer.gameObject.SetActive(false);
			tweener.RemoveOnFinished(d);
		});
		tweener.AddOnFinished(d);
	}

	public void OpenChangeName() {
		// The panel opens at once at full opacity with an empty input, and it is not faded in.
		changeNameContainer.alpha = 1;
		changeNameContainer.gameObject.SetActive (true);
		changeNameInput.value = string.Empty;
	}
	
	public void CloseChangeName() {
		TweenAlpha tweener = TweenAlpha.Begin(changeNameContainer.gameObject, popupSpeed, 0);
		EventDelegate d = null;
		d = new EventDelegate(() =>
		                      {
			changeNameContainer.gameObject.SetActive(false);
			tweener.RemoveOnFinished(d);
		});
		tweener.AddOnFinished(d);
	}


	public void GoToMainMenu()
	{
		menuManager.OpenMainMenu();
	}

	public  void PressNext()
	{	

		// Recentering first makes centeredObject match the current scroll position before the next
		// index is worked out.
		centerOnChildComp.Recenter();

		int cur;
		// Scene tags choose the step. In two-item mode with 10 children and index 6 centered, cur
		// is 8; 8 < 8 fails, 7 < 8 passes, so child 7 is centered. In the default mode the view
		// stops before the last child: with 10 children, index 8 never moves on to 9.
		if (GameObject.FindGameObjectWithTag ("scrollOneItem") != null) {
			Debug.LogError ("scroll one");
			cur = grid.GetIndex (centerOnChildComp.centeredObject.transform) + 1;
			if (cur < grid.GetChildList ().Count)
				centerOnChildComp.CenterOn (grid.GetChild (cur));

		} else if(GameObject.FindGameObjectWithTag ("scrollTowItems") != null) {
			Debug.LogError ("scroll two");
			cur = grid.GetIndex (centerOnChildComp.centeredObject.transform) + 2;
			if (cur < grid.GetChildList ().Count - 2)
				centerOnChildComp.CenterOn (grid.GetChild (cur));
			else if ((cur - 1) < grid.GetChildList ().Count - 2)
				centerOnChildComp.CenterOn (grid.GetChild (cur - 1));
			
		} else {
			cur = grid.GetIndex (centerOnChildComp.centeredObject.transform) + 1;
			if (cur < grid.GetChildList ().Count - 1)
				centerOnChildComp.CenterOn (grid.GetChild (cur));
			else {
				Debug.LogError ("else");
			}
		}
		
	}

	public  void PressPrev()
	{
		
		centerOnChildComp.Recenter();

		int cur;
		if (GameObject.FindGameObjectWithTag ("scrollOneItem") != null) {
			// In one-item mode the view can go back to index 0. In two-item mode it moves only
			// when the target is above 1, so index 3 stays put. The default mode stops at index 1.
			cur = grid.GetIndex (centerOnChildComp.centeredObject.transform) - 1;
			if (cur > -1)
				centerOnChildComp.CenterOn (grid.GetChild (cur));

		} else if(GameObject.FindGameObjectWithTag ("scrollTowItems") != null) {
			
			cur = grid.GetIndex (centerOnChildComp.centeredObject.transform) - 2;
			if (cur > 1)
				centerOnChildComp.CenterOn (grid.GetChild (cur));
			
		} else {
			cur = grid.GetIndex (centerOnChildComp.centeredObject.transform) - 1;
			if (cur > 0)
				centerOnChildComp.CenterOn (grid.GetChild (cur));
		}
	}
	
	protected override void Reset()
	{
		// The scroll view must be fetched before SelectCurrentGrid, which calls ResetPosition on
		// it. The grids are then rebuilt before a tab is shown.
		mScrollView = scrollView.GetComponent<UIScrollView> ();

		ResetAllGrids();
		InitializeGridItems();

		if (customGridIndex < 0) {
			ShowCurrency ();
		} else {
			SelectCurrentGrid (customGridIndex);
			customGridIndex = -1;
		}
	}
}
