/*
 * A Unity scene component that drives the gem shop's server calls: loading the shop lineup,
 * reloading it after an info-event check, fetching a developer payload, sending a gem purchase,
 * and replaying unconsumed Google Play purchases. Each public On... or RestoreCheckStart method
 * resets the shared flags, clears the state stack (except a buy made during a restore) and pushes
 * one state method. That state method is called repeatedly until it pulls itself. The state starts
 * a coroutine that sends a RequestHelper request and waits on _shopLoaded, which each listener
 * callback sets true. The coroutine then hands the server error to a callback that picks the next
 * phase, or shows an error dialog whose handling decides to retry, stop or finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static gv;
using Pluto.Gatsha;
using Pluto.Network;
using Pluto.Model;
using Pluto.UI;

/// <summary>
/// Implements the network listener interfaces, so this object receives the response and failure
/// callbacks for the requests it sends; every callback sets _shopLoaded so that the waiting
/// coroutine can stop.
/// </summary>
public class GemShopLoad : ScenePlutoBase, BuyGemListener.IEventListener, CheckInfoEventListener.IEventListener, GetDeveloperPayloadListener.IEventListener, Pluto.Network.DB.IGetShopLineupListListener {
    /// <summary>
    /// Prefab cloned once into _maskClone by CreateMask; the Reboot branches also activate this
    /// prefab reference directly.
    /// </summary>
    public GameObject _maskLayer;
    [SerializeField]   
    private GameObject _warningShopError;
    [SerializeField]
    private GameObject _warningWayGemBuy;
    
    /// <summary>
    /// Completion flag shared by all requests: entry methods and some callbacks reset it to false,
    /// and every onX/onXFailed listener sets it true.
    /// </summary>
    private bool _shopLoaded = false;
    /// <summary>
    /// Cleared by OnApplicationPause, onBuyGem, onBuyGemFailed and restore steps 5 and 8.
    /// </summary>
    private bool _gemBuyNow =false;
    private ShopLineup _shopBuyData;
    private string _productId;
    private string _receipt;
    private string _purchaseInfo;
    private string _signature;
    private GameObject _maskClone;
    /// <summary>
    /// 0 means CoroutineServerBuyGem must first make sure the lineup is loaded; 1 means it can send
    /// the buy request.
    /// </summary>
    private int _loadStep;
    /// <summary>
    /// Step of StateServerGetRestoreStart, kept apart from State.Phase because a buy state can be
    /// pushed on top during a restore.
    /// </summary>
    private int _restoreStep;
    
    private bool _shopRestoreNow = false;
    /// <summary>
    /// True while a restored purchase is being saved; restore step 9 waits for
    /// CoroutineServerBuyGem to set it false, and OnServerBuyGem keeps the state stack when it is
    /// true.
    /// </summary>
    private bool _shopSaveTransaction = false;
	
	/// <summary>
	/// Passed to Prime31.GoogleIAB.init by SetAllProducts.
	/// </summary>
	private string _google_key = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
    
    /// <summary>
    /// Set true after a lineup, buy or payload request succeeds, and reset to false by every entry
    /// method.
    /// </summary>
    private bool _serverLoaded = true;

    List<ShopLineup> _shopLineupList = new List<ShopLineup>();
    GameObject _shopCommonObj;

	protected override void Awake() {
        _serverLoaded = true;
    }
	
    protected override void Start () {
    }

    /// <summary>
    /// Retries CreateMask on every frame, but it returns at once after the first clone has been
    /// made.
    /// </summary>
    protected override void Update () {
        CreateMask();

        base.Update();
    }
    /// <summary>
    /// When the app is paused in the middle of a purchase, clears the buy flag and hides the mask
    /// on the shared GemGoogleIABEvent.ShopData instance, which may not be this object.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus == true && _gemBuyNow == true)
        {
            _gemBuyNow = false;
            GemGoogleIABEvent.ShopData.SetMask(false);
        }
    }

    public bool ServerLoaded {
        get { return _serverLoaded; }
        set { _serverLoaded = value; }
    }

    public bool GemBuyNow {
        get { return _gemBuyNow; }
        set { _gemBuyNow = value; }
    }
    public bool ShopRestoreNow {
        get { return _shopRestoreNow; }
        set { _shopRestoreNow = value; }
    }
    public bool ShopSaveTransaction {
        get { return _shopSaveTransaction; }
        set { _shopSaveTransaction = value; }
    }

    public List<ShopLineup> ShopLineupList {
        get { return _shopLineupList; }
        set { _shopLineupList = value; }   
    }

    public ShopLineup ShopBuyData {
        get { return _shopBuyData; }
        set { _shopBuyData = value; }   
    }

    public string ProductId {
        get { return _productId; }
        set { _productId = value; }
    }

    public string Receipt {
        get { return _receipt; }
        set { _receipt = value; }
    }

    public string PurchaseInfo {
        get { return _purchaseInfo; }
        set { _purchaseInfo = value; }
    }

    public string Signature {
        get { return _signature; }
        set { _signature = value; }
    }

    public GameObject ShopCommonObj {
        get { return _shopCommonObj; }
        set { _shopCommonObj = value; }
    }

    /// <summary>
    /// Does nothing until CreateMask has found a UIRoot and cloned the mask.
    /// </summary>
    public void SetMask(bool disp) {
        if (_maskClone != null) {
            _maskClone.SetActive(disp);
        }
    }

    /// <summary>
    /// Wraps the single message into the args array that the dialog's OpenDialog expects.
    /// </summary>
    public GameObject WarningShopErrorDialogDisp(string id, 
            string yesBtn, string noBtn, string message) {
        string[] args = new string[]{message};

        return WarningShopErrorDialogDisp(id, yesBtn, noBtn, args);
    }

    /// <summary>
    /// Finds the first GameObject carrying a UIRoot, adds a shop error dialog under it, and stores
    /// its DialogCommon in _dialog so that GetDialogEnd can poll it. Returns null, with no dialog
    /// shown, when there is no UIRoot.
    /// </summary>
    public GameObject WarningShopErrorDialogDisp(string id, 
            string yesBtn = "UI_OK", string noBtn = "", string[] args = null) {
        GameObject uiRoot = null;
        GameObject[] gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject gameObject in gameObjects) {
            if (gameObject.GetComponent<UIRoot>() != null) {
                uiRoot = gameObject;
                break;
            }
        }
        if (uiRoot == null) {
            return null;
        }
        GameObject warningDialog = NGUITools.AddChild(uiRoot, _warningShopError);
        _dialog = warningDialog.transform.FindChild("Dialog").GetComponent<DialogCommon>();
        _dialog.YesBtnLabel = yesBtn;
        _dialog.NoBtnLabel = noBtn;
        // The No button is shown only when a non-empty label is given, so the default "" gives a
        // dialog with a single button.
        _dialog.NoBtnDisp = (noBtn != string.Empty) ? true : false;
        // In the Battle scene the dialog is scaled to 0.01 on X and Y; everywhere else it keeps
        // unit scale.
        if (Director.ThisScene == "Battle") {
            warningDialog.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        } else {
            warningDialog.transform.localScale = Vector3.one;
        }
        WarningBtnShopError warningBtnShopError = warningDialog.GetComponent<WarningBtnShopError>();
        warningBtnShopError.OpenDialog(id, args);

        return warningDialog;
    }

    /// <summary>
    /// Same UIRoot lookup and Battle scaling as the error dialog, but it does not set _dialog, so
    /// GetDialogEnd does not wait on this dialog.
    /// </summary>
    public GameObject WarningWayGemBuyDisp() {
        GameObject uiRoot = null;
        GameObject[] gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject gameObject in gameObjects) {
            if (gameObject.GetComponent<UIRoot>() != null) {
                uiRoot = gameObject;
                break;
            }
        }
        if (uiRoot == null) {
            return null;
        }
        GameObject warningDialog = NGUITools.AddChild(uiRoot, _warningWayGemBuy);
        if (Director.ThisScene == "Battle") {
            warningDialog.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        } else {
            warningDialog.transform.localScale = Vector3.one;
        }
        WarningBtnWayGemBuy warningBtnWayGemBuy = warningDialog.GetComponent<WarningBtnWayGemBuy>();
        warningBtnWayGemBuy.OpenDialog();

        return warningDialog;
    }

    /// <summary>
    /// Used by the error phases of every state method. It returns true when no dialog is tracked,
    /// and false only while the tracked dialog's Result is still None.
    /// </summary>
    public bool GetDialogEnd() {
        if (_dialog == null) {
            return true;
        }
        if (_dialog.Result == DialogCommon.Results.None) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Creates a dialog only if none is tracked, then records the error and pushes the
    /// connection-error state. Callers set their own error phase right after this call.
    /// </summary>
    public void SetWarningShopErrorDialog(ErrorCode error) {
        if (_dialog == null) {
            GameObject uiRoot = null;
            GameObject[] gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
            foreach (GameObject gameObject in gameObjects) {
                if (gameObject.GetComponent<UIRoot>() != null) {
                    uiRoot = gameObject;
                    break;
                }
            }
            if (uiRoot == null) {
                return;
            }
            GameObject warningDialog = NGUITools.AddChild(uiRoot, _warningShopError);
            if (Director.ThisScene == "Battle") {
                warningDialog.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            } else {
                warningDialog.transform.localScale = Vector3.one;
            }
            _dialog = warningDialog.transform.FindChild("Dialog").GetComponent<DialogCommon>();
        }
        SetServerError(error);
        SetErrorCodeDialog();
    }

    /// <summary>
    /// Starts the pushed StateConnectionError at phase 0.
    /// </summary>
    public void SetErrorCodeDialog() {
        State.Phase = 0;
        State.Push(StateConnectionError);
    }

    /// <summary>
    /// Stores the UILoading child of the first UIRoot in _uiLoading; if either is missing, the
    /// previous value is left unchanged.
    /// </summary>
    private void SetLoading() {
        GameObject uiRoot = null;
        GameObject[] gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject gameObject in gameObjects) {
            if (gameObject.GetComponent<UIRoot>() != null) {
                uiRoot = gameObject;
                break;
            }
        }
        if (uiRoot == null) {
            return;
        }
        if (uiRoot.transform.FindChild("UILoading") == null) {
            return;
        }
        GameObject loading = uiRoot.transform.FindChild("UILoading").gameObject;
        _uiLoading = loading.GetComponent<UILoading>();
    }

    /// <summary>
    /// Order matters: flags are reset and the stack is cleared before the restore state is pushed,
    /// so no earlier state resumes afterwards.
    /// </summary>
    public void RestoreCheckStart() {
        SetMask(true);
        ShopRestoreNow = true;
        SetLoading();
        _serverLoaded = _shopLoaded = false;
        _restoreStep = State.Phase = 0;
        State.Clear();
        State.Push(StateServerGetRestoreStart);
    }

    /// <summary>
    /// Restore flow: 0 loads the lineup, 3 starts the store query, 4 waits for it, 6 picks the next
    /// unconsumed purchase, 9 waits until it is saved and then loops, and 5 or 8 ends. Steps 1 and
    /// 7 only wait. The method always returns Yield and leaves by calling State.Pull.
    /// </summary>
    StateStack.Result StateServerGetRestoreStart() {
        StateStack.Result result = StateStack.Result.Yield;

        // Sets step 1 before the coroutine starts, so later frames idle until the callback sets
        // step 3 (success) or step 2 (error).
        if (_restoreStep == 0) {
            _restoreStep = 1;
            SetMask(true);
            LoadingActivate(0, true);
            StartCoroutine(CoroutineServerGetShopListup((r) => {
                if (r == ErrorCode.Error_None) {
                    SetMask(false);
                    LoadingDeactivate();
                    _restoreStep = 3;       
                }
                else {           
                    SetMask(false);
                    LoadingDeactivate();
                    SetWarningShopErrorDialog(r);
                    _restoreStep = 2;
                }
            }));
        }
        else if (_restoreStep == 1) {
        }
        else if (_restoreStep == 2) {
            // Step 2 runs only after the error dialog is closed. It then chooses the next step
            // from how the recorded server error should be handled.
            if (GetDialogEnd()) { 
                // Retry and any handling not listed below both go back to step 0, which sends the
                // lineup request again.
                if (GetErrorDealing(ServerError) == ErrorDealings.Retry) {
                    LoadingActivate(0, true);
                    _restoreStep = 0;    
                }
                else if (GetErrorDealing(ServerError) >= ErrorDealings.Reboot) {
                    // Reboot or a higher level parks the flow at step 1 with the mask layer shown;
                    // nothing here advances it further.
                    _maskLayer.SetActive(true);
                    _restoreStep = 1;     
                }
                else if (GetErrorDealing(ServerError) == ErrorDealings.Warning) {
                    // A Warning ends the restore through step 5 without checking the store.
                    SetMask(false);
                    LoadingDeactivate();
                    _restoreStep = 5;    
                }
                else {
                    LoadingActivate(0, true);
                    _restoreStep = 0;    
                }
            }
        }
        else if (_restoreStep == 3) {
            // On Android the store query runs after GoogleIAB.init, and ShopSaveTransaction is set
            // before it. On other platforms the query is marked as finished at once, so step 4
            // goes straight on to checking PurchasesNot.
            if (Application.platform == RuntimePlatform.Android) {
                ShopSaveTransaction = true;
                SetAllProducts();
            }
            else {
                GemGoogleIABEvent.QueryInventorySucceededEventEnd = true;
            }
            _restoreStep = 4;  
        }
        else if (_restoreStep == 4) {
            // Both branches are identical: once the query has ended, any unconsumed purchase sends
            // the flow to step 6, and none sends it to step 5.
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                if (GemGoogleIABEvent.QueryInventorySucceededEventEnd) {
                    if (GemGoogleIABEvent.PurchasesNot.Count > 0) {
                        _restoreStep = 6;       
                    }
                    else {
                        _restoreStep = 5;       
                    }
                }
            }
            else {
                if (GemGoogleIABEvent.QueryInventorySucceededEventEnd) {
                    if (GemGoogleIABEvent.PurchasesNot.Count > 0) {
                        _restoreStep = 6;       
                    }
                    else {
                        _restoreStep = 5;       
                    }
                }
            }
        }
        else if (_restoreStep == 5) {
            ShopRestoreNow = false;
            GemBuyNow = false;
            ShopSaveTransaction = false;
            State.Pull();
        }
        else if (_restoreStep == 6) {
            // Only the first purchase in PurchasesNot is handled per pass: its JSON, signature and
            // product id are copied onto the shared ShopData, so that the buy request can send
            // them to the server.
            foreach (var googlePurchase in GemGoogleIABEvent.PurchasesNot) {

                GemGoogleIABEvent.ShopData.PurchaseInfo = googlePurchase.originalJson;
                GemGoogleIABEvent.ShopData.Signature = googlePurchase.signature;

                GemGoogleIABEvent.ShopData.ProductId = googlePurchase.productId;

                // Consumes the product with the store. The flow then waits at step 9 and does not
                // iterate further.
                Prime31.GoogleIAB.consumeProduct(googlePurchase.productId);

                _restoreStep = 9;       
                break;
            }
        }
        else if (_restoreStep == 7) {
            if (ShopSaveTransaction == false) {
                _restoreStep = 8;       
            }
        }
        else if (_restoreStep == 8) {
            if (GetDialogEnd()) {
                ShopRestoreNow = false;
                GemBuyNow = false;
                ShopSaveTransaction = false;
                
                State.Pull();
            }
        }
        else if (_restoreStep == 9) {
            // Waits for two things: ShopSaveTransaction must be false, which CoroutineServerBuyGem
            // sets after a successful buy, and the result dialog must be closed. Clearing _dialog
            // stops the next GetDialogEnd from seeing the finished dialog.
            if (ShopSaveTransaction == false) {
                if (GetDialogEnd()) {
                    _dialog = null;
                    // Removes only the first purchase whose product id matches the one just saved.
                    // The break right after Remove means the foreach never goes on over the
                    // changed list.
                    foreach (var googlePurchase in GemGoogleIABEvent.PurchasesNot) {
                        if (GemGoogleIABEvent.ShopData.ProductId == googlePurchase.productId) {
                            GemGoogleIABEvent.PurchasesNot.Remove(googlePurchase);
                            break;
                        }
                    }
                    // With purchases left, sets ShopSaveTransaction again and returns to step 6.
                    // For example, with three pending purchases the 6→9 loop runs three times
                    // before step 8 ends the restore.
                    if (GemGoogleIABEvent.PurchasesNot.Count > 0) {
                        ShopSaveTransaction = true;
                        _restoreStep = 6;
                    }
                    else {
                        _restoreStep = 8;       
                    }
                }
            }    
        }

        return result;
    }

    /// <summary>
    /// Starts the Google billing setup with the stored key; restore step 4 then waits for
    /// QueryInventorySucceededEventEnd.
    /// </summary>
    public void SetAllProducts() {
		Prime31.GoogleIAB.init(_google_key);
    }

    /// <summary>
    /// Plain lineup load: the stack is cleared and only StateServerGetShopListup runs.
    /// </summary>
    public void OnServerGetShopListup() {
        SetMask(true);
        SetLoading();
        _serverLoaded = _shopLoaded = false;
        State.Phase = 0;
        State.Clear();
        State.Push(StateServerGetShopListup);
    }

    /// <summary>
    /// Phase 0 sends the request. 1 waits for the callback, 10 pulls the state, and 100 handles the
    /// error once the dialog closes.
    /// </summary>
    StateStack.Result StateServerGetShopListup() {
        StateStack.Result result = StateStack.Result.Yield;

        switch (State.Phase) {
            case 0:
                State.Phase = 1;
                SetMask(true);
                LoadingActivate(0, true);
                // On success, LoadingDeactivate is called but SetMask(false) is not, unlike the
                // error path.
                StartCoroutine(CoroutineServerGetShopListup((r) => {
                    if (r == ErrorCode.Error_None) {
                        LoadingDeactivate();
                        State.Phase = 10;
                    }
                    else {
                        SetMask(false);
                        LoadingDeactivate();
                        SetWarningShopErrorDialog(r);
                        State.Phase = 100;
                    }
                }));
                break;
            case 10:
                State.Pull();
                break;
            case 100:
                if (GetDialogEnd()) {  
                    if (GetErrorDealing(ServerError) == ErrorDealings.Retry) {
                        LoadingActivate(0, true);
                        State.Phase = 0;
                    }
                    else if (GetErrorDealing(ServerError) >= ErrorDealings.Reboot) {
                        _maskLayer.SetActive(true);
                        // Reboot moves to phase 101, which matches no case, so the state keeps
                        // yielding with the mask layer shown.
                        State.Phase++;
                    }
                    else if (GetErrorDealing(ServerError) == ErrorDealings.Warning) {
                        SetMask(false);
                        LoadingDeactivate();
                        State.Phase = 10;
                    }
                    else {
                        LoadingActivate(0, true);
                        State.Phase = 0;       
                    }
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Reload flow: an info-event check first, then the lineup fetch.
    /// </summary>
    public void OnServerReloadShopLineup() {
        SetMask(true);
        SetLoading();
        _serverLoaded = _shopLoaded = false;
        State.Phase = 0;
        State.Clear();
        State.Push(StateServerReloadShopLineup);
    }

    StateStack.Result StateServerReloadShopLineup() {
        StateStack.Result result = StateStack.Result.Yield;

        switch (State.Phase) {
            case 0:
                State.Phase = 1;
                SetMask(true);
                LoadingActivate(0, true);
                StartCoroutine(CoroutineServerCheckInfoEvent((r) => {
                    if (r == ErrorCode.Error_None) {
                        // CoroutineServerGetShopListup does not reset _shopLoaded itself. Without
                        // this reset, the true value left by onCheckInfoEvent would end its wait
                        // before the lineup response arrives.
                        _shopLoaded = false;
                        State.Phase = 2;
                    }
                    else {
                        SetMask(false);
                        LoadingDeactivate();
                        SetWarningShopErrorDialog(r);
                        State.Phase = 100;
                    }
                }));
                break;

            case 2:
                // Phase 2 starts the lineup fetch, and its callback moves to 10 on success or to
                // 100 on error.
                StartCoroutine(CoroutineServerGetShopListup((r) => {
                    if (r == ErrorCode.Error_None) {
                        LoadingDeactivate();
                        State.Phase = 10;
                    }
                    else {
                        SetMask(false);
                        LoadingDeactivate();
                        SetWarningShopErrorDialog(r);
                        State.Phase = 100;
                    }
                }));
                break;
            case 10:
                State.Pull();
                break;
            case 100:
                if (GetDialogEnd()) {  
                    if (GetErrorDealing(ServerError) == ErrorDealings.Retry) {
                        LoadingActivate(0, true);
                        State.Phase = 0;
                    }
                    else if (GetErrorDealing(ServerError) >= ErrorDealings.Reboot) {
                        _maskLayer.SetActive(true);
                        State.Phase++;
                    }
                    else if (GetErrorDealing(ServerError) == ErrorDealings.Warning) {
                        SetMask(false);
                        LoadingDeactivate();
                        State.Phase = 10;
                    }
                    else {
                        LoadingActivate(0, true);
                        State.Phase = 0;       
                    }
                }
                break;
        }

        return result;
    }
    
    /// <summary>
    /// Sends the check and waits through CoroutineTimeOut while _shopLoaded is false;
    /// onCheckInfoEvent or onCheckInfoEventFailed sets it and records any error.
    /// </summary>
    IEnumerator CoroutineServerCheckInfoEvent(Action<ErrorCode> callback) {
        ClearServerError(true);
        Debug.Log("CoroutineServerCheckInfoEvent...");
        RequestHelper.checkInfoEvent(this);
        yield return StartCoroutine(CoroutineTimeOut(() => { return (_shopLoaded == false); }));
        callback(_serverError); 
    }

    /// <summary>
    /// Resets _loadStep to 0, so the buy coroutine checks the lineup first.
    /// </summary>
    public void OnServerBuyGem() {
        SetMask(true);
        SetLoading();
        _serverLoaded = _shopLoaded = false;
        _loadStep = 0;
        State.Phase = 0;
        // During a restore (ShopSaveTransaction true) the stack is kept. The buy state then runs
        // on top of StateServerGetRestoreStart, which resumes at step 9 after the buy state pulls
        // itself.
        if (ShopSaveTransaction == false) {
            State.Clear();
        }
        State.Push(StateServerBuyGem);
        {
            // Analytics
            AnalyticsManager.LogEvent(AnalyticsManager.PURCHASE_COMPLETE, null);

            // Purchase
            string currencyCode = "USD";
            // The price is taken from the first lineup entry with a matching ProductId. It stays 0
            // when the list is empty or nothing matches, and it is always logged in USD with
            // quantity 1.
            double price = 0;
            if (_shopLineupList != null && _shopLineupList.Count > 0)
            {
                foreach (ShopLineup shopLineup in _shopLineupList)
                {
                    if (shopLineup.ProductId == ProductId)
                    {
                        price = shopLineup.Price;
                        break;
                    }
                }
            }

            // Both analytics events are logged when the request starts, before the server has
            // answered.
            AnalyticsManager.LogPurchaseEvent(ProductId, currencyCode, price, 1);
        }
    }

    /// <summary>
    /// Phase 0 starts the buy, 1 waits, 2 handles the closed error dialog, and 3 pulls. A Warning
    /// is treated like success (phase 3), and Reboot parks the state at phase 1.
    /// </summary>
    StateStack.Result StateServerBuyGem() {
        StateStack.Result result = StateStack.Result.Yield;

        if (State.Phase == 0) {
            State.Phase = 1;
            SetMask(true);
            LoadingActivate(0, true);
            StartCoroutine(CoroutineServerBuyGem((r) => {
                if (r == ErrorCode.Error_None) {
                    SetMask(false);
                    LoadingDeactivate();
                    State.Phase = 3;
                }
                else {
                    SetMask(false);
                    LoadingDeactivate();
                    SetWarningShopErrorDialog(r);
                    State.Phase = 2;
                }
            }));
        }
        else if (State.Phase == 1) {
        }
        else if (State.Phase == 2) {
            // Retry keeps _loadStep as it was, so if the lineup fetch had failed, the retried
            // coroutine fetches it again.
            if (GetDialogEnd()) {  
                if (GetErrorDealing(ServerError) == ErrorDealings.Retry) {
                    LoadingActivate(0, true);
                    State.Phase = 0;
                }
                else if (GetErrorDealing(ServerError) >= ErrorDealings.Reboot) {
                    _maskLayer.SetActive(true);
                    State.Phase = 1;
                }
                else if (GetErrorDealing(ServerError) == ErrorDealings.Warning) {
                    SetMask(false);
                    LoadingDeactivate();
                    State.Phase = 3;
                }
                else {
                    LoadingActivate(0, true);
                    State.Phase = 0;       
                }
            }
        }
        else if (State.Phase == 3) {
            State.Pull();
        }

        return result;
    }

    /// <summary>
    /// Clears the stack and runs only the payload request.
    /// </summary>
    public void OnServerGetDeveloperPayload() {
        SetMask(true);
        SetLoading();
        _serverLoaded = _shopLoaded = false;
        State.Phase = 0;
        State.Clear();
        State.Push(StateServerGetDeveloperPayload);
    }

    StateStack.Result StateServerGetDeveloperPayload() {
        StateStack.Result result = StateStack.Result.Yield;

        if (State.Phase == 0) {
            State.Phase = 1;
            SetMask(true);
            LoadingActivate(0, true);
            StartCoroutine(CoroutineServerGetDeveloperPayload((r) => {
                if (r == ErrorCode.Error_None) {
                    LoadingDeactivate();
                    // Success leaves the mask up and goes to phase 3; only the error path hides
                    // it.
                    State.Phase = 3;
                }
                else {
                    SetMask(false);
                    LoadingDeactivate();
                    SetWarningShopErrorDialog(r);
                    State.Phase = 2;
                }
            }));
        }
        else if (State.Phase == 1) {
        }
        else if (State.Phase == 2) {
            if (GetDialogEnd()) {  
                if (GetErrorDealing(ServerError) == ErrorDealings.Retry) {
                    LoadingActivate(0, true);
                    State.Phase = 0;
                }
                else if (GetErrorDealing(ServerError) >= ErrorDealings.Reboot) {
                    _maskLayer.SetActive(true);
                    State.Phase = 1;
                }
                else if (GetErrorDealing(ServerError) == ErrorDealings.Warning) {
                    SetMask(false);
                    LoadingDeactivate();
                    State.Phase = 3;
                }
                else {
                    LoadingActivate(0, true);
                    State.Phase = 0;       
                }
            }
        }
        else if (State.Phase == 3) {
            State.Pull();
        }

        return result;
    }

    /// <summary>
    /// Empties the list before the request, so a failed response leaves it empty.
    /// onGetShopLineupList then replaces the list object entirely.
    /// </summary>
    IEnumerator CoroutineServerGetShopListup(Action<ErrorCode> callback) {
        ClearServerError(true);
        _shopLineupList.Clear();
        Debug.Log("Get shop lineup request...");
        RequestHelper.getShopLineupList(this, ShopType.BuyGem);
        yield return StartCoroutine(CoroutineTimeOut(() => { return (_shopLoaded == false); }));
        // _serverLoaded becomes true only when no error was recorded.
        if(_serverError == ErrorCode.Error_None)_serverLoaded = true;
        callback(_serverError); 
    }

    /// <summary>
    /// Two stages: make sure the lineup is present (_loadStep 0→1), then find the entry for
    /// ProductId and send the buy request with its MasterId.
    /// </summary>
    IEnumerator CoroutineServerBuyGem(Action<ErrorCode> callback) {
        ClearServerError(true);

        // The lineup is fetched only when the list is empty. If that fetch fails, _loadStep stays
        // 0, no buy request is sent, and the callback gets the error.
        if (_loadStep == 0) {
            if (_shopLineupList.Count <= 0) {
                _shopLineupList.Clear();
                Debug.Log("Get shop lineup request...");
                RequestHelper.getShopLineupList(this, ShopType.BuyGem);
                yield return StartCoroutine(CoroutineTimeOut(() => { return (_shopLoaded == false); }));
                if (_serverError == ErrorCode.Error_None) {
                    _loadStep = 1;
                }
            }
            else {
                _loadStep = 1;
            }
        }
        else {
            _loadStep = 1;
        }
        // The first entry whose ProductId matches becomes _shopBuyData, which onBuyGem later reads
        // through GemGoogleIABEvent.ShopData.
        if (_loadStep == 1) {
            foreach (var shopLineup in _shopLineupList) {
                if (shopLineup.ProductId == ProductId) {
                    _shopBuyData = shopLineup;
                    break;
                }
            }
            // When _shopBuyData is still null, no request is sent, and the callback reports
            // whatever error is currently recorded.
            if (_shopBuyData != null) {
                _shopLoaded = false;
                // Store purchase data is sent only when both PurchaseInfo and Signature are
                // non-null; otherwise empty strings go in their place.
                if (PurchaseInfo != null && Signature != null) {
                    RequestHelper.buyGem(this, _shopBuyData.MasterId, PurchaseInfo, Signature);
                }
                else {
                    RequestHelper.buyGem(this, _shopBuyData.MasterId, string.Empty, string.Empty);
                }
                // Waits frame by frame until onBuyGem or onBuyGemFailed sets _shopLoaded. This
                // wait does not go through CoroutineTimeOut.
                do {
                    yield return null;
                } while (_shopLoaded == false);
                // After a successful save, clears the purchase data, so a later buy without new
                // store data sends empty strings.
                if (_serverError == ErrorCode.Error_None) {
                    Receipt = string.Empty;
                    Signature = string.Empty;
                    PurchaseInfo = string.Empty;
                }
            }
        }
        // Setting ShopSaveTransaction false here is the signal that restore step 9 waits for.
        if (_serverError == ErrorCode.Error_None) {
			ShopSaveTransaction = false;
            _serverLoaded = true;
        }
        callback(_serverError); 
    }

    /// <summary>
    /// The request uses the product id of ShopBuyData on the shared GemGoogleIABEvent.ShopData, so
    /// that object must already have a buy entry selected.
    /// </summary>
    IEnumerator CoroutineServerGetDeveloperPayload(Action<ErrorCode> callback) {
        ClearServerError(true);
        Debug.Log("Get shop lineup request...");
        RequestHelper.getDeveloperPayload(this, GemGoogleIABEvent.ShopData.ShopBuyData.ProductId);
        yield return StartCoroutine(CoroutineTimeOut(() => { return (_shopLoaded == false); }));
        // Clearing the lineup on success makes the next CoroutineServerBuyGem fetch it again,
        // because its Count check is then 0.
        if (_serverError == ErrorCode.Error_None) {
            _shopLineupList.Clear();
            _serverLoaded = true;
        }
        callback(_serverError); 
    }

    /// <summary>
    /// Sets the completion flag and stores the payload where GemGoogleIABEvent can read it.
    /// </summary>
    public void onGetDeveloperPayload(GetDeveloperPayloadResponse response) {
        _shopLoaded = true;

        GemGoogleIABEvent.DeveloperPayload = response.DeveloperPayload;
    }

    /// <summary>
    /// Records the failure code as the server error, so that the waiting coroutine's callback
    /// reports it.
    /// </summary>
    public void onGetDeveloperPayloadFailed(int errorCode) {
        _shopLoaded = true;
        SetServerError((ErrorCode)errorCode);
        Debug.Log("DeveloperPayload error id " + errorCode);
    }

    /// <summary>
    /// Keeps the list object from the response instead of copying its items into the existing list.
    /// </summary>
    public void onGetShopLineupList(List<ShopLineup> result) {
        Debug.Log("shop lineup success.  ");

        _shopLineupList = result;

        _shopLoaded = true;
    }

    /// <summary>
    /// Works on GemGoogleIABEvent.ShopData rather than on this instance. It picks a localization
    /// key and arguments from the bought entry, then shows the result in the shop dialog.
    /// </summary>
    public void onBuyGem(BuyGemResponse response) {
        _shopLoaded = true;
        GemShopLoad gemShopLoad = null;
        gemShopLoad = GemGoogleIABEvent.ShopData;
        gemShopLoad.SetMask(false);
        gemShopLoad.GemBuyNow = false;
        string resultKey = string.Empty;
        string[] args = null;
        // Monthly boxes report 30 days. For example, a GiftCount of 50 gives args {name, "30",
        // "50", "1500"}.
        if (gemShopLoad.ShopBuyData.GemForm == GemForm.Monthly) {
            resultKey = "ShopGemBuyMonthlyGemBoxSuccess";
            string giftType = Localized.Text(gemShopLoad.ShopBuyData.Name);
            int day = 30;
            int giftCount = (int)gemShopLoad.ShopBuyData.GiftCount;
            int totalCount = giftCount * day;     
            args = new string[]{giftType, day.ToString(), giftCount.ToString(), totalCount.ToString()};
        }
        else if (gemShopLoad.ShopBuyData.IsBuy) {
            // Counts how many of the three AddGiftType slots are non-zero; each counted slot adds
            // one item string to the message.
            int AddGiftTypeCount = 0;
            if (gemShopLoad.ShopBuyData.AddGiftType1 != 0) {
                AddGiftTypeCount++;
            }
            if (gemShopLoad.ShopBuyData.AddGiftType2 != 0) {
                AddGiftTypeCount++;
            }
            if (gemShopLoad.ShopBuyData.AddGiftType3 != 0) {
                AddGiftTypeCount++;
            }
            if (AddGiftTypeCount > 0) {
                int i = 0;
                // The array has room for GiftCount, SaleGiftCount and each extra item. For
                // example, with two extra items and no sale the length is 4, filled as GiftCount,
                // item1, item2, and the last entry stays null.
                int maxCount = AddGiftTypeCount + 2;
                resultKey = "ShopGemBuyAddItemSuccess";
                if (gemShopLoad.ShopBuyData.SaleGiftCount > 0) {
                    resultKey = "ShopGemBuySaleAddItemSuccess";
                }
                args = new string[maxCount];
               
                args[i] = gemShopLoad.ShopBuyData.GiftCount.ToString();
                i++;
                if (gemShopLoad.ShopBuyData.SaleGiftCount > 0) {
                    args[i] = gemShopLoad.ShopBuyData.SaleGiftCount.ToString();
                    i++;
                }
                if (gemShopLoad.ShopBuyData.AddGiftType1 != 0) {
                    args[i] = GemShopCommon.getAddItemString(gemShopLoad.ShopBuyData, 1);
                    i++;
                }
                if (gemShopLoad.ShopBuyData.AddGiftType2 != 0) {
                    args[i] = GemShopCommon.getAddItemString(gemShopLoad.ShopBuyData, 2);
                    i++;
                }
                if (gemShopLoad.ShopBuyData.AddGiftType3 != 0) {
                    args[i] = GemShopCommon.getAddItemString(gemShopLoad.ShopBuyData, 3);
                    i++;
                }
            }
            else {
                if (gemShopLoad.ShopBuyData.SaleGiftCount > 0) {
                    resultKey = "ShopGemBuySaleSuccess";
                    args = new string[]{gemShopLoad.ShopBuyData.GiftCount.ToString(), gemShopLoad.ShopBuyData.SaleGiftCount.ToString()};
                }
                else {
                    resultKey = "ShopGemBuySuccess";
                    args = new string[]{gemShopLoad.ShopBuyData.GiftCount.ToString()};
                }
            }
        }
        else {
            // Entries whose IsBuy is false, and that are not Monthly, report ShopBuyNot with no
            // arguments.
            resultKey = "ShopBuyNot";
        }
        // Shown with a single OK button, because the No label is empty.
        WarningShopErrorDialogDisp(resultKey, "UI_OK", string.Empty, args);

        Debug.Log("buy gem success. ");
    }

    /// <summary>
    /// Hides the mask and clears the buy flag on the shared shop object, then records the error for
    /// the waiting coroutine.
    /// </summary>
    public void onBuyGemFailed(int errorCode) {
        _shopLoaded = true;
        GemGoogleIABEvent.ShopData.GemBuyNow = false;
        GemGoogleIABEvent.ShopData.SetMask(false);
        SetServerError((ErrorCode)errorCode);
        Debug.Log("Buy Gem error id " + errorCode);
    }

    /// <summary>
    /// The response itself is not read; only the completion flag is set.
    /// </summary>
    public void onCheckInfoEvent(CheckInfoEventResponse response) {
        _shopLoaded = true;
    }

    public void onCheckInfoEventFailed(int errorCode) {
        _shopLoaded = true;
        SetServerError((ErrorCode)errorCode);
    }

    /// <summary>
    /// Builds the mask only once: it stays unbuilt, and is tried again on later frames, while
    /// _maskLayer is unset or no UIRoot exists.
    /// </summary>
    void CreateMask() {
        if (_maskClone != null) {
            return;
        }
        if (_maskLayer != null) {
            GameObject uiRoot = null;
            GameObject[] gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
            foreach (GameObject gameObject in gameObjects) {
                if (gameObject.GetComponent<UIRoot>() != null) {
                    uiRoot = gameObject;
                    break;
                }
            }
            if (uiRoot == null) {
                return;
            }
            // The clone is scaled to 0.01 in the Battle scene, the same way the dialogs are.
            _maskClone = NGUITools.AddChild(uiRoot, _maskLayer);
            if (Director.ThisScene == "Battle") {
                _maskClone.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            } else {
                _maskClone.transform.localScale = Vector3.one;
            }
        }
    }
}
