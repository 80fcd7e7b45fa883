using System;
using System.Linq;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The quests (QuestMenu scene) under the engine's stand-in, with the game server's stand-in on this machine.
    public class QuestMenuTests : IDisposable
    {
        /// <summary>
        /// Set by Contents when the QuestMenu scene loads and cleared before each load, so a wait
        /// on it only sees the latest load.
        /// </summary>
        QuestMenu _quests;

        public QuestMenuTests()
        {
            Placeholders.NewDevice();
            // Contents is handed every scene loaded and acts only on QuestMenu.
            Application.SceneContents = Contents;
            Placeholders.PastTheTutorial();
        }

        public void Dispose() { Application.SceneContents = null; }

        // The scene's objects that the scripts look for, as blank placeholders: the three screens (areas, stages,
        // event areas), each with its posters' list, buttons and rank animations.
        void Contents(GameObject scene)
        {
            if (scene.name != "QuestMenu") return;
            _quests = scene.GetComponent<QuestMenu>();
            Placeholders.Add(scene, "BundleLoader");
            Placeholders.Atlas(scene, Placeholders.NumberSprites);
            Blank.Fill(_quests);
            // the posters' moves when one is picked
            foreach (QuestPosterSort posters in _quests.m_posterSort)
            {
                GameObject poster = posters.pref_PosterData;
                // The tag ids name the tweens a picked poster plays; each poster in every posters'
                // list gets both.
                poster.AddComponent<TweenPosition>().tweenTagId = "SelectPosition";
                poster.AddComponent<TweenScale>().tweenTagId = "SelectScale";
            }
        }

        void LoadTheQuests()
        {
            // Cleared so the wait below ends only when the newly loaded scene's QuestMenu is
            // found, not one from an earlier load.
            _quests = null;
            Application.LoadLevel("QuestMenu");
            Placeholders.RunUntil(() => _quests != null, "the quests");
        }

        // The screen the quests show.
        QuestMenu.StateType Screen()
        {
            // m_nowState is non-public and read by reflection, so renaming it breaks this only at
            // run time.
            return (QuestMenu.StateType)typeof(QuestMenu).GetField("m_nowState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(_quests);
        }

        // The posters a screen of the quests shows, by name.
        string[] Posters(int screen)
        {
            // The children include the list itself and the posters' inner parts; only names
            // starting AreaData or StageData count as posters.
            return _quests.m_posterSort[screen].GetComponentsInChildren<Transform>().Select(t => t.name)
                .Where(name => name.StartsWith("AreaData") || name.StartsWith("StageData")).ToArray();
        }

        // The player's stages (of /check_info_quest's stage progress: stages 1 and 2 of the Grassland, stage 1 of the
        // Cave): an area poster for each area, a stage poster for each stage of the area picked; the stage in focus
        // picked goes to the sortie with its area and stage.
        [Fact]
        public void TheOpenedStagesAreListedFromTheTablesAndTheOnePickedGoesToTheSortie()
        {
            LoadTheQuests();
            Placeholders.RunUntil(() => Screen() == QuestMenu.StateType.NORMAL_AREA && Posters(0).Length == 2, "the areas");
            Assert.Equal(new[] { "AreaData1", "AreaData2" }, Posters(0));

            // (the player's touch counts once the screen is shown)
            Placeholders.RunUntil(() =>
            {
                // The click is repeated each step only while the area screen is on, so it stops
                // once the stages show.
                if (Screen() == QuestMenu.StateType.NORMAL_AREA) _quests.OnClickSelectArea(0);
                return Screen() == QuestMenu.StateType.STAGE && Posters(1).Length > 0;
            }, "the stages");
            Assert.Equal(new[] { "StageData1", "StageData2" }, Posters(1));

            // The pick is repeated each step until the sortie is asked for.
            Placeholders.RunUntil(() => { _quests.OnClickSelectStage(0); return Director.TransitionBase.NextScene == "SortieMenu"; }, "the sortie");
            // Index 0 picked gives area "1" and stage "2", the stage in focus.
            Assert.Equal("1", Director.GameData.MissionInfo.AreaId);
            Assert.Equal("2", Director.GameData.MissionInfo.StageId);
        }
    }
}
