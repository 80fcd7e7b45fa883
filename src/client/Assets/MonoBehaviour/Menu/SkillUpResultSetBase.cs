/*
 * Fills the skill-up result panel with the base monster's stats. Start finds SceneMonsterBox and
 * clones the background and parameter prefabs as children. Update polls PowerUpResultFlag and
 * clears it before writing, so the labels are rebuilt once each time the flag is raised. It shows
 * attack, cost and HP, the tap icon, optional "+" addition labels and the previous skill-up count.
 * When materials were used, it also shows an arrow and an icon for the new count.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class SkillUpResultSetBase : MonoBehaviour {
			private SceneMonsterBox _monsterData;
			[SerializeField] private GameObject _skillUpResultBgObj;
			[SerializeField] private GameObject _skillUpResultParamObj;
			private GameObject _skillUpResultBgCloneObj;
			private GameObject _skillUpResultParamCloneObj;
			/// <summary>
			/// Horizontal shift per character of the skill-up count text, used to place SkillUpFont
			/// to the left of the number.
			/// </summary>
			private int _fontXOfs = 16;

			void Start () {
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				// Both prefabs must be assigned, because Update looks up its labels by name under
				// the parameter clone.
				_skillUpResultBgCloneObj = NGUITools.AddChild(gameObject, _skillUpResultBgObj);
				_skillUpResultBgCloneObj.name = _skillUpResultBgObj.name;
				_skillUpResultParamCloneObj = NGUITools.AddChild(gameObject, _skillUpResultParamObj);
				_skillUpResultParamCloneObj.name = _skillUpResultParamObj.name;
			}
			
			void Update () {
				if(_monsterData.PowerUpResultFlag == true) {
					_monsterData.PowerUpResultFlag = false;
					GameObject tempObj = _skillUpResultParamCloneObj.transform.FindChild("AtkFont1").gameObject;
					UILabel temp = tempObj.GetComponent<UILabel>();
					temp.text = _monsterData.SelectMonster.Attack.ToString();
					tempObj = _skillUpResultParamCloneObj.transform.FindChild("CostFont1").gameObject;
					temp = tempObj.GetComponent<UILabel>();
					temp.text = _monsterData.SelectMonster.Cost.ToString();
					tempObj = _skillUpResultParamCloneObj.transform.FindChild("HpFont1").gameObject;
					temp = tempObj.GetComponent<UILabel>();
					temp.text = _monsterData.SelectMonster.Hp.ToString();
					tempObj = _skillUpResultParamCloneObj.transform.FindChild("Tapicon1").gameObject;
					MonsterBoxCommon common = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
					common.MonsterTapIconSetSprite(tempObj, _monsterData.SelectMonster);
					// Addition labels appear only for positive values; an AttackAddition of 3
					// shows "+3". Zero or less hides the label.
					if(_monsterData.SelectMonster.AttackAddition > 0) {
						tempObj = _skillUpResultParamCloneObj.transform.FindChild("AtkAddFont1").gameObject;
						tempObj.SetActive(true);
						temp = tempObj.GetComponent<UILabel>();
						temp.text = "+" + _monsterData.SelectMonster.AttackAddition.ToString();
					} else {
						_skillUpResultParamCloneObj.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
					}
					if(_monsterData.SelectMonster.HpAddition > 0) {
						tempObj = _skillUpResultParamCloneObj.transform.FindChild("HpAddFont1").gameObject;
						tempObj.SetActive(true);
						temp = tempObj.GetComponent<UILabel>();
						temp.text = "+" + _monsterData.SelectMonster.HpAddition.ToString();
					} else {
						_skillUpResultParamCloneObj.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
					}
					tempObj = _skillUpResultParamCloneObj.transform.FindChild("SkillUpNumFont").gameObject;
					temp = tempObj.GetComponent<UILabel>();
					// Shows OldMonster's count, the value before this skill-up; the new value goes
					// to SkillUpIcon below.
					temp.text = _monsterData.OldMonster.SkillUpCount.ToString();
					int letterCount = temp.text.Length;
					GameObject upObj = _skillUpResultParamCloneObj.transform.FindChild("SkillUpFont").gameObject;
					Vector3 tempPos = tempObj.transform.localPosition;
					Vector3 upObjPos = upObj.transform.localPosition;
					// For a count of "12" (2 characters) with the default offset of 16,
					// SkillUpFont's x becomes the number's x minus 32. Its y and z stay unchanged.
					tempPos.x -= _fontXOfs * letterCount;
					upObjPos.x = tempPos.x;
					upObj.transform.localPosition = upObjPos;
					if(_monsterData.SelectMonsters.Count > 0) {
						_skillUpResultParamCloneObj.transform.FindChild("LvArrow").gameObject.SetActive(true);
						tempObj = _skillUpResultParamCloneObj.transform.FindChild("SkillUpIcon").gameObject;
						MonsterBoxCommon common2 = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
						// The new count is the old count plus the number of selected materials;
						// for example, 2 and 3 pass 5.
						common2.MonsterIconRightSetSprite(tempObj, (int)(_monsterData.OldMonster.SkillUpCount + _monsterData.SelectMonsters.Count));
					} else {
						// With no selected materials, both the arrow and the new-count icon are
						// hidden.
						_skillUpResultParamCloneObj.transform.FindChild("LvArrow").gameObject.SetActive(false);
						_skillUpResultParamCloneObj.transform.FindChild("SkillUpIcon").gameObject.SetActive(false);
					}
				}
				
			}
		}
	}
}
