/*
 * Builds and maintains the grid of material icons for a power-up selection screen, driven by flags
 * on the shared SceneMonsterBox. When both its update and reset flags are set, Update destroys and
 * rebuilds the grid with IconCreate; when only the update flag is set, it recolors the existing
 * icons with MakeMonsterIconUpdate. In both cases MonsterIconUpdate then marks the selected
 * materials and writes their experience, stat additions and coin cost back into the box. Icons for
 * monsters that PowerUpUseMonster rejects come first and accepted ones follow, then padding hit
 * objects. Icons start inactive, and Update activates only the rows near the current scroll
 * position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
    /// <summary>
    /// 強化素材選択用アイコン生成クラス
    /// </summary>
    public class PowerUpMatSelIconCreate : MonoBehaviour
    {
        /// <summary>
        /// アイコンPrefab
        /// </summary>
        [SerializeField]
        GameObject _iconObject;
        /// <summary>
        /// ヒット領域オブジェクト
        /// </summary>
        [SerializeField]
        GameObject _hitObject;
        /// <summary>
        /// 微調整用ヒット領域オブジェクト
        /// </summary>
        [SerializeField]
        GameObject _hitSoObject;

        /// <summary>
        /// スクロールビュー
        /// </summary>
        [SerializeField]
        UIScrollView _scrollView;

        /// <summary>
        /// Shared data and flags for the screen; it is private and not serialized, so Start always
        /// resolves it from the "MonsterBox" object.
        /// </summary>
        SceneMonsterBox _monsterData;
        /// <summary>
        /// ゲームオブジェクト生成座標
        /// </summary>
        private Vector3 _monsterIconPos = new Vector3(-300, 194, 0);
        /// <summary>
        /// ビューポート座標
        /// </summary>
        private Vector3 _viewOrigin = new Vector3( -61, -92, 0);
        /// <summary>
        /// クリップオフセット
        /// </summary>
        private Vector2 _clipOffset = new Vector2( 0, -34);
        //横並び数
        private int _monsterIconColumn = 6;
        //縦並び数
        private int _monsterIconRow = 6;
        /// <summary>
        /// x座標ずらし値
        /// </summary>
        private float _monsterIconXOfs = 120;
        /// <summary>
        /// Vertical step between grid rows; Update also divides the scroll offset by it to get the
        /// current row.
        /// </summary>
        private float _monsterIconYOfs = 128;
        /// <summary>
        /// Vertical spacing of the extra fine-tune hit objects stacked below the grid.
        /// </summary>
        private float _monsterIconYSoOfs = 16;
        //モンスターアイコンリスト
        private List<GameObject> _monsterIconList = new List<GameObject>();

        /// <summary>
        /// Sentinel row so the first Update after creation or deletion never matches and always
        /// recomputes visibility.
        /// </summary>
        private int _visibleRow = int.MinValue;
        /// <summary>
        /// Icons activated for the current row window; the next window is compared against it to
        /// deactivate what scrolled away.
        /// </summary>
        private List<GameObject> _visibleIcons = new List<GameObject>();

        /// <summary>
        /// Runs before the first Update, so Update can rely on _monsterData being set.
        /// </summary>
        void Start()
        {
            if (_monsterData == null)
            {
                _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            }
        }

        /// <summary>
        /// Lays out icons left to right in rows of six, 120 apart, starting at (-300, 194): the
        /// sixth icon sits at x 300 and the seventh wraps back to -300 one row (128) lower.
        /// MonsterListNum ends as the count of real icons, which are exactly the first
        /// MonsterListNum entries of _monsterIconList.
        /// </summary>
        private void IconCreate()
        {
            MonsterBoxCommon commonScript = _monsterData.GetComponent<MonsterBoxCommon>();

            var viewBase = this.gameObject;
            // Resets the scroll parent and panel clipping to their start values so a rebuilt grid
            // is shown from the top.
            viewBase.transform.parent.localPosition = _viewOrigin;
            var uiPanel = viewBase.transform.parent.gameObject.GetComponent<UIPanel>();
            uiPanel.clipOffset = _clipOffset;

            long monsterCount = _monsterData.SortMonsterList.Count;
            long i = 0;
            // Column counter shared by both monster loops and the padding loop, so the second
            // group and the padding continue on the same row where the previous group stopped.
            int colorCont = 0;
            Vector3 pos = _monsterIconPos;

            _monsterData.MonsterListNum = 0;
            //使用中以外を生成
            for ( i = 0; i < monsterCount; i++ ) {
                var monster = _monsterData.SortMonsterList[(int)i];

                if ( _monsterData.PowerUpUseMonster( monster.Id ) ) {
                    continue; // 放棄されたモンスター
                }

                // When the base monster is already at max level, a material adding neither attack
                // nor HP gives nothing, so it gets no icon; the second loop repeats the same
                // filter.
                if ( _monsterData.SelectMonster.Level >= _monsterData.SelectMonster.MaxLevel
                     && monster.AttackAddition <= 0 && monster.HpAddition <= 0 ) {

                    continue; // EXPも強化値も得られない無用な素材は非表示
                }

                var itemGo = NGUITools.AddChild(viewBase, _iconObject);
                itemGo.name = "PowerUpMatSelIcon" + monster.Id;
                itemGo.transform.localPosition = pos;
                // Created hidden; Update activates only the icons inside the visible row window.
                itemGo.SetActive(false);
                MonsterIconData monsterIconData = itemGo.GetComponent<MonsterIconData>();

                monsterIconData.MonsterData = _monsterData;
                monsterIconData.BaseMonster = monster;
                // Index into SortMonsterList, not the position in the grid, because filtered
                // monsters leave gaps.
                monsterIconData.BaseMonsterId = (int)i;

                commonScript.MonsterIconSetSprite(monsterIconData.GoBase, monster, 400);
                // Monsters rejected by PowerUpUseMonster are the only ones reaching this loop, so
                // here the test always passes and every icon of this group starts dimmed.
                if ( (!_monsterData.PowerUpUseMonster( monster.Id ) || monster.Locked)  ) {
                    commonScript.IconSetColor(monsterIconData.GoBase, new Color(0.30f, 0.30f, 0.30f ));
                }
                commonScript.MonsterIconLeftSetSprite( _monsterData, monsterIconData.GoTapeMark, monster, 0f, 0f, 401 );
                commonScript.MonsterIconLevelSet( _monsterData, monsterIconData.GoLvMark, monsterIconData.GoLvNumber, monster, 0f, 0f, 403 );
                commonScript.MonsterIconRightSetSprite( monsterIconData.GoBadgeMark, monster );
                commonScript.MonsterIconLockedSetSprite( monsterIconData.GoLockMark, monster );

                _monsterIconList.Add(itemGo);
                pos.x += _monsterIconXOfs;
                colorCont++;
                if (colorCont >= _monsterIconColumn)
                {
                    colorCont = 0;
                    pos.x = _monsterIconPos.x;
                    pos.y -= _monsterIconYOfs;
                }
                _monsterData.MonsterListNum++;
            }

            //使用中を生成
            for (i = 0; i < monsterCount; i++)
            {
                var monster = _monsterData.SortMonsterList[(int)i];

                // Second pass: only monsters accepted by PowerUpUseMonster, placed after the first
                // group.
                if ( ! _monsterData.PowerUpUseMonster( monster.Id ) ) {
                    continue;  //素材として利用中モンスター
                }

                if ( _monsterData.SelectMonster.Level >= _monsterData.SelectMonster.MaxLevel
                     && monster.AttackAddition <= 0 && monster.HpAddition <= 0 ) {

                    continue; // EXPも強化値も得られない無用な素材は非表示
                }

                var itemGo = NGUITools.AddChild(viewBase, _iconObject);
                itemGo.name = "PowerUpMatSelIcon" + monster.Id;
                itemGo.transform.localPosition = pos;
                itemGo.SetActive(false);
                MonsterIconData monsterIconData = itemGo.GetComponent<MonsterIconData>();

                monsterIconData.MonsterData = _monsterData;
                monsterIconData.BaseMonster = monster;
                monsterIconData.BaseMonsterId = (int)i;

                commonScript.MonsterIconSetSprite( monsterIconData.GoBase, monster, 400 );
                // In this loop PowerUpUseMonster is true, so only locked monsters are dimmed.
                if ( ( ! _monsterData.PowerUpUseMonster( monster.Id ) || monster.Locked ) ) {
                    commonScript.IconSetColor( monsterIconData.GoBase, new Color( 0.30f, 0.30f, 0.30f ) );
                }
                commonScript.MonsterIconLeftSetSprite( _monsterData, monsterIconData.GoTapeMark, monster, 0f, 0f, 401 );
                commonScript.MonsterIconLevelSet( _monsterData, monsterIconData.GoLvMark, monsterIconData.GoLvNumber, monster, 0f, 0f, 403 );
                commonScript.MonsterIconRightSetSprite( monsterIconData.GoBadgeMark, monster );
                commonScript.MonsterIconLockedSetSprite( monsterIconData.GoLockMark, monster );
                _monsterIconList.Add( itemGo );
                pos.x += _monsterIconXOfs;
                colorCont++;
                if ( colorCont >= _monsterIconColumn ) {
                    colorCont = 0;
                    pos.x = _monsterIconPos.x;
                    pos.y -= _monsterIconYOfs;
                }
                _monsterData.MonsterListNum++;
            }

            //足りない分を補填する
            monsterCount = _monsterData.MonsterListNum;
            // Pads the icon count up to whole rows, then to at least three rows, then adds two
            // more rows. For example, 7 icons round to 12, rise to 18 (small is set), and become
            // 30, so hit objects fill indices 7 to 29.
            long col = monsterCount % _monsterIconColumn;
            if (col > 0)
            {
                monsterCount += _monsterIconColumn - col;
            }
            bool small = false;
            if (monsterCount < _monsterIconColumn * 3)
            {
                //最低３行は表示する
                monsterCount = _monsterIconColumn * 3;
                small = true;
            }
            //最下部２行は調整が必要(ゆるスタイルの素材を使用しないとスクロールバーがマイナスになってしまう)
            monsterCount += _monsterIconColumn * 2;
            // Padding objects continue the same grid positions after the last icon and go into
            // _monsterIconList, so DelMonsterIcon removes them too.
            for (i = _monsterData.MonsterListNum; i < monsterCount; i++)
            {
                var hit = NGUITools.AddChild(viewBase, _hitObject);
                _monsterIconList.Add(hit);
                var hitPos = hit.transform.localPosition;
                hitPos.x = pos.x;
                hitPos.y = pos.y;
                hit.transform.localPosition = hitPos;

                pos.x += _monsterIconXOfs;
                colorCont++;
                if (colorCont >= _monsterIconColumn)
                {
                    colorCont = 0;
                    pos.x = _monsterIconPos.x;
                    pos.y -= _monsterIconYOfs;
                }
            }

            //微調整用の足りない分を補填する
            pos.y += _monsterIconYOfs * 0.5f;
            pos.y -= _monsterIconYSoOfs * 0.5f;
            if (small)
            {
                monsterCount += 4;
            } else
            {
                monsterCount += 6;
            }
            // Continues from the padding index: 4 extra objects when the grid was forced to three
            // rows, otherwise 6, all centered at x 0 and stacked 16 apart.
            for (; i < monsterCount; i++)
            {
                var hit = NGUITools.AddChild(viewBase, _hitSoObject);
                _monsterIconList.Add(hit);
                var hitPos = hit.transform.localPosition;
                hitPos.x = 0f;
                hitPos.y = pos.y;
                hit.transform.localPosition = hitPos;
                pos.y -= _monsterIconYSoOfs;
            }
        }

        /// <summary>
        /// Recolors existing icons without rebuilding: icons rejected by PowerUpUseMonster or
        /// locked are dimmed and have their selection display reset, and the rest return to full
        /// white. The lock mark is refreshed first.
        /// </summary>
        private void MakeMonsterIconUpdate()
        {
            MonsterBoxCommon commonScript = _monsterData.GetComponent<MonsterBoxCommon>();

            foreach (var itemGo in _monsterIconList)
            {
                var monsterIconData = itemGo.GetComponent<MonsterIconData>();
                if ( monsterIconData == null ) {
                    // Padding hit objects carry no MonsterIconData and are skipped.
                    continue; // ヒット対象でないアイコンはスルー
                }
                var monster = monsterIconData.BaseMonster;

                commonScript.MonsterIconLockedSetSprite( monsterIconData.GoLockMark, monsterIconData.BaseMonster );
                if ( ! _monsterData.PowerUpUseMonster( monster.Id ) || monster.Locked ) {
                    var selIcon = itemGo.GetComponent<PowerUpMatSelSetIcon>();
                    if ( selIcon != null ) {
                        selIcon.ResetIcon();
                    }
                    commonScript.IconSetColor(monsterIconData.GoBase, new Color(0.30f, 0.30f, 0.30f));
                } else {
                    commonScript.IconSetColor(monsterIconData.GoBase, new Color(1, 1, 1, 1));
                }
            }
        }

        /// <summary>
        /// Recomputes the selection from SelectMonsters in order. Each selected monster that has an
        /// icon gets a numbered badge and dimmed colors and is added to SelectNumObj, and its
        /// values are summed into the totals.
        /// </summary>
        private void MonsterIconUpdate()
        {
            int selectNum = 0;
            long cost = 0;
            _monsterData.SelectNumObj.Clear();
            // All totals are zeroed first because the loop below only adds, and this runs after
            // every rebuild or refresh.
            _monsterData.GetAtkUp = _monsterData.GetHpUp = _monsterData.GetExpNum =
                _monsterData.NeedCoinNum = _monsterData.GetAtkAdd = _monsterData.GetHpAdd = 0;

            foreach ( var element in _monsterData.SelectMonsters ) {
                var monster = element;
                // Finds the icon by monster Id; a selected monster filtered out of the grid has no
                // icon and is skipped, so it adds nothing to the cost or totals and takes no
                // number.
                var itemGo = _monsterIconList.Find(item => {
                    var iconData = item.GetComponent<MonsterIconData>();
                    if (iconData != null)
                    {
                        return iconData.BaseMonster.Id == monster.Id;
                    } else
                    {
                        return false;
                    }
                });

                if ( itemGo == null) {
                    continue;
                }

                var monsterIconData = itemGo.GetComponent<MonsterIconData>();

                cost += monster.MaterialExperience;

                if( monster.Element == _monsterData.SelectMonster.Element ) {
                    // With the item factor 1 + CompPowerUpItem × 0.1, a matching element applies
                    // the same-element multiplier and rounds up, while a different element
                    // truncates. For example, 100 experience with CompPowerUpItem 2 gives 120 for
                    // a different element.
                    _monsterData.GetExpNum += (long)Math.Ceiling(monster.MaterialExperience * Rules.PowerUpSameElementMultiplier
                                                                 * ( ( _monsterData.CompPowerUpItem * 0.1 ) + 1 )) ;
                } else {
                    _monsterData.GetExpNum += (long)(monster.MaterialExperience
                                                     * ( ( _monsterData.CompPowerUpItem * 0.1 ) + 1 ));
                }
                _monsterData.GetHpAdd += monster.HpAddition;
                _monsterData.GetAtkAdd += monster.AttackAddition;

                monsterIconData.BhvPowerUpIcon.TargetMonster = monster;
                // Selection numbers are 1-based and count only the selected monsters that have an
                // icon, matching the badge sprite chosen below.
                monsterIconData.BhvPowerUpIcon.TargetListId = selectNum + 1;

                _monsterData.MonsterMatUpdateFlag = true;

                monsterIconData.GoSelectBG.SetActive(true);
                monsterIconData.GoSelectNo.SetActive(true);
                var uiSprite = monsterIconData.GoSelectNo.GetComponent<UISprite>();
                var widget = uiSprite.GetComponent<UIWidget>();
                // Picks the badge sprite for the number and resizes the widget to that sprite's
                // atlas size, so badges with different sprite sizes are not stretched.
                uiSprite.spriteName = "icon_select_" + (selectNum + 1);
                if (widget != null)
                {
                    var sprite = uiSprite.atlas.GetSprite(uiSprite.spriteName);
                    widget.width = sprite.width;
                    widget.height = sprite.height;
                }
                var pluto_guiButton = monsterIconData.GetComponent<UIButtonColor>();
                // Fixes all button states and both tween ends to the same gray, so hovering or
                // pressing does not brighten a selected icon.
                pluto_guiButton.defaultColor = pluto_guiButton.hover = pluto_guiButton.pressed = new Color(0.3f, 0.3f, 0.3f);

                var colorTweener = monsterIconData.GetComponent<TweenColor>();
                colorTweener.to = colorTweener.from = new Color(0.3f, 0.3f, 0.3f);

                uiSprite = monsterIconData.GoBase.GetComponent<UISprite>();
                widget = uiSprite.GetComponent<UIWidget>();
                widget.color = new Color(0.3f, 0.3f, 0.3f);

                // 選択素材配列に保存
                _monsterData.SelectNumObj.Add(itemGo);

                selectNum++;
            }

            // Called after the loop so the box applies its add parameters with the summed totals.
            _monsterData.SetMonsterHpAddParam(_monsterData.SelectMonster);
            _monsterData.SetMonsterAtkAddParam(_monsterData.SelectMonster);

            // The coin cost is half the summed material experience, rounded up: a total of 101
            // costs 51.
            _monsterData.NeedCoinNum = (long)Math.Ceiling(cost * 0.5);

            _monsterData.PowerUpMatUpdateFlag = true;

        }

        /// <summary>
        /// Destroys every icon and padding object and resets the visibility state, so the next
        /// visibility pass starts from scratch.
        /// </summary>
        private void DelMonsterIcon()
        {
            foreach(var item in _monsterIconList)
            {
                DestroyImmediate(item, true);
            }
            _monsterIconList.Clear();
            _visibleRow = int.MinValue;
            _visibleIcons.Clear();
        }

        void Update()
        {
            // The reset flag is only acted on together with the update flag; alone it waits until
            // an update is requested.
            if (_monsterData != null && _monsterData.PowerUpMatSelUpdateFlag && _monsterData.MonsterMatIconResetFlag)
            {
                _monsterData.MonsterMatIconResetFlag = _monsterData.PowerUpMatSelUpdateFlag = false;

                DelMonsterIcon();
                // A rebuild skips MakeMonsterIconUpdate because IconCreate already colors the new
                // icons.
                IconCreate();
                MonsterIconUpdate();
            } else if (_monsterData != null && _monsterData.PowerUpMatSelUpdateFlag) {
                _monsterData.PowerUpMatSelUpdateFlag = false;
                MakeMonsterIconUpdate();
                MonsterIconUpdate();
            }

            // Converts the scroll offset into a row index: a scroll y equal to the view origin
            // (-92) gives row 0, and 164 gives (164 + 92) / 128 = row 2.
            var y = Mathf.FloorToInt((_scrollView.transform.localPosition.y - _viewOrigin.y)/ _monsterIconYOfs);
            if( y == _visibleRow ) {
                return;
            }

            _visibleRow = y;
            var prevVisibleIcons = _visibleIcons;
            _visibleIcons = new List<GameObject>();

            // 0番が決定ボタン、 MonsterListNumが次に確認ボタンがあるので表示は必ず行う
            _visibleIcons.Add(_monsterIconList[0]);
            // The first entry and the last real icon (MonsterListNum - 1) are always kept visible,
            // whatever the scroll position.
            if (_monsterData.MonsterListNum > 0)
            {
                _visibleIcons.Add(_monsterIconList[(int)_monsterData.MonsterListNum - 1]);
            }

            // The window is the six visible rows plus one row on each side, clamped to the real
            // icons. For row 2 that is 12 - 6 = 6 up to 12 + 36 + 6 = 54; with 40 icons the upper
            // end drops to 39, so indices 6 to 38 are used. Padding objects past MonsterListNum
            // are never toggled here.
            var min = y * _monsterIconColumn;
            var max = min + _monsterIconColumn * _monsterIconRow;
            min -= _monsterIconColumn;
            max += _monsterIconColumn;
            if( min < 0 ) {
                min = 0;
            }
            if( max > _monsterData.MonsterListNum - 1 ) {
                max = (int)_monsterData.MonsterListNum - 1;
            }

            for (int i = min; i < max; i++)
            {
                //0番と後ろから数えた名前等を表示するGameObjectはスキップ
                if( i > 0 && i < _monsterData.MonsterListNum - 1) {
                    var itemGo = _monsterIconList[i];
                    _visibleIcons.Add(itemGo);
                }
            }

            // Only the difference is applied: icons leaving the window are hidden, and entering
            // ones are activated only if they are not already active.
            foreach(var itemGo in prevVisibleIcons) {
                if( ! _visibleIcons.Contains(itemGo) ) {
                    itemGo.SetActive(false);
                }
            }
            foreach(var itemGo in _visibleIcons) {
                if ( ! itemGo.activeSelf ) {
                    itemGo.SetActive(true);
                }
            }
        }
    }
}
