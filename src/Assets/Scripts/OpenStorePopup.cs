/*
 * Makes a store item clickable. On click, it opens the store popup for itself through
 * storeBehaviour, with the title and description optionally localized and shaped by ArabicFixer.
 * It then records a preview analytics event. The grid type comes from the parent's name and the
 * item index from the item's own name; Awake caches both once.
 */
using ArabicSupport;
using UnityEngine;

public class OpenStorePopup : MonoBehaviour
{
    public NGUIStoreBehaviour storeBehaviour;
    public string title;
    public string description;
    public bool localize;
    public bool localizeDesc;
    public string[] chatBubbles = new string[8];
    private string type;
    private int id;

    private void Awake()
    {
        type = transform.parent.name;
        // A name without a space is parsed whole; otherwise the second token is used. So "3" gives
        // 3 and "2Free 7" gives 7, while non-numeric text throws.
        id = int.Parse(name.Split(' ').Length == 1 ? name : name.Split(' ')[1]);
    }

    private void OnClick()
    {
        // Chat items also pass chatBubbles, and pack items pass their child CountdownTimer. The
        // first argument is true only for CurrencyGrid items, so it is false in both of the first
        // two branches.
        if (type == "ChatGrid")
            storeBehaviour.OpenPopup(false, transform,
                localize ? ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(title)) : title,
                localizeDesc ? ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(description)) : description,
                chatBubbles);
        else if (type == "PacksGrid")
            storeBehaviour.OpenPopup(type == "CurrencyGrid", transform,
                localize ? ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(title)) : title,
                localizeDesc ? ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(description)) : description,
                null, GetComponentInChildren<CountdownTimer>());
        else
            storeBehaviour.OpenPopup(type == "CurrencyGrid", transform,
                localize ? ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(title)) : title,
                localizeDesc ? ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation(description)) : description);


        // === send analytic event ===
        ItemType itemType = ItemType.Pack;
        // Any parent name not listed here keeps the Pack default.
        switch (type)
        {
            case "ChatGrid":
                itemType = ItemType.Chat;
                break;
            case "CardsGrid":
                itemType = ItemType.Cards;
                break;
            case "AvatarsGrid":
                itemType = ItemType.Avatar;
                break;
            case "PacksGrid":
                itemType = ItemType.Pack;
                break;
            case "CurrencyGrid":
                itemType = ItemType.Currency;
                break;
            case "BlessingsGrid":
                itemType = ItemType.Blessing;
                break;
        }

        GlobalGameObject.game.analyticsManager.PreviewItem(id, GlobalGameObject.game.moneyManager.Money, itemType);
    }
}
