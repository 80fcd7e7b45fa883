/*
 * Holds the input values and server calls for the account takeover screen. Each server action is a
 * pushed state paired with a coroutine. The state's phase 0 starts the coroutine and phase 1
 * waits. The coroutine's callback then moves the phase to exit, retry or a dialog, depending on
 * the error code. The coroutine clears _serverLoaded, sends RequestHelper.takeover with this
 * object as the listener, and waits in CoroutineTimeOut. onTakeover and onTakeoverFailed record
 * the reply or the error and set _serverLoaded back to true. A mask layer is shown during button
 * animations and requests so further taps are blocked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Pluto.Network;
using Dalledex.Menu;
using Dalledex;

public class TransferMenuData : ScenePlutoBase, TakeoverListener.IEventListener
{
    /// <summary>
    /// 遷移モード
    /// </summary>
    public enum TRANSFER_SCENE_MODE
    {
        ToMain,
        Main,
        AfterMain,
    }

    public GameObject _maskLayer;    //ボタン起動防止のマスク

    private TakeoverResponse _takeoverResponse;  //サーバから引継ぎ情報返ってきたか
    private bool _isNew;    //引継ぎ情報があるか
    private string _takeoverPass1;    //入力値1保存
    private string _takeoverPass2;    //入力値2保存
    private string _takeoverPass;    //サーバからのパスワード
    private string _takeoverID;    //サーバからのID
    private bool _isDialogError;

    [SerializeField]
    private SceneTransferMenu _sceneBase;

    /// <summary>
    /// False only between sending a takeover request and the arrival of one of the listener
    /// callbacks; it starts out true.
    /// </summary>
    private bool _serverLoaded = true;  //サーバからの返事
    public bool ServerLoaded { get { return _serverLoaded; } set { _serverLoaded = value; } }

    public string TakeOverID
    {
        get
        {
            return _takeoverID;
        }
        set
        {
            _takeoverID = value;
        }
    }
    public string TakeOverPass
    {
        get
        {
            return _takeoverPass;
        }
        set
        {
            _takeoverPass = value;
        }
    }
    public string TakeOverPass1
    {
        get
        {
            return _takeoverPass1;
        }
        set
        {
            _takeoverPass1 = value;
        }
    }
    public string TakeOverPass2
    {
        get
        {
            return _takeoverPass2;
        }
        set
        {
            _takeoverPass2 = value;
        }
    }
    public bool IsNew
    {
        get
        {
            return _isNew;
        }
        set
        {
            _isNew = value;
        }
    }

    //AwakeはstartよりもActive状況に依存しない
    protected override void Awake() {
        _serverLoaded = true;
    }

    protected override void Start()
    {
    }

    //-------------------
    //OverrideUpdate
    protected override void Update() {
        base.Update();
    }

    //--------------------
    //関数----

    /// <summary>
    /// SE鳴らす
    /// </summary>
    /// <param name="se">Se.</param>
    public void SePlay(string se){
        if (se == null){ return; }
        Director.SoundManager.Play(se, 1.0f, 1.0f);
    }

    /// <summary>
    /// TweenScaleボタンクリック
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    public TweenScale SetBtnClickAnime(GameObject obj){
        // Scales the object from 0.9 to full size over 0.3 seconds with a bounce. It also shows
        // the mask so no other button reacts meanwhile; whoever handles the end of the tween must
        // hide the mask again.
        var tweener = TweenScale.Begin(obj, 0.3f, Vector3.one);
        tweener.from = new Vector3(0.9f, 0.9f, 1);
        tweener.method = UITweener.Method.BounceIn;
        SetMaskDisp(true);
        return tweener;
    }

    /// <summary>
    /// マスク表示非表示
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void SetMaskDisp(bool flag){
        _maskLayer.SetActive(flag);
    } 

      //---------------------
    //ダイアログ表示
    void setDialog( string dialogName, string[] args,  bool isError=false ) {
 
        // Stored so the phase 9 handlers know what a Yes answer means: a retry after an error, or
        // closing a plain dialog.
        _isDialogError = isError;
        // A plain dialog gets its id, No button and message arguments set and is pushed as
        // StateDialog, with the dialog in State.Extra. An error skips all of that and pushes the
        // connection-error state instead.
        if( !isError ) {
            _dialog.Id = dialogName;
            _dialog.NoBtnDisp = false;
            if( args != null ) {
                _dialog.SetMessageArgs( args );
            }
            State.Push( StateDialog );
            State.Extra = _dialog;
        }else {
            State.Push( StateConnectionError );
        }
    }

    /// <summary>
    /// ゲスト対応にしたので一端サーバをチェックする
    /// </summary>
    public void OnServerTakeOverCheck_() {
        // The check sends empty strings as both inputs, whereas OnServerTakeOver_ sends the two
        // stored values.
        _stateStack.Push( StateTakeOverCheck_ );
    }
    StateStack.Result StateTakeOverCheck_() {
        StateStack.Result result = StateStack.Result.Yield;

        if( State.Phase == 0 ) {
            State.Phase++;
            // The callback runs after the coroutine's wait. It moves this state's phase to 3 on
            // success, so the state leaves next frame, or to 9 on any error, which waits for the
            // error dialog.
            base.StartCoroutine( CoroutineServerTakeOverCheck_( ( ErrorCode code ) => {
                if( code == ErrorCode.Error_None ) {
                    State.Phase = 3;    //処理を抜ける
                }else {
                    //エラー処理
                    _maskLayer.SetActive(false);
                    State.Phase = 9;
                    setDialog( "ConnectionError", null, true );
                }
            } ) );
        }else if( State.Phase == 1 ) {  //待ち
        }else if( State.Phase == 2 ) {  //ダイアログ出し中
            // Phase 2 waits for a dialog to finish opening. Phase 4 then waits for it to close and
            // sends the transfer menu to the my-page root.
            if( _sceneBase.GetDialogOpenEnd() ) {
                State.Phase = 4;
            }
        }else if( State.Phase == 3 ) {  //抜ける
            State.Pull();
            _maskLayer.SetActive(false);

        }else if( State.Phase == 4 ) {
            if( _sceneBase.GetDialogEnd() ) {
                _maskLayer.SetActive(false);
                SceneTransferMenu sce = GameObject.Find("TransferMenu").GetComponent<SceneTransferMenu>();
                sce.root_id=(int)SceneTransferMenu.TransferMenu_ROOT_ID.TRANSFER_MYPAGE;
            }
        }else if( State.Phase == 9 ){
            // A Yes on the connection-error dialog returns to phase 0 and resends the request. A
            // Yes on a plain dialog leaves this state and hides the mask.
            if( _dialog.Result == DialogCommon.Results.Yes ) {
                if( _isDialogError ) {
                    State.Phase = 0;
                }else{
                    State.Pull();
                    SetMaskDisp(false);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// サーバとの引継ぎ情報チェック
    /// </summary>
    IEnumerator CoroutineServerTakeOverCheck_( System.Action<ErrorCode> callback ) {

        //リクエスト
        _serverLoaded = false;

        ClearServerError(true);
        GameHelper.Log("Get TakeOverCheck request with timeoutcheck! and retry.");

        // onTakeover or onTakeoverFailed set _serverLoaded back to true, and the wait below
        // watches for that.
        RequestHelper.takeover( this , string.Empty, string.Empty );     //リクエスト開始

        yield return base.StartCoroutine( 
            CoroutineTimeOut( delegate {
                bool result = true;////戻り値が成功だったら抜る
                            // result is always true, so this condition is true while _serverLoaded
                            // is false or once HasServerError() is true. How that ends the wait is
                            // decided inside CoroutineTimeOut.
                            return (!_serverLoaded || ( HasServerError() == result)) ? true : false;
                }));

        // The callback receives ServerError as it stands after the wait and treats Error_None as
        // success.
        callback( this.ServerError );
    }

    /// <summary>
    /// サーバとの引継ぎ
    /// </summary>
    public void OnServerTakeOver_() {
        // Only whether the password is empty is logged, never its value.
        GameHelper.Log("TakeOverPass:" + (string.IsNullOrEmpty(TakeOverPass) ? "(empty)" : "****"));

        _maskLayer.SetActive(true);
        _stateStack.Push( StateTakeOver_ );
    }
    StateStack.Result StateTakeOver_() {
        StateStack.Result result = StateStack.Result.Yield;

        if( State.Phase == 0 ) {
            State.Phase = 1;
            ClearServerError(false);
            base.StartCoroutine( CoroutineServerTakeOver_( ( ErrorCode code ) => {
                if( code == ErrorCode.Error_None ) {
                    State.Phase = 3;    //処理を抜ける
                    // The ID is read from the raw response, which onTakeover stores before it sets
                    // _serverLoaded.
                    this._takeoverID = this._takeoverResponse.TakeoverId;
                    _maskLayer.SetActive(false);
                    SceneTransferMenu sce = GameObject.Find("TransferMenu").GetComponent<SceneTransferMenu>();
                    sce.root_id= (int)SceneTransferMenu.TransferMenu_ROOT_ID.TRANSFER_CONFIRM;
                }else if( code == ErrorCode.Error_Not_Same_Passwd ) {
                    //パスワードが違う
                    _maskLayer.SetActive(false);
                    GameHelper.Log("パスワードが違う");
                    // The OK button is hidden before the wrong-password dialog is pushed.
                    GameObject btn = GameObject.Find("MainOKButton").gameObject;
                    btn.SetActive(false);
                    State.Phase = 8;
                    setDialog( "TakeOverPassMiss", null, false );
                }else{
                    //エラー処理
                    State.Phase = 9;
                    setDialog( "ConnectionError", null, true );
                }
            } ) );
        }else if( State.Phase == 1 ) {  //リクエスト待ち
        }else if( State.Phase == 2 ) {      //エラーダイアログ出し中
            if( _sceneBase.GetDialogOpenEnd() ) {
                State.Phase = 4;
            }
        }else if( State.Phase == 3 ) {  //処理をぬける
            State.Pull();
            _maskLayer.SetActive(false);

        }else if( State.Phase == 4 ) {  //エラーダイアログ結果待ち
            // Once the dialog closes, phase 4 branches on the error handling the scene base
            // reports. Retry reactivates loading and resends. Reboot, or any value ordered above
            // it, parks the state in phase 1. Warning resends without the loading call.
            if( _sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
                _sceneBase.SetLoadActive();
                State.Phase = 0;
            }else if( _sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
                State.Phase = 1;
            }else if( _sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
                State.Phase = 0;
            }
        }else if( State.Phase == 5 ) {  //ダイアログ用意中
            if( _sceneBase.GetDialogOpenEnd() ) {
                State.Phase = 6;
            }
        }else if( State.Phase == 6 ) {
            if( _sceneBase.GetDialogEnd() ) {
                State.Pull();
                _maskLayer.SetActive(false);
            }
        }else if( State.Phase == 8 ) {
            // On Yes the state is pulled; the mask was already hidden in the callback.
            if( _dialog.Result == DialogCommon.Results.Yes ) {
                State.Pull();
            }
        }else if( State.Phase == 9 ){
            if( _dialog.Result == DialogCommon.Results.Yes ) {
                if( _isDialogError ) {
                    State.Phase = 0;
                }else{
                    State.Pull();
                    SetMaskDisp(false);
                }
            }
        }
        return result;
    }
    /// <summary>
        /// パスワード生成、表示
        /// </summary>
        IEnumerator CoroutineServerTakeOver_( System.Action<ErrorCode> callback ) {

        //リクエスト
        _serverLoaded = false;

        GameHelper.Log("TakeOve request with timeoutcheck! and retry.");
        ClearServerError(true);

        // The two user-entered values are sent in this order as the request's two inputs.
        RequestHelper.takeover( this , this._takeoverPass1, this._takeoverPass2 );     //リクエスト開始

        yield return base.StartCoroutine( 
            CoroutineTimeOut( delegate {
                bool result = true;////戻り値が成功だったら抜る
                            return (!_serverLoaded || ( HasServerError() == result)) ? true : false;
                }));

        callback( this.ServerError );
    }


    // ---------------
    // ネットワーク関連
    //引継ぎIDがあった時
    public void onTakeover( TakeoverResponse response ) {
        _takeoverResponse = response;
        // The whole response is kept either way, but the ID and password are copied into the
        // properties only when IsNew is not 1.
        if ( _takeoverResponse.IsNew == 1 ) {
            this._isNew = true;
        } else {
            this._isNew = false;
            this.TakeOverID = _takeoverResponse.TakeoverId;
            this.TakeOverPass = _takeoverResponse.Password;
        }

        // Set last, so everything above is in place before a waiting coroutine sees the reply.
        this._serverLoaded = true;
    }
    public void onTakeoverFailed( int errorCode ) {
        GameHelper.Log( "TakeoverFailed. id" + errorCode.ToString() );
        // The server's integer is cast directly to ErrorCode. The waiting state's callback then
        // compares it against Error_None and Error_Not_Same_Passwd.
        this.SetServerError( (ErrorCode)errorCode );
        this._serverLoaded = true;
    }
}
