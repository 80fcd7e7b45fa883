/*
 * The Yes button closes the foreign tutorial warning and opens the details tutorial warning in its
 * place.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;

	public class WarningBtnForegnTutorial : MonoBehaviour {
		public void OnYesClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			sortie.WarningDisp(false, "WarningForeignTutorial");

			sortie.WarningDisp(true, "WarningDetailsTutorial");
		}
	}
}
