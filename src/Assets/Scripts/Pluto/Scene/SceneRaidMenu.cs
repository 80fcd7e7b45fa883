/*
 * Runs the raid menu scene as a chain of states on the inherited _stateStack, driven each frame by
 * base.Update. Start queues the connection, asset, sound and tutorial loaders ahead of
 * StateRaidDataFirstLoad. That state fetches event and raid data through RaidMenuData and then
 * hands off to StateRaidDataLoad, StateBingoAchievement and StateRaidMenu_. StateRaidMenu_ plays
 * the menu's enter and exit animations and leaves the scene once root_id is set to something other
 * than NONE. The OnServer…Connector_ methods collect monster model ids in _monsterIdList, and a
 * matching loader state turns them into prefabs in AssetsController.MonsterPrefabs before opening
 * a warning dialog.
 */
using Pluto.Engine;
using Pluto.Model;
using Pluto.Network;
using Pluto.Webview;
using System.Collections.Generic;

namespace Pluto.Raid
{
	public class SceneRaidMenu : ScenePlutoBase
	{
		/// <summary>
		/// Destinations stored in root_id as plain ints; RAID_MENU through MONSTERBOX run 0 to 6,
		/// and NONE (7) means no exit has been requested.
		/// </summary>
		public enum RaidMenu_ROOT_ID : int
		{
			RAID_MENU = 0,
			FOREIGN,
			HOME,
			QUEST,
			RANKING,
			GATSHA,
			MONSTERBOX,
			NONE = 7
		};

		private UnityEngine.GameObject _raidmenu_root;

		private int _raidmenu_next_root_id = 0;
		private int _raidmenu_bef_root_id = 0;
		/// <summary>
		/// Pending exit destination, read by StateRaidMenu_ in phases 1 and 2; it holds NONE (7)
		/// until something requests a scene change.
		/// </summary>
		public int root_id
		{
			get
			{
				return _raidmenu_next_root_id;
			}
			set
			{
				if(_raidmenu_next_root_id != value)
				{
					_raidmenu_next_root_id = value;
				}
			}
		}

		private RaidMenuData _raidmenuData;

		public enum SCENE_MODE
		{
			FadeIn = 0, // フェードイン
			MainLoop, // ロード完了してメインループ
			FadeOut, // フェードアウト
		};
		/// <summary>
		/// Latches to true once raid info, attacker info and event info have all loaded, so
		/// StateRaidDataLoad then waits only for the asset bundle.
		/// </summary>
		private bool _assetbundleLoadFlag = false;
		private string _changeSceneName = null;

		public UnityEngine.GameObject PosterObj;
		
		public string ChangeSceneName { get { return _changeSceneName; } set { _changeSceneName = value; } }
		public UIRoot _uiRoot = null;
		/// <summary>
		/// Sub-mode used only by StateRaidDataLoad; it steps from FadeIn to MainLoop after login
		/// and goes back to FadeIn once the poster is placed.
		/// </summary>
		private SCENE_MODE _sceneId = 0;

		private string _bgmMenu = "bgm_mainmenu";
		private string _seButtonCancel = "se_button_cancel";
		private string _seButtonDecide = "se_button_decide";
		private string _seButtonSelect = "se_button_select";
		private string _seCountUp = "se_countup";
		private string _raid_escape = "SE_escape01";
		private string _raid_continue = "SE_continue";
		private string _raid_Summon01 = "se_raid_summon01";
		private string _raid_Summon02 = "se_raid_summon02";
		private string _raid_Summon03 = "se_raid_summon03";
		private string _raid_Summon04 = "se_raid_summon04";
		private string _raid_Awake = "JINGLE_raid_awake";

		/// <summary>
		/// Stored by SetErrorCode and read by ErrorCodeCheck and SetErrorCodeDialog.
		/// </summary>
		private Pluto.Network.ErrorCode _severErrorCode = Pluto.Network.ErrorCode.Error_None;

		private UnityEngine.GameObject _skipCover;
		private UnityEngine.GameObject _Header;

		/// <summary>
		/// When true, ErrorCodeCheck holds callers back until RaidMenuData reports ServerLoaded,
		/// then inspects _severErrorCode.
		/// </summary>
		bool _serverErrorCheck = false;

		public bool ServerErrorCheck { get{return _serverErrorCheck;} set{_serverErrorCheck = value;} }

		#region 全体管理
		/// <summary>
		/// Monster model ids waiting to load. Each connector adds to it and every loader state
		/// clears it after copying prefabs, so ids added before a load finishes are all requested
		/// together.
		/// </summary>
		public System.Collections.Generic.List<string> _monsterIdList = new System.Collections.Generic.List<string>();
		#endregion

		private UnityEngine.GameObject _webview;
		private Pluto.Webview.WindowAnimation wa;

		private AssetsController _assetsPool;

		private RaidAnimationController _mainContent;
		private RaidAnimationController _mainHomeBtn;
		private RaidAnimationController _mainBackBtn;
		private RaidAnimationController _bravocontent;
		private RaidAnimationController _infocontent;
		private RaidAnimationController _postercontent;

