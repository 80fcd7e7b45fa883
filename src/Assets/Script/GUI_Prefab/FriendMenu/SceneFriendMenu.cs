/*
 * Drives the friend menu scene as a chain of states on the base class's state stack. Start pushes
 * the SE, BGM, asset, connection and friend-data states. StateFriendDataLoad waits for login,
 * sends the friend requests through FriendMenuData and, once both lists are loaded, hands over to
 * the menu state, which passes straight on to the friend list. Each screen state shows its own
 * root in its first phase, waits in its second until root_id holds a request, and in its third
 * hides the root and either swaps to the requested screen or loads HomeMenu. root_id is the shared
 * hand-off: button and warning scripts set it, and each screen state clears it to NONE after
 * acting on it.
 */
using UnityEngine;
using Pluto.Network;

namespace Pluto.Menu
{
	/// <summary>
	/// フレンドメニューシーン
	/// </summary>
	public class SceneFriendMenu : ScenePlutoBase {

///@name enum構造体
//@{		
		/// <summary>
		/// MENUシーンの進行を管理するenum
		/// </summary>
		public enum SCENE_MODE: int
		{
			/// <summary>
			/// Only StateFriendDataLoad reads this mode. In FadeIn it waits for login and sends the
			/// requests, and in MainLoop it waits for the loaded data.
			/// </summary>
			FadeIn,		///	フェードイン
			MainLoop,	///	メインループ
			FadeOut,	///	フェードアウト
		}
		
		/// <summary>
		/// メニュー後の画面遷移を管理するenum
		/// </summary>
		public enum FriendMenu_ROOT_ID: int
		{
			/// <summary>
			/// Values are stored as int in root_id, and NONE means no screen change is pending.
			/// FRIEND_MYPAGE and FRIEND_HOME are handled identically by every screen state: each
			/// plays the exit animations, then loads HomeMenu.
			/// </summary>
			FRIEND_MENU = 0,			///	フレンドメニュー
			FRIEND_LIST_IN_GAME,		///	フレンド一覧タブ
			FRIEND_DETAIL_IN_GAME,		///	フレンド詳細タブ
			FRIEND_REQUEST,				///	申請通知一覧
			FRIEND_REQUEST_DETAIL,		///	申請通知の詳細
			FRIEND_SEARCH,				///	フレンド検索
			FRIEND_SEARCH_RESULT,		///	フレンド検索の結果
			FRIEND_MYPAGE,				///	マイページ
			FRIEND_HOME,				///	ホームへ
			NONE,						///	何にもなし
		}

		/// <summary>
		/// 各状態のフェーズ
		/// </summary>
		public enum State_update: int
		{
			/// <summary>
			/// These values are written to _stateStack.Phase by the screen states. FIRST_PHASE sets
			/// up a screen, SECOND_PHASE waits for a root_id request, and THIRD_PHASE leaves the
			/// screen.
			/// </summary>
			FIRST_PHASE = 0,	///	表示開始
			SECOND_PHASE,		///	表示中
			THIRD_PHASE,		///	終了
		}

//@}
///@name メンバ変数
//@{
		private GameObject			_friendmenu_root;					///フレンドメニューのルートObject
		/// <summary>
		/// Each root is found by name in Awake and stays inactive except while its own state shows
		/// it.
		/// </summary>
		private GameObject			_friendlistingame_root;				///フレンドリストのルートObject
		private GameObject			_frienddetailingame_root;			///フレンドリストの詳細のルートObject
		private GameObject			_friendrequestlist_root;			///申請通知一覧のルートObject
		private GameObject			_friendrequestdetail_root;			///申請通知の詳細のルートObject
		private GameObject			_friendsearch_root;					///フレンド検索のルートObject
		private GameObject			_friendsearchresult_root;			///フレンド検索結果のルートObject

