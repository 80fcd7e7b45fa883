/*
 * Holds part of the monster box scene's logic. It copies pending sort choices into the state kept
 * for each sorting screen, and it supplies pairwise comparators that pick which of two monsters
 * comes first. It also receives server callbacks that store results in shared game data and set
 * completion flags such as _requestDone, _partyLoaded or _evolveItemLoaded. Awake finds every
 * screen root by name and hides it, Start stacks the loading states with StateSceneMonsterBoxLoad
 * at the bottom, and Update gates the header gem button on the tutorial flag. Warning and sort
 * dialogs are shown or removed by child name, and MonsterObjLoad queues one load request per
 * stored monster ID before pushing the server load state.
 */
using System.Collections.Generic;
using UnityEngine;
using Pluto.Model;
using Pluto.Network;
using Pluto;
using Pluto.Engine;
using static gv;

namespace Pluto
{
    namespace Menu
    {
        public partial class SceneMonsterBox
        {
            /// <summary>
            /// ソートに使う選択状態をダミーにセット
            /// </summary>
            public void SetSortDataToDummy()
            {
                // Defaults to the party-selection lists, so a _sortPlace value that no case
                // matches still receives the copied element and tap flags, while none of its
                // scalar sort fields change.
                List<bool> _dummyElementflag = _sortElementFlag;
                List<bool> _dummyTapflag = _sortTapFlag;
                switch (_sortPlace)
                {
                    // For PartySel the unprefixed Sort* properties take the pending values; each
                    // other case writes the set carrying its own prefix and picks its own pair of
                    // lists.
                    case SortPlaceMode.PartySel:
	                    _dummyElementflag = _sortElementFlag;
	                    _dummyTapflag = _sortTapFlag;
	                    this.SortSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortOrderFlag = this.SortOrderFlagDummy;
	                    this.SortFlagId = this.SortFlagIdDummy;
	                    break;
                    case SortPlaceMode.PowerUpBase:
	                    this.SortPwBaSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortPwBaOrderFlag = this.SortOrderFlagDummy;
	                    this.SortPwBaFlagId = this.SortFlagIdDummy;
	                    _dummyElementflag = _sortPwBaElementFlag;
	                    _dummyTapflag = _sortPwBaTapFlag;
	                    break;
                    case SortPlaceMode.PowerUpMat:
		                this.SortPwMaSelectAllFlag = this.SortSelectAllFlagDummy;
		                this.SortPwMaOrderFlag = this.SortOrderFlagDummy;
		                this.SortPwMaFlagId = this.SortFlagIdDummy;
		                _dummyElementflag = _sortPwMaElementFlag;
		                _dummyTapflag = _sortPwMaTapFlag;
	                    break;
                    case SortPlaceMode.EvolveBase:
	                    this.SortEvBaSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortEvBaOrderFlag = this.SortOrderFlagDummy;
	                    this.SortEvBaFlagId = this.SortFlagIdDummy;
	                    _dummyElementflag = _sortEvBaElementFlag;
	                    _dummyTapflag = _sortEvBaTapFlag;
	                    break;
                    case SortPlaceMode.SkillUpBase:
	                    this.SortSkBaSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortSkBaOrderFlag = this.SortOrderFlagDummy;
	                    this.SortSkBaFlagId = this.SortFlagIdDummy;
	                    _dummyElementflag = _sortSkBaElementFlag;
	                    _dummyTapflag = _sortSkBaTapFlag;
	                    break;
                    case SortPlaceMode.SkillUpMat:
	                    this.SortSkMaSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortSkMaOrderFlag = this.SortOrderFlagDummy;
	                    this.SortSkMaFlagId = this.SortFlagIdDummy;
	                    _dummyElementflag = _sortSkMaElementFlag;
	                    _dummyTapflag = _sortSkMaTapFlag;
	                    break;
                    case SortPlaceMode.Sell:
	                    this.SortSellSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortSellOrderFlag = this.SortOrderFlagDummy;
	                    this.SortSellFlagId = this.SortFlagIdDummy;
	                    _dummyElementflag = _sortSellElementFlag;
	                    _dummyTapflag = _sortSellTapFlag;
	                    break;
	                case SortPlaceMode.MonsterList:
	                    this.SortMoLiSelectAllFlag = this.SortSelectAllFlagDummy;
	                    this.SortMoLiOrderFlag = this.SortOrderFlagDummy;
	                    this.SortMoLiFlagId = this.SortFlagIdDummy;
	                    _dummyElementflag = _sortMoLiElementFlag;
	                    _dummyTapflag = _sortMoLiTapFlag;
	                    break;
                }
                // Copies element by element into the existing target list rather than swapping
                // references, so the per-place list keeps its identity and the dummy list can be
                // edited again without touching it. The target must have at least as many entries
                // as SortElementFlagDummy, or the index goes out of range.
                int index = 0;
                foreach( bool value in SortElementFlagDummy)
                {
                    _dummyElementflag[index] = value;
                    index++;
                }
                // Same copy for the tap flags, with the same length requirement against
                // SortTapFlagDummy.
                index = 0;
                foreach (bool value in SortTapFlagDummy)
                {
                    _dummyTapflag[index] = value;
                    index++;
                }
            }
			
