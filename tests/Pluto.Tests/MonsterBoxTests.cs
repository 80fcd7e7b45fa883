using System;
using System.Linq;
using Pluto.Menu;
using Pluto.Model;
using Pluto.Network;
using UnityLibs;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The monster box (MonsterBox scene) under the engine's stand-in, with the game server's stand-in on this machine.
    public class MonsterBoxTests : IDisposable
    {
        static SceneMonsterBox _box; // (the box last loaded)

        public MonsterBoxTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            Placeholders.PastTheTutorial();
        }

        public void Dispose() { Application.SceneContents = null; }

        static readonly string[] Roots = { "MonsterBoxRoot", "PartyDetails", "MemberSel", "MemberBackBg", "MemberChange", "MonsterDetails",
            "PowerUpBaseSel", "PowerUpSelConfirm", "PowerUpConfirm", "PowerUpDirect", "PowerUpMatSel", "PowerUpResult", "EvolveBaseSel",
            "EvolveConfirm", "EvolveDirect", "EvolveResult", "SellMonster", "EvolveItemBox", "MonsterList", "SkillUpBaseSel",
            "SkillUpConfirm", "SkillUpMatSel", "SkillUpDirect", "SkillUpResult", "IllustratedSel" };

        // The scene's objects that the scripts look for, as blank placeholders.
        internal static void Contents(GameObject scene)
        {
            if (scene.name != "MonsterBox") return;
            scene.AddComponent<MonsterBoxCommon>();
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            Placeholders.Add(scene, "BundleData", typeof(MonsterMenuBundleLoad));
            foreach (string root in Roots) Placeholders.Add(scene, root, typeof(Blank));
            _box = scene.GetComponent<SceneMonsterBox>();
            Placeholders.Set(_box, "_illustratedIconCreate", Part<IllustratedIconCreate>("IllustratedSel"));
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var warnings = new System.Collections.Generic.List<GameObject>();
            foreach (Type warning in new[] { typeof(WarningBtnPowerUpRare), typeof(WarningBtnSkillUpRare), typeof(WarningBtnSellRare), typeof(WarningBtnSell) })
            {
                warnings.Add(Placeholders.Add(prefabs, warning.Name.Replace("Btn", string.Empty), typeof(Blank), warning));
            }
            Placeholders.Set(_box, "_warningObjList", warnings);
            Placeholders.Set(_box, "_homeBtnObj", Placeholders.Add(scene, "HomeBtn", typeof(MonsterBoxMainContent)));
            Placeholders.Set(_box, "_headerBtnObj", Placeholders.Add(scene, "HeaderBtn", typeof(MonsterBoxMainContent)));
            Blank.Fill(_box);
            Placeholders.Atlas(scene, Enumerable.Range(1, 5).Select(i => "icon_select_" + i));
        }

        // The box as the game opens it, up to its menu.
        void LoadTheBox()
        {
            _box = null;
            Application.LoadLevel("MonsterBox");
            Placeholders.RunUntil(() => _box != null && _box.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU, "the menu");
        }

        // A screen of the box the player moves to, through the box's root.
        void GoTo(SceneMonsterBox.MONSTERBOX_ROOT_ID root)
        {
            _box.root_id = root;
            Placeholders.RunUntil(() => _box.NowRootId == root, root.ToString());
        }

        static Monster Owned(string id) { return Director.GameData.GetMonsterWithId(id); }

        static string[] Ids(System.Collections.Generic.IEnumerable<Monster> monsters)
        {
            var ids = new System.Collections.Generic.List<string>();
            foreach (Monster m in monsters) ids.Add(m.Id);
            return ids.ToArray();
        }

        // The three monsters of the player's tables (levels 1, 12 and 5; rarities 1, 2 and 3), sorted as the sort
        // dialog's buttons pick: by level from the highest, then by rarity from the lowest.
        [Fact]
        public void TheListComesFromTheTablesSortedByTheSortPicked()
        {
            LoadTheBox();
            _box.SetSortFlagId((int)SceneMonsterBox.SORT_MODE.LEVEL);
            _box.SetSortOrderFlag(false);
            _box.SortMonsters();
            Assert.Equal(new[] { "1002", "1003", "1004", "1001" }, Ids(_box.SortMonsterList));

            _box.SetSortFlagId((int)SceneMonsterBox.SORT_MODE.RARE);
            _box.SetSortOrderFlag(true);
            _box.SortMonsters();
            Assert.Equal(new[] { "1001", "1004", "1002", "1003" }, Ids(_box.SortMonsterList));
        }

        [Fact]
        public void ALockFromTheDetailsReachesTheServerAndTheTable()
        {
            LoadTheBox();
            _box.DetailsMonster = Owned("1001");
            GoTo(SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS);
            _box.LockedObj = Placeholders.Add(_box.gameObject, "Locked");
            _box.LockedBtnObj = Placeholders.Add(_box.gameObject, "LockedButton", typeof(UISprite));
            _box.ApplyLockMonster();
            Placeholders.RunUntil(() => _box.DetailsMonster.Locked, "the lock");

            var sent = Server.Received("change_monster_flag");
            Assert.Equal((long)gv.MonsterFlag.SetLocked, (long)sent["flag"]);
            Assert.Equal("1001", (string)sent["monster_ids"][0]);
            Assert.True(Placeholders.Stored("1001").Locked);
        }

        // A member put in the first party's second slot is sent when the player comes back to the menu.
        [Fact]
        public void APartyChangeIsSentOnTheWayBackToTheMenuAndStored()
        {
            LoadTheBox();
            Director.GameData.SetTeamMonsterAt(0, 1, Owned("1002"));
            _box.DetailsMonster = Owned("1002");
            GoTo(SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS);
            GoTo(SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU);

            Assert.Equal("1002", (string)Server.Received("change_party")["party_member"][1]["user_monster_id"]);
            Party stored = null;
            Database.Instance.get<Party>(r => stored = r, new Column("party_no", "0"), new Column("slot_no", "1", Column.ConditionType.Equal, Column.ConjuctionType.And));
            Assert.Equal("1002", stored.UserMonsterId);
        }

        // Power-up: the base picked on its list, a material picked on the materials list (the party's monster 1001
        // cannot be picked), sent with /strengthen_monster; the answer levels the base up (from 5 to 6) and takes
        // the material away.
        [Fact]
        public void PowerUpSendsTheBaseAndItsMaterialAndTheAnswerChangesTheTables()
        {
            LoadTheBox();
            Press(b => b.ReturnPowerUpSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SEL);
            Press(b => b.ReturnPowerUpSelConfirmBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM, Owned("1003"));
            Press(b => b.ReturnPowerUpConfirmBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM);
            Part<PowerUpMatSelIconCreate>("PowerUpMatSel");
            Press(b => b.ReturnPowerUpMatSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_MATSEL);
            Placeholders.RunUntil(() => Icon("PowerUpMatSel", "1002") != null, "the materials");
            Pick<PowerUpMatSelSetIcon>("PowerUpMatSel", "1001").OnClickIcon();
            Assert.Empty(_box.SelectMonsters);
            Pick<PowerUpMatSelSetIcon>("PowerUpMatSel", "1002").OnClickIcon();
            Press(b => b.ReturnPowerUpMatSelEnterBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM);
            Press(b => b.ReturnPowerUpResultBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_DIRECT);
            Placeholders.RunUntil(() => Owned("1002") == null, "the material used up");

            var sent = Server.Received("strengthen_monster");
            Assert.Equal("1003", (string)sent["base_monster_id"]);
            Assert.Equal(new[] { "1002" }, sent["material_monster_ids"].AsArray().Select(id => (string)id));
            Assert.Equal(6, Placeholders.Stored("1003").Level);
            Assert.True(Placeholders.Stored("1002").DeleteFlag);
        }

        // Evolution: the Slime picked on the evolve list, sent with /evolve_monster, stored as the King Slime its
        // evolution names.
        [Fact]
        public void EvolutionSendsTheMonsterAndStoresWhatItBecame()
        {
            LoadTheBox();
            Press(b => b.ReturnEvolveBaseSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_BASESEL);
            Press(b => b.ReturnEvolveConfirmBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM, Owned("1001"));
            Press(b => b.ReturnEvolveResultBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_DIRECT);
            Placeholders.RunUntil(() => Server.Received("evolve_monster") != null && Placeholders.Stored("1001").Name == "King Slime", "the evolution");

            Assert.Equal("1001", (string)Server.Received("evolve_monster")["base_monster_id"]);
            Assert.Equal("102", Placeholders.Stored("1001").MonsterId);
        }

        // Skill-up, closed below the player's level 5: the party's Slime as the base, the other Slime (the only
        // monster of its kind) as the material, sent with /strengthen_skill; the answer counts the skill-up and takes
        // the material away.
        [Fact]
        public void SkillUpSendsTheBaseAndAMonsterOfItsKindAndTheAnswerChangesTheTables()
        {
            LoadTheBox();
            Press(b => b.ReturnSkillUpBaseSelBtnClick());
            for (int i = 0; i < 10; i++) PlayerLoop.RunFrame();
            Assert.Equal(SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU, _box.NowRootId);

            UniqueComponent<gv>.Instance.My.Level = 5;
            LoadTheBox();
            Press(b => b.ReturnSkillUpBaseSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_BASESEL);
            Press(b => b.ReturnSkillUpConfirmBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM, Owned("1001"));
            Part<SkillUpMatSelIconCreate>("SkillUpMatSel");
            Press(b => b.ReturnSkillUpMatSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_MATSEL);
            Placeholders.RunUntil(() => Icon("SkillUpMatSel", "1004") != null, "the materials");
            Pick<SkillUpMatSelSetIcon>("SkillUpMatSel", "1004").OnClickIcon();
            Press(b => b.ReturnSkillUpMatSelEnterBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM);
            Press(b => b.ReturnSkillUpResultBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_DIRECT);
            Placeholders.RunUntil(() => Owned("1004") == null, "the material used up");

            var sent = Server.Received("strengthen_skill");
            Assert.Equal("1001", (string)sent["base_monster_id"]);
            Assert.Equal(new[] { "1004" }, sent["material_monster_id"].AsArray().Select(id => (string)id));
            Assert.Equal(1, Placeholders.Stored("1001").SkillUpCount);
            Assert.True(Placeholders.Stored("1004").DeleteFlag);
        }

        // Selling: a monster picked on the sale list, confirmed in the sale's warning, sent with /sell_monster and
        // gone from the tables; the player's coins up by what the sale got.
        [Fact]
        public void SellingSendsThePickedMonsterAndTheAnswerTakesItAway()
        {
            LoadTheBox();
            long coins = gv.Instance.My.Coin;
            Part<SellMonsterIconCreate>("SellMonster");
            Press(b => b.ReturnSellMonsterBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SELL_MONSTER);
            Placeholders.RunUntil(() => Icon("SellMonster", "1004") != null, "the monsters for sale");
            Pick<SellMonsterSetIcon>("SellMonster", "1004").OnClickIcon();
            Press(b => b.ReturnSellMonsterEnterBtnClick());
            Assert.Equal("WarningSell", _box.WarningObj.name);
            _box.WarningObj.GetComponent<WarningBtnSell>().OnYesClick();
            Placeholders.RunUntil(() => Owned("1004") == null, "the monster sold");

            Assert.Equal(new[] { "1004" }, Server.Received("sell_monster")["sell_monster_ids"].AsArray().Select(id => (string)id));
            Assert.True(Placeholders.Stored("1004").DeleteFlag);
            Assert.Equal(coins + 100, gv.Instance.My.Coin); // the answer's get_coin
        }

        // A rare monster (rarity 3) as a power-up material, or for sale, is warned of before anything is sent; the
        // sale's warning, accepted, leads to the sale's own.
        [Fact]
        public void ARareMaterialOrSaleIsWarnedOfFirst()
        {
            LoadTheBox();
            Press(b => b.ReturnPowerUpSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SEL);
            Press(b => b.ReturnPowerUpSelConfirmBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM, Owned("1002"));
            Press(b => b.ReturnPowerUpConfirmBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM);
            Part<PowerUpMatSelIconCreate>("PowerUpMatSel");
            Press(b => b.ReturnPowerUpMatSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_MATSEL);
            Placeholders.RunUntil(() => Icon("PowerUpMatSel", "1003") != null, "the materials");
            Pick<PowerUpMatSelSetIcon>("PowerUpMatSel", "1003").OnClickIcon();
            Press(b => b.ReturnPowerUpMatSelEnterBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM);
            Press(b => b.ReturnPowerUpResultBtnClick());
            Assert.Equal("WarningPowerUpRare", _box.WarningObj.name);
            Assert.Equal(SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM, _box.NowRootId);
            _box.WarningObj.GetComponent<WarningBtnPowerUpRare>().OnNoClick();
            Placeholders.LetSentRequestsArrive();
            Assert.Null(Server.Received("strengthen_monster"));

            LoadTheBox();

            Part<SellMonsterIconCreate>("SellMonster");
            Press(b => b.ReturnSellMonsterBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.SELL_MONSTER);
            Placeholders.RunUntil(() => Icon("SellMonster", "1003") != null, "the monsters for sale");
            Pick<SellMonsterSetIcon>("SellMonster", "1003").OnClickIcon();
            Press(b => b.ReturnSellMonsterEnterBtnClick());
            Assert.Equal("WarningSellRare", _box.WarningObj.name);
            _box.WarningObj.GetComponent<WarningBtnSellRare>().OnYesClick();
            Assert.Equal("WarningSell", _box.WarningObj.name);
            Placeholders.LetSentRequestsArrive();
            Assert.Null(Server.Received("sell_monster"));
        }

        // The library: its list read from the player's library table (a monster not got yet among them, under the
        // id "0"), and a monster's details read from /get_monster_library's answer for its library number.
        [Fact]
        public void TheLibraryListsTheTableAndReadsAMonstersDetailsFromItsAnswer()
        {
            LoadTheBox();
            Press(b => b.ReturnIllustratedSelBtnClick(), SceneMonsterBox.MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL);
            Assert.Equal(new[] { "1001", "1002", "1003", "0" }, Ids(_box.SortMonsterList));

            _box.DetailsMonster = _box.SortMonsterList[1];
            GoTo(SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS);
            Assert.Equal(2L, (long)Server.Received("get_monster_library")["index"]);
            Assert.Equal("Fire Imp", _box.DetailsMonster.Name);
            Assert.Equal(30, _box.DetailsMonster.MaxLevel);
        }

        // A part of a screen of the box, as the scene holds it under the screen's object.
        static T Part<T>(string screen) where T : Component
        {
            return Blank.Fill(Placeholders.Add(_box.transform.Find(screen).gameObject, typeof(T).Name, typeof(Blank), typeof(T)).GetComponent<T>());
        }

        // The icon of the monster that a screen shows.
        MonsterIconData Icon(string screen, string monsterId)
        {
            foreach (MonsterIconData icon in _box.transform.Find(screen).GetComponentsInChildren<MonsterIconData>(true))
            {
                if (icon.BaseMonster != null && icon.BaseMonster.Id == monsterId) return icon;
            }
            return null;
        }

        // The picking part of the icon of the monster that a screen shows, started, as the player touches it.
        T Pick<T>(string screen, string monsterId) where T : Component
        {
            T picker = Icon(screen, monsterId).GetComponent<T>();
            PlayerLoop.RunFrame();
            return picker;
        }

        // Presses a button of the box's screens (on the icon of the monster given) as the player does, and waits
        // for the screen it leads to.
        void Press(Action<MonsterMenuBtnClick> click, SceneMonsterBox.MONSTERBOX_ROOT_ID screen, Monster monster = null)
        {
            Press(click, monster);
            Placeholders.RunUntil(() => _box.NowRootId == screen, screen.ToString());
        }

        void Press(Action<MonsterMenuBtnClick> click, Monster monster = null)
        {
            GameObject button = Placeholders.Add(_box.gameObject, "Button", typeof(Blank));
            button.AddComponent<MonsterIconData>().BaseMonster = monster;
            Blank.Fill(button.AddComponent<TapReaction>());
            MonsterMenuBtnClick handler = button.AddComponent<MonsterMenuBtnClick>();
            PlayerLoop.RunFrame();
            click(handler);
        }
    }
}
