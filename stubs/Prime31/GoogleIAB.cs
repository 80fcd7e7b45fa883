// Stand-in for Prime31's Google Play billing plug-in: there is no store on this machine and nothing is paid.
// Billing connects; the inventory holds no purchase and knows the products asked for, without a price (the store's
// prices are not here); a purchase asked for fails as the user's cancel, its failure event reaching the game.
// Only a test's own call (LetNextPurchaseSucceed) has the device's next purchase paid: the store then hands the game the
// purchase's data and a signature of it, and the purchase can be consumed once.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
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

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
        internal static void PurchaseCompleteAwaitingVerification(string data, string signature) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(data, signature); }
        internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
        internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
        internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    public static class GoogleIAB
    {
        const string NotPaid = "the purchase was not paid: no store on this machine";
        // Google Play's response code for a purchase the user did not pay (BILLING_RESPONSE_RESULT_USER_CANCELED).
        const int UserCanceled = 1;

        // The device (SystemInfo.deviceUniqueIdentifier) whose next purchase is paid: none at first, and a new device
        // starts with none.
        static string _paidDevice;
        // The paid purchases not consumed yet.
        static readonly List<GooglePurchase> Unconsumed = new List<GooglePurchase>();

        internal static bool AutoVerifySignatures { get; private set; } = true;

        /// <summary>For a test's own call only (nothing in the game or the host calls it): the store pays the next
        /// purchase asked for.</summary>
        public static void LetNextPurchaseSucceed() { _paidDevice = SystemInfo.deviceUniqueIdentifier; }

        public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

        public static void setAutoVerifySignatures(bool shouldVerify) { AutoVerifySignatures = shouldVerify; }

        public static void queryInventory(string[] skus)
        {
            var infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus) infos.Add(new GoogleSkuInfo { productId = sku, price = string.Empty });
            GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(Unconsumed), infos);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (_paidDevice != SystemInfo.deviceUniqueIdentifier)
            {
                GoogleIABManager.PurchaseFailed(NotPaid, UserCanceled);
                return;
            }
            _paidDevice = null;
            string token = Guid.NewGuid().ToString("N");
            string json = "{\"orderId\":\"" + token + "\",\"productId\":\"" + sku + "\",\"purchaseTime\":"
                + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"developerPayload\":\""
                + developerPayload + "\",\"purchaseToken\":\"" + token + "\"}";
            string signature;
            using (var sha = SHA256.Create()) signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(json)));
            var purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased, originalJson = json, signature = signature };
            Unconsumed.Add(purchase);
            if (!AutoVerifySignatures) GoogleIABManager.PurchaseCompleteAwaitingVerification(json, signature);
            GoogleIABManager.PurchaseSucceeded(purchase);
        }

        /// <summary>Consumes the paid purchase of the product; fails when none is there.</summary>
        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = Unconsumed.Find(p => p.productId == sku);
            if (purchase == null)
            {
                GoogleIABManager.ConsumePurchaseFailed("no purchase of " + sku + " to consume");
                return;
            }
            Unconsumed.Remove(purchase);
            GoogleIABManager.ConsumePurchaseSucceeded(purchase);
        }
    }

    public static class Utils
    {
        public static void logObject(object obj) { Debug.Log(obj); }
    }
}
