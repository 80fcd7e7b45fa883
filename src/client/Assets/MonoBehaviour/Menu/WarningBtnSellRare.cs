/*
 * Chains the rare-sale warning into the normal sale warning. Yes closes "WarningSellRare", raises
 * RareIconUpdateFlag and opens "WarningSell". No closes the rare dialog only.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class WarningBtnSellRare : MonoBehaviour {
			public void OnYesClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				SceneMonsterBox _monsterBaseData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.WarningDisp(false, "WarningSellRare");
				_monsterBaseData.RareIconUpdateFlag = true;
				_monsterData.WarningDisp(true, "WarningSell");
			}

			public void OnNoClick() {
				SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_monsterData.WarningDisp(false, "WarningSellRare");
			}
		}
	}
}
