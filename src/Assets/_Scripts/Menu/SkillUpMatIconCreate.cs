/*
 * Builds the skill-up material slots of the monster box menu and keeps them in step with the
 * selection held by the shared SceneMonsterBox on the "MonsterBox" object. Start clones three
 * prefabs as children and lays a row of empty slot icons under the third clone. Update waits for
 * MonsterMatUpdateFlag. It then fills slots from SelectMonsters, writes the coin cost and HP/ATK
 * bonus totals back into SceneMonsterBox, blanks the remaining slots and raises further update
 * flags. When the player's coins fall short, Update keeps restarting a color tween on the cost
 * label so it blinks between white and light red.
 */
using UnityEngine;

namespace Pluto.Menu
{
    /// <summary>
    /// 
    ///   合成モンスター作成メニュー：モンスター用強化合成スキルアップ：ベース用アイコン作成クラス.
    /// </summary>
    public class SkillUpMatIconCreate : MonoBehaviour
    {
        /// <summary>
        /// Shared menu state looked up in Start; Update reads the selection and flags from it and
        /// writes the cost and bonus totals back to it.
        /// </summary>
        SceneMonsterBox _monsterData;

        /// <summary>
        /// Number of slots built in Start. Update needs SelectMonsters.Count to stay within it,
        /// because each selected monster is placed in the child named SkillUpMatIcon plus its
        /// index.
        /// </summary>
        [SerializeField]
        private int _iconNum = 4;
        [SerializeField]
        private float _iconStartPosX = -149.0f;
        [SerializeField]
        private float _iconPosY = -103.0f;
        /// <summary>
        /// Horizontal step between slots; with the defaults the four slots sit at x = -149, -21.5,
        /// 106 and 233.5.
        /// </summary>
        [SerializeField]
        private float _iconAddPosX = 127.5f;
        /// <summary>
        /// Slot prefab. It must hold a "NoMonsterIcon" child and an "Icon" child with UISprite,
        /// MonsterIconData and LevelFont/LevelNumFont children, all found by name.
        /// </summary>
        public GameObject _iconObject;
        /// <summary>
        /// Supplies the UIAtlas used for the "btn_add" sprite of empty slots.
        /// </summary>
        public GameObject _atlasObject;

        bool _costOverFlag = false;         // コインの足りない状態か？（デフォルトはチェックしない）
        GameObject _costOverObj = null;     // 主人公ステータス：コインオブジェクト
        float _delayTime = 0.0f;            // ディレイタイム
        float _switchTime = 0.4f;           // スイッチタイム
        /// <summary>
        /// Chooses the target color of the next blink tween and flips at every switch.
        /// </summary>
        bool _delayFlag = false;            // ディレイフラグ

        GameObject _skillUpConBgCloneObj;
        GameObject _skillUpConFontCloneObj;
        GameObject _skillUpConOtherCloneObj;
        [SerializeField]
        private GameObject _skillUpConBgObj;
        [SerializeField]
        private GameObject _skillUpConFontObj;
        [SerializeField]
        private GameObject _skillUpConOtherObj;

        // 初期化
        void Start()
        {
            // Each clone is given its prefab's name because later lookups, such as
            // "NeedCoinNumFont", search by these names.
            _skillUpConBgCloneObj = NGUITools.AddChild(gameObject, _skillUpConBgObj);
            _skillUpConBgCloneObj.name = _skillUpConBgObj.name;
            _skillUpConFontCloneObj = NGUITools.AddChild(gameObject, _skillUpConFontObj);
            _skillUpConFontCloneObj.name = _skillUpConFontObj.name;
            _skillUpConOtherCloneObj = NGUITools.AddChild(gameObject, _skillUpConOtherObj);
            _skillUpConOtherCloneObj.name = _skillUpConOtherObj.name;

            // Slots go under the third clone, which is also where Update finds them and the coin
            // label.
            GameObject objParent = _skillUpConOtherCloneObj;
            GameObject obj = _iconObject;
            Vector3 pos;
            float x = _iconStartPosX;
            float y = _iconPosY;

            for (int i = 0; i < _iconNum; i++)
            {
                GameObject iobj = NGUITools.AddChild(objParent, obj);
                iobj.name = "SkillUpMatIcon" + i;
                pos = iobj.transform.localPosition;
                pos.x = x;
                pos.y = y;
                iobj.transform.localPosition = pos;
                GameObject im = iobj.transform.FindChild("Icon").gameObject;
                UISprite spr = im.GetComponent<UISprite>();
                // Adding the slot index gives each slot's sprite its own draw depth.
                spr.depth += i;
                x += _iconAddPosX;
            }
            // Fetched last, so Update does nothing until Start has run and the slots exist.
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
        }
        
