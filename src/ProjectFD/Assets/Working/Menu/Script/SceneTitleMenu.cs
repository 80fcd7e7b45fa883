/*
 * Runs the title scene as a state machine on the inherited State stack. StateTitleMenu_ shows the
 * title widgets, starts a login connection if none is active, and then checks RootId every frame.
 * The button, timer and dialog scripts only write RootId. The checking state reads it, swaps or
 * pushes the matching state (data transfer, cache cleaning, movie or game start), and then resets
 * it to NONE, so each request is handled once. Awake hides the widgets and seeds first-run
 * PlayerPrefs keys, and Start pushes the first state. A server error detected while the title
 * state runs redirects to the error states.
 */
using System.Collections;
using UnityEngine;
using Pluto.Network;
using Pluto.UI;

/// <summary>タイトルメニュー</summary>
namespace Pluto.Menu
{
    /// <summary>タイトルメニューシーン</summary>
    public class SceneTitleMenu : ScenePlutoBase
    {
	    /// <summary>シーンモード</summary>
	    public enum SCENE_MODE
	    {
		    FadeIn,
		    MainLoop,
		    FadeOut,
	    }

	    /// <summary>処理順</summary>
	    public enum TitleMenu_ROOT_ID
	    {
		    /// <summary>
		    /// These values are stored in RootId as ints. Title_ROOT through Title_CleanCache take
		    /// 0 to 8, and NONE is set to 9, one past them, so "no request" never equals a real
		    /// route.
		    /// </summary>
		    Title_ROOT,			//　キー取得完了
		    Title_MENU,			//　メニュー表示
		    Title_TRANSFER,		//　データ引継ぎ
		    Title_MOVIE,		//　ムービー再生
		    Title_END,			//　アプリ終了
		    Title_HOME,			//	ホーム画面へ
	        Title_RELOAD,       //  リロードする
	        Title_NextMOVIE,    //  次のムービー再生
	        Title_CleanCache,   //  キャッシュファイルを削除する
        
	        NONE = 9,                //  無し

        };

        /// <summary>
        /// These are assigned in the inspector. Awake hides them, and the title state shows them
        /// again on its first visible frame.
        /// </summary>
        [SerializeField] private GameObject _touchInfo;             //　画面タッチ待ち
        [SerializeField] private GameObject _cleanCacheButton;      //  クリーンキャッシュボタン
        [SerializeField] private GameObject _transButton;           //  引継ぎボタン

        [SerializeField] private GameObject _tipsWindow;           //  TipsWindow
        [SerializeField] private UITipsText _tipsText;              //  Tipsテキスト

        [SerializeField] private BootWebView _webView;              // Web表示・利用規約

        [SerializeField] private UIRoot _uiRoot;

        /// <summary>
        /// Both are looked up by name in Awake.
        /// </summary>
        private GameObject _titlemenu_title;                        //　タイトル
        private GameObject _titlemenu_transfer;                     //　データ引継ぎ

        /// <summary>
        /// Holds a TitleMenu_ROOT_ID cast to int, where NONE means no request is pending. Other
        /// scripts write it through RootId, and the states that act on it set it back to NONE.
        /// </summary>
        private int _title_next_root_id;                            // 次シーン番号

	    private string _soundButtonSelect = "se_button_select";

		/// <summary>次のルートID</summary>
	    public int RootId
	    {
		    get { return _title_next_root_id; }
		    set
		    {
			    if (_title_next_root_id != value)
			    {
				    _title_next_root_id = value;
			    }
		    }
	    }


