/*
 * The Yes button closes the not-friend warning and routes the sortie menu to a scene change: back
 * to RaidMenu if that was the previous scene, otherwise to QuestMenu.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;

	public class WarningBtnNotFriend : MonoBehaviour {
		public void OnYesClick()
		{
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			sortie.WarningDisp(false, "WarningNotFriend");
			sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.CHANGE_SCENE;
			if(Director.PrevScene == "RaidMenu")
			{
				sortie.ChangeSceneName = "RaidMenu";
			}
			else
			{
				sortie.ChangeSceneName = "QuestMenu";
			}
		}
	}
}
