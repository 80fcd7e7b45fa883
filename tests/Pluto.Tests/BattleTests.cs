using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pluto.Battle;
using Pluto.Engine;
using Pluto.Menu;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The battle (Battle scene) under the engine's stand-in, started by /start_mission from the game server's
    // stand-in on this machine. Its units, stage and effects are engine assets from asset bundles: the test gives the
    // bundles blank prefabs holding what the scripts look for (a unit's parts and sequences, the stage's wave, pop
    // points, ground and size, the curtain's animations).
    public class BattleTests : IDisposable
    {
        readonly GameObject _prefabs;
        SceneBattle _battle;
        DialogCommon _dialog;

        public BattleTests()
        {
            Placeholders.NewDevice();
            _prefabs = new GameObject("Bundles");
            // Inactive so the prefabs' scripts never run. Kept across scene loads so every scene's
            // bundles can hand them out.
            _prefabs.SetActive(false);
            Object.DontDestroyOnLoad(_prefabs);
            // Every scene loaded gets all three builders, and each adds only to the scenes it
            // names. This lets a test go from the home or the sortie on to the battle and its
            // result.
            Application.SceneContents = scene => { Contents(scene); SortieMenuTests.Contents(scene); HomeMenuTests.Contents(scene); };
            Application.BundleContents = Bundle;
            Placeholders.Connect();
        }

        public void Dispose()
        {
            // (What the battle kept for the next scene goes, as the result menu lets it go.)
            Director.RemoveLockedObjects();
            PlayerLoop.RunFrame();
            Application.SceneContents = null;
            Application.BundleContents = null;
            Object.DestroyImmediate(_prefabs);
        }

        // ---- the bundles' prefabs

        GameObject Prefab(string name, params Type[] components) { return Placeholders.Add(_prefabs, name, components); }

        GameObject Unit(string name) { return Placeholders.Unit(_prefabs, name); }

        // A ball: its attack (on touching an enemy) looks for enemies' bodies for 10 frames and gives each it meets a
        // hit that deals damage.
        GameObject Ball(string name)
        {
            GameObject go = Unit(name);
            // The Attack sequence in the unit's table. It must be a GameObject, or the cast
            // throws.
            GameObject attack = (GameObject)go.GetComponent<PLBtlUnit>().SeqList.GetTable()["Attack"];
            var intersect = Placeholders.Add<BoxCollider2D>(attack, "Intersect");
            intersect.isTrigger = true;
            // Set hands back the component, so both fields go on the same intersect step.
            Placeholders.Set(Placeholders.Set(intersect.gameObject.AddComponent<PLCmdIntersect>(), "_isTriggerEnemy", true), "_passiveSeq", "Hit");
            Placeholders.Add<PLCmdParam>(Placeholders.Sequence(_prefabs, go, "Hit", 20), "Param");
            return go;
        }

        // The stage: one wave with the player's place (P) and the first enemy's pop point (E01), on a ground, 20 wide;
        // the wave shown before and after the battle's (Wave00), with the helper's spot on the result screen (E06).
        GameObject Stage(string name)
        {
            GameObject stage = Prefab(name);
            // x from -10 to 10, y from -2 to 8.
            Placeholders.Set(stage.AddComponent<PLStageParam>(), "_waveSize", new Rect(-10f, -2f, 20f, 10f));
            Placeholders.Add(Placeholders.Add(stage, "Wave00"), "E06");
            GameObject wave = Placeholders.Add(stage, "Wave01");
            Placeholders.Add(wave, "P").transform.position = new Vector3(-4f, 0f, 0f);
            Placeholders.Add(wave, "E01").transform.position = new Vector3(4f, 0f, 0f);
            var ground = Placeholders.Add<BoxCollider2D>(stage, "Ground");
            ground.size = new Vector2(40f, 2f);
            // 2 high and centred at y = -1, so its top is at 0, where P and E01 stand.
            ground.transform.position = new Vector3(0f, -1f, 0f);
            return stage;
        }

        // An SSA animation of 20 frames, or those given (the curtain's end runs 40).
        GameObject Ssa(string name, int frames = 20) { return Placeholders.Ssa(_prefabs, name, frames); }

        Object[] Bundle(string name)
        {
            switch (name)
            {
                case "ui_curtain": return new Object[] { Ssa("sef_loading_start"), Ssa("sef_loading_end", 40) };
                case "stage_000_000_1": case "stage_000_001_1": case "stage_001_001_1": return new Object[] { Stage(name) };
                // Bundle names are lower case and the prefabs in them upper case: m0000_0_r0 holds
                // M0000_0_R0.
                case "m0000_0_r0": case "m0000_1_r0": return new Object[] { Ball(name.ToUpper()) };
                case "m9800_0_r0": return new Object[] { Unit(name.ToUpper()) };
                case "101": case "201": case "301": return new Object[] { Unit(name) };
            }
            // Any other bundle gives null.
            return null;
        }

        // ---- the scene's objects

        static GameObject[] Blanks(GameObject parent, string name, int count, params Type[] components)
        {
            // Named with the name plus an index (Prefab0 to Prefab4). Each gets Blank first, then
            // the components given.
            return Enumerable.Range(0, count).Select(i => Placeholders.Add(parent, name + i, new[] { typeof(Blank) }.Concat(components).ToArray())).ToArray();
        }

        // The scene's parts, one of each, given to every script that points at them; the lists that the scripts
        // index (the controller's prefabs and objects, the scene's prefabs, the combo's six digits); the game-over
        // spotlight among the assets; the gauge's pull turned into the shot's angle as it is; the party icons with
        // their moves; the dialog, hidden.
        void Contents(GameObject scene)
        {
            if (scene.name == "ResultMenu") ResultContents(scene);
            if (scene.name != "Battle") return;
            _battle = scene.GetComponent<SceneBattle>();
            // Looked for before one is made, so a later battle does not add a second.
            if (Object.FindObjectOfType<GemGoogleIABEvent>() == null) new GameObject("GemStore").AddComponent<GemGoogleIABEvent>(); // (kept across scenes)
            var assets = Placeholders.Add<AssetsController>(scene, "AssetsPool");
            Placeholders.Set(assets, "_ssaPrefabs", new List<GameObject> { Ssa("SEF_br_spotlight"), Ssa("sef_br_rankup") });
            var camera = Placeholders.Add(scene, "FieldCamera", typeof(Camera), typeof(BattleCamera)).GetComponent<BattleCamera>();
            var controller = Placeholders.Add<BattleController>(scene, "BattleController");
            GameObject scenePrefabs = Placeholders.Add(_prefabs, "ScenePrefabs");
            Placeholders.Set(controller, "_prefabs", Blanks(scenePrefabs, "Prefab", 5).ToList());
            Placeholders.Set(controller, "_objects", Blanks(scene, "Object", 7).ToList());
            var combo = Placeholders.Add<BattleComboUI>(scene, "ComboUI");
            Placeholders.Set(combo, "_comboNumber", Blanks(combo.gameObject, "Digit", 6, typeof(SimpleDigit)).Select(d => d.GetComponent<SimpleDigit>()).ToArray());
            var gauge = Placeholders.Add<BattlePowerGauge>(scene, "PowerGauge");
            Placeholders.Set(gauge, "_angleCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
            var parts = new Object[] { assets, camera, controller, combo, gauge };
            // The assets and the camera (the first two) are only handed out. The controller, combo
            // and gauge are filled with the parts.
            foreach (Object part in parts.Skip(2)) Blank.Fill((Component)part, parts);
            GameObject icons = Placeholders.Add(Placeholders.Add(scene, "LayoutCB", typeof(Blank)), "PartyIconRoot");
            for (int i = 0; i < 6; i++)
            {
                GameObject icon = Placeholders.Add(icons, "PartyIcon" + i, typeof(Blank));
                Blank.Fill(icon.AddComponent<BattlePartyIcon>(), parts);
                icon.AddComponent<TweenPosition>().tweenTagId = "NormalTween";
                // Each icon has one tween for each tag.
                icon.AddComponent<TweenPosition>().tweenTagId = "WavyTween";
            }
            // The LayoutCB, the icon root's parent.
            Placeholders.Set(_battle, "_goLayoutCB", icons.transform.parent.gameObject);
            Placeholders.Set(_battle, "_scenePrefabs", Blanks(scenePrefabs, "ScenePrefab", 7).ToList());
            _dialog = Placeholders.Add<DialogCommon>(scene, "Dialog");
            _dialog.gameObject.SetActive(false);
            Placeholders.Set(_battle, "_dialog", _dialog);
            Blank.Fill(_battle, parts);
            // Done after the battle is filled, since only then does _gemShop hold the object
            // hidden here.
            Field<Component>("_gemShop").gameObject.SetActive(false);
        }

        // The result menu's parts, each with its script (the menu hides them as it starts); a monster's experience gauge;
        // the gem shop and the dialog, hidden.
        SceneResultMenu _result;
        void ResultContents(GameObject scene)
        {
            _result = scene.GetComponent<SceneResultMenu>();
            scene.AddComponent<Blank>();
            Placeholders.Add(scene, "ResultMenuData", typeof(Blank), typeof(ResultMenuData));
            foreach (var part in new[] { ("GetExp", typeof(ResultMenuGetExp)), ("FriendRequest", typeof(ResultMenuFriendRequest)),
                ("ClearRewerd", typeof(ResultMenuClearRewerd)), ("PerfectReward", typeof(ResultMenuPerfectReward)),
                ("TreasureGain", typeof(ResultMenuTreasureGain)), ("ScoreRanking", typeof(ResultMenuScoreRanking)),
                ("GemShop", typeof(Pluto.Gatsha.GemShopCommon)) })
            {
                GameObject go = Placeholders.Add(scene, part.Item1, typeof(Blank));
                Blank.Fill((Component)go.AddComponent(part.Item2), _result);
            }
            // Hidden only after its script is filled.
            scene.transform.Find("GemShop").gameObject.SetActive(false);
            GameObject gauge = Prefab("Expgauge", typeof(UIPanel));
            Placeholders.Add(Placeholders.Add(gauge, "Expframe"), "AddExp", typeof(UILabel));
            // Goes under the Expframe made on the line above, found by name.
            Placeholders.Add(gauge.transform.Find("Expframe").gameObject, "Expbar");
            Placeholders.Set(scene.transform.Find("GetExp").GetComponent<ResultMenuGetExp>(), "expGaugePr", gauge);
            GameObject ranker = Prefab("RankingCharPanel", typeof(Blank), typeof(UIPanel));
            UISprite plate = Placeholders.Add(ranker, "RankingCharBase", typeof(Blank), typeof(UISprite)).GetComponent<UISprite>();
            // The plate's sprite name is set inside the list. The atlas holds it along with the
            // number sprites, the medal and the selection background.
            plate.atlas = Placeholders.Atlas(scene, Placeholders.NumberSprites.Concat(new[] { plate.spriteName = "plate", "icon_medal_1", "icon_bg_select" }));
            UISprite medal = Placeholders.Add(Placeholders.Add(plate.gameObject, "CharIcon", typeof(Blank)), "Medal", typeof(Blank), typeof(UISprite)).GetComponent<UISprite>();
            medal.atlas = plate.atlas;
            medal.spriteName = "icon_bg_select";
            Placeholders.Set(scene.transform.Find("ScoreRanking").GetComponent<ResultMenuScoreRanking>(), "rankingCharPanelPr", ranker);
            _dialog = Placeholders.Add<DialogCommon>(scene, "Dialog");
            _dialog.gameObject.AddComponent<Blank>();
            _dialog.gameObject.SetActive(false);
            Placeholders.Set(_result, "_dialog", _dialog);
            GameObject rankUp = Placeholders.Add(scene, "RankUpDialog", typeof(Blank), typeof(DialogCommon), typeof(ResultMenuRankDialog));
            // Hidden before its script is filled.
            rankUp.SetActive(false);
            Blank.Fill(rankUp.GetComponent<ResultMenuRankDialog>());
            Placeholders.Set(_result, "_rankUpDialog", rankUp);
            Blank.Fill(_result);
        }

        // ---- driving the battle

        T Field<T>(string name) where T : class
        {
            // GetField with DeclaredOnly sees one class at a time, and a base class's private
            // fields are not found through a derived type. So the search walks up from
            // SceneBattle, and an absent name throws rather than giving null.
            for (Type t = typeof(SceneBattle); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                // A field of another type also gives null.
                if (f != null) return f.GetValue(_battle) as T;
            }
            throw new MissingFieldException(name);
        }

        BattleController Controller { get { return Field<BattleController>("_controller"); } }

        // The battle's state now (its state stack's top).
        string State
        {
            get
            {
                var stack = Field<StateStack>("_stateStack");
                var top = (StateStack.Value)typeof(StateStack).GetField("_top", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stack);
                // The name of the method on top, as the tests name the states (StateIdle_,
                // StatePause_).
                return top.Proc.Method.Name;
            }
        }

        /// <summary>
        /// _battle stays null until the Battle scene's contents are built.
        /// </summary>
        void RunUntilState(string state) { Placeholders.RunUntil(() => _battle != null && State == state, state); }

        // The navi's pages read through as the player taps them, until the battle's state is the one asked for.
        void ReadTheNaviUntil(string state)
        {
            Placeholders.RunUntil(() =>
            {
                if (_battle == null) return false;
                var navi = Field<NaviDialog>("_naviDialog");
                // A page is answered only when it yields to the player. Other states are left to
                // run.
                if (State == "StateNaviPage_" && navi.Result == NaviDialog.Results.Yield) navi.OnDecide();
                return State == state;
            }, state);
        }


        // The tutorial's battle, as the home starts it for a new player: the home's guide read through, its mission
        // (stage 0-1, no helper) started and the Battle scene loaded.
        void StartTheTutorialBattle()
        {
            Application.LoadLevel("HomeMenu");
            // The navi is a field of ScenePlutoBase, so it is read through that type on the
            // HomeMenu.
            FieldInfo navi = typeof(ScenePlutoBase).GetField("_naviDialog", BindingFlags.Instance | BindingFlags.NonPublic);
            Placeholders.RunUntil(() =>
            {
                HomeMenu home = Object.FindObjectOfType<HomeMenu>();
                var dialog = home == null ? null : (NaviDialog)navi.GetValue(home);
                if (dialog != null && dialog.Result == NaviDialog.Results.Yield) dialog.OnDecide();
                return _battle != null;
            }, "the tutorial's battle");
        }

        // A mission started from the sortie's start button (stage 1-1, the first party, a helper), as a player past
        // the tutorial starts it; the Battle scene asked for.
        void StartTheBattle()
        {
            // Past the tutorial, so the sortie is not the tutorial's.
            Placeholders.Tutorial(gv.TutorialStep.End);
            SortieMenuTests.LoadTheSortieFor("1", "1");
            SortieMenuTests.StartWith("2001");
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "Battle", "the battle");
        }

        // The player's shot: a touch on the power gauge, pulled back down and to the left, let go; then the ball
        // thrown, once it flies (a second later).
        PLBtlUnit Shoot()
        {
            BattleController c = Controller;
            Transform locator = Field<BattlePowerGauge>("_powerGauge").Locator.transform;
            // The touch starts at the gauge's locator, moved by the controller's pull start.
            Input.Touches.Add(new Touch { phase = TouchPhase.Began, position = c.FieldToScreenPoint(locator.position + c.PullStartP) });
            PlayerLoop.RunFrames(2);
            // 300 pixels left of and 300 below the locator on the screen, with the same delta.
            Vector2 pulled = (Vector2)c.FieldToScreenPoint(locator.position) - new Vector2(300f, 300f);
            Input.Touches[0] = new Touch { phase = TouchPhase.Moved, position = pulled, deltaPosition = new Vector2(-300f, -300f) };
            // Held there 8 frames before the touch ends.
            PlayerLoop.RunFrames(8);
            Input.Touches[0] = new Touch { phase = TouchPhase.Ended, position = pulled };
            PlayerLoop.RunFrame();
            Input.Touches.Clear();
            Placeholders.RunUntil(() => Field<PLBtlUnit>("_ball") != null, "the ball");
            var stack = Field<StateStack>("_stateStack");
            // The ball counts as flying once the throw reaches its phase 1 or the state has moved
            // on.
            Placeholders.RunUntil(() => State != "StateThrow_" || stack.Phase >= 1, "the ball flying");
            return Field<PLBtlUnit>("_ball");
        }

        void RunUntilPhase(string state, int phase)
        {
            var stack = Field<StateStack>("_stateStack");
            Placeholders.RunUntil(() => State == state && stack.Phase >= phase, state + " " + phase);
        }

        // The ball set against the enemy's side away from the party, as if it flew there: the engine reports the
        // touch.
        void HitWith(PLBtlUnit ball, PLBtlUnit enemy)
        {
            bool partyLeft = Controller.PartyUnits.Any(p => p.Exists && p.transform.position.x < enemy.transform.position.x);
            // Placed 0.9 past the enemy's centre on the far side and 0.2 up. Then 10 frames pass
            // for the touch to be reported and dealt with.
            ball.transform.position = enemy.transform.position + new Vector3(partyLeft ? 0.9f : -0.9f, 0.2f, 0f);
            PlayerLoop.RunFrames(10);
        }

        // A button of the battle's UI (on the UI layer, with its box) pressed by a touch on it.
        void Press(string field, BattleButton.Ids id)
        {
            var button = Field<BattleButton>(field);
            // The button is given its id, the UI layer and a box, for the touch to find it.
            Placeholders.Set(button, "_id", id);
            button.gameObject.layer = GameHelper.UILayer;
            if (button.GetComponent<BoxCollider2D>() == null) button.gameObject.AddComponent<BoxCollider2D>();
            // Pressed for 2 frames, then 2 frames with no touch.
            Input.Touches.Add(new Touch { phase = TouchPhase.Began, position = Controller.StateToScreenPoint(button.transform.position) });
            PlayerLoop.RunFrames(2);
            Input.Touches.Clear();
            PlayerLoop.RunFrames(2);
        }

        void AnswerTheDialog(string id)
        {
            Placeholders.RunUntil(() => _dialog.gameObject.activeSelf && _dialog.Id == id, "the dialog " + id);
            PlayerLoop.RunFrame();
            _dialog.OnYes();
        }

        // The mission's answer makes the battle: its wave's enemy (the Goblin, 300 HP) at the stage's pop point, the
        // party (the Slime and the helper) with their HP and attack, the stage's turns; then it waits for the
        // player's shot.
        [Fact]
        public void TheBattleIsBuiltFromTheMissionsAnswerAndWaitsForTheShot()
        {
            StartTheBattle();
            RunUntilState("StateIdle_");

            BattleController c = Controller;
            Assert.Equal(1, c.WaveCount);
            PLBtlUnit enemy = Assert.Single(c.EnemyUnits);
            Assert.Equal("Goblin", enemy.MonsterData.Name);
            Assert.Equal(300, enemy.Hp);
            Assert.Equal(new Vector3(4f, 0f, 0f), enemy.transform.position);
            // Id, HP and attack: the Slime first, the helper second.
            Assert.Equal(new[] { "1001:500:200", "2001:800:300" }, c.PartyUnits.Select(u => u.MonsterData.Id + ":" + u.Hp + ":" + u.Offence));
            Assert.True(c.PartyUnits[1].IsAssistant);
            // The stage's turns, before any shot.
            Assert.Equal(20, c.Turn);
        }

        // A shot that touches the enemy deals the thrower's attack less the enemy's defence (200 - 20), counts a
        // combo, and ends the turn.
        [Fact]
        public void AHitDealsTheAttackLessTheDefenceAndEndsTheTurn()
        {
            StartTheBattle();
            RunUntilState("StateIdle_");
            PLBtlUnit enemy = Controller.EnemyUnits[0];

            HitWith(Shoot(), enemy);
            // 300 - (200 - 20) = 120.
            Assert.Equal(120, enemy.Hp);
            Assert.Equal(1, Controller.ComboMax);
            RunUntilState("StateIdle_");
            // One turn spent: 20 down to 19.
            Assert.Equal(19, Controller.Turn);
        }

        // The enemy defeated by the helper's shot (300 - 20 > 120 left) clears the only wave: the battle's report for
        // /end_mission holds the stage, the turns and the enemy killed, and the result screen is asked for.
        [Fact]
        public void TheClearedBattleReportsItsResultAndAsksForTheResultScreen()
        {
            PLBtlUnit enemy = ClearTheBattle();
            Assert.Equal(0, enemy.Hp);
            BattleReport report = Director.GameData.MissionReport;
            Assert.Equal("1", report.StageInfo.AreaId);
            Assert.Equal("1", report.StageInfo.StageId);
            // Two shots, two turns.
            Assert.Equal(2, report.StageInfo.Turn);
            EndBattleRequest.KillEnemy killed = Assert.Single(report.Enemies);
            Assert.Equal(gv.KillEnemy.Kill, killed.Kill);
            // All of its 300 HP. The second hit (300 - 20 = 280) is more than the 120 left.
            Assert.Equal(300, killed.Damage);
        }

        // The enemy hit by both of the party: the wave cleared, the result screen asked for.
        PLBtlUnit ClearTheBattle()
        {
            StartTheBattle();
            RunUntilState("StateIdle_");
            PLBtlUnit enemy = Controller.EnemyUnits[0];
            HitWith(Shoot(), enemy);
            RunUntilState("StateIdle_");
            HitWith(Shoot(), enemy);
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "ResultMenu", "the result screen");
            return enemy;
        }

        // A raid battle, the sortie's start button pressed for the friend's boss that the raid menu challenged, on a
        // stage of one turn: the boss hit once (the Slime's attack less the boss's defence), the turn over ends the
        // raid, and the result menu sends /end_raid with the boss and the damage dealt.
        [Fact]
        public void TheRaidBattlesEndIsSentWithTheBossAndTheDamageDealt()
        {
            Placeholders.Tutorial(gv.TutorialStep.End);
            Application.LoadLevel("RaidMenu");
            PlayerLoop.RunFrame();
            // Set after the raid menu has run a frame, before the sortie reads it.
            Director.GameData.GetRaidWork().RaidID = "2"; // the boss challenged on the raid menu
            Application.LoadLevel("SortieMenu");
            Placeholders.RunUntil(() => SortieMenuTests.Sortie != null && SortieMenuTests.HelperIcon("2001") != null, "the sortie's helpers");
            SortieMenuTests.StartWith("2001");
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "Battle", "the boss's battle");
            // Cut once the battle is asked for, before it reaches its idle state.
            Director.GameData.MissionMaster.StageData.TurnNum = 1;
            RunUntilState("StateIdle_");
            HitWith(Shoot(), Controller.EnemyUnits[0]);
            Placeholders.RunUntil(() => Server.Received("end_raid") != null, "the raid's end sent");
            Assert.Equal("2", (string)Server.Received("end_raid")["boss_id"]);
            // The Slime's 200 less the boss's defence of 20.
            Assert.Equal(180L, (long)Server.Received("end_raid")["damage"]);
        }

        // Paused, the player retires: asked to confirm, then sent back to the quests.
        [Fact]
        public void ARetireConfirmedLeavesForTheQuests()
        {
            StartTheBattle();
            RunUntilState("StateIdle_");
            Press("_pauseButton", BattleButton.Ids.Pause);
            RunUntilPhase("StatePause_", 10);
            Assert.True((bool)Field<object>("_isPaused"));
            Press("_retireButton", BattleButton.Ids.Retire);
            AnswerTheDialog("BattleContinueGiveUp");
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "QuestMenu", "the quests");
        }

        // A battle on a stage of one turn (the mission's answer with its turns cut), its one shot missed: the ball
        // lands, the turn ends, and the turns are over.
        void LoseTheTurns()
        {
            StartTheBattle();
            Director.GameData.MissionMaster.StageData.TurnNum = 1;
            RunUntilState("StateIdle_");
            Shoot();
        }

        // The turns over, the battle offers to continue; the player (no continue drink, ten gems) pays a gem:
        // /continue_mission takes it, the party is back and the stage's turns start again.
        [Fact]
        public void ContinuingAfterTheTurnsRunOutSpendsAGemAndGivesTheTurnsBack()
        {
            LoseTheTurns();
            AnswerTheDialog("BattleContinue");
            AnswerTheDialog("BattleContinueItemCon");
            RunUntilState("StateIdle_");

            Assert.NotNull(Server.Received("continue_mission"));
            // Ten gems less the one paid.
            Assert.Equal(9, gv.Instance.My.Gem);
            Assert.Equal(1, Controller.ContinueCount);
            // The stage's one turn again.
            Assert.Equal(1, Controller.Turn);
        }

        // A continue the server refuses (the session lost) reaches the battle's connection error, and the battle
        // does not go on.
        [Fact]
        public void ARefusedContinueReachesTheConnectionError()
        {
            LoseTheTurns();
            AnswerTheDialog("BattleContinue");
            Placeholders.RunUntil(() => _dialog.gameObject.activeSelf && _dialog.Id == "BattleContinueItemCon", "the continue's confirmation");
            // The restarted server no longer holds the session, so the continue is refused.
            Server.Stop();
            Server.Start();
            PlayerLoop.RunFrame();
            _dialog.OnYes();
            RunUntilState("StateConnectionError");
            Assert.Equal(ErrorCode.Error_Session_Time_Out, _battle.ServerError);
            Assert.Equal(0, Controller.ContinueCount);
        }

        // The tutorial's battle guides the first shot: the navi's pages, a shot along the guide, the tap on the
        // ball's landing; then its next step is sent to the server (/tutorial, the tap step).
        [Fact]
        public void TheTutorialBattleGuidesTheShotAndSendsItsNextStep()
        {
            StartTheTutorialBattle();
            ReadTheNaviUntil("StateTutorial01_");
            HitWith(Shoot(), Controller.EnemyUnits[0]);
            RunUntilPhase("StateTutorial03_", 2);
            Press("_tapButton", BattleButton.Ids.TapShot);
            ReadTheNaviUntil("StateTutorial10_");
            Placeholders.RunUntil(() => Server.Received("tutorial")?["tutorial_step"]?.ToString() == "2", "the tap step sent");
            // The step stored matches the one sent: MissionTap.
            Assert.Equal((long)gv.TutorialStep.MissionTap, Director.GameData.TutorialProgress);
        }

        // The result menu after the cleared battle sends the battle's report (/end_mission) and stores the answer (the
        // player's rank and experience up, the coins); the helper's invitation declined, the clear reward shows the
        // experience and coins won and the rank reached, the rank-up dialog the new rank; past the score ranking (the
        // player among the stage's rankers) the menu goes home, as the player has not yet seen a bingo achieved.
        [Fact]
        public void TheResultMenuSendsTheReportThenStoresAndShowsTheAnswer()
        {
            long coin = gv.Instance.My.Coin;
            ClearTheBattle();
            Placeholders.RunUntil(() => Server.Received("end_mission") != null, "the report sent");
            Assert.Equal("1", Server.Received("end_mission")["result"]["area_id"].ToString());
            Placeholders.RunUntil(() => Director.GameData.MissionResult != null, "the answer");
            Assert.Equal(2L, gv.Instance.My.Level);
            Assert.Equal(100L, gv.Instance.My.Experience);
            // 100 coins more than before the battle.
            Assert.Equal(coin + 100, gv.Instance.My.Coin);

            var invite = _result.transform.Find("FriendRequest").GetComponent<ResultMenuFriendRequest>();
            // Declined every frame until the invitation takes it and ends.
            Placeholders.RunUntil(() => { invite.friendInviteNo(); return invite.isEnd; }, "the helper's invitation declined");
            Transform reward = _result.transform.Find("ClearRewerd/MainWindow/RewerdArea");
            Placeholders.RunUntil(() => reward.Find("RankBase/RankNum").GetComponent<UILabel>().text == "2", "the rank reached shown");
            Assert.Equal("+100", reward.Find("RewerdExpNum").GetComponent<UILabel>().text);
            Assert.Equal("+10", reward.Find("GetCoin/GetCoinNum").GetComponent<UILabel>().text);
            DialogCommon rankUp = _result._rankUpDialog.GetComponent<DialogCommon>();
            Placeholders.RunUntil(() => rankUp.gameObject.activeSelf, "the rank-up dialog");
            Assert.Equal("2", rankUp.transform.Find("RankWords/newParam").GetComponent<UILabel>().text);
            CloseTheRankUpAndTheRanking();
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "HomeMenu", "home, the bingo's achievement not yet shown");
        }

        // The rank-up dialog answered, then the clear reward and the score ranking closed by their OKs, as the player does.
        void CloseTheRankUpAndTheRanking()
        {
            DialogCommon rankUp = _result._rankUpDialog.GetComponent<DialogCommon>();
            Placeholders.RunUntil(() => rankUp.gameObject.activeSelf, "the rank-up dialog");
            PlayerLoop.RunFrame();
            rankUp.OnYes();
            var clear = _result.transform.Find("ClearRewerd").GetComponent<ResultMenuClearRewerd>();
            Transform clearOk = clear.transform.Find("MainWindow/DropArea/OKButton");
            Placeholders.RunUntil(() => clearOk.gameObject.activeSelf, "the clear reward's OK");
            // 120 frames with the OK shown, and the clear reward still waits for it.
            PlayerLoop.RunFrames(120);
            Assert.False(clear.isEnd);
            // Pressed every frame until it closes.
            Placeholders.RunUntil(() => { clear.okButtonPush(); return clear.isEnd; }, "the clear reward closed");
            var ranking = _result.transform.Find("ScoreRanking").GetComponent<ResultMenuScoreRanking>();
            Transform ok = ranking.transform.Find("MainWindow/ScoreArea/OKButton");
            Placeholders.RunUntil(() => ok.gameObject.activeSelf, "the score ranking's OK");
            Placeholders.RunUntil(() => { ranking.okButtonPush(); return ranking.isEnd; }, "the score ranking closed");
        }

        // A player who has seen a bingo achieved (its guide's flag): past the result menu, back to the quests.
        [Fact]
        public void TheResultMenuGoesBackToTheQuestsOnceABingoAchievementWasSeen()
        {
            // The bingo achievement's step, so the player has seen one.
            Placeholders.Tutorial(gv.TutorialStep.BingoAchieve);
            ClearTheBattle();
            Placeholders.RunUntil(() => _result != null, "the result menu");
            var invite = _result.transform.Find("FriendRequest").GetComponent<ResultMenuFriendRequest>();
            Placeholders.RunUntil(() => { invite.friendInviteNo(); return invite.isEnd; }, "the helper's invitation declined");
            CloseTheRankUpAndTheRanking();
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "QuestMenu", "back to the quests");
        }

        // The helper of the battle, not a friend yet, invited on the result menu: /request_friend asks for them, and
        // the request is confirmed.
        [Fact]
        public void TheHelperInvitedOnTheResultMenuIsSentAFriendRequest()
        {
            ClearTheBattle();
            Placeholders.RunUntil(() => _result != null, "the result menu");
            var invite = _result.transform.Find("FriendRequest").GetComponent<ResultMenuFriendRequest>();
            Placeholders.RunUntil(() => { invite.friendInviteYes(); return Server.Received("request_friend") != null; }, "the request sent");
            // The helper's id.
            Assert.Equal(2001L, (long)Server.Received("request_friend")["user_id"]);
            Placeholders.RunUntil(() => _dialog.gameObject.activeSelf && _dialog.Id == "FriendSendRequest", "the request confirmed");
        }
    }
}