        protected override void Awake()
        {
	        // The UI root is scaled to fit the director's fixed UI height.
	        _uiRoot.fitHeight = true;
	        _uiRoot.manualHeight = Director.UIHeight;
            // GameObject.Find only returns active objects, so the transfer panel is looked up
            // before it is deactivated below.
            _titlemenu_title = GameObject.Find("TitleMenuTitle");
            _titlemenu_transfer = GameObject.Find("TitleMenuTransfer");                     // データ引継ぎ

            _touchInfo.SetActive(false);
            _cleanCacheButton.SetActive(false);                     //  クリーンキャッシュ
            _transButton.SetActive(false);                          //　消えて再度表示で透けて見えるのを防止
            _titlemenu_transfer.SetActive(false);

            // With NONE stored, the checking phase does nothing until a button or the timer writes
            // a request.
            RootId = (int)TitleMenu_ROOT_ID.NONE;

		    //Prefを見てキーを挿入する
		    if (!PlayerPrefs.HasKey("Init"))
		    {
			    // SetKey writes "Init" itself, so these first-run defaults are seeded once per
			    // install.
			    SetKey();
		    }

			AnalyticsManager.LogEvent(AnalyticsManager.SCENE_LOGIN_UI);
        }

        void SetKey()
        {
            //値を挿入初期化フラグ
            PlayerPrefs.SetInt("Init", 1);
            //初期誕生日ガチャ
            PlayerPrefs.SetInt("noffer", 1);
            //初期アビリティガチャ
            PlayerPrefs.SetInt("aoffer", 1);
            //初期特技Pコアガチャ
            PlayerPrefs.SetInt("event", 1);

		    GameHelper.Log("Pref保存");
        }

        /// <summary>
        /// The screen is kept awake on the title. Both the movie route and the home route restore
        /// SystemSetting before leaving.
        /// </summary>
        protected override void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Director.MusicManager.SetThemeBGM();
            Director.MusicManager.Play("bgm_theme");
			// No title logic runs until this first state is on the stack.
			State.Push(StateTitleMenu_);
		}

        /// <summary>
        /// Finds the child named obj_name under this object. If that child has a "Dialog" child,
        /// the dialog gets name as its single message argument, is refreshed and is opened. The
        /// child itself is then shown or hidden according to disp. TitleMenuOKBtn calls this with
        /// true, and the warning Yes buttons call it with false.
        /// </summary>
        public void WarningDisp(bool disp,string obj_name,string name)
        {
            GameObject obj = this.transform.FindChild(obj_name).gameObject;
            Transform dlg = obj.transform.FindChild("Dialog");

            if (dlg != null)
            {
                GameObject warningDlg = dlg.gameObject;
                DialogCommon dlgCom = warningDlg.GetComponent<DialogCommon>();
                dlgCom.SetMessageArgs(new string[] { name });
                dlgCom.DialogUpdate();
                dlgCom.Open();
            }

            obj.SetActive(disp);
        }

        /// <summary>エラー対応</summary>
        /// <returns></returns>
        public ErrorDealings GetMainBaseErrorDealing() { return GetErrorDealing(ServerError); }

        public void SetLoadActive()
        {
            LoadingActivate(0f, true);
        }

        public void SetLoadDeactivate()
        {
            LoadingDeactivate();
        }

        /// <summary>
        /// True when there is no dialog, or when the dialog already holds a result other than None.
        /// </summary>
        public bool GetDialogEnd()
        {
	        if (_dialog == null) { return true; }
	        if (_dialog.Result != DialogCommon.Results.None) { return true; }
            return false;
        }
        /// <summary>
        /// The mirror case for an existing dialog: true while its result is still None, and also
        /// true when there is no dialog.
        /// </summary>
        public bool GetDialogOpenEnd()
        {
            if (_dialog == null) { return true; }
            if (_dialog.Result == DialogCommon.Results.None) { return true; }
            return false;
        }

        protected override void Update()
        {
		    base.Update();
		}


