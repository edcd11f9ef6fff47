/*
 * Runs store purchase and activation actions for NGUI item rows, and depends on each row's
 * GameObject name ending in a space followed by its integer index. MakeOwned and MakeActive
 * dispatch on the grid name. Most paths ask GlobalGameObject.game for confirmation first, then
 * call the game's API with the index, showing the network loading indicator until the reply
 * arrives. On success they copy the server's user fields into storeManager and moneyManager,
 * record analytics and save. Emoji purchases go through a quantity popup instead: MakeOwned
 * remembers the row and opens the popup, and ConfirmBuying completes the purchase.
 */
using ArabicSupport;
using I2.Loc;
using UnityEngine;

public class NGUIStorePurchaseBehaviour : MonoBehaviour
{
    public GameObject EmojiPopup;
    public UIInput emojiInpute;
    /// <summary>
    /// Row whose emoji purchase is pending. MakeOwned sets it for the Emojis grid and ConfirmBuying
    /// reads it, so ConfirmBuying needs MakeOwned to have run first.
    /// </summary>
    private Transform currentSelectedEmoji;

    /// <summary>
    /// The three public helpers differ only in which button they show and in the name prefix they
    /// give the row: 0Active, 1Owned or 2Free.
    /// </summary>
    public static void MakeItemFree(Transform item)
    {
        MakeItem(item, "Free", "2Free");
    }

    public static void MakeItemOwned(Transform item)
    {
        MakeItem(item, "Owned", "1Owned");
    }

    public static void MakeItemActive(Transform item)
    {
        MakeItem(item, "Active", "0Active");
    }