		#region
		/// <summary>
		/// Caches scene objects and puts the root, web view and skip cover in their hidden starting
		/// state. GameObject.Find only returns active objects, so each lookup has to come before
		/// the matching SetActive(false).
		/// </summary>
		protected override void Awake()
		{
			//UIRoot初期設定
			if(_uiRoot != null) {
				_uiRoot.fitHeight = true;
				_uiRoot.manualHeight = Director.UIHeight;
			}

			//オブジェクト取得
			_raidmenu_root = UnityEngine.GameObject.Find("RaidMenuRoot");
			_Header = UnityEngine.GameObject.Find("MainHeader").gameObject;
			_raidmenu_root.SetActive(false);
			_webview = UnityEngine.GameObject.Find("WebView");
			wa = UnityEngine.GameObject.Find("WebViewWindow").GetComponent<Pluto.Webview.WindowAnimation>();
			_webview.SetActive(false);
			_skipCover = UnityEngine.GameObject.Find("SkipCover");
			_skipCover.SetActive(false);

			// 7 is RaidMenu_ROOT_ID.NONE, so no exit is pending. The previous id is set to 0,
			// which is not NONE, so StateRaidMenu_ plays its enter animations.
			root_id = 7;
			_raidmenu_bef_root_id = 0;

			_raidmenuData = UnityEngine.GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();

			_assetsPool = Pluto.Engine.AssetsController.Instance;
			_monsterIdList.Clear();

			//RaidMenuBundleData情報取得
			_raidmenuData.RaidBundle = UnityEngine.GameObject.Find("BundleData").GetComponent<RaidMenuBundleLoad>();
			//レイドメニューとミッションメニューに戻った時に、ミッションポップアップ表示させないため
			GameData.RaidWork raidWork = Director.GameData.GetRaidWork();
			raidWork.IsFirstRaid=false;
		}
		/// <summary>
		/// States are pushed in reverse of the order they run: on a last-in-first-out stack
		/// StateConnect ends up on top, and StateRaidDataFirstLoad runs after all loaders have been
		/// pulled.
		/// </summary>
		protected override void Start()
		{
			_stateStack.Push(StateRaidDataFirstLoad);
			_stateStack.Push(StateTutorialLoader);
			_stateStack.Push(StateSELoader_);
			_stateStack.Push(StateBGMLoader_);
			_stateStack.Push(StateAssetsLoader);
			_stateStack.Push(StateConnect);
			LoadingActivate(0.0f, true);       	// ロード中ふき出しアニメを起動する
		}
		/// <summary>
		/// Sets the three tutorial flags and returns whether any of them is on. 131 is on whenever
		/// its stored flag is not true. 132 also needs IsRequestRescue and 133 needs CanBravo. Both
		/// are forced off when CheckInfoRaidResponse is null.
		/// </summary>
		private bool CheckTutorial()
		{
			if (CheckRaidTutorial131() != true) {
				_raidmenuData.Tutorial131Flag = true;
			}
			else {
				_raidmenuData.Tutorial131Flag = false;
			}

			if (_raidmenuData.CheckInfoRaidResponse != null) {
				if (CheckRaidTutorial132() != true && _raidmenuData.CheckInfoRaidResponse.IsRequestRescue == true) {
					_raidmenuData.Tutorial132Flag = true;
				}
				else {
					_raidmenuData.Tutorial132Flag = false;
				}

				if (CheckRaidTutorial133() != true && _raidmenuData.CheckInfoRaidResponse.CanBravo == true) {
					_raidmenuData.Tutorial133Flag = true;
				}
				else {
					_raidmenuData.Tutorial133Flag = false;
				}
			}
			else {
				_raidmenuData.Tutorial132Flag = false;
				_raidmenuData.Tutorial133Flag = false;
			}

			GameHelper.Log("<color=red>CheckTutorial : " + (_raidmenuData.Tutorial131Flag || _raidmenuData.Tutorial132Flag || _raidmenuData.Tutorial133Flag) + "</color>");
			return (_raidmenuData.Tutorial131Flag || _raidmenuData.Tutorial132Flag || _raidmenuData.Tutorial133Flag);
		}
		protected override void Update()
		{
			base.Update();

		}
		public void SetErrorCode(Pluto.Network.ErrorCode code)
		{
			_severErrorCode = code;
		}
		public void SetErrorCodeCrear()
		{
			ClearServerError(true);
		}
		/// <summary>
		/// Resets the current phase, records the stored code as the server error and pushes
		/// StateConnectionError, so the error state runs before the interrupted state resumes from
		/// phase 0.
		/// </summary>
		public void SetErrorCodeDialog()
		{
			_stateStack.Phase = 0;
			this.SetServerError(_severErrorCode);
			_stateStack.Push(StateConnectionError);
		}
		public Pluto.Network.ErrorDealings GetMainBaseErrorDealing()
		{
			return GetErrorDealing(ServerError);
		}

		#endregion

