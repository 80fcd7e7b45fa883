/*
 * Buttons for the stamina item dialog. Both close it, and Yes then calls
 * SortieData.OnServerUseStaminaItem. The dialog is closed first, so it is no longer shown once
 * that call begins.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;

	public class WarningBtnStaminaUse : MonoBehaviour {
		public void OnYesClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			sortie.WarningDisp(false, "WarningStaminaUse");

			SortieData _sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
			_sortieData.OnServerUseStaminaItem();
		}

		public void OnNoClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
			
			sortie.WarningDisp(false, "WarningStaminaUse");
		}
	}
}