    /// <summary>
    /// Hides every direct child of the row's Buttons child, so that MakeItem can then show exactly
    /// one of them.
    /// </summary>
    private static void DisableAllItemButtons(Transform item)
    {
        Transform buttons = item.Find("Buttons");
        foreach (Transform button in buttons)
            button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: a row named "2Free 7" made active becomes "0Active 7", and only Buttons/Active is
    /// visible.
    /// </summary>
    private static void MakeItem(Transform item, string type, string name)
    {
        DisableAllItemButtons(item);
        // GetIndex reads the old name before the assignment, so the index token carries over
        // unchanged through the rename.
        item.gameObject.name = name + ' ' + GetIndex(item);
        Transform buttons = item.Find("Buttons");
        buttons.Find(type).gameObject.SetActive(true);
    }

    /// <summary>
    /// Takes the token after the first space as the index. A name with no space throws
    /// IndexOutOfRangeException, and a non-integer token throws FormatException; "Owned 3 x" still
    /// yields 3.
    /// </summary>
    private static int GetIndex(Transform item)
    {
        return int.Parse(item.gameObject.name.Split(' ')[1]);
    }

    /// <summary>
    /// Reads the price from the UILabel on the first child of the descendant named Free. The
    /// literal text Free counts as 0, and any other non-integer text throws.
    /// </summary>
    private static int GetPrice(Transform item)
    {
        Debug.Log(" item price" + item.FindDeepChild("Free").GetChild(0).GetComponent<UILabel>().text);
        string priceText = item.FindDeepChild("Free").GetChild(0).GetComponent<UILabel>().text;
        return priceText == "Free" ? 0 : int.Parse(priceText);
    }

    public void MakeFree(Transform item, string type)
    {
    }

    /// <summary>
    /// Unknown types do nothing. For the four grids, nothing is bought unless the confirmation
    /// callback reports true. Emojis skip the prompt and wait for ConfirmBuying.
    /// </summary>
    public void MakeOwned(Transform item, string type)
    {
        Debug.Log("awdawdaw " + type);
        switch (type)
        {
            case "ChatGrid":
                GlobalGameObject.game.PromptForConfirmation(confirmed =>
                {
                    if (confirmed)
                        MakeChatOwned(item);
                }, null, "تأكيد", "إلغاء");
                break;
            case "CardsGrid":
                GlobalGameObject.game.PromptForConfirmation(confirmed =>
                {
                    if (confirmed)
                        MakeCardsOwned(item);
                }, null, "تأكيد", "إلغاء");
                break;
            case "AvatarsGrid":
                GlobalGameObject.game.PromptForConfirmation(confirmed =>
                {
                    if (confirmed)
                        MakeAvatarsOwned(item);
                }, null, "تأكيد", "إلغاء");
                break;
            case "BlessingsGrid":
                GlobalGameObject.game.PromptForConfirmation(confirmed =>
                {
                    if (confirmed)
                        MakeBlessingOwned(item);
                }, null, "تأكيد", "إلغاء");
                break;
            case "Emojis":
                // Resets the quantity field to 1 each time the popup opens, so an earlier quantity
                // is not carried into a new purchase.
                emojiInpute.value = "1";
                currentSelectedEmoji = item;
                EmojiPopup.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hides the popup before parsing the quantity. Non-numeric input therefore throws after the
    /// popup is already closed, and currentSelectedEmoji stays set.
    /// </summary>
    public void ConfirmBuying(UIInput inpute)
    {
        EmojiPopup.SetActive(false);
        MakeEMojisOwned(currentSelectedEmoji, int.Parse(inpute.value));
    }

    /// <summary>
    /// Cards are selected locally only, while avatars and blessings are set on the server. Packs
    /// are bought through the API after a confirmation, and that purchase also marks the row
    /// active.
    /// </summary>
    public void MakeActive(Transform item, string type)
    {
        switch (type)
        {
            case "ChatGrid":
                break;
            case "CardsGrid":
                MakeCardsActive(item);
                break;
            case "AvatarsGrid":
                MakeAvatarsActive(item);
                break;
            case "BlessingsGrid":
                MakeBlessingActive(item);
                break;
            case "PacksGrid":
                GlobalGameObject.game.PromptForConfirmation(confirmed =>
                {
                    if (confirmed)
                        MakePacksActive(item);
                }, null, "تأكيد", "إلغاء");
                break;
        }
    }

    /// <summary>
    /// Id "0" plays a rewarded ad; any other id buys coins through IAPManager after a confirmation.
    /// </summary>
    public void BuyIAP(string id)
    {
        if (id == "0")
        {
            // NOVWT counts successful ad views. Values 0 to 4 allow another view, so after the
            // fifth success the counter is 5 and the next attempt is refused.
            if (PlayerPrefs.GetInt("NOVWT") > 4)
            {
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("عفوا، لقد تجاوزت الحد الأقصى لعدد المشاهدات اليومية!"), null);
            }
            else
            {
                NetworkLoadingBehaviour.Instance.StartLoading(false);
                // On success, the loading indicator stays up until the claim response arrives; on
                // failure, it is ended right away.
                GlobalGameObject.game.unityAdsManager.ShowRewardedAd(success =>
                {
                    if (success)
                    {
                        GlobalGameObject.game.api.ClaimVideoBonus(response =>
                        {
                            NetworkLoadingBehaviour.Instance.EndLoading();
                            if (response.error == null)
                                GlobalGameObject.game.moneyManager.Money = response.user.money;
                        }, 0);
                        // The message and the counter update run as soon as the claim request is
                        // sent, without waiting for its response. The amount shown is the fixed
                        // 15, not response data.
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(string.Format("مبروك، لقد ربحت {0} عملة", 15)), null);
                        PlayerPrefs.SetInt("NOVWT", PlayerPrefs.GetInt("NOVWT") + 1);
                    }
                    else
                    {
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(string.Format(LocalizationManager.GetTermTranslation("Error loading reward video"), new object[0])), null);
                        NetworkLoadingBehaviour.Instance.EndLoading();
                    }
                });
            }
        }
        else
        {
            GlobalGameObject.game.PromptForConfirmation(confirmed =>
            {
                if (confirmed)
                {
                    NetworkLoadingBehaviour.Instance.StartLoading(false);
                    int itemId = int.Parse(id);
                    // Maps the button id to the IAPManager product index. Id 1 always becomes 0.
                    // Other ids drop by 1 when the discount is closed and rise by 3 when it is
                    // open; for example, id 3 gives 2 when closed and 6 when open.
                    if (itemId == 1 || !NewUserDiscountManager.Instance.discountIsOpen)
                        itemId--;
                    else
                        itemId += 3;
                    Debug.Log("item ID ==> " + itemId);
                    IAPManager.Instance.BuyCoins(itemId, purchased =>
                    {
                        if (!purchased)
                            GlobalGameObject.game.ShowMessage("Error while processing purchase", null);
                        // Runs for both outcomes, so the loading indicator is cleared whether or
                        // not the purchase went through.
                        NetworkLoadingBehaviour.Instance.EndLoading();
                    });
                }
            }, null, "تأكيد", "إلغاء");
        }
    }

