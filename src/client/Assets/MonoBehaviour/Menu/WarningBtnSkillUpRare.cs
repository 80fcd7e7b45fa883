/*
 * Handles the rare skill-up warning. Yes closes the dialog, raises PowerUpResultFlag and sets
 * root_id to SKILLUP_DIRECT. No only closes the dialog and removes the input mask. Both lookups in
 * each handler resolve the same SceneMonsterBox component.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class WarningBtnSkillUpRare : MonoBehaviour {
			public void OnYesClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				SceneMonsterBox _monsterBaseData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.WarningDisp(false, "WarningSkillUpRare");
				_monsterBaseData.PowerUpResultFlag = true;
				_monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_DIRECT;
			}

			public void OnNoClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				SceneMonsterBox _monsterBaseData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.WarningDisp(false, "WarningSkillUpRare");
				_monsterBaseData.SetMaskDisp(false);
			}
		}
	}
}
