/*
 * Shows the after-evolution half of an evolve confirmation using the selected monster's Evolution
 * values. Start finds the SceneMonsterBox on the object named MonsterBox and clones
 * _evolveConfirmAfterObj under this object. Update polls EvolveAfterUpdateFlag, clears it, then
 * fills the clone with the icon, HP, attack, cost, leader skill title and cut-down description,
 * addition labels, tap icon and rarity stars. Leader skill names and descriptions that are empty
 * or "0" count as none and show MO_95. UpdateLeaderSkillIcon configures the dialog icon and
 * returns the character budget for the description label.
 */
using UnityEngine;

namespace Pluto.Menu
{
    public class EvolveAfterMonster : MonoBehaviour
    {
        private SceneMonsterBox _monsterData;
        private GameObject _evolveConfirmAfterCloneObj = null;
        [SerializeField]
        private GameObject _evolveConfirmAfterObj = null;
        [SerializeField]
        private GameObject _rootObj;
        /// <summary>
        /// Character limit for the icon's leader skill text and for GetLeaderSkillTextPartNum.
        /// </summary>
        private int _leaderSkillExpMax = 93;
        private int _leaderSkillLineMax = 2;
        /// <summary>
        /// Local position handed to the leader skill icon as IconPos.
        /// </summary>
        private Vector3 _leaderSkillIconPos = new Vector3(286f, -116f, 0f);
        // Use this for initialization
        void Start()
        {
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

            // There is no null check here, so the prefab field must be assigned in the inspector.
            _evolveConfirmAfterCloneObj = NGUITools.AddChild(this.gameObject, _evolveConfirmAfterObj);
            _evolveConfirmAfterCloneObj.name = _evolveConfirmAfterObj.name;
        }

