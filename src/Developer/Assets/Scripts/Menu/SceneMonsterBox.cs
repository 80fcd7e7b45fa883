/*
 * Keeps the sort and filter settings for the monster box screens and builds the filtered, ordered
 * list _sortMonsterList from them. Each screen, chosen by _sortPlace, has its own set of settings:
 * 5 element flags, 9 tap-skill flags, a sort id, an order flag and a select-all flag. The
 * illustrated library (_sortIllustratedFlag) has one more set, and a dummy set holds a copy of
 * whichever screen is active. SortParamInit must run before the other methods, because they index
 * the flag lists by position and assume the 5 and 9 entries it creates. The getters and setters,
 * the toggles and SortSelectAll only change flags. SortMonsters applies them and
 * SortSelectAllCheck refreshes the select-all state, so callers run those two after changing
 * flags.
 */
using UnityEngine;
using Pluto.Model;
using Pluto.Network.DB;
using Pluto.Network;
using System.Collections.Generic;

namespace Pluto.Menu
{
    /// <summary>
    /// [モンスターボックスシーン]
    /// </summary>
    public partial class SceneMonsterBox : ScenePlutoBase
        , Network.ChangeMonsterFlagListener.IEventListener
        , Network.ChangePartyListener.IEventListener
        , Network.EvolveMonsterListener.IEventListener
        , Network.GetMonsterGrowthListener.IEventListener
        , Network.GetMonsterLibraryListener.IEventListener
        , Network.SellMonsterListener.IEventListener
        , Network.StrengthenMonsterListener.IEventListener
        , Network.StrengthenSkillListener.IEventListener
        , Network.TutorialListener.IEventListener
        , Network.DB.IGetMonsterListener
        , Network.DB.IGetMonsterListListener
        , Network.DB.IGetQuickMonsterListener
        , Network.DB.IGetPartyListener
        , Network.DB.IGetItemListener
        , Network.DB.IGetItemListListener
        , Network.DB.IGetEventInfoListener
    {
        #region Sortのビューボタン包括関数

        /// <summary>
        /// Sortのビューボタンの<b>全選択ボタン</b>を全選択できるかどうかチェック
        /// </summary>
        public void SortSelectAllCheck()
        {
            // Both locals start true and are only ever set to false. An empty list leaves them
            // true, so the result is "all selected" unless a false entry is found.
            bool elementSelectCheck = true;
            bool tapSelectCheck = true;

            //図鑑ソート用にはタップ選択をチェックできるように（し）
            if (_sortIllustratedFlag)
            {
                // The first false element flag clears the result. break stops the scan, since one
                // false entry is enough.
                foreach (bool flag in _illSortElementFlag)
                {
                    if (flag == false)
                    {
                        elementSelectCheck = false;
                        break;
                    }
                }

                // A false tap flag clears the same elementSelectCheck variable. That one variable
                // therefore holds the combined result for the element list and the tap list.
                foreach (bool flag in _illSortTapFlag)
                {
                    if (flag == false)
                    {
                        elementSelectCheck = false;
                        break;
                    }
                }

                // The illustrated library has a single select-all flag, so the result is stored
                // directly and _sortPlace is not consulted.
                if (elementSelectCheck == true && tapSelectCheck == true)
                {
                    _illSortSelectAllFlag = true;
                }
                else
                {
                    _illSortSelectAllFlag = false;
                }
            }
            else
            {
                // These are the party-selection lists. They stay in use for PartySel and for any
                // _sortPlace value the switch below does not name. The locals only point at the
                // field lists; nothing is copied.
                List<bool> elementFlags = _sortElementFlag;
                List<bool> tapFlags = _sortTapFlag;

                //各遷移先によって見るフラグを変更する場合
                switch (_sortPlace)
                {
                    case SortPlaceMode.PowerUpBase:
                        elementFlags = _sortPwBaElementFlag;
                        tapFlags = _sortPwBaTapFlag;
                        break;
                    case SortPlaceMode.PowerUpMat:
                        elementFlags = _sortPwMaElementFlag;
                        tapFlags = _sortPwMaTapFlag;
                        break;
                    case SortPlaceMode.EvolveBase:
                        elementFlags = _sortEvBaElementFlag;
                        tapFlags = _sortEvBaTapFlag;
                        break;
                    case SortPlaceMode.SkillUpBase:
                        elementFlags = _sortSkBaElementFlag;
                        tapFlags = _sortSkBaTapFlag;
                        break;
                    case SortPlaceMode.SkillUpMat:
                        elementFlags = _sortSkMaElementFlag;
                        tapFlags = _sortSkMaTapFlag;
                        break;
                    case SortPlaceMode.Sell:
                        elementFlags = _sortSellElementFlag;
                        tapFlags = _sortSellTapFlag;
                        break;
                    case SortPlaceMode.MonsterList:
                        elementFlags = _sortMoLiElementFlag;
                        tapFlags = _sortMoLiTapFlag;
                        break;
                }

                // This is the same all-true scan as the illustrated branch, run on the lists of
                // the active screen.
                foreach (bool flag in elementFlags)
                {
                    if (flag == false)
                    {
                        elementSelectCheck = false;
                        break;
                    }
                }

                foreach (bool flag in tapFlags)
                {
                    if (flag == false)
                    {
                        elementSelectCheck = false;
                        break;
                    }
                }

                // The result goes to the select-all flag of the screen whose lists were scanned.
                // PartySel writes _sortSelectAllFlag. A _sortPlace value with no case here
                // computes a result but stores none.
                switch (_sortPlace)
                {
                    case SortPlaceMode.PartySel:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortSelectAllFlag = true;
                        }
                        else
                        {
                            _sortSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.PowerUpBase:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortPwBaSelectAllFlag = true;
                        }
                        else
                        {
                            _sortPwBaSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.PowerUpMat:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortPwMaSelectAllFlag = true;
                        }
                        else
                        {
                            _sortPwMaSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.EvolveBase:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortEvBaSelectAllFlag = true;
                        }
                        else
                        {
                            _sortEvBaSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.SkillUpBase:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortSkBaSelectAllFlag = true;
                        }
                        else
                        {
                            _sortSkBaSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.SkillUpMat:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortSkMaSelectAllFlag = true;
                        }
                        else
                        {
                            _sortSkMaSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.Sell:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortSellSelectAllFlag = true;
                        }
                        else
                        {
                            _sortSellSelectAllFlag = false;
                        }
                        break;
                    case SortPlaceMode.MonsterList:
                        if (elementSelectCheck == true && tapSelectCheck == true)
                        {
                            _sortMoLiSelectAllFlag = true;
                        }
                        else
                        {
                            _sortMoLiSelectAllFlag = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sortのビューボタンの<b>全選択ボタン</b>用
        /// </summary>
        public void SortSelectAll()
        {
            //図鑑ソート用にはタップ選択もできるように（し）
            if (_sortIllustratedFlag)
            {
                // The lists are cleared and refilled rather than set entry by entry, so they
                // always end with exactly 5 element and 9 tap entries. The select-all flag itself
                // is not set here; it is refreshed by SortSelectAllCheck.
                _illSortElementFlag.Clear();
                _illSortTapFlag.Clear();
                for (int i = 0; i < 5; i++)
                {
                    bool addFlag = true;
                    _illSortElementFlag.Add(addFlag);
                }
                for (int i = 0; i < 9; i++)
                {
                    bool addFlag = true;
                    _illSortTapFlag.Add(addFlag);
                }
            }
            else
            {
                // Each local points at a field list, so the Clear and Add calls below change that
                // screen's stored flags directly. PartySel and any unnamed place fall through to
                // the party-selection lists.
                List<bool> elementFlags = _sortElementFlag;
                List<bool> tapFlags = _sortTapFlag;

                //各遷移先によって見るフラグを変更する場合
                switch (_sortPlace)
                {
                    case SortPlaceMode.PowerUpBase:
                        elementFlags = _sortPwBaElementFlag;
                        tapFlags = _sortPwBaTapFlag;
                        break;
                    case SortPlaceMode.PowerUpMat:
                        elementFlags = _sortPwMaElementFlag;
                        tapFlags = _sortPwMaTapFlag;
                        break;
                    case SortPlaceMode.EvolveBase:
                        elementFlags = _sortEvBaElementFlag;
                        tapFlags = _sortEvBaTapFlag;
                        break;
                    case SortPlaceMode.SkillUpBase:
                        elementFlags = _sortSkBaElementFlag;
                        tapFlags = _sortSkBaTapFlag;
                        break;
                    case SortPlaceMode.SkillUpMat:
                        elementFlags = _sortSkMaElementFlag;
                        tapFlags = _sortSkMaTapFlag;
                        break;
                    case SortPlaceMode.Sell:
                        elementFlags = _sortSellElementFlag;
                        tapFlags = _sortSellTapFlag;
                        break;
                    case SortPlaceMode.MonsterList:
                        elementFlags = _sortMoLiElementFlag;
                        tapFlags = _sortMoLiTapFlag;
                        break;
                }

                // Clearing first keeps the length fixed at 5 and 9. Appending to the old entries
                // would make the lists longer on every call.
                elementFlags.Clear();
                tapFlags.Clear();

                for (int i = 0; i < 5; i++)
                {
                    bool addFlag = true;
                    elementFlags.Add(addFlag);

                }
                for (int i = 0; i < 9; i++)
                {
                    bool addFlag = true;
                    tapFlags.Add(addFlag);
                }
            }
        }

        /// <summary>
        /// Resets every screen's sort settings to its defaults, including the illustrated and dummy
        /// sets, then rebuilds the sorted list. All later indexing by element (0–4) and tap skill
        /// (0–8) depends on the lists this method fills.
        /// </summary>
        private void SortParamInit()
        {
            //パーティ選択シーン時
            _sortSelectAllFlag = true;
            // Party selection starts with all filters on, order flag false and sort id 0. The sort
            // id is later cast to SORT_MODE in SortMonsters.
            _sortOrderFlag = false;
            _sortFlagId = 0;
            _sortElementFlag.Clear();
            _sortTapFlag.Clear();

            //パワーアップ素材選択のベースのソートの父
            _sortPwBaSelectAllFlag = true;
            // The power-up base screen starts with sort id 5 and order flag false. Each screen
            // keeps its own default id and order.
            _sortPwBaOrderFlag = false;
            _sortPwBaElementFlag.Clear();
            _sortPwBaTapFlag.Clear();
            _sortPwBaFlagId = 5;

            //素材パワーアップ選択してソートの設定のデフォルト
            _sortPwMaSelectAllFlag = true;
            // The power-up material screen shares id 5 with the base screen but starts with the
            // order flag true, so the two lists can open in opposite order.
            _sortPwMaOrderFlag = true;
            _sortPwMaElementFlag.Clear();
            _sortPwMaTapFlag.Clear();
            _sortPwMaFlagId = 5;

            //進化モンスター(ベース)選択してベースのソートの設定のデフォルト
            _sortEvBaSelectAllFlag = true;
            // The evolve base screen defaults to sort id 1.
            _sortEvBaOrderFlag = false;
            _sortEvBaElementFlag.Clear();
            _sortEvBaTapFlag.Clear();
            _sortEvBaFlagId = 1;

            //ベース特技UP選択してベースのソートの設定のデフォルト
            _sortSkBaSelectAllFlag = true;
            // The skill-up base screen defaults to sort id 4.
            _sortSkBaOrderFlag = false;
            _sortSkBaElementFlag.Clear();
            _sortSkBaTapFlag.Clear();
            _sortSkBaFlagId = 4;

            //素材の特技up選択してソートの設定のデフォルト
            _sortSkMaSelectAllFlag = true;
            // The skill-up material screen defaults to sort id 1 with the order flag true.
            _sortSkMaOrderFlag = true;
            _sortSkMaElementFlag.Clear();
            _sortSkMaTapFlag.Clear();
            _sortSkMaFlagId = 1;

            //モンスター売却選択してソート設定のデフォルト
            _sortSellSelectAllFlag = true;
            // The sell screen defaults to sort id 5 with the order flag true.
            _sortSellOrderFlag = true;
            _sortSellElementFlag.Clear();
            _sortSellTapFlag.Clear();
            _sortSellFlagId = 5;

            //モンスター一覧のソートのデフォルト
            _sortMoLiSelectAllFlag = true;
            // The monster list screen defaults to sort id 5 with the order flag false.
            _sortMoLiOrderFlag = false;
            _sortMoLiElementFlag.Clear();
            _sortMoLiTapFlag.Clear();
            _sortMoLiFlagId = 5;

            //図鑑ソート用に作った
            _illSortSelectAllFlag = _illSortOrderFlag = true;
            _illSortFlagId = 0;
            _illSortElementFlag.Clear();
            _illSortTapFlag.Clear();

            //　使いまわす用のソートのフラグのdummy
            _sortSelectAllFlagDummy = _sortOrderFlagDummy = true;
            // The dummy set is reset here too. SetSortDummyToData later writes into its lists by
            // index, so they need their 5 and 9 entries to exist first.
            _sortFlagIdDummy = 0;
            _sortElementFlagDummy.Clear();
            _sortTapFlagDummy.Clear();

            // Every element list gets 5 true entries, one per element, indexed by Element - 1 in
            // SortMonsters. The Clear calls above ensure each list ends with exactly 5.
            for (int i = 0; i < 5; i++)
            {
                bool addFlag = true;
                _sortElementFlag.Add(addFlag);
                _illSortElementFlag.Add(addFlag);
                _sortElementFlagDummy.Add(addFlag);

                _sortPwBaElementFlag.Add(addFlag);
                _sortPwMaElementFlag.Add(addFlag);
                _sortEvBaElementFlag.Add(addFlag);
                _sortSkBaElementFlag.Add(addFlag);
                _sortSkMaElementFlag.Add(addFlag);
                _sortSellElementFlag.Add(addFlag);
                _sortMoLiElementFlag.Add(addFlag);
            }
            // Every tap list gets 9 true entries, one per tap-skill id 1–9, indexed by id - 1.
            for (int i = 0; i < 9; i++)
            {
                bool addFlag = true;
                _sortTapFlag.Add(addFlag);
                _illSortTapFlag.Add(addFlag);
                _sortTapFlagDummy.Add(addFlag);

                _sortPwBaTapFlag.Add(addFlag);
                _sortPwMaTapFlag.Add(addFlag);
                _sortEvBaTapFlag.Add(addFlag);
                _sortSkBaTapFlag.Add(addFlag);
                _sortSkMaTapFlag.Add(addFlag);
                _sortSellTapFlag.Add(addFlag);
                _sortMoLiTapFlag.Add(addFlag);
            }

            // Rebuilding here makes _sortMonsterList match the defaults as soon as the settings
            // are reset.
            SortMonsters();
        }

        /// <summary>
        /// モンスターをソートしたリストを作る用
        /// </summary>
        public void SortMonsters()
        {
            // Builds _sortMonsterList in two passes: first a filter, then a selection-style
            // ordering. The filter uses the illustrated flags or the active screen's flags. The
            // result list is cleared first, so an empty source or a filter that rejects every
            // monster leaves it empty.
            _sortMonsterList.Clear();
            if (_sortIllustratedFlag)
            {
                // In library mode the source is _illustratedMonsters. Element must be 1–5, because
                // it indexes the 5-entry list at Element - 1. TapSkillId must parse as an integer,
                // because int.Parse runs on it before any other check.
                foreach (Monster monster in _illustratedMonsters)
                {
                    //属性
                    if (_illSortElementFlag[(int)(monster.Element - 1)] == false) continue;
                    //タップスキル
                    if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                    {
                        // A tap-skill id from 1 to 9 maps to list index id - 1. For example "3"
                        // reads _illSortTapFlag[2], and the monster is skipped if that flag is
                        // off.
                        if (_illSortTapFlag[int.Parse(monster.TapSkillId) - 1] == false) continue;
                    }
                    else if (monster.TapSkillId == "0")
                    {
                        // Id "0" has no tap flag of its own. Such a monster is kept only while all
                        // 9 tap flags are on, so turning off any tap filter hides it.
                        bool selFlag = true;
                        foreach (bool flag in _illSortTapFlag)
                        {
                            if (flag == false)
                            {
                                selFlag = false;
                                break;
                            }
                        }

                        if (selFlag == false) continue;
                    }

                    // An id outside 0–9 passes no tap check, so that monster is filtered by
                    // element alone.
                    _sortMonsterList.Add(monster);
                }
            }
            else
            {
                // Both flags are declared outside the loop and set true only once. For a
                // _sortPlace with no case below, they stay true and every owned monster passes the
                // filter.
                bool elementFlag;
                bool tapFlag;
                elementFlag = tapFlag = true;
                // Outside library mode the source is the player's owned monsters from
                // Director.GameData.Monsters. The switch chooses which screen's lists to read for
                // each monster.
                foreach (Monster monster in Director.GameData.Monsters)
                {
                    switch (_sortPlace)
                    {
                        // Each case repeats the same rule on its own lists: the element flag at
                        // Element - 1, the all-on rule for tap id "0", and the flag at id - 1 for
                        // tap ids 1–9.
                        case SortPlaceMode.PartySel:
                            //属性
                            elementFlag = _sortElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                // A monster with no tap skill passes only if no tap filter is
                                // turned off on this screen.
                                bool selFlag = true;
                                foreach (bool flag in _sortTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                // For example a monster with TapSkillId "9" reads index 8, the
                                // last of the 9 entries.
                                tapFlag = _sortTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // Power-up base applies the party-selection rule to the _sortPwBa lists.
                        case SortPlaceMode.PowerUpBase:
                            //属性
                            elementFlag = _sortPwBaElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortPwBaTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        GameHelper.Log("adagafbnyjw5mkyjwrjnrshn");
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                                GameHelper.Log("adagafbnyjw5mkyjwrjnrshn:" + tapFlag);
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortPwBaTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // Power-up material applies the same rule to the _sortPwMa lists.
                        case SortPlaceMode.PowerUpMat:
                            //属性
                            elementFlag = _sortPwMaElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortPwMaTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortPwMaTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // Evolve base reads the _sortEvBa lists. The element index again requires
                        // Element from 1 to 5.
                        case SortPlaceMode.EvolveBase:
                            //属性
                            elementFlag = _sortEvBaElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortEvBaTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortEvBaTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // Skill-up base reads the _sortSkBa lists.
                        case SortPlaceMode.SkillUpBase:
                            //属性
                            elementFlag = _sortSkBaElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortSkBaTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortSkBaTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // Skill-up material reads the _sortSkMa lists.
                        case SortPlaceMode.SkillUpMat:
                            //属性
                            elementFlag = _sortSkMaElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortSkMaTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortSkMaTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // The sell screen reads the _sortSell lists.
                        case SortPlaceMode.Sell:
                            //属性
                            elementFlag = _sortSellElementFlag[(int)(monster.Element - 1)];
                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortSellTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortSellTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                        // The monster list screen reads the _sortMoLi lists.
                        case SortPlaceMode.MonsterList:
                            //属性
                            elementFlag = _sortMoLiElementFlag[(int)(monster.Element - 1)];

                            //タップスキル
                            if (monster.TapSkillId == "0")
                            {
                                bool selFlag = true;
                                foreach (bool flag in _sortMoLiTapFlag)
                                {
                                    if (flag == false)
                                    {
                                        selFlag = false;
                                        break;
                                    }
                                }

                                tapFlag = selFlag;
                            }
                            else if (int.Parse(monster.TapSkillId) >= 1 && int.Parse(monster.TapSkillId) <= 9)
                            {
                                tapFlag = _sortMoLiTapFlag[int.Parse(monster.TapSkillId) - 1];
                            }
                            break;
                    }

                    // The element filter applies to every owned monster, whatever its tap skill.
                    if (elementFlag == false) continue;

                    // Only ids 0–9 are checked against tapFlag. For other ids tapFlag was not
                    // updated in this pass and may still hold the previous monster's value, so it
                    // is not read for them.
                    if (int.Parse(monster.TapSkillId) >= 0 && int.Parse(monster.TapSkillId) <= 9)
                    {
                        if (tapFlag == false) continue;
                    }
                    _sortMonsterList.Add(monster);
                }
            }

            // Nothing passed the filter, so the ordering pass is skipped and the list stays empty.
            if (_sortMonsterList.Count == 0)
            {
                return;
            }
            else
            {
                // The filtered monsters move into a working list. _sortMonsterList is then rebuilt
                // in order as each winner is removed from that working list.
                List<Monster> sortMonsters = new List<Monster>();
                sortMonsters.AddRange(_sortMonsterList.ToArray());
                _sortMonsterList.Clear();

                // The active screen's sort id is read once for the whole ordering. Library mode
                // ignores it and uses _illSortFlagId.
                int sortId = GetSortFlagId();
                // Each pass takes the first remaining monster as the candidate. It then lets the
                // comparer pick the winner between the candidate and every other remaining
                // monster, and appends the final winner. With A, B, C remaining, the first pass
                // keeps whichever of A, B and C wins. The next pass repeats on the two left.
                while (sortMonsters.Count > 0)
                {
                    Monster topMonster = sortMonsters[0];
                    if (_sortIllustratedFlag)
                    {
                        foreach (Monster monster in sortMonsters)
                        {
                            // In library mode, entries with the candidate's LibraryIndex are
                            // skipped. That skips the candidate itself and any other entry sharing
                            // its index.
                            if (monster.LibraryIndex == topMonster.LibraryIndex) continue;
                            // The library ids reuse SORT_MODE members as selectors: GET picks the
                            // number comparer, LEVEL element, ATK rarity, HP type and ELEMENT
                            // cost. An id with no case leaves the first remaining monster as the
                            // winner.
                            switch ((SORT_MODE)_illSortFlagId)
                            {
                                case SORT_MODE.GET:
                                    topMonster = SortMonstersIllNumber(topMonster, monster);
                                    break;
                                case SORT_MODE.LEVEL:
                                    topMonster = SortMonstersIllElement(topMonster, monster);
                                    break;
                                case SORT_MODE.ATK:
                                    topMonster = SortMonstersIllRare(topMonster, monster);
                                    break;
                                case SORT_MODE.HP:
                                    topMonster = SortMonstersIllType(topMonster, monster);
                                    break;
                                case SORT_MODE.ELEMENT:
                                    topMonster = SortMonstersIllCost(topMonster, monster);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        foreach (Monster monster in sortMonsters)
                        {
                            // For owned monsters, the candidate is recognised by Id, so only it is
                            // skipped in the comparisons.
                            if (monster.Id == topMonster.Id) continue;
                            // Each SORT_MODE value selects one comparer, which returns the
                            // preferred of the two monsters. A sort id with no case leaves the
                            // first remaining monster as the winner, so the filter order is kept.
                            switch ((SORT_MODE)sortId)
                            {
                                case SORT_MODE.GET:
                                    topMonster = SortMonstersGet(topMonster, monster);
                                    break;
                                case SORT_MODE.LEVEL:
                                    topMonster = SortMonstersLevel(topMonster, monster);
                                    break;
                                case SORT_MODE.ATK:
                                    topMonster = SortMonstersAtk(topMonster, monster);
                                    break;
                                case SORT_MODE.HP:
                                    topMonster = SortMonstersHp(topMonster, monster);
                                    break;
                                case SORT_MODE.ELEMENT:
                                    topMonster = SortMonstersElement(topMonster, monster);
                                    break;
                                case SORT_MODE.RARE:
                                    topMonster = SortMonstersRare(topMonster, monster);
                                    break;
                                case SORT_MODE.TYPE:
                                    topMonster = SortMonstersType(topMonster, monster);
                                    break;
                                case SORT_MODE.COST:
                                    topMonster = SortMonstersCost(topMonster, monster);
                                    break;
                            }
                        }
                    }
                    // The winner is appended and removed from the working list. Each pass shrinks
                    // the list by one, so the loop ends after as many passes as monsters passed
                    // the filter.
                    _sortMonsterList.Add(topMonster);
                    sortMonsters.Remove(topMonster);
                }
            }
        }

        /// <summary>
        /// ソートの昇順がどうか、引数を返す
        /// </summary>
        /// <returns></returns>
        public bool GetSortOrderFlag()
        {
            // Returns the order flag of the active screen. PartySel and any _sortPlace with no
            // case here fall back to _sortOrderFlag.
            switch (_sortPlace)
            {
                case SortPlaceMode.PowerUpBase:
                    return _sortPwBaOrderFlag;
                case SortPlaceMode.PowerUpMat:
                    return _sortPwMaOrderFlag;
                case SortPlaceMode.EvolveBase:
                    return _sortEvBaOrderFlag;
                case SortPlaceMode.SkillUpBase:
                    return _sortSkBaOrderFlag;
                case SortPlaceMode.SkillUpMat:
                    return _sortSkMaOrderFlag;
                case SortPlaceMode.Sell:
                    return _sortSellOrderFlag;
                case SortPlaceMode.MonsterList:
                    return _sortMoLiOrderFlag;
                default:
                    return _sortOrderFlag;
            }
        }

        /// <summary>
        /// ソートの昇順がどうか、引数をセットする
        /// </summary>
        /// <param name="flag"></param>
        public void SetSortOrderFlag(bool flag)
        {
            // Stores the order flag for the active screen. For a _sortPlace with no case nothing
            // is stored, while the getter above falls back to _sortOrderFlag.
            switch (_sortPlace)
            {
                case SortPlaceMode.PartySel:
                    _sortOrderFlag = flag;
                    break;
                case SortPlaceMode.PowerUpBase:
                    _sortPwBaOrderFlag = flag;
                    break;
                case SortPlaceMode.PowerUpMat:
                    _sortPwMaOrderFlag = flag;
                    break;
                case SortPlaceMode.EvolveBase:
                    _sortEvBaOrderFlag = flag;
                    break;
                case SortPlaceMode.SkillUpBase:
                    _sortSkBaOrderFlag = flag;
                    break;
                case SortPlaceMode.SkillUpMat:
                    _sortSkMaOrderFlag = flag;
                    break;
                case SortPlaceMode.Sell:
                    _sortSellOrderFlag = flag;
                    break;
                case SortPlaceMode.MonsterList:
                    _sortMoLiOrderFlag = flag;
                    break;
            }
        }

        /// <summary>
        /// 全選択ボタンの状態の引数を返す
        /// </summary>
        /// <returns></returns>
        public bool GetSortSelectAllFlag()
        {
            // Returns the select-all flag kept by SortSelectAllCheck for the active screen, with
            // _sortSelectAllFlag as the fallback.
            switch (_sortPlace)
            {
                case SortPlaceMode.PowerUpBase:
                    return _sortPwBaSelectAllFlag;
                case SortPlaceMode.PowerUpMat:
                    return _sortPwMaSelectAllFlag;
                case SortPlaceMode.EvolveBase:
                    return _sortEvBaSelectAllFlag;
                case SortPlaceMode.SkillUpBase:
                    return _sortSkBaSelectAllFlag;
                case SortPlaceMode.SkillUpMat:
                    return _sortSkMaSelectAllFlag;
                case SortPlaceMode.Sell:
                    return _sortSellSelectAllFlag;
                case SortPlaceMode.MonsterList:
                    return _sortMoLiSelectAllFlag;
                default:
                    return _sortSelectAllFlag;
            }
        }

        /// <summary>
        /// ソートの並びのIDを返す
        /// </summary>
        /// <returns></returns>
        public int GetSortFlagId()
        {
            // Returns the active screen's sort id, which SortMonsters casts to SORT_MODE. PartySel
            // and unnamed places use _sortFlagId.
            switch (_sortPlace)
            {
                case SortPlaceMode.PowerUpBase:
                    return _sortPwBaFlagId;
                case SortPlaceMode.PowerUpMat:
                    return _sortPwMaFlagId;
                case SortPlaceMode.EvolveBase:
                    return _sortEvBaFlagId;
                case SortPlaceMode.SkillUpBase:
                    return _sortSkBaFlagId;
                case SortPlaceMode.SkillUpMat:
                    return _sortSkMaFlagId;
                case SortPlaceMode.Sell:
                    return _sortSellFlagId;
                case SortPlaceMode.MonsterList:
                    return _sortMoLiFlagId;
                default:
                    return _sortFlagId;
            }
        }

        /// <summary>
        /// ソートの並びのIDをセットする
        /// </summary>
        /// <param name="id"></param>
        public void SetSortFlagId(int id)
        {
            // Stores a sort id for the active screen only. The list is not reordered until
            // SortMonsters runs again.
            switch (_sortPlace)
            {
                case SortPlaceMode.PartySel:
                    _sortFlagId = id;
                    break;
                case SortPlaceMode.PowerUpBase:
                    _sortPwBaFlagId = id;
                    break;
                case SortPlaceMode.PowerUpMat:
                    _sortPwMaFlagId = id;
                    break;
                case SortPlaceMode.EvolveBase:
                    _sortEvBaFlagId = id;
                    break;
                case SortPlaceMode.SkillUpBase:
                    _sortSkBaFlagId = id;
                    break;
                case SortPlaceMode.SkillUpMat:
                    _sortSkMaFlagId = id;
                    break;
                case SortPlaceMode.Sell:
                    _sortSellFlagId = id;
                    break;
                case SortPlaceMode.MonsterList:
                    _sortMoLiFlagId = id;
                    break;
            }
        }

        /// <summary>
        /// 属性のリストを返す
        /// </summary>
        /// <returns></returns>
        public List<bool> GetSortElementFlagList()
        {
            // Returns the field list itself, so changes a caller makes to it change the stored
            // filter for that screen.
            switch (_sortPlace)
            {
                case SortPlaceMode.PowerUpBase:
                    return _sortPwBaElementFlag;
                case SortPlaceMode.PowerUpMat:
                    return _sortPwMaElementFlag;
                case SortPlaceMode.EvolveBase:
                    return _sortEvBaElementFlag;
                case SortPlaceMode.SkillUpBase:
                    return _sortSkBaElementFlag;
                case SortPlaceMode.SkillUpMat:
                    return _sortSkMaElementFlag;
                case SortPlaceMode.Sell:
                    return _sortSellElementFlag;
                case SortPlaceMode.MonsterList:
                    return _sortMoLiElementFlag;
                default:
                    return _sortElementFlag;
            }
        }

        /// <summary>
        /// 属性リストを反転する
        /// </summary>
        /// <param name="id"></param>
        public void SetSortElementFlagList(int id)
        {
            // Flips one element filter of the active screen. id must be 0–4 to fit the 5-entry
            // list. Neither the filtered list nor the select-all flag is refreshed here.
            switch (_sortPlace)
            {
                case SortPlaceMode.PartySel:
                    _sortElementFlag[id] = !_sortElementFlag[id];
                    break;
                case SortPlaceMode.PowerUpBase:
                    _sortPwBaElementFlag[id] = !_sortPwBaElementFlag[id];
                    break;
                case SortPlaceMode.PowerUpMat:
                    _sortPwMaElementFlag[id] = !_sortPwMaElementFlag[id];
                    break;
                case SortPlaceMode.EvolveBase:
                    _sortEvBaElementFlag[id] = !_sortEvBaElementFlag[id];
                    break;
                case SortPlaceMode.SkillUpBase:
                    _sortSkBaElementFlag[id] = !_sortSkBaElementFlag[id];
                    break;
                case SortPlaceMode.SkillUpMat:
                    _sortSkMaElementFlag[id] = !_sortSkMaElementFlag[id];
                    break;
                case SortPlaceMode.Sell:
                    _sortSellElementFlag[id] = !_sortSellElementFlag[id];
                    break;
                case SortPlaceMode.MonsterList:
                    _sortMoLiElementFlag[id] = !_sortMoLiElementFlag[id];
                    break;
            }
        }

        /// <summary>
        /// タップスキルのリストを返す
        /// </summary>
        /// <returns></returns>
        public List<bool> GetSortTapFlagList()
        {
            // Returns the active screen's tap-skill list itself, with _sortTapFlag as the
            // fallback.
            switch (_sortPlace)
            {
                case SortPlaceMode.PowerUpBase:
                    return _sortPwBaTapFlag;
                case SortPlaceMode.PowerUpMat:
                    return _sortPwMaTapFlag;
                case SortPlaceMode.EvolveBase:
                    return _sortEvBaTapFlag;
                case SortPlaceMode.SkillUpBase:
                    return _sortSkBaTapFlag;
                case SortPlaceMode.SkillUpMat:
                    return _sortSkMaTapFlag;
                case SortPlaceMode.Sell:
                    return _sortSellTapFlag;
                case SortPlaceMode.MonsterList:
                    return _sortMoLiTapFlag;
                default:
                    return _sortTapFlag;
            }
        }

        /// <summary>
        /// タップスキルリストを反転する
        /// </summary>
        /// <param name="id"></param>
        public void SetSortTapFlagList(int id)
        {
            // Flips one tap-skill filter. id must be 0–8, matching tap-skill id id + 1.
            // SortMonsters and SortSelectAllCheck must run for the change to take effect.
            switch (_sortPlace)
            {
                case SortPlaceMode.PartySel:
                    _sortTapFlag[id] = !_sortTapFlag[id];
                    break;
                case SortPlaceMode.PowerUpBase:
                    _sortPwBaTapFlag[id] = !_sortPwBaTapFlag[id];
                    break;
                case SortPlaceMode.PowerUpMat:
                    _sortPwMaTapFlag[id] = !_sortPwMaTapFlag[id];
                    break;
                case SortPlaceMode.EvolveBase:
                    _sortEvBaTapFlag[id] = !_sortEvBaTapFlag[id];
                    break;
                case SortPlaceMode.SkillUpBase:
                    _sortSkBaTapFlag[id] = !_sortSkBaTapFlag[id];
                    break;
                case SortPlaceMode.SkillUpMat:
                    _sortSkMaTapFlag[id] = !_sortSkMaTapFlag[id];
                    break;
                case SortPlaceMode.Sell:
                    _sortSellTapFlag[id] = !_sortSellTapFlag[id];
                    break;
                case SortPlaceMode.MonsterList:
                    _sortMoLiTapFlag[id] = !_sortMoLiTapFlag[id];
                    break;
            }
        }

        /// <summary>
        /// 配置図を作る前に、モンスターリストの、ソートリストをセットする
        /// </summary>
        public void SetSortDummyToData()
        {
            // Copies the active screen's settings into the dummy set. The party-selection values
            // are taken first, so PartySel and any place with no case below end with those values.
            // _sortIllustratedFlag is not consulted.
            List<bool> elementList = _sortElementFlag;
            List<bool> tapList = _sortTapFlag;

            //各遷移先によって見るフラグを変更する場合
            SortSelectAllFlagDummy = SortSelectAllFlag;
            SortOrderFlagDummy = SortOrderFlag;
            SortFlagIdDummy = SortFlagId;

            // A named screen replaces the party-selection values just copied with its own
            // select-all flag, order flag and sort id, and points the two source lists at its own
            // lists.
            switch (_sortPlace)
            {
                case SortPlaceMode.PowerUpBase:
                    SortSelectAllFlagDummy = SortPwBaSelectAllFlag;
                    SortOrderFlagDummy = SortPwBaOrderFlag;
                    SortFlagIdDummy = SortPwBaFlagId;
                    elementList = _sortPwBaElementFlag;
                    tapList = _sortPwBaTapFlag;
                    break;
                case SortPlaceMode.PowerUpMat:
                    SortSelectAllFlagDummy = SortPwMaSelectAllFlag;
                    SortOrderFlagDummy = SortPwMaOrderFlag;
                    SortFlagIdDummy = SortPwMaFlagId;
                    elementList = _sortPwMaElementFlag;
                    tapList = _sortPwMaTapFlag;
                    break;
                case SortPlaceMode.EvolveBase:
                    SortSelectAllFlagDummy = SortEvBaSelectAllFlag;
                    SortOrderFlagDummy = SortEvBaOrderFlag;
                    SortFlagIdDummy = SortEvBaFlagId;
                    elementList = _sortEvBaElementFlag;
                    tapList = _sortEvBaTapFlag;
                    break;
                case SortPlaceMode.SkillUpBase:
                    SortSelectAllFlagDummy = SortSkBaSelectAllFlag;
                    SortOrderFlagDummy = SortSkBaOrderFlag;
                    SortFlagIdDummy = SortSkBaFlagId;
                    elementList = _sortSkBaElementFlag;
                    tapList = _sortSkBaTapFlag;
                    break;
                case SortPlaceMode.SkillUpMat:
                    SortSelectAllFlagDummy = SortSkMaSelectAllFlag;
                    SortOrderFlagDummy = SortSkMaOrderFlag;
                    SortFlagIdDummy = SortSkMaFlagId;
                    elementList = _sortSkMaElementFlag;
                    tapList = _sortSkMaTapFlag;
                    break;
                case SortPlaceMode.Sell:
                    SortSelectAllFlagDummy = SortSellSelectAllFlag;
                    SortOrderFlagDummy = SortSellOrderFlag;
                    SortFlagIdDummy = SortSellFlagId;
                    elementList = _sortSellElementFlag;
                    tapList = _sortSellTapFlag;
                    break;
                case SortPlaceMode.MonsterList:
                    SortSelectAllFlagDummy = SortMoLiSelectAllFlag;
                    SortOrderFlagDummy = SortMoLiOrderFlag;
                    SortFlagIdDummy = SortMoLiFlagId;
                    elementList = _sortMoLiElementFlag;
                    tapList = _sortMoLiTapFlag;
                    break;
            }

            // Flags are written into the dummy list by index rather than by assigning the list.
            // The dummy list must therefore already hold at least 5 entries, which SortParamInit
            // provides.
            int i = 0;
            foreach (bool flag in elementList)
            {
                SortElementFlagDummy[i] = flag;
                i++;
            }
            // The tap flags are copied the same way. The dummy list needs at least 9 entries for
            // the 9 tap skills.
            i = 0;
            foreach (bool flag in tapList)
            {
                SortTapFlagDummy[i] = flag;
                i++;
            }
        }
        #endregion
    }
}
