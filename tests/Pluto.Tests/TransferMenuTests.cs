/*
 * Tests the account transfer menu opened from My Page. The constructor builds the menu's tree of
 * pages, labels, inputs and buttons by name, under an inactive TransferMenu object, and activates
 * it once the tree is complete. A transfer run checks two things: the first /takeover carries no
 * password, and a password typed twice is sent, then shown next to the takeover ID. Pressing Home
 * then ends the transfer through StartTransfer's callback. A theory checks the rules for the
 * password on the page that issues the ID, using the OK button and the warning it shows or hides.
 */
using System;
using System.Text.Json.Nodes;
using Dalledex.Menu;
using Pluto.Menu;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The account transfer menu (Dalledex.Menu.SceneTransferMenu, opened from My Page): the player's takeover ID
    // and the password that goes with it, on /takeover.
    public class TransferMenuTests : IDisposable
    {
        readonly GameObject _menuObject;
        readonly SceneTransferMenu _menu;

        // The menu's objects that the scripts look for, as blank placeholders, under My Page's "TransferMenu".
        public TransferMenuTests()
        {
            Placeholders.NewDevice();
            _menuObject = new GameObject("TransferMenu");
            // Kept inactive while its children are added and activated last, so the menu's scripts
            // start with every page in place.
            _menuObject.SetActive(false);
            _menu = _menuObject.AddComponent<SceneTransferMenu>();
            foreach (string page in new[] { "TransferMenuGetID", "TransferMenuConfirm" })
            {
                GameObject p = Placeholders.Add(_menuObject, page);
                foreach (string part in new[] { "MainContent", "MainHomeBtn", "MainBackBtn" }) Placeholders.Add(p, part, typeof(TransferAnimationController));
            }
            GameObject shown = Placeholders.Add(_menuObject.transform.FindChild("TransferMenuConfirm").gameObject, "ShownID", typeof(TransferMenuShowID));
            Placeholders.Add(shown, "TransConfirmIDFont", typeof(UILabel));
            Placeholders.Add(shown, "TransConfirmPWFont", typeof(UILabel));
            // The input fields and buttons sit on their own root object, which the tests find by
            // name.
            GameObject typed = new GameObject("TransBefore");
            Placeholders.Add(typed, "InputPW1", typeof(UIInput));
            Placeholders.Add(typed, "InputPW2", typeof(UIInput));
            Placeholders.Add(typed, "MainOKButton", typeof(TransferMenuOKBtn), typeof(TransferMenuHomeBtn));
            // The menu data is a separate root object that is filled with the menu. Its mask layer
            // is read later in the transfer test.
            Blank.Fill(new GameObject("TransferMenuData").AddComponent<TransferMenuData>(), _menu);
            _menuObject.SetActive(true);
        }

        public void Dispose()
        {
            // All three roots are destroyed, so no objects found by name are left over for the
            // next test.
            foreach (string name in new[] { "TransferMenu", "TransBefore", "TransferMenuData" }) Object.DestroyImmediate(GameObject.Find(name));
        }

        static string Shown(string label)
        {
            return GameObject.Find("ShownID").transform.Find(label).GetComponent<UILabel>().text;
        }

        [Fact]
        public void TheTypedPasswordGoesWithTheTakeoverIdShownAndHomeEndsTheTransfer()
        {
            Placeholders.Connect();
            bool? toHome = null;
            // The callback's argument is recorded. The value stays null until the transfer ends,
            // which is what the wait on HasValue relies on.
            _menu.StartTransfer(r => toHome = r);
            Placeholders.RunUntil(() => GameObject.Find("ShownID") != null, "the player's takeover ID shown");
            Assert.Equal("", (string)Server.Received("takeover")["password1"]); // the check sends no password

            Transform typed = GameObject.Find("TransBefore").transform;
            typed.Find("InputPW1").GetComponent<UIInput>().value = "pass1234";
            typed.Find("InputPW2").GetComponent<UIInput>().value = "pass1234";
            GameObject.Find("MainOKButton").GetComponent<TransferMenuOKBtn>().HomeBtnClick();
            // This waits for a later /takeover, because the first one already recorded an empty
            // password1.
            Placeholders.RunUntil(() => Server.Received("takeover")["password1"].ToString() == "pass1234", "the password sent");
            Assert.Equal("pass1234", (string)Server.Received("takeover")["password2"]);
            Placeholders.RunUntil(() => Shown("TransConfirmPWFont") == "pass1234", "the new password shown");
            Assert.Equal("TAKEOVER01", Shown("TransConfirmIDFont"));

            // (Home pressed once the answer has lifted the mask that keeps the buttons from being pressed.)
            GameObject mask = GameObject.Find("TransferMenuData").GetComponent<TransferMenuData>()._maskLayer;
            Placeholders.RunUntil(() => !mask.activeSelf, "the answer handled");

            GameObject.Find("MainOKButton").GetComponent<TransferMenuHomeBtn>().HomeBtnClick();
            Placeholders.RunUntil(() => toHome.HasValue, "the transfer ended");
            Assert.True(toHome.Value);
            // Ending the transfer through Home also deactivates the menu's root object.
            Assert.False(_menuObject.activeSelf);
        }

        // The password typed twice on the page that gives the player a takeover ID: OK only for four characters or
        // more, the same twice; a warning while too short or not the same.
        [Theory]
        [InlineData("ab", "", false, true)]
        [InlineData("abcd", "", false, false)]
        [InlineData("abcd", "abcd", true, false)]
        [InlineData("abcd", "abce", false, true)]
        [InlineData("", "", false, false)]
        public void ThePasswordTypedTwiceIsChecked(string pw1, string pw2, bool ok, bool warned)
        {
            // The page is activated before its parts are added under it, so the check starts on an
            // active page.
            GameObject page = _menuObject.transform.FindChild("TransferMenuGetID").gameObject;
            page.SetActive(true);
            GameObject button = Placeholders.Add(page, "MainOKButton");
            GameObject warning = Placeholders.Add(page, "InputWarning");
            GameObject typed = Placeholders.Add(page, "Passwords");
            Placeholders.Add<UIInput>(typed, "InputPW1").value = pw1;
            Placeholders.Add<UIInput>(typed, "InputPW2").value = pw2;
            // The checker is added last, after both inputs hold their text. Two frames then let it
            // set the button and the warning.
            typed.AddComponent<TransferMenuCheckPass>();
            // Worked cases: "ab" is too short and warned; "abcd" with an empty second field is
            // neither OK nor warned; "abcd" twice is OK; "abcd" and "abce" differ and are warned;
            // two empty fields show nothing.
            PlayerLoop.RunFrames(2);
            Assert.Equal(ok, button.activeSelf);
            Assert.Equal(warned, warning.activeSelf);
        }
    }
}