		/// <summary>
		/// Returns true when no check is pending. If a check is pending and the server has not
		/// loaded yet, it returns false so the caller keeps waiting. Once the server has loaded, it
		/// hides the loading indicator and clears the check flag. It then returns true when there
		/// is no error; otherwise it cancels any exit by setting NONE, opens the error dialog and
		/// returns false.
		/// </summary>
		private bool ErrorCodeCheck()
		{
			if(ServerErrorCheck)
			{
				if(_raidmenuData.ServerLoaded)
				{
					SetLoadDeactivate();
					ServerErrorCheck = false;

					if ( _severErrorCode == Pluto.Network.ErrorCode.Error_None )
					{
						return true;
					}
					else
					{
						root_id = (int)RaidMenu_ROOT_ID.NONE;
						SetErrorCodeDialog();
						return false;
					}
				}
				else
				{
					return false;
				}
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
		
		/// <summary>
		/// True once no dialog exists or the dialog has produced a result other than None.
		/// </summary>
		public bool GetDialogEnd()
		{
			if (_dialog == null)
			{
				return true;
			}
			
			if (_dialog.Result != DialogCommon.Results.None)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The reverse test of GetDialogEnd: true while the dialog still has no result, and also
		/// when no dialog exists.
		/// </summary>
		public bool GetDialogOpenEnd()
		{
			if (_dialog == null)
			{
				return true;
			}
			
			if (_dialog.Result == DialogCommon.Results.None)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Opens the web view on RaidMenuData.OpenURL. The WebViewContents lookup only works after
		/// _webview is active, because GameObject.Find skips inactive objects.
		/// </summary>
		public void ShowWebView_()
		{
			_webview.SetActive(true);
			Pluto.Webview.WebViewContets _webcontent = UnityEngine.GameObject.Find("WebViewContents").GetComponent<Pluto.Webview.WebViewContets> ();
			_webcontent.WebURL = _raidmenuData.OpenURL;
			GameHelper.Log(_raidmenuData.OpenURL);
			// WebURL is set twice, so the value that stays is the URL converted by
			// Urls.WebViewFromEventUrl.
			string _url_v2 = Urls.WebViewFromEventUrl (_raidmenuData.OpenURL);
			GameHelper.Log(_url_v2);
			_webcontent.WebURL = _url_v2;
			// The window component is looked up again after activation and not taken from the
			// reference cached in Awake.
			wa = UnityEngine.GameObject.Find("WebViewWindow").GetComponent<Pluto.Webview.WindowAnimation>();
			wa.SetMaskDisp(true);
			wa.ShowAnim();
		}

		/// <summary>
		/// obj_name must name a child of this transform, or the cast and .gameObject access throw.
		/// If that child has a "Dialog" child, name is passed as the only message argument and the
		/// dialog is refreshed and opened before the child's active state is set to disp.
		/// </summary>
		public void WarningDisp(bool disp, string obj_name, string name = "")
		{
			var obj = ((UnityEngine.Component)transform.FindChild(obj_name)).gameObject;
			
			var dialog = obj.transform.FindChild("Dialog");
			if(dialog != null)
			{
				var dialogComp = ((UnityEngine.Component)dialog).gameObject.GetComponent<DialogCommon>();
				dialogComp.SetMessageArgs(new string[]{name});
				dialogComp.DialogUpdate();
				dialogComp.Open();
			}
			
			obj.SetActive(disp);	
		}

		#region Server通信

		/// <summary>
		/// Queues the selected raid's monster for loading. SelectRaidMonster must be a valid index
		/// into RaidInfo. _requestUnits is rebuilt from the whole _monsterIdList, not only the id
		/// just added.
		/// </summary>
		public void OnServerBossSummonsConnector_()
		{
			int nSelect = _raidmenuData.SelectRaidMonster;
			_monsterIdList.Add(_raidmenuData.RaidInfo[nSelect].MonsterModelId);
			GameHelper.Log("<color=yellow>MonsterModelId:" + _raidmenuData.RaidInfo[nSelect].MonsterModelId + "</color>");
			
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateBossSummonsLoadServer);
		}
		
		/// <summary>
		/// Loader states share one pattern. On their first run they clear cached resources and push
		/// StateMonsterLoader. When control returns, they replace MonsterPrefabs with CachedUnits,
		/// clear both lists, show their warning object and pull themselves.
		/// </summary>
		protected StateStack.Result StateBossSummonsLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterIdList.Clear();
				
				WarningDisp(true,"WarningRaidMenuSummons", string.Empty);
				
				_raidmenuData.SetMaskDisp(false);
				
				_stateStack.Pull();

			}
			
			return result;
		}

		/// <summary>
		/// Same flow as the summon connector, but the model id comes from the first-summon response
		/// and the input mask is turned on before loading starts.
		/// </summary>
		public void OnServerFirstBossSummonsConnector_()
		{
			_raidmenuData.SetMaskDisp(true);
			_requestUnits.Clear();
			_monsterIdList.Add(_raidmenuData.SummonRaidResponse.SummonRaid.MonsterModelId);
			GameHelper.Log("<color=yellow>初回召喚のMonsterModelId:" + _raidmenuData.SummonRaidResponse.SummonRaid.MonsterModelId + "</color>");

			
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateFirstBossLoadServer);
		}

		/// <summary>
		/// Unlike the other loader states, this one leaves the mask as it is when it finishes.
		/// </summary>
		protected StateStack.Result StateFirstBossLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;

			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);

				CachedUnits.Clear();
				_monsterIdList.Clear();
				WarningDisp(true, "WarningRaidMenuFirstChallenge",string.Empty);


