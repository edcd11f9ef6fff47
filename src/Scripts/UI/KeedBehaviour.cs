/*
 * Runs a panel that lists up to eight recorded tricks as rows of card toggles, lets the caller
 * pick two cards and submits them to the network controller's CheatChecker. Open rebuilds the rows
 * from GameNetworkController trickRecords by cloning a hidden template. It keeps each row's
 * seat-to-card map in cardList and wires every toggle to a listener that updates trickSelection.
 * After the first pick, only unchecked toggles at that pick's seat stay enabled; after the second,
 * every unchecked toggle is disabled. Kayedha orders the two picks by trick index before calling
 * CheatChecker, and Close fades the panel.
 */
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;
using UnityEngine;

public class KeedBehaviour : MonoBehaviour {

    UIPanel panel;
    UIScrollView scrollView;
    UITable table;
    GameObject template;

    float keedCheckTimer;
    float keedCheckLimit = 15;
    /// <summary>
    /// Stored by Open and passed unchanged to CheatChecker.
    /// </summary>
    int cheatType;

    /// <summary>
    /// Holds at most two picks, because the listener adds only while Count is below 2.
    /// </summary>
    List<TrickSelection> trickSelection = new List<TrickSelection>();
	/// <summary>
	/// One dictionary per built row, keyed by lowercased seat name and pointing at that seat's card
	/// object.
	/// </summary>
	List< Dictionary<string,GameObject> > cardList = new List<Dictionary<string,GameObject>>();

	struct TrickSelection
	{
		/// <summary>
		/// trickIndex is a zero-based index into trickRecords. cardIndex is the position in that
		/// trick's cardRecords.
		/// </summary>
		public int trickIndex;
		public int cardIndex;
		public TrickSelection(int trickIndex,int cardIndex)
		{
			this.trickIndex = trickIndex;
			this.cardIndex = cardIndex;
		}
	}

    void Awake()
	{
		panel = GetComponent<UIPanel> ();
		scrollView = panel.GetComponentInChildren<UIScrollView> ();
		table = scrollView.GetComponentInChildren<UITable> ();
		// The table's first child is the template. Keeping it inactive hides it and also spares it
		// from Open's cleanup, which destroys only active children.
		template = table.transform.GetChild (0).gameObject;
        template.SetActive(false);
	}

