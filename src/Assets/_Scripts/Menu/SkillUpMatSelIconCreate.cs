/*
 * Fills a scrolling grid with one icon per monster that passes the skill-up material filter, marks
 * which ones are selected, and totals the resulting coin cost and bonuses into the shared
 * SceneMonsterBox. Update reads flags on that object. PowerUpMatSelUpdateFlag together with
 * MonsterMatIconResetFlag means delete, rebuild and re-mark; PowerUpMatSelUpdateFlag alone means
 * recolor the existing icons and re-mark. Marking sets PowerUpMatUpdateFlag, plus
 * MonsterMatUpdateFlag when a selected icon is found. Every frame Update also activates only the
 * real icons near the rows the scroll view shows, keeping the first and last ones active.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Menu
{
    /// <summary>
    /// 
    ///   合成モンスター作成メニュー：モンスター用強化合成スキルアップ：モンスター選択メニュー用アイコン作成クラス.
    /// </summary>
    public class SkillUpMatSelIconCreate : MonoBehaviour
    {
        /// <summary>
        /// Prefab for a real monster icon; the code expects MonsterIconData, UIButtonColor and
        /// TweenColor on it.
        /// </summary>
        [SerializeField] GameObject _iconObject;
        /// <summary>
        /// Filler cell placed on the grid after the real icons.
        /// </summary>
        [SerializeField] GameObject _hitObject;
        /// <summary>
        /// Narrow filler stacked in _monsterIconYSoOfs steps below the grid fillers.
        /// </summary>
        [SerializeField] GameObject _hitSoObject;
        [SerializeField] UIScrollView _scrollView;
        SceneMonsterBox _monsterData;

        /// <summary>
        /// Count of real icons. They occupy indices 0 to _monsterIconNum - 1 of _monsterIconList,
        /// and the fillers follow them.
        /// </summary>
        int    _monsterIconNum;    // モンスターアイコン数
        /// <summary>
        /// Grid position of the top-left icon.
        /// </summary>
        Vector3 _monsterIconPos = new Vector3(-300.0f, 186.0f, 0.0f);

        /// <summary>
        /// Update measures scrolling from this y value.
        /// </summary>
        Vector3 _viewOrigin = new Vector3(-62.0f, -84.0f, 0.0f);
        Vector2 _clipOffset = new Vector2(0.0f, -46.0f);

        int _monsterIconColumn = 6;     // 横表示数
        /// <summary>
        /// Rows treated as on screen at once; Update activates this many rows plus one row on each
        /// side.
        /// </summary>
        int _monsterIconRow = 6;        // 縦表示数
        float _monsterIconXOfs = 120.0f;
        float _monsterIconYOfs = 128.0f;
        float _monsterIconYSoOfs = 16.0f;
        List<GameObject> _monsterIconList = new List<GameObject>();

        /// <summary>
        /// Row index of the last visibility pass; int.MinValue forces the next Update to recompute.
        /// </summary>
        int _visibleRow = int.MinValue;
        /// <summary>
        /// Icons activated by the last pass, compared against the new set to find the ones to
        /// deactivate.
        /// </summary>
        List<GameObject> _visibleIcons = new List<GameObject>();

        // 初期化
        void Start()
        {
            // A scene object named "MonsterBox" with SceneMonsterBox is required; every other
            // method relies on this field.
            if (_monsterData == null)
            {
                _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            }
        }
    
        /**
        * モンスター用スキルアップ素材モンスター選択モンスターアイコン再作成処理
        */
        void IconCreate()
        {
            MonsterBoxCommon monsterBoxCommon = ((Component)_monsterData).GetComponent<MonsterBoxCommon>();

            GameObject parent = gameObject;
            // Moving the panel's parent back to _viewOrigin and resetting its clipOffset makes
            // each rebuilt list start scrolled to the top.
            parent.transform.parent.localPosition = _viewOrigin;
            UIPanel panel = ((Component)parent.transform.parent).GetComponent<UIPanel>();
            panel.clipOffset = _clipOffset;

            long sortMonsterCount = _monsterData.SortMonsterList.Count;
            long monsterCount = 0;
            int  iconColCount = 0;
            Vector3 pos = _monsterIconPos;
            _monsterIconNum = 0;

            // Two passes over SortMonsterList. This one places monsters for which
            // PowerUpUseMonster returns false, and all of them are grayed below. The second places
            // those for which it returns true, grayed only when locked. Both drop monsters failing
            // SkillUpMatMonsterCheck and share pos and iconColCount, so the second group continues
            // the same grid.
            for (monsterCount = 0; monsterCount < sortMonsterCount; monsterCount++)
            {
                Pluto.Model.Monster data = _monsterData.SortMonsterList[(int)monsterCount];

                // 合成に使ってるモンスターはフィルターが掛からない
                if (_monsterData.PowerUpUseMonster(data.Id) == true)
                {
                    continue;
                }
                // フィルターが掛かる
                if (_monsterData.SkillUpMatMonsterCheck(data) == false)
                {
                    continue;
                }

                GameObject obj = NGUITools.AddChild(parent, _iconObject);
                // The name carries the monster Id, not the grid index.
                obj.name = "SkillUpMatSelIcon" + data.Id;
                obj.transform.localPosition = pos;
                // Created inactive; Update's visibility pass turns on only the rows near the view.
                obj.SetActive(false);
                MonsterIconData monsterIcon = obj.GetComponent<MonsterIconData>();
                monsterIcon.MonsterData = _monsterData;
                monsterIcon.BaseMonster = data;
                // Stores the index into SortMonsterList, not the monster Id.
                monsterIcon.BaseMonsterId = (int)monsterCount;
                monsterBoxCommon.MonsterIconSetSprite(monsterIcon.GoBase, data, 400);
                if (_monsterData.PowerUpUseMonster(data.Id) == false || data.Locked)
                {
                    monsterBoxCommon.IconSetColor(monsterIcon.GoBase, new Color(0.3f, 0.3f, 0.3f));
                }
                monsterBoxCommon.MonsterIconLeftSetSprite(_monsterData, monsterIcon.GoTapeMark, data, 0.0f, 0.0f, 401);
                monsterBoxCommon.MonsterIconLevelSet(_monsterData, monsterIcon.GoLvMark, monsterIcon.GoLvNumber, data, 0.0f, 0.0f, 403);
                monsterBoxCommon.MonsterIconRightSetSprite(monsterIcon.GoBadgeMark, data);
                monsterBoxCommon.MonsterIconLockedSetSprite(monsterIcon.GoLockMark, data);

                _monsterIconList.Add(obj);

                // Cells advance 120 units to the right. After six columns, x returns to the start
                // and y drops 128.
                pos.x += _monsterIconXOfs;
                ++iconColCount;
                if (iconColCount >= _monsterIconColumn)
                {
                    iconColCount = 0;
                    pos.x = _monsterIconPos.x;
                    pos.y -= _monsterIconYOfs;
                }

                _monsterIconNum++;
            }


            // Same setup as the first pass with the PowerUpUseMonster test inverted.
            for (monsterCount = 0; monsterCount < sortMonsterCount; monsterCount++)
            {
                Pluto.Model.Monster data = _monsterData.SortMonsterList[(int)monsterCount];

                // 合成に使ってるモンスターはフィルターが掛からない
                if (_monsterData.PowerUpUseMonster(data.Id) == false)
                {
                    continue;
                }
                // フィルターが掛かる
                if (_monsterData.SkillUpMatMonsterCheck(data) == false)
                {
                    continue;
                }

                GameObject obj = NGUITools.AddChild(parent, _iconObject);
                obj.name = "SkillUpMatSelIcon" + data.Id;
                obj.transform.localPosition = pos;
                obj.SetActive(false);
                MonsterIconData monsterIcon = obj.GetComponent<MonsterIconData>();
                monsterIcon.MonsterData = _monsterData;
                monsterIcon.BaseMonster = data;
                monsterIcon.BaseMonsterId = (int)monsterCount;
                monsterBoxCommon.MonsterIconSetSprite(monsterIcon.GoBase, data, 400);
                if (_monsterData.PowerUpUseMonster(data.Id) == false || data.Locked)
                {
                    monsterBoxCommon.IconSetColor(monsterIcon.GoBase, new Color(0.3f, 0.3f, 0.3f));
                }
                monsterBoxCommon.MonsterIconLeftSetSprite(_monsterData, monsterIcon.GoTapeMark, data, 0.0f, 0.0f, 401);
                monsterBoxCommon.MonsterIconLevelSet(_monsterData, monsterIcon.GoLvMark, monsterIcon.GoLvNumber, data, 0.0f, 0.0f, 403);
                monsterBoxCommon.MonsterIconRightSetSprite(monsterIcon.GoBadgeMark, data);
                monsterBoxCommon.MonsterIconLockedSetSprite(monsterIcon.GoLockMark, data);

                _monsterIconList.Add(obj);

                pos.x += _monsterIconXOfs;
                ++iconColCount;
                if (iconColCount >= _monsterIconColumn)
                {
                    iconColCount = 0;
                    pos.x = _monsterIconPos.x;
                    pos.y -= _monsterIconYOfs;
                }

                _monsterIconNum++;
            }


            // Filler total: round the real icon count up to a full row, take at least one row,
            // then add 18. For example, 14 icons → 18 → 36, so 22 fillers are made; 0 icons → 6 →
            // 24 fillers, with hitFlag set.
            sortMonsterCount = _monsterIconNum;
            long hitCount = sortMonsterCount % _monsterIconColumn;
            if (hitCount > 0)
            {
                sortMonsterCount += _monsterIconColumn - hitCount;
            }
            bool hitFlag = false;
            if (sortMonsterCount < _monsterIconColumn * 1)
            {
                sortMonsterCount = _monsterIconColumn * 1;
                hitFlag = true;
            }

            sortMonsterCount += 18;
            // Fillers continue from the pos and iconColCount left by the real icons, so they
            // complete the last row and then add whole rows.
            for (monsterCount = _monsterIconNum; monsterCount < sortMonsterCount; monsterCount++)
            {
                GameObject obj = NGUITools.AddChild(parent, _hitObject);

                _monsterIconList.Add(obj);
                Vector3 ppos = obj.transform.localPosition;
                ppos.x = pos.x;
                ppos.y = pos.y;
                obj.transform.localPosition = ppos;
                pos.x += _monsterIconXOfs;
                ++iconColCount;
                if (iconColCount >= _monsterIconColumn)
                {
                    iconColCount = 0;
                    pos.x = _monsterIconPos.x;
                    pos.y -= _monsterIconYOfs;
                }
            }

            // The net shift is half a row up minus half a narrow step; with the defaults, 64 - 8 =
            // 56 units up from the next empty row.
            pos.y += _monsterIconYOfs * 0.5f;
            pos.y -= _monsterIconYSoOfs * 0.5f;
            // When there was less than one row of icons (hitFlag), 4 narrow fillers are added,
            // otherwise 6.
            if (hitFlag)
            {
                sortMonsterCount += 4;
            }
            else
            {
                sortMonsterCount += 6;
            }
            for (; monsterCount < sortMonsterCount; monsterCount++)
            {
                GameObject obj = NGUITools.AddChild(parent, _hitSoObject);

                _monsterIconList.Add(obj);
                Vector3 ppos = obj.transform.localPosition;
                // Narrow fillers are centered at x = 0 and stacked 16 units apart.
                ppos.x = 0.0f;
                ppos.y = pos.y;
                obj.transform.localPosition = ppos;
                pos.y -= _monsterIconYSoOfs;
            }
        }

        /**
        * モンスター用スキルアップ素材モンスター選択モンスターアイコン情報更新処理(強化合成でベースが変わった時Only)
        */
        void MakeMonsterIconUpdate()
        {
            // Recolors existing icons without rebuilding. Each icon's lock mark is refreshed.
            // Icons are grayed, after BhvSkillUpIcon.ResetIcon, when PowerUpUseMonster is false or
            // the monster is locked, and set to white otherwise. Fillers without MonsterIconData
            // are skipped.
            MonsterBoxCommon monsterBoxCommon = ((Component)_monsterData).GetComponent<MonsterBoxCommon>();

            foreach (GameObject obj in _monsterIconList)
            {
                MonsterIconData monsterIcon = obj.GetComponent<MonsterIconData>();
                if (monsterIcon == null)
                {
                    continue;
                }

                Pluto.Model.Monster monster = monsterIcon.BaseMonster;
    
                if (monsterIcon == null)
                {
                    continue;
                }

                // ロック変更
                monsterBoxCommon.MonsterIconLockedSetSprite(monsterIcon.GoLockMark, monster);

                // フィルターが掛かる
                if (_monsterData.PowerUpUseMonster(monster.Id) == false || monster.Locked == true)
                {
                    monsterIcon.BhvSkillUpIcon.ResetIcon();
                    monsterBoxCommon.IconSetColor(monsterIcon.GoBase, new Color(0.3f, 0.3f, 0.3f));
                }
                else
                {
                    monsterBoxCommon.IconSetColor(monsterIcon.GoBase, Color.white);
                }
            }
        }

        /// <summary>
        /// Recomputes selection marks and totals from SelectMonsters. It starts from zero and
        /// clears SelectNumObj, so it can follow either a rebuild or a recolor.
        /// </summary>
        void MonsterIconUpdate()
        {
            // 各値リセット
            _monsterData.NeedCoinNum = _monsterData.GetAtkUp = _monsterData.GetHpUp = 0;
            _monsterData.GetHpAdd = _monsterData.GetAtkAdd = 0;

            _monsterData.SelectNumObj.Clear();

            int monsterCount = 0;
            foreach (Pluto.Model.Monster data in _monsterData.SelectMonsters)
            {
                Pluto.Model.Monster monster = data;
    
                // Finds the icon by monster Id. A selected monster with no icon, for example one
                // removed by the filter, is skipped and does not use up a number or cost tier.
                GameObject obj = _monsterIconList.Find(
                    delegate (GameObject item)
                    {
                        MonsterIconData item_monsterIconData = item.GetComponent<MonsterIconData>();
    
                        return item_monsterIconData != null && item_monsterIconData.BaseMonster.Id == monster.Id; 
                    }
                );
                if (obj == null)
                {
                    continue;
                }

                MonsterIconData monsterIcon = obj.GetComponent<MonsterIconData>();

                // 各値設定
                //@Change スキルアップ回数でチェック!!(2012/02/24)
                if (monsterCount + 1 + _monsterData.SelectMonster.SkillUpCount == 1)
                {
                    // Same tier rule as the slot row: position among the found selections + 1 +
                    // the base's SkillUpCount. With SkillUpCount 0, the first three use
                    // SkillUpCoin1, 2 and 3, and any later one uses SkillUpCoin4.
                    _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin1;
                }
                else if (monsterCount + 1 + _monsterData.SelectMonster.SkillUpCount == 2)
                {
                    _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin2;
                }
                else if (monsterCount + 1 + _monsterData.SelectMonster.SkillUpCount == 3)
                {
                    _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin3;
                }
                else
                {
                    _monsterData.NeedCoinNum += (long)_monsterData.SelectMonster.SkillUpCoin4;
                }

                _monsterData.GetHpAdd += _monsterData.SelectMonster.SkillUpBonusHp;
                _monsterData.GetAtkAdd += _monsterData.SelectMonster.SkillUpBonusAtk;

                monsterIcon.BhvSkillUpIcon.TargetMonster = monster;
                monsterIcon.BhvSkillUpIcon.TargetListId = monsterCount + 1;
                // Requests a rebuild of the material slots; this is raised only when at least one
                // selected icon is found.
                _monsterData.MonsterMatUpdateFlag = true;

    
                monsterIcon.GoSelectBG.SetActive(true);
                monsterIcon.GoSelectNo.SetActive(true);
                UISprite num = monsterIcon.GoSelectNo.GetComponent<UISprite>();
                UIWidget iconWidget = ((Component)num).GetComponent<UIWidget>();
                // Numbers start at 1, as in "icon_select_1", and the widget takes the size of that
                // atlas sprite.
                num.spriteName = "icon_select_" + (monsterCount + 1);
                if (iconWidget != null)
                {
                    UISpriteData atlasSprite = num.atlas.GetSprite(num.spriteName);
                    iconWidget.width = atlasSprite.width;
                    iconWidget.height = atlasSprite.height;
                }

                UIButtonColor button = obj.GetComponent<UIButtonColor>();
                // Every button state and both tween endpoints get the same gray, so hover and
                // press effects leave selected icons gray.
                button.defaultColor = button.hover = button.pressed = new Color(0.3f, 0.3f, 0.3f);
                TweenColor tc = obj.GetComponent<TweenColor>();
                tc.to = tc.from = new Color(0.3f, 0.3f, 0.3f);


                // アイコン色グレー切り替え
                num = monsterIcon.GoBase.GetComponent<UISprite>();
                iconWidget = ((Component)num).GetComponent<UIWidget>();
                iconWidget.color = new Color(0.3f, 0.3f, 0.3f);
                _monsterData.SelectNumObj.Add(obj);

                monsterCount++;
            }

            // モンスター強化合成ベースモンスターアイテムスキルアップ用コイン節約イベント
            if (_monsterData.MonsterEventOpenCheck(_monsterData.EventInfoMixCostSkillUp) == true)
            {
                // Same event multiplier as the slot row: Object2 / 10000, rounded up. For example,
                // "5000" turns 101 coins into Ceiling(50.5) = 51.
                double per = (float.Parse(_monsterData.EventInfoMixCostSkillUp.Object2))/10000.0;
                _monsterData.NeedCoinNum = (long)System.Math.Ceiling(_monsterData.NeedCoinNum * per);
            }

            _monsterData.SetMonsterHpAddParam(_monsterData.SelectMonster);
            _monsterData.SetMonsterAtkAddParam(_monsterData.SelectMonster);
            _monsterData.PowerUpMatUpdateFlag = true;
        }

        /**
        * モンスター用スキルアップ素材モンスター選択モンスターアイコン削除処理
        */
        void IconDel()
        {
            // Destroys every created object, fillers included. Resetting _visibleRow and
            // _visibleIcons makes the next Update run a fresh visibility pass.
            foreach(GameObject obj in _monsterIconList)
            {
                DestroyImmediate(obj, true);
            }
            _monsterIconList.Clear();

            _visibleRow = int.MinValue;
            _visibleIcons.Clear();
        }

        // 更新
        void Update()
        {
            // The rebuild branch needs both flags and clears both first. IconDel runs before
            // IconCreate so icons do not accumulate, and MonsterIconUpdate runs last because it
            // searches the new _monsterIconList.
            if (_monsterData != null && _monsterData.PowerUpMatSelUpdateFlag == true && _monsterData.MonsterMatIconResetFlag == true)
            {
                _monsterData.MonsterMatIconResetFlag = _monsterData.PowerUpMatSelUpdateFlag = false;
                // アイコン削除
                IconDel();
                // アイコン作成
                IconCreate();
                // アイコン更新
                MonsterIconUpdate();
            }
            else if (_monsterData != null && _monsterData.PowerUpMatSelUpdateFlag == true)
            {
                // In-place branch: MakeMonsterIconUpdate resets the colors, then MonsterIconUpdate
                // grays and numbers the selected icons again.
                _monsterData.PowerUpMatSelUpdateFlag = false;
                // スキルアップ素材選択モンスターアイコン情報の更新
                MakeMonsterIconUpdate();
                // モンスターアイコンの更新
                MonsterIconUpdate();
            }

            // 表示チェック
            int visibleRow = Mathf.FloorToInt((_scrollView.transform.localPosition.y - _viewOrigin.y) / _monsterIconYOfs);
            // Rows are counted in 128-unit steps above _viewOrigin.y; for example, y = 172 gives
            // floor(256 / 128) = 2. Nothing changes while the row stays the same.
            if (visibleRow == _visibleRow)
            {
                return;
            }
            // With no real icons there is nothing to toggle, and _visibleRow is left unchanged.
            if (_monsterIconNum <= 0)
            {
                return;
            }
            _visibleRow = visibleRow;

            List<GameObject> oldVisibles = _visibleIcons;
            _visibleIcons = new List<GameObject>();
            // The first and last real icons are added to every new visible set.
            _visibleIcons.Add(_monsterIconList[0]);
            _visibleIcons.Add(_monsterIconList[_monsterIconNum - 1]);
            // The range covers the visible rows plus one row on each side, clamped to real icons.
            // For row 2, 12..48 widens to 6..54 and is capped at _monsterIconNum - 1, so fillers
            // are never toggled here.
            int remaind = visibleRow * _monsterIconColumn;
            int total = remaind + _monsterIconColumn * _monsterIconRow;
            remaind -= _monsterIconColumn;
            total += _monsterIconColumn;
            if (remaind < 0)
            {
                remaind = 0;
            }
            if (total > _monsterIconNum - 1)
            {
                total = _monsterIconNum - 1;
            }

            for (int i = remaind; i < total; i++)
            {
                if (i > 0 && i < _monsterIconNum - 1)
                {
                    GameObject obj = _monsterIconList[i];
                    _visibleIcons.Add(obj);
                }
            }

            // Icons that left the range are deactivated first and new ones activated after;
            // SetActive is called only when the state changes.
            foreach (GameObject obj in oldVisibles)
            {
                if (_visibleIcons.Contains(obj) == false)
                {
                    obj.SetActive(false);
                }
            }
            foreach (GameObject obj in _visibleIcons)
            {
                if (obj.activeSelf == false)
                {
                    obj.SetActive(true);
                }
            }
        }
    }
}
