/*
 * Shows a monster's details panel and refreshes it whenever a power-up result is signalled. Start
 * finds the SceneMonsterBox on the object named MonsterBox, clones the background and base prefabs
 * under this object and caches the AssetsController singleton. Update polls PowerUpResultFlag each
 * frame, clears it, then rewrites the cloned base panel from DetailsMonster: stats, leader and tap
 * skills, type name, rarity stars, icon, level, experience and lock state, then calls
 * SetMaskDisp(false). SortIllustratedFlag picks the layout: when true the experience, lock and
 * skill-count parts are hidden, otherwise they are shown and filled. The leader skill text goes
 * through UpdateLeaderSkillIcon, which configures the dialog icon and returns the character budget
 * used to cut the description label.
 */
using UnityEngine;

namespace Pluto.Menu
{
    public class DetailsSetBase : MonoBehaviour
    {
        /// <summary>
        /// Shared monster box found by name in Start; Update does nothing while it is null, and it
        /// also receives LockedObj from this class.
        /// </summary>
        private SceneMonsterBox _monsterData;
        private Pluto.Engine.AssetsController assetsControl;
        /// <summary>
        /// Clone handles, set only when the matching serialized prefab is assigned; Update looks up
        /// every label as a child of the base clone.
        /// </summary>
        private GameObject _monsterDetailsBgCloneObj = null;
        private GameObject _monsterDetailsBaseCloneObj = null;
        [SerializeField]
        private GameObject _monsterDetailsBgObj = null;
        [SerializeField]
        private GameObject _monsterDetailsBaseObj = null;
        [SerializeField]
        private GameObject _rootObj;
        /// <summary>
        /// Horizontal step per character, in local units, used to move LvMaxFont right and
        /// ExpNextFont left by the digit count of the neighbouring number.
        /// </summary>
        private int _fontXOfs = 16;
        /// <summary>
        /// Passed to the leader skill icon as LeaderSkillMaxDispNum and as the limit for
        /// GetLeaderSkillTextPartNum.
        /// </summary>
        private int _leaderSkillExpMax = 85;
        /// <summary>
        /// Line limit handed to the leader skill icon as LeaderSkillMaxLine.
        /// </summary>
        private int _leaderSkillLineMax = 2;
        /// <summary>
        /// Local position handed to the leader skill icon as IconPos.
        /// </summary>
        private Vector3 _leaderSkillIconPos = new Vector3(414f,-72f,0f);

        // Use this for initialization
        void Start()
        {
            // GameObject.Find only returns active objects, so an active object named MonsterBox
            // carrying SceneMonsterBox must exist when Start runs.
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

            if (_monsterDetailsBgObj != null)
            {
                // AddChild instantiates the prefab under this object; the clone is then renamed to
                // the prefab's own name.
                _monsterDetailsBgCloneObj = NGUITools.AddChild(this.gameObject, _monsterDetailsBgObj);
                _monsterDetailsBgCloneObj.name = _monsterDetailsBgObj.name;
            }

            if (_monsterDetailsBaseObj != null)
            {
                _monsterDetailsBaseCloneObj = NGUITools.AddChild(this.gameObject, _monsterDetailsBaseObj);
                _monsterDetailsBaseCloneObj.name = _monsterDetailsBaseObj.name;
            }

            // Cached here for the GetMonsterPrefab call in Update.
            assetsControl = Pluto.Engine.AssetsController.Instance;
        }

