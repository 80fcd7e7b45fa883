/*
 * At Start, sets the sprite of the child Toggle_Stamina to on or off to match
 * OptionMenuData.StaminaFlag. It changes only the sprite name, not the stored flag.
 */
using UnityEngine;


namespace Pluto.Menu
{
	/// <summary>
	/// 各GameObject(トグルのスプライト)の値をオプションメニューから取り出し、初期化する
	/// Director.GameData.StaminaNotify(gv.User.cs)とOptionMenuDataのStaminaFlagと連結
	/// </summary>
	public class OptionMenuNotificationGroup : MonoBehaviour
	{
		#region variable
		OptionMenuData _optionmenuData;
		#endregion
		
		#region MonoBehaviour
		// Use this for initialization
		void Start ()
		{
			_optionmenuData = GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>();
			GameObject this_obj = gameObject;
			GameObject sta_toggle = this_obj.transform.Find ("Toggle_Stamina").gameObject;
			bool _switch = _optionmenuData.StaminaFlag;
			UISprite sw_sprite = sta_toggle.GetComponent<UISprite>();
			// The sprite names must match the ones OptionMenuToggleSwitch puts on the button,
			// btn_select_on and btn_select_off.
			if(_switch){
				sw_sprite.spriteName = "btn_select_on";
			}else{
				sw_sprite.spriteName = "btn_select_off";
			}

		}
		
		// Update is called once per frame
		void Update ()
		{	
		}
		#endregion
	}		
}
