/*
 * Runs the item box screen on a state stack. StartItemBox pushes the main state under the load
 * state, so the item list is fetched first and the frame animations start only after loading
 * pulls. Loading runs a coroutine whose callback advances the phase, or on error moves to phase 10
 * and pushes the connection error dialog. The main state then waits in phase 1 for Home or Back
 * and plays the closing animations. Once both tweens stop, it clears the list, reports through the
 * callback whether Home was chosen, and deactivates itself.
 */
using UnityEngine;
using System.Collections;

using Pluto.Model;
using Pluto.Network;

public class ItemBox : ScenePlutoBase, Pluto.Network.DB.IGetItemListListener
{
	private enum MODE
	{
		FadeIn,
		MainLoop,
		FadeOut,
	}

	private enum StateType
	{
		GET_LIST,
		MAIN_STATE,
	}

	//開いているページ
	private ItemBox.StateType m_nowState;
	
	private bool _GetItemListDone;
	
	private bool   m_itemBoxEnd = false;
	private bool   m_nextHome = false;
	private bool   m_homeFlg = false;

	private System.Action<bool> m_callback;

    //フレームから取得した高さを利用するので、一度だけ補正
    private bool m_resetScrollView = true;
		
	public ItemSort m_itemSort;
	public QuestAnimationController m_itemButton;
	public QuestAnimationController m_itemBoxFrame;
	public GameObject m_dontHaveText;
	public UIPanel m_scrollPanel;
	public Camera m_camera;

	private string _seButtonDecide = "se_button_decide";

	protected override void Start()
	{
	}
	
	protected override void Update()
	{
        // Runs on the first Update only. It converts the panel's clipped bottom edge to screen
        // space and, if that lies above the screen bottom, raises the bottom anchor by half that
        // height rounded up; for example, screenPos.y 45 lifts it by 23.
        if (m_resetScrollView)
        {
            Vector4 baseClipRegion = m_scrollPanel.baseClipRegion;
            Vector3 location = m_scrollPanel.transform.localPosition;
            location.y = -(baseClipRegion.w + baseClipRegion.y + m_scrollPanel.clipOffset.y);

            Vector3 screenPos = m_camera.WorldToScreenPoint(m_scrollPanel.transform.TransformPoint(location));

            if (screenPos.y > 0)
            {
                //三列目付近が、ボタンに隠れる不具合があるので、クリッピングを変更
                m_scrollPanel.bottomAnchor.absolute -= (int)Mathf.Ceil(screenPos.y / 2);
            }
            m_resetScrollView = false;
        }

        base.Update();
	}

	public void StartItemBox(System.Action<bool> callback)
	{
		m_dontHaveText.SetActive(false);
		gameObject.SetActive(true);
		m_callback = callback;
		m_itemBoxEnd = false;
		m_nextHome = false;
        
        // Push order matters: _StateLoadData runs first, and the main state begins only after it
        // pulls.
        State.Clear();
        State.Push(_StateItemMain);
        State.Push(_StateLoadData);
	}
	
	private StateStack.Result _StateLoadData()
	{
		StateStack.Result result = StateStack.Result.Yield;
		switch(_stateStack.Phase)
		{
			case 0:
				m_nowState = StateType.GET_LIST;
				StartCoroutine(this.ItemLoadCoroutine(r => {
					if(r == ErrorCode.Error_None)
					{
						++_stateStack.Phase;	//繰り上がる
					}
					else
					{
						_stateStack.Phase = 10;
						State.Push(StateConnectionError);
					}
				}));
				
				// Phase becomes 1 at once and waits there until the coroutine callback moves it to
				// 2, or to 10 on error.
				++_stateStack.Phase;
				break;
			
			case 1:
				
				break;
			
			case 2:	//読み込み終了
				_stateStack.Pull();		//ステートポーズ
				break;
				
			case 10:	//エラー
				// Acts only after the error dialog closes: Retry restarts the load at phase 0,
				// dealing values of 3 or more move the phase on, and Warning marks the box to
				// close and pulls back to the main state.
				if(GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					State.Phase = 0;
				}
				else if(GetDialogEnd() && (int)GetMainBaseErrorDealing() >= 3)
				{
					State.Phase++;
				}
				else if(GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Warning)
				{
					m_itemBoxEnd = true;
					State.Pull();
				}
				break;
		}
		return result;
	}
	
	private StateStack.Result _StateItemMain()
	{
		StateStack.Result result = StateStack.Result.Yield;
		switch(_stateStack.Phase)
		{
			case 0:		//DefaultUIのアニメーション
				m_itemButton.StartMainContent();
				m_itemBoxFrame.StartMainContent();
				++_stateStack.Phase;
				break;
			
			case 1:
				m_nowState = StateType.MAIN_STATE;
				// Back and Home both close the box; if both flags are set, the Home branch runs
				// last, so m_homeFlg ends true.
				if(m_itemBoxEnd)
				{
					_stateStack.Phase = 2;
					m_itemButton.EndMainContent();
					m_itemBoxFrame.EndMainContent();
					
					m_homeFlg = false;
					//終了
				}
				if(m_nextHome)
				{
					_stateStack.Phase = 2;
					m_itemButton.EndMainContent();
					m_itemBoxFrame.EndMainContent();
					
					m_homeFlg = true;
					//終了
				}
				break;
			
			case 2:
				// Waits for both closing tweens to stop before clearing the list and calling back.
				if(!m_itemButton.TweenMoveFlag && !m_itemBoxFrame.TweenMoveFlag)
				{
					m_itemSort.DataDeleate();
					m_callback(m_homeFlg);
					gameObject.SetActive(false);
				}
				
				break;
		}
		return result;
	}
	
	public void OnClickHome()
	{
		// Buttons respond only while the main state idles in phase 1.
		if(m_nowState != StateType.MAIN_STATE) return;
		if(_stateStack.Phase != 1) return;
		
		Director.SoundManager.Play(_seButtonDecide);
		
		m_nextHome = true;
	}
	
	public void OnClickBack()
	{
		if(m_nowState != StateType.MAIN_STATE) return;
		if(_stateStack.Phase != 1) return;
		
		Director.SoundManager.Play(_seButtonDecide);
		
		m_itemBoxEnd = true;
	}
	
	//アイテムリスト取得
	private IEnumerator ItemLoadCoroutine(System.Action<ErrorCode> callback)
	{
		ClearServerError();
		
		_GetItemListDone = false;
		
		Pluto.Network.RequestHelper.getItemBoxItemList(this);
		
		// Waits under CoroutineTimeOut while the list response has not arrived; ServerError then
		// carries the outcome to the callback.
		yield return StartCoroutine(CoroutineTimeOut(() => !_GetItemListDone));
		
		callback(ServerError);
	}
	
	public void onGetItemList(System.Collections.Generic.List<Pluto.Model.Item> result)
	{
		_GetItemListDone = true;
		
		// An empty list shows the no-items text instead of building rows.
		if(result.Count == 0)
			m_dontHaveText.SetActive(true);
		else
			{
			m_itemSort.SetData(result);
			}
	}
	
	public ErrorDealings GetMainBaseErrorDealing()
	{
		return GetErrorDealing(ServerError);
	}
	
	public bool GetDialogEnd()
	{
		// No dialog at all counts as closed.
		if( _dialog == null ) return true;
		if( _dialog.Result != DialogCommon.Results.None ) return true;
		return false;
	}
}
