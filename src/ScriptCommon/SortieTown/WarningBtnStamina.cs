/*
 * Buttons for the stamina warning. Both close it; Yes also routes the sortie menu to the Shop
 * state, while No leaves the menu state unchanged.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;

	public class WarningBtnStamina : MonoBehaviour {
		public void OnYesClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			sortie.WarningDisp(false, "WarningStamina");
			sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.Shop;
		}

		public void OnNoClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
			
			sortie.WarningDisp(false, "WarningStamina");
		}
	}
}
