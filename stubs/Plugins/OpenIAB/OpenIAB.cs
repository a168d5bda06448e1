// Stand-in for the OpenIAB (OnePF) billing plug-in: answers unpaid, so every purchase ends in purchaseFailedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int discoveryTimeoutMs = 5000;
        public bool checkInventory = true;
        public int checkInventoryTimeoutMs = 10000;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;
        public string[] prefferedStoreNames = new string[0];
        public string[] availableStoreNames = new string[0];
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_AMAZON = "com.amazon.apps";
        public const string STORE_SAMSUNG = "com.samsung.apps";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public class Purchase
    {
        public string OrderId;
        public string Sku;
        public string Receipt;
    }

    // The plug-in's callbacks; they arrive on the frame after the call, as the native side answers later.
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void BillingSupported() { Host.Post(() => billingSupportedEvent?.Invoke()); }
        internal static void PurchaseSucceeded(Purchase purchase) { Host.Post(() => purchaseSucceededEvent?.Invoke(purchase)); }
        internal static void PurchaseFailed(int code, string error) { Host.Post(() => purchaseFailedEvent?.Invoke(code, error)); }
    }

    public static class OpenIAB
    {
        // Billing answers unpaid. Only a test sets this, by reflection.
        private static bool paid;

        // the store's "user cancelled" answer: the purchase was not paid
        private const int UnpaidCode = 1;

        private static bool initialized;
        private static string storeName;
        private static readonly Dictionary<string, Dictionary<string, string>> skuMap = new Dictionary<string, Dictionary<string, string>>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Dictionary<string, string> map;
            if (!skuMap.TryGetValue(storeName, out map)) skuMap[storeName] = map = new Dictionary<string, string>();
            map[sku] = storeSku;
        }

        public static void init(Options options)
        {
            options = options ?? new Options();
            // The store is the first preferred name, else the first available one, else Google
            // Play. OpenIAB's store discovery is skipped, so the search strategy and timeouts in
            // Options are not used.
            storeName = options.prefferedStoreNames != null && options.prefferedStoreNames.Length > 0 ? options.prefferedStoreNames[0]
                : options.availableStoreNames != null && options.availableStoreNames.Length > 0 ? options.availableStoreNames[0] : OpenIAB_Android.STORE_GOOGLE;
            initialized = true;
            Debug.Log("OpenIAB: init, store " + storeName);
            // Billing is always reported as supported, whatever the options hold, whereas OpenIAB
            // raises billingNotSupportedEvent when setup fails.
            OpenIABEventManager.BillingSupported();
        }

        public static void unbindService()
        {
            initialized = false;
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            Debug.Log("OpenIAB: purchaseProduct " + sku);
            if (!initialized)
            {
                OpenIABEventManager.PurchaseFailed(-1, "OpenIAB is not initialized");
                return;
            }
            if (!paid)
            {
                OpenIABEventManager.PurchaseFailed(UnpaidCode, "Purchase not paid");
                return;
            }
            string orderId = Guid.NewGuid().ToString();
            var json = new Dictionary<string, object> { { "orderId", orderId }, { "productId", StoreSku(sku) }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 }, { "developerPayload", developerPayload } };
            OpenIABEventManager.PurchaseSucceeded(new Purchase { OrderId = orderId, Sku = sku, Receipt = Json.Serialize(json) });
        }

        public static void consumeProduct(Purchase purchase)
        {
            // The purchase is only logged and no consume event follows, unlike OpenIAB, which
            // answers through consumePurchaseSucceededEvent or consumePurchaseFailedEvent.
            Debug.Log("OpenIAB: consumeProduct " + purchase.Sku);
        }

        private static string StoreSku(string sku)
        {
            Dictionary<string, string> map;
            string storeSku;
            return storeName != null && skuMap.TryGetValue(storeName, out map) && map.TryGetValue(sku, out storeSku) ? storeSku : sku;
        }
    }
}
