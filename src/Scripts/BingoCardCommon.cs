/*
 * Runs a bingo card screen as a stack of per-frame state functions. Start pushes smBranch and then
 * smLoader; smLoader fetches the bingo list, event info and first-time monsters and loads the
 * ui_bingo asset bundle. Each screen state (open, current, change, activate, achievement, bingo
 * line, complete, log views, tutorial) advances through numbered State.Phase values, then calls
 * setState and State.Pull so that smBranch reads nextState and pushes the next state. Network
 * callbacks only raise completion flags or record a server error, and the phases poll those flags
 * every frame. Tween groups 0 and 1 drive the enter and leave animations, and isEndAnimation gates
 * most transitions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pluto.Model;
using Pluto.Network.DB;
using UnityLibs;

public partial class BingoCardCommon : ScenePlutoBase,
	Pluto.Network.ChangeBingoFlagListener.IEventListener,
	Pluto.Network.SelectBingoListener.IEventListener,
	Pluto.Network.TutorialListener.IEventListener,
	IGetMonsterListListener,
	IGetEventInfoListener,
	IGetBingoListener
{
	#region SerializeValue

	/// <summary>
	/// Pushed into the MonsterFadeBg on the hit collider through the MaskColor setter, which Start
	/// calls once so that the value set in the inspector takes effect.
	/// </summary>
	[SerializeField]
	private Color _maskColor = new Color(0.0f, 0.0f, 0.0f, 0.7f);

	/// <summary>
	/// When set, receives an "OnDelClick" SendMessage with this GameObject once smClose has hidden
	/// the card.
	/// </summary>
	[SerializeField]
	private GameObject _signalObject;

	/// <summary>
	/// Instantiated Bingo.ConditionLength times by setupBingoGrid when a normal card or a log card
	/// is shown; _eventSquarePrefab is used instead for event cards.
	/// </summary>
	[SerializeField]
	private GameObject _normalSquarePrefab;

	[SerializeField]
	private GameObject _eventSquarePrefab;

	/// <summary>
	/// One instance per reward slot from 1 to Bingo.RewardLength - 1, named "Root" under each
	/// RewardN transform so that playBingo can find it again.
	/// </summary>
	[SerializeField]
	private GameObject _rewardPrefab;

	/// <summary>
	/// Instantiated once in Start as _dialog. smActivate and smTutorialStart read its Result after
	/// PushStateDialog, and the error phases wait until it is inactive.
	/// </summary>
	[SerializeField]
	private GameObject _dialogPrefab;

	/// <summary>
	/// Instantiated once in Start. Its BingoRewardDialog lists the line rewards or the complete
	/// reward, and its activeSelf is polled to detect when it has closed.
	/// </summary>
	[SerializeField]
	private GameObject _rewardDialogPrefab;

	/// <summary>
	/// One entry per past normal card in the log list, created by createBingoLog.
	/// </summary>
	[SerializeField]
	private GameObject _logPrefab;

	/// <summary>新規モンスター登場演出用プレハブ</summary>
	[SerializeField]
	private GameObject _newMonsterMenuPrefab;

	#endregion

	#region SoundIDs

	/// <summary>
	/// Sound clip names passed to Director.SoundManager.Play. _seAchievement and _seBingoLine name
	/// the same clip.
	/// </summary>
	private string _seButtonCancel = "se_button_cancel";
	private string _seButtonDecide = "se_button_decide";
	private string _seButtonSelect = "se_button_select";
	private string _seAchievement = "se_contents_open";
	private string _seBingoLine   = "se_contents_open";
	private string _seBingoComplete  = "se_bingo_complete";

	#endregion

	#region member variables

	/// <summary>
	/// Filled in Start with the TweenPosition components of Base, Info, Common and LogList and the
	/// TweenAlpha components of Inactive. tweenAnimation plays one tweenGroup from this list, and
	/// isEndAnimation waits on all of them.
	/// </summary>
	private List<UITweener> _tweens = new List<UITweener>();
	/// <summary>
	/// Squares currently on the card. setupBingoGrid destroys and refills this list, and
	/// setupNumberLayer walks it.
	/// </summary>
	private List<GameObject> _gridObjList = new List<GameObject>();
	/// <summary>
	/// Reward icons created by createBingoReward; they are destroyed before every rebuild so that
	/// slots do not stack icons.
	/// </summary>
	private List<GameObject> _rewardObjList = new List<GameObject>();
	/// <summary>
	/// Log entries under the scroll grid. A count above 4 turns scrolling on.
	/// </summary>
	private List<GameObject> _logObjList = new List<GameObject>();
	/// <summary>
	/// Root objects of the line rewards completed during one smBingo pass, handed to
	/// rewardDialog.Open. Cleared at the end of smAchievement.
	/// </summary>
	private List<GameObject> _rewardIconList = new List<GameObject>();
	/// <summary>
	/// Display-only monsters for rewards whose model id is in _newMonsterDic. smBingo and
	/// smComplete open the new-monster menu only when this list is non-empty.
	/// </summary>
	private List<Monster> _rewardMonsterList = new List<Monster>();

	/// <summary>
	/// Full-screen hit collider, active only while the card is open. Start sizes it, and the
	/// MaskColor setter reads its MonsterFadeBg.
	/// </summary>
	private Transform _collider;
	private Transform _base;
	private Transform _info;
	private Transform _common;
	private Transform _logList;
	private Transform _tutorial;
	private Transform _mainCamera;
	private Transform _numberCamera;
	private Transform _rewardCamera;
	private Transform _cardBg;
	private Transform _cardNormalTitle;
	private Transform _cardEventTitle;
	private Transform _cardGrid;
	/// <summary>
	/// Overlay shown by setupInactive when the displayed card type differs from the selected one.
	/// Its group-1 TweenAlpha fades it out after activation is confirmed.
	/// </summary>
	private Transform _inactive;
	private Transform _condition;
	private Transform _conditionClear;
	private Transform _conditionClearSEF;
	private Transform _conditionNormalFrame;
	private Transform _conditionEventFrame;
	private Transform _conditionNumber;
	private Transform _conditionDescription;
	private Transform _conditionTargetCount;
	private Transform _complete;
	private Transform _logGrid;
	private Transform _logBtn;
	private Transform _timeLimitFrame;
	private Transform _changeBtn;
	private Transform _returnBtn;
	private Transform _closeBtn;
	private Transform _reward;
	private Transform _rewardDialog;
	/// <summary>
	/// Component of the _rewardDialog instance. Dialogs are opened through this field, while
	/// _rewardDialog.gameObject.activeSelf tells the states when the dialog is closed.
	/// </summary>
	private BingoRewardDialog rewardDialog;
	private Transform _activateBtn;
	private Transform _activateArrow;
	private Transform _yesArrow;
	private Transform _closeArrow;
	/// <summary>
	/// Box effect started in smComplete. Phase 10 watches its frame number, and the new-monster
	/// menu START callback stops and destroys it.
	/// </summary>
	private OneShotSSA _bingoBoxSSA;
	/// <summary>
	/// Created on the first achievement and replayed for each later one; smAchievement destroys it
	/// and sets it to null once all achievements have played.
	/// </summary>
	private SojournSSA _clearSEF;

	/// <summary>
	/// Holds the ui_bingo bundle requested by smLoader. It is advanced every frame in Update,
	/// shared with the reward dialog, and queried by playSSA and playClearSEF for effect prefabs.
	/// </summary>
	private ResourceCache _cache = new ResourceCache();

	/// <summary>
	/// Set by the asset bundle callback. Once true, a later smLoader run pulls straight away at
	/// phase 0 without requesting anything again.
	/// </summary>
	private bool _isLoadEnd;
	/// <summary>
	/// Gate checked first by every click handler and by Open. smBranch clears it each time it runs,
	/// and only the waiting phases of idle, current, log and tutorial states set it again.
	/// </summary>
	private bool _isEnableClick;
	/// <summary>
	/// False when the scene has neither "MainCamera" nor "Main Camera". In that case the local
	/// _mainCamera is switched on while the new-monster menu runs.
	/// </summary>
	private bool _isFindMainCamera;
	/// <summary>
	/// True from tutorial phase 1 until smCurrent hands over to close-only mode. While it is set,
	/// close, return, change, log and square clicks are ignored, and onClickActivate advances the
	/// tutorial phase instead of starting smActivate.
	/// </summary>
	private bool _isTutorialActivate;
	/// <summary>
	/// Set after the tutorial activation so that only the close button responds; onClickClose
	/// clears it.
	/// </summary>
	private bool _isTutorialClose;
	/// <summary>
	/// True from a successful Open until smClose finishes.
	/// </summary>
	private bool _enabled;

	#endregion

	#region property

	/// <summary>goプロパティ</summary>
	public bool IsFind {
		// True only when the last bingo list held at least one normal card. Before onGetBingoList
		// has run, this is false.
		get { return _normalBingoList.Count > 0; }
	}

	/// <summary>isAchievementプロパティ</summary>
	public bool IsAchievement {
		get { return _isAchievement; }
	}

	/// <summary>isEnableClickプロパティ</summary>
	public bool IsEnableClick {
		get { return _isEnableClick; }
	}

	/// <summary>Enabledプロパティ</summary>
	public bool Enabled {
		get { return _enabled; }
	}

	/// <summary>CurrentBingoTypeプロパティ</summary>
	public gv.BingoType CurrentBingoType {
		// The value is kept as a long in _currentBingoType, so a field left at 0 reads back as
		// whatever BingoType has the value 0.
		get { return (gv.BingoType)_currentBingoType; }
		set { _currentBingoType = (long)value; }
	}

	/// <summary>MaskColorプロパティ</summary>
	public Color MaskColor {
		get { return _maskColor; }
		set
		{
			_maskColor = value;
			// _collider is assigned in Awake, so this setter only works after Awake. A missing
			// MonsterFadeBg simply skips the colour update.
			MonsterFadeBg bg = _collider.GetComponent<MonsterFadeBg>();
			if (bg != null)
			{
				bg.BaseColor = value;
			}
		}
	}

	/// <summary>SignalObjectプロパティ</summary>
	public GameObject SignalObject {
		get { return _signalObject; }
		set { _signalObject = value; }
	}

	#endregion

	#region MonoBehaviour methods

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	protected override void Awake()
	{
		// Looks up children by fixed names and paths. The prefab must contain each of them, since
		// a missing one returns null and the next Find or SetActive on it throws.
		_base           = gameObject.transform.Find("Base");
		_cardBg         = _base.Find("CardBg");
		_cardNormalTitle= _cardBg.Find("NormalTitle");
		_cardEventTitle = _cardBg.Find("EventTitle");
		_cardGrid       = _cardBg.Find("BingoGrid");
		_reward         = _base.Find("Reward");

		_info           = gameObject.transform.Find("Info");
		_condition      = _info.Find("Condition");
		_conditionClear = _condition.Find("Clear");
		_conditionClearSEF = _condition.Find("ClearSEF");
		_conditionNormalFrame = _condition.Find("NormalFrame");
		_conditionEventFrame  = _condition.Find("EventFrame");
		_conditionDescription = _condition.Find("Description");
		_conditionTargetCount = _condition.Find("TargetCount");
		_complete       = _info.Find("Complete");
		_logBtn         = _info.Find("LogBtn");
		_timeLimitFrame = _info.Find("TimeLimitFrame");
		_changeBtn      = _info.Find("ChangeBtn");


		_common         = gameObject.transform.Find("Common");
		_returnBtn      = _common.Find("ReturnBtn");
		_closeBtn       = _common.Find("CloseBtn");

		_logList        = gameObject.transform.Find("LogList");
		_logGrid        = _logList.Find("ScrollView/Grid");

		_inactive       = _base.Find("Inactive");
		_activateBtn    = _inactive.Find("ActivateBtn");

		_collider       = gameObject.transform.Find("HitCollider");
		_mainCamera     = gameObject.transform.Find("MainCamera");
		_numberCamera   = gameObject.transform.Find("NumberCamera");
		_rewardCamera   = gameObject.transform.Find("RewardCamera");
		_tutorial       = gameObject.transform.Find("Tutorial");
		_activateArrow  = _tutorial.Find("ActivateArrow");
		_yesArrow       = _tutorial.Find("YesArrow");
		_closeArrow     = _tutorial.Find("CloseArrow");

		/// <summary>
		/// 最初は非表示，演出が終わったらアクティブにする
		/// </summary>
		_base.gameObject.SetActive(false);
		// Everything the player interacts with stays hidden until smOpen. The number camera,
		// reward camera and tutorial root start active.
		_info.gameObject.SetActive(false);
		_common.gameObject.SetActive(false);
		_logList.gameObject.SetActive(false);
		_inactive.gameObject.SetActive(false);
		_collider.gameObject.SetActive(false);
		_mainCamera.gameObject.SetActive(false);
		_numberCamera.gameObject.SetActive(true);
		_rewardCamera.gameObject.SetActive(true);
		_tutorial.gameObject.SetActive(true);
	}

	protected override void Start()
	{
		// Only these tweens count for tweenAnimation and isEndAnimation, so any tween added
		// elsewhere does not delay state changes.
		_tweens.AddRange(_base.GetComponents<TweenPosition>());
		_tweens.AddRange(_info.GetComponents<TweenPosition>());
		_tweens.AddRange(_common.GetComponents<TweenPosition>());
		_tweens.AddRange(_logList.GetComponents<TweenPosition>());
		_tweens.AddRange(_inactive.GetComponents<TweenAlpha>());

		// The dialog is created inactive and moved to the UI layer so that it renders with the
		// card.
		GameObject wObj = NGUITools.AddChild(gameObject, _dialogPrefab);
		wObj.layer = LayerMask.NameToLayer("UI");
		wObj.SetActive(false);
		_dialog = wObj.GetComponent<DialogCommon>();
		_dialog.gameObject.layer = LayerMask.NameToLayer("UI");

		// Passing _cache lets the reward dialog load icons from the bundle this screen already
		// loaded.
		GameObject rewardObj = NGUITools.AddChild(gameObject, _rewardDialogPrefab);
		rewardObj.SetActive(false);
		_rewardDialog = rewardObj.transform;
		rewardDialog = _rewardDialog.GetComponent<BingoRewardDialog>();
		rewardDialog.Cache = _cache;

		// The fade callback hides the card and discards the box effect when the new-monster menu
		// starts, then shows the card again when it ends.
		GameObject newMonsterObj = NGUITools.AddChild(gameObject, _newMonsterMenuPrefab);
		_newMonsterMenu = newMonsterObj.transform.GetComponent<NewMonsterMenu>();
		_newMonsterMenu.FadeCallBack = null;
		_newMonsterMenu.FadeCallBack = (r) =>
		{
			if (r == NewMonsterMenu.ActionBack.START)
			{
				_collider.gameObject.SetActive(false);
				_base.gameObject.SetActive(false);
				_info.gameObject.SetActive(false);
				_common.gameObject.SetActive(false);
				if (_bingoBoxSSA != null)
				{
					_bingoBoxSSA.SSRoot.AnimationStop();
					Destroy(_bingoBoxSSA.gameObject);
					_bingoBoxSSA = null;
				}
			}
			else if (r == NewMonsterMenu.ActionBack.END)
			{
				_collider.gameObject.SetActive(true);
				_base.gameObject.SetActive(true);
				_info.gameObject.SetActive(true);
				_common.gameObject.SetActive(true);
			}
		};

		/// <summary>入力コライダーから罫線が被らないように，コライダーを少し大きめに作る</summary>
		if (_collider != null)
		{
			BoxCollider bc = _collider.GetComponent<BoxCollider>();
			// The collider is made 1.5 times the UI size in each direction; for example, a 640 by
			// 1136 UI gives a 960 by 1704 collider, so it covers the screen edges.
			bc.size = new Vector3(Director.UIWidth*1.5f, Director.UIHeight*1.5f, 1.0f);
		}

		/// <summary>「MainCamera」or「Main Camera」が見つからない場合はメインフィールドでは生成しない</summary>
		_isFindMainCamera = true;
		// Tries both common camera names before deciding that this screen must supply its own
		// camera.
		GameObject wMainCam = GameObject.Find("MainCamera");
		if (wMainCam == null)
		{
			wMainCam = GameObject.Find("Main Camera");
			if (wMainCam == null)
			{
				_isFindMainCamera = false;
			}
		}

		/// <summary>任意色・不透明度の設定があれば反映する</summary>
		MaskColor = _maskColor;

		// setState("Idle") only queues the state. smLoader is pushed last so that it runs first,
		// and smBranch pushes smIdle once the loader pulls.
		setState("Idle");
		State.Push(smBranch);
		State.Push(smLoader);
	}

	/// <summary>
	/// base.Update runs first, then the cache advances, the countdown label refreshes, and the
	/// shared event-bingo flag is cleared once the event has expired.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		_cache.Update();
		eventTimeUpdate();
		// 終了時刻後になっていたらイベントビンゴを無効にします。
		if(gv.Instance.IsEventBingo && !isEventEnabled()){
			gv.Instance.IsEventBingo = false;
		}
	}

	/// <summary>
	/// Recomputes the remaining-time label every frame while event info exists, formatting it into
	/// the bingoInfo_raid001 text.
	/// </summary>
	private void eventTimeUpdate()
	{
		if (_currentEvent != null)
		{
			UILabel wLabel = _timeLimitFrame.Find("Label").GetComponent<UILabel>();
			String wLeftTime = Localized.LeftFromNow(_currentEvent.LastTime);
			wLabel.text = String.Format(Localized.Text("bingoInfo_raid001"), wLeftTime);
		}
	}

	#endregion

	#region public methods

	/// <summary>
	/// リストを再読み込みします。
	/// </summary>
	public void reloadBingoList()
	{
		// Ignored unless the screen is idle. Clearing _bingoLoad makes smReload wait until
		// onGetBingoList has filled the lists again.
		if (IsIdle)
		{
			_bingoLoad = false;
			Pluto.Network.RequestHelper.getBingoList(this);
			setState("Reload");
			State.Pull();
		}
	}

	#endregion

	#region Exec States

	/// <summary>
	/// Only records the request. nowState does not change until smBranch calls updateState, so
	/// prevState holds the state that was running when the request was made.
	/// </summary>
	public void setState(string state)
	{
		prevState = nowState;
		nextState = state;
	}

	/// <summary>
	/// Example: from Current, onClickActivate sets prev to Current and next to Activate. Cancelling
	/// the dialog then calls returnState, which requests Current again.
	/// </summary>
	public void returnState()
	{
		setState(prevState);
	}
	
	public bool isState(string state)
	{
		return (state == nowState);
	}

	public bool isPrevState(string state)
	{
		return (state == prevState);
	}

	public bool isNextState(string state)
	{
		return (state == nextState);
	}
	
	/// <summary>
	/// "None" marks that no switch is pending; it is written back after each switch so that
	/// smBranch pushes a state only once.
	/// </summary>
	private void updateState()
	{
		if (! isNextState("None"))
		{
			nowState = nextState;
			nextState = "None";
		}
	}

	/// <summary>
	/// Runs whenever no pushed state is above it, and clears _isEnableClick each time. When
	/// nextState is "None" or unknown, nothing is pushed and it keeps yielding.
	/// </summary>
	protected virtual StateStack.Result smBranch()
	{
		_isEnableClick = false;

		StateStack.Result wResult = StateStack.Result.Yield;

		switch (nextState)
		{
		case "Idle":
			updateState();
			State.Push(smIdle);
			break;
		case "Open":
			updateState();
			State.Push(smOpen);
			break;
		case "Current":
			updateState();
			State.Push(smCurrent);
			break;
		case "Change":
			updateState();
			State.Push(smChange);
			break;
		case "Reload":
			updateState();
			State.Push(smReload);
			break;
		case "Activate":
			updateState();
			State.Push(smActivate);
			break;
		case "LogList":
			updateState();
			State.Push(smLogList);
			break;
		case "Log":
			updateState();
			State.Push(smLog);
			break;
		case "Close":
			updateState();
			State.Push(smClose);
			break;
		case "Achievement":
			updateState();
			State.Push(smAchievement);
			break;
		case "Bingo":
			updateState();
			State.Push(smBingo);
			break;
		case "Complete":
			updateState();
			State.Push(smComplete);
			break;
		case "TutorialStart":
			updateState();
			State.Push(smTutorialStart);
			break;
		case "TutorialAchieve":
			updateState();
			State.Push(smTutorialAchieve);
			break;
		}
		return wResult;
	}

	/// <summary>
	/// リソース読み込み
	/// </summary>
	private StateStack.Result smLoader()
	{
		// Waits for IsConnected. Phase 0 sends the requests, phase 1 starts the asset load, and
		// phase 2 waits for IsEndLoad and chooses the card to show.
		StateStack.Result wResult = StateStack.Result.Yield;

		if (! IsConnected)
		{
			return wResult;
		}
		switch (State.Phase)
		{
		case 0:
			if (_isLoadEnd)
			{
				State.Pull();
			}
			else
			{
			/// <summary>ビンゴリクエスト</summary>
				if (! _bingoLoad)
				{
					Pluto.Network.RequestHelper.getBingoList(this);
				}
				// The event info answer sets _currentEvent, which decides whether an event card is
				// still valid.
				Pluto.Network.RequestHelper.getEventInfo(this, gv.EventType.BingoOpen);
				// 初取得情報もリセットする
				Pluto.Network.RequestHelper.getMonsterListAndResetFirstFlag(this);
				State.Phase++;
			}
			break;
		case 1:
			string[] wArrAssetBundles = new string[]{
				"ui_bingo"
			};

			LoadingActivate(0.0f, true);
			List<GameData.AssetInfo> aiList = Director.GameData.CollectAssetInfoWithStrings(wArrAssetBundles);
			// On failure the phase is reset to 0 before the connection-error state is pushed, so
			// the loader starts over and requests everything again after the error.
			_cache.RequestAssetBundle(aiList, ResourceCache.LoadTypes.All,  ResourceCache.Dependencies.No, (r) =>
			{
				if (r)
				{
					LoadingDeactivate();
					_isLoadEnd = true;
					GameHelper.Log("<color=yellow>*** debug *** Bingo Resource load success.</color>");
				}
				else
				{
					State.Phase = 0;
					SetServerError(Pluto.Network.ErrorCode.Error_AssetBundle_Load_Failed);
					State.Push(StateConnectionError);
				}
			});
			// The phase advances without waiting for the callback; phase 2 does the waiting.
			State.Phase++;
			break;
		case 2:
			if (IsEndLoad)
			{
				// With no normal cards, _currentBingo stays null, and Open then refuses to open
				// the card.
				if(_normalBingoList.Count > 0){
					// A saved Event selection whose event has expired is dropped to None, so the
					// default branch below shows the normal card.
					if (gv.Instance.My.SelectBingoType == gv.BingoType.Event && !isEventEnabled())
					{
						gv.Instance.My.SelectBingoType = gv.BingoType.None;
					}
					CurrentBingoType = gv.Instance.My.SelectBingoType;
					switch (CurrentBingoType)
					{
						case gv.BingoType.Normal:
							_currentBingo = _normalBingo;
							// Any condition in Clear state schedules the achievement sequence,
							// which smOpen starts through _isAchievement.
							for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
							{
								if (_currentBingo.ConditionStatus[wIdx] == gv.BingoStatus.Clear)
								{
									_isAchievement = true;
								}
							}
							break;
						case gv.BingoType.Event:
							_currentBingo = _eventBingo;
							for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
							{
								if (_currentBingo.ConditionStatus[wIdx] == gv.BingoStatus.Clear)
								{
									_isAchievement = true;
								}
							}
							break;
						// None or unknown selection falls back to the normal card; in this branch
						// _isAchievement is not set.
						default:
							CurrentBingoType = gv.BingoType.Normal;
							_currentBingo = _normalBingo;
							break;
					}
				}
				else
				{
					_currentBingo = null;
				}
				State.Pull();
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	/// アイドル状態
	/// </summary>
	private StateStack.Result smIdle()
	{
		// Waits for Open; only re-enables clicks, since smBranch cleared them.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			_isEnableClick = true;
			break;
		}
		return wResult;
	}

	/// <summary>
	/// ビンゴカードを開く
	/// </summary>
	private StateStack.Result smOpen()
	{
		// Phase 0 takes the collider and requests a fresh list (Open cleared _bingoLoad). Phase 1
		// waits for the list, builds the logs and the card, plays the enter tweens, and picks
		// tutorial, achievement or plain display.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			/// <summary>EventPage にいる場合，プレハブが生成された順で,MainFiled に表示されてしまうので,Layer を変更する</summary>
			gameObject.layer = LayerMask.NameToLayer("UI");
			_collider.gameObject.SetActive(true);
			if (!_bingoLoad)
			{
				Pluto.Network.RequestHelper.getBingoList(this);
			}
			State.Phase++;
			break;
		case 1:
			if (_bingoLoad)
			{
				_base.gameObject.SetActive(true);
				_info.gameObject.SetActive(true);
				_common.gameObject.SetActive(true);
				// Logs are rebuilt before the card so that the list matches the current normal
				// card.
				createBingoLogs();
				switch (CurrentBingoType)
				{
					case gv.BingoType.Normal:
						setupBingoNormal();
						break;
					case gv.BingoType.Event:
						setupBingoEvent();
						break;
					default:
						setupBingoNormal();
						break;
				}
				tweenAnimation(0);
				// During the start tutorial, buttons and the dialog's No collider are disabled, so
				// the activate flow can only go forward.
				if (Director.GameData.IsTutorialBingoStart)
				{
					_tutorial.gameObject.SetActive(true);
					setButtonCollider(false);
					_dialog.gameObject.transform.Find("Base/No").GetComponent<BoxCollider>().enabled = false;
					setState("TutorialStart");
				}
				else
				{
					if (_isAchievement)
					{
						setupAchievement();
						setState("Achievement");
					}
					else
					{
						// Newly delivered cards are marked as read both in memory and in the local
						// Database table, and the new-event-bingo flag is cleared.
						if (_newBingoList.Count > 0)
						{
							foreach (Bingo wBingo in _newBingoList)
							{
								wBingo.IsNew = false;
								Database.Instance.replace(
									wBingo.TableName,
									wBingo.serialize().ToArray(),
									null
								);
							}
							gv.Instance.IsNewEventBingo = false;
						}
						setState("Current");
						// selectedSquare(1) is called only when the displayed type is the type the
						// player has selected.
						if(CurrentBingoType == UniqueComponent<gv>.Instance.My.SelectBingoType){
							selectedSquare(1);
						}
					}
				}
				State.Pull();
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	/// 現在のビンゴカードの表示状態
	/// </summary>
	private StateStack.Result smCurrent()
	{
		// Phase 0 waits for the enter tweens and then either switches the tutorial into close-only
		// mode or re-enables the buttons. Phase 1 holds the input state and watches for event
		// expiry.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (isEndAnimation())
			{
				if (_isTutorialActivate)
				{
					_isTutorialActivate = false;
					_isTutorialClose = true;
					_closeArrow.gameObject.SetActive(true);
					_closeBtn.GetComponent<UIButton>().isEnabled = true;
					// Refreshes the button tints so that the close button, now enabled, is no
					// longer grey.
					updateButtonColor();
				}
				else
				{
					setButtonCollider(true);
				}
				State.Phase++;
			}
			break;
		case 1:
			/// <summary>入力状態へ</summary>
			_isEnableClick = true;

			/// <summary>Event Bingo をカード上にだけ出しておく状態で、 EventBingoの期限が切れた時に通常ビンゴに戻すための処理</summary>
			if (CurrentBingoType == gv.BingoType.Event && !isEventEnabled())
			{
				Director.SoundManager.Play(_seButtonCancel, 1.0f, 1.0f);
				tweenAnimation(1);
				setState("Change");
				State.Pull();
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	/// 交換
	/// </summary>
	private StateStack.Result smChange()
	{
		// Waits for the leave tweens, flips the card type, rebuilds the card and plays the enter
		// tweens. A None type is treated like Normal and flips to Event.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (isEndAnimation())
			{
				switch (CurrentBingoType)
				{
				case gv.BingoType.Normal:
					CurrentBingoType = gv.BingoType.Event;
					setupBingoEvent();
					break;
				case gv.BingoType.Event:
					CurrentBingoType = gv.BingoType.Normal;
					setupBingoNormal();
					break;
				default:
					CurrentBingoType = gv.BingoType.Event;
					setupBingoEvent();
					break;
				}

				tweenAnimation(0);
				setState("Current");
				selectedSquare(1);
				State.Pull();
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	/// Waits for onGetBingoList after reloadBingoList. For a type other than Normal or Event,
	/// _currentBingo is left as it was before the scan.
	/// </summary>
	private StateStack.Result smReload()
	{
		StateStack.Result wResult = StateStack.Result.Yield;

		if (_bingoLoad)
		{
			switch (CurrentBingoType)
			{
			case gv.BingoType.Normal:
				_currentBingo = _normalBingo;
				break;
			case gv.BingoType.Event:
				_currentBingo = _eventBingo;
				break;
			}
			for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
			{
				if (_currentBingo.ConditionStatus[wIdx] == gv.BingoStatus.Clear)
				{
					_isAchievement = true;
				}
			}
			setState("Idle");
			State.Pull();
		}
		return wResult;
	}
	
	/// <summary>
	/// 決定
	/// </summary>
	private StateStack.Result smActivate()
	{
		// Phase 0 asks for confirmation, phase 1 reads the answer, phase 2 waits for the overlay
		// fade, and phase 3 sends selectBingo and waits for the reply and the refreshed list.
		// Phase 1000 handles retries after a server error.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			State.Phase++;
			_dialog.YesBtnLabel = "UI_OK";
			_dialog.NoBtnLabel = "UI_CANCEL";
			if (UniqueComponent<gv>.Instance.My.SelectBingoType != gv.BingoType.None)
			{
				// The dialog key depends on whether any card type is already selected, choosing
				// between changing and starting a card.
				PushStateDialog("BingoCardChange", true);
			}
			else
			{
				PushStateDialog("BingoCardStart", true);
			}
			break;
		case 1:
			// A result other than Yes or No leaves the state in phase 1 and polls again next
			// frame.
			switch (_dialog.Result)
			{
			case DialogCommon.Results.Yes:
				List<UITweener> wTweens = new List<UITweener>();
				wTweens.AddRange(_inactive.GetComponents<TweenAlpha>());
				// Only group-1 alpha tweens on the overlay are restarted; phase 2 waits until
				// every alpha tween there has disabled itself.
				List<UITweener> wAlpha = wTweens.FindAll((item) => { return (item.tweenGroup == 1); });
				foreach (UITweener wTween in wAlpha)
				{
					wTween.enabled = true;
					wTween.ResetToBeginning();
				}
				State.Phase += 1;
				break;
			case DialogCommon.Results.No:
				returnState();
				State.Pull();
				break;
			}
			break;
		case 2:
			bool wPlay = true;
			TweenAlpha[] wInactives = _inactive.GetComponents<TweenAlpha>();
			foreach (TweenAlpha wInactive in wInactives)
			{
				if (wInactive.enabled)
				{
					wPlay = false;
					break;
				}
			}
			if (wPlay)
			{
				_selectDone = false;
				// onSelectBingo sets _selectDone and also clears _bingoLoad while requesting the
				// list again, so phase 3 needs both flags.
				Pluto.Network.RequestHelper.selectBingo(this, CurrentBingoType);
				State.Phase += 1;
			}
			break;
		case 3:
			if (_selectDone && _bingoLoad)
			{
				LoadingDeactivate();
				_inactive.gameObject.SetActive(false);
				switch (CurrentBingoType)
				{
				case gv.BingoType.Normal:
					_currentBingo = _normalBingo;
					break;
				case gv.BingoType.Event:
					_currentBingo = _eventBingo;
					break;
				}
				for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
				{
					if (_currentBingo.ConditionStatus[wIdx] == gv.BingoStatus.Clear)
					{
						_isAchievement = true;
					}
				}
				if (_isAchievement)
				{
					setupAchievement();
					setState("Achievement");
					State.Pull();
				}
				else
				{
					setState("Current");
					selectedSquare(1);
					State.Pull();
				}
			}
			else if(_serverError != Pluto.Network.ErrorCode.Error_None)
			{
				// The failing phase number is saved in State.Count so that a retry resumes the
				// same wait. Phase 1000 runs after the connection-error state has been pulled.
				State.Count = State.Phase;
				State.Phase = 1000;
				LoadingDeactivate();
				State.Push(StateConnectionError);
			}
			else
			{
				// While neither the reply nor an error has arrived, the loading overlay is kept
				// up.
				LoadingActivate(0.0f, true);
			}
			break;
		case 1000:
			if (! _dialog.gameObject.activeSelf)
			{
				// Warning and Retry clear the error and resend selectBingo; None keeps waiting,
				// and other dealings move the phase on.
				switch (GetErrorDealing(ServerError))
				{
				case Pluto.Network.ErrorDealings.None:
					break;
				case Pluto.Network.ErrorDealings.Warning:
				case Pluto.Network.ErrorDealings.Retry:
					ClearServerError();
					LoadingActivate(0.0f, true);
					Pluto.Network.RequestHelper.selectBingo(this, CurrentBingoType);
					State.Phase = State.Count;
					break;
				default:
					State.Phase += 1;
					break;
				}
			}
			break;
		}

		return wResult;
	}
	
	/// <summary>
	/// ビンゴ履歴一覧
	/// </summary>
	private StateStack.Result smLogList()
	{
		// Phase 0 waits for the leave tweens, shows the list and plays the enter tweens; phase 1
		// waits for those; phase 2 takes input. Phase 100 is set by onClickReturn.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (isEndAnimation())
			{
				setupBingoLogList();
				tweenAnimation(0);
				State.Phase += 1;
			}
			break;
		case 1:
			if (isEndAnimation())
			{
				State.Phase += 1;
			}
			break;
		case 2:
			/// <summary>入力状態へ</summary>
			_isEnableClick = true;
			break;
		/// <summary>戻るが選択された</summary>
		case 100:
			if (isEndAnimation())
			{
				// If the list is still visible, the return goes back to the card of the current
				// type; otherwise the list is shown again.
				if (_logList.gameObject.activeSelf)
				{
					switch (CurrentBingoType)
					{
						case gv.BingoType.Normal:
							setupBingoNormal();
							break;
						case gv.BingoType.Event:
							setupBingoEvent();
							break;
						default:
							setupBingoNormal();
							break;
					}
				}
				else
				{
					setupBingoLogList();
				}
				tweenAnimation(0);
				setState("Current");
				selectedSquare(1);
				State.Pull();
			}
			break;
		}

		return wResult;
	}
	
	/// <summary>
	/// ビンゴ履歴
	/// </summary>
	private StateStack.Result smLog()
	{
		// Same phase layout as smLogList, but it shows the past normal card at _selectCardIdx.
		// Returning from phase 100 goes back to the log list instead of the card.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (isEndAnimation())
			{
				setupBingoLog(_selectCardIdx);
				tweenAnimation(0);
				State.Phase += 1;
			}
			break;
		case 1:
			if (isEndAnimation())
			{
				State.Phase += 1;
			}
			break;
		case 2:
			/// <summary>入力状態へ</summary>
			_isEnableClick = true;
			break;
		/// <summary>戻るが選択された</summary>
		case 100:
			if (isEndAnimation())
			{
				setState("LogList");
				State.Pull();
			}
			break;
		}
		return wResult;
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	private StateStack.Result smClose()
	{
		// After the leave tweens finish, all card parts are hidden and the listener is notified.
		// The screen returns to Idle, where Open can start it again.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (isEndAnimation())
			{
				_base.gameObject.SetActive(false);
				_info.gameObject.SetActive(false);
				_common.gameObject.SetActive(false);
				_inactive.gameObject.SetActive(false);
				_logList.gameObject.SetActive(false);
				_collider.gameObject.SetActive(false);
				if (_signalObject != null)
				{
					_signalObject.SendMessage("OnDelClick", gameObject);
				}
				_enabled = false;
				setState("Idle");
				State.Pull();
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	///　達成
	/// </summary>
	private StateStack.Result smAchievement()
	{
		// Phase 0 reports the achievement with changeBingoFlag and moves numbers to the Drops
		// layer. Phases 1 and 2 play each Clear condition 0.7 seconds apart; phase 10 waits for
		// the square tweens and moves on to smBingo.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (isEndAnimation())
			{
				Pluto.Network.RequestHelper.changeBingoFlag(this, _currentBingo.BingoId);
				_numberCamera.gameObject.SetActive(true);
				setupNumberLayer("Drops");
				selectedSquare(0);
				State.Phase++;
			}
			break;
		case 1:
			// playAchievement turns the condition Complete, so each pass finds the next one.
			// Example: with conditions 3 and 8 Clear, 3 plays, a 0.7 s pause follows, then 8
			// plays, another pause follows, and the next scan moves to phase 10.
			for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
			{
				if (_currentBingo.ConditionStatus[wIdx] == gv.BingoStatus.Clear)
				{
					playAchievement(wIdx);
					State.Phase++;
					_delayTime = 0.7f;
					return wResult;
				}
			}
			State.Phase = 10;
			break;
		case 2:
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = 0.0f;
				State.Phase--;
			}
			break;
		case 10:
			for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
			{
				Transform wSquare = _cardGrid.Find(String.Format("Square{0}", (wIdx + 1)));
				Transform wAchievement = wSquare.Find("Achievement");
				TweenScale wTweenScale = wAchievement.GetComponent<TweenScale>();
				// Phase 10 stays here until every square's achievement scale tween has stopped.
				if (wTweenScale.enabled) /// <summary>演出完了せずにここに来てしまっている</summary>
				{
					return wResult;
				}
			}
			// Clears both reward lists so that smBingo only collects rewards earned in this pass.
			_rewardIconList.Clear();
			_rewardMonsterList.Clear();
			setState("Bingo");
			_conditionClear.gameObject.SetActive(true);
			GameObject.DestroyImmediate(_clearSEF.gameObject, true);
			_clearSEF = null;
			State.Pull();
			break;
		}
		return wResult;
	}
	
	/// <summary>
	/// ビンゴ
	/// </summary>
	private StateStack.Result smBingo()
	{
		// Phases 0 and 1 play every Clear line reward below CompleteIdx 0.6 seconds apart. Phases
		// 10 to 12 wait for the square tweens and one second, then show new monsters or the reward
		// dialog; phase 20 waits for the dialog to close. With no line earned, it goes straight to
		// smComplete.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			for (int wIdx = 0; wIdx < Bingo.CompleteIdx; wIdx++) /// <summary>Completeは特別に演出するため除外</summary>
			{
				if (_currentBingo.RewardStatus[wIdx] == gv.BingoStatus.Clear)
				{
					playBingo(wIdx);
					State.Phase++;
					_delayTime = 0.6f;
					return wResult;
				}
			}
			// This one-second value is used by phase 11. When no line was earned it is carried
			// into smComplete, whose phase 100 then waits that second.
			_delayTime = 1.0f;
			if (_rewardIconList.Count > 0)
			{
				State.Phase = 10;
			}
			else
			{
				setState("Complete");
				State.Pull();
			}
			break;
		case 1:
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = 0.0f;
				State.Phase = 0;
			}
			break;
		case 10:
			for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
			{
				Transform wSquare = _cardGrid.Find(String.Format("Square{0}", (wIdx + 1)));
				// The square scale tweens end in onFinishedBingo, which removes the line
				// highlight.
				TweenScale wTweenScale = wSquare.GetComponent<TweenScale>();
				if (wTweenScale.enabled) /// <summary>演出完了せずにここに来てしまっている</summary>
				{
					return wResult;
				}
			}
			State.Phase += 1;
			break;
		case 11:
			_delayTime -= Director.DeltaTime;
			if (_delayTime > 0.0f)
			{
				break;
			}
			_delayTime = 0.0f;
			State.Phase += 1;
			break;
		case 12:
			if (_rewardMonsterList.Count > 0)
			{
				State.Phase++;
				// The local camera is used only when the scene has no main camera of its own, and
				// the menu callback switches it off again.
				if (!_isFindMainCamera)
				{
					_mainCamera.gameObject.SetActive(true);
				}
				_newMonsterMenu.NewMonster = _rewardMonsterList;
				_newMonsterMenu.ApplyAction(() =>
				                            {
					rewardDialog.Open(_rewardIconList);
					_mainCamera.gameObject.SetActive(false);
					// The menu callback sets the phase from outside; until then, phase 13 waits
					// doing nothing.
					State.Phase = 20;
				},
				                            true);
			}
			else
			{
				rewardDialog.Open(_rewardIconList);
				State.Phase = 20;
			}
			break;
		case 13:
			break;
		case 20:
			if (! _rewardDialog.gameObject.activeSelf)
			{
				setState("Complete");
				State.Pull();
			}
			break;
		}

		return wResult;
	}

	/// <summary>
	/// 完了
	/// </summary>
	private StateStack.Result smComplete()
	{
		// Phase 0 checks whether the complete reward is Clear; phase 1 plays it after one second
		// and opens either the box effect or the reward dialog; phase 20 waits for the server and
		// moves to the next unfinished card; phase 100 and 101 handle the case with no complete
		// reward.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			if (_currentBingo.RewardStatus[Bingo.CompleteIdx] == gv.BingoStatus.Clear)
			{
				_delayTime = 1.0f;
				// Light and panel effects start at once; the completion itself follows after the
				// one-second delay in phase 1.
				Director.SoundManager.Play(_seBingoLine, 0.8f, 1.0f);
				playSSA(BingoSefId.CompleteLight, gameObject.transform);
				if (CurrentBingoType == gv.BingoType.Event)
				{
					playSSA(BingoSefId.CompletePanelEvent, gameObject.transform);
				}
				else
				{
					playSSA(BingoSefId.CompletePanelNormal, gameObject.transform);
				}
				State.Phase += 1;
			}
			else
			{
				State.Phase = 100;
			}
			break;
		case 1:
			_delayTime -= Director.DeltaTime;
			if (_delayTime > 0.0f)
			{
				break;
			}
			_delayTime = 0.0f;
			playComplete();
			// playComplete has just refilled _rewardMonsterList with the complete reward's
			// monster, if that monster is new.
			if (_rewardMonsterList.Count > 0)
			{
				_bingoBoxSSA = playSSA(BingoSefId.CompleteFont, gameObject.transform);
				State.Phase = 10;
			}
			else
			{
				rewardDialog.OpenComplete(_currentBingo, _complete.Find("RewardIcon").gameObject);
				State.Phase = 20;
			}
			break;
		case 10:
			// The new-monster menu opens once the box effect's frame number has passed 29.
			if (_bingoBoxSSA.SSRoot.FrameNoNow > 29)
			{
				State.Phase ++;
				if (!_isFindMainCamera)
				{
					_mainCamera.gameObject.SetActive(true);
				}
				_newMonsterMenu.NewMonster = _rewardMonsterList;
				_newMonsterMenu.ApplyAction(() =>
				                            {
					_rewardMonsterList.Clear();
					rewardDialog.onClickClose();
					_mainCamera.gameObject.SetActive(false);
					State.Phase = 20;
				},
				                            true);
			}
			break;
		case 11:
			break;
		case 20:
			if (!_rewardDialog.gameObject.activeSelf)
			{
				// _achieveDone comes from the changeBingoFlag reply requested in smAchievement, so
				// the next card is chosen only after the server has answered.
				if (_achieveDone)
				{
					LoadingDeactivate();
					List<Bingo> wList = _normalBingoList;
					Bingo wBingo = _normalBingo;
					if (CurrentBingoType == gv.BingoType.Event)
					{
						wList = _eventBingoList;
						wBingo = _eventBingo;
					}
					Bingo wFirstBingo = null;
					/// <summary>
					/// 完了(GetItem)状態じゃない最初のビンゴカードを検索し、あればそちらを表示する
					/// </summary>
					foreach (Bingo wBingoUnit in wList)
					{
						// Picks the first card in list order that is not Complete and is not the
						// card just finished. For example, with cards A (Complete), B (just
						// finished) and C, the card picked is C.
						if ((wBingoUnit.RewardStatus[Bingo.CompleteIdx] != gv.BingoStatus.Complete)
						    && (wBingo.Id != wBingoUnit.Id))
						{
							wFirstBingo = wBingoUnit;
							break;
						}
					}
					if (wFirstBingo != null)
					{
						tweenAnimation(1);
						if (CurrentBingoType == gv.BingoType.Event)
						{
							_eventBingo = wFirstBingo;
						}
						else
						{
							// addBingoLogs adds the log entry for _normalBingo, so it must run
							// before _normalBingo is replaced.
							addBingoLogs();
							_normalBingo = wFirstBingo;
						}
						State.Phase ++;
					}
					else
					{
						State.Phase = 100;
					}
				}
				else if(_serverError != Pluto.Network.ErrorCode.Error_None)
				{
					State.Count = State.Phase;
					State.Phase = 1000;
					State.Push(StateConnectionError);
				}
				else
				{
					LoadingActivate(0.0f, true);
				}
			}
			break;
		case 21:
			if (isEndAnimation())
			{
				// Resetting the selection makes setupInactive show the start overlay on the new
				// card.
				UniqueComponent<gv>.Instance.My.SelectBingoType = gv.BingoType.None;
				switch (CurrentBingoType)
				{
					case gv.BingoType.Normal:
						setupBingoNormal();
						break;
					default:
						setupBingoEvent();
						break;
				}
				// Numbers go back to the UI layer after the Drops layer used during the effects.
				setupNumberLayer("UI");
				tweenAnimation(0);
				setState("Current");
				State.Pull();
			}
			break;
		/// <summary>戻るが選択された</summary>
		case 100:
			// With no complete reward played, this waits out whatever remains of _delayTime.
			_delayTime -= Director.DeltaTime;
			if (_delayTime > 0.0f)
			{
				break;
			}
			_delayTime = 0.0f;
			State.Phase += 1;
			break;
		case 101:
			if (! _rewardDialog.gameObject.activeSelf)
			{
				if (_achieveDone)
				{
					LoadingDeactivate();
					_bingoBoxSSA = null;
					if (Director.GameData.IsTutorialBingoAchieve)
					{ /// <summary>最初のチュートリアルの最中にこの条件に入った場合には persist チュートリアルには飛ばさず、達成を含めて一つ進める</summary>
						// Goes to the achievement tutorial unless the start tutorial's activation
						// is still in progress while the general tutorial flag is set.
						if (!_isTutorialActivate || !Director.GameData.IsTutorial)
						{
							setState("TutorialAchieve");
						}
						else
						{
							setState("Current");
						}
					}
					else
					{
						setState("Current");
					}
					setupNumberLayer("UI");
					State.Pull();
				}
				else if(_serverError != Pluto.Network.ErrorCode.Error_None)
				{
					State.Count = State.Phase;
					State.Phase = 1000;
					LoadingDeactivate();
					State.Push(StateConnectionError);
				}
				else
				{
					LoadingActivate(0.0f, true);
				}
			}
			break;
		case 1000:
			if (! _dialog.gameObject.activeSelf)
			{
				switch (GetErrorDealing(ServerError))
				{
				case Pluto.Network.ErrorDealings.None:
					break;
				case Pluto.Network.ErrorDealings.Warning:
				case Pluto.Network.ErrorDealings.Retry:
					ClearServerError();
					LoadingActivate(0.0f, true);
					// A retry resends the same changeBingoFlag and resumes the phase saved in
					// State.Count.
					Pluto.Network.RequestHelper.changeBingoFlag(this, _currentBingo.BingoId);
					State.Phase = State.Count;
					break;
				default:
					State.Phase += 1;
					break;
				}
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	/// TutorialStart
	/// </summary>
	private StateStack.Result smTutorialStart()
	{
		// Phase 0 shows the navi message. Phase 1 points at the activate button and waits for
		// onClickActivate to advance it. Phases 2 and 3 confirm, phase 4 sends selectBingo and
		// tutorial step 102 after the fade, and phase 5 waits for both replies and the list.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			State.Phase++;
			// Needs a "Scene" object with a NaviDialog child and a Mask under it; the layers are
			// forced to UI so that they render with the card.
			GameObject wSceneObj = GameObject.Find("Scene");
			_naviDialog = wSceneObj.transform.Find("NaviDialog").GetComponent<NaviDialog>();
			_naviDialog.gameObject.layer = LayerMask.NameToLayer("UI");
			_naviMask = _naviDialog.gameObject.transform.Find("Mask").gameObject;
			_naviMask.layer = LayerMask.NameToLayer("UI");
			List<NaviMessageBox.Page> wPages =  new List<NaviMessageBox.Page>();
			wPages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialBingoStart01", "UI_OK", "UI_CANCEL"));
			PushStateNaviMessage(wPages);
			break;
		case 1:
			// Phase 1 runs every frame, so these layers are reapplied until the player presses
			// activate.
			_naviDialog.gameObject.layer = LayerMask.NameToLayer("UI");
			_naviMask.layer = LayerMask.NameToLayer("UI");
			/// <summary>説明用の手のひらアイコンを動かす</summary>
			_activateArrow.gameObject.SetActive(true);
			_activateBtn.GetComponent<BoxCollider>().enabled = true;
			/// <summary>入力状態へ</summary>
			_isEnableClick = true;

			// Setting this flag makes onClickActivate increment the phase instead of requesting
			// smActivate.
			_isTutorialActivate = true;
			break;
		case 2:
			State.Phase++;
			_dialog.YesBtnLabel = "UI_OK";
			_dialog.NoBtnLabel = "UI_CANCEL";
			_activateArrow.gameObject.SetActive(false);
			_yesArrow.gameObject.SetActive(true);
			if (UniqueComponent<gv>.Instance.My.SelectBingoType != gv.BingoType.None)
			{
				PushStateDialog("BingoCardChange", true);
			}
			else
			{
				PushStateDialog("BingoCardStart", true);
			}
			break;
		case 3:
			switch (_dialog.Result)
			{
			case DialogCommon.Results.Yes:
				_yesArrow.gameObject.SetActive(false);
				_isEnableClick = false;
				List<UITweener> wTweens = new List<UITweener>();
				wTweens.AddRange(_inactive.GetComponents<TweenAlpha>());
				List<UITweener> wAlpha = wTweens.FindAll((item) => { return (item.tweenGroup == 1); });
				foreach (UITweener wTween in wAlpha)
				{
					wTween.enabled = true;
					wTween.ResetToBeginning();
				}
				State.Phase += 1;
				break;
			case DialogCommon.Results.No:
				// Cancelling returns to phase 1, where the arrow is hidden and the player must
				// press activate again.
				State.Phase = 1;
				break;
			}
			break;
		case 4:
			bool wPlay = true;
			TweenAlpha[] wInactives = _inactive.GetComponents<TweenAlpha>();
			foreach (TweenAlpha wInactive in wInactives)
			{
				if (wInactive.enabled)
				{
					wPlay = false;
					break;
				}
			}
			if (wPlay)
			{
				_selectDone = false;
				Pluto.Network.RequestHelper.selectBingo(this, CurrentBingoType);
				_tutorialDone = false;
				// Old errors are cleared before the two requests so that phase 5 reacts only to
				// failures of these requests.
				ClearServerError(true);
				Pluto.Network.RequestHelper.tutorial(this, 102L);
				State.Phase += 1;
			}
			break;
		case 5:
			if (_tutorialDone && _selectDone && _bingoLoad)
			{
				LoadingDeactivate();
				_inactive.gameObject.SetActive(false);
				switch (CurrentBingoType)
				{
				case gv.BingoType.Normal:
					_currentBingo = _normalBingo;
					break;
				case gv.BingoType.Event:
					_currentBingo = _eventBingo;
					break;
				}
				for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
				{
					if (_currentBingo.ConditionStatus[wIdx] == gv.BingoStatus.Clear)
					{
						_isAchievement = true;
					}
				}
				if (_isAchievement)
				{
					setupAchievement();
					setState("Achievement");
					State.Pull();
				}
				else
				{
					setState("Current");
					selectedSquare(1);
					State.Pull();
				}
			}
			else if(_serverError != Pluto.Network.ErrorCode.Error_None)
			{
				State.Count = State.Phase;
				State.Phase = 1000;
				LoadingDeactivate();
				State.Push(StateConnectionError);
			}
			break;
		case 1000:
			if (! _dialog.gameObject.activeSelf)
			{
				switch (GetErrorDealing(ServerError))
				{
				case Pluto.Network.ErrorDealings.None:
					break;
				case Pluto.Network.ErrorDealings.Warning:
				case Pluto.Network.ErrorDealings.Retry:
					ClearServerError();
					LoadingActivate(0.0f, true);
					// Only the request that has not yet succeeded is resent, so a finished
					// selectBingo or tutorial step is not repeated.
					if (! _selectDone)
					{
						Pluto.Network.RequestHelper.selectBingo(this, CurrentBingoType);
					}
					if (! _tutorialDone)
					{
						Pluto.Network.RequestHelper.tutorial(this, 102L);
					}
					State.Phase = State.Count;
					break;
				default:
					State.Phase += 1;
					break;
				}
			}
			break;
		}
		return wResult;
	}

	/// <summary>
	/// TutorialAchieve
	/// </summary>
	private StateStack.Result smTutorialAchieve()
	{
		// Shows the achievement navi message, then reports tutorial step 104, waits for the reply
		// and returns to Current; phase 1000 resends on a retryable error.
		StateStack.Result wResult = StateStack.Result.Yield;

		switch (State.Phase)
		{
		case 0:
			State.Phase++;
			GameObject wSceneObj = GameObject.Find("Scene");
			_naviDialog = wSceneObj.transform.Find("NaviDialog").GetComponent<NaviDialog>();
			_naviDialog.gameObject.layer = LayerMask.NameToLayer("UI");
			_naviMask = _naviDialog.gameObject.transform.Find("Mask").gameObject;
			_naviMask.layer = LayerMask.NameToLayer("UI");
			List<NaviMessageBox.Page> wPages =  new List<NaviMessageBox.Page>();
			wPages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialBingo", "UI_OK", "UI_CANCEL"));
			PushStateNaviMessage(wPages);
			break;
		case 1:
			_tutorialDone = false;
			_naviDialog.gameObject.layer = LayerMask.NameToLayer("UI");
			_naviMask.layer = LayerMask.NameToLayer("UI");
			ClearServerError(true);
			Pluto.Network.RequestHelper.tutorial(this, 104L);
			State.Phase += 1;
			break;
		case 2:
			if (_tutorialDone)
			{
				LoadingDeactivate();
				State.Phase += 1;
			}
			else if(_serverError != Pluto.Network.ErrorCode.Error_None)
			{
				State.Count = State.Phase;
				State.Phase = 1000;
				State.Push(StateConnectionError);
			}
			break;
		case 3:
			setState("Current");
			State.Pull();
			break;
		case 1000:
			if (! _dialog.gameObject.activeSelf)
			{
				switch (GetErrorDealing(ServerError))
				{
				case Pluto.Network.ErrorDealings.None:
					break;
				case Pluto.Network.ErrorDealings.Warning:
				case Pluto.Network.ErrorDealings.Retry:
					ClearServerError();
					LoadingActivate(0.0f, true);
					Pluto.Network.RequestHelper.tutorial(this, 104L);
					State.Phase = State.Count;
					break;
				default:
					State.Phase += 1;
					break;
				}
			}
			break;
		}
		return wResult;
	}

	#endregion

	#region SE/SEF

	/// <summary>
	/// Each value indexes both sefNames and sefLayers, so all three lists must keep the same order
	/// and length.
	/// </summary>
	enum BingoSefId
	{
		AchieveFont = 0,
		AchievePanelNormal,
		AchievePanelEvent,
		BingoFont,
		BingoLight,
		BingoPanelNormal,
		BingoPanelEvent,
		BingoLightSla,
		BingoPanelSlaNormal,
		BingoPanelSlaEvent,
		CompleteFont,
		CompleteLight,
		CompletePanelNormal,
		CompletePanelEvent,
	}

	/// <summary>
	/// Resource names looked up in _cache by playSSA and playClearSEF; they must exist in the
	/// loaded bundle, or playSSA returns null.
	/// </summary>
	string[] sefNames = {
		"SEF_bingo_mission_font",
		"SEF_bingo_mission_panel_nor",
		"SEF_bingo_mission_panel_eve",
		"SEF_bingo_line_font",
		"SEF_bingo_line_light_wid",
		"SEF_bingo_line_panel_width_nor",
		"SEF_bingo_line_panel_width_eve",
		"SEF_bingo_line_light_sla",
		"SEF_bingo_line_panel_slanting_nor",
		"SEF_bingo_line_panel_slanting_eve",
		"SEF_bingo_box",
		"SEF_bingo_complete_light",
		"SEF_bingo_complete_panel_nor",
		"SEF_bingo_complete_panel_eve",
	};

	/// <summary>
	/// Layer names given to each effect; only the three light effects use "Goods".
	/// </summary>
	string[] sefLayers = {
		"Field",
		"Field",
		"Field",
		"Field",
		"Goods",
		"Field",
		"Field",
		"Goods",
		"Field",
		"Field",
		"Field",
		"Goods",
		"Field",
		"Field",
	};

	/// <summary>isAchievement</summary>
	private bool _isAchievement = false;

	/// <summary>selectCardIdx</summary>
	private int _selectCardIdx = 0;
	#endregion

	#region Open

	/// <summary>
	/// Returns false when input is locked or there is no current card. Clearing _bingoLoad forces
	/// smOpen to fetch a fresh list before showing anything.
	/// </summary>
	public bool Open()
	{
		if (!_isEnableClick)
		{
			return false;
		}
		if(_currentBingo == null)
		{
			return false;
		}
		_enabled = true;
		_bingoLoad = false;
		_isEnableClick = false;

		setState("Open");
		State.Pull();
		return true;
	}

	#endregion

	#region BingoCard

	/// <summary>
	/// Only tweens on active objects are restarted. Group 0 is played when a view appears, and
	/// group 1 before a view is replaced or closed.
	/// </summary>
	private void tweenAnimation(int animNo)
	{
		List<UITweener> wTweens = _tweens.FindAll((item) => { return (item.tweenGroup == animNo); });
		foreach (UITweener wTween in wTweens)
		{
			if (wTween.gameObject.activeSelf)
			{
				wTween.enabled = true;
				wTween.ResetToBeginning();
			}
		}
	}

	/// <summary>
	/// Tweens on inactive objects are ignored, so hidden panels never block a transition. An
	/// enabled tween on a visible panel counts as still running.
	/// </summary>
	private bool isEndAnimation()
	{
		bool wResult = true;
		foreach (UITweener wTween in _tweens)
		{
			if (wTween.gameObject.activeSelf && wTween.enabled)
			{
				wResult = false;
				break;
			}
		}

		return wResult;
	}

	/// <summary>
	/// _currentBingo is set first because the grid, title, rewards and condition text all read it.
	/// _conditionNumber must point into the visible frame before setupConditionInfo writes to it.
	/// </summary>
	private void setupBingoNormal()
	{
		_currentBingo = _normalBingo;
		_base.gameObject.SetActive(true);
		_info.gameObject.SetActive(true);
		_logList.gameObject.SetActive(false);
		UISprite wSprite = _cardBg.GetComponent<UISprite>();
		wSprite.spriteName = "bg_normal9";
		_condition.GetComponent<UISprite>().spriteName = wSprite.spriteName;
		_cardNormalTitle.gameObject.SetActive(true);
		_cardEventTitle.gameObject.SetActive(false);
		_conditionNormalFrame.gameObject.SetActive(true);
		_conditionEventFrame.gameObject.SetActive(false);
		_conditionNumber = _conditionNormalFrame.Find("Number");
		setupButtonNormal();
		setupBingoGrid(_normalSquarePrefab);
		setupBingoTitle();
		createBingoRewards();
		selectedSquare(0);
		setupConditionInfo(0);
		setupInactive();
	}

	/// <summary>
	/// Mirror of setupBingoNormal for the event card, using the event sprite, title, frame, buttons
	/// and square prefab.
	/// </summary>
	private void setupBingoEvent()
	{
		_currentBingo = _eventBingo;
		_base.gameObject.SetActive(true);
		_info.gameObject.SetActive(true);
		_logList.gameObject.SetActive(false);
		UISprite wSprite = _cardBg.GetComponent<UISprite>();
		wSprite.spriteName = "bg_event9";
		_condition.GetComponent<UISprite>().spriteName = wSprite.spriteName;
		_cardNormalTitle.gameObject.SetActive(false);
		_cardEventTitle.gameObject.SetActive(true);
		_conditionNormalFrame.gameObject.SetActive(false);
		_conditionEventFrame.gameObject.SetActive(true);
		_conditionNumber = _conditionEventFrame.Find("Number");
		setupButtonEvent();
		setupBingoGrid(_eventSquarePrefab);
		setupBingoTitle();
		createBingoRewards();
		selectedSquare(0);
		setupConditionInfo(0);
		setupInactive();
	}

	/// <summary>
	/// The change button is enabled only when a normal card exists to switch to. The event view
	/// hides the log button and shows the time limit.
	/// </summary>
	private void setupButtonEvent()
	{
		_closeBtn.gameObject.SetActive(true);
		_changeBtn.gameObject.SetActive(true);
		UISprite wIcon = _changeBtn.Find("Icon").GetComponent<UISprite>();
		wIcon.spriteName = "btn_event_select";
		wIcon.MakePixelPerfect();
		_changeBtn.GetComponent<UIButton>().isEnabled = (_normalBingo != null);
		_logBtn.gameObject.SetActive(false);
		_timeLimitFrame.gameObject.SetActive(true);
		_returnBtn.gameObject.SetActive(false);
		updateButtonColor();
	}

	/// <summary>
	/// 達成時
	/// </summary>
	private void setupAchievement()
	{
		// Clearing the flag here makes the achievement sequence start only once per detection.
		setButtonCollider(false);
		_isAchievement = false;
	}

	/// <summary>
	/// Greys out icons whose buttons are disabled. MarkAsChanged is needed because NGUI would
	/// otherwise keep the old colour until another change.
	/// </summary>
	private void updateButtonColor()
	{
		bool wEnabledChange = _changeBtn.GetComponent<UIButton>().isEnabled;
		UISprite wIconChange = _changeBtn.Find("Icon").GetComponent<UISprite>();
		UISprite wChangeArrowL = _changeBtn.Find("ArrowL").GetComponent<UISprite>();
		UISprite wChangeArrowR = _changeBtn.Find("ArrowR").GetComponent<UISprite>();
		if (wEnabledChange)
		{
			wIconChange.color = Color.white;
			wChangeArrowL.color = Color.white;
			wChangeArrowR.color = Color.white;
		}
		else
		{
			wIconChange.color = Color.grey;
			wChangeArrowL.color = Color.grey;
			wChangeArrowR.color = Color.grey;
		}
		wIconChange.MarkAsChanged();
		wChangeArrowL.MarkAsChanged();
		wChangeArrowR.MarkAsChanged();

		bool wEnabledClose = _closeBtn.GetComponent<UIButton>().isEnabled;
		UISprite wIconClose = _closeBtn.Find("Icon").GetComponent<UISprite>();
		if (wEnabledClose)
		{
			wIconClose.color = Color.white;
		}
		else
		{
			wIconClose.color = Color.grey;
		}
		wIconClose.MarkAsChanged();

		bool wEnabledReturn = _returnBtn.GetComponent<UIButton>().isEnabled;
		UISprite wIconReturn = _returnBtn.Find("Icon").GetComponent<UISprite>();
		if (wEnabledReturn)
		{
			wIconReturn.color = Color.white;
		}
		else
		{
			wIconReturn.color = Color.grey;
		}
		wIconReturn.MarkAsChanged();
	}

	/// <summary>
	/// 条件を達成した際の演出
	/// </summary>
	private void playAchievement(int idx)
	{
		// Acts only on a Clear condition and turns it Complete locally, which is what moves
		// smAchievement on. The clear badge is hidden here and shown again at the end of
		// smAchievement.
		if (_currentBingo.ConditionStatus[idx] == gv.BingoStatus.Clear)
		{
			_currentBingo.ConditionStatus[idx] = gv.BingoStatus.Complete;
			Transform wSquare = _cardGrid.Find(String.Format("Square{0}", (idx + 1)));
			Transform wAchievement = wSquare.Find("Achievement");
			wAchievement.gameObject.SetActive(true);
			Director.SoundManager.Play(_seAchievement, 1.0f, 1.0f);
			playClearSEF();
			if (CurrentBingoType == gv.BingoType.Event)
			{
				playSSA(BingoSefId.AchievePanelEvent, wAchievement);
			}
			else
			{
				playSSA(BingoSefId.AchievePanelNormal, wAchievement);
			}
			setupConditionInfo(idx);
			_conditionClear.gameObject.SetActive(false);
		}
	}

	private void playBingo(int idx)
	{
		for (int wIdx = 0; wIdx < Bingo.LineLength; wIdx++)
		{
			int wPosition = checkLine[idx * Bingo.LineLength + wIdx];
			Transform wSquare = _cardGrid.Find(String.Format("Square{0}", wPosition));
			wSquare.Find("Frame").gameObject.SetActive(true);
			wSquare.Find("Selected").gameObject.SetActive(true);
		}

		// Reward slots are 1-based in the hierarchy, while reward data is 0-based, so data index
		// idx maps to RewardN with N = idx + 1.
		Transform wReward = _reward.Find(String.Format("Reward{0}", (idx + 1)));
		Transform wRoot = wReward.Find("Root");
		Transform wSefRoot = wReward.Find("SefRoot");
		Transform wCheckMark = wRoot.Find("CheckMark");
		wCheckMark.gameObject.SetActive(true);
		TweenScale wScale = wCheckMark.GetComponent<TweenScale>();
		wScale.method = UITweener.Method.BounceIn;
		wScale.enabled = true;
		wScale.ResetToBeginning();
		TweenAlpha wAlpha = wCheckMark.GetComponent<TweenAlpha>();
		wAlpha.enabled = true;
		wAlpha.ResetToBeginning();
		// Marking the reward Complete is what lets smBingo's scan move to the next line.
		_currentBingo.RewardStatus[idx] = gv.BingoStatus.Complete;
		_rewardIconList.Add(wRoot.gameObject);
		// _newMonsterDic holds the model ids of first-time monsters, so only monsters new to the
		// player get the new-monster menu.
		if (_currentBingo.RewardKind[idx] == gv.GiftType.Monster
			    && _newMonsterDic.ContainsKey(_currentBingo.RewardModelId[idx]))/// <summary>ビンゴ報酬に新規登場モンスターがあるかをチェックする</summary>
		{
			Monster wMonster = createRewardMonster(idx);
			_rewardMonsterList.Add(wMonster);
		}
		Director.SoundManager.Play(_seBingoLine, 1.0f, 1.0f);
		/// <summary>配列で[プレフィックス,列挙値]を直接結びつけられたらいいのだが、プリプロセッサがコンパイル前の実装なのでここでは難しい</summary>
		if (idx < Bingo.RewardLength - 3) /// <summary>最後から2つ手前までが横形</summary>
		{
			playSSA(BingoSefId.BingoLight, wSefRoot);
			if (CurrentBingoType == gv.BingoType.Event)
			{
				playSSA(BingoSefId.BingoPanelEvent, wSefRoot);
			}
			else
			{
				playSSA(BingoSefId.BingoPanelNormal, wSefRoot);
			}
		}
		else
		{
			playSSA(BingoSefId.BingoLightSla, wSefRoot); /// <summary>最後のひとつが斜形</summary>
			if (CurrentBingoType == gv.BingoType.Event)
			{
				playSSA(BingoSefId.BingoPanelSlaEvent, wSefRoot);
			}
			else
			{
				playSSA(BingoSefId.BingoPanelSlaNormal, wSefRoot);
			}
		}
	}

	/// <summary>
	/// ビンゴ報酬の特殊モンスターぽん刺しみ
	/// </summary>
	private Monster createRewardMonster(int idx)
	{
		// Builds a display-only Monster from the reward data, with Rank taken from RewardCount.
		// Element and Rarity are parsed from the single characters at offsets 6 and 9 of the model
		// id; a shorter id or a non-digit there throws.
		Monster wMonster = new Monster();
		wMonster.MonsterId = _currentBingo.RewardId[idx];
		wMonster.Rank = _currentBingo.RewardCount[idx];
		wMonster.Level = _currentBingo.RewardMonsterLevel[idx];
		wMonster.MaxLevel = _currentBingo.RewardMonsterMaxLevel[idx];
		wMonster.MonsterModelId = _currentBingo.RewardModelId[idx];
		wMonster.Element = Int64.Parse(wMonster.MonsterModelId.Substring(6, 1));
		wMonster.Rarity = Int64.Parse(wMonster.MonsterModelId.Substring(9, 1));
		wMonster.Name = Localized.Text(_currentBingo.RewardName[idx]);
		return wMonster;
	}

	/// <summary>
	/// Highlights every square and the complete check mark, and marks the complete reward Complete.
	/// _rewardMonsterList is rebuilt so that it holds at most the complete reward's monster.
	/// </summary>
	private void playComplete()
	{
		for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
		{
			Transform wSquare = _cardGrid.Find(String.Format("Square{0}", (wIdx + 1)));
			wSquare.Find("Frame").gameObject.SetActive(true);
			wSquare.Find("Selected").gameObject.SetActive(true);
		}
		Director.SoundManager.Play(_seBingoComplete, 1.2f, 1.0f);
		Transform wCheckMark = _complete.Find("CheckMark");
		wCheckMark.gameObject.SetActive(true);
		TweenScale wScale = wCheckMark.GetComponent<TweenScale>();
		wScale.method = UITweener.Method.BounceIn;
		wScale.enabled = true;
		wScale.ResetToBeginning();
		TweenAlpha wAlpha = wCheckMark.GetComponent<TweenAlpha>();
		wAlpha.enabled = true;
		wAlpha.ResetToBeginning();
		_currentBingo.RewardStatus[Bingo.CompleteIdx] = gv.BingoStatus.Complete;
		_rewardMonsterList.Clear();
		if (_currentBingo.RewardKind[Bingo.CompleteIdx] == gv.GiftType.Monster
			    && _newMonsterDic.ContainsKey(_currentBingo.RewardModelId[Bingo.CompleteIdx]))/// <summary>ビンゴ報酬に新規登場モンスターがあるかをチェックする</summary>
		{
			Monster wMonster = createRewardMonster(Bingo.CompleteIdx);
			_rewardMonsterList.Add(wMonster);
		}
	}

	/// <summary>
	/// Switches from the card to the log list; the return button is the only way back.
	/// </summary>
	private void setupBingoLogList()
	{
		_base.gameObject.SetActive(false);
		_info.gameObject.SetActive(false);
		_logList.gameObject.SetActive(true);
		_returnBtn.gameObject.SetActive(true);
		_inactive.gameObject.SetActive(false);
	}

	/// <summary>
	/// idx is a position in _normalBingoList, as stored by createBingoLog. This read-only view
	/// hides the change, log and time-limit controls and skips setupInactive, so no activation
	/// overlay appears.
	/// </summary>
	private void setupBingoLog(int idx)
	{
		_currentBingo = _normalBingoList[idx];
		_base.gameObject.SetActive(true);
		_info.gameObject.SetActive(true);
		_logList.gameObject.SetActive(false);
		UISprite wSprite = _cardBg.GetComponent<UISprite>();
		wSprite.spriteName = "bg_normal9";
		_condition.GetComponent<UISprite>().spriteName = wSprite.spriteName;
		_cardNormalTitle.gameObject.SetActive(true);
		_cardEventTitle.gameObject.SetActive(false);
		_conditionNormalFrame.gameObject.SetActive(true);
		_conditionEventFrame.gameObject.SetActive(false);
		_conditionNumber = _conditionNormalFrame.Find("Number");
		_changeBtn.gameObject.SetActive(false);
		_logBtn.gameObject.SetActive(false);
		_timeLimitFrame.gameObject.SetActive(false);
		_returnBtn.gameObject.SetActive(true);
		setupBingoGrid(_normalSquarePrefab);
		setupBingoTitle();
		createBingoRewards();
		selectedSquare(0);
		setupConditionInfo(0);
	}

	/// <summary>
	/// ビンゴカードのグリッドを行毎削除し再作成する
	/// </summary>
	private void setupBingoGrid(GameObject prefab)
	{
		// Squares are created in order, but each is named and labelled with
		// Bingo.ConvertIndex(counter) + 1, so creation order and displayed numbers can differ.
		// UIGrid.Reposition then lays them out in child order.
		foreach (GameObject wObj in _gridObjList)
		{
			GameObject.DestroyImmediate(wObj, true);
		}
		_gridObjList.Clear();

		for (int wIdx = 0; wIdx < Bingo.ConditionLength; wIdx++)
		{
			int wCounter = wIdx + 1;
			GameObject wSquare = NGUITools.AddChild(_cardGrid.gameObject, prefab);
			_gridObjList.Add(wSquare);
			wSquare.SetActive(true);
			int wNumber = Bingo.ConvertIndex(wCounter) + 1;
			wSquare.name = String.Format("Square{0}", wNumber.ToString());
			GameObject wObj = wSquare.transform.Find("Number").gameObject;
			UILabel wLabel = wObj.transform.GetComponent<UILabel>();
			wLabel.text = wNumber.ToString();
			Transform wAchievement =  wSquare.transform.Find("Achievement");
			GameObject wPanel = wAchievement.Find("Panel").gameObject;
			wObj = wPanel.transform.Find("Number").gameObject;

			/// <summary>あらかじめ数値のレイヤーをUIに指定したものをもっているので、sefNames/sefLayers は集合体にしない</summary>
			wPanel.layer = LayerMask.NameToLayer("UI");
			wObj.layer = LayerMask.NameToLayer("UI");
			wLabel = wObj.GetComponent<UILabel>();
			wLabel.text = wNumber.ToString();
			// The status is looked up by displayed number minus one, so the badge follows the
			// number on the square, not its creation position.
			wAchievement.gameObject.SetActive(_currentBingo.ConditionStatus[(wNumber - 1)] == gv.BingoStatus.Complete);
			EventDelegate wDelegate = new EventDelegate(this, "onClickBingoSquare");
			// The square number is bound as the delegate parameter, so onClickBingoSquare and
			// onFinishedBingo receive the displayed number.
			wDelegate.parameters[0].value = wNumber;
			wSquare.transform.GetComponent<UIButton>().onClick.Add(wDelegate);
			TweenScale wScale = wSquare.GetComponent<TweenScale>();
			EventDelegate wTweenDelegate = new EventDelegate(this, "onFinishedBingo");
			wTweenDelegate.parameters[0].value = wNumber;
			wScale.onFinished.Add(wTweenDelegate);

			// During the start tutorial, squares cannot be tapped.
			if (Director.GameData.IsTutorialBingoStart)
			{
				wSquare.GetComponent<BoxCollider>().enabled = false;
			}
		}
		_cardGrid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// ビンゴマス内の数字のレイヤーを変更する
	/// </summary>
	private void setupNumberLayer(String layer)
	{
		// Moves each square's achievement panel and number between layers: smAchievement uses
		// "Drops" during effects, and later phases set "UI" again.
		foreach (GameObject wObj in _gridObjList)
		{
			Transform wAchievement =  wObj.transform.Find("Achievement");
			GameObject wPanel = wAchievement.Find("Panel").gameObject;
			GameObject wNumber = wPanel.transform.Find("Number").gameObject;
			wPanel.layer = LayerMask.NameToLayer(layer);
			wNumber.layer = LayerMask.NameToLayer(layer);
		}
	}

	private void setupBingoTitle()
	{
		UILabel wLabel = _info.transform.FindChild("TitleFrame/Title").GetComponent<UILabel>();
		wLabel.text = Localized.Text(_currentBingo.Name);
	}

	/// <summary>
	/// Old icons are destroyed first, then slots 1 to RewardLength - 1 are rebuilt, followed by the
	/// complete reward in the info panel.
	/// </summary>
	private void createBingoRewards()
	{
		foreach (GameObject wObj in _rewardObjList)
		{
			GameObject.DestroyImmediate(wObj, true);
		}
		_rewardObjList.Clear();

		for (int wIdx = 1; wIdx < Bingo.RewardLength; wIdx++)
		{
			createBingoReward(wIdx);
		}
		setupBingoCompleteReward();
	}

	private void createBingoReward(int idx)
	{
		// Slots outside 1 to RewardLength - 1 are ignored.
		if (idx < 1 || idx >= Bingo.RewardLength)
		{
			return;
		}
		Transform wReward = _reward.Find(String.Format("Reward{0}", idx));
		GameObject wIcon = NGUITools.AddChild(wReward.gameObject, _rewardPrefab);
		_rewardObjList.Add(wIcon);
		wIcon.SetActive(true);
		wIcon.name = "Root";

		gv.GiftType wKind = _currentBingo.RewardKind[idx - 1];
		String wModelID = _currentBingo.RewardModelId[idx - 1];
		String wName = _currentBingo.RewardName[idx - 1];
		Int64 wCount = _currentBingo.RewardCount[idx - 1];
		Int64 wLevel = _currentBingo.RewardMonsterLevel[idx - 1];
		Int64 wMaxLevel = _currentBingo.RewardMonsterMaxLevel[idx - 1];
		gv.BingoStatus wStatus = _currentBingo.RewardStatus[idx - 1];
		Transform wCheckMark = wIcon.transform.Find("CheckMark");
		Transform wItemCount = wIcon.transform.Find("ItemCount");
		Transform wMonsterLevel = wIcon.transform.Find("MonsterLevel");
		Transform wMonsterLevelMax = wIcon.transform.Find("MonsterLevelMax");
		UILabel wRewardName = wIcon.transform.Find("RewardName").GetComponent<UILabel>();
		wItemCount.gameObject.SetActive(false);
		wMonsterLevel.gameObject.SetActive(false);
		wMonsterLevelMax.gameObject.SetActive(false);
		switch (wKind)
		{
		case gv.GiftType.Friendship:
		case gv.GiftType.Item:
			wItemCount.gameObject.SetActive(true);
			changeItemIcon(wModelID, wIcon);
			wItemCount.GetComponent<UILabel>().text = wCount.ToString();
			Transform wX = wItemCount.Find("x");
			Vector3 wPos = wX.localPosition;
			// The x glyph is shifted 16 units left per digit; a count of 120 places it at x = -48.
			wPos.x = wCount.ToString().Length * -16.0f;
			wX.localPosition = wPos;
			break;
		case gv.GiftType.Monster:
			changeMonsterIcon(wModelID, wIcon);
			// A monster at its max level shows the max marker instead of a level number. Kinds
			// other than Item, Friendship and Monster show only the name and the check mark.
			if (wLevel == wMaxLevel)
			{
				wMonsterLevelMax.gameObject.SetActive(true);
			}
			else
			{
				wMonsterLevel.gameObject.SetActive(true);
				NguiSimpleNumber wLevelNumber = wMonsterLevel.Find("Lv").GetComponent<NguiSimpleNumber>();
				wLevelNumber.Value = (int)wLevel;
			}
			break;
		}
		wRewardName.text = Localized.Text(wName);
		wCheckMark.gameObject.SetActive(wStatus == gv.BingoStatus.Complete);
	}

	private void setupBingoCompleteReward()
	{
		// The complete reward sits in the info panel rather than the reward grid, at data index
		// Bingo.CompleteIdx.
		int wIdx = Bingo.CompleteIdx;
		gv.GiftType wKind = _currentBingo.RewardKind[wIdx];
		String wName = _currentBingo.RewardName[wIdx];
		String wModelID = _currentBingo.RewardModelId[wIdx];
		Int64 wCount = _currentBingo.RewardCount[wIdx];
		Int64 wLevel = _currentBingo.RewardMonsterLevel[wIdx];
		Int64 wMaxLevel = _currentBingo.RewardMonsterMaxLevel[wIdx];
		gv.BingoStatus wStatus = _currentBingo.RewardStatus[wIdx];
		GameObject wObj = _complete.Find("RewardIcon").gameObject;
		UILabel wLabel = _complete.Find("RewardName").GetComponent<UILabel>();
		UILabel wCountLabel = _complete.Find("RewardCount").GetComponent<UILabel>();
		Transform wCheckMark = _complete.FindChild("CheckMark");
		wLabel.text = Localized.Text(wName);
		switch (wKind)
		{
		case gv.GiftType.Friendship:
		case gv.GiftType.Item:
			changeItemIcon(wModelID, wObj);
			wCountLabel.text = String.Format(" x {0}", wCount.ToString());
			break;
		case gv.GiftType.Monster:
			changeMonsterIcon(wModelID, wObj);
			if (wLevel == wMaxLevel)
			{
				// Max-level monsters show the localized RD_37 text wrapped in an NGUI yellow
				// colour tag.
				wCountLabel.text = String.Format("[ffff00]{0}[-]", Localized.Text("RD_37"));
			}
			else
			{
				wCountLabel.text = String.Format("Lv.{0}", wLevel.ToString());
			}
			break;
		default:
			wCountLabel.text = String.Empty;
			break;
		}
		wCheckMark.gameObject.SetActive(wStatus == gv.BingoStatus.Complete);
	}

	/// <summary>
	/// The atlas is swapped only when one is found for the model id; with no atlas at all, the
	/// sprite name is left unchanged.
	/// </summary>
	private void changeMonsterIcon(String modelID, GameObject icon)
	{
		UISprite wSprite = icon.GetComponent<UISprite>();
		GameObject wAtlasObj = GameHelper.GetMonsetrIconAtlas(modelID);
		if (wAtlasObj != null)
		{
			wSprite.atlas = wAtlasObj.GetComponent<UIAtlas>();
		}
		if (wSprite.atlas != null)
		{
			wSprite.spriteName = GameHelper.GenerateMonsterIconName(modelID, true);
		}
	}

	private void changeItemIcon(String modelID, GameObject icon)
	{
		UISprite wSprite = icon.GetComponent<UISprite>();
		GameObject wAtlasObj = GameHelper.GetItemIconAtlas(modelID);
		if (wAtlasObj != null)
		{
			wSprite.atlas = wAtlasObj.GetComponent<UIAtlas>();
		}
		if (wSprite.atlas != null)
		{
			wSprite.spriteName = GameHelper.GenerateItemIconName(modelID, true);
		}
	}

	private void setupConditionInfo(int idx)
	{
		// Out-of-range indices leave the info panel unchanged. The clear badge shows for any
		// status other than None, which covers both Clear and Complete.
		if (idx >= 0 && idx < Bingo.ConditionLength)
		{
			_conditionNumber.GetComponent<UILabel>().text = (idx + 1).ToString();
			_conditionClear.gameObject.SetActive(_currentBingo.ConditionStatus[idx] != gv.BingoStatus.None);
			_conditionDescription.GetComponent<UILabel>().text = Localized.Text(_currentBingo.ConditionText[idx]);
			// Progress appears only for conditions after the first that have a positive target;
			// count 3 with target 5 shows "3/5".
			if (idx > 0 && _currentBingo.ConditionTarget[idx] > 0)
			{
				_conditionTargetCount.GetComponent<UILabel>().text = String.Format(
					"{0}/{1}",
					_currentBingo.ConditionCount[idx].ToString(),
					_currentBingo.ConditionTarget[idx].ToString());
			}
			else
			{
				_conditionTargetCount.GetComponent<UILabel>().text = String.Empty;
			}
		}
	}

	private void setupInactive()
	{
		// The button text is BI_11 while the first condition is not yet Complete, and BI_12 once
		// it is.
		bool wIsStart = (_currentBingo.ConditionStatus[0] != gv.BingoStatus.Complete);
		Logger.info("<color=cyan>setupInactive():_currentBingo:" + _currentBingo.BingoId + "</color>");
		/// <summary>達成して開始する場合はカードを表示するのみで開始しないように</summary>
		UILocalize wLabel = _activateBtn.Find("Label").GetComponent<UILocalize>();
		wLabel.key = (wIsStart) ? "BI_11" : "BI_12";
		wLabel.value = Localized.Text(wLabel.key);
		UILocalize wLabelShadow = _activateBtn.Find("Label/Shadow").GetComponent<UILocalize>();
		wLabelShadow.key = wLabel.key;
		wLabelShadow.value = Localized.Text(wLabelShadow.key);
		// The overlay, and with it the activate button, appears only when the shown type is not
		// the type the player has selected.
		_inactive.gameObject.SetActive(CurrentBingoType != UniqueComponent<gv>.Instance.My.SelectBingoType);
	}
	
	private void createBingoLogs()
	{
		// Lists normal cards whose numeric Id is below the current normal card's; with current Id
		// "5", cards "1" to "4" appear. With no current card, every normal card is listed. Ids
		// must parse as Int64.
		_logList.gameObject.SetActive(true);
		foreach (GameObject wObj in _logObjList)
		{
			GameObject.DestroyImmediate(wObj, true);
		}
		_logObjList.Clear();
		for (int wIdx = 0; wIdx < _normalBingoList.Count; wIdx++)
		{
			Bingo wBingo = _normalBingoList[wIdx];
			if (_normalBingo != null && Int64.Parse(wBingo.Id) >= Int64.Parse(_normalBingo.Id))
			{
				continue;
			}
			createBingoLog(wIdx, wBingo.Name);
		}
		_logGrid.GetComponent<UIGrid>().Reposition();
		UIScrollView wScrollView = _logList.Find("ScrollView").GetComponent<UIScrollView>();
		wScrollView.enabled = (_logObjList.Count > 4);
		_logList.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// idx is the card's position in _normalBingoList, bound as the click parameter for
	/// onClickBingoLog.
	/// </summary>
	private void createBingoLog(int idx, String bingoName)
	{
		GameObject wLog = NGUITools.AddChild(_logGrid.gameObject, _logPrefab);
		wLog.name = String.Format("BingoLog{0}", idx + 1);
		_logObjList.Add(wLog);
		wLog.SetActive(true);
		UILabel wLabel = wLog.transform.Find("Name").GetComponent<UILabel>();
		wLabel.text = Localized.Text(bingoName);
		EventDelegate wDelegate = new EventDelegate(this, "onClickBingoLog");
		wDelegate.parameters[0].value = idx;
		wLog.transform.GetComponent<UIButton>().onClick.Add(wDelegate);
	}

	/// <summary>
	/// Appends only the entry matching the current _normalBingo, which is the card just completed,
	/// and enables the log button.
	/// </summary>
	private void addBingoLogs()
	{
		_logList.gameObject.SetActive(true);
		for (int wIdx = 0; wIdx < _normalBingoList.Count; wIdx++)
		{
			Bingo wBingo = _normalBingoList[wIdx];
			if (wBingo.Id == _normalBingo.Id)
			{
				createBingoLog(wIdx, wBingo.Name);
			}
		}
		_logGrid.GetComponent<UIGrid>().Reposition();
		UIScrollView wScrollView = _logList.Find("ScrollView").GetComponent<UIScrollView>();
		wScrollView.enabled = (_logObjList.Count > 4);
		_logBtn.GetComponent<UIButton>().isEnabled = true;
		_logList.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the enum value to a name and a layer through the two parallel arrays.
	/// </summary>
	private OneShotSSA playSSA(BingoSefId sefId, Transform parent)
	{
		return playSSA(sefNames[(int)sefId], sefLayers[(int)sefId], parent);
	}

	private OneShotSSA playSSA(string sefName, string sefLayer, Transform parent)
	{
		// Returns null when the prefab is not in the cache or the factory fails. Otherwise the
		// effect is placed at the parent's origin with the parent's scale.
		OneShotSSA oneShot = null;
		GameObject wPrefab = _cache.GetResource(sefName, typeof(GameObject)) as GameObject;
		if (wPrefab != null)
		{
			oneShot = OneShotSSA.Factory(wPrefab);
			if (oneShot != null)
			{
				oneShot.transform.parent = parent;
				oneShot.gameObject.layer = LayerMask.NameToLayer(sefLayer);
				oneShot.transform.localScale = parent.localScale;
				oneShot.transform.localRotation = Quaternion.identity;
				oneShot.transform.localPosition = Vector3.zero;
				Script_SpriteStudio_DrawManagerView wSSView = oneShot.SSView;
				wSSView.OffsetDrawQueue = 5000; /// <summary>パネルの0番よりも後ろを指定</summary>
				/// <summary>再生のみのAnimationのため時点で終了する</summary>
				oneShot.ExitCallback = () =>
				{
					return false;
				};
			}
		}
		return oneShot;
	}

	/// <summary>
	/// 達成専用のSEFを実行する処理
	/// </summary>
	private void playClearSEF()
	{
		// The first call creates the effect, which starts playing by itself; later calls replay
		// label "a01" on the same instance.
		if (_clearSEF == null)
		{
			string wName = sefNames[(int)BingoSefId.AchieveFont];
			GameObject wPrefab = _cache.GetResource(wName, typeof(GameObject)) as GameObject;
			/// <summary>
			/// AutoActivate は無いが，Prefab生成で自動的に「a01」が再生される
			/// </summary>
			_clearSEF = SojournSSA.Factory(wPrefab);
			_clearSEF.PlayTimes = 1;
			_clearSEF.Layer = LayerMask.NameToLayer("UI");
			_clearSEF.transform.parent = _conditionClearSEF;
			_clearSEF.transform.localScale = Vector3.one;
			_clearSEF.transform.localRotation = Quaternion.identity;
			_clearSEF.transform.localPosition = Vector3.zero;
			_clearSEF.SSView.OffsetDrawQueue = 5000; /// <summary>パネルの0番よりも後ろを指定</summary>
		}
		else
		{
			_clearSEF.PlayWithLabel("a01", "a01");
		}
	}
	#endregion

	#region Other Method

	/// <summary>
	/// 期限が切れていたらfalseを返す
	/// </summary>
	/// <returns><c>true</c> if this instance is event enabled; otherwise, <c>false</c>.</returns>
	public bool isEventEnabled()
	{
		// Returns false when no event info exists. Otherwise both the local time and the stored
		// server time must be strictly before LastTime.
		if (_currentEvent != null)
		{
			DateTime uniNow = NxDateTime.TaipeiNow();
			// The string round-trip drops fractional seconds: at 11:59:59.6 against LastTime
			// 12:00:00 the gap is 1 s, so the event is valid, while at 12:00:00.4 the gap is 0 and
			// it is not.
			string str = uniNow.ToString("yyyy-MM-dd HH:mm:ss");
			DateTime nowTime = DateTime.Parse(str);
			TimeSpan t1 = _currentEvent.LastTime - nowTime;
			TimeSpan t0 = _currentEvent.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;

			if (t1.TotalSeconds > 0.0f && t0.TotalSeconds > 0.0f)
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region OnClick CallBak

	/// <summary>
	/// The only click allowed in tutorial close mode, and it ends that mode.
	/// </summary>
	public void onClickClose()
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialActivate)
		{
			return;
		}
		Director.SoundManager.Play(_seButtonCancel, 1.0f, 1.0f);
		tweenAnimation(1);
		setState("Close");
		_closeArrow.gameObject.SetActive(false);
		_isTutorialClose = false;
		State.Pull();
	}

	public void onClickReturn()
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialActivate)
		{
			return;
		}
		if (_isTutorialClose)
		{
			return;
		}
		Director.SoundManager.Play(_seButtonCancel, 1.0f, 1.0f);
		tweenAnimation(1);
		// Sets the phase of whichever state is running; smLogList and smLog treat phase 100 as the
		// return request.
		State.Phase = 100;
	}

	public void onClickChange()
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialActivate)
		{
			return;
		}
		if (_isTutorialClose)
		{
			return;
		}
		// The leave tweens play first; smChange waits for them before swapping the card.
		Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);
		tweenAnimation(1);
		setState("Change");
		State.Pull();
	}

	public void onClickLog()
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialActivate)
		{
			return;
		}
		if (_isTutorialClose)
		{
			return;
		}
		Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);
		tweenAnimation(1);
		setState("LogList");
		State.Pull();
	}
	
	public void onClickBingoLog(int idx)
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialActivate)
		{
			return;
		}
		if (_isTutorialClose)
		{
			return;
		}
		Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);
		// The index is stored before the state change, because smLog reads it only after the leave
		// tweens finish.
		_selectCardIdx = idx;
		tweenAnimation(1);
		setState("Log");
		State.Pull();
	}

	public void onClickBingoSquare(int number)
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialActivate)
		{
			return;
		}
		if (_isTutorialClose)
		{
			return;
		}
		Director.SoundManager.Play(_seButtonSelect, 1.0f, 1.0f);
		selectedSquare(number);
	}

	public void onClickActivate(int number)
	{
		if (!_isEnableClick)
		{
			return;
		}
		if (_isTutorialClose)
		{
			return;
		}
		if (CurrentBingoType == gv.BingoType.Event && !isEventEnabled())
		{
			return;
		}
		Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);
		if (_isTutorialActivate)
		{
			State.Phase ++;
		}
		else
		{
			setState("Activate");
			State.Pull();
		}
	}
	#endregion

	#region OnTween Callback

	public void onFinishedAchievement()
	{
	}

	public void onFinishedBingo(int number)
	{
		// Called when a square's scale tween ends, undoing the frame and highlight that playBingo
		// and playComplete switched on.
		Transform wSquare = _cardGrid.Find(String.Format("Square{0}", number.ToString()));
		wSquare.Find("Frame").gameObject.SetActive(false);
		wSquare.Find("Selected").gameObject.SetActive(false);
	}

	#endregion

	#region Pluto.Network Callback

	public void onGetBingoList(List<Bingo> result)
	{
		// Rebuilds all lists from scratch. The current card of each type is the first one in
		// server order whose complete reward is not Complete. _bingoLoad is set last so that
		// polling states see finished lists.
		_normalBingoList.Clear();
		_eventBingoList.Clear();
		_newBingoList.Clear();
		_normalBingo = null;
		_eventBingo = null;
		foreach (Bingo wBingo in result)
		{
			if (wBingo.IsNew)
			{
				_newBingoList.Add(wBingo);
			}
			switch (wBingo.Type)
			{
			case gv.BingoType.Normal:
				_normalBingoList.Add(wBingo);
				if (_normalBingo == null
					    && wBingo.RewardStatus[Pluto.Model.Bingo.CompleteIdx] != gv.BingoStatus.Complete)
				{
					_normalBingo = wBingo;
				}
				break;
			case gv.BingoType.Event:
				_eventBingoList.Add(wBingo);
				if (wBingo.IsNew)/// <summary>未読イベントがある場合はビンゴを読んだ状態で行うため，全体には反映しない</summary>
				{
					// Any new event card sets the shared new-event flag, which smOpen clears once
					// the cards are marked as read.
					UniqueComponent<gv>.Instance.IsNewEventBingo = true;
				}
				if (_eventBingo == null
					    && wBingo.RewardStatus[Pluto.Model.Bingo.CompleteIdx] != gv.BingoStatus.Complete)
				{
					_eventBingo = wBingo;
				}
				break;
			}
		}
		_bingoLoad = true;
	}

	public void onGetMonsterList(List<Monster> result)
	{
		// Only first-time monsters are kept, keyed by model id; a duplicate keeps the first entry.
		_newMonsterDic.Clear();
		foreach(Monster wMonster in result)
		{
			if (wMonster.IsFirst && !_newMonsterDic.ContainsKey(wMonster.MonsterModelId))
			{
				_newMonsterDic.Add(wMonster.MonsterModelId, wMonster);
			}
		}
		_monsterListLoad = true;
	}

	public void onGetEventInfo(EventInfo result)
	{
		_currentEvent = result;
		// The shared event flag is recomputed as soon as event info arrives, and Update clears it
		// again once the event has expired.
		gv.Instance.IsEventBingo = isEventEnabled();
		_eventLoad = true;
	}
	
	public void onGetEventInfoList(List<EventInfo> result)
	{

	}

	public void onChangeBingoFlag(Pluto.Network.ChangeBingoFlagResponse response)
	{
		// Polled by phases 20 and 101 of smComplete.
		_achieveDone = true;
	}
	
	public void onChangeBingoFlagFailed(int errorCode)
	{
		// The recorded error is what the polling phases check to enter their phase-1000 retry
		// handling.
		SetServerError ((Pluto.Network.ErrorCode)errorCode);
	}
	
	public void onSelectBingo(Pluto.Network.SelectBingoResponse response)
	{
		_selectDone = true;
		_bingoLoad = false;
		// The refetch clears _bingoLoad, so callers wait for both the selection and the new list.
		Pluto.Network.RequestHelper.getBingoList(this);
	}
	
	public void onSelectBingoFailed(int errorCode)
	{
		SetServerError ((Pluto.Network.ErrorCode)errorCode);
	}

	public void onTutorial(Pluto.Network.TutorialResponse response)
	{
		_tutorialDone = true;
	}
	
	public void onTutorialFailed(int errorCode)
	{
		SetServerError ((Pluto.Network.ErrorCode)errorCode);
	}
	#endregion

	#region member variables(Logic)

	/// <summary>prevState</summary>
	private string prevState = null;
	
	/// <summary>nowState</summary>
	private string nowState = null;
	
	/// <summary>nextState</summary>
	private string nextState;

	/// <summary>各ラインのインデックスがチェックリストのどこにあるか</summary>
	private int[] checkLine = {
		13,  2, 23, 15, 21,
		20, 24,  7, 17, 10,
		 4, 19,  1,  6, 14,
		16, 22,  9, 12,  3,
		 5, 18, 11,  8, 25,
		13, 20,  4, 16,  5,
		 2, 24, 19, 22, 18,
		23,  7,  1,  9, 11,
		15, 17,  6, 12,  8,
		21, 10, 14,  3, 25,
		13, 24,  1, 12, 25,
		 5, 22,  1, 17, 21
	};

	/// <summary>_normalBingo</summary>
	private Bingo _normalBingo;

	/// <summary>_eventBingo</summary>
	private Bingo _eventBingo;

	/// <summary>_currentBingo</summary>
	private Bingo _currentBingo;

	/// <summary>bingoLoad</summary>
	private bool _bingoLoad = false;
	/// <summary>monsterListLoad</summary>
	private bool _monsterListLoad = false;

	/// <summary>eventLoad</summary>
	private bool _eventLoad = false;
	
	/// <summary>achieveDone</summary>
	private bool _achieveDone = false;
	/// <summary>selectDone</summary>
	private bool _selectDone = false;

	/// <summary>tutorialDone</summary>
	private bool _tutorialDone = false;

	/// <summary>_bingoList</summary>
	private List<Bingo> _normalBingoList = new List<Bingo>();
	/// <summary>_bingoList</summary>
	private List<Bingo> _eventBingoList = new List<Bingo>();
	/// <summary>_bingoList</summary>
	private List<Bingo> _newBingoList = new List<Bingo>();
	/// <summary>
	/// Model ids of first-time monsters from onGetMonsterList, checked when a line or complete
	/// reward is a monster.
	/// </summary>
	private Dictionary<string, object> _newMonsterDic = new Dictionary<string, object>();

	/// <summary>_maskObj</summary>
	private GameObject _naviMask;

	/// <summary>
	/// Created in Start. Its ApplyAction callbacks set the phase of smBingo and smComplete
	/// directly.
	/// </summary>
	private NewMonsterMenu _newMonsterMenu;

	/// <summary>
	/// Backing value for CurrentBingoType.
	/// </summary>
	private long _currentBingoType;

	/// <summary>
	/// One countdown shared by smAchievement, smBingo and smComplete, so a value left by one state
	/// can delay the next.
	/// </summary>
	private float _delayTime = 0.0f;

	/// <summary>
	/// Null until onGetEventInfo; while null, the timer label is not updated and isEventEnabled
	/// returns false.
	/// </summary>
	private EventInfo _currentEvent;
	#endregion
}
