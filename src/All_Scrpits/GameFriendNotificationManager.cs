/*
 * Tracks the player's friends and notifications. Each new friend id is loaded asynchronously from
 * the Kii "mydata" bucket into an NGuiFriend, and the finished batch is merged into friends.
 * friends stays null until the first batch completes, or is set at once when nothing needs
 * loading, so waiting callers read null as still loading. New notifications are counted by date
 * against a static last-seen time that every instance shares.
 */
using System;
using System.Collections.Generic;
using KiiCorp.Cloud.Storage;
using UnityEngine;

public class GameFriendNotificationManager
{
    public static DateTime? lastSeenNotification;

    public List<string> friendIds = new List<string>();
    public List<NGuiFriend> friends;
    public List<string> onlineFriends = new List<string>();

    LinkedList<NGuiNotification> notifications;
    int loading;

    public GameFriendNotificationManager(string[] friendIds)
    {
        AddFriends(friendIds);
    }

    public LinkedList<NGuiNotification> Notifications
    {
        get { return notifications; }
        set { notifications = value; }
    }

    public int NewNotificationCount
    {
        get
        {
            int count = 0;
            if (notifications != null)
            {
                foreach (NGuiNotification notification in notifications)
                {
                    // A null last-seen time counts every notification as new; a date equal to the
                    // last-seen time does not count.
                    if (lastSeenNotification == null || notification.date > lastSeenNotification.Value)
                        count++;
                }
            }
            return count;
        }
    }

    public void SeenNotifications()
    {
        lastSeenNotification = DateTime.Now;
    }

    public void AddFriends(string[] ids)
    {
        List<string> added = new List<string>();
        foreach (string id in ids)
        {
            // Ids already known and repeats within ids are both skipped, so ["a","a"] loads "a"
            // once.
            if (!friendIds.Contains(id))
            {
                friendIds.Add(id);
                added.Add(id);
            }
        }

        if (added.Count == 0)
        {
            if (friends == null && loading == 0)
                friends = new List<NGuiFriend>();
            return;
        }

        loading++;
        NGuiFriend[] loaded = new NGuiFriend[added.Count];
        int remaining = added.Count;
        for (int i = 0; i < added.Count; i++)
        {
            // This copy is needed because the lambda would otherwise read the shared loop
            // variable, which equals added.Count by the time the callbacks run.
            int index = i;
            Kii.Bucket("mydata").NewKiiObject(added[i]).Refresh((obj, e) =>
            {
                if (e != null)
                    Debug.Log("Failed to load friend " + added[index] + ": " + e.Message);
                else
                    loaded[index] = LoadFriend(added[index], obj);

                // Only the last callback of the batch merges. Failed loads leave a null slot that
                // is skipped, and the friendIds check drops anyone removed by RemoveFriend during
                // the load.
                if (--remaining > 0)
                    return;
                loading--;
                List<NGuiFriend> list = friends ?? new List<NGuiFriend>();
                foreach (NGuiFriend friend in loaded)
                {
                    if (friend != null && friendIds.Contains(friend.id))
                        list.Add(friend);
                }
                friends = list;
            });
        }
    }

    public void RemoveFriend(string id)
    {
        friendIds.Remove(id);
        onlineFriends.Remove(id);
        if (friends != null)
            friends.RemoveAll(friend => friend.id == id);
    }

    NGuiFriend LoadFriend(string id, KiiObject obj)
    {
        NGuiFriend friend = new NGuiFriend();
        friend.id = id;
        friend.userName = obj.GetString("name");
        friend.shortCode = obj.Has("shortCode") ? obj.GetString("shortCode") : string.Empty;
        friend.level = new GameExperienceManager(obj.GetInt("exp")).Level;
        friend.avatarIndex = obj.GetInt("activeAvatar");
        if (obj.Has("packsActive"))
        {
            List<int> packs = new List<int>(UnityConstants.ConvertJsonArrayToIntArray(obj.GetJsonArray("packsActive")));
            // The friend is premium when pack 1, 2 or 3 is active; without packsActive, isPremium
            // keeps its default.
            friend.isPremium = packs.Contains(1) || packs.Contains(2) || packs.Contains(3);
        }
        return friend;
    }
}