    /// <summary>
    /// Trims the name and shapes it with ArabicFixer before the blank check, so input that is only
    /// whitespace is rejected without a server call.
    /// </summary>
    public void ChangeName(string newName)
    {
        newName = ArabicFixer.Fix(newName.Trim());
        if (newName.Length == 0)
        {
            GlobalGameObject.game.ShowMessage("Name can't be blank", null);
            return;
        }
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.ChangeName(newName, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                GlobalGameObject.game.ShowMessage("Error updating name, please check you internet connection", null);
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                // On success, the local pack state and user name are replaced with the server's
                // copies and saved. Errors leave local data untouched.
                GlobalGameObject.game.storeManager.PacksActive = response.user.packsActive;
                GlobalGameObject.game.userName = response.user.name;
                GlobalGameObject.game.Save();
            }
        }, 0);
    }

    /// <summary>
    /// The Make*Owned methods share one shape. Index and price are read from the row before the
    /// request, and the callback clears the loading indicator first. Errors are only logged. On
    /// success, the balance is captured before it is overwritten, so analytics receives the
    /// pre-purchase money together with the price. None of them change the row's buttons.
    /// </summary>
    private void MakeChatOwned(Transform item)
    {
        int id = GetIndex(item);
        int price = GetPrice(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.BuyChat(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                GlobalGameObject.game.storeManager.ChatOwned = response.user.chatOwned;
                int previousMoney = GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = response.user.money;
                GlobalGameObject.game.analyticsManager.BoughtItem(id, previousMoney, price, ItemType.Chat);
                GlobalGameObject.game.Save();
                SoundManager.PlaySFX("BuyItem");
            }
        }, 0);
    }

    /// <summary>
    /// Besides ownership, the bought card set becomes the selected one, and the server's free-card
    /// value replaces the local one.
    /// </summary>
    private void MakeCardsOwned(Transform item)
    {
        int id = GetIndex(item);
        int price = GetPrice(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.BuyCards(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                GlobalGameObject.game.storeManager.CardsOwned = response.user.cardsOwned;
                GlobalGameObject.game.storeManager.CardIndex = id;
                int previousMoney = GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = response.user.money;
                GlobalGameObject.game.storeManager.FreeCards = response.user.freeCards;
                GlobalGameObject.game.Save();
                GlobalGameObject.game.analyticsManager.BoughtItem(id, previousMoney, price, ItemType.Cards);
                SoundManager.PlaySFX("BuyItem");
            }
        }, 0);
    }

    /// <summary>
    /// Also takes the server's free-avatar value and selects the bought avatar locally by its
    /// index.
    /// </summary>
    private void MakeAvatarsOwned(Transform item)
    {
        int id = GetIndex(item);
        int price = GetPrice(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.BuyAvatar(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                GlobalGameObject.game.storeManager.AvatarsOwned = response.user.avatarsOwned;
                GlobalGameObject.game.storeManager.FreeAvatar = response.user.freeAvatar;
                GlobalGameObject.game.storeManager.AvatarIndex = id;
                int previousMoney = GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = response.user.money;
                GlobalGameObject.game.Save();
                GlobalGameObject.game.analyticsManager.BoughtItem(id, previousMoney, price, ItemType.Avatar);
                SoundManager.PlaySFX("BuyItem");
            }
        }, 0);
    }

    /// <summary>
    /// Also selects the bought blessing and stores the server's count of remaining blessing
    /// matches.
    /// </summary>
    private void MakeBlessingOwned(Transform item)
    {
        int id = GetIndex(item);
        int price = GetPrice(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.BuyBlessing(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                GlobalGameObject.game.storeManager.BlessingsOwned = response.user.blessingsOwned;
                GlobalGameObject.game.storeManager.BlessingIndex = id;
                GlobalGameObject.game.storeManager.RemaningBlessingMatches = response.user.remaningBlessingGames;
                int previousMoney = GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = response.user.money;
                GlobalGameObject.game.analyticsManager.BoughtItem(id, previousMoney, price, ItemType.Blessing);
                SoundManager.PlaySFX("BuyItem");
                GlobalGameObject.game.Save();
            }
        }, 0);
    }

    /// <summary>
    /// Changes only the local index and saves, with no server call and no ownership check.
    /// </summary>
    private void MakeCardsActive(Transform item)
    {
        int id = GetIndex(item);
        GlobalGameObject.game.storeManager.CardIndex = id;
        GlobalGameObject.game.Save();
    }

    /// <summary>
    /// The active avatar is taken from the server's reply, not from the requested index. Error code
    /// 0 is reported as not owning the avatar, and any other error as a generic failure.
    /// </summary>
    private void MakeAvatarsActive(Transform item)
    {
        int id = GetIndex(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.SetActiveAvatar(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error == null)
            {
                GlobalGameObject.game.storeManager.AvatarIndex = response.user.activeAvatar;
                GlobalGameObject.game.Save();
            }
            else if (response.error.code == 0)
            {
                GlobalGameObject.game.ShowMessage("You don't own this avatar", null);
            }
            else
            {
                GlobalGameObject.game.ShowMessage("Failed to set avatar", null);
            }
        });
    }

    /// <summary>
    /// Follows the same flow as MakeAvatarsActive, applied to blessings.
    /// </summary>
    private void MakeBlessingActive(Transform item)
    {
        int id = GetIndex(item);
        Debug.Log("====== blessing ID: " + id);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.SetActiveBLessing(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error == null)
            {
                GlobalGameObject.game.storeManager.BlessingIndex = response.user.activeBlessing;
                GlobalGameObject.game.Save();
            }
            else if (response.error.code == 0)
            {
                GlobalGameObject.game.ShowMessage("You don't own this blessing", null);
            }
            else
            {
                GlobalGameObject.game.ShowMessage("Failed to set blessing", null);
            }
        });
    }

    /// <summary>
    /// The only path here that changes a row's buttons after a server call: on success, the row
    /// switches to its Active state.
    /// </summary>
    private void MakePacksActive(Transform item)
    {
        int id = GetIndex(item);
        int price = GetPrice(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.BuyPack(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                MakeItemActive(item);
                GlobalGameObject.game.storeManager.PacksActive = response.user.packsActive;
                GlobalGameObject.game.storeManager.FreeAvatar = response.user.freeAvatar;
                GlobalGameObject.game.storeManager.FreeCards = response.user.freeCards;
                GlobalGameObject.game.storeManager.BoosterDate = response.user.boosterDate;
                GlobalGameObject.game.storeManager.MoneyBoosterDate = response.user.moneyBoosterDate;
                int previousMoney = GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = response.user.money;
                GlobalGameObject.game.Save();
                // Packs 4 through 6 register against MoneyBoosterDate, and all other ids against
                // BoosterDate. For example, id 5 uses MoneyBoosterDate, while ids 3 and 7 use
                // BoosterDate.
                GlobalGameObject.game.localNotiManager.RegisterPack(id, id > 3 && id <= 6 ? GlobalGameObject.game.storeManager.MoneyBoosterDate : GlobalGameObject.game.storeManager.BoosterDate);
                GlobalGameObject.game.analyticsManager.BoughtItem(id, previousMoney, price, ItemType.Pack);
                SoundManager.PlaySFX("OpenPack");
            }
        }, 0);
    }

    /// <summary>
    /// number is the quantity from the popup and is passed to BuyEmoji and to the emoji analytics
    /// event. price is the single row price from GetPrice and is not multiplied by number.
    /// </summary>
    private void MakeEMojisOwned(Transform item, int number)
    {
        int id = GetIndex(item);
        int price = GetPrice(item);
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.BuyEmoji(id, number, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                GlobalGameObject.game.analyticsManager.BuyEmoji(id.ToString(), number);
                GlobalGameObject.game.storeManager.EmojisOwned = response.user.emojisOwned;
                int previousMoney = GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = response.user.money;
                GlobalGameObject.game.Save();
                GlobalGameObject.game.analyticsManager.BoughtItem(id, previousMoney, price, ItemType.Emoji);
                SoundManager.PlaySFX("BuyItem");
            }
        }, 0);
    }

    private void UseEmoji(int id)
    {
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.UseEmoji(id, response =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (response.error != null)
            {
                Debug.Log("ERROR: " + response.error.message);
            }
            else
            {
                GlobalGameObject.game.storeManager.EmojisOwned = response.user.emojisOwned;
                GlobalGameObject.game.Save();
                SoundManager.PlaySFX("BuyItem");
            }
        }, 0);
    }
}
