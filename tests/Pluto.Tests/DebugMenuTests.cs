using System;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The debug menu (SceneDebugMenu, the DebugMenu scene) under the engine's stand-in, with the game server's stand-in
    // on this machine.
    public class DebugMenuTests : IDisposable
    {
        SceneDebugMenu _debug;

        public DebugMenuTests()
        {
            Placeholders.NewDevice();
            // This callback runs for every scene loaded while the test lives.
            Application.SceneContents = Contents;
        }

        /// <summary>
        /// It is cleared so that later test classes load their scenes without these placeholders.
        /// </summary>
        public void Dispose() { Application.SceneContents = null; }

        // The scene's objects that the scripts look for, as blank placeholders: its labels and button, and the
        // location's loader under its root, off until its button.
        void Contents(GameObject scene)
        {
            if (scene.name != "DebugMenu") return;
            _debug = Blank.Fill(scene.GetComponent<SceneDebugMenu>());
            Placeholders.Add(scene.transform.Find("_uiRoot").gameObject, "GPSLoader", typeof(GPSLoader)).SetActive(false);
        }

        // The tutorial's step set from the debug menu: after it connects (a new player made), /tutorial sends the step
        // and the player's progress is the step's.
        [Fact]
        public void TheTutorialStepIsSetFromTheDebugMenu()
        {
            Application.LoadLevel("DebugMenu");
            // The wait ends once the scene's own component has been filled, because Contents sets
            // _debug only for the DebugMenu scene.
            Placeholders.RunUntil(() => _debug != null, "the debug menu");
            // One more frame lets the menu run before its button is pressed.
            PlayerLoop.RunFrame();
            _debug.OnButtonEndOfTutorial_();
            Placeholders.RunUntil(() => Server.Received("tutorial") != null, "the tutorial step sent");
            // The step arrives as a number and is read as a long.
            Assert.Equal(6L, (long)Server.Received("tutorial")["tutorial_step"]);
            Placeholders.RunUntil(() => Director.GameData.TutorialProgress == 6, "the progress stored");
        }
    }
}
