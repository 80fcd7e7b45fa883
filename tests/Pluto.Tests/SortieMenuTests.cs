using System;
using System.Linq;
using Pluto.Menu;
using Pluto.Network;
using Pluto.Sortie;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The sortie (SortieMenu scene) under the engine's stand-in, with the game server's stand-in on this machine.
    public class SortieMenuTests : IDisposable, CheckInfoQuestListener.IEventListener
    {
        public SortieMenuTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            Placeholders.PastTheTutorial();
            // the stages opened, as the quest menu reads them before the sortie
            RequestHelper.checkInfoQuest(this);
            Placeholders.RunUntil(() => Server.Received("check_info_quest") != null, "the stages");
            for (int i = 0; i < 5; i++) PlayerLoop.RunFrame();
        }

        public void Dispose() { Application.SceneContents = null; }

        // The scene's objects that the scripts look for, as blank placeholders.
        internal static void Contents(GameObject scene)
        {
            if (scene.name != "SortieMenu") return;
            scene.name = "SortieMain";
            foreach (string root in new[] { "ForeignSel", "PartySel", "SortieDetails" }) Placeholders.Add(scene, root, typeof(Blank));
            Blank.Fill(Placeholders.Add<ForeignIconCreate>(scene.transform.Find("ForeignSel/Panel").gameObject, "Icons"));
            Placeholders.Add(scene, "PartyScrollView");
            Placeholders.Atlas(scene, Placeholders.NumberSprites);
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            Placeholders.Add(scene, "BundleData", typeof(SortieBundleLoad));
            var sortie = scene.GetComponent<SceneSortieMenu>();
            Blank.Fill(Placeholders.Add<SortieData>(scene, "SortieData"), sortie);
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Placeholders.Set(sortie, "_warningObjList", new System.Collections.Generic.List<GameObject>
            {
                Placeholders.Add(prefabs, "WarningStaminaUse", typeof(WarningBtnStaminaUse)),
                Placeholders.Add(prefabs, "WarningStaminaMax"),
                Placeholders.Add(prefabs, "WarningStaminaGem", typeof(WarningBtnStaminaGem)),
                Placeholders.Add(prefabs, "WarningStamina", typeof(WarningBtnStamina)),
            });
            Blank.Fill(sortie);
        }

        // The sortie's scene class.
        internal static SceneSortieMenu Sortie { get { return Object.FindObjectOfType<SceneSortieMenu>(); } }

        // The sortie for the stage the quest menu picked, up to its helpers.
        internal static void LoadTheSortieFor(string area, string stage)
        {
            Director.GameData.MissionInfo.AreaId = area;
            Director.GameData.MissionInfo.StageId = stage;
            Director.GameData.MissionInfo.Difficulty = 1;
            Application.LoadLevel("SortieMenu");
            PlayerLoop.RunFrame();
            Placeholders.RunUntil(() => HelperIcon("2001") != null, "the sortie's helpers");
        }

        // The helper's icon on the helpers' list.
        internal static OtherUserIconData HelperIcon(string userId)
        {
            return Sortie.GetComponentsInChildren<OtherUserIconData>().FirstOrDefault(d => d.name == "FriendBg" && d.OtherUserData.baseData.UserId == userId);
        }

        // Picks the helper, then presses the party screen's start button, as the player does.
        internal static void StartWith(string helper)
        {
            OtherUserIconData icon = HelperIcon(helper);
            SortieBtnClick click = icon.GetComponent<SortieBtnClick>();
            icon.GetComponent<TapReaction>();
            PlayerLoop.RunFrame();
            click.PartySelBtnClick();
            Placeholders.RunUntil(() => Sortie.transform.Find("PartySel").gameObject.activeSelf, "the party screen");
            GameObject enter = Placeholders.Add(Sortie.gameObject, "EnterButton", typeof(Blank));
            Blank.Fill(enter.AddComponent<TapReaction>());
            var button = enter.AddComponent<SortieEnterBtn>();
            PlayerLoop.RunFrame();
            button.OnEnterBtn();
        }

        // Stage 1-1 (5 stamina of the new player's 20), the first party and the helper picked: /start_mission sent
        // with them, the stamina spent and the Battle scene asked for.
        [Fact]
        public void AMissionStartsWithTheChosenStagePartyAndHelperAndAsksForTheBattle()
        {
            LoadTheSortieFor("1", "1");
            StartWith("2001");
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "Battle", "the battle");

            var sent = Server.Received("start_mission");
            Assert.Equal("1", (string)sent["area_id"]);
            Assert.Equal("1", (string)sent["stage_id"]);
            Assert.Equal(0L, (long)sent["party_no"]);
            Assert.Equal("2001", (string)sent["friend_id"]);
            Assert.Equal(15, gv.Instance.My.Stamina);
        }

        // Stage 1-2 takes 15 stamina: once, the 20 allow it; again, the 5 left do not, and the start is refused with
        // the warning that offers a stamina drink (the player has two); the drink taken is sent with /use_item and
        // counted.
        [Fact]
        public void AStartWithTooLittleStaminaIsRefusedWithItsWarningAndADrinkCanBeTaken()
        {
            LoadTheSortieFor("1", "2");
            StartWith("2001");
            Placeholders.RunUntil(() => gv.Instance.My.Stamina == 5 && UnityEngine.Object.FindObjectOfType<SceneBattle>() != null, "the first start's battle");

            LoadTheSortieFor("1", "2");
            StartWith("2001");
            Placeholders.RunUntil(() => Sortie.transform.Find("WarningStaminaUse") != null, "the stamina warning");
            Assert.Equal(5, gv.Instance.My.Stamina);

            PlayerLoop.RunFrame();
            Sortie.transform.Find("WarningStaminaUse").GetComponent<WarningBtnStaminaUse>().OnYesClick();
            Placeholders.RunUntil(() => Director.UserData.ItemTable.ToList().Any(i => i.ItemId == Pluto.Model.Item.Id.StaminaDrink && i.Count == 1), "one drink fewer");
            Assert.Equal(Pluto.Model.Item.Id.StaminaDrink, (string)Server.Received("use_item")["item_id"]);

            // the stamina filled up: the same start is sent again and its battle asked for
            Placeholders.RunUntil(() => gv.Instance.My.Stamina == 20, "the stamina filled");
            Sortie.GetComponentsInChildren<SortieEnterBtn>().Single().OnEnterBtn();
            Placeholders.RunUntil(() => gv.Instance.My.Stamina == 5 && UnityEngine.Object.FindObjectOfType<SceneBattle>() != null, "the second start's battle");
            Assert.Equal("2", (string)Server.Received("start_mission")["stage_id"]);
        }

        // A helper held on the helpers' list: the details show its leader's stars, and a nine-star leader's ninth
        // star is hidden again for a leader with fewer.
        [Fact]
        public void AHeldHelpersLeaderShowsItsStars()
        {
            Application.SceneContents = scene =>
            {
                Contents(scene);
                if (scene.name == "SortieMain") Blank.Fill(Placeholders.Add<SortieDetailsSetBase>(scene.transform.Find("SortieDetails").gameObject, "Details"));
            };
            // entered from the quest menu, as the player does: the header that the details wait on shows
            Application.LoadLevel("QuestMenu");
            PlayerLoop.RunFrame();
            LoadTheSortieFor("1", "1");
            OtherUserIconData icon = HelperIcon("2001").transform.Find("MonsterIcon").GetComponent<OtherUserIconData>();
            var hold = icon.GetComponent<SortieHoldPressBtn>();
            icon.GetComponent<TapReaction>();
            PlayerLoop.RunFrame();
            // the details' base, cloned last when the details first show
            Transform root = Sortie.transform.Find("SortieDetails/Details");
            Func<Transform> Details = () => root.GetChild(root.childCount - 1);
            icon.OtherUserData.baseData.LeaderRarity = 9;
            hold.ReturnSortieDetailsBtnClickHp();
            Placeholders.RunUntil(() => Details().Find("AtkFont1").GetComponent<UILabel>().text != "", "the nine-star leader shown");
            Assert.True(Details().Find("StarIcon9").gameObject.activeSelf);
            // back to the helpers' list, and a leader with fewer stars held
            GameObject back = Placeholders.Add(Sortie.gameObject, "DetailsBackButton", typeof(Blank));
            Blank.Fill(back.AddComponent<TapReaction>());
            var click = back.AddComponent<SortieDetailsOnClick>();
            PlayerLoop.RunFrame();
            click.OnSortieDetailsClick();
            Placeholders.RunUntil(() => !root.gameObject.activeInHierarchy, "the helpers' list");
            icon.OtherUserData.baseData.LeaderRarity = 3;
            hold.ReturnSortieDetailsBtnClickHp();
            Placeholders.RunUntil(() => !Details().Find("StarIcon4").gameObject.activeSelf, "the three-star leader shown");
            Assert.False(Details().Find("StarIcon9").gameObject.activeSelf);
        }

        void CheckInfoQuestListener.IEventListener.onCheckInfoQuest(CheckInfoQuestResponse response) { }
        void CheckInfoQuestListener.IEventListener.onCheckInfoQuestFailed(int errorCode) { }
    }
}
