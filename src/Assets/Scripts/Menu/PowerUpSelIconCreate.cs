/*
 * Builds and maintains a scrolling grid of monster icons for a power-up selection menu. Update
 * watches two flags on the shared SceneMonsterBox: when both are set it destroys and rebuilds
 * every entry through DelMonsterIcon and IconCreate, and when only PartyMemberUpdateFlag is set it
 * just refreshes lock marks. IconCreate lays out eligible monsters in a six-column grid, then
 * filler cells and a short strip of extra rows, all kept in _monsterIconList. When the scroll
 * position crosses into a new row, Update activates only the monster icons near that row and
 * deactivates the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
    public class PowerUpSelIconCreate : MonoBehaviour
    {
        [SerializeField]
        private GameObject _iconObject;
        [SerializeField]
        private GameObject _hitObject;
        [SerializeField]
        private GameObject _hitSoObject;
        [SerializeField]
        private UIScrollView _scrollView;
        /// <summary>
        /// Source of the monster list and of the rebuild flags; Start looks it up on the object
        /// named "MonsterBox" unless it is already assigned.
        /// </summary>
        private SceneMonsterBox _monsterData = null;
        /// <summary>
        /// Kept in creation order: monster icons at indices 0 to MonsterListNum-1, then filler
        /// cells, then extra-row objects. Update relies on this order when it picks icons by index.
        /// </summary>
        private List<GameObject> _monsterIconList = new List<GameObject>();

        //初期位置
        private Vector3 _monsterIconPos = new Vector3(-300.0f, 194.0f, 0.0f);
        /// <summary>
        /// Applied to the parent in IconCreate and subtracted from the scroll view's y in Update,
        /// so the starting scroll position maps to row 0.
        /// </summary>
        private Vector3 _viewOrigin = new Vector3(-80.0f, -92.0f, 0.0f);
        private Vector2 _clipOffset = new Vector2(0.0f, -34.0f);
        //表示モンスター数（行と列）
        private int _monsterIconColumn = 6;
        private int _monsterIconRow = 6;
        //アイコン間の距離
        private float _monsterIconXOfs = 120.0f;
        private float _monsterIconYOfs = 128.0f;
        private float _monsterIconYSoOfs = 16.0f;
        /// <summary>
        /// Sentinel that no real row equals, so the first Update, and the first after
        /// DelMonsterIcon, always recomputes visibility.
        /// </summary>
        private int _visibleRow = int.MinValue;
        /// <summary>
        /// Icons activated at the last visibility pass; Update compares against it to know which to
        /// switch off.
        /// </summary>
        private List<GameObject> _visibleIcons = new List<GameObject>();

        void Start()
        {
            if (_monsterData == null)
            {
                _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            }
        }

        private void IconCreate()
        {
            MonsterBoxCommon monsterBoxCommon = _monsterData.GetComponent<MonsterBoxCommon>();

            //親要素のUIを取得
            GameObject parent_obj = this.gameObject;
            // Resets the parent's position and the panel clipping before laying out, so a rebuild
            // starts from the top of the list.
            parent_obj.transform.parent.localPosition = this._viewOrigin;
            GameObject panel_obj = parent_obj.transform.parent.gameObject;
            UIPanel panel = panel_obj.GetComponent<UIPanel>();
            panel.clipOffset = this._clipOffset;
            //パーティオブジェクト作成
            long listNum = this._monsterData.SortMonsterList.Count;   //パーティ数
            long i = 0;
            int j = 0;
            Vector3 iconPos = new Vector3(this._monsterIconPos.x, this._monsterIconPos.y, 0.0f);

            // Counts monster icons across both passes below; it later marks where monster icons
            // end and filler cells begin.
            this._monsterData.MonsterListNum = 0;        //モンスター有り無しリストの数

            // First pass places monsters not used in the power-up, and the second pass places
            // those that are, so used monsters come last. Both passes skip types above 4.
            for (i = 0; i < listNum; i++)
            {
                Monster basMonstre = this._monsterData.SortMonsterList[(int)i];
                if (this._monsterData.PowerUpUseMonster(basMonstre.Id))       //強化に使用されているモンスター
                {
                    continue;
                }
                //表示しないモンスター
                if ((long)basMonstre.Type > 4)
                {
                    continue;
                }
                // Skips monsters already at max level with attack and HP additions at their
                // maximum.
                if (basMonstre.Level >= basMonstre.MaxLevel && basMonstre.AttackAddition >= this._monsterData.GetMonsterAtkAddMax(basMonstre) && basMonstre.HpAddition >= this._monsterData.GetMonsterHpAddMax(basMonstre))
                {
                    continue;
                }

                //ヒットエリア作成
                GameObject iconObject = NGUITools.AddChild(parent_obj, this._iconObject);
                iconObject.transform.localPosition = iconPos;
                // Icons start inactive; Update activates those near the visible row.
                iconObject.SetActive(false);

                //モンスター
                MonsterIconData iconData = iconObject.GetComponent<MonsterIconData>();
                iconData.MonsterData = this._monsterData;
                iconData.BaseMonster = basMonstre;
                // Index into SortMonsterList, not the icon's position in the grid, since skipped
                // monsters leave gaps.
                iconData.BaseMonsterId = (int)i;
                monsterBoxCommon.MonsterIconSetSprite(iconData.GoBase, basMonstre, 400);
                monsterBoxCommon.MonsterIconLeftSetSprite(this._monsterData, iconData.GoTapeMark, basMonstre, 0, 0, 401);
                monsterBoxCommon.MonsterIconLevelSet(this._monsterData, iconData.GoLvMark, iconData.GoLvNumber, basMonstre, 0, 0, 403);
                monsterBoxCommon.MonsterIconRightSetSprite(iconData.GoBadgeMark, basMonstre);
                monsterBoxCommon.MonsterIconLockedSetSprite(iconData.GoLockMark, basMonstre);


                //アイコンリスト保存
                this._monsterIconList.Add(iconObject);

                //アイコン位置設定
                iconPos.x += this._monsterIconXOfs;
                // j tracks the column; after the sixth icon x returns to -300 and y drops by 128,
                // so icon k sits at (-300 + 120*(k%6), 194 - 128*(k/6)).
                j++;
                if (j >= this._monsterIconColumn)
                {
                    j = 0;
                    iconPos.x = this._monsterIconPos.x;
                    iconPos.y -= this._monsterIconYOfs;
                }

                this._monsterData.MonsterListNum++;        //モンスター有り無しリストの数
            }

            // iconPos and j carry over from the first pass, so these icons continue the same grid.
            for (i = 0; i < listNum; i++)
            {
                Monster basMonstre = this._monsterData.SortMonsterList[(int)i];
                if (!this._monsterData.PowerUpUseMonster(basMonstre.Id))       //強化に使用されていないモンスター
                {
                    continue;
                }
                if ((long)basMonstre.Type > 4)
                {
                    continue;
                }
                if (basMonstre.Level >= basMonstre.MaxLevel && basMonstre.AttackAddition >= this._monsterData.GetMonsterAtkAddMax(basMonstre) && basMonstre.HpAddition >= this._monsterData.GetMonsterHpAddMax(basMonstre))
                {
                    continue;
                }

                //ヒットエリア作成
                GameObject iconObject = NGUITools.AddChild(parent_obj, this._iconObject);
                iconObject.transform.localPosition = iconPos;
                iconObject.SetActive(false);

                //モンスター
                MonsterIconData iconData = iconObject.GetComponent<MonsterIconData>();
                iconData.MonsterData = this._monsterData;
                iconData.BaseMonster = basMonstre;
                iconData.BaseMonsterId = (int)i;
                monsterBoxCommon.MonsterIconSetSprite(iconData.GoBase, basMonstre, 400);
                monsterBoxCommon.MonsterIconLeftSetSprite(this._monsterData, iconData.GoTapeMark, basMonstre, 0, 0, 401);
                monsterBoxCommon.MonsterIconLevelSet(this._monsterData, iconData.GoLvMark, iconData.GoLvNumber, basMonstre, 0, 0, 403);
                monsterBoxCommon.MonsterIconRightSetSprite(iconData.GoBadgeMark, basMonstre);
                monsterBoxCommon.MonsterIconLockedSetSprite(iconData.GoLockMark, basMonstre);


                //アイコンリスト保存
                this._monsterIconList.Add(iconObject);

                //アイコン位置設定
                iconPos.x += this._monsterIconXOfs;
                j++;
                if (j >= this._monsterIconColumn)
                {
                    j = 0;
                    iconPos.x = this._monsterIconPos.x;
                    iconPos.y -= this._monsterIconYOfs;
                }

                this._monsterData.MonsterListNum++;        //モンスター有り無しリストの数
            }

            listNum = this._monsterData.MonsterListNum;
            // Rounds the count up to full rows, e.g. 8 icons give 8 % 6 = 2, so listNum becomes
            // 12.
            long odd = listNum % this._monsterIconColumn;
            if (odd > 0)
            {
                listNum += this._monsterIconColumn - odd;
            }

            bool lineIsGreaterSix = false;
            // At least four rows are always laid out: 12 becomes 24, and the flag picks the
            // smaller extra strip below.
            if (listNum < this._monsterIconColumn * 4)     //4行以下の場合は
            {
                listNum = this._monsterIconColumn * 4;       //4行に設定
                lineIsGreaterSix = true;
            }

            // Filler cells fill the remaining indices from MonsterListNum up, continuing the grid;
            // with 8 icons that is 16 fillers at indices 8 to 23.
            for (i = this._monsterData.MonsterListNum; i < listNum; i++)
            {
                //ヒットエリア作成
                GameObject iconObject = NGUITools.AddChild(this.gameObject, this._hitObject);

                this._monsterIconList.Add(iconObject);

                //アイコン位置設定
                Vector3 pos = iconObject.transform.localPosition;
                pos.x = iconPos.x;
                pos.y = iconPos.y;
                iconObject.transform.localPosition = pos;

                iconPos.x += this._monsterIconXOfs;
                j++;
                if (j >= this._monsterIconColumn)
                {
                    j = 0;
                    iconPos.x = this._monsterIconPos.x;
                    iconPos.y -= this._monsterIconYOfs;
                }
            }

            //余りの行
            iconPos.y += this._monsterIconYOfs * 0.5f;
            iconPos.y -= this._monsterIconYSoOfs * 0.5f;
            if (lineIsGreaterSix)
            {
                // With 8 icons listNum goes 24 to 28, adding 4 extra rows; with 25 icons it goes
                // 30 to 36, adding 6.
                listNum += 4;       // ２，３行分多く
            }
            else
            {
                listNum += 6;       // ２，３行分多く
            }

            for (; i < listNum; i++)
            {
                //ヒットエリア作成
                GameObject iconObject = NGUITools.AddChild(this.gameObject, this._hitSoObject);

                this._monsterIconList.Add(iconObject);

                //アイコン位置設定
                Vector3 pos = iconObject.transform.localPosition;
                // Extra rows are centered at x = 0 and stacked 16 units apart.
                pos.x = 0.0f;
                pos.y = iconPos.y;
                iconObject.transform.localPosition = pos;

                iconPos.y -= this._monsterIconYSoOfs;
            }
        }

        /// <summary>
        /// Refreshes only the lock marks of existing icons; entries without MonsterIconData are
        /// skipped.
        /// </summary>
        private void MakeMonsterIconUpdate()
        {
            MonsterBoxCommon monsterBoxCommon = _monsterData.GetComponent<MonsterBoxCommon>();

            //今持っているモンスター更新
            foreach (GameObject iconObj in this._monsterIconList)
            {
                MonsterIconData iconData = iconObj.GetComponent<MonsterIconData>();
                if (iconData != null)
                {
                    monsterBoxCommon.MonsterIconLockedSetSprite(iconData.GoLockMark, iconData.BaseMonster);
                }
            }
        }

        private void DelMonsterIcon()
        {
            foreach (GameObject iconObj in this._monsterIconList)
            {
                // Destroys every entry, monster icons and fillers alike, before the list is
                // cleared.
                DestroyImmediate(iconObj, true);
            }

            this._monsterIconList.Clear();

            // Resets the sentinel so Update recomputes visibility against the rebuilt list.
            this._visibleRow = int.MinValue;
            this._visibleIcons.Clear();
        }

        //モンスターリスト作成
        void Update()
        {
            // A full rebuild needs both flags; both are cleared first so it runs once.
            // PartyMemberUpdateFlag alone only refreshes lock marks.
            if (this._monsterData != null && this._monsterData.PartyMemberUpdateFlag && this._monsterData.MonsterBaseIconResetFlag)
            {
                this._monsterData.PartyMemberUpdateFlag = this._monsterData.MonsterBaseIconResetFlag = false;
                DelMonsterIcon();
                IconCreate();
            }
            else if (this._monsterData != null && this._monsterData.PartyMemberUpdateFlag)
            {
                this._monsterData.PartyMemberUpdateFlag = false;
                MakeMonsterIconUpdate();
            }

            // Converts the scroll offset to a row, e.g. y = 300 gives (300 + 92) / 128 = 3.06,
            // floored to row 3; y = -92 gives row 0.
            int row = Mathf.FloorToInt((this._scrollView.transform.localPosition.y - this._viewOrigin.y) / this._monsterIconYOfs);
            if (row == this._visibleRow)
            {
                return;
            }
            this._visibleRow = row;

            List<GameObject> oldVisibleIcons = this._visibleIcons;
            this._visibleIcons = new List<GameObject>();
            

            // まず左右の奴等は消えないように表示しときゃー
            this._visibleIcons.Add(this._monsterIconList[0]);
            if (this._monsterData.MonsterListNum > 0)
            {
                this._visibleIcons.Add(this._monsterIconList[(int)this._monsterData.MonsterListNum - 1]);
            }

            // The window covers six rows from the current one plus one row either side, clamped to
            // the monster icons, e.g. row 3: start 18 - 6 = 12, limit 18 + 36 + 6 = 60, clamped to
            // 39 when MonsterListNum is 40.
            int start = row * this._monsterIconColumn;
            int limit = start + this._monsterIconColumn * this._monsterIconRow;

            start -= this._monsterIconColumn;
            limit += this._monsterIconColumn;
            if (start < 0)
            {
                start = 0;
            }
            if (limit > this._monsterData.MonsterListNum - 1)
            {
                limit = (int)this._monsterData.MonsterListNum - 1;
            }

            for (int i = start; i < limit; i++)
            {
                // Ends were added above, so only inner monster indices are added; filler and
                // extra-row entries are never toggled here.
                if (i > 0 && i < this._monsterData.MonsterListNum - 1)
                {
                    GameObject obj = this._monsterIconList[i];
                    this._visibleIcons.Add(obj);
                }
            }

            // 非表示処理
            foreach (GameObject obj in oldVisibleIcons)
            {
                // Deactivates icons that were shown last pass but fell out of the window.
                if (!this._visibleIcons.Contains(obj))
                {
                    obj.SetActive(false);
                }
            }

            // 表示処理
            foreach (GameObject obj in this._visibleIcons)
            {
                // Only inactive icons are switched on, so icons kept from the last pass, or listed
                // twice when index 0 is also the last icon, are left alone.
                if (!obj.activeSelf)
                {
                    obj.SetActive(true);
                }
            }
        }
    }
}
