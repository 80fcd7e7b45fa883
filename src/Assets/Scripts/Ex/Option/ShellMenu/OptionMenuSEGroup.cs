using UnityEngine;


namespace Pluto.Menu
{
	/// <summary>
	/// スライダーの値をオプションメニューから取り出してSEスライダーをセットする
	/// SEVolumeスライダーとOptionMenuDataのSEVolumeと連結
	/// </summary>
	public class OptionMenuSEGroup : MonoBehaviour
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
			GameObject se_bar = this_obj.transform.Find("SE_Bar").gameObject;
			UISlider se_Slider = se_bar.GetComponent ("UISlider") as UISlider;

			se_Slider.value = _optionmenuData.SEVolume;
		}
		
		// Update is called once per frame
		void Update ()
		{	
		}
		#endregion
	}		
}
