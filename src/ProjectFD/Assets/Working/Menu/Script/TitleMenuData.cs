/*
 * Runs the title menu's data-transfer request. A caller first stores the transfer ID and pass.
 * OnServerInputTakeover_ then turns on the input mask and pushes StateTakeOverCheck_, which moves
 * through numbered phases. Phase 0 starts a coroutine that sends the request and waits for the
 * response or failure callback, then hands back the error code. That result chooses the next phase
 * and the message: a success warning, a transfer-failure dialog, or the connection-error state.
 * The class also plays sound effects, runs button click tweens and switches the mask.
 */
using System.Collections;
using Pluto;

using Pluto.Network;

using Pluto.Menu;
using UnityEngine;

public class TitleMenuData : ScenePlutoBase,
                                CreateCharacterListener.IEventListener,
                                InputTakeoverListener.IEventListener,
                                LoginListener.IEventListener
{

    /// <summary>
    /// Turned on by click animations and transfer requests to block further input until a flow
    /// turns it off again.
    /// </summary>
    public GameObject _maskLayer;                                       //　入力用マスク

    private InputTakeoverResponse _inputTakeoverResponse;               //　データ引継ぎ用


    [SerializeField] private SceneTitleMenu _sceneBase;


    private string _takeoverPass;                                       //　引継ぎパス
    private string _takeoverID;                                         //　ID

    private bool _playMovieFlag;                                        //　チュートリアル完了済み判定

    public bool PlayMovieFlag { get { return _playMovieFlag; } set { _playMovieFlag = value; } }
    //データ引継ぎ用

    public string TakeOverID { get { return _takeoverID; } set { _takeoverID = value; } }
    public string TakeOverPass { get { return _takeoverPass; } set { _takeoverPass = value; } }

    /// <summary>
    /// Set to false while a transfer request is outstanding. Both callbacks set it back to true,
    /// which ends the coroutine's wait. It starts true, so no wait is pending at first.
    /// </summary>
    private bool _serverLoaded = true;
    public bool ServerLoaded { get { return _serverLoaded; } set { _serverLoaded = value; } }


    protected override void Awake()
    {
       _serverLoaded = true;
    }

    protected override void Start()
    {
    }

	/// <summary>
	/// A null name plays nothing. Otherwise the sound manager is called with both numeric arguments
	/// at 1.
	/// </summary>
	public void SePlay(string se)
    {
        if (se == null)
        {
            return;
        }

        Director.SoundManager.Play(se, 1f, 1f);

    }

    //　ボタンクリックのフィード
    public TweenScale SetBtnClickAnime(GameObject obj)
    {
        
		// Scales the object from 0.9 back to full size over 0.3 seconds with a bounce. The mask is
		// turned on here and this method never turns it off.
		TweenScale tw = TweenScale.Begin(obj, 0.3f, Vector3.one);
        tw.from = new Vector3(0.9f, 0.9f, 1f);
        tw.method = UITweener.Method.BounceIn;
        SetMaskDisp(true);
        
        return tw;
    }

    public void SetMaskDisp(bool flag)
    {
        _maskLayer.SetActive(flag);
    }

    #region ダイアログ

    /// <summary>
    /// Kept so that phase 9 knows whether Yes should resend the request or close the state.
    /// </summary>
    bool _isDialogError;

    /// <summary>
    /// For a normal dialog, the shared _dialog is set up and pushed as the dialog state's extra
    /// data. For an error, args are ignored and the connection-error state is pushed instead.
    /// </summary>
    private void setDialog(string dialogName, string[] args, bool isError = false)
    {
        _isDialogError = isError;
        if (!isError)
        {
            
            _dialog.Id = dialogName;
            _dialog.NoBtnDisp = false;
        
            if (args != null) { _dialog.SetMessageArgs(args); }


            State.Push(StateDialog);
            State.Extra = _dialog;

        }
        else
        {
            State.Push(StateConnectionError); 
        }

    }
    #endregion

    /// <summary>サーバからの引き継ぎ</summary>
    public void OnServerInputTakeover_()
    {

        _maskLayer.SetActive(true);
        _stateStack.Push(StateTakeOverCheck_);
    }

    /// <summary>
    /// Every phase returns Yield. Phases only change through the coroutine callback or by polling
    /// the scene's dialog.
    /// </summary>
    StateStack.Result StateTakeOverCheck_()
    {
        var result = StateStack.Result.Yield;
        if (State.Phase == 0)
        {
            State.Phase = 1;
            // Phase is set to 1 before the coroutine starts so this branch runs once per attempt.
            // Phase 1 then idles until the callback picks 3 or 9.
            StartCoroutine(CoroutineServerInputTakeover_((r) =>
            {
                if (r == ErrorCode.Error_None)
                {
                    State.Phase = 3;
                    GameHelper.Log("<color=YELLOW>TakeOver Finish...</color>");

                    // The title menu is found by object name, so an object named TitleMenu must
                    // exist at this point.
                    SceneTitleMenu _titleMenuClass = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
                    _titleMenuClass.WarningDisp(true, "WarningTransfer", string.Empty);
                }
                else if (r == ErrorCode.Error_User_Not_Exist)
                {
                    _maskLayer.SetActive(false);
					
                    State.Phase = 9;
					setDialog("TransferFailure", null);
                }
                else
                {                    
                    _maskLayer.SetActive(false);
                    State.Phase = 9;
                    setDialog("ConnectionError", null, true);
                }
            }));
        }
        else if (State.Phase == 1)
        {
            //　引継ぎ受信●●●
        }
        else if (State.Phase == 2)
        {
            //　エラーダイアログ●●●
            if (_sceneBase.GetDialogOpenEnd()) { State.Phase = 4; }
        }
        else if (State.Phase == 3)
        {
            //　引継ぎ完了●●●
            State.Pull();
            _maskLayer.SetActive(false);
        }
        else if (State.Phase == 4)
        {
            //　エラー処理●●●
            if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
            {
                // Retry and Warning go back to phase 0, which sends the request again. Reboot or
                // any higher value goes back to the waiting phase 1.
                State.Phase = 0;
            }

            else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot)
            {
                State.Phase = 1;
            }
            else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning)
            {
                State.Phase = 0;
            }
        }
        else if (State.Phase == 5)
        {
            //　ダイアログ待機1●●●
            if (_sceneBase.GetDialogOpenEnd()) { State.Phase = 6; }
        }
        else if (State.Phase == 6)
        {
            //　ダイアログ完了1●●● 
            if (_sceneBase.GetDialogEnd())
            {
                State.Pull();
                _maskLayer.SetActive(false);
            }
        }
        else if (State.Phase == 9)
        {
            // Phase 9 waits for Yes. After a connection error, Yes resends the request from phase
            // 0. After TransferFailure, Yes pops this state and unmasks input.
            if ((_dialog.Result == DialogCommon.Results.Yes))
            {
                if (_isDialogError)
                {
                    State.Phase = 0;
                }
                else
                {
                    State.Pull();
                    //　入力可能状態
                SetMaskDisp(false);
                }

            }
        }
        return result;
    }

    System.Collections.IEnumerator CoroutineServerInputTakeover_(System.Action<ErrorCode> callback)
    {
        // Cleared before the request is sent so the wait below cannot finish early.
        _serverLoaded = false;                            //　通信開始

        GameHelper.Log("TakeOver request...");
        // Clears any earlier error so a stale code is not reported for this attempt.
        ClearServerError(true);
        GameHelper.Log("TakeOverID:" + TakeOverID);
        RequestHelper.inputTakeover(this, TakeOverID, TakeOverPass);

        // The wait ends once a callback sets _serverLoaded to true or an error is recorded.
        // ServerError is then passed on, and success is compared against Error_None.
        yield return StartCoroutine(CoroutineTimeOut(() => !_serverLoaded || HasServerError() == true));
        callback(ServerError);
    }

    public void onInputTakeover(InputTakeoverResponse response)
    {
        GameHelper.Log("InputTakeover success.");
        // Only logged in the code here.
        _inputTakeoverResponse = response;
        GameHelper.Log(_inputTakeoverResponse);

        _serverLoaded = true;
    }

    public void onInputTakeoverFailed(int errorCode)
    {
        GameHelper.Log("InputTakeoverFailed. Code:" + errorCode);                       //　通信エラー
        // Cast to ErrorCode so the takeover callback can compare it against Error_User_Not_Exist
        // and the other codes.
        SetServerError((ErrorCode)errorCode);
        _serverLoaded = true;
    }
}
