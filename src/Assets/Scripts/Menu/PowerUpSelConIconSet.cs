/*
 * Fills a power-up selection panel with the stats and leader skill of the monster selected in the
 * scene's MonsterBox. MonsterIconStart clones the background and parameter prefabs under this
 * object once. MonsterIconUpdate must run after it, because every lookup goes through the
 * parameter clone's named children. MonsterIconUpdate writes sprites, attack, cost, HP, level,
 * lock and bonus labels. It then has UpdateLeaderSkillIcon set up the leader skill dialog icon,
 * and uses the returned count to shorten the description label. Update only clears the
 * MonsterBox's IconConfUpdateFlag once a monster is selected.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
    public class PowerUpSelConSetIcon : MonoBehaviour
    {
        /// <summary>
        /// Found in Start and found again at the top of each MonsterIconUpdate, so that method does
        /// not depend on Start having run first.
        /// </summary>
        private SceneMonsterBox _monsterData = null;
        /// <summary>
        /// Both clones are created together by MonsterIconStart; a non-null background clone is
        /// what marks the panel as already built.
        /// </summary>
        private GameObject _powerUpSelConBgCloneObj;               //親
        private GameObject _powerUpSelConParamCloneObj;               //親

        /// <summary>
        /// Given to the leader skill dialog icon as its maximum displayed length, and also used as
        /// the limit for GetLeaderSkillTextPartNum, whose result shortens the description label.
        /// </summary>
        private int _leaderSkillExpMax = 101;
        private int _leaderSkillLineMax = 2;
        private Vector3 _leaderSkillIconPos = new Vector3(286.0f, 19.0f, 0.0f);

        [SerializeField]
        private GameObject _powerUpSelConBgObj;
        [SerializeField]
        private GameObject _powerUpSelConParamObj;
        [SerializeField]
        private GameObject _rootObj;

        void Start()
        {
            this._monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
        }

        /// <summary>
        /// Only acknowledges the flag, and only once a monster is selected; nothing is redrawn
        /// here, so the panel changes only when MonsterIconUpdate is called.
        /// </summary>
        void Update()
        {
            if (this._monsterData != null && this._monsterData.IconConfUpdateFlag && this._monsterData.SelectMonster != null)
            {
                this._monsterData.IconConfUpdateFlag = false;
            }
        }

        /// <summary>
        /// Sets up the LeaderSkillDialogIcon child of parent_obj for leader and returns the
        /// character count that MonsterIconUpdate cuts its description to. A null leader blanks
        /// both texts. An empty description falls back to the MO_95 text, while an empty name
        /// leaves the title empty. Line breaks are stripped from the formatted description, so it
        /// is measured as one run of characters.
        /// </summary>
        private int UpdateLeaderSkillIcon(GameObject parent_obj, Monster leader)
        {
            LeaderSkillDialogIconInfo skillDialogInfo = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();              //リーダースキル情報
            skillDialogInfo.GoRoot = this._rootObj;
            if (leader != null)
            {
                if (leader.LeaderSkillName != string.Empty)
                {
                    skillDialogInfo.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
                }
                else
                {
                    skillDialogInfo.LeaderSkillTitleText = string.Empty;
                }
                if (leader.LeaderSkillDescription != string.Empty)
                {
                    skillDialogInfo.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription, leader.LeaderSkillEffectValue).Replace("\n", string.Empty);
                }
                else
                {
                    skillDialogInfo.LeaderSkillText = Localized.Text("MO_95");
                }
            }
            else
            {
                skillDialogInfo.LeaderSkillText = skillDialogInfo.LeaderSkillTitleText = string.Empty;
            }
            skillDialogInfo.IconPos = this._leaderSkillIconPos;
            skillDialogInfo.LeaderSkillMaxLine = this._leaderSkillLineMax;
            skillDialogInfo.LeaderSkillMaxDispNum = this._leaderSkillExpMax;

            skillDialogInfo.Invalidate();
            skillDialogInfo.IconUpdate();

            // Measured on the text just stored on the icon and capped by the same 101 limit, so
            // the label below and the dialog icon are cut consistently.
            return skillDialogInfo.GetLeaderSkillTextPartNum(skillDialogInfo.LeaderSkillText, this._leaderSkillExpMax);
        }

        //モンスターアイコン生成
        public void MonsterIconStart()
        {
            // Makes repeated calls harmless: the clones are built only on the first call and are
            // never rebuilt.
            if (this._powerUpSelConBgCloneObj != null)
            {
                return;
            }
            //モンスター作成用クローン作成
            this._powerUpSelConBgCloneObj = NGUITools.AddChild(this.gameObject, this._powerUpSelConBgObj);                                // 背景
            this._powerUpSelConBgCloneObj.name = this._powerUpSelConBgObj.name;

            this._powerUpSelConParamCloneObj = NGUITools.AddChild(this.gameObject, this._powerUpSelConParamObj);                               // モンスター情報
            this._powerUpSelConParamCloneObj.name = this._powerUpSelConParamObj.name;

        }

        //モンスターアイコン更新
        public void MonsterIconUpdate()
        {
            // SelectMonster is read below with no null check, and _powerUpSelConParamCloneObj must
            // already exist from MonsterIconStart.
            this._monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

            GameObject iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("MonsterIcon")).gameObject;
            MonsterBoxCommon monsterBoxCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
            monsterBoxCommon.MonsterIconSetSprite(iconObj, this._monsterData.SelectMonster);
            iconObj.GetComponent<MonsterIconData>().BaseMonster = this._monsterData.SelectMonster;

            //攻撃力
            iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("AtkFont1")).gameObject;
            UILabel descriptionLabel = iconObj.GetComponent<UILabel>();
            descriptionLabel.text = this._monsterData.SelectMonster.Attack.ToString();

            //コスト
            iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("CostFont1")).gameObject;
            descriptionLabel = iconObj.GetComponent<UILabel>();
            descriptionLabel.text = this._monsterData.SelectMonster.Cost.ToString();

            //HP
            iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("HpFont1")).gameObject;
            descriptionLabel = iconObj.GetComponent<UILabel>();
            descriptionLabel.text = this._monsterData.SelectMonster.Hp.ToString();

            //属性アイコン
            iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("Tapicon1")).gameObject;
            monsterBoxCommon.MonsterTapIconSetSprite(iconObj, this._monsterData.SelectMonster);

            //リーダースキル
            descriptionLabel = (_powerUpSelConParamCloneObj.transform.FindChild("LeaderSkillTitleFont")).gameObject.GetComponent<UILabel>();
            // An empty name shows the MO_95 text here, whereas the dialog icon gets an empty title
            // for the same case.
            if (this._monsterData.SelectMonster.LeaderSkillName != string.Empty)
            {
                descriptionLabel.text = Localized.Text(this._monsterData.SelectMonster.LeaderSkillName);
            }
            else
            {
                descriptionLabel.text = Localized.Text("MO_95");
            }
            // Called before the description label is filled, because its return value is the cut
            // length applied below.
            int lineMax = UpdateLeaderSkillIcon(this._powerUpSelConParamCloneObj, this._monsterData.SelectMonster);

            descriptionLabel = (_powerUpSelConParamCloneObj.transform.FindChild("LeaderSkillExpFont")).gameObject.GetComponent<UILabel>();
            if (this._monsterData.SelectMonster.LeaderSkillDescription != string.Empty)
            {
                descriptionLabel.text = Localized.TextFormat(this._monsterData.SelectMonster.LeaderSkillDescription, this._monsterData.SelectMonster.LeaderSkillEffectValue).Replace("\n", string.Empty);;
            }
            else
            {
                descriptionLabel.text = Localized.Text("MO_95");
            }
            // Example: a limit of 40 and a 55-character description keep the first 40 characters
            // and append the MO_96 text. A description of 40 characters or fewer is left whole.
            if (descriptionLabel.text.Length > lineMax)   //文字列が長かったら
            {
                descriptionLabel.text = descriptionLabel.text.Substring(0, lineMax);
                descriptionLabel.text = descriptionLabel.text + Localized.Text("MO_96");
            }

		    //レベル
		    iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("MonsterIcon/MonsterLvFont")).gameObject;
            // The level caption and number sit under the MonsterIcon child, hence the path
            // lookups.
            GameObject lvNumObj = (_powerUpSelConParamCloneObj.transform.FindChild("MonsterIcon/MonsterLvNumFont")).gameObject;
		    monsterBoxCommon.MonsterIconLevelSet(iconObj, lvNumObj, this._monsterData.SelectMonster);
	 
		    //属性アイコン
            iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("MonsterIcon/RightIcon")).gameObject;
		    monsterBoxCommon.MonsterIconRightSetSprite(iconObj, this._monsterData.SelectMonster);

		    //ロックアイコン
            iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("MonsterIcon/LockedIcon")).gameObject;
		    monsterBoxCommon.MonsterIconLockedSetSprite(iconObj, this._monsterData.SelectMonster);

		    // A bonus label is shown, with a leading plus, only for a bonus above zero and is
		    // hidden otherwise, so a label left active by an earlier monster is switched off.
		    if (this._monsterData.SelectMonster.AttackAddition > 0)
		    {
                iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("AtkAddFont1")).gameObject;
                iconObj.SetActive(true);
                descriptionLabel = iconObj.GetComponent<UILabel>();
			    descriptionLabel.text = "+" + this._monsterData.SelectMonster.AttackAddition.ToString();
		    }
		    else
		    {
                (_powerUpSelConParamCloneObj.transform.FindChild("AtkAddFont1")).gameObject.SetActive(false);
		    }

		    // Same show-or-hide rule for the HP bonus.
		    if (this._monsterData.SelectMonster.HpAddition > 0)
		    {
                iconObj = (_powerUpSelConParamCloneObj.transform.FindChild("HpAddFont1")).gameObject;
                iconObj.SetActive(true);
                descriptionLabel = iconObj.GetComponent<UILabel>();
			    descriptionLabel.text = "+" + this._monsterData.SelectMonster.HpAddition.ToString();
		    }
		    else
		    {
                (_powerUpSelConParamCloneObj.transform.FindChild("HpAddFont1")).gameObject.SetActive(false);
		    }
        }
    }
}