        // Update is called once per frame
        void Update()
        {
            // Polled every frame; the refresh below runs only on frames where some other code has
            // raised the flag.
            if ((_monsterData != null) && (_monsterData.PowerUpResultFlag == true))
            {
                // Cleared before the refresh, so each raise gives exactly one refresh, even if a
                // later step throws.
                _monsterData.PowerUpResultFlag = false;

                GameObject parent_obj = _monsterDetailsBaseCloneObj;
                GameObject font_obj;

                // The prefab for the model id is passed to MonsterSetSprite together with the box.
                GameObject targetMonsterPrefab = assetsControl.GetMonsterPrefab(_monsterData.DetailsMonster.MonsterModelId);
                _monsterData.GetComponent<MonsterBoxCommon>().MonsterSetSprite(_monsterData, targetMonsterPrefab);
                // Transform.FindChild returns null for a missing name, so reading .gameObject then
                // throws; the prefab must contain every child named in this method.
                font_obj = parent_obj.transform.FindChild("AtkFont1").gameObject;
                UILabel font_label = font_obj.GetComponent<UILabel>();
                font_label.text = _monsterData.DetailsMonster.Attack.ToString();

                font_obj = parent_obj.transform.FindChild("CostFont1").gameObject;
                font_label = font_obj.GetComponent<UILabel>();
                font_label.text = _monsterData.DetailsMonster.Cost.ToString();

                font_obj = parent_obj.transform.FindChild("HpFont1").gameObject;
                font_label = font_obj.GetComponent<UILabel>();
                font_label.text = _monsterData.DetailsMonster.Hp.ToString();

                font_obj = parent_obj.transform.FindChild("LvMaxFont").gameObject;
                font_label = font_obj.GetComponent<UILabel>();
                // Shown as "/" plus the cap, e.g. "/50"; this label is moved sideways later in
                // both branches to sit after the current level.
                font_label.text = "/" + _monsterData.DetailsMonster.MaxLevel.ToString();

                // The addition labels are shown only for positive values; zero or negative hides
                // them.
                if (_monsterData.DetailsMonster.AttackAddition > 0)
                {
                    font_obj = parent_obj.transform.FindChild("AtkAddFont1").gameObject;
                    font_obj.SetActive(true);
                    font_label = font_obj.GetComponent<UILabel>();
                    font_label.text = "+" + _monsterData.DetailsMonster.AttackAddition.ToString();
                }
                else
                {
                    parent_obj.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
                }

                if (_monsterData.DetailsMonster.HpAddition > 0)
                {
                    font_obj = parent_obj.transform.FindChild("HpAddFont1").gameObject;
                    font_obj.SetActive(true);
                    font_label = font_obj.GetComponent<UILabel>();
                    font_label.text = "+" + _monsterData.DetailsMonster.HpAddition.ToString();
                }
                else
                {
                    parent_obj.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
                }

                font_label = parent_obj.transform.FindChild("LeaderSkillTitleFont").gameObject.GetComponent<UILabel>();
                // A name equal to string.Empty shows the MO_95 text instead of a localized skill
                // name.
                if (_monsterData.DetailsMonster.LeaderSkillName != string.Empty)
                {
                    font_label.text = Localized.Text(_monsterData.DetailsMonster.LeaderSkillName);
                }
                else
                {
                    //リーダースキル所持しないなら「なし」
                    font_label.text = Localized.Text("MO_95"); 
                }

                //リーダースキルアイコン
                int textFieldMaxChars = UpdateLeaderSkillIcon(parent_obj, _monsterData.DetailsMonster);

                //字数
                font_label = parent_obj.transform.FindChild("LeaderSkillExpFont").gameObject.GetComponent<UILabel>();

                // The description is formatted with the effect value and its newlines are removed,
                // so the length test below counts one continuous run of text.
                if (_monsterData.DetailsMonster.LeaderSkillDescription != string.Empty)
                {
                    //リーダースキル効果値、字数を入れる
                    font_label.text = Localized.TextFormat(_monsterData.DetailsMonster.LeaderSkillDescription, _monsterData.DetailsMonster.LeaderSkillEffectValue).Replace("\n", string.Empty);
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
                    // Keeps textFieldMaxChars - 2 characters and appends MO_96; e.g. a budget of
                    // 40 and a 50-character text gives the first 38 characters plus MO_96.
                    font_label.text = font_label.text.Substring(0, (textFieldMaxChars - 2));		//削る
                    font_label.text = font_label.text + Localized.Text("MO_96");						//加える
                }

                // Tap skill title and description are localized directly, with no empty-value
                // fallback.
                GameObject target_obj = parent_obj.transform.FindChild("TapSkillTitleFont").gameObject;
                font_label = target_obj.GetComponent<UILabel>();
                font_label.text = Localized.Text(_monsterData.DetailsMonster.TapSkillName);

                target_obj = parent_obj.transform.FindChild("TapSkillExpFont").gameObject;
                font_label = target_obj.GetComponent<UILabel>();
                font_label.text = Localized.Text(_monsterData.DetailsMonster.TapSkillDescription);

                font_obj = parent_obj.transform.FindChild("Tapicon1").gameObject;
                // TapSkillId is parsed as an int, and int.Parse throws FormatException on
                // non-numeric text; the icon is shown only for ids 1 to 9.
                if (0 < int.Parse(_monsterData.DetailsMonster.TapSkillId) && int.Parse(_monsterData.DetailsMonster.TapSkillId) < 10)
                {
                    font_obj.SetActive(true);
                    _monsterData.GetComponent<MonsterBoxCommon>().MonsterTapIconSetSprite(font_obj, _monsterData.DetailsMonster);
                }
                else
                {
                    font_obj.SetActive(false);
                }

                // The label's localization key is chosen from the type's offset from
                // MonsterType.Attack.
                UILocalize type_name_ui = parent_obj.transform.FindChild("TypeFont1").gameObject.GetComponent<UILocalize>();
                gv.MonsterType type_name = _monsterData.DetailsMonster.Type;
                // Types outside Attack..Normal skip the switch and keep whatever key the label
                // already had.
                if ((type_name >= gv.MonsterType.Attack) && (type_name <= gv.MonsterType.Normal))
                {
                    // Offset mapping, e.g. Attack gives 0 and MO_28; offsets 2 and 3 map to MO_31
                    // and MO_30 in that order.
                    switch (type_name - gv.MonsterType.Attack)
                    {
                        case 0:
                            {
                                type_name_ui.key = "MO_28";
                                break;
                            }
                        case 1:
                            {
                                type_name_ui.key = "MO_29";
                                break;
                            }
                        case 2:
                            {
                                type_name_ui.key = "MO_31";
                                break;
                            }
                        case 3:
                            {
                                type_name_ui.key = "MO_30";
                                break;
                            }
                        case 4:
                            {
                                type_name_ui.key = "MO_68";
                                break;
                            }
                        case 5:
                            {
                                type_name_ui.key = "MO_69";
                                break;
                            }
                        case 6:
                            {
                                type_name_ui.key = "MO_70";
                                break;
                            }
                        case 7:
                            {
                                type_name_ui.key = "MO_71";
                                break;
                            }
                        case 8:
                            {
                                type_name_ui.key = "MO_72";
                                break;
                            }
                        case 9:
                            {
                                type_name_ui.key = "MO_73";
                                break;
                            }
                        // Offsets above 9 also keep the existing key, which is then localized into
                        // the label's value below.
                        default:
                            {
                                break;
                            }
                    }
                }
                // 属性名	
                type_name_ui.value = Localized.Text(type_name_ui.key);

                //レア度
                for (long i = 1; i < (_monsterData.DetailsMonster.Rarity + 1); i++)
                {
                    // Stars 1 to Rarity are switched on and the rest up to 9 off; e.g. Rarity 3
                    // shows StarIcon1 to StarIcon3 and hides StarIcon4 to StarIcon9, and each
                    // StarIcon index reached by either loop must exist.
                    parent_obj.transform.FindChild("StarIcon" + i).gameObject.SetActive(true);
                }
                for (long i = _monsterData.DetailsMonster.Rarity + 1; i <= 9; i++)
                {
                    parent_obj.transform.FindChild("StarIcon" + i).gameObject.SetActive(false);
                }

                //キャラアイコン表示
                font_obj = parent_obj.transform.FindChild("MonsterIcon").gameObject;
                _monsterData.GetComponent<MonsterBoxCommon>().MonsterIconSetSprite(font_obj, _monsterData.DetailsMonster);
                
                // When this flag is set, the level is still shown but the experience, lock and
                // skill-count parts are hidden.
                if (_monsterData.SortIllustratedFlag == true)
                {
                    //レベル表示
                    font_obj = parent_obj.transform.FindChild("LvNowFont").gameObject;
                    font_label = font_obj.GetComponent<UILabel>();
                    font_label.text = _monsterData.DetailsMonster.Level.ToString();
                    int len = font_label.text.Length;

                    //レベル最大値表示
                    GameObject font_max_obj = parent_obj.transform.FindChild("LvMaxFont").gameObject;
                    Vector3 pos = font_obj.transform.localPosition;
                    Vector3 posMax = font_max_obj.transform.localPosition;
                    // LvMaxFont's x becomes LvNowFont's x plus 16 per digit; e.g. level 120 has 3
                    // digits, so it sits 48 units to the right, keeping its own y and z.
                    pos.x += _fontXOfs * len;
                    posMax.x = pos.x;
                    font_max_obj.transform.localPosition = posMax;

                    //スキルアイコン
                    parent_obj.transform.FindChild("SkillCountIcon").gameObject.SetActive(false);

                    font_obj = parent_obj.transform.FindChild("ExpNowGaugeSlash").gameObject;
                    font_obj.SetActive(false);

                    font_obj = parent_obj.transform.FindChild("ExpNowGaugeNum").gameObject;
                    font_obj.SetActive(false);

                    font_obj = parent_obj.transform.FindChild("ExpNextGaugeNum").gameObject;
                    font_obj.SetActive(false); 
                    
                    font_obj = parent_obj.transform.FindChild("ExpNextFont").gameObject;
                    font_obj.SetActive(false);

                    font_obj = parent_obj.transform.FindChild("Gauge").gameObject;
                    font_obj.SetActive(false);

                    font_obj = parent_obj.transform.FindChild("ExpFont1").gameObject;
                    font_obj.SetActive(false);

                    //背景
                    font_obj = parent_obj.transform.FindChild("MonsterDetailsBg8").gameObject;
                    font_obj.SetActive(false);

                    // LockedIconBtn is looked up under this object's transform, not under the
                    // cloned panel.
                    font_obj = transform.FindChild("LockedIconBtn").gameObject;
                    font_obj.SetActive(false);

                    font_obj = parent_obj.transform.FindChild("ExpNextNumFont").gameObject;
                    font_obj.SetActive(false);

                    // The lock icon is stored on the shared box as LockedObj in both branches,
                    // hidden here.
                    _monsterData.LockedObj = parent_obj.transform.FindChild("LockedIcon").gameObject;
                    _monsterData.LockedObj.SetActive(false);
                }
                else
                {
                    //レベル表示
                    font_obj = parent_obj.transform.FindChild("LvNowFont").gameObject;
                    font_label = font_obj.GetComponent<UILabel>();
                    font_label.text = _monsterData.DetailsMonster.Level.ToString();
                    int len = font_label.text.Length;

                    //レベル最大値表示
                    GameObject font_max_obj = parent_obj.transform.FindChild("LvMaxFont").gameObject;
                    Vector3 pos = font_obj.transform.localPosition;
                    Vector3 posMax = font_max_obj.transform.localPosition;
                    pos.x += _fontXOfs * len;
                    posMax.x = pos.x;
                    font_max_obj.transform.localPosition = posMax;
                    //スキルアイコン

                    _monsterData.GetComponent<MonsterBoxCommon>().MonsterIconRightSetSprite(parent_obj.transform.FindChild("SkillCountIcon").gameObject, _monsterData.DetailsMonster);
                    font_obj = parent_obj.transform.FindChild("ExpFont1").gameObject;
                    font_obj.SetActive(true);

                    font_obj = parent_obj.transform.FindChild("MonsterDetailsBg8").gameObject;
                    font_obj.SetActive(true);
                    
                    font_obj = transform.FindChild("LockedIconBtn").gameObject;
                    font_obj.SetActive(true);

                    // A locked monster gets a button tinted to half grey and a visible lock icon;
                    // unlocked gets white and a hidden icon.
                    if(_monsterData.DetailsMonster.Locked == true)
                    {
                        _monsterData.GetComponent<MonsterBoxCommon>().IconSetColor(font_obj, new Color(0.5f,0.5f,0.5f));
                        _monsterData.LockedObj = parent_obj.transform.FindChild("LockedIcon").gameObject;
                        _monsterData.LockedObj.SetActive(true);
                    }
                    else
                    {
                        _monsterData.GetComponent<MonsterBoxCommon>().IconSetColor(font_obj, new Color(1f,1f,1f));
                        _monsterData.LockedObj = parent_obj.transform.FindChild("LockedIcon").gameObject;
                        _monsterData.LockedObj.SetActive(false);
                    }

                    //次レベルの必要経験

                    font_obj = parent_obj.transform.FindChild("ExpNowGaugeSlash").gameObject;
                    font_obj.SetActive(true);

                    font_obj = parent_obj.transform.FindChild("ExpNowGaugeNum").gameObject;
                    font_obj.SetActive(true);

                    font_obj = parent_obj.transform.FindChild("ExpNextGaugeNum").gameObject;
                    font_obj.SetActive(true); 

                    // Experience needed to reach the current level; both gauge numbers are counted
                    // from it.
                    long nowLvExp = _monsterData.DetailsMonster.NowLevelExperience;
                    NguiSimpleNumber nowLvExpNum = parent_obj.transform.FindChild("ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
                    NguiSimpleNumber nextLvExpNum = parent_obj.transform.FindChild("ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
                    // Both number widgets are set to 9 digits.
                    nowLvExpNum.Digits = 9;
                    nextLvExpNum.Digits = 9;
                    // Progress within the current level, cast to int; e.g. Experience 1500 with
                    // nowLvExp 1000 shows 500.
                    nowLvExpNum.Value = (int)(_monsterData.DetailsMonster.Experience - nowLvExp);

                    // At or above MaxLevel the target number repeats the current progress, so both
                    // numbers match; otherwise it is the level's span, e.g. NextExperience 2000
                    // minus 1000 gives 1000.
                    if(_monsterData.DetailsMonster.Level >= _monsterData.DetailsMonster.MaxLevel)
                    {
                        nextLvExpNum.Value = (int)(_monsterData.DetailsMonster.Experience - nowLvExp);
                    }
                    else
                    {
                        nextLvExpNum.Value = (int)(_monsterData.DetailsMonster.NextExperience - nowLvExp);
                    }

                    font_obj = parent_obj.transform.FindChild("ExpNextNumFont").gameObject;
                    font_obj.SetActive(true);
                    UILabel expNextFont_Label = font_obj.GetComponent<UILabel>();
                    // Remaining experience: "0" when Level equals MaxLevel, otherwise
                    // NextExperience minus Experience, e.g. 2000 - 1500 = "500".
                    if (_monsterData.DetailsMonster.Level == _monsterData.DetailsMonster.MaxLevel)
                    {
                        expNextFont_Label.text = "0";
                    }
                    else
                    {
                        expNextFont_Label.text = (_monsterData.DetailsMonster.NextExperience - _monsterData.DetailsMonster.Experience).ToString();
                    }
                    len = expNextFont_Label.text.Length;

                    GameObject expNextFontSlash_Label = parent_obj.transform.FindChild("ExpNextFont").gameObject;
                    Vector3 thisPos = font_obj.transform.localPosition;
                    Vector3 thisSlahsPos = expNextFontSlash_Label.transform.localPosition;
                    // ExpNextFont's x is set to ExpNextNumFont's x minus 16 per digit; e.g. "500"
                    // moves it 48 units left, keeping its own y and z.
                    thisPos.x -= _fontXOfs * len;		//数値の字数によって、位置調整
                    thisSlahsPos.x = thisPos.x;
                    expNextFontSlash_Label.transform.localPosition = thisSlahsPos;


                    //次のレベルまでのゲージ
                    font_obj = parent_obj.transform.FindChild("Gauge").gameObject;
                    font_obj.SetActive(true);
                    ExpGauge _gauge = font_obj.GetComponent<ExpGauge>();
                    // Zero experience sets start 1 and end 0.
                    if (_monsterData.DetailsMonster.Experience == 0)
                    {
                        _gauge.StartGauge = 1;
                        _gauge.EndGauge = 0;
                    }
                    else
                    {
                        // At MaxLevel the gauge runs from 99.9 to 100.
                        if (_monsterData.DetailsMonster.Level == _monsterData.DetailsMonster.MaxLevel)
                        {
                            _gauge.StartGauge = 99.9f;
                            _gauge.EndGauge = 100;
                        }
                        else
                        {
                            // Percentage of the current level done: (Experience - nowLvExp) /
                            // ((NextExperience - nowLvExp) / 100); e.g. 500 / (1000 / 100) gives
                            // 50.
                            _gauge.EndGauge = (float)((_monsterData.DetailsMonster.Experience - nowLvExp) / ((_monsterData.DetailsMonster.NextExperience - nowLvExp) / 100.0d));
                            _gauge.StartGauge = _gauge.EndGauge - 0.1f;		//ゲージ拡縮後、1フレーム前のゲージと変化ないと拡縮せず
                        }
                    }
                }

                font_obj = parent_obj.transform.FindChild("MonsterNumberFont").gameObject;
                font_label = font_obj.GetComponent<UILabel>();
                //4桁になるように0を表示
                font_label.text = string.Format("{0:D4}", (int)_monsterData.DetailsMonster.LibraryIndex);

                //名前表示
                font_obj = parent_obj.transform.FindChild("MonsterNameFont1").gameObject;
                font_label = font_obj.GetComponent<UILabel>();
                font_label.text = Localized.Text(_monsterData.DetailsMonster.Name);

                //マスク非表示
                _monsterData.SetMaskDisp(false);
            }
        }
        /// <summary>
        /// Writes the leader skill title and description into the LeaderSkillDialogIconInfo under
        /// parent_obj, using the same text rules as Update except that an empty title becomes ""
        /// rather than MO_95; a null leader clears both texts. It then sets position, line and
        /// character limits, calls Invalidate and IconUpdate in that order, and returns the icon's
        /// character count for the description with limit 85, which Update uses to cut its
        /// description label.
        /// </summary>
        private int UpdateLeaderSkillIcon(GameObject parent_obj, Pluto.Model.Monster leader)
        {
            LeaderSkillDialogIconInfo skillicon = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();
            // The icon receives the serialized root object as GoRoot.
            skillicon.GoRoot = _rootObj;
            if (leader != null)
            {
                //リーダースキルタイトル
                if (leader.LeaderSkillName != string.Empty)
                {
                    skillicon.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
                }
                else
                {
                    skillicon.LeaderSkillTitleText = "";
                }

                //リーダースキル効果値文章部分
                if (leader.LeaderSkillDescription != string.Empty)
                {
                    //リーダースキル効果値、字数を入れる
                    skillicon.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription, leader.LeaderSkillEffectValue).Replace("\n", string.Empty);
                }
                else
                {
                    //リーダースキル所持しないなら「なし」
                    skillicon.LeaderSkillText = Localized.Text("MO_95");
                }
            }
            else
            {
                skillicon.LeaderSkillText = skillicon.LeaderSkillTitleText = string.Empty;
            }
            // The layout values are assigned before Invalidate and IconUpdate so both calls see
            // them.
            skillicon.IconPos = this._leaderSkillIconPos;
            skillicon.LeaderSkillMaxLine = this._leaderSkillLineMax;
            skillicon.LeaderSkillMaxDispNum = this._leaderSkillExpMax;
            skillicon.Invalidate();
            skillicon.IconUpdate();

            //テキストフィールドの最大文字数を返す
            return skillicon.GetLeaderSkillTextPartNum(skillicon.LeaderSkillText, _leaderSkillExpMax);
        }
    }
}
