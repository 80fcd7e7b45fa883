using UnityEngine;
using Dalledex.Live;
using Dalledex.Database;
using Dalledex.Web;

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
