/*
 * Runs the sortie menu scene as a chain of states, each one driven once per frame by the state
 * stack inherited from ScenePlutoBase. The chain loads sound, tutorial, asset and server data,
 * then shows one panel at a time: ForeignSel, PartySel or SortieDetails. UI code sets root_id to
 * ask for a move. The active panel state plays its exit animations, waits for the tweens to stop,
 * and swaps in the next state. It records itself in _sortie_bef_root_id, so the next panel can
 * choose which intro animations to play. Leaving PartySel for BATTLE_CHECK starts a coroutine that
 * sends a start-mission or start-raid request. That coroutine polls the listener callbacks and
 * sends the scene to Battle, back to PartySel with a warning, or to an error dialog that Update
 * opens through _battleStep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pluto.Network;
using Pluto.Menu;
using Pluto.Engine;

namespace Pluto.Sortie{
	/// <summary>
	/// Implements both listener interfaces because RequestHelper.startMission and startRaid are
	/// passed this scene, and they report back through onStartMission, onStartMissionFailed,
	/// onStartRaid and onStartRaidFailed.
	/// </summary>
	public class SceneSortieMenu : ScenePlutoBase
	,StartMissionListener.IEventListener	// 探索開始成功、失敗時
	,StartRaidListener.IEventListener	// RAID開始成功、失敗時
	{
		public string ChangeSceneName { get{ return _changeSceneName; } set{ _changeSceneName = value; }}
		public bool ServerErrorCheck{ get { return _serverErrorCheck; } set{ _serverErrorCheck = value; }}
		/// <summary>
		/// Read-only view of the panel or step that was last left; panel states write it when they
		/// swap out.
		/// </summary>
		public SORTIE_ROOT_ID SortieBefRootId{ get{ return _sortie_bef_root_id; }}
		/// <summary>
		/// Monster model ids waiting to be loaded. StateSortieDetails_ adds to it, MonsterObjLoad
		/// turns it into request units, and it is cleared once the load finishes.
		/// </summary>
		public List<string> _monsterIdList = new List<string>();

		private GameObject _foreignsel_root;
		private GameObject _partysel_root;
		private GameObject _sortiedetails_root;

		/// <summary>
		/// Backing field of root_id: the requested destination. NONE means no move is pending.
		/// </summary>
		private SORTIE_ROOT_ID _sortie_next_root_id;
		/// <summary>
		/// The panel or step that was left most recently. The fade-in branch of the next panel
		/// switches on it, and StateSortieDetails_ uses it to return to the panel that opened it.
		/// </summary>
		private SORTIE_ROOT_ID _sortie_bef_root_id;

		private bool _assetbundleLoadFlag;
		private bool _dialogLoadFlag;
		private SortieData _sortieData;
		private string _changeSceneName;
		private MonsterBoxMainContent _mainContent;
		private MonsterBoxMainContent _mainHomeBtn;
		private MonsterBoxMainContent _mainBackBtn;
		private MonsterBoxMainContent _mainHeader;
		private string _bgmMenu = "bgm_mainmenu";
		private string _seButtonCancel = "se_button_cancel";
		private string _seButtonDecide = "se_button_decide";
		private string _seButtonSelect = "se_button_select";
		private string _seCountUp = "se_countup";

		/// <summary>
		/// Set by any of the four listener callbacks; the request coroutines spin until it becomes
		/// true.
		/// </summary>
		private bool _missionDone;
		/// <summary>
		/// 0 after a successful start, otherwise the raw error code from the failed callback.
		/// StateBattleCheck_ reads it to tell success from stamina shortage.
		/// </summary>
		private int _missionCode;
		// エラーコードチェック用.
		private int _battleStep;
		/// <summary>
		/// When true, the next run of StateBattleCheck_ sends the start request once and clears it.
		/// PartySel sets it on entry and the retry paths set it to resend.
		/// </summary>
		private bool _firstDone;
		/// <summary>
		/// True once the monster prefabs needed by SortieDetails are in the pool; the details
		/// fade-in waits on it.
		/// </summary>
		private bool _monsterLoadFlag;
		/// <summary>
		/// Request flag: MonsterObjLoad sets it and the next Update pushes StateMonsterLoadServer.
		/// </summary>
		private bool _monsterLoadUpdateFlag;
		// ダイアログUIByte用の変数
		private UIRoot _uiRoot;
		[SerializeField]
		private NaviIconCreate _naviPartySel;
		[SerializeField]
		private GameObject _homeBtnObj;
		[SerializeField]
		private GameObject _headerBtnObj;
		[SerializeField]
		private Camera _camera;
		[SerializeField]
		private List<GameObject> _warningObjList = new List<GameObject>();
		[SerializeField]
		private BoxCollider _gemShopBtnCol;
		[SerializeField]
		private BoxCollider _bingoBtnCol;
		[SerializeField]
		private GameObject _tutorialArrow;
		[SerializeField]
		private GameObject _homeBtn;
		[SerializeField]
		private List<GameObject> _backBtnObjs = new List<GameObject>();

		/// <summary>
		/// Shared phase of whichever panel state is running. Its default value is FadeIn (0). Each
		/// panel leaves it at FadeIn before swapping, so the next state always starts in its
		/// fade-in branch.
		/// </summary>
		private SceneMode _sceneId;
		private bool _serverErrorCheck;
		private ErrorCode _severErrorCode;

		/// <summary>
		/// Set after a panel fades in. ObjInCheck then polls until the main content tween stops and
		/// hides the mask.
		/// </summary>
		private bool _objInCheck;

		private AssetsController _assetsPool;

		protected override void Awake()
		{
			base.Awake();

			// GameObject.Find returns null when no active object has that name, so the SetActive
			// calls below would throw. All three roots must therefore be active in the scene at
			// load.
			_foreignsel_root = GameObject.Find("ForeignSel");
			_partysel_root = GameObject.Find("PartySel");
			_sortiedetails_root = GameObject.Find("SortieDetails");

			// All panels start hidden; the panel states activate exactly one at a time.
			_foreignsel_root.SetActive(false);
			_partysel_root.SetActive(false);
			_sortiedetails_root.SetActive(false);

			_assetbundleLoadFlag = false;
			root_id = SORTIE_ROOT_ID.NONE;
			// The default previous panel before any data load; StateSortieDataLoad overwrites it
			// with DataLoad.
			_sortie_bef_root_id = SORTIE_ROOT_ID.FOREIGN_SEL;
			_sortieData = GameObject.Find ("SortieData").GetComponent<SortieData>();
			_sortieData.ForeignUpdateFlag = true;

			_uiRoot = this.GetComponent<UIRoot>();
			if(_uiRoot != null)
			{
				_uiRoot.fitHeight = true;
				_uiRoot.manualHeight = Director.UIHeight;
			}

			_sortieData.SortieBundle = GameObject.Find ("BundleData").GetComponent<SortieBundleLoad>();
			// AssetsController取得.
			_assetsPool = AssetsController.Instance;
			// ステート用初期化.
			_monsterIdList.Clear();
			_battleStep = 0;

			_mainHomeBtn = _homeBtnObj.GetComponent<MonsterBoxMainContent>();
			_mainHeader = _headerBtnObj.GetComponent<MonsterBoxMainContent>();
			_homeBtnObj.SetActive(false);
			// The header is shown only on arrival from QuestMenu or RaidMenu; SetMonsterDetailsIn
			// can show it later.
			switch(Director.PrevScene)
			{
			case "QuestMenu":
			case "RaidMenu":
				_headerBtnObj.SetActive(true);
				break;
			default:
				_headerBtnObj.SetActive(false);
				break;
			}
			// Preselects the party recorded in the current mission info.
			_sortieData.SelectPartyId = (int)Director.GameData.MissionInfo.PartyNo;
			// Matches the camera to the UI height at 100 units per world unit; for example, a
			// UIHeight of 1136 gives an orthographic size of 1136 × 0.5 × 0.01 = 5.68.
			_camera.orthographicSize = Director.UIHeight * 0.5f * 0.01f;
		}

		protected override void Start()
		{
			// Queues the data-load state first, then the tutorial, SE, BGM and asset loaders, and
			// StateConnect last. The loading overlay shown here stays up until a later state calls
			// LoadingDeactivate.
			_stateStack.Push(StateSortieDataLoad);
			State.Push(StateTutorialLoader_);
			State.Push(StateSELoader_);
			State.Push(StateBGMLoader_);
			_stateStack.Push(StateAssetsLoader);

			_assetbundleLoadFlag = true;
			_dialogLoadFlag = true;
			State.Push(StateConnect);

			LoadingActivate(0.0f, true);
		}

		/// <summary>
		/// Both checks run before base.Update. MonsterObjLoad only sets a flag, so the monster
		/// loader is pushed here on the following frame. Moving _battleStep from 1 to 2 makes the
		/// error dialog open exactly once per failure, and StateBattleCheck_ waits on step 2.
		/// </summary>
		protected override void Update()
		{
			// モンスター表示用.
			if(_monsterLoadUpdateFlag)
			{
				_monsterLoadUpdateFlag = false;
				_stateStack.Push(StateMonsterLoadServer);
			}
			if(_battleStep == 1)
			{
				_sortieData.SetMaskDisp(false);
				_battleStep = 2;
				SetErrorCodeDialog();
			}
			base.Update();
		}

		/// <summary>
		/// Destination requested by UI code. Every panel's main loop polls it, and every panel
		/// resets it to NONE after swapping, so one request triggers one transition.
		/// </summary>
		public SORTIE_ROOT_ID root_id
		{
			get
			{
				return _sortie_next_root_id;
			}
			set 
			{
				if(_sortie_next_root_id != value)
				{
					_sortie_next_root_id = value;
				}
			}
		}

		// 警告表示設定.
		public void WarningDisp(bool disp, string obj_name)
		{
			if(disp)
			{
				GameObject obj = null;
				foreach(var item in _warningObjList)
				{
					if(item.name == obj_name)
					{
						obj = item;
						break;
					}
				}
				if(obj == null)
				{return;}
				obj = NGUITools.AddChild(this.gameObject, obj);
				obj.name = obj_name;
				Transform dialogRoot = obj.transform.FindChild("Dialog");
				if(dialogRoot != null)
				{
					DialogCommon dialog = dialogRoot.gameObject.GetComponent<DialogCommon>();
					dialog.DialogUpdate();
					dialog.Open();
				}
				obj.SetActive(disp);
			}
			else
			{
				var warningTrans = this.transform.FindChild(obj_name);
				if(warningTrans != null )
				{
					DestroyImmediate(warningTrans.gameObject, true);
				}
			}
		}

		// ダイアログセット用(引数はダイアログメッセージの種類、表示数字、エラー用ステート判別フラグ).
		private void setDialog(string dialogName, string[] args, bool isError = false)
		{
			// エラー用フラグチェック.
			if(isError == false)
			{
				_dialog.Id = dialogName;
				_dialog.NoBtnDisp = false;
				if(args != null)
				{
					// 引数セット.
					_dialog.SetMessageArgs(args);
				}
				State.Push(StateDialog);
				State.Extra = _dialog;
			}
			else
			{
				State.Push(StateConnectionError);
			}
		}

		/// <summary>
		/// Rebuilds the base class request units from _monsterIdList. It clears _monsterLoadFlag so
		/// SortieDetails waits until StateMonsterLoadServer sets it again.
		/// </summary>
		public void MonsterObjLoad()
		{
			_monsterLoadFlag = false;
			_requestUnits.Clear();
			foreach(var id in _monsterIdList)
			{
				AddRequestUnit(id);
			}
			_monsterLoadUpdateFlag = true;
		}

		// エラーコードセット.
		public void SetErrorCode( ErrorCode code )
		{
			// Only stores the code; ErrorCodeCheck and SetErrorCodeDialog read it later.
			_severErrorCode = code;
		}

		// エラーコードクリア.
		public void SetErrorCodeCrear()
		{
			ClearServerError( true );
		}

		/// <summary>
		/// Resets the phase, copies the stored code into the base server error, and pushes the
		/// connection-error state. Update (at _battleStep 1) and ErrorCodeCheck call it.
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

		// エラーチェック.
		private bool ErrorCodeCheck()
		{
			if( ServerErrorCheck )
			{
				if( _sortieData.ServerLoaded )
				{
					ServerErrorCheck = false;
					if( _severErrorCode == ErrorCode.Error_None )
					{
						return true;
					}
					else
					{
						root_id = SORTIE_ROOT_ID.NONE;
						// エラーダイアログ設定.
						SetErrorCodeDialog();
						return false;
					}
				}
				else
				{return false;}
			}
			return true;
		}

		public void SetLoadActive()
		{
			LoadingActivate(0.0f, true);
		}
		public void SetLoadDeactivate()
		{
			LoadingDeactivate();
		}

		// ダイアログ用処理.
		public bool GetDialogEnd()
		{
			if(_dialog == null)
			{return true;}
			if(_dialog.Result != DialogCommon.Results.None)
			{return true;}
			return false;
		}
		public bool GetDialogOpenEnd()
		{
			if(_dialog == null)
			{return true;}
			if(_dialog.Result == DialogCommon.Results.None)
			{return true;}
			return false;
		}

		public void NextScene(string nextScene)
		{
			Director.LoadLevel(nextScene, 0.5f);
		}

		/// <summary>
		/// Shows the home and header buttons and plays their intro animations; used when returning
		/// from details or after the first data load.
		/// </summary>
		private void SetMonsterDetailsIn()
		{
			_homeBtnObj.SetActive (true);
			_headerBtnObj.SetActive (true);
			_mainHomeBtn.StartMainContent();
			_mainHeader.StartMainContent();
		}

		/// <summary>
		/// Releases the tap state of the icon that opened the details and drops the reference. It
		/// then hides the buttons and swaps in the details state.
		/// </summary>
		private void SetMonsterDetailsOut()
		{
			if(_sortieData.DetaileMonsterIconObj != null)
			{
				_sortieData.DetaileMonsterIconObj.GetComponent<TapReaction>().ReleaseFinishedInit();
				_sortieData.DetaileMonsterIconObj = null;
			}
			_homeBtnObj.SetActive (false);
			_headerBtnObj.SetActive (false);
			_stateStack.Swap(StateSortieDetails_);
		}

		/// <summary>
		/// Clears TutorialFlag first, so it is true only during the two tutorial steps and never
		/// while reviewing. In tutorial mode it blocks the gem shop and bingo buttons and hides
		/// every exit button so the player follows the arrow. StateForeignSel_ then shows the
		/// tutorial pages once.
		/// </summary>
		private void ForeignSelTutorialCheck()
		{
			_sortieData.TutorialFlag = false;
			if( NetworkConfig.IsReviewing )
			{return;}
			if( Director.GameData.IsTutorialQuestAndPartySelect || Director.GameData.IsTutorialBattleSecond)
			{
				_sortieData.TutorialFlag = true;
				_sortieData.OnServerFriendTutorial();
				_gemShopBtnCol.enabled = false;
				_bingoBtnCol.enabled = false;
				_tutorialArrow.SetActive(true);
				_homeBtn.SetActive(false);
				foreach(var backBtnObj in _backBtnObjs)
				{
					backBtnObj.SetActive(false);
				}
			}
		}

		// シーン内でアニメーションを行っているパーツがあるか.
		private void ObjInCheck()
		{
			// Hides the mask once the current panel's main content has finished tweening; with no
			// main content it just stops checking.
			if(_objInCheck)
			{
				if(_mainContent != null && _mainContent.TweenMoveFlag == false)
				{
					_sortieData.SetMaskDisp( false );
					_objInCheck = false;
				}
				else if(_mainContent == null)
				{
					_objInCheck = false;
				}
			}
		}

		// Monster Prefabアップデート.
		protected StateStack.Result StateMonsterLoadServer()
		{
			var result = StateStack.Result.Yield;
			if(State.Begin)
			{
				_stateCache.ClearResources();
				State.Push(StateMonsterLoader);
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

		// SortieDataのロードが完了したら.
		private StateStack.Result StateSortieDataLoad()
		{
			var result = StateStack.Result.Yield;

			if (_sceneId == SceneMode.FadeIn)
			{
				if (!Director.IsLoggedIn)
					return result;
				_assetbundleLoadFlag = true;
				_dialogLoadFlag = true;
				_sortieData.OnServerFriendConnector_();
				_sortieData.SortieBundle.SetData ();
				_sceneId = SceneMode.MainLoop;
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if( _assetbundleLoadFlag && _dialogLoadFlag && _sortieData.ServerLoaded && _sortieData.SortieBundle.GetLoadFlg())
				{
					_sceneId = SceneMode.FadeIn;
					_sortie_bef_root_id = SORTIE_ROOT_ID.DataLoad;
					// Coming back from BattleLoader goes straight to party selection with the
					// stamina warning open; any other entry goes to ForeignSel after the tutorial
					// check.
					if(Director.PrevScene == "BattleLoader")
					{
						_stateStack.Swap(StatePartySel_);
						WarningDisp(true, "WarningStamina");
					}
					else
					{
						LoadingDeactivate();
						ForeignSelTutorialCheck();
						_stateStack.Swap(StateForeignSel_);
					}
					result = StateStack.Result.Continue;
					root_id = SORTIE_ROOT_ID.NONE;
				}
			}
			return result;
		}

		/// <summary>
		/// Two-pass wrapper: the first run queues the menu BGM and pushes the base loader, and the
		/// run after that loader returns starts the music and pulls itself. The SE and tutorial
		/// wrappers below follow the same pattern.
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
				Director.MusicManager.Enqueue(_bgmMenu);
				State.Pull();
			}
			return result;
		}

		private StateStack.Result StateSELoader_()
		{
			var result = StateStack.Result.Yield;

			if (State.Begin)
			{
				AddRequestSE(_seButtonCancel);
				AddRequestSE(_seButtonDecide);
				AddRequestSE(_seButtonSelect);
				AddRequestSE(_seCountUp);
				State.Push(StateSELoader);
			}
			else
			{
				State.Pull();
			}
			return result;
		}

		private StateStack.Result StateTutorialLoader_()
		{
			var result = StateStack.Result.Yield;
			if(State.Begin)
			{
				State.Push(StateTutorialLoader);
			}
			else
			{
				State.Pull();
			}
			return result;
		}

		/// <summary>
		/// Each run handles one of three phases. FadeIn shows the panel and starts its intros.
		/// MainLoop waits for a root_id that ErrorCodeCheck lets through and starts the exit
		/// tweens. The last branch (FadeOut) waits for the tweens to stop and swaps to the chosen
		/// state.
		/// </summary>
		private StateStack.Result StateForeignSel_()
		{
			var result = StateStack.Result.Yield;
			if(_sceneId == SceneMode.FadeIn)
			{
				_assetbundleLoadFlag = true;
				_dialogLoadFlag = true;

				if (_assetbundleLoadFlag && _dialogLoadFlag && _sortieData.ServerLoaded)
				{
					_foreignsel_root.SetActive(true);
					// The panel root must have MainContent and MainBackBtn children; these
					// references are reused by ObjInCheck and the FadeOut branch.
					_mainContent = _foreignsel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _foreignsel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainContent.StartMainContent();

					// After the first data load only the back button animates in, plus the home
					// button when arriving from QuestMenu or RaidMenu. After details, the home and
					// header buttons also come back.
					switch(_sortie_bef_root_id)
					{
					case SORTIE_ROOT_ID.DataLoad:
						_mainBackBtn.StartMainContent();
						if(Director.PrevScene == "QuestMenu" || Director.PrevScene == "RaidMenu")
						{
							_homeBtnObj.SetActive (true);
							_mainHomeBtn.StartMainContent();
						}
						break;
					case SORTIE_ROOT_ID.DETAILS:
						_mainBackBtn.StartMainContent();
						SetMonsterDetailsIn();
						break;
					}
					// NaviMessage
					if (_sortieData.TutorialFlag)
					{
						_naviDialog.transform.localScale = Vector3.one;
						List<NaviMessageBox.Page> pages = new List<NaviMessageBox.Page>();
						pages.Add (new NaviMessageBox.Page (NaviMessageBox.Styles.Type01, "TutorialAssist00", "UI_OK", "UI_CANCEL"));
						pages.Add (new NaviMessageBox.Page (NaviMessageBox.Styles.Type01, "TutorialAssist01", "UI_OK", "UI_CANCEL"));
						// Leaves the phase at 1 before pushing the navigation pages; TutorialFlag
						// is then cleared so the pages appear only once.
						State.Phase = 0;
						State.Phase++;
						PushStateNaviMessage(pages);
						_sortieData.TutorialFlag = false;
					}

					_sortieData.ForeignGoFlag = false;
					_sceneId = SceneMode.MainLoop;
					_objInCheck = true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if( ErrorCodeCheck() && root_id != SORTIE_ROOT_ID.NONE )
				{
					_sceneId = SceneMode.FadeOut;
					_mainContent.EndMainContent();
					// Going to details or home removes every button. A scene change keeps the
					// header only when the target is QuestMenu. PARTY_SEL ends just the main
					// content.
					switch(root_id)
					{
					case SORTIE_ROOT_ID.DETAILS:
					case SORTIE_ROOT_ID.HOME:
						_mainHomeBtn.EndMainContent();
						_mainBackBtn.EndMainContent();
						_mainHeader.EndMainContent();
						break;
					case SORTIE_ROOT_ID.CHANGE_SCENE:
						_mainHomeBtn.EndMainContent();
						_mainBackBtn.EndMainContent();
						if(ChangeSceneName != "QuestMenu")
						{_mainHeader.EndMainContent();}
						break;
					}
				}
				else
				{
					ObjInCheck();
					// The mask is also hidden here once no intro is running and ForeignGoFlag is
					// clear.
					if(_sortieData.GetMaskDisp() && _objInCheck == false && _sortieData.ForeignGoFlag == false)
					{
						_sortieData.SetMaskDisp( false );
					}
				}
			}
			else if(_mainContent.TweenMoveFlag == false && _mainHeader.TweenMoveFlag == false && _mainBackBtn.TweenMoveFlag == false)
			{
				_foreignsel_root.SetActive(false);

				_sceneId = SceneMode.FadeIn;
				switch(root_id)
				{
				case SORTIE_ROOT_ID.PARTY_SEL:
					_stateStack.Swap(StatePartySel_);
					break;
				case SORTIE_ROOT_ID.CHANGE_SCENE:
					_stateStack.Swap(StateChangeScene_);
					break;
				case SORTIE_ROOT_ID.DETAILS:
					SetMonsterDetailsOut();
					break;
				// HOME leaves the scene: it starts loading HomeMenu and pulls this state instead
				// of swapping.
				case SORTIE_ROOT_ID.HOME:
					_homeBtnObj.SetActive(false);
					_headerBtnObj.SetActive(false);
					Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1.0f);
					_stateStack.Pull();
					break;
				}
				_sortie_bef_root_id = SORTIE_ROOT_ID.FOREIGN_SEL;

				result = StateStack.Result.Continue;
				root_id = SORTIE_ROOT_ID.NONE;
			}
			return result;
		}

		/// <summary>
		/// Same three-phase pattern as ForeignSel. When the previous step was BATTLE_CHECK, the
		/// panel was never hidden, so no intro replays. When it was PARTY_SEL (a failed start that
		/// waits), only the main content intro is skipped.
		/// </summary>
		private StateStack.Result StatePartySel_()
		{
			var result = StateStack.Result.Yield;
			if(_sceneId == SceneMode.FadeIn)
			{
				_assetbundleLoadFlag = true;
				_dialogLoadFlag = true;
				if (_assetbundleLoadFlag && _dialogLoadFlag && _sortieData.ServerLoaded)
				{
					_partysel_root.SetActive(true);
					_mainContent = _partysel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _partysel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();

					if(_sortie_bef_root_id != SORTIE_ROOT_ID.BATTLE_CHECK)
					{
						if(_sortie_bef_root_id != SORTIE_ROOT_ID.PARTY_SEL)
						{
							_mainContent.StartMainContent();
						}

						switch(_sortie_bef_root_id)
						{
						case SORTIE_ROOT_ID.DETAILS:
						case SORTIE_ROOT_ID.DataLoad:
							_mainBackBtn.StartMainContent();
							SetMonsterDetailsIn();
							break;
						}
					}
					_sceneId = SceneMode.MainLoop;
					_objInCheck = true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if( ErrorCodeCheck() && root_id != SORTIE_ROOT_ID.NONE )
				{
					_sceneId = SceneMode.FadeOut;
					// Going to battle check plays no exit animation, so the panel stays on screen
					// under the request.
					if(root_id != SORTIE_ROOT_ID.BATTLE_CHECK)
					{
						_mainContent.EndMainContent();
						switch(root_id)
						{
						case SORTIE_ROOT_ID.DETAILS:
						case SORTIE_ROOT_ID.CHANGE_SCENE:
						case SORTIE_ROOT_ID.HOME:
						case SORTIE_ROOT_ID.Shop:
							_mainHomeBtn.EndMainContent();
							_mainBackBtn.EndMainContent();
							_mainHeader.EndMainContent();
							break;
						}
					}
				}
				else
				{
					ObjInCheck();
				}
			}
			else if(_mainContent.TweenMoveFlag == false && _mainHomeBtn.TweenMoveFlag == false && _mainBackBtn.TweenMoveFlag == false && _mainHeader.TweenMoveFlag == false)
			{
				_sceneId = SceneMode.FadeIn;
				// The panel is kept active only for BATTLE_CHECK, which matches the intro being
				// skipped on the way back.
				if(root_id != SORTIE_ROOT_ID.BATTLE_CHECK)
				{
					_partysel_root.SetActive(false);
				}
				switch(root_id)
				{
				case SORTIE_ROOT_ID.FOREIGN_SEL:
					_naviPartySel.DestroyNaviIcon();
					_stateStack.Swap(StateForeignSel_);
					break;
				case SORTIE_ROOT_ID.CHANGE_SCENE:
					_naviPartySel.DestroyNaviIcon();
					_stateStack.Swap(StateChangeScene_);
					break;
				case SORTIE_ROOT_ID.BATTLE_CHECK:
					// Arms StateBattleCheck_ so its first run sends the start request.
					_firstDone = true;
					_stateStack.Swap(StateBattleCheck_);
					break;
				case SORTIE_ROOT_ID.DETAILS:
					SetMonsterDetailsOut();
					break;
				case SORTIE_ROOT_ID.HOME:
					_homeBtnObj.SetActive(false);
					_headerBtnObj.SetActive(false);
					Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1.0f);
					_stateStack.Pull();
					break;
				// The Shop destination loads the Gatsha scene and pulls this state.
				case SORTIE_ROOT_ID.Shop:
					Director.TransitionBase.LoadLevel("Gatsha", 0.5f, 1.0f);
					_stateStack.Pull();
					break;
				}
				_sortie_bef_root_id = SORTIE_ROOT_ID.PARTY_SEL;

				result = StateStack.Result.Continue;
				root_id = SORTIE_ROOT_ID.NONE;
			}
			return result;
		}

		/// <summary>
		/// If an assistant is selected, the first run shows loading and queues one model id: the
		/// selected monster's if there is one, otherwise the assistant leader's. It then waits for
		/// the load. Without an assistant, nothing needs loading. On exit it returns to the panel
		/// that opened it and records DETAILS, so that panel restores its home and header buttons.
		/// </summary>
		private StateStack.Result StateSortieDetails_()
		{
			var result = StateStack.Result.Yield;

			// モンスターやアシスタントのアイコンを作成.
			if(State.Begin)
			{
				// アシスタントが設定されていたらモンスターとアシスタント用に探査終了待ち.
				if(_sortieData.SelectAssistant != null )
				{
					LoadingActivate(0.0f, true);
					if(_sortieData.SelectMonster != null )
					{
						_monsterIdList.Add(_sortieData.SelectMonster.MonsterModelId);
					}
					else
					{
						_monsterIdList.Add(_sortieData.SelectAssistant.baseData.LeaderMonsterModelId);
					}
					MonsterObjLoad();
					return result;
				}
				else
				{
					_monsterLoadFlag = true;
				}
			}
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_assetbundleLoadFlag && _sortieData.ServerLoaded && _monsterLoadFlag)
				{
					LoadingDeactivate();
					_sortiedetails_root.SetActive(true);
					_mainContent = _sortiedetails_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _sortiedetails_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainContent.StartMainContent();
					_mainBackBtn.StartMainContent();
					_sceneId = SceneMode.MainLoop;
					_objInCheck = true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if(root_id != SORTIE_ROOT_ID.NONE)
				{
					_sceneId = SceneMode.FadeOut;
					_mainContent.EndMainContent();
					_mainBackBtn.EndMainContent();
				}
				else
				{
					ObjInCheck();
				}
			}
			else if(_mainContent.TweenMoveFlag == false && _mainBackBtn.TweenMoveFlag == false)
			{
				_sceneId = SceneMode.FadeIn;
				_sortiedetails_root.SetActive(false);
				// Only FOREIGN_SEL, PARTY_SEL and HOME are handled here; root_id itself is not
				// read in this exit.
				switch(_sortie_bef_root_id)
				{
				case SORTIE_ROOT_ID.FOREIGN_SEL:
					_stateStack.Swap(StateForeignSel_);
					break;
				case SORTIE_ROOT_ID.PARTY_SEL:
					_stateStack.Swap(StatePartySel_);
					break;
				case SORTIE_ROOT_ID.HOME:
					_homeBtnObj.SetActive(false);
					_headerBtnObj.SetActive(false);
					Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1.0f);
					_stateStack.Pull();
					break;
				}
				_sortie_bef_root_id = SORTIE_ROOT_ID.DETAILS;

				result = StateStack.Result.Continue;
				root_id = SORTIE_ROOT_ID.NONE;
			}
			return result;
		}

		/// <summary>
		/// Loads the scene named by ChangeSceneName with no delay; this state only yields and never
		/// swaps.
		/// </summary>
		private StateStack.Result StateChangeScene_()
		{
			var result = StateStack.Result.Yield;
			Director.TransitionBase.LoadLevel( ChangeSceneName, 0.0f, 1.0f);
			return result;
		}


		/// --------------------------------------------------------
		/// １．ＲＡＩＤモンスターを授与していたらリザルト
		/// --------------------------------------------------------
		private StateStack.Result _Raid_Already_Dead()
		{
			var result = StateStack.Result.Yield;
			if( _stateStack.Phase == 0 )
			{
				_sortieData.SetMaskDisp( true );
				State.Phase++;
				setDialog( "RaidAlreadySmash", null );
				return result;
			}
			else if( _stateStack.Phase == 1 )
			{
				if( _dialog.Result == DialogCommon.Results.Yes )
				{
					Director.MusicManager.Enqueue( string.Empty );
					_stateStack.Phase++;
					Director.LoadLevel( "RaidMenu" , 0.5f );
					return result;
				}
			}
			return result;
		}


		/// --------------------------------------------------------
		/// １．逃げ得モンスターを授与していたらリザルト
		/// --------------------------------------------------------
		private StateStack.Result _Raid_Already_Escape()
		{
			var result = StateStack.Result.Yield;
			if (_stateStack.Phase == 0) {
				_sortieData.SetMaskDisp( true );
				State.Phase++;
				setDialog( "RaidAlreadyEscape", null );
				return result;
			}
			else if( _stateStack.Phase == 1 )
			{
				if( _dialog.Result == DialogCommon.Results.Yes )
				{
					Director.MusicManager.Enqueue( string.Empty );
					_stateStack.Phase++;
					Director.LoadLevel( "RaidMenu" , 0.5f );
					return result;
				}
			}
			return result;
		}

		// バトルの確認
		private StateStack.Result StateBattleCheck_()
		{
			var result = StateStack.Result.Yield;
			if(_firstDone)
			{
				_missionDone = false;
				_missionCode = 0;
				_firstDone = false;
				_sortie_bef_root_id = SORTIE_ROOT_ID.BATTLE_CHECK;
				ServerErrorCheck = true;
				ClearServerError( true );
				SetErrorCode( ErrorCode.Error_None );
				_battleStep = 0;
				// NetCode RequestStageStart
				if( Director.PrevScene == "RaidMenu")
				{
					StartCoroutine ( CoroutineLoaderRaid(delegate( ErrorCode r )
					{
						// Error_None with _missionCode 0 goes to Battle. A non-zero code sends the
						// player back to party selection; the stamina code also clears the stored
						// error.
						if (r == ErrorCode.Error_None)
						{
							if(_missionCode == 0)
							{
								// クエストミッションの場合
								Director.MusicManager.Enqueue( string.Empty );
								_sortieData.SetMaskDisp(true);
								Director.TransitionBase.LoadLevel( "Battle", 0.5f, 1.0f);
								_stateStack.Pull();
							}
							else if( _missionCode == (int)ErrorCode.Error_Stamina_Not_Enough )
							{
								_sortieData.SetMaskDisp( false );
								_stateStack.Swap(StatePartySel_);
								result = StateStack.Result.Continue;
								root_id = SORTIE_ROOT_ID.NONE;
								SetErrorCode( ErrorCode.Error_None );
							}
							else
							{
								_sortieData.SetMaskDisp(false);
								_stateStack.Swap(StatePartySel_);
								result = StateStack.Result.Continue;
								root_id = SORTIE_ROOT_ID.NONE;
							}
						}
						else if( r == ErrorCode.Error_Event_Raid_Already_Dead )
						{		// イベントエラー RAID: Λ頭を既に討伐していました
							_sortieData.SetMaskDisp( true );
							// ４．エラー表示ダイアログを表示する
							_stateStack.Pull();
							State.Push(_Raid_Already_Dead);

						}
						else if( r == ErrorCode.Error_Event_Raid_Already_Escape )
						{	//	イベントエラー RAID: Λ頭は既に逃げ切りました
							_sortieData.SetMaskDisp( true );
							// ４．エラー表示ダイアログを表示する
							_stateStack.Pull();
							State.Push(_Raid_Already_Escape);
						}
						else
						{
							LoadingDeactivate();
							// 上の2件の if 文を取らなかった場合は　serverErrorStruct を参照して
							// エラーのセットを行っている
							_battleStep = 1;
						}
					}
				               																						));
				}
				else
				{
					// ストーリーの場合の遷移
					switch(_sortieData.CheckEventArea())
					{
					case 0:
						StartCoroutine ( CoroutineLoader_(delegate( ErrorCode r )
						{
							if (r == ErrorCode.Error_None)
							{
								if(_missionCode == 0)
								{
									// クエストミッションの場合
									Director.MusicManager.Enqueue( string.Empty );

									LoadingDeactivate();
									_sortieData.SetMaskDisp(true);
									Director.TransitionBase.LoadLevel( "Battle", 0.5f, 1.0f);
									_stateStack.Pull();
								}
								else if( _missionCode == (int)ErrorCode.Error_Stamina_Not_Enough )
								{
									LoadingDeactivate();
									_sortieData.SetMaskDisp( false );
									ClearServerError( true );
									int stamina;
									// Uses the normal stage cost when it equals the campaign cost,
									// otherwise the campaign cost; for example, StageStamina 10
									// and CampaignStageStamina 5 give 5.
									if( _sortieData.SelectStageProg.StageStamina == _sortieData.SelectStageProg.CampaignStageStamina)
									{
										stamina = (int)_sortieData.SelectStageProg.StageStamina;
									}
									else
									{
										stamina = (int)_sortieData.SelectStageProg.CampaignStageStamina;
									}
									// スタミナを超えていてジェム回復可能か
									if( UniqueComponent<gv>.Instance.My.MaxStamina < stamina )
									{
										WarningDisp(true, "WarningStaminaMax");
									}
									// スタミナドリンクを保持していたら使用可能か
									else if(_sortieData.StaminaDrinkItem != null && _sortieData.StaminaDrinkItem.Count > 0L)
									{
										WarningDisp(true, "WarningStaminaUse");
									}
									// ジェムを持っているか
									else if(UniqueComponent<gv>.Instance.My.Gem > 0)
									{
										WarningDisp(true, "WarningStaminaGem");
									}
									else
									{
										WarningDisp(true, "WarningStamina");
									}
									_stateStack.Swap(StatePartySel_);
									result = StateStack.Result.Continue;
									root_id = SORTIE_ROOT_ID.NONE;
								}
								else
								{
									LoadingDeactivate();
									//待機するのでRootを再度PartySelに設定
									_sortie_bef_root_id = SORTIE_ROOT_ID.PARTY_SEL;
									_sortieData.SetMaskDisp( false );
									_stateStack.Swap(StatePartySel_);
									result = StateStack.Result.Continue;
									root_id = SORTIE_ROOT_ID.NONE;
								}
							}
							else
							{
								LoadingDeactivate();
								_battleStep = 1;
							}
						}
					               																						));
						break;
					case 1:
						//イベント期間外のダイアログ
						_dialog.Id = "QuestEventTimeOut";
						_dialog.NoBtnDisp = false;
						_sortieData.SetMaskDisp(false);
						// Event dialogs replace this state with StateWarningEvent beneath the
						// dialog, so HomeMenu loads once the dialog closes.
						State.Swap(StateWarningEvent);
						State.Push(StateDialog);
						return result;
					case 2:
						//イベント討伐数が上限に達している
						_dialog.Id = "QuestEventCountFailure";
						_dialog.NoBtnDisp = false;
						_sortieData.SetMaskDisp(false);
						State.Swap(StateWarningEvent);
						State.Push(StateDialog);
						return result;
					}
				}
			}
			else
			{
				if(_battleStep == 2)
				{
					if(GetDialogEnd())
					{
						// Retry and any unmatched dealing re-arm _firstDone with loading shown, so
						// the request is sent again on the next run. Reboot and every dealing
						// ordered after it only keep the mask up. Warning disarms all error state
						// and returns to party selection.
						if(GetMainBaseErrorDealing() == ErrorDealings.Retry)
						{
							SetLoadActive();
							_firstDone = true;
							_battleStep = 0;
						}
						else if(GetMainBaseErrorDealing() >= ErrorDealings.Reboot)
						{
							_sortieData.SetMaskDisp( true );
							_battleStep = 0;
						}
						else if(GetMainBaseErrorDealing() == ErrorDealings.Warning)
						{
							_battleStep = 0;
							ServerErrorCheck = false;
							ClearServerError( true );
							SetErrorCode( ErrorCode.Error_None );
							_sortieData.SetMaskDisp(false);
							_sceneId = SceneMode.FadeIn;
							_stateStack.Swap(StatePartySel_);
							result = StateStack.Result.Continue;
							root_id = SORTIE_ROOT_ID.NONE;
						}
						else
						{
							SetLoadActive();
							_firstDone = true;
							_battleStep = 0;
						}
					}
				}
			}
			return result;
		}

		private StateStack.Result StateWarningEvent()
		{
			var result = StateStack.Result.Yield;
			// Acts only on its first run; the HomeMenu load then replaces the scene.
			if(State.Begin)
			{
				_sortieData.SetMaskDisp(true);
				Director.LoadLevel( "HomeMenu", Director.TransitionModes.None, 0.5f);
			}
			return result;
		}

		/// <summary>
		/// Shows loading, marks the mission as online, clears errors and sends the start request
		/// with the mission's area, stage, difficulty, party and friend. It checks once per frame
		/// with no time limit, ending only when a listener callback sets _missionDone. It then
		/// passes the base server error to the callback, which is left to hide the loading overlay.
		/// </summary>
		private IEnumerator CoroutineLoader_( System.Action<ErrorCode> callback )
		{
			GameData gameData = Director.GameData;
			GameData.StartMissionInfo mission = gameData.MissionInfo;
			
			LoadingActivate(0.0f, true);
			mission.IsStandalone = false;

			ClearServerError( true );
			RequestHelper.startMission(this, mission.AreaId, mission.StageId, mission.Difficulty, mission.PartyNo, mission.FriendUserId);

			do
			{
				yield return null;
			}
			while (_missionDone == false);

			callback(_serverError);
		}

		/// <summary>
		/// Same wait loop as CoroutineLoader_. The raid's IsFullAttack flag picks FullPower or
		/// Normal, and this coroutine hides the loading overlay itself before calling back.
		/// </summary>
		private IEnumerator CoroutineLoaderRaid( System.Action<ErrorCode> callback )
		{
			GameData gameData = Director.GameData;
			GameData.StartMissionInfo mission = gameData.MissionInfo;
			GameData.RaidWork raid = gameData.GetRaidWork();

			LoadingActivate(0.0f, true);
			mission.IsStandalone = false;
			
			ClearServerError( true );
			// フルパワー攻撃フラグが立っているなら。
			if( raid.IsFullAttack )
			{
				RequestHelper.startRaid( this, raid.RaidID, gv.RaidAttackType.FullPower, mission.PartyNo, mission.FriendUserId);
			}
			else
			{
				RequestHelper.startRaid( this, raid.RaidID, gv.RaidAttackType.Normal, mission.PartyNo, mission.FriendUserId);
			}

			do
			{
				yield return null;
			}
			while (_missionDone == false);

			LoadingDeactivate();
			callback(_serverError);
		}

		/// <summary>
		/// Called the start mission success event.
		/// </summary>
		public void onStartMission( StartMissionResponse response )
		{
			GameHelper.Log("*** Start mission success.");
			// The response is stored as the mission master before _missionDone releases the
			// waiting coroutine.
			Director.GameData.SetMissionMaster( response );
			_missionDone = true;

			_missionCode = 0;
			Director.GameData.DumpMissionMaster();
		}
		
		/// <summary>
		/// Called the start mission failed event.
		/// </summary>
		public void onStartMissionFailed( int errorCode )
		{
			GameHelper.Log("*** Start mission failed("+errorCode+").");
			_missionDone = true;
			// Every failure releases the coroutine. Only non-stamina codes become server errors,
			// so a stamina shortage leads to a stamina warning instead of an error dialog.
			_missionCode = errorCode;
			if(_missionCode != (int)ErrorCode.Error_Stamina_Not_Enough)
			{
				SetErrorCode( (ErrorCode)errorCode );
				SetServerError( (ErrorCode)errorCode );
			}
		}

		/// <summary>
		/// RAID START SUCCESS
		/// </summary>
		public void onStartRaid( StartRaidResponse response )
		{
			GameHelper.Log("*** Start Raid success.");
			Director.GameData.SetMissionMaster( response );
			_missionDone = true;
			
			_missionCode = 0;
			Director.GameData.DumpMissionMaster();
		}
		
		/// <summary>
		/// RAID START FAILED
		/// </summary>
		public void onStartRaidFailed( int errorCode )
		{
			GameHelper.Log("*** Start Raid failed("+errorCode+").");
			_missionDone = true;
			_missionCode = errorCode;
			// Unlike the mission handler, every raid failure code is recorded as a server error.
			SetErrorCode( (ErrorCode)errorCode );
			SetServerError( (ErrorCode)errorCode );
		}

		/// <summary>
		/// Destinations for root_id and markers for _sortie_bef_root_id. NONE means no pending
		/// move. DataLoad is only ever used as a previous-step marker.
		/// </summary>
		public enum SORTIE_ROOT_ID
		{
			FOREIGN_SEL = 0,//選択とかするとこ
			PARTY_SEL,
			DETAILS,
			CHANGE_SCENE,
			BATTLE_CHECK,
			DataLoad,
			HOME,
			Shop,
			NONE,
		}
		
		/// <summary>
		/// Phases of the active panel state; FadeIn is the default value, so the first state starts
		/// there.
		/// </summary>
		public enum SceneMode
		{
			FadeIn,
			MainLoop,
			FadeOut
		}
	}
}
