/*
 * Buttons for the gem stamina-recovery dialog. Both close the dialog, and Yes then calls
 * SortieData.OnServerUseStaminaGem. The dialog is closed before that call starts, so it is already
 * gone when the request begins.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;

	// スタミナ回復(ジェム)

	public class WarningBtnStaminaGem : MonoBehaviour {
		public void OnYesClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			sortie.WarningDisp(false, "WarningStaminaGem");

			SortieData _sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
			_sortieData.OnServerUseStaminaGem();

		}

		public void OnNoClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
			
			sortie.WarningDisp(false, "WarningStaminaGem");
		}
	}
}
