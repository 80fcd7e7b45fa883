/*
 * Lets a monster icon be selected or deselected as skill-up material for the chosen monster in the
 * shared SceneMonsterBox. Selecting or deselecting updates the shared material lists, the coin
 * cost, the HP and attack gains and this icon's look. The cost tier comes from the selected
 * monster's SkillUpCount plus how many materials are selected. Each change ends by recomputing the
 * add params and setting the refresh flags on SceneMonsterBox.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto
{
	namespace Menu
	{
		public class SkillUpMatSelSetIcon : MonoBehaviour {
			private SceneMonsterBox _monsterData;
			private MonsterIconData _iconData;
			private Monster _targetMonster;
			/// <summary>
			/// -1 means not selected; otherwise this icon's 1-based place in SelectMonsters when it
			/// was added.
			/// </summary>
			private int _targetListId = -1;
			/// <summary>
			/// Sound name passed to SePlay after every click that gets past the first two checks.
			/// </summary>
			[SerializeField] private string _seName = string.Empty;

			public SceneMonsterBox MonsterData {
				set { _monsterData = value; }
			}

			public Monster TargetMonster {
				get {return _targetMonster;}
				set {_targetMonster = value;}
			}

			public int TargetListId {
				get {return _targetListId;}
				set {_targetListId = value;}
			}
			
			void Start ()
			{
				// Uses the MonsterData setter if it ran before Start; otherwise finds the
				// "MonsterBox" object. MonsterIconData is read from this same GameObject.
				if(_monsterData == null) {
					_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				}
				
				if(_iconData == null) {
					_iconData = GetComponent<MonsterIconData>();
				}
			}
			
			public void OnClickIcon() {
				// Clicks are ignored when PowerUpUseMonster rejects this monster's id or the
				// monster is locked.
				if(_monsterData.PowerUpUseMonster(_iconData.BaseMonster.Id) == false) {
					return;
				}
				
				if(_iconData.BaseMonster.Locked == true) {
					return;
				}
				
				// Adds only while unselected and under the cap. For example, a cap of 5 with
				// SkillUpCount 2 allows 3 materials.
				if((_targetListId == -1) && (_monsterData.SelectMonsters.Count < (Rules.MaxSkillUpCount - _monsterData.SelectMonster.SkillUpCount))) {
					_targetMonster = _iconData.BaseMonster;
					_monsterData.SelectMonsters.Add(_targetMonster);
					_monsterData.SelectNumObj.Add(gameObject);
					
					// The tier uses the count after the add. For example, SkillUpCount 1 plus a
					// second material gives 3, so SkillUpCoin3 is charged.
					if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 1) {
						_monsterData.NeedCoinNum += _monsterData.SelectMonster.SkillUpCoin1;
					} else if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 2) {
						_monsterData.NeedCoinNum += _monsterData.SelectMonster.SkillUpCoin2;
					} else if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 3) {
						_monsterData.NeedCoinNum += _monsterData.SelectMonster.SkillUpCoin3;
					} else {
						_monsterData.NeedCoinNum += _monsterData.SelectMonster.SkillUpCoin4;
					}

					_monsterData.GetHpAdd += _monsterData.GetMonsterSkillUpHpAddMax(_targetMonster);
					_monsterData.GetAtkAdd += _monsterData.GetMonsterSkillUpHpAddMax(_targetMonster);

					// Stores the new count as this icon's 1-based position.
					_targetListId = _monsterData.SelectMonsters.Count;
					_monsterData.MonsterMatUpdateFlag = true;
					_iconData.GoSelectBG.SetActive(true);
					_iconData.GoSelectNo.SetActive(true);
					UISprite sprite = _iconData.GoSelectNo.GetComponent<UISprite>();
					UIWidget widget = sprite.GetComponent<UIWidget>();
					// The badge sprite shows the selection order, for example "icon_select_2".
					sprite.spriteName = "icon_select_" + _monsterData.SelectMonsters.Count;
					
					if(widget != null) {
						UISpriteData us = sprite.atlas.GetSprite(sprite.spriteName);
						// Scales the badge to 80% of the atlas sprite. For example, 50x40 becomes
						// 40x32.
						widget.width = (int)(us.width * 0.8f);
						widget.height = (int)(us.height * 0.8f);
					}

					TweenColor tween = GetComponent<TweenColor>();
					UIButtonColor buttonColor = GetComponent<UIButtonColor>();
					// Every button state and both tween ends get the same grey, so hover and press
					// keep the icon dimmed.
					buttonColor.defaultColor = buttonColor.hover = buttonColor.pressed = tween.to = tween.from = new Color (0.3f, 0.3f, 0.3f);
					sprite = GetComponent<UISprite>();
					widget = sprite.GetComponent<UIWidget>();
					widget.color = new Color(0.3f, 0.3f,0.3f);
				} else {
					// Also reached when an unselected icon hits the cap; then nothing changes
					// here.
					if(_targetListId != -1) {
						// Runs before Remove, so it subtracts the tier of the highest current
						// slot, not this icon's slot. The total stays a sum of tiers 1..n.
						if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 1) {
							_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin1;
						} else if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 2) {
							_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin2;
						} else if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 3) {
							_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin3;
						} else {
							_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin4;
						}
						
						_monsterData.GetHpAdd -= _monsterData.GetMonsterSkillUpHpAddMax(_targetMonster);
						_monsterData.GetAtkAdd -= _monsterData.GetMonsterSkillUpHpAddMax(_targetMonster);

						MonsterBoxCommon common = _monsterData.GetComponent<MonsterBoxCommon>();
						common.MonsterIconSetDefault(gameObject);
						_monsterData.SelectMonsters.Remove(_targetMonster);
						_monsterData.SelectNumObj.Remove(gameObject);
						// Passes the position this icon gave up.
						_monsterData.SkillUpSelectNumObjSort(_targetListId);
						_targetListId = -1;
						_monsterData.MonsterMatUpdateFlag = true;
					}
				}

				// Runs on every click that gets past the first checks, even if nothing was added
				// or removed.
				_monsterData.SetMonsterHpAddParam(_monsterData.SelectMonster);
				_monsterData.SetMonsterAtkAddParam(_monsterData.SelectMonster);
				_monsterData.PowerUpMatUpdateFlag = true;

				_monsterData.SePlay(_seName);
			}
			
			/// <summary>
			/// Does the same deselection as OnClickIcon but plays no sound. It does nothing for an
			/// icon that is not selected.
			/// </summary>
			public void ResetIcon() {
				if(_targetListId == -1) {
					return;
				}
				
				if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 1) {
					_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin1;
				} else if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 2) {
					_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin2;
				} else if((_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count) == 3) {
					_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin3;
				} else {
					_monsterData.NeedCoinNum -= _monsterData.SelectMonster.SkillUpCoin4;
				}
				
				_monsterData.GetHpAdd -= _monsterData.GetMonsterSkillUpHpAddMax(_targetMonster);
				_monsterData.GetAtkAdd -= _monsterData.GetMonsterSkillUpHpAddMax(_targetMonster);

				MonsterBoxCommon common = _monsterData.GetComponent<MonsterBoxCommon>();
				common.MonsterIconSetDefault(gameObject);
				_monsterData.SelectMonsters.Remove(_targetMonster);
				_monsterData.SelectNumObj.Remove(gameObject);
				_monsterData.SkillUpSelectNumObjSort(_targetListId);
				_targetListId = -1;
				_monsterData.MonsterMatUpdateFlag = true;
				// When the event check passes, the stepwise total is replaced by a full recount
				// over the remaining materials.
				if(_monsterData.MonsterEventOpenCheck(_monsterData.EventInfoMixCostSkillUp)) {
					// Object2 is parsed and divided by 10000 to give the multiplier applied to the
					// raw cost.
					double costMag = float.Parse(_monsterData.EventInfoMixCostSkillUp.Object2) / 10000;
					long rawCoin = 0;
					for(int i = 1; i <= _monsterData.SelectMonsters.Count; i++) {
						// Slot i is charged at tier SkillUpCount + i, the same tiering used when
						// adding.
						long n = _monsterData.SelectMonster.SkillUpCount + i;
						if(n == 1) {
							rawCoin += _monsterData.SelectMonster.SkillUpCoin1;
						} else if(n == 2) {
							rawCoin += _monsterData.SelectMonster.SkillUpCoin2;
						} else if(n == 3) {
							rawCoin += _monsterData.SelectMonster.SkillUpCoin3;
						} else {
							rawCoin += _monsterData.SelectMonster.SkillUpCoin4;
						}
					}
					// Rounds up. For example, a raw 101 with a multiplier of 0.5 gives 50.5, which
					// becomes 51.
					_monsterData.NeedCoinNum = (long)System.Math.Ceiling(rawCoin * costMag);
				}
				_monsterData.SetMonsterHpAddParam(_monsterData.SelectMonster);
				_monsterData.SetMonsterAtkAddParam(_monsterData.SelectMonster);
				_monsterData.PowerUpMatUpdateFlag = true;
			}
		}
	}
}
