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
        public string ItemType;
        public string OrderId;
        public string Sku;
        public long PurchaseTime;
        public int PurchaseState;
        public string DeveloperPayload;
        public string Token;
        public string OriginalJson;
        public string Signature;
        public string AppstoreName;
        public string Receipt;
    }

    public class SkuDetails
    {
        public string ItemType;
        public string Sku;
        public string Title;
        public string Description;
        public string Price;
    }

    public class Inventory
    {
        private readonly Dictionary<string, Purchase> purchases;
        private readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();

        internal Inventory(Dictionary<string, Purchase> owned, IEnumerable<string> skus)
        {
            purchases = new Dictionary<string, Purchase>(owned);
            foreach (string sku in skus) details[sku] = new SkuDetails { Sku = sku, ItemType = "inapp" };
        }

        public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }
        public Purchase GetPurchase(string sku) { Purchase p; return purchases.TryGetValue(sku, out p) ? p : null; }
        public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchases.Values); }
        public bool HasDetails(string sku) { return details.ContainsKey(sku); }
        public SkuDetails GetSkuDetails(string sku) { SkuDetails d; return details.TryGetValue(sku, out d) ? d : null; }
        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(details.Values); }
    }

    // The plug-in's callbacks; they arrive on the frame after the call, as the native side answers later.
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;

        internal static void BillingSupported() { Host.Post(() => billingSupportedEvent?.Invoke()); }
        internal static void BillingNotSupported(string error) { Host.Post(() => billingNotSupportedEvent?.Invoke(error)); }
        internal static void QueryInventorySucceeded(Inventory inventory) { Host.Post(() => queryInventorySucceededEvent?.Invoke(inventory)); }
        internal static void QueryInventoryFailed(string error) { Host.Post(() => queryInventoryFailedEvent?.Invoke(error)); }
        internal static void PurchaseSucceeded(Purchase purchase) { Host.Post(() => purchaseSucceededEvent?.Invoke(purchase)); }
        internal static void PurchaseFailed(int code, string error) { Host.Post(() => purchaseFailedEvent?.Invoke(code, error)); }
        internal static void ConsumeSucceeded(Purchase purchase) { Host.Post(() => consumePurchaseSucceededEvent?.Invoke(purchase)); }
        internal static void ConsumeFailed(string error) { Host.Post(() => consumePurchaseFailedEvent?.Invoke(error)); }
        internal static void RestoreSucceeded() { Host.Post(() => restoreSucceededEvent?.Invoke()); }
        internal static void RestoreFailed(string error) { Host.Post(() => restoreFailedEvent?.Invoke(error)); }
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
        private static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Dictionary<string, string> map;
            if (!skuMap.TryGetValue(storeName, out map)) skuMap[storeName] = map = new Dictionary<string, string>();
            map[sku] = storeSku;
        }

        public static void init(Options options)
        {
            options = options ?? new Options();
            storeName = options.prefferedStoreNames != null && options.prefferedStoreNames.Length > 0 ? options.prefferedStoreNames[0]
                : options.availableStoreNames != null && options.availableStoreNames.Length > 0 ? options.availableStoreNames[0] : OpenIAB_Android.STORE_GOOGLE;
            initialized = true;
            Debug.Log("OpenIAB: init, store " + storeName);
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
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var json = new Dictionary<string, object> { { "orderId", orderId }, { "productId", StoreSku(sku) }, { "purchaseTime", time }, { "purchaseState", 0 }, { "developerPayload", developerPayload } };
            var purchase = new Purchase
            {
                ItemType = "inapp", OrderId = orderId, Sku = sku, PurchaseTime = time, DeveloperPayload = developerPayload,
                Token = Guid.NewGuid().ToString("N"), OriginalJson = Json.Serialize(json), Signature = "", AppstoreName = storeName
            };
            purchase.Receipt = purchase.OriginalJson;
            owned[sku] = purchase;
            OpenIABEventManager.PurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (purchase != null && owned.Remove(purchase.Sku)) OpenIABEventManager.ConsumeSucceeded(purchase);
            else OpenIABEventManager.ConsumeFailed("Item not owned");
        }

        public static void queryInventory()
        {
            queryInventory(new string[0]);
        }

        public static void queryInventory(string[] skus)
        {
            if (!initialized) OpenIABEventManager.QueryInventoryFailed("OpenIAB is not initialized");
            else OpenIABEventManager.QueryInventorySucceeded(new Inventory(owned, skus));
        }

        public static void restoreTransactions()
        {
            if (!initialized) OpenIABEventManager.RestoreFailed("OpenIAB is not initialized");
            else OpenIABEventManager.RestoreSucceeded();
        }

        private static string StoreSku(string sku)
        {
            Dictionary<string, string> map;
            string storeSku;
            return storeName != null && skuMap.TryGetValue(storeName, out map) && map.TryGetValue(sku, out storeSku) ? storeSku : sku;
        }
    }
}
