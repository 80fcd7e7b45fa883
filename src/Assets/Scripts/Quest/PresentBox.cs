/*
 * Runs the present box popup as a stack of frame-driven states. StartPresentBox arms the stack so
 * the gift list is fetched first, after which the main state plays the intro animations and
 * accepts clicks. Each claim button fills m_ReseiveList and pushes the receive state, which sends
 * the request and then pushes the list load again to refresh. Server replies arrive through the
 * listener callbacks, which set the done flags that the waiting coroutines poll. m_nowState
 * together with the stack phase decides whether clicks are accepted.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Pluto.Network;

public class PresentBox : ScenePlutoBase, ReceiveGiftListener.IEventListener, Pluto.Network.DB.IGetGiftListListener
{
    #region Define

    //モードの変数
    private enum MODE
    {
        FadeIn,   //開始
        MainLoop, //ループ
        FadeOut,  //終了
    }

    //モードの変数
    private enum StateType
    {
        GET_LIST,
        MAIN_STATE,
        RECIEVE_ALL_MONSTER,
        RECIEVE_ALL_PRESENT,
        RECIEVE_ONE_PRESENT,
    }

    #endregion

    #region Variable

    public PresentSort m_presentSort;
    public QuestAnimationController m_presentButton;
    public QuestAnimationController m_presentBoxFrame;
    public PresentDialog m_presentDialog;
    public GameObject m_getAllPresentBt;
    public GameObject m_getNoMonsterBt;
    public NewMonsterMenu m_newMonsterMenu;
  
    //サーバー通信時にフラグを切り替える
    private StateType m_nowState;

    //受信したプレゼント一覧
    private List<Pluto.Model.Gift> m_PresentList = new List<Pluto.Model.Gift>();
    //受け取る品物のリスト
    private List<long> m_ReseiveList = new List<long>();


    //サーバー通信終了用フラグ------------
    bool _GetGiftListDone;
    public UIPanel m_scrollPanel;
    public Camera m_camera;
    /// <summary>
    /// True only until the first Update, so the scroll adjustment runs a single time.
    /// </summary>
    bool m_resetScrollView = true;
    bool _ReceiveGiftDone;
    /// <summary>
    /// Cleared in StartPresentBox so the first list response of each opening fills the sort view;
    /// later refreshes only replace m_PresentList.
    /// </summary>
    bool m_firstFlg;
    //フェードが終われば遷移可能な処理
    bool m_presentEnd;

    //コールバック関数
    private System.Action<int> _callback;

    //操作音関係
    private string _seButtonCancel = "se_button_cancel";
    private string _seButtonSelect = "se_button_select";

    public string[] SoundString
    {
        get { return m_newMonsterMenu.SoundString; }
    }

    #endregion

    protected override void Start() { }
 	  
    /// <summary>
    /// Works out where the top of the scroll panel's clip area lands on screen and, if that is
    /// above zero, moves the bottom anchor down by half of it, rounded up. Example: a screen y of
    /// 31 gives Ceil(15.5) = 16, so the bottom anchor's absolute value drops by 16.
    /// </summary>
    protected override void Update()
    {
        if (m_resetScrollView)
        {
            //初期スクロール調整（ローカル算出）
            var clipRegion = m_scrollPanel.baseClipRegion;
            var screenPos = m_scrollPanel.transform.localPosition;
            screenPos.y = -(clipRegion.w + clipRegion.y + m_scrollPanel.clipOffset.y);
            //カメラと画面座標を作る
            var clipoffset = m_camera.WorldToScreenPoint(m_scrollPanel.transform.TransformPoint(screenPos));
            if (clipoffset.y > 0f)
            {
                m_scrollPanel.bottomAnchor.absolute -= (int)(Mathf.Ceil(clipoffset.y / 2f));
            }
            m_resetScrollView = false;
        }
        base.Update();
    }

    /// <summary>
    /// The stack runs its top entry, so _StateLoadData, pushed last, runs first and pulls itself to
    /// hand over to _StatePresentMain; swapping the two pushes would show the main view before any
    /// list has arrived.
    /// </summary>
    public void StartPresentBox(System.Action<int> callback)
    {
        //値更新
        m_firstFlg = false;
        m_presentEnd = false;

        //GetサーバーからPresentBoxの中身をセット
        _callback = callback;

        gameObject.SetActive(true);
        _stateStack.Clear();
        _stateStack.Push(_StatePresentMain);
        _stateStack.Push(_StateLoadData);
    }

    /// <summary>
    /// ポップアップのボックスサーバー待ち
    /// </summary>
    /// <returns></returns>
    private StateStack.Result _StateLoadData()
    {
        var result = StateStack.Result.Yield;

        // Phase 0 starts the request and moves to 1, which waits; the coroutine callback then sets
        // 2 on success or 10 with a connection error state pushed.
        switch (_stateStack.Phase)
        {
            case 0:
                m_nowState = StateType.GET_LIST;
                StartCoroutine(PresentLoadCoroutine(r =>
                {
                    if (r == ErrorCode.Error_None) _stateStack.Phase++;
                    else { _stateStack.Phase = 10; State.Push(StateConnectionError); }
                }));
                _stateStack.Phase++;
                break;
            case 1:
                break;
            case 2:
                // The no-monster button shows only when the list holds both monster and
                // non-monster gifts; all-monster or no-monster lists hide it, and an empty list
                // hides both claim buttons.
                if (m_PresentList.Count > 0)
                {
                    List<Pluto.Model.Gift> monsterlist = new List<Pluto.Model.Gift>();
                   
                    foreach (Pluto.Model.Gift id in m_PresentList)
                    {
                        if (id.GiftKind == gv.GiftType.Monster)
                        { monsterlist.Add(id); }
                    }
					
                    if (monsterlist.Count <= 0)
                    {
                        m_getNoMonsterBt.SetActive(false);
                    }
                    else if (monsterlist.Count == m_PresentList.Count)
                    {
                        m_getNoMonsterBt.SetActive(false);
                    }
                    else
                    {
                        m_getNoMonsterBt.SetActive(true);
                    }
                }
                else {
                    m_getAllPresentBt.SetActive(false);
                    m_getNoMonsterBt.SetActive(false);
				}
                _stateStack.Pull();
                break;
            case 10:
                // Error handling after the dialog closes: Retry restarts at phase 0, Reboot or any
                // higher dealing moves the phase on, and Warning sets m_presentEnd before pulling
                // so the main state closes the popup.
                if (GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Retry)
                {
                    State.Phase = 0;
                }
                else if (GetDialogEnd() && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Reboot)
                {
                    State.Phase++;
                }
                else if (GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Warning)
                {
                    m_presentEnd = true;
                    State.Pull();
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// ポップアップボックスのメイン処理
    /// </summary>
    /// <returns></returns>
    private StateStack.Result _StatePresentMain()
    {
        var result = StateStack.Result.Yield;

        switch (_stateStack.Phase)
        {
            case 0: 
                // Waits until the sort view reports ActiveChangeFlg. flg is true only when the
                // list mixes monsters with other gifts; all-monster and empty lists both give
                // false.
                if (m_presentSort.ActiveChangeFlg == true)
                {
                    List<Pluto.Model.Gift> monsterlist = new List<Pluto.Model.Gift>();
                    foreach (Pluto.Model.Gift id in m_PresentList)
                    { if (id.GiftKind == gv.GiftType.Monster)monsterlist.Add(id); }

                    bool flg = false;
                    if (monsterlist.Count == m_PresentList.Count)
                    {
                        flg = false;
                    }
                    else if (monsterlist.Count > 0)
                    {
                        flg = true;
                    }
                    SetButtonAnimation(flg);

					m_presentButton.StartMainContent();
					m_presentBoxFrame.StartMainContent();
					_stateStack.Phase++;
				}
				break;
			case 1:
                // Clicks are accepted only in phase 1, once both intro tweens have stopped.
                if (!m_presentButton.TweenMoveFlag && !m_presentBoxFrame.TweenMoveFlag)
				{
                    m_nowState = StateType.MAIN_STATE;
                    if (m_presentEnd == true)
					{
						_stateStack.Phase = 2;
						m_presentButton.EndMainContent();
						m_presentBoxFrame.EndMainContent();
					}
				}
				break;
			case 2:
                // Once the out tweens finish, clears the sort view's data, reports the number of
                // gifts still listed to the caller and hides the popup.
                if (!m_presentButton.TweenMoveFlag && !m_presentBoxFrame.TweenMoveFlag)
				{
                    m_presentSort.DataDeleate();
                    _callback(m_PresentList.Count);
					gameObject.SetActive(false);
				}
				break;

		}
		return result;
    }

    private StateStack.Result _stateOnePresent()
    {
        StateStack.Result result = StateStack.Result.Yield;
        switch (_stateStack.Phase)
        {
            case 0:
                // Leaving MAIN_STATE blocks further clicks until the reload after this request
                // finishes. The loading indicator is hidden in the callback on both success and
                // error.
                m_nowState = StateType.RECIEVE_ONE_PRESENT;
                LoadingActivate(0, true);
                StartCoroutine(OnePresentGetCoroutine(r =>
                {
                    if (r == ErrorCode.Error_None) _stateStack.Phase++;
                    else { _stateStack.Phase = 10; State.Push(StateConnectionError); }
                    LoadingDeactivate();
                }));
                _stateStack.Phase++;
                break;
            case 1:
                break;
            case 2:
                // Replaces the claimed ids with a fresh empty list, then swaps this state for a
                // list reload so button visibility and counts follow the server's new list.
                m_ReseiveList = new List<long>();
                _stateStack.Pull();

                _stateStack.Push(_StateLoadData);
                
                break;
            case 10:
                if (GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Retry)
                {
                    State.Phase = 0;
                }
                else if (GetDialogEnd() && (int)GetMainBaseErrorDealing() >= (int)ErrorDealings.Reboot)
                {
                    State.Phase++;
                }
                else if (GetDialogEnd() && GetMainBaseErrorDealing() == ErrorDealings.Warning)
                {
                    // Unlike the load state, a Warning here only pulls back to the main view
                    // without reloading the list.
                    State.Pull();
                }
                break;
        }
        return result;
    }

    public void OnClickHome()
    {
        if (m_nowState != StateType.MAIN_STATE) return;
        if (_stateStack.Phase != 1) return;

        m_presentEnd = true;
        Director.SoundManager.Play(_seButtonCancel, 1f, 1f);
    }

    //ボタンのアニメーションを設定する
    public void SetButtonAnimation(bool _flg)
    {
        // Builds the In, Loop and Out clip names by appending those suffixes to the entry at index
        // 1.
        string[] animation_string = { "PresentNotMonsterBt", "PresentBt" };
        int now = 1;
        m_presentButton._startAnimation = animation_string[now] + "In";
        m_presentButton._loopAnimation  = animation_string[now] + "Loop";
        m_presentButton._endAnimation = animation_string[now] + "Out";
		
    }

    public void OnClickPresentData(int _presentID)
    {
        if (m_nowState != StateType.MAIN_STATE) return;
        if (_stateStack.Phase != 1) return;

        // Adds every gift whose Id matches; int.Parse throws if an Id is not an integer.
        foreach (Pluto.Model.Gift id in m_PresentList)
        {
            if (int.Parse(id.Id) == _presentID)
            {
                m_ReseiveList.Add(long.Parse(id.Id));
            }
        }
        Director.SoundManager.Play(_seButtonSelect, 1f, 1f);
        _stateStack.Push(_stateOnePresent);
    }

    public void OnClickAllMonster()
    {
        if (m_nowState != StateType.MAIN_STATE) return;
        if (_stateStack.Phase != 1) return;

        if (m_PresentList.Count == 0) return;
        
        // Queues every gift whose kind is not Monster, so monsters stay in the box.
        foreach (Pluto.Model.Gift id in m_PresentList)
        {
            if (id.GiftKind != gv.GiftType.Monster)
            {
                m_ReseiveList.Add(long.Parse(id.Id));
            }
        }

        Director.SoundManager.Play(_seButtonSelect, 1f, 1f);
        _stateStack.Push(_stateOnePresent);
    }

    public void OnClickAllPresent()
    {
        if (m_nowState != StateType.MAIN_STATE) return;
        if (_stateStack.Phase != 1) return;

        if (m_PresentList.Count == 0) return;

        foreach (Pluto.Model.Gift id in m_PresentList)
        {
            m_ReseiveList.Add(long.Parse(id.Id));
        }

        Director.SoundManager.Play(_seButtonSelect, 1f, 1f);
        _stateStack.Push(_stateOnePresent);
    }


    public void OnClickDialogOK()
    {
        m_presentDialog.EndDialog();
        Director.SoundManager.Play(_seButtonSelect, 1f, 1f);
        // Passes an empty action to the new-monster menu along with true.
        m_newMonsterMenu.ApplyAction(() => { }, true);
    }

    #region Database Event Listener

    private IEnumerator PresentLoadCoroutine(System.Action<ErrorCode> callback)
    {
        // Clears any previous error and the done flag before sending, so the wait cannot end early
        // on a stale flag. After the wait ends, ServerError is passed on, and ErrorCode.Error_None
        // counts as success.
        ClearServerError(true);
        _GetGiftListDone = false;
        RequestHelper.getGiftList(this);
        yield return StartCoroutine(CoroutineTimeOut(() => { return !_GetGiftListDone; }));
        callback(ServerError);
    }

    private IEnumerator OnePresentGetCoroutine(System.Action<ErrorCode> callback)
    {
        ClearServerError(true);
        _ReceiveGiftDone = false;
        // Sends whatever ids are in m_ReseiveList at this moment; it is only reset after a
        // successful receive.
        RequestHelper.receiveGift(this, m_ReseiveList);
        yield return StartCoroutine(CoroutineTimeOut(() => { return !_ReceiveGiftDone; }));
        callback(ServerError);
    }

    public void onReceiveGift(ReceiveGiftResponse response)
    {
        _ReceiveGiftDone = true;
        // Feeds the received gifts to the result dialog and marks them as checked in the sort
        // view, which is how rows disabled by their check icon get updated.
        m_presentDialog.SetData(response.GetGift);     
        
        //チェック状態変更
        m_presentSort.CheckItem(response.GetGift);

        foreach (var id in m_PresentList)
        {
            GameHelper.Log("Next Preset " + id);
        }

        m_newMonsterMenu.NewMonster = response.IsFirstMonster;
    }

    public void onReceiveGiftFailed(int errorCode)
    {
        _ReceiveGiftDone = true;
        // The error code is stored so the coroutine's callback reads it and sends the state to
        // phase 10.
        SetServerError((ErrorCode)errorCode);

    }

    public void onGetGiftList(List<Pluto.Model.Gift> result)
    {
        _GetGiftListDone = true;
        if (!m_firstFlg)
        {
            m_presentSort.SetData(result);
            m_firstFlg = true;
        }
        // The all-present button shows whenever the list is not empty.
        m_PresentList = new List<Pluto.Model.Gift>();
        m_PresentList = result;

        if (result.Count == 0)
        {
            m_getAllPresentBt.SetActive(false);
        }
        else
        {
            m_getAllPresentBt.SetActive(true);
        }
       
    }

    #endregion

    public ErrorDealings GetMainBaseErrorDealing()
    {
        return GetErrorDealing(ServerError);
    }

    public bool GetDialogEnd()
    {
        // Counts as ended when there is no dialog or once it has a result other than None, so the
        // error phases step on only after the user answers.
        if (_dialog == null) return true;
        if (_dialog.Result != DialogCommon.Results.None) return true;
        return false;
    }

}