        StateStack.Result StateTitleMenu_()
        {
            //　エラー検出
            if (ServerError != ErrorCode.Error_None)
            {
                State.Phase = 0;
                State.Push(StateClearServerError);
                State.Push(StateConnectionError);
                return StateStack.Result.Yield;
            }

            // Phase 0 only advances, so the widgets appear one frame after the state starts.
            if (State.Phase == 0)
            {
                //　何もなし
                State.Phase = 1;
            }
            else if (State.Phase == 1)
            {

                // Count splits phase 1 into two frames. The first frame shows the widgets, and the
                // next frame may start the login and then moves on to phase 2.
                if (State.Count == 0)
                {
                    _titlemenu_title.SetActive(true);
                    _touchInfo.SetActive(true);
                    _cleanCacheButton.SetActive(true);
                    _transButton.SetActive(true);
                    State.Count = 1;
                }
                else
                {
                    // A connection starts only when the player is not logged in and no connection
                    // is in progress or open. This lets the state be re-entered at phase 1, after
                    // cache cleaning for example, without opening a second connection.
                    if (!Director.IsLoggedIn && !IsConnecting && !IsConnected)
					{
						GameHelper.Log("<color=yellow>登入開始</color>");
						StartCoroutine(CoroutineConnectWithErrorHandling());
                    }

                    // Phase 2 is the checking phase. It runs every frame from here until a route
                    // swaps this state out.
                    State.Phase = 2;
                    State.Count = 0;
                }
            }
            else
            {
                //　制御
                switch (RootId)
                {
                    // Set by the transfer button through RootId. The transfer state takes over
                    // this stack slot.
                    case (int)TitleMenu_ROOT_ID.Title_TRANSFER:
                        //データの引継ぎ
                        _touchInfo.SetActive(false);
                        State.Swap(StateTitleTransfer_);
                        break;

                    // Set by OnCleanCacheClicked. All three buttons are hidden until
                    // StateCleanCache_ returns to phase 1, which shows them again.
                    case (int)TitleMenu_ROOT_ID.Title_CleanCache:
                        //  キャッシュファイルを削除する
                        _touchInfo.SetActive(false);
                        _cleanCacheButton.SetActive(false);                         //　クリーンキャッシュボタン
                        _transButton.SetActive(false);                              //　引継ぎボタン
                        State.Swap(StateCleanCache_);
                        break;


                    // While a connection is in progress, this returns before RootId is reset
                    // below. The movie request therefore stays pending and is tried again on the
                    // next frame.
                    case (int)TitleMenu_ROOT_ID.Title_MOVIE:
                        //　ムービー再生
						if (IsConnecting) { return StateStack.Result.Yield; }

                        Screen.sleepTimeout = SleepTimeout.SystemSetting;
                        _touchInfo.SetActive(false);

						Director.LoadLevel("TitleMovie", 0.5f, true);
						State.Pull();
                        break;

                        // Starts the game. The exit state replaces this one, and the loading steps
                        // are pushed on top of it.
                        case (int)TitleMenu_ROOT_ID.Title_HOME:
                        //　ゲーム開始
                        Screen.sleepTimeout = SleepTimeout.SystemSetting;
                        _touchInfo.SetActive(false);
                        _cleanCacheButton.SetActive(false);                         //　クリーンキャッシュボタン
                        _transButton.SetActive(false);                              //　引継ぎボタン

                        // The pushes are in reverse of their run order. StateTextLoader_ is pushed
                        // last and sits on top, and StateExit_ stays at the bottom until the
                        // loaders above it are pulled.
                        State.Swap(StateExit_);

                        State.Push(StateDefaultSSALoader);
                        State.Push(StateEffectLoader);
                        State.Push(StateAssetsLoader);
                        State.Push(StateAgreement_);
                        State.Push(StateConnect);

                            State.Push(StateTextLoader_);
                        
                        //　ローダー挿入
                        LoadingActivate(0, true);
                        break;

                    // Set by TitleMovieBtn. Unlike Title_MOVIE, it does not wait for IsConnecting.
                    case (int)TitleMenu_ROOT_ID.Title_NextMOVIE:
                        //　ムービー再生
                        _touchInfo.SetActive(false);
					    Director.LoadLevel("TitleMovie", 0.5f, true);
					    State.Pull();
                        break;
                }

                // Every request is consumed here, whether or not it matched a case. For example, a
                // Title_MENU value read in this state is dropped.
                RootId = (int)TitleMenu_ROOT_ID.NONE;
            }
            return StateStack.Result.Yield;
        }

