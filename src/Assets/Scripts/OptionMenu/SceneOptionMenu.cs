/*
 * Shows an option menu on request and reports how the user left it. StartOption stores a callback
 * and pushes a load state that waits for login, queues the menu music and swaps in the menu state.
 * That state shows the menu root, copies volume and stamina settings into the shared
 * OptionMenuData, plays intro animations, then waits for root_id to be set away from NONE. Once
 * the exit animations settle, it hides the menu, pops the state for the home or my-page choices,
 * and calls the callback with true only for home. Server errors are routed into the base class's
 * connection-error state.
 */
using UnityEngine;
using Pluto.Network;
using static gv;

namespace Pluto.Menu
{
    public class SceneOptionMenu : ScenePlutoBase
    {
        #region define

        //OPTION_MENUのrootの中身
		public enum OptionMenu_ROOT_ID
        {
            OPTION_MENU,
            OPTION_MYPAGE,
            /// <summary>
            /// Only OPTION_HOME makes the menu state pass true to the callback; OPTION_MYPAGE
            /// passes false.
            /// </summary>
            OPTION_HOME,
            /// <summary>
            /// NONE is the idle value of root_id. The menu state waits in phase 1 while root_id
            /// holds it, and every finished pass through the menu resets root_id to it.
            /// </summary>
            NONE,
        };

        //mode変数
        public enum SCENE_MODE
        {
            /// <summary>
            /// StateOptionDataLoad starts in this mode because the field defaults to FadeIn. It
            /// returns here after each completed load, so a later StartOption repeats the login
            /// wait.
            /// </summary>
            FadeIn,		//Sceneのdelay開始
            MainLoop,	//メインループ
            FadeOut,	//シーン終了
        }



        #endregion define
        #region variable

        //OPTION_MENU作成のルートになっているゲームオブジェクト
        private GameObject _optionmenu_root;

        //OPTION_MENU作成のルートの番号
        private int _option_next_root_id;
        /// <summary>
        /// This private field is only written in Awake, to OPTION_MENU, so the intro-animation
        /// check in phase 0 passes every time.
        /// </summary>
        private int _option_bef_root_id;

        //操作音関係
        private string _bgmMenu = "bgm_mainmenu";

        //オプションメニューで使用するデータ
        private OptionMenuData _optionmenudata;

        /// <summary>
        /// These three are looked up under the menu root on phase 0 of every menu pass. Intro and
        /// exit animations run on all three, but only the first two are checked for a finished
        /// tween.
        /// </summary>
        private OptionAnimationController _mainContent;
        private OptionAnimationController _mainHomeBtn;
        private OptionAnimationController _mainBackBtn;

        public UIRoot _uiRoot;

        public UILabel _versionLabel;

        //assetbundleが読み込まれているかどうか
        private bool _assetbundleLoadFlag;

        //mode変数
        private SCENE_MODE _sceneId;

        //コールバック関数
        private System.Action<bool> m_callback;

        //エラー関係--------
        private ErrorCode _severErrorCode;
        private bool _serverErrorCheck;
        /// <summary>
        /// When true, ErrorCodeCheck looks for a server result. It clears the flag once
        /// OptionMenuData reports the server response loaded.
        /// </summary>
        public bool ServerErrorCheck { get { return _serverErrorCheck; } set { _serverErrorCheck = value; } }

        #endregion variable

        /// <summary>
        /// 初期設定
        /// </summary>
        protected override void Awake()
        {
            if (_uiRoot != null)
            {
                _uiRoot.fitHeight = true;
                _uiRoot.manualHeight = Director.UIHeight;
            }
            //OPTION_MENUのオブジェクト検索
            _optionmenu_root = GameObject.Find("OptionMenuRoot");
            // GameObject.Find only locates active objects, so the root must be looked up before it
            // is deactivated. It stays hidden until phase 0 of the menu state.
            _optionmenu_root.SetActive(false);

            root_id = (int)OptionMenu_ROOT_ID.NONE;
            _option_bef_root_id = (int)OptionMenu_ROOT_ID.OPTION_MENU;

            _optionmenudata = GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>();
        }

        /// <summary>
        /// オプションメニューの処理開始
        /// </summary>
        /// <param name="callback"></param>
        public void StartOption(System.Action<bool> callback)
        {
            m_callback = callback;
            //OPTION_MENUのオブジェクト検索
            gameObject.SetActive(true);
            // The data-load state swaps itself for the menu state when done, so pushing it here is
            // enough to start the whole flow.
            State.Push(StateOptionDataLoad);
        }

        protected override void Update()
        {
            base.Update();
        }


        public void SetErrorCode(ErrorCode code)
        {
            _severErrorCode = code;
        }

        public void SetErrorCodeCrear()
        {
            ClearServerError(true);
        }

        public void SetErrorCodeDialog()
        {
            State.Phase = 0;
            SetServerError(_severErrorCode);
            State.Push(StateConnectionError);
        }

        /// <summary>
        /// Returns true when no check is pending or the reply carried Error_None. Returns false
        /// while the reply is still loading, leaving the flag set so a later call checks again, and
        /// also after switching to the error dialog. On error, root_id goes back to NONE before the
        /// dialog state is pushed.
        /// </summary>
        private bool ErrorCodeCheck()
        {
            if (ServerErrorCheck == true)
            {
                if (_optionmenudata.ServerLoaded == true)
                {
                    SetLoadDeactivate();

                    ServerErrorCheck = false;
                    if (_severErrorCode == ErrorCode.Error_None)
                    {
                        return true;
                    }

                    //エラー画面移行
                    this.root_id = (int)SceneOptionMenu.OptionMenu_ROOT_ID.NONE;
                    SetErrorCodeDialog();
                    return false;
                }
                return false;
            }
            return true;
        }

