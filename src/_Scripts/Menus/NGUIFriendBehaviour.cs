/*
 * Builds and keeps up to date the friend list popup. Show checks the menu lock and the data sync,
 * closes competing popups, fades the panel in and calls Redraw, which rebuilds one row per entry
 * in game.friNotiManager.friends. Redraw stores each row's online dot and invite button in lists
 * and in dictionaries keyed by friend id. The UpdateOnlineStatus loop and ForceUpdateOnlineStatus
 * use those collections to toggle the dots and to swap between the gift and invite buttons,
 * depending on whether the player is in a Photon room. Row buttons get closures that send gifts,
 * ask for help, remove friends or open profiles, and AddFriendWithCode sends friend requests by
 * short code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArabicSupport;
using I2.Loc;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using static GlobalGameObject;

public class NGUIFriendBehaviour : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; its alpha is the visibility test used by the refresh loop and by the
    /// friend-accept handler.
    /// </summary>
    private UIPanel panel;
    public UITweener FriendListTweener;
    public NGUISendGiftBehaviour sendGift;
    public MenuManager menuManager;
    public NGUINotificationBehaviour NotificatoionBehaviour;
    public NGUILeaderboardsBehaviour LeaderboardPopup;

    public UIPanel addFriendPanel;
    public UILabel myCode;
    public UILabel myCode2;

    /// <summary>
    /// The lists hold every dot and invite button for the bulk reset, and the dictionaries map
    /// friend id to the same objects; Redraw fills both together and the remove callback prunes
    /// both, because ForceUpdateOnlineStatus looks up inviteBtnsDict with keys taken from
    /// onlineDotsDict.
    /// </summary>
    private Dictionary<string, UISprite> onlineDotsDict = new Dictionary<string, UISprite>();
    private Dictionary<string, UIButton> inviteBtnsDict = new Dictionary<string, UIButton>();
    private List<UISprite> onlineDots = new List<UISprite>();
    private List<UIButton> inviteBtns = new List<UIButton>();
    public GameObject roomsMenu;
    /// <summary>
    /// Template row, deactivated in Awake; Redraw activates each clone, and its clean-up destroys
    /// only active children.
    /// </summary>
    public GameObject friendItem;

    private void Awake()
    {
        panel = GetComponent<UIPanel>();

        friendItem.SetActive(false);
    }

    private void Start()
    {
        // Subscribed once; when a friend accept arrives while the panel is visible, the list is
        // rebuilt with the options from the last Show call.
        game.api.OnFriendAccept += (a) =>
        {
            if (panel.alpha > 0)
            {
                Redraw(wasOnlineFirst, wasAskingForHelp);
            }
        };

        StartCoroutine(UpdateOnlineStatus());
    }

    /// <summary>
    /// Runs for the life of the behaviour; every 2.5 seconds it refreshes only while the panel has
    /// some alpha, so a hidden panel costs just the wait.
    /// </summary>
    private IEnumerator UpdateOnlineStatus()
    {
        while (true)
        {
            yield return new WaitForSeconds(2.5f);
            if (panel.alpha > 0)
            {
                ForceUpdateOnlineStatus();
            }
        }
    }

    /// <summary>
    /// Hides every dot and disables every invite button, then walks the ids. An online friend's dot
    /// is shown. Inside a room, the row's sibling "gift" is hidden and the invite is shown and sent
    /// EnableButton if the friend is online, or DisableButton if offline. Outside a room, the gift
    /// is shown and the invite hidden whatever the online state.
    /// </summary>
    public void ForceUpdateOnlineStatus()
    {
        foreach (UISprite sprite in onlineDots)
        {
            sprite.gameObject.SetActive(false);
        }

        foreach (UIButton btn in inviteBtns)
        {
            btn.isEnabled = false;
        }

        foreach (string id in onlineDotsDict.Keys)
        {
            Debug.Log("checking online firend stats " + onlineDots.Count + "  " + id + "  " + onlineDotsDict.Count);
            if (game.friNotiManager.onlineFriends.Contains(id))
            {
                onlineDotsDict[id].gameObject.SetActive(true);

                if (PhotonNetwork.inRoom)
                {
                    inviteBtnsDict[id].transform.parent.Find("gift").gameObject.SetActive(false);
                    inviteBtnsDict[id].gameObject.SetActive(true);
                    inviteBtnsDict[id].gameObject.SendMessage("EnableButton");
                }
                else
                {
                    inviteBtnsDict[id].transform.parent.Find("gift").gameObject.SetActive(true);
                    inviteBtnsDict[id].gameObject.SetActive(false);
                }
            }
            else
            {
                if (PhotonNetwork.inRoom)
                {
                    inviteBtnsDict[id].transform.parent.Find("gift").gameObject.SetActive(false);
                    inviteBtnsDict[id].gameObject.SetActive(true);
                    inviteBtnsDict[id].gameObject.SendMessage("DisableButton");
                }
                else
                {
                    inviteBtnsDict[id].transform.parent.Find("gift").gameObject.SetActive(true);
                    inviteBtnsDict[id].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Options from the last Show call, reused by the friend-accept handler so that a rebuild keeps
    /// the same ordering and button mode.
    /// </summary>
    private bool wasOnlineFirst = false;
    private bool wasAskingForHelp = false;

    /// <summary>
    /// Takes the menu lock first; CanChangeMenu is invoked after MenuToggleInterval to release it,
    /// even when the sync check below returns early.
    /// </summary>
    public void Show(bool onlineFirst = false, bool askingForHelp = false)
    {
        if (!menuManager.ReadyToChange)
        {
            return;
        }

        menuManager.ReadyToChange = false;
        menuManager.Invoke("CanChangeMenu", menuManager.MenuToggleInterval);

        wasOnlineFirst = onlineFirst;
        wasAskingForHelp = askingForHelp;

        // Refuses when data is not refreshed, or when there are friend ids but no friend list,
        // which Redraw would iterate; no ids with a null list is allowed, because Redraw returns
        // before reading friends.
        if (!game.dataRefreshed
            || (game.friNotiManager.friendIds.Count != 0 && game.friNotiManager.friends == null))
        {
            game.ShowMessage("Couldn't sync friends from server, Make sure you have an internet connection");
            return;
        }

        myCode.text = game.shortCode;

        // The two branches differ only in closing a fully visible current popup first; if that
        // popup is mid-fade, with alpha between 0 and 1, neither branch runs and the friend list
        // is not shown.
        if (menuManager.CurrentPopup.GetComponent<UIPanel>().alpha == 1)
        {
            menuManager.CurrentPopup.Close();
            NotificatoionBehaviour.CloseNofiticationMenu();
            LeaderboardPopup.Hide();
            if (FriendListTweener != null)
            {
                // With a tweener, alpha jumps to 1 at once (duration 0) and the tweener plays the
                // motion; without one, a 0.15 second fade is used.
                TweenAlpha.Begin(gameObject, 0f, 1f);
                FriendListTweener.Toggle();
                Redraw(onlineFirst, askingForHelp);
            }
            else
            {
                TweenAlpha.Begin(gameObject, 0.15f, 1);
                Redraw(onlineFirst, askingForHelp);
            }
        }
        else if (menuManager.CurrentPopup.GetComponent<UIPanel>().alpha == 0)
        {
            NotificatoionBehaviour.CloseNofiticationMenu();
            LeaderboardPopup.Hide();

            if (FriendListTweener != null)
            {
                TweenAlpha.Begin(gameObject, 0f, 1f);
                FriendListTweener.Toggle();
                Redraw(onlineFirst, askingForHelp);
            }
            else
            {
                TweenAlpha.Begin(gameObject, 0.15f, 1);
                Redraw(onlineFirst, askingForHelp);
            }
        }
    }

    public void Hide()
    {
        // Already hidden: returns without taking the menu lock.
        if (gameObject.GetComponent<UIPanel>().alpha == 0)
        {
            return;
        }

        if (!menuManager.ReadyToChange)
        {
            return;
        }

        menuManager.ReadyToChange = false;
        menuManager.Invoke("CanChangeMenu", menuManager.MenuToggleInterval);

        // The slide plays first and alpha drops to 0 only when it finishes; the delegate captures
        // its own variable so it can remove itself, and later toggles do not run it again.
        if (FriendListTweener != null)
        {
            FriendListTweener.Toggle();
            EventDelegate del = null;
            del = new EventDelegate(() =>
            {
                TweenAlpha.Begin(gameObject, 0f, 0f);
                FriendListTweener.RemoveOnFinished(del);
            });
            FriendListTweener.AddOnFinished(del);
        }
        else
        {
            TweenAlpha.Begin(gameObject, 0.15f, 0);
        }
    }

    private void Redraw(bool onlineFirst = false, bool askingForHelp = false)
    {

        // Cleared before the rows they point to are destroyed below.
        onlineDots.Clear();
        onlineDotsDict.Clear();
        inviteBtns.Clear();
        inviteBtnsDict.Clear();

        //Add transform for the desired parent object
        UIGrid grid = transform.Find("BG/Tween/Sprite/Scroller/Scroll View/Friends").GetComponent<UIGrid>();
        //remove all child object in parent
        foreach (Transform child in grid.transform)
        {
            // Only active children are destroyed, so the inactive template survives; Destroy takes
            // effect at the end of the frame.
            if (child.gameObject.activeInHierarchy)
                UnityEngine.Object.Destroy(child.gameObject);
        }

        // No friend ids: the grid and all four collections stay empty.
        if (game.friNotiManager.friendIds.Count == 0)
        {
            return;
        }

        List<NGuiFriend> friends = game.friNotiManager.friends;
        foreach (NGuiFriend f in friends)
        {
            Transform cur = NGUITools.AddChild(grid.gameObject, friendItem).transform;
            cur.gameObject.SetActive(true);
            UILabel label = cur.Find("FriendID").GetComponent<UILabel>();
            label.text = f.shortCode;
            label = cur.Find("labels").Find("Name").GetComponent<UILabel>();
            label.text = f.userName;
            label = cur.Find("labels").Find("Description").GetComponent<UILabel>();
            label.text = "LVL. " + f.level;
            cur.Find("s_PremUser").gameObject.SetActive(f.isPremium);

            Transform avatarT = cur.FindDeepChild("avatar");
            avatarT.GetComponent<UISprite>().spriteName = "avatar" + f.avatarIndex;
            AddProfileListener(avatarT.GetComponent<UIButton>(), f.id);

            // The row starts named after the user; with onlineFirst, online rows get "0-" and
            // offline rows "1-", so "0-Sam" sorts ahead of "1-Alex" in name order.
            cur.name = f.userName;

            // Ask-for-help mode: under Buttons only the child named "ask" stays active and gets a
            // listener; the gift and remove listeners are not attached.
            if (askingForHelp)
            {
                Transform btns = cur.FindDeepChild("Buttons");
                for (int i = 0; i < btns.childCount; i++)
                {
                    Transform child = btns.GetChild(i);
                    if (child.name == "ask")
                    {
                        child.gameObject.SetActive(true);
                        AddAskListener(child.GetComponent<UIButton>(), f.id);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                AddGiftListener(cur.FindDeepChild("gift").GetComponent<UIButton>(), f.id, f.userName, f.avatarIndex);
                AddRemoveListener(cur.FindDeepChild("remove").GetComponent<UIButton>(), cur, grid, f);
            }
            UISprite onlineDot = cur.FindDeepChild("online").GetComponent<UISprite>();
            onlineDots.Add(onlineDot);
            // Dictionary.Add throws ArgumentException if the friend list holds the same id twice.
            onlineDotsDict.Add(f.id, onlineDot);

            UIButton invBtn = cur.FindDeepChild("invite").GetComponent<UIButton>();
            inviteBtns.Add(invBtn);
            inviteBtnsDict.Add(f.id, invBtn);

            if (game.friNotiManager.onlineFriends.Contains(f.id))
            {
                onlineDot.gameObject.SetActive(true);
                if (!PhotonNetwork.inRoom)
                {
                    invBtn.gameObject.SetActive(false);
                    invBtn.transform.parent.Find("gift").gameObject.SetActive(true);
                }
                else
                {
                    invBtn.gameObject.SetActive(true);
                    invBtn.transform.parent.Find("gift").gameObject.SetActive(false);
                    invBtn.gameObject.SendMessage("EnableButton");
                }
                if (onlineFirst)
                {
                    cur.name = "0-" + cur.name;
                }
            }
            else
            {
                if (!PhotonNetwork.inRoom)
                {
                    invBtn.gameObject.SetActive(false);
                    invBtn.transform.parent.Find("gift").gameObject.SetActive(true);
                }
                else
                {
                    invBtn.gameObject.SetActive(true);
                    invBtn.transform.parent.Find("gift").gameObject.SetActive(false);
                    invBtn.gameObject.SendMessage("DisableButton");
                }
                if (onlineFirst)
                {
                    cur.name = "1-" + cur.name;
                }
            }
        }
        // Re-enabling the UIGrid has it lay out the new rows on its next update.
        grid.enabled = true;
    }

    void AddGiftListener(UIButton btn, string id, string userName, int avatar)
    {
        btn.onClick.Add(new EventDelegate(delegate
        {
            sendGift.ShowSendGiftMenu(id, userName, avatar);
        }));
    }
    
    /// <summary>
    /// Asks for confirmation, passing two Arabic button labels, then calls the server. Only a reply
    /// without error removes the friend from the manager, both collection pairs and the grid; a
    /// failed call leaves the row and shows a message.
    /// </summary>
    void AddRemoveListener(UIButton btn, Transform container, UIGrid grid, NGuiFriend fri)
    {
        btn.onClick.Add(new EventDelegate(delegate
        {
            game.PromptForConfirmation(conf => {
                if (conf)
                {
                    NetworkLoadingBehaviour.Instance.StartLoading(false);
                    game.api.RemoveFriend(fri.id, delegate(BeloteAPI.UserDataResponse response) {
                        NetworkLoadingBehaviour.Instance.EndLoading();
                        if (response.error == null) {
                            game.friNotiManager.RemoveFriend(fri.id);
                            onlineDots.Remove(onlineDotsDict[fri.id]);
                            onlineDotsDict.Remove(fri.id);
                            inviteBtns.Remove(inviteBtnsDict[fri.id]);
                            inviteBtnsDict.Remove(fri.id);
                            Destroy (container.gameObject);
                            // Re-enabling the grid lays out the remaining rows again, closing the
                            // gap left by the destroyed one.
                            grid.enabled = true;
                        } else {
                            game.ShowMessage("Error removing friend");
                        }
                    });
                }
            }, null, "تأكيد", "إلغاء");
        }));
    }

    /// <summary>
    /// On error code 9 it shows the blocked-requests text and on any other error a generic message.
    /// On success it prefixes the row's name (two levels above the button) with "9", so "Sam"
    /// becomes "9Sam", and repositions the grid.
    /// </summary>
    void AddAskListener(UIButton btn, string id)
    {
        btn.onClick.Add(new EventDelegate(delegate
        {
            NetworkLoadingBehaviour.Instance.StartLoading(false);
            game.api.AskForHelp(id, error =>
            {
                NetworkLoadingBehaviour.Instance.EndLoading();
                if (error != null)
                {
                    if (error.code == 9)
                    {
                        game.ShowMessage(ArabicFixer.Fix("User Blocked Gift Requests"));
                    }
                    else
                    {
                        game.ShowMessage("Error: failed to ask for help, please check you internet connection");
                    }
                }
                else
                {
                    btn.transform.parent.parent.name = "9" + btn.transform.parent.parent.name;
                    //Repositioning
                    btn.transform.parent.parent.parent.GetComponent<UIGrid>().Reposition();
                }
            });
        }));
    }

    /// <summary>
    /// Hide is subject to the menu lock and may return early, but the profile opens either way.
    /// </summary>
    void AddProfileListener(UIButton btn, string id)
    {
        btn.onClick.Add(new EventDelegate(delegate
        {
            Hide();
            menuManager.OpenUserProfile(id);
        }));
    }

    /// <summary>
    /// The code is lowercased before sending, so "AbC12" goes out as "abc12". Error codes 7, 8 and
    /// 10 map to localized messages passed through ArabicFixer; any other code shows a generic
    /// text.
    /// </summary>
    public void AddFriendWithCode(string code)
    {
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        game.api.AddFriendByCode(code.ToLower(), delegate(BeloteAPI.BeloteAPIError error)
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (error != null)
            {
                if (error.code == 7)
                {
                    game.ShowMessage(ArabicFixer.Fix(LocalizationManager.GetTermTranslation("Friend already added")));
                }
                else if (error.code == 8)
                {
                    game.ShowMessage(ArabicFixer.Fix(LocalizationManager.GetTermTranslation("User not found")));
                }
                else if (error.code == 10)
                {
                    game.ShowMessage(ArabicFixer.Fix(LocalizationManager.GetTermTranslation("User Blocked Friend Requests")));
                }
                else
                {
                    game.ShowMessage("Error adding friend");
                }
            }
            else
            {
                game.ShowMessage("Friend request sent");
            }
        });
    }
}
