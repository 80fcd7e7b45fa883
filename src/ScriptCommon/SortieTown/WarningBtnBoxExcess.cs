/*
 * Buttons for the box-full warning raised by SortieEnterBtn. Both close the warning and show the
 * mask; Yes then moves to the "Gatsha" scene with the GemShop menu requested, and No moves to the
 * "MonsterBox" scene.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;

	public class WarningBtnBoxExcess : MonoBehaviour {
		public void OnYesClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			SortieData _sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();

			sortie.WarningDisp(false, "WarningBoxExcess");

			// The transition info is stored before NextScene, so it is already in place when the
			// Gatsha scene loads.
			Director.GameData.SetTransitionInfo(GameData.MenuTypes.GemShop, GameData.GatshaTypes.None);

			_sortieData.SetMaskDisp(true);
			sortie.NextScene("Gatsha");
		}

		public void OnNoClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			SortieData _sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();

			sortie.WarningDisp(false, "WarningBoxExcess");
			_sortieData.SetMaskDisp(true);

			sortie.NextScene("MonsterBox");
		}
	}
}
