/*
 * Closes the gatsha tutorial warning on Yes and, when the scene has a tutorial arrow, shows it
 * again.
 */
using UnityEngine;
using Pluto.Gatsha;

namespace Dalledex
{
	namespace Gatsha
	{
		public class WarningBtnGatshaTutorial : MonoBehaviour
		{
			public void OnYesClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				gatsha.WarningDisp(false, "WarningGatshaTutorial");
				if(gatsha.TutorialArrowObj != null){
					gatsha.TutorialArrowObj.SetActive(true);
				}
			}
		}
	}
}
