/*
 * Shows the detail panel for a single monster: its stats, experience gauge, tap and leader skills,
 * and lock state, plus a large standalone battle-unit model. Awake caches every child widget by
 * hierarchy path, so the prefab layout must match those paths. setMonsterDetails only stores the
 * monster and sets a flag, and the next Update fills all the widgets in one pass. The owning scene
 * calls enter and leave to animate in and out, and polls isFinished, IsClickReturn and
 * isChangeLocked. isChangeLocked compares the lock state recorded at setMonsterDetails with the
 * current one, which onClickLocked toggles locally.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
    public class MonsterDetails : MonoBehaviour
    {
        [SerializeField]
        GameObject monsterIconPrefab;

        public bool IsClickReturn { get { return isClickReturn; } }
        public Monster OwnerMonster { get { return ownerMonster; } }

        Monster ownerMonster;

        /// <summary>
        /// Set by setMonsterDetails and consumed by Update, so the widgets are refreshed once, on
        /// the frame after the monster is set.
        /// </summary>
        bool reserveUpdate = false;
        /* 親コンポーネント取得.*/
        Pluto.Engine.AssetsController assetsControl;

        GameObject infoObj;
        GameObject monsterIconObj;
        GameObject rarityObj;
        GameObject nextExpLabelObj;
        GameObject monsterObj;
        GameObject lockedBtnObj;
        UILabel libIndex;
        UILabel monsterName;
        UILabel nowLevel;
        UILabel maxLevel;
        UILabel baseHp;
        UILabel addHp;
        UILabel baseAtk;
        UILabel addAtk;
        UILabel typeName;
        UILabel cost;
        UILabel nextExp;
        ExpGauge expGauge;
        NguiSimpleNumber gaugeNowExp;
        NguiSimpleNumber gaugeNextExp;
        UISprite tapSkillIcon;
        UILabel tapSkillName;
        UILabel tapSkillDescription;
        UILabel leaderSkillName;
        UILabel leaderSkillDescription;
        LeaderSkillDialogIconInfo dialogIcon;
        UIButtonColor lockedBtnColor;
        UIWidget lockedBtnWid;
        TweenBasicEnterLeave infoTween;
        TweenBasicEnterLeave rightBtnTween;

        bool isClickReturn = false;
        /// <summary>
        /// Lock state captured when the monster was set; isChangeLocked compares against it to
        /// decide whether the server needs an update.
        /// </summary>
        bool isOwnerLockedOld = false;

        /// <summary>
        /// Passed to dialogIcon as LeaderSkillMaxDispNum, and used in Update as the size argument
        /// for splitting the leader skill text.
        /// </summary>
        int leaderSkillDescriptionMax = 85;
        int leaderSkillDescriptionLineMax = 2;

        string _seButtonCancel = "se_button_cancel";

        void Awake()
        {
            //親コンポーネント取得
            assetsControl = SingletonBase<Pluto.Engine.AssetsController>.Instance;

            // Every lookup below throws a NullReferenceException if the named child or component
            // is missing, so renaming a node in the prefab breaks Awake.
            infoObj = transform.FindChild("Info").gameObject;
            // The icon is created from the serialized prefab under the MonsterIcon node; Update
            // and onClickLocked later read its ShakeMonsterIcon component.
            monsterIconObj = NGUITools.AddChild(infoObj.transform.FindChild("MonsterIcon").gameObject, monsterIconPrefab);
            monsterIconObj.SetActive(true);
            monsterIconObj.GetComponent<UISprite>().GetComponent<UIWidget>().depth = 110;
            rarityObj = infoObj.transform.FindChild("Rarity").gameObject;
            nextExpLabelObj = infoObj.transform.FindChild("Exp/Next/Label").gameObject;
            lockedBtnObj = infoObj.transform.FindChild("LockedIconBtn").gameObject;
            libIndex = infoObj.transform.FindChild("LibIndex/Index").GetComponent<UILabel>();
            monsterName = infoObj.transform.FindChild("Name").GetComponent<UILabel>();
            nowLevel = infoObj.transform.FindChild("Level/Now").GetComponent<UILabel>();
            maxLevel = infoObj.transform.FindChild("Level/Max").GetComponent<UILabel>();
            baseHp = infoObj.transform.FindChild("Hp/BaseHp").GetComponent<UILabel>();
            addHp = infoObj.transform.FindChild("Hp/AddHp").GetComponent<UILabel>();
            baseAtk = infoObj.transform.FindChild("Atk/BaseAtk").GetComponent<UILabel>();
            addAtk = infoObj.transform.FindChild("Atk/AddAtk").GetComponent<UILabel>();
            typeName = infoObj.transform.FindChild("Type/Name").GetComponent<UILabel>();
            cost = infoObj.transform.FindChild("Cost/Count").GetComponent<UILabel>();
            nextExp = infoObj.transform.FindChild("Exp/Next").GetComponent<UILabel>();
            expGauge = infoObj.transform.FindChild("Exp/Gauge").GetComponent<ExpGauge>();
            gaugeNowExp = infoObj.transform.FindChild("Exp/Gauge/Now/Number").GetComponent<NguiSimpleNumber>();
            gaugeNextExp = infoObj.transform.FindChild("Exp/Gauge/Next/Number").GetComponent<NguiSimpleNumber>();
            tapSkillIcon = infoObj.transform.FindChild("TapSkill/TapIcon").GetComponent<UISprite>();
            tapSkillName = infoObj.transform.FindChild("TapSkill/Name").GetComponent<UILabel>();
            tapSkillDescription = infoObj.transform.FindChild("TapSkill/Description").GetComponent<UILabel>();
            leaderSkillName = infoObj.transform.FindChild("LeaderSkill/Name").GetComponent<UILabel>();
            leaderSkillDescription = infoObj.transform.FindChild("LeaderSkill/Description").GetComponent<UILabel>();
            dialogIcon = infoObj.transform.FindChild("LeaderSkill/DialogBtn").GetComponent<LeaderSkillDialogIconInfo>();
            // The two limits are handed to dialogIcon here so that its own text splitting uses the
            // same values as the truncation in Update.
            dialogIcon.LeaderSkillMaxLine = leaderSkillDescriptionLineMax;
            dialogIcon.LeaderSkillMaxDispNum = leaderSkillDescriptionMax;
            lockedBtnColor = lockedBtnObj.transform.GetComponent<UIButtonColor>();
            lockedBtnWid = lockedBtnObj.transform.GetComponent<UISprite>().GetComponent<UIWidget>();
            infoTween = infoObj.transform.GetComponent<TweenBasicEnterLeave>();
            rightBtnTween = transform.FindChild("ReturnBtn").GetComponent<TweenBasicEnterLeave>();
        }

        void Update()
        {
            if (reserveUpdate == true)
            {
                reserveUpdate = false;

                if (ownerMonster != null)
                {
                    // The ShakeMonsterIcon component is looked up on every refresh instead of
                    // being cached, so it must be present on the instantiated icon prefab.
                    ShakeMonsterIcon shakeMonsterIcon = monsterIconObj.transform.GetComponent<ShakeMonsterIcon>();
                    shakeMonsterIcon.setMonsterDetailsIcon(ownerMonster);
                    // Pads the library index to four digits, so 7 shows as 0007.
                    libIndex.text = string.Format("{0:D4}", ownerMonster.LibraryIndex);
                    monsterName.text = Localized.Text(ownerMonster.Name);
                    // Star(N) is shown only when Rarity is greater than N-1. For example, Rarity 3
                    // with five children shows Star1 to Star3. Every child of Rarity must be named
                    // Star1..StarN, or FindChild returns null.
                    for (int index = 0; index < rarityObj.transform.childCount; ++index)
                    {
                        rarityObj.transform.FindChild(string.Format("Star{0}", index + 1)).gameObject.SetActive(ownerMonster.Rarity > index);
                    }
                    nowLevel.text = ownerMonster.Level.ToString();
                    maxLevel.text = "/" + ownerMonster.MaxLevel.ToString();
                    // Places the "/max" label after the current level, allowing 14 units per digit
                    // plus 4. A level of 15 puts it at x = 2*14+4 = 32.
                    maxLevel.gameObject.transform.localPosition = new Vector3(nowLevel.text.Length * 14 + 4, 0.5f, 0f);
                    baseHp.text = ownerMonster.Hp.ToString();
                    addHp.text = "+" + ownerMonster.HpAddition.ToString();
                    baseAtk.text = ownerMonster.Attack.ToString();
                    addAtk.text = "+" + ownerMonster.AttackAddition.ToString();
                    typeName.text = Localized.Text(GameHelper.GetMonsterTypeName((int)ownerMonster.Type));
                    cost.text = ownerMonster.Cost.ToString();
                    gaugeNowExp.Digits = 9;
                    gaugeNextExp.Digits = 9;
                    // Experience is compared with a long literal just below; the cast to int for
                    // display assumes values fit in 32 bits.
                    gaugeNowExp.Value = (int)ownerMonster.Experience;
                    // A monster with zero experience shows a thin 0–0.1 sliver rather than an
                    // empty gauge; gauge values are on a 0–100 scale.
                    if (ownerMonster.Experience == 0L)
                    {
                        expGauge.StartGauge = 0.0f;
                        expGauge.EndGauge = 0.1f;
                        gaugeNextExp.Value = (int)ownerMonster.NextExperience;
                        nextExp.text = (ownerMonster.NextExperience - ownerMonster.Experience).ToString();
                    }
                    else if (ownerMonster.Level >= ownerMonster.MaxLevel)
                    {
                        expGauge.StartGauge = 99.9f;
                        expGauge.EndGauge = 100f;
                        gaugeNextExp.Value = (int)ownerMonster.Experience;
                        nextExp.text = "0";
                    }
                    else
                    {
                        // Converts experience to a percentage of NextExperience. 250 of 1000 gives
                        // 250/(1000/100.0) = 25.0, so the gauge ends at 25 and starts 0.1 lower at
                        // 24.9.
                        float ratio = (float)(ownerMonster.Experience / (ownerMonster.NextExperience / 100.0));
                        expGauge.EndGauge = ratio;
                        expGauge.StartGauge = ratio;
                        expGauge.StartGauge -= 0.1f;
                        gaugeNextExp.Value = (int)ownerMonster.NextExperience;
                        nextExp.text = (ownerMonster.NextExperience - ownerMonster.Experience).ToString();
                    }
                    // Shifts the "next" caption left by 14 units per character of the
                    // remaining-exp text, so "750" moves it to x = -42.
                    nextExpLabelObj.transform.localPosition = new Vector3(-14f * nextExp.text.Length, 0.0f, 0.0f);
                    // int.Parse throws if TapSkillId is not an integer string. An id of 3 selects
                    // sprite icon_tap_3, and 0 or a negative id clears the sprite name.
                    int result = int.Parse(ownerMonster.TapSkillId);
                    tapSkillIcon.spriteName = result > 0 ? string.Format("icon_tap_{0}", result) : string.Empty;
                    tapSkillName.text = Localized.Text(ownerMonster.TapSkillName);
                    tapSkillDescription.text = Localized.Text(ownerMonster.TapSkillDescription);
                    // An empty leader skill name falls back to the localized text for key MO_95.
                    // The same key is used for an empty description below.
                    if (ownerMonster.LeaderSkillName != string.Empty)
                    {
                        dialogIcon.LeaderSkillTitleText = Localized.Text(ownerMonster.LeaderSkillName);
                    }
                    else
                    {
                        dialogIcon.LeaderSkillTitleText = Localized.Text("MO_95");
                    }
                    leaderSkillName.text = dialogIcon.LeaderSkillTitleText;
                    if (ownerMonster.LeaderSkillDescription != string.Empty)
                    {
                        // The description is formatted with the effect value and has its newlines
                        // stripped before the dialog and panel text are built from it.
                        dialogIcon.LeaderSkillText = Localized.TextFormat(ownerMonster.LeaderSkillDescription, ownerMonster.LeaderSkillEffectValue).Replace("\n", string.Empty);
                        dialogIcon.IconDisp();
                        // When the text is longer than the part size, the panel shows the first
                        // partNum-1 characters followed by the localized MO_96 text; the full text
                        // stays on dialogIcon. With a part size of 85 and a 100-character text,
                        // characters 0–83 are shown.
                        int leaderSkillTextPartNum = dialogIcon.GetLeaderSkillTextPartNum(dialogIcon.LeaderSkillText, leaderSkillDescriptionMax);
                        int length = dialogIcon.LeaderSkillText.Length;
                        if (length > leaderSkillTextPartNum)
                        {
                            leaderSkillDescription.text = dialogIcon.LeaderSkillText.Substring(0, leaderSkillTextPartNum - 1);
                            leaderSkillDescription.text = leaderSkillDescription.text + Localized.Text("MO_96");
                        }
                        else
                        {
                            leaderSkillDescription.text = dialogIcon.LeaderSkillText;
                        }
                    }
                    else
                    {
                        dialogIcon.LeaderSkillText = Localized.Text("MO_95");
                        leaderSkillDescription.text = dialogIcon.LeaderSkillText;
                    }
                    // A locked monster dims the lock button to half brightness. The same colour is
                    // written to the default, hover and pressed states so the button does not
                    // change shade when touched.
                    float brightness = ownerMonster.Locked ? 0.5f : 1f;
                    lockedBtnWid.color = new Color(brightness, brightness, brightness);
                    lockedBtnColor.defaultColor = lockedBtnColor.hover = lockedBtnColor.pressed = lockedBtnWid.color;
                }
            }
        }

        /* モンスター詳細情報を設定処理.
         * void setMonsterDetails(Monster monster)
         * param1 monster モンスター情報
         * return なし
         */
        public void setMonsterDetails(Monster monster)
        {
            ownerMonster = monster;
            // Recording the lock state here is what lets isChangeLocked report a change made later
            // through onClickLocked.
            isOwnerLockedOld = monster.Locked;

            reserveUpdate = true;
        }

        /* モンスター詳細情報をリセット処理.
         * void resetMonsterDetails()
         * return なし
         */
        public void resetMonsterDetails()
        {
            // Clears the monster but does not set reserveUpdate, so the widgets keep showing the
            // previous monster's values until the next setMonsterDetails.
            ownerMonster = null;
            isOwnerLockedOld = false;
        }

        /* 固定ボタン有効処理.
         * void setEnableLocked()
         * param1 (有効フラグ)
         * return なし
         */
        public void setEnableLocked(bool isEnableLocked)
        {
            lockedBtnObj.SetActive(isEnableLocked);
        }
        /// <summary>
        /// Instantiates the model prefab for the given id at a fixed offset in front of the panel,
        /// with physics made kinematic, standalone mode on, the SkillEnter sequence attached and
        /// scale 2. If the assets controller has no prefab for the id, monsterObj is left null and
        /// nothing is shown.
        /// </summary>
        public void createMonsterSprite(string monsterModelId)
        {
            GameObject prefab = assetsControl.GetMonsterPrefab(monsterModelId);
            if (prefab != null)
            {
                Logger.info("createMonsterSprite:" + monsterModelId);
                monsterObj = Object.Instantiate(prefab) as GameObject;
                monsterObj.transform.localPosition = new Vector3(-2.4f, -1.6f, -10f);
                Pluto.Engine.PLBtlUnit component = monsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
                component.rigidbody2D.isKinematic = true;
                component.IsStandalone = true;
                component.ApplyAttachSequence(Pluto.Engine.PLObjUnit.SkillEnter, true);
                component.Scale = 2f;
            }
            else
            {
                Logger.info("createMonsterSprite:null");
                monsterObj = null;
            }
        }

        public void deleteMonsterSprite()
        {
            if (monsterObj != null)
            {
                // DestroyImmediate with allowDestroyingAssets true removes the instance at once,
                // and clearing the field makes a second call do nothing.
                Object.DestroyImmediate(monsterObj, true);
                monsterObj = null;
            }
        }

        public void enter()
        {
            isClickReturn = false;
            infoTween.enter();
            rightBtnTween.enter();
            // Reads ownerMonster, so setMonsterDetails must have been called first; the owning
            // scene loads the model prefab before calling enter.
            createMonsterSprite(ownerMonster.MonsterModelId);
        }

        public void leave()
        {
            isClickReturn = false;
            infoTween.leave();
            rightBtnTween.leave();
            deleteMonsterSprite();
        }

        public bool isFinished()
        {
            // The panel counts as finished only when both the info block and the return-button
            // tweens report finished.
            return infoTween.IsFinished() && rightBtnTween.IsFinished();
        }

        public bool isChangeLocked()
        {
            // Two toggles in a row restore the original state, so this returns false and no lock
            // request is needed.
            return !(isOwnerLockedOld == ownerMonster.Locked);
        }

        public void onClickReturn()
        {
            isClickReturn = true;

            Director.SoundManager.Play(_seButtonCancel, 1f, 1f);
        }

        /// <summary>
        /// Toggles the lock only on the local model and refreshes the icon and button colour. The
        /// server is told later, by the owning scene, when isChangeLocked is true on return.
        /// </summary>
        public void onClickLocked()
        {
            ownerMonster.Locked = !ownerMonster.Locked;
            ShakeMonsterIcon shakeMonsterIcon = monsterIconObj.transform.GetComponent<ShakeMonsterIcon>();
            shakeMonsterIcon.setMonsterDetailsIcon(ownerMonster);
            float brightness = ownerMonster.Locked ? 0.5f : 1f;
            lockedBtnWid.color = new Color(brightness, brightness, brightness);
            lockedBtnColor.defaultColor = lockedBtnColor.hover = lockedBtnColor.pressed = lockedBtnWid.color;
        }
    }
}
