/*
 * Shows a child balloon while this object is pressed and hides it two seconds after release,
 * unless a new press has arrived by then. The _baloonID field set in the inspector picks which
 * child is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Pluto.Menu
{
	public class OptionMenuBaloon : MonoBehaviour
	{
		#region variable
		public	int		_baloonID;
		private string	_baloon;	
		GameObject Baloons;
		
		bool ac;
		
		#endregion
		
		#region MonoBehaviour
		void Awake()
		{	
			ac = false;
			// Only IDs 0 and 1 pick a child name; any other value leaves _baloon unset before the
			// Find below.
			switch( _baloonID )
		    {
			case 0:
				_baloon = "Slider_baloon_BGM";
				break;
			case 1:
				_baloon = "Slider_baloon_SE";
				break;
			}
						
			GameObject this_obj = gameObject;
			Baloons = this_obj.transform.Find(_baloon).gameObject;

			Baloons.SetActive(false);
		}

		void OnPress(bool pressed)
		{
			if(pressed){
				Baloons.SetActive(true);
				ac = true;
			}else{
				ac = false;
				// The hide is delayed rather than immediate. The coroutine checks ac only when its
				// wait ends, so a press during the wait keeps the balloon shown.
				StartCoroutine(hideBaloon(2.0f));
			}
		}
		
		IEnumerator hideBaloon (float time)
		{
			yield return new WaitForSeconds(time);			
			if(ac == false){
				Baloons.SetActive(false);
			}
			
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
