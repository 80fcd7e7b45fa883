using System;
using System.Linq;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The bingo card (BingoCardCommon, on the menus' headers) under the engine's stand-in, with the game server's
    // stand-in on this machine: the player's normal card in the bingo tables of the login.
    public class BingoTests : IDisposable, CheckBingoListener.IEventListener
    {
        readonly GameObject _root;
        readonly BingoCardCommon _card;

        // A player past the tutorial and the bingo's guides, with the card (its parts blank) on a menu of its own.
        public BingoTests()
        {
            Placeholders.NewDevice();
            _prefabs = new GameObject("BingoPrefabs");
            // Kept inactive so the square and effects made under it stay templates and play
            // nothing.
            _prefabs.SetActive(false);
            Application.BundleContents = Bundle;
            Placeholders.PastTheTutorial();
            // Both bingo guides marked done, so neither covers the card.
            foreach (gv.TutorialStep step in new[] { gv.TutorialStep.BingoStart, gv.TutorialStep.BingoAchieve })
            {
                Placeholders.Tutorial(step);
            }
            _root = new GameObject("Header");
            GameObject card = Placeholders.Add(_root, "BingoCard", typeof(Blank));
            // Kept inactive while the component is added, so its Awake waits until the square
            // prefab is set and the parts are filled.
            card.SetActive(false);
            _card = card.AddComponent<BingoCardCommon>();
            // (a square's tweens rest until played, as the prefab's do)
            GameObject square = Placeholders.Add(_prefabs, "Square", typeof(Blank), typeof(UIButton), typeof(TweenScale));
            Placeholders.Add(square, "Achievement", typeof(Blank), typeof(TweenScale));
            // The true argument also reaches the inactive Achievement child's tween.
            foreach (TweenScale tween in square.GetComponentsInChildren<TweenScale>(true)) tween.enabled = false;
            Placeholders.Set(_card, "_normalSquarePrefab", square);
            Blank.Fill(_card);
            card.SetActive(true);
            Placeholders.RunUntil(() => _card.IsIdle, "the card loaded");
        }

        public void Dispose()
        {
            // Cleared so the loader no longer calls Bundle, whose effects live under _prefabs,
            // destroyed below.
            Application.BundleContents = null;
            Object.DestroyImmediate(_root);
            Object.DestroyImmediate(_prefabs);
        }

        // The bingo bundle's effects: SSA animations of 20 frames.
        readonly GameObject _prefabs;
        Object[] Bundle(string name)
        {
            // Any other bundle gets no contents.
            if (name != "ui_bingo") return null;
            return new[] { "SEF_bingo_mission_font", "SEF_bingo_mission_panel_nor", "SEF_bingo_line_font", "SEF_bingo_line_light_wid",
                "SEF_bingo_line_panel_width_nor", "SEF_bingo_box", "SEF_bingo_complete_light", "SEF_bingo_complete_panel_nor" }
                .Select(ssa => (Object)Placeholders.Ssa(_prefabs, ssa)).ToArray();
        }

        // The card opened as its button opens it, once it is idle.
        void OpenTheCard()
        {
            bool opened = false;
            // Open is retried each frame until it returns true, and never called again after that,
            // so the card is opened only once.
            Placeholders.RunUntil(() => opened || (opened = _card.Open()), "the card opened");
        }

        // A square of the card's grid, once made (none is made blank).
        Transform Square(int number)
        {
            Transform grid = _card.transform.Find("Base/CardBg/BingoGrid");
            // Null until the square is made, which lets callers wait on it.
            return Enumerable.Range(0, grid.childCount).Select(grid.GetChild).FirstOrDefault(s => s.name == "Square" + number);
        }

        // The card opened: its 25 squares made from the bingo table's conditions, none achieved.
        [Fact]
        public void TheCardIsBuiltFromTheBingoTables()
        {
            OpenTheCard();
            // The squares are made over several frames; the 25th is waited for before any is
            // counted.
            Placeholders.RunUntil(() => Square(25) != null, "the squares");
            Assert.Equal(25, Enumerable.Range(1, 25).Count(n => Square(n) != null));
            Assert.Equal("13", Square(13).Find("Number").GetComponent<UILabel>().text);
            Assert.False(Square(13).Find("Achievement").gameObject.activeSelf);
        }

        // The card not yet started: its start asked to confirm, then chosen on /select_bingo (the normal card), the
        // player's card stored.
        [Fact]
        public void ACardIsChosen()
        {
            OpenTheCard();
            Placeholders.RunUntil(() => _card.isState("Current") && _card.IsEnableClick, "the card shown");
            _card.onClickActivate(1);
            DialogCommon dialog = null;
            Placeholders.RunUntil(() => (dialog = _card.GetComponentsInChildren<DialogCommon>().FirstOrDefault(d => d.Id == "BingoCardStart")) != null, "the start confirmed");
            PlayerLoop.RunFrame();
            dialog.OnYes();
            Placeholders.RunUntil(() => Server.Received("select_bingo") != null && _card.isState("Current"), "the card chosen");
            // The request's value is read back as a boxed long, so the enum is converted to long
            // to compare.
            Assert.Equal((long)gv.BingoType.Normal, (long)Server.Received("select_bingo")["bingo_type"]);
            Assert.Equal(gv.BingoType.Normal, gv.Instance.My.SelectBingoType);
        }

        // The first line achieved (the server's check answers its five squares and its reward cleared): the card
        // reloaded and opened plays the achievement, marks it seen (/change_bingo_flag) and opens the reward dialog
        // with the line's reward.
        [Fact]
        public void AnAchievedLineGivesItsReward()
        {
            // Bingo id 1, the card whose first line is achieved.
            RequestHelper.checkBingo(this, 1L);
            Placeholders.RunUntil(() => _checked, "the card checked");
            Placeholders.RunUntil(() => _card.IsIdle, "the card idle");
            _card.reloadBingoList();
            Placeholders.RunUntil(() => _card.IsIdle && _card.IsEnableClick, "the card reloaded");
            OpenTheCard();
            Placeholders.RunUntil(() => Server.Received("change_bingo_flag") != null, "the achievement marked seen");
            Assert.Equal("1", Server.Received("change_bingo_flag")["bingo_id"].ToString());
            BingoRewardDialog reward = null;
            Placeholders.RunUntil(() => (reward = _card.GetComponentsInChildren<BingoRewardDialog>().FirstOrDefault()) != null, "the reward dialog");
            Assert.Equal(gv.BingoStatus.Complete, Director.UserData.BingoTable.ToList()[0].RewardStatus[0]);
        }

        /// <summary>
        /// Set on success or failure alike, so the wait for the check always ends; a failed check
        /// shows up in the later assertions.
        /// </summary>
        bool _checked;
        void CheckBingoListener.IEventListener.onCheckBingo(CheckBingoResponse response) { _checked = true; }
        void CheckBingoListener.IEventListener.onCheckBingoFailed(int errorCode) { _checked = true; }
    }
}
