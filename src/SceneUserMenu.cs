/*
 * Runs the user menu's main, name and comment pages as functions on the base scene's state stack,
 * each stepping through the top state's Phase. Button handlers only set m_nextState; the shown
 * page sees it, tweens out and pulls itself, and _StateAllocation beneath then pushes the next
 * page or, for HOME and END_USERMENU, clears the stack, hides the menu and calls the callback.
 * Name and comment edits push request states that send the change, wait for a listener callback to
 * set a done flag and, on error, show a dialog before retrying or leaving.
 */
using UnityEngine;
using System.Collections;
using Pluto.Network;


public class SceneUserMenu : ScenePlutoBase, ChangeCommentListener.IEventListener,ChangeNameListener.IEventListener
{

	public UserMenuMainPage m_MainPage;
	public UserMenuChangeNamePage m_ChangeNamePage;
	public UserMenuChangeCommentPage m_ChangeCommentPage;
	private StateType m_nextState = StateType.NONE;
	private StateType m_nowState = StateType.NONE;
	private bool m_changeNameDone;
	private bool m_changeCommentDone;
	private System.Action<bool> m_callback;


	private enum MODE
	{
		FadeIn,
		MainLoop,
		FadeOut,
	}

	private enum StateType
	{
		NONE,
		MAIN_PAGE,
		NAME_PAGE,
		COMMENT_PAGE,
		GET_USERDATA,
		REQUEST_CHANGE_NAME,
		REQUEST_CHANGE_COMMENT,
		END_USERMENU,
		HOME,
	}

	/* SE */
	private string _seButtonCancel = "se_button_cancel";
	private string _seButtonDecide = "se_button_decide";
	private string _seButtonSelect = "se_button_select";


	protected override void Start ()
	{
	}

	/// <summary>
	/// Call this to open the menu: it stores the callback, hides all three pages and rebuilds the
	/// stack with _StateAllocation at the bottom and StateConnect pushed last, on top.
	/// </summary>
	public void StartUserMenu(System.Action<bool> callback)
	{
		m_callback = callback;
		gameObject.SetActive(true);
		m_MainPage.gameObject.SetActive(false);
		m_ChangeNamePage.gameObject.SetActive(false);
		m_ChangeCommentPage.gameObject.SetActive(false);
		State.Clear();
		State.Push(_StateAllocation);
		State.Push(_StateMainPage);
		State.Push(StateAssetsLoader);
		State.Push(StateConnect);
	}

	override protected void Update()
	{
		base.Update();



	}



	/* stateAlloction */
	private StateStack.Result _StateAllocation()
	{
		// _StateAllocation never pulls itself, so it stays under the pages as the dispatcher.
		// Example: OnClickNextNamePage sets NAME_PAGE, the main page tweens out and pulls itself,
		// then this pushes _StateChangeNamePage and resets m_nextState to NONE so the new page
		// waits in phase 1 for the next click.
		var ret = StateStack.Result.Yield;
		switch (m_nextState)
		{
		case StateType.MAIN_PAGE:
			_stateStack.Push(_StateMainPage);
			break;
		case StateType.NAME_PAGE:
			_stateStack.Push(_StateChangeNamePage);
			break;
		case StateType.COMMENT_PAGE:
			_stateStack.Push(_StateChangeCommentPage);
			break;
		case StateType.END_USERMENU:
			_stateStack.Clear();
			gameObject.SetActive(false);
			// The callback gets false for END_USERMENU and true for HOME.
			m_callback(false);
			break;
		case StateType.HOME:
			_stateStack.Clear();
			gameObject.SetActive(false);
			m_callback(true);
			break;
		}

		// Cleared on every pass, even when nothing was pending, so each request is acted on once.
		m_nextState = StateType.NONE;
		return ret;
	}

	/* __StateHomeMainPage */
	private StateStack.Result _StateMainPage()
	{
		var ret = StateStack.Result.Yield;
		m_nowState = StateType.MAIN_PAGE;
		// Phase 0 shows the page, phase 1 waits for any m_nextState, and phase 2 waits until
		// TweenMoveFlg reports the out-tween done, then hides the page and pulls so
		// _StateAllocation runs with m_nextState still set. The name and comment page states
		// follow the same steps.
		switch (_stateStack.Phase)
		{
		case 0:
			m_MainPage.PageIn();
			_stateStack.Phase = 1;
			break;
		case 1:
			if (m_nextState != StateType.NONE)
			{
				m_MainPage.PageOut();
				_stateStack.Phase = 2;
			}
			break;
		case 2:
			if(m_MainPage.TweenMoveFlg())
			{
				m_MainPage.gameObject.SetActive(false);
				_stateStack.Pull();
			}
			break;
		}
		return ret;
	}

