/*
 * Yes runs ApplySellMonster before closing "WarningSell"; No only closes the dialog.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class WarningBtnSell : MonoBehaviour {
			public void OnYesClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.ApplySellMonster();
				_monsterData.WarningDisp(false, "WarningSell");
			}

			public void OnNoClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.WarningDisp(false, "WarningSell");
			}
		}
	}
}
