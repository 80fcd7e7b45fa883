/*
 * Holds the data and server workflows behind the sortie screen: the chosen party, stage progress,
 * assistants, stamina items and the event information that applies to the chosen area. Each public
 * OnServer* entry method resets the shared load flags, clears the state stack and pushes one state
 * method. On each tick that state starts a coroutine, waits for its callback, shows an error
 * dialog when needed and then pops itself. Each coroutine sends requests through RequestHelper one
 * at a time and waits for them. The listener callbacks below end each wait by setting
 * _monsterLoaded and store their results in these fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Pluto;
using Pluto.Sortie;
using Pluto.Network;
using Pluto.Network.DB;
using Pluto.Model;

/// <summary>
/// Receives every network reply itself, so each request passes this instance as its listener, and
/// the reply handlers write straight into the fields the screen reads.
/// </summary>
public class SortieData : ScenePlutoBase
	, Pluto.Network.GetAssistantListener.IEventListener
	, Pluto.Network.TutorialListener.IEventListener
	, Pluto.Network.UseGemListener.IEventListener
	, Pluto.Network.UseItemListener.IEventListener
	, Pluto.Network.DB.IGetMonsterListener
	, Pluto.Network.DB.IGetMonsterListListener
	, Pluto.Network.DB.IGetPartyListener
	, Pluto.Network.DB.IGetItemListListener
	, Pluto.Network.DB.IGetStageProgressListListener
	, Pluto.Network.DB.IGetEventInfoListener
{
	public GameObject _maskLayer;
	[SerializeField]
	private SceneSortieMenu _sceneBase;

	/// <summary>
	/// Starts true and is set false when a server sequence begins. It is set true again only when
	/// the whole coroutine ends with no server error.
	/// </summary>
	private bool _serverLoaded = true;
	/// <summary>
	/// Serves as the one completion flag for every request: it is cleared before a request is sent,
	/// the coroutine waits while it is false, and each success or failure handler sets it true.
	/// </summary>
	private bool _monsterLoaded;
	/// <summary>
	/// Counts onGetParty replies. The party wait loop waits while it is not positive, and nothing
	/// in this class resets it.
	/// </summary>
	private int _teamCount;

	/// <summary>
	/// These UI update flags are read and cleared by the screen. Only the stage progress step here
	/// sets two of them, when returning from battle.
	/// </summary>
	private bool _foreignUpdateFlag = false;
	private bool _partyStageInfoUpdateFlag = false;
	private bool _partyScrollInfoUpdateFlag = false;
	private bool _partyEnterBtnUpdateFlag = false;
	private bool _detailsBaseUpdateFlag = false;
	private bool _tutorialFlag = false;
	/// <summary>
	/// Both stamina workflows clear it once their request finishes, whether it succeeded or failed.
	/// </summary>
	private bool _foreignGoFlag = false;
	/// <summary>
	/// Set only while event info is parsed, when any RaidOpen event arrives, whatever its area.
	/// </summary>
	private bool _openRaidFlag = false;

	public bool ForeignUpdateFlag{
		get{return this._foreignUpdateFlag;}
		set{this._foreignUpdateFlag = value;}
	}

	public bool ForeignGoFlag{
		get{return this._foreignGoFlag;}
		set{this._foreignGoFlag = value;}
	}

	public bool ServerLoaded{
		get{return this._serverLoaded;}
		set{this._serverLoaded = value;}
	}

	public bool PartyStageInfoUpdateFlag{
		get{return this._partyStageInfoUpdateFlag;}
		set{this._partyStageInfoUpdateFlag = value;}
	}

	public bool PartyScrollInfoUpdateFlag{
		get{return this._partyScrollInfoUpdateFlag;}
		set{this._partyScrollInfoUpdateFlag = value;}
	}
	public bool DetailsBaseUpdateFlag{
		get{return this._detailsBaseUpdateFlag;}
		set{this._detailsBaseUpdateFlag = value;}
	}

	public bool PartyEnterBtnUpdateFlag{
		get{return this._partyEnterBtnUpdateFlag;}
		set{this._partyEnterBtnUpdateFlag = value;}
	}

	public bool OpenRaidFlag{
		get{return this._openRaidFlag;}
	}

	public bool TutorialFlag{
		get{return this._tutorialFlag;}
		set{this._tutorialFlag = value;}
	}

	/// <summary>
	/// Holds friend and non-friend assistants together, sorted with friends first, despite the
	/// field name.
	/// </summary>
	private List<AssistantData> _friendAssistant = new List<AssistantData>();
	public List<AssistantData> FriendAssistant{
		get{return this._friendAssistant;}
		set{this._friendAssistant = value;}
	}

	private AssistantData _selectAssistant;
	public AssistantData SelectAssistant{
		get{return this._selectAssistant;}
		set{this._selectAssistant = value;}
	}

	private Monster _selectMonster;
	public Monster SelectMonster{
		get{return this._selectMonster;}
		set{this._selectMonster = value;}
	}

	private GameObject _detaileMonsterObj;
	private GameObject _detaileMonsterIconObj;

	public GameObject DetaileMonsterObj {
	  get { return this._detaileMonsterObj; }
	  set { this._detaileMonsterObj = value; }
	}

	public GameObject DetaileMonsterIconObj {
	  get { return this._detaileMonsterIconObj; }
	  set { this._detaileMonsterIconObj = value; }
	}

	private int _selectPartyId;
	public int SelectPartyId{
		get{return this._selectPartyId;}
		set{this._selectPartyId = value;}
	}

	/// <summary>
	/// Stage progress that matches the last mission's area, stage and difficulty, or else the first
	/// entry. The event filter depends on it, so stage progress must load before event info.
	/// </summary>
	private StageProgress _selectStageProg;
	public StageProgress SelectStageProg{
		get{return this._selectStageProg;}
		set{this._selectStageProg = value;}
	}

	private SortieBundleLoad _sortieBundel;
	public SortieBundleLoad SortieBundle{
		get{return this._sortieBundel;}
		set{this._sortieBundel=value;}
	}

	private Item _staminaDrinkItem;
	public Item StaminaDrinkItem{
		get{return this._staminaDrinkItem;}
		set{this._staminaDrinkItem = value;}
	}

	/// <summary>
	/// Quest events for the selected area, rebuilt by onGetEventInfoList. Each single-event field
	/// below keeps only the last event of its type.
	/// </summary>
	private List<EventInfo> _eventInfoQuest = new List<EventInfo>();
	public List<EventInfo> EventInfoQuest{
		get{return this._eventInfoQuest;}
		set{this._eventInfoQuest=value;}
	}

	private EventInfo _eventInfoQuestCostStamina = null;
	public EventInfo EventInfoQuestCostStamina{
		get{return this._eventInfoQuestCostStamina;}
		set{this._eventInfoQuestCostStamina = value;}
	}

	private EventInfo _eventInfoQuestDrop = null;
	public EventInfo EventInfoQuestDrop{
		get{return this._eventInfoQuestDrop;}
		set{this._eventInfoQuestDrop = value;}
	}

	private EventInfo _eventInfoQuestBonusWave = null;
	public EventInfo EventInfoQuestBonusWave{
		get{return this._eventInfoQuestBonusWave;}
		set{this._eventInfoQuestBonusWave = value;}
	}

	private EventInfo _eventInfoQuestGetCoin = null;
	public EventInfo EventInfoQuestGetCoin{
		get{return this._eventInfoQuestGetCoin;}
		set{this._eventInfoQuestGetCoin = value;}
	}

	private EventInfo _eventInfoQuestGetExp = null;
	public EventInfo EventInfoQuestGetExp{
		get{return this._eventInfoQuestGetExp;}
		set{this._eventInfoQuestGetExp = value;}
	}

	private EventInfo _eventInfoQuestGetScore = null;
	public EventInfo EventInfoQuestGetScore{
		get{return this._eventInfoQuestGetScore;}
		set{this._eventInfoQuestGetScore = value;}
	}

	private EventInfo _eventInfoQuestTreasure = null;
	public EventInfo EventInfoQuestTreasure{
		get{return this._eventInfoQuestTreasure;}
		set{this._eventInfoQuestTreasure = value;}
	}
	/// <summary>
	/// The QuestOpen event for the selected area. It has no accessor and is read only by
	/// CheckEventArea.
	/// </summary>
	private EventInfo _eventInfoQuestOpen = null;

	private List<EventInfo> _eventInfoRaid = new List<EventInfo>();
	public List<EventInfo> EventInfoRaid{
		get{return this._eventInfoRaid;}
		set{this._eventInfoRaid=value;}
	}

	private EventInfo _eventInfoRaidGetScore = null;
	public EventInfo EventInfoRaidGetScore{
		get{return this._eventInfoRaidGetScore;}
		set{this._eventInfoRaidGetScore = value;}
	}

	/// <summary>
	/// A fixed scale of 2 returned to callers. Nothing in this class uses it.
	/// </summary>
	public float MonsterScale{
		get{return (2.0f);}
	}

	// Awake.
	protected override void Awake()
	{
	}
	// Start.
	protected override void Start()
	{
		// Prame set.
		this._maskLayer.SetActive(false);
	}

	/// <summary>
	/// Returns 0 when the area has no open event, or when it is still running and Object3 is not
	/// zero. Returns 1 when its end time has passed, and 2 when it is still running and Object3
	/// parses to 0.
	/// </summary>
	public int CheckEventArea()
	{
		if(this._eventInfoQuestOpen == null){
			return 0;
		}
		EventInfo info = this._eventInfoQuestOpen;

		// event clear check
		int notice = int.Parse(info.Object3);
		// The end time is turned into a string and parsed back with DateTime.Parse, so both steps
		// use the current culture's format.
		string lastTime = info.LastTime.ToString();
		bool complete = false;
		if( lastTime != string.Empty ){
			var now = UniqueComponent<gv>.Instance.Now.ServerTime;
			var end = DateTime.Parse(lastTime);
			TimeSpan sa = end - now;
			// The event counts as complete when no component of the time left is positive. For
			// example, 0:00:30 left has Seconds 30 and stays open. A time already past, or under
			// one second such as 0.5 s, makes every component zero or negative and counts as
			// complete.
			if( !(sa.Days>0 || sa.Hours>0 || sa.Minutes>0 || sa.Seconds>0) ){
				complete = true;
			}
		}
		if(complete == true){
			return 1;
		}else if(notice == 0){
			return 2;
		}
		return 0;
	}
	/// <summary>
	/// Starts the full reload: monsters, parties, items, assistants, stage progress and events.
	/// Resetting _loadStep to 0 makes the coroutine begin at the first request.
	/// </summary>
	public void OnServerFriendConnector_() {
		this._maskLayer.SetActive(true);
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		this._serverLoaded = this._monsterLoaded = false;
		this._sceneBase.ServerErrorCheck = true;
		this._loadStep = 0;
		this.State.Phase = 0;
		// The stack is cleared before the push, so this state replaces any workflow still running.
		this.State.Clear();
		this.State.Push(this.StateServerFriendConnector, 0, 0);
	}

	/// <summary>
	/// Phases: 0 starts the coroutine; 1 waits for its callback; 2 waits for the error dialog to
	/// open; 4 waits for it to close and applies the chosen error handling; 3 pops the state. Every
	/// path returns Yield.
	/// </summary>
	StateStack.Result StateServerFriendConnector() {
		StateStack.Result result = StateStack.Result.Yield;
		if( this.State.Phase == 0 ){
			this.State.Phase = 1;
			this._maskLayer.SetActive(true);
			// The callback moves the phase to 3 on success or to 2 on error. Until it runs, the
			// state stays at phase 1.
			StartCoroutine(this.CoroutineServerFriendConnector_((Pluto.Network.ErrorCode r) => {
				if(r==ErrorCode.Error_None){
					this._maskLayer.SetActive(false);
					this.State.Phase = 3;
					return;
				}

				this._maskLayer.SetActive(false);
				this._sceneBase.SetErrorCode(r);
				this._sceneBase.SetErrorCodeDialog();
				this._sceneBase.SetLoadDeactivate();
				this.State.Phase = 2;
				return;
			}));
			return result;
		}
		if( this.State.Phase == 1 ){
			return result;
		}
		// Phase 4 cannot be reached until the dialog reports that it has finished opening, so its
		// close state is never read too early.
		if( this.State.Phase == 2 ){
			if(this._sceneBase.GetDialogOpenEnd()==true){
				this.State.Phase = 4;
			}
			return result;
		}
		if( this.State.Phase == 4 ){
			if(this._sceneBase.GetDialogEnd()==true){
				if(this._sceneBase.GetMainBaseErrorDealing()==Pluto.Network.ErrorDealings.Retry) {
					// リトライ(Loadingに戻り再通信)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()>=Pluto.Network.ErrorDealings.Reboot) {
					// トップへ行く(デフォルトがトップへ行く)
					this._maskLayer.SetActive(true);
					// With Reboot or any higher handling the mask stays up, and this state never
					// leaves phase 1 again.
					this.State.Phase = 1;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()==Pluto.Network.ErrorDealings.Warning) {
					// Warning skips the failed request: _loadStep moves past it, and the restarted
					// coroutine resumes at the next step. Retry keeps _loadStep, so the same step
					// is sent again.
					this._loadStep ++;
					this.State.Phase = 0;
				} else {
					// 何もしない(Loadingに戻る)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				}
			}
			return result;
		}
		if( this.State.Phase == 3 ){
			this.State.Pull();
			return result;
		}
		return result;
	}

	/// <summary>
	/// Marks the tutorial step on the server, using the same error handling phases as the full
	/// reload.
	/// </summary>
	public void OnServerFriendTutorial() {
		this._maskLayer.SetActive(true);
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		this._serverLoaded = this._monsterLoaded = false;
		this._sceneBase.ServerErrorCheck = true;
		this._loadStep = 0;
		this.State.Phase = 0;
		this.State.Clear();
		this.State.Push(this.StateServerFriendTutorial, 0, 0);
	}

	/// <summary>
	/// Works like StateServerFriendConnector. With Warning it increments _loadStep and restarts,
	/// but the tutorial coroutine does not read _loadStep.
	/// </summary>
	StateStack.Result StateServerFriendTutorial() {
		StateStack.Result result = StateStack.Result.Yield;
		if( this.State.Phase == 0 ){
			this.State.Phase = 1;
			this._maskLayer.SetActive(true);
			StartCoroutine(this.CoroutineServerFriendTutorial((Pluto.Network.ErrorCode r) => {
				if(r==ErrorCode.Error_None){
					this._maskLayer.SetActive(false);
					this.State.Phase = 3;
					return;
				}

				this._maskLayer.SetActive(false);
				this._sceneBase.SetErrorCode(r);
				this._sceneBase.SetErrorCodeDialog();
				this._sceneBase.SetLoadDeactivate();
				this.State.Phase = 2;
				return;
			}));
			return result;
		}
		if( this.State.Phase == 1 ){
			return result;
		}
		if( this.State.Phase == 2 ){
			if(this._sceneBase.GetDialogOpenEnd()==true){
				this.State.Phase = 4;
			}
			return result;
		}
		if( this.State.Phase == 4 ){
			if(this._sceneBase.GetDialogEnd()==true){
				if(this._sceneBase.GetMainBaseErrorDealing()==Pluto.Network.ErrorDealings.Retry) {
					// リトライ(Loadingに戻り再通信)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()>=Pluto.Network.ErrorDealings.Reboot) {
					// トップへ行く(デフォルトがトップへ行く)
					this._maskLayer.SetActive(true);
					this.State.Phase = 1;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()==Pluto.Network.ErrorDealings.Warning) {
					this._loadStep ++;
					this.State.Phase = 0;
				} else {
					// 何もしない(Loadingに戻る)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				}
			}
			return result;
		}
		if( this.State.Phase == 3 ){
			this.State.Pull();
			return result;
		}
		return result;
	}

	/// <summary>
	/// Spends a stamina drink and then refreshes the item list. The gem variant below uses the same
	/// reset steps.
	/// </summary>
	public void OnServerUseStaminaItem() {
		this._maskLayer.SetActive(true);
		// サーバーエラーチェック前に
		this._sceneBase.ServerErrorCheck = true;
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		this._serverLoaded = this._monsterLoaded = false;
		this._loadStep = 0;
		this.State.Phase = 0;
		this.State.Clear();
		this.State.Push(this.StateServerUseStaminaItem, 0, 0);
	}

	/// <summary>
	/// Spends gems for stamina and does not refresh items afterwards.
	/// </summary>
	public void OnServerUseStaminaGem() {
		this._maskLayer.SetActive(true);
		// サーバーエラーチェック前に
		this._sceneBase.ServerErrorCheck = true;
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		this._serverLoaded = this._monsterLoaded = false;
		this._loadStep = 0;
		this.State.Phase = 0;
		this.State.Clear();
		this.State.Push(this.StateServerUseStaminaGem, 0, 0);
	}

	/// <summary>
	/// Same phases as the reload state, except that Warning clears the error state, hides the mask
	/// and finishes at phase 3 rather than restarting.
	/// </summary>
	StateStack.Result StateServerUseStaminaItem() {
		StateStack.Result result = StateStack.Result.Yield;
		if( this.State.Phase == 0 ){
			this.State.Phase = 1;
			this._maskLayer.SetActive(true);
			StartCoroutine(this.CoroutineServerUseStaminaItem((Pluto.Network.ErrorCode r) => {
				if(r==ErrorCode.Error_None){
					this._maskLayer.SetActive(false);
					this._foreignGoFlag = false;
					this.State.Phase = 3;
					return;
				}
				this._maskLayer.SetActive(false);
				this._foreignGoFlag = false;
				this._sceneBase.SetErrorCode(r);
				this._sceneBase.SetErrorCodeDialog();
				this._sceneBase.SetLoadDeactivate();
				this.State.Phase = 2;
				return;
			}));
			return result;
		}
		if( this.State.Phase == 1 ){
			return result;
		}
		if( this.State.Phase == 2 ){
			if(this._sceneBase.GetDialogOpenEnd()==true){
				this.State.Phase = 4;
			}
			return result;
		}
		if( this.State.Phase == 4 ){
			if(this._sceneBase.GetDialogEnd()==true){
				if(this._sceneBase.GetMainBaseErrorDealing()==Pluto.Network.ErrorDealings.Retry) {
					// リトライ(Loadingに戻り再通信)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()>=Pluto.Network.ErrorDealings.Reboot) {
					// トップへ行く(デフォルトがトップへ行く)
					this._maskLayer.SetActive(true);
					this.State.Phase = 1;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()==Pluto.Network.ErrorDealings.Warning) {
					// A warning after using an item is treated as done, with no further request.
					this.ClearServerError(true);
					this._sceneBase.SetErrorCodeCrear();
					this._maskLayer.SetActive(false);
					this._sceneBase.ServerErrorCheck = false;
					this.State.Phase = 3;
				} else {
					// 何もしない(Loadingに戻る)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				}
			}
			return result;
		}
		if( this.State.Phase == 3 ){
			this.State.Pull();
			return result;
		}
		return result;
	}

	/// <summary>
	/// Same phases and warning handling as StateServerUseStaminaItem, driving the gem coroutine.
	/// </summary>
	StateStack.Result StateServerUseStaminaGem() {
		StateStack.Result result = StateStack.Result.Yield;
		if( this.State.Phase == 0 ){
			this.State.Phase = 1;
			this._maskLayer.SetActive(true);
			StartCoroutine(this.CoroutineServerUseStaminaGem((Pluto.Network.ErrorCode r) => {
				if(r==ErrorCode.Error_None){
					this._maskLayer.SetActive(false);
					this._foreignGoFlag = false;
					this.State.Phase = 3;
					return;
				}
				this._maskLayer.SetActive(false);
				this._foreignGoFlag = false;
				this._sceneBase.SetErrorCode(r);
				this._sceneBase.SetErrorCodeDialog();
				this._sceneBase.SetLoadDeactivate();
				this.State.Phase = 2;
				return;
			}));
			return result;
		}
		if( this.State.Phase == 1 ){
			return result;
		}
		if( this.State.Phase == 2 ){
			if(this._sceneBase.GetDialogOpenEnd()==true){
				this.State.Phase = 4;
			}
			return result;
		}
		if( this.State.Phase == 4 ){
			if(this._sceneBase.GetDialogEnd()==true){
				if(this._sceneBase.GetMainBaseErrorDealing()==Pluto.Network.ErrorDealings.Retry) {
					// リトライ(Loadingに戻り再通信)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()>=Pluto.Network.ErrorDealings.Reboot) {
					// トップへ行く(デフォルトがトップへ行く)
					this._maskLayer.SetActive(true);
					this.State.Phase = 1;
				} else if (this._sceneBase.GetMainBaseErrorDealing ()==Pluto.Network.ErrorDealings.Warning) {
					this.ClearServerError(true);
					this._sceneBase.SetErrorCodeCrear();
					this._maskLayer.SetActive(false);
					this._sceneBase.ServerErrorCheck = false;
					this.State.Phase = 3;
				} else {
					// 何もしない(Loadingに戻る)
					this._sceneBase.SetLoadActive ();
					// やり直し
					this.State.Phase = 0;
				}
			}
			return result;
		}
		if( this.State.Phase == 3 ){
			this.State.Pull();
			return result;
		}
		return result;
	}

	/// <summary>
	/// Index of the next request step in a multi-step coroutine. It persists across retries, so a
	/// restarted coroutine resumes where it failed.
	/// </summary>
	private int _loadStep;

	/// <summary>
	/// Runs steps 0 to 4 in order, and each step advances _loadStep only on success. A step whose
	/// number is below _loadStep is skipped and Math.Max carries the step forward. For example,
	/// entering with _loadStep 2 skips steps 0 and 1, then runs steps 2, 3 and 4.
	/// </summary>
	private IEnumerator CoroutineServerFriendConnector_(System.Action<Pluto.Network.ErrorCode> callback ){
		this.ClearServerError (true);
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		// r_001
		if( this._loadStep == 0 ){
			// Records whether the monster list succeeded. The party loop below clears the error,
			// so this flag carries that result into the final check.
			bool mon = false;
			Director.GameData.ClearUserData();

			// サーバから自分のモンスター情報をもらう
			GameHelper.Log("Get monster list request.");
			// Monsters must be loaded before parties, because onGetParty looks up each slot's
			// monster by id in Director.GameData.
			Pluto.Network.RequestHelper.getMonsterList((Pluto.Network.DB.IGetMonsterListListener)this, false, false);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false);
			}));

			// モンスターリスト取得成功したらパーティリストの情報を更新
			if(this._serverError == ErrorCode.Error_None ){
				mon = true;
			}

			GameHelper.Log("Get party list request.");
			// Loops over 3 parties with 5 slots each. Each party is emptied before its request, so
			// slots missing from the reply stay null. The loop stops at the first failing party.
			for( int i=0; i<3;i++ ){
				for( int j=0; j<5;j++ ){
					Director.GameData.SetTeamMonsterAt( i, j, null );
				}
				this.ClearServerError (true);
				Pluto.Network.RequestHelper.getParty(this, i);
				yield return StartCoroutine(this.CoroutineTimeOut(()=>{
					return (this._teamCount<=0);
				}));
				if(this._serverError != ErrorCode.Error_None ){
					break;
				}
			}
			// Advances only when both the monster list and every party request succeeded.
			// Otherwise step 0 runs again on retry.
			if(this._serverError == ErrorCode.Error_None && mon == true ){
				this._loadStep = 1;
			}
		}else{
			// In this branch _loadStep is already 1 or more, so it is never lowered.
			this._loadStep = Math.Max(this._loadStep, 1);
		}

		// Item, assistant, stage and event steps all reuse _monsterLoaded as their reply flag, so
		// it is cleared before each send.
		if( this._loadStep == 1 ){
			this.ClearServerError (true);
			this._monsterLoaded = false;

			// 全種類取得
			GameHelper.Log("Get item request...");
			Pluto.Network.RequestHelper.getItemList(this, gv.ItemType.All);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false );
			}));
			if(this._serverError == ErrorCode.Error_None ){
				this._loadStep = 2;
			}
		}else if(this._serverError == ErrorCode.Error_None ){
			this._loadStep = Math.Max(this._loadStep, 2);
		}

		if( this._loadStep == 2 ){
			this.ClearServerError (true);
			this._monsterLoaded = false;
			// 助っ人取得
			GameHelper.Log("Get Assistant list request.");
			Pluto.Network.RequestHelper.getAssistant(this);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false);
			}));
			if(this._serverError == ErrorCode.Error_None ){
				this._loadStep = 3;
			}
		}else if(this._serverError == ErrorCode.Error_None ){
			this._loadStep = Math.Max(this._loadStep, 3);
		}

		if( this._loadStep == 3 ){
			this.ClearServerError (true);
			this._monsterLoaded = false;

			Pluto.Network.RequestHelper.getStageProgressList(this, false);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false);
			}));

			if(this._serverError == ErrorCode.Error_None ){
				// After a battle the previous mission's party and helper are selected again. The
				// loop does not break, so the last assistant with a matching id wins.
				if(Director.PrevScene=="BattleLoader"){
					this._selectPartyId = (int)Director.GameData.MissionInfo.PartyNo;
					this.PartyStageInfoUpdateFlag = true;
					this.PartyScrollInfoUpdateFlag = true;
					foreach( AssistantData info in this.FriendAssistant ){
						if( info.baseData.Id == Director.GameData.MissionInfo.FriendUserId ){
								this._selectAssistant = info;
						}
					}
				}
				this._loadStep = 4;
			}
		}else if(this._serverError == ErrorCode.Error_None ){
			this._loadStep = Math.Max(this._loadStep, 4);
		}

		// Step 4 is last and does not advance _loadStep. Any error is reported through the
		// callback.
		if( this._loadStep == 4 ){
			this.ClearServerError (true);
			this._monsterLoaded = false;

			GameHelper.Log("Get Event Info request.");
			Pluto.Network.RequestHelper.getEventInfoList(this);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false);
			}));
		}

		//全部うまくいったら
		if( this._serverError == ErrorCode.Error_None) {
			this._serverLoaded = true;
		}

		// The callback drives the state machine. The coroutine ends here either way.
		callback(this._serverError);
	}

	/// <summary>
	/// A single request with the fixed value 100L. It waits for onTutorial or onTutorialFailed.
	/// </summary>
	private IEnumerator CoroutineServerFriendTutorial(System.Action<Pluto.Network.ErrorCode> callback ){
		this.ClearServerError (true);
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();
		this._monsterLoaded = false;

		GameHelper.Log("tutorila flag request.");
		Pluto.Network.RequestHelper.tutorial(this, 100L);
		yield return StartCoroutine(this.CoroutineTimeOut(()=>{
			return (this._monsterLoaded==false);
		}));

		//全部うまくいったら
		if( this._serverError == ErrorCode.Error_None) {
			this._serverLoaded = true;
		}
		callback(this._serverError);
	}

	/// <summary>
	/// Step 0 spends the item and step 1 refreshes the items so StaminaDrinkItem shows the new
	/// count. A retry with _loadStep at 1 skips the spend and only refreshes.
	/// </summary>
	private IEnumerator CoroutineServerUseStaminaItem(System.Action<Pluto.Network.ErrorCode> callback ){
		this.ClearServerError (true);
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		// r_001
		if( this._loadStep == 0 ){
			GameHelper.Log("use stamina item  request.");
			this._monsterLoaded = false;
			Pluto.Network.RequestHelper.useItem(this, Pluto.Model.Item.Id.StaminaDrink);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false);
			}));
			if(this._serverError == ErrorCode.Error_None ){
				this._loadStep = 1;
			}
		}else{
			// Any nonzero step is forced to 1, so this workflow never goes past the refresh step.
			this._loadStep = 1;
		}

		if( this._loadStep == 1 ){
			this.ClearServerError (false);
			this._monsterLoaded = false;

			// 全種類取得
			GameHelper.Log("Get item request...");
			Pluto.Network.RequestHelper.getItemList(this, gv.ItemType.All);
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false );
			}));
			if(this._serverError == ErrorCode.Error_None ){
				this._loadStep = 2;
			}
		}else if(this._serverError == ErrorCode.Error_None ){
			this._loadStep = 2;
		}

		//全部うまくいったら
		if( this._serverError == ErrorCode.Error_None) {
			this._serverLoaded = true;
		}
		callback(this._serverError);
	}

	/// <summary>
	/// Only step 0 exists: one useGem request with a fixed string argument, and its result goes to
	/// the callback.
	/// </summary>
	private IEnumerator CoroutineServerUseStaminaGem(System.Action<Pluto.Network.ErrorCode> callback ){
		this.ClearServerError (true);
		// エラーコード情報初期化
		this._sceneBase.SetErrorCodeCrear ();

		// r_001
		if( this._loadStep == 0 ){
			GameHelper.Log("use stamina item  request.");
			this._monsterLoaded = false;
			Pluto.Network.RequestHelper.useGem(this, "10");
			yield return StartCoroutine(this.CoroutineTimeOut(()=>{
				return (this._monsterLoaded==false);
			}));
			if(this._serverError == ErrorCode.Error_None ){
				this._loadStep = 1;
			}
		}else{
			this._loadStep = 1;
		}

		//全部うまくいったら
		if( this._serverError == ErrorCode.Error_None) {
			this._serverLoaded = true;
		}
		callback(this._serverError);
	}

	/// <summary>
	/// Rewinds and enables the button's release tween and shows the mask layer. The caller gets the
	/// tween, and nothing here hides the mask again.
	/// </summary>
	public TweenScale SetBtnClickAnime(GameObject obj){
		var anime = obj.GetComponent<TapReaction>().ReleaseTween;
		anime.enabled = true;
		anime.ResetToBeginning();
		this.SetMaskDisp(true);
		return anime;
	}

	public void SetMaskDisp(bool flag){
		this._maskLayer.SetActive(flag);
	}
	public bool GetMaskDisp(){
		return this._maskLayer.activeSelf;
	}
	/// <summary>
	/// A null name is ignored. Otherwise the sound plays with both numeric arguments set to 1.0f.
	/// </summary>
	public void SePlay(string se)
	{
		if (se == null) {
			return;
		}
		Director.SoundManager.Play (se, 1.0f, 1.0f);
	}

	/// <summary>
	/// Returns false for null or once the server time is past LastTime. Returns true while the
	/// event has zero or more seconds left.
	/// </summary>
	public bool QuestEventOpenCheck(EventInfo info )
	{
		if(info==null){
			return false;
		}

		TimeSpan sa =	info.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
		if(sa.TotalSeconds < 0){
			return false;
		}
		return true;
	}

	/// <summary>
	/// One assistant candidate: the other user plus the three monsters found at the same index in
	/// the response's sync arrays.
	/// </summary>
	public class AssistantData
	{
		public OtherUser baseData;
		public Monster syncData1;
		public Monster syncData2;
		public Monster syncData3;
	}

	// IGetMonsterListListener.
	public void onGetMonster( Monster result ) {
		// Only logs the monster and does not set _monsterLoaded, so no wait here relies on this
		// callback.
		Logger.info("<color=yellow>"
			+ string.Format("Id : {0}, MonsterId : {1}, MonsterModelId : {2}, Level : {3}",
				result.Id,
				result.MonsterId,
				result.MonsterModelId,
				result.Level)
			+ "</color>");

	}
	/// <summary>
	/// Replaces the whole monster list in Director.GameData and ends the monster wait.
	/// </summary>
	public void onGetMonsterList( List<Pluto.Model.Monster> result )
	{
		Director.GameData.Monsters = result;
		this._monsterLoaded = true;

	}

	/// <summary>
	/// Places each returned monster in its party and slot number. An id not found is passed on as
	/// whatever GetMonsterWithId returns.
	/// </summary>
	public void onGetParty( List<Party> result )
	{
		// まとめて管理に変更
		foreach (Party info in result) {
			Monster monster = Director.GameData.GetMonsterWithId (info.UserMonsterId);
			// パーティ情報更新
			Director.GameData.SetTeamMonsterAt ((int)info.PartyNo, (int)info.SlotNo, monster);
		}

		this._teamCount++;

	}

	/// <summary>
	/// Rebuilds the assistant list from friends first, then others, and sorts it.
	/// </summary>
	public void onGetAssistant( Pluto.Network.GetAssistantResponse response)
	{
		this._friendAssistant.Clear ();
		int mIndex = 0;
		foreach( Pluto.Model.OtherUser info in response.FriendAssistant){
			AssistantData data = new AssistantData ();
			data.baseData = info;
			// One running index is shared across both loops, so each sync array needs at least as
			// many entries as friends and others together. A shorter array makes the indexing
			// throw.
			data.syncData1 = response.SyncMonsters1 [mIndex];
			data.syncData2 = response.SyncMonsters2 [mIndex];
			data.syncData3 = response.SyncMonsters3 [mIndex];
			this._friendAssistant.Add (data);
			mIndex++;
		}
		foreach( Pluto.Model.OtherUser info in response.OtherAssistant){
			AssistantData data = new AssistantData ();
			data.baseData = info;
			data.syncData1 = response.SyncMonsters1 [mIndex];
			data.syncData2 = response.SyncMonsters2 [mIndex];
			data.syncData3 = response.SyncMonsters3 [mIndex];
			this._friendAssistant.Add (data);
			mIndex++;
		}
		// Friends come before non-friends, and within each group higher PartyRank comes first. For
		// example, ranks 50 and 30 give z = 20, which returns -1, so 50 sorts ahead.
		this._friendAssistant.Sort(
			(AssistantData a, AssistantData b) => {
				if (a == b) {
					return 0;
				}
				if( a.baseData.IsFriend == true && b.baseData.IsFriend == false  ){
					return -1;
				}
				if( a.baseData.IsFriend == false&& b.baseData.IsFriend == true ){
					return 1;
				}

				long z = a.baseData.PartyRank - b.baseData.PartyRank;
				if (z < 0f) {
					return 1;
				}
				if (z > 0f) {
					return -1;
				}

				return 0;
			});
		this._monsterLoaded = true;
		GameHelper.Log("Get Assistant success.");
	}
	/// <summary>
	/// A failure still sets the flag so the wait ends, and the error code is what the coroutine
	/// then reports.
	/// </summary>
	public void onGetAssistantFailed( int errorCode )
	{
		this._monsterLoaded = true;
		this.SetServerError((Pluto.Network.ErrorCode)errorCode);
		GameHelper.Log("Get Assistant failed.");
	}

	/// <summary>
	/// An empty result leaves SelectStageProg null, and the event step then stores no events.
	/// </summary>
	public void onGetStageProgressList(List<StageProgress> result)
	{
		GameData.StartMissionInfo paramInfo = Director.GameData.MissionInfo;
		this.SelectStageProg	= null;
		if(result.Count > 0 ){
			this.SelectStageProg = result[0];
			// 選択条件(エリアとステージ)
			foreach(StageProgress info in result){
				// The first entry that matches area, stage and difficulty replaces the default,
				// and the search stops there.
				if(info.AreaId == paramInfo.AreaId && info.StageId==paramInfo.StageId && info.StageDifficulty==paramInfo.Difficulty){
					this.SelectStageProg = info;
					break;
				}
			}
		}
		this._monsterLoaded = true;
		GameHelper.Log("Get Stage Progress success.");
	}

	// 通知
	#region TutorialListener.IEventListener implementation
	public void onTutorial(Pluto.Network.TutorialResponse response)
	{
		// A successful tutorial reply only ends the wait. The response contents are not read.
		this._monsterLoaded = true;
	}
	public void onTutorialFailed(int errorCode)
	{
		this._monsterLoaded = true;
		this.SetServerError((Pluto.Network.ErrorCode)errorCode);
	}
	#endregion

	#region IGetItemListedListener implementation
	/// <summary>
	/// Resets StaminaDrinkItem first, so a list without the drink leaves it null. Each item's id
	/// and count are logged.
	/// </summary>
	public void onGetItemList (List<Item> result)
	{
		this.StaminaDrinkItem = null;

		GameHelper.Log("item list "+result.Count);
		var str = new System.Text.StringBuilder();
		foreach (Item item in result) {
			str.AppendFormat("item[{0}] cnt {1}\n", item.ItemId, item.Count);
			// アップデートアイテムを設定
			if (item.ItemId == Pluto.Model.Item.Id.StaminaDrink) {
				this.StaminaDrinkItem = item;
			}
		}
		GameHelper.Log(str.ToString());
		this._monsterLoaded = true;
	}
	#endregion


	// 使用
	public void onUseItem( UseItemResponse response )
	{
		// Use replies only end the wait. The new count arrives through the item list refresh that
		// follows.
		this._monsterLoaded = true;
	}
	public void onUseItemFailed( int errorCode )
	{
		this._monsterLoaded = true;
		this.SetServerError((Pluto.Network.ErrorCode)errorCode);
	}

	// Gem 使用
	public void onUseGem( UseGemResponse response )
	{
		this._monsterLoaded = true;
	}
	public void onUseGemFailed( int errorCode )
	{
		this._monsterLoaded = true;
		this.SetServerError((Pluto.Network.ErrorCode)errorCode);
	}

	// イベント文言
	public void onGetEventInfo (EventInfo result)
	{
		this._monsterLoaded = true;
	}

	/// <summary>
	/// All event fields are reset before parsing, so events from an earlier load never survive.
	/// </summary>
	public void onGetEventInfoList (List<EventInfo> result)
	{
		this._monsterLoaded = true;
		this.EventInfoQuest.Clear ();
		this._eventInfoQuestCostStamina = null;
		this._eventInfoQuestDrop = null;
		this._eventInfoQuestBonusWave = null;
		this._eventInfoQuestGetCoin = null;
		this._eventInfoQuestGetExp = null;
		this._eventInfoQuestGetScore = null;
		this._eventInfoQuestTreasure = null;
		this.EventInfoRaid.Clear ();
		this._eventInfoRaidGetScore = null;
		this._eventInfoQuestOpen = null;
		this._openRaidFlag = false;

		// Without a selected stage the cleared fields are left empty, because the area filter
		// needs an AreaId.
		if(this.SelectStageProg==null){
			return;
		}

		foreach (var item in result) {
			EventInfo info = item as EventInfo;
			var type = info.Type;
			// Raid score events are kept whatever their area.
			if (type == gv.EventType.RaidGetScore) {
				this.EventInfoRaid.Add (info);
				this._eventInfoRaidGetScore = info;
			}
			// Quest bonus events belong to an area through Object2, while QuestOpen below matches
			// on Object1.
			if (this.SelectStageProg.AreaId == info.Object2) {
				type = info.Type;
				// The offset switch assumes the seven quest types are consecutive values from
				// QuestCostStamina to QuestTreasure, in the order of the cases. Every event in
				// range is added to the list.
				if(gv.EventType.QuestCostStamina <= type && type <= gv.EventType.QuestTreasure){
					switch(type - gv.EventType.QuestCostStamina){
					case 0:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestCostStamina = info;
						break;
					case 1:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestDrop =  info;
						break;
					case 2:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestBonusWave= info;
						break;
					case 3:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestGetCoin = info;
						break;
					case 4:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestGetExp = info;
						break;
					case 5:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestGetScore= info;
						break;
					case 6:
						this.EventInfoQuest.Add (info);
						this._eventInfoQuestTreasure = info;
						break;
					}
				}
			}
			// The last QuestOpen event for the area is kept, and CheckEventArea reads it.
			if (info.Type == gv.EventType.QuestOpen && this.SelectStageProg.AreaId == info.Object1) {
				this._eventInfoQuestOpen = info;
			}

			// The raid flag is set true by any RaidOpen event in the list.
			if(info.Type == gv.EventType.RaidOpen){
				this._openRaidFlag = true;
			}
		}
	}
}
