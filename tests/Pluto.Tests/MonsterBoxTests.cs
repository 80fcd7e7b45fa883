using System;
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
    public class MonsterBoxTests : IDisposable, TutorialListener.IEventListener
    {
        SceneMonsterBox _box;

        public MonsterBoxTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            Placeholders.Connect();
            RequestHelper.tutorial(this, (long)gv.TutorialStep.End);
            Placeholders.RunUntil(() => !Director.GameData.IsTutorial, "the tutorial over");
        }

        public void Dispose() { Application.SceneContents = null; }

        static readonly string[] Roots = { "MonsterBoxRoot", "PartyDetails", "MemberSel", "MemberBackBg", "MemberChange", "MonsterDetails",
            "PowerUpBaseSel", "PowerUpSelConfirm", "PowerUpConfirm", "PowerUpDirect", "PowerUpMatSel", "PowerUpResult", "EvolveBaseSel",
            "EvolveConfirm", "EvolveDirect", "EvolveResult", "SellMonster", "EvolveItemBox", "MonsterList", "SkillUpBaseSel",
            "SkillUpConfirm", "SkillUpMatSel", "SkillUpDirect", "SkillUpResult", "IllustratedSel" };

        // The scene's objects that the scripts look for, as blank placeholders.
        void Contents(GameObject scene)
        {
            if (scene.name != "MonsterBox") return;
            scene.AddComponent<MonsterBoxCommon>();
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            Placeholders.Add(scene, "BundleData", typeof(MonsterMenuBundleLoad));
            foreach (string root in Roots) Placeholders.Add(scene, root);
            Placeholders.Add(scene.transform.Find("MonsterBoxRoot").gameObject, "MainContent", typeof(MonsterBoxMainContent));
            foreach (string part in new[] { "MainContent", "MainBackBtn" }) Placeholders.Add(scene.transform.Find("MonsterDetails").gameObject, part, typeof(MonsterBoxMainContent));
            _box = scene.GetComponent<SceneMonsterBox>();
            Placeholders.Set(_box, "_homeBtnObj", Placeholders.Add(scene, "HomeBtn", typeof(MonsterBoxMainContent)));
            Placeholders.Set(_box, "_headerBtnObj", Placeholders.Add(scene, "HeaderBtn", typeof(MonsterBoxMainContent)));
            Placeholders.Fill(_box);
        }

        // The box as the game opens it, up to its menu.
        void LoadTheBox()
        {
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
            Assert.Equal(new[] { "1002", "1003", "1001" }, Ids(_box.SortMonsterList));

            _box.SetSortFlagId((int)SceneMonsterBox.SORT_MODE.RARE);
            _box.SetSortOrderFlag(true);
            _box.SortMonsters();
            Assert.Equal(new[] { "1001", "1002", "1003" }, Ids(_box.SortMonsterList));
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
            Monster stored = null;
            Database.Instance.get<Monster>(r => stored = r, new Column("id", "1001"));
            Assert.True(stored.Locked);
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

            Assert.Equal("1002", (string)Server.Received("change_party")["party_member"][0]["user_monster_id"]);
            Party stored = null;
            Database.Instance.get<Party>(r => stored = r, new Column("party_no", "0"), new Column("slot_no", "1", Column.ConditionType.Equal, Column.ConjuctionType.And));
            Assert.Equal("1002", stored.UserMonsterId);
        }

        void TutorialListener.IEventListener.onTutorial(TutorialResponse response) { }
        void TutorialListener.IEventListener.onTutorialFailed(int errorCode) { }
    }
}