        public void SetLoadActive()
        {
            LoadingActivate(0f, true);
        }

        public void SetLoadDeactivate()
        {
            LoadingDeactivate();
        }

        public ErrorDealings GetMainBaseErrorDealing()
        {
            return GetErrorDealing(ServerError);
        }

        /// <summary>
        /// True once the dialog is gone or has any result. GetDialogOpenEnd below is true while it
        /// has none, so both return true when no dialog exists.
        /// </summary>
        public bool GetDialogEnd()
        {
            if(_dialog == null) return true;
            if(_dialog.Result != DialogCommon.Results.None) return true;
            return false;
        }

        public bool GetDialogOpenEnd()
        {
            if(_dialog == null) return true;
            if(_dialog.Result == DialogCommon.Results.None) return true;
            return false;
        }

        private StateStack.Result StateOptionDataLoad()
        {
            StateStack.Result result = StateStack.Result.Yield;

            switch (_sceneId)
            {
                case SCENE_MODE.FadeIn:
                    // Stays in FadeIn, yielding on each call, until the director reports a login.
                    if (!Director.IsLoggedIn)
                    {
                        return result;
                    }
                    _assetbundleLoadFlag = true;
                    _sceneId = SCENE_MODE.MainLoop;
                    break;
                case SCENE_MODE.MainLoop:
                    // The flag is set in FadeIn just before this mode is entered, so this branch
                    // runs on the next call.
                    if (_assetbundleLoadFlag)
                    {
                        // Reset to FadeIn so the next StartOption waits for login again.
                        _sceneId = SCENE_MODE.FadeIn;
                        Director.MusicManager.Enqueue(_bgmMenu, true);
                        //デフォルトのオプションメニューのルートに飛ばす
                        _stateStack.Swap(StateOptionMenu_);
                        // Continues into the swapped-in menu state. Clearing root_id makes phase 1
                        // of the menu wait for a new choice.
                        result = StateStack.Result.Continue;
                        this.root_id = (int)OptionMenu_ROOT_ID.NONE;
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        public int root_id
        {
            get { return _option_next_root_id; }
            // The inequality test does not change the outcome: the field ends up equal to value
            // either way.
            set 
            {
                if (_option_next_root_id != value)
                {
                    _option_next_root_id = value;
                }
            }
        }

        private StateStack.Result StateOptionMenu_()
        {
            StateStack.Result result = StateStack.Result.Yield;
            var stateStack = _stateStack;

            switch (stateStack.Phase)
            {
                case 0:
                    _optionmenu_root.SetActive(true);
                    _stateStack.Phase = 1;

                    // Current settings are copied into OptionMenuData each time the menu opens, so
                    // the menu starts from the stored values.
                    _optionmenudata.BGMVolume = Director.GameData.BGMVolume;
                    _optionmenudata.SEVolume = Director.GameData.SEVolume;
                    _optionmenudata.StaminaFlag = Director.GameData.StaminaNotify;

                    

                    _mainContent = _optionmenu_root.transform.FindChild("MainContent").gameObject.GetComponent<OptionAnimationController>();
                    _mainHomeBtn = _optionmenu_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<OptionAnimationController>();
                    _mainBackBtn = _optionmenu_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<OptionAnimationController>();

                    if (_option_bef_root_id != (int)OptionMenu_ROOT_ID.NONE)
                    {
                        _mainContent.StartMainContent();
                        _mainHomeBtn.StartMainContent();
                        _mainBackBtn.StartMainContent();
                    }
                    break;
                case 1:
                    // Waits here until code outside this state sets root_id to something other
                    // than NONE, then starts the exit animations.
                    if (root_id != (int)OptionMenu_ROOT_ID.NONE)
                    {
                        _stateStack.Phase = 2;
                        _mainContent.EndMainContent();
                        _mainHomeBtn.EndMainContent();
                        _mainBackBtn.EndMainContent();
                    }
                    break;
                default:
                    // Waits until the content and home-button tweens finish; the back button's
                    // tween is not checked.
                    if (!_mainContent.TweenMoveFlag)
                    {
                        if (!_mainHomeBtn.TweenMoveFlag)
                        {
                            _optionmenu_root.SetActive(false);
                            bool backFlag = false;
                            // MYPAGE and HOME pop the state and report false and true
                            // respectively. OPTION_MENU matches neither case, so nothing is popped
                            // and the callback gets false.
                            switch (root_id)
                            {
                                case (int)OptionMenu_ROOT_ID.OPTION_MYPAGE:
                                    backFlag = false;
                                    _stateStack.Pull();
                                    break;
                                case (int)OptionMenu_ROOT_ID.OPTION_HOME:
                                    backFlag = true;
                                    _stateStack.Pull();
                                    break;
                            }
                            // The callback runs before the object is deactivated and before
                            // root_id is reset, so it can still read the chosen root_id.
                            m_callback(backFlag);
                            gameObject.SetActive(false);
                            result = StateStack.Result.Continue;
                            root_id = (int)OptionMenu_ROOT_ID.NONE;
                        }
                    }
                    break;
            }
            return result;
        }
    }
}