        /// <summary>
        /// Phase 0 waits for GameData.IsLaunched. Phase 10 pushes StateTextLoader. Phase 20 removes
        /// the loader, shows the tips window and pulls this state.
        /// </summary>
        StateStack.Result StateTextLoader_()
        {
            if (State.Phase == 0)
            {
                if(Director.GameData.IsLaunched)
                {
                    State.Phase = 10;
                }
            }
            else if(State.Phase == 10)
            {
                State.Phase = 20;
                // Phase is set before the push so that this state resumes at phase 20 once
                // StateTextLoader is pulled.
                State.Push(StateTextLoader);
            }
            else if (State.Phase == 20)
            {
                LoadingDeactivate();
                _tipsWindow.SetActive(true);
                _tipsText.Refresh();
                State.Pull();

            }
            return StateStack.Result.Yield;
        }

        /// <summary>
        /// Phase 0 queues music and removes the loader. Phase 1 starts the scene load. Phase 2 only
        /// yields while the load proceeds.
        /// </summary>
        StateStack.Result StateExit_()
        {
            var result = StateStack.Result.Yield;
            if (State.Phase == 0)
            {
                Director.MusicManager.Enqueue(string.Empty, true);

                LoadingDeactivate();
                State.Phase = 1;
            }
            else if (State.Phase == 1)
            {
                // 初回時はシーンを変更する
                if (Director.GameData.TutorialProgress == 0)
                {
                    Director.LoadLevel("TitleMovie", 0.5f, true);
                }
                else
                {
                    Director.LoadLevel("HomeMenu", 0.5f, true);
                }
                State.Phase = 2;
            }
            return result;
        }

        StateStack.Result StateTitleTransfer_()
        {
            //　データ引継ぎ
            var result = StateStack.Result.Yield;

            // Phase 0 shows the loader and waits for a connection. It then pushes the asset loader
            // and moves to phase 1, which runs after that loader is pulled.
            if (State.Phase == 0)
            {
                LoadingActivate(0f, true);

                if (!IsConnected)
                {
                    // Phase stays at 0, so this check repeats every frame. The IsConnecting test
                    // keeps StateConnect from being pushed twice.
                    if (!IsConnecting) { State.Push(StateConnect); }

                    return result;
                }

                State.Phase = 1;
                State.Push(StateAssetsLoader);
            }
            else if (State.Phase == 1)
            {
                // Phase 1 repeats every frame, keeping the transfer panel up, until a button
                // writes RootId.
                _titlemenu_title.SetActive(false);
                _titlemenu_transfer.SetActive(true);
                LoadingDeactivate();

                // すでにボタンが押されている可能性がある
                if (RootId != (int)TitleMenu_ROOT_ID.NONE) { State.Phase = 2; }
            }
			else
			{
				_titlemenu_transfer.SetActive(false);

                switch (RootId)
                {
                    // Set by TitleMenuReturnBtn. The state swaps back to the title state.
                    case (int)TitleMenu_ROOT_ID.Title_MENU:
                        State.Swap(StateTitleMenu_);
						break;

                    // Set by WarningTransfer after the transfer succeeds. The cache is cleaned and
                    // the app reboots into Boot, but only when Caching.ready is true.
                    case (int)TitleMenu_ROOT_ID.Title_RELOAD:
                        //　データ引継ぎ完了 リセット－＞ブート
                        if (Caching.ready)
                        {
                            Caching.CleanCache();
                            Director.Reboot();
                            Director.RebootReason = Director.RebootReasons.DataTakeover;
                            PushStateTransition("Boot");
                        }
                        break;
                }

			    result = StateStack.Result.Continue;
                // Cleared whichever case ran, so a value other than Title_MENU or Title_RELOAD is
                // dropped here.
                RootId = (int)TitleMenu_ROOT_ID.NONE;
			}
			return result;
        }

        // 利用規約 利用規約表示と同意が必須です
        private const string AgreementKey = "agreement";

