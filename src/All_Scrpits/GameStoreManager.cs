/*
 * Holds the player's store inventory: owned chat items, cards, avatars, blessings and emojis, the
 * active packs, the chosen card, avatar and blessing, and two booster expiry dates. Setters and
 * most list getters stamp lastUpdate with the current time, so a read that could lead to an
 * in-place list edit also counts as a change. Packs are checked against
 * GameConstants.packCollisions before they are offered. Timed packs leave packsActive only when
 * GetPackTimer finds their date has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStoreManager
{
    int cardIndex;
    int avatarIndex;
    int blessingIndex;
    int remaningBlessingMatches;
    /// <summary>
    /// Each owned list that has a default starts with a single entry, and card 6 and avatar 0 match
    /// the indexes the parameterless constructor selects.
    /// </summary>
    List<int> chatOwned = new List<int> { 0 };
    List<int> cardsOwned = new List<int> { 6 };

    List<int> avatarsOwned = new List<int> { 0 };
    List<int> blessingsOwned = new List<int> { };

    List<int> packsActive = new List<int> { };
    List<int> emojisOwned = new List<int> { };
    /// <summary>
    /// Expiry for packs 1 to 3 and 7 upward; moneyBoosterDate covers the other nonzero ids (see
    /// GetPackTimer).
    /// </summary>
    System.DateTime boosterDate;
    System.DateTime moneyBoosterDate;
    int freeAvatar = 0;
    int freeCards = 0;
    public System.DateTime lastUpdate = System.DateTime.Now;

    public GameStoreManager()
    {
        cardIndex = 6;
        avatarIndex = 0;
    }

    /// <summary>
    /// Only the selected card and avatar come from the arguments; the owned lists keep their
    /// single-entry defaults until setGameStoreArrays replaces them.
    /// </summary>
    public GameStoreManager(int c, int a)
    {
        cardIndex = c;
        avatarIndex = a;
    }

    public List<int> ChatOwned
    {
        // Reading also stamps lastUpdate, because callers get the live list and can add to it
        // directly.
        get {
            lastUpdate = System.DateTime.Now;
            return chatOwned; }

        set {
            chatOwned = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public List<int> CardsOwned
    {
        get
        {
            lastUpdate = System.DateTime.Now;
            return cardsOwned;
        }

        set {
           
            lastUpdate = System.DateTime.Now;
            cardsOwned = value; }


    }

    public List<int> AvatarsOwned
    {
        get
        {
            lastUpdate = System.DateTime.Now;
            return avatarsOwned;
        }

        set {
            lastUpdate = System.DateTime.Now;
                avatarsOwned = value; 
        }
    }
    public List<int> BlessingsOwned
    {
        get
        {
            lastUpdate = System.DateTime.Now;
            return blessingsOwned;
        }

        set
        {
            lastUpdate = System.DateTime.Now;
            blessingsOwned = value;
        }
    }

    public List<int> PacksActive
    {
        get
        {
            lastUpdate = System.DateTime.Now;
            return packsActive;
        }

        set {
            lastUpdate = System.DateTime.Now;
            packsActive = value; }
    }

    public System.DateTime BoosterDate {
        get
        {
            return boosterDate;
        }

        set
        {
            boosterDate = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public System.DateTime MoneyBoosterDate
    {
        get
        {
            return moneyBoosterDate;
        }

        set
        {
            moneyBoosterDate = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public int FreeAvatar
    {
        get
        {
            return freeAvatar;
        }

        set
        {
            freeAvatar = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public int FreeCards
    {
        get
        {
            return freeCards;
        }

        set
        {
            freeCards = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    /// <summary>
    /// Unlike the other list getters, reading this one leaves lastUpdate unchanged.
    /// </summary>
    public List<int> EmojisOwned
    {
        get
        {
            return emojisOwned;
        }

        set
        {
            emojisOwned = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    /// <summary>
    /// A pack is unavailable if any collision group that contains it has an active member,
    /// including the pack itself. Example: with a group {1, 2, 3} and packsActive {2}, id 1 returns
    /// false. An id that appears in no group returns true.
    /// </summary>
    public bool IsPackAvailable(int id)
    {
        for (int i = 0; i < GameConstants.packCollisions.Count; i++)
        {
            if (GameConstants.packCollisions[i].Contains(id))
            {
                for (int y = 0; y < GameConstants.packCollisions[i].Count; y ++)
                {
                    if (packsActive.Contains(GameConstants.packCollisions[i][y]))
                        return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Null arguments keep the current list, so a save that lacks an optional list, such as
    /// blessings or emojis, leaves the defaults in place instead of null.
    /// </summary>
    public void setGameStoreArrays(List<int> cho, List<int> cao, List<int> avo, List<int> paa, List<int> _blessingsOwned, List<int> _emojisOwned)
    {
        if (cho != null)
            chatOwned = cho;

        if (cao != null)
            cardsOwned = cao;

        if (avo != null)
            avatarsOwned = avo;

        if (paa != null)
            packsActive = paa;
        if (_blessingsOwned != null)
            blessingsOwned = _blessingsOwned;

        if (_emojisOwned != null)
            emojisOwned = _emojisOwned;
        lastUpdate = System.DateTime.Now;
    }

    /// <summary>
    /// Returns the expiry of an active timed pack, or null. Ids 1 to 3 and 7 upward use
    /// boosterDate, id 0 has no timer, and every other id (4 to 6 or negative) uses
    /// moneyBoosterDate. An expired pack is removed from packsActive here, so this call is what
    /// expires it: if id 5 is active and moneyBoosterDate was yesterday, id 5 is removed and null
    /// comes back.
    /// </summary>
    public System.DateTime? GetPackTimer(int id)
    {
        if (packsActive.Contains(id))
        {
            if (id >= 1 && id <= 3 || id >= 7)
            {
                if (System.DateTime.Now > boosterDate)
                {
                    packsActive.Remove(id);
                    lastUpdate = System.DateTime.Now;
                    return null;
                }

                return boosterDate;
            } else if (id == 0)
                return null;
            else {
                if (System.DateTime.Now > moneyBoosterDate)
                {
                    packsActive.Remove(id);
                    lastUpdate = System.DateTime.Now;
                    return null;
                }

                return moneyBoosterDate;
            }
        }

        return null;
    }
    /// <summary>
    /// True when pack 1, 2 or 3 is active or the blessing index is nonzero; ReturnToRoom sends this
    /// as the goldUser property.
    /// </summary>
    public bool HasPremiumPack()
    {
        return packsActive.Contains(1) || packsActive.Contains(2) || packsActive.Contains(3)||blessingIndex!=0;
    }
    public int CardIndex
    {
        get
        {
            return cardIndex;
        }

        set
        {
            cardIndex = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public int AvatarIndex
    {
        get
        {
            return avatarIndex;
        }

        set
        {
            avatarIndex = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public int BlessingIndex
    {
        get
        {
            return blessingIndex;
        }

        set
        {
            blessingIndex = value;
            lastUpdate = System.DateTime.Now;
        }
    }

    public int RemaningBlessingMatches
    {
        get
        {
            return remaningBlessingMatches;
        }

        set
        {
            remaningBlessingMatches = value;
            lastUpdate = System.DateTime.Now;
        }
    }
}