    public void Open(int type,int callerId)
    {
        scrollView.ResetPosition();
        
        // cheatType, the caller id and the current trickRecords decide what the panel shows;
        // earlier picks and rows are cleared first.
        cheatType = type;
        TweenAlpha.Begin(gameObject, 0.15f, 1);

        trickSelection.Clear();
		cardList.Clear();

        foreach (Transform t in table.transform)
        {
            if (t.gameObject.activeInHierarchy)
            {
                // Destroy takes effect at the end of the frame, so the old rows are still children
                // while new ones are added. Reposition waits two end-of-frame points before laying
                // the table out.
                Destroy(t.gameObject);
            }
        }

		// index is the one-based row number, and any trick past the eighth is skipped.
		int index = 1;

		foreach (TrickRecord trick in GameNetworkController.networkInstance.trickRecords)
		{
            if (index > 8)
            {
                break;
            }
			cardList.Add (new Dictionary<string, GameObject>());

			Transform t = NGUITools.AddChild(table.gameObject, template).transform;

			t.gameObject.SetActive (true);
			// Names swap each pair of neighbours: row 1 becomes "2item", row 2 "1item", row 3
			// "4item", row 4 "3item".
			t.name = ((index % 2 == 0 ? index - 1 : index + 1) + "item");

			t.Find ("Bg/Title").GetComponent<UILabel> ().text = ArabicFixer.Fix(" صكه " + index,false,true);

			// Seats with no card in this trick are left in this list and hidden after the loop;
			// for example, a trick with three records hides one seat.
			List<string> positionsLeft = new List<string> (new string[]{"east","west","south","north"});

			int cardIndex = 0;
			foreach (TrickRecord.CardRecord record in trick.cardRecords)
			{
                // The seat string, e.g. "west" for WEST, must match a child name under "Bg" for
                // the Find and the dictionary key to work. A trick with two records for the same
                // seat would throw on Add.
                string pos = GameNetworkController.networkInstance.pcCards[record.player].handCardPosition.ToString().ToLower();
                
				positionsLeft.Remove(pos);
				Transform cardTransform = t.Find("Bg/" + pos);
				
				cardList[cardList.Count - 1].Add(pos,cardTransform.gameObject);
				cardTransform.GetComponent<UISprite>().spriteName = record.card.def.GetSpriteName();

				UIToggle t1 = cardTransform.GetComponent<UIToggle>();

				if (t1)
                {
                    // index - 1 turns the row number back into the zero-based trickRecords index.
                    // cardIndex still advances for cards without a toggle.
                    AddToggleListener(t1, index - 1, cardIndex);
				}
                cardIndex ++;
            }

            foreach (string s in positionsLeft)
			{
				t.Find("Bg/" + s).gameObject.SetActive(false);
			}

			index ++;
		}

        StartCoroutine(Reposition());
		
        // Only the caller gets the submit button and sets keedPanelIsOpen. Every other viewer sees
        // the east and west toggles disabled, greyed and unchecked.
        if (PhotonNetwork.player.ID == callerId)
        {
            GameNetworkController.networkInstance.keedSubmit.SetActive(true);
            GameNetworkController.networkInstance.keedPanelIsOpen = true;
        }
        else
        {
            foreach (Dictionary<string, GameObject> dict in cardList)
            {
                if (dict.ContainsKey("east"))
                {
                    UIToggle x = dict["east"].GetComponent<UIToggle>();
                    x.enabled = false;
                    x.transform.Find("checkbox").GetComponent<UISprite>().color = Color.gray;
                    x.transform.Find("checkmark").gameObject.SetActive(false);

                }
                if (dict.ContainsKey("west"))
                {
                    UIToggle x = dict["west"].GetComponent<UIToggle>();
                    x.enabled = false;
                    x.transform.Find("checkbox").GetComponent<UISprite>().color = Color.gray;
                    x.transform.Find("checkmark").gameObject.SetActive(false);
                }
            }
		}
    }

