/*
 * Handles in-app purchases of five coin packs on Google Play through OpenIAB in one persistent
 * object. Start subscribes to OpenIAB's events, maps each SKU to itself for the Google store and
 * initializes billing; Purchase turns a button index into a SKU and stores the caller's callback.
 * When a purchase succeeds it is consumed and its coin amount goes to the stored callback or, if
 * there is none, to a ShopCoinController found in the scene. All other events are only printed.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;
using System;

public class PurchaseInappHandler : MonoBehaviour {

    /// <summary>
    /// The first instance is kept; later copies destroy themselves in Start.
    /// </summary>
    public static PurchaseInappHandler mInstance = null;
    /// <summary>
    /// Callback from the latest Purchase call, replaced on each call; when null, coins go to a
    /// ShopCoinController instead.
    /// </summary>
    private GlobalFunction.IntEvent onSuccessEvent;
    private UnityEngine.Object lockpurchase = new UnityEngine.Object();

    void Start() {
        if (mInstance) Destroy(gameObject);
        else {
            mInstance = this;
            OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
            OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
            OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
            OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
            OpenIAB.mapSku("physicbox_product_pelsarex_099", OpenIAB_Android.STORE_GOOGLE, "physicbox_product_pelsarex_099");
            OpenIAB.mapSku("physicbox_product_pelsarex_299", OpenIAB_Android.STORE_GOOGLE, "physicbox_product_pelsarex_299");
            OpenIAB.mapSku("physicbox_product_pelsarex_599", OpenIAB_Android.STORE_GOOGLE, "physicbox_product_pelsarex_599");
            OpenIAB.mapSku("physicbox_product_pelsarex_999", OpenIAB_Android.STORE_GOOGLE, "physicbox_product_pelsarex_999");
            OpenIAB.mapSku("physicbox_product_pelsarex_2999", OpenIAB_Android.STORE_GOOGLE, "physicbox_product_pelsarex_2999");
            InitBilling();
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing, so a duplicate destroyed in Start does
    /// not detach the first instance's handlers.
    /// </summary>
    void OnDisable() {
        OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
        OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
        OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
    }

    public void InitBilling() {
        var key = "YOUR_PUBLIC_KEY_IN_BASE64_FORMAT";
        // Inventory checks are off, signature verification is skipped, and only the Google store
        // is searched, with 20 s and 10 s timeouts.
        var options = new Options {
            checkInventoryTimeoutMs = 20000,
            discoveryTimeoutMs = 10000,
            checkInventory = false,
            verifyMode = OptionsVerifyMode.VERIFY_SKIP,
            prefferedStoreNames = new[] {
                OpenIAB_Android.STORE_GOOGLE
            },
            availableStoreNames = new[] {
                OpenIAB_Android.STORE_GOOGLE
            },
            storeKeys = new Dictionary<string, string>{
                {OpenIAB_Android.STORE_GOOGLE, key},
            },
            storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT,
        };
        OpenIAB.init(options);
    }

    /// <summary>
    /// Button indexes 0 to 3 map to the first four packs; any other value, including negatives,
    /// buys the 2999 pack, e.g. buttonID 7.
    /// </summary>
    public void Purchase(GlobalFunction.IntEvent e, int buttonID) {
        Debug.Log("call purchase");
        onSuccessEvent = e;
        var sku = "physicbox_product_pelsarex_099";
        if (buttonID == 0) sku = "physicbox_product_pelsarex_099";
        else if (buttonID == 1) sku = "physicbox_product_pelsarex_299";
        else if (buttonID == 2) sku = "physicbox_product_pelsarex_599";
        else if (buttonID == 3) sku = "physicbox_product_pelsarex_999";
        else sku = "physicbox_product_pelsarex_2999";
        OpenIAB.purchaseProduct(sku);
    }

    /// <summary>
    /// Coin amounts in the same order as the button indexes: index 0 gives 1000 and index 4 gives
    /// 40000.
    /// </summary>
    static int[] shopCoinPrice = {1000, 3500, 8000, 13000, 40000};

    void successpurchase(string Sku) {
        // A SKU matching no case below is credited with the smallest amount, 1000.
        var addvalue = shopCoinPrice[0];
        switch (Sku) {
            case "physicbox_product_pelsarex_099":
                addvalue = shopCoinPrice[0];
                break;
            case "physicbox_product_pelsarex_299":
                addvalue = shopCoinPrice[1];
                break;
            case "physicbox_product_pelsarex_599":
                addvalue = shopCoinPrice[2];
                break;
            case "physicbox_product_pelsarex_999":
                addvalue = shopCoinPrice[3];
                break;
            case "physicbox_product_pelsarex_2999":
                addvalue = shopCoinPrice[4];
                break;
        }

        // Without a stored callback the coins are added only if a ShopCoinController exists in the
        // current scene.
        if (onSuccessEvent == null) {
            var sc = FindObjectOfType(typeof(ShopCoinController)) as ShopCoinController;
            if (sc != null) {
                sc.addCoin(addvalue);
            }
        } else {
            onSuccessEvent.Invoke(addvalue);
        }
    }

    void OnBillingSupported() {
        print("billingSupportedEvent");
    }

    void OnBillingNotSupported(string error) {
        print("billingNotSupportedEvent: " + error);
    }

    void OnQueryInventorySucceeded(Inventory inventory) {
        print("queryInventorySucceededEvent: " + inventory);
    }

    void OnQueryInventoryFailed(string error) {
        print("queryInventoryFailedEvent: " + error);
    }

    void OnPurchaseSucceeded(Purchase purchase) {
        print("purchaseSucceededEvent: " + purchase);
        // Consumption is requested before coins are granted, inside one lock; the result of
        // consuming is only printed by the consume handlers.
        lock (lockpurchase) {
            OpenIAB.consumeProduct(purchase);
            successpurchase(purchase.Sku);
        }
    }

    void OnPurchaseFailed(int errorCode, string errorMessage) {
        print("purchaseFailedEvent: " + errorMessage);
    }

    void OnConsumePurchaseSucceeded(Purchase purchase) {
        print("consumePurchaseSucceededEvent: " + purchase);
    }

    void OnConsumePurchaseFailed(string error) {
        print("consumePurchaseFailedEvent: " + error);
    }
}
