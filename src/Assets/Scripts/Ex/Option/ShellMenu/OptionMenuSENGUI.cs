/*
 * The SE version of the BGM slider link. Every frame it copies the SE_Bar slider value into
 * OptionMenuData.SEVolume and shows it as a whole number from 0 to 100.
 */
using UnityEngine;


namespace Pluto.Menu
{
	/// <summary>
	/// SEVolumeスライダーとOptionMenuDataのSEVolumeと連結
	/// </summary>
	public class OptionMenuSENGUI : MonoBehaviour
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
			// This searches the whole scene by name, so only one object should be named SE_Bar.
			_slider = GameObject.Find ("SE_Bar");
			Slider = _slider.GetComponent("UISlider") as UISlider;
			OptionValue = this.GetComponent<NumberOfSprites>();
		}

		void Refresh()
		{
			_optionmenuData.SEVolume = Slider.value ;
			// With a slider value of 0.999 this gives 99.9, which is truncated to 99. Only a value
			// of exactly 1 shows 100.
			float senum = Slider.value * 100;
			int sevalue = (int)senum;
			OptionValue.text = sevalue.ToString();
		}
		// Use this for initialization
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
