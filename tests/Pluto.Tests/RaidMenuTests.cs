using System;
using System.Collections.Generic;
using System.Linq;
using Pluto.Network;
using Pluto.Raid;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The raid menu (Pluto.Raid.SceneRaidMenu, the RaidMenu scene) under the engine's stand-in, with the game server's
    // stand-in on this machine: its bosses (the one to summon, the player's, a friend's) in the raid tables.
    public class RaidMenuTests : IDisposable, SummonRaidListener.IEventListener
    {
        SceneRaidMenu _raid;
        RaidMenuData _data;
        GameObject _prefabs;

        // A player past the tutorial who has seen the raid menu's guides (its top and the bravo).
        public RaidMenuTests()
        {
            Placeholders.NewDevice();
            // Inactive, so the cell prefabs under it run no scripts; only the copies made in the
            // list do.
            _prefabs = new GameObject("RaidPrefabs");
            _prefabs.SetActive(false);
            // Kept across LoadLevel, so it has to be destroyed in Dispose.
            Object.DontDestroyOnLoad(_prefabs);
            // The sortie's objects are added too, since a challenge goes on to the SortieMenu
            // scene.
            Application.SceneContents = scene => { Contents(scene); SortieMenuTests.Contents(scene); };
            Application.BundleContents = Bundle;
            Placeholders.PastTheTutorial();
            // Marks both guides as seen, as for a player who has already passed them.
            foreach (gv.TutorialStep step in new[] { gv.TutorialStep.RaidTop, gv.TutorialStep.RaidBravo })
            {
                Placeholders.Tutorial(step);
            }
        }

        public void Dispose()
        {
            Application.SceneContents = null;
            Application.BundleContents = null;
            // Immediate, since the holder outlives scene loads and would otherwise stay into the
            // next test.
            Object.DestroyImmediate(_prefabs);
        }

        GameObject Prefab(string name, params Type[] components) { return Placeholders.Add(_prefabs, name, components); }

        // The raid bundle's effects: SSA animations of 20 frames.
        Object[] Bundle(string name)
        {
            // Only raid_event001 is served; any other bundle gets null.
            if (name != "raid_event001") return null;
            return new[] { "SEF_rs_normal", "SEF_rs_awake", "SEF_rs_battleawake" }.Select(ssa => (Object)Placeholders.Ssa(_prefabs, ssa)).ToArray();
        }

        // A button as the scene holds it: its script and the tap's tween.
        static T Button<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = Placeholders.Add(parent, name, typeof(Blank));
            Blank.Fill(go.AddComponent<TapReaction>());
            return go.AddComponent<T>();
        }

        // The scene's objects that the scripts look for, as blank placeholders: the menu's parts (the content and home
        // button with their animations), the header's bingo card, the web view, the skip cover, the shared data, the
        // raid bundle's loader, the raid list with its cells, the dialogs (hidden) and the summon's show.
        void Contents(GameObject scene)
        {
            if (scene.name != "RaidMenu") return;
            _raid = scene.GetComponent<SceneRaidMenu>();
            GameObject root = Placeholders.Add(scene, "RaidMenuRoot", typeof(Blank));
            foreach (string part in new[] { "MainContent", "MainHomeBtn", "MainBackBtn", "BravoContent", "InfoContent", "PosterContent" })
            {
                var animation = Placeholders.Add<RaidAnimationController>(root, part);
                // Only MainContent and MainHomeBtn get an Animator and the 0.5 s delays;
                // MainBackBtn and the other parts stay bare.
                if (!part.StartsWith("Main") || part == "MainBackBtn") continue;
                animation.gameObject.AddComponent<Animator>();
                animation._startDelayTime = animation._endDelayTime = 0.5f;
            }
            Placeholders.Add<BingoCardCommon>(Placeholders.Add(Placeholders.Add(Placeholders.Add(scene, "MainHeader"), "HeaderArea"), "BingoBtn"), "BingoCard");
            Placeholders.Add(Placeholders.Add(scene, "WebView"), "WebViewWindow", typeof(Pluto.Webview.WindowAnimation));
            Placeholders.Add(scene, "SkipCover");
            _data = Blank.Fill(Placeholders.Add<RaidMenuData>(scene, "RaidMenuData"), _raid);
            Placeholders.Add(scene, "BundleData", typeof(RaidMenuBundleLoad));
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            GameObject list = Placeholders.Add(scene, "RaidList", typeof(UIScrollView));
            Placeholders.Add(list, "RaidGrid", typeof(UIGrid));
            var generate = list.AddComponent<GenerateRaidList>();
            // The player's own boss gets a summon cell; every other boss gets a RaidCell with its
            // gauge bar.
            generate.PlayerObj = Prefab("SummonCell", typeof(Blank), typeof(RaidMenuRaidSummonsBtn));
            generate.OtherObj = Prefab("RaidCell", typeof(Blank), typeof(RaidMenuRaidListBtn));
            Placeholders.Add(generate.OtherObj, "GaugeBar", typeof(UISprite));
            Placeholders.Atlas(scene, Placeholders.NumberSprites);
            GameObject summons = Placeholders.Add(scene, "WarningRaidMenuSummons", typeof(Blank));
            Button<RaidMenuSummonsBtnClick>(summons, "SummonButton");
            GameObject challenge = Placeholders.Add(scene, "WarningRaidMenuFirstChallenge", typeof(Blank));
            Button<RaidMenuFirstChallengeBtnClick>(challenge, "ChallengeButton");
            GameObject relief = Placeholders.Add(scene, "WarningRaidMenuRelief", typeof(Blank));
            Button<ReliefBtnClick>(relief, "AgreeButton");
            var others = new[] { "WarningNoTicket", "WarningSendRequestRescue", "WarningRaidMenuChallenge", "WarningBravo" }.Select(d => Placeholders.Add(scene, d, typeof(Blank)));
            // others is a lazy Select, so its placeholders are added when enumerated here;
            // enumerating it again would add more.
            foreach (GameObject dialog in others.Concat(new[] { summons, challenge, relief }).ToList()) dialog.SetActive(false);
            var show = Placeholders.Add<GenerateNormalSSA>(scene, "GenerateNormalSSA");
            // SSABase starts hidden.
            Placeholders.Set(show, "_ssaBase", Placeholders.Add(show.gameObject, "SSABase", typeof(RaidNormalSSA))).transform.Find("SSABase").gameObject.SetActive(false);
            // Filled last, after every placeholder above is added.
            Blank.Fill(_raid, _data);
        }

        // The raid menu opened, its bosses read.
        void OpenTheRaidMenu()
        {
            Application.LoadLevel("RaidMenu");
            // Waits for the bosses read and the root shown, not just the scene loaded.
            Placeholders.RunUntil(() => _raid != null && _data.RaidInfoLoaded && _raid.transform.Find("RaidMenuRoot").gameObject.activeSelf, "the raid menu");
        }

        GameObject Dialog(string name) { return _raid.transform.Find(name).gameObject; }

        // The bosses of the raid tables, in the menu's order: the player's own (not summoned yet) first, then the
        // friend's (joined to help); the list shows a summon button in the own boss's place and a cell for the friend's.
        [Fact]
        public void TheRaidListIsReadFromTheTables()
        {
            OpenTheRaidMenu();
            Assert.NotNull(Server.Received("check_info_raid"));
            // The own boss first, the friend's second, as the menu orders them.
            Assert.Equal(new[] { "1", "2" }, _data.RaidInfo.Select(r => r.Id).ToArray());
            // The cells are built after the data is read, so the list is waited for.
            Placeholders.RunUntil(() => Object.FindObjectOfType<RaidMenuRaidListBtn>() != null, "the friend's boss listed");
            // SummonBtn1 is the friend's cell at index 1; SummonBtn0 is the summon button in the
            // own boss's place.
            Transform cell = GameObject.Find("SummonBtn1").transform;
            Assert.Equal("Friend", cell.Find("SummonPlayerFont").GetComponent<UILabel>().text);
            Assert.Equal("2", cell.GetComponent<RaidMenuRaidListBtn>().raidID);
            Assert.NotNull(GameObject.Find("SummonBtn0").GetComponent<RaidMenuRaidSummonsBtn>());
        }

        // The summon button shows the boss to summon; its dialog, with a ticket, sends /summon_raid; the summon's show
        // played, the first challenge's dialog comes, and its challenge (normal attack, not full power) takes the
        // summoned boss to the sortie, which sends /start_raid with the boss, the attack and the helper, and asks for
        // the Battle scene.
        [Fact]
        public void ASummonedBossIsChallengedOnTheSortie()
        {
            OpenTheRaidMenu();
            Placeholders.RunUntil(() => Object.FindObjectOfType<RaidMenuRaidSummonsBtn>() != null, "the summon button");
            GameObject.Find("SummonBtn0").GetComponent<RaidMenuRaidSummonsBtn>().ChallengeBtnClick();
            Placeholders.RunUntil(() => Dialog("WarningRaidMenuSummons").activeSelf, "the summon's dialog");
            // One frame after the dialog shows, so the tap counts.
            PlayerLoop.RunFrame();
            Dialog("WarningRaidMenuSummons").GetComponentInChildren<RaidMenuSummonsBtnClick>().BtnClickAnim();
            Placeholders.RunUntil(() => Server.Received("summon_raid") != null, "the summon sent");
            Placeholders.RunUntil(() => Dialog("WarningRaidMenuFirstChallenge").activeSelf, "the first challenge's dialog");
            // Read now, to match the boss_id that /start_raid sends later.
            string summoned = _data.SummonRaidResponse.SummonRaid.Id;

            PlayerLoop.RunFrame();
            Dialog("WarningRaidMenuFirstChallenge").GetComponentInChildren<RaidMenuFirstChallengeBtnClick>().FirstBtnClickAnim();
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "SortieMenu", "the sortie");
            Assert.True(Director.GameData.GetRaidWork().IsFirstRaid);
            Placeholders.RunUntil(() => SortieMenuTests.Sortie != null && SortieMenuTests.HelperIcon("2001") != null, "the sortie's helpers");
            SortieMenuTests.StartWith("2001");
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "Battle", "the boss's battle");
            var sent = Server.Received("start_raid");
            Assert.Equal(summoned, (string)sent["boss_id"]);
            Assert.Equal((long)gv.RaidAttackType.Normal, (long)sent["attack_type"]);
            Assert.Equal("2001", (string)sent["friend_id"]);
            // A raid's sortie sends /start_raid and never /start_mission.
            Assert.Null(Server.Received("start_mission"));
        }

        // The player's tickets spent (three summons): the summon's dialog warns and sends nothing.
        [Fact]
        public void ASummonWithoutTicketsIsWarnedAndSendsNothing()
        {
            // Three summons sent straight through RequestHelper spend the tickets before the menu
            // opens; each waits for its answer.
            for (int i = 0; i < 3; i++)
            {
                _summoned = false;
                RequestHelper.summonRaid(this);
                Placeholders.RunUntil(() => _summoned, "a ticket spent");
            }
            OpenTheRaidMenu();
            GameObject dialog = Dialog("WarningRaidMenuSummons");
            // Opened directly; the summon button is not needed to show the dialog.
            dialog.SetActive(true);
            PlayerLoop.RunFrame();
            dialog.GetComponentInChildren<RaidMenuSummonsBtnClick>().BtnClickAnim();
            Placeholders.RunUntil(() => Dialog("WarningNoTicket").activeSelf, "the no-ticket warning");
            // Any request in flight arrives first, so a summon sent would show in the response
            // checked below.
            Placeholders.LetSentRequestsArrive();
            Assert.Null(_data.SummonRaidResponse);
            // Running out of tickets is a warning, not a server error.
            Assert.False(_raid.HasServerError());
        }

        // A rescue asked for: the rescuers (/get_rescuer) listed in the rescue dialog, its agreement sends them with
        // /request_rescue, and the request is confirmed.
        [Fact]
        public void ARescueRequestIsSentToTheRescuersListed()
        {
            OpenTheRaidMenu();
            // Called directly to ask for the rescuers.
            _data.OnServerRescueListConnector_();
            Placeholders.RunUntil(() => Dialog("WarningRaidMenuRelief").activeSelf, "the rescuers' dialog");
            Assert.Equal(new[] { "2001" }, _data.RescueList.Select(u => u.UserId).ToArray());
            PlayerLoop.RunFrame();
            Dialog("WarningRaidMenuRelief").GetComponentInChildren<ReliefBtnClick>().AgreeBtnClick();
            Placeholders.RunUntil(() => Dialog("WarningSendRequestRescue").activeSelf, "the request confirmed");
            Assert.Contains("2001", Server.Received("request_rescue").ToJsonString());
        }

        // A bravo (cheering the player's rescuers) while check_info_raid allows one: its button sends /push_bravo, the
        // thanks are shown and the button is disabled.
        [Fact]
        public void ABravoIsPushedOnceAllowed()
        {
            OpenTheRaidMenu();
            // The bravo button is added after the menu opens; Contents holds none.
            var bravo = Button<RaidMenuBravoBtn>(_raid.gameObject, "BravoButton");
            UIButton button = bravo.gameObject.AddComponent<UIButton>();
            PlayerLoop.RunFrame();
            Assert.True(button.isEnabled);
            // The tap's animation, then the bravo itself.
            bravo.BravoAnim();
            bravo.Bravo();
            Placeholders.RunUntil(() => Dialog("WarningBravo").activeSelf, "the bravo's thanks");
            Assert.NotNull(Server.Received("push_bravo"));
            // One frame for the button's disabling to take effect.
            PlayerLoop.RunFrame();
            Assert.False(button.isEnabled);
        }

        bool _summoned;
        /// <summary>
        /// A failure also sets the flag, so a refused summon ends the wait instead of hanging it.
        /// </summary>
        void SummonRaidListener.IEventListener.onSummonRaid(SummonRaidResponse response) { _summoned = true; }
        void SummonRaidListener.IEventListener.onSummonRaidFailed(int errorCode) { _summoned = true; }
    }
}
