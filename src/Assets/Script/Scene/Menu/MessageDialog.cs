using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッセージボックスのデータ処理(SceneMessageBox)
/// </summary>
public class MessageDialog : MonoBehaviour
{
	private enum STATE
	{
		In,
		Main,
		Out
	};

	private enum SUBSTATE
	{
		Start,
		Main,
		End
	};

	private enum BBSTATE
	{
		None = 0,
		SetDefault,
		SetMaster,
		SetMasterMain,
		MasterEnd,
	};

	private BBSTATE	_bbState = BBSTATE.None;
	private bool	_isBBCodeNow = false;
	
	private const int OVER_FREAME_COUNT = 9;
	private const float MESSAGE_MAX_WIDTH = 580f;
	private const string NEXT_LINE_CODE = "\n";
	private const string DEFAULT_BB_S = "[432000]";
	private const string DEFAULT_BB_E = "[-]";

	private const string MASTER_BB_START = "[";
	private const string MASTER_BB_SETEND= "]";
	private const string MASTER_BB_END   = "-]";

	private const string BBCODE_START = "[";
	private const string BBCODE_END   = "]";

	private string _bbMaster = string.Empty;

	private int _lineCount = 0;
	[SerializeField]
	private GameObject _dialogFrame = null;

	public UILabel label_title;
	public UILabel label_datenum;
	public UILabel label_datetext;
	public UILabel label_sentence;

	public GameObject prefab_message;
	public GameObject prefab_line;
	public GameObject messageScrolView;
	public GameObject messageGrid;

	private STATE _state;
	private SUBSTATE _subState;

	void Update()
	{
		switch (_state)
		{
			case STATE.In:
				switch (_subState)
				{
					case SUBSTATE.Start:
						TweenScale scaleIn = TweenScale.Begin(_dialogFrame, 0.2f, Vector3.one);
						scaleIn.from = Vector3.zero;
						scaleIn.method = UITweener.Method.EaseIn;
						EventDelegate.Set(scaleIn.onFinished, WindowScaleInEnd);
						_subState = SUBSTATE.Main;
						break;
					case SUBSTATE.Main:
						messageGrid.transform.GetComponent<UIGrid>().Reposition();
						messageScrolView.transform.GetComponent<UIScrollView>().ResetPosition();
						break;
					case SUBSTATE.End:
						messageGrid.transform.GetComponent<UIGrid>().Reposition();
						messageScrolView.transform.GetComponent<UIScrollView>().ResetPosition();
						if (_lineCount > OVER_FREAME_COUNT)
						{
							messageScrolView.transform.GetComponent<UIScrollView>().enabled = true;						
						}
						else
						{
							messageScrolView.transform.GetComponent<UIScrollView>().enabled = false;										
						}

						_state = STATE.Main;
						break;
				}
				break;
			case STATE.Main:
				break;
			case STATE.Out:
				switch (_subState)
				{
					case SUBSTATE.Start:
						TweenScale scaleOut = TweenScale.Begin(_dialogFrame, 0.2f, Vector3.zero);
						scaleOut.from = Vector3.one;
						scaleOut.method = UITweener.Method.EaseOut;
						EventDelegate.Set(scaleOut.onFinished, WindowScaleOutEnd);
						_subState = SUBSTATE.Main;
						break;
					case SUBSTATE.Main:
						messageGrid.transform.GetComponent<UIGrid>().Reposition();
						messageScrolView.transform.GetComponent<UIScrollView>().ResetPosition();
						break;
				}
				break;
		}
	}

	private void WindowScaleInEnd()
	{
		_subState = SUBSTATE.End;
	}

	private void WindowScaleOutEnd()
	{
		gameObject.SetActive(false);
	}

	public void SetData( Pluto.Model.MessageBox _mbox )
	{
		gameObject.SetActive(true);
		_dialogFrame.transform.localScale = Vector3.zero;

		label_title.text = _mbox.Name;
		SetSpan( _mbox.Date, label_datenum, label_datetext );
		SetSentence( _mbox.Message );

		_state = STATE.In;
		_subState = SUBSTATE.Start;
	}

