/*
 * Tests the home's web view window and a banner's page. The home window opens the help page with
 * loading mode 1 and sets its state flag. Its close button clears that flag and hides the window
 * after its animation. The banner's page calls into the game with query strings, which are read
 * into the mission or transition info.
 */
using System;
using Dalledex.Webview;
using Pluto.Webview;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Pluto.Tests
{
    // The web views on the web view stand-in: the home's window with its pages, and a banner whose page sends the
    // player to a scene.
    public class WebViewTests : IDisposable
    {
        /// <summary>
        /// Each test builds its objects under this root, which Dispose destroys.
        /// </summary>
        readonly GameObject _root = new GameObject("Menu");

        public WebViewTests() { Placeholders.NewDevice(); }

        public void Dispose()
        {
            Object.DestroyImmediate(_root);
            // The web view objects a view creates are not under the root, so they are found and
            // destroyed separately.
            foreach (WebViewObject view in Object.FindObjectsOfType(typeof(WebViewObject))) Object.DestroyImmediate(view.gameObject);
        }

        [Fact]
        public void TheHomeWindowOpensItsPageAndTheCloseButtonPutsItAway()
        {
            GameObject viewObject = Placeholders.Add(_root, "WebView");
            // The view starts hidden. The close test then waits until it is inactive again.
            viewObject.SetActive(false);
            GameObject window = Placeholders.Add(viewObject, "WebViewWindow", typeof(WindowAnimation));
            var contents = Placeholders.Add<WebViewContets>(window, "WebViewContents");
            Placeholders.Add(window, "CloseButton", typeof(BoxCollider), typeof(UIWidget), typeof(WebViewCloseBtn));
            var home = Blank.Fill(Placeholders.Add<HomeWebView>(_root, "HomeWebView"), viewObject, contents, window.GetComponent<WindowAnimation>());

            home.ShowWebView(HomeWebView.WebType.HELP);
            Assert.Equal(Urls.WebViewHelp, contents.WebURL);
            Assert.Equal(1, contents.NativeCode.GetLoadingMode());
            Assert.True(home.webViewState);

            // The close button plays the window's animation first, so the hide is waited for over
            // frames rather than checked at once.
            GameObject.Find("CloseButton").GetComponent<WebViewCloseBtn>().BtnClickAnim();
            Placeholders.RunUntil(() => !viewObject.activeSelf, "the window put away");
            Assert.False(home.webViewState);
        }

        [Fact]
        public void ABannerPageSendsThePlayerToTheQuestOrTheGachaItNames()
        {
            var banner = Placeholders.Add<BannerWebViewContets>(_root, "Banner");
            banner.WebURL = Urls.WebViewTop;
            banner.StartWebView();
            var page = GameObject.Find("WebViewObject").GetComponent<WebViewObject>();
            // The asserts read this one object, so they pass only if CallFromJS fills the existing
            // MissionInfo in place.
            GameData.StartMissionInfo mission = Director.GameData.MissionInfo;

            // A call naming only an area is read as a normal quest. The next call adds a stage and
            // a difficulty and is read as an event quest.
            page.CallFromJS("QuestMenu?areaID=5");
            Assert.Equal(GameData.QuestTypes.Normal, mission.QuestType);
            Assert.Equal("5", mission.AreaId);

            page.CallFromJS("QuestMenu?areaID=120&stageId=3&difficulty=2");
            Assert.Equal(GameData.QuestTypes.Event, mission.QuestType);
            Assert.Equal("120", mission.AreaId);
            Assert.Equal("3", mission.StageId);
            Assert.Equal(2, mission.Difficulty);

            // The gacha call sets both the menu type and the gacha type on the transition info.
            page.CallFromJS("Gatsha?menuType=GemShop&gatshaType=friend");
            Assert.Equal(GameData.MenuTypes.GemShop, Director.GameData.GetTransitionInfo().MenuType);
            Assert.Equal(GameData.GatshaTypes.Friend, Director.GameData.GetTransitionInfo().GatshaType);
        }
    }
}
