/*
 * Drives a ranking menu scene as a stack of state functions, each called once per tick. Start
 * queues the loaders and connection states, and StateStartDataLoad waits for login before handing
 * over to StateRankingDataLoad. That state requests the ranking list and, once the server data is
 * loaded, moves to StateRaidRanking_. From there the list and detail screens swap back and forth,
 * or load another scene, depending on root_id. Other menu code sets root_id to a Ranking_ROOT_ID
 * value, and each screen state resets it to NONE after acting on it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.BattleRanking
{
	public class SceneRankingMenu : ScenePlutoBase
	{
		public enum SCENE_MODE
		{
			FadeIn = 0,
			MainLoop,
			FadeOut,	
		}


		public enum Ranking_ROOT_ID 
	  	{
				RANKING_MENU,
				RANKING,
				DETAILS,
				RAID,
				HOME,
				NONE,
		}
		
		/// <summary>
		/// Panels looked up once in Awake and toggled with SetActive as screens change.
		/// </summary>
		GameObject _rankingmenu_root;
		GameObject _rankingmenu_ranking;   
		GameObject _rankingmenu_detail;  
		
		/// <summary>
		/// Backing store for root_id. It holds the screen the user asked to go to, and NONE means
		/// stay on the current screen.
		/// </summary>
		int _ranking_next_root_id;
		
		private RankingMenuData _rankingmenudata;
		private Pluto.Engine.AssetsController _assetsPool;
		private bool _monsterLoadFlag = false;
		/// <summary>
		/// Model ids queued for MonsterObjLoad. The list is cleared once the loader has copied the
		/// prefabs.
		/// </summary>
		public List<string> _monsterIdList = new List<string>();

		public UIRoot _uiRoot;

		private bool _assetbundleLoadFlag;
		/// <summary>
		/// Sub-step shared by StateStartDataLoad and StateRankingDataLoad. FadeIn starts work and
		/// MainLoop waits for it; each state sets it back to FadeIn before leaving, so the next
		/// state starts from its own FadeIn branch.
		/// </summary>
		private SCENE_MODE _sceneId;
		private Pluto.Raid.RaidAnimationController _mainContent;
		private Pluto.Raid.RaidAnimationController _mainHomeBtn;
		private Pluto.Raid.RaidAnimationController _mainBackBtn;
		private Pluto.Raid.RaidAnimationController _mainHeader;
		private Pluto.Raid.RaidAnimationController _mainDispSortBtn;
		private Pluto.Raid.RaidAnimationController _mainPosSortBtn;
		private Pluto.Raid.RaidAnimationController _navicontent;
		private Pluto.Raid.RaidAnimationController _rmainContent;
		private Pluto.RaidRanking.RankingAnimationController _rmainBackBtn;
		private Pluto.Network.ErrorCode _severErrorCode;
		private GameObject _webview;
		private Pluto.Webview.WindowAnimation wa;
		private bool _serverErrorCheck;

		public bool ServerErrorCheck
		{
			get{ return _serverErrorCheck; }
			set{ _serverErrorCheck = value; }
		}

		/// <summary>
		/// Sound names requested by the SE and BGM loader states and played by name.
		/// </summary>
		private string _bgmMenu = "bgm_mainmenu";
		private string _seButtonCancel = "se_button_cancel";
		private string _seButtonDecide = "se_button_decide";
		private string _seButtonSelect = "se_button_select";
		private string _seCountUp = "se_countup";

		public void ShowWebView_()
		{	//	アクティブ
			// GameObject.Find skips inactive objects, so WebView is activated before the lookups
			// below.
			_webview.SetActive(true);
			Pluto.Webview.WebViewContets wvc = GameObject.Find("WebViewContents").GetComponent<Pluto.Webview.WebViewContets>();
			GameHelper.Log(_rankingmenudata.OpenURL);
			// The ranking data's OpenURL is converted before it is given to the web view contents.
			string convertUrl = Urls.WebViewFromEventUrl( _rankingmenudata.OpenURL );
			GameHelper.Log(convertUrl);
			wvc.WebURL = convertUrl;
			//	ウインドウを開け！
			wa = GameObject.Find("WebViewWindow").GetComponent<Webview.WindowAnimation>();
			wa.SetMaskDisp(true);
			wa.ShowAnim();
		}
						
		protected override void Awake()
		{
			// Height fitting is set only when a UI root has been assigned.
			if (_uiRoot != null) {
				_uiRoot.fitHeight = true;
				_uiRoot.manualHeight = Director.UIHeight;
			}

			// These lookups must run before the SetActive(false) calls below, because
			// GameObject.Find cannot find the objects once they are inactive.
			_rankingmenu_root = GameObject.Find("RaidMenuRoot");
			_rankingmenu_ranking = GameObject.Find("RaidMenuRanking");
			_rankingmenu_detail = GameObject.Find("MonsterDetails");
			_webview = GameObject.Find("WebView");
			wa = GameObject.Find("WebViewWindow").GetComponent<Webview.WindowAnimation>();

			_webview.SetActive(false);
			_rankingmenu_root.SetActive(false);
			_rankingmenu_ranking.SetActive(false);
			_rankingmenu_detail.SetActive(false);

			// The scene starts with no pending screen change.
			root_id = (int)Ranking_ROOT_ID.NONE;
			_rankingmenudata = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
			_assetsPool = Pluto.Engine.AssetsController.Instance;
			_monsterIdList.Clear();
			LoadingActivate(1f, true);
		}
		
		public void SetErrorCode(Pluto.Network.ErrorCode code)
		{
			// Only stored here; SetErrorCodeDialog later reports the stored code.
			_severErrorCode = code;
		}
		
		public void SetErrorCodeCrear()
		{
			ClearServerError (true);
		}

		public void SetErrorCodeDialog()
		{
			// Resets the phase before pushing the connection error state, so that state starts at
			// phase 0.
			State.Phase = 0;
			SetServerError(_severErrorCode);
			State.Push(StateConnectionError, 0, 0, 0, null);
		}

		public Network.ErrorDealings GetMainBaseErrorDealing()
		{
			return GetErrorDealing( ServerError );
		}

		/// <summary>
		/// Returns true when no server check is pending. While a check is pending and the server
		/// data is still loading, it returns false. Once loading ends it hides the loading display
		/// and clears the flag, then shows the error dialog and returns false for any code other
		/// than Error_None, or returns true.
		/// </summary>
		bool ErrorCodeCheck()
		{
			if(ServerErrorCheck)
			{
				if(_rankingmenudata.ServerLoaded)
				{
					SetLoadDeactivate();
					
					ServerErrorCheck = false;
					
					if( _severErrorCode != Pluto.Network.ErrorCode.Error_None)
					{
						//	Error出力
						root_id = (int)Ranking_ROOT_ID.NONE;
						SetErrorCodeDialog();
						return false;
					}
					else
					{
						
						//	継続処理
						return true;
					}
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

		public bool GetDialogEnd()
		{
			// Both dialog checks treat a missing dialog as done. This one is true once the dialog
			// has a result.
			if( _dialog == null )
			{
				return true;
			}
			if( _dialog.Result != DialogCommon.Results.None )
			{
				return true;
			}
			return false;
		}
					
				
		public bool GetDialogOpenEnd()
		{
			// True while the dialog is open and still has no result.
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
	
				
	
		public int root_id 
		{
			get{
				return _ranking_next_root_id;
			}
			
			set{
				// Is Change ?
				if (_ranking_next_root_id != value) {

					_ranking_next_root_id	  = value;
			
				}
			}
		}
		
		
		protected override void Start()
		{

				// Five states are pushed in this order; StateStartDataLoad later chains on to the
				// ranking states.
				State.Push(StateStartDataLoad, 0, 0, 0f, null);
				State.Push(StateSELoader_, 0, 0, 0f, null);
				State.Push(StateBGMLoader_, 0, 0, 0f, null);
				State.Push(StateAssetsLoader, 0, 0, 0f, null);
				State.Push(StateConnect, 0, 0, 0f, null);
			
		}	

		StateStack.Result StateStartDataLoad()
		{

			StateStack.Result ret = StateStack.Result.Yield;			
			
			if( _sceneId == SCENE_MODE.FadeIn )
			{	/// 非同期ロード開始

				// In FadeIn this state yields every tick until the player is logged in.
				if( Director.IsLoggedIn == true)
				{
					_assetbundleLoadFlag = true;
					
					_sceneId = SCENE_MODE.MainLoop;
					
				}
			}
			else if( _sceneId == SCENE_MODE.MainLoop)
			{	/// 画面の表示を行う
				
				_sceneId = SCENE_MODE.FadeIn;
				ret = StateStack.Result.Continue;

				root_id = (int)Ranking_ROOT_ID.NONE;
				// Replaces itself with StateRankingDataLoad and starts the menu BGM.
				_stateStack.Pull();
				Director.MusicManager.Play(_bgmMenu);
				_stateStack.Push(StateRankingDataLoad, 0, 0, 0f, null);
			}
				
			return ret;
		}
					
		StateStack.Result StateBGMLoader_()
		{
			StateStack.Result r = StateStack.Result.Yield;
			
			if (this.State.Begin)
			{
				AddRequestBGM(_bgmMenu);
				this.State.Push(this.StateBGMLoader);
			}
			else
			{
				Director.MusicManager.Play(_bgmMenu);
				this.State.Pull();
			}
			return r;
		}
		
		StateStack.Result StateSELoader_()
		{
			StateStack.Result r = StateStack.Result.Yield;
			
			if (this.State.Begin)
			{
				AddRequestSE(_seButtonCancel);
				AddRequestSE(_seButtonDecide);
				AddRequestSE(_seButtonSelect);
				AddRequestSE(_seCountUp);
				
				State.Push(this.StateSELoader);
			}
			else
			{
				this.State.Pull();
			}
			return r;
		}
		
		StateStack.Result StateRankingDataLoad()
		{
			
			StateStack.Result ret = StateStack.Result.Yield;			
			
			if( _sceneId == SCENE_MODE.FadeIn )
			{	/// 非同期ロード開始
				
				
				_assetbundleLoadFlag = true;
				
				// Starts the server request for the first ranking list; the MainLoop branch then
				// polls ServerLoaded.
				_rankingmenudata.OnServerFirstRankingListConnector_();
				
				_sceneId = SCENE_MODE.MainLoop;

			}
			else if( _sceneId == SCENE_MODE.MainLoop)
			{	/// 画面の表示を行う
				
				/// データロードを待つ
				if(_rankingmenudata.ServerLoaded)
				{
					_sceneId = SCENE_MODE.FadeIn;
					ret = StateStack.Result.Continue;
					
					root_id = (int)Ranking_ROOT_ID.NONE;
					_stateStack.Pull();
					_stateStack.Push(StateRaidRanking_, 0, 0, 0f, null);
				}
			}
			
			return ret;
		}

		public void MonsterObjLoad()
		{	/// 元のListはレイドバージョンになっているので退避させる意味でもモンスタークラスにロードし直す
			_monsterLoadFlag = false;

			// Drops earlier unit requests so that only the ids in _monsterIdList are loaded.
			_requestUnits.Clear();

			foreach( var tmp_idx in _monsterIdList)
			{
				AddRequestUnit( tmp_idx );
			}
			// _monsterLoadFlag stays false until StateMonsterDataLoader_ finishes, and
			// StateDetail_ waits on that flag.
			base.State.Push(this.StateMonsterDataLoader_, 0, 0, 0f, null);
		}

		protected StateStack.Result StateMonsterDataLoader_()
		{
			StateStack.Result r = StateStack.Result.Yield;
			
			if (this.State.Begin)
			{
				// On first entry, clears cached resources and runs the shared monster loader on
				// top of this state.
				_stateCache.ClearResources();
				State.Push(this.StateMonsterLoader);
			}
			else
			{
				// After the loader returns, the loaded units replace the pool's monster prefabs.
				// The cache and the id list are then emptied, so the next MonsterObjLoad starts
				// fresh.
				_assetsPool.MonsterPrefabs.Clear();
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				CachedUnits.Clear();
				_monsterLoadFlag = true;
				_monsterIdList.Clear();

				this.State.Pull();
			}
			return r;
		}

		
		
		StateStack.Result StateRaidRanking_()
		{	// 初期化	
			StateStack.Result ret = StateStack.Result.Yield;			
			
			if (State.Begin)
			{
				LoadingDeactivate();
			}	
			// Phase 0 runs every tick until the server data is loaded. Only then do the entry
			// animations start and the phase move to 1.
			if (_stateStack.Phase == 0) {
				_rankingmenu_ranking.SetActive(true);
				_mainHomeBtn 		=  _rankingmenu_ranking.transform.FindChild("MainHomeBtn").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				_mainBackBtn			=		_rankingmenu_ranking.transform.FindChild("MainBackBtn").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				_mainHeader			=		GameObject.Find("MainHeader").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				_mainContent			=		_rankingmenu_ranking.transform.FindChild("MainContent").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				_navicontent			= 	_rankingmenu_ranking.transform.FindChild("NaviContents").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				_mainDispSortBtn   =  _rankingmenu_ranking.transform.FindChild("MainDispSortBtn").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				_mainPosSortBtn   =  _rankingmenu_ranking.transform.FindChild("MainPosSortBtn").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
				
				if(_rankingmenudata.ServerLoaded==true)
				{
					_mainContent.StartMainContent();
					_mainHomeBtn.StartMainContent();
					_mainBackBtn.StartMainContent();
					
					// The header animates in only when monster models have been loaded.
					if(_monsterLoadFlag == true)
					{
						_mainHeader.StartMainContent();
					}

					_navicontent.StartMainContent();
					_mainDispSortBtn.StartMainContent();
					_mainPosSortBtn.StartMainContent();
					_stateStack.Phase=1;
				}

			}
			else if (_stateStack.Phase == 1) 
			{	
				// Hides the web view object once its window reports it is no longer shown.
				if( wa.ShowWebViewFlag == false)
				{
					_webview.SetActive(false);
				}
				// Phase 1 waits for a destination, then starts the exit animations and moves to
				// phase 2.
				if( (Ranking_ROOT_ID)root_id != Ranking_ROOT_ID.NONE ) 
				{
					_stateStack.Phase=2;
					_mainContent.EndMainContent();
					_mainHomeBtn.EndMainContent();
					_mainBackBtn.EndMainContent();
					
					// When leaving for RAID, the header's exit animation is not started.
					if( (Ranking_ROOT_ID)root_id != Ranking_ROOT_ID.RAID ) 
					{
						_mainHeader.EndMainContent();
					}

					_navicontent.EndMainContent();
					_mainDispSortBtn.EndMainContent();
					_mainPosSortBtn.EndMainContent();
				}
			}
			else {
				// Waits until the content, home button and header tweens have stopped before
				// leaving the screen.
				if( ( _mainContent.TweenMoveFlag == false) &&
				    ( _mainHomeBtn.TweenMoveFlag == false) &&
				    ( _mainHeader.TweenMoveFlag == false) )
				{
					
					/// ステートは終了し、次の状態に進む
					_rankingmenu_ranking.SetActive(false);
					
					switch((Ranking_ROOT_ID)root_id)
					{
					// DETAILS swaps this state for the detail screen, while RAID and HOME load
					// another scene and pop this state.
					case Ranking_ROOT_ID.DETAILS:
						{
							_stateStack.Swap(StateDetail_, 0, 0, 0f, null);
						}
						break;
					case Ranking_ROOT_ID.RAID:
						{
							Director.LoadLevel("QuestMenu", Director.TransitionModes.None,0.5f,true);
							_stateStack.Pull();
						}
						break;
					case Ranking_ROOT_ID.HOME:
						{
							Director.LoadLevel("HomeMenu",0.5f,true);
							_stateStack.Pull();
						}
						break;
					
					}
					
					
					ret = StateStack.Result.Continue;

					// Clears the request so the next screen starts with no pending change.
					root_id = (int)Ranking_ROOT_ID.NONE;

					
				}
			}

			return ret;
		}
		
		
		
		
		StateStack.Result StateDetail_()
		{
			StateStack.Result ret = StateStack.Result.Yield;			

			if (State.Begin)
			{
				// With a selected ranking, the leader model of its first entry is queued and
				// loaded before the detail panel opens. Without one, the flag is set so the panel
				// opens without a model.
				if (_rankingmenudata.SelectRanking != null)
				{
					_monsterIdList.Add(_rankingmenudata.SelectRanking[0].LeaderMonsterModelId);
					MonsterObjLoad();
					return ret;
				}
				_monsterLoadFlag = true;
			}


			if (_stateStack.Phase == 0) {
				// The panel is shown only when both load flags are set, but the phase moves to 1
				// either way.
				if( (_assetbundleLoadFlag) && (_monsterLoadFlag == true) )
				{
					GameObject randking = GameObject.Find("RankingMenu");
					_rmainBackBtn =  randking.transform.FindChild("MonsterDetails").transform.FindChild("MainBackBtn").gameObject.GetComponent<Pluto.RaidRanking.RankingAnimationController>();
					_rmainContent =  randking.transform.FindChild("MonsterDetails").transform.FindChild("MainContent").gameObject.GetComponent<Pluto.Raid.RaidAnimationController>();
					
					_rankingmenu_detail.SetActive(true);
					_rmainContent.StartMainContent();
					_rmainBackBtn.StartMainContent();
				}

				_stateStack.Phase=1;
			}
			else if (_stateStack.Phase == 1) {	
				// Like the list screen, phase 1 waits for root_id to change and then starts the
				// exit animations.
				if( (Ranking_ROOT_ID)root_id != Ranking_ROOT_ID.NONE ) 
				{
					_stateStack.Phase=2;
					_rmainContent.EndMainContent();
					_rmainBackBtn.EndMainContent();
				}
			}
			else {
				// Only the content tween is awaited before leaving the detail screen.
				if( _rmainContent.TweenMoveFlag == false )
				{				
					/// ステートは終了し、次の状態に進む
					_rankingmenu_detail.SetActive(false);
					switch((Ranking_ROOT_ID)root_id)
					{
					case Ranking_ROOT_ID.RANKING:
						{
							// RANKING returns to the list state, which starts again from its phase
							// 0 checks.
							_stateStack.Swap(StateRaidRanking_, 0, 0, 0f, null);
						}
						break;
					case Ranking_ROOT_ID.RAID:
						{
							// From the detail screen, RAID loads RaidMenu, while the list screen
							// loads QuestMenu for the same request.
							Director.LoadLevel("RaidMenu", 0.5f, true);
							_stateStack.Pull();
						}
						break;
					case Ranking_ROOT_ID.HOME:
						{
							Director.LoadLevel("HomeMenu", 0.5f, true);
							_stateStack.Pull();
						}
						break;
					}
					ret = StateStack.Result.Continue;
					root_id = (int)Ranking_ROOT_ID.NONE;
				}
			}

			return ret;
		}
	}
}