		/// <summary>
		/// Backing store for root_id: the screen requested next, or NONE when nothing is pending.
		/// </summary>
		private int				 	_friendmenu_next_root_id  = 0;		///次のルート番号
		/// <summary>
		/// Set to the screen a detail or result state was entered from, and read only by the list
		/// state's first phase. This class never sets it to NONE, so in that check FirstViewFlag
		/// alone decides whether the intro animations play.
		/// </summary>
		private int				 	_friendmenu_bef_root_id  = 0;		///前のルート番号
		public UIRoot _uiRoot;
		/// <summary>
		/// Animation controllers of the current screen. Each screen state looks them up again from
		/// its own root, so they refer to the screen last entered; the search result screen looks
		/// them up only when leaving. The list, detail and request states wait in their third phase
		/// while the _mainContent or _mainHomeBtn tween is moving.
		/// </summary>
		private FriendAnimationController	_mainContent;
		private FriendAnimationController	_mainHomeBtn;
		private FriendAnimationController	_mainBackBtn;
		private FriendAnimationController	_mainSortBtn;
		private FriendAnimationController	_mainCancelBtn;
		
		/// <summary>
		/// Shared data component found in Awake. It supplies the server requests, the load flags,
		/// TabPosition and FirstViewFlag used by the states.
		/// </summary>
		private FriendMenuData		_friendmenudata;
		
		
		/// <summary>
		/// Becomes true once both friend lists report loaded, and is not cleared afterwards. While
		/// it is true, StateFriendDataLoad moves on to the menu.
		/// </summary>
		private bool				_assetbundleLoadFlag;				///アセットバンドルの読み込み中Flag
		/// <summary>
		/// Gate for ErrorCodeCheck. While it is true, the check waits for
		/// FriendMenuData.ServerLoaded before judging _severErrorCode.
		/// </summary>
		private bool				_serverErrorCheck = false;
		
		/// <summary>
		/// Menu BGM name. StateBGMLoader_ registers it, and it is queued again when the menu state
		/// hands over to the list.
		/// </summary>
		private string 				_bgmMenu               = "bgm_mainmenu";
		
		//ＳＥ
		private string              _seButtonCancel        = "se_button_cancel";
		private string              _seButtonDecide        = "se_button_decide";
		private string              _seButtonSelect        = "se_button_select";
		private string              _seCountUp             = "se_countup";
		
		/// <summary>
		/// Tracks the progress of StateFriendDataLoad only, and is set back to FadeIn when that
		/// state finishes.
		/// </summary>
		private SCENE_MODE 			_sceneId;
		/// <summary>
		/// Last code given through SetErrorCode. ErrorCodeCheck compares it with Error_None, and
		/// SetErrorCodeDialog passes it to SetServerError.
		/// </summary>
		private ErrorCode			_severErrorCode;
		/// <summary>
		/// Ments the error check.
		/// </summary>
		/// <value><c>true</c> if error menet check; otherwise, <c>false</c>.</value>
		public bool ServerErrorCheck {
			get {
				return _serverErrorCheck; 
				}
			set {
				_serverErrorCheck = value; 
				}
		}
//@}
///@name Unityコールバック関数
//@{
		///初期化
		protected override void Awake(){
			
			// When a UIRoot is assigned, it is made to fit its height to Director.UIHeight.
			if (_uiRoot != null)
			{
				_uiRoot.fitHeight = true;
				_uiRoot.manualHeight = Director.UIHeight;
			}
			
			
			//GameObjectの検索
			_friendmenu_root   			= GameObject.Find("FriendMenuRoot");
			// GameObject.Find returns only active objects, so every root is looked up before any
			// of them is deactivated below. If a root is missing, its SetActive call throws.
			_friendlistingame_root 		= GameObject.Find("FriendListInGame");
			_frienddetailingame_root 	= GameObject.Find("FriendDetailInGame");
			_friendrequestlist_root 	= GameObject.Find("FriendRequestList");
			_friendrequestdetail_root	= GameObject.Find("FriendRequestDetail");
			_friendsearch_root       	= GameObject.Find("FriendSearch");
			_friendsearchresult_root    = GameObject.Find("FriendSearchResult");

			
			//SetActiceの初期化
			_friendmenu_root.SetActive(false);
			// All screens start hidden, and each state activates its own root in its first phase.
			_friendlistingame_root.SetActive(false);
			_frienddetailingame_root.SetActive(false);
			_friendrequestlist_root.SetActive(false);
			_friendrequestdetail_root.SetActive(false);
			_friendsearch_root.SetActive(false);
			_friendsearchresult_root.SetActive(false);

			
			//root_idの初期化
			root_id = (int)FriendMenu_ROOT_ID.NONE;
			// No screen change is pending at start. The previous-screen id starts at FRIEND_MENU,
			// which is not NONE.
			_friendmenu_bef_root_id =(int)FriendMenu_ROOT_ID.FRIEND_MENU;
			
			//フレンドメニューデータのGameObjectの検索・取得
			_friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}