        /// <summary>
        /// On its first frame, this state pulls itself at once if agreement is already stored.
        /// Otherwise it shows the terms page. Phase 0 waits for the page load result, phase 10
        /// waits for the agree click, and phase 20 reloads the page after a failure.
        /// </summary>
        StateStack.Result StateAgreement_()
        {
            if (State.Begin)
            {
                // お客様の選択を PlayerPrefs の agreement に保持しています。
                if (PlayerPrefs.GetInt(AgreementKey, 0) != 0)
                {
                    State.Pull();
                    return StateStack.Result.Continue;
                }

                _webView.AgreeClicked = false;
                _webView.Show(BootWebView.WebPages.Agreement);
            }

            if (State.Phase == 0)
            {
                // 待機中
                if (_webView.LoadingMode > 0)
                {
                    State.Phase = 10;
                }
                else if (_webView.LoadingMode < 0)
                {
                    // Phase 20 is set before the dialog is pushed, so the reload runs once the
                    // dialog is pulled, and phase 0 then waits again.
                    State.Phase = 20;
                    // 通信に失敗しました。
                    PushStateDialog("WebViewFailed", false);
                }
            }
            else if (State.Phase == 10)
            {
                if (_webView.AgreeClicked)
                {
                    // Save writes the agreement to disk at once, so it survives even if the app is
                    // killed before a normal save.
                    PlayerPrefs.SetInt(AgreementKey, 1);
                    PlayerPrefs.Save();
                    State.Pull();
                }
            }
            else if (State.Phase == 20)
            {
                _webView.Reload(BootWebView.WebPages.Agreement);
                State.Phase = 0;
            }
            return StateStack.Result.Yield;
        }

        /// <summary>クリーンキャッシュボタン押下</summary>
        public void OnCleanCacheClicked()
        {
            // Only records the request. The title state's checking phase hides the buttons and
            // swaps in StateCleanCache_.
            RootId = (int)TitleMenu_ROOT_ID.Title_CleanCache;
        }

        /// <summary>キャッシュを消去するシーンです</summary>
        StateStack.Result StateCleanCache_()
        {
            // On its first frame, this state shows the loader and starts the coroutine, whose
            // callback moves Phase to 1. Phase 0 idles until then. Phase 1 pushes the success
            // dialog and the asset loader. The final phase returns to the title state.
            var result = StateStack.Result.Yield;
            if (State.Begin)
            {
                LoadingActivate(0f, true);
                //　ローダー挿入
                StartCoroutine(CoroutineCleanCache_((r) =>
                {
                    State.Phase = 1;
                }));
                return result;
            }

            if (State.Phase == 0)
            {
                //  通信待ち
            }
            else if (State.Phase == 1)
            {
                // Phase is set to 2 before the pushes, so the return step runs after the pushed
                // states are pulled.
                State.Phase = 2;
                PushStateDialog("CleanCacheSuccessful", false);
                State.Push(StateAssetsLoader);
            }
            else
            {
                LoadingDeactivate();
                RootId = (int)TitleMenu_ROOT_ID.NONE;
                State.Swap(StateTitleMenu_);
                // Resumes the title state at phase 1. Phase 1 shows the buttons hidden when
                // cleaning began and checks the connection again.
                State.Phase = 1;
            }
            return result;
        }



        /// <summary>キャッシュ消去待機を行うコルーチン</summary>
        System.Collections.IEnumerator CoroutineCleanCache_(System.Action<bool> callback)
        {
            // Waits at least 2.5 seconds in total: 0.5 s after the button sound, then for
            // Caching.ready, then 2 s after CleanCache. The bool passed to the callback is ignored
            // by StateCleanCache_.
            Director.SoundManager.Play(_soundButtonSelect);
            yield return new WaitForSeconds(0.5f);
            //  キャッシングの初期化を待機
            while (!Caching.ready)
            {
                yield return null;
            }

            //  クリーンキャッシュ実行
            Caching.CleanCache();
            //  クリーン終了
            yield return new WaitForSeconds(2.0f);
            if (callback != null) { callback(true); }
        }


    }
}
