/*
 * Holds the shared state of the raid ranking menu and runs its server requests. Button components
 * and the scene read and write the public flags and lists. Each request path shows the mask and
 * pushes a phase-driven state onto State. The state's phase 0 starts a coroutine that calls
 * RequestHelper with this object as listener, waits in CoroutineTimeOut, then passes ServerError
 * to a callback that sets the next phase. The listener methods fill RankingList and the rank
 * fields, toggle the reward button, or record a server error. The first load chains the event info
 * request into the first ranking list request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

using Pluto;
using Pluto.Model;
using Pluto.Network;

namespace Pluto.RaidRanking
{
	public class RankingMenuData : ScenePlutoBase, GetRankingListener.IEventListener, Pluto.Network.DB.IGetMonsterListener, Pluto.Network.DB.IGetMonsterListListener, Pluto.Network.DB.IGetEventInfoListener {
		[SerializeField] SceneRankingMenu _sceneBase;		// シーンのベース
		
		// パラメータ
		bool _serverLoaded	= true;
		/// <summary>
		/// Chooses the range type in CoroutineServerRankingListConnector_: true sends Free, false
		/// sends Self.
		/// </summary>
		bool _positionOrderFlag	= true;
		/// <summary>
		/// Chooses the search type: false requests All, true requests Friend.
		/// </summary>
		bool _selectOrderFlag	= false;
		bool _rankingListUpdateFlag	= false;
		/// <summary>
		/// Set true by onGetRanking and reset to false before each ranking request.
		/// </summary>
		bool _rankinglistLoaded = false;
		bool _eventInfoLoaded = false;
		bool _detailsBaseUpdateFlag = false;
		bool _liveUpdateFlag = false;
		bool _livePositionFlag = false;
		bool _livePositionOffsetFlag = false;
		bool _showLodingFlag = false;
		/// <summary>
		/// Offset sent to getRanking. Each request asks for 20 entries starting here.
		/// </summary>
		int _startPosition = 0;
		int _livePosition = 0;
		int _myRankPosition = 0;
		int _myIndex		= 0;
		/// <summary>
		/// One less than the server's RankingCount, as set in onGetRanking.
		/// </summary>
		int _maxRanking		= 0;
		bool _isEvent	= false;
		string _openURL;
		bool _titleUpDate		= false;
		bool _navititleUpDate		= false;
		
		// 詳細データリストのベース
		List<RankingInfo>	_rankingList = new List<RankingInfo>();
		
		// 詳細用モンスターデータ
		Monster _detailsMonster;
		
		// 詳細用3Dモンスターオブジェクト
		GameObject _detaileMonsterObj;
		
		// 挑戦条件確認のデータ
		CheckInfoRaidResponse	_checkInfoRaidResponse;
		
		/// <summary>
		/// Filled by RankingHoldPressBtn with the single entry whose details are shown.
		/// </summary>
		List<RankingInfo>	_selectRanking = new List<RankingInfo>();

		/* ネットワーク関連 */
		bool _isDialogError = false;

		// 初期化
		protected override void Awake()
		{
			// Keeps ServerLoaded false until a ranking request succeeds. The field initializer's
			// true value is overwritten here.
			_serverLoaded	= false;
		}
		
		public bool ServerLoaded {
			get { return _serverLoaded; }
			set { _serverLoaded = value; }
		}
		
		public bool PositionOrderFlag {
			get { return _positionOrderFlag; }
			set { _positionOrderFlag = value; }
		}
		
		public bool SelectOrderFlag {
			get { return _selectOrderFlag; }
			set { _selectOrderFlag = value; }
		}
		
		public bool RankingListUpdateFlag {
			get { return _rankingListUpdateFlag; }
			set { _rankingListUpdateFlag = value; }
		}
		
		public bool LiveUpdateFlag {
			get { return _liveUpdateFlag; }
			set { _liveUpdateFlag = value; }
		}
		
		public int MyRankPosition {
			get { return _myRankPosition; }
			set { _myRankPosition = value; }
		}
		
		public int MyIndex {
			get { return _myIndex; }
			set { _myIndex = value; }
		}
		
		public int MaxRanking {
			get { return _maxRanking; }
			set { _maxRanking = value; }
		}
		
		public int StartPosition {
			get { return _startPosition; }
			set { _startPosition = value; }
		}
		
		public int LivePosition {
			get { return _livePosition; }
			set { _livePosition = value; }
		}
		
		public bool LivePositionFlag {
			get { return _livePositionFlag; }
			set { _livePositionFlag = value; }
		}
		
		public bool LivePositionOffsetFlag {
			get { return _livePositionOffsetFlag; }
			set { _livePositionOffsetFlag = value; }
		}
		
		public bool ShowLodingFlag {
			get { return _showLodingFlag; }
			set { _showLodingFlag = value; }
		}
		
		public bool DetailsBaseUpdateFlag {
			get { return _detailsBaseUpdateFlag; }
			set { _detailsBaseUpdateFlag = value; }
		}
		
		public List<RankingInfo> RankingList {
			get { return _rankingList; }
			set { _rankingList = value; }
		}
		
		public Monster DetailsMonster {
			get { return _detailsMonster; }
			set { _detailsMonster = value; }
		}
		
		public GameObject DetaileMonsterObj {
			get { return _detaileMonsterObj; }
			set { _detaileMonsterObj = value; }
		}
		
		public CheckInfoRaidResponse CheckInfoRaidResponse {
			get { return _checkInfoRaidResponse; }
			set { _checkInfoRaidResponse = value; }
		}
		
		public List<RankingInfo> SelectRanking {
			get { return _selectRanking; }
			set { _selectRanking = value; }
		}

		/// <summary>
		/// A fixed scale factor of 2.0, with no backing field.
		/// </summary>
		public float MonsterScale {
			get { return 2.0f; }
		}
		
		public bool IsEvent {
			get { return _isEvent; }
			set { _isEvent = value; }
		}
		
		public string OpenURL {
			get { return _openURL; }
			set { _openURL = value; }
		}

        public bool TitleUpDate {
			get { return _titleUpDate; }
			set { _titleUpDate = value; }
		}
        public bool NaviTitleUpDate {
			get { return _navititleUpDate; }
			set { _navititleUpDate = value; }
		}
		// Use this for initialization
		protected override void Start () {
		}
		
		public void OnServerEventCheck_(){
		}

		/* 効果音の再生 */
		public void SePlay(string se) {
			// A null name skips playback, so buttons with no sound configured stay silent.
			if (se == null) {
				return;
			}
			Director.SoundManager.Play(se, 1.0f, 1.0f );
		}
		
		/* 決定ボタン演出用 */
		public TweenScale SetBtnClickAnime(GameObject obj) {
			// Tweens scale from (0.9, 0.9, 1) to one over 0.3 seconds with BounceIn, and shows the
			// mask. Callers reset and play the tween, then hide the mask in their onFinished
			// handler.
			TweenScale myTweenScale = TweenScale.Begin (obj, 0.3f, Vector3.one );
			myTweenScale.from = new Vector3(0.9f, 0.9f, 1.0f);
			myTweenScale.method = UITweener.Method.BounceIn;
			SetMaskDisp(true);
			return myTweenScale;
		}
		
		/* マスク画像の表示非表示切り替え */
		public void SetMaskDisp(bool flag) {
			_maskLayer.SetActive(flag);
		}
		
		public GameObject _maskLayer;
		
		
		/* ダイアログの設定と表示 */
		void setDialog(string dialogName, string[] args, bool isError = false) {
			_isDialogError = isError;
			if (!isError) {
				_dialog.Id = dialogName;
				_dialog.NoBtnDisp = false;
				if (args != null) {
					_dialog.SetMessageArgs(args);
				}
				State.Push(StateDialog);
				State.Extra = _dialog;
			} else {
				State.Push(StateConnectionError);
			}
		}
		
		
		/* サーバー通信(初回用) */
		public void OnServerFirstEventInfoConnector_() {
			GameHelper.Log("OnServerFirstEventInfoConnector_");
			SetMaskDisp(true); // マスクをして通信中はタップを防止する
			_serverLoaded = false;
			_eventInfoLoaded = false;
			State.Push(StateFirstEventInfo_);
		}
		/// <summary>
		/// Phase 0 starts the request and moves to 1 to wait. The coroutine callback sets phase 2
		/// and starts the ranking list on success, or sets phase 9 with an error dialog on failure.
		/// Phase 2 pops this state. In phase 9, a Yes restarts from phase 0.
		/// </summary>
		StateStack.Result StateFirstEventInfo_() {
			var result = StateStack.Result.Yield;
			
			if (State.Phase == 0) {
				State.Phase = 1;
				ClearServerError(false);
				StartCoroutine(CoroutineServerEventInfoConnector_((r) => {
					if (r == ErrorCode.Error_None) {
						State.Phase = 2;
						_eventInfoLoaded = true;
						
						OnServerFirstRankingListConnector_(); // 通常のランキングリスト取得を行う		
					} else {
						State.Phase = 9;
						setDialog("ConnectionError", null, true);
					}
				}));
			}  else if (State.Phase == 1) {
				// サーバー待機
			} else if (State.Phase == 2) {
				State.Pull();
			} else if (State.Phase == 3) {
				// サーバー待機
			} else if (State.Phase == 4) {
				// サーバー待機
			} else if (State.Phase == 9 && _dialog.Result == DialogCommon.Results.Yes) {
				// エラーダイアログが返答されしだいリトライする
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull();
					SetMaskDisp(false); // マスクを外してタップを有効化する
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Asks for the event list, waits in CoroutineTimeOut on the _eventInfoLoaded condition,
		/// and then passes whatever ServerError holds to the callback.
		/// </summary>
		IEnumerator CoroutineServerEventInfoConnector_(Action<ErrorCode> callback) {
			ClearServerError(true);
			GameHelper.Log("CoroutineServerEventInfoConnector_");
			
			RequestHelper.getEventInfoList(this);
			
			// 待機
			yield return StartCoroutine(CoroutineTimeOut(()=>{return _eventInfoLoaded == true;}));
			
			callback(ServerError);
		}
		
		/* サーバー通信(ランキングの一部更新用) */
		public void OnServerRankingListLiveConnector() {
			GameHelper.Log("OnServerRankingListLiveConnector");
			SetMaskDisp(true); // マスクをして通信中はタップを防止する
			_serverLoaded = false;
			_rankinglistLoaded = false;
			
			int _beforeCt = 1;
			int _aftetCt = 9;
			
			// The start is placed 10 entries before the live position and clamped at 0. For
			// example, 25 gives 15 and 4 gives 0.
			_startPosition = _livePosition - _beforeCt - _aftetCt;
			if (_startPosition < 0) {
				_startPosition = 0;
			}
			
			// The list is cleared because onGetRanking only appends.
			_rankingList.Clear();
			State.Push(StateRankingListLive_);
		}
		
		/// <summary>
		/// Phases 0 to 2 and 9 mirror StateFirstEventInfo_. In phases 3 and 4 it waits for the
		/// scene's dialog to open and then end, and maps the error dealing: Retry and Warning
		/// restart at phase 0, and Reboot or higher parks in phase 1. Phases 5 and 6 wait for a
		/// dialog and then hide the mask and pop.
		/// </summary>
		StateStack.Result StateRankingListLive_() {
			var result = StateStack.Result.Yield;
			
			if (State.Phase == 0) {
				State.Phase = 1;
				ClearServerError(false);
				StartCoroutine(CoroutineServerRankingLiveListConnector_((r) => {
					if (r == ErrorCode.Error_None) {
						State.Phase = 2;
						SetMaskDisp(false); // マスクを外してタップを有効化する
						_rankingListUpdateFlag = true;
						_serverLoaded = true;
					} else {
						State.Phase = 9;
						setDialog("ConnectionError", null, true);
					}
				}));
			} else if (State.Phase == 1) {
				// サーバー待機
			} else if (State.Phase == 2) {
				SetMaskDisp(false); // マスクを外してタップを有効化する
				State.Pull();
			} else if (State.Phase == 3) {
				if (_sceneBase.GetDialogOpenEnd()) {
					State.Phase = 4;
				}
			} else if (State.Phase == 4) {
				if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
					//リトライ
					State.Phase = 0;
				} else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
					//復帰不可能なエラー 
					State.Phase = 1;
				} else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
					//警告なのでそのままもう一回試してみる
					State.Phase = 0;
				}
			} else if (State.Phase == 5) {
				if (_sceneBase.GetDialogOpenEnd()) {
					State.Phase = 6;
				}
			} else if (State.Phase == 6) {
				if (_sceneBase.GetDialogEnd()) {
					SetMaskDisp(false); // マスクを外してタップを有効化する
					State.Pull();
				}
			} else if (State.Phase == 9 && _dialog.Result == DialogCommon.Results.Yes) {
				// エラーダイアログが返答されしだいリトライする
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull();
					SetMaskDisp(false); // マスクを外してタップを有効化する
				}
			}
			
			return result;
		}
		
		IEnumerator CoroutineServerRankingLiveListConnector_(Action<ErrorCode> callback) {
			ClearServerError(true);
			GameHelper.Log("CoroutineServerRankingLiveListConnector_");
			
			//全体順か友達順かで呼び出しを分岐させる
			if (!_selectOrderFlag){
				// Uses the Free range regardless of PositionOrderFlag.
				RequestHelper.getRanking(this, gv.RankingType.Raid, _startPosition, 20,gv.RankingSearchType.All,gv.RankingRangeType.Free);
			}else{
				RequestHelper.getRanking(this, gv.RankingType.Raid, _startPosition, 20,gv.RankingSearchType.Friend,gv.RankingRangeType.Free);
			}

			// 待機
			yield return StartCoroutine(CoroutineTimeOut(()=>{return (_rankinglistLoaded == false) || (HasServerError() == true);}));
				
			callback(ServerError);
		}
		
		/* サーバー通信(初回用) */
		public void OnServerFirstRankingListConnector_() {
			GameHelper.Log("OnServerFirstRankingListConnector_");

			SetMaskDisp(true); // マスクをして通信中はタップを防止する
			_serverLoaded = false;
			_rankinglistLoaded = false;
			
			_startPosition = 0;
			
			_rankingList.Clear();
			State.Push(StateFirstRankingList_);
		}
		/// <summary>
		/// Besides success and connection error, a Ranking_Not_Found result moves to phase 4. Phase
		/// 4 shows the RankingNoData dialog and, once it is answered Yes, loads QuestMenu and pops.
		/// </summary>
		public StateStack.Result	StateFirstRankingList_() {
			var result = StateStack.Result.Yield;
			
			if (State.Phase == 0) {
				State.Phase = 1;
				ClearServerError(false);
				StartCoroutine(CoroutineServerRankingListConnector_((r) => {
					if (r == ErrorCode.Error_None) {
						State.Phase = 2;
						// ランキングの順位からランキング表示の初期位置を決定する
						RankingAction_();
						SetMaskDisp(false); // マスクを外してタップを有効化する
						_rankingListUpdateFlag = true;
						_serverLoaded = true;
					} else if (r == ErrorCode.Error_Ranking_Not_Found) {
						State.Phase = 4;
						setDialog("RankingNoData",null);
						LoadingDeactivate ();//はいの時を想定。
					} else {
						State.Phase = 9;
						setDialog("ConnectionError", null, true);
					}
				}));
			}  else if (State.Phase == 1) {
				// サーバー待機
			} else if (State.Phase == 2) {
				State.Pull();
				SetMaskDisp(false); // マスクを外してタップを有効化する

			} else if (State.Phase == 3) {
				// サーバー待機
			} else if (State.Phase == 4) {
				if (_dialog.Result == DialogCommon.Results.Yes) {
					Director.LoadLevel("QuestMenu", Director.TransitionModes.None, 0.5f, true);
					State.Pull();
				}
			} else if (State.Phase == 5) {
				// サーバー待機
			} else if (State.Phase == 6) {
				// サーバー待機
			} else if (State.Phase == 9 && _dialog.Result == DialogCommon.Results.Yes) {
				// エラーダイアログが返答されしだいリトライする
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull();
					SetMaskDisp(false); // マスクを外してタップを有効化する
				}
			}
			
			return result;
		}


		/* サーバー通信 */
		public void OnServerRankingListConnector_() {
			GameHelper.Log("OnServerRankingListConnector_");

			SetMaskDisp(true); // マスクをして通信中はタップを防止する
			_serverLoaded = false;
			_rankinglistLoaded = false;
			
			_startPosition = 0;
			
			_rankingList.Clear();
			State.Push(StateRankingList_);
		}
		/// <summary>
		/// Same flow as StateFirstRankingList_. On success it also clears the scene's loading
		/// display, and a Retry in phase 4 turns loading back on before restarting.
		/// </summary>
		public StateStack.Result	StateRankingList_() {
			var result = StateStack.Result.Yield;
			
			if (State.Phase == 0) {
				State.Phase = 1;
				ClearServerError(false);
				StartCoroutine(CoroutineServerRankingListConnector_((r) => {
					if (r == ErrorCode.Error_None) {
						State.Phase = 2;
						// ランキングの順位からランキング表示の初期位置を決定する
						
						RankingAction_();
						SceneRankingMenu _sRankingMenu		= GameObject.Find ("RankingMenu").GetComponent<SceneRankingMenu>();
						_sRankingMenu.SetLoadDeactivate ();
						SetMaskDisp(false); // マスクを外してタップを有効化する
						_rankingListUpdateFlag = true;
						_serverLoaded = true;
					} else {
						State.Phase = 9;
						setDialog("ConnectionError", null, true);
					}
				}));
			} else if (State.Phase == 1) {
				// サーバー待機
			} else if (State.Phase == 2) {
				State.Pull();
				SetMaskDisp(false); // マスクを外してタップを有効化する
			} else if (State.Phase == 3) {
				if (_sceneBase.GetDialogOpenEnd()) {
					State.Phase = 4;
				}
			} else if (State.Phase == 4) {
				if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
					//リトライ
					_sceneBase.SetLoadActive ();
					State.Phase = 0;
				} else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
					//復帰不可能なエラー
					State.Phase = 1;
				} else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
					//警告なのでそのままもう一回試してみる
					State.Phase = 0;
				}
			} else if (State.Phase == 5) {
				if (_sceneBase.GetDialogOpenEnd()) {
					State.Phase = 6;
				}
			} else if (State.Phase == 6) {
				if (_sceneBase.GetDialogEnd()) {
					State.Pull();
					SetMaskDisp(false); // マスクを外してタップを有効化する
				}
			} else if (State.Phase == 9 && _dialog.Result == DialogCommon.Results.Yes) {
				// エラーダイアログが返答されしだいリトライする
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull();
					SetMaskDisp(false); // マスクを外してタップを有効化する
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// RankingHoldPressBtn writes AfterMain, as an int, into SceneRankingMenu.root_id.
		/// </summary>
		public enum RANKING_SCENE_MODE
		{
			ToMain		= 0,
			Main		= 1,
			AfterMain	= 2
		};
		
		//スタート時にランキングの表示位置を合わせておく
		public void RankingAction_() {
			// Derived from MyIndex as last set by onGetRanking. For example, MyIndex 5 gives 4,
			// and MyIndex 0 gives -1.
			_myRankPosition = MyIndex - 1;
		}
	
		/// <summary>
		/// Four request variants: search type All or Friend from _selectOrderFlag, and range type
		/// Free or Self from PositionOrderFlag.
		/// </summary>
		IEnumerator CoroutineServerRankingListConnector_(Action<ErrorCode> callback) {
			ClearServerError(true);
			GameHelper.Log("CoroutineServerRankingListConnector_");
			
			if (!_selectOrderFlag){
				if (PositionOrderFlag){
					RequestHelper.getRanking(this, gv.RankingType.Raid, _startPosition, 20,gv.RankingSearchType.All,gv.RankingRangeType.Free);
				}else{
					RequestHelper.getRanking(this, gv.RankingType.Raid, _startPosition, 20,gv.RankingSearchType.All,gv.RankingRangeType.Self);
				}
			}else{
				if (PositionOrderFlag){
					RequestHelper.getRanking(this, gv.RankingType.Raid, _startPosition, 20,gv.RankingSearchType.Friend,gv.RankingRangeType.Free);
				}else{
					RequestHelper.getRanking(this, gv.RankingType.Raid, _startPosition, 20,gv.RankingSearchType.Friend,gv.RankingRangeType.Self);
				}
			}
			
			// 待機
			yield return StartCoroutine(CoroutineTimeOut(()=>{return (_rankinglistLoaded == false) || (HasServerError() == true);}));
				
			callback(ServerError);
		}
		
		/// <summary>
		/// Only logs the monster. No state changes.
		/// </summary>
		public void onGetMonster(Monster result)
		{
			Logger.info("<color=yellow>" + string.Format("Id : {0}, MonsterId : {1}, MonsterModelId : {2}, Level : {3}", result.Id, result.MonsterId, result.MonsterModelId, result.Level) + "</color>");
		}

		public void onGetMonsterList(List<Monster> result)
		{
			// Replaces the global monster list with the result.
			Director.GameData.Monsters = result;
		}
		
		/* イベント情報取得のコールバック */
		public void onGetEventInfo(EventInfo result) {
			List<EventInfo> _eventList = new List<EventInfo>();
			_eventList.Add(result);
			
			onGetEventInfoList(_eventList);
		}
		
		/// <summary>
		/// The reward button ends up shown only if some BattleScoreRanking event's Object1 parses
		/// above 0, and the loop stops at the first such event. For example, ["0", "3"] hides the
		/// button and then shows it. An empty list hides it. A non-numeric Object1 makes int.Parse
		/// throw.
		/// </summary>
		public void onGetEventInfoList(List<EventInfo> result) {
			//イベント情報,報酬受け取りの有無
			GameHelper.Log( "onGetEventInfoList");
			GameObject RewardBtn = GameObject.Find("RankingMenu").transform.FindChild("RaidMenuRanking").FindChild("MainContent").FindChild("RewardBtn").gameObject;
			if (result.Count == 0){
				RewardBtn.SetActive(false);
				return;
			}
			foreach (EventInfo events in result) {
				GameHelper.Log( "events.Type : " +events.Type);
				if (events.Type == gv.EventType.BattleScoreRanking) {
					
					GameHelper.Log( "int.Parse(events.Object1) : " +int.Parse(events.Object1));
					if (int.Parse(events.Object1) > 0){
						RewardBtn.SetActive(true);
						break;
					}else{
						RewardBtn.SetActive(false);
					}
				}else{
					RewardBtn.SetActive(false);
				}
			}
		}

		/* ランキングデータ取得のコールバック */
		public void onGetRanking(GetRankingResponse response) {
			
			Logger.info("<color=green>" + "onGetRanking:" + response.MyIndex + "/" + response.RankingCount + "</color>");
			Logger.info(string.Format("IsEvent:{0} GiftURL:{1}", response.IsEvent.ToString(), response.GiftURL));
			
			_myIndex = (int)response.MyIndex;
			// For example, a RankingCount of 100 gives a MaxRanking of 99.
			_maxRanking = (int)response.RankingCount- 1 ;
			_isEvent	= response.IsEvent;
			GameHelper.Log("_isEvent:"+_isEvent);
			_openURL = response.GiftURL;
			if (response.GiftURL == "0"){
				GameObject RewardBtn = GameObject.Find("RankingMenu").transform.FindChild("RaidMenuRanking").FindChild("MainContent").FindChild("RewardBtn").gameObject;
				RewardBtn.SetActive(false);
			}

			foreach (var r in response.Ranking) {
				var lv = r.IsLeaderMaxLevel ? "最大" : r.LeaderLevel.ToString();
				Logger.info("<color=yellow>" + string.Format("Rank : {0} score : {1}/{2} Name : {3} Lv : {4}", r.Rank, r.Score, r.HighScore, r.Name, lv) + "</color>");
				RankingList.Add(r);
			}
			
			
			// Set last, after all entries are added.
			_rankinglistLoaded = true;
		}
		
		/// <summary>
		/// The stored error is what the waiting coroutine passes to its callback.
		/// </summary>
		public void onGetRankingFailed(int errorCode) {
			Logger.info("<color=yellow>" + string.Format("onGetRankingFailed:{0}<{1}>", errorCode, ((ErrorCode)errorCode).ToString()) + "</color>");
			SetServerError((ErrorCode)errorCode);
		}
	}
}
