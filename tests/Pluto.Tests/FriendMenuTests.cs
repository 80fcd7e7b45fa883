using System;
using System.Linq;
using Pluto.Menu;
using Pluto.Model;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The friends (FriendMenu scene) under the engine's stand-in, with the game server's stand-in on this machine.
    public class FriendMenuTests : IDisposable
    {
        SceneFriendMenu _menu;
        FriendMenuData _data;

        public FriendMenuTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            // The player is set up before any scene loads, because the friends are only reached
            // past the tutorial.
            Placeholders.PastTheTutorial();
        }

        /// <summary>
        /// It is cleared so that scenes loaded by later test classes are not filled by this one.
        /// </summary>
        public void Dispose() { Application.SceneContents = null; }

        static readonly string[] Roots = { "FriendMenuRoot", "FriendListInGame", "FriendDetailInGame", "FriendRequestList",
            "FriendRequestDetail", "FriendSearch", "FriendSearchResult" };

        // The scene's objects that the scripts look for, as blank placeholders.
        void Contents(GameObject scene)
        {
            if (scene.name != "FriendMenu") return;
            foreach (string root in Roots) Placeholders.Add(scene, root, typeof(Blank));
            // The path must lie under one of the Roots added above; otherwise Find returns null
            // and Part fails on .gameObject.
            Part<FriendRequestListUI>(scene, "FriendRequestList/MainContent/FriendRequestListFrame/FriendRequestListNum");
            // The lists' cells, as prefabs (kept off the grids, whose children the lists clear).
            GameObject prefabs = Placeholders.Add(scene, "Prefabs");
            // These are inactive, so the cells' own scripts stay idle while they serve only as
            // models.
            prefabs.SetActive(false);
            GameObject friendCell = Placeholders.Add(prefabs, "FriendCell", typeof(Blank));
            GameObject requestCell = Placeholders.Add(prefabs, "FriendRequestCell", typeof(Blank));
            // Cell() finds these buttons by their parent's name, FriendRequestCell plus the
            // request's index.
            Placeholders.Add(requestCell, "AcceptAndRejectButtons", typeof(FriendRequestListBtnClick));
            Part<GenerateFriendList>(scene, "FriendListInGame/MainContent/FriendListMainPlate/FriendListInGameScrollView/FriendListInGameGrid").CellSpriteObj = friendCell;
            Part<GenerateFriendRequestList>(scene, "FriendRequestList/MainContent/FriendRequestListFrame/FriendRequestListScrollView/FriendRequestListGrid").CellSpriteObj = requestCell;
            foreach (string label in new[] { "InGameFriendListNowListFont", "InGameFriendListMaxListFont", "FriendInfoFont", "FriendRequestInfoFont",
                "FriendRequestNoFont", "FriendRequestListNowFont" })
            {
                Placeholders.Add(scene, label, typeof(UILabel));
            }
            Placeholders.Add(scene, "InputFriendID", typeof(UIInput));
            Placeholders.Add(scene, "WarningFriendAgreementConfirm", typeof(WarningFriendAgreementConfirm)).SetActive(false);
            Placeholders.Add(scene, "WarningFriendRejectConfirm", typeof(WarningFriendRejectConfirm)).SetActive(false);
            // _menu is read before FriendMenuData is filled, because that fill is given the menu.
            _menu = scene.GetComponent<SceneFriendMenu>();
            _data = Blank.Fill(Placeholders.Add<FriendMenuData>(scene, "FriendMenuData"), _menu);
            Blank.Fill(_data.gameObject.AddComponent<FriendMenuCommon>());
            // The menu is filled last, once every part it refers to is already in the scene.
            Blank.Fill(_menu);
            Placeholders.Atlas(scene, Placeholders.NumberSprites);
        }

        // A part of the scene at its place (the path of objects above it), as the scene file holds it.
        static T Part<T>(GameObject scene, string path) where T : Component
        {
            return Blank.Fill(scene.transform.Find(path).gameObject.AddComponent<T>());
        }

        // The friends as the game opens them, up to the friend list with the friends and requests loaded.
        void LoadTheFriends()
        {
            // It is cleared so the wait below sees this load's menu and not one left from an
            // earlier load.
            _menu = null;
            Application.LoadLevel("FriendMenu");
            Placeholders.RunUntil(() => _menu != null && _data.FriendLoaded && _data.FriendRequestLoaded
                && _menu.transform.Find("FriendListInGame").gameObject.activeSelf, "the friend list");
        }

        // A screen of the friends the player moves to, through the menu's root.
        void GoTo(SceneFriendMenu.FriendMenu_ROOT_ID root, string screen)
        {
            _menu.root_id = (int)root;
            // The wait also covers the request list's loading, so the next step never reads a list
            // half loaded.
            Placeholders.RunUntil(() => _menu.transform.Find(screen).gameObject.activeSelf && !_data.FriendRequestLoading, screen);
        }

        /// <summary>
        /// The ids keep the list's order, so the assertions check the sort itself.
        /// </summary>
        static string[] Ids(System.Collections.Generic.IEnumerable<OtherUserBase> users) { return users.Select(u => u.UserId).ToArray(); }

        // The dialog the friends' data shows (its id), as the player sees it.
        DialogCommon Dialog() { return _data.transform.Find("_dialog").GetComponent<DialogCommon>(); }

        // The friends of the tables (Aoi: level 30, in last at 10:00, leader element 2; Ben: level 5, in at 11:00),
        // sorted as the sort picks: by last login from the latest, by level from the highest; an element unticked
        // hides the friends whose leader has it.
        [Fact]
        public void TheFriendListComesFromTheTablesSortedAndFiltered()
        {
            LoadTheFriends();
            // By last login, 2003 (Ben, 11:00) comes before 2002 (Aoi, 10:00).
            Assert.Equal(new[] { "2003", "2002" }, Ids(_data.SortFriendList));

            _data.SortFlagId = (int)FriendMenuData.SORT_MODE.LEVEL;
            // The list is sorted again only by this call, which the assertion reads straight
            // after.
            _data.SortFriends();
            // By level, 2002 (30) comes before 2003 (5).
            Assert.Equal(new[] { "2002", "2003" }, Ids(_data.SortFriendList));

            _data.SortElementFlag[1] = false;
            _data.SortFriends();
            // Unticking flag 1 removes only 2002, Aoi, whose leader has element 2.
            Assert.Equal(new[] { "2003" }, Ids(_data.SortFriendList));
        }

        // Searching by friend code: the code typed is sent with /search_friend and the player found is shown, and a
        // request to them sent with /request_friend is done once answered; a code nobody has brings the "not found"
        // dialog and no result.
        [Fact]
        public void ASearchByIdShowsThePlayerFoundOrWarnsWhenNobodyIs()
        {
            LoadTheFriends();
            GoTo(SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_SEARCH, "FriendSearch");
            Search("200100200");
            Placeholders.RunUntil(() => _menu.transform.Find("FriendSearchResult").gameObject.activeSelf, "the search's result");
            // The code typed is sent as a string, while the player found comes back as user 2001.
            Assert.Equal("200100200", (string)Server.Received("search_friend")["friend_id"]);
            Assert.Equal("2001", _data.InfoFriendUserID);
            Assert.Equal("Friend", _data.InfoFriendName);
            var send = Placeholders.Add(_menu.gameObject, "FriendRequestButton").AddComponent<FriendRequestBtnClick>();
            // The button is added at test time, so one frame lets it start before it is clicked.
            PlayerLoop.RunFrame();
            send.FriendRequestSendBtnClick();
            // The mask is taken before the wait; its going inactive again marks the request as
            // answered.
            GameObject mask = _data._maskLayer;
            Placeholders.RunUntil(() => Server.Received("request_friend") != null && !mask.activeSelf, "the request answered");
            // The user id goes out as a number, although InfoFriendUserID holds it as the string
            // "2001".
            Assert.Equal(2001L, (long)Server.Received("request_friend")["user_id"]);
            Assert.NotEqual("FriendSendRequestFailure", Dialog().Id);

            GoTo(SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_SEARCH, "FriendSearch");
            Search("999999999");
            Placeholders.RunUntil(() => Dialog().Id == "FriendNotFound", "the not-found dialog");
            Assert.Equal("999999999", (string)Server.Received("search_friend")["friend_id"]);
            // No result screen opens for an unknown code; the search screen stays.
            Assert.True(_menu.transform.Find("FriendSearch").gameObject.activeSelf);
        }

        // Types the code and presses the search button, as the player does.
        void Search(string code)
        {
            // GameObject.Find matches active objects only, so the input must be active when this
            // runs.
            GameObject.Find("InputFriendID").GetComponent<UIInput>().value = code;
            var button = Placeholders.Add(_menu.gameObject, "SearchButton").AddComponent<FriendIDInputBtnClick>();
            PlayerLoop.RunFrame();
            button.BtnClickAnim();
        }

        // A received request accepted and another rejected from the request list, each confirmed in its warning:
        // /accept_request_friend and /denied_request_friend get the senders, the accepted one becomes a friend and
        // both leave the requests.
        [Fact]
        public void ARequestAcceptedAndOneRejectedReachTheServerAndTheTables()
        {
            LoadTheFriends();
            GoTo(SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_REQUEST, "FriendRequestList");
            Cell("2001").AceptRequestAnim();
            Placeholders.RunUntil(() => Warning("WarningFriendAgreementConfirm").activeSelf, "the accept's warning");
            Warning("WarningFriendAgreementConfirm").GetComponent<WarningFriendAgreementConfirm>().OnYesClick();
            Placeholders.RunUntil(() => Director.UserData.FriendTable.ToList().Any(f => f.UserId == "2001"), "the new friend");
            Assert.Equal(2001L, (long)Server.Received("accept_request_friend")["user_id"]);
            Assert.True(Director.UserData.FriendTable.ToList().First(f => f.UserId == "2001").IsFriend);
            // Cell indexes follow SortFriendRequestList, so the list must be reloaded, with only
            // 2004 left, before the next Cell.
            Placeholders.RunUntil(() => !_data.FriendRequestLoading && _data.SortFriendRequestList.Count == 1, "the requests reloaded");

            Cell("2004").DeniedRequestAnim();
            Placeholders.RunUntil(() => Warning("WarningFriendRejectConfirm").activeSelf, "the reject's warning");
            Warning("WarningFriendRejectConfirm").GetComponent<WarningFriendRejectConfirm>().OnYesClick();
            Placeholders.RunUntil(() => !Director.UserData.RequestFriendTable.ToList().Any(), "the requests emptied");
            // The reject sends a list of ids as strings, unlike the accept's single numeric
            // user_id.
            Assert.Equal("2004", (string)Server.Received("denied_request_friend")["user_id"][0]);
            Assert.DoesNotContain(Director.UserData.FriendTable.ToList(), f => f.UserId == "2004");
        }

        // The accept and reject buttons of the request's cell on the request list.
        FriendRequestListBtnClick Cell(string userId)
        {
            // For an id not in the list the index is -1, and the wait below runs until RunUntil
            // gives up.
            int index = _data.SortFriendRequestList.FindIndex(r => r.UserId == userId);
            Placeholders.RunUntil(() => _menu.GetComponentsInChildren<FriendRequestListBtnClick>().Any(b => b.transform.parent.name == "FriendRequestCell" + index), "the request's cell");
            // This frame lets the cell's button script start before the test calls it.
            PlayerLoop.RunFrame();
            return _menu.GetComponentsInChildren<FriendRequestListBtnClick>().First(b => b.transform.parent.name == "FriendRequestCell" + index);
        }

        /// <summary>
        /// Transform.Find looks only among the menu's direct children here.
        /// </summary>
        GameObject Warning(string name) { return _menu.transform.Find(name).gameObject; }
    }
}
