/*
 * Drives one monster icon in a menu list. The set methods store a monster, an icon kind and a sort
 * mode and raise reserveUpdate, and some of them also rebind or disable the attached UIButton.
 * OnPress records the press state and where the scroll view was. updateHoldBtn, when polled, opens
 * the monster details after a half-second hold, unless the list has scrolled in the meantime.
 * updateSortInfo rewrites the children under "InfoSet" to show level, cost, attack, HP or type
 * according to the sort mode. Opening details needs setMonsterDetails to have been called and a
 * "Scene" object to have been found in Awake.
 */
using UnityEngine;

namespace Pluto.Menu
{
    public partial class ShakeMonsterIcon : MonoBehaviour
    {
        /**
         * アイコン種別
         */
        enum IconType
        {
            // 共通
            Common = 0x00,
            // タップオープン
            TapOpen,
            // モンスター詳細
            Details = 0x02,
            // パーティ選択
            PartySelect = 10,
            // メンバー選択
            MemberSelect,
            // メンバー除外
            MemberRemove,
        }

        //--------------------------------------------------------------------------------------------------------------

        private UIDragScrollView drag;
        /// <summary>
        /// Found by the object name "Scene" in Awake and used to switch to the "MonsterDetails"
        /// state.
        /// </summary>
        private SceneShakeBase scene;
        /// <summary>
        /// A null value means the icon shows no monster; setMemberRemoveIcon and resetMonsterIcon
        /// both set it to null.
        /// </summary>
        private Pluto.Model.Monster memberMonster = null;
        private IconType type;

        /// <summary>
        /// Set only through setMonsterDetails; while it is null, onClickMonsterDetails does
        /// nothing.
        /// </summary>
        private MonsterDetails monsterDetails = null;

        // ボタンフラグ
        private float nextTime = 0;
        private bool isPressed = false;
        private bool reserveUpdate = false;
        /// <summary>
        /// Chooses which stat updateSortInfo shows; only setMemberSelectIcon takes the caller's
        /// mode, and the others reset it to LEVEL or leave it as it is.
        /// </summary>
        private SceneMonsterBox.SORT_MODE sortMode = SceneMonsterBox.SORT_MODE.LEVEL;

        // ボタンホールドタイマー
        private float intervalAction = 0.5f;

        // スクロールビューでドラッグしているか
        private bool isPressNotScroll = true;
        /// <summary>
        /// The scroll view's local position at press-down; updateHoldBtn measures movement from
        /// here to tell a hold from a drag.
        /// </summary>
        private Vector3 scrollPos = Vector3.zero;
        public bool Pressed { get { return isPressed; } }
        public Pluto.Model.Monster MemberMonster { get { return memberMonster; } }

        /// <summary>
        /// drag must be found here, because OnPress and updateHoldBtn read drag.scrollView without
        /// a null check.
        /// </summary>
        private void Awake()
        {
            drag = GetComponent<UIDragScrollView>();
            GameObject sceneObj = GameObject.Find("Scene");
            if (sceneObj != null)
                scene = sceneObj.transform.GetComponent<SceneShakeBase>();
        }

        #region UIEvent
        // 押下でイベント
        private void OnPress(bool isDown)
        {
            if (memberMonster != null)
            {
                if (isDown)
                    Logger.info("OnPressTap:" + memberMonster.MonsterModelId);
                else
                    Logger.info("OnPressRelease:" + memberMonster.MonsterModelId);
            }

            // Cleared on every press event and set again only on press-down, so a release always
            // ends hold tracking.
            isPressNotScroll = false;
            if (isDown)
            {
                isPressNotScroll = true;
                scrollPos = drag.scrollView.transform.localPosition;
            }

            isPressed = isDown;
            // Both press and release restart the hold timer, but after a release isPressed is
            // false, so the timer matters only for the next press.
            nextTime = Time.realtimeSinceStartup + intervalAction;
        }