        // 更新
        void Update()
        {
            // モンスター強化合成素材モンスターのアイコン再作成
            if (_monsterData != null && _monsterData.MonsterMatUpdateFlag == true)
            {
                // Cleared first so one request causes one rebuild; the totals are then recomputed
                // from zero, so repeated requests never double count.
                _monsterData.MonsterMatUpdateFlag = false;

                // アイコン設定
                int iconCount = 0;
                // 各値リセット
                _monsterData.NeedCoinNum = _monsterData.GetAtkUp = _monsterData.GetHpUp = _monsterData.GetExpNum = 0;
                _monsterData.GetHpAdd = _monsterData.GetAtkAdd = 0;
                // モンスターが登録されているか？
                for (iconCount = 0; iconCount < _monsterData.SelectMonsters.Count; iconCount++)
                {
                    // The n-th selected monster always goes into slot n.
                    GameObject obj = _skillUpConOtherCloneObj.transform.FindChild("SkillUpMatIcon" + iconCount).gameObject;
                    GameObject imObj = obj.transform.FindChild("Icon").gameObject;

    				Pluto.Model.Monster monster = _monsterData.GetMonsterAt( iconCount );
                    MonsterBoxCommon monsterBoxCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
                    monsterBoxCommon.MonsterIconSetSprite(imObj, monster);

                    imObj.GetComponent<MonsterIconData>().BaseMonster = monster;

                    UISprite sprite = imObj.GetComponent<UISprite>();
                    UIWidget widget = sprite.GetComponent<UIWidget>();
                    // Filled slots are drawn at 100 units; empty ones are set to 50 further down.
                    widget.height = widget.width = 100;

                    // 各値設定
                    //@Change スキルアップ回数でチェック!!(2012/02/24)
                    if (iconCount + 1 + _monsterData.SelectMonster.SkillUpCount == 1)
                    {
                        // The cost tier is the skill-up number this material would reach: slot
                        // index + 1 + the base's SkillUpCount. With SkillUpCount 1, slot 0 uses
                        // SkillUpCoin2, slot 1 uses SkillUpCoin3, and slot 2 and any later slot
                        // use SkillUpCoin4.
                        _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin1;
                    }
                    else if (iconCount + 1 + _monsterData.SelectMonster.SkillUpCount == 2)
                    {
                        _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin2;
                    }
                    else if (iconCount + 1 + _monsterData.SelectMonster.SkillUpCount == 3)
                    {
                        _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin3;
                    }
                    else
                    {
                        _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin4;
                    }

                    _monsterData.GetHpAdd += _monsterData.SelectMonster.SkillUpBonusHp;
                    _monsterData.GetAtkAdd += _monsterData.SelectMonster.SkillUpBonusAtk;


                    // 表示チェック
                    GameObject levelFontObj = _skillUpConOtherCloneObj.transform.FindChild("SkillUpMatIcon" + iconCount + "/Icon/LevelFont").gameObject;
                    GameObject levelNumFontObj = _skillUpConOtherCloneObj.transform.FindChild("SkillUpMatIcon" + iconCount + "/Icon/LevelNumFont").gameObject;
                    levelFontObj.SetActive(true);
                    levelNumFontObj.SetActive(true);

                    monsterBoxCommon.MonsterIconLevelSet(levelFontObj, levelNumFontObj, monster);
                    _skillUpConOtherCloneObj.transform.FindChild("SkillUpMatIcon" + iconCount + "/NoMonsterIcon").gameObject.SetActive(false);
                }

                // モンスター強化合成ベースモンスターアイテムスキルアップ用コイン節約イベント
                if (_monsterData.MonsterEventOpenCheck(_monsterData.EventInfoMixCostSkillUp) == true)
                {
                    // Object2 is parsed and divided by 10000 to get a multiplier, and the total is
                    // rounded up. For example, "8000" gives 0.8, so 1234 coins become
                    // Ceiling(987.2) = 988.
                    double per = (float.Parse(_monsterData.EventInfoMixCostSkillUp.Object2))/10000;
                    _monsterData.NeedCoinNum = (long)System.Math.Ceiling(_monsterData.NeedCoinNum * per);
                }

                // Called once the loop has finished accumulating GetHpAdd and GetAtkAdd.
                _monsterData.SetMonsterHpAddParam(_monsterData.SelectMonster);
                _monsterData.SetMonsterAtkAddParam(_monsterData.SelectMonster);


                // あとはノーモンスターで埋めていく
                for (; iconCount < _iconNum; iconCount++)
                {
                    // iconCount continues from the number of selected monsters, so only the unused
                    // slots are switched to the empty look.
                    GameObject obj = _skillUpConOtherCloneObj.transform.FindChild("SkillUpMatIcon" + iconCount).gameObject;
                    GameObject imObj = obj.transform.FindChild("Icon").gameObject;
                    // A null BaseMonster marks the slot as empty for anything that reads
                    // MonsterIconData.
                    imObj.GetComponent<MonsterIconData>().BaseMonster = null;
                	UISprite sprite = imObj.GetComponent<UISprite>();

                    sprite.atlas = _atlasObject.GetComponent<UIAtlas>();
                    sprite.spriteName = "btn_add";
                    UIWidget widget = sprite.GetComponent<UIWidget>();
                    widget.height = widget.width = 50;

                    UIButton button = imObj.GetComponent<UIButton>();
                    if (button != null)
                    {
                        // The button's normal sprite is set as well, so UIButton state changes
                        // show "btn_add" and not the previous monster sprite.
                        button.normalSprite = sprite.spriteName;
                    }

                    obj.transform.FindChild("Icon/LevelFont").gameObject.SetActive(false);
                    obj.transform.FindChild("Icon/LevelNumFont").gameObject.SetActive(false);
                    obj.transform.FindChild("NoMonsterIcon").gameObject.SetActive(true);
                }

                // コスト表示用データベース
                UILabel font = _skillUpConOtherCloneObj.transform.FindChild("NeedCoinNumFont").gameObject.GetComponent<UILabel>();
                font.text = _monsterData.NeedCoinNum.ToString();

                // Blink state is reset before deciding again, so an earlier shortage stops
                // blinking once coins suffice.
                _costOverFlag = false;
                _delayTime = 0.0f;
                _monsterData.SkillUpBaseUpdateFlag = _monsterData.IconConfUpdateFlag = true;
                _monsterData.EnterBtnUpdateFlag = true;
                _costOverObj = _skillUpConOtherCloneObj.transform.FindChild("NeedCoinNumFont").gameObject;
                // With no player data loaded, the cost is treated as affordable. A shortage arms
                // the blink timer for one switch interval.
                if (gv.Instance.My != null && gv.Instance.My.Coin < _monsterData.NeedCoinNum)
                {
                    _costOverFlag = true;
                    _delayTime = _switchTime;
                }
                else
                {
                    // 0 / 255 is integer division and yields 0, so the label becomes pure yellow
                    // (1, 1, 0).
                    font.color = new Color((float)255 / 255, (float)255 / 255, 0 / 255);	// 黄色
                    if (_costOverObj.GetComponents<TweenColor>() != null)
                    {
                        // Removing the tweens keeps any earlier blink from overwriting the yellow.
                        TweenColor[] tc = _costOverObj.GetComponents<TweenColor>();
                        foreach (TweenColor t in tc)
                        {
                            DestroyImmediate(t, true);
                        }
                    }
                }
            }

            // Runs every frame, separately from the rebuild. The timer is armed only above, when
            // coins are short, and then rearms itself.
            if (_delayTime > 0.0f)
            {
                _delayTime -= Director.DeltaTime;
                if (_delayTime <= 0.0f)
                {
                    if (_costOverFlag == true)
                    {
                        // With _delayFlag set, the tween runs from light red (1, 0.6, 0.6) to
                        // white, otherwise the reverse. Each lasts 0.01 s less than _switchTime,
                        // so it ends before the next one starts.
                        if (_delayFlag == true)
                        {
                            // 白色
                            TweenColor tc = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color((float)255/255, (float)255/255, (float)255/255));
                            tc.from = new Color((float)255 / 255, (float)153 / 255, (float)153 / 255);
                            tc.method = UITweener.Method.BounceIn;
                        }
                        else
                        {
                            // 赤色
                            TweenColor tc = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color((float)255 / 255, (float)153 / 255, (float)153 / 255));
                            tc.from = new Color((float)255/255, (float)255/255, (float)255/255);
                            tc.method = UITweener.Method.BounceIn;
                        }
                    }
                    // Rearming keeps the blink switching every _switchTime (0.4 s by default)
                    // until the next rebuild resets _delayTime.
                    _delayFlag = !_delayFlag;
                    _delayTime = _switchTime;
                }
            }
        }
    }
}
