/*
 * Fills skill-up material slots with recommended monsters when the recommend button is tapped.
 * Taps are ignored during the tutorial or while an earlier tap is still pending. The choice runs
 * after the click scale tween finishes, and _btnOn guards both the tap and the tween callback, so
 * one tap fills at most once. Each pass of the outer loop scans every monster in
 * Director.GameData.Monsters and adds at most one to SelectMonsters. If no pass adds anything, a
 * recommendation warning is shown.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class SkillUpRecSelect : MonoBehaviour {
			private SceneMonsterBox _monsterData;
			[SerializeField] private string _seName;
			private bool _btnOn;

			void Start () {
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
			
			public void OnRecommned() {
				if(_monsterData.TutorialFlag) { return; }
				if(_btnOn == true) {
					return;
				}
				
				TweenScale tween = _monsterData.SetBtnClickAnime(gameObject, true);
				// EventDelegate.Add keeps any earlier handlers on the tween. The _btnOn check at
				// the top of the callback makes every call after the first return at once.
				EventDelegate.Add(tween.onFinished, OnRecommnedEndSkillUp);

				_monsterData.SePlay(_seName);
				
				_btnOn = true;
			}

			private void OnRecommnedEndSkillUp() {
				if(_btnOn == false) { return; }
				_btnOn = false;
				bool onRecommnedCheck = false;
				// When the selection is already at Rules.MaxSkillUpCount, only the mask is removed
				// and no warning appears.
				if(_monsterData.SelectMonsters.Count >= Rules.MaxSkillUpCount) {
					_monsterData.SetMaskDisp(false);
					return;
				}
				
				// Runs from the current selection size up to MaxSkillUpCount minus the base
				// monster's SkillUpCount. For example, a max of 5, a base count of 2 and 1
				// selected gives two passes, each adding one monster. If the base count leaves no
				// room, no pass runs and the warning is shown.
				for(int skillUpCount = _monsterData.SelectMonsters.Count; skillUpCount < (Rules.MaxSkillUpCount - _monsterData.SelectMonster.SkillUpCount); skillUpCount++) {
					GameHelper.Log("Count " + skillUpCount);
					int dataCount = 0;
					bool overlapfFlag = false;
					Pluto.Model.Monster lowestCostMonster = null;
					// Skips the base monster, monsters that already have skill-ups, locked ones,
					// ones rejected by PowerUpUseMonster, and ones already in SelectMonsters.
					foreach(Pluto.Model.Monster addMonster in Director.GameData.Monsters) {
						if(addMonster.Id == _monsterData.SelectMonster.Id) {
							dataCount++;
							continue;
						}
						
						if(addMonster.SkillUpCount > 0) {
							dataCount++;
							continue;
						}
						
						if(addMonster.Locked == true ) {
							dataCount++;
							continue;
						}
						if(_monsterData.PowerUpUseMonster(addMonster.Id) == false) {
							dataCount++;
							continue;
						}
						
						foreach(Pluto.Model.Monster selectOverlap in _monsterData.SelectMonsters) {
							if(addMonster.Id == selectOverlap.Id) {
								overlapfFlag = true;
								break;
							}
						}

						if(overlapfFlag == true) {
							dataCount++;
							overlapfFlag = false;
						} else {
							if(_monsterData.SkillUpMatMonsterCheck(addMonster)) {
								if(lowestCostMonster == null) {
									lowestCostMonster = addMonster;
									dataCount++;
									continue;
								}
								// Among monsters passing SkillUpMatMonsterCheck, the lowest Rarity
								// wins; on equal Rarity the higher Level wins. Full ties keep the
								// earlier monster in list order.
								if(lowestCostMonster.Rarity > addMonster.Rarity) {
									lowestCostMonster = addMonster;
								} else if((lowestCostMonster.Rarity == addMonster.Rarity) &&
								          (lowestCostMonster.Level < addMonster.Level)){
									lowestCostMonster = addMonster;
								}
							}
							
							dataCount++;
						}
					}
					
					if(lowestCostMonster != null) {
						_monsterData.SelectMonsters.Add(lowestCostMonster);
						_monsterData.MonsterMatUpdateFlag = true;
						_monsterData.PowerUpMatSelUpdateFlag = true;
						_monsterData.EnterBtnUpdateFlag = true;
						_monsterData.SkillUpBaseUpdateFlag = _monsterData.IconConfUpdateFlag = true;
						_monsterData.EnterBtnUpdateFlag = true;
						onRecommnedCheck = true;
					}
				}

				if(onRecommnedCheck == false) {
					// This local hides the field but resolves the same SceneMonsterBox component.
					SceneMonsterBox _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
					_monsterData.WarningDisp(true, "WarningRecommend");
				}
				
				_monsterData.SetMaskDisp(false);
			}
			
			/// <summary>
			/// During the tutorial every tap reaction is re-enabled instead of tracking the press.
			/// While a recommendation is pending, press changes are ignored.
			/// </summary>
			public void OnNoTapCheck(bool isPressed) {
				TapReaction tap = GetComponent<TapReaction>();
				if(_monsterData.TutorialFlag) {
					tap.SetAllEnable();
					return;
				}
				if(_btnOn == true) { return; }
				tap.SetPressCheck(isPressed);
			}
			
			public void OnNoGragOutCheck() {
				TapReaction tap = GetComponent<TapReaction>();
				if(_monsterData.TutorialFlag) {
					tap.SetAllEnable();
					return;
				}
				if(_btnOn == true) { return; }
				tap.SetDragOut();
			}
		}
	}
}
