/*
 * Runs the my-page hub as a state machine. Button handlers write a requested destination into
 * m_rootState, and _StateAllocation turns that request into a pushed sub-state (item box, user
 * menu, options, transfer or message box) or into a scene load. Each sub-state opens its panel
 * with a completion callback. That callback sets m_rootState back to HOME or MY_PAGE_TOP and
 * advances the phase so the sub-state pulls itself. _stateMyPageTop plays the top buttons' intro,
 * waits for a request, plays their outro, then pulls. StartMypage must be called to leave the
 * initial HOME state and show the top screen.
 */
using System;
using UnityEngine;
using Dalledex.Menu;

namespace Pluto.Menu
{
	public class MyPage : ScenePlutoBase
	{
		public ItemBox		m_itemBox;
		public MessageBoxMain		m_messageBox;
		public SceneUserMenu m_userMenu;
		public HomeWebView	m_webView;
		public SceneOptionMenu	m_OptionMenu;
		public SceneTransferMenu m_TransferMenu;
		public GameObject	m_messageBt;
		public QuestAnimationController m_myPageTopRightBt;
		public QuestAnimationController m_myPageTopCenterBt;
		public GameObject m_fadeObj;
		
		string _seButtonCancel = "se_button_cancel";
		string _seButtonDecide = "se_button_decide";

		/// <summary>
		/// True only while _stateMyPageTop runs, since every other sub-state clears it. ClickJudg
		/// combines it with the phase to reject clicks made outside the idle top screen.
		/// </summary>
		bool	m_stateMyPageTopFlg;
		/// <summary>
		/// Pending destination shared by click handlers, panel callbacks and _StateAllocation. NONE
		/// means the top screen is idle and waiting for a choice, which SceneMove requires.
		/// </summary>
		StateType m_rootState;
		/// <summary>
		/// Scene name stored by SceneMove and loaded by _StateAllocation in the OTHER_MY_PAGE case.
		/// </summary>
		string NextScene;
		
		/// <summary>
		/// Completion callback from StartMypage. It is invoked with true once, when the root state
		/// reaches HOME, and then cleared.
		/// </summary>
		private System.Action<bool> m_callback;
		
		enum StateType
		{
			NONE,
			MY_PAGE_TOP,
			USER_MAIN,
			ITEM_BOX,
			OTHER_MY_PAGE,		// 別なマイページへ遷移
			NEXT_HOME,				// 別な画面へ遷移
			MESSAGE_BOX,
			OPTION,
			TAKEOVER,
			HOME,
		}

		
		protected override void Awake()
		{	
		}

		protected override void Start()
		{
			m_stateMyPageTopFlg = false;
			// Starts in HOME with no callback set, so until StartMypage runs _StateAllocation only
			// keeps the fade object hidden.
			m_rootState = StateType.HOME;
			// Every submenu panel starts hidden; each one is opened later by the Start call in its
			// matching sub-state.
			m_itemBox.gameObject.SetActive(false);
			m_userMenu.gameObject.SetActive(false);
			m_messageBox.gameObject.SetActive(false);
			m_OptionMenu.gameObject.SetActive(false);
			m_TransferMenu.gameObject.SetActive(false);
			
			State.Push( _StateAllocation );
            State.Push(StateAssetsLoader);
		}

		protected override void Update()
		{
			base.Update();
		}
		
		public void StartMypage(System.Action<bool> callback)
		{
			m_callback = callback;
			// Requests the top screen and shows the fade object. _StateAllocation consumes
			// MY_PAGE_TOP by resetting it to NONE and pushing _stateMyPageTop.
			m_rootState = StateType.MY_PAGE_TOP;
            m_fadeObj.SetActive(true);
		}

