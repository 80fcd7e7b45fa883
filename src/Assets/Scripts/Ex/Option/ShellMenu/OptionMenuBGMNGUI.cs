/*
 * Keeps the BGM volume in OptionMenuData and an on-screen number in step with the BGM_Bar slider,
 * copying the slider value every frame. Awake caches the references and Update calls Refresh.
 */
using UnityEngine;


namespace Pluto.Menu
{
	public class OptionMenuBGMNGUI : MonoBehaviour
	{
		#region variable
		OptionMenuData _optionmenuData;
		GameObject _slider;
		UISlider Slider;
		NumberOfSprites OptionValue;
		#endregion
		
		#region MonoBehaviour
		void Awake()
		{	
			_optionmenuData = GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>();
			// This is a scene-wide search by name, so it finds whichever object named BGM_Bar
			// comes first, not necessarily a child of this object.
			_slider = GameObject.Find ("BGM_Bar");
			Slider = _slider.GetComponent("UISlider") as UISlider;
			OptionValue = this.GetComponent<NumberOfSprites>();
		}

		void Refresh()
		{
			_optionmenuData.BGMVolume = Slider.value ;
			// NGUI slider values run from 0 to 1, so a value of 0.457 becomes 45.7 and the cast
			// truncates it to 45 for display.
			float bgmnum = Slider.value * 100;
			int bgmvalue = (int)bgmnum;
			OptionValue.text = bgmvalue.ToString();
		}

		void Start () 
		{
		}

		// Update is called once per frame
		void Update ()
		{	
			Refresh();
		}
		#endregion
	}		
}
