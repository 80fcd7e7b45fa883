/*
 * Runs the account transfer menu as a chain of state functions on the base class's state stack.
 * StartTransfer stores the caller's callback and pushes StateTransferDataLoad. That state waits
 * for login and starts the server check on TransferMenuData. Once the data has loaded, it swaps to
 * the GetID panel state when IsNew is set, or to the Confirm panel state otherwise. Each panel
 * state plays enter animations, waits for root_id to name a destination, plays exit animations,
 * then either swaps panels or pops the stack and reports through the callback.
 */
using Pluto.Network;
using Dalledex;
using System;

namespace Dalledex.Menu {
public class SceneTransferMenu : ScenePlutoBase {

    //--------------------
    //define
    public enum SCENE_MODE {
        FadeIn,
        MainLoop,
        FadeOut,
    }

    /// <summary>
    /// Destinations written into root_id and compared as ints, so TRANSFER_MENU is 0 and NONE is 5;
    /// NONE means no choice has been made yet.
    /// </summary>
    public enum TransferMenu_ROOT_ID {
        TRANSFER_MENU,
        TRANSFER_GETID,
        TRANSFER_CONFIRM,
        TRANSFER_MYPAGE,
        TRANSFER_HOME,
        NONE,
    }

    //--------------------
    //field
    UnityEngine.GameObject _transfermenu_getid;
    UnityEngine.GameObject _transfermenu_confirm;

    int _transfer_next_root_id;    //次にどこのROOTに行くか

    /// <summary>
    /// Only ever set to 0 (TRANSFER_MENU) in this file; StateTransferGetID_ compares it with NONE
    /// to decide whether to play its enter animations.
    /// </summary>
    int _transfer_bef_root_id;  //前回どこのROOTに居たか
    SCENE_MODE _sceneId = 0;
    TransferMenuData _transfermenudata;

    private string _bgmMenu = "bgm_mainmenu";
    
    /// <summary>
    /// Controllers of whichever panel is open, reassigned in phase 0 of each panel state; later
    /// phases poll and drive them, so phase 0 must run first.
    /// </summary>
    TransferAnimationController _mainContent;
    TransferAnimationController _mainHomeBtn;
    TransferAnimationController _mainBackBtn;
    public UIRoot _uiRoot;  //リサイズに使う

    ErrorCode _severErrorCode;    //サーバエラーを保存しておく
    /// <summary>
    /// Set by StartTransfer and invoked by whichever state pops the menu, with true for
    /// TRANSFER_HOME and false for TRANSFER_MYPAGE.
    /// </summary>
    System.Action<bool> m_callback;    //取得継承コールバック

    //-------------------
    //OverrideAwake
    protected override void Awake() {
        // Scales the UI to the fixed height in Director.UIHeight; skipped when no UIRoot is
        // assigned in the inspector.
        if( _uiRoot != null ) {
            _uiRoot.fitHeight = true;
            _uiRoot.manualHeight = Director.UIHeight;
        }

        // GameObject.Find returns only active objects, so both panels must be active when the
        // scene loads; they are hidden here and shown again by the panel states.
        _transfermenu_getid = UnityEngine.GameObject.Find( "TransferMenuGetID" );
        _transfermenu_confirm = UnityEngine.GameObject.Find( "TransferMenuConfirm" );
        _transfermenu_getid.SetActive(false);
        _transfermenu_confirm.SetActive(false);
        // Starting with no destination keeps the states from dispatching on their first frames.
        _transfer_next_root_id = (int)TransferMenu_ROOT_ID.NONE;
        _transfer_bef_root_id = 0;
        _transfermenudata = UnityEngine.GameObject.Find( "TransferMenuData" ).GetComponent<TransferMenuData>();

    }

    /// <summary>
    /// 引継シーンの開始
    /// </summary>
    public void StartTransfer(Action<bool> callback) {
        m_callback = callback;
        _sceneId = SCENE_MODE.FadeIn;
        this.gameObject.SetActive(true);
        // Pushed after the callback is stored, because every path that pops the menu invokes
        // m_callback.
        State.Push( StateTransferDataLoad );
    }

    bool _serverErrorCheck = false; //サーバ通信中フラグ
    public bool ServerErrorCheck {
        get {
            return _serverErrorCheck;
        }
        set {
            _serverErrorCheck = value;
        }
    }

    //-------------------
    //OverrideUpdate
    protected override void Update() {
        base.Update();
    }

    //--------------------
    //property
    public int root_id {
        get{
            return this._transfer_next_root_id;
        }
        set{
            if( this._transfer_next_root_id != value ) {
                this._transfer_next_root_id = value;
            }
        }
    }