            /// <summary>
            /// 共通ソート順序処理（ID）
            /// </summary>
            private Monster SortMonstersGet(Monster monster, Monster obj)
            {
                // Returns whichever of the two should come first: with GetSortOrderFlag true the
                // smaller numeric ID wins, otherwise the larger, and equal IDs keep the current
                // candidate. Example: IDs "15" and "9" in ascending mode give the monster with 9,
                // because the strings are compared as long values, not as text.
                if (GetSortOrderFlag())
                {
                    // long.Parse throws on an ID that is not a plain integer, so every monster
                    // reaching an ID comparison needs a numeric Id string.
                    if (long.Parse(obj.Id) < long.Parse(monster.Id))
                    {
                        monster = obj;
                    }
                }
                else
                {
                    if (long.Parse(obj.Id) > long.Parse(monster.Id))
                    {
                        monster = obj;
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（レベル）
            /// </summary>
            private Monster SortMonstersLevel(Monster monster, Monster obj)
            {
                // Keeps the lower level when the order flag is true and the higher level when it
                // is false; only equal levels fall through to the ID comparison. Example,
                // ascending: levels 10 and 12 keep the level-10 monster without looking at IDs,
                // while 10 and 10 let the smaller ID decide. The Attack, HP, element, rarity, type
                // and cost comparators below follow this same pattern.
                if (GetSortOrderFlag())
                {
                    if (obj.Level < monster.Level)
                    {
                        monster = obj;
                    }
                    else if (obj.Level == monster.Level)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if (obj.Level > monster.Level)
                    {
                        monster = obj;
                    }
                    else if (obj.Level == monster.Level)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（攻撃力）
            /// </summary>
            private Monster SortMonstersAtk(Monster monster, Monster obj)
            {
                // Same selection as the level comparator, applied to Attack, with ties broken by
                // ID.
                if (GetSortOrderFlag())
                {
                    if (obj.Attack < monster.Attack)
                    {
                        monster = obj;
                    }
                    else if (obj.Attack == monster.Attack)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if (obj.Attack > monster.Attack)
                    {
                        monster = obj;
                    }
                    else if (obj.Attack == monster.Attack)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（HP）
            /// </summary>
            private Monster SortMonstersHp(Monster monster, Monster obj)
            {
                // Same selection applied to Hp, with ties broken by ID.
                if (GetSortOrderFlag())
                {
                    if (obj.Hp < monster.Hp)
                    {
                        monster = obj;
                    }
                    else if (obj.Hp == monster.Hp)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if (obj.Hp > monster.Hp)
                    {
                        monster = obj;
                    }
                    else if (obj.Hp == monster.Hp)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（属性）
            /// </summary>
            private Monster SortMonstersElement(Monster monster, Monster obj)
            {
                // Element values are compared with < and >, and equal elements fall to the ID
                // comparison.
                if (GetSortOrderFlag())
                {
                    if (obj.Element < monster.Element)
                    {
                        monster = obj;
                    }
                    else if (obj.Element == monster.Element)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if (obj.Element > monster.Element)
                    {
                        monster = obj;
                    }
                    else if (obj.Element == monster.Element)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（レアリティ）
            /// </summary>
            private Monster SortMonstersRare(Monster monster, Monster obj)
            {
                // Same selection applied to Rarity, with ties broken by ID.
                if (GetSortOrderFlag())
                {
                    if (obj.Rarity < monster.Rarity)
                    {
                        monster = obj;
                    }
                    else if (obj.Rarity == monster.Rarity)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if (obj.Rarity > monster.Rarity)
                    {
                        monster = obj;
                    }
                    else if (obj.Rarity == monster.Rarity)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（タイプ）
            /// </summary>
            private Monster SortMonstersType(Monster monster, Monster obj)
            {
                if (GetSortOrderFlag())
                {
                    // Type is cast to int, so types order by their numeric enum values; equal
                    // types fall back to the ID comparison.
                    if ((int)obj.Type < (int)monster.Type)
                    {
                        monster = obj;
                    }
                    else if ((int)obj.Type == (int)monster.Type)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if ((int)obj.Type > (int)monster.Type)
                    {
                        monster = obj;
                    }
                    else if ((int)obj.Type == (int)monster.Type)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 共通ソート順序処理（コスト）
            /// </summary>
            private Monster SortMonstersCost(Monster monster, Monster obj)
            {
                // Same selection applied to Cost, with ties broken by ID.
                if (GetSortOrderFlag())
                {
                    if (obj.Cost < monster.Cost)
                    {
                        monster = obj;
                    }
                    else if (obj.Cost == monster.Cost)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }
                else
                {
                    if (obj.Cost > monster.Cost)
                    {
                        monster = obj;
                    }
                    else if (obj.Cost == monster.Cost)
                    {
                        monster = SortMonstersGet(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 図鑑から出現したソート順序処理（図鑑No.）
            /// </summary>
            private Monster SortMonstersIllNumber(Monster monster, Monster obj)
            {
                // The library comparators read _illSortOrderFlag rather than GetSortOrderFlag, so
                // the library screen's direction is set apart from the box screens. LibraryIndex
                // is the final key here: equal indices keep the current candidate.
                if (_illSortOrderFlag)
                {
                    if (obj.LibraryIndex < monster.LibraryIndex)
                    {
                        monster = obj;
                    }
                }
                else
                {
                    if (obj.LibraryIndex > monster.LibraryIndex)
                    {
                        monster = obj;
                    }
                }

                return monster;
            }

            /// <summary>
            /// 図鑑から出現したソート順序処理（属性）
            /// </summary>
            private Monster SortMonstersIllElement(Monster monster, Monster obj)
            {
                // Ties fall to LibraryIndex, not ID. Unobtained entries built by onGetQuickMonster
                // all share the Id "0", so IDs could not separate them.
                if (_illSortOrderFlag)
                {
                    if (obj.Element < monster.Element)
                    {
                        monster = obj;
                    }
                    else if (obj.Element == monster.Element)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }
                else
                {
                    if (obj.Element > monster.Element)
                    {
                        monster = obj;
                    }
                    else if (obj.Element == monster.Element)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 図鑑から出現したソート順序処理（レアリティ）
            /// </summary>
            private Monster SortMonstersIllRare(Monster monster, Monster obj)
            {
                // Rarity for library entries, with ties broken by library index.
                if (_illSortOrderFlag)
                {
                    if (obj.Rarity < monster.Rarity)
                    {
                        monster = obj;
                    }
                    else if (obj.Rarity == monster.Rarity)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }
                else
                {
                    if (obj.Rarity > monster.Rarity)
                    {
                        monster = obj;
                    }
                    else if (obj.Rarity == monster.Rarity)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 図鑑から出現したソート順序処理（タイプ）
            /// </summary>
            private Monster SortMonstersIllType(Monster monster, Monster obj)
            {
                // Type as int for library entries, with ties broken by library index.
                if (_illSortOrderFlag)
                {
                    if ((int)obj.Type < (int)monster.Type)
                    {
                        monster = obj;
                    }
                    else if ((int)obj.Type == (int)monster.Type)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }
                else
                {
                    if ((int)obj.Type > (int)monster.Type)
                    {
                        monster = obj;
                    }
                    else if ((int)obj.Type == (int)monster.Type)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// 図鑑から出現したソート順序処理（コスト）
            /// </summary>
            private Monster SortMonstersIllCost(Monster monster, Monster obj)
            {
                // Cost for library entries, with ties broken by library index.
                if (_illSortOrderFlag)
                {
                    if (obj.Cost < monster.Cost)
                    {
                        monster = obj;
                    }
                    else if (obj.Cost == monster.Cost)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }
                else
                {
                    if (obj.Cost > monster.Cost)
                    {
                        monster = obj;
                    }
                    else if (obj.Cost == monster.Cost)
                    {
                        monster = SortMonstersIllNumber(monster, obj);
                    }
                }

                return monster;
            }

            /// <summary>
            /// タッチアニメ設定
            /// </summary>
            public TweenScale SetBtnClickAnime(GameObject obj, bool reset = true)
            {
                // The mask layer is switched on before the tween is touched and is not switched
                // off here; LoadingDeactivate_ with its default argument, or a direct
                // SetMaskDisp(false), hides it again.
                SetMaskDisp(true);

                // Requires a TapReaction component on obj. Its ReleaseTween is returned so the
                // caller can hook the animation; with reset false it is returned as it stands,
                // without restarting.
                TweenScale tween = obj.GetComponent<TapReaction>().ReleaseTween;
                if (reset)
                {
                    tween.ResetToBeginning();
                    tween.PlayForward();
                }

                return tween;
            }

            public void SetMaskDisp(bool flag)
            {
                _maskLayer.SetActive(flag);
            }

            /// <summary>
            /// ローディング起動
            /// </summary>
            private void LoadingActivate_()
            {
                // Parameterless wrapper that calls LoadingActivate with the fixed arguments 0 and
                // true.
                LoadingActivate(0, true);
            }

            /// <summary>
            /// ローディング終了
            /// </summary>
            private void LoadingDeactivate_(bool resetMask = true)
            {
                LoadingDeactivate();
                // Pass false to keep the mask layer showing after the loading display ends.
                if (resetMask) SetMaskDisp(false);
            }

            #region 通信コールバック
            #region DB
            public void onGetMonster(Monster result)
            {
                // Only logs the received monster's identifiers and level; nothing is stored.
                Logger.info("<color=yellow>" + string.Format("Id : {0}, MonsterId : {1}, MonsterModelId : {2}, Level : {3}"
                                                               , result.Id, result.MonsterId, result.MonsterModelId
                                                               , result.Level) + "</color>");
            }

            public void onGetMonsterList(List<Monster> result)
            {
                GameHelper.Log("Get Monster List success.");
                // Replaces the whole monster list in the shared game data with the server result,
                // then signals completion through _requestDone.
                Director.GameData.Monsters = result;
                _requestDone = true;
            }

            public void onGetParty(List<Party> result)
            {
                GameData gameData = Director.GameData;

                // Each Party entry describes one slot: the monster is looked up by UserMonsterId
                // and placed at (PartyNo, SlotNo) in the game data.
                foreach (Party party in result)
                {
                    Monster monster = gameData.GetMonsterWithId(party.UserMonsterId);
                    gameData.SetTeamMonsterAt((int)party.PartyNo, (int)party.SlotNo, monster);
                    // When an older snapshot of teams exists, the same slot is mirrored into it; a
                    // null team at that index is skipped. PartyNo must then be a valid index into
                    // OldTeamList.
                    if (OldTeamList.Count > 0)
                    {
                        var team = OldTeamList[(int)party.PartyNo];
                        if (team != null)
                        {
                            team.Monsters[(int)party.SlotNo] = monster;
                        }
                    }
                }

                // Counts completed party responses, not slots: one call adds one, however many
                // entries it carried.
                _teamCount++;
            }

            public void onGetItemList(List<Item> result)
            {
                // Appends only evolve-material items to EvolveItems. The list is not cleared
                // first, so it also keeps anything added before this call.
                foreach (Item i in result)
                {
                    if(i.Type == ItemType.Evolve_Material)
                    {
                        Director.GameData.EvolveItems.Add(i);
                    }
                }
                // Items whose model is "0" get a model ID from _evolveItemIds, at the index
                // GetItemMaterialId derives from the item ID, so that array is read by the same
                // material positions.
                foreach(Item i in Director.GameData.EvolveItems)
                {
                    if(i.ItemModel == "0" )
                    {
                        i.ItemModel = _evolveItemIds[GetItemMaterialId(i.ItemId)];
                    }
                }
                //進化アイテムが全部揃っていなかったら
                if(Director.GameData.EvolveItems.Count < _evolveMatItemIds.Length)
                {
                    // Adds a zero-count placeholder for each ID in _evolveMatItemIds that no held
                    // item carries, so every listed material appears. Name and item ID are both
                    // the material ID, and the model comes from the same index of _evolveItemIds,
                    // so the two arrays are read as parallel.
                    for (int i = 0; i < _evolveMatItemIds.Length;i++ )
                    {
                        //足りないアイテムがあったら保持枠に追加する
                        if( ItemMaterialCheck(_evolveMatItemIds[i]))
                        {
                            Item temp = new Item();
                            temp.ItemId = _evolveMatItemIds[i];
                            temp.Type = ItemType.Evolve_Material;
                            temp.Count = 0;
                            temp.Name = _evolveMatItemIds[i];
                            temp.ItemModel = _evolveItemIds[i];
                            Director.GameData.EvolveItems.Add(temp);

                            GameHelper.Log("item id " + temp.ItemId + " item name " + temp.Name);
                        }
                    }
                }
                

                // Set once the list is built, on every call, whether or not placeholders were
                // needed.
                _evolveItemLoaded = true;
            }

            public void onGetItem(Item response)
            {
                // A null response leaves _compPowerUpItem at its previous value but still sets
                // _compPowerUpItemLoaded.
                if ( response != null )
                {
                    GameHelper.Log("PowerUp:" + response.Count);
                    // Count is narrowed to int by an explicit cast.
                    _compPowerUpItem = (int)response.Count;
                }
                _compPowerUpItemLoaded = true;
            }

            /// <summary>
            /// Returns true when no item in EvolveItems has this ID, so true means the material is
            /// missing.
            /// </summary>
            public bool ItemMaterialCheck(string id)
            {
                foreach( Item i in Director.GameData.EvolveItems)
                {
                    if( i.ItemId == id)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Returns true when the ID is one of the material IDs in _evolveMatItemIds.
            /// </summary>
            public bool ItemMaterialIdCheck(string id)
            {
                foreach(string j in _evolveMatItemIds)
                {
                    if( j == id)
                    {
                        return true;
                    }
                }
                return false;
            }

            public int GetItemMaterialId(string id)
            {
                // Maps a material ID to its position in a fixed list of 18 IDs. Example: "201" is
                // found after "100", "101", "102" and "200", so it returns 4.
                int idx = 0;
                string[] mats = { "100", "101", "102", "200", "201", "202", "300", "301", "302", "400", "401", "402", "500", "501", "502", "600", "601", "602" };
                foreach(string j in mats)
                {
                    if( j == id)
                    {
                        return idx;
                    }
                    idx++;
                }

                //IDがおとこもりの場所に間違えられていたらここにくる
                if( id == "103")
                {
                    // "103" shares index 2 with "102".
                    return 2;
                }
                // Any other unmatched ID, null included, falls back to index 0, the same result as
                // "100".
                return 0;
            }

            /// <summary>
            /// 強化成功時処理
            /// </summary>
            public void onStrengthenMonster(StrengthenMonsterResponse response)
            {
                // Stores the result monster's ID and the success degree sent by the server, then
                // marks the request done.
                _selectMonsterId = response.Result.Id;
                _powerUpSuccessDegree = (int)response.Degree;
                _requestDone = true;

                GameHelper.Log("strengthen monster success.");
            }

            /// <summary>
            /// 強化失敗時処理
            /// </summary>
            /// <param name="errorCode"></param>
            public void onStrengthenMonsterFailed(int errorCode)
            {
                // On failure the selection ID falls back to the currently selected monster, so
                // _selectMonsterId still holds a value after either outcome.
                _selectMonsterId = SelectMonster.Id;
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("strengthen monster error id " + errorCode);
            }

            public void onChangeParty(ChangePartyResponse response)
            {
                // Party change completion is tracked by _partyLoaded rather than _requestDone, on
                // both success and failure.
                _partyLoaded = true;
                GameHelper.Log("change party success.");
            }
            public void onChangePartyFailed(int errorCode)
            {
                _partyLoaded = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("change party error id " + errorCode);
            }

            /// <summary>
            /// 進化成功時処理
            /// </summary>
            public void onEvolveMonster(EvolveMonsterResponse response)
            {
                // The evolved monster replaces SelectMonster, and GetMonsterLibraryUpdate is
                // raised; no other success handler here sets that flag.
                SelectMonster = response.Result;
                _requestDone = true;
                GetMonsterLibraryUpdate = true;

                GameHelper.Log("evolve monster success.");
            }
            
            /// <summary>
            /// 進化失敗時処理
            /// </summary>
            /// <param name="errorCode"></param>
            public void onEvolveMonsterFailed(int errorCode)
            {
                // Failure handlers here set their completion flag before raising the server error
                // popup, with the raw code cast to ErrorCode.
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("evolve monster error id " + errorCode);
            }

            /// <summary>
            /// 必殺技強化成功時処理
            /// </summary>
            public void onStrengthenSkill(StrengthenSkillResponse response)
            {
                // SelectMonster is replaced by the updated monster returned from the server.
                SelectMonster = response.Result;
                _requestDone = true;
                GameHelper.Log("skillup monster success.");
            }
            
            /// <summary>
            /// 必殺技強化失敗時処理
            /// </summary>
            /// <param name="errorCode"></param>
            public void onStrengthenSkillFailed(int errorCode)
            {
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("skillup monster error id " + errorCode);
            }

            /// <summary>
            /// 売却(リソース吸収)成功時処理
            /// </summary>
            public void onSellMonster(SellMonsterResponse response)
            {
                // Only marks completion; the sell response content is not read here.
                _requestDone = true;
                GameHelper.Log("sell monster success.");
            }

            /// <summary>
            /// 売却(リソース吸収)失敗時処理
            /// </summary>
            /// <param name="errorCode"></param>
            public void onSellMonsterFailed(int errorCode)
            {
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("sell monster error id " + errorCode);
            }


            /// <summary>
            /// 図鑑から出現処理成功時処理
            /// </summary>
            /// <param name="response"></param>
            public void onGetMonsterLibrary(GetMonsterLibraryResponse response)
            {
                // Uses only the first library entry, so the response must carry at least one.
                // MaxCount is taken from the server value rather than from the list length.
                IllustratedDetailsMonster = response.MonsterLibrary[0];
                IllustratedServerMaxCount = response.MaxCount;
                _requestDone = true;

                GameHelper.Log("monster maxcnt " + IllustratedServerMaxCount);
            }

            /// <summary>
            /// 図鑑から出現処理失敗時処理
            /// </summary>
            /// <param name="errorCode"></param>
            public void onGetMonsterLibraryFailed(int errorCode)
            {
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("monster library error id " + errorCode);
            }

            /// <summary>
            /// DBから図鑑データ取得成功時処理
            /// </summary>
            /// <param name="result"></param>
            public void onGetQuickMonster(QuickMonster result)
            {
                // Builds a Monster from the library record and appends it to
                // IllustratedServerMonsters. Level, attack and HP are not set here.
                Monster addMonsters = new Monster();

                addMonsters.MonsterModelId = result.MonsterModelId;
                // Unobtained monsters all get Id "0", which still parses as a number wherever Id
                // is read with long.Parse.
                addMonsters.Id = result.IsGet ? result.Id : 0.ToString(); //取得していないモンスターはダミーIDを設定する
                addMonsters.Type = result.Type;
                addMonsters.Element = result.Element;
                addMonsters.Rarity = result.Rarity;
                addMonsters.Cost = result.Cost;
                addMonsters.IsLook = result.IsLook;
                addMonsters.LibraryIndex = result.LibraryIndex;
                addMonsters.TapSkillId = result.TapSkillId;

                IllustratedServerMonsters.Add(addMonsters);
            }

            /// <summary>
            /// DBから図鑑データ取得成功時処理
            /// </summary>
            /// <param name="result"></param>
            public void onGetQuickMonsterList(List<QuickMonster> result)
            {
                Logger.info("<color=cyan>onGetQuickMonsterList</color>");

                // MaxCount here is the number of records in this result. The records are appended
                // to IllustratedServerMonsters without clearing it first.
                IllustratedServerMaxCount = result.Count;

                foreach (QuickMonster response in result)
                {
                    onGetQuickMonster(response);
                }

                _requestDone = true;

                GameHelper.Log("monster maxcnt " + IllustratedServerMaxCount);
                GameHelper.Log("monster library success. monster cnt " + IllustratedServerMonsters.Count);
            }

            /// <summary>
            /// モンスター状態更新成功時処理
            /// </summary>
            /// <param name="response"></param>
            public void onChangeMonsterFlag(ChangeMonsterFlagResponse response)
            {
                // Success only marks completion; the response is not read.
                _requestDone = true;
                GameHelper.Log("change monster success.  ");
            }

            /// <summary>
            /// モンスター状態更新失敗時処理
            /// </summary>
            /// <param name="errorCode"></param>
            public void onChangeMonsterFlagFailed(int errorCode)
            {
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("change monster error id " + errorCode);
            }

            /// <summary>
            /// 成長パラメータ情報取得成功
            /// </summary>
            /// <param name="response"></param>
            public void onGetMonsterGrowth(GetMonsterGrowthResponse response)
            {
                GameHelper.Log("get monster growth success.  ");

                // Growth rows are appended to MonsterGrowthList, and IconUpdateFlag on
                // _monsterData is raised before completion is signalled.
                MonsterGrowthList.AddRange(response.MonsterGrowth);
                _monsterData.IconUpdateFlag = true;
                _requestDone = true;

                // The log reads MonsterGrowth[0], so the growth list needs at least one row.
                Logger.info("<color=green>" + string.Format("Id:{0}", response.MonsterGrowth[0].UserMonsterId) + "</color>");
                foreach (MonsterGrowth growth in response.MonsterGrowth)
                {
                    Logger.info(string.Format("Lv:{0} Exp:{1} Hp:{2} Atk:{3} Def:{4}", growth.Level, growth.NeedExperience, growth.Hp, growth.Attack, growth.Defence));
                }
            }

            /// <summary>
            /// 成長パラメータ情報取得失敗
            /// </summary>
            /// <param name="errorCode"></param>
            public void onGetMonsterGrowthFailed(int errorCode)
            {
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);

                GameHelper.Log("get monster growth error id " + errorCode);
            }

            /// <summary>
            /// チュートリアル情報更新
            /// </summary>
            public void onTutorial(TutorialResponse response)
            {
                // Only marks completion; the tutorial response is not read.
                _requestDone = true;
            }

            /// <summary>
            /// チュートリアル情報更新失敗
            /// </summary>
            /// <param name="errorCode"></param>
            public void onTutorialFailed(int errorCode)
            {
                _requestDone = true;
                //ネットワークエラーポップアップ表示
                SetServerError((ErrorCode)errorCode);
            }

            /// <summary>
            /// イベント情報取得成功
            /// </summary>
            /// <param name="result"></param>
            public void onGetEventInfo(EventInfo result)
            {
                // A single event result is ignored apart from marking the request done.
                _requestDone = true;
            }

            /// <summary>
            /// イベント情報一覧取得成功
            /// </summary>
            /// <param name="result"></param>
            public void onGetEventInfoList(List<EventInfo> result)
            {
                // Rebuilds event state from scratch: EventInfoMonster is cleared and all five
                // event slots are reset to null before the loop, so an event absent from this
                // result no longer applies.
                _requestDone = true;
                EventInfoMonster.Clear();

                _eventInfoMixBigSuccess = null;
                _eventInfoMixSuperSuccess = null;
                _eventInfoMixBSSuccess = null;
                _eventInfoMixCostEvolve = null;
                _eventInfoMixCostSkillUp = null;

                foreach (EventInfo info in result)
                {

                    EventType type = info.Type;
                    // Only types from MixBigSuccess to MixCostSkillUp are kept. The switch works
                    // on the offset from MixBigSuccess, so these five enum members must be
                    // declared consecutively in this order. Example: MixCostEvolve is offset 3 and
                    // fills _eventInfoMixCostEvolve.
                    if(type >= EventType.MixBigSuccess && type <= EventType.MixCostSkillUp)
                    {
                        switch (type - EventType.MixBigSuccess)
                        {
                            case 0:
                                // Each match is added to EventInfoMonster and also stored in its
                                // slot. If two events share a type, both enter the list and the
                                // later one holds the slot.
                                EventInfoMonster.Add(info);
                                _eventInfoMixBigSuccess = info;
                                break;
                            case 1:
                                EventInfoMonster.Add(info);
                                _eventInfoMixSuperSuccess = info;
                                break;
                            case 2:
                                EventInfoMonster.Add(info);
                                _eventInfoMixBSSuccess = info;
                                break;
                            case 3:
                                EventInfoMonster.Add(info);
                                _eventInfoMixCostEvolve = info;
                                break;
                            case 4:
                                EventInfoMonster.Add(info);
                                _eventInfoMixCostSkillUp = info;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            #endregion
            #endregion
            #region プロパティ
            public bool ProcessLocked
            {
                get { return _processLocked; }
                set { _processLocked = value; }
            }

            // 警告表示
            public GameObject WarningObj
            {
                get { return _warningObj; }
                set { _warningObj = value; }
            }

            //パワーアップ結果画面でのダイアログに表示する結果タイトル
            public GameObject PowerUpResultTitle
            {
                get { return _powerupresult_title; }
                set { _powerupresult_title = value; }
            }
            #endregion
            /// <summary>
            /// 図鑑から出現中のモンスター作成オブジェクトが作成済みなら即更新
            /// </summary>
            public void IllustratedIconUpdate()
            {
                // Does nothing until the library icon creator exists; once it does, forces its
                // refresh at once.
                if (_illustratedIconCreate != null)
                {
                    _illustratedIconCreate.ForceUpdate();
                }
            }

        #region 初期化

        protected override void Awake()
        {
            base.Awake();

            // GameObject.Find only finds active objects, so every screen root is looked up while
            // still active and hidden afterwards. Swapping the find block and the hide block would
            // leave these fields null.
            _monsterbox_root = GameObject.Find("MonsterBoxRoot");
            _partydetails_root = GameObject.Find("PartyDetails");
            _membersel_root = GameObject.Find("MemberSel");
            _memberbackbg_root = GameObject.Find("MemberBackBg");
            _memberchange_root = GameObject.Find("MemberChange");
            _monsterdetails_root = GameObject.Find("MonsterDetails");
            _powerupsel_root = GameObject.Find("PowerUpBaseSel");
            _powerupselconfirm_root = GameObject.Find("PowerUpSelConfirm");
            _powerupconfirm_root = GameObject.Find("PowerUpConfirm");
            _powerupdirect_root = GameObject.Find("PowerUpDirect");
            _powerupmatsel_root = GameObject.Find("PowerUpMatSel");
            _powerupresult_root = GameObject.Find("PowerUpResult");
            _evolvebasesel_root = GameObject.Find("EvolveBaseSel");
            _evolveconfirm_root = GameObject.Find("EvolveConfirm");
            _evolvedirect_root = GameObject.Find("EvolveDirect");
            _evolveresult_root = GameObject.Find("EvolveResult");
            _sellmonster_root = GameObject.Find("SellMonster");
            _evolveitembox_root = GameObject.Find("EvolveItemBox");
            _monsterlist_root = GameObject.Find("MonsterList");
            _skillupbasesel_root = GameObject.Find("SkillUpBaseSel");
            _skillupconfirm_root = GameObject.Find("SkillUpConfirm");
            _skillupmatsel_root = GameObject.Find("SkillUpMatSel");
            _skillupdirect_root = GameObject.Find("SkillUpDirect");
            _skillupresult_root = GameObject.Find("SkillUpResult");
            _illustratedsel_root = GameObject.Find("IllustratedSel");



            _monsterbox_root.SetActive(false);
            _partydetails_root.SetActive(false);
            _membersel_root.SetActive(false);
            _memberbackbg_root.SetActive(false);
            _memberchange_root.SetActive(false);
            _monsterdetails_root.SetActive(false);
            _powerupsel_root.SetActive(false);
            _powerupselconfirm_root.SetActive(false);
            _powerupconfirm_root.SetActive(false );
            _powerupmatsel_root.SetActive(false);
            _powerupdirect_root.SetActive(false);
            _powerupresult_root.SetActive(false);
            _evolvebasesel_root.SetActive(false);
            _evolveconfirm_root.SetActive(false);
            _evolvedirect_root.SetActive(false);
            _evolveresult_root.SetActive(false);
            _sellmonster_root.SetActive(false);
            _evolveitembox_root.SetActive(false);
            _monsterlist_root.SetActive(false);
            _skillupbasesel_root.SetActive(false);
            _skillupconfirm_root.SetActive(false);
            _skillupmatsel_root.SetActive(false);
            _skillupdirect_root.SetActive(false);
            _skillupresult_root.SetActive(false);
            _illustratedsel_root.SetActive(false);

            // Clears the user data held in the shared game data when the scene wakes.
            Director.GameData.ClearUserData();

            // The next root starts at NONE and the previous root at MONSTER_MENU; NowRootId is set
            // to DataLoad further down.
            _monsterLoadFlag = _assetbundleLoadFlag = false;
            root_id = MONSTERBOX_ROOT_ID.NONE;
            _monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.MONSTER_MENU;
            // _monsterData is the SceneMonsterBox component on the object named "MonsterBox";
            // flags such as PromotionUpdateFlag, IconUpdateFlag and TutorialFlag are read and
            // written through it.
            _monsterData = GameObject.Find( "MonsterBox" ).GetComponent<SceneMonsterBox>();
            _monsterData.PromotionUpdateFlag = true;
            
            _uiRoot = GetComponent<UIRoot>();
            // Without a UIRoot on this object, the height fit is skipped.
            if (_uiRoot != null)
            {
                _uiRoot.fitHeight = true;
                _uiRoot.manualHeight = Director.UIHeight;
            }

            _monsterIdList.Clear();

            //モンスター用バンドルロード
            _monsterData.MonsterBundle = GameObject.Find("BundleData").GetComponent<MonsterMenuBundleLoad>();

            //モンスターアセット用エフェクトロード
            _assetsPool = AssetsController.Instance;
            // Refreshes the shared assets pool with the director's effect resource.
            _assetsPool.Refresh(Director.EffectResource);

            _mainHomeBtn = _homeBtnObj.GetComponent<MonsterBoxMainContent>();
            _mainHeader = _headerBtnObj.GetComponent<MonsterBoxMainContent>();
            // The components are fetched before the home and header objects are hidden.
            _homeBtnObj.SetActive(false);
            _headerBtnObj.SetActive(false);

            NowRootId = MONSTERBOX_ROOT_ID.DataLoad;

            // An orthographic size is half the visible height in world units, so both cameras show
            // UIHeight * 0.01 units vertically. For example, a UIHeight of 1136 gives a size of
            // 5.68.
            _camera.orthographicSize = Director.UIHeight * 0.5f * 0.01f;
            _cameraEnemy.orthographicSize = Director.UIHeight * 0.5f * 0.01f;

            // The tutorial check runs after the roots and cameras are set, and Awake_ runs last.
            SkillUpTutorialCheck();

            Awake_();
        }

        protected override void Start()
        {
            // ステートスタック設定
            State.Push(StateSceneMonsterBoxLoad);
            // StateSceneMonsterBoxLoad is pushed first, so on this stack it lies beneath the
            // server, tutorial, sound, asset and connect states pushed after it.
            State.Push(StateServerConnector);
            State.Push(StateTutorialLoader_);
            State.Push(StateSELoader_);
            State.Push(StateBGMLoader_);
            State.Push(StateAssetsLoader);
            // Both load flags are set true before StateConnect is pushed, while Awake had set
            // _assetbundleLoadFlag false.
            _assetbundleLoadFlag = true;
            _dialogLoadFlag = true;
            State.Push(StateConnect);

            // Raises the loading display with the same arguments LoadingActivate_ uses.
            LoadingActivate(0, true);


            Start_();

            // One analytics event is logged each time Start runs.
            AnalyticsManager.LogEvent(AnalyticsManager.SCENE_MONSTER_UI, null);
        }

        protected override void Update()
        {
            // Runs every frame: the gem button is found by path under the header, and its tap
            // permission follows TutorialFlag, so it is disabled during the tutorial. A missing
            // GemBtn is skipped, but a found one must carry GemShopBtnClick.
            Transform skillParts = _headerBtnObj.transform.FindChild("HeaderArea/GemBtn");        // ヘッダ部ジェムボタン
            if (skillParts != null)
                skillParts.GetComponent<GemShopBtnClick>().Enabled = !_monsterData.TutorialFlag; // ボタンのタップ可能許可フラグ

            base.Update();
        }

        #endregion


        public void ApplySellMonster()
        {
            // Only sets the next root ID; nothing else changes here.
            root_id = MONSTERBOX_ROOT_ID.SellMonsterDecided;
        }

        public void ApplyLockMonster()
        {
            // Only sets the next root ID, as ApplySellMonster does.
            root_id = MONSTERBOX_ROOT_ID.LockMonsterToggled;
        }

        public MONSTERBOX_ROOT_ID root_id
        {
            // root_id is the next screen ID, stored apart from NowRootId. The setter writes only
            // on change, which has the same effect as a plain assignment.
            get { return _monsterbox_next_root_id; }
            set
            {
                if (_monsterbox_next_root_id != value)
                {
                    _monsterbox_next_root_id = value;
                }
            }
        }

        public MONSTERBOX_ROOT_ID NowRootId
        {
            get { return _monsterBoxNowRootId; }
            set
            {
                if (_monsterBoxNowRootId != value)
                {
                    _monsterBoxNowRootId = value;
                }
            }
        }

        /// <summary>
        /// 警告画面表示
        /// </summary>
        public void WarningDisp(bool disp, string obj_name)
        {
            if (disp)
            {
                GameObject tempobj = null;

                // Finds the template by name. An unknown name returns without showing anything and
                // leaves WarningObj unchanged.
                foreach (GameObject warnobj in _warningObjList)
                {
                    if (warnobj.name == obj_name)
                    {
                        tempobj = warnobj;
                        break;
                    }
                }
                if (tempobj == null)
                {
                    return;
                }

                //親オブジェクトを変更する
                tempobj = NGUITools.AddChild(this.gameObject, tempobj);
                // The copy is renamed to obj_name so that the hide branch can find it with
                // FindChild, which matches a direct child by exact name.
                tempobj.name = obj_name;
                WarningObj = tempobj;

                // When the copy has a Dialog child, it is refreshed and opened before the copy is
                // made active.
                Transform dialog = tempobj.transform.FindChild("Dialog");
                if (dialog != null)
                {
                    var dlg = dialog.gameObject.GetComponent<DialogCommon>();
                    dlg.DialogUpdate();
                    dlg.Open();
                }
                tempobj.SetActive(disp);
            }
            else
            {
                // Hiding destroys the copy instead of deactivating it, so each show builds a fresh
                // instance. Only a direct child of this object named obj_name is removed.
                WarningObj = null;

                Transform dest_obj = transform.FindChild(obj_name);
                if (dest_obj != null)
                {
                    // DestroyImmediate removes the object within this call, so a show straight
                    // after a hide finds no leftover child of that name.
                    DestroyImmediate(dest_obj.gameObject, true);
                }
            }
        }

        /// <summary>
        /// ソート画面表示
        /// </summary>
        public void SortDisp(bool disp, string obj_name)
        {
            // Unlike WarningDisp, the sort dialog is an existing child that is toggled, not
            // created or destroyed, and a missing child throws here. The Dialog is refreshed and
            // opened for both values of disp; only SetActive follows disp.
            GameObject dest_obj = (GameObject)transform.FindChild(obj_name).gameObject;
            Transform dialog = dest_obj.transform.FindChild("Dialog");
            if (dialog != null)
            {
	            var dlg = dialog.gameObject.GetComponent<DialogCommon>();
	            dlg.DialogUpdate();
	            dlg.Open();
            }
            dest_obj.SetActive(disp);
        }


        /// <summary>
        /// モンスターID群からモンスターを生成
        /// </summary>
        public void MonsterObjLoad()
        {
            // Clears the loaded flag and the previous request units, then queues one unit per ID
            // in _monsterIdList before pushing the server load state. With an empty ID list, the
            // state is still pushed with no units.
            _monsterLoadFlag = false;
            _requestUnits.Clear();
            foreach (string id in _monsterIdList)
            {
                AddRequestUnit(id);
            }

            State.Push(StateMonsterLoadServer);
        }
    }
}
}
