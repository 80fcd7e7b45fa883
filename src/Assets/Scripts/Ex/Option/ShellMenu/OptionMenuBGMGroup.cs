/*
 * Copies the BGM volume held by the scene's OptionMenuData into the child BGM_Bar slider once at
 * Start, so the slider opens at that value.
 */
using UnityEngine;


namespace Pluto.Menu
{
	/// <summary>
	/// スライダーの値をオプションメニューから取り出してBGMスライダーをセットする
	/// </summary>
	public class OptionMenuBGMGroup : MonoBehaviour
	{
		#region variable
		OptionMenuData _optionmenuData;
		#endregion
		
		#region MonoBehaviour
		// Use this for initialization
		void Start ()
		{
			// The object is looked up by name, so the scene must hold an object named
			// OptionMenuData carrying this component.
			_optionmenuData = GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>();
			
			GameObject this_obj = gameObject;
			GameObject bgm_bar = this_obj.transform.Find ("BGM_Bar").gameObject;
			UISlider bgm_Slider = bgm_bar.GetComponent ("UISlider") as UISlider;

			bgm_Slider.value = _optionmenuData.BGMVolume;
		}
		
		// Update is called once per frame
		void Update ()
		{	
		}
		#endregion
	}		
}
