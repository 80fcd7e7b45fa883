/*
 * Runs the gacha and shop scene as state functions on the base class's state stack, one for each
 * screen root found in Awake. Start pushes the asset, sound and connection loaders above
 * StateGatshaDataLoad. That state fetches the gacha list and its bundles, then swaps to the first
 * screen, chosen from the previous scene or the stored transition info. Each screen state walks
 * the shared _sceneId through FadeIn, MainLoop and FadeOut. Setting root_id to anything other than
 * NONE asks for a move; the state then plays its out-animations, waits for their tweens, records
 * itself in _gatshaBefRootId and swaps to the next state. The next FadeIn reads that previous root
 * to decide which shared header buttons to bring back, while server errors, monster model loading
 * and tutorial navigation sit on top of this loop.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Menu;
using Pluto.Model;
using Pluto.Network;
using Pluto.Engine;

namespace Pluto.Gatsha
{
    public class SceneGatsha : ScenePlutoBase
    {

        //----------------------------------------------
        // ルートの保存用敵列挙型
        //----------------------------------------------

        public enum GATSHA_ROOT_ID
        {
            /// <summary>
            /// Screen ids used for the requested (root_id), current (root_now_id) and previous
            /// (BefRootId) screen. The first eight name screens that have a state function and a
            /// root object here. DataLoad marks entry from StateGatshaDataLoad, HOME asks to leave
            /// for the HomeMenu scene, and NONE means no move is pending.
            /// </summary>
            GATSHA_TOP = 0,
            GET_POSSIBLE = 1,
            GET_MONSTERLIST = 2,
            SHOP_TOP = 3,
            GEM_EXCHANGE = 4,
            GEAR_EXCHANGE = 5,
            GATSHA_DIRECT = 6,
            DETAILS = 7,
            DataLoad = 8,
            HOME = 9,
            /// <summary>
            /// Every state sets root_id back to NONE after a transition, and a MainLoop phase
            /// starts fading out only while root_id differs from NONE.
            /// </summary>
            NONE = 10,
        };
        /// <summary>
        /// Screen roots found by name in Awake and all deactivated there. Each state's FadeIn
        /// activates its own root and its FadeOut deactivates it before swapping, so one screen
        /// root is shown at a time.
        /// </summary>
        private GameObject _gatshaTopRoot;
        private GameObject _getPossibleRoot;
        private GameObject _getMonsterListRoot;
        /// <summary>
        /// Bottom button bar shared by the gacha top and the shop top. States leaving for other
        /// screens deactivate it, and the exchange screens reactivate it when they return to the
        /// shop top.
        /// </summary>
        private GameObject _gatshaUnderBtn;
        private GameObject _shopTopRoot;
        private GameObject _gemExchangeRoot;
        private GameObject _gearExchangeRoot;
        private GameObject _detailsRoot;

        private GameObject _gatshaDirectRoot;

        //new メニュー
        private GATSHA_ROOT_ID _gatshaNextRootId;
        /// <summary>
        /// Screen currently shown. Each FadeIn that completes sets it, and Awake starts it at NONE.
        /// </summary>
        private GATSHA_ROOT_ID _gatshaNowRootId;
        /// <summary>
        /// Screen that was left last, written just before each swap. The next state's FadeIn
        /// switches on it to choose which shared buttons to animate in, because the leaving screen
        /// animated out only what the destination does not keep. It starts as GATSHA_TOP.
        /// </summary>
        private GATSHA_ROOT_ID _gatshaBefRootId;
        //自身のガチャデータ
        GatshaData _gatshaData;

        /// <summary>
        /// BGM key requested and then queued by StateBGMLoader_.
        /// </summary>
        private string	_bgmMenu = "bgm_mainmenu";

        /// <summary>
        /// Sound effect keys requested by StateSELoader_ before any screen appears.
        /// </summary>
        private string	_seButtonCancel = "se_button_cancel";
        private string	_seButtonDecide = "se_button_decide";
        private string	_seButtonSelect = "se_button_select";
        private string	_seCountUp = "se_countup";
        private string	_seGachaStart = "se_gacha_start";
        private string	_seGachaBoxopen = "se_gacha_boxopen";
        private string	_seGachaDrumroll1 = "se_gacha_drumroll_1";
        private string	_seGachaDrumroll2 = "se_gacha_drumroll_2";
        private string	_seMonsterget = "se_monsterget";

        /// <summary>
        /// _mainContent and _mainBackBtn are re-pointed during FadeIn to the MainContent and
        /// MainBackBtn children of the screen being shown. The home, enter and header entries are
        /// bound once in Awake, and _mainUnderBtn is bound by the gacha top and shop top. FadeOut
        /// phases poll their TweenMoveFlag and swap only when the animations they wait on have
        /// stopped.
        /// </summary>
        MonsterBoxMainContent _mainContent;
        MonsterBoxMainContent _mainHomeBtn;
        MonsterBoxMainContent _mainBackBtn;
        MonsterBoxMainContent _mainEnterBtn;
        MonsterBoxMainContent _mainHeader;
        MonsterBoxMainContent _mainUnderBtn;
        /// <summary>
        /// _assetbundleLoadFlag and _dialogLoadFlag are set true in Start and again when the list
        /// request is sent. The data load and the gacha top wait for both, together with the server
        /// and bundle flags.
        /// </summary>
        bool _assetbundleLoadFlag;
        bool _dialogLoadFlag;
        /// <summary>
        /// _monsterLoadFlag becomes true when StateMonsterLoadServer has stored the loaded prefabs,
        /// and StateMonsterDetails_ waits on it. _monsterLoadUpdateFlag asks Update to push that
        /// loader on the next frame.
        /// </summary>
        bool _monsterLoadFlag;
        bool _monsterLoadUpdateFlag;

        /// <summary>
        /// Model ids to load. MonsterObjLoad turns each one into a request unit, and
        /// StateMonsterLoadServer empties the list once loading completes.
        /// </summary>
        public List<string> _monsterIdList = new List<string>();


        //効果音
        private string _sefDrop = "sef_drop";

        /// <summary>
        /// Phase of whichever screen state is on top. Each screen state uses FadeIn, MainLoop and
        /// FadeOut. Home is set when leaving for HomeMenu, NewMonster while the new-monster menu is
        /// open after a single draw, and the Tutorial values only inside StateMonsterDetails_.
        /// </summary>
        public enum SceneMode
        {
            FadeIn,
            MainLoop,
            FadeOut,
            Home,
            NewMonster,
            TutorialNavi1,
            TutorialNavi2,
            TutorialDecision,
        }

        /// <summary>
        /// Shared by all states rather than kept per state. Each swap to another screen therefore
        /// sets it back to FadeIn first, so the new state begins in its FadeIn branch. Its default
        /// value is FadeIn, which is what StateGatshaDataLoad first sees.
        /// </summary>
        private SceneMode _sceneId;
        private UIRoot _uiRoot = null;

        private AssetsController _assetsPool;

        [SerializeField]
        private GameObject _gemBtnObj;
        [SerializeField]
        private GameObject _homeBtnObj;
        [SerializeField]
        private GameObject _headerBtnObj;
        [SerializeField]
        private GameObject _tutorialArrowObj;
        [SerializeField]
        private GameObject _tutorialHomeArrowObj;
        [SerializeField]
        private GameObject _tutorialGatshaListBackBtnObj;
        /// <summary>
        /// Can be forced on in the inspector; when left off, Awake copies
        /// Director.GameData.IsTutorial into it.
        /// </summary>
        [SerializeField]
        private bool _isTutorial = false;
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private NewMonsterMenu _newMonsterMenu;
        /// <summary>
        /// Background scaled to 1.5 in Awake and tweened once in Update when arriving from
        /// HomeMenu; otherwise set to a scale of 1.0.
        /// </summary>
        [SerializeField]
        private GameObject _bgFromHome;
        /// <summary>
        /// Panel kept inactive except while PlayTweenShade runs its ShadeOut tween.
        /// </summary>
        [SerializeField]
        private GameObject _shadePanel;

        /// <summary>
        /// Lets the tutorial arrow on the gacha top appear only on the first entry after
        /// GatshaTutorialCheck has set it.
        /// </summary>
        bool _tutorialInitFlag = false;

        /// <summary>
        /// Set when most screen FadeIn phases finish. ObjInCheck then hides the GatshaData mask
        /// once the current main content stops tweening, and clears this flag.
        /// </summary>
        bool _objInCheck = false;

        /// <summary>
        /// While true, ErrorCodeCheck holds screen transitions until GatshaData.ServerLoaded. It
        /// then shows the stored _severErrorCode unless that code is Error_None.
        /// </summary>
        private bool _serverErrorCheck = false;
        private ErrorCode _severErrorCode = ErrorCode.Error_None;

        /// <summary>
        /// Prefabs that WarningDisp looks up by their object name.
        /// </summary>
        [SerializeField]
        private List<GameObject> _warningObjList = new List<GameObject>();

        public GameObject TutorialArrowObj {
            get { return _tutorialArrowObj; }
            set { _tutorialArrowObj = value; }
        }

        public bool ServerErrorCheck {
            get { return _serverErrorCheck; }
            set { _serverErrorCheck = value; }
        }

        public AssetsController AssetsPool { get { return _assetsPool; }}
        /// <summary>
        /// Caches the scene objects and hides every screen and shared button, so the states can
        /// reveal them in order. GameObject.Find returns only active objects, so each named root
        /// must be active in the scene when Awake runs. After this, the states reach the roots only
        /// through these fields.
        /// </summary>
        protected override void Awake ()
        {
            base.Awake ();

            if ( _isTutorial == false )
            {
                _isTutorial = Director.GameData.IsTutorial;
            }

            ///Hierarchy上のGameObjectを取得する。
            _gatshaTopRoot = GameObject.Find("GatshaTop" );		//ガチャトップルート
            _getPossibleRoot = GameObject.Find("GatshaGetPossible" );	//確認解説ルート
            _getMonsterListRoot = GameObject.Find("GetMonsterList" );	//モンスター一覧表示ルート
            _shopTopRoot = GameObject.Find("ShopTop" );					//ショップトップルート
            _gemExchangeRoot = GameObject.Find("GemExchangeTop" );		//ジェム交換トップルート
            _gearExchangeRoot = GameObject.Find("GearExchangeTop" );	//ギア交換トップルート
            _detailsRoot = GameObject.Find("MonsterDetails" );			//ガチャ詳細トップルート
            _gatshaDirectRoot = GameObject.Find("GatshaDirect" );

            _gatshaUnderBtn = GameObject.Find("GatshaUnderBtnMain" );

            _gatshaTopRoot.SetActive( false );
            _getPossibleRoot.SetActive( false );
            _getMonsterListRoot.SetActive( false );
            _shopTopRoot.SetActive( false );
            _gemExchangeRoot.SetActive( false );
            _gearExchangeRoot.SetActive( false );
            _detailsRoot.SetActive( false );
            _gatshaDirectRoot.SetActive( false );
            _gatshaUnderBtn.SetActive( false );

            _assetbundleLoadFlag = _dialogLoadFlag = false;

            _gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
            // The current and requested roots both start at NONE, so no screen is active and no
            // move is pending; the previous root starts at GATSHA_TOP.
            _gatshaNowRootId = root_id = GATSHA_ROOT_ID.NONE;
            _gatshaBefRootId = GATSHA_ROOT_ID.GATSHA_TOP;
            _gatshaData.UnderBtnUpdateFlag = true;

            _uiRoot = GetComponent<UIRoot>();	//UIRootを取得して設定
            if (_uiRoot != null)
            {
                _uiRoot.fitHeight = true;
                _uiRoot.manualHeight = Director.UIHeight;
            }

            _gatshaData.GatshaBundle = GameObject.Find("BundleData").GetComponent<GatshaBundleLoad>();

            _monsterIdList.Clear();
            _assetsPool = SingletonBase<AssetsController>.Instance;

            _mainEnterBtn = _gemBtnObj.GetComponent<MonsterBoxMainContent>();
            _mainHomeBtn = _homeBtnObj.GetComponent<MonsterBoxMainContent>();
            _mainHeader = _headerBtnObj.GetComponent<MonsterBoxMainContent>();

            _gemBtnObj.SetActive( false );
            _homeBtnObj.SetActive( false );
            _headerBtnObj.SetActive( false );

            _homeMoveFlag = false;
            if( _bgFromHome != null && Director.PrevScene == "HomeMenu" )
            {
                Vector3 bgSize = _bgFromHome.transform.localScale;
                bgSize.x = 1.5f;
                bgSize.y = 1.5f;
                _bgFromHome.transform.localScale = bgSize;
            }
            else if( _bgFromHome != null )
            {
                Vector3 bgSize = _bgFromHome.transform.localScale;
                bgSize.x = 1.0f;
                bgSize.y = 1.0f;
                _bgFromHome.transform.localScale = bgSize;
            }

            // Matches the orthographic camera to the UI height at 100 UI units per world unit. For
            // example, a UI height of 1136 gives 1136 × 0.5 × 0.01 = 5.68, half the screen height
            // in world units.
            _camera.orthographicSize = Director.UIHeight * 0.5f * 0.01f;

            // GetComponentsInChildren without includeInactive skips inactive objects. The panel is
            // therefore activated just long enough to collect its tweeners, then hidden again.
            _shadePanel.SetActive( true );
            _shadeTweener = _shadePanel.GetComponentsInChildren<UITweener>();
            _shadePanel.SetActive( false );
        }

        /// <summary>
        /// StateGatshaDataLoad is pushed first, so it sits beneath every loader pushed after it.
        /// The tutorial loader is added only when the game data reports a tutorial. The loading
        /// overlay shown here is removed by StateGatshaDataLoad once the server list and bundles
        /// are ready.
        /// </summary>
        protected override void Start()
        {
            _assetbundleLoadFlag = true;
            _dialogLoadFlag = true;

            // ガチャのデータロード
            State.Push(StateGatshaDataLoad);
            // 効果音ロード
            State.Push(StateBattleSefLoader_);
            //チュートリアル画像ロード
            if ( Director.GameData.IsTutorial == true )
            {
                State.Push(StateTutorialLoader);
            }

            State.Push(StateSELoader_);
            // BGMを流す
            State.Push(StateBGMLoader_);
            // 標準アセットロード
            State.Push(StateAssetsLoader);
            State.Push(StateConnect);


            // ロード開始
            LoadingActivate();
            AnalyticsManager.LogEvent(AnalyticsManager.SCENE_GACHA_UI);

        }

        /// <summary>
        /// The monster loader is pushed here rather than inside MonsterObjLoad. A request made
        /// during a state's frame is therefore acted on in the next Update, before base.Update
        /// runs.
        /// </summary>
        protected override void Update()
        {
            if(_monsterLoadUpdateFlag)
            {
                _monsterLoadUpdateFlag = false;
                _stateStack.Push(StateMonsterLoadServer);
            }

            // _homeMoveFlag makes this block run once per scene load, whatever the previous scene
            // was; only arrival from HomeMenu plays the background tween.
            if( !_homeMoveFlag && _bgFromHome != null )
            {
                _homeMoveFlag = true;
                if( Director.PrevScene == "HomeMenu" )
                {
                    UITweener tw = _bgFromHome.transform.GetComponent<UITweener>();
                    tw.enabled = true;
                    tw.PlayForward();
                }
            }

            base.Update();
        }

        //--------------------------------------
        //現ルートを返却する
        //--------------------------------------
        public GATSHA_ROOT_ID root_id
        {
            // Returns the requested next screen, not the current one.
            get { return _gatshaNextRootId; }
            set
            {
                if( _gatshaNextRootId != value )
                {
                    _gatshaNextRootId = value;
                }
            }
        }

        public GATSHA_ROOT_ID root_now_id
        {
            get { return _gatshaNowRootId; }
            set
            {
                if( _gatshaNowRootId != value )
                {
                    _gatshaNowRootId = value;
                }
            }
        }
        //--------------------------------------
        //前のルートを取得
        //--------------------------------------
        public GATSHA_ROOT_ID BefRootId { get{ return _gatshaBefRootId; } }

        //--------------------------------------
        //ワーニングを vife にする
        //--------------------------------------
        public void WarningDisp(bool disp, string obj_name)
        {
            // Showing instantiates the prefab named obj_name from _warningObjList under this
            // object and renames the copy to obj_name. The rename matters because hiding finds the
            // copy by that name among direct children and destroys it. An unknown name shows
            // nothing, and each hide call removes at most one child with that name.
            if( disp )
            {
                GameObject warningObj = null;
                //探す
                foreach( GameObject obj in _warningObjList )
                {
                    if( obj && obj.name == obj_name)
                    {
                        warningObj = obj;
                        break;
                    }
                }
                if( warningObj == null )
                {
                    return;
                }

                GameObject msgObj = NGUITools.AddChild( gameObject, warningObj);
                msgObj.name = obj_name;
                Transform dialogTran = msgObj.transform.FindChild("Dialog");
                if( dialogTran != null )
                {
                    DialogCommon warnCom = dialogTran.gameObject.GetComponent<DialogCommon>();
                    warnCom.DialogUpdate();
                    warnCom.Open();
                }

                Transform gemShopTran = msgObj.transform.FindChild("GemShop");
                if( gemShopTran != null )
                {
                    GemShopCommon gemShopCom = gemShopTran.gameObject.GetComponent<GemShopCommon>();
                    msgObj.SetActive( disp );
                    gemShopCom.Open();
                }

                // A Dialog child is refreshed and opened before the copy is activated here, while
                // a GemShop child is activated before its Open call.
                msgObj.SetActive(disp );
              }
              else
              {
                  Transform msgTran = transform.FindChild(obj_name);
                  GameObject msgObj = msgTran != null ? msgTran.gameObject : null;
                  if( msgObj != null )
                  {
                      DestroyImmediate( msgObj, true );
                  }
              }
        }

        /// <summary>
        /// Replaces the pending request units with one unit per id in _monsterIdList and clears
        /// _monsterLoadFlag. The load itself starts when Update sees _monsterLoadUpdateFlag, so ids
        /// must be added to the list before this call.
        /// </summary>
        public void MonsterObjLoad()
        {
            _monsterLoadFlag = false;
            _requestUnits.Clear();
            foreach(string id in _monsterIdList)
            {
                AddRequestUnit(id);
            }

            _monsterLoadUpdateFlag = true;

        }

        /// <summary>
        /// Only stores the code; ErrorCodeCheck and SetErrorCodeDialog act on it later.
        /// </summary>
        public void SetErrorCode(ErrorCode code)
        {
            _severErrorCode = code;
        }
        //Activityの面倒くさい処理を後回しにするときに
        public void SetErrorCodeCrear()
        {
            ClearServerError( true );	//エラー通信後はリセットしておく必要がある。
        }

        /// <summary>
        /// Resets the current state's phase, passes the stored code to the base error handling and
        /// pushes StateConnectionError above the current state.
        /// </summary>
        public void SetErrorCodeDialog()
        {
            State.Phase = 0;
            SetServerError( _severErrorCode );
            State.Push( StateConnectionError );
        }

        public ErrorDealings GetMainBaseErrorDealing()
        {
            return GetErrorDealing( ServerError );
        }

        //ダイアログ死亡チェック
        bool ErrorCodeCheck()
        {
            //通信エラーの処理待ちかチェック
            if( ServerErrorCheck == true )
            {
                // While a check is pending, this returns false on every frame until the server
                // reply arrives. On Error_None it returns true. For any other code it cancels the
                // requested move by setting root_id to NONE and opens the error dialog, so the
                // caller stays in MainLoop.
                if( _gatshaData.ServerLoaded == true )
                {
                    LoadingDeactivate();
                    ServerErrorCheck = false;

                    //エラーコードが OK だったら
                    if( _severErrorCode == ErrorCode.Error_None )
                    {
                        return true;
                    }
                    //エラーコードがそれ以外なら
                    else
                    {
                        root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                        SetErrorCodeDialog();
                        return false;
                    }
                }

                return false;
            }
            // With no pending check, the caller may act on root_id at once.
            return true;
        }

        public void SetLoadActive()
        {
            LoadingActivate (0.0f, true);
        }

        public void SetLoadDeactivate()
        {
            LoadingDeactivate ();
        }

        //ダイアログの終了時にダイアログを消して処理を進める
        public bool GetDialogEnd()
        {
            // Returns true once the dialog has any result, or when there is no dialog; returns
            // false while the result is still None.
            if( _dialog == null )
            {
                return true;
            }

            if( _dialog.Result == DialogCommon.Results.None )
            {
                return false;
            }
            return true;
        }

        //ダイアログが開くまで
        public bool GetDialogOpenEnd()
        {
            // Tests the same result the other way round: true while it is still None or when no
            // dialog exists, false once it is answered. With no dialog, both methods return true.
            if( _dialog == null )
            {
                return true;
            }

            if( _dialog.Result == DialogCommon.Results.None )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reactivates the gem, home and header buttons and plays their in-animations. It is used
        /// when coming back from details, from a direct draw or from the data load, which all leave
        /// those buttons hidden.
        /// </summary>
        void SetMonsterDetailsIn()
        {
            _gemBtnObj.SetActive( true );
            _homeBtnObj.SetActive( true );
            _headerBtnObj.SetActive( true );
            _mainEnterBtn.StartMainContent();
            _mainHomeBtn.StartMainContent();
            _mainHeader.StartMainContent();
        }

        /// <summary>
        /// Releases the tapped detail icon, hides the three header buttons and swaps the top state
        /// to StateMonsterDetails_. Every swap into the details screen in this class goes through
        /// here.
        /// </summary>
        void SetMonsterDetailsOut()
        {
            if(_gatshaData.DetaileMonsterIconObj != null)
            {
                _gatshaData.DetaileMonsterIconObj.GetComponent<TapReaction>().ReleaseFinishedInit();
                _gatshaData.DetaileMonsterIconObj = null;
            }

            _gemBtnObj.SetActive( false );
            _homeBtnObj.SetActive( false );
            _headerBtnObj.SetActive( false );
            _stateStack.Swap(StateMonsterDetails_);
        }

        //チュートリアル状態の差分チェック
        void GatshaTutorialCheck()
        {
            // Runs only in tutorial mode and sets the four tutorial flags together. A
            // TutorialProgress of 6 or less sets them all true; 7 or more leaves them all false.
            if( _isTutorial == false )
            {
                return;
            }

            _gatshaData.TutorialHomeFlag = _gatshaData.TutorialFlag  = false;
            _tutorialInitFlag = _gatshaData.TutorialGatshaFlag = false;
            if( UniqueComponent<gv>.Instance.My.TutorialProgress <= 6 )
            {
                _gatshaData.TutorialHomeFlag = _gatshaData.TutorialFlag  = true;
                _tutorialInitFlag = _gatshaData.TutorialGatshaFlag = true;
            }
        }

        //オブジェクトが存在するかのチェック
        void ObjInCheck()
        {
            // Called from MainLoop frames that have no pending move. A null _mainContent just
            // clears the check; otherwise the mask stays until the content's tween stops.
            if( _objInCheck == true )
            {
                if( _mainContent != null && _mainContent.TweenMoveFlag == false)
                {
                    _gatshaData.SetMaskDisp(false );
                    _objInCheck = false;
                }
                else if( _mainContent == null )
                {
                    _objInCheck = false;
                }
            }
        }
        //--------------------------------------
        /// モンスターオブジェクトロード
        //--------------------------------------

        protected StateStack.Result StateMonsterLoadServer()
        {
            // On its first frame it frees the material cache and pushes StateMonsterLoader. When
            // that loader finishes, this state resumes: it replaces the asset pool's
            // MonsterPrefabs with the cached units, sets _monsterLoadFlag, empties the id list and
            // pulls itself. Control then returns to the state below.
            var result = StateStack.Result.Yield;
            // 初フレーム
            if (State.Begin)
            {
                _stateCache.ClearResources();   // 素材キャッシュのリソース解放
                State.Push(StateMonsterLoader);     // ロード処理
                return result;
            }
            _assetsPool.MonsterPrefabs.Clear();
            _assetsPool.MonsterPrefabs.AddRange(CachedUnits);
            CachedUnits.Clear();
            _monsterLoadFlag = true;
            _monsterIdList.Clear();
            State.Pull();

            return result;
        }
        //--------------------------------------
        /// ガチャのデータロード
        //--------------------------------------
        private StateStack.Result StateGatshaDataLoad()
        {
            // Uses _sceneId as its own phase. FadeIn sends the gacha list request after login and
            // collects bundle names from the reply, MainLoop waits for the bundles, and the last
            // branch picks the first screen. State.Phase splits FadeIn into sending (0) and
            // waiting (1).
            StateStack.Result result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                //モンスター一覧情報取得
                if( !Director.IsLoggedIn )
                {
                    // Nothing is requested until the director reports a login; the state yields
                    // until then.
                    return result;
                }

                if( State.Phase == 0 )
                {
                    //チュートリアル時に出現処理を行う。
                    GatshaTutorialCheck();

                    _assetbundleLoadFlag = true;
                    _dialogLoadFlag = true;

                    _gatshaData.OnServerGetGatshaList();
                    State.Phase = 1;
                }
                else
                {
                    // Each distinct Movie of the returned gacha infos, plus the shop effect
                    // bundle, is requested once. For example, movies A, A and B with shop effect C
                    // give the list A, B, C.
                    if( _gatshaData.ServerLoaded == true )
                    {
                        //ガチャ系演出のロード
                        List<string> bundlenames = new List<string>();
                        foreach( var info in _gatshaData.GatshaInfoItems )
                        {
                            if( !bundlenames.Contains(info.Movie) )
                            {
                                bundlenames.Add(info.Movie);
                            }
                        }

                        if( !bundlenames.Contains(_gatshaData.ShopSef) )
                        {
                            bundlenames.Add(_gatshaData.ShopSef);
                        }

                        _gatshaData.GatshaBundle.SetData(bundlenames);

                        _sceneId = SceneMode.MainLoop;
                        State.Phase = 0;
                    }
                }
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                //アセットバンドルロードした行数時にシーン終了
                if( _assetbundleLoadFlag == true && _dialogLoadFlag == true && _gatshaData.ServerLoaded == true
                && _gatshaData.GatshaBundle.GetLoadFlg() == true )
                {
                    // The overlay from Start stays up until the server list and all requested
                    // bundles are ready.
                    LoadingDeactivate();
                    _sceneId = SceneMode.FadeOut;
                }
            }
            else
            {
                // Runs on the frame after MainLoop. It resets _sceneId to FadeIn for the chosen
                // screen and records DataLoad as the previous root, which makes the gacha top
                // animate in every header button and the under bar.
                _sceneId = SceneMode.FadeIn;
                _gatshaBefRootId = GATSHA_ROOT_ID.DataLoad;

                _gemBtnObj.SetActive( true );
                _homeBtnObj.SetActive( true );
                _headerBtnObj.SetActive( true );

                // Returning from SortieMenu always opens gem exchange; otherwise the stored
                // transition info chooses the screen.
                if(Director.PrevScene == "SortieMenu")
                {
                    _gatshaData.IconUpdateFlag = true;
                    _stateStack.Swap(StateGemExchange_);
                }
                else
                {
                    GameData.TransitionInfo transitionInfo = Director.GameData.GetTransitionInfo();
                    switch(transitionInfo.MenuType)
                    {
                    case GameData.MenuTypes.None:
                        _stateStack.Swap(StateGatshaTop_);
                        break;

                    case GameData.MenuTypes.Gatsha:
                        _stateStack.Swap(StateGatshaTop_);
                        break;

                    case GameData.MenuTypes.GemShop:
                        _gatshaData.IconUpdateFlag = true;
                        _stateStack.Swap(StateGemExchange_);
                        break;

                    case GameData.MenuTypes.GearShop:
                        _gatshaData.IconUpdateFlag = true;
                        _stateStack.Swap(StateGearExchange_);
                        break;
                    }

                    // GatshaType maps to an under-button index one lower: a GatshaType whose value
                    // is 2 selects the UnderBtnIdType whose value is 1. The None check keeps None
                    // out of this cast.
                    if(transitionInfo.GatshaType != GameData.GatshaTypes.None)
                    {
                        _gatshaData.UnderBtnId = (GatshaData.UnderBtnIdType)(transitionInfo.GatshaType - 1);
                    }

                    // Cleared after use, so a later entry into this scene does not reopen the same
                    // screen.
                    Director.GameData.SetTransitionInfo(GameData.MenuTypes.None, GameData.GatshaTypes.None);
                }

                result = StateStack.Result.Continue;
                root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
            }

            return result;
        }

        /// <summary>
        /// The first frame requests the menu BGM and pushes the loader. When the loader returns,
        /// the track is queued on the music manager and this state removes itself.
        /// </summary>
        private StateStack.Result StateBGMLoader_()
        {
            var result = StateStack.Result.Yield;

            if (State.Begin)
            {
                AddRequestBGM(_bgmMenu);
                State.Push(StateBGMLoader);
            }
            else
            {
                Director.MusicManager.Enqueue(_bgmMenu, true);
                State.Pull();
            }

            return result;
        }

        /// <summary>
        /// Also requests every sound listed by the new-monster menu, so that menu can play them
        /// after a draw.
        /// </summary>
        private StateStack.Result StateSELoader_()
        {
            var result = StateStack.Result.Yield;

            if (State.Begin)
            {
                AddRequestSE(_seButtonCancel);
                AddRequestSE(_seButtonDecide);
                AddRequestSE(_seButtonSelect);
                AddRequestSE(_seCountUp);
                AddRequestSE(_seGachaStart);
                AddRequestSE(_seGachaBoxopen);
                AddRequestSE(_seGachaDrumroll1);
                AddRequestSE(_seGachaDrumroll2);
                AddRequestSE(_seMonsterget);
                AddRequestSEs(_newMonsterMenu.SoundString);
                State.Push(StateSELoader);
            }
            else
            {
                State.Pull();
            }

            return result;
        }
        //-------------------------
        // 効果音ローダー
        //-------------------------	
        private StateStack.Result StateBattleSefLoader_()
        {
            // Loads the common drop effect, then refreshes the asset pool from the director's
            // effect resources before removing itself.
            var result = StateStack.Result.Yield;

            if (State.Begin)
            {
                AddCommonSSA(_sefDrop);

                State.Push(StateCommonSSALoader);
            }
            else
            {
                _assetsPool.Refresh(Director.EffectResource);
                State.Pull();
            }

            return result;
        }

        //--------------------------------------
        /// ガチャトップ
        //--------------------------------------
        private StateStack.Result StateGatshaTop_()
        {
            // Gacha top screen. FadeIn waits for the same server and bundle flags as the data
            // load, because this state can be entered straight after it.
            var result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                if( _assetbundleLoadFlag == true && _dialogLoadFlag == true && _gatshaData.ServerLoaded == true
                    && _gatshaData.GatshaBundle.GetLoadFlg() == true )
                {
                    //現在のルートをガチャトップに
                    _gatshaNowRootId = GATSHA_ROOT_ID.GATSHA_TOP;
                    _gatshaUnderBtn.SetActive( true );
                    _gatshaTopRoot.SetActive( true );
                    //メインコンテンツをゲットして
                    _mainContent = _gatshaTopRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();
                    _mainUnderBtn = _gatshaUnderBtn.GetComponent<MonsterBoxMainContent>();

                    //戻ってきくる前がショップトップでない場合onに
                    if( _gatshaBefRootId != GATSHA_ROOT_ID.SHOP_TOP )
                    {
                        // Arriving from the shop top plays no in-animation at all. This matches
                        // the MainLoop below, which plays no out-animation when leaving for the
                        // shop top; both screens share the under-button bar.
                        _mainContent.StartMainContent();
                        //戻てくる前が下のどれかだった場合は表示する
                        switch( _gatshaBefRootId )
                        {
                        // Which shared buttons return depends on what the previous screen hid.
                        // Direct, details and data load hid the header buttons; the obtainable
                        // list hid only the under bar; the monster list hid the gem button and the
                        // under bar.
                        case GATSHA_ROOT_ID.GATSHA_DIRECT:
                        case GATSHA_ROOT_ID.DETAILS:
                        case GATSHA_ROOT_ID.DataLoad:
                            SetMonsterDetailsIn();
                            _mainUnderBtn.StartMainContent();
                            break;
                        case GATSHA_ROOT_ID.GET_POSSIBLE:
                            _mainUnderBtn.StartMainContent();
                            break;

                        case GATSHA_ROOT_ID.GET_MONSTERLIST:
                            _gemBtnObj.SetActive( true );
                            _mainEnterBtn.StartMainContent();
                            _mainUnderBtn.StartMainContent();
                            break;
                        }

                        //チュートリアル上の矢印の処理
                        if(_gatshaData.TutorialFlag == true && _gatshaData.TutorialHomeFlag == false )
                        {
                            // Shows the home arrow when the tutorial is on but TutorialHomeFlag
                            // has been cleared, as the tutorial decision in StateMonsterDetails_
                            // does. Otherwise it shows the gacha arrow, only once after each
                            // GatshaTutorialCheck through _tutorialInitFlag.
                            _tutorialHomeArrowObj.SetActive( true );
                            _tutorialArrowObj.SetActive( false );
                        }
                        else if( _gatshaData.TutorialFlag == true && _gatshaData.TutorialHomeFlag == true && _tutorialInitFlag == true)
                        {
                            _tutorialInitFlag = false;
                            TutorialArrowObj.SetActive( true );
                        }
                    }

                    _objInCheck = true;
                    _sceneId = SceneMode.MainLoop;
                }
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                //ダイアログ死亡処理
                //次のルートが I_NONE 出なければフェードアウトしていく
                if( ErrorCodeCheck() == true && root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    // ErrorCodeCheck is evaluated first, so it runs on every frame even with no
                    // move pending. A failed reply cancels the requested move and keeps this
                    // screen in MainLoop.
                    _sceneId = SceneMode.FadeOut;
                    //ジェム購入は終了がありません(外に出るのみだから)
                    //ガチャトップの終了
                    if( root_id != SceneGatsha.GATSHA_ROOT_ID.SHOP_TOP )
                    {
                        _mainContent.EndMainContent();
                        //ガチャ直結下にボタンを消す
                        switch( root_id )
                        {

                        // Leaving for the direct draw or home removes every shared button; other
                        // destinations keep the header buttons.
                        case GATSHA_ROOT_ID.GATSHA_DIRECT:
                        case GATSHA_ROOT_ID.HOME:
                            _mainHomeBtn.EndMainContent();
                            _mainEnterBtn.EndMainContent();
                            _mainHeader.EndMainContent();
                            _mainUnderBtn.EndMainContent();
                            break;

                        case GATSHA_ROOT_ID.GET_POSSIBLE:
                            _mainUnderBtn.EndMainContent();
                            break;

                        case GATSHA_ROOT_ID.GET_MONSTERLIST:
                            _mainEnterBtn.EndMainContent();
                            _mainUnderBtn.EndMainContent();
                            break;
                        }
                    }
                }
                else
                {
                    ObjInCheck();
                }
            }
            else if(_sceneId == SceneMode.FadeOut)
            {
                //終了完了処理
                if( _mainContent.TweenMoveFlag == false &&
                _mainHomeBtn.TweenMoveFlag == false &&
                    _mainHeader.TweenMoveFlag == false &&
                    _mainEnterBtn.TweenMoveFlag == false )
                {
                    // Reached only when the content, home, header and enter tweens have stopped;
                    // the under bar's tween is not part of this check.
                    _gatshaBefRootId = GATSHA_ROOT_ID.GATSHA_TOP;
                    _gatshaTopRoot.SetActive( false );
                    _sceneId = SceneMode.FadeIn;
                    // A root_id with no case here leaves this state on the stack, with _sceneId
                    // back at FadeIn and root_id cleared, so the next frame rebuilds the gacha
                    // top.
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.SHOP_TOP:
                        _stateStack.Swap(StateShopTop_);
                        break;

                    case GATSHA_ROOT_ID.GET_POSSIBLE:
                        _gatshaUnderBtn.SetActive( false );
                        _stateStack.Swap(StateGetPossible_);
                        break;

                    case GATSHA_ROOT_ID.GATSHA_DIRECT:
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        _stateStack.Swap(StateGatshaDirect_);
                        break;

                    case GATSHA_ROOT_ID.GET_MONSTERLIST:
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _stateStack.Swap(StateGetMonsterList_);
                        break;

                    case GATSHA_ROOT_ID.HOME:
                        _sceneId = SceneMode.Home;
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        // LoadLevel starts the move to HomeMenu. This state then pulls itself
                        // instead of swapping, leaving _sceneId at Home.
                        Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                        _stateStack.Pull();
                        break;
                    }
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }

            }
            return result;
        }

        //--------------------------------------
        /// ガチャ結果確認
        //--------------------------------------
        private StateStack.Result StateGetPossible_()
        {
            // Obtainable-list screen, entered from the gacha top or back from details. Its
            // MainLoop does not call ErrorCodeCheck, so a requested move is taken even while a
            // server check is pending.
            var result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                //新規出現モンスター情報取得
                if( _gatshaData.ServerLoaded == true)
                {

                    _gatshaNowRootId = GATSHA_ROOT_ID.GET_POSSIBLE;
                    _getPossibleRoot.SetActive( true );
                    _mainContent = _getPossibleRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();
                    _mainBackBtn = _getPossibleRoot.transform.FindChild( "MainBackBtn" ).gameObject.GetComponent<MonsterBoxMainContent>();

                    _mainContent.StartMainContent();

                    switch( _gatshaBefRootId )
                    {
                    // Details hid the header buttons through SetMonsterDetailsOut, so they are
                    // brought back here.
                    case GATSHA_ROOT_ID.DETAILS:
                        SetMonsterDetailsIn();
                        _mainBackBtn.StartMainContent();
                        break;
                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        _mainBackBtn.StartMainContent();
                        break;
                    }

                    _objInCheck = true;
                    _sceneId = SceneMode.MainLoop;
                }
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                if( root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                    _mainContent.EndMainContent();
                    switch( root_id )
                    {

                    // Details and home both need the header buttons gone: details because
                    // SetMonsterDetailsOut hides them, home because the scene is left.
                    case GATSHA_ROOT_ID.DETAILS:
                    case GATSHA_ROOT_ID.HOME:
                        _mainHomeBtn.EndMainContent();
                        _mainEnterBtn.EndMainContent();
                        _mainHeader.EndMainContent();
                        _mainBackBtn.EndMainContent();
                        break;

                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        _mainBackBtn.EndMainContent();
                        break;
                    }
                }
                else
                {
                    ObjInCheck();
                }
            }
            else
            {
                // Waits on all five tweens, including this screen's back button.
                if( _mainContent.TweenMoveFlag == false &&
                _mainHomeBtn.TweenMoveFlag == false &&
                    _mainHeader.TweenMoveFlag == false &&
                    _mainEnterBtn.TweenMoveFlag == false &&
                    _mainBackBtn.TweenMoveFlag == false )
                {
                    _gatshaBefRootId = GATSHA_ROOT_ID.GET_POSSIBLE;
                    _getPossibleRoot.SetActive( false );
                    _sceneId = SceneMode.FadeIn;
                    //終了したのでルートに応じて遷移開始
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        _stateStack.Swap(StateGatshaTop_);
                        break;

                    case GATSHA_ROOT_ID.DETAILS:
                        SetMonsterDetailsOut();
                        break;

                    case GATSHA_ROOT_ID.HOME:
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        _sceneId = SceneMode.Home;
                        Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                        _stateStack.Pull();
                        break;
                    }
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }

            }
            return result;
        }

        //--------------------------------------
        /// モンスター一覧
        //--------------------------------------
        private StateStack.Result StateGetMonsterList_()
        {
            // Monster list screen, entered after a multi draw, from the gacha top, or back from
            // details.
            var result = StateStack.Result.Yield;

            // State.Begin is true only on the first frame after the swap, so every entry turns
            // MonListEffect on. While it stays on, the mask is shown again on every frame,
            // including after ObjInCheck hides it.
            if( State.Begin )
            {
                //ガチャ一覧から来たら時期化しする
                _gatshaData.MonListEffect = true;
            }

            if( _gatshaData.MonListEffect == true )
            {
                _gatshaData.SetMaskDisp( true );
            }

            if(_sceneId == SceneMode.FadeIn)
            {
                //モンスター一覧情報取得
                if( _gatshaData.ServerLoaded == true )
                {
                    _gatshaNowRootId = GATSHA_ROOT_ID.GET_MONSTERLIST;
                    _getMonsterListRoot.SetActive( true );
                    _mainBackBtn = _getMonsterListRoot.transform.FindChild( "MainBackBtn" ).gameObject.GetComponent<MonsterBoxMainContent>();
                    _mainContent = _getMonsterListRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();

                    //チュートリアル用モンスター一覧処置
                    if( _isTutorial == true )
                    {
                        // In tutorial mode, the list's own back button object is hidden.
                        _tutorialGatshaListBackBtnObj.SetActive( false );
                    }

                    _mainContent.StartMainContent();

                    switch( _gatshaBefRootId )
                    {
                    // The direct draw hid the home and header buttons, so they are reactivated
                    // here; the gem button is not.
                    case GATSHA_ROOT_ID.GATSHA_DIRECT:
                        _homeBtnObj.SetActive( true );
                        _headerBtnObj.SetActive( true );
                        _mainHomeBtn.StartMainContent();
                        _mainBackBtn.StartMainContent();
                        _mainHeader.StartMainContent();
                        break;
                    // Returning from details also ends the mask effect, so the mask stays hidden.
                    case GATSHA_ROOT_ID.DETAILS:
                        _homeBtnObj.SetActive( true );
                        _headerBtnObj.SetActive( true );
                        _mainHomeBtn.StartMainContent();
                        _mainBackBtn.StartMainContent();
                        _mainHeader.StartMainContent();
                        _gatshaData.SetMaskDisp(false );
                        _gatshaData.MonListEffect = false;
                        break;
                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        _mainBackBtn.StartMainContent();
                        break;
                    }

                    _objInCheck = true;

                    _sceneId = SceneMode.MainLoop;
                }
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                if( root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                    _mainContent.EndMainContent();
                    switch( root_id )
                    {

                    case GATSHA_ROOT_ID.DETAILS:
                    case GATSHA_ROOT_ID.HOME:
                        _mainHomeBtn.EndMainContent();
                        _mainBackBtn.EndMainContent();
                        _mainHeader.EndMainContent();
                        break;

                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        _mainBackBtn.EndMainContent();
                        break;
                    }
                }
                else
                {
                    ObjInCheck();
                }
            }
            else
            {
                // Waits only on the home, back and content tweens.
                if( _mainHomeBtn.TweenMoveFlag == false && _mainBackBtn.TweenMoveFlag == false
                && _mainContent.TweenMoveFlag == false )
                {

                    _gatshaBefRootId = GATSHA_ROOT_ID.GET_MONSTERLIST;
                    _getMonsterListRoot.SetActive( false );
                    _sceneId = SceneMode.FadeIn;

                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        // Asks GatshaData to refresh the under buttons before the gacha top
                        // appears.
                        _gatshaData.UnderBtnUpdateFlag = true;
                        _stateStack.Swap(StateGatshaTop_);
                        break;

                    case GATSHA_ROOT_ID.DETAILS:
                        SetMonsterDetailsOut();
                        break;

                    case GATSHA_ROOT_ID.HOME:
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        _sceneId = SceneMode.Home;
                        Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                        _stateStack.Pull();
                        break;
                    }
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }

            }
            return result;
        }

        //--------------------------------------
        /// ショップトップ
        //--------------------------------------
        private StateStack.Result StateShopTop_()
        {
            // Shop top screen. FadeIn needs no server reply and completes on its first frame. Its
            // in-animation is skipped when arriving from the gacha top, mirroring how the gacha
            // top handles the shop.
            var result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                _gatshaNowRootId = GATSHA_ROOT_ID.SHOP_TOP;
                _gatshaUnderBtn.SetActive( true );
                _shopTopRoot.SetActive( true );
                _mainContent = _shopTopRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();
                _mainUnderBtn = _gatshaUnderBtn.GetComponent<MonsterBoxMainContent>();

                if( _gatshaBefRootId != GATSHA_ROOT_ID.GATSHA_TOP )
                {
                    _mainContent.StartMainContent();
                    //ガチャ下ボタンのオンオフ作成
                    switch( _gatshaBefRootId )
                    {
                    // The exchange screens hid the under bar on the way out, so it animates back
                    // in here.
                    case GATSHA_ROOT_ID.GEM_EXCHANGE:
                    case GATSHA_ROOT_ID.GEAR_EXCHANGE:
                        _mainUnderBtn.StartMainContent();
                        break;
                    }
                }

                _objInCheck = true;
                _sceneId = SceneMode.MainLoop;
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                //ダイアログ死亡処理
                if( ErrorCodeCheck() == true && root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                    //ショップータップの終了
                    if( root_id != SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP )
                    {
                        // Switching to the gacha top plays no out-animation, and the shared under
                        // bar stays active.
                        _mainContent.EndMainContent();
                        //ガチャショップ結果
                        switch( root_id )
                        {
                        case GATSHA_ROOT_ID.HOME:
                            _mainHomeBtn.EndMainContent();
                            _mainEnterBtn.EndMainContent();
                            _mainHeader.EndMainContent();
                            _mainUnderBtn.EndMainContent();
                            break;

                        case GATSHA_ROOT_ID.GEM_EXCHANGE:
                        case GATSHA_ROOT_ID.GEAR_EXCHANGE:
                            _mainUnderBtn.EndMainContent();
                            break;
                        }
                    }
                }
                else
                {
                    ObjInCheck();
                }
            }
            else
            {
                if( _mainContent.TweenMoveFlag == false && _mainHomeBtn.TweenMoveFlag == false
                && _mainHeader.TweenMoveFlag == false && _mainEnterBtn.TweenMoveFlag == false )
                {
                    _gatshaBefRootId = GATSHA_ROOT_ID.SHOP_TOP;
                    _shopTopRoot.SetActive( false );
                    _sceneId = SceneMode.FadeIn;
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.GATSHA_TOP:
                        _stateStack.Swap(StateGatshaTop_);
                        break;

                    case GATSHA_ROOT_ID.GEM_EXCHANGE:
                        _gatshaUnderBtn.SetActive( false );
                        _stateStack.Swap(StateGemExchange_);
                        break;

                    case GATSHA_ROOT_ID.GEAR_EXCHANGE:
                        _gatshaUnderBtn.SetActive( false );
                        _stateStack.Swap(StateGearExchange_);
                        break;

                    case GATSHA_ROOT_ID.HOME:
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        _sceneId = SceneMode.Home;
                        Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                        _stateStack.Pull();
                        break;
                    }
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }

            }
            return result;
        }

        //--------------------------------------
        /// ジェム交換
        //--------------------------------------
        private StateStack.Result StateGemExchange_()
        {
            // Gem exchange screen, entered from the shop top or straight from the data load (a
            // SortieMenu return or a GemShop transition). Only arrival from the shop top animates
            // the back button in.
            var result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                _gatshaNowRootId = GATSHA_ROOT_ID.GEM_EXCHANGE;
                _gemExchangeRoot.SetActive( true );
                _mainContent = _gemExchangeRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();
                _mainBackBtn = _gemExchangeRoot.transform.FindChild( "MainBackBtn" ).gameObject.GetComponent<MonsterBoxMainContent>();

                _mainContent.StartMainContent();
                switch( _gatshaBefRootId )
                {
                case GATSHA_ROOT_ID.SHOP_TOP:
                    _mainBackBtn.StartMainContent();
                    break;
                }

                _objInCheck = true;
                _sceneId = SceneMode.MainLoop;
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                //ダイアログ死亡処理
                if( ErrorCodeCheck() == true && root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                    _mainContent.EndMainContent();
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.HOME:
                        _mainHomeBtn.EndMainContent();
                        _mainEnterBtn.EndMainContent();
                        _mainHeader.EndMainContent();
                        _mainBackBtn.EndMainContent();
                        break;

                    case GATSHA_ROOT_ID.SHOP_TOP:
                        _mainBackBtn.EndMainContent();
                        break;
                    }
                }
                else
                {
                    ObjInCheck();
                }
            }
            else
            {
                if( _mainContent.TweenMoveFlag == false && _mainHomeBtn.TweenMoveFlag == false
                && _mainHeader.TweenMoveFlag == false && _mainEnterBtn.TweenMoveFlag == false && _mainBackBtn.TweenMoveFlag == false )
                {
                    _gatshaBefRootId = GATSHA_ROOT_ID.GEM_EXCHANGE;
                    _gemExchangeRoot.SetActive( false );
                    _sceneId = SceneMode.FadeIn;
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.SHOP_TOP:
                        // Reactivates the under bar that the shop top hid when leaving for this
                        // screen. The shop top then animates it in, because the previous root is
                        // GEM_EXCHANGE.
                        _gatshaUnderBtn.SetActive( true );
                        _stateStack.Swap(StateShopTop_);
                        break;

                    case GATSHA_ROOT_ID.HOME:
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        _sceneId = SceneMode.Home;
                        Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                        _stateStack.Pull();
                        break;
                    }
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }

            }
            return result;
        }
        //--------------------------------------
        /// ギア交換
        //--------------------------------------
        private StateStack.Result StateGearExchange_()
        {
            // Same flow as gem exchange for the gear exchange root, including how the under bar is
            // restored on return to the shop top.
            var result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                _gatshaNowRootId = GATSHA_ROOT_ID.GEAR_EXCHANGE;
                _gearExchangeRoot.SetActive( true );
                _mainContent = _gearExchangeRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();
                _mainBackBtn = _gearExchangeRoot.transform.FindChild( "MainBackBtn" ).gameObject.GetComponent<MonsterBoxMainContent>();

                _mainContent.StartMainContent();
                switch( _gatshaBefRootId )
                {
                case GATSHA_ROOT_ID.SHOP_TOP:
                    _mainBackBtn.StartMainContent();
                    break;
                }

                _objInCheck = true;
                _sceneId = SceneMode.MainLoop;
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                //ダイアログ死亡処理
                if( ErrorCodeCheck() == true && root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                    _mainContent.EndMainContent();
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.HOME:
                        _mainHomeBtn.EndMainContent();
                        _mainEnterBtn.EndMainContent();
                        _mainHeader.EndMainContent();
                        _mainBackBtn.EndMainContent();
                        break;

                    case GATSHA_ROOT_ID.SHOP_TOP:
                        _mainBackBtn.EndMainContent();
                        break;
                    }
                }
                else
                {
                    ObjInCheck();
                }
            }
            else
            {
                if( _mainContent.TweenMoveFlag == false && _mainHomeBtn.TweenMoveFlag == false
                && _mainHeader.TweenMoveFlag == false && _mainEnterBtn.TweenMoveFlag == false && _mainBackBtn.TweenMoveFlag == false )
                {
                    _gatshaBefRootId = GATSHA_ROOT_ID.GEAR_EXCHANGE;
                    _gearExchangeRoot.SetActive( false );
                    _sceneId = SceneMode.FadeIn;
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.SHOP_TOP:
                        _gatshaUnderBtn.SetActive( true );
                        _stateStack.Swap(StateShopTop_);
                        break;

                    case GATSHA_ROOT_ID.HOME:
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );
                        _sceneId = SceneMode.Home;
                        Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                        _stateStack.Pull();
                        break;
                    }
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }

            }
            return result;
        }
        //--------------------------------------
        /// ガチャ直結
        //--------------------------------------
        private StateStack.Result StateGatshaDirect_()
        {
            // Direct draw screen. FadeIn waits for the draw reply, starts GatshaDirectCreate on
            // its root and removes the loading overlay. Any requested root_id then ends the
            // screen, and the next screen depends on how many monsters were drawn, not on root_id.
            var result = StateStack.Result.Yield;

            if(_sceneId == SceneMode.FadeIn)
            {
                //モンスター一覧情報取得
                if( _gatshaData.ServerLoaded == true )
                {
                    _gatshaNowRootId = GATSHA_ROOT_ID.GATSHA_DIRECT;
                    _gatshaDirectRoot.SetActive( true );
                    _gatshaDirectRoot.GetComponent<GatshaDirectCreate>().SetStart();
                    LoadingDeactivate();

                    _sceneId = SceneMode.MainLoop;
                }
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                if( root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                }
            }
            else if(_sceneId == SceneMode.FadeOut)
            {
                // FadeOut swaps on the same frame it is entered, without waiting for tweens.
                _sceneId = SceneMode.FadeIn;
                _gatshaBefRootId = GATSHA_ROOT_ID.GATSHA_DIRECT;
                _gatshaDirectRoot.SetActive( false );

                //10連か単発の処理
                //10連なら
                if( _gatshaData.GatshaGetMonsters.Count > 1 )
                {
                    // A draw of several monsters, such as a ten draw with a Count of 10, goes to
                    // the monster list.
                    _stateStack.Swap(StateGetMonsterList_);
                }
                //単発なら
                else
                {

                    //詳細に誰かがいるか判断
                    Monster mon = new Monster();
                    // The first drawn monster's parameters are passed through copyParam into a new
                    // Monster, which becomes the details monster; the details and under buttons
                    // are flagged for a refresh.
                    _gatshaData.GatshaGetMonsters[0].copyParam( mon );
                    _gatshaData.DetailsMonster = mon;
                    _gatshaData.DetailsUpdateFlag = true;
                    _gatshaData.UnderBtnUpdateFlag = true;

                    //スキップがくずすスキップしないかの判断
                    if( _gatshaData.SkipFlag == false )
                    {
                        // The shade tween plays only when the draw was not skipped.
                        PlayTweenShade();
                    }

                    if( _gatshaData.GatshaGetMonsters[0].IsFirst == true )
                    {
                        // A first-time monster opens the new-monster menu. This state stays on the
                        // stack in NewMonster, which none of its branches handle, so it just
                        // yields until the menu's action swaps to details and resets _sceneId.
                        _sceneId = SceneMode.NewMonster;
                        //NEWメニューの設定
                        _newMonsterMenu.NewMonster = _gatshaData.GatshaGetMonsters;
                        _gatshaData.GatshaUpdateFlag = true;
                        _newMonsterMenu.ApplyAction( () =>
                                                   {
                            SetMonsterDetailsOut();
                            _sceneId = SceneMode.FadeIn;
                        }, false );

                    }
                    else
                    {
                        SetMonsterDetailsOut();
                    }
                }


                result = StateStack.Result.Continue;
                root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
            }

            return result;
        }
        //--------------------------------------
        /// 詳細画面
        //--------------------------------------
        private StateStack.Result StateMonsterDetails_()
        {
            // Monster details screen. Its first frame starts loading the details monster's model
            // and returns. Update then pushes StateMonsterLoadServer, and once that pulls itself
            // this state resumes in FadeIn, which waits for both ServerLoaded and
            // _monsterLoadFlag.
            var result = StateStack.Result.Yield;

            if( State.Begin )
            {
                if( _gatshaData.DetailsMonster != null )
                {
                    LoadingActivate ();
                    _monsterIdList.Add( _gatshaData.DetailsMonster.MonsterModelId );
                    MonsterObjLoad();
                    return result;
                }
                else
                {
                    // Without a details monster nothing is loaded, and FadeIn waits only for the
                    // server.
                    _monsterLoadFlag = true;
                }
            }

            if(_sceneId == SceneMode.FadeIn)
            {
                if( _gatshaData.ServerLoaded == true && _monsterLoadFlag == true)
                {
                    LoadingDeactivate ();
                    _gatshaNowRootId = GATSHA_ROOT_ID.DETAILS;
                    _detailsRoot.SetActive( true );
                    _mainBackBtn = _detailsRoot.transform.FindChild( "MainBackBtn" ).gameObject.GetComponent<MonsterBoxMainContent>();
                    _mainContent = _detailsRoot.transform.FindChild( "MainContent" ).gameObject.GetComponent<MonsterBoxMainContent>();

                    // The tutorial uses separately named in and out animations for the back
                    // button.
                    if( _gatshaData.TutorialFlag == true )
                    {
                        _mainBackBtn.StartMainContent( "TutorialDetailBtIn" );
                    }
                    else
                    {
                        _mainBackBtn.StartMainContent();
                    }
                    _mainContent.StartMainContent();

                    _sceneId = SceneMode.MainLoop;
                    _objInCheck = true;
                }
            }
            else if(_sceneId == SceneMode.MainLoop)
            {
                //ダイアログ死亡処理
                if( ErrorCodeCheck() == true && root_id != SceneGatsha.GATSHA_ROOT_ID.NONE )
                {
                    _sceneId = SceneMode.FadeOut;
                    //チュートリアル用モンスター詳細終了処理
                    if( _gatshaData.TutorialFlag == true )
                    {
                        _mainBackBtn.EndMainContent( "TutorialDetailBtOut" );
                    }
                    else
                    {
                        _mainBackBtn.EndMainContent();
                    }
                    _mainContent.EndMainContent();
                    switch( root_id )
                    {
                    case GATSHA_ROOT_ID.HOME:
                        _mainHomeBtn.EndMainContent();
                        _mainEnterBtn.EndMainContent();
                        _mainHeader.EndMainContent();
                        break;
                    }
                }
                else
                {
                    ObjInCheck();
                    //チュートリアル用モンスター詳細操作
                    if( _gatshaData.TutorialDrawDecision == true )
                    {
                        // When GatshaData.TutorialDrawDecision is set, the screen moves to the
                        // tutorial navigation message instead of waiting for a root_id.
                        _sceneId = SceneMode.TutorialNavi1;
                    }
                }
            }
            else if( _sceneId == SceneMode.TutorialNavi1 )
            {
                // Builds one OK/Cancel page and sets TutorialNavi2 before pushing the message, so
                // this state reads the result when the message state returns.
                List<NaviMessageBox.Page> pages = new List<NaviMessageBox.Page>();
                pages.Add( new NaviMessageBox.Page( NaviMessageBox.Styles.Type05, "TutorialGatsha10", "UI_OK", "UI_CANCEL") );
                _sceneId = SceneMode.TutorialNavi2;
                PushStateNaviMessage( pages, true );
            }
            else if( _sceneId == SceneMode.TutorialNavi2 )
            {
                // Decide requests DETAILS as the next root, which the FadeOut below treats as the
                // tutorial decision, and destroys the shown model; Cancel only hides the mask.
                // Either way the decision flag is cleared and MainLoop resumes, so a decided
                // request fades out on its next frame.
                if( _naviDialog.Result == NaviDialog.Results.Decide )
                {
                    root_id = GATSHA_ROOT_ID.DETAILS;

                    if( _gatshaData.DetaileMonsterObj != null )
                    {
                        DestroyImmediate( _gatshaData.DetaileMonsterObj, true );
                        _gatshaData.DetaileMonsterObj = null;
                    }
                    _gatshaData.IconUpdateFlag = true;
                }
                else if( _naviDialog.Result == NaviDialog.Results.Cancel )
                {
                    _gatshaData.SetMaskDisp(false );
                }

                _gatshaData.TutorialDrawDecision = false;
                _sceneId = SceneMode.MainLoop;
                PushStateNaviLeave();

            }
            else if(_sceneId == SceneMode.FadeOut)
            {
                // Only the back button and content tweens are waited on.
                if( _mainBackBtn.TweenMoveFlag == false && _mainContent.TweenMoveFlag == false )
                {
                    //チュートリアル用出現処理
                    if( _gatshaData.TutorialFlag == true && root_id == GATSHA_ROOT_ID.GATSHA_DIRECT )
                    {
                        // Tutorial redraw: requests a premium draw from the server and swaps
                        // straight to the direct screen, whose FadeIn waits for the reply.
                        _sceneId = SceneMode.FadeIn;
                        _detailsRoot.SetActive( false );
                        _gatshaUnderBtn.SetActive( false );
                        _gemBtnObj.SetActive( false );
                        _homeBtnObj.SetActive( false );
                        _headerBtnObj.SetActive( false );

                        _gatshaData.OnServerDrawPremiumGatsha_();
                        State.Swap(StateGatshaDirect_);
                        _gatshaBefRootId = GATSHA_ROOT_ID.DETAILS;
                        result = StateStack.Result.Continue;
                        root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                    }
                    //チュートリアル用判定処理
                    else if( _gatshaData.TutorialFlag == true && root_id == GATSHA_ROOT_ID.DETAILS )
                    {
                        // Tutorial decision: the request is sent and the state stays here in
                        // TutorialDecision. The last branch of this method handles it once the
                        // reply has arrived.
                        _sceneId = SceneMode.TutorialDecision;
                        _gatshaData.OnServerTutorialGatshaDecision();
                    }
                    else
                    {
                        // Outside those tutorial cases, the destination comes from
                        // _gatshaBefRootId, where the details screen was entered from, not from
                        // root_id. That means the monster list, the obtainable list, or the gacha
                        // top after a direct draw.
                        _sceneId = SceneMode.FadeIn;
                        _detailsRoot.SetActive( false );
                        //終了したのでルートに応じて遷移開始
                        switch( _gatshaBefRootId )
                        {

                        case GATSHA_ROOT_ID.GET_MONSTERLIST:
                            _stateStack.Swap(StateGetMonsterList_);
                            break;

                        case GATSHA_ROOT_ID.GET_POSSIBLE:
                            _stateStack.Swap(StateGetPossible_);
                            break;

                        case GATSHA_ROOT_ID.GATSHA_DIRECT:
                            _stateStack.Swap(StateGatshaTop_);
                            break;

                        case GATSHA_ROOT_ID.HOME:
                            _gatshaUnderBtn.SetActive( false );
                            _gemBtnObj.SetActive( false );
                            _homeBtnObj.SetActive( false );
                            _headerBtnObj.SetActive( false );
                            _sceneId = SceneMode.Home;
                            Director.TransitionBase.LoadLevel( "HomeMenu", 0.5f, 1.0f );
                            _stateStack.Pull();
                            break;
                        }
                    }

                    // Runs after every branch above, so the next screen always sees DETAILS as the
                    // previous root. Resources.UnloadUnusedAssets then frees assets no longer
                    // referenced, such as a destroyed detail model.
                    _gatshaBefRootId = GATSHA_ROOT_ID.DETAILS;
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;

                    Resources.UnloadUnusedAssets();
                }

            }
            else
            {
                // TutorialDecision phase: once the decision reply is loaded, it returns to the
                // gacha top and clears the home and gacha tutorial flags. TutorialFlag stays set,
                // so the gacha top shows the home arrow.
                if( _gatshaData.ServerLoaded == true )
                {
                    _sceneId = SceneMode.FadeIn;
                    _detailsRoot.SetActive( false );

                    _stateStack.Swap(StateGatshaTop_);

                    _gatshaData.TutorialHomeFlag = _gatshaData.TutorialGatshaFlag = false;
                    _gatshaBefRootId = GATSHA_ROOT_ID.DETAILS;
                    result = StateStack.Result.Continue;
                    root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
                }
            }

            return result;
        }

        /// <summary>
        /// Makes sure the background tween in Update starts at most once.
        /// </summary>
        private bool _homeMoveFlag;
        UITweener[] _shadeTweener;
        /// <summary>
        /// Activates the shade panel and replays from the start every tweener under it tagged
        /// ShadeOut; tweeners with other tags are left alone.
        /// </summary>
        void PlayTweenShade()
        {
            foreach( UITweener tween in _shadeTweener )
            {
                if( tween.tweenTagId == "ShadeOut" )
                {
                    _shadePanel.SetActive( true );
                    tween.ResetToBeginning();
                    tween.enabled = true;
                    tween.PlayForward();
                }
            }
        }
    }
}