        /// <summary>
        /// モンスターを指定して、アイコン生成
        /// </summary>
        /// <param name="monster"></param>
        /// <param name="isTap"></param>
        public void setMonsterIcon(Pluto.Model.Monster monster, bool isTap = false)
        {
            // Only icons built with isTap get the TapOpen kind; the rest become Common.
            type = isTap ? IconType.TapOpen : IconType.Common;
            memberMonster = monster;
            sortMode = SceneMonsterBox.SORT_MODE.LEVEL;
            reserveUpdate = true;
            // Update is called at once, right after reserveUpdate is set, instead of waiting for
            // the next frame.
            Update();

            // ボタンをセット
            UIButton btn = gameObject.transform.GetComponent<UIButton>();
            btn.isEnabled = true;
            // EventDelegate.Set replaces any handlers already bound, so a tap icon's click opens
            // the details and any other icon's click goes to the empty onClick.
            if (isTap)
                EventDelegate.Set(btn.onClick, onClickMonsterDetails);
            else
                EventDelegate.Set(btn.onClick, onClick);
        }

        /// <summary>
        /// モンスターを指定して、アイコン生成
        /// </summary>
        /// <param name="monster"></param>
        public void setTapOpenMonsterIcon(Pluto.Model.Monster monster)
        {
            // Unlike setMonsterIcon, this keeps the current icon kind and button binding and only
            // swaps the monster.
            memberMonster = monster;
            sortMode = SceneMonsterBox.SORT_MODE.LEVEL;
            reserveUpdate = true;
        }

        /// <summary>
        /// モンスター詳細アイコンを更新
        /// </summary>
        /// <param name="monster"></param>
        public void setMonsterDetailsIcon(Pluto.Model.Monster monster)
        {
            // タイプを変更
            type = IconType.Details;
            memberMonster = monster;
            sortMode = SceneMonsterBox.SORT_MODE.LEVEL;
            reserveUpdate = true;

            // データ無効ボタンにする
            UIButton btn = gameObject.transform.GetComponent<UIButton>();
            // A details icon only displays data, so its button is disabled and gets no click.
            btn.isEnabled = false;
        }

        /// <summary>
        /// パーティ選択アイコンを更新
        /// </summary>
        /// <param name="monster"></param>
        public void setPartySelectIcon(Pluto.Model.Monster monster)
        {
            // タイプを変更
            type = IconType.PartySelect;
            memberMonster = monster;
            sortMode = SceneMonsterBox.SORT_MODE.LEVEL;
            reserveUpdate = true;
        }

        /// <summary>
        /// メンバー選択可アイコンを更新
        /// </summary>
        /// <param name="monster"></param>
        /// <param name="mode"></param>
        public void setMemberSelectIcon(Pluto.Model.Monster monster, SceneMonsterBox.SORT_MODE mode)
        {
            // タイプを変更
            type = IconType.MemberSelect;
            memberMonster = monster;

            if (memberMonster != null)
                Logger.info("setMemberSelectIcon:" + memberMonster.Id);

            sortMode = mode;
            reserveUpdate = true;
        }

        /// <summary>
        /// メンバー除外アイコンを更新
        /// </summary>
        public void setMemberRemoveIcon()
        {
            // タイプを変更
            type = IconType.MemberRemove;
            // A remove icon holds no monster, and sortMode keeps whatever value it had before.
            memberMonster = null;
            reserveUpdate = true;
        }

        /// <summary>
        /// アイコンを初期状態に戻す
        /// </summary>
        public void resetMonsterIcon()
        {
            type = IconType.Common;
            memberMonster = null;
            sortMode = SceneMonsterBox.SORT_MODE.LEVEL;
            reserveUpdate = true;

            // ボタンを戻す
            UIButton btn = gameObject.transform.GetComponent<UIButton>();
            btn.isEnabled = true;
            // Puts back the default handler, in case setMonsterIcon with isTap or setClickEvent
            // had replaced it.
            EventDelegate.Set(btn.onClick, onClick);
        }

        //クリックイベントの設定
        public void setClickEvent(MonoBehaviour target, string methodName)
        {
            UIButton btn = gameObject.transform.GetComponent<UIButton>();
            btn.isEnabled = true;
            // Clearing first leaves the new delegate as the only handler.
            btn.onClick.Clear();
            EventDelegate e = new EventDelegate(target, methodName);
            // The named method must take at least one parameter; it receives this icon's
            // GameObject, so the target can tell which icon was clicked.
            e.parameters[0].obj = gameObject;
            btn.onClick.Add(e);
        }

