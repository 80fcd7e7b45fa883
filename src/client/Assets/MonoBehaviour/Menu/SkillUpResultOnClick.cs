/*
 * Returns the monster box to skill-up base selection: sets root_id to SKILLUP_BASESEL, clears the
 * base monster and every selection list, zeroes the coin cost, raises the icon, party and sort
 * flags, and re-sorts. Any detail object is destroyed before the decide sound plays.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class SkillUpResultOnClick : MonoBehaviour {
			private string _seButtonDecide = "se_button_decide";

			void OnClick() {
				SceneMonsterBox monsterBox = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				monsterBox.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_BASESEL;
				
				SceneMonsterBox monster = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				monster.SortPlace = SceneMonsterBox.SortPlaceMode.SkillUpBase;
				monster.SelectMonster = null;
				monster.SelectMonsters.Clear();
				monster.SelectNumObj.Clear();
				monster.SelectMonstersDummy.Clear();
				monster.NeedCoinNum = 0;
				monster.MonsterBaseIconResetFlag = true; 
				monster.PartyMemberUpdateFlag = true;
				monster.SortUpdateFlag = true;
				monster.SortMonsters();
				
				if(monster.DetaileMonsterObj != null) {
					GameObject.DestroyImmediate(monster.DetaileMonsterObj, true);
					monster.DetaileMonsterObj = null;
				}
				
				Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);
			}
		}
	}
}