    //引数のエラーを保存して、ダイアログを出す
    public void SetErrorCode(ErrorCode code){
        _severErrorCode = code;
    }
    public void SetErrorCodeCrear(){
        ClearServerError(true);
    }
    /// <summary>
    /// Resets the phase before pushing StateConnectionError so that state begins at phase 0, and
    /// hands it the code saved by SetErrorCode.
    /// </summary>
    public void SetErrorCodeDialog() {
        State.Phase = 0;
        SetServerError(_severErrorCode);
        State.Push(StateConnectionError);
    }
    public ErrorDealings GetMainBaseErrorDealing() {
        return GetErrorDealing(ServerError);
    }

    //-----------------------
    //エラーチェック
    bool ErrorCodeCheck() {
        // Returns true when no request is pending or a finished request reported Error_None.
        // Returns false while still loading, and false after a failed request, after clearing
        // root_id and opening the error dialog. The loading screen is removed only once the data
        // has loaded.
        if( ServerErrorCheck ) {
            if( _transfermenudata.ServerLoaded ) {
                SetLoadDeactivate();
                ServerErrorCheck = false;
                if( _severErrorCode == ErrorCode.Error_None ) {
                    return true;
                }
                root_id = (int)TransferMenu_ROOT_ID.NONE;
                SetErrorCodeDialog();
                return false;

            }
            else {
                return false;
            }
        }
        else {
            return true;
        }
    }

    //-----------------
    //ローディング画面を出す
    public void SetLoadActive() {

        LoadingActivate( 0.0f, true );
    }

    //ローディング開放
    public void SetLoadDeactivate() {
        LoadingDeactivate();
    }

