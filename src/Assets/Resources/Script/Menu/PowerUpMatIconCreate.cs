/*
 * Shows the row of power-up material icons and turns the current material selection into preview
 * numbers. Start clones three panel prefabs as children and lays out _iconNum icon slots named
 * PowerUpMatIcon0, PowerUpMatIcon1 and so on, which Update later finds by name. When
 * SceneMonsterBox.MonsterMatUpdateFlag is set, Update resets the totals on SceneMonsterBox and
 * fills one slot per selected material while summing cost, experience and HP/attack additions. It
 * then turns the remaining slots into add placeholders, writes the coin and experience labels,
 * sets the ExpGauge and raises IconUpdateFlag. NeedCoinNum computed here is what PowerUpEnterBtn
 * compares against Coin. The tail of Update runs every frame and makes the coin label blink while
 * coins are short.
 */
using UnityEngine;
using System;

namespace Pluto.Menu
{
    /// <summary>
    /// 強化素材アイコン生成クラス
    /// </summary>
    public class PowerUpMatIconCreate : MonoBehaviour
    {
        /// <summary>
        /// アイコンPrefab
        /// </summary>
        [SerializeField]
        GameObject _iconObject;
        /// <summary>
        /// アトラス画像 GameObject
        /// </summary>
        [SerializeField]
        GameObject _atlasObject;
        /// <summary>
        /// 表示モンスターの数
        /// </summary>
        [SerializeField]
        int _iconNum = 5;
        /// <summary>
        /// アイコン起点座標X
        /// </summary>
        [SerializeField]
        float _iconStartPosX = -265f;
        /// <summary>
        /// アイコン起点座標Y
        /// </summary>
        [SerializeField]
        float _iconPosY = -120f;
        /// <summary>
        /// アイコン加算座標X
        /// </summary>
        [SerializeField]
        float _iconAddPosX = 128f;

        /// <summary>
        /// Shared selection and totals; Update does nothing until Start has found it.
        /// </summary>
        SceneMonsterBox _monsterData;

        /// <summary>
        /// Period in seconds of each blink half-cycle; each tween lasts 0.01 s less.
        /// </summary>
        private float _switchTime = 0.4f;

        /// <summary>
        /// Pixels per character used to shift the ExpNextFont label left of the number.
        /// </summary>
        private int _fontXOfs = 14;

        [SerializeField]
        GameObject _powerUpConBgObj;
        [SerializeField]
        GameObject _powerUpConFontObj;
        [SerializeField]
        GameObject _powerUpConOtherObj;

        /// <summary>
        /// Set only when the refresh finds coins below NeedCoinNum; it decides whether timer
        /// expiries start tweens.
        /// </summary>
        private bool _costOverFlag;
        private float _delayTime;
        /// <summary>
        /// Toggled on every timer expiry to alternate the tween direction.
        /// </summary>
        private bool _delayFlag;
        GameObject _costOverObj;

        GameObject _powerUpConBgCloneObj;
        GameObject _powerUpConFontCloneObj;
        GameObject _powerUpConOtherCloneObj;

        void Start()
        {
            // Clones keep the prefab names so the FindChild lookups in Update work on them.
            _powerUpConBgCloneObj = NGUITools.AddChild(this.gameObject, _powerUpConBgObj);
            _powerUpConBgCloneObj.name = _powerUpConBgObj.name;
            _powerUpConFontCloneObj = NGUITools.AddChild(this.gameObject, _powerUpConFontObj);
            _powerUpConFontCloneObj.name = _powerUpConFontObj.name;
            _powerUpConOtherCloneObj = NGUITools.AddChild(this.gameObject, _powerUpConOtherObj);
            _powerUpConOtherCloneObj.name = _powerUpConOtherObj.name;

            var parentObj = this.gameObject;

            var pos = new Vector3( _iconStartPosX, _iconPosY, 0f );

            // Slots are spaced _iconAddPosX apart, e.g. -265, -137, -9, 119, 247 for the default
            // five.
            for (int i = 0; i < _iconNum; i++)
            {
                //強化素材アイコン
                var matIconGo = NGUITools.AddChild( parentObj, _iconObject );
                // Update finds slots by this name, so SelectMonsters.Count must not exceed
                // _iconNum or its lookups fail.
                matIconGo.name = "PowerUpMatIcon" + i;
                matIconGo.transform.localPosition = pos;

                var iconGameObject = matIconGo.transform.FindChild("Icon").gameObject;
                var sprite = iconGameObject.GetComponent<UISprite>();
                // Later slots get a higher depth and draw above earlier ones where they overlap.
                sprite.depth += i;

                pos.x += _iconAddPosX;
            }

            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
        }

