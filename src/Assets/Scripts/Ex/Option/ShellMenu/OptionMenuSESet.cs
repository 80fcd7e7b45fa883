using UnityEngine;


namespace Pluto.Menu
{
	public class OptionMenuSESet : MonoBehaviour
	{
		#region variable
		GameObject _slider;
		UISlider Slider;
		#endregion
		
		#region MonoBehaviour
		void Awake()
		{	
			_slider = GameObject.Find ("SE_Bar");
			Slider = _slider.GetComponent("UISlider") as UISlider;
		}

		public void SetData()
		{
			Director.GameData.SEVolume = Slider.value;
		}

		// Use this for initialization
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
