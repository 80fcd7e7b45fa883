/*
 * One notification toggle of the option menu, picked by _toggleID. At Start it reads its on/off
 * state from OptionMenuData. A swipe or a click flips that state, changes the button sprite, plays
 * the sound, and saves the new value. Toggle 0 (stamina) saves to Director.GameData.StaminaNotify,
 * and toggles 1 to 3 save to PlayerPrefs keys that OptionMenuData reads in Awake.
 */
using UnityEngine;


namespace Pluto.Menu
{
	public class OptionMenuToggleSwitch : MonoBehaviour
	{
		#region variable
		OptionMenuData _optionmenuData;
		[SerializeField] string _seName;			// ボタンをクリックしたときの効果音名前
		bool			_switch;			// トグルのオン、オフを変えるようのbool値
		public int		_toggleID;				// どのトグルかを判別する値
		#endregion
		
		#region MonoBehaviour
		void Awake(){
			_optionmenuData = GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>();
		}

		/// <summary>
		/// A swipe left only turns an off toggle on, and a swipe right only turns an on toggle off.
		/// A swipe in the direction the toggle already points does nothing.
		/// </summary>
		public void OnSwipeLeft(){
			if( _switch == false)
			{
				OnChangeToggle();
			}
		}
		
		public void OnSwipeRight(){
			if( _switch == true)
			{
				OnChangeToggle();
			}
		}
		
		// Use this for initialization
		void Start ()
		{
			// This runs in Start, after OptionMenuData.Awake has loaded the saved flags. An ID
			// outside 0 to 3 leaves _switch false.
			switch( _toggleID )
		    {
			case 0:
				_switch = _optionmenuData.StaminaFlag;
				break;
			case 1:
				_switch = _optionmenuData.NOfferFlag;
				break;
			case 2:
				_switch = _optionmenuData.AOfferFlag;
				break;
			case 3:
				_switch = _optionmenuData.EventFlag;
				break;
			}
		}

		// クリックした時に変更するトグルのスプライトに用いる変数とその関数
		public void OnChangeToggle()
		{
			// This sets only the button's normal sprite. The sprite shown at Start is not set
			// here.
			UISprite toggle = GetComponent<UISprite>();
			if( _switch )
			{
				toggle.GetComponent<UIButton>().normalSprite = "btn_select_off";
				_switch = false;
				ToggleSave();
			}
			else
			{
				toggle.GetComponent<UIButton>().normalSprite = "btn_select_on";
				_switch = true;
				ToggleSave();
			}
		}
		
		// _toggleIDに合わせた値を保存する分岐
		void ToggleSave()
		{
			switch( _toggleID )
			{
			// The stamina choice is not written to PlayerPrefs. It goes to
			// Director.GameData.StaminaNotify, which LocalNotificationCall checks on pause.
			case 0:
				_optionmenuData.StaminaFlag = _switch;
				_optionmenuData.SePlay(_seName);
				Director.GameData.StaminaNotify = _switch;
				GameHelper.Log ("スタミナ回復" + _switch);
				break;
			case 1:
				_optionmenuData.NOfferFlag = _switch;
				_optionmenuData.SePlay(_seName);
				int noffer = _switch ? 1 : 0;
				// These keys are stored as 1 for on and 0 for off, matching how
				// OptionMenuData.Awake reads them back.
				PlayerPrefs.SetInt("noffer",noffer);
				GameHelper.Log ("救済依頼(通常)" + _switch);
				break;
			case 2:
				_optionmenuData.AOfferFlag = _switch;
				_optionmenuData.SePlay(_seName);
				int aoffer = _switch ? 1 : 0;
				PlayerPrefs.SetInt("aoffer",aoffer);
				GameHelper.Log ("救済依頼(覚醒)" + _switch);
				break;
			case 3:
				_optionmenuData.EventFlag = _switch;
				_optionmenuData.SePlay(_seName);
				int eventInfo = _switch ? 1 : 0;
				PlayerPrefs.SetInt("event",eventInfo);
				GameHelper.Log ("イベント情報" + _switch);
				break;
			}
		}
		
		// Update is called once per frame
		void Update ()
		{	
		}
		#endregion
	}		
}
