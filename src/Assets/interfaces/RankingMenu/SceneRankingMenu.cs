/*
 * Runs a ranking menu scene as a set of state functions pushed onto the base scene's state stack.
 * Startup waits for login, loads sound effects, background music and assets, and requests the
 * ranking list. It then shows the ranking screen and, when chosen, a monster detail screen whose
 * leader model is loaded on demand. Other code sets root_id to ask for a transition. The active
 * screen notices it, plays exit animations, waits for the tweens to stop, and then swaps state or
 * loads another level. _sceneId works as a two-step latch shared by the load states, so each must
 * leave it at FadeIn for the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Engine;
using Pluto.Raid;
using Pluto.Webview;

namespace Pluto.RaidRanking{
	public class SceneRankingMenu : ScenePlutoBase {

		/// <summary>
		/// Transition targets, stored as int in root_id; NONE means no transition is pending.
		/// </summary>
		public enum Ranking_ROOT_ID{
			RANKING_MENU,
			RANKING,
			DETAILS,
			RAID,
			HOME,
			QUEST,
			NONE
		}
		
		public enum SCENE_MODE{
			FadeIn,
			MainLoop,
			FadeOut
		}

		private GameObject _rankingmenu_root;
		private GameObject _rankingmenu_ranking;
		private GameObject _rankingmenu_detail;

		/// <summary>
		/// Backing field of root_id; the screen states poll it each frame and reset it to NONE once
		/// they have acted on it.
		/// </summary>
		private int _ranking_next_root_id;

		/// <summary>
		/// ランキングメニューデータ
		/// </summary> 
		private RankingMenuData _rankingmenudata;
		
		/// <summary>
		/// ゲームアセットコンテナ
		/// </summary>	
		private AssetsController _assetsPool;


		/// <summary>
		/// モンスター読み込み完了フラグ
		/// </summary>
		private bool _monsterLoadFlag = false;
		/// <summary>
		/// Leader model ids to load for the detail screen; MonsterObjLoad consumes the list and
		/// StateMonsterDataLoader_ clears it after the load.
		/// </summary>
		public System.Collections.Generic.List<string> _monsterIdList
			= new System.Collections.Generic.List<string>();

		public UIRoot _uiRoot;

		/// <summary>
		/// アセットバンドルのロード終了フラグ
		/// </summary>
		private bool _assetbundleLoadFlag = false;

		/// <summary>
		/// シーンのモード.
		/// </summary>
		private SCENE_MODE _sceneId = SCENE_MODE.FadeIn;

		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _mainContent;

		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _mainHomeBtn;

		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _mainBackBtn;
		
		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _mainHeader;

		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _mainDispSortBtn;
		
		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _mainPosSortBtn;

		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _navicontent;

		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RaidAnimationController _rmainContent;
		
		/// <summary>
		/// ランキングコンテンツ
		/// </summary>
		private RankingAnimationController _rmainBackBtn;

		/// <summary>
		///サーバーエラーコード
		/// </summary>	
		private Pluto.Network.ErrorCode _severErrorCode;

		/// <summary>
		///比較用変数
		/// </summary>	
		private bool _serverErrorCheck;
		/// <summary>
		/// While true, ErrorCodeCheck holds back until the ranking data reports ServerLoaded.
		/// </summary>
		public bool ServerErrorCheck{
			get {return _serverErrorCheck;}
			set {_serverErrorCheck = value;}
		}

		private string _bgmMenu = "bgm_mainmenu";
		private string _seButtonCancel = "se_button_cancel";
		private string _seButtonDecide = "se_button_decide";
		private string _seButtonSelect = "se_button_select";
		private string _seCountUp = "se_countup";
		
		private GameObject _webview;
		private WindowAnimation wa;
		/// <summary>
		/// Activates the web view root, points its contents at the URL built from the ranking
		/// data's OpenURL, and opens the window with its mask; StateRaidRanking_ hides the root
		/// again once the window's ShowWebViewFlag drops.
		/// </summary>
		public void ShowWebView_() {
		
			_webview.SetActive(true);
			WebViewContets webviewcontents = GameObject.Find("WebViewContents").GetComponent<WebViewContets>();
			GameHelper.Log(_rankingmenudata.OpenURL);
			string url = Urls.WebViewFromEventUrl(_rankingmenudata.OpenURL);
			GameHelper.Log(url);
			webviewcontents.WebURL = url;
			wa = GameObject.Find("WebViewWindow").GetComponent<WindowAnimation>();
			wa.SetMaskDisp(true);
			wa.ShowAnim();
		}

		/// <summary>
		/// Looks up every scene object by name and hides the panels, so the states can later show
		/// only the screen they drive; each named object must exist or the later calls fail.
		/// </summary>
		protected override void Awake(){
			if(_uiRoot != null){
				_uiRoot.fitHeight = true;
				_uiRoot.manualHeight = Director.UIHeight;
			}
			
			_rankingmenu_root    = GameObject.Find ("RaidMenuRoot");
			_rankingmenu_ranking = GameObject.Find ("RaidMenuRanking");
			_rankingmenu_detail  = GameObject.Find ("MonsterDetails");

			_webview = GameObject.Find ("WebView");		
			wa =  GameObject.Find ("WebViewWindow").GetComponent<WindowAnimation>();

			_webview.SetActive(false);
			_rankingmenu_root.SetActive (false);
			_rankingmenu_ranking.SetActive (false);
			_rankingmenu_detail.SetActive (false);
			
			root_id = (int)Ranking_ROOT_ID.NONE;

			_rankingmenudata = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
			
			_assetsPool = Pluto.Engine.AssetsController.Instance;
			
			_monsterIdList.Clear ();

			// ロード画面表示
			LoadingActivate(1.0f, true);
		}

		public void SetErrorCode ( Pluto.Network.ErrorCode code ) {
			_severErrorCode = code;
		}
		public void SetErrorCodeCrear(){
			this.ClearServerError(true);
		}
		public void SetErrorCodeDialog(){
			// The phase is reset before the error state is pushed, so that state starts at phase
			// 0.
			this.State.Phase = 0;
			this.SetServerError (_severErrorCode);
			this.State.Push(StateConnectionError);
		}

		public Pluto.Network.ErrorDealings GetMainBaseErrorDealing(){
			return (this.GetErrorDealing (this.ServerError));
		}

		/// <summary>
		/// Returns true when no check is pending, and false while the server load is still running.
		/// Once loaded, it hides the loading screen and clears the check; it returns true if the
		/// code is Error_None, otherwise it clears root_id, opens the error dialog and returns
		/// false.
		/// </summary>
		private bool ErrorCodeCheck(){
			if (this.ServerErrorCheck) {
				if( this._rankingmenudata.ServerLoaded) {
					this.SetLoadDeactivate();
					this.ServerErrorCheck = false;
					if(_severErrorCode == Pluto.Network.ErrorCode.Error_None){
						return true;
					}else{
						root_id = ( int )Ranking_ROOT_ID.NONE;			
						SetErrorCodeDialog();
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// ロード画面のアクティブ
		/// </summary>
		public void SetLoadActive(){
			LoadingActivate(0.0f, true);
		}

		/// <summary>
		/// ロード画面のデアクティブ
		/// </summary>
		public void SetLoadDeactivate(){
			LoadingDeactivate();
		}

		/// <summary>
		/// True when there is no dialog or once the dialog has a result.
		/// </summary>
		public bool GetDialogEnd(){
			if(_dialog == null){
				return true;
			}
			if(_dialog.Result != DialogCommon.Results.None){
				return true;
			}
			return false;
		}
		/// <summary>
		/// True when there is no dialog or while the dialog has no result yet, the inverse of
		/// GetDialogEnd for an open dialog.
		/// </summary>
		public bool GetDialogOpenEnd(){
			if(_dialog == null){
				return true;
			}
			
			if(_dialog.Result == DialogCommon.Results.None){
				return true;
			}
			return false;
		}

		public int root_id {
			get { return _ranking_next_root_id; }
			set { 
				if(_ranking_next_root_id != value)
				{
					_ranking_next_root_id = value;							
				}
			}
		}
		
		/// <summary>
		/// Startup loaders; StateStartDataLoad later pulls itself and pushes the ranking data load.
		/// </summary>
		protected override void Start(){
			State.Push(StateStartDataLoad);
			State.Push(StateSELoader_);
			State.Push(StateBGMLoader_);
			State.Push(StateAssetsLoader);
			State.Push(StateConnect);
		}
		/// <summary>
		/// 開始時のデータロード
		/// </summary>
		/// <returns>The start data load.</returns>
		private StateStack.Result StateStartDataLoad(){
			GameHelper.Log("StateStartDataLoad");
			StateStack.Result res = StateStack.Result.Yield;
			// Trace: the first call finds FadeIn and yields every frame until login, then sets
			// MainLoop. The next call sees MainLoop, restores FadeIn for StateRankingDataLoad,
			// pulls itself, starts the BGM and pushes the ranking load.
			if(_sceneId == SCENE_MODE.FadeIn){
				if(!Director.IsLoggedIn){
					return res;
				}
				_assetbundleLoadFlag = true;
				_sceneId = SCENE_MODE.MainLoop;
			}else if(_sceneId == SCENE_MODE.MainLoop){
				_sceneId = SCENE_MODE.FadeIn;
				res = StateStack.Result.Continue;
				root_id = (int)Ranking_ROOT_ID.NONE;
				this._stateStack.Pull();
				Director.MusicManager.Play (_bgmMenu, true, 1.0f);
				_stateStack.Push(StateRankingDataLoad);
			}
			return res;
		}

		/// <summary>
		/// BGMロード
		/// </summary>
		/// <returns>The BGM loader.</returns>
		private StateStack.Result StateBGMLoader_(){	
			GameHelper.Log("StateBGMLoader_");
			StateStack.Result res = StateStack.Result.Yield;
			
			// On first entry it queues the request and pushes the generic loader; when control
			// comes back the music is ready to play and this state removes itself.
			if(this.State.Begin)
			{
				this.AddRequestBGM(_bgmMenu);			
				this.State.Push(StateBGMLoader);
			}else{
				Director.MusicManager.Play (_bgmMenu, true, 1.0f);
				this.State.Pull();
			}
			return res;
		}

		/// <summary>
		/// SEロード
		/// </summary>
		/// <returns>The SEL oader.</returns>
		private StateStack.Result StateSELoader_(){
			GameHelper.Log("StateSELoader_");
			StateStack.Result res = StateStack.Result.Yield;
			
			if(this.State.Begin)
			{
				this.AddRequestSE(_seButtonCancel);	
				this.AddRequestSE(_seButtonDecide);
				this.AddRequestSE(_seButtonSelect);
				this.AddRequestSE(_seCountUp);	
				this.State.Push(StateSELoader);
			}else{
				this.State.Pull();
			}
			return res;
		}

		/// <summary>
		/// ランキングデータロード
		/// </summary>
		/// <returns>The ranking data load.</returns>
		private StateStack.Result StateRankingDataLoad(){
			GameHelper.Log("StateRankingDataLoad");
			StateStack.Result res = StateStack.Result.Yield;

			// FadeIn sends the first ranking request once; MainLoop then yields until
			// ServerLoaded, restores FadeIn and hands over to the ranking screen.
			if(_sceneId == SCENE_MODE.FadeIn){		
				_assetbundleLoadFlag = true;
				_rankingmenudata.OnServerFirstRankingListConnector_();
				_sceneId = SCENE_MODE.MainLoop;
			
			}else if(_sceneId == SCENE_MODE.MainLoop && _rankingmenudata.ServerLoaded){
				_sceneId = SCENE_MODE.FadeIn;
				res = StateStack.Result.Continue;
				root_id = (int)Ranking_ROOT_ID.NONE;
				this._stateStack.Pull();
				_stateStack.Push(StateRaidRanking_);
			}
			return res;
		}

		/// <summary>
		/// モンスターオブジェクトロード開始
		/// </summary>
		public void MonsterObjLoad(){
			// Pending unit requests are cleared so that only the ids in _monsterIdList are loaded.
			_monsterLoadFlag = false;
			this._requestUnits.Clear();
			foreach(string monsterid in _monsterIdList){
				this.AddRequestUnit(monsterid);
			}
			this.State.Push(StateMonsterDataLoader_);	
		}

		/// <summary>
		/// モンスターロードの終了を待つ
		/// </summary>
		protected StateStack.Result StateMonsterDataLoader_(){
			StateStack.Result res = StateStack.Result.Yield;
			
			if(this.State.Begin)
			{		
				this._stateCache.ClearResources();
				this.State.Push(StateMonsterLoader);
			}else{
				//ロードしたモンスターをアセットコンテナに移す
				_assetsPool.MonsterPrefabs.Clear();

				_assetsPool.MonsterPrefabs.AddRange(this.CachedUnits);
				
				CachedUnits.Clear();

				this._monsterLoadFlag = true;
			
				this._monsterIdList.Clear();
				this.State.Pull();
		
			}
			return res;
		}
		/// <summary>
		/// ランキング画面
		/// </summary>
		/// <returns>The raid ranking.</returns>
		private StateStack.Result StateRaidRanking_(){
			StateStack.Result res = StateStack.Result.Yield;
			if(this.State.Begin)
			{
				LoadingDeactivate();
			}
			// Phase 0 re-fetches the animation controllers on every entry, including a return from
			// the detail screen. It yields until the ranking data is loaded and then starts the
			// intro animations. The header animates in only if a monster load has finished.
			if(_stateStack.Phase == 0){
				this._rankingmenu_ranking.SetActive(true);
				//ホームボタン
				_mainHomeBtn = this._rankingmenu_ranking.transform.FindChild("MainHomeBtn").gameObject.GetComponent<RaidAnimationController>();
				_mainBackBtn = this._rankingmenu_ranking.transform.FindChild("MainBackBtn").gameObject.GetComponent<RaidAnimationController>();
				
				_mainHeader = GameObject.Find("MainHeader").gameObject.GetComponent<RaidAnimationController>();
				_mainContent = this._rankingmenu_ranking.transform.FindChild("MainContent").gameObject.GetComponent<RaidAnimationController>();
				_navicontent = this._rankingmenu_ranking.transform.FindChild("NaviContents").gameObject.GetComponent<RaidAnimationController>();
				
				_mainDispSortBtn = this._rankingmenu_ranking.transform.FindChild("MainDispSortBtn").gameObject.GetComponent<RaidAnimationController>();
				_mainPosSortBtn = this._rankingmenu_ranking.transform.FindChild("MainPosSortBtn").gameObject.GetComponent<RaidAnimationController>();
				
				
				if (_rankingmenudata.ServerLoaded) {
					_mainContent.StartMainContent();
					_mainHomeBtn.StartMainContent();
					_mainBackBtn.StartMainContent();
					if(_monsterLoadFlag){
						_mainHeader.StartMainContent();
					}
					_navicontent.StartMainContent();
					_mainDispSortBtn.StartMainContent();
					_mainPosSortBtn.StartMainContent();
					_stateStack.Phase = 1;		
				}
			
			}else if(_stateStack.Phase == 1){
				// The web view root stays active only while its window reports it is shown.
				if(!wa.ShowWebViewFlag){
					_webview.SetActive (false);
				}
				//ボタンのシーン遷移フラグがたったらフェードアニメーション
				if( root_id != (int)Ranking_ROOT_ID.NONE){
					_stateStack.Phase = 2;
					
					_mainContent.EndMainContent();
					_mainHomeBtn.EndMainContent();
					_mainBackBtn.EndMainContent();
					if(root_id != (int)Ranking_ROOT_ID.RAID){
						_mainHeader.EndMainContent();
					}
					_navicontent.EndMainContent();
					_mainDispSortBtn.EndMainContent();
					_mainPosSortBtn.EndMainContent();
						
				}
			}else{
				// Only the content, home button and header tweens are waited on. DETAILS swaps to
				// the detail state; RAID, QUEST and HOME start a level load and pull this state.
				if(!_mainContent.TweenMoveFlag
				   && !_mainHomeBtn.TweenMoveFlag
				   &&!_mainHeader.TweenMoveFlag){

					_rankingmenu_ranking.SetActive(false);	
					//押されたボタンの遷移先へ
					if( root_id == (int)Ranking_ROOT_ID.DETAILS){				
						_stateStack.Swap(StateDetail_);	
					}else if( root_id == (int)Ranking_ROOT_ID.RAID){
						Director.LoadLevel("RaidMenu", 0.5f);
						this._stateStack.Pull();
					}else if( root_id == (int)Ranking_ROOT_ID.QUEST){
						Director.LoadLevel("QuestMenu", 0.5f);
						this._stateStack.Pull();
					}else if( root_id == (int)Ranking_ROOT_ID.HOME){
						Director.LoadLevel("HomeMenu", 0.5f);
						this._stateStack.Pull();
					}
					res = StateStack.Result.Continue;
					root_id = ( int )Ranking_ROOT_ID.NONE;
				}
			}
			return res;
		}
		/// <summary>
		/// 詳細を
		/// </summary>
		/// <returns>The details.</returns>
		private StateStack.Result StateDetail_(){
			StateStack.Result res = StateStack.Result.Yield;

			if(this.State.Begin)
			{
				// A selection adds the first entry's leader model id, so SelectRanking must hold
				// at least one entry. It then starts the monster load and returns at once. Without
				// a selection the load wait is skipped by marking monsters as loaded.
				if(_rankingmenudata.SelectRanking != null){
					_monsterIdList.Add(_rankingmenudata.SelectRanking[0].LeaderMonsterModelId);
					MonsterObjLoad();
					return res;
				}else{
					_monsterLoadFlag = true;
				}
				
			}
			if(_stateStack.Phase == 0){

				// The detail controllers are fetched and the panel is shown only when both the
				// asset and the monster loads are done; the phase advances to 1 either way.
				if(_assetbundleLoadFlag && _monsterLoadFlag){
					GameObject ranking_root =  GameObject.Find ("RankingMenu");
					_rmainBackBtn =((Transform)ranking_root.transform.FindChild("MonsterDetails").FindChild("MainBackBtn")).gameObject.GetComponent<RankingAnimationController>();
					_rmainContent = ((Transform)ranking_root.transform.FindChild("MonsterDetails").FindChild("MainContent")).gameObject.GetComponent<RaidAnimationController>();
				
					_rankingmenu_detail.SetActive (true);
					_rmainContent.StartMainContent();	//d演出開始
					_rmainBackBtn.StartMainContent();	//d演出開始
				
				}
				
				_stateStack.Phase = 1;		
			}else if(_stateStack.Phase == 1){	
				//詳細画面の戻るボタンが押された

				if( root_id != (int)Ranking_ROOT_ID.NONE){
					_stateStack.Phase = 2;
					_rmainContent.EndMainContent();	
					_rmainBackBtn.EndMainContent();
				}

			}else{
				// Only the content tween is waited on. RANKING swaps back to the ranking screen,
				// where phase 0 starts it again; RAID and HOME load other levels.
				if(!_rmainContent.TweenMoveFlag){

					_rankingmenu_detail.SetActive(false);	
					if( root_id == (int)Ranking_ROOT_ID.RANKING){
						_stateStack.Swap(StateRaidRanking_);	
					}else if( root_id == (int)Ranking_ROOT_ID.RAID){
						Director.LoadLevel("RaidMenu", 0.5f);
						this._stateStack.Pull();
					}else if( root_id == (int)Ranking_ROOT_ID.HOME){
						Director.LoadLevel("HomeMenu", 0.5f);
						this._stateStack.Pull();
					}

					res = StateStack.Result.Continue;
					root_id = ( int )Ranking_ROOT_ID.NONE;
				}
			}
			return res;
		}
	}
}