		///開始時
		protected override void Start (){
			// The loading states are pushed in this order, and StateStack decides how they run.
			// After the pushes the loading screen is shown and entry to the friend UI is logged.
			State.Push(StateFriendDataLoad, 0);
			
			State.Push(StateSELoader_, 0);//SE読み込み
			
			State.Push(StateBGMLoader_, 0);//BGM読み込み

			//背景素材の読み込み
			State.Push(StateAssetsLoader, 0);
	
			//UDID認識
			State.Push(StateConnect, 0);
			
			//ローディング画面を表示する
			LoadingActivate(0.0f);
			
			AnalyticsManager.LogEvent(AnalyticsManager.SCENE_FRIEND_UI);
		}
		
		public void SetErrorCode(ErrorCode code)
		{
			// Only stores the code; SetErrorCodeDialog or ErrorCodeCheck acts on it later.
			_severErrorCode = code;
		}
		
		public void SetErrorCodeCrear()
		{
			ClearServerError();
		}
		
		public void SetErrorCodeDialog()
		{
			// Resets the current state's phase to 0, reports the stored code and pushes the
			// connection error state. SetErrorCode must therefore be called first, or the previous
			// code is reported.
			State.Phase = 0;
			SetServerError(_severErrorCode);
			State.Push(StateConnectionError, 0);
		}
		
		public ErrorDealings GetMainBaseErrorDealing()
		{
			// Looks up the error handling that matches the base class's current ServerError.
			return GetErrorDealing(base.ServerError);
		}
		
