/*
 * Drives the title scene through its buttons and checks what reaches the game server: the takeover
 * ID and password, the refusal of an empty password, a new player's character creation, and a
 * returning player's way home. The constructor starts each test on a new device and registers
 * Contents, which fills the TitleMenu and TitleMovie scenes whenever one loads. The tests then
 * load the title, wait for login and press buttons. Each test checks the requests the server
 * recorded and the scene asked for next.
 */
using System;
using System.Text.Json.Nodes;
using Pluto.Menu;
using Pluto.Network;
using Pluto.Webview;
using Dalledex.Movie;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The title (TitleMenu scene) and the opening movie (TitleMovie scene) under the engine's stand-in, with the
    // game server's stand-in on this machine.
    public class TitleMenuTests : IDisposable
    {
        /// <summary>
        /// Set by Contents each time TitleMenu loads. TouchTheTitle reads it to see the terms page
        /// and agree to it.
        /// </summary>
        BootWebView _webView;

        public TitleMenuTests()
        {
            Placeholders.NewDevice();
            // Called for every scene that loads. Dispose clears it so other test classes' scenes
            // are left alone.
            Application.SceneContents = Contents;
        }

        public void Dispose() { Application.SceneContents = null; }

        // The scenes' objects that the scripts look for, as blank placeholders.
        void Contents(GameObject scene)
        {
            if (scene.name == "TitleMenu")
            {
                GameObject window = Placeholders.Add(scene, "WebViewWindow");
                var contents = Placeholders.Add<WebViewContets>(window, "WebViewContents");
                _webView = Blank.Fill(Placeholders.Add<BootWebView>(scene, "WebView"), window, contents);
                var menu = Blank.Fill(scene.GetComponent<SceneTitleMenu>(), _webView);
                Placeholders.Add(scene, "TitleMenuTitle");
                Placeholders.Add(scene, "TitleMenuTransfer");
                // The dialogs start inactive, so Warned reads false until the scripts show one.
                Placeholders.Add<DialogCommon>(Placeholders.Add(scene, "WarningTransfer", typeof(WarningTransfer)), "Dialog").gameObject.SetActive(false);
                Placeholders.Add<DialogCommon>(Placeholders.Add(scene, "WarningNoInput"), "Dialog").gameObject.SetActive(false);
                Placeholders.Add(scene, "TouchScreenFont", typeof(TitleTimer));
                Blank.Fill(Placeholders.Add<TitleMenuData>(scene, "TitleMenuData"), menu);
                GameObject input = Placeholders.Add(scene, "TransConfirmInput");
                Placeholders.Add(input, "InputPW1", typeof(UIInput));
                Placeholders.Add(input, "InputPW2", typeof(UIInput));
                Placeholders.Add(scene, "Buttons", typeof(TitleMenuStartBtn), typeof(TitleMenuTransferBtn), typeof(TitleMenuOKBtn));
            }
            else if (scene.name == "TitleMovie")
            {
                scene.name = "TitleMenu"; // the scene's object holding SceneTitleMovie bears this name
                Placeholders.Add(scene, "TitleMenuRoot");
                Placeholders.Add(scene, "TitleMenuMovie", typeof(TitleMovie));
            }
        }

        /// <summary>
        /// One frame after LoadLevel the loaded level is already TitleMenu; the assert stops the
        /// test if it is not.
        /// </summary>
        SceneTitleMenu LoadTitle()
        {
            Application.LoadLevel("TitleMenu");
            PlayerLoop.RunFrame();
            Assert.Equal("TitleMenu", Application.loadedLevelName);
            return GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
        }

        // Touching the screen: the title connects, asks for the terms to be agreed, loads and moves on.
        void TouchTheTitle()
        {
            Placeholders.RunUntil(() => Director.IsLoggedIn, "login");
            GameObject.Find("Buttons").GetComponent<TitleMenuStartBtn>().OnHomeBtnClick();
            // A new device has no stored agreement, so the first touch shows the terms and waits
            // for them to be agreed. A device that already agreed skips straight on.
            if (PlayerPrefs.GetInt("agreement", 0) == 0)
            {
                // The wait ends once the web view reports a loading mode above zero, which is
                // taken as the terms page being shown.
                Placeholders.RunUntil(() => _webView.LoadingMode > 0, "the terms shown");
                _webView.OnAgreeClicked();
            }
        }

        // Opens the title's transfer page and types the takeover ID and password.
        void TypeTakeover(string id, string password)
        {
            LoadTitle();
            Placeholders.RunUntil(() => Director.IsLoggedIn, "login");
            GameObject.Find("Buttons").GetComponent<TitleMenuTransferBtn>().OnBtnClick();
            Placeholders.RunUntil(() => GameObject.Find("TitleMenuTransfer") != null, "the transfer page");
            Transform input = GameObject.Find("TransConfirmInput").transform;
            input.Find("InputPW1").GetComponent<UIInput>().value = id;
            input.Find("InputPW2").GetComponent<UIInput>().value = password;
            GameObject.Find("Buttons").GetComponent<TitleMenuOKBtn>().OnOKBtnClick();
        }

        /// <summary>
        /// A warning counts as shown when the Dialog child under the named warning object is
        /// active.
        /// </summary>
        static bool Warned(string warning)
        {
            return GameObject.Find("TitleMenu").transform.FindChild(warning + "/Dialog").gameObject.activeSelf;
        }

        [Fact]
        public void TheTypedTakeoverIsSentAndTheTakenOverGameStartsAgainFromBoot()
        {
            // Both fields are filled, so the OK press sends /input_takeover and the test waits for
            // the transfer warning.
            TypeTakeover("TAKEOVER01", "secret");
            Placeholders.RunUntil(() => Warned("WarningTransfer"), "the takeover");
            JsonObject sent = Server.Received("input_takeover");
            Assert.Equal("TAKEOVER01", (string)sent["takeover_id"]);
            Assert.Equal("secret", (string)sent["password"]);

            // Agreeing to the transfer reboots to Boot, records the reason as a data takeover and
            // drops the login.
            GameObject.Find("WarningTransfer").GetComponent<WarningTransfer>().OnYesClick();
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "Boot", "the reboot");
            Assert.Equal(Director.RebootReasons.DataTakeover, Director.RebootReason);
            Assert.False(Director.IsLoggedIn);
        }

        [Fact]
        public void AnEmptyTakeoverPasswordIsWarnedAndNothingIsSent()
        {
            // Takes a snapshot of the last recorded takeover, which is null if none was sent. The
            // ?. lets a null be compared with a later null.
            string before = Server.Received("input_takeover")?.ToJsonString();
            TypeTakeover("TAKEOVER01", "");
            // The empty password is warned at once, with no frame run after the OK press.
            Assert.True(Warned("WarningNoInput"));
            // Gives any request that was sent time to reach the server, so an unwanted
            // /input_takeover would change the snapshot.
            Placeholders.LetSentRequestsArrive();
            Assert.Equal(before, Server.Received("input_takeover")?.ToJsonString());
        }

        [Fact]
        public void ANewPlayerIsMadeAndWatchesTheOpeningMovieOnTheWayHome()
        {
            LoadTitle();
            TouchTheTitle();
            Assert.True(Director.GameData.LoginData.IsNewUser);
            Assert.Equal("怪物劇團", (string)Server.Received("create_character")["name"]); // Strings.DEFAULT_USER_NAME

            Placeholders.RunUntil(() => Application.loadedLevelName == "TitleMovie", "the opening movie");
            // Agreeing to the terms during the touch stored agreement as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("agreement", 0));
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "HomeMenu", "the home");
        }

        [Fact]
        public void AReturningPlayerPastTheTutorialGoesStraightHome()
        {
            // Connect and Tutorial make the player on this device and mark the tutorial as
            // finished up to the mission's end.
            Placeholders.Connect(); // the player was made on this device
            Placeholders.Tutorial(gv.TutorialStep.MissionEnd);

            // The reboot logs the player out, so the title has to log in again with the same
            // device's player.
            Director.Reboot(); // the game starts again on the same device
            LoadTitle();
            TouchTheTitle();
            Assert.False(Director.GameData.LoginData.IsNewUser);
            Placeholders.RunUntil(() => Director.TransitionBase.NextScene == "HomeMenu", "the home");
            // Home is asked for while the title is still the loaded level, so no opening movie
            // plays in between.
            Assert.Equal("TitleMenu", Application.loadedLevelName);
        }
    }
}