	/* __StateHomeChangeNamePage */
	private StateStack.Result _StateChangeNamePage()
	{
		var ret = StateStack.Result.Yield;
		m_nowState = StateType.NAME_PAGE;
		switch (_stateStack.Phase)
		{
		case 0:
			m_ChangeNamePage.PageIn();
			_stateStack.Phase = 1;
			break;
		case 1:
			if (m_nextState != StateType.NONE)
			{
				m_ChangeNamePage.PageOut();
				_stateStack.Phase = 2;
			}
			break;
		case 2:
			if(m_ChangeNamePage.TweenMoveFlg())
			{
				m_ChangeNamePage.gameObject.SetActive(false);
				_stateStack.Pull();
			}
			break;
		}
		return ret;
	}
	
	/* __StateHomeChangeCommentPage */
	private StateStack.Result _StateChangeCommentPage()
	{
		var ret = StateStack.Result.Yield;
		m_nowState = StateType.COMMENT_PAGE;
		switch (_stateStack.Phase)
		{
		case 0:
			m_ChangeCommentPage.PageIn();
			_stateStack.Phase = 1;
			break;
		case 1:
			if (m_nextState != StateType.NONE)
			{
				m_ChangeCommentPage.PageOut();
				_stateStack.Phase = 2;
			}
			break;
		case 2:
			if(m_ChangeCommentPage.TweenMoveFlg())
			{
				m_ChangeCommentPage.gameObject.SetActive(false);
				_stateStack.Pull();
			}
			break;
		}
		return ret;
	}


	private StateStack.Result _StateRequestChangeName()
	{
		var result = StateStack.Result.Yield;
		m_nowState = StateType.REQUEST_CHANGE_NAME;
		switch (_stateStack.Phase)
		{
		case 0:
			// Moving to phase 1 before the coroutine starts keeps later frames from sending the
			// request again. The callback then moves to 2 on success or to 10 on error, where a
			// banned-word error opens the MyPageInputFailed dialog and any other error pushes
			// StateConnectionError.
			_stateStack.Phase = 1;
			StartCoroutine(ChangeNameCoroutine(r =>
			{
				if(r == ErrorCode.Error_None)
				{
					_stateStack.Phase++;
				}
				else
				{
					_stateStack.Phase = 10;
					if(ServerError == ErrorCode.Error_Banned_Word)
					{
						PushStateDialog("MyPageInputFailed",false);
					}
					else
					{
						State.Push (StateConnectionError);
					}
				}
				return;
				
			}));
			break;
		case 1:
			break;
		case 2:
			// Pulling returns to the name page still in phase 1, and MAIN_PAGE makes it tween out
			// so _StateAllocation shows the main page.
			_stateStack.Pull();
			m_nextState = StateType.MAIN_PAGE;
			break;
		case 10:
			// Waits for the dialog to end: Retry sends the request again from phase 0, a dealing
			// at or above Reboot advances the phase, and Warning pulls back to the edit page.
			if(GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Retry)
			{
				State.Phase = 0;
			}
			else if(GetDialogEnd() && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Reboot)
			{
				State.Phase++;
			}
			else if(GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Warning)
			{
				_stateStack.Pull();
			}
			break;
		}
		return result;
	}
	
	private StateStack.Result _StateRequestChangeComment()
	{
		// Same flow as the name request, using the comment page's text and done flag.
		var result = StateStack.Result.Yield;
		m_nowState = StateType.REQUEST_CHANGE_NAME;
		switch (_stateStack.Phase)
		{
		case 0:
			_stateStack.Phase = 1;
			StartCoroutine(ChangeCommentCoroutine(r =>
			{
				if(r == ErrorCode.Error_None)
				{
					_stateStack.Phase++;
				}
				else
				{
					_stateStack.Phase = 10;
					if(ServerError == ErrorCode.Error_Banned_Word)
					{
						PushStateDialog("MyPageInputFailed",false);
					}
					else
					{
						State.Push (StateConnectionError);
					}
				}
				return;
				
			}));
			break;
		case 1:
			break;
		case 2:
			_stateStack.Pull();
			m_nextState = StateType.MAIN_PAGE;
			break;
		case 10:
			if(GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Retry)
			{
				State.Phase = 0;
			}
			else if(GetDialogEnd() && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Reboot)
			{
				State.Phase++;
			}
			else if(GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Warning)
			{
				_stateStack.Pull();
			}
			break;
		}
		return result;
	}