        /// <summary>
        /// モンスター詳細のオブジェクト設定
        /// </summary>
        /// <param name="details"></param>
        public void setMonsterDetails(MonsterDetails details)
        {
            monsterDetails = details;
        }

        /**
         * ソートモードに合わせた情報を表示
         */
        public void updateSortInfo()
        {
            // Every sort branch below reads data, so this must only be called while memberMonster
            // is set.
            Pluto.Model.Monster data = memberMonster;
            // Needs the child paths InfoSet/Level/Label, InfoSet/Level/LevelCount and
            // InfoSet/BlueArrow to exist.
            GameObject setObj = gameObject.transform.FindChild("InfoSet").gameObject;
            GameObject labelObj = setObj.transform.FindChild("Level").FindChild("Label").gameObject;
            GameObject numberObj = setObj.transform.FindChild("Level").FindChild("LevelCount").gameObject;

            UISprite label = labelObj.GetComponent<UISprite>();
            var number = numberObj.GetComponent<NguiSimpleNumber>();
            GameObject effectObj = setObj.transform.FindChild("BlueArrow").gameObject;

            // 背景エフェクト非表示
            effectObj.SetActive(false);

            // Levelの場合は左寄せで、レべぅ表記
            var tagObj = labelObj.transform.FindChild("MaxLevel");
            if (tagObj != null)
                tagObj.gameObject.SetActive(false);

            // Reset on every call, so the HP branch's narrower scale and any earlier layout don't
            // carry over into the next mode.
            numberObj.transform.localPosition = new Vector3(-60f, 0f, 0f);
            numberObj.transform.localScale = Vector3.one * 0.85f;
            switch (sortMode)
            {
                case SceneMonsterBox.SORT_MODE.GET:
                case SceneMonsterBox.SORT_MODE.LEVEL:
                case SceneMonsterBox.SORT_MODE.ELEMENT:
                case SceneMonsterBox.SORT_MODE.RARE:
                    // Digits is assigned only when it differs, which skips a write when the value
                    // is already right.
                    if (number.Digits != 2)
                        number.Digits = 2;
                    number.Color = new Color(1f, 1f, 1f);
                    number.Value = (int)data.Level;
                    number.UpdateNum();

                    // Lvを表示
                    labelObj.SetActive(true);

                    // Lvの場合は左寄せで、レべぅ表記
                    if (data.Level < data.MaxLevel)
                    {
                        label.spriteName = "icon_lv";
                        label.width = 35;
                        numberObj.SetActive(true);
                    }
                    else
                    {
                        if (tagObj != null)
                            tagObj.gameObject.SetActive(true);
                        label.spriteName = "icon_lvmax2";
                        numberObj.SetActive(false);
                    }
                    break;
                // Cost is shown without the Lv label, with three digits.
                case SceneMonsterBox.SORT_MODE.COST:
                    labelObj.SetActive(false);
                    numberObj.SetActive(true);

                    if (number.Digits != 3)
                        number.Digits = 3;
                    number.Color = new Color(1f, 1f, 1f);
                    number.Value = (int)data.Cost;
                    number.UpdateNum();
                    break;
                case SceneMonsterBox.SORT_MODE.ATK:
                    // ATKの場合は左寄せで、ATK表記
                    labelObj.SetActive(false);
                    numberObj.SetActive(true);

                    if (number.Digits != 6)
                        number.Digits = 6;
                    number.Color = new Color(1f, 0.4f, 0.4f);
                    // The displayed attack is the base plus the bonus, so 1200 plus 300 shows 1500
                    // in a six-digit red number.
                    number.Value = (int)(data.Attack + data.AttackAddition);
                    number.UpdateNum();
                    break;
                case SceneMonsterBox.SORT_MODE.HP:
                    // HPの場合は左寄せで、HP表記
                    labelObj.SetActive(false);
                    numberObj.SetActive(true);

                    numberObj.transform.localPosition = new Vector3(-60f, 0f, 0f);
                    if (number.Digits != 6)
                        number.Digits = 6;
                    number.Color = new Color(0.6f, 1f, 0f);
                    number.Value = (int)(data.Hp + data.HpAddition);
                    // The HP number is squeezed to 0.75 on the x axis only, unlike the uniform
                    // 0.85 of the other modes.
                    numberObj.transform.localScale = new Vector3(0.75f, 0.85f, 0.85f);
                    number.UpdateNum();
                    break;
                case SceneMonsterBox.SORT_MODE.TYPE:
                    // タイプモンスターの場合は中央寄せで、画像のみ表示
                    numberObj.SetActive(false);
                    // This local hides the field of the same name; only the monster's type is read
                    // here.
                    gv.MonsterType type = data.Type;
                    // A type outside the Attack to Normal range leaves the label exactly as it was
                    // before.
                    if (type >= gv.MonsterType.Attack && type <= gv.MonsterType.Normal)
                    {
                        switch (type)
                        {
                            case gv.MonsterType.Attack:
                                // ATK、ファランクスタイプ
                                labelObj.SetActive(true);
                                label.spriteName = "icon_type_atk";
                                label.width = 44;
                                labelObj.transform.localPosition = new Vector3(-17f, 0f, 1f);
                                break;
                            case gv.MonsterType.PhysicalFitness:
                                // HP、ガーディアンタイプ
                                labelObj.SetActive(true);
                                label.spriteName = "icon_type_hp";
                                label.width = 41;
                                labelObj.transform.localPosition = new Vector3(-15f, 0f, 1f);
                                break;
                            case gv.MonsterType.combo:
                                // COMBO、バランスタイプ
                                labelObj.SetActive(true);
                                label.spriteName = "icon_type_combo";
                                label.width = 59;
                                labelObj.transform.localPosition = new Vector3(-24f, 0f, 1f);
                                break;
                            case gv.MonsterType.chain:
                                // CHAIN、デストロイヤータイプ
                                labelObj.SetActive(true);
                                label.spriteName = "icon_type_chain";
                                label.width = 68;
                                labelObj.transform.localPosition = new Vector3(-26f, 0f, 1f);
                                break;
                            // Every type in range other than the four listed, Normal included,
                            // uses the SP sprite.
                            default: // SP
                                labelObj.SetActive(true);
                                label.spriteName = "icon_type_sp";
                                label.width = 46;
                                labelObj.transform.localPosition = new Vector3(-19f, 0f, 1f);
                                break;
                        }
                    }
                    break;
            }
        }