    //ダイアログ出しから返事があったか検索する
    public bool GetDialogEnd() {
        // A missing dialog counts as answered, so callers waiting on it do not block.
        if( _dialog == null ) { return true; }
        if( _dialog.Result != DialogCommon.Results.None ) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True while the dialog is still unanswered, and also when there is no dialog at all.
    /// </summary>
    public bool GetDialogOpenEnd() {
        if( _dialog == null ) { return true; }
        if( _dialog.Result == DialogCommon.Results.None ) {
            return true;
        }
        return false;
    }

    //--------------------
    //State----

    //パスワードのデータ取得
    StateStack.Result StateTransferDataLoad() {
        // The FadeIn and MainLoop steps return Yield; only the FadeOut step returns Continue.
        StateStack.Result result = StateStack.Result.Yield;

        if (_sceneId == SCENE_MODE.FadeIn) {
            //ログイン情報の取得待ち
            if ( Director.IsLoggedIn == false) {
                // Returns early each frame until Director reports a login, so the server check and
                // music start once, on the frame that moves to MainLoop.
                return result;
            }
            // 継承ボタンから入った時はゲスト対応継承のサーバチェック
            _transfermenudata.OnServerTakeOverCheck_();
            Director.MusicManager.Play( _bgmMenu, true, 1.0f );
            _sceneId = SCENE_MODE.MainLoop;
        } else if (_sceneId == SCENE_MODE.MainLoop) {
            
            // Both branches clear root_id and the previous root before swapping, so a destination
            // set during loading is dropped and the next panel starts with no choice made.
            if( _transfermenudata.ServerLoaded ) {
                //取得完了
                if (_transfermenudata.IsNew) {
                    root_id =(int)TransferMenu_ROOT_ID.NONE;
                    _transfer_bef_root_id = 0;

                    _stateStack.Swap(StateTransferGetID_);
                } else {
                    root_id = (int)TransferMenu_ROOT_ID.NONE;
                    _transfer_bef_root_id = 0;

                    _stateStack.Swap(StateTransferMenuComfirm_);
                }

            }
            else if(root_id != (int)TransferMenu_ROOT_ID.NONE ) {
                //エラーダイアログだし中
                _sceneId = SCENE_MODE.FadeOut;
            }
        } else {
            // Only TRANSFER_MYPAGE closes the menu here, reporting false; any other value is
            // discarded when root_id is reset below.
            switch( root_id ) {
            case ((int)TransferMenu_ROOT_ID.TRANSFER_MYPAGE):
                m_callback( false);
                this.gameObject.SetActive(false);
                _stateStack.Pull();
                break;
            }
            result = StateStack.Result.Continue;
            root_id = (int)TransferMenu_ROOT_ID.NONE;
        }

        return result;
    }

    //引継ぎIDがないときのGetIDステート
    StateStack.Result StateTransferGetID_() {
        StateStack.Result result = StateStack.Result.Yield;

        // Phase 0 shows the panel and caches its controllers, phase 1 waits for a destination, and
        // the last phase waits for the exit animations and dispatches.
        if(_stateStack.Phase == 0) {
            _transfermenu_getid.SetActive(true);   //Tweenかかる
            _stateStack.Phase++;

            _mainContent = _transfermenu_getid.transform.FindChild("MainContent").gameObject.GetComponent<TransferAnimationController>();
            _mainHomeBtn = _transfermenu_getid.transform.FindChild("MainHomeBtn").gameObject.GetComponent<TransferAnimationController>();
            _mainBackBtn = _transfermenu_getid.transform.FindChild("MainBackBtn").gameObject.GetComponent<TransferAnimationController>();
            
            // 最初のページじゃないときはページトランス再生
            if ( _transfer_bef_root_id != (int)TransferMenu_ROOT_ID.NONE) {
                _mainContent.StartMainContent();
                _mainHomeBtn.StartMainContent();
                _mainBackBtn.StartMainContent();
            }
        }else if(_stateStack.Phase == 1){
            // Waits until root_id is set through the public property, then starts the exit
            // animations on all three controllers.
            if( root_id != (int)TransferMenu_ROOT_ID.NONE ) {
                _stateStack.Phase++;
                _mainContent.EndMainContent();
                _mainHomeBtn.EndMainContent();
                _mainBackBtn.EndMainContent();
            } 
        }else{
            // Only the content and home-button tweens are polled here. Example: with an end delay
            // of 0.5s on both, this branch runs about 0.5s after the last phase begins.
            if(!_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag) {          
                _transfermenu_getid.SetActive(false);   //Tween終り

                switch( root_id ) {
                case ((int)TransferMenu_ROOT_ID.TRANSFER_GETID):
                    // Swapping to itself reopens this same panel.
                    _stateStack.Swap(StateTransferGetID_);
                    break;
                case ((int)TransferMenu_ROOT_ID.TRANSFER_CONFIRM):
                    _stateStack.Swap(StateTransferMenuComfirm_);
                    _transfer_bef_root_id = 0;
                    break;
                case ((int)TransferMenu_ROOT_ID.TRANSFER_MYPAGE):
                    // Closing paths report to the caller, hide the menu and pop this state.
                    m_callback( false);
                    this.gameObject.SetActive(false);
                    _stateStack.Pull();
                    break;
                case ((int)TransferMenu_ROOT_ID.TRANSFER_HOME):
                    m_callback( true);
                    this.gameObject.SetActive(false);
                    _stateStack.Pull();
                    break;
                }
                result = StateStack.Result.Continue;
                // Cleared after dispatch so the next state does not act on the same choice.
                root_id = (int)TransferMenu_ROOT_ID.NONE;
            }
        }

        return result;
    }

    //引継ぎIDがあるときのConfirmステート
    StateStack.Result StateTransferMenuComfirm_() {
        StateStack.Result result = StateStack.Result.Yield;

        // Same three-phase flow as StateTransferGetID_, on the confirm panel, except that the
        // enter animations always play.
        if(_stateStack.Phase == 0) {
            _transfermenu_confirm.SetActive(true);   //Tweenかかる
            _stateStack.Phase++;

            _mainContent = _transfermenu_confirm.transform.FindChild("MainContent").gameObject.GetComponent<TransferAnimationController>();
            _mainHomeBtn = _transfermenu_confirm.transform.FindChild("MainHomeBtn").gameObject.GetComponent<TransferAnimationController>();
            _mainBackBtn = _transfermenu_confirm.transform.FindChild("MainBackBtn").gameObject.GetComponent<TransferAnimationController>();

            _mainContent.StartMainContent();
            _mainHomeBtn.StartMainContent();
            _mainBackBtn.StartMainContent();
        }else if(_stateStack.Phase == 1){
            if( root_id != (int)TransferMenu_ROOT_ID.NONE ) {
                _stateStack.Phase++;
                _mainContent.EndMainContent();
                _mainHomeBtn.EndMainContent();
                _mainBackBtn.EndMainContent();
            } 
        }else{
            if(!_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag) {          
                _transfermenu_confirm.SetActive(false);   //Tween終り

                switch( root_id ) {
                case ((int)TransferMenu_ROOT_ID.TRANSFER_GETID):
                    _stateStack.Swap(StateTransferGetID_);
                    break;
                // Choosing TRANSFER_CONFIRM here reopens this panel.
                case ((int)TransferMenu_ROOT_ID.TRANSFER_CONFIRM):
                    _stateStack.Swap(StateTransferMenuComfirm_);
                    _transfer_bef_root_id = 0;
                    break;


                case ((int)TransferMenu_ROOT_ID.TRANSFER_MYPAGE):
                    m_callback( false);
                    this.gameObject.SetActive(false);
                    _stateStack.Pull();
                    break;
                case ((int)TransferMenu_ROOT_ID.TRANSFER_HOME):
                    m_callback( true);
                    this.gameObject.SetActive(false);
                    _stateStack.Pull();
                    break;
                }
                // Continue is returned on the dispatch frame whether or not root_id matched a
                // case.
                result = StateStack.Result.Continue;
                root_id = (int)TransferMenu_ROOT_ID.NONE;
            }
        }

        return result;
    }

};

}
