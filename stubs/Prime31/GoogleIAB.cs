// Stand-in for Prime31's Google Play billing plug-in: there is no store on this machine and nothing is ever paid.
// Billing reports itself unsupported, and a purchase asked for fails, its failure event reaching the game.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled,
            Refunded,
        }

        public string productId { get; set; }

        public GooglePurchaseState purchaseState { get; set; }

        /// <summary>The purchase as the store's JSON, and the store's signature of it.</summary>
        public string originalJson { get; set; }

        public string signature { get; set; }
    }

    public class GoogleSkuInfo
    {
        public string productId { get; set; }

        public string price { get; set; }

        public long priceAmountMicros { get; set; }
    }

    /// <summary>The plug-in's events, as its native side would raise them.</summary>
    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
        internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
        internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    public static class GoogleIAB
    {
        const string NoStore = "billing is not available: no store on this machine";
        // Google Play's response code for a purchase the user did not pay (BILLING_RESPONSE_RESULT_USER_CANCELED).
        const int UserCanceled = 1;

        internal static bool AutoVerifySignatures { get; private set; } = true;

        public static void init(string publicKey) { GoogleIABManager.BillingNotSupported(NoStore); }

        public static void setAutoVerifySignatures(bool shouldVerify) { AutoVerifySignatures = shouldVerify; }

        public static void queryInventory(string[] skus) { GoogleIABManager.QueryInventoryFailed(NoStore); }

        public static void purchaseProduct(string sku, string developerPayload) { GoogleIABManager.PurchaseFailed(NoStore, UserCanceled); }

        /// <summary>Nothing was bought, so nothing is there to consume.</summary>
        public static void consumeProduct(string sku) { GoogleIABManager.ConsumePurchaseFailed(NoStore); }
    }

    public static class Utils
    {
        public static void logObject(object obj) { Debug.Log(obj); }
    }
}