		//サーバー通信が終わったらロードの表示を終わし、エラーを確認する
		private bool ErrorCodeCheck()
		{
			// Returns true at once when no check is pending, and false while waiting for
			// ServerLoaded. Once loaded, it hides the loading screen and clears the flag. It then
			// returns true for Error_None; for any other code it clears root_id, opens the error
			// dialog and returns false.
			if(ServerErrorCheck){
				if(_friendmenudata.ServerLoaded){
					SetLoadDeactivate();
					ServerErrorCheck = false;
					if(_severErrorCode == ErrorCode.Error_None){
						return true;
					}else{
						root_id = (int)FriendMenu_ROOT_ID.NONE;
						SetErrorCodeDialog();
						return false;
					}
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// Sets the load active.
		/// </summary>
		public void SetLoadActive()
		{
			LoadingActivate(0.0f);
		}
		/// <summary>
		/// Sets the load deactivate.
		/// </summary>
		public void SetLoadDeactivate()
		{
			LoadingDeactivate();
		}
		/// <summary>
		/// Gets the dialog end.
		/// </summary>
		/// <returns><c>true</c>, if dialog end was gotten, <c>false</c> otherwise.</returns>
		public bool GetDialogEnd()
		{
			// True when there is no dialog or when the dialog's Result is no longer None.
			if (_dialog == null) {
				return true;
			}
			if (_dialog.Result != DialogCommon.Results.None) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Gets the dialog open end.
		/// </summary>
		/// <returns><c>true</c>, if dialog open end was gotten, <c>false</c> otherwise.</returns>
		public bool GetDialogOpenEnd()
		{
			// Mirror of GetDialogEnd: true with no dialog, or while the dialog's Result is still
			// None. The two results differ only when a dialog exists.
			if (_dialog == null) {
				return true;
			}
			if (_dialog.Result == DialogCommon.Results.None) {
				return true;
			}
			return false;
		}

		//フレンドリストロード画面
		private StateStack.Result StateFriendDataLoad(){
			StateStack.Result result_ = StateStack.Result.Yield;
			// The loading screen is hidden on this state's first call.
			if(State.Begin){

				//ローディング画面を非表示
				LoadingDeactivate();
			}
			if(_sceneId == SCENE_MODE.FadeIn){
				// In FadeIn nothing happens until Director reports a login. The two friend
				// requests are then sent, and the mode moves to MainLoop so that they are sent
				// only once.
				if(!Director.IsLoggedIn){
					return result_;
				}
				_friendmenudata.OnServerRequestFriendConnector_();
				_friendmenudata.OnServerFriendConnector_();
				
				_sceneId = SCENE_MODE.MainLoop;
			}else if(_sceneId == SCENE_MODE.MainLoop){
				// 素材の読み込みが成功したら画面遷移
				if(_friendmenudata.FriendRequestLoaded && _friendmenudata.FriendLoaded){
					// Both the friend request list and the friend list must be loaded before the
					// menu can open.
					_assetbundleLoadFlag = true;
				}
				
				//フレンドメニュー画面へ
				if(_assetbundleLoadFlag){
					// Sets _sceneId and root_id back to their initial values before control passes
					// to StateFriendMenu_, so the menu starts with no stale request.
					_sceneId = SCENE_MODE.FadeIn;
					_stateStack.Swap(StateFriendMenu_, 0);
					result_ = StateStack.Result.Continue;
					root_id = (int)FriendMenu_ROOT_ID.NONE;

				}
			}	
			return result_;
		}	
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		protected override void Update (){
			base.Update();
		}
		/// <summary>
		/// Gets or sets the root identifier.
		/// </summary>
		/// <value>The root identifier.</value>
		public int root_id
		{
			get 
			{ 
				return _friendmenu_next_root_id; 
			}
			set 
			{
				if(_friendmenu_next_root_id != value)
				{
					_friendmenu_next_root_id = value; 
				}
			}
		}
		/// <summary>
		/// Setsetting  Error message 
		/// </summary>
		/// <param name="disp">If set to <c>true</c> disp.</param>
		/// <param name="obj_name">Object_name.</param>
		/// <param name="name">Name.</param>
	    public void WarningDisp(bool disp, string obj_name, string name)
		{

			// obj_name must name a direct child of this object; otherwise FindChild returns null
			// and .gameObject throws. If the warning has a Dialog child, that dialog gets name as
			// its message argument, is refreshed and is opened, whatever disp is. The warning's
			// active state is set last.
			var warning_obj = transform.FindChild(obj_name).gameObject;
			Transform dialogTrans = warning_obj.transform.FindChild("Dialog");
			if (dialogTrans != null)
			{
				var dialog = dialogTrans.gameObject.GetComponent<DialogCommon>();
				dialog.SetMessageArgs(name);
				dialog.DialogUpdate();
				
				dialog.Open();
			}
		    warning_obj.SetActive(disp);
		}


		/// <summary>
		/// フレンドメニュー状態処理
		/// </summary>
		StateStack.Result StateFriendMenu_()
		{
			StateStack.Result result_ = StateStack.Result.Yield;

			if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
				// The menu root is shown for one call only: the first phase jumps straight to
				// THIRD_PHASE. The next call hides the root, queues the menu BGM and swaps to the
				// friend list.
				_friendmenu_root.SetActive(true);
				_stateStack.Phase = (int)State_update.THIRD_PHASE;
			}else{
				_friendmenu_root.SetActive(false);
				
				Director.MusicManager.Enqueue(_bgmMenu, true);
				
				_stateStack.Swap(StateFriendListInGame_, 0);
				result_ = StateStack.Result.Continue;
				root_id = (int)FriendMenu_ROOT_ID.NONE;
			}
			return result_;
		}
		

		/// <summary>
		/// BGM読み込み処理.
		/// </summary>
		StateStack.Result StateBGMLoader_()
		{
			StateStack.Result result_ = StateStack.Result.Yield;

			// On the first call this registers the BGM and pushes the shared StateBGMLoader. A
			// later call, with Begin false, queues the BGM to play and pulls this state off the
			// stack.
			if(State.Begin){
				//最初のBGMをキャッシュに登録
				AddRequestBGM(_bgmMenu);

				State.Push(StateBGMLoader);
			}else{
				//最初のBGMを流します
				Director.MusicManager.Enqueue(_bgmMenu, true);
				
				State.Pull();
			}
			return result_;
		}

		/// <summary>
		/// SE読み込み処理.
		/// </summary>
		StateStack.Result StateSELoader_()
		{
			StateStack.Result result_ = StateStack.Result.Yield;

			// On the first call this registers the four SE names and pushes StateSELoader; a later
			// call only pulls this state.
			if(State.Begin){
				//SEをキャッシュに登録
				AddRequestSE(_seButtonCancel);
				AddRequestSE(_seButtonDecide);
				AddRequestSE(_seButtonSelect);
				AddRequestSE(_seCountUp);
				State.Push(StateSELoader);
			}else{
				State.Pull();
			}
			return result_;
		}


		/// <summary>
		/// フレンド一覧状態処理
		/// </summary>
		StateStack.Result StateFriendListInGame_()
		{
			StateStack.Result result_ = StateStack.Result.Yield;

			if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
				_friendlistingame_root.SetActive(true);

				// TabPosition 0 marks the list tab for FriendMenuData.
				_friendmenudata.TabPosition = 0L;

				// The controllers are fetched from this screen's root, replacing those of the
				// previous screen. A missing child name throws here.
				_mainContent = _friendlistingame_root.transform.FindChild("MainContent").gameObject.GetComponent<FriendAnimationController>();
				_mainHomeBtn = _friendlistingame_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<FriendAnimationController>();
				_mainBackBtn = _friendlistingame_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<FriendAnimationController>();
				_mainSortBtn = _friendlistingame_root.transform.FindChild("MainDispSortBtn").gameObject.GetComponent<FriendAnimationController>();
				// The intro animation plays only while FriendMenuData.FirstViewFlag is false. The
				// flag is set right after, so returning to the list later skips the intro.
				if(_friendmenu_bef_root_id != (int)FriendMenu_ROOT_ID.NONE)
				{
					if(!_friendmenudata.FirstViewFlag)
					{
						_mainContent.StartMainContent();
						_mainHomeBtn.StartMainContent();
						_mainBackBtn.StartMainContent();
						_mainSortBtn.StartMainContent();
						_friendmenudata.FirstViewFlag = true;
					}
				}

				_stateStack.Phase = (int)State_update.SECOND_PHASE;
			}else if(_stateStack.Phase == (int)State_update.SECOND_PHASE){
				// Waits until something sets root_id. Only MYPAGE and HOME start the exit
				// animations; any other target goes to THIRD_PHASE without them.
				if(root_id !=  (int)FriendMenu_ROOT_ID.NONE){
					if(root_id ==  (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE
					   || root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
						_mainContent.EndMainContent();
						_mainHomeBtn.EndMainContent();
						_mainBackBtn.EndMainContent();
						_mainSortBtn.EndMainContent();
					}
					_stateStack.Phase = (int)State_update.THIRD_PHASE;
				}
			}else{

					// The empty branch keeps the screen shown and returns Yield while the content
					// or home button tween is still moving.
					if(_mainContent.TweenMoveFlag || _mainHomeBtn.TweenMoveFlag)
					{
				}else{
					_friendlistingame_root.SetActive(false);
					
					// Each target swaps to its state, while MYPAGE and HOME load HomeMenu and pull
					// this state instead. For example, with root_id FRIEND_DETAIL_IN_GAME the list
					// is hidden, the state swaps to StateFriendDetailInGame_, and the previous id
					// becomes FRIEND_LIST_IN_GAME.
					if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MENU){
						_stateStack.Swap(StateFriendMenu_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME){
						_stateStack.Swap(StateFriendListInGame_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_DETAIL_IN_GAME){
						_stateStack.Swap(StateFriendDetailInGame_, 0);
						_friendmenu_bef_root_id = (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME;
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST){
						_stateStack.Swap(StateFriendRequest_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_SEARCH){
						_stateStack.Swap(StateFriendSearch_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE){
						Director.LoadLevel("HomeMenu",0.5f,true);
						_stateStack.Pull();
						
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
						Director.LoadLevel("HomeMenu",0.5f,true);
						_stateStack.Pull();
					}
					result_ = StateStack.Result.Continue;
					// Clearing root_id stops the next state's SECOND_PHASE from acting on the
					// request that was just handled.
					root_id = (int)FriendMenu_ROOT_ID.NONE;
				}
			}
			
			return result_;
		}

		/// <summary>
		/// フレンド個人ステータス状態処理
		/// </summary>
		StateStack.Result StateFriendDetailInGame_()
		{
			StateStack.Result result_ = StateStack.Result.Yield;

			if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
				_frienddetailingame_root.SetActive(true);

				// The detail screen follows the list's three phases but has no sort button and no
				// intro animation. TabPosition tells FriendMenuData which tab is shown.
				_friendmenudata.TabPosition = (long)FriendMenuData.FRIEND_TAB_POSITION.FRIEND_DETAIL;

				_mainContent = _frienddetailingame_root.transform.FindChild("MainContent").gameObject.GetComponent<FriendAnimationController>();
				_mainHomeBtn = _frienddetailingame_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<FriendAnimationController>();
				_mainBackBtn = _frienddetailingame_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<FriendAnimationController>();

				_stateStack.Phase = (int)State_update.SECOND_PHASE;
			}else if(_stateStack.Phase == (int)State_update.SECOND_PHASE){
				if(root_id !=  (int)FriendMenu_ROOT_ID.NONE){
					if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE
					   || root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
						_mainContent.EndMainContent();
						_mainHomeBtn.EndMainContent();
						_mainBackBtn.EndMainContent();

					}
					_stateStack.Phase = (int)State_update.THIRD_PHASE;
				}
			}else{
				
				// Waits for the content and home tweens as the list does. The targets are the
				// list's, without the detail screen itself.
				if(_mainContent.TweenMoveFlag || _mainHomeBtn.TweenMoveFlag)
				{
				}else{
					_frienddetailingame_root.SetActive(false);
					
					if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MENU){
						_stateStack.Swap(StateFriendMenu_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME){
						_stateStack.Swap(StateFriendListInGame_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST){
						_stateStack.Swap(StateFriendRequest_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_SEARCH){
						_stateStack.Swap(StateFriendSearch_, 0);
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE){
						Director.LoadLevel("HomeMenu",0.5f,true);
						_stateStack.Pull();
						
					}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
						Director.LoadLevel("HomeMenu",0.5f,true);
						_stateStack.Pull();
					}
					result_ = StateStack.Result.Continue;
					root_id = (int)FriendMenu_ROOT_ID.NONE;
				}
			}
			
			return result_;
		}


	/// <summary>
	/// 友達リクエスト一覧状態処理
	/// </summary>
	StateStack.Result StateFriendRequest_()
	{
		StateStack.Result result_ = StateStack.Result.Yield;

		if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
			_friendrequestlist_root.SetActive(true);

			_friendmenudata.TabPosition = (long)FriendMenuData.FRIEND_TAB_POSITION.FRIEND_REQUEST;

			_mainContent = _friendrequestlist_root.transform.FindChild("MainContent").gameObject.GetComponent<FriendAnimationController>();
			_mainHomeBtn = _friendrequestlist_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<FriendAnimationController>();
			_mainBackBtn = _friendrequestlist_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<FriendAnimationController>();
			// The request list also has a cancel button and a sort button, and both are ended with
			// the others on MYPAGE or HOME.
			_mainCancelBtn = _friendrequestlist_root.transform.FindChild("MainCancelBtn").gameObject.GetComponent<FriendAnimationController>();
			_mainSortBtn = _friendrequestlist_root.transform.FindChild("MainDispSortBtn").gameObject.GetComponent<FriendAnimationController>();

			_stateStack.Phase = (int)State_update.SECOND_PHASE;
		}else if(_stateStack.Phase == (int)State_update.SECOND_PHASE){
			if(root_id !=  (int)FriendMenu_ROOT_ID.NONE){
				if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE
				   || root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
					_mainContent.EndMainContent();
					_mainHomeBtn.EndMainContent();
					_mainBackBtn.EndMainContent();
					_mainSortBtn.EndMainContent();
					_mainCancelBtn.EndMainContent();
				
				}
				_stateStack.Phase = (int)State_update.THIRD_PHASE;
			}
		}else{
			
			if(_mainContent.TweenMoveFlag || _mainHomeBtn.TweenMoveFlag)
			{
			}else{
				_friendrequestlist_root.SetActive(false);
				if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MENU){
					_stateStack.Swap(StateFriendMenu_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME){
					_stateStack.Swap(StateFriendListInGame_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST){
					_stateStack.Swap(StateFriendRequest_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST_DETAIL){
					// The request detail is entered only from here, and FRIEND_REQUEST is recorded
					// as the previous screen.
					_stateStack.Swap(StateFriendRequestDetail_, 0);
					_friendmenu_bef_root_id = (int)FriendMenu_ROOT_ID.FRIEND_REQUEST;
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_SEARCH){
					_stateStack.Swap(StateFriendSearch_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE){
					Director.LoadLevel("HomeMenu",0.5f,true);
					_stateStack.Pull();
					
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
					Director.LoadLevel("HomeMenu",0.5f,true);
					_stateStack.Pull();
				}
				result_ = StateStack.Result.Continue;
				root_id = (int)FriendMenu_ROOT_ID.NONE;
			}
		}
		
		return result_;
	}
	
	/// <summary>
	/// 友達リクエスト詳細状態処理
	/// </summary>
	StateStack.Result StateFriendRequestDetail_()
	{
		StateStack.Result result_ = StateStack.Result.Yield;

		if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
			// The request detail uses the detail screen's pattern with three controllers.
			_friendrequestdetail_root.SetActive(true);

			_friendmenudata.TabPosition = (long)FriendMenuData.FRIEND_TAB_POSITION.FRIEND_REQUEST_DETAIL;

			_mainContent = _friendrequestdetail_root.transform.FindChild("MainContent").gameObject.GetComponent<FriendAnimationController>();
			_mainHomeBtn = _friendrequestdetail_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<FriendAnimationController>();
			_mainBackBtn = _friendrequestdetail_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<FriendAnimationController>();

			_stateStack.Phase = (int)State_update.SECOND_PHASE;
		}else if(_stateStack.Phase == (int)State_update.SECOND_PHASE){
			if(root_id !=  (int)FriendMenu_ROOT_ID.NONE){
				if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE
				   || root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
					_mainContent.EndMainContent();
					_mainHomeBtn.EndMainContent();
					_mainBackBtn.EndMainContent();
	
				}
				_stateStack.Phase = (int)State_update.THIRD_PHASE;
			}
		}else{
			
			if(_mainContent.TweenMoveFlag || _mainHomeBtn.TweenMoveFlag)
			{
			}else{
				_friendrequestdetail_root.SetActive(false);
				if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MENU){
					_stateStack.Swap(StateFriendMenu_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME){
					_stateStack.Swap(StateFriendListInGame_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST){
					_stateStack.Swap(StateFriendRequest_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_SEARCH){
					_stateStack.Swap(StateFriendSearch_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE){
					Director.LoadLevel("HomeMenu",0.5f,true);
					_stateStack.Pull();
					
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
					Director.LoadLevel("HomeMenu",0.5f,true);
					_stateStack.Pull();
				}
				result_ = StateStack.Result.Continue;
				root_id = (int)FriendMenu_ROOT_ID.NONE;
			}
		}
		
		return result_;
	}
	
	/// <summary>
	/// 友達検索状態処理
	/// </summary>
	StateStack.Result StateFriendSearch_()
	{
		StateStack.Result result_ = StateStack.Result.Yield;

		if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
			_friendsearch_root.SetActive(true);

			_friendmenudata.TabPosition = (long)FriendMenuData.FRIEND_TAB_POSITION.FRIEND_ADD;

			_mainContent = _friendsearch_root.transform.FindChild("MainContent").gameObject.GetComponent<FriendAnimationController>();
			_mainHomeBtn = _friendsearch_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<FriendAnimationController>();
			_mainBackBtn = _friendsearch_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<FriendAnimationController>();

			_stateStack.Phase = (int)State_update.SECOND_PHASE;
		}else if(_stateStack.Phase == (int)State_update.SECOND_PHASE){
			if(root_id !=  (int)FriendMenu_ROOT_ID.NONE){
				if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE
				   || root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
					_mainContent.EndMainContent();
					_mainHomeBtn.EndMainContent();
					_mainBackBtn.EndMainContent();

				}
				_stateStack.Phase = (int)State_update.THIRD_PHASE;
			}
		}else{
			// Unlike the list, detail and request screens, the search screen leaves as soon as
			// THIRD_PHASE runs, without waiting for tweens.
			_friendsearch_root.SetActive(false);
			if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MENU){
				_stateStack.Swap(StateFriendMenu_, 0);
			}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME){
				_stateStack.Swap(StateFriendListInGame_, 0);
			}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST){
				_stateStack.Swap(StateFriendRequest_, 0);
			}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_SEARCH_RESULT){
				// The search result is entered only from here, and FRIEND_SEARCH is recorded as
				// the previous screen.
				_stateStack.Swap(StateFriendSearchResult_, 0);
				_friendmenu_bef_root_id = (int)FriendMenu_ROOT_ID.FRIEND_SEARCH;
			}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE){
				Director.LoadLevel("HomeMenu",0.5f,true);
				_stateStack.Pull();
				
			}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
				Director.LoadLevel("HomeMenu",0.5f,true);
				_stateStack.Pull();
			}
			result_ = StateStack.Result.Continue;
			root_id = (int)FriendMenu_ROOT_ID.NONE;
		}
		
		return result_;
	}

