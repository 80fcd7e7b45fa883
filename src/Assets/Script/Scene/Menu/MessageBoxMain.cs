using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net = Pluto.Network;

public class MessageBoxMain : ScenePlutoBase, Pluto.Network.DB.IGetMessageBoxListListener, Pluto.Network.DB.IResetMessageBoxFlag
{
	private enum MODE {
		FadeIn,
		MainLoop,
		FadeOut,
	};

	private enum StateType{
		GET_LIST = 0,
		MAIN_STATE,
		DETAILS,
	}

	public MessageSort m_messageSort;
	public QuestAnimationController m_messageButton;
	public QuestAnimationController m_messageBoxFrame;
	public MessageDialog m_messageDialog;

	public GameObject m_MessageGrid;
	public GameObject m_BackButton;
	private GameObject m_Blackframe;
	private List<Pluto.Model.MessageBox> m_MessageBoxList = new List<Pluto.Model.MessageBox>();
	private StateType m_nowState;

	private bool _GetMessageListDone = false;
	private bool m_messageEnd = false;
	private bool _OpenMessageDone = false;
	private Pluto.Model.MessageBox m_DetailMessage;
	private bool m_toHomeScene = false;

	private System.Action<int> _callback;

	private bool m_resetScrollView = true;
	private bool m_homeFlg = false;
	private System.Action<bool> m_callback;

	protected override void Start()
	{	
		m_resetScrollView = true;
	}

	protected override void Update()
	{
		base.Update();

		if (m_resetScrollView)
		{
			Camera c = GameObject.Find("Camera").GetComponent<Camera>();
			GameObject o = GameObject.Find("MessageScroll").gameObject;
			UIPanel panel = o.GetComponent<UIPanel>();
			Vector4 clip = panel.baseClipRegion;
			Vector3 worldPos = o.transform.localPosition;
			worldPos.y = -(clip.w + clip.y + panel.clipOffset.y);
			Vector3 viewPos = c.WorldToScreenPoint(o.transform.TransformPoint(worldPos));
			if (viewPos.y > 0.0f)
				panel.bottomAnchor.absolute -= (int)Mathf.Ceil(viewPos.y / 2);
			m_resetScrollView = false;
		}
	}

	/// <summary>
	/// メッセージボックス視聴.（ホーム専用）
	/// コールバック：未視聴のメッセージ数（プレゼントボックスの赤丸数値に使用）
	/// </summary>
	public void StartMessageBox( System.Action<int> callback )
	{
		m_messageEnd = false;
		m_toHomeScene = false;
		_callback = callback;

		m_Blackframe = transform.FindChild( "blackframe" ).gameObject;
		m_BackButton.SetActive( false );
		m_Blackframe.SetActive( true );

		gameObject.SetActive( true );

		_stateStack.Clear();
		_stateStack.Push(_StateMessageMain);
		_stateStack.Push(_StateLoadData);

	}

	/// <summary>
	/// メッセージボックス視聴.（ホーム専用）
	/// コールバック：メニューへのフラグ
	/// コールバック２：未視聴のメッセージ数（プレゼントボックスの赤丸数値に使用）
	/// </summary>
	public void StartMessageBox( System.Action<bool> callback, System.Action<int> callback2 )
	{
		m_messageEnd = false;
		m_toHomeScene = false;
		m_callback = callback;
		_callback = callback2;

		m_Blackframe = transform.FindChild( "blackframe" ).gameObject;
		m_BackButton.SetActive( true );
		m_Blackframe.SetActive( false );

		gameObject.SetActive( true );
		
		_stateStack.Clear();
		_stateStack.Push(_StateMessageMain);
		_stateStack.Push(_StateLoadData);

	}

	private StateStack.Result _StateLoadData()
	{
		var ret = StateStack.Result.Yield;
		switch( _stateStack.Phase )
		{
		case 0:
			m_nowState = StateType.GET_LIST; 
			StartCoroutine( MessageLoadCoroutine((r)=>{
				if(r == Net.ErrorCode.Error_None)
				{
					_stateStack.Phase++;
				}
				else
				{
					_stateStack.Phase = 0;
					_stateStack.Push(StateConnectionError);
				}
			}));
			_stateStack.Phase++;
			break;

		case 1: break;
		case 2:
			_stateStack.Pull();
			break;
		}
		return ret;
	}

