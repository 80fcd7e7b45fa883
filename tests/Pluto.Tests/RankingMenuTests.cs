using System;
using System.Linq;
using Pluto.Network;
using UnityEngine;
using Xunit;
using BattleRank = Pluto.BattleRanking;
using RaidRank = Pluto.RaidRanking;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The two ranking menus (the RaidRanking scene, Pluto.RaidRanking, and the BattleRanking scene, Pluto.BattleRanking)
    // under the engine's stand-in, with the game server's stand-in on this machine: its ranking of three (a friend, a
    // rival who is not a friend, the player third).
    public class RankingMenuTests : IDisposable
    {
        GameObject _scene;

        /// <summary>
        /// No scene contents here; each test sets its own, since the data, list and sort types
        /// differ by menu.
        /// </summary>
        public RankingMenuTests()
        {
            Placeholders.NewDevice();
            Placeholders.PastTheTutorial();
        }

        public void Dispose() { Application.SceneContents = null; }

        // The scene's objects that the scripts look for, as blank placeholders (the scene's root object is
        // "RankingMenu"): the menu's parts with their animations, the details, the web view, the header, the shared
        // data, the ranking list with its cell and the sort button with its icons.
        void Contents<TData, TList, TSort>(GameObject scene) where TData : Component where TList : Component where TSort : Component
        {
            // Renamed to RankingMenu whichever scene loads, so the paths below work for both
            // menus.
            scene.name = "RankingMenu";
            _scene = scene;
            // The sort button's icons for the all and friends rankings are added beside the number
            // sprites.
            UIAtlas atlas = Placeholders.Atlas(scene, Placeholders.NumberSprites.Concat(new[] { "btn_allrank", "btn_friendrank" }));
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            Placeholders.Add(scene, "RaidMenuRoot", typeof(Blank));
            GameObject ranking = Placeholders.Add(scene, "RaidMenuRanking", typeof(Blank));
            foreach (string part in new[] { "MainHomeBtn", "MainBackBtn", "MainContent", "NaviContents", "MainDispSortBtn", "MainPosSortBtn" })
                Placeholders.Add(ranking, part, typeof(Blank), typeof(Pluto.Raid.RaidAnimationController));
            GameObject details = Placeholders.Add(scene, "MonsterDetails", typeof(Blank));
            Placeholders.Add(details, "MainContent", typeof(Blank), typeof(Pluto.Raid.RaidAnimationController));
            GameObject window = Placeholders.Add(Placeholders.Add(scene, "WebView"), "WebViewWindow", typeof(Pluto.Webview.WindowAnimation));
            Placeholders.Add(window, "WebViewContents", typeof(Pluto.Webview.WebViewContets));
            Placeholders.Add(scene, "MainHeader", typeof(Pluto.Raid.RaidAnimationController));
            Blank.Fill(Placeholders.Add<TData>(scene, "RankingMenuData"), scene.GetComponent<SceneBase>());
            GameObject list = Placeholders.Add(scene, "RankingList", typeof(UIPanel), typeof(UIScrollView));
            Placeholders.Add(list, "RankingGrid", typeof(UIGrid));
            GameObject cell = Placeholders.Add(Placeholders.Add(scene, "Prefabs"), "RankingCell", typeof(Blank));
            // The Prefabs holder is hidden, so only the copies in the grid show and are counted.
            cell.transform.parent.gameObject.SetActive(false);
            Placeholders.Add(cell, "LeaderICN", typeof(UISprite), typeof(UIButton));
            Blank.Fill(Placeholders.Add(cell, "HoldBtn", typeof(Blank), typeof(UIButton), typeof(TapReaction)).GetComponent<TapReaction>());
            Placeholders.Set(list.AddComponent<TList>(), "RankingObj", cell);
            GameObject sort = Placeholders.Add(scene, "SortButton", typeof(Blank));
            Blank.Fill(sort.AddComponent<TapReaction>());
            Placeholders.Add<UISprite>(sort, "BtnSort").atlas = atlas;
            sort.AddComponent<TSort>();
            // Filled last, after every placeholder above is added.
            Blank.Fill(scene.GetComponent<SceneBase>());
        }

        // The names on the list's cells, in the list's order.
        string[] Listed()
        {
            Transform grid = _scene.transform.Find("RankingList/RankingGrid");
            // Sorted by name, which follows the place only while there are at most ten cells:
            // RankingCell10 sorts before RankingCell2.
            return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).OrderBy(c => c.name)
                .Select(c => c.Find("PlayerNameFont").GetComponent<UILabel>().text).ToArray();
        }

        // The name on the list's cell of the place given (the player's own place, that its button scrolls to).
        string Shown(int place)
        {
            // The cell's name holds the place given as is.
            return _scene.transform.Find("RankingList/RankingGrid/RankingCell" + place + "/PlayerNameFont").GetComponent<UILabel>().text;
        }

        // The menu opened: the ranking of all (/get_ranking of its type, from its top) listed in the answer's order,
        // the player's own place on the player's row; the sort button changed to the friends' ranking: asked for
        // again (search type 1) and listed anew, the own place again on the player's row.
        void ListsTheRankersThenSortsByFriends(string scene, gv.RankingType type, Func<int> ownPlace, Action sort)
        {
            Application.LoadLevel(scene);
            // All three rankers: the friend, the rival and the player.
            Placeholders.RunUntil(() => _scene != null && Listed().Length == 3, "the ranking listed");
            Assert.Equal((long)type, (long)Server.Received("get_ranking")["type"]);
            // Index 0 asks from the top of the ranking.
            Assert.Equal(0L, (long)Server.Received("get_ranking")["index"]);
            Assert.Equal(new[] { "Friend", "Rival", gv.Instance.My.Name }, Listed());
            Assert.Equal(gv.Instance.My.Name, Shown(ownPlace()));

            // One frame after the list shows, so the tap counts.
            PlayerLoop.RunFrame();
            sort();
            // The friends' ranking drops the rival, leaving two.
            Placeholders.RunUntil(() => Listed().Length == 2, "the friends' ranking listed");
            Assert.Equal((long)gv.RankingSearchType.Friend, (long)Server.Received("get_ranking")["search_type"]);
            // The own place is read again, as the player's row moves in the new list.
            Assert.Equal(gv.Instance.My.Name, Shown(ownPlace()));
        }

        [Fact]
        public void TheRaidRankingListsTheRankersAndThePlayersRankThenSortsByFriends()
        {
            Application.SceneContents = Contents<RaidRank.RankingMenuData, RaidRank.GenerateRankingList, RaidRank.RankingMenuSortViewBtn>;
            // The sort runs through HomeBtnClick on the sort button.
            ListsTheRankersThenSortsByFriends("RaidRanking", gv.RankingType.Raid,
                () => _scene.GetComponentInChildren<RaidRank.RankingMenuData>().MyRankPosition,
                () => _scene.GetComponentInChildren<RaidRank.RankingMenuSortViewBtn>().HomeBtnClick());
        }

        [Fact]
        public void TheBattleRankingListsTheRankersAndThePlayersRankThenSortsByFriends()
        {
            Application.SceneContents = Contents<BattleRank.RankingMenuData, BattleRank.GenerateRankingList, BattleRank.RankingMenuSortViewBtn>;
            ListsTheRankersThenSortsByFriends("BattleRanking", gv.RankingType.Battle,
                () => _scene.GetComponentInChildren<BattleRank.RankingMenuData>().MyRankPosition,
                () => _scene.GetComponentInChildren<BattleRank.RankingMenuSortViewBtn>().HomeBtnClick());
        }

        // The raid ranking's rewards button opens the gift page of the ranking's answer in the web view.
        [Fact]
        public void TheRewardsButtonOpensTheRankingsGiftPage()
        {
            Application.SceneContents = Contents<RaidRank.RankingMenuData, RaidRank.GenerateRankingList, RaidRank.RankingMenuSortViewBtn>;
            Application.LoadLevel("RaidRanking");
            Placeholders.RunUntil(() => _scene != null && Listed().Length == 3, "the ranking listed");
            // The rewards button is added after the list shows; Contents holds none.
            GameObject button = Placeholders.Add(_scene, "RewardButton", typeof(Blank));
            Blank.Fill(button.AddComponent<TapReaction>());
            var reward = button.AddComponent<RaidRank.RankingMenuRewardBtn>();
            PlayerLoop.RunFrame();
            // The tap's animation, then the click itself.
            reward.BtnClickAnim();
            reward.BtnClick();
            // Inactive objects are included, as the web view may still be hidden.
            var contents = _scene.GetComponentsInChildren<Pluto.Webview.WebViewContets>(true)[0];
            Placeholders.RunUntil(() => contents.WebURL == Urls.WebViewFromEventUrl("ranking_gift"), "the gift page");
        }

        // A ranker held on the raid ranking's list: the details show the ranker's leader (its name and attack).
        [Fact]
        public void AHeldRankersLeaderIsShown()
        {
            Application.SceneContents = scene =>
            {
                Contents<RaidRank.RankingMenuData, RaidRank.GenerateRankingList, RaidRank.RankingMenuSortViewBtn>(scene);
                // The leader's display is added only for this test.
                scene.transform.Find("MonsterDetails/MainContent").gameObject.AddComponent<RaidRank.RankingShowMonster>();
            };
            Application.LoadLevel("RaidRanking");
            Placeholders.RunUntil(() => _scene != null && Listed().Length == 3, "the ranking listed");
            Transform grid = _scene.transform.Find("RankingList/RankingGrid");
            var hold = Enumerable.Range(0, grid.childCount).Select(grid.GetChild).First(c => c.name == "RankingCell1").Find("HoldBtn").GetComponent<RaidRank.RankingHoldPressBtn>();
            PlayerLoop.RunFrame();
            hold.ReturnSortieDetailsBtnClick();
            Transform details = _scene.transform.Find("MonsterDetails/MainContent");
            // Waits for the details both shown and filled, as they open before the leader's name
            // is set.
            Placeholders.RunUntil(() => details.gameObject.activeInHierarchy && details.Find("MonsterNameFont1").GetComponent<UILabel>().text == "Slime", "the leader shown");
            Assert.Equal("300", details.Find("AtkFont1").GetComponent<UILabel>().text);
        }
    }
}
