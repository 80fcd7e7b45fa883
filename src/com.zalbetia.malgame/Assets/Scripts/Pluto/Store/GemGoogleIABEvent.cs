using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Pluto.Model; 
/// <summary>
/// Gem google IAB event.
/// </summary>
public class GemGoogleIABEvent : SingletonBase<GemGoogleIABEvent>
{
    /// <summary>
    /// The sku info.
    /// </summary>
    private List<GoogleSkuInfo> _skuInfo = new List<GoogleSkuInfo>();
    /// <summary>
    /// The purchases not.
    /// </summary>
    private List<GooglePurchase> _purchasesNot = new List<GooglePurchase>();
    /// <summary>
    /// The query inventory succeeded event end.
    /// </summary>
    /// <value><c>true</c> if query inventory succeeded event end; otherwise, <c>false</c>.</value>
    private bool _queryInventorySucceededEventEnd;
	private GemShopLoad _shopData;
    /// <summary>
    /// The _gem buy step.
    /// </summary>
    private int _gemBuyStep;
    private bool _initialized;
    private string _developerPayload;
    public static GemShopLoad ShopData {
        get {
            return Instance._shopData;
        }
        set {
            Instance._shopData = value;
        }
    }

    public static bool Initialized
    {
        get
        {
            return Instance._initialized;
        }
        set
        {
            Instance._initialized = value;
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the query inventory succeeded event end.
    /// </summary>
    /// <value><c>true</c> if query inventory succeeded event end; otherwise, <c>false</c>.</value>
    public static bool QueryInventorySucceededEventEnd {
        get {
            return Instance._queryInventorySucceededEventEnd;
        }
        set {
            Instance._queryInventorySucceededEventEnd = value;
        }
    }

    public static List<GoogleSkuInfo> SkuInfo {
        get {
            return Instance._skuInfo;
        }
        set {
            Instance._skuInfo = value;
        }
    }
    public static List<GooglePurchase> PurchasesNot {
        get {
            return Instance._purchasesNot;
        }
        set {
            Instance._purchasesNot = value;
        }
    }
    public static string DeveloperPayload {
        get {
            return Instance._developerPayload;
        }
        set {
            Instance._developerPayload = value;
        }
    }
    /// <summary>
    /// ルートに使用されているオブジェクトを管理
    /// </summary>
    /// <description>
    /// ルートに使用されているオブジェクトを管理
    /// </description>
    protected override void Awake()
    {
        if (CheckInstance())
        {
            DontDestroyOnLoad(gameObject);
        }
        ShopData = GetComponent<GemShopLoad>();
    }
    /// <summary>
    /// データの取得
    /// </summary>
    public void SetShopData()
    {
        if (ShopData == null)
        {
            ShopData = GetComponent<GemShopLoad>();
        }
    }
    private void OnEnable()
    {
        // Listen to all events
        GoogleIABManager.billingSupportedEvent += new System.Action(billingSupportedEvent);
        GoogleIABManager.billingNotSupportedEvent += new System.Action<string>(billingNotSupportedEvent);
        GoogleIABManager.queryInventorySucceededEvent += new System.Action<List<GooglePurchase>, List<GoogleSkuInfo>>(queryInventorySucceededEvent);
        GoogleIABManager.queryInventoryFailedEvent += new System.Action<string>(queryInventoryFailedEvent);
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += new System.Action<Prime31.GooglePurchase>(purchaseSucceededEvent);
        GoogleIABManager.purchaseFailedEvent += new System.Action<string, int>(purchaseFailedEvent);
        GoogleIABManager.consumePurchaseSucceededEvent += new System.Action<Prime31.GooglePurchase>(consumePurchaseSucceededEvent);
        GoogleIABManager.consumePurchaseFailedEvent += new System.Action<string>(consumePurchaseFailedEvent);
    }
    private void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    #region Billing Connection

    /// <summary>
    /// Billings the supported event.
    /// </summary>
    void billingSupportedEvent()
    {
        Initialized = true;
        GoogleIAB.setAutoVerifySignatures(false);
        if (ShopData != null)
        {
            List<string> ids = new List<string>();
            foreach (ShopLineup shopLineup in ShopData.ShopLineupList)
            {
                ids.Add(shopLineup.ProductId);
            }
            GoogleIAB.queryInventory(ids.ToArray());
        }
        GameHelper.Log("billingSupportedEvent");
    }

    /// <summary>
    /// Billings the not supported event.
    /// </summary>
    /// <param name="error">Error.</param>
    void billingNotSupportedEvent(string error)
    {
        GameHelper.Log("billingNotSupportedEvent: " + error);
        Initialized = true;
        QueryInventorySucceededEventEnd = true;
    }

    #endregion

    /// <summary>
    /// Queries the inventory succeeded event.
    /// </summary>
    /// <param name="purchases">Purchases.</param>
    /// <param name="skus">Skus.</param>
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        SkuInfo.Clear();
        foreach (GoogleSkuInfo sku in skus)
        {
            SkuInfo.Add(sku);
        }
        if (Debug.isDebugBuild)
        {
            GameHelper.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
            Prime31.Utils.logObject(purchases);
            Prime31.Utils.logObject(skus);
        }
        _gemBuyStep = 0;
        PurchasesNot.Clear();
        foreach (GooglePurchase purchase in purchases)
        {
            // find all items which have not yet been consumed
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                PurchasesNot.Add(purchase);
        }
        QueryInventorySucceededEventEnd = true;
    }
    /// <summary>
    /// Queries the inventory failed event.
    /// </summary>
    /// <param name="error">Error.</param>
    void queryInventoryFailedEvent(string error)
    {
        GameHelper.Log("queryInventoryFailedEvent: " + error);
    }
    /// <summary>
    /// Purchases the complete awaiting verification event.
    /// </summary>
    /// <param name="purchaseData">Purchase data.</param>
    /// <param name="signature">Signature.</param>
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        GameHelper.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
        _gemBuyStep++;
        if (ShopData != null)
        {
            ShopData.PurchaseInfo = purchaseData;
            ShopData.Signature = signature;
        }
    }
    /// <summary>
    /// Purchases the succeeded event.
    /// </summary>
    /// <param name="purchase">Purchase.</param>
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        GameHelper.Log("purchaseSucceededEvent: " + purchase);
        _gemBuyStep++;
        ShopData.ProductId = purchase.productId;
        ShopData.GemBuyNow = true;
        ShopData.SetMask(true);
        GoogleIAB.consumeProduct(purchase.productId);
    }
    /// <summary>
    /// Purchases the failed event.
    /// </summary>
    /// <param name="error">Error.</param>
    /// <param name="response">Response.</param>
    void purchaseFailedEvent(string error, int response)
    {
        GameHelper.Log("purchaseFailedEvent: " + error + ", response: " + response);
        if (ShopData != null)
        {
            ShopData.GemBuyNow = false;
            ShopData.SetMask(false);
            ShopData.WarningShopErrorDialogDisp("ShopBuyCancel", "UI_OK", string.Empty, (string[])null);
        }
    }

    /// <summary>
    /// Consumes the purchase succeeded event.
    /// </summary>
    /// <param name="purchase">Purchase.</param>
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        GameHelper.Log("consumePurchaseSucceededEvent: " + purchase);
        if (ShopData != null)
        {
            ShopData.ProductId = purchase.productId;
            ShopData.OnServerBuyGem();
        }
        ShopData.GemBuyNow = true;
        ShopData.SetMask(true);
        _gemBuyStep++;
    }
    /// <summary>
    /// Consumes the purchase failed event.
    /// </summary>
    /// <param name="error">Error.</param>
    void consumePurchaseFailedEvent(string error)
    {
        GameHelper.Log("consumePurchaseFailedEvent: " + error);
        ShopData.GemBuyNow = false;
        ShopData.SetMask(false);
        _gemBuyStep = 0;
    }
}
