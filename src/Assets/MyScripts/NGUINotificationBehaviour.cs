/*
 * Shows incoming social push messages as timed popups and builds the list in the notification
 * menu. Start subscribes two handlers to API events. Friend, gift and help messages go into a
 * de-duplicated notification queue, and game invites and refusals go into a separate invite queue.
 * Update drains the invite queue first and shows one popup per time slot. It records the item
 * taken from the invite queue in currentServedInvite, which Accept, Reject and RejectInGame then
 * act on. The menu side rebuilds its rows from friNotiManager.Notifications each time the menu
 * opens, and clears them through the API.
 */
using ArabicSupport;
using I2.Loc;
using JsonOrg;
using KiiCorp.Cloud.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Relies on the GlobalGameObject.game singleton for the API, money, friends and messages, so Start
/// must run after that object exists.
/// </summary>
public class NGUINotificationBehaviour : MonoBehaviour
{
    public UIPanel notificationMenu;
    public UITweener notifciationMenuTweener;
    public RoomsManager roomsMenu;
    public NGUIFriendBehaviour friendBehaviour;
    public NGUILeaderboardsBehaviour LeaderboardPopup;
    public UIPanel notificationPopup;
    public UIPanel invitePopup;
    /// <summary>
    /// Holds parsed non-invite notifications waiting to be shown, in arrival order.
    /// </summary>
    private Queue<NGuiNotification> notificationQueue = new Queue<NGuiNotification>();
    /// <summary>
    /// Holds invites and refusals, which Update serves before anything in notificationQueue.
    /// </summary>
    private Queue<NGuiNotification> inviteQueue = new Queue<NGuiNotification>();
    /// <summary>
    /// Start of the current popup slot; Update compares the elapsed time against notificationTime
    /// or inviteTime.
    /// </summary>
    private DateTime lastPopupTime = DateTime.Now;
    /// <summary>
    /// Seconds a non-invite popup keeps its slot before the next item may replace it.
    /// </summary>
    public float notificationTime = 10;
    /// <summary>
    /// Seconds an invite keeps its slot, during which a second queued invite has to wait.
    /// </summary>
    public float inviteTime = 30;
    public float fadeTime = 0.15f;
    public MenuManager menuManager;
    /// <summary>
    /// Row template that RedrawNotifications clones for each notification.
    /// </summary>
    public GameObject notificationItem;

    private void Awake()
    {
        // The template stays inactive, so RedrawNotifications can tell it apart from clones and
        // destroys only active children.
        notificationItem.SetActive(false);
    }

    private void Start()
    {
        // Four social events share HandleNotification and three invite events share HandleInvite,
        // so every message arrives as a PushToUserMessage carrying a JSON string.
        GlobalGameObject.game.api.OnFriendAccept += HandleNotification;
        GlobalGameObject.game.api.OnReceivedGift += HandleNotification;
        GlobalGameObject.game.api.OnFriendRequest += HandleNotification;
        GlobalGameObject.game.api.OnAskedForHelp += HandleNotification;
        GlobalGameObject.game.api.OnGameInvite += HandleInvite;
        GlobalGameObject.game.api.OnGameRefuse += HandleInvite;
        GlobalGameObject.game.api.OnGameRefuseInGame += HandleInvite;
    }

    private void HandleNotification(PushToUserMessage message)
    {
        SoundManager.PlaySFX("Notification");
        // The real payload is a JSON string stored under "stringifiedData" inside the push
        // message, so it is parsed a second time here.
        JsonObject data = new JsonObject(message.ToJson().GetString("stringifiedData"));
        NGuiNotification noti = UnityConstants.ConvertJsonObjectToNGuiNotification(data);
        // Duplicates are found by comparing the serialized JSON of each queued item with the new
        // one, so an identical message already shown and dequeued is accepted again.
        foreach (NGuiNotification item in notificationQueue)
        {
            if (UnityConstants.ConvertNGuiNotificationToJsonObject(item).ToString() == UnityConstants.ConvertNGuiNotificationToJsonObject(noti).ToString())
            {
                return;
            }
        }

        notificationQueue.Enqueue(noti);
    }