		// ◆ Root Main 
		//--------------------------------------------------
		StateStack.Result _StateAllocation()
		{
			// The root loop always yields and only reacts to whatever m_rootState currently holds.
			StateStack.Result result = StateStack.Result.Yield;
			
			switch( m_rootState )
			{
				case StateType.ITEM_BOX:
					// Resetting to NONE before pushing consumes the request so the sub-state is
					// not pushed again on the next run.
					m_rootState = StateType.NONE;
					_stateStack.Push(_stateItemBox);
					break;
				case StateType.USER_MAIN:
					m_rootState = StateType.NONE;
					_stateStack.Push(_stateUserMenu);
					break;
				case StateType.MY_PAGE_TOP:
					m_rootState = StateType.NONE;
					_stateStack.Push(_stateMyPageTop);
					break;
                case StateType.MESSAGE_BOX:
                    _stateStack.Push(_stateMessage);
			        break;
				case StateType.OTHER_MY_PAGE:
                    if (NextScene != "HomeMenu")
                    {
                        // Loads NextScene with a 0.5 transition value, then pushes termination of
                        // this scene's state handling.
                        Director.LoadLevel(NextScene, Director.TransitionModes.None, 0.5f, true);
                        PushStateTermination();
                    }
			        break;
                case StateType.OPTION:
			        _stateStack.Push(_stateOption);
			        break;
                case StateType.TAKEOVER:
                    _stateStack.Push(_stateTransfer);
			        break;
				case StateType.HOME:
					// The callback is cleared after the call so that staying in HOME on later runs
					// does not report completion twice. The fade object is hidden on every run in
					// this state.
					if(this.m_callback != null)
					{
						m_callback(true);
						m_callback = null;
					}
					m_fadeObj.SetActive(false);
					break;
			}
			
			return result;
		}


		// ◆ マイページTOP
		//--------------------------------------------------
		StateStack.Result _stateMyPageTop()
		{
			StateStack.Result result = StateStack.Result.Yield;
		
			// Set on every run so ClickJudg accepts clicks while this state sits in phase 1.
			m_stateMyPageTopFlg = true;
			
			// Phase 0 starts both button intros. Phase 1 waits until a click handler writes a
			// non-NONE m_rootState, then starts the outros. Phase 2 pulls once neither controller
			// is tweening, which leaves the request for _StateAllocation.
			if(_stateStack.Phase == 0)
			{
				m_myPageTopCenterBt.StartMainContent();
				m_myPageTopRightBt.StartMainContent();
				_stateStack.Phase++;
			}
			else if(_stateStack.Phase == 1)
			{
				if(m_rootState != StateType.NONE)
				{
					m_myPageTopCenterBt.EndMainContent();
					m_myPageTopRightBt.EndMainContent();
					_stateStack.Phase++;
				}
			}
			else if(_stateStack.Phase == 2)
			{
				if(!m_myPageTopCenterBt.TweenMoveFlag && !m_myPageTopRightBt.TweenMoveFlag)
				{
					_stateStack.Pull();
				}
			}
			
			return result;
		}
		
		// ◆アイテムボックス
		//--------------------------------------------------
		StateStack.Result _stateItemBox()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				// The phase goes 0→1 right after the panel opens, and the callback moves it 1→2
				// when the panel closes. Phase 1 has no branch, so the state just waits. Closing
				// with true leads to HOME; false returns to the top screen.
				m_itemBox.StartItemBox( (bool r) => {
					if(	r == true )
					{
						m_rootState = StateType.HOME;	// 閉じた
					}
					else
					{
						m_rootState = StateType.MY_PAGE_TOP;
					}
					
					_stateStack.Phase++;
				} );
				
				_stateStack.Phase++;
			}
			else if(_stateStack.Phase == 2)
			{
				_stateStack.Pull();
			}
			
