using System;
using System.IO;
using Pluto.Network;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Pluto.Tests
{
    // The start: the Boot scene under the engine's stand-in, as the host program runs it.
    public class BootTests
    {
        // Then the title, its objects blank placeholders as the host gives them, connects: a new device's player made.
        [Fact]
        public void BootRunsItsStatesAndTheTitleMakesTheNewPlayer()
        {
            // Each test starts from a device of its own, so no player or stored data carries over
            // from an earlier test.
            Placeholders.NewDevice();
            // Director keeps its state in static members that outlive a test, so the reason is set
            // back to None here.
            Director.RebootReason = Director.RebootReasons.None;
            Application.LoadLevel("Boot");
            PlayerLoop.RunFrame();
            Assert.Equal("Boot", Application.loadedLevelName);

            // The device check and the half-second wait come first: no transition yet.
            PlayerLoop.RunFrames(10);
            Assert.NotEqual("TitleMenu", Director.TransitionBase.NextScene);

            // After 51 frames in all (1 + 10 + 40), the wait is over and the title has been
            // chosen.
            PlayerLoop.RunFrames(40);
            Assert.Equal("TitleMenu", Director.TransitionBase.NextScene);
            Placeholders.RunUntil(() => Director.IsLoggedIn, "the title's login");
            // The level's name is checked only once the login is done, because the title scene
            // loads before its connection ends.
            Assert.Equal("TitleMenu", Application.loadedLevelName);
            Assert.NotNull(PlutoServer.Server.Received("create_character"));
        }

        // A scene keeps the server error it must deal with most severely; between equals, the bigger code.
        [Fact]
        public void TheMostSevereServerErrorIsKept()
        {
            // This is a bare SceneBoot on a new object, outside any scene load, so nothing but
            // these calls sets its error.
            var scene = new GameObject("Scene").AddComponent<Pluto.Menu.SceneBoot>();
            Assert.False(scene.HasServerError());

            scene.SetServerError(ErrorCode.Error_Coin_Not_Enough);
            scene.SetServerError(ErrorCode.Error_Network_Connection_Failed);
            Assert.Equal(ErrorCode.Error_Network_Connection_Failed, scene.ServerError);

            scene.SetServerError(ErrorCode.Error_Gem_Not_Enough);
            // A gem shortage ranks below a failed connection, so it does not replace it.
            Assert.Equal(ErrorCode.Error_Network_Connection_Failed, scene.ServerError);

            scene.SetServerError(ErrorCode.Error_Unknown);
            // Unknown is set before Maintenance, and Maintenance must still win, so here rank
            // decides and not the order the errors arrive in.
            scene.SetServerError(ErrorCode.Error_Maintenance);
            Assert.Equal(ErrorCode.Error_Maintenance, scene.ServerError);

            scene.ClearServerError();
            Assert.False(scene.HasServerError());
            // The object is destroyed at once, so it does not linger into the next test's scene.
            Object.DestroyImmediate(scene.gameObject);
        }
    }
}