    IEnumerator Reposition()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // The table is enabled only here, two end-of-frame points after the rows were built.
        table.enabled = true;
        table.Reposition();
    }

    /// <summary>
    /// The lambda captures the row's trick and card indexes, so each toggle reports its own card.
    /// </summary>
    void AddToggleListener(UIToggle toggle, int trickIndex, int cardIndex)
    {
        toggle.onChange.Add(new EventDelegate(() =>
        {
            if (toggle.value)
            {
                if (trickSelection.Count < 2)
                {
                    trickSelection.Add(new TrickSelection(trickIndex, cardIndex));

                    // The first pick disables every seat and then re-enables its own seat. A
                    // second pick can only come from that seat, so disabling it leaves every
                    // unchecked toggle disabled.
                    if (trickSelection.Count == 1)
                    {
                        SetPositionToggl("east", false);
                        SetPositionToggl("west", false);
                        SetPositionToggl("north", false);
                        SetPositionToggl("south", false);

                        SetPositionToggl(
                            GameNetworkController.networkInstance.pcCards[GameNetworkController.networkInstance.trickRecords[trickIndex].cardRecords[cardIndex].player].handCardPosition.ToString().ToLower(), true);
                    }
                    else
                    {
                        SetPositionToggl(
                            GameNetworkController.networkInstance.pcCards[GameNetworkController.networkInstance.trickRecords[trickIndex].cardRecords[cardIndex].player].handCardPosition.ToString().ToLower(), false);
                    }
                }
            }
            else
            {
                // Unchecking removes the first pick with the same trick index, whichever card of
                // that trick it was.
                for (int i = 0; i < trickSelection.Count; i++)
                {
                    if (trickSelection[i].trickIndex == trickIndex)
                    {
                        trickSelection.RemoveAt(i);
                        break;
                    }
                }

                // With one pick left, the seat of the card just unchecked is re-enabled; with none
                // left, all four seats are re-enabled.
                if (trickSelection.Count == 1)
                {
                    SetPositionToggl(
                        GameNetworkController.networkInstance.pcCards[GameNetworkController.networkInstance.trickRecords[trickIndex].cardRecords[cardIndex].player].handCardPosition.ToString().ToLower(), true);
                }
                else if (trickSelection.Count == 0)
                {
                    SetPositionToggl("east", true);
                    SetPositionToggl("west", true);
                    SetPositionToggl("north", true);
                    SetPositionToggl("south", true);
                }
            }
        }));
    }
    
	/// <summary>
	/// Only unchecked toggles change, so chosen cards stay clickable and can still be unchecked.
	/// </summary>
	private void SetPositionToggl(string pos, bool active)
	{
        foreach (Dictionary<string,GameObject> dict in cardList)
        {
            if (dict.ContainsKey(pos))
            {
                UIToggle t = dict[pos].GetComponent<UIToggle>();
                if (t && !t.value)
                {
                    t.enabled = active;
                    t.transform.Find("checkbox").GetComponent<UISprite>().color = active ? Color.white : Color.gray;
                }
            }
        }

    }

    /// <summary>
    /// Requires two picks. The pick from the earlier trick becomes "even" and the later one "odd",
    /// whatever order they were chosen in. For example, picks on trick 5 then trick 2 give a lowest
    /// index of 2, so selection[1] becomes even. When both picks share a trick, the first pick is
    /// even.
    /// </summary>
    public void Kayedha()
    {
        if (trickSelection.Count < 2)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("يجب ان تختار كرتان"));
            return;
        }

        // 10 is above any index a pick can have, since rows stop at eight (indexes 0 to 7).
        int lowestTrickIndex = 10;

		foreach(TrickSelection selection in trickSelection)
		{
			if (selection.trickIndex < lowestTrickIndex)
				lowestTrickIndex = selection.trickIndex;
		}

        TrickRecord evenTrickRecord;
        TrickRecord oddTrickRecord;
        TrickRecord.CardRecord evenCardRecord;
        TrickRecord.CardRecord oddCardRecord;

		if (trickSelection [0].trickIndex == lowestTrickIndex) {
            evenTrickRecord = GameNetworkController.networkInstance.trickRecords[trickSelection[0].trickIndex];
            evenCardRecord = evenTrickRecord.cardRecords[trickSelection [0].cardIndex];
			
            oddTrickRecord = GameNetworkController.networkInstance.trickRecords[trickSelection[1].trickIndex];
            oddCardRecord = oddTrickRecord.cardRecords[trickSelection [1].cardIndex];
		} else {
            evenTrickRecord = GameNetworkController.networkInstance.trickRecords[trickSelection[1].trickIndex];
            evenCardRecord = evenTrickRecord.cardRecords[trickSelection[1].cardIndex];
			
            oddTrickRecord = GameNetworkController.networkInstance.trickRecords[trickSelection[0].trickIndex];
            oddCardRecord = oddTrickRecord.cardRecords[trickSelection[0].cardIndex];
        }

        // Passes both tricks' round colours, both cards, the even card's player, and the even
        // trick's winner and card records.
        GameNetworkController.networkInstance.CheatChecker(cheatType, evenTrickRecord.roundColor, oddTrickRecord.roundColor,
                                                           evenCardRecord.card, oddCardRecord.card, evenCardRecord.player,
                                                           evenTrickRecord.trickWinnerPlayer, evenTrickRecord.cardRecords);
    }

    /// <summary>
    /// Fades the panel out and resets the scroll. If the "p_KeedPopup" child is visible, it is also
    /// animated closed.
    /// </summary>
    public void Close()
    {
        TweenAlpha.Begin(gameObject, 0.15f, 0);
        scrollView.ResetPosition();
        
        if (transform.Find("p_KeedPopup").GetComponent<UIPanel>().alpha > 0)
        {
            GetComponentInChildren<UI_popupAnimControl>().AnimateClose(null, transform.Find("p_KeedPopup").GetComponent<UIPanel>(), false);
        }
    }
}