    private void HandleInvite(PushToUserMessage message)
    {
        SoundManager.PlaySFX("Invitation");
        JsonObject data = new JsonObject(message.ToJson().GetString("stringifiedData"));
        NGuiNotification noti = UnityConstants.ConvertJsonObjectToNGuiNotification(data);
        // Invites are not de-duplicated, so two identical invites are served one after another.
        inviteQueue.Enqueue(noti);
    }

    /// <summary>
    /// Non-null only while the popup slot belongs to an invite-queue item, including refusals, and
    /// it also picks the slot length in Update and SkipPopup.
    /// </summary>
    private NGuiNotification currentServedInvite = null;

    private void Update()
    {
        // An invite waiting while no invite is being served cuts the current notification slot
        // short. With inviteTime 30, a second invite queued during a served invite waits up to 30
        // seconds.
        bool hasInvite = inviteQueue.Count > 0 && currentServedInvite == null;
        // Example with notificationTime 10: after a gift popup at time T, the next item is taken
        // on the first frame after T+10s. Once both queues are empty, this branch runs every frame
        // and only calls HidePopups.
        if (hasInvite || (DateTime.Now - lastPopupTime > TimeSpan.FromSeconds((currentServedInvite != null ? inviteTime : notificationTime))))
        {
            NGuiNotification currentNoti = null;
            // Invites win over notifications even when the timer and not hasInvite triggered this
            // pass.
            if (inviteQueue.Count > 0)
            {
                currentServedInvite = currentNoti = inviteQueue.Dequeue();
            }
            else if (notificationQueue.Count > 0)
            {
                currentNoti = notificationQueue.Dequeue();
                // Clearing the served invite makes Accept, Reject and RejectInGame return early
                // once a plain notification has taken the slot.
                currentServedInvite = null;
            }

            if (currentNoti != null)
            {
                // The timer restarts only when something is shown, so an idle period never delays
                // the next arriving item.
                lastPopupTime = DateTime.Now;
                Debug.Log("!!!!!!!!!serving popup for" + currentNoti.type);

                switch (currentNoti.type)
                {
                    case NGuiNotification.NotiType.Gift:
                        ShowNotificationPopup(
                            UnityConstants.ConvertToNGUIArabicText(
                                string.Format(
                                    LocalizationManager.GetTermTranslation("GiftNotification"),
                                    currentNoti.data.GetString("senderName"),
                                    currentNoti.data.GetString("amount")
                                )
                            )
                        );
                        // The gift amount is credited locally when its popup is served, not when
                        // it is received.
                        GlobalGameObject.game.moneyManager.AddMoneyAmount(currentNoti.data.GetInt("amount"));
                        break;
                    case NGuiNotification.NotiType.FriendRequest:
                        ShowNotificationPopup(
                            UnityConstants.ConvertToNGUIArabicText(
                                string.Format(
                                    LocalizationManager.GetTermTranslation("FriendRequestNotification"),
                                    currentNoti.data.GetString("senderName")
                                )
                            )
                        );
                        break;
                    case NGuiNotification.NotiType.FriendAccept:
                        ShowNotificationPopup(
                            UnityConstants.ConvertToNGUIArabicText(
                                string.Format(
                                    LocalizationManager.GetTermTranslation("FriendAcceptNotification"),
                                    currentNoti.data.GetString("senderName")
                                )
                            )
                        );
                        break;
                    case NGuiNotification.NotiType.GameInvite:
                        // While the player is already in a room, the invite is declined
                        // automatically. RejectInGame reads currentServedInvite, which was set to
                        // this invite just above.
                        if (!PhotonNetwork.inRoom)
                        {
                            // Hard-coded Arabic text joined with the sender name and room id, not
                            // a localization term.
                            ShowInvitePopup(
                                UnityConstants.ConvertToNGUIArabicText(
                                    "يدعوك صديقك "
                                    + currentNoti.data.GetString("senderName")
                                    + " للانضمام إليه في الغرفة "
                                    + currentNoti.data.GetString("roomId")
                                )
                            );
                        }
                        else
                        {
                            RejectInGame();
                        }
                        break;
                    case NGuiNotification.NotiType.GameRefuse:
                        ShowNotificationPopup(
                            UnityConstants.ConvertToNGUIArabicText(
                                string.Format(
                                    LocalizationManager.GetTermTranslation("GameRefuseNotification"),
                                    currentNoti.data.GetString("senderName")
                                )
                            )
                        );
                        break;
                    case NGuiNotification.NotiType.GameRefuseInGame:
                        ShowNotificationPopup(
                            UnityConstants.ConvertToNGUIArabicText(
                                "صديقك " + currentNoti.data.GetString("senderName") + " يلعب في غرفة أخرى!"
                            )
                        );
                        break;
                    case NGuiNotification.NotiType.AskedForHelp:
                        ShowNotificationPopup(
                            UnityConstants.ConvertToNGUIArabicText(
                                string.Format(
                                    LocalizationManager.GetTermTranslation("AskedForHelpNotification"),
                                    currentNoti.data.GetString("senderName")
                                )
                            )
                        );
                        break;
                }
            }
            else
            {
                HidePopups();
            }

            // Debug-build shortcut that repeats Accept's join flow with a fixed room name. It is
            // checked only on frames where a popup slot is being processed.
            if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.J))
            {
                GlobalGameObject.game.hasInvite = true;
                GlobalGameObject.game.invitedRoom = "test";
                if (roomsMenu.gameObject.activeSelf)
                {
                    Debug.Log("roomsMenu.gameObject.activeSelf");
                    if (PhotonNetwork.inRoom)
                    {
                        GlobalGameObject.game.ShowMessage(
                            ArabicFixer.Fix("يجب مغادرة الغرفة لتتمكن من قبول الدعوة!"),
                            null
                        );
                    }
                    else
                    {
                        try
                        {
                            // A join that throws is handled like a full room: loading ends, a
                            // message shows, the list reopens and the invite flag is reset.
                            PhotonNetwork.JoinRoom(GlobalGameObject.game.invitedRoom);
                        }
                        catch
                        {
                            NetworkLoadingBehaviour.Instance.EndLoading();
                            GlobalGameObject.game.ShowMessage(
                                ArabicFixer.Fix("عفوا، لا يوجد مكان متاح بالغرفة الآن!"),
                                null
                            );
                            roomsMenu.BackToRoomsList();
                            GlobalGameObject.game.hasInvite = false;
                        }
                    }
                }
                else
                {
                    roomsMenu.OpenRoomsPanel();
                }
            }
        }

        // Debug-build key that sends a GameInvite for the current room to a fixed test account,
        // built the same way as InvitePlayerNew's invite.
        if (Debug.isDebugBuild && PhotonNetwork.inRoom && Input.GetKeyUp(KeyCode.I))
        {
            Debug.Log(KiiUser.FindUserByEmail("tester@mail.example").ID);
            NGuiNotification noti =
                new NGuiNotification(
                    "-1",
                     NGuiNotification.NotiType.GameInvite,
                    KiiUser.CurrentUser.ID,
                    DateTime.Now,
                    new JsonObject()
                    .Put("senderName", GlobalGameObject.game.userName)
                    .Put("show", "true")
                    .Put("roomId", PhotonNetwork.room.name)
                );
            KiiPushMessageData data = new KiiPushMessageData()
                .Put("stringifiedData", UnityConstants.ConvertNGuiNotificationToJsonObject(noti).ToString());
            GlobalGameObject.game.api.SendNotificationToUser(
                KiiUser.FindUserByEmail("tester@mail.example").ID,
                "GameInvite",
                data,
                delegate
                {
                    Debug.Log("Success!");
                }
            );
        }
    }

    /// <summary>
    /// Invites the friend whose user name equals the name of the passed transform to the current
    /// room. A full room (4 players) or the friend already being in it stops the invite with a
    /// message. On send success, the invite button under that transform starts its countdown.
    /// </summary>
    public void InvitePlayerNew(Transform username)
    {
        if (PhotonNetwork.playerList.Length == 4)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("الغرفة ممتلئة!"), null);
            return;
        }
        // With only one player there is no one else to match, so the scan is skipped.
        if (PhotonNetwork.playerList.Length > 1)
        {
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                // The master client is skipped, and the others are matched by their "name" custom
                // property.
                if (!player.ID.Equals(PhotonNetwork.masterClient.ID) && player.customProperties["name"].ToString() == username.name)
                {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("صديقك معك بالغرفة"), null);
                    return;
                }
            }
        }

        // The invite carries the current room's name as roomId, which the receiver later passes to
        // JoinRoom in Accept.
        NGuiNotification noti =
                new NGuiNotification(
                    "-1",
                     NGuiNotification.NotiType.GameInvite,
                    KiiUser.CurrentUser.ID,
                    DateTime.Now,
                    new JsonObject()
                    .Put("senderName", GlobalGameObject.game.userName)
                    .Put("show", "true")
                    .Put("roomId", PhotonNetwork.room.name)
                );
        KiiPushMessageData data = new KiiPushMessageData()
            .Put("stringifiedData", UnityConstants.ConvertNGuiNotificationToJsonObject(noti).ToString());


        // The recipient's id comes from the friends list, matched by userName against the
        // transform name.
        NGuiFriend friend = null;
        for (int i = 0; i < GlobalGameObject.game.friNotiManager.friends.Count; i++)
        {
            if (GlobalGameObject.game.friNotiManager.friends[i].userName == username.name)
            {
                friend = GlobalGameObject.game.friNotiManager.friends[i];
                break;
            }
        }

        // Room custom property "C8" holds an Enums.PlayersType. A Golden room accepts only invites
        // to premium friends.
        if ((Enums.PlayersType)PhotonNetwork.room.customProperties["C8"] == Enums.PlayersType.Golden && !friend.isPremium)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لابد أن يكون صديقك مشترك ذهبي أيضا!"), null);
        }
        else
        {
            GlobalGameObject.game.api.SendNotificationToUser(friend.id, "GameInvite", data, delegate
            {
                username.GetComponentInChildren<UI_InviteFriendButton>().StartCounting();
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("تم إرسال دعوة إلى "+ friend.userName), null);
            });
        }
    }

    /// <summary>
    /// Fades out whichever popup still has alpha above zero, so calling it every idle frame starts
    /// no tween once both are hidden.
    /// </summary>
    private void HidePopups()
    {
        if (notificationPopup.alpha > 0)
        {
            TweenAlpha.Begin(notificationPopup.gameObject, fadeTime, 0.0f);
        }

        if (invitePopup.alpha > 0)
        {
            TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 0.0f);
        }
    }

    /// <summary>
    /// Moves the slot start back to one second short of the current slot length. With
    /// notificationTime 10, lastPopupTime becomes now minus 9s, so Update serves the next item
    /// about 1 second later.
    /// </summary>
    public void SkipPopup()
    {
        lastPopupTime = DateTime.Now - TimeSpan.FromSeconds((currentServedInvite != null ? inviteTime : notificationTime) - 1);
        HidePopups();
    }

    /// <summary>
    /// Arms a 30-second automatic Reject, replacing any earlier timer. Then it swaps in the new
    /// text after whichever popup is visible finishes fading out.
    /// </summary>
    private void ShowInvitePopup(string notiMessage)
    {
        CancelInvoke("Reject");
        Invoke("Reject", 30);
        TweenAlpha tweener = null;
        EventDelegate handler = null;
        // The handler unhooks itself because TweenAlpha.Begin reuses the tween component on that
        // object, and otherwise later fades on it would run this text change again.
        handler = new EventDelegate(delegate
        {
            if (tweener)
            {
                tweener.RemoveOnFinished(handler);
            }
            invitePopup.transform.Find("content").GetComponent<UILabel>().text = notiMessage;
            TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 1.0f);
        });

        // The invite popup is checked before the notification popup, so only one fade-out is
        // waited on even if both are visible.
        if (invitePopup.alpha > 0)
        {
            tweener = TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 0.0f);
        }
        else if (notificationPopup.alpha > 0)
        {
            tweener = TweenAlpha.Begin(notificationPopup.gameObject, fadeTime, 0.0f);
        }

        if (tweener)
        {
            tweener.AddOnFinished(handler);
        }
        else
        {
            // Nothing is visible, so the text is set and the fade-in starts at once.
            handler.Execute();
        }
    }

    /// <summary>
    /// Same fade-out, swap and fade-in sequence as ShowInvitePopup, but with no automatic Reject
    /// timer.
    /// </summary>
    private void ShowNotificationPopup(string notiMessage)
    {
        TweenAlpha tweener = null;
        EventDelegate handler = null;
        handler = new EventDelegate(delegate
        {
            if (tweener)
            {
                tweener.RemoveOnFinished(handler);
            }
            notificationPopup.transform.Find("content").GetComponent<UILabel>().text = notiMessage;
            TweenAlpha.Begin(notificationPopup.gameObject, fadeTime, 1.0f);
        });

        if (invitePopup.alpha > 0)
        {
            tweener = TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 0.0f);
        }
        else if (notificationPopup.alpha > 0)
        {
            tweener = TweenAlpha.Begin(notificationPopup.gameObject, fadeTime, 0.0f);
        }

        if (tweener)
        {
            tweener.AddOnFinished(handler);
        }
        else
        {
            handler.Execute();
        }
    }

    /// <summary>
    /// Cancels the automatic Reject and stores the invited room in GlobalGameObject.game. If the
    /// rooms menu is active, it joins the room directly. Otherwise it opens the rooms panel with
    /// hasInvite and invitedRoom already set.
    /// </summary>
    public void Accept()
    {
        CancelInvoke("Reject");
        if (currentServedInvite == null)
        {
            return;
        }

        if (invitePopup.alpha > 0)
        {
            TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 0.0f);
        }
        // The loading indicator started here is ended on every failure branch below. On the direct
        // join path it stays up.
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.hasInvite = true;
        GlobalGameObject.game.invitedRoom = currentServedInvite.data.GetString("roomId");
        if (roomsMenu.gameObject.activeSelf)
        {
            Debug.Log("roomsMenu.gameObject.activeSelf");
            // Joining needs the player to leave the current room first, so the attempt stops with
            // a message.
            if (PhotonNetwork.inRoom)
            {
                NetworkLoadingBehaviour.Instance.EndLoading();
                GlobalGameObject.game.ShowMessage(
                    ArabicFixer.Fix("يجب مغادرة الغرفة لتتمكن من قبول الدعوة!"),
                    null
                );
            }
            else
            {
                try
                {
                    PhotonNetwork.JoinRoom(GlobalGameObject.game.invitedRoom);
                }
                catch
                {
                    NetworkLoadingBehaviour.Instance.EndLoading();
                    GlobalGameObject.game.ShowMessage(
                        ArabicFixer.Fix("عفوا، لا يوجد مكان متاح بالغرفة الآن!"),
                        null
                    );
                    roomsMenu.BackToRoomsList();
                    GlobalGameObject.game.hasInvite = false;
                }
            }
        }
        else
        {
            roomsMenu.OpenRoomsPanel();
        }
    }

    /// <summary>
    /// Sends a GameRefuse back to the invite's relatedUser with "show" set to "false". It runs from
    /// the popup button or from the 30-second Invoke armed in ShowInvitePopup.
    /// </summary>
    public void Reject()
    {
        CancelInvoke("Reject");
        if (currentServedInvite == null)
        {
            return;
        }

        if (invitePopup.alpha > 0)
        {
            TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 0.0f);
        }

        NGuiNotification noti =
            new NGuiNotification(
                "-1",
                 NGuiNotification.NotiType.GameRefuse,
                KiiUser.CurrentUser.ID,
                DateTime.Now,
                new JsonObject()
                .Put("senderName", GlobalGameObject.game.userName)
                .Put("show", "false")
                .Put("roomId", currentServedInvite.data.GetString("roomId"))
            );
        KiiPushMessageData data = new KiiPushMessageData()
            .Put("stringifiedData", UnityConstants.ConvertNGuiNotificationToJsonObject(noti).ToString());
        GlobalGameObject.game.api.SendNotificationToUser(
            currentServedInvite.relatedUser,
            "GameRefuse",
            data,
            delegate
            {
            }
        );
    }

    /// <summary>
    /// Same reply as Reject but typed GameRefuseInGame. Update calls it when an invite arrives
    /// while the player is in a room, and the sender then sees the in-game refusal text.
    /// </summary>
    public void RejectInGame()
    {
        CancelInvoke("Reject");
        if (currentServedInvite == null)
        {
            return;
        }

        if (invitePopup.alpha > 0)
        {
            TweenAlpha.Begin(invitePopup.gameObject, fadeTime, 0.0f);
        }

        NGuiNotification noti =
            new NGuiNotification(
                "-1",
                 NGuiNotification.NotiType.GameRefuseInGame,
                KiiUser.CurrentUser.ID,
                DateTime.Now,
                new JsonObject()
                .Put("senderName", GlobalGameObject.game.userName)
                .Put("show", "false")
                .Put("roomId", currentServedInvite.data.GetString("roomId"))
            );
        KiiPushMessageData data = new KiiPushMessageData()
            .Put("stringifiedData", UnityConstants.ConvertNGuiNotificationToJsonObject(noti).ToString());
        GlobalGameObject.game.api.SendNotificationToUser(
            currentServedInvite.relatedUser,
            "GameRefuseInGame",
            data,
            delegate
            {
            }
        );
    }

    /// <summary>
    /// Toggles the notification menu. A toggle is accepted only while menuManager.ReadyToChange is
    /// true, which is re-enabled through CanChangeMenu after MenuToggleInterval. An outdated
    /// version or unsynced data blocks the menu with a prompt instead.
    /// </summary>
    public void ShowHideNotificationMenu()
    {
        if (!menuManager.ReadyToChange)
            return;
        friendBehaviour.Hide();
        LeaderboardPopup.Hide();
        menuManager.ReadyToChange = false;
        menuManager.Invoke("CanChangeMenu", menuManager.MenuToggleInterval);
        if (GlobalGameObject.game.outdatedVersion)
        {
            GlobalGameObject.game.PromptForUpdate();
        }
        else if (!GlobalGameObject.game.dataRefreshed)
        {
            GlobalGameObject.game.ShowMessage("Couldn't sync notifications from server, Make sure you have an internet connection", null);
        }
        else if (notificationMenu.alpha < 0.3f)
        {
            // A fully visible current popup is closed first so it does not sit over the menu.
            if (menuManager.CurrentPopup.GetComponent<UIPanel>().alpha == 1)
            {
                menuManager.CurrentPopup.Close(null);
                if (notifciationMenuTweener != null)
                {
                    RedrawNotifications();
                    notifciationMenuTweener.Toggle();
                }
                else
                {
                    RedrawNotifications();
                }
            }
            else if (notifciationMenuTweener != null)
            {
                RedrawNotifications();
                notifciationMenuTweener.Toggle();
            }
            else
            {
                RedrawNotifications();
            }
        }
        else if (notifciationMenuTweener != null)
        {
            notifciationMenuTweener.Toggle();
            EventDelegate del = null;
            del = new EventDelegate(delegate
            {
                TweenAlpha.Begin(notificationMenu.gameObject, 0.0f, 0.0f);
                notifciationMenuTweener.RemoveOnFinished(del);
            });
            notifciationMenuTweener.AddOnFinished(del);
        }
        else
        {
            TweenAlpha.Begin(notificationMenu.gameObject, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Acts only when the menu is fully visible (alpha exactly 1), using the same reverse tween and
    /// instant hide as ShowHideNotificationMenu.
    /// </summary>
    public void CloseNofiticationMenu()
    {
        if (notificationMenu.alpha == 1)
        {
            if (notifciationMenuTweener != null)
            {
                notifciationMenuTweener.Toggle();
                EventDelegate del = null;
                del = new EventDelegate(delegate
                {
                    TweenAlpha.Begin(notificationMenu.gameObject, 0.0f, 0.0f);
                    notifciationMenuTweener.RemoveOnFinished(del);
                });
                notifciationMenuTweener.AddOnFinished(del);
            }
            else
            {
                TweenAlpha.Begin(notificationMenu.gameObject, 0.0f, 0.0f);
            }
        }

    }

    /// <summary>
    /// Waits three end-of-frame points before capturing the blur. The capture callback is what
    /// makes the menu visible, with alpha set to 1 and no fade.
    /// </summary>
    private IEnumerator ChangeBlurTex()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GlobalGameObject.game.GetComponent<GenerateBlur>().Capture(
            delegate (Texture tex)
            {
                TweenAlpha.Begin(notificationMenu.gameObject, 0.0f, 1.0f);
            }
        );
    }

    /// <summary>
    /// Marks all notifications seen and starts the delayed reveal. It then destroys active rows and
    /// clones one row per entry in friNotiManager.Notifications.
    /// </summary>
    private void RedrawNotifications()
    {
        GlobalGameObject.game.friNotiManager.SeenNotifications();
        StartCoroutine(ChangeBlurTex());
        UIGrid notiHolder = notificationMenu.transform.Find("BG/Tween/Scroller/Scroll View/Notifications").GetComponent<UIGrid>();

        // Only active children are destroyed, which spares the inactive notificationItem template
        // if it sits under this grid.
        foreach (Transform child in notiHolder.transform)
        {
            if (child.gameObject.activeSelf)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        LinkedList<NGuiNotification> notis = GlobalGameObject.game.friNotiManager.Notifications;
        foreach (NGuiNotification noti in notis)
        {
            Transform row = NGUITools.AddChild(notiHolder.gameObject, notificationItem).transform;
            row.gameObject.SetActive(true);

            // Missing data falls back to "Unknown User", no premium badge and sprite "avatar0". A
            // senderAvatar of 3 gives sprite "avatar3".
            row.Find("labels").Find("Name").GetComponent<UILabel>().text = (noti.data != null && noti.data.Has("senderName") ? noti.data.GetString("senderName") : "Unknown User");
            row.Find("s_PremUser").gameObject.SetActive((noti.data != null && noti.data.Has("isPremium") ? noti.data.GetBoolean("isPremium") : false));

            Transform avatar = row.FindDeepChild("avatar");
            avatar.GetComponent<UISprite>().spriteName = noti.data != null && noti.data.Has("senderAvatar") ? "avatar" + noti.data.GetInt("senderAvatar") : "avatar0";
            AddProfileListener(avatar.GetComponent<UIButton>(), noti.relatedUser);

            UILabel message = row.Find("labels").Find("Description").GetComponent<UILabel>();

            // Marks the row green when the sender's id is in the online friends set.
            if (GlobalGameObject.game.friNotiManager.onlineFriends.Contains(noti.relatedUser))
            {
                row.FindDeepChild("online").GetComponent<UISprite>().color = Color.green;
            }

            NotificationButton acceptButton = row.Find("Buttons").Find("accept").GetComponent<NotificationButton>();
            NotificationButton refuseButton = row.Find("Buttons").Find("refuse").GetComponent<NotificationButton>();
            NotificationButton giftButton = row.Find("Buttons").Find("gift").GetComponent<NotificationButton>();
            NotificationButton deleteButton = row.Find("Buttons").Find("delete").GetComponent<NotificationButton>();
            // Each type keeps only its own buttons and hands them the notification. Types without
            // a case, such as game invites, keep just the delete button and the template's
            // description text.
            switch (noti.type)
            {
                case NGuiNotification.NotiType.Gift:
                    giftButton.noti = noti;
                    message.text = string.Format(
                        LocalizationManager.GetTermTranslation("GiftNotification2"),
                        noti.data.GetString("amount")
                    );
                    acceptButton.gameObject.SetActive(false);
                    refuseButton.gameObject.SetActive(false);
                    deleteButton.gameObject.SetActive(false);
                    break;
                case NGuiNotification.NotiType.FriendRequest:
                    acceptButton.noti = noti;
                    refuseButton.noti = noti;
                    message.text = LocalizationManager.GetTermTranslation("Sent you a friend request");
                    deleteButton.gameObject.SetActive(false);
                    giftButton.gameObject.SetActive(false);
                    break;
                case NGuiNotification.NotiType.FriendAccept:
                    deleteButton.noti = noti;
                    message.text = LocalizationManager.GetTermTranslation("Accepted your friend request");
                    acceptButton.gameObject.SetActive(false);
                    refuseButton.gameObject.SetActive(false);
                    giftButton.gameObject.SetActive(false);
                    break;
                case NGuiNotification.NotiType.AskedForHelp:
                    message.text = LocalizationManager.GetTermTranslation("Needs your help, send him a gift");
                    giftButton.noti = noti;
                    deleteButton.noti = noti;
                    acceptButton.gameObject.SetActive(false);
                    refuseButton.gameObject.SetActive(false);
                    break;
                default:
                    deleteButton.noti = noti;
                    acceptButton.gameObject.SetActive(false);
                    refuseButton.gameObject.SetActive(false);
                    giftButton.gameObject.SetActive(false);
                    break;
            }

            // Arabic shaping runs once, after the switch has picked the text for every type.
            message.text = UnityConstants.ConvertToNGUIArabicText(message.text);
        }

        // Enabling the grid makes it lay out the new rows.
        notiHolder.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// The id is captured per row, so each avatar opens its own sender's profile. The click first
    /// calls ShowHideNotificationMenu to close the menu, which can be ignored while ReadyToChange
    /// is false.
    /// </summary>
    private void AddProfileListener(UIButton btn, string id)
    {
        btn.onClick.Add
        (
            new EventDelegate
            (
                delegate
                {
                    ShowHideNotificationMenu();
                    menuManager.OpenUserProfile(id);
                }
            )
        );
    }

    /// <summary>
    /// Asks for confirmation, then clears notifications on the server. Local rows and the list are
    /// removed only when the server reports no error. On failure, everything stays as it was.
    /// </summary>
    public void ClearNotifications()
    {
        GlobalGameObject.game.PromptForConfirmation
        (
            delegate (bool conf)
            {
                if (conf)
                {
                    NetworkLoadingBehaviour.Instance.StartLoading(false);
                    GlobalGameObject.game.api.ClearNotifications(delegate (BeloteAPI.BeloteAPIError error)
                    {
                        NetworkLoadingBehaviour.Instance.EndLoading();
                        if (error != null)
                        {
                            GlobalGameObject.game.ShowMessage("Failed to clear notifications", null);
                        }
                        else
                        {
                            Transform notiHolder = notificationMenu.transform.Find("BG/Tween/Scroller/Scroll View/Notifications");

                            foreach (Transform child in notiHolder)
                            {
                                if (child.gameObject.activeSelf)
                                {
                                    GameObject.Destroy(child.gameObject);
                                }
                            }
                            GlobalGameObject.game.friNotiManager.Notifications.Clear();
                        }
                    });
                }
            },
            null,
            "تأكيد",
            "إلغاء"
        );
    }
}