        void Update()
        {
            if (_monsterData != null && _monsterData.MonsterMatUpdateFlag)
            {
                _monsterData.MonsterMatUpdateFlag = false;

                // Declared outside the first loop so the placeholder loop resumes at the first
                // slot with no material.
                int i = 0;
                long cost = 0;
                // Totals are rebuilt from zero on each refresh rather than added to.
                _monsterData.GetAtkUp = _monsterData.GetHpUp = _monsterData.GetExpNum =
                    _monsterData.NeedCoinNum = _monsterData.GetAtkAdd = _monsterData.GetHpAdd = 0;

                GameObject go;
                UIWidget widget;
                ExpGauge gauge;

                for ( i = 0; i < _monsterData.SelectMonsters.Count; i++ ) {
                    var itemGo = this.gameObject.transform.FindChild("PowerUpMatIcon" + i).gameObject;
                    var iconGameObject = itemGo.transform.FindChild("Icon").gameObject;

                    var monster = _monsterData.GetMonsterAt( i );
                    MonsterBoxCommon commonScript = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();

                    commonScript.MonsterIconSetSprite(iconGameObject, monster);

                    iconGameObject.GetComponent<MonsterIconData>().BaseMonster = monster;
                    var uiSprite = iconGameObject.GetComponent<UISprite>();
                    widget = uiSprite.GetComponent<UIWidget>();
                    widget.height = widget.width = 100;

                    // Raw material experience, later halved into the coin cost.
                    cost += monster.MaterialExperience;

                    // Same element as the base monster applies Rules.PowerUpSameElementMultiplier
                    // and rounds up; otherwise the product is truncated.
                    if ( monster.Element == _monsterData.SelectMonster.Element ) {
                        // Each CompPowerUpItem adds 10%, e.g. CompPowerUpItem 2 and
                        // MaterialExperience 100 give 100 * 1.2 = 120 for a different element.
                        _monsterData.GetExpNum += (long)Math.Ceiling( monster.MaterialExperience * Rules.PowerUpSameElementMultiplier
                                                                      * ( ( _monsterData.CompPowerUpItem * 0.1 ) + 1 ) );
                    } else {
                        _monsterData.GetExpNum += (long)( monster.MaterialExperience
                                                          * ( ( _monsterData.CompPowerUpItem * 0.1 ) + 1 ) );
                    }

                    go = itemGo.transform.FindChild("Icon/LevelFont").gameObject;
                    go.SetActive(true);
                    var monsterLevelFontGo = itemGo.transform.FindChild("Icon/LevelFontNum").gameObject;
                    monsterLevelFontGo.SetActive(true);
                    commonScript.MonsterIconLevelSet(go, monsterLevelFontGo, monster);

                    _monsterData.GetHpAdd += monster.HpAddition;
                    _monsterData.GetAtkAdd += monster.AttackAddition;

                    itemGo.transform.FindChild("NoMonsterIcon").gameObject.SetActive(false);
                }

                // Called after the loop, once HP and attack additions for all materials are
                // summed.
                _monsterData.SetMonsterHpAddParam(_monsterData.SelectMonster);
                _monsterData.SetMonsterAtkAddParam(_monsterData.SelectMonster);

                // Half the summed material experience, rounded up, e.g. cost 101 gives 51.
                _monsterData.NeedCoinNum = (long)Math.Ceiling(cost * 0.5);

                for ( ; i < _iconNum; i++ ) {
                    var itemGo = this.gameObject.transform.FindChild("PowerUpMatIcon" + i).gameObject;
                    var iconGameObject = itemGo.transform.FindChild("Icon").gameObject;

                    iconGameObject.GetComponent<MonsterIconData>().BaseMonster = null;
                    var uiSprite = iconGameObject.GetComponent<UISprite>();
                    UIAtlas atlasEmpty = _atlasObject.GetComponent<UIAtlas>();
                    uiSprite.atlas = atlasEmpty;
                    uiSprite.spriteName = "btn_add";

                    widget = uiSprite.GetComponent<UIWidget>();
                    // Placeholder slots use a 50-pixel sprite against 100 for filled slots.
                    widget.height = widget.width = 50;

                    UIButton pluto_guiButton = iconGameObject.GetComponent<UIButton>();
                    if ( pluto_guiButton != null ) {
                        // Keeps the button's normal sprite matching the placeholder so it is not
                        // switched back on state changes.
                        pluto_guiButton.normalSprite = uiSprite.spriteName;
                    }

                    go = itemGo.transform.FindChild ("Icon/LevelFont").gameObject;
                    go.SetActive (false);
                    var monsterLevelFontGo = itemGo.transform.FindChild ("Icon/LevelFontNum").gameObject;
                    monsterLevelFontGo.SetActive (false);

                    itemGo.transform.FindChild("NoMonsterIcon").gameObject.SetActive(true);
                }

                { // 右下のデータはかえる

                    var coinLabel = _powerUpConOtherCloneObj.transform.FindChild( "NeedCoinNumFont" ).gameObject.GetComponent<UILabel>();
                    coinLabel.text = _monsterData.NeedCoinNum.ToString();

                    _costOverFlag = false;

                    _delayTime = 0;
                    _costOverObj = _powerUpConOtherCloneObj.transform.FindChild( "NeedCoinNumFont" ).gameObject;
                    // Coins short of NeedCoinNum arm the blink timer; with My null no blink is
                    // armed.
                    if ( UniqueComponent<gv>.Instance.My != null && UniqueComponent<gv>.Instance.My.Coin < _monsterData.NeedCoinNum ) {
                        _costOverFlag = true;
                        _delayTime = _switchTime;

                    } else {
                        // Affordable cost shows yellow, and any blink tweens left on the label are
                        // destroyed.
                        coinLabel.color = new Color( 1.0f, 1.0f, 0.0f );
                        if ( _costOverObj.GetComponents<TweenColor>() != null ) {

                            var colors = _costOverObj.GetComponents<TweenColor>();
                            foreach ( var color in colors ) {
                                DestroyImmediate( color, true );
                            }
                        }
                    }

                    var expLabel = _powerUpConOtherCloneObj.transform.FindChild( "GetExpNumFont" ).gameObject.GetComponent<UILabel>();
                    expLabel.text = _monsterData.GetExpNum.ToString();

                    gauge = _powerUpConOtherCloneObj.transform.FindChild( "Gauge" ).gameObject.GetComponent<ExpGauge>();

                    //コンポーネントを設定
                    long nowLevelExperience = _monsterData.SelectMonster.NowLevelExperience; //選択経験値

                    // Zero experience gives the fixed values 1 and 0.
                    if ( _monsterData.SelectMonster.Experience == 0 ) { //経験値設定
                        gauge.StartGauge = 1.0f;
                        gauge.EndGauge = 0.0f;
                    } else if ( _monsterData.SelectMonster.Level == _monsterData.SelectMonster.MaxLevel ) { // MAXだったら
                        gauge.StartGauge = 99.9f;
                        gauge.EndGauge = 100f;
                    } else {
                        GameHelper.Log( "Exp " + _monsterData.SelectMonster.Experience.ToString() + " " + nowLevelExperience.ToString() + " " + _monsterData.GetExpNum.ToString() );
                        // Percentage through the current level, e.g. Experience 150,
                        // NowLevelExperience 100, NextExperience 200 gives 50 / 1.0 = 50.
                        gauge.EndGauge = (float)((_monsterData.SelectMonster.Experience - nowLevelExperience) / ( ( _monsterData.SelectMonster.NextExperience - nowLevelExperience )  / 100.0 ) );
                        gauge.StartGauge -= 0.1f;
                    }

                    if ( _monsterData.SelectMonster.Experience + _monsterData.GetExpNum <= 0 ) {
                        gauge.StartUnderGauge = 0f;
                    } else {
                        // Same percentage after the gain, e.g. 150 + 30 gained gives (180 - 100) /
                        // 1.0 = 80.
                        gauge.StartUnderGauge = (float)( ( ( _monsterData.SelectMonster.Experience + _monsterData.GetExpNum ) - nowLevelExperience ) / ( ( _monsterData.SelectMonster.NextExperience - nowLevelExperience )  / 100.0 ) );
                    }

                    // Second colour only when experience is gained and there is a next level
                    // threshold.
                    if ( _monsterData.GetExpNum > 0 && _monsterData.SelectMonster.NextExperience != 0 ) {
                        gauge.SwitchColor = true;
                    } else {
                        gauge.SwitchColor = false;
                    }

                    {
                        var nextExpNumGo = _powerUpConOtherCloneObj.transform.FindChild( "ExpNextNumFont" ).gameObject;
                        var nextExpLabel = nextExpNumGo.GetComponent<UILabel>();

                        // A NextExperience of 0 is shown as 0; otherwise the remaining amount,
                        // e.g. 200 - 150 = 50.
                        if ( _monsterData.SelectMonster.NextExperience == 0 ) {
                            nextExpLabel.text = _monsterData.SelectMonster.NextExperience.ToString();
                        } else {
                            nextExpLabel.text = ( _monsterData.SelectMonster.NextExperience - _monsterData.SelectMonster.Experience ).ToString();
                        }

                        var textWidth = nextExpLabel.text.Length;
                        var nextExpLabelPosition = nextExpLabel.transform.parent.gameObject.transform.FindChild( "ExpNextFont" ).gameObject;
                        Vector3 nextExpLabelPos = nextExpNumGo.transform.localPosition;
                        Vector3 nextExpFontLabelPos = nextExpLabelPosition.transform.localPosition;
                        // Shifts left by 14 pixels per character, e.g. "50" moves 28 pixels, and
                        // ExpNextFont takes that x.
                        nextExpLabelPos.x -= ( _fontXOfs * textWidth );
                        nextExpFontLabelPos.x = nextExpLabelPos.x;
                        nextExpLabelPosition.transform.localPosition = nextExpFontLabelPos;
                    }

                    if ( ! _monsterData.IconUpdateFlag ) {
                        // Signals that the material icons were rebuilt in this refresh.
                        _monsterData.IconUpdateFlag = true;
                    }

                }
            }

            // Runs every frame, not only on refresh; a refresh with enough coins sets _delayTime
            // to 0, which stops it.
            if ( _delayTime > 0.0f ) {
                _delayTime -= Director.DeltaTime;
                if ( _delayTime <= 0 ) {
                    if ( _costOverFlag == true ) {

                        if ( _delayFlag == true) {

                            // _delayFlag true fades from pink back to white; false fades white to
                            // pink, so consecutive expiries alternate.
                            var colorTweener = TweenColor.Begin( _costOverObj, _switchTime - 0.01f, new Color( 1.0f, 1.0f, 1.0f ) );
                            colorTweener.from = new Color( 1.0f, 0.6f, 0.6f );
                            colorTweener.method = UITweener.Method.BounceIn; // ゆっくり始まり。早く間隔を縮める。最後にバウンドして終了。

                        } else {
                            var colorTweener = TweenColor.Begin( _costOverObj, _switchTime - 0.01f, new Color( 1.0f, 0.6f, 0.6f ) );
                            colorTweener.from = new Color( 1.0f, 1.0f, 1.0f );
                            colorTweener.method = UITweener.Method.BounceIn; // ゆっくり始まり。早く間隔を縮める。最後にバウンドして終了。
                        }
                    }

                    _delayFlag = !_delayFlag;
                    // Restarts the timer, so while coins stay short the tweens repeat every 0.4 s.
                    _delayTime = _switchTime;

                }
            }
        }
    }
}
