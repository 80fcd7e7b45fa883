/*
 * Runs the battle ranking menu's server requests and holds the shared state that the menu's
 * buttons read and toggle. Each load starts from a public On...Connector method that shows the
 * input mask, resets the load flags and pushes a phased state function onto State. In phase 0 that
 * state starts a coroutine, which sends a RequestHelper request with this object as listener and
 * waits. The listener callbacks (onGetRanking, onGetEventInfoList, onGetRankingFailed) fill fields
 * or record a server error, and the coroutine's callback then moves the state to success (phase 2)
 * or to the error dialog (phase 9). The sort flags set by the buttons choose the request
 * parameters, and every ranking load clears RankingList before onGetRanking appends the returned
 * entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P = Pluto.Network;
using M = Pluto.Model;
using Pluto.Network;
using Pluto.Model;

namespace Pluto.BattleRanking
{
	//----------------------------------------
	//ランキングメニュー
	public class RankingMenuData : ScenePlutoBase, GetRankingListener.IEventListener , Pluto.Network.DB.IGetMonsterListener ,Pluto.Network.DB.IGetMonsterListListener , Pluto.Network.DB.IGetEventInfoListener
	{
        /// <summary>
        /// Full-screen blocker switched by SetMaskDisp; it is shown from a button press or the
        /// start of a load until the button handler or the success path hides it.
        /// </summary>
        public GameObject _maskLayer;

        /// <summary>
        /// Queried in the dialog phases for whether a dialog has finished opening or closing, and
        /// which error handling the user chose.
        /// </summary>
        [SerializeField]
		private SceneRankingMenu _sceneBase;

        //サーバー通信終了フラグ
        private bool _serverLoaded = true;
        //ランキング順
        private bool _positionOrderFlag = true;
        //全体順位順
        private bool _selectOrderFlag = false;
        //ランキング更新フラグ
        private bool _rankingListUpdateFlag =false;
        //ランキング
        private bool _rankinglistLoaded = false;
        /// <summary>
        /// Set on event info success, before the chained ranking load; the event info wait
        /// predicate checks it.
        /// </summary>
        private bool _eventInfoLoaded = false;

        //詳細更新フラグ
        private bool _detailsBaseUpdateFlag = false;
        //リアルタイム表示更新フラグ
        private bool _liveUpdateFlag = false;
        //リアルタイムでの表示
        private bool _livePositionFlag = false;
        //リアルタイムの位置を表示領域が下の場合
        private bool _livePositionOffsetFlag = false;
        //リストの一番下の状態からロード中を出すフラグ
        private bool _showLodingFlag = false;

        //上から数字
        private int _startPosition = 0;
        //リアルタイムの位置
        private int _livePosition = 0;
        //自分の順位
        private int _myRankPosition = 0;
        //取得開始順位
        private int _startIndex = 0;
        //自分の順位(サーバより調査)
        private int _myIndex = 0;
        //最大順位数
        private int _maxRanking = 0;
        //イベント中かどうか
        private bool _isEvent = false;
        //URL
        private string _openURL;

        //エラー
        bool _isDialogError = false;

        //タイトル更新
        private bool _titleUpDate = false;
        private bool _navititleUpDate = false;

        //-----------------
        //詳細の更新で必要なパラメータ

        //詳細のモンスター(ロビーとかにある)
        Monster _detailsMonster;
        GameObject _detaileMonsterObj;
        //詳細情報
        CheckInfoRaidResponse _checkInfoRaidResponse;
        //-----------------

        //誰でも表示できるランキング
        private List<RankingInfo> _rankingList = new List<RankingInfo>();
        private List<RankingInfo> _selectRanking = new List<RankingInfo>();

        public enum RANKING_SCENE_MODE : int
        {
            ToMain = 0,
            Main = 1,
            AfterMain = 2,
        }

        /// <summary>
        /// False from Awake, or from the start of any load, until a ranking load succeeds; the
        /// event info load clears it without setting it back.
        /// </summary>
        public bool ServerLoaded
        {
            get { return _serverLoaded; }
            set { _serverLoaded = value; }
        }

        /// <summary>
        /// True requests the ranking with RankingRangeType.Free and false with
        /// RankingRangeType.Self; the live load ignores it and always uses Free.
        /// </summary>
        public bool PositionOrderFlag
        {
            get { return _positionOrderFlag; }
            set { _positionOrderFlag = value; }
        }

        /// <summary>
        /// False asks for RankingSearchType.All and true for Friend, in both the normal and the
        /// live requests.
        /// </summary>
        public bool SelectOrderFlag
        {
            get { return _selectOrderFlag; }
            set { _selectOrderFlag = value; }
        }

        public bool RankingListUpdateFlag
        {
            get { return _rankingListUpdateFlag; }
            set { _rankingListUpdateFlag = value; }
        }

        public bool LiveUpdateFlag
        {
            get { return _liveUpdateFlag; }
            set { _liveUpdateFlag = value; }
        }

        /// <summary>
        /// Derived by RankingAction_ after a first or normal load; the live load leaves it as it
        /// was.
        /// </summary>
        public int MyRankPosition
        {
            get { return _myRankPosition; }
            set { _myRankPosition = value; }
        }

        public int StartIndex
        {
            get { return _startIndex; }
            set { _startIndex = value; }
        }

        public int MyIndex
        {
            get { return _myIndex; }
            set { _myIndex = value; }
        }

        public int MaxRanking
        {
            get { return _maxRanking; }
            set { _maxRanking = value; }
        }

        /// <summary>
        /// Offset sent with each 20-entry request; first and normal loads reset it to 0, and the
        /// live load derives it from LivePosition.
        /// </summary>
        public int StartPosition
        {
            get { return _startPosition; }
            set { _startPosition = value; }
        }

        public int LivePosition
        {
            get { return _livePosition; }
            set { _livePosition = value; }
        }

        public bool LivePositionFlag
        {
            get { return _livePositionFlag; }
            set { _livePositionFlag = value; }
        }

        public bool LivePositionOffsetFlag
        {
            get { return _livePositionOffsetFlag; }
            set { _livePositionOffsetFlag = value; }
        }

        public bool ShowLodingFlag
        {
            get { return _showLodingFlag; }
            set { _showLodingFlag = value; }
        }

        public bool DetailsBaseUpdateFlag
        {
            get { return _detailsBaseUpdateFlag; }
            set { _detailsBaseUpdateFlag = value; }
        }

        public List<RankingInfo> RankingList
        {
            get { return _rankingList; }
            set { _rankingList = value; }
        }

        public Monster DetailsMonster
        {
            get { return _detailsMonster; }
            set { _detailsMonster = value; }
        }

        public GameObject DetaileMonsterObj
        {
            get { return _detaileMonsterObj; }
            set { _detaileMonsterObj = value; }
        }

        public CheckInfoRaidResponse CheckInfoRaidResponse
        {
            get { return _checkInfoRaidResponse; }
            set { _checkInfoRaidResponse = value; }
        }

        public List<RankingInfo> SelectRanking
        {
            get { return _selectRanking; }
            set { _selectRanking = value; }
        }

        /// <summary>
        /// Fixed value; there is no setter.
        /// </summary>
        public float MonsterScale
        {
            get { return 2.0f; }
        }

        public bool IsEvent
        {
            get { return _isEvent; }
            set { _isEvent = value; }
        }

        public string OpenURL
        {
            get { return _openURL; }
            set { _openURL = value; }
        }

        public bool TitleUpDate
        {
            get { return _titleUpDate; }
            set { _titleUpDate = value; }
        }

        public bool NaviTitleUpDate
        {
            get { return _navititleUpDate; }
            set { _navititleUpDate = value; }
        }


        //--------------------------------------------------------
        // MonoBehaviour
        //--------------------------------------------------------
        protected override void Awake()
        {
			// Overrides the field initializer's true, so ServerLoaded reads false until the first
			// ranking load succeeds.
			_serverLoaded = false;

		}


		protected override void Start()
		{

		}


		public void OnServerEventCheck_()
		{
		}
		public void SePlay(string se)
		{
			// A null name, such as an unset _seName on a button, plays nothing; otherwise the
			// sound plays with both numeric arguments at 1.0.
			if ( se == null )
			{
				return;
			}
			else
			{
				Director.SoundManager.Play( se ,1.0f  , 1.0f );
				return;
			}
		}


		/// <summary>
		/// Starts a 0.3 s TweenScale from 0.9 to full size with BounceIn easing and shows the mask;
		/// the caller resets and plays the returned tween, and its onFinished handler hides the
		/// mask again.
		/// </summary>
		public TweenScale SetBtnClickAnime( GameObject obj)
		{
			TweenScale tween = TweenScale.Begin( obj , 0.3f , Vector3.one );
			tween.from = new Vector3( 0.9f , 0.9f , 1.0f );
			tween.method = UITweener.Method.BounceIn;
            SetMaskDisp(true);
			return tween;
		}

        //マスク表示
        public void SetMaskDisp(bool flag)
        {
            _maskLayer.SetActive(flag);
        }

        /// <summary>
        /// _isDialogError records which kind of dialog is up, so phase 9 knows whether Yes means
        /// retry (error) or leave (normal). Normal dialogs configure the shared _dialog, set
        /// NoBtnDisp false, pass any message args and push StateDialog with _dialog as State.Extra;
        /// errors only push StateConnectionError.
        /// </summary>
        private void setDialog(string dialogName, string[] args, bool isError = false)
        {
            _isDialogError = isError;
            if (!isError)
            {
                _dialog.Id = dialogName;
                _dialog.NoBtnDisp = false;

                if (args != null) _dialog.SetMessageArgs(args);

                State.Push(StateDialog, 0, 0, 0.0f, null);
                State.Extra = _dialog;
            }
            else
            {
                State.Push(StateConnectionError, 0, 0, 0.0f, null);
            }
        }

        //ロード開始時一回
        public void OnServerFirstEventInfoConnector_()
        {
            // Entry point for the first screen load: event info is fetched first, and only its
            // success chains into OnServerFirstRankingListConnector_.
            GameHelper.Log("OnServerFirstEventInfoConnector_");
            SetMaskDisp(true);
            _serverLoaded = _eventInfoLoaded = false;
            State.Push(StateFirstEventInfo_, 0, 0, 0.0f, null);

        }
        /// <summary>
        /// Phased state run by State until it is pulled. Phase 0 moves straight to 1, so the
        /// request is sent once. The callback sets 2 on success, after marking event info loaded
        /// and pushing the first ranking load, or sets 9 and opens a connection-error dialog. Phase
        /// 2 pulls this state.
        /// </summary>
        private StateStack.Result StateFirstEventInfo_()
        {
            var result = StateStack.Result.Yield;

            if (State.Phase == 0)
            {
                State.Phase = 1;
                ClearServerError(false);

                StartCoroutine(CoroutineServerEventInfoConnector_(
                    (r) =>
                    {
                        if (r == P.ErrorCode.Error_None)
                        {
                            State.Phase = 2;
                            _eventInfoLoaded = true;
                            OnServerFirstRankingListConnector_();
                        }
                        else
                        {
                            State.Phase = 9;
                            setDialog("ConnectionError", null, true);
                            // エラーウィンドウ表示

                        }
                    }));
            }
            else if (State.Phase == 1)
            {
                // 通信中
            }
            else if (State.Phase == 2)
            {
                State.Pull();
            }
            else if (State.Phase == 3)
            {
                if (_sceneBase.GetDialogOpenEnd())
                {
                    State.Phase = 4;
                }
            }
            else if (State.Phase == 4)
            {
                // Once the dialog has closed, Retry and Warning restart the request at phase 0;
                // Reboot or any higher dealing returns to the waiting phase 1 without sending a
                // new request.
                if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                {
                    State.Phase = 0;
                }
                else if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                {
                    State.Phase = 1;
                }
                else if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                {
                    State.Phase = 0;
                }
            }
            else if (State.Phase == 9)
            {

                // Waits for Yes. For a connection error (_isDialogError), Yes re-runs the request
                // from phase 0; otherwise it pulls this state and hides the mask.
                if (_dialog.Result == DialogCommon.Results.Yes)
                {
                    if (_isDialogError)
                    {
                        State.Phase = 0;
                    }
                    else
                    {
                        // セレクトページへ
                        State.Pull();
                        SetMaskDisp(false);
                    }
                }
            }


            return result;
        }
        // 通信接続コルーチン
        private IEnumerator CoroutineServerEventInfoConnector_(System.Action<P.ErrorCode> callback)
        {
            // Clears any recorded error and sends the event info request, then waits in
            // CoroutineTimeOut on the predicate. Afterwards it hands the current ServerError to
            // the callback, which treats Error_None as success.
            ClearServerError(true);
            GameHelper.Log("CoroutineServerEventInfoConnector_");
            RequestHelper.getEventInfoList(this);
            yield return StartCoroutine(CoroutineTimeOut(() =>
            {
                bool result = true;		// サーバーからの返答が来た場合終了
                return _eventInfoLoaded == result;
            }));

            callback(ServerError);
        }

        //ロード開始時一回
        public void OnServerRankingListLiveConnector()
        {
            GameHelper.Log("OnServerRankingListLiveConnector");
            SetMaskDisp(true);
            _serverLoaded = _rankinglistLoaded = false;
            // The window starts 10 places above LivePosition (1 + 9) and is clamped at 0:
            // LivePosition 35 gives _startPosition 25, and LivePosition 4 gives 0.
            int iUp = 1;
            int iDown = 9;

            _startPosition = _livePosition - iUp - iDown;
            if (_startPosition < 0)
                _startPosition = 0;
            // Emptied here because onGetRanking only appends.
            _rankingList.Clear();
            State.Push(StateRankingListLive_, 0, 0, 0.0f, null);

        }
        /// <summary>
        /// Same phase scheme as the event info state. Success hides the mask and raises
        /// RankingListUpdateFlag and ServerLoaded without recomputing MyRankPosition. Phases 5 and
        /// 6 wait for a dialog to open and then close before pulling.
        /// </summary>
        private StateStack.Result StateRankingListLive_()
        {
            var result = StateStack.Result.Yield;

            if (State.Phase == 0)
            {
                State.Phase = 1;
                ClearServerError(false);

                StartCoroutine(CoroutineServerRankingLiveListConnector_(
                    (r) =>
                    {
                        if (r == P.ErrorCode.Error_None)
                        {
                            State.Phase = 2;
                            SetMaskDisp(false);
                            _rankingListUpdateFlag = true;
                            _serverLoaded = true;
                        }
                        else
                        {
                            State.Phase = 9;
                            setDialog("ConnectionError", null, true);
                        }
                    }));
            }
            else if (State.Phase == 1)
            {
                // 通信中
            }
            else if (State.Phase == 2)
            {
                State.Pull();
                SetMaskDisp(false);
            }
            else if (State.Phase == 3)
            {
                if (_sceneBase.GetDialogOpenEnd())
                {
                    State.Phase = 4;
                }
            }
            else if (State.Phase == 4)
            {
                if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                {
                    State.Phase = 0;
                }
                else if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                {
                    State.Phase = 1;
                }
                else if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                {
                    State.Phase = 0;
                }
            }
            else if (State.Phase == 5)
            {
                if (_sceneBase.GetDialogOpenEnd()) { State.Phase = 6; }
            }
            else if (State.Phase == 6)
            {
                if (_sceneBase.GetDialogEnd())
                {
                    State.Pull();
                    SetMaskDisp(false);
                }
            }
            else if (State.Phase == 9)
            {

                if (_dialog.Result == DialogCommon.Results.Yes)
                {
                    if (_isDialogError)
                    {
                        State.Phase = 0;
                    }
                    else
                    {
                        // セレクトページへ
                        State.Pull();
                        SetMaskDisp(false);
                    }
                }
            }


            return result;

        }
        // 通信接続コルーチン
        private IEnumerator CoroutineServerRankingLiveListConnector_(System.Action<P.ErrorCode> callback)
        {
            ClearServerError(true);
            GameHelper.Log("CoroutineServerRankingLiveListConnector_");

            // Live requests always ask for 20 entries from _startPosition with
            // RankingRangeType.Free; only SelectOrderFlag chooses All or Friend.
            if (!_selectOrderFlag)
            {
                RequestHelper.getRanking(this, gv.RankingType.Battle, _startPosition, 20, gv.RankingSearchType.All, gv.RankingRangeType.Free);
            }
            else
            {
                RequestHelper.getRanking(this, gv.RankingType.Battle, _startPosition, 20, gv.RankingSearchType.Friend, gv.RankingRangeType.Free);
            }

            yield return StartCoroutine(CoroutineTimeOut(() =>
            {
                bool result = true;		// サーバーからの返答が来た場合終了
                return _rankinglistLoaded == false || HasServerError() == result;
                           }));

            callback.Invoke(ServerError);
        }

        //ロード開始時一回
        public void OnServerFirstRankingListConnector_()
        {
            // Called from the event info state on success; it starts at offset 0 with an empty
            // list.
            GameHelper.Log("OnServerFirstRankingListConnector_");
            SetMaskDisp(true);
            _serverLoaded = _rankinglistLoaded = false;
            _startPosition = 0;
            _rankingList.Clear();

            State.Push(StateFirstRankingList_, 0, 0, 0.0f, null);
            
        }
        /// <summary>
        /// On success it runs RankingAction_ to derive MyRankPosition from the fields onGetRanking
        /// has just filled, then hides the mask and raises the update and loaded flags.
        /// </summary>
        private StateStack.Result StateFirstRankingList_()
        {
            var result = StateStack.Result.Yield;

            if (State.Phase == 0)
            {
                State.Phase = 1;
                ClearServerError(false);

                StartCoroutine(CoroutineServerRankingListConnector_(
                    (r) =>
                    {
                        if (r == P.ErrorCode.Error_None)
                        {
                            State.Phase = 2;
                            RankingAction_();
                            SetMaskDisp(false);
                            _rankingListUpdateFlag = true;
                            _serverLoaded = true;
                        }
                        else
                        {
                            State.Phase = 9;
                            setDialog("ConnectionError", null, true);
                            // エラーウィンドウ表示
                        }
                    }));
            }
            else if (State.Phase == 1)
            {
                // 通信中
            }
            else if (State.Phase == 2)
            {
                State.Pull();
                SetMaskDisp(false);
            }
            else if (State.Phase == 3)
            {
                if (_sceneBase.GetDialogOpenEnd()) { State.Phase = 4; }
            }
            else if (State.Phase == 4)
            {
                if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                {
                    State.Phase = 0;
                }
                else if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                {
                    State.Phase = 1;
                }
                else if (_sceneBase.GetDialogEnd() && (_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                {
                    State.Phase = 0;
                }
            }
            else if (State.Phase == 5)
            {
                if (_sceneBase.GetDialogOpenEnd()) { State.Phase = 6; }
            }
            else if (State.Phase == 6)
            {
                if (_sceneBase.GetDialogEnd())
                {
                    State.Pull();
                    SetMaskDisp(false);
                }
            }
            else if (State.Phase == 9)
            {

                if (_dialog.Result == DialogCommon.Results.Yes)
                {
                    if (_isDialogError)
                    {
                        State.Phase = 0;
                    }
                    else
                    {
                        // セレクトページへ
                        State.Pull();
                        SetMaskDisp(false);
                    }
                }
            }


            return result;

        }





        //ロード開始時一回
        public void OnServerRankingListConnector_()
        {
            // Reload used by the sort buttons. It resets the same way as the first load (offset 0,
            // empty list), but its state also turns off the RankingMenu loading display that the
            // buttons turned on.
            GameHelper.Log("OnServerRankingListConnector_");
            SetMaskDisp(true);
			_serverLoaded = _rankinglistLoaded = false;
            _startPosition = 0;
            _rankingList.Clear();
            State.Push(StateRankingList_, 0, 0, 0.0f, null);
        }

        private StateStack.Result StateRankingList_()
		{
			var result = StateStack.Result.Yield;

			if ( State.Phase == 0 )
			{
				State.Phase = 1;
				ClearServerError(false);

				StartCoroutine( CoroutineServerRankingListConnector_(
				(r) =>
				{
					if ( r == P.ErrorCode.Error_None )
					{
						State.Phase = 2;
						RankingAction_();

                        // Found by object name when the load succeeds; SetLoadDeactivate pairs
                        // with the SetLoadActive that the sort buttons call before starting this
                        // load.
                        SceneRankingMenu res = (GameObject.Find("RankingMenu")).GetComponent<SceneRankingMenu>();
                        res.SetLoadDeactivate();

                        SetMaskDisp(false);
						_rankingListUpdateFlag = true;
						_serverLoaded = true;
					}
					else
					{
						State.Phase = 9;
                        setDialog("ConnectionError", null, true);
						// エラーウィンドウ表示
					}
				} ) );
			}
			else if ( State.Phase == 1 )
			{
				// 通信中
			}
			else if ( State.Phase == 2 )
			{
				State.Pull();
                SetMaskDisp(false);
            }
			else if ( State.Phase == 3 )
			{
				if ( _sceneBase.GetDialogOpenEnd() ) { State.Phase = 4; }
			}
			else if ( State.Phase == 4 )
			{
				if ( _sceneBase.GetDialogEnd() && ( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry ) )
				{
					State.Phase = 0;
				}
				else if ( _sceneBase.GetDialogEnd() && ( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot ) )
				{
					State.Phase = 1;
				}
				else if ( _sceneBase.GetDialogEnd() && ( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning ) )
				{
					State.Phase = 0;
				}
			}
			else if ( State.Phase == 5 )
			{
				if ( _sceneBase.GetDialogOpenEnd() ) { State.Phase = 6; }
			}
			else if ( State.Phase == 6 )
			{
				if ( _sceneBase.GetDialogEnd() )
				{
					State.Pull();
                    SetMaskDisp(false);
				}
			}
            else if (State.Phase == 9)
            {

                if (_dialog.Result == DialogCommon.Results.Yes)
                {
                    if (_isDialogError)
                    {
                        State.Phase = 0;
                    }
                    else
                    {
                        // セレクトページへ
                        State.Pull();
                        SetMaskDisp(false);
                    }
                }
            }


            return result;

		}

        /// <summary>
        /// Offsets the absolute MyIndex by the page start: MyIndex 25 with StartIndex 20 gives 4,
        /// and a MyIndex equal to StartIndex gives -1.
        /// </summary>
        public void RankingAction_()
        {

            _myRankPosition = MyIndex - StartIndex - 1;

        }

        // 通信接続コルーチン
        private IEnumerator CoroutineServerRankingListConnector_(System.Action<P.ErrorCode> callback)
		{
			ClearServerError(true);
			GameHelper.Log("CoroutineServerRankingListConnector_");


            // Two flags pick one of four requests, each for 20 entries from _startPosition.
            // SelectOrderFlag picks All (false) or Friend (true), and PositionOrderFlag picks Free
            // (true) or Self (false).
            if (!_selectOrderFlag)
            {
                if (PositionOrderFlag)
                {
                    RequestHelper.getRanking(this, gv.RankingType.Battle, _startPosition, 20, gv.RankingSearchType.All, gv.RankingRangeType.Free);
                }
                else
                {
                    RequestHelper.getRanking(this, gv.RankingType.Battle, _startPosition, 20, gv.RankingSearchType.All, gv.RankingRangeType.Self);
                }
            }
            else
            {
                if (PositionOrderFlag)
                {
                    RequestHelper.getRanking(this, gv.RankingType.Battle, _startPosition, 20, gv.RankingSearchType.Friend, gv.RankingRangeType.Free);
                }
                else
                {
                    RequestHelper.getRanking(this, gv.RankingType.Battle, _startPosition, 20, gv.RankingSearchType.Friend, gv.RankingRangeType.Self);
                }
            }
            yield return StartCoroutine( CoroutineTimeOut( () =>
			{
				bool result = true;		// サーバーからの返答が来た場合終了
				return _rankinglistLoaded == false || HasServerError() == result;
			} ) );

			callback.Invoke( ServerError );
		}



        //------------------------------------

        public void onGetMonster(Pluto.Model.Monster result)
        {
            // Only logs the returned monster's fields; nothing is stored.
            Logger.info("<color=yellow>" + string.Format("Id : {0}, MonsterId : {1}, MonsterModelId : {2}, Level : {3}",
                                                            result.Id, result.MonsterId, result.MonsterModelId, result.Level) + "</color>");

        }

        public void onGetMonsterList(List<Model.Monster> result)
        {
            // Replaces the shared game data's monster list with the server's list.
            Director.GameData.Monsters = result;
        }



        //----------------------------------
        public void onGetEventInfo(Pluto.Model.EventInfo result)
        {
            // A single event is wrapped in a one-item list, so one code path decides the reward
            // button.
            List<M.EventInfo> res = new List<M.EventInfo>();
            res.Add(result);
            onGetEventInfoList(res);
        }


        public void onGetEventInfoList(List<M.EventInfo> result)
        {

            GameHelper.Log("onGetEventInfoList");
            // Looked up by its path under the RankingMenu object on every call.
            GameObject rewardBtnObj = GameObject.Find("RankingMenu").transform.FindChild("RaidMenuRanking").FindChild("MainContent").FindChild("RewardBtn").gameObject;
            // With no events, the button is hidden.
            if (result.Count == 0)
            {
                rewardBtnObj.SetActive(false);
                return;
            }
            // Only a BattleScoreRanking event whose Object1 parses above 0 shows the button and
            // stops the loop; every other event hides it. So [other, BattleScoreRanking "3"] ends
            // shown, and [BattleScoreRanking "0"] ends hidden. int.Parse throws a FormatException
            // on a non-numeric Object1.
            foreach (EventInfo eve in result)
            {
                GameHelper.Log("events.Type : " + eve.Type);
                if (eve.Type == gv.EventType.BattleScoreRanking)
                {
                    GameHelper.Log("int.Parse(events.Object1) : " + int.Parse(eve.Object1));
                    if (int.Parse(eve.Object1) > 0)
                    {
                        rewardBtnObj.SetActive(true);
                        break;
                    }
                    else
                    {
                        rewardBtnObj.SetActive(false);
                    }
                }
                else
                {
                    rewardBtnObj.SetActive(false);
                }
            }

        }

        //サーバーからランキングリスト獲得
        public void onGetRanking(GetRankingResponse response)
        {
            Logger.info("<color=green>onGetRanking:" + response.MyIndex + "/" + response.RankingCount + "</color>");
            Logger.info(string.Format("IsEvent:{0} GiftURL:{1}", response.IsEvent.ToString(), response.GiftURL));

            // MaxRanking is RankingCount minus 1, so 50 entries give 49; StartIndex and MyIndex
            // feed RankingAction_.
            _startIndex = (int)response.StartIndex;
            _myIndex = (int)response.MyIndex;
            _maxRanking = (int)response.RankingCount - 1;
            _isEvent = response.IsEvent;
            GameHelper.Log("_isEvent:" + _isEvent);
            _openURL = response.GiftURL;

            // A GiftURL of exactly "0" hides the reward button; any other value leaves the button
            // as it was. The URL is kept in OpenURL either way.
            if (response.GiftURL == "0")
            {
                GameObject rewardBtnObj = GameObject.Find("RankingMenu").transform.FindChild("RaidMenuRanking").FindChild("MainContent").FindChild("RewardBtn").gameObject;
                rewardBtnObj.SetActive(false);
            }

            // Entries are appended rather than replaced; the connectors clear RankingList before
            // each request, so it holds one response's entries.
            foreach (var rk in response.Ranking)
            {
                string level = (rk.IsLeaderMaxLevel) ? "最大" : rk.LeaderLevel.ToString();
                Logger.info("<color=yellow>" + string.Format("Rank : {0} score : {1}/{2} Name : {3} Lv : {4} UserLevel : {0}", rk.Rank, rk.Score, rk.HighScore, rk.Name, level, rk.Level) + "</color>");
                RankingList.Add(rk);
            }

            // Set only after the entries are added; the ranking wait predicate reads it.
            _rankinglistLoaded = true;

        }

        public void onGetRankingFailed(int errorCode)
        {
            Logger.info("<color=yellow>" + string.Format("onGetRankingFailed:{0}<{1}>", errorCode, ((Pluto.Network.ErrorCode)errorCode).ToString()) + "</color>");
            // The running coroutine passes ServerError to its callback, which sends any value
            // other than Error_None to phase 9.
            SetServerError((Pluto.Network.ErrorCode)errorCode);
                       
        }
    }
}
//----------------------------------------
