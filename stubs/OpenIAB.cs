// Stands in for the OpenIAB in-app billing plugin (OnePF). Billing here never takes money and never
// grants a purchase: purchaseProduct prints the SKU asked for and answers through
// purchaseFailedEvent that it was not paid. Only a test's own code can switch purchases to succeed,
// through OpenIAB.purchasesSucceedForTest (false by default, cleared on every EngineLoop reset).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_SKIP }
    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public class Purchase
    {
        public string Sku { get; }
        internal Purchase(string sku) { Sku = sku; }
        public override string ToString() => "Purchase(sku: " + Sku + ")";
    }

    public class Inventory
    {
        public override string ToString() => "Inventory(empty)";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void PurchaseSucceeded(Purchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(int code, string message) => purchaseFailedEvent?.Invoke(code, message);
        internal static void ConsumeSucceeded(Purchase p) => consumePurchaseSucceededEvent?.Invoke(p);

        static OpenIABEventManager()
        {
            EngineLoop.Resetting += () =>
            {
                billingSupportedEvent = null; billingNotSupportedEvent = null;
                queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
                purchaseSucceededEvent = null; purchaseFailedEvent = null;
                consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
            };
        }
    }

    public static class OpenIAB
    {
        /// <summary>The error code purchaseFailedEvent carries for an unpaid purchase (user cancelled).</summary>
        public const int NotPaidErrorCode = 1;

        /// <summary>Test-only switch: while true, purchaseProduct grants the SKU. Cleared on reset.</summary>
        public static bool purchasesSucceedForTest;

        /// <summary>Maps a SKU to a store's own SKU; every store SKU is the same here, so nothing to keep.</summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            Debug.Log("[OpenIAB] init (stores: " + string.Join(", ", options.availableStoreNames ?? new string[0]) + ")");
            OpenIABEventManager.BillingSupported();
        }

        public static void purchaseProduct(string sku) => purchaseProduct(sku, "");
        public static void purchaseProduct(string sku, string developerPayload)
        {
            Debug.Log("[OpenIAB] purchaseProduct " + sku);
            if (purchasesSucceedForTest) OpenIABEventManager.PurchaseSucceeded(new Purchase(sku));
            else OpenIABEventManager.PurchaseFailed(NotPaidErrorCode, "Purchase of " + sku + " not paid: billing is not available here.");
        }

        public static void consumeProduct(Purchase purchase)
        {
            Debug.Log("[OpenIAB] consumeProduct " + purchase.Sku);
            OpenIABEventManager.ConsumeSucceeded(purchase);
        }

        static OpenIAB() { EngineLoop.Resetting += () => { purchasesSucceedForTest = false; }; }
    }
}
