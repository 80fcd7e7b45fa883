/*
 * Handles a click that returns from the evolution result to base selection. It sets the root and
 * sort mode, clears the selection, and raises the flags that make the base-selection grid rebuild.
 * It then re-sorts, destroys any detail view and plays the decide sound.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class EvolveResultOnClick : MonoBehaviour
	{
		private string _seButtonDecide = "se_button_decide";

		private void OnClick()
		{
			// モンスターのデータ取得用
			SceneMonsterBox monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			
			monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_BASESEL;
			
			monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.EvolveBase;
			monsterData.SelectMonster = null;
			monsterData.SortUpdateFlag = true;
			
			monsterData.PartyMemberUpdateFlag = true;
			monsterData.MonsterBaseIconResetFlag = true;
			
            monsterData.SortMonsters();
			
			if ( monsterData.DetaileMonsterObj != null )
			{
				Object.DestroyImmediate( monsterData.DetaileMonsterObj, true );
				monsterData.DetaileMonsterObj = null;
			}
			
			Director.SoundManager.Play( _seButtonDecide, 1.0f, 1.0f );
		}
	}
}
