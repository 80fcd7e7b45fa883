using System;
using UnityEngine;

/// <summary>
/// メッセージボックスのデータ処理(SceneMessageBox)
/// </summary>
public class MessageData : MonoBehaviour
{
	private enum BBSTATE
	{
		None = 0,
		SetDefault,
		SetMaster,
		SetMasterMain,
		MasterEnd,
	};

	private BBSTATE _bbState = BBSTATE.None;
	private bool	_isBBCodeNow = false;
	
	private const float MASSAGE_MAX_WIDTH1 = 490.0f;
	private const float MASSAGE_MAX_WIDTH2 = 460.0f;
	private const string NEXT_LINE_CODE = "\n";

	private const string BBCODE_START = "[";
	private const string BBCODE_END   = "]";

	private const string MASTER_BB_START = "[";
	private const string MASTER_BB_SETEND= "]";
	private const string MASTER_BB_END   = "-]";

	private string _bbMaster = string.Empty;

	public UISprite icon_name;
	
	public UISprite icon_leter;
	public UILabel label_name;
	public UILabel label_datenum;
	public UILabel label_datetext;
	public UILabel[] label_description;
	private MessageBoxMain _messageBoxMain;
	private int m_messageID;

	void Awake()
	{
	}

	void Update ()
	{
	}

	void OnClick()
	{
		_messageBoxMain.OnClickMessageData( m_messageID );
	}

	public void SetData( MessageBoxMain _box , Pluto.Model.MessageBox _data )
	{
		_messageBoxMain = _box;

		SetMessage( _data.Message );
		SetSpan( _data.Date, label_datenum, label_datetext );
		label_name.text = _data.Name;
		SetIsOpenIcon( _data.IsOpen );

		//アイコン設定
		GameObject atlasObj = GameHelper.GetItemIconAtlas(_data.IconModel);
		if (atlasObj != null)
		{
			icon_name.atlas = atlasObj.GetComponent<UIAtlas>();
			string		spriteName = GameHelper.GenerateItemIconName(_data.IconModel, true);
			if (spriteName != null)
			{
				icon_name.spriteName = spriteName;
			}
		}

		m_messageID = int.Parse(_data.MessageId);
	}

	public int GetPresentID()
	{
		return m_messageID;
	}

	public void SetIsOpenIcon( bool _flag )
	{
		if( _flag )
			icon_leter.spriteName = "icon_message_read";
		else
			icon_leter.spriteName = "icon_message_unread";
	}

	private void SetMessage( string _message )
	{
		label_description[ 0 ].text = string.Empty ;
		label_description[ 1 ].text = string.Empty;

		int num = 0;

		_isBBCodeNow = false;
		_bbState     = BBSTATE.None;

		foreach( char ch in _message )
		{
			if( ch == BBCODE_START[0] ) 
			{
				_isBBCodeNow = true;	
			}

			if( num == 0 )
			{
				if (label_description[num].drawingDimensions.z > MASSAGE_MAX_WIDTH1 && !_isBBCodeNow)
				{
					num = 1;

					if (_bbState == BBSTATE.SetMasterMain)
					{
						label_description[ num ].text += _bbMaster;	
					}
					else
					{
						_bbState = BBSTATE.None;
					}
				}
				
				if( ch == NEXT_LINE_CODE[0] )
				{
					num = 1;
					_isBBCodeNow = false;
				}
			}
			else if( num == 1 )
			{
				if( label_description[ num ].drawingDimensions.z > MASSAGE_MAX_WIDTH2 && !_isBBCodeNow )
				{
					label_description[ num ].text += "...";
					break;
				}
				if (ch == NEXT_LINE_CODE[0])
				{
					label_description[num].text += "...";																			
					break;
				}
			}

			if( _bbState == BBSTATE.None )
			{
				if( ch == BBCODE_START[0] )
				{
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

			if( ch != NEXT_LINE_CODE[0] )
			{
				label_description[ num ].text += ch;
			}

			if( ch == BBCODE_END[0] )
			{
				_isBBCodeNow = false;
			}
		}
	}

	public bool SetSpan( string _getdate, UILabel _num, UILabel _text )
	{
		DateTime dtNow = NxDateTime.TaipeiNow();
		
		DateTime dtLine = DateTime.Parse( _getdate );
		
		TimeSpan ts = dtNow - dtLine;
		
		if( ts.Days > 0 )
		{	
			_num.text = ts.Days.ToString();
			_text.text = Localized.Text( "ME_04" );
		}
		else if( ts.Hours > 0 )
		{
			_num.text = ts.Hours.ToString();
			_text.text = Localized.Text( "FR_41" );
		}
		else
		{
			_num.text = ts.Minutes.ToString();
			_text.text = Localized.Text( "FR_42" );
		}
		return true;
	}
}