	public void SetSentence( string _message )
	{
		List<string> sentence = new List<string>();		
		
		
		label_sentence.text = string.Empty;		
		
		_isBBCodeNow = false;		
		_bbState     = BBSTATE.None;		
		
		foreach (char ch in _message)
		{
			if( ch == BBCODE_START[0] ) 
			{
				_isBBCodeNow = true;	
			}
			
			if (label_sentence.drawingDimensions.z > MESSAGE_MAX_WIDTH)
			{
				if ((_isBBCodeNow == false))
				{
					sentence.Add(label_sentence.text);
					label_sentence.text = string.Empty;

					if (_bbState == BBSTATE.SetMasterMain)
					{
						label_sentence.text += _bbMaster;
					}
					else
					{
						_bbState = BBSTATE.None;
					}
				}
			}
			else if (ch == NEXT_LINE_CODE[0])
			{
				sentence.Add(label_sentence.text);
				label_sentence.text = string.Empty;
				_bbState = BBSTATE.None;
				continue;
			}

			if( ch == BBCODE_END[0] )
			{
				_isBBCodeNow = false;
			}

			if( _bbState == BBSTATE.None )
			{
				if( ch == BBCODE_START[0] )
				{
					_bbState = BBSTATE.SetMaster;
					_bbMaster = string.Empty + ch;
				}
				else
				{
					label_sentence.text += DEFAULT_BB_S;
					_bbState = BBSTATE.SetDefault;
				}
			}
			else if( _bbState == BBSTATE.SetDefault )
			{
				if( ch == BBCODE_START[0] )
				{
					label_sentence.text += DEFAULT_BB_E;
					_bbState = BBSTATE.SetMaster;
					_bbMaster = string.Empty + ch;
				}
			}
			else if( _bbState == BBSTATE.SetMaster )
			{
				_bbMaster += ch;
				if( ch == MASTER_BB_SETEND[0] )
				{
					_bbState = BBSTATE.SetMasterMain;
				}				
			}
			else if( _bbState == BBSTATE.SetMasterMain )
			{
				if( ch == MASTER_BB_END[0] ) 
				{
					_bbState = BBSTATE.MasterEnd;
				}
			}
			else if( _bbState == BBSTATE.MasterEnd )
			{
				if( ch == MASTER_BB_END[1] )
				{
					_bbState = BBSTATE.None;
					_bbMaster = string.Empty;
				}
			}						   		
			
			label_sentence.text += ch;
		}

		if (label_sentence.text.Equals(string.Empty) == false)
		{
			sentence.Add(label_sentence.text);
		}
		
		_lineCount = sentence.Count;
		for (int i = 0; i < sentence.Count;i++ )
		{			
			GameObject obj = Instantiate(prefab_message) as GameObject;
			obj.transform.parent = messageGrid.transform;
			obj.name = obj.name + i;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition += Vector3.left * 315f;
			obj.transform.FindChild("Message").GetComponent<UILabel>().text = sentence[i];

		}

		int LineCount = OVER_FREAME_COUNT - (sentence.Count - 1);
		if (LineCount <= 0)
		{
			LineCount = 0;
		}
		LineCount++;

		for (int j = 0; j < LineCount; j++)
		{
			GameObject objBlank = Instantiate(prefab_line) as GameObject;
			objBlank.transform.parent = messageGrid.transform;
			objBlank.name = objBlank.name + j;
			objBlank.transform.localScale = Vector3.one;
			objBlank.transform.localPosition += Vector3.left * 315f;			
		}

		messageGrid.transform.GetComponent<UIGrid>().Reposition();
		messageScrolView.transform.GetComponent<UIScrollView>().ResetPosition();
	}

	public bool SetSpan(string _getdate, UILabel _num, UILabel _text)
	{
		DateTime dtNow = NxDateTime.TaipeiNow();

		DateTime dtLine = DateTime.Parse(_getdate);

		TimeSpan ts = dtNow - dtLine;

		if (ts.Days > 0)
		{
			_num.text = ts.Days.ToString();
			_text.text = Localized.Text("ME_04");
		}
		else if (ts.Hours > 0)
		{
			_num.text = ts.Hours.ToString();
			_text.text = Localized.Text("FR_41");
		}
		else
		{
			_num.text = ts.Minutes.ToString();
			_text.text = Localized.Text("FR_42");
		}
		return true;

	}

	public void EndDialog()
	{		
		_state = STATE.Out;
		_subState = SUBSTATE.Start;
	}
}
