/*
 * Sells coin packs bought with real money through Unity IAP. Awake registers every productIds
 * entry as a consumable and starts store initialization. BuyCoins allows one purchase at a time
 * and queues it when the store is not ready yet. ProcessPurchase sends each transaction to the
 * server and sets money to the balance the server returns. FinishPurchase hands the result to the
 * waiting callback, and each callback is called once.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Real-money coin packs through the store; the server credits the coins (BeloteAPI.BuyIAP)
public class IAPManager : MonoBehaviour, IStoreListener
{
    private static IAPManager instance;

    public static IAPManager Instance
    {
        get
        {
            // Created on first access on an object kept across scene loads; adding the component
            // runs Awake, which starts the store.
            if (instance == null)
            {
                GameObject go = new GameObject("IAPManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IAPManager>();
            }
            return instance;
        }
    }

    // Indexed by productIndex; 5..8 are coin packs 2..5 at the new-user discount (NGUIStorePurchaseBehaviour.BuyIAP)
    public string[] productIds = { "coins_1", "coins_2", "coins_3", "coins_4", "coins_5", "coins_2_discount", "coins_3_discount", "coins_4_discount", "coins_5_discount" };

    private IStoreController controller;
    /// <summary>
    /// Once initialization fails, every later BuyCoins gets false.
    /// </summary>
    private bool initializeFailed;
    private string waitingProductId;
    private Action<bool> purchaseCallback;

    private void Awake()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in productIds)
            builder.AddProduct(id, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyCoins(int productIndex, Action<bool> callback)
    {
        // The request is refused at once when the store failed, a purchase is already pending, or
        // the index is out of range, such as 9 with nine ids.
        if (initializeFailed || purchaseCallback != null || productIndex < 0 || productIndex >= productIds.Length)
        {
            callback(false);
            return;
        }
        purchaseCallback = callback;
        if (controller != null)
            controller.InitiatePurchase(productIds[productIndex]);
        else
            waitingProductId = productIds[productIndex];
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        if (waitingProductId != null)
        {
            controller.InitiatePurchase(waitingProductId);
            waitingProductId = null;
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP initialization failed: " + error);
        initializeFailed = true;
        waitingProductId = null;
        // A purchase waiting for initialization receives false.
        FinishPurchase(false);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;
        // The product index is recovered from its id, and the timestamp is UTC in round-trip ISO
        // 8601 format. Money is replaced with the server's balance, not added to.
        GlobalGameObject.game.api.BuyIAP(Array.IndexOf(productIds, product.definition.id), product.transactionID, DateTime.UtcNow.ToString("o"), product.receipt, response =>
        {
            if (response.error == null)
            {
                GlobalGameObject.game.moneyManager.Money = response.money;
                GlobalGameObject.game.Save();
            }
            else
            {
                Debug.Log("buyIAP failed: " + response.error.message);
            }
            FinishPurchase(response.error == null);
        });
        // Complete is returned before BuyIAP replies; the caller learns the result later through
        // FinishPurchase.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
        FinishPurchase(false);
    }

    private void FinishPurchase(bool success)
    {
        // The callback is cleared before it runs, so it can start a new purchase. With no purchase
        // waiting, the result is dropped.
        Action<bool> callback = purchaseCallback;
        purchaseCallback = null;
        if (callback != null)
            callback(success);
    }
}
