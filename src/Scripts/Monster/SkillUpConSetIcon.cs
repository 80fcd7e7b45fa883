/*
 * Keeps a cloned detail panel for the selected skill-up base monster in step with the shared
 * SceneMonsterBox. Start creates the panel under this object. Update redraws it whenever
 * IconConfUpdateFlag is set and SelectMonster is present, then clears that flag. The redraw also
 * sets SkillUpBaseUpdateFlag, so the second block in the same Update shows or hides the skill-up
 * arrow based on how many monsters are in SelectMonsters.
 */
using System;
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
	public class SkillUpConSetIcon : MonoBehaviour
	{
		private SceneMonsterBox _monsterData;

		private GameObject          _skillUpConBaseCloneObj = null;
		[SerializeField]
		GameObject                  _skillUpConBaseObj      = null;

		/// <summary>
		/// Clones the panel prefab as a child and gives the clone the prefab's name. Update finds
		/// all its widgets by child path under this clone.
		/// </summary>
		void Start()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			_skillUpConBaseCloneObj = NGUITools.AddChild(this.gameObject, _skillUpConBaseObj);
			_skillUpConBaseCloneObj.name = _skillUpConBaseObj.name;
		}

		void Update()
		{
			// The flag is cleared first, so the panel is redrawn once each time other code raises
			// it.
			if(_monsterData != null && _monsterData.IconConfUpdateFlag && _monsterData.SelectMonster != null)
			{
				_monsterData.IconConfUpdateFlag = false;
				MonsterBoxCommon sceneMonsterCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
				
				// ベース画像
				GameObject workObj           = _skillUpConBaseCloneObj.transform.FindChild("MonsterBaseIcon").gameObject;
				sceneMonsterCommon.MonsterIconSetSprite(workObj, _monsterData.SelectMonster);
				// The base icon also records SelectMonster on its MonsterIconData, besides getting
				// its sprite.
				workObj.GetComponent<MonsterIconData>().BaseMonster = _monsterData.SelectMonster;
				
				// ATK
				workObj                      = _skillUpConBaseCloneObj.transform.FindChild("AtkFont1").gameObject;
				UILabel label = workObj.GetComponent<UILabel>();
				label.text = _monsterData.SelectMonster.Attack.ToString();
				
				// コスト
				workObj                = _skillUpConBaseCloneObj.transform.FindChild("CostFont1").gameObject;
				label = workObj.GetComponent<UILabel>();
				label.text = _monsterData.SelectMonster.Cost.ToString();
				
				// HP
				workObj                      = _skillUpConBaseCloneObj.transform.FindChild("HpFont1").gameObject;
				label = workObj.GetComponent<UILabel>();
				label.text = _monsterData.SelectMonster.Hp.ToString();
				
				// スキル
				workObj    = _skillUpConBaseCloneObj.transform.FindChild("Tapicon1").gameObject;
				sceneMonsterCommon.MonsterTapIconSetSprite(workObj, _monsterData.SelectMonster);
				
				// 現在値
				workObj                      = _skillUpConBaseCloneObj.transform.FindChild("SkillLvNumFont").gameObject;
				label = workObj.GetComponent<UILabel>();
				label.text = _monsterData.SelectMonster.SkillUpCount.ToString();
				
				// レベル
				GameObject workObjLv         = _skillUpConBaseCloneObj.transform.FindChild("MonsterBaseIcon/LvNowFont").gameObject;
				GameObject workObjLvNum      = _skillUpConBaseCloneObj.transform.FindChild("MonsterBaseIcon/LvNowNumFont").gameObject;
				sceneMonsterCommon.MonsterIconLevelSet(workObjLv, workObjLvNum, _monsterData.SelectMonster);
				
				// レアリティ
				workObj    = _skillUpConBaseCloneObj.transform.FindChild("MonsterBaseIcon/RightIcon").gameObject;
				sceneMonsterCommon.MonsterIconRightSetSprite(workObj, _monsterData.SelectMonster);
				
				// ロック
				workObj    = _skillUpConBaseCloneObj.transform.FindChild("MonsterBaseIcon/LockedIcon").gameObject;
				sceneMonsterCommon.MonsterIconLockedSetSprite(workObj, _monsterData.SelectMonster);
				
				// ATK加算
				if(_monsterData.SelectMonster.AttackAddition > 0)
				{
					// Bonus labels show as "+N" only when the bonus is above zero; otherwise they
					// are hidden.
					workObj                      = _skillUpConBaseCloneObj.transform.FindChild("AtkAddFont1").gameObject;
					workObj.SetActive(true);
					label = workObj.GetComponent<UILabel>();
					label.text = "+" + _monsterData.SelectMonster.AttackAddition.ToString();
				}
				else
				{
					GameObject atkAdd                 = _skillUpConBaseCloneObj.transform.FindChild("AtkAddFont1").gameObject;
					atkAdd.SetActive(false);
				}
				
				// HP加算
				if(_monsterData.SelectMonster.HpAddition > 0)
				{
					workObj                      = _skillUpConBaseCloneObj.transform.FindChild("HpAddFont1").gameObject;
					workObj.SetActive(true);
					label = workObj.GetComponent<UILabel>();
					label.text = "+" + _monsterData.SelectMonster.HpAddition.ToString();
				}
				else
				{
					GameObject hpAdd                  = _skillUpConBaseCloneObj.transform.FindChild("HpAddFont1").gameObject;
					hpAdd.SetActive(false);
				}
				
				// ベースアイコンセット完了
				_monsterData.SkillUpBaseUpdateFlag = true;
				
				// HP上昇値表示
				workObj                      = _skillUpConBaseCloneObj.transform.FindChild("HpUpFont").gameObject;
				// Up values show as "NUP", so a GetHpUp of 150 reads "150UP". A value of zero or
				// less hides the label.
				if(_monsterData.GetHpUp > 0)
				{
					label = workObj.GetComponent<UILabel>();
					label.text = _monsterData.GetHpUp.ToString() + "UP";
					workObj.SetActive(true);
				}
				else
				{
					workObj.SetActive(false);
				}
				
				// ATK上昇値表示
				workObj                      = _skillUpConBaseCloneObj.transform.FindChild("AtkUpFont").gameObject;
				if(_monsterData.GetAtkUp > 0)
				{
					label = workObj.GetComponent<UILabel>();
					label.text = _monsterData.GetAtkUp.ToString() + "UP";
					workObj.SetActive(true);
				}
				else
				{
					workObj.SetActive(false);
				}
			}
			
			// スキルアップ矢印表示
			if(_monsterData != null && _monsterData.SkillUpBaseUpdateFlag)
			{
				// Cleared before use, so the arrow is worked out once per request, whether the
				// redraw above or other code set the flag.
				_monsterData.SkillUpBaseUpdateFlag = false;
				if(_monsterData.SelectMonsters.Count > 0)
				{
					MonsterBoxCommon sceneMonsterCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();	
					
					GameObject arrowObj = _skillUpConBaseCloneObj.transform.FindChild("LvArrow").gameObject;
					arrowObj.SetActive(true);
					
					GameObject skillUpObj    = _skillUpConBaseCloneObj.transform.FindChild("SkillUpIcon").gameObject;
					// The skill-up icon gets the current count plus one for each selected monster.
					// SkillUpCount 2 with 3 selected passes 5.
					sceneMonsterCommon.MonsterIconRightSetSprite(skillUpObj, (int)(_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count));
				}
				else
				{
					// 矢印非表示
					GameObject arrowObj = _skillUpConBaseCloneObj.transform.FindChild("LvArrow").gameObject;
					// With nothing selected, both the arrow and the skill-up icon are hidden.
					arrowObj.SetActive(false);
					
					GameObject skillUpObj    = _skillUpConBaseCloneObj.transform.FindChild("SkillUpIcon").gameObject;
					skillUpObj.SetActive(false);
				}
			}
		}
	}
}
