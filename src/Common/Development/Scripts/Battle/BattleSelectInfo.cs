/*
 * Shows a selection cursor and an info panel on a party icon. Enable attaches the object under the
 * selected unit's icon, and a StateStack moves through wait, enter, main and leave stages using
 * tweens. Wait pushes Enter while enabled. Enter fills the HP gauge and tap-skill icon, then swaps
 * to Main when its tweens end. Main swaps to Leave when the selection changes or Enable turns off,
 * and Leave pulls itself once its tweens finish.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Engine;

namespace Pluto.Battle
{
    public class BattleSelectInfo : BattleUIBase
    {
        public PLBtlUnit SelectIconUnit
        {
            get { return selectIconUnit; }
            set { selectIconUnit = value; }
        }

        /// <summary>
        /// Setting this to true needs SelectIconUnit already set, with an icon that carries
        /// BattlePartyIcon, because the object is reparented under that icon's NavelObject.
        /// </summary>
        public bool Enable
        {
            set
            {
                if (value)
                {
                    BattlePartyIcon bpi = selectIconUnit.IconObject.GetComponent<BattlePartyIcon>();
                    this.transform.parent = bpi.NavelObject.transform;
                    this.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
                }

                enableFlg = value;
            }
        }

        [SerializeField]
        private GameObject selectCursor;

        [SerializeField]
        private GameObject monsterInfo;

        [SerializeField]
        private BattleLifeGauge hpGauge;

        [SerializeField]
        private SpriteRenderer tapSkillIcon;

        [SerializeField]
        private List<Sprite> tapSprite = new List<Sprite>();

        /// <summary>
        /// Holds the PopId of the unit shown when Enter ran; StateMain compares against it to
        /// detect a change of selection.
        /// </summary>
        private int nowSelectIcon = -1;
        private bool enableFlg = false;
        private PLBtlUnit selectIconUnit = null;

        protected override void Start()
        {
            base.Start();

            monsterInfo.SetActive(false);
            selectCursor.SetActive(false);

            hpGauge.IsIconUI = true;

            State.Push(StateWait);
        }

        protected override void Update()
        {
            base.Update();
        }

        private StateStack.Result StateWait()
        {
            var r = StateStack.Result.Yield;
            if (selectIconUnit == null)
            {
                return r;
            }
            if(this.enableFlg)
            {
                State.Push(StateEnter);
            }
            else
            {
                monsterInfo.SetActive(false);
                selectCursor.SetActive(false);
            }
            return (r);
        }

        private StateStack.Result StateEnter()
        {
            var r = StateStack.Result.Yield;
            if (State.Begin)
            {
                monsterInfo.SetActive(true);
                selectCursor.SetActive(true);

                this.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

                // A missing id counts as 1. int.Parse throws on text that is not a number; an id
                // of "3" picks tapSprite[2].
                int tapSkillId = 1;
                if (selectIconUnit.MonsterData.TapSkillId != null)
                {
                    tapSkillId = int.Parse(selectIconUnit.MonsterData.TapSkillId);
                }

                //範囲外（0など）のタップスキルIDは1として扱う
                if (tapSkillId < 1 || tapSkillId > tapSprite.Count) tapSkillId = 1;

                tapSkillIcon.sprite = tapSprite[tapSkillId - 1];

                hpGauge.OwnerUnit = selectIconUnit;
                hpGauge.IsReset = true;
                nowSelectIcon = selectIconUnit.PopId;

                PlayTweenWithTagId("InfoEnter", true);
                PlayTweenWithTagId("CursorEnter", true);
            }

            if (TweenEndFlg)
            {
                State.Swap(StateMain);
            }
            return r;
        }

        private StateStack.Result StateMain()
        {
            var r = StateStack.Result.Yield;
            if (selectIconUnit.PopId != nowSelectIcon || !enableFlg)
            {
                State.Swap(StateLeave);
            }

            return r;
        }

        private StateStack.Result StateLeave()
        {
            var r = StateStack.Result.Yield;
            if (State.Begin)
            {
                PlayTweenWithTagId("InfoLeave", true);
                PlayTweenWithTagId("CursorLeave", true);
            }
            if (TweenEndFlg)
            {
                // Removes Leave, which Enter had swapped in for itself, so the StateWait pushed in
                // Start runs again.
                State.Pull();
            }

            return r;
        }

        /// <summary>
        /// Drops the panel 100 units down without changing state; StateEnter restores its position
        /// the next time it begins.
        /// </summary>
        public void SlideHide()
        {
            this.transform.localPosition = new Vector3(0.0f, -100.0f, -1.0f);
        }
    }
}