		/// <summary>
		/// 友達検索結果状態処理
		/// </summary>
		StateStack.Result StateFriendSearchResult_()
		{
			StateStack.Result result_ = StateStack.Result.Yield;

			if(_stateStack.Phase == (int)State_update.FIRST_PHASE){
				_friendsearchresult_root.SetActive(true);

				_friendmenudata.TabPosition = (long)FriendMenuData.FRIEND_TAB_POSITION.FRIEND_ADD_RESULT;

				_stateStack.Phase = (int)State_update.SECOND_PHASE;
			}else if(_stateStack.Phase == (int)State_update.SECOND_PHASE){
				if(root_id !=  (int)FriendMenu_ROOT_ID.NONE){
					// The controllers are fetched only after a request arrives. Until then,
					// _mainContent and the others still refer to the screen shown before.
					_mainContent = _friendsearchresult_root.transform.FindChild("MainContent").gameObject.GetComponent<FriendAnimationController>();
					_mainHomeBtn = _friendsearchresult_root.transform.FindChild("MainHomeBtn").gameObject.GetComponent<FriendAnimationController>();
					_mainBackBtn = _friendsearchresult_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<FriendAnimationController>();
					if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE
					   || root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
						_mainContent.EndMainContent();
						_mainHomeBtn.EndMainContent();
						_mainBackBtn.EndMainContent();
					}
					_stateStack.Phase = (int)State_update.THIRD_PHASE;
				}
			}else{
				// This screen also leaves at once, without waiting for the exit tweens.
				_friendsearchresult_root.SetActive(false);
				if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MENU){
					_stateStack.Swap(StateFriendMenu_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_LIST_IN_GAME){
					_stateStack.Swap(StateFriendListInGame_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_REQUEST){
					_stateStack.Swap(StateFriendRequest_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_SEARCH){
					_stateStack.Swap(StateFriendSearch_, 0);
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_MYPAGE){
					Director.LoadLevel("HomeMenu",0.5f,true);
					_stateStack.Pull();
					
				}else if(root_id == (int)FriendMenu_ROOT_ID.FRIEND_HOME){
					Director.LoadLevel("HomeMenu",0.5f,true);
					_stateStack.Pull();
				}
				result_ = StateStack.Result.Continue;
				root_id = (int)FriendMenu_ROOT_ID.NONE;
			}
			
			return result_;
		}
	

//@}
	}
}
//End of file