        // Update is called once per frame
        void Update()
        {
            // Polled every frame; cleared before the refresh so each raise gives exactly one
            // refresh.
            if ((_monsterData != null) && (_monsterData.EvolveAfterUpdateFlag == true))
            {
                //情報書き換え完了フラグOFF
                _monsterData.EvolveAfterUpdateFlag = false;

                MonsterBoxCommon box_com = _monsterData.GetComponent<MonsterBoxCommon>();

                //画像写し
                GameObject font_obj = _evolveConfirmAfterCloneObj.transform.FindChild("MonsterIcon").gameObject;
                // Icon, stats and skills are all read from SelectMonster.
                box_com.MonsterEvolveIconSetSprite(font_obj, _monsterData.SelectMonster);

                //ステータス写し
                _evolveConfirmAfterCloneObj.transform.FindChild("HpFont1").gameObject.GetComponent<UILabel>().text = _monsterData.SelectMonster.EvolutionHp.ToString();
                _evolveConfirmAfterCloneObj.transform.FindChild("AtkFont1").gameObject.GetComponent<UILabel>().text = _monsterData.SelectMonster.EvolutionAttack.ToString();
                // Cost uses the plain Cost value, while HP and attack use the Evolution values.
                _evolveConfirmAfterCloneObj.transform.FindChild("CostFont1").gameObject.GetComponent<UILabel>().text = _monsterData.SelectMonster.Cost.ToString();

                //リーダースキルタイトル
                UILabel font_label = _evolveConfirmAfterCloneObj.transform.FindChild("LeaderSkillTitleFont").gameObject.GetComponent<UILabel>();
                // Both string.Empty and "0" mean no leader skill and show MO_95.
                if (_monsterData.SelectMonster.EvolutionLeaderSkillName != string.Empty && _monsterData.SelectMonster.EvolutionLeaderSkillName != "0")
                {
                    font_label.text = Localized.Text(_monsterData.SelectMonster.EvolutionLeaderSkillName);
                }
                else
                {
                    //リーダースキル所持しないなら「なし」
                    font_label.text = Localized.Text("MO_95");
                }

                //リーダースキルアイコン
                int textFieldMaxChars = UpdateLeaderSkillIcon(_evolveConfirmAfterCloneObj, _monsterData.SelectMonster);

                //リーダースキル効果値文章部分
                font_label = _evolveConfirmAfterCloneObj.transform.FindChild("LeaderSkillExpFont").gameObject.GetComponent<UILabel>();

                //リーダースキル所持しているか
                if (_monsterData.SelectMonster.EvolutionLeaderSkillDescription != string.Empty && _monsterData.SelectMonster.EvolutionLeaderSkillDescription != "0")
                {
                    //リーダースキル効果値、字数を入れる
                    font_label.text = Localized.TextFormat(_monsterData.SelectMonster.EvolutionLeaderSkillDescription, _monsterData.SelectMonster.EvolutionLeaderSkillEffectValue).Replace("\n", string.Empty);
                }
                else
                {
                    //リーダースキル所持しないなら「なし」
                    font_label.text = Localized.Text("MO_95");
                }

                //テキストフィールドの最大文字数を超えなければそのままdispさせる
                //リーダースキルテキストフィールドのオーバーは、スキル効果値を除く文章部分は、字数をオーバーしたら文章の終わりを「…」にして表現
                if (font_label.text.Length > (textFieldMaxChars))		//文章部分の文字数を超えていたら
                {
                    // Keeps textFieldMaxChars - 1 characters and appends MO_96; e.g. a budget of
                    // 40 and a 50-character text gives the first 39 characters plus MO_96.
                    font_label.text = font_label.text.Substring(0, (textFieldMaxChars - 1));		//削る
                    font_label.text = font_label.text + Localized.Text("MO_96");						//加える
                }

                // Addition labels are shown only for positive values; zero or negative hides them.
                if (_monsterData.SelectMonster.EvolutionHpAddition > 0)
                {
                    _evolveConfirmAfterCloneObj.transform.FindChild("HpAddFont1").gameObject.SetActive(true);
                    _evolveConfirmAfterCloneObj.transform.FindChild("HpAddFont1").gameObject.GetComponent<UILabel>().text = "+" + _monsterData.SelectMonster.EvolutionHpAddition.ToString();
                }
                else
                {
                    _evolveConfirmAfterCloneObj.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
                }

                if (_monsterData.SelectMonster.EvolutionAttackAddition > 0)
                {
                    _evolveConfirmAfterCloneObj.transform.FindChild("AtkAddFont1").gameObject.SetActive(true);
                    _evolveConfirmAfterCloneObj.transform.FindChild("AtkAddFont1").gameObject.GetComponent<UILabel>().text = "+" + _monsterData.SelectMonster.EvolutionAttackAddition.ToString();
                }
                else
                {
                    _evolveConfirmAfterCloneObj.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
                }

                //TAP SKILL RELATED
                //Tap skill icon
                font_obj = _evolveConfirmAfterCloneObj.transform.FindChild("Tapicon1").gameObject;

                // The tap icon is set for every monster, with no id range test and no SetActive
                // call here.
                box_com.MonsterTapIconSetSprite(font_obj, _monsterData.SelectMonster);

                //レア度
                for (long i = 1; i < (_monsterData.SelectMonster.EvolutionRarity + 1); i++)
                {
                    // Stars 1 to EvolutionRarity are shown and the rest up to 9 hidden; e.g. 5
                    // shows IconStar1 to IconStar5 and hides IconStar6 to IconStar9.
                    _evolveConfirmAfterCloneObj.transform.FindChild("IconStar" + i).gameObject.SetActive(true);
                }
                for (long i = _monsterData.SelectMonster.EvolutionRarity + 1; i <= 9; i++)
                {
                    _evolveConfirmAfterCloneObj.transform.FindChild("IconStar" + i).gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Fills the dialog icon from the Evolution leader skill values, treating empty or "0" as
        /// none, so a missing title shows MO_95 rather than an empty string; a null leader clears
        /// both texts. It then sets the layout values, calls Invalidate and IconUpdate, and returns
        /// the description character count within the limit of 93.
        /// </summary>
        private int UpdateLeaderSkillIcon(GameObject parent_obj, Pluto.Model.Monster leader)
        {
            LeaderSkillDialogIconInfo skillicon = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();
            skillicon.GoRoot = _rootObj;
            if (leader != null)
            {
                //リーダースキルタイトル
                if (leader.EvolutionLeaderSkillName != string.Empty && leader.EvolutionLeaderSkillName != "0")
                {
                    skillicon.LeaderSkillTitleText = Localized.Text(leader.EvolutionLeaderSkillName);
                }
                else
                {
                    skillicon.LeaderSkillTitleText = Localized.Text("MO_95");
                }

                //リーダースキル効果値文章部分
                if (leader.EvolutionLeaderSkillDescription != string.Empty && leader.EvolutionLeaderSkillDescription != "0")
                {
                    //リーダースキル効果値、字数を入れる
                    skillicon.LeaderSkillText = Localized.TextFormat(leader.EvolutionLeaderSkillDescription, leader.EvolutionLeaderSkillEffectValue).Replace("\n", string.Empty);
                }
                else
                {
                    //リーダースキル所持しないなら「なし」
                    skillicon.LeaderSkillText = Localized.Text("MO_95");
                }
            }
            else
            {
                // With no monster, both texts are cleared before the layout values are applied.
                skillicon.LeaderSkillText = skillicon.LeaderSkillTitleText = string.Empty;
            }
            skillicon.IconPos = this._leaderSkillIconPos;
            skillicon.LeaderSkillMaxLine = this._leaderSkillLineMax;
            skillicon.LeaderSkillMaxDispNum = this._leaderSkillExpMax;
            // Called after the layout values are assigned, and before IconUpdate.
            skillicon.Invalidate();
            skillicon.IconUpdate();

            //テキストフィールドの最大文字数を返す
            return skillicon.GetLeaderSkillTextPartNum(skillicon.LeaderSkillText, _leaderSkillExpMax);
        }
    }
}