        private void updateHoldBtn()
        {
            // After the deadline passes while the icon is held still, details open once; clearing
            // isPressed stops a repeat until the next press.
            if (isPressed && isPressNotScroll && nextTime < Time.realtimeSinceStartup)
            {
                nextTime = Time.realtimeSinceStartup + intervalAction;
                isPressed = false;
                onClickMonsterDetails();
            }
            if(isPressed && isPressNotScroll)
            {
                // A scroll move of more than one unit since press-down turns this into a drag, so
                // the hold can no longer open details.
                if((drag.scrollView.transform.localPosition - scrollPos).magnitude > 1f)
                {
                    isPressNotScroll = false;
                }
            }
        }

        // クリック時
        public void onClick()
        {

        }

        // 装備リストから詳細を開く
        public void onClickMonsterDetails()
        {
            // Both a monster and a details panel are required; if either is missing, no sound
            // plays and the state doesn't change.
            if (memberMonster != null && monsterDetails != null)
            {
                Logger.info("<color=yellow>onClickMonsterDetails:" + memberMonster.MonsterModelId + "</color>");
                Director.SoundManager.Play("se_button_decide", 1.0f, 1.0f);
                // The panel is loaded with the monster before the scene switches to it, so it
                // shows this monster when it opens.
                monsterDetails.setMonsterDetails(memberMonster);
                scene.setState("MonsterDetails");
            }
        }
        #endregion//UIEvent
    }
}
