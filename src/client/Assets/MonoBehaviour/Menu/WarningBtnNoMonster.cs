/*
 * Closes the "WarningNoMonster" dialog on the shared SceneMonsterBox when yes is clicked.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class WarningBtnNoMonster : MonoBehaviour {
			public void OnYesClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.WarningDisp(false, "WarningNoMonster");
			}
		}
	}
}