			return result;
		}
		StateStack.Result _stateUserMenu()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				// Same phase pattern as the item box: the callback picks HOME or MY_PAGE_TOP and
				// unblocks the pull in phase 2.
				m_userMenu.StartUserMenu( (bool r) => {
					if(	r == true )
					{
						m_rootState = StateType.HOME;
					}
					else
					{
						m_rootState = StateType.MY_PAGE_TOP;
					}
					
					_stateStack.Phase++;
				} );
				
				_stateStack.Phase++;
			}
			else if(_stateStack.Phase == 2)
			{
				_stateStack.Pull();
			}
			
			return result;
		}
		
		StateStack.Result _stateOption()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				// Same phase pattern as the item box, driven by the option menu's callback.
				m_OptionMenu.StartOption( (bool r) => {
					if(	r == true )
					{
						m_rootState = StateType.HOME;
					}
					else
					{
						m_rootState = StateType.MY_PAGE_TOP;
					}
					
					_stateStack.Phase++;
				} );
				
				_stateStack.Phase++;
			}
			else if(_stateStack.Phase == 2)
			{
				_stateStack.Pull();
			}
			
			return result;
		}

		StateStack.Result _stateTransfer()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				// Same phase pattern as the item box, driven by the transfer menu's callback.
				m_TransferMenu.StartTransfer( (bool r) => {
					if(	r == true )
					{
						m_rootState = StateType.HOME;
					}
					else
					{
						m_rootState = StateType.MY_PAGE_TOP;
					}
					
					_stateStack.Phase++;
				} );
				
				_stateStack.Phase++;
			}
			else if(_stateStack.Phase == 2)
			{
				_stateStack.Pull();
			}
			
			return result;
		}
		


		// ◆ Web
		//--------------------------------------------------
		StateStack.Result _stateWebView()
		{
			StateStack.Result result = StateStack.Result.Yield;
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				 // Stays on the stack while the web view reports itself open and pulls once
				 // webViewState turns false. The phase is never advanced.
				 if (!m_webView.webViewState) {
					_stateStack.Pull();
				 }
			}
			
			return result;
		}
		// ◆ メッセージボックス
		//--------------------------------------------------
		StateStack.Result _stateMessage()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				// The second callback receives the message count. A count above zero shows
				// m_messageBt with the count as its label text, so 3 shows "3"; zero or less hides
				// the button.
				m_messageBox.StartMessageBox( (bool r) => {
					if(	r == true )
					{
						m_rootState = StateType.HOME;	// 閉じた
					}
					else
					{
						m_rootState = StateType.MY_PAGE_TOP;
					}
					
					_stateStack.Phase++;
				}, (int messageCount) => {
					if(messageCount > 0)
					{
						m_messageBt.SetActive(true);
						UILabel label = m_messageBt.transform.FindChild("Sprite/Label").GetComponent<UILabel>();
						label.text = messageCount.ToString();
					}
					else
					{
						m_messageBt.SetActive(false);
					}
				});
				
				_stateStack.Phase++;
			}
			else if(_stateStack.Phase == 2)
			{
				_stateStack.Pull();
			}
			
			return result;
		}
		
		StateStack.Result _stateReview()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			m_stateMyPageTopFlg = false;
			
			if(_stateStack.Phase == 0)
			{
				// The phase is advanced before the 0.5 s wait is pushed, so the next run of this
				// state opens Urls.GooglePlay and pulls itself.
				_stateStack.Phase++;
				this.PushStateWaitForDeltaSeconds(0.5f);
			}
			else if(_stateStack.Phase == 1)
			{
				Application.OpenURL(Urls.GooglePlay);
				_stateStack.Pull();
			}
			return result;
		}
		
		/// <summary>
		/// Returns true to block a click. A click passes only while _stateMyPageTop is active and
		/// _stateStack.Phase is 1, that is, after the buttons' intro has started and before the
		/// outro.
		/// </summary>
		bool ClickJudg(){
			
			bool judg = false;
			
			if( (m_stateMyPageTopFlg == false) || (_stateStack.Phase != 1) ) {
				judg = true;
			}
			
			return judg;
		}

		void SceneMove( string _scene )
		{
			// Acts only while the top screen is idle (m_rootState NONE); otherwise the click is
			// ignored without a sound.
			if( m_rootState == StateType.NONE )
			{
				Director.SoundManager.Play(_seButtonDecide,1,1);
				
				if( _scene == "HomeMenu" )
				{
					m_rootState = StateType.NEXT_HOME;
					NextScene = _scene;
				}
				else
				{
					m_rootState = StateType.OTHER_MY_PAGE;
					NextScene = _scene;
				}
			}
		}
		
		public void OnClickNotice()
		{
			if(ClickJudg() == true ) return;
			ShowWebView(HomeWebView.WebType.NOTICE);
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		public void OnClickFriend()
		{
			if(ClickJudg() == true ) return;
			SceneMove("FriendMenu");
		}

		public void OnClickUserMenu()
		{
			if(ClickJudg() == true ) return;
			m_rootState = StateType.USER_MAIN;
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}

		public void OnClickItem()
		{
			if(ClickJudg() == true ) return;
			m_rootState = StateType.ITEM_BOX;
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		public void OnClickOption()
		{
			if(ClickJudg() == true ) return;
			m_rootState = StateType.OPTION;
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		public void OnClickShake()
		{
			if(ClickJudg() == true ) return;
			// The "Android OS " prefix is removed and the rest is split on dots and spaces, so
			// "Android OS 2.2.1 API-8" gives major 2 and minor 2. A non-numeric first token skips
			// the check and goes to ShakeMenu. A missing or unparsable minor stays 0.
			string version = UnityEngine.SystemInfo.operatingSystem.Replace ("Android OS ", string.Empty);
			string[] versionList = version.Split ('.', ' ');
			int versionMajor;
			if (!int.TryParse (versionList [0], out versionMajor)) {
				SceneMove("ShakeMenu");
				return;
			}
			int versionMinor = 0;
			if (versionList.Length > 1) int.TryParse (versionList [1], out versionMinor);
			
			// ウィンドウサイズ初期化
			
			if(versionMajor < 2){
				// Versions below 2.3, such as 1.6 or 2.2, get the MyPageShakeAndroid dialog at
				// width 530 instead of a scene change; 2.3 and above, such as 4.4, go to
				// ShakeMenu.
				_dialog.Width = 530;
				PushStateDialog("MyPageShakeAndroid",false);
			}else if(versionMajor == 2 && versionMinor < 3){
				_dialog.Width = 530;
				PushStateDialog("MyPageShakeAndroid",false);
			}else{
				SceneMove("ShakeMenu");
			}
		}

		public void OnClickHelp()
		{
			if(ClickJudg() == true ) return;
			ShowWebView(HomeWebView.WebType.HELP);
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		public void OnClickReview()
		{
			if(ClickJudg() == true ) return;
			State.Push(_stateReview);
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		public void OnClickTakeOverId()
		{
			if(ClickJudg() == true ) return;
			m_rootState = StateType.TAKEOVER;
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		public void OnClickMessageBox()
		{
			if(ClickJudg() == true ) return;
			
			m_rootState = StateType.MESSAGE_BOX;
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}

		/// <summary>
		/// Plays the cancel sound rather than the decide sound. The HOME state makes
		/// _StateAllocation report completion through m_callback.
		/// </summary>
		public void OnClickHome()
		{
			if(ClickJudg() == true ) return;
			m_rootState = StateType.HOME;
			Director.SoundManager.Play(_seButtonCancel,1,1);
		}
		
		public void OnClickHints()
		{
			if(ClickJudg() == true ) return;
			ShowWebView(HomeWebView.WebType.HINTS);
			Director.SoundManager.Play(_seButtonDecide,1,1);
		}
		
		void ShowWebView(HomeWebView.WebType type)
		{
			// Shows the page first, then pushes _stateWebView, which holds until the view reports
			// itself closed.
			m_webView.ShowWebView(type);
			State.Push(_stateWebView);
		}

		public Pluto.Network.ErrorDealings GetMainBaseErrorDealing()
		{
			return GetErrorDealing(ServerError);
		}

		public bool GetDialogEnd() {
			// True when no dialog exists or when the dialog has any result other than None.
			if( _dialog == null ) {
				return true;
			}
			
			if( _dialog.Result != DialogCommon.Results.None ) {
				return true;
			}
			
			return false;
		}

	}
}
