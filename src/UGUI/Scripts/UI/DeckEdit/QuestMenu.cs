/*
 * Drives the quest selection screen. It fetches stage progress, ranking, event and raid status
 * from the server, loads the area artwork bundles, then lets the player move between a normal-area
 * poster list, a stage list and an event-area poster list before leaving for another scene. The
 * work is split into state methods pushed on the inherited state stack; each is polled with a
 * Phase counter that server callbacks and button handlers advance. Every server request uses one
 * coroutine shape that waits for a listener callback to set a done flag, then reports ServerError.
 * m_rootState is the shared request field: click handlers set it, the visible screen plays its
 * exit when it is no longer NONE, and _StateAllocation turns it into the next screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Pluto.Model;
using Pluto.Network;
using Pluto.Network.DB;

public class QuestMenu : ScenePlutoBase
	, ActionLogListener.IEventListener
	, CheckInfoQuestListener.IEventListener
	, CheckInfoRaidListener.IEventListener
	, GetAssistantListener.IEventListener
	, TutorialListener.IEventListener
	, IGetStageProgressListListener
	, IGetEventInfoListener
	, IGetRaidInfoListener
	, IGetBattleRankingListener
{
	/// <summary>
	/// Poster lists indexed by the same number as thisState: 0 is the normal areas, 1 the stages of
	/// the selected area, 2 the event areas.
	/// </summary>
	public QuestPosterSort[] m_posterSort;
	public QuestRankData m_rankData;
	public QuestAnimationController[] m_buttonAnimator;	///< 遷移時のボタンアニメーター
	public QuestAnimationController[] m_posterRankAnimator;
	public QuestAnimationController m_headerArea;
	public QuestUnderButton m_underButtons;
	public QuestStageAreaData m_stageAreaData;
	/// <summary>
	/// One root object per screen, using the same 0/1/2 index as m_posterSort. Start and
	/// _StateAllocation hide all of them before a screen turns its own back on.
	/// </summary>
	public GameObject[] m_StateAllObject;
	public GameObject[] m_icon_difficult;
	public GameObject m_dontTouchArea;
	public GameObject m_tutorialEventArrow;		// チュートリアルの矢印

	public QuestHomeBtTween m_homeBt;

	/// <summary>
	/// Colliders disabled by _StateSetData when the forced tutorial is at step 1.
	/// </summary>
	public BoxCollider[] m_forcingBtn;
	public GameObject	m_stageBackBt;

	public GameObject	m_tutorialAreaArrow;	// エリア強制チュートリアルの矢印

	/// <summary>
	/// Pending screen request. NONE means no transition; any other value makes the visible screen
	/// play its exit and lets _StateAllocation start the requested one. Its default is NORMAL_AREA,
	/// the first enum member, so the normal list opens unless SetNextView or SetNewOpen chose
	/// otherwise.
	/// </summary>
	private StateType	m_rootState;
	/// <summary>
	/// Which area list the current stage list belongs to; _StateStage, OnClickStageToArea and
	/// SceneMove use it to choose between m_normalUseData and m_eventUseData.
	/// </summary>
	private StateType	m_areaType;
	/// <summary>
	/// The screen actually showing, read by SceneMove to decide which IDs to record in MissionInfo.
	/// </summary>
	private StateType	m_nowState;
	private List<StageProgress>  m_progresResult = new List<StageProgress>();
	// ステージ進捗状況取得結果
	private QuestMenuUseData[]	m_normalUseData;
	/// <summary>
	/// Event-area data, re-sorted by areaPriority in onGetEventInfoList; a non-zero Length sets
	/// buttonData.eventType to 1.
	/// </summary>
	private QuestMenuUseData[]	m_eventUseData;
	private QuestRankData.UseData[] m_rankdata;
	/// <summary>
	/// Difficulty of the stage list. Its int value minus one indexes stageData and forcusStage, so
	/// EASY maps to 0 and HARD to 2.
	/// </summary>
	private DifficultType		m_SelectDifficult = DifficultType.EASY;
	/// <summary>
	/// Scene chosen by SceneMove. Empty means the exit stays inside this menu; "HomeMenu" is loaded
	/// by the screen states themselves and any other name by _StateAllocation.
	/// </summary>
	private string				NextScene = string.Empty;
	public	enum MODE{
		FadeIn,
		MainLoop,
		FadeOut,
	}
	public	enum StateType{
		NORMAL_AREA,
		STAGE,
		EVENT_AREA,
		QUESTMENU_END,
		EVENT_TUTORIAL,
		FORCING_TUTORIAL,
		NONE,
	}

	public	enum	DifficultType
	{
		EASY = 1,
		NORMAL,
		HARD,
		NONE,
	}

	/// <summary>
	/// Everything one area needs. stageData and forcusStage are indexed by difficulty minus one,
	/// stageData[d] holds that difficulty's stages in StageId order, forcusStage[d] is the poster
	/// index to focus, setDifficult is the difficulty the area reopens with, and bundleLoad tracks
	/// its artwork loader while loading.
	/// </summary>
	public struct QuestMenuUseData 
	{
		public QuestAreaData.UseData	areaData;
		public QuestStageData.UseData[][]	stageData;
		public int[] forcusStage;
		public DifficultType setDifficult;
		public QuestBundleLoad bundleLoad;
	};
	
	
	/// <summary>
	/// Indexes into m_normalUseData and m_eventUseData of the selected area.
	/// </summary>
	private int m_SelectAreaNo;		/// 選択エリアNo
	private int m_SelectEventNo;
	/// <summary>
	/// Set when the server reports a newly opened area or stage. It adds the ui_questmenu bundle,
	/// triggers _StateNewOpen and keeps the touch blocker on until that animation ends.
	/// </summary>
	private bool m_NewOpen;
	/// <summary>
	/// True only when a RaidOpen event exists and the player level reaches OpenLevelRaid; it gates
	/// the raid check-in request and the move to RaidMenu.
	/// </summary>
	private bool m_RaidOpen;
	/// <summary>
	/// Index of the screen running now (0 normal, 1 stage, 2 event); _StateNewOpen and
	/// OnClickSelectArea read it to address the right poster list.
	/// </summary>
	private int thisState;
	
	/// <summary>
	/// Phase an error wait returns to when the player chooses Retry; it is set together with the
	/// error phase before StateConnectionError is pushed.
	/// </summary>
	private int retryPhase;									// リトライ箇所
	/// <summary>
	/// Forced-tutorial step: 0 off, 1 set by CheckForcingTutorial, 3 after _StateForcingTutorial,
	/// and 4, 5 or 6 pick the action number sent by _StateForcingTutorialEndNextScene.
	/// </summary>
	private int forcingTutorial;							// 強制チュートリアルフラグ
	
	private bool m_headerIn;							///< ヘッダーインフラグ
	/// <summary>
	/// Done flags polled by the request coroutines. Each listener callback sets its flag, failures
	/// included, so the wait ends. _eventDone is shared by three requests, which _StateLoadData
	/// runs one after another so they never overlap.
	/// </summary>
	private bool _stageProgressDone;
	private bool _rankingLoadDone;
	private bool _tutorialDone;
	private bool _eventDone;
	private bool _keepAliveDone;
	
	private UIRoot _uiRoot;
	
	/// <summary>
	/// Values for the bottom buttons: eventType is 1 when event areas exist, raidType runs 0 to 3
	/// from onCheckInfoQuest and the raid-appearance check.
	/// </summary>
	private QuestUnderButton.ButtonData buttonData;
	/// <summary>
	/// Set when any raid in the list is Alive; it is only ever set to true.
	/// </summary>
	private bool raidAppearance;
	
	private string _seButtonCancel = "se_button_cancel";
	private string _seButtonDecide = "se_button_decide";
	private string _seButtonSelect = "se_button_select";

	private string _seOpenEffect = "se_contents_open";
	/// <summary>
	/// Area bundle loaders created in this scene. They are looked up by name so areas sharing one
	/// bundle share one loader, and removed when a load fails.
	/// </summary>
	private List<QuestBundleLoad> areaBundle = new List<QuestBundleLoad>();
	
	/// <summary>
	/// Fits the UI root to the director's height before any state runs and starts with the touch
	/// blocker hidden.
	/// </summary>
	protected override void Awake()
	{
		_uiRoot = transform.GetComponent<UIRoot>();
		m_dontTouchArea.SetActive(false);

		if (_uiRoot != null)
		{
			_uiRoot.fitHeight = true;
			_uiRoot.manualHeight = Director.UIHeight;
		}
	}
	/// 開始
	protected override void Start()
	{
		// Coming from the home menu, the header is hidden at once by swapping in the AnimationHide
		// end animation and then restoring the old one, so later exits animate normally;
		// m_headerIn makes _StateSetData slide it back in.
		if(Director.PrevScene == "HomeMenu")
		{
			string endAnim = m_headerArea._endAnimation;
			m_headerArea._endAnimation = "AnimationHide";
			m_headerArea.EndMainContent();
			m_headerArea._endAnimation = endAnim;
			m_headerIn = true;
		}
		for (int i = 0; i < m_StateAllObject.Length;i++)
		{
			m_StateAllObject[i].SetActive(false);
		}
		// States are pushed in reverse of run order: StateConnect is on top and runs first, then
		// the quest check, asset loading, data loading, sound loading, area setup, the bingo
		// popup, and last _StateAllocation, which stays at the bottom and dispatches screens.
		// _StateSetData reads the arrays _StateLoadData fills, so this order must hold.
		State.Push(this._StateAllocation);
		State.Push(this._StateBingoAchievement);
		State.Push(this._StateSetData);	
		State.Push(this.StateSELoader_);
		State.Push (this.StateBGMLoader_);
		State.Push(_StateLoadData);
		State.Push(this.StateAssetsLoader);
		State.Push(_StateCheckInfoQuest);
		State.Push(this.StateConnect);
		LoadingActivate(0, true);
		AnalyticsManager.LogEvent(AnalyticsManager.SCENE_QUEST_UI, null);
	}
	
	/// より
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Releases the area artwork that _StateSetData stored in the director.
	/// </summary>
	private void OnDestroy ()
	{
		SingletonBase<Director>.Instance.ClearQuestMenuResourceCache();
	}

	/// <summary>
	/// Fills the named child's Dialog with name as its single message argument and opens it, then
	/// sets the child active or inactive per disp.
	/// </summary>
	public void WarningDisp(bool disp, string obj_name, string name)
	{
		var dialog_obj = transform.FindChild(obj_name).gameObject;
		var dialog_trans = dialog_obj.transform.FindChild("Dialog");
		
		if (dialog_trans != null) {
			var dialog_comp = dialog_trans.gameObject.GetComponent<DialogCommon>();
			dialog_comp.SetMessageArgs(new string[1]{name});
			dialog_comp.DialogUpdate();
			dialog_comp.Open();
		}
		
		dialog_obj.SetActive(disp);
	}
	
	/// <summary>
	/// Sends checkInfoQuest, whose response sets buttonData.raidType to 3 or 0. Phase goes 0
	/// (send), 1 (wait), 2 (pull); a failed request jumps to 10 and waits for the error dialog.
	/// </summary>
	private StateStack.Result _StateCheckInfoQuest()
	{
		var result = StateStack.Result.Yield;
		
		switch (_stateStack.Phase)
		{
		case 0:
			// Phase is advanced before the coroutine starts so the callback's increment lands on
			// 2.
			_stateStack.Phase++;
			StartCoroutine(CoroutineCheckInfoQuest(r => {
				if (r == ErrorCode.Error_None) {
					_stateStack.Phase++;
				} else {
					_stateStack.Phase  = 10;
					retryPhase = 0;
					State.Push(StateConnectionError);
				}
			}));
			break;
		case 2:
			_stateStack.Pull();
			break;
		case 10:
			// After the error dialog closes, Retry resends from retryPhase; dealings at or above
			// Warning step past the error phase.
			if (GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = retryPhase;
			}
			else if (GetDialogEnd() == true && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Warning) {
				State.Phase++;
			}
			else if (GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = retryPhase;
			}
			break;
		default:
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Loads server data in order: stage progress (phase 0), ranking (2), event info (4), raid
	/// check-in (6) and raid appearance (8). Each odd phase idles until the callback adds one; a
	/// failure goes to 100 with retryPhase naming the request to resend. Event info must follow
	/// stage progress because onGetEventInfoList edits the arrays built there.
	/// </summary>
	private StateStack.Result _StateLoadData()
	{
		var result = StateStack.Result.Yield;
		switch (_stateStack.Phase)
		{
		case 0:
			StartCoroutine( QuestLoadCoroutine( r=> {
				if(r == ErrorCode.Error_None)
				{
					_stateStack.Phase++;
					
					// Event areas are counted here as built from stage progress, before event info
					// re-sorts them.
					if (m_eventUseData.Length != 0) {
						buttonData.eventType = 1;
					}
					else {
						buttonData.eventType = 0;
					}
				}
				else
				{
					_stateStack.Phase = 100;
					retryPhase = 0;
					State.Push(StateConnectionError);
				}
			
			
			}) );
			_stateStack.Phase++;
			break;

		case 1:
			break;

		case 2:
			StartCoroutine(QuestRankingLoadCoroutine(r => {
				if(r == ErrorCode.Error_None)
				{
					_stateStack.Phase++;
				}
				else
				{
					_stateStack.Phase = 100;
					retryPhase = 2;
					State.Push(StateConnectionError);
				}
			}));
			_stateStack.Phase++;
			break;
		case 3:
			break;

		case 4:
			StartCoroutine(CoroutineGetEventInfo(r => 
				{
					if(r == ErrorCode.Error_None)
					{
						_stateStack.Phase++;
					}
					else
					{
						_stateStack.Phase = 100;
						retryPhase = 4;
						State.Push(StateConnectionError);
					}
				}));
			_stateStack.Phase++;
			break;
		case 5:
			break;

		case 6:
			// Below the raid level, phase 6 + 4 = 10 skips both raid requests, and this call
			// returns Continue rather than the usual Yield.
			if(UniqueComponent<gv>.Instance.My.Level < UniqueComponent<gv>.Instance.Config.OpenLevelRaid)
			{
				_stateStack.Phase += 4;
				// スキップ
				return StateStack.Result.Continue ;
			}
			// With a raid open, 6 goes to 7 and the callback moves it to 8. Otherwise 6 + 3 + 1 =
			// 10, so the appearance check is skipped and raidType keeps the value from
			// onCheckInfoQuest.
			if(m_RaidOpen)
			{
				StartCoroutine(CoroutineServerRaidInfoConnector_(r => {
					if(r == ErrorCode.Error_None)
					{
						_stateStack.Phase++;
					}
					else
					{
						_stateStack.Phase = 100;
						retryPhase = 6;
						State.Push(StateConnectionError);
					}
				}));
			}
			else
			{
				_stateStack.Phase += 3;
			}
			_stateStack.Phase++;
			break;
		case 7:
			break;

		case 8:
			StartCoroutine(CoroutineCheckRaidAppearance(r => {
				if (r == ErrorCode.Error_None) {
					_stateStack.Phase++;
					// raidType becomes 2 when a raid is alive and 1 otherwise, replacing the 3 or
					// 0 set by onCheckInfoQuest.
					if(raidAppearance) {
						buttonData.raidType = 2;
					} else {
						buttonData.raidType = 1;
					}
				} else {
					_stateStack.Phase = 100;
					retryPhase = 8;
					State.Push(StateConnectionError);
				}
			}));
			_stateStack.Phase++;
			break;
		case 9:
			break;

		case 10:
			// 10 jumps to 12, which pulls this state.
			_stateStack.Phase += 2;
			break;
		case 11:
			break;
		
		case 12:
			_stateStack.Pull();
			break;

		case 100:
			// Error wait shared by every request above; retryPhase picks which one is resent.
			if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Retry)
			{
				State.Phase = retryPhase;
			}
			else if(GetDialogEnd() == true && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Warning)
			{
				State.Phase++;
			}
			else if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Warning)
			{
				State.Phase = retryPhase;
			}
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Queues the menu BGM and lets the inherited loader state run; when this state is called again
	/// without Begin, it enqueues the track and pulls itself.
	/// </summary>
	private StateStack.Result StateBGMLoader_()
	{
		
		var result = StateStack.Result.Yield;
		if (State.Begin) {
			
			AddRequestBGM("bgm_mainmenu");
			State.Push(this.StateBGMLoader);
		} else {
			
			var manager = Director.MusicManager;
			manager.Enqueue("bgm_mainmenu", true);
			
			State.Pull();
		}
		
		return result;	
	}

	/// <summary>
	/// Registers the four sound effects used in this class, then hands over to the inherited SE
	/// loader; being called again pulls this state.
	/// </summary>
	private StateStack.Result StateSELoader_()
	{
		
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{		
			
			AddRequestSE(_seButtonCancel);
			AddRequestSE(_seButtonDecide);
			AddRequestSE(_seButtonSelect);
			AddRequestSE(_seOpenEffect);
			State.Push(this.StateSELoader);
		} 
		else 
		{
			State.Pull();
		}
		
		return result;
	}	
	
	/// <summary>
	/// Bottom dispatcher. Each time it becomes current it hides every screen and turns m_rootState
	/// into the next screen state, resetting the request to NONE so the new screen waits for input.
	/// QUESTMENU_END loads NextScene here except HomeMenu, which the screen states already loaded.
	/// </summary>
	private StateStack.Result _StateAllocation()
	{
		var result = StateStack.Result.Yield;
		
		if (State.Begin)
		{
			// Only on the first call, so the loading overlay closes just before the first screen
			// appears.
			LoadingDeactivate();
		}

		for (int i = 0; i < m_StateAllObject.Length;i++)
		{
			m_StateAllObject[i].SetActive(false);
		}
		
		switch(m_rootState)
		{
		case StateType.NORMAL_AREA:
			m_rootState = StateType.NONE;
			_stateStack.Push(_StateNormaArea);
			break;
		case StateType.STAGE:
			m_rootState = StateType.NONE;
			_stateStack.Push(_StateStage);
			break;
		case StateType.EVENT_AREA:
			m_rootState = StateType.NONE;
			_stateStack.Push(_StateEventArea);
			break;		
		case StateType.QUESTMENU_END:
			if(NextScene != "HomeMenu")
			{
				Director.LoadLevel(NextScene, Director.TransitionModes.None);
				PushStateTermination();
			}
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Shows the bingo achievement card before the first screen. Phase 0 waits until the header
	/// tween stops and the card opens, then raises the touch blocker panel depth to 500; phase 1
	/// waits for the card to go idle and sets depth 10000. With no achievement, or in tutorial step
	/// 1, it pulls at once.
	/// </summary>
	private StateStack.Result _StateBingoAchievement()
	{
		
		var heder = m_headerArea.gameObject.transform.Find("HeaderArea");
		var result = StateStack.Result.Yield;
		var card = heder.transform.Find("BingoBtn/BingoCard");
		var bingocard = card.GetComponent<BingoCardCommon>();

		if(forcingTutorial == 1)
		{
			State.Pull();
			return result;
		}
		
		switch (State.Phase) {
		case 0:
			if(bingocard.IsAchievement)
			{
				if(m_headerArea.TweenMoveFlag == false && bingocard.Open() == true)
				{
					m_dontTouchArea.GetComponent<UIPanel>().depth = 500;
					LoadingDeactivate();
					State.Phase++;
				}
			}
			else
			{
				State.Pull();
			}
			
			break;
			
		case 1:
			if(bingocard.IsIdle)
			{
				m_dontTouchArea.GetComponent<UIPanel>().depth = 10000;
				State.Pull();
			}
			break;
		default:
			break;
		}		
		return result;
	}
	
	/// <summary>
	/// Prepares assets and views. Phases 0–1 load normal-area bundles, 2–3 event-area bundles, 4–5
	/// the UI bundle, 6 stores the loaded caches in the director, 7 fills the poster lists and
	/// ranking, and 8 shows header, ranking and bottom buttons.
	/// </summary>
	private StateStack.Result _StateSetData()
	{
		var result = StateStack.Result.Yield;
		
		if (State.Begin)
		{
			//強制チュートリアル判定
			CheckForcingTutorial();
			// The forced tutorial starts on the first normal area at EASY with home and back
			// hidden and m_forcingBtn colliders off; m_normalUseData must have at least one entry
			// here.
			if (forcingTutorial == 1)
			{
				// ホームボタンは消す
				m_homeBt.gameObject.SetActive(false);

				// 戻るボタンも消す
				m_stageBackBt.SetActive(false);

				// チュートリアルエリアの先頭にしておく（スクロール矢印を押してもいいように）
				m_SelectAreaNo = 0;
				m_normalUseData[0].forcusStage[0] = 0;
				m_SelectDifficult = QuestMenu.DifficultType.EASY;
				m_rootState = QuestMenu.StateType.NORMAL_AREA;

				foreach (BoxCollider collider in m_forcingBtn)
				{
					collider.enabled = false;
				}
			}
		}
		
		if (State.Phase == 0) {
			for(int i = 0;i < m_normalUseData.Length;++i)
			{
				// An area already cached by the director needs no loader; the null also keeps
				// phases 1 and 6 from touching it.
				if(SingletonBase<Director>.Instance.GetQuestMenuResourceCache(m_normalUseData[i].areaData.assetBundle) != null)
				{
					m_normalUseData[i].bundleLoad = null;
					continue;
				}
				if(m_normalUseData[i].areaData.assetBundle != null)
				{
					if(m_normalUseData[i].bundleLoad == null)
					{
						// assetBundle is a string, so the D3 specifier has no effect and the name
						// is the prefix followed by the bundle name. Matching it against
						// areaBundle reuses a loader already started for another area with the
						// same bundle.
						var bundleName = "AreaCache_" + string.Format("{0:D3}",m_normalUseData[i].areaData.assetBundle);
						foreach (var bundle in areaBundle) {
							if (bundle.name == bundleName) {
								m_normalUseData[i].bundleLoad = bundle;
								break;
							}
						}
						
						//新規であれば
						if (m_normalUseData[i].bundleLoad == null) {
							m_normalUseData[i].bundleLoad = QuestBundleLoad.Factory(transform.FindChild("BundleLoader").gameObject);
							m_normalUseData[i].bundleLoad.name = "AreaCache_" + string.Format("{0:D3}",m_normalUseData[i].areaData.assetBundle);
							string[] bundle = new string[1]{m_normalUseData[i].areaData.assetBundle};
							m_normalUseData[i].bundleLoad.StartBundleLoad(bundle);
							areaBundle.Add(m_normalUseData[i].bundleLoad);
						}
					}
                    GameHelper.Log("/*** BundleLoading NormalBundleLoad BundleName " + m_normalUseData[i].areaData.assetBundle + " ***/");
				}
				else
				{
					// An area without a bundle name gets no loader and is skipped while waiting.
					m_normalUseData[i].bundleLoad = null;
				}
			}
			State.Phase++;
		}
		else if( State.Phase == 1)
		{
			// Ready only when every non-null loader reports 1. Any value other than 1 or 2 means
			// still loading; flags 1, 1, 0 keep this phase waiting.
			bool loadFlg = true;
			for (int i = 0; i < m_normalUseData.Length;++i)
			{
				if (m_normalUseData[i].bundleLoad == null)
				{
					continue;
				}
				if(m_normalUseData[i].bundleLoad.GetLoadFlg() == 1)
				{
					continue;
				}
				// A failed load (2) discards the loader and its object, reports a bundle error and
				// resets to phase 0, so after the error dialog only the discarded loaders are
				// created again and the others keep theirs.
				if(m_normalUseData[i].bundleLoad.GetLoadFlg() == 2)
				{
					// ロード失敗したら消す
					areaBundle.Remove(m_normalUseData[i].bundleLoad);
					Destroy(m_normalUseData[i].bundleLoad.gameObject);
					m_normalUseData[i].bundleLoad = null;

					base.SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);	// バンドルロード失敗

					State.Push(StateConnectionError);

					State.Phase = 0;
				}
				else
				{
					loadFlg = false;
				}
			}
			
			if(loadFlg)
			{
				State.Phase++;
			}
		}
		else if( State.Phase == 2)
		{
			// Same as phases 0 and 1 for event areas; areaBundle is shared, so an event area using
			// a normal area's bundle reuses that loader.
			for(int i = 0;i < m_eventUseData.Length;++i)
			{
				if(SingletonBase<Director>.Instance.GetQuestMenuResourceCache(m_eventUseData[i].areaData.assetBundle) != null)
				{
					m_eventUseData[i].bundleLoad = null;
					continue;
				}
				if(m_eventUseData[i].areaData.assetBundle != null)
				{
					if(m_eventUseData[i].bundleLoad == null)
					{
						var bundleName = "AreaCache_" + string.Format("{0:D3}",m_eventUseData[i].areaData.assetBundle);
						foreach (var bundle in areaBundle) {
							if (bundle.name == bundleName) {
								m_eventUseData[i].bundleLoad = bundle;
								break;
							}
						}
						
						//新規であれば
						if (m_eventUseData[i].bundleLoad == null) {
							m_eventUseData[i].bundleLoad = QuestBundleLoad.Factory(transform.FindChild("BundleLoader").gameObject);
							m_eventUseData[i].bundleLoad.name = "AreaCache_" + string.Format("{0:D3}",m_eventUseData[i].areaData.assetBundle);
							string[] bundle = new string[1]{m_eventUseData[i].areaData.assetBundle};
							m_eventUseData[i].bundleLoad.StartBundleLoad(bundle);
							areaBundle.Add(m_eventUseData[i].bundleLoad);
						}
					}
                    GameHelper.Log("/*** BundleLoading EventBundleLoad BundleName " + m_eventUseData[i].areaData.assetBundle + " ***/");
				}
				else
				{
					m_eventUseData[i].bundleLoad = null;
				}
			}
			State.Phase++;
		}
		else if( State.Phase == 3)
		{
			bool loadFlg = true;
			for (int i = 0; i < m_eventUseData.Length;++i)
			{
				if(m_eventUseData[i].bundleLoad == null)
				{
					continue;
				}
				if(m_eventUseData[i].bundleLoad.GetLoadFlg() == 1)
				{
					continue;
				}
				if(m_eventUseData[i].bundleLoad.GetLoadFlg() == 2)
				{
					// ロード失敗したら消す
					areaBundle.Remove(m_eventUseData[i].bundleLoad);
					Destroy(m_eventUseData[i].bundleLoad.gameObject);
					m_eventUseData[i].bundleLoad = null;

					base.SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);	// バンドルロード失敗

					State.Push(StateConnectionError);

					State.Phase = 0;
				}
				else
				{
					loadFlg = false;
				}
			}
			
			if(loadFlg)
			{
				State.Phase++;
			}
		}
		else if( State.Phase == 4)
		{
			// The loader is named so phase 5 can find it again by path; ui_questmenu is only
			// requested when something has newly opened.
			var bundle = QuestBundleLoad.Factory (transform.FindChild ("BundleLoader").gameObject);
			bundle.name = "UIQuestBundle";
			
			string[] bundles;
			if (m_NewOpen)
			{
				bundles = new string[2]{"ui_questmenu", "ui_decoration"};
			}
			else
			{
				bundles = new string[1]{"ui_decoration"};
			}
			
			bundle.StartBundleLoad (bundles);	
			
			
			State.Phase++;
		}
		else if( State.Phase == 5)
		{
            GameHelper.Log("/*** BundleLoading UIQuestBundle ***/  ");
			// Flag 1 goes to phase 6; flag 2 destroys the loader and returns to phase 4 so a new
			// one is created once the error dialog is done.
			var bundle = transform.Find("BundleLoader/UIQuestBundle").GetComponent<QuestBundleLoad>();
			if (bundle.GetLoadFlg() == 1)
			{
				_stateStack.Phase = 6;
			}
			else if(bundle.GetLoadFlg() == 2)
			{
				Destroy (bundle.gameObject);
				_stateStack.Phase = 4; //Try to reload the loader
				
				
				base.SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);	// バンドルロード失敗

				State.Push(StateConnectionError);
			}
		}
		else if(State.Phase == 6)
		{
			// Hands each loaded area's cache to the director keyed by bundle name, where phase 7
			// reads it back.
			for(int i = 0;i < m_normalUseData.Length;i++)
			{
				if(m_normalUseData[i].bundleLoad == null)
				{
					continue;
				}
				
				SingletonBase<Director>.Instance.AppendQuestMenuResourceCache(m_normalUseData[i].areaData.assetBundle,m_normalUseData[i].bundleLoad.GetCache());
			}
			
			for(int i = 0;i < m_eventUseData.Length;i++)
			{
				if(m_eventUseData[i].bundleLoad == null)
				{
					continue;
				}
				
				SingletonBase<Director>.Instance.AppendQuestMenuResourceCache(m_eventUseData[i].areaData.assetBundle,m_eventUseData[i].bundleLoad.GetCache());
			}
			
			State.Phase++;
		}
		else if(State.Phase== 7)
		{
			// Puts the cache into each area's data before copying the struct into the poster list
			// input, so the copy carries it.
			var areaUseData = new QuestAreaData.UseData[m_normalUseData.Length];
			for(int i = 0;i < areaUseData.Length;i++)
			{
				var questMenuCache = SingletonBase<Director>.Instance.GetQuestMenuResourceCache(m_normalUseData[i].areaData.assetBundle);
				if(questMenuCache != null)
				{
					m_normalUseData[i].areaData.cache = questMenuCache;
				}
				areaUseData[i] = m_normalUseData[i].areaData;
			}

			var eventAreaUseData = new QuestAreaData.UseData[m_eventUseData.Length];
			for(int i = 0;i < eventAreaUseData.Length;i++)
			{
				var eventMenuCache = SingletonBase<Director>.Instance.GetQuestMenuResourceCache(m_eventUseData[i].areaData.assetBundle);
				if(eventMenuCache != null)
				{
					m_eventUseData[i].areaData.cache = eventMenuCache;
				}
				eventAreaUseData[i] = m_eventUseData[i].areaData;
			}
			
			// ランキングデータセット
			m_rankData.SetData( m_rankdata);
			
			// Only the list the first screen will show gets the new-open treatment.
			bool isNewOpen = m_NewOpen && (m_rootState == StateType.NORMAL_AREA);
			StartCoroutine(m_posterSort[0].SetPoster(areaUseData, isNewOpen));

			isNewOpen = m_NewOpen && (m_rootState == StateType.EVENT_AREA);
			StartCoroutine(m_posterSort[2].SetPoster(eventAreaUseData, isNewOpen ));
			State.Phase++;
			// Phase is advanced before the wait is pushed so this state resumes in phase 8 after
			// 0.3 seconds.
			PushStateWaitForSeconds(0.3f);
		}
		else if(State.Phase== 8)
		{
			if(m_headerIn)
			{
				m_headerArea.StartMainContent();
			}
			// Opening straight to a stage list starts the ranking in its other position.
			if( m_rootState == StateType.STAGE )
			{
				m_rankData.SetPosition(false);	
			}
			
			m_rankData.SetView(true);
			
			m_underButtons.SetAreaType((int)m_areaType);
			m_underButtons.SetData(buttonData);
			m_underButtons.SetView(true);
			_stateStack.Pull();
		}
		
		return result;
	}

	/// <summary>
	/// Normal area list (index 0). Phase 0 builds the view focused on m_SelectAreaNo, phase 1 waits
	/// for a request in m_rootState and plays the matching exit, phase 2 waits for that animation
	/// and pulls back to _StateAllocation.
	/// </summary>
	private StateStack.Result _StateNormaArea()
	{
		var result = StateStack.Result.Yield;
		thisState = 0;
		switch (_stateStack.Phase)
		{
		case 0:
			m_posterSort[thisState].Sort();
			m_posterSort[thisState].InitScrollPos();
			
			m_StateAllObject[thisState].SetActive(true);
			m_areaType = m_nowState = StateType.NORMAL_AREA;
			m_posterRankAnimator[thisState].StartMainContent();
			m_homeBt.SetView(true);
			
			// 通常エリア開催
			m_posterSort[thisState].SetInitPoster(m_SelectAreaNo);

			// 強制チュートリアル時はスクロールさせない
			if (forcingTutorial == 1)
			{
				m_posterSort[0].SetScrollView(false);
			}

			_stateStack.Phase = 1;
			break;
			
		case 1:
			// Timer is 0 only on the first frame of phase 1; adding 1 makes this block run once,
			// and afterwards Timer minus 1 counts the tutorial arrow delay.
			if( _stateStack.Timer <= 0f)
			{
				_stateStack.Timer++;
				
				// The event tutorial and new-open animation are pushed above this screen. While
				// EVENT_TUTORIAL is set the exit below is held back, and the tutorial resets it to
				// NONE when it ends.
				if(CheckEventTutorial() && forcingTutorial == 0)
				{
					_stateStack.Push(_StateEventTutorial);
					_stateStack.Push(this.StateTutorialLoader);
					m_rootState = StateType.EVENT_TUTORIAL;
				}
				if(m_NewOpen)
				{
					_stateStack.Push(_StateNewOpen);
				}
				if(m_rootState != StateType.NONE)
				{
					// 状態遷移リクエストが来たので、次のフェーズへ
					return result;
				}
			}

			// 強制チュートリアル中だったら矢印表示

			if (forcingTutorial == 1)
			{
				// The arrow shows once more than half a second of DeltaTime has built up; at 60
				// frames per second that is the 31st frame.
				if (_stateStack.Timer -1 > 0.5f)
				{
					m_tutorialAreaArrow.SetActive(true);
				}
				else
				{
					_stateStack.Timer += Director.DeltaTime;
				}
			}

			// 状態遷移リクエストが来たが、アニメーション開始前だったら、ここに来る
			if(m_rootState != StateType.NONE)
			{
				// Any request stops scrolling at once, even while the exit waits for a running
				// tween.
				m_posterSort[thisState].SetScrollView(false);

				// 状態遷移リクエストが来たので... 矢印を消して、、
				if (forcingTutorial == 1)
				{
					m_tutorialAreaArrow.SetActive(false);
				}

				// 出口をアニメーションさせる。出口アニメーションが終わってなかったらこない。
				if( !m_posterRankAnimator[thisState].TweenMoveFlag)
				{
					// Moving to a stage plays the zoom tween with a looping scale; any other
					// target scales the posters out.
					if( m_rootState == StateType.STAGE)
					{
						m_posterSort[thisState].StageSelectTween();
						m_posterRankAnimator[thisState]._endAnimation = "PosterScaleLoop";
					}
					else
					{
						m_posterRankAnimator[thisState]._endAnimation = "PosterScaleOut";
					}
				
					// 出口アニメーションを開始
					m_posterRankAnimator[thisState].EndMainContent();
					
					_stateStack.Phase = 2;
					_stateStack.Timer = 0f;
					
					// Home is loaded as soon as the exit starts; other scenes wait for
					// _StateAllocation.
					if(NextScene == "HomeMenu")
					{
						Director.LoadLevel(NextScene);
						PushStateTermination();
					}
					
					// Staying in the menu only slides the ranking, except when switching to the
					// event list; leaving hides the home, bottom and ranking views.
					if(NextScene == string.Empty)
					{
						if(m_rootState != StateType.EVENT_AREA)
						{
							m_rankData.SetTweenPosition(false);
						}
					}
					else
					{
						m_homeBt.SetView(false);
						m_underButtons.SetView(false);
						m_rankData.SetView(false);
					}
				}
			}
			break;
			
		case 2:
			if( !m_posterRankAnimator[thisState].TweenMoveFlag)
			{
				m_posterSort[thisState].SetScrollView(true);
				m_posterSort[thisState].TweenerEnd();
				_stateStack.Pull();
			}
			break;
			
		default:
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Stage list for the selected area (index 1). questUse refers to the same array as
	/// m_normalUseData or m_eventUseData, so writes through it, such as setDifficult on exit, land
	/// in the stored data.
	/// </summary>
	private StateStack.Result _StateStage()
	{
		var result = StateStack.Result.Yield;
		thisState = 1;

		QuestMenuUseData[] questUse = new QuestMenuUseData[0];
		int questSelectNo = 0;
		if(m_areaType == StateType.NORMAL_AREA)
		{
			questSelectNo = m_SelectAreaNo;
			questUse = m_normalUseData;
		}
		else
		{
			questSelectNo = m_SelectEventNo;
			questUse = m_eventUseData;
		}
		
		switch (_stateStack.Phase)
		{
		case 0:
			m_nowState = StateType.STAGE;
			m_posterSort[thisState].InitScrollPos();
			
			m_SelectDifficult = questUse[questSelectNo].setDifficult;
			// stageData is indexed by difficulty minus one, so HARD (3) shows stageData[2].
			m_posterSort[thisState].SetPoster(questUse[questSelectNo].stageData[ (int)m_SelectDifficult -1], m_NewOpen);
			m_stageAreaData.SetData(questUse[questSelectNo].areaData,questUse[questSelectNo].areaData.cache);
			
			m_homeBt.SetView(true);
			m_stageAreaData.SetView(true);
			m_StateAllObject[thisState].SetActive(true);
			m_posterRankAnimator[thisState].StartMainContent();
			m_buttonAnimator[thisState].StartMainContent();
			
			// Lights the icon for the current difficulty and counts difficulties that have stages;
			// with exactly one, the icons' parent is hidden since OnClickDifficult would have
			// nothing to switch to. The loop also indexes stageData by i, so m_icon_difficult must
			// have at most three entries.
			var count = 0;
			for(var i = 0;i < m_icon_difficult.Length;++i)
			{
				if( i == (int)m_SelectDifficult -1)
				{
					m_icon_difficult[i].SetActive(true);
				}
				else
				{
					m_icon_difficult[i].SetActive(false);
				}
				
				if(questUse[questSelectNo].stageData[i].Length > 0)
				{
					count ++;
				}
			}
			
			
			if 	(count == 1)
			{
				m_icon_difficult[0].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_icon_difficult[0].transform.parent.gameObject.SetActive(true);
			}
			
			m_posterSort[thisState].Sort();
			
			// ステージの設定
			m_posterSort[thisState].SetInitPoster( questUse[questSelectNo].forcusStage[(int)m_SelectDifficult -1]);

			// 強制チュートリアル時はスクロールさせない
			if (forcingTutorial == 1)
			{
				m_posterSort[1].SetScrollView(false);
			}

			_stateStack.Phase = 1;
			break;
			
		case 1:
			if( _stateStack.Timer <= 0f)
			{
				_stateStack.Timer++;
				
				if(m_NewOpen)
				{
					_stateStack.Push(_StateNewOpen);
				}
			}

			// 強制チュートリアル中だったら矢印表示
			if (forcingTutorial == 1)
				{
					if (_stateStack.Timer -1 > 0.5f)
					{
						m_tutorialAreaArrow.SetActive(true);
					}
					else
					{
						_stateStack.Timer += Director.DeltaTime;
				}
			}
			
			// 状態遷移リクエストが来たが、アニメーション開始前だったら、ここに来る
			if(m_rootState != StateType.NONE && m_rootState !=StateType.FORCING_TUTORIAL)
			{
				// FORCING_TUTORIAL is not taken as an exit request on this screen.
				m_posterSort[thisState].SetScrollView(false);
				
				// 出口をアニメーションさせる。出口アニメーションが終わってなかったらこない。
				if( !m_posterRankAnimator[thisState].TweenMoveFlag && !m_buttonAnimator[thisState].TweenMoveFlag)
				{
					// 出口アニメーションを開始
					m_posterRankAnimator[thisState].EndMainContent();
					m_buttonAnimator[thisState].EndMainContent();
					// Remembers the difficulty so reopening this area returns to it.
					questUse[questSelectNo].setDifficult = m_SelectDifficult;
					
					_stateStack.Phase = 2;
					_stateStack.Timer = 0f;
					
					m_stageAreaData.SetView(false);
					
					
					if(NextScene == "HomeMenu")
					{
						Director.LoadLevel(NextScene);
						PushStateTermination();
					}
					
					// Returning to an area list slides the ranking back; a difficulty switch
					// re-enters STAGE and leaves it in place.
					if(NextScene == string.Empty)
					{
						if(m_rootState != StateType.STAGE)
						{
							m_rankData.SetTweenPosition(true);
						}
					}
					else
					{
						m_homeBt.SetView(false);
						m_underButtons.SetView(false);
						m_rankData.SetView(false);
					}
				}
			}
			break;
			
		case 2:
			if (forcingTutorial == 1)
			{
				m_tutorialAreaArrow.SetActive(false);
			}

			if( !m_posterRankAnimator[thisState].TweenMoveFlag && !m_buttonAnimator[thisState].TweenMoveFlag)
			{
				m_posterSort[thisState].InitScrollPos();
				// On a difficulty switch the icons are set to the new difficulty before this state
				// pulls.
				if( m_rootState == StateType.STAGE)
				{
					// ステージから戻った場合は右上を戻す
					for(int i = 0;i < m_icon_difficult.Length;++i)
					{
						if( i == (int)m_SelectDifficult -1)
						{
							m_icon_difficult[i].SetActive(true);
						}
						else
						{
							m_icon_difficult[i].SetActive(false);
						}
					}
				}
				
				m_posterSort[thisState].SetScrollView(true);
				_stateStack.Pull();
			}
			break;
			
		default:
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Event area list (index 2). Same three phases as the normal list, but a new-open flag is just
	/// cleared on the first frame instead of animating, and the ranking slide is skipped when
	/// moving to the normal list.
	/// </summary>
	private StateStack.Result _StateEventArea()
	{
		var result = StateStack.Result.Yield;
		thisState = 2;
		switch (_stateStack.Phase)
		{
		case 0:
			m_posterSort[thisState].Sort();
			m_posterSort[thisState].InitScrollPos();
			
			m_StateAllObject[thisState].SetActive(true);
			m_homeBt.SetView(true);
			m_areaType = m_nowState = StateType.EVENT_AREA;
			// エフェクトON
			m_posterRankAnimator[thisState].StartMainContent();
			m_posterSort[thisState].SetInitPoster(m_SelectEventNo);

			// 強制チュートリアル時はスクロールさせない
			if (forcingTutorial == 1)
			{
				m_posterSort[2].SetScrollView(false);
			}

			_stateStack.Phase = 1;
			break;
			
		case 1:
			if( _stateStack.Timer <= 0f)
			{
				_stateStack.Timer++;
				
				if(m_NewOpen)
				{
					m_NewOpen = false;
				}
			}
			
			// 状態遷移リクエストが来たが、アニメーション開始前だったら、ここに来る
			if(m_rootState != StateType.NONE)
			{
				m_posterSort[thisState].SetScrollView(false);
				// 出口をアニメーションさせる。出口アニメーションが終わってなかったらこない。
				if( !m_posterRankAnimator[thisState].TweenMoveFlag)
				{
					if( m_rootState == StateType.STAGE)
					{
						m_posterSort[thisState].StageSelectTween();
						m_posterRankAnimator[thisState]._endAnimation = "PosterScaleLoop";
					}
					else
					{
						m_posterRankAnimator[thisState]._endAnimation = "PosterScaleOut";
					}
				
					// 出口アニメーションを開始
					m_posterRankAnimator[thisState].EndMainContent();
					
					_stateStack.Phase = 2;
					_stateStack.Timer = 0f;
					
					if(NextScene == "HomeMenu")
					{
						Director.LoadLevel(NextScene);
						PushStateTermination();
					}
					if(NextScene == string.Empty)
					{
						if(m_rootState != StateType.NORMAL_AREA)
						{
							m_rankData.SetTweenPosition(false);
						}
					}
					else
					{
						m_homeBt.SetView(false);
						m_underButtons.SetView(false);
						m_rankData.SetView(false);
					}
				}
			}
			break;
			
		case 2:
			if( !m_posterRankAnimator[thisState].TweenMoveFlag)
			{
				m_posterSort[thisState].SetScrollView(true);
				m_posterSort[thisState].TweenerEnd();
				_stateStack.Pull();
			}
			break;
			
		default:
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Plays the new-open reveal on the poster list of thisState: snap to the new poster, wait one
	/// second, then slide. The slide callback plays the sound and effects and jumps to phase 8;
	/// until then phase 3 idles in the default branch. Phase 8 holds for two seconds and phase 9
	/// clears the flag and touch blocker.
	/// </summary>
	private StateStack.Result _StateNewOpen()
	{
		var result = StateStack.Result.Yield;
		switch (_stateStack.Phase)
		{
		case 0:
			m_posterSort[thisState].SetInitPosterJust();
			_stateStack.Phase += 1;
			break;
		case 1:
			_stateStack.Phase++;
			
			PushStateWaitForSeconds(1.0f);
			break;
		case 2:
			m_posterSort[thisState].NewPosterSlide( () =>
			                                       {
				Director.SoundManager.Play(_seOpenEffect);
				m_posterSort[thisState].NewOpenEffect();
				m_posterSort[thisState].NewOpenIconView();
				_stateStack.Phase = 8;
			} );
			_stateStack.Phase += 1;
			break;
		case 8:
			State.Timer += Director.DeltaTime;
			if(State.Timer > 2f)
			{
				_stateStack.Phase += 1;
			}
			break;
		case 9:
			m_NewOpen = false;
			m_dontTouchArea.SetActive(false);
			m_posterSort[thisState].Reset();
			State.Pull();
			break;
		default:
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Shows the arrow for two seconds, then a navi message, then stores tutorial flag 120, the
	/// flag CheckEventTutorial reads, so it is not shown again. Setting m_rootState to NONE at the
	/// end releases the area screen held by EVENT_TUTORIAL.
	/// </summary>
	public	StateStack.Result _StateEventTutorial()
	{
		var result = StateStack.Result.Yield;
		
		if (State.Begin)
		{
			// リソース読み込み後のみ
			m_tutorialEventArrow.SetActive(true);
			m_dontTouchArea.SetActive(false);
			PushStateWaitForSeconds(2);
		}
		else if (State.Phase == 0)
		{
			// 矢印を消して
			m_tutorialEventArrow.SetActive(false);
			_stateStack.Phase ++;
			var pageList = new List<NaviMessageBox.Page>();
			pageList.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialAreaSelect00", "UI_OK", "UI_CANCEL"));
			PushStateNaviMessage(pageList);
		}
		else if ( State.Phase == 1)
		{
			StartCoroutine(TutorialFlgCoroutine(r => {
				if(r == ErrorCode.Error_None)
				{
					State.Phase ++;
				}else{
					State.Phase = 10;
					retryPhase = 1;
					State.Push(StateConnectionError);
				}
			}, 120));
			State.Phase ++;
		}
		else if(State.Phase == 3)
		{
			// A pending new-open animation needs the touch blocker back on.
			if(m_NewOpen)
			{
				m_dontTouchArea.SetActive(true);
			}
			m_rootState = StateType.NONE;
			State.Pull();
		}
		else if(State.Phase == 10)
		{
			if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Retry)
			{
				State.Phase = retryPhase;
			}
			else if(GetDialogEnd() == true && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Warning)
			{
				State.Phase++;
			}
			else if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Warning)
			{
				State.Phase = retryPhase;
			}
		}
		
		return result;
	}

	/// <summary>
	/// Used when the forced tutorial leaves by stage or home. It sets QUESTMENU_END and blocks
	/// touch; the screen beneath starts its exit only once this state pulls, so the action log is
	/// sent before the scene changes.
	/// </summary>
	public	StateStack.Result _StateForcingTutorialEndNextScene()
	{
		var result = StateStack.Result.Yield;

		if (State.Begin)
		{
			m_rootState = StateType.QUESTMENU_END;
			m_dontTouchArea.SetActive(true);
		}
		else if (State.Phase == 0)
		{
			//通信待機処理
			_stateStack.Phase++;
		}
		else if (State.Phase == 1)
		{
			// Maps the tutorial step to the action number: home (4) sends 1, stage 1-1 (5) sends
			// 3, stage 1-2 (6) sends 2, and any other step sends 0.
			int actionNo = 0;

			switch (forcingTutorial)
			{
			case 4:
				actionNo = 1;
				break;
			case 5:
				actionNo = 3;
				break;
			case 6:
				actionNo = 2;
				break;
			}
			StartCoroutine(TutorialEndNextScene(r=> {
				if(r == ErrorCode.Error_None)
				{
					State.Phase ++;
				}else{
					State.Phase = 10;
					retryPhase = 1;
					State.Push(StateConnectionError);
				}
			},actionNo));
			State.Phase ++;
		}
		else if(State.Phase == 3)
		{
			State.Pull();
		}
		else if(State.Phase == 10)
		{
			if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Retry)
			{
				State.Phase = retryPhase;
			}
			else if(GetDialogEnd() == true && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Warning)
			{
				State.Phase++;
			}
			else if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Warning)
			{
				State.Phase = retryPhase;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Shows the forced-tutorial end message, stores tutorial flag 14, then sets step 3 so the
	/// stage and home buttons take the tutorial exit path.
	/// </summary>
	public	StateStack.Result _StateForcingTutorial()
	{
		var result = StateStack.Result.Yield;
		
		if (State.Begin)
		{
			// リソース読み込み後のみ
			m_dontTouchArea.SetActive(false);		// タッチ不可エリアを無効にしておく（ステージ選択後タッチできるようにしておく）
		}
		else if (State.Phase == 0)
		{
			_stateStack.Phase ++;
			var pageList = new List<NaviMessageBox.Page>();
			pageList.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialForcingEnd", "UI_OK", "UI_CANCEL"));
			PushStateNaviMessage(pageList);
		}
		else if(State.Phase == 1)
		{
			StartCoroutine(TutorialFlgCoroutine(r=> {
				if(r == ErrorCode.Error_None)
				{
					State.Phase ++;
				}else{
					State.Phase = 10;
					retryPhase = 1;
					State.Push(StateConnectionError);
				}
			} ,14));
			State.Phase ++;
		}
		else if (State.Phase == 3)
		{
			// 状態遷移リクエストが来た
			m_rootState = StateType.NONE;

			forcingTutorial = 3;			// 強制チュートリアルモードでのみ動作する

			State.Pull();
		}
		else if(State.Phase == 10)
		{
			if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Retry)
			{
				State.Phase = retryPhase;
			}
			else if(GetDialogEnd() == true && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Warning)
			{
				State.Phase++;
			}
			else if(GetDialogEnd() == true && GetMainBaseErrorDealing() == ErrorDealings.Warning)
			{
				State.Phase = retryPhase;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Poster tap in an area list, accepted only while the screen idles in phase 1 with no request
	/// pending. -1 and -2 open the time-out and count-failure dialogs; other values are poster
	/// indexes that select the area with its remembered difficulty and request the stage list.
	/// </summary>
	public void OnClickSelectArea(int _selectAreaNo)
	{
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE)
		{
			Director.SoundManager.Play(_seButtonSelect);
			
			if(_selectAreaNo == -1)//TimeOut
			{
				_dialog.Id = "QuestEventTimeOut";
				_dialog.NoBtnDisp = false;
				State.Push(StateDialog);
			}
			else if(_selectAreaNo == -2)
			{
				_dialog.Id = "QuestEventCountFailure";
				_dialog.NoBtnDisp = false;
				State.Push(StateDialog);
			}
			else
			{
				// 矢印を押して、出口がONEに、
				m_rootState = StateType.STAGE;
			
				if(thisState == 0)
				{
					m_SelectAreaNo = _selectAreaNo;
					m_SelectDifficult = m_normalUseData[_selectAreaNo].setDifficult;
				}
				else
				{
					m_SelectEventNo = _selectAreaNo;
					m_SelectDifficult = m_eventUseData[_selectAreaNo].setDifficult;
				}
			}
		}
	}

	/// <summary>
	/// Stage tap. SceneMove records the stage and requests SortieMenu; at tutorial step 3 the
	/// request is withdrawn and re-raised by _StateForcingTutorialEndNextScene after the action
	/// log.
	/// </summary>
	public void OnClickSelectStage(int Type = 0)
	{
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE)
		{
			Director.SoundManager.Play(_seButtonSelect);
			
			if(Type == -1)//TimeOut
			{
				_dialog.Id = "QuestEventTimeOut";
				_dialog.NoBtnDisp = false;
				State.Push(StateDialog);
			}
			else if(Type == -2)
			{
				_dialog.Id = "QuestEventCountFailure";
				_dialog.NoBtnDisp = false;
				State.Push(StateDialog);
			}
			else
			{
				// 矢印を押して、出口がONEに、
				SceneMove("SortieMenu");

				// チュートリアル時だったら矢印押すだけでフェードアウトしてほしい
				if (forcingTutorial == 3)
				{
					m_rootState = StateType.NONE;		// チュートリアル時は状態遷移発生させない、ステージが直接選択されるように！
					// SceneMove must run first because it writes the area and stage IDs compared
					// here.
					if ((Director.GameData.MissionInfo.AreaId == "1") && (Director.GameData.MissionInfo.StageId == "1"))
					{
						forcingTutorial = 5;
					}
					if ((Director.GameData.MissionInfo.AreaId == "1") && (Director.GameData.MissionInfo.StageId == "2"))
					{
						forcingTutorial = 6;
					}
					_stateStack.Push(_StateForcingTutorialEndNextScene);
				}
			}
		}
	}

	/// <summary>
	/// SceneMove applies the idle check; at tutorial step 3 the exit is routed through
	/// _StateForcingTutorialEndNextScene as step 4.
	/// </summary>
	public void OnClickHome()
	{
		// 矢印を押して、出口がONEに、
		SceneMove("HomeMenu");

		// チュートリアル時だったら矢印押すだけでフェードアウトしてほしい
		if (forcingTutorial == 3)
		{
			m_rootState = StateType.NONE;		// チュートリアル時は状態遷移発生させない、ステージが直接選択されるように！
			forcingTutorial = 4;				// ホームに戻る扱いへ
			_stateStack.Push(_StateForcingTutorialEndNextScene);
		}
	}
	
	/// <summary>
	/// Switches to the next difficulty that has stages, wrapping HARD to EASY. From EASY with
	/// NORMAL empty and HARD filled, 2 is skipped and 3 chosen; if no other difficulty has stages
	/// the loop returns to the current one and nothing happens. The focused stage is saved first,
	/// and STAGE makes the stage list exit and reopen.
	/// </summary>
	public void OnClickDifficult()
	{
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE)
		{
			var nextDifficult = 0;
			if(m_areaType == StateType.NORMAL_AREA)
			{
				m_normalUseData[m_SelectAreaNo].forcusStage[(int)m_SelectDifficult -1] = m_posterSort[1].GetForcusPoster();
				nextDifficult = (int)m_SelectDifficult;

				for(int i = 0;i < 3; ++ i)
				{
					nextDifficult++;
					if(nextDifficult > 3 )
					{
						nextDifficult = 1;
					}
					if(m_normalUseData[m_SelectAreaNo].stageData[nextDifficult -1].Length != 0)
					{
						break;
					}
				}
			}
			else
			{
				m_eventUseData[m_SelectEventNo].forcusStage[(int)m_SelectDifficult -1] = m_posterSort[1].GetForcusPoster();
				nextDifficult = (int)m_SelectDifficult;

				for(int i = 0;i < 3; ++ i)
				{
					nextDifficult++;
					if(nextDifficult > 3 )
					{
						nextDifficult = 1;
					}
					if(m_eventUseData[m_SelectEventNo].stageData[nextDifficult -1].Length != 0)
					{
						break;
					}
				}
			}
			
			if(nextDifficult == (int)m_SelectDifficult)
			{
				return;
			}
			
			m_SelectDifficult = (DifficultType)nextDifficult;
			
			// 矢印を押して、出口がONになる、
			m_rootState = StateType.STAGE;

			Director.SoundManager.Play(_seButtonSelect);
		}
	}

	public void OnClickStageToArea()
	{
		// 強制チュートリアル中だったら、何もしない
		if (forcingTutorial == 1)
		{
			Director.SoundManager.Play(_seButtonCancel);
			return;
		}
		
		// Goes back to the area list the stage list came from, saving the focused stage for the
		// current difficulty.
		if(m_areaType == StateType.NORMAL_AREA)
		{
			// 通常エリアのボタンを押した場合
			if(_stateStack.Phase == 1 && m_rootState == StateType.NONE)
			{
				m_normalUseData[m_SelectAreaNo].forcusStage[(int)m_SelectDifficult -1] = m_posterSort[1].GetForcusPoster();
				
				// 矢印を押して、出口がONEに、
				m_rootState = StateType.NORMAL_AREA;
				
				Director.SoundManager.Play(_seButtonSelect);
			}				
		}
		else if( m_areaType == StateType.EVENT_AREA)
		{
			// イベントエリアのボタンを押した場合
			if(_stateStack.Phase == 1 && m_rootState == StateType.NONE)
			{
				m_eventUseData[m_SelectEventNo].forcusStage[(int)m_SelectDifficult -1] = m_posterSort[1].GetForcusPoster();
				
				// 矢印を押して、出口がONEに、
				m_rootState = StateType.EVENT_AREA;
				
				Director.SoundManager.Play(_seButtonSelect);
			}				
		}
	}

	/// <summary>
	/// RaidMenu while a raid is open, RaidRanking when raidType is non-zero, otherwise a cancel
	/// sound.
	/// </summary>
	public void OnClickRaid()
	{
		if(UniqueComponent<gv>.Instance.My.Level < UniqueComponent<gv>.Instance.Config.OpenLevelRaid)
		{
			// レイド解放レベル未達の場合はおかしい
			Director.SoundManager.Play(_seButtonCancel);
			return;
		}
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE )
		{
			if(m_RaidOpen)
			{
				SceneMove("RaidMenu");
			}
			else if(buttonData.raidType != 0)
			{
				SceneMove("RaidRanking");
			}
			else
			{
				Director.SoundManager.Play(_seButtonCancel);
				return;
			}
			Director.SoundManager.Play(_seButtonSelect);
		}
	}
	
	public void OnClickEventArea()
	{
		// The event list also requires OpenLevelRaid, the same level check used for raids.
		if(m_eventUseData.Length == 0 || UniqueComponent<gv>.Instance.My.Level < UniqueComponent<gv>.Instance.Config.OpenLevelRaid)
		{
			// イベント開催ではない場合やレベルが足りない場合はおかしい
			Director.SoundManager.Play(_seButtonCancel);
			return;
		}
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE &&
		   m_areaType != StateType.EVENT_AREA)
		{
			m_rootState = StateType.EVENT_AREA;
			// ノーマルエリアから戻ってきたら、前回いたエリアを設定する
			m_SelectAreaNo = m_posterSort[0].GetForcusPoster();
			m_underButtons.SetAreaType((int)m_rootState);
			Director.SoundManager.Play(_seButtonSelect);
		}
	}	
	
	public void OnClickNormalArea()
	{
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE &&
		   m_areaType != StateType.NORMAL_AREA)
		{
			// Mirror of OnClickEventArea without the level check, saving the event list focus.
			m_rootState = StateType.NORMAL_AREA;
			//$$ イベントエリアから戻ってきたら、前回いたエリアを設定する
			m_SelectEventNo = m_posterSort[2].GetForcusPoster();

			m_underButtons.SetAreaType((int)m_rootState);
			Director.SoundManager.Play(_seButtonSelect);
		}
	}
	
	public void OnClickFrendRanking()
	{
		// Blocked only at tutorial step 1; the select sound plays even when SceneMove's idle check
		// then refuses the move.
		if (forcingTutorial == 1)
		{
			Director.SoundManager.Play(_seButtonCancel);
			return;
		}
		
		Director.SoundManager.Play(_seButtonSelect);
		SceneMove("BattleRanking");
	}
	
	/// <summary>
	/// Common exit. It requests QUESTMENU_END and writes MissionInfo from the screen showing, which
	/// SetNextView reads to reopen this menu at the same area, difficulty and stage. Nothing is
	/// recorded when there are no normal areas.
	/// </summary>
	private void SceneMove(string _scene)
	{
		if(_stateStack.Phase == 1 && m_rootState == StateType.NONE)
		{
			m_rootState = StateType.QUESTMENU_END;
			
			switch(_scene)
			{
			case "HomeMenu":
				m_headerArea.EndMainContent();
				break;
			}

			// 出口の通信
			if (m_normalUseData.Length != 0)
			{
				switch(m_nowState)
				{
				case StateType.NORMAL_AREA:
					Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
					Director.GameData.MissionInfo.QuestType= GameData.QuestTypes.Normal;
					Director.GameData.MissionInfo.AreaId = m_posterSort[0].GetFoucusAreaId().ToString();
					break;
				case StateType.EVENT_AREA:
					Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
					Director.GameData.MissionInfo.QuestType = GameData.QuestTypes.Event;
					Director.GameData.MissionInfo.AreaId = m_posterSort[2].GetFoucusAreaId().ToString();
					break;
				case StateType.STAGE:
					Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.StageSelect;
					if(m_areaType == StateType.NORMAL_AREA)
					{
						Director.GameData.MissionInfo.QuestType= GameData.QuestTypes.Normal;
						Director.GameData.MissionInfo.AreaId = m_normalUseData[m_SelectAreaNo].areaData.areaID.ToString();
					}
					else if (m_areaType == StateType.EVENT_AREA)
					{
						Director.GameData.MissionInfo.QuestType = GameData.QuestTypes.Event;
						Director.GameData.MissionInfo.AreaId = m_eventUseData[m_SelectEventNo].areaData.areaID.ToString();
					}
					
					// StageId is only recorded from the stage list; area screens leave the earlier
					// value.
					Director.GameData.MissionInfo.StageId = m_posterSort[1].GetFoucusStageId().ToString();
					
					break;
				}
				Director.GameData.MissionInfo.Difficulty = (int)m_SelectDifficult;
			}

			NextScene = _scene;
			
			if(m_normalUseData.Length != 0)
			{
				{
					NextScene = _scene;
				}
			}
			else
			{
				NextScene = _scene;
			}
			
			Director.SoundManager.Play(_seButtonDecide);

			
		}
	}
	
	/// <summary>
	/// Request coroutines share one shape: reset the done flag, clear the error, send the request
	/// with this class as listener, wait through CoroutineTimeOut while the flag is false, then
	/// pass ServerError to the callback.
	/// </summary>
	private System.Collections.IEnumerator QuestLoadCoroutine(System.Action<ErrorCode> callback)
	{
		// サーバにリクエスト(ここから！)

		ClearServerError(true);
		
		_stageProgressDone = false;
		RequestHelper.getStageProgressList(this);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_stageProgressDone));
		
		callback(this.ServerError);
	}
	
	/// <summary>
	/// onGetBattleRankingList fills m_rankdata from this request.
	/// </summary>
	private System.Collections.IEnumerator QuestRankingLoadCoroutine(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		
		_rankingLoadDone = false;
		
		// 上位3人のランキングを取得
		RequestHelper.getBattleRankingList(this);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_rankingLoadDone));
		
		callback(this.ServerError);
	}
	
	/// <summary>
	/// flgNo is the tutorial flag number, 120 or 14 in this class.
	/// </summary>
	private System.Collections.IEnumerator TutorialFlgCoroutine(System.Action<ErrorCode> callback ,long flgNo)
	{
		_tutorialDone = false;
		
		ClearServerError(true);

		RequestHelper.tutorial(this,flgNo);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_tutorialDone));
		
		callback(this.ServerError);
	}

	/// <summary>
	/// Sends an action log and reuses _tutorialDone, which onActionLog and onActionLogFailed set.
	/// </summary>
	private System.Collections.IEnumerator TutorialEndNextScene(System.Action<ErrorCode> callback ,long flgNo)
	{
		_tutorialDone = false;
		
		ClearServerError(true);
		
		RequestHelper.actionLog(this,flgNo);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_tutorialDone));
		
		callback(this.ServerError);
	}
	
	private System.Collections.IEnumerator CoroutineGetEventInfo(System.Action<ErrorCode> callback)
	{
		_eventDone = false;
		
		ClearServerError(true);
		
		RequestHelper.getEventInfoList(this);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_eventDone));
		
		callback(this.ServerError);
	}
	
	/// <summary>
	/// Answered by onGetRaidInfoList, which sets raidAppearance.
	/// </summary>
	private System.Collections.IEnumerator CoroutineCheckRaidAppearance(System.Action<ErrorCode> callback)
	{
		_eventDone = false;
		
		ClearServerError(true);
		
		RequestHelper.getRaidInfoList(this);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_eventDone));
		
		callback(this.ServerError);
	}
	
	private System.Collections.IEnumerator CoroutineServerRaidInfoConnector_(System.Action<ErrorCode> callback)
	{
		_eventDone = false;
		
		ClearServerError(true);
		
		RequestHelper.checkInfoRaid(this);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_eventDone));
		
		callback(this.ServerError);
	}
	
	private System.Collections.IEnumerator CoroutineCheckInfoQuest(System.Action<ErrorCode> callback)
	{
		_keepAliveDone = false;
		
		ClearServerError(true);
		
		RequestHelper.checkInfoQuest(this);
		
		yield return StartCoroutine(CoroutineTimeOut(() => !_keepAliveDone));
		
		callback(this.ServerError);
	}
	
	//サーバーから帰ってきたデータの取得
	public void onGetStageProgressList(List<StageProgress> result)
	{
		// Builds both area arrays and decides the opening screen. The list is kept for SetNewOpen,
		// and both selections restart at the first area.
		m_progresResult = result;
		
		m_SelectAreaNo = 0;
		m_SelectEventNo = 0;
		// Sorts numerically by AreaId, then StageDifficulty, then StageId; areas "10" and "2"
		// order as 2 then 10, unlike a string compare. int.Parse throws on an ID that is not a
		// number.
		result.Sort(
			delegate(StageProgress a, StageProgress b)
		{
			if(int.Parse(a.AreaId) > int.Parse(b.AreaId))
			{
				return 1;
			}else if(int.Parse(a.AreaId) < int.Parse(b.AreaId))
			{
				return -1;
			}else{
				//地域IDが同じ場合
				if(a.StageDifficulty > b.StageDifficulty)
				{
					return 1;
				}else if(a.StageDifficulty < b.StageDifficulty)
				{
					return -1;
				}else{
					//難易度が同じ場合
					if(int.Parse(a.StageId) > int.Parse(b.StageId))
					{
						return 1;
					}else if(int.Parse(a.StageId) < int.Parse(b.StageId))
					{
						return -1;
					}
					return 0;
				}
			}
		} );
		
		// 通常クエスト
		List<StageProgress> normalArea = new List<StageProgress>();
		foreach (var a in result)
		{
			if (a.AreaType == gv.AreaType.Normal)
			{
				normalArea.Add(a);
			}
		}
		
		// Distinct normal area IDs in sorted order; each becomes one m_normalUseData entry.
		List<int> areaList = new List<int>();
		foreach (StageProgress areaData in normalArea)
		{

			bool hit = false;
			foreach (int area_id in areaList)
			{
				if (area_id == int.Parse(areaData.AreaId))
				{
					hit = true;
				}
			}
			if (hit == false)
			{
				areaList.Add(int.Parse(areaData.AreaId));
			}
		}
		
		m_normalUseData = new QuestMenuUseData[areaList.Count];
		
		for(int i = 0; i < m_normalUseData.Length;i++)
		{
			m_normalUseData[i].areaData.bingoAchieve = new int[3];
			m_normalUseData[i].forcusStage = new int[3];
			
			m_normalUseData[i].setDifficult = DifficultType.EASY;
			
			List<StageProgress> areaResult = new List<StageProgress>();
			foreach(StageProgress a in normalArea)
			{
				if (int.Parse(a.AreaId) == areaList[i])
				{
					areaResult.Add(a);
				}
		
			}
			
			// One bucket per difficulty 1 to 3; stages with any other difficulty go into no
			// bucket.
			m_normalUseData[i].stageData = new QuestStageData.UseData[3][];
			
			for(var j = 0;j < 3;++j)
			{
				
				var temp = new List<StageProgress>();
				foreach(StageProgress a in areaResult)
				{
					if( (int)a.StageDifficulty-1 == j)
					{
						temp.Add(a);
					}
				}
				var sdArray = temp.ToArray();
				
				m_normalUseData[i].stageData[j] = new QuestStageData.UseData[temp.Count];
				
				// After all three buckets, setDifficult is the highest difficulty with stages;
				// EASY and NORMAL filled gives NORMAL.
				if(temp.Count > 0)
				{
					m_normalUseData[i].setDifficult = (DifficultType)(j+1);
				}
				
				for(int k = 0;k < temp.Count;k++)
				{
					// エリアに関する情報を一回だけ通す
					if (m_normalUseData[i].areaData.initFlg == false)
					{
						// Area-level fields come from the first stage of the lowest filled
						// difficulty.
						m_normalUseData[i].areaData.areaID = int.Parse(sdArray [k].AreaId);
						m_normalUseData[i].areaData.areaNo = i;
						m_normalUseData[i].areaData.areaName = sdArray[k].AreaName;
						m_normalUseData[i].areaData.ticketFlg = false;
						m_normalUseData[i].areaData.SetCampaign = string.Empty;
						m_normalUseData[i].areaData.areaType = (int)sdArray[k].AreaType;
						m_normalUseData[i].areaData.lastTime = sdArray[k].CampaignTerminationTime;
						m_normalUseData[i].areaData.lastCnt = (int)sdArray[k].CampaignRemainingCount;
						m_normalUseData[i].areaData.assetBundle = sdArray[k].AreaPic;
						m_normalUseData[i].areaData.initFlg = true;
						m_normalUseData[i].setDifficult = (QuestMenu.DifficultType)(int)sdArray[k].StageDifficulty;
						m_normalUseData[i].areaData.bingoAchieve =
							new int[3] {(int)sdArray[k].ChallengeEasyRate, (int)sdArray[k].ChallengeNormalRate, (int)sdArray[k].ChallengeHardRate};
					} 
					
					if(k == 0)
					{
						// Focus starts on the last stage of the bucket, the highest StageId; a
						// bucket of four focuses index 3.
						m_normalUseData[i].forcusStage[j] = temp.Count-1;
					}
					m_normalUseData[i].stageData[j][k].stageNo = int.Parse(sdArray[k].StageId);
					m_normalUseData[i].stageData[j][k].stageLv = (int)sdArray[k].StageRecommendedPartyRank;
					m_normalUseData[i].stageData[j][k].difficulty = (int)sdArray[k].StageDifficulty;
					// PERFECT outranks CLEAR, which outranks NEW.
					if (sdArray[k].ChallengeIsPerfect == true)
					{
						m_normalUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.PERFECT;
					}
					else if (sdArray[k].IsClear == true)
					{
						m_normalUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.CLEAR;
					}
					else if (sdArray[k].IsNew == true)
					{
						m_normalUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.NEW;
					}
					else
					{
						m_normalUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.NONE;
					}
					m_normalUseData[i].stageData[j][k].defaultStamina = (int)sdArray[k].StageStamina;
					m_normalUseData[i].stageData[j][k].campaignStamina = (int)sdArray[k].CampaignStageStamina;
					m_normalUseData[i].stageData[j][k].wave = (int)sdArray[k].StageWaveNum;
					m_normalUseData[i].stageData[j][k].areaType = (int)sdArray[k].AreaType;
					m_normalUseData[i].stageData[j][k].ticketFlg = false;
                    GameHelper.Log("/***** Area" + sdArray[k].AreaId + "-" + sdArray[k].StageId + " DefaultStamina  " + (int)sdArray[k].StageStamina + " CampaignStamina " + (int)sdArray[k].CampaignStageStamina);
				}
			}
			
			// When the last quest was normal, restores the screen, difficulty and stage recorded
			// in MissionInfo.
			if(Director.GameData.MissionInfo.QuestType == GameData.QuestTypes.Normal)
			{
				SetNextView(areaList[i],i,StateType.NORMAL_AREA);
			}
		}
		
		// EVENT クエスト
		List<StageProgress> eventArea = new List<StageProgress>();
		foreach (var a in result)
		{
			if (a.AreaType != gv.AreaType.Normal)
			{
				eventArea.Add(a);
			}
		}
		
		List<int> areaEventList = new List<int>();
		foreach (StageProgress areaData in eventArea)
		{
			
			bool hit = false;
			foreach (int area_id in areaEventList)
			{
				if (area_id == int.Parse(areaData.AreaId))
				{
					hit = true;
				}
			}
			if (hit == false)
			{
				areaEventList.Add(int.Parse(areaData.AreaId));
			}			
		}
		
		// Built the same way as the normal areas; areaNo is renumbered after onGetEventInfoList
		// sorts them.
		m_eventUseData = new QuestMenuUseData[areaEventList.Count];
		
		for(int i = 0; i < m_eventUseData.Length;i++)
		{
			m_eventUseData[i].areaData.bingoAchieve = new int[3];
			m_eventUseData[i].forcusStage = new int[3];
			
			m_eventUseData[i].setDifficult = DifficultType.EASY;
			
			List<StageProgress> areaResult = new List<StageProgress>();
			foreach(StageProgress a in eventArea)
			{
				if(int.Parse(a.AreaId) == areaEventList[i])
				{
					areaResult.Add(a);
				}
			}
			m_eventUseData[i].stageData = new QuestStageData.UseData[3][];
			for(int j = 0;j < 3;j++)
			{
				var temp = new List<StageProgress>();
				foreach(StageProgress a in areaResult)
				{
					if( (int)a.StageDifficulty-1 == j)
					{
						temp.Add(a);
					}
				}
				var nsArray = temp.ToArray();
				
				m_eventUseData[i].stageData[j] = new QuestStageData.UseData[temp.Count];
				
				if(temp.Count > 0)
				{
					m_eventUseData[i].setDifficult = (DifficultType)(j+1);
				}
				
				for(int k = 0;k < temp.Count;k++)
				{
					// エリアに関する情報を一回だけ通す
					if (m_eventUseData[i].areaData.initFlg == false)
					{
						m_eventUseData[i].areaData.areaID = int.Parse(nsArray [k].AreaId);
						m_eventUseData[i].areaData.areaNo = i;
						m_eventUseData[i].areaData.areaName = nsArray[k].AreaName;
						m_eventUseData[i].areaData.ticketFlg = false;
						m_eventUseData[i].areaData.SetCampaign = string.Empty;
						m_eventUseData[i].areaData.areaType = (int)nsArray[k].AreaType;
						m_eventUseData[i].areaData.lastTime = nsArray[k].CampaignTerminationTime;
						m_eventUseData[i].areaData.lastCnt = (int)nsArray[k].CampaignRemainingCount;
						m_eventUseData[i].areaData.assetBundle = nsArray[k].AreaPic;
						m_eventUseData[i].areaData.initFlg = true;
						m_eventUseData[i].areaData.bingoAchieve =
							new int[3] {(int)nsArray[k].ChallengeEasyRate, (int)nsArray[k].ChallengeNormalRate, (int)nsArray[k].ChallengeHardRate};
					}
					if(k == 0)
					{
						m_eventUseData[i].forcusStage[j] = temp.Count-1;
					}
					m_eventUseData[i].stageData[j][k].stageNo = int.Parse(nsArray[k].StageId);
					m_eventUseData[i].stageData[j][k].stageLv = (int)nsArray[k].StageRecommendedPartyRank;
					m_eventUseData[i].stageData[j][k].difficulty = (int)nsArray[k].StageDifficulty;
					if (nsArray[k].ChallengeIsPerfect == true)
					{
						m_eventUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.PERFECT;
					}
					else if (nsArray[k].IsClear == true)
					{
						m_eventUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.CLEAR;
					}
					else if (nsArray[k].IsNew == true)
					{
						m_eventUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.NEW;
					}
					else
					{
						m_eventUseData[i].stageData[j][k].clearSituation = QuestStageData.ClearSituation.NONE;
					}
					m_eventUseData[i].stageData[j][k].defaultStamina = (int)nsArray[k].StageStamina;
					m_eventUseData[i].stageData[j][k].campaignStamina = (int)nsArray[k].CampaignStageStamina;
					m_eventUseData[i].stageData[j][k].wave = (int)nsArray[k].StageWaveNum;
					m_eventUseData[i].stageData[j][k].areaType = (int)nsArray[k].AreaType;
					m_eventUseData[i].stageData[j][k].ticketFlg = false;
				}
			}
		}
		
		// Runs after SetNextView so a newly opened normal area or stage overrides the restored
		// position.
		SetNewOpen(StateType.NORMAL_AREA);
		
		// Set last so QuestLoadCoroutine resumes only once both arrays exist.
		_stageProgressDone = true;
	}
	
	// チュートリアルフラグ更新
	public void onTutorial(TutorialResponse response)
	{
		_tutorialDone = true;
	}
	// チュートリアルフラグ更新失敗
	public void onTutorialFailed(int errorCode)
	{
		SetServerError((ErrorCode)errorCode);
		_tutorialDone = true;
	}
	
	// 行動ログチュートリアルフラグ更新
	public void onActionLog(ActionLogResponse response) 
	{
		_tutorialDone = true;
	}
	// 行動ログチュートリアルフラグ更新失敗
	public void onActionLogFailed(int errorCode)
	{
		SetServerError((ErrorCode)errorCode);
		_tutorialDone = true;
	}

	// ポイント上位3人の取得
	public void onGetBattleRankingList(List<RankingInfo> result)
	{
		// Three slots are prefilled (rank 1 as the player with 0 points, ranks 2 and 3 empty) and
		// overwritten by up to three entries; a null entry stops filling and leaves the rest at
		// their defaults.
		_rankingLoadDone = true;

		{
			m_rankdata = new QuestRankData.UseData[3];
			m_rankdata[0].rankNo = 1;
			m_rankdata[0].name = UniqueComponent<gv>.Instance.My.Name;
			m_rankdata[0].point = 0;
			m_rankdata[1].rankNo = 2;
			m_rankdata[1].name = string.Empty;
			m_rankdata[1].point = 0;
			m_rankdata[2].rankNo = 3;
			m_rankdata[2].name = string.Empty;
			m_rankdata[2].point = 0;
		}
		
		for(int i = 0;i < result.Count; ++i)
		{
			if( i >= 3)
			{
				Debug.LogWarning("Rankings in QuestMenu should not be greater than 3");
				break;
			}
			
			var data = result[i];
			if(data == null)
			{
				return;
			}
			m_rankdata[i].rankNo = (int)data.Rank;
			m_rankdata[i].name   = data.Name;
			m_rankdata[i].point  = (int)data.Score;
		}
	}
	public void onCheckInfoQuest(CheckInfoQuestResponse response)
	{
		// May later be replaced by 2 or 1 in _StateLoadData phase 8 when a raid is open.
		if (response.IsRaid == true) {
			buttonData.raidType = 3;
		} else {
			buttonData.raidType = 0;	
		}
		_keepAliveDone = true;
	}
	public void onCheckInfoQuestFailed(int errorCode)
	{
		SetServerError((ErrorCode)errorCode);
		_keepAliveDone = true;
	}
	public void onGetAssistant(GetAssistantResponse response){}
	public void onGetAssistantFailed(int errorCode){}
	
	public void onGetEventInfo(EventInfo result)
	{
		_eventDone = true;
	}
	/// <summary>
	/// Types 101 to 107 and QuestOpen become quest events; RaidOpen sets isRaidOpen and, at
	/// OpenLevelRaid or above, m_RaidOpen. Runs after onGetStageProgressList, whose arrays it
	/// edits.
	/// </summary>
	public void onGetEventInfoList(List<EventInfo> result)
	{
		_eventDone = true;
		List<EventInfo> questEventInfo = new List<EventInfo>();
		bool isRaidOpen = false;
		foreach(var eve in result)
		{
			if((long)eve.Type >= 101L && (long)eve.Type <= 107L)
			{
				questEventInfo.Add(eve);
				continue;
			}
			switch (eve.Type)
			{
				case gv.EventType.QuestOpen:
					questEventInfo.Add(eve);
					break;
				case gv.EventType.RaidOpen:
					if(UniqueComponent<gv>.Instance.My.Level >= UniqueComponent<gv>.Instance.Config.OpenLevelRaid)
					{
						m_RaidOpen = true;
					}
					isRaidOpen = true;
					break;
			}
		}

		foreach(var quest in questEventInfo)
		{
			for(var i = 0;i < m_normalUseData.Length;i++)
			{
				// Campaign events carry the campaign in Object1 and the area ID in Object2; the
				// Type check comes first so a QuestOpen event never has Object2 parsed here.
				if(quest.Type != gv.EventType.QuestOpen && int.Parse(quest.Object2) == m_normalUseData[i].areaData.areaID)
				{
					if(int.Parse(quest.Object2) == m_normalUseData[i].areaData.areaID)
					{
						m_normalUseData[i].areaData.SetCampaign = quest.Object1;
					}
				}
			}
			for(var i = 0;i < m_eventUseData.Length;i++)
			{
				if(quest.Type == gv.EventType.QuestOpen)
				{
					// QuestOpen events carry the area ID in Object1, priority in Object2 and
					// remaining count in Object3; count and end time are copied to every stage.
					if(int.Parse(quest.Object1) == m_eventUseData[i].areaData.areaID)
					{
						m_eventUseData[i].areaData.lastCnt  = int.Parse(quest.Object3);
						m_eventUseData[i].areaData.lastTime = quest.LastTime.ToString();
						m_eventUseData[i].areaData.areaPriority = int.Parse(quest.Object2);
						
						foreach(var stage in m_eventUseData[i].stageData)
						{
							for(var j = 0;j < stage.Length;j++)
							{
								stage[j].eventCount = int.Parse(quest.Object3);
								stage[j].eventEndTime = quest.LastTime.ToString();
							}
						}
						 
					}
				}
				else
				{
					if(int.Parse(quest.Object2) == m_eventUseData[i].areaData.areaID)
					{
						m_eventUseData[i].areaData.SetCampaign = quest.Object1.ToString();
					}
				}
			}
		}
		
		// レイドがオープン中だったら、クエストチケットはないので、通常ステージも制限をかける。
		if(isRaidOpen)
		{
			// While a raid is open, every normal area and each of its stages gets ticketFlg set.
			for(var i = 0; i < m_normalUseData.Length;++i)
			{
				m_normalUseData[i].areaData.ticketFlg = true;
				for(int j = 0; j < m_normalUseData[i].stageData.Length; ++j)
				{
					for(int k = 0; k < m_normalUseData[i].stageData[j].Length; ++k)
					{
						m_normalUseData[i].stageData[j][k].ticketFlg = true;
					}
				}
			}
			
			//おそらくイベントはチケット使用しないが、
			//念のため、使っていないかCheck
			for(var i = 0;i < m_eventUseData.Length;++i)
			{
				// An event area is flagged only if some stage has a non-zero defaultStamina; one
				// whose stages all have 0 stays unflagged.
				bool uflg = false;
				foreach(var stage in m_eventUseData[i].stageData)
				{
					foreach(var sdata in stage)
					{
						if(sdata.defaultStamina != 0)
						{
							uflg = true;
							break;
						}
					}
					if(uflg)
					{
						break;
					}
				}
				
				m_eventUseData[i].areaData.ticketFlg = uflg;
				
				foreach(var stage in m_eventUseData[i].stageData)
				{
					for(var j = 0;j < stage.Length;j++)
					{
						stage[j].ticketFlg = uflg;
					}
				}		
			}
		}
		
		
		// Sorted ascending by areaPriority, then areaNo renumbered to the new positions so indexes
		// match the poster list.
		if(m_eventUseData.Length > 1)
		{
			var list = m_eventUseData.ToList();
			list.Sort((a, b) => a.areaData.areaPriority - b.areaData.areaPriority);
			m_eventUseData	= list.ToArray();
		}
		for(var i = 0;i < m_eventUseData.Length;i++)
		{
			m_eventUseData[i].areaData.areaNo = i;
		}
		
		// Restoring the event position is skipped when a normal new-open target was already
		// chosen; SetNewOpen(EVENT_AREA) can then override the restored position with a new event
		// stage.
		if(Director.GameData.MissionInfo.QuestType == GameData.QuestTypes.Event && !m_NewOpen)
		{
			for(var i = 0;i < m_eventUseData.Length;i++)
			{
				SetNextView(m_eventUseData[i].areaData.areaID,i,StateType.EVENT_AREA);
			}
			SetNewOpen(StateType.EVENT_AREA);
		}
		
	}
	public void onGetRaidInfo(RaidInfo result) 
	{
		_eventDone = true;
	}
	public void onGetRaidAttackerInfo(RaidAttackerInfo result)
	{
		_eventDone = true;
	}
	public void onGetRaidAttackerInfoList(List<RaidAttackerInfo> result)
	{
		_eventDone = true;
	}
	public void onGetRaidInfoList(List<RaidInfo> result)
	{
		_eventDone = true;
		// raidAppearance becomes true if any raid is Alive.
		foreach(var data in result)
		{
			if(data.AliveStatus == gv.RaidAliveStatus.Alive)
			{
				raidAppearance = true;
			}
		}
	}
	public void onCheckInfoRaid(CheckInfoRaidResponse response)
	{
		_eventDone = true;
	}
	public void onCheckInfoRaidFailed(int errorCode)
	{
		_eventDone = true;
		SetServerError((ErrorCode)errorCode);
	}
	
	//チュートリアルチェック
	private bool CheckEventTutorial()
	{
		// Never true in review mode; otherwise true while tutorial flag 120 is unset and the level
		// reaches OpenLevelEventArea.
		var result = false;
		
		if (NetworkConfig.IsReviewing)
			return result;
		
		if(!UniqueComponent<gv>.Instance.My.TutorialFlag[120] && //イベント説明チュートリアルが未完了
		   UniqueComponent<gv>.Instance.My.Level >= UniqueComponent<gv>.Instance.Config.OpenLevelEventArea)//イベント解放レベル以上
		{
			result = true;
		}
		
		return result;
	}
	
	//強制チュートリアルチェック
	private void CheckForcingTutorial()
	{
		// Sets step 1 when game data reports the quest-and-party or second-battle tutorial; never
		// in review mode.
		if (NetworkConfig.IsReviewing)
			return;
		
		if (Director.GameData.IsTutorialQuestAndPartySelect || Director.GameData.IsTutorialBattleSecond)
		{
			forcingTutorial = 1;
		}
	}
	
	/// <summary>
	/// Acts only for the area whose ID matches MissionInfo.AreaId. A non-zero Difficulty selects
	/// the area, its difficulty and the poster whose stageNo equals StageId; StageId "5" in a HARD
	/// bucket of stages 3, 4, 5 focuses index 2. StageSelect mode then requests the stage list.
	/// </summary>
	private void SetNextView(int areaID, int areaNo, StateType _type)
	{
		if(areaID == int.Parse(Director.GameData.MissionInfo.AreaId))
		{
			if(Director.GameData.MissionInfo.Difficulty != 0)
			{
				if(_type == StateType.NORMAL_AREA)
				{
					m_rootState = StateType.NORMAL_AREA;
					m_SelectAreaNo = areaNo;
					
					m_normalUseData[areaNo].setDifficult = (DifficultType)Director.GameData.MissionInfo.Difficulty;
					
					for(int j = 0;j < m_normalUseData[areaNo].stageData[(int)m_normalUseData[areaNo].setDifficult - 1].Length;j++)
					{
						if(m_normalUseData[areaNo].stageData[(int)m_normalUseData[areaNo].setDifficult - 1][j].stageNo == int.Parse(Director.GameData.MissionInfo.StageId))
						{
							m_normalUseData[areaNo].forcusStage[(int)Director.GameData.MissionInfo.Difficulty - 1] = j;
						}
					}
					m_areaType = _type;
				}
				else if(_type == StateType.EVENT_AREA)
				{
					m_rootState = StateType.EVENT_AREA;
					m_SelectEventNo = areaNo;
					
					m_eventUseData[areaNo].setDifficult = (DifficultType)Director.GameData.MissionInfo.Difficulty;
					
					for(int j = 0;j < m_eventUseData[areaNo].stageData[(int)m_eventUseData[areaNo].setDifficult - 1].Length;j++)
					{
						if(m_eventUseData[areaNo].stageData[(int)m_eventUseData[areaNo].setDifficult - 1][j].stageNo == int.Parse(Director.GameData.MissionInfo.StageId))
						{
							m_eventUseData[areaNo].forcusStage[(int)Director.GameData.MissionInfo.Difficulty - 1] = j;
						}
					}
					m_areaType = _type;
				}
			}
			
			if(Director.GameData.MissionInfo.QuestMode == GameData.QuestModes.StageSelect)
			{
				m_rootState = StateType.STAGE;
			}
		}
	}
	
	
	//メインシーンのエラー情報の取得
	public ErrorDealings GetMainBaseErrorDealing()
	{
		return GetErrorDealing(ServerError);
	}
	
	//ダイアログの終了状態を返す
	public bool GetDialogEnd()
	{
		// No dialog counts as closed.
		if(_dialog == null)
		{
			return true;
		}
		if(_dialog.Result != DialogCommon.Results.None)
		{
			return true;
		}
		return false;
	}
	
	//set new open
	private void SetNewOpen (StateType type)
	{
		// Scans each open progress entry, a later match overriding an earlier one. For normal
		// areas, stage 1 on EASY means a new area, opened at EASY; any other stage means a new
		// stage, opened in its stage list focused on the first poster. For events only the
		// new-stage case is handled.
		foreach (var t_result in m_progresResult)
		{
			if(t_result.IsOpen == true)
			{
				if(type == StateType.NORMAL_AREA)
				{
					if(t_result.StageId == "1" && t_result.StageDifficulty ==1)
					{
						if(t_result.AreaType == gv.AreaType.Normal)
						{
							//Area開放
							m_NewOpen = true;
							m_dontTouchArea.SetActive(true);
							m_rootState = StateType.NORMAL_AREA;
							for(int i = 0; i < m_normalUseData.Length; ++i)
							{
								if(m_normalUseData[i].areaData.areaID == int.Parse(t_result.AreaId))
								{
									m_SelectAreaNo = i;
									break;
								}
							}
							m_SelectDifficult = DifficultType.EASY;
						}
					}
					else
					{
						if(t_result.AreaType == gv.AreaType.Normal)
						{
							//Stage開放
							m_rootState = StateType.STAGE;
							m_NewOpen = true;
							m_dontTouchArea.SetActive(true);
							for(int i = 0; i < m_normalUseData.Length; ++i)
							{
								if(m_normalUseData[i].areaData.areaID == int.Parse(t_result.AreaId))
								{
									m_SelectAreaNo = i;
									m_areaType = StateType.NORMAL_AREA;
									m_normalUseData[i].setDifficult = (DifficultType)(int)t_result.StageDifficulty;
									m_normalUseData[m_SelectAreaNo].forcusStage[(int)m_normalUseData[i].setDifficult - 1] = 0;
									break;
								}
							}
						}
					}
				}
				else if(type == StateType.EVENT_AREA)
				{
					if(!(t_result.StageId == "1" && t_result.StageDifficulty ==1))
					{
						if(t_result.AreaType != gv.AreaType.Normal)
						{
							//お知らせだけ送り先がStageになる
							m_rootState = StateType.STAGE;
							m_NewOpen = true;
							m_dontTouchArea.SetActive(true);
							for(int i = 0; i < m_eventUseData.Length; ++i)
							{
								if(m_eventUseData [i].areaData.areaID == int.Parse(t_result.AreaId))
								{
									m_SelectEventNo = i;
									m_areaType = StateType.EVENT_AREA;
									m_eventUseData [i].setDifficult = (DifficultType)(int)t_result.StageDifficulty;
									m_eventUseData [m_SelectEventNo].forcusStage[(int)m_eventUseData [i].setDifficult - 1] = 0;
									break;
								}
							}
						}
					}
				}
			}
		}
	}
}
