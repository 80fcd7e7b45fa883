/*
 * Runs the monster box scene's server exchanges and answers the scene's questions about parties,
 * material selection, stat gains and levels. Each private coroutine sends an action request
 * (strengthen, evolve, skill up, sell, lock toggle, new-flag reset, party change, library or
 * growth lookup), then usually reloads the owned monster list and the three five-slot parties so
 * Director.GameData matches the server. The coroutines share _requestStep as a resume point,
 * advancing it only after a step ends without a server error, and wait on completion fields such
 * as _requestDone, _teamCount and _evolveItemLoaded. Each coroutine reports ServerError through
 * its callback and sets _serverLoaded only when no error remains. The public helpers read the
 * refreshed parties, the selected monster, the rarity tables and MonsterGrowthList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pluto.Network;
using static Logger;
using Pluto.Network.DB;
using Pluto.Model;

namespace Pluto.Menu
{
    public partial class SceneMonsterBox : ScenePlutoBase
        , ChangeMonsterFlagListener.IEventListener
        , ChangePartyListener.IEventListener
        , EvolveMonsterListener.IEventListener
        , GetMonsterGrowthListener.IEventListener
        , GetMonsterLibraryListener.IEventListener
        , SellMonsterListener.IEventListener
        , StrengthenMonsterListener.IEventListener
        , StrengthenSkillListener.IEventListener
        , TutorialListener.IEventListener
        , IGetMonsterListener
        , IGetMonsterListListener
        , IGetQuickMonsterListener
        , IGetPartyListener
        , IGetItemListener
        , IGetItemListListener
        , IGetEventInfoListener
    {

        #region サーバー要求コルーチン

        /// <summary>
        /// サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerConnector_(System.Action<ErrorCode> callback)
        {
            // Runs the scene's initial load as resumable steps 0 to 5; a step runs only when
            // _requestStep equals its number, so calling again after an error resumes at the step
            // that failed.
            ClearServerError(true);
            // チュートリアル強化終了フラグを送る
            if (_requestStep == 0)
            {
                // Step 0 checks the tutorial flags only when the player is at least level 5 and
                // TutorialFlag is set; otherwise it only advances.
                if (UniqueComponent<gv>.Instance.My.Level >= 5
                && TutorialFlag)
                {
                    // Only flag key 110 while it is still false triggers a request, and the loop
                    // stops after the first match, so at most one tutorial request is sent.
                    foreach (var flag in UniqueComponent<gv>.Instance.My.TutorialFlag)
                    {
                        if (flag.Key == 110
                        && !flag.Value)
                        {
                            // SkillUPチュートリアルだったら
                            GameHelper.Log("SkillUP Tutorial request.");
                            _requestDone = false;
                            // _requestDone is cleared first; the wait's condition stays true until
                            // it is set again, which is how the coroutine knows the reply has been
                            // handled.
                            RequestHelper.tutorial(this, 110);
                            yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));
                            break;
                        }
                    }
                }

                // Advancing sits outside the level check, so players below level 5 or without
                // TutorialFlag move straight to step 1.
                if (!HasServerError())
                    _requestStep = 1;
            }

            // 所持モンスターリスト要求
            if (_requestStep == 1)
            {
                GameHelper.Log("Get monster list request.");
                // getCount records whether the monster list loaded; the step advances only if both
                // that request and every party request succeeded.
                var getCount = false;

                _requestDone = false;
                RequestHelper.getMonsterList((IGetMonsterListListener)this, false, false);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));
                if (!HasServerError())
                    getCount = true;


                // パーティリストのモンスター設定
                OldTeamList.Clear();
                // Rebuilds OldTeamList as exactly three teams, numbered by their position (0, 1,
                // 2).
                while (OldTeamList.Count < 3)
                {
                    var team = new GameData.Team(OldTeamList.Count);
                    OldTeamList.Add(team);
                }
                // Each team gets its own five-element list, so the slot writes below can index 0
                // to 4 without going out of range.
                foreach (var team in OldTeamList)
                {
                    List<Monster> monsters = new List<Monster>();
                    for (int i = 0; i < 5; i++)
                    {
                        monsters.Add(Director.GameData.GetMonsterAt(i));
                    }

                    team.Monsters = monsters;
                }

                //サーバーからパーティリストの設定
                GameHelper.Log("Get party list request.");
                // Drops the local parties before asking the server for each of the three again.
                Director.GameData.Teams.Clear();
                for (int t = 0; t < 3; ++t)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        // Blanks slot i in both the live party and the OldTeamList copy, so slots
                        // the server does not fill stay null in both.
                        Director.GameData.SetTeamMonsterAt(t, i, null);
                        var team = OldTeamList[t];
                        team.Monsters[i] = null;
                    }


                    // The error is cleared per team so that the check after the wait reflects only
                    // this team's request; a failure stops the loop at that team.
                    ClearServerError(true);
                    RequestHelper.getParty(this, t);
                    // This wait ends when _teamCount drops to zero or below.
                    yield return StartCoroutine(CoroutineTimeOut(() => { return _teamCount <= 0; }));
                    if (HasServerError())
                    {
                        break;
                    }
                }

                // A failed monster list request keeps the step at 1 even if every party loaded, so
                // a retry repeats the whole list-and-party load.
                if (!HasServerError() && getCount)
                    _requestStep = 2;
            }

            //合成素材
            if (_requestStep == 2)
            {
                GameHelper.Log("Get evolve item list request.");
                ClearServerError(true);
                // Clears the evolve material items and their loaded flag before the request, so
                // the wait cannot end on data from an earlier load.
                Director.GameData.EvolveItems.Clear();
                _evolveItemLoaded = false;
                RequestHelper.getAllItemList(this, gv.ItemType.Evolve_Material);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_evolveItemLoaded; }));
                if (!HasServerError())
                    _requestStep = 3;
            }

            // イラストモンスターリスト要求
            if (_requestStep == 3)
            {
                GameHelper.Log("Get monster library request.");
                ClearServerError(true);

                // Step 3 clears both library lists and resets _requestDone without sending a
                // request, then advances to step 4.
                _illustratedMonsters.Clear();
                IllustratedServerMonsters.Clear();

                _requestDone = false;
                if (!HasServerError())
                    _requestStep = 4;
            }

            // イベント状態を要求
            if (_requestStep == 4)
            {
                GameHelper.Log("Get Event Info request.");
                ClearServerError(true);

                _requestDone = false;
                RequestHelper.getEventInfoList(this);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                if (!HasServerError())
                {
                    _requestStep = 5;
                }
            }

            // 水無注入バナーアイテム要求
            if (_requestStep == 5)
            {
                // Step 5 asks for one item by its Id and waits on _compPowerUpItemLoaded.
                ClearServerError(false);
                _compPowerUpItemLoaded = false;
                Pluto.Network.RequestHelper.getItem(this, Item.Id.ExtendStrengthen);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_compPowerUpItemLoaded; }));
                if (!HasServerError())
                    _requestStep = 6;
            }
            else
            {
                // When the sequence reaches this point without being at step 5 and no error is
                // set, it is marked complete by jumping to 6.
                if (!HasServerError())
                    _requestStep = 6;
            }

            if (!HasServerError())
            {
                // _serverLoaded is set only when no error remains; the callback receives
                // ServerError either way.
                this._serverLoaded = true;
            }

            callback(ServerError);
        }


        /// <summary>
        /// 強化寺院サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerStrengthenMonster_(System.Action<ErrorCode> callback)
        {
            // Strengthens SelectMonster using the materials in SelectMonsters, then reloads the
            // monster list and parties in resumable steps 0 to 2.
            ClearServerError(true);

            if (_requestStep == 0)
            {
                // The log shows the Id of the previous OldMonster, and then SelectMonster is
                // recorded as the new OldMonster before the request changes it.
                GameHelper.Log("id " + OldMonster.Id);
                OldMonster = SelectMonster;

                LevelUpUpdateFlag = false;
                _requestDone = false;
                RequestHelper.strengthenMonster(this, SelectMonster, SelectMonsters);
                // The strengthen reply is awaited frame by frame until _requestDone is set,
                // without going through CoroutineTimeOut.
                do { yield return null; } while (!_requestDone);

                if (!HasServerError())
                    _requestStep = 1;
            }

            // 所持モンスターリスト要求
            if (_requestStep == 1)
            {
                GameHelper.Log("Get monster list request.");
                ClearServerError(false);
                _requestDone = false;
                RequestHelper.getMonsterList((IGetMonsterListListener)this, false, false);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                if (!HasServerError())
                    _requestStep = 2;
            }

            // パーティーリスト要求
            if (_requestStep == 2)
            {
                GameHelper.Log("Get party list request.");
                Director.GameData.Teams.Clear();
                // _teamCount is zeroed before the loop so each party wait starts from a known
                // value.
                _teamCount = 0;
                for (int t = 0; t < 3; ++t)
                {
                    for (int i = 0; i < 5; ++i)
                        Director.GameData.SetTeamMonsterAt(t, i, null);

                    ClearServerError(false);
                    RequestHelper.getParty(this, t);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return _teamCount <= 0; }));
                    if (HasServerError())
                        break;
                }
                if (!HasServerError())
                {
                    // After reload the monster objects are new, so SelectMonster is looked up
                    // again by _selectMonsterId; if no Id matches, SelectMonster keeps its earlier
                    // object.
                    foreach (Monster mon in Director.GameData.Monsters)
                    {
                        if (_selectMonsterId == mon.Id)
                        {
                            GameHelper.Log("id " + mon.Id);
                            SelectMonster = mon;
                            break;
                        }
                    }

                    this._serverLoaded = true;
                }
            }

            callback(ServerError);
        }


        /// <summary>
        /// パーティ編成サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineChangePartyMonster_(System.Action<ErrorCode> callback)
        {
            ClearServerError(true);

            // Sends only the parties whose slots differ from the OldTeamList snapshot;
            // _requestStep counts the teams already handled, so a retry starts at the team that
            // failed.
            List<Party> teams = new List<Party>();
            var prev = OldTeamList;
            // On an error the loop breaks before _requestStep++, leaving the step on the failing
            // team.
            for (int t = _requestStep; t < 3; ++t)
            {

                bool needsUpdate = false;
                GameData.Team team = Director.GameData.GetTeamAt(t);

                //パーティ内のモンスターにいづれかの変更があった場合は変更処理
                for (int i = 0; i < 5; i++)
                {
                    // ma is the current slot, mb the slot as last confirmed by the server.
                    Monster ma = team.Monsters[i];
                    Monster mb = prev[t].Monsters[i];
                    if (ma == null && mb == null)
                        continue;
                    // One side null and the other not counts as a change; this check must come
                    // before the Id comparison, which would otherwise dereference a null.
                    if (ma != null && mb == null ||
                        ma == null && mb != null)
                    {
                        needsUpdate = true;
                        break;
                    }
                    // Both slots are filled here, so the Ids can be compared; for example "A" in
                    // the snapshot and "B" now marks the team for update.
                    if (ma.Id != mb.Id)
                    {
                        needsUpdate = true;
                        break;
                    }
                }

                if (needsUpdate)
                {
                    // The payload holds one Party entry per occupied slot only, tagged with its
                    // slot and team numbers, so empty slots send nothing.
                    teams.Clear();
                    for (int i = 0; i < 5; i++)
                    {
                        if (team.Monsters[i] != null)
                        {
                            Party party = new Party();
                            party.SlotNo = i;
                            party.PartyNo = t;
                            party.UserMonsterId = team.Monsters[i].Id;
                            teams.Add(party);
                        }
                    }

                    ClearServerError(false);
                    _partyLoaded = false;
                    RequestHelper.changeParty(this, t, teams);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return !_partyLoaded; }));
                    if (HasServerError())
                        break;


                    // After the server accepts the team, the snapshot is brought in line with it:
                    // empty slots become null and filled slots take the matching object from
                    // GameData.Monsters, looked up by Id.
                    for (int i = 0; i < 5; i++)
                    {
                        if (team.Monsters[i] == null)
                        {
                            prev[t].Monsters[i] = null;
                        }
                        else
                        {
                            // If no owned monster has the slot's Id, the snapshot slot keeps its
                            // previous value.
                            foreach (var monster in Director.GameData.Monsters)
                            {
                                if (monster.Id == team.Monsters[i].Id)
                                {
                                    prev[t].Monsters[i] = monster;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Unchanged teams also advance the counter, so three teams with no change still
                // reach 3.
                _requestStep++;
            }

            // Completion needs all three teams handled; a break after an error leaves _requestStep
            // below 3.
            if (!HasServerError() && _requestStep == 3)
            {
                this._serverLoaded = true;
            }

            callback(ServerError);
        }

        /// <summary>
        /// 合成サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerEvolveMonster_(System.Action<ErrorCode> callback)
        {
            ClearServerError(true);

            // Evolves SelectMonster, then reloads the monster list, the parties and the evolve
            // materials, and may adjust the library list, in resumable steps 0 to 4.
            if (_requestStep == 0)
            {
                _requestDone = false;
                RequestHelper.evolveMonster(this, SelectMonster);
                // As with strengthening, the evolve reply is awaited frame by frame until
                // _requestDone is set.
                do { yield return null; } while (!_requestDone);

                if (!HasServerError())
                    _requestStep = 1;
            }

            // 所持モンスターリスト要求
            if (_requestStep == 1)
            {
                GameHelper.Log("Get monster list request.");
                ClearServerError(false);
                _requestDone = false;
                RequestHelper.getMonsterList((IGetMonsterListListener)this, false, false);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));
                if (!HasServerError())
                    _requestStep = 2;
            }

            // パーティーリスト要求
            if (_requestStep == 2)
            {
                GameHelper.Log("Get party list request.");
                Director.GameData.Teams.Clear();
                _teamCount = 0;
                for (int t = 0; t < 3; ++t)
                {
                    for (int i = 0; i < 5; ++i)
                        Director.GameData.SetTeamMonsterAt(t, i, null);

                    ClearServerError(false);
                    RequestHelper.getParty(this, t);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return _teamCount <= 0; }));
                    if (HasServerError())
                        break;
                }
                if (!HasServerError())
                    _requestStep = 3;
            }

            // 合成素材リスト要求
            if (_requestStep == 3)
            {
                GameHelper.Log("Get evolve item list request.");
                ClearServerError(false);
                Director.GameData.ClearEvolveItemData();
                _evolveItemLoaded = false;
                RequestHelper.getItemList(this , gv.ItemType.Evolve_Material);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_evolveItemLoaded; }));
                if (!HasServerError())
                    _requestStep = 4;
            }

            // クイックモンスターリスト要求
            if (_requestStep == 4)
            {
                Monster libMonster = null;
                // The library entries are adjusted only when the local list holds as many entries
                // as IllustratedMaxCount, the count recorded when the library was last loaded.
                if (IllustratedMaxCount == _illustratedMonsters.Count)
                {
                    foreach (Monster mon in IllustratedMonsters)
                    {
                        // Matches an entry with the evolved monster's LibraryIndex whose Id is the
                        // string "0".
                        if (SelectMonster.LibraryIndex == mon.LibraryIndex
                        && mon.Id == "0")
                        {
                            libMonster = mon;
                            break;
                        }
                    }

                    if (libMonster != null)
                    {
                        // The matched entry is removed before the quick monster list is requested
                        // again; when nothing matches, no request is sent and the step stays at 4.
                        IllustratedMonsters.Remove(libMonster);
                        ClearServerError(false);
                        _requestDone = false;
                        RequestHelper.getQuickMonsterList(this);
                        yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));
                        if (!HasServerError())
                            _requestStep = 5;
                    }
                }
            }
            // _serverLoaded is set whenever no error remains, including when step 4 skipped its
            // request.
            if (!HasServerError())
            {
                this._serverLoaded = true;
            }

            callback(ServerError);
        }


        /// <summary>
        /// スキルUPサーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerSkillUpMonster_(System.Action<ErrorCode> callback)
        {
            ClearServerError(true);

            // Raises SelectMonster's skill using SelectMonsters as materials, finishes a pending
            // tutorial, then reloads the monster list and parties in resumable steps 0 to 3.
            if (_requestStep == 0)
            {
                GameHelper.Log("strengthen skill request.");
                _requestDone = false;
                RequestHelper.strengthenSkill(this, SelectMonster, SelectMonsters);
                do { yield return null; } while (!_requestDone);

                if (!HasServerError())
                    _requestStep = 1;
            }

            if (_requestStep == 1)
            {
                // While TutorialFlag is set, it is cleared, the end and open flags are raised and
                // tutorial 111 is reported; the step advances only if that report succeeds.
                if (TutorialFlag)
                {
                    ClearServerError(false);

                    TutorialFlag = false;
                    TutorialEndFlag = true;
                    SkillUpOpenFlag = true;
                    _requestDone = false;
                    RequestHelper.tutorial(this, 111);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));
                }

                if (!HasServerError())
                    _requestStep = 2;

            }

            // 所持モンスターリスト要求
            if (_requestStep == 2)
            {
                GameHelper.Log("Get monster list request.");
                ClearServerError(false);
                _requestDone = false;
                RequestHelper.getMonsterList((IGetMonsterListListener)this, false, false);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                if (!HasServerError())
                    _requestStep = 3;
            }

            // パーティーリスト要求
            if (_requestStep == 3)
            {
                GameHelper.Log("Get party list request.");
                Director.GameData.Teams.Clear();
                _teamCount = 0;
                for (int t = 0; t < 3; ++t)
                {
                    for (int i = 0; i < 5; ++i)
                        Director.GameData.SetTeamMonsterAt(t, i, null);

                    ClearServerError(false);
                    RequestHelper.getParty(this, t);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return _teamCount <= 0; }));
                    if (HasServerError())
                        break;
                }
                if (!HasServerError())
                    _requestStep = 4;
            }


            if (!HasServerError())
            {
                this._serverLoaded = true;
            }

            callback(ServerError);
        }

        /// <summary>
        /// 売却サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerSellMonster_(System.Action<ErrorCode> callback)
        {
            ClearServerError(true);


            // Sells every monster in SelectMonsters, then reloads the monster list and parties in
            // resumable steps 0 to 2.
            if (_requestStep == 0)
            {
                _requestDone = false;
                RequestHelper.sellMonster(this, SelectMonsters);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                if (!HasServerError())
                    _requestStep = 1;
            }

            // 所持モンスターリスト要求
            if (_requestStep == 1)
            {
                GameHelper.Log("Get monster list request.");
                ClearServerError(false);
                _requestDone = false;
                RequestHelper.getMonsterList((IGetMonsterListListener)this, false, false);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                if (!HasServerError())
                    _requestStep = 2;
            }

            // パーティーリスト要求
            if (_requestStep == 2)
            {
                GameHelper.Log("Get party list request.");
                Director.GameData.Teams.Clear();
                _teamCount = 0;
                for (int t = 0; t < 3; ++t)
                {
                    for (int i = 0; i < 5; ++i)
                        Director.GameData.SetTeamMonsterAt(t, i, null);

                    ClearServerError(false);
                    RequestHelper.getParty(this, t);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return _teamCount <= 0; }));
                    if (HasServerError())
                        break;
                }

                if (!HasServerError())
                {
                    // Each selection icon is reset to its default look and unlinked by setting its
                    // TargetListId to -1.
                    MonsterBoxCommon common = GetComponent<MonsterBoxCommon>();
                    foreach (var obj in SelectNumObj)
                    {
                        common.MonsterIconSetDefault(obj);
                        obj.GetComponent<SellMonsterSetIcon>().TargetListId = -1;
                    }

                    // グラフの数値更新
                    SellCoinNum = 0;
                    // The coin and gea totals shown for the sale go back to zero together with the
                    // selections.
                    SellGeaNum = 0;

                    // Clears both lists, so the selections and their icons stay matched after the
                    // sale.
                    SelectMonsters.Clear();
                    SelectNumObj.Clear();

                    MonsterBaseIconResetFlag = true;
                    PartyMemberUpdateFlag = true;
                    SortUpdateFlag = true;

                    // The three flags are raised before sorting, so the sort refreshes the icons,
                    // the party members and the list order.
                    SortMonsters();     // ソートをしてからモンスターリストが更新される
                }
            }

            if (!HasServerError())
            {
                this._serverLoaded = true;
            }

            callback(ServerError);
        }


        /// <summary>
        /// NEW属性OFFサーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerResetNewFlag_(System.Action<ErrorCode> callback)
        {
            // A request is sent only when at least one owned monster has IsNew set; with none, the
            // callback gets the freshly cleared error.
            var noNewFlagMonsters = true;
            foreach (Monster mon in Director.GameData.Monsters)
            {
                if (mon.IsNew)
                {
                    noNewFlagMonsters = false;
                    break;
                }
            }

            ClearServerError(true);
            if (!noNewFlagMonsters)
            {
                _requestDone = false;
                RequestHelper.getMonsterListAndResetNewFlag(this);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                if (!HasServerError())
                {
                    // Re-sorts after the reload so the list reflects the reloaded data.
                    SortMonsters();
                }
            }

            callback(ServerError);
        }


        /// <summary>
        /// お気に入りフラグ変更サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineChangeMonsterFlag(System.Action<ErrorCode> callback)
        {
            GameHelper.Log("change monster flag request.");
            ClearServerError(true);

            List<Monster> monsters = new List<Monster>();

            // The Id is kept so that the selected materials can be searched for this monster after
            // the reply.
            var targetid = DetailsMonster.Id;
            monsters.Add(DetailsMonster);

            _requestDone = false;
            // Sends the opposite of the current state: ResetLocked for a locked monster, SetLocked
            // otherwise.
            if (DetailsMonster.Locked)
            {
                RequestHelper.changeMonsterFlag(this, monsters, gv.MonsterFlag.ResetLocked);
            }
            else
            {
                RequestHelper.changeMonsterFlag(this, monsters, gv.MonsterFlag.SetLocked);
            }
            yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

            if (!HasServerError())
            {
                // The local Locked value is flipped only after the server accepts the change, so a
                // failed request leaves it as it was.
                DetailsMonster.Locked = !DetailsMonster.Locked;
                if (DetailsMonster.Locked)
                {
                    // A locked monster's button is dimmed to half grey and the lock mark shown;
                    // unlocking restores white and hides the mark.
                    this.GetComponent<MonsterBoxCommon>().IconSetColor(LockedBtnObj, new Color(0.5f, 0.5f, 0.5f));
                    LockedObj.SetActive(true);

                    //お気に入りに入れたものがサブ素材だった場合は解除する
                    if (SelectMonsters != null &&
                        SelectMonsters.Count > 0)
                    {
                        Monster tgt = null;
                        // The match is by Id, and removal happens after the loop ends because
                        // changing a List inside its own foreach throws an
                        // InvalidOperationException.
                        foreach (var mon in SelectMonsters)
                        {
                            if (mon.Id == targetid)
                            {
                                tgt = mon;
                                break;
                            }
                        }

                        if (tgt != null)
                        {
                            // A monster just locked is taken out of the chosen materials, so it
                            // cannot be used up.
                            SelectMonsters.Remove(tgt); //お気に入りは素材に選択しない
                        }
                    }

                }
                else
                {
                    this.GetComponent<MonsterBoxCommon>().IconSetColor(LockedBtnObj, new Color(1.0f, 1.0f, 1.0f));
                    LockedObj.SetActive(false);
                }

                SortUpdateFlag = true;
                PartyMemberUpdateFlag = true;
                PowerUpMatSelUpdateFlag = true;

                SortMonsters();     // ソートをしてからモンスターリストが更新される
                this._serverLoaded = true;
            }

            callback(ServerError);
        }

        /// <summary>
        /// モンスター図鑑リストサーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineGetMonsterLibrary(System.Action<ErrorCode> callback)
        {
            GameHelper.Log("Get monster library request.");
            // Clears the received library list before the request so that only this reply's
            // entries are counted.
            _illustratedServerMonsters.Clear();

            ClearServerError(true);

            _requestDone = false;
            RequestHelper.getQuickMonsterList(this);
            yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

            if (!HasServerError())
            {
                // IllustratedMaxCount records the library size from the server; the evolve
                // coroutine later compares the local list against it.
                IllustratedMaxCount = _illustratedServerMonsters.Count;

                _illustratedMonsters.Clear();
                // Copies every received entry into _illustratedMonsters in order.
                var arr = _illustratedServerMonsters.ToArray();
                for (int i = 0; i < IllustratedMaxCount; i++)
                {
                    _illustratedMonsters.Add(arr[i]);
                }

                PartyMemberUpdateFlag = true;
                SortUpdateFlag = true;
                SortIllustratedFlag = true;
                SortMonsters();     // ソートをしてからモンスターリストが更新される

                // Pages hold 24 entries, rounded up: 48 entries give 2 pages, 50 give 2 plus 1 for
                // the remainder, so 3.
                IllustratedMaxPage = SortMonsterList.Count / 24;
                if (SortMonsterList.Count % 24 != 0)
                    IllustratedMaxPage++;
                _serverLoaded = true;
            }

            callback(ServerError);
        }

        /// <summary>
        /// DetailsMonster図鑑リストサーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineGetDetailsMonsterLibrary(System.Action<ErrorCode> callback)
        {
            ClearServerError(true);
            _requestDone = false;
            // Requests the library data for DetailsMonster's LibraryIndex, passing 1 as the last
            // argument.
            RequestHelper.getMonsterLibrary(this, DetailsMonster.LibraryIndex, 1);
            yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

            if (!HasServerError())
            {
                // On success DetailsMonster is replaced by the object held in
                // IllustratedDetailsMonster.
                DetailsMonster = IllustratedDetailsMonster;

                _serverLoaded = true;
            }
            callback(ServerError);
        }


        /// <summary>
        /// モンスター成長サーバー要求コルーチン
        /// </summary>
        private IEnumerator CoroutineServerGetMonsterGrowthPw(System.Action<ErrorCode> callback)
        {
            // Step 0 clears the new flags only when some monster has IsNew; with none, it jumps
            // straight to step 1.
            bool noNewFlagMonsters = true;
            foreach (Monster mon in Director.GameData.Monsters)
            {
                if (mon.IsNew)
                {
                    noNewFlagMonsters = false;
                    break;
                }
            }

            ClearServerError(true);
            if (noNewFlagMonsters == false)
            {
                if (_requestStep == 0)
                {
                    ClearServerError(false);
                    _requestDone = false;
                    RequestHelper.getMonsterListAndResetNewFlag(this);
                    yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));

                    if (!HasServerError())
                    {
                        _requestStep = 1;
                        SortMonsters();

                    }
                }
            }
            else
            {
                _requestStep = 1;
            }

            // モンスター成長リスト
            if (SelectMonster != null && _requestStep == 1)
            {
                GameHelper.Log("Get monster growth request.");

                // MonsterGrowthList is emptied before the request, so the level helpers below see
                // nothing stale while it loads; with no SelectMonster this step is skipped but the
                // load still counts as complete.
                MonsterGrowthList.Clear();
                ClearServerError(false);
                _requestDone = false;
                RequestHelper.getMonsterGrowth(this, SelectMonster);
                yield return StartCoroutine(CoroutineTimeOut(() => { return !_requestDone; }));
            }

            if (!HasServerError())
            {
                this._serverLoaded = true;
            }
            callback(ServerError);
        }

        #endregion

        #region Public


        /// <summary>
        /// モンスターのイベント開放チェック
        /// </summary>
        public bool MonsterEventOpenCheck(EventInfo info)
        {
            if (info == null)
                return false;

            // The event counts as open while its LastTime has not passed the server time; at
            // exactly LastTime the difference is 0 seconds, so it is still open.
            var sec = (info.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime).TotalSeconds;
            if (sec < 0.0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Returns the selected material at index, or null for a negative index or one past the
        /// end.
        /// </summary>
        public Monster GetMonsterAt(int index)
        {
            if (index < 0 || index >= _selectMonsters.Count)
                return null;

            return _selectMonsters[index];
        }


        public void PowerUpSelectNumObjSort(int index)
        {
            // After the selection at index is removed, every badge with a higher TargetListId
            // moves down by one: removing 1 turns badges 2 and 3 into 1 and 2, while 0 stays. Each
            // object must carry a PowerUpMatSelSetIcon.
            foreach (var obj in _selectNumObj)
            {
                var numObj = obj.GetComponent<PowerUpMatSelSetIcon>();
                if (index < numObj.TargetListId)
                {
                    numObj.TargetListId--;
                    SelectNumObjSortCommon(obj, numObj.TargetListId);
                }
            }
        }
        /// <summary>
        /// Same renumbering for sale selections; each object must carry a SellMonsterSetIcon.
        /// </summary>
        public void SellSelectNumObjSort(int index)
        {
            foreach (var obj in _selectNumObj)
            {
                var numObj = obj.GetComponent<SellMonsterSetIcon>();
                if (index < numObj.TargetListId)
                {
                    numObj.TargetListId--;
                    SelectNumObjSortCommon(obj, numObj.TargetListId);
                }
            }
        }
        /// <summary>
        /// Same renumbering for skill-up material selections; each object must carry a
        /// SkillUpMatSelSetIcon.
        /// </summary>
        public void SkillUpSelectNumObjSort(int index)
        {
            foreach (var obj in _selectNumObj)
            {
                var numObj = obj.GetComponent<SkillUpMatSelSetIcon>();
                if (index < numObj.TargetListId)
                {
                    numObj.TargetListId--;
                    SelectNumObjSortCommon(obj, numObj.TargetListId);
                }
            }
        }

        private void SelectNumObjSortCommon(GameObject obj, int list)
        {
            // Objects without a MonsterIconData or without a number badge are left unchanged.
            var icon = obj.GetComponent<MonsterIconData>();
            if (icon == null)
                return;

            if (icon.GoSelectNo == null)
                return;

            var numSprite = icon.GoSelectNo.GetComponent<UISprite>();
            var widget = numSprite.GetComponent<UIWidget>();

            // Numbers 0 to 10 pick "icon_select_" plus the number, so 3 gives "icon_select_3";
            // anything else, such as -1 or 12, falls back to "icon_select_1".
            if (list >= 0 && list <= 10)
                numSprite.spriteName = "icon_select_" + list;
            else
                numSprite.spriteName = "icon_select_1";

            // The widget is resized to the chosen atlas sprite's width and height, so badges with
            // different sprite sizes are not stretched.
            if (widget != null)
            {
                var uiSprite = numSprite.atlas.GetSprite(numSprite.spriteName);
                widget.width = uiSprite.width;
                widget.height = uiSprite.height;
            }
        }

        /// <summary>
        /// パワーアップ用のボタンが使えるかどうかの判定
        /// </summary>
        public bool PowerUpUseMonster(string id)
        {
            // An Id cannot be used as material if it is the current base monster.
            if (_selectMonster != null && _selectMonster.Id == id)
            {
                return false;
            }

            // It also cannot be used while it sits in any slot of any of the three parties; empty
            // slots are skipped.
            for (int t = 0; t < 3; t++)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (Director.GameData.GetTeamMonsterAt(t, i) == null)
                        continue;

                    if (Director.GameData.GetTeamMonsterAt(t, i).Id == id)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool UseMonsterMainParty(string id)
        {
            if (_selectMonster != null && _selectMonster.Id == id)
            {
                return false;
            }

            // Checks only party 0; members of the other two parties are still reported usable.
            int t = 0;
            for (int i = 0; i < 5; i++)
            {
                if (Director.GameData.GetTeamMonsterAt(t, i) == null)
                    continue;

                if (Director.GameData.GetTeamMonsterAt(t, i).Id == id)
                {
                    return false;
                }
            }

            return true;
        }

        public bool PartyUseMonster(string id, int party)
        {
            if (_selectMonster != null && _selectMonster.Id == id)
            {
                return false;
            }

            // Checks only the given party's five slots, after the same base monster check.
            for (int i = 0; i < 5; i++)
            {
                if (Director.GameData.GetTeamMonsterAt(party, i) == null)
                    continue;

                if (Director.GameData.GetTeamMonsterAt(party, i).Id == id)
                {
                    return false;
                }
            }

            return true;
        }

        public int GetPartyUseMonsterSlotNo(string id, int party)
        {
            // Returns the slot 0 to 4 holding the Id in that party, without the base monster
            // check.
            for (int i = 0; i < 5; i++)
            {
                if (Director.GameData.GetTeamMonsterAt(party, i) == null)
                    continue;

                if (Director.GameData.GetTeamMonsterAt(party, i).Id == id)
                {
                    return i;
                }
            }

            // -1 means the Id is not in that party.
            return -1;
        }

        /// <summary>
        /// スキルUPベースモンスターが使えるかどうかの判定
        /// </summary>
        public bool SkillUpBaseMonsterCheck(Monster monster)
        {
            // スキルUP回数が最大値を超えていた場合はベースモンスターにならないようにしておく
            if (monster.SkillUpCount >= Rules.MaxSkillUpCount) {
                // A monster already at Rules.MaxSkillUpCount can never be the skill-up base.
                return false;
            }

            // The base is valid only if some other entry in _sortMonsterList, below the maximum,
            // has the same Element and MonsterId to serve as material.
            foreach (Monster mon in _sortMonsterList)
            {
                if (mon.Id == monster.Id)
                {
                    continue;
                }

                if (mon.SkillUpCount >= Rules.MaxSkillUpCount)
                {
                    continue;
                }

                if (mon.Element == monster.Element &&
                    mon.MonsterId == monster.MonsterId)
                {
                    return true;
                }
            }

            return false;
        }

        public bool SkillUpMatMonsterCheck(Monster monster)
        {
            // _selectMonster must be set; a material can never be the base itself.
            if (_selectMonster.Id == monster.Id)
            {
                return false;
            }

            // A material must match the base in both Element and MonsterId; its skill-up count is
            // not checked here.
            if (_selectMonster.Element == monster.Element &&
                _selectMonster.MonsterId == monster.MonsterId)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// パラメーターアップ演出の値設定
        /// </summary>
        /// <param name="select">パラメーターアップするモンスターなので、実際には経験値は入っていない</param>
        public void SetMonsterHpAddParam(Monster select)
        {
            // Adds the HP gain to GetHpUp, capped at the monster's HP bonus limit. With a limit of
            // 100 and GetHpAdd of 20, an addition of 50 adds 20, 90 adds only 10, and 100 adds
            // nothing.
            long maxHp = GetMonsterHpAddMax(select);

            if (maxHp <= (select.HpAddition + GetHpAdd))
            {
                if (maxHp <= select.HpAddition)
                {
                    return;
                }
                else
                {
                    GetHpUp += (maxHp - select.HpAddition);
                }
            }
            else
            {
                GetHpUp += GetHpAdd;
            }
        }

        /// <summary>
        /// Same capping for attack: GetAtkUp grows by GetAtkAdd or by whatever is left below the
        /// attack limit.
        /// </summary>
        public void SetMonsterAtkAddParam(Monster select)
        {
            long maxAtk = GetMonsterAtkAddMax(select);

            if (maxAtk <= (select.AttackAddition + GetAtkAdd))
            {
                if (maxAtk <= select.AttackAddition)
                {
                    return;
                }
                else
                {
                    GetAtkUp += (maxAtk - select.AttackAddition);
                }
            }
            else
            {
                GetAtkUp += GetAtkAdd;
            }
        }
        
        /// <summary>
        /// The HP bonus limit is the rarity's base value plus its revision, times Cost, rounded up:
        /// a sum of 1.5 at cost 3 gives 4.5, which becomes 5. Rarity must be a valid index into
        /// both tables.
        /// </summary>
        public long GetMonsterHpAddMax(Monster monster)
        {
            return (long)System.Math.Ceiling((_monsterHpPlusParamTbl[monster.Rarity] + _monsterHpPlusReviseTbl[monster.Rarity]) * monster.Cost);
        }
        
        /// <summary>
        /// The attack bonus limit uses the same formula as HP, with the attack tables.
        /// </summary>
        public long GetMonsterAtkAddMax(Monster monster)
        {
            return (long)System.Math.Ceiling((_monsterAtkPlusParamTbl[monster.Rarity] + _monsterAtkPlusReviseTbl[monster.Rarity]) * monster.Cost);
        }
        
        /// <summary>
        /// パワーアップ演出用の1回分のスキルアップのステータスアップ数値
        /// </summary>
        public long GetMonsterSkillUpHpAddMax(Monster monster)
        {
            // One skill-up's HP gain for the rarity, rounded up.
            return (long)System.Math.Ceiling(_monsterSkillUpHpPlusTbl[monster.Rarity]);
        }
        
        /// <summary>
        /// One skill-up's attack gain for the rarity, rounded up.
        /// </summary>
        public long GetMonsterSkillUpAtkAddMax(Monster monster)
        {
            return (long)System.Math.Ceiling(_monsterSkillUpAtkPlusTbl[monster.Rarity]);
        }

        /// <summary>
        /// Predicts the level after gaining GetExpNum experience; with no SelectMonster or an empty
        /// growth list it returns 1.
        /// </summary>
        public long GetMonsterNextLv()
        {
            if (SelectMonster == null || MonsterGrowthList.Count <= 0)
                return 1;

            long level = 1;
            // Walks the list in order and stops at the first level not reached, so it relies on
            // entries being sorted by ascending level.
            foreach (MonsterGrowth mg in MonsterGrowthList)
            {
                // Stops climbing once the level reaches the monster's MaxLevel.
                if (level >= SelectMonster.MaxLevel)
                    break;

                // For example, needs of 0, 100 and 250 for levels 1 to 3, with 120 experience plus
                // 150 gained (270 in all), reach level 3.
                if (SelectMonster.Experience + GetExpNum >= mg.NeedExperience)
                {
                    level = mg.Level;
                }
                else
                {
                    break;
                }
            }

            return level;
        }


        public long GetMonsterNowStartExp(Monster monster)
        {
            // Level 1 or below starts at 0 experience, as does an empty growth list.
            long startExp = 0;
            if (monster.Level <= 1)
                return startExp;

            // Returns the NeedExperience of the first entry whose level reaches the monster's
            // level, or of the last entry if none does: level 3 with needs 0, 100, 250 gives 250.
            foreach (MonsterGrowth mg in MonsterGrowthList)
            {
                startExp = mg.NeedExperience;
                if (mg.Level >= monster.Level)
                    break;
            }

            return startExp;
        }

        public MonsterGrowth GetMonsterLvUpData(long level)
        {
            // Returns the growth entry for that level, or null if the list is empty or has no such
            // level.
            if (MonsterGrowthList.Count <= 0)
                return null;

            foreach (MonsterGrowth mg in MonsterGrowthList)
            {
                if (mg.Level == level) {
                    return mg;
                }
            }

            return null;
        }

        //---------------------------------------------------------------------------------------

        //SE再生
        public void SePlay(string se)
        {
            // A null name plays nothing; otherwise the sound plays with both numeric arguments at
            // 1.
            if (se == null)
                return;
            Director.SoundManager.Play(se, 1f, 1f);
        }

        #endregion
    }
}