				_stateStack.Pull();
			}

			return result;
		}

		/// <summary>
		/// Takes the model id from RaidInfoChallengeTmp, so SelectRaidMonster must be a valid index
		/// into that list rather than into RaidInfo.
		/// </summary>
		public void OnServerBossConnector_()
		{
			int nSelect = _raidmenuData.SelectRaidMonster;
			_monsterIdList.Add(_raidmenuData.RaidInfoChallengeTmp[nSelect].MonsterModelId);
			GameHelper.Log("<color=yellow>TMP-MonsterModelId:" + _raidmenuData.RaidInfoChallengeTmp[nSelect].MonsterModelId + "</color>");
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);

			}
			
			_stateStack.Push(StateBossLoadServer);
		}
		
		protected StateStack.Result StateBossLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;

			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);

				CachedUnits.Clear();
				_monsterIdList.Clear();
				// Resetting RaidChallengeInfoUpdateFlag is the only step that sets this loader
				// apart from the others besides its warning name.
				_raidmenuData.RaidChallengeInfoUpdateFlag = false;
				WarningDisp(true,"WarningRaidMenuChallenge", string.Empty);
				_raidmenuData.SetMaskDisp(false);
				_stateStack.Pull();

			}

			return result;
		}
		
		/// <summary>
		/// Loads the monster named in the raid check result; CheckInfoRaidResponse and its Result
		/// must be non-null.
		/// </summary>
		public void OnServerAfterBossConnector_()
		{
			_monsterIdList.Add(_raidmenuData.CheckInfoRaidResponse.Result.MonsterModelId);
			
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateAfterBossLoadServer);
		}
		
		protected StateStack.Result StateAfterBossLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterIdList.Clear();
				WarningDisp(true, "WarningRaidMenuReChallenge",string.Empty);
				_raidmenuData.SetMaskDisp(false);
				_stateStack.Pull();

			}
			
			return result;
		}
		public void ShowSkipCover()
		{
			_skipCover.SetActive(true);
		}
		public void HideSkipCover()
		{
			_skipCover.SetActive(false);
		}
		/// <summary>
		/// Indexes RaidInfo by SelectRaidMonster, like the summon connector, but finishes with the
		/// result warning.
		/// </summary>
		public void OnServerResultConnector_()
		{
			int nSelect = _raidmenuData.SelectRaidMonster;
			_monsterIdList.Add(_raidmenuData.RaidInfo[nSelect].MonsterModelId);

			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateResultLoadServer);
		}
		
		protected StateStack.Result StateResultLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterIdList.Clear();
				WarningDisp(true, "WarningRaidMenuResult",string.Empty);
				_raidmenuData.SetMaskDisp(false);
				_stateStack.Pull();

			}
			
			return result;
		}
		
		/// <summary>
		/// Result-based load reached from ResultWinCheck, using the monster in
		/// CheckInfoRaidResponse.Result.
		/// </summary>
		public void OnServerAfterResultConnector_()
		{
			_monsterIdList.Add(_raidmenuData.CheckInfoRaidResponse.Result.MonsterModelId);
			GameHelper.Log(_raidmenuData.CheckInfoRaidResponse.Result.MonsterModelId);
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateAfterResultLoadServer);
		}
		
		protected StateStack.Result StateAfterResultLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterIdList.Clear();
				WarningDisp(true, "WarningRaidMenuAfterResult",string.Empty);
				_raidmenuData.SetMaskDisp(false);



				_stateStack.Pull();
			}
			
			return result;
		}

		/// <summary>
		/// Retries with the monster of the stored RaidResult, which onServerResultDlogCheck copies
		/// from the check response; it ends with the same re-challenge warning as the after-boss
		/// load.
		/// </summary>
		public void OnServerRetryRaidConnector_()
		{
			_monsterIdList.Add(_raidmenuData.RaidResult.MonsterModelId);
			GameHelper.Log(_raidmenuData.RaidResult.MonsterModelId);
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);

			}
			
			_stateStack.Push(StateRetryRaidLoadServer);
		}
		
		protected StateStack.Result StateRetryRaidLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterIdList.Clear();
				WarningDisp(true, "WarningRaidMenuReChallenge",string.Empty);
				_raidmenuData.SetMaskDisp(false);


				_stateStack.Pull();
			}
			
			return result;
		}

		/// <summary>
		/// Chooses the follow-up after a defeat. A pending rescue request wins over a retry boss,
		/// and a retry boss id above zero starts the after-boss monster load.
		/// </summary>
		public void onServerResultDlogCheck()
		{
			int next_boss = 0;

			// RetryBossId is parsed with int.Parse, so any non-empty value must be numeric or this
			// throws. Example: "12" gives next_boss 12, which leads to OnServerAfterBossConnector_
			// when no rescue is requested; "0" or "" gives 0 and nothing is loaded.
			if (_raidmenuData.CheckInfoRaidResponse != null && 0 < _raidmenuData.CheckInfoRaidResponse.RetryBossId.Length)
			{
				next_boss += int.Parse (_raidmenuData.CheckInfoRaidResponse.RetryBossId);
			}
			if (_raidmenuData.CheckInfoRaidResponse == null) {
				GameHelper.Log("<color=red>Error:CheckInfoRaidResponseがNULL</color>");
			}
			else {
				_raidmenuData.RaidResult = _raidmenuData.CheckInfoRaidResponse.Result;
				// The attacker list is copied into a new List, so later changes to
				// RaidAttackerInfo do not change the saved result list, although the elements
				// themselves are shared.
				_raidmenuData.RaidResultAttackerInfo = new System.Collections.Generic.List<RaidAttackerInfo>(_raidmenuData.RaidAttackerInfo);
			}

			if (_raidmenuData.CheckInfoRaidResponse == null) {
				GameHelper.Log("<color=red>Error:CheckInfoRaidResponseがNULL</color>");
			}
			else if (_raidmenuData.CheckInfoRaidResponse.IsRequestRescue == true)
			{
				_raidmenuData.Check_ListPosition();
				_raidmenuData.OnServerRescueListConnector_();
			}
			else if (0 < next_boss)
			{
				_raidmenuData.Check_ListPosition();
				OnServerAfterBossConnector_();
			}

		}

		public void ResultWinCheck()
		{
			OnServerAfterResultConnector_();
		}
		
		/// <summary>
		/// Loads whatever ids are already in _monsterIdList, then clears the list without showing
		/// any dialog.
		/// </summary>
		public void MonsterObjLoad()
		{
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateMonsterLoadServer);
		}

		/// <summary>
		/// Requests one fixed model id, appended to any ids already queued.
		/// </summary>
		public void OnServerResultEditConnector_()
		{
			_monsterIdList.Add("M5000_2_r4");
			_requestUnits.Clear();
			foreach (var path in _monsterIdList)
			{
				AddRequestUnit(path);
				
			}
			
			_stateStack.Push(StateResultEditLoadServer);
		}
		
		protected StateStack.Result StateResultEditLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterIdList.Clear();
				WarningDisp(true, "WarningRaidMenuResultEdit",string.Empty);
				_raidmenuData.SetMaskDisp(false);



				_stateStack.Pull();
			}
			
			return result;
		}


		/// <summary>
		/// Bare form of the loader pattern: it stores the prefabs and pulls itself without opening
		/// a warning.
		/// </summary>
		protected StateStack.Result StateMonsterLoadServer()
		{
			StateStack.Result result = StateStack.Result.Yield;

			if (State.Begin)
			{
				_stateCache.ClearResources();
				_stateStack.Push(StateMonsterLoader);
			}
			else
			{
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);

				CachedUnits.Clear();
				_monsterIdList.Clear();

				_stateStack.Pull();
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Walks a phase sequence of 0, 1, 3, 4, 5, 6. It requests event info, waits for it,
		/// prepares the bundle, requests the first raid and waits for LoadType. Then it either
		/// leaves for the ranking scene or swaps itself for StateRaidDataLoad.
		/// </summary>
		protected StateStack.Result StateRaidDataFirstLoad()
		{
			var result = StateStack.Result.Yield;

			// While the state is just starting and the player is not yet logged in, it yields
			// without sending any request.
			if (State.Begin && Director.IsLoggedIn == false)
			{
				return result;
			}

			if (State.Phase == 0)
			{
				_raidmenuData.OnServerFirstEventInfoConnector_();
				State.Phase += 1;
			}
			else if(_stateStack.Phase == 1)
			{
				if(_raidmenuData.EventInfoLoaded)
				{
					GameHelper.Log("<color=red>EventLoaded</color>");
					// Jumps from 1 to 3, so phase 2 is never used. Phase 3 re-checks the same
					// flag, which is still set, and so moves on at once.
					_stateStack.Phase +=2;
				}
			}
			else if(_stateStack.Phase == 3)
			{
				if(_raidmenuData.EventInfoLoaded)
				{
					GameHelper.Log("<color=red>EventLoaded</color>");
					_stateStack.Phase++;
					// SetData on the bundle loader runs exactly once, on the step from 3 to 4, and
					// StateRaidDataLoad later polls its GetLoadFlg.
					_raidmenuData.RaidBundle.SetData();
				}
			}
			else if(State.Phase == 4)
			{
				GameHelper.Log("<color=red>PosterLoaded</color>");
				_raidmenuData.OnServerFirstRaidConnector_();
				State.Phase += 1;
			}
			else if(State.Phase == 5)
			{
				// LoadType stays at 0 until the first-raid response arrives, so this phase polls
				// each frame.
				if(0 < _raidmenuData.LoadType)
				{
					State.Phase += 1;
				}
			}
			else if(State.Phase == 6)
			{
				// 2 means no event is running and the scene switches to RaidRanking. 1 means raid
				// data is ready and StateRaidDataLoad takes this state's slot. Any other value
				// keeps waiting here and logs each frame.
				if(_raidmenuData.LoadType == 2)
				{
					GameHelper.Log("<color=red>NO Event</color>");
					Director.LoadLevel("RaidRanking", 0.5f, true);
					_stateStack.Pull();
				}
				else if(_raidmenuData.LoadType == 1)
				{
					GameHelper.Log("<color=red>FirstRaidLoaded</color>");
					_stateStack.Pull();
					_stateStack.Push(StateRaidDataLoad);
				}
				else
				{
					GameHelper.Log("<color=red>Wait</color>");
				}
			}
			else if(State.Phase == 7)
			{
				GameHelper.Log("<color=red>stop</color>");
			}
            return result;
		}
		/// <summary>
		/// Waits for login, then for all three data flags and the raid asset bundle. It then
		/// installs the poster, starts the menu music and swaps itself for StateBingoAchievement.
		/// </summary>
		private StateStack.Result StateRaidDataLoad()
		{
			var result = StateStack.Result.Yield;

			if(_sceneId == SCENE_MODE.FadeIn)
			{
				if(Director.IsLoggedIn == false)
				{
					return result;
				}
				
				_sceneId = SCENE_MODE.MainLoop;
			}
			else if(_sceneId == SCENE_MODE.MainLoop)
			{
				if(
				   _raidmenuData.RaidInfoLoaded &&
				   _raidmenuData.AttackerInfoLoaded &&
				   _raidmenuData.EventInfoLoaded
				   )
				{
					_assetbundleLoadFlag = true;
				}

				// Both conditions are needed: the latched data flag and the bundle loader's own
				// flag.
				if( _assetbundleLoadFlag && _raidmenuData.RaidBundle.GetLoadFlg() )
				{
					GameHelper.Log("<color=red>Posterの設定</color>");


					// A missing poster is not an error; it is only logged and setup continues.
					var obj = _raidmenuData.RaidBundle.GetCache().GetResource("raid_poster001",typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
					if(obj != null)
					{
						GameHelper.Log("<color=red>あるよ！</color>");

						var instance = UnityEngine.Object.Instantiate(obj) as UnityEngine.GameObject;
						var poster_comp = instance.GetComponent<UI2DSprite>();
						poster_comp.depth = 665;
						poster_comp.MakePixelPerfect();

						// Setting parent keeps the world transform, so scale and position are
						// reset afterward to lay the poster at unit scale on PosterObj's origin.
						instance.transform.parent = PosterObj.transform;
						instance.transform.localScale   = new UnityEngine.Vector3(1.0f,1.0f,1.0f);
						instance.transform.localPosition   = new UnityEngine.Vector3 (0, 0, 0);
					}
					else
					{
						GameHelper.Log("<color=red>ないよ！</color>");
					}
					LoadingDeactivate();

					// Resetting _sceneId, Phase and root_id leaves everything in a clean state for
					// the states that follow.
					_sceneId = SCENE_MODE.FadeIn;

					Director.MusicManager.Enqueue(_bgmMenu, true);
					State.Phase = 0;
					_raidmenuData.SetMaskDisp(true);
					result = StateStack.Result.Continue;
					root_id = (int)RaidMenu_ROOT_ID.NONE;
					_stateStack.Swap(StateBingoAchievement);
				}
			}
			
			return result;
		}

		/// <summary>
		/// First run asks for the menu BGM and pushes the shared BGM loader; when that loader
		/// returns, the track is queued to play.
		/// </summary>
		private StateStack.Result StateBGMLoader_()
		{
			var result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				AddRequestBGM(_bgmMenu);
				_stateStack.Push(StateBGMLoader);
			}
			else
			{
				Director.MusicManager.Enqueue(_bgmMenu, true);
				_stateStack.Pull();
			}
			
			return result;
		}

		/// <summary>
		/// Requests all eleven sound effects held in the fields above, then waits on the shared SE
		/// loader before pulling itself.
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
				AddRequestSE(_raid_escape);
				AddRequestSE(_raid_continue);
				AddRequestSE(_raid_Summon01);
				AddRequestSE(_raid_Summon02);
				AddRequestSE(_raid_Summon03);
				AddRequestSE(_raid_Summon04);
				AddRequestSE(_raid_Awake);
				
				_stateStack.Push(StateSELoader);
			}
			else
			{
				_stateStack.Pull();
			}
			
			return result;
		}
	
		///////// 実績の進行状況をBINGOカードで表示
		private StateStack.Result StateBingoAchievement()
		{
			// The header path is looked up again on every frame and must exist, or the chained
			// Find calls lead to a null access.
			var headerArea = _Header.transform.Find("HeaderArea");
			var result = StateStack.Result.Yield;
			var card = headerArea.transform.Find("BingoBtn/BingoCard");
			var bingoCard = card.GetComponent<BingoCardCommon>();

			switch(State.Phase)
			{
			case 0:
				// With no achievement to show, the card is skipped at once. When Open returns
				// false, phase 0 simply tries again on the next frame.
				if(bingoCard.IsAchievement)
				{
					if(bingoCard.Open())
					{
						State.Phase++;
					}
				}
				else
				{
					_stateStack.Swap(StateRaidMenu_);
				}
				break;
					
			case 1:
				if(bingoCard.IsIdle)
				{
					_stateStack.Swap(StateRaidMenu_);
				}
				break;
			}
			
			return result;
		}

		///////// メイン
		private StateStack.Result StateRaidMenu_()
		{
			// Main menu state. Phase 0 sets up and runs the enter logic, phase 1 waits for an exit
			// request, phase 2 waits for the exit animations and leaves, and phase 3 idles.
			var result = StateStack.Result.Yield;
			if(State.Phase == 0)
			{
				// The phase is advanced first, so the setup block runs only once even though it
				// may push tutorial or loader states on top.
				State.Phase = 1;
			
				_raidmenu_root.SetActive(true);
				
				// The six controllers must be found after _raidmenu_root is active, and each named
				// child must exist.
				_mainHomeBtn = ((UnityEngine.Component)_raidmenu_root.transform.FindChild("MainHomeBtn")).gameObject.GetComponent<RaidAnimationController>();
				_mainBackBtn = ((UnityEngine.Component)_raidmenu_root.transform.FindChild("MainBackBtn")).gameObject.GetComponent<RaidAnimationController>();
				_mainContent = ((UnityEngine.Component)_raidmenu_root.transform.FindChild("MainContent")).gameObject.GetComponent<RaidAnimationController>();
				_bravocontent = ((UnityEngine.Component)_raidmenu_root.transform.FindChild("BravoContent")).gameObject.GetComponent<RaidAnimationController>();
				_infocontent = ((UnityEngine.Component)_raidmenu_root.transform.FindChild("InfoContent")).gameObject.GetComponent<RaidAnimationController>();
				_postercontent = ((UnityEngine.Component)_raidmenu_root.transform.FindChild("PosterContent")).gameObject.GetComponent<RaidAnimationController>();
				//　フッターメニューから入ってきたときはアニメーション開始しない
				if ( _raidmenu_bef_root_id != (int)RaidMenu_ROOT_ID.NONE )
				{
					_mainContent.StartMainContent();
					_mainHomeBtn.StartMainContent();
					_mainBackBtn.StartMainContent();
					_bravocontent.StartMainContent();
					_infocontent.StartMainContent();
					_postercontent.StartMainContent();

				}
				// The outcome and tutorial checks below run only if the main content reports a
				// tween in progress right after the start calls.
				if(_mainContent.TweenMoveFlag)
				{
					//状態をチェックしてシーンを抜けるかどうか
					if (_raidmenuData.CheckInfoRaidResponse == null) {
						GameHelper.Log("<color=red>Error:CheckInfoRaidResponseがNULL</color>");
					}
					else {
						// EndStatus values: 2 plays the awake animation, 1 loads the result
						// monster, and 3 branches on AliveStatus. Any other value just drops the
						// mask.
						if((long)_raidmenuData.CheckInfoRaidResponse.EndStatus == 2)
						{
							GameHelper.Log("覚醒勝利:"+_raidmenuData.CheckInfoRaidResponse.EndStatus);
							_raidmenuData.SetMaskDisp(false);
							_raidmenuData.ShowRaidAwakeAnimation_();
						}
						else if((long)_raidmenuData.CheckInfoRaidResponse.EndStatus == 1)
						{
							GameHelper.Log("通常勝利:"+_raidmenuData.CheckInfoRaidResponse.EndStatus);
							GameHelper.Log("TweenMoveFlag:"+_mainContent.TweenMoveFlag);
							ResultWinCheck();
						}
						else if((long)_raidmenuData.CheckInfoRaidResponse.EndStatus == 3)
						{
							GameHelper.Log("敗北:"+_raidmenuData.CheckInfoRaidResponse.EndStatus);
							GameHelper.Log("TweenMoveFlag:"+_mainContent.TweenMoveFlag);
							// AliveStatus 1 goes through the rescue or retry check; 2 and 3 follow
							// the same path as a win; any other value does nothing.
							if((long)_raidmenuData.CheckInfoRaidResponse.Result.AliveStatus == 1)
							{
								onServerResultDlogCheck();
							}
							else if((long)_raidmenuData.CheckInfoRaidResponse.Result.AliveStatus == 2){
								ResultWinCheck();
							}
							else if((long)_raidmenuData.CheckInfoRaidResponse.Result.AliveStatus == 3){
								ResultWinCheck();
							}
							else{
								
							}
						}
						else
						{
							_raidmenuData.SetMaskDisp(false);
							GameHelper.Log("対戦結果:"+_raidmenuData.CheckInfoRaidResponse.EndStatus);
						}

						// Only one tutorial is pushed per entry, checked in the order 131, 132,
						// 133.
						if (CheckTutorial()) {
							if (_raidmenuData.Tutorial131Flag) {
								_stateStack.Push(_StateRaidTutorial131);
							}
							else if (_raidmenuData.Tutorial132Flag) {
								_stateStack.Push(_StateRaidTutorial132);
							}
							else if (_raidmenuData.Tutorial133Flag) {
								_stateStack.Push(_StateRaidTutorial133);
							}
						}
					}
				}
			}
			//ボタンから呼ばれていて、シーンを抜けるかどうか
			else if(State.Phase == 1)
			{
				// Exit animations start only once something has changed root_id away from NONE.
				if(root_id != (int)RaidMenu_ROOT_ID.NONE)
				{
					State.Phase = 2;
					_mainContent.EndMainContent();
					_mainHomeBtn.EndMainContent();
					_mainBackBtn.EndMainContent();
					_bravocontent.EndMainContent();
					_infocontent.EndMainContent();
					_postercontent.EndMainContent();
				}
			}

			//シーンを抜ける、ダッシュボード遷移
			else if(State.Phase == 2)
			{
				// Only the main content and home button tweens are checked before leaving; the
				// other four controllers are not waited on.
				if( !_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag)
				{
					_raidmenu_root.SetActive(false);

					// FOREIGN goes to StateChangeScene_, which needs ChangeSceneName set
					// beforehand. The other five named destinations load fixed scenes. RAID_MENU,
					// or any unlisted value, matches no case and the state moves on to phase 3
					// without a transition.
					switch(root_id)
					{
						case (int)RaidMenu_ROOT_ID.FOREIGN:
						_stateStack.Swap(StateChangeScene_);
						break;
						
						case (int)RaidMenu_ROOT_ID.QUEST:
						Director.LoadLevel("QuestMenu", Director.TransitionModes.None, 0.5f, true);
						_stateStack.Pull();
						break;
						
						case (int)RaidMenu_ROOT_ID.RANKING:
						Director.LoadLevel("RaidRanking", 0.5f, true);
						_stateStack.Pull();
						break;
						
						case (int)RaidMenu_ROOT_ID.HOME:
						Director.LoadLevel("HomeMenu", 0.5f, true);
						_stateStack.Pull();
						break;
						case (int)RaidMenu_ROOT_ID.GATSHA:
						Director.LoadLevel("Gatsha", 0.5f, true);
                        _stateStack.Pull();
						break;
						case (int)RaidMenu_ROOT_ID.MONSTERBOX:
						Director.LoadLevel("MonsterBox", 0.5f, true);
						_stateStack.Pull();
						break;
					}
					
					// root_id goes back to NONE so a later pass through phase 1 would wait for a
					// fresh request.
					result = StateStack.Result.Continue;
					root_id = (int)RaidMenu_ROOT_ID.NONE;
					State.Phase = 3;
				}
			}
			
			//シーン抜けるのを待っている
			else if( State.Phase == 3)
			{
				
			}
			
			return result;
		}
		#region チュートリアル
		/// <summary>
		/// Returns entry 131 of the tutorial flags on UniqueComponent&lt;gv&gt;.Instance.My.
		/// CheckTutorial shows the tutorial only when this is not true.
		/// </summary>
		private bool CheckRaidTutorial131()
		{
			bool return_flag = false;
			var sys = UniqueComponent<gv>.Instance.My;
			if (sys.TutorialFlag[131] == true) {
				return_flag = true;
			}
			return return_flag;
		}
		/// <summary>
		/// Shows a single-page navigation message for tutorial 131, sends the tutorial request,
		/// then waits for RaidMenuData.IsTutorialFlag before pulling itself. Tutorials 132 and 133
		/// follow the same steps with their own page key and request.
		/// </summary>
		public StateStack.Result _StateRaidTutorial131()
		{
			var result = StateStack.Result.Yield;
			
			if(State.Phase == 0)
			{
				_naviDialog.transform.localScale = UnityEngine.Vector3.one;
				var _pageList = new System.Collections.Generic.List<NaviMessageBox.Page>();
				_pageList.Add(
					new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialRaid01",
				                        "UI_OK", "UI_CANCEL")
					);
				_raidmenuData.OnServerTutorial131_();
				// タッチしたらフラグがonになるように呼ぶ
				State.Phase += 1;
				// The phase is advanced before the message state is pushed, so when that state is
				// pulled this one resumes in the waiting phase instead of building the page again.
				PushStateNaviMessage(_pageList, true);
			}
			else if(State.Phase == 1)
			{
				//チュートリアルの終わりを待って、終わったら次のphaseへ
				if(_raidmenuData.IsTutorialFlag)
				{
					State.Phase += 1;
				}
			}
			else if(State.Phase == 2)
			{
				GameHelper.Log("<color=yellow>Tutorial131終了</color>");
				_stateStack.Pull();
			}
			
			return result;
		}
		/// <summary>
		/// Same lookup as CheckRaidTutorial131, for entry 132.
		/// </summary>
		private bool CheckRaidTutorial132()
		{
			bool return_flag = false;
			var sys = UniqueComponent<gv>.Instance.My;
			if (sys.TutorialFlag[132] == true) {
				return_flag = true;
			}
			return return_flag;
		}
		public StateStack.Result _StateRaidTutorial132()
		{
			var result = StateStack.Result.Yield;
			
			if(State.Phase == 0)
			{
				_naviDialog.transform.localScale = UnityEngine.Vector3.one;
				var _pageList = new System.Collections.Generic.List<NaviMessageBox.Page>();
				_pageList.Add(
					new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialRaid02",
				                        "UI_OK", "UI_CANCEL")
					);
				_raidmenuData.OnServerTutorial132_();
				State.Phase += 1;
				PushStateNaviMessage(_pageList, true);
			}
			else if(State.Phase == 1)
			{
				//チュートリアルの終わりを待って、終わったら次のphaseへ
				if(_raidmenuData.IsTutorialFlag)
				{
					State.Phase += 1;
				}
			}
			else if(State.Phase == 2)
			{
				GameHelper.Log("<color=yellow>Tutorial132終了</color>");
				_stateStack.Pull();
			}
			
			return result;
		}
		/// <summary>
		/// Same lookup as CheckRaidTutorial131, for entry 133.
		/// </summary>
		private bool CheckRaidTutorial133()
		{
			bool return_flag = false;
			var sys = UniqueComponent<gv>.Instance.My;
			if (sys.TutorialFlag[133] == true) {
				return_flag = true;
			}
			return return_flag;
		}
		public StateStack.Result _StateRaidTutorial133()
		{
			var result = StateStack.Result.Yield;
			
			if(State.Phase == 0)
			{
				_naviDialog.transform.localScale = UnityEngine.Vector3.one;
				var _pageList = new System.Collections.Generic.List<NaviMessageBox.Page>();
				_pageList.Add(
					new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialRaid03",
				                        "UI_OK", "UI_CANCEL")
					);
				_raidmenuData.OnServerTutorial133_();
				State.Phase += 1;
				PushStateNaviMessage(_pageList, true);
			}
			else if(State.Phase == 1)
			{
				//チュートリアルの終わりを待って、終わったら次のphaseへ
				if(_raidmenuData.IsTutorialFlag)
				{
					State.Phase += 1;
				}
			}
			else if(State.Phase == 2)
			{
				GameHelper.Log("<color=yellow>Tutorial133終了</color>");
				_stateStack.Pull();
			}
			
			return result;
		}

		#endregion
		/// <summary>
		/// Requests a transparent, zero-delay load of ChangeSceneName and keeps yielding, so the
		/// request is issued on each call while this state remains on the stack.
		/// </summary>
		private StateStack.Result StateChangeScene_()
		{
			var result = StateStack.Result.Yield;
			
			Director.LoadLevel(ChangeSceneName, Director.TransitionModes.Transparent, 0.0f, true);

			return result;
		}
	}
}
