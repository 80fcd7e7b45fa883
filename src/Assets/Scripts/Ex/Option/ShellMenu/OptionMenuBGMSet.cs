/*
 * Caches the BGM_Bar slider in Awake; SetData, when called, writes its current value into
 * Director.GameData.BGMVolume.
 */
using UnityEngine;


namespace Pluto.Menu
{
	public class OptionMenuBGMSet : MonoBehaviour
	{
		#region variable
		GameObject _slider;
		UISlider Slider;
		#endregion
		
		#region MonoBehaviour
		void Awake()
		{	
			_slider = GameObject.Find ("BGM_Bar");
			Slider = _slider.GetComponent("UISlider") as UISlider;
		}

		public void SetData()
		{
			// Public and never called here, so the game data changes only when another component
			// calls this method.
			Director.GameData.BGMVolume = Slider.value;
		}

		void Start () 
		{
		}
		
		// Update is called once per frame
		void Update ()
		{	
		}
		#endregion
	}		
}