	private StateStack.Result _StateMessageMain()
	{
		var ret = StateStack.Result.Yield;
		switch( _stateStack.Phase )
		{
		case 0:
		   	m_messageButton._startAnimation = "PresentBtIn";
			m_messageButton._endAnimation = "PresentBtOut";
			m_messageButton._loopAnimation = "PresentBtLoop";
			m_messageButton.StartMainContent();
			m_messageBoxFrame.StartMainContent();
			_stateStack.Phase ++;
			break;

		case 1:
			m_nowState = StateType.MAIN_STATE;
			if (m_messageEnd)
			{
				_stateStack.Phase = 2;
				m_messageButton.EndMainContent();
				m_messageBoxFrame.EndMainContent();
			}
			break;
		case 2:
			if (m_messageButton.TweenMoveFlag == false && m_messageBoxFrame.TweenMoveFlag == false)
			{
				m_messageSort.Endproc();

				int num = 0;
				foreach (Pluto.Model.MessageBox val in m_MessageBoxList)
				{
					if (!val.IsOpen)
					{
						num++;
					}
				}
				_callback( num );
				if(m_callback != null)
					m_callback( m_homeFlg );
				gameObject.SetActive( false );
			}
			break;
		}
		return ret;
	}

	private StateStack.Result _stateDetails()
	{
		var ret = StateStack.Result.Yield;

		switch( _stateStack.Phase )
		{
		case 0:
			m_nowState = StateType.DETAILS;
			StartCoroutine( OpenMessageCoroutine((r)=>{
				if(r == Net.ErrorCode.Error_None)
				{
					_stateStack.Phase++;
				}
				else
				{
					_stateStack.Phase = 0;
					_stateStack.Push(StateConnectionError);
				}
			}));
			_stateStack.Phase++;
			break;

		case 1: break;
		case 2:
			_stateStack.Pull();
			break;
		}
		return ret;
	}

	public void OnClickBack()
	{
		if (m_nowState != StateType.MAIN_STATE || _stateStack.Phase != 1)
		{
			return;
		}

		m_messageEnd = true;
		m_toHomeScene = false;
		m_homeFlg = false;
		Director.SoundManager.Play("SE_button_decide", 1f, 1f);
		return;
	}

	public void OnClickHome()
	{
		if (m_nowState != StateType.MAIN_STATE || _stateStack.Phase != 1)
		{
			return;
		}

		m_messageEnd = true;
		m_toHomeScene = true;
		m_homeFlg = true;
		Director.SoundManager.Play("SE_button_decide", 1f, 1f);
		return;
	}

	public void OnClickMessageData( int _messageID  )
	{
		if (m_nowState != StateType.MAIN_STATE || _stateStack.Phase != 1)
		{
			return;
		}

		foreach (Pluto.Model.MessageBox val in m_MessageBoxList)
		{
			if (int.Parse(val.MessageId) == _messageID )
			{
				m_DetailMessage = val;
			}
		}
		_stateStack.Push(_stateDetails);
		
		Director.SoundManager.Play( "SE_button_decide", 1f,1f );
		return;
	}

	public void OnClickDialogOK()
	{
		foreach (Transform item in m_MessageGrid.transform)
		{
			Destroy(item.gameObject);
		}
		m_messageDialog.EndDialog();
		
		Director.SoundManager.Play("SE_button_decide", 1.0f, 1.0f);
	}

	private IEnumerator MessageLoadCoroutine(System.Action<Net.ErrorCode> callback)
	{
		ClearServerError(true);

		_GetMessageListDone = false;
		Net.RequestHelper.getMessageBoxList(this);
		yield return StartCoroutine (CoroutineTimeOut (() => !_GetMessageListDone));
		callback( ServerError );
	}

	public void onGetMessageBoxList(List<Pluto.Model.MessageBox> result)
	{
		if (result.Count > 1)
		{
			result.Sort((Pluto.Model.MessageBox a, Pluto.Model.MessageBox b) => int.Parse(b.MessageId) - int.Parse(a.MessageId));
		}
		m_messageSort.SetData(result);
		_GetMessageListDone = true;

		m_MessageBoxList.Clear();
		m_MessageBoxList = result;
	}

	private IEnumerator OpenMessageCoroutine(System.Action<Net.ErrorCode> callback)
	{
		ClearServerError(true);

		_OpenMessageDone = false;
		Net.RequestHelper.resetMessageBoxList(this, m_DetailMessage.MessageId );
		yield return StartCoroutine (CoroutineTimeOut (() => !_OpenMessageDone));
		callback( ServerError );
	}

	public void onResetMessageBoxFlag(List<Pluto.Model.MessageBox> result)
	{
		if (result.Count != 0)
		{
			if (result[0].MessageId != m_DetailMessage.MessageId)
			{
				GameHelper.Error("onResetMessageBoxFlag fail");
			}

			m_DetailMessage.IsOpen = result[0].IsOpen;
			m_DetailMessage.IsNew = result[0].IsNew;
			m_messageSort.SetIsOpenFlag(result[0].MessageId, result[0].IsOpen);
		}
		m_messageDialog.SetData(m_DetailMessage);
		_OpenMessageDone = true;
	}
}