	/* OnClick処理 */
	public void OnClickHome()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonDecide,1.0f, 1.0f );
		m_nextState = StateType.HOME;
	}
	
	/* OnClick処理 */
	public void OnClickNextMainPage()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonCancel,1.0f, 1.0f );
		m_nextState = StateType.MAIN_PAGE;
	}

	/* OnClick処理 */
	public void OnClickNextNamePage()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonSelect,1.0f, 1.0f );
		m_nextState = StateType.NAME_PAGE;
	}

	/* OnClick処理 */
	public void OnClickNextCommentPage()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonSelect,1.0f, 1.0f );
		m_nextState = StateType.COMMENT_PAGE;
	}

	/* OnClick処理 */
	public void OnClickNameChange()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonSelect,1.0f, 1.0f );
		_stateStack.Push (_StateRequestChangeName);
	}

	/* OnClick処理 */
	public void OnClickCommentChange()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonSelect,1.0f, 1.0f );
		_stateStack.Push (_StateRequestChangeComment);
	}


	private bool ButtonClickJudgment()
	{
		// Returns true to ignore a click unless the top state is a page waiting in phase 1,
		// neither edit page is taking input and both edit pages report their tweens finished. This
		// keeps clicks made during a page change or a request from queueing another state.
		if (_stateStack.Phase != 1 || (m_nowState != StateType.MAIN_PAGE && m_nowState != StateType.NAME_PAGE && m_nowState != StateType.COMMENT_PAGE) || m_ChangeNamePage.InputFlg || m_ChangeCommentPage.InputFlg || !m_ChangeCommentPage.TweenMoveFlg() || !m_ChangeNamePage.TweenMoveFlg()) {
			return true;
		}
		return false;
	}

	/* OnClick処理 */
	public void OnClickUserMenuEnd()
	{
		if (ButtonClickJudgment()) {
			return;
		}
		Director.SoundManager.Play (_seButtonDecide,1.0f, 1.0f );
		m_nextState = StateType.END_USERMENU;
	}
	
	/* ネーム変更リクエスト */
	private IEnumerator ChangeNameCoroutine(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		m_changeNameDone = false;
		RequestHelper.changeName(this, m_ChangeNamePage.GetChangeName());
		// ServerError is cleared first and is not set by the success listener. CoroutineTimeOut
		// keeps waiting while m_changeNameDone is false, then the callback receives ServerError as
		// set by onChangeNameFailed.
		yield return StartCoroutine(CoroutineTimeOut((()=>!m_changeNameDone)));
		callback(ServerError);
	}

	/* コメント変更リクエスト */
	private IEnumerator ChangeCommentCoroutine(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		m_changeCommentDone = false;
		RequestHelper.changeComment(this, m_ChangeCommentPage.GetChangeComment());
		yield return StartCoroutine(CoroutineTimeOut((()=>!m_changeCommentDone)));
		callback(ServerError);
	}

	/* ネーム変更終了 */
	public void onChangeName(ChangeNameResponse response)
	{/* 成功した場合 */
		OnClickNextMainPage();
		m_ChangeNamePage.SettingDefaultText();
		// Setting the done flag last ends the wait in ChangeNameCoroutine.
		m_changeNameDone = true;
	}
	
	/* ネーム変更失敗 */
	public void onChangeNameFailed(int errorCode)
	{
		// The code is stored before the done flag, so the coroutine hands it to the request state.
		SetServerError((ErrorCode)errorCode);
		m_changeNameDone = true;
	}
	
	/* コメント変更終了 */
	public void onChangeComment(ChangeCommentResponse response)
	{/* 成功した場合 */
		OnClickNextMainPage();
		m_ChangeCommentPage.SettingDefaultText();
		m_changeCommentDone = true;
	}
	
	/* コメント変更失敗 */
	public void onChangeCommentFailed(int errorCode)
	{
		SetServerError((ErrorCode)errorCode);
		m_changeCommentDone = true;
	}

	public ErrorDealings GetMainBaseErrorDealing()
	{
		return GetErrorDealing(ServerError);
	}



	public bool GetDialogEnd()
	{
		// True when there is no dialog or it has a non-zero Result; phase 10 of the request states
		// waits on this.
		if (_dialog == null)
		{
			return true;
		}
		if (_dialog.Result != 0)
		{
			return true;
		}
		return false;
	}


}
