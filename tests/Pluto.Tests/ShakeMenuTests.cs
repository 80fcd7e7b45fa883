using System;
using System.Linq;
using Pluto.Menu;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The shake menu (Pluto.Menu.SceneShakeMenu, the ShakeMenu scene) under the engine's stand-in, with the game
    // server's stand-in on this machine: the device's location allowed, the device shaken by the test.
    public class ShakeMenuTests : IDisposable, DrawShakeGachaListener.IEventListener
    {
        /// <summary>
        /// Set by Contents when the ShakeMenu scene is built, and null until then; OpenTheShakeMenu
        /// waits on it.
        /// </summary>
        SceneShakeMenu _shake;

        public ShakeMenuTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            Input.location.isEnabledByUser = true;
            // A fixed location, so the test can find the latitude it was given in /start_shake.
            Input.location.lastData = new LocationInfo { latitude = 35.6f, longitude = 139.7f };
            Placeholders.PastTheTutorial();
        }

        /// <summary>
        /// Puts the device back at rest (z = -1) with the location off and the scene hook removed,
        /// so the next test starts unshaken.
        /// </summary>
        public void Dispose()
        {
            Application.SceneContents = null;
            Input.location.isEnabledByUser = false;
            Input.acceleration = new Vector3(0f, 0f, -1f);
        }

        // The scene's objects that the scripts look for, as blank placeholders (the scene's parts are found by name
        // under it): the bundle loader, the location's loader, the assets.
        void Contents(GameObject scene)
        {
            // Other scenes loaded by the test get nothing added.
            if (scene.name != "ShakeMenu") return;
            _shake = scene.GetComponent<SceneShakeMenu>();
            scene.AddComponent<Blank>();
            Placeholders.Add(scene, "BundleData", typeof(BundleLoad));
            Placeholders.Add(scene, "GPSLoader", typeof(GPSLoader));
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            // the trade's monster select: a row of six places for the monsters' icons
            GameObject select = Placeholders.Add(scene, "TradeMonsterSelect", typeof(Blank));
            // The path TradeMonsterSelect/MonsterList/IconGrid/Row0, with the grid's components on
            // IconGrid.
            GameObject row = Placeholders.Add(Placeholders.Add(Placeholders.Add(select, "MonsterList", typeof(Blank)), "IconGrid", typeof(Blank), typeof(UIGrid), typeof(UIWrapContent)), "Row0");
            // Six places, Monster0 to Monster5; a place left without a monster is pressed in
            // AnEmptyPlaceOfTheTradeRowChoosesNothing.
            for (int m = 0; m < 6; m++) Placeholders.Add(row, "Monster" + m, typeof(Blank));
            Blank.Fill(_shake);
        }

        void OpenTheShakeMenu()
        {
            Application.LoadLevel("ShakeMenu");
            // The tests press the menu's buttons only once IsEnableClick holds as well as the
            // state.
            Placeholders.RunUntil(() => _shake != null && _shake.isState("ShakeTop") && _shake.IsEnableClick, "the shake menu");
        }

        // The device shaken until the menu starts a shake (/start_shake).
        void Shake()
        {
            Placeholders.RunUntil(() =>
            {
                // Each check flips z between -1 and -3, so the menu reads a jolt of 2 every frame
                // until /start_shake arrives.
                Input.acceleration = Input.acceleration.z < -2f ? new Vector3(0f, 0f, -1f) : new Vector3(0f, 0f, -3f);
                return Server.Received("start_shake") != null;
            }, "the shake started");
            // Left at rest once the shake is sent.
            Input.acceleration = new Vector3(0f, 0f, -1f);
        }

        // The shake gacha chosen and the device shaken: the shake started (/start_shake of the gacha, at the device's
        // location) and its partners searched; back before choosing one, the shake is cancelled (/cancel_shake).
        [Fact]
        public void AShakeIsCancelledBeforeAPartnerIsChosen()
        {
            OpenTheShakeMenu();
            _shake.onClickGacha();
            Placeholders.RunUntil(() => _shake.isState("Matching"), "the gacha's shake");
            Shake();
            Assert.Equal((long)gv.ShakeType.Gacha, (long)Server.Received("start_shake")["shake_type"]);
            // Compared to 3 decimal places: the float 35.6f read back as a double is not exactly
            // 35.6.
            Assert.Equal(35.6, (double)Server.Received("start_shake")["latitude"], 3);
            Placeholders.RunUntil(() => _shake.isState("TargetSelect") && _shake.IsEnableClick, "the partners searched");
            _shake.onClickReturn();
            Placeholders.RunUntil(() => Server.Received("cancel_shake") != null, "the shake cancelled");
            // Either state is taken as back at the gacha's shake.
            Placeholders.RunUntil(() => _shake.isState("GachaShake") || _shake.isState("Matching"), "back to the gacha's shake");
        }

        // The shake gacha with the partner found: the partner chosen (/select_shake) and agreeing, the draw started and
        // drawn (/start_shake_gacha, /draw_shake_gacha); the monster drawn is stored and shown.
        [Fact]
        public void AShakeGachaDrawIsStored()
        {
            // Not stored at the start, so the monster stored later can only come from this draw.
            Assert.Null(Placeholders.Stored("1006"));
            OpenTheShakeMenu();
            _shake.onClickGacha();
            Placeholders.RunUntil(() => _shake.isState("Matching"), "the gacha's shake");
            Shake();
            Placeholders.RunUntil(() => _shake.isState("TargetSelect") && _shake.IsEnableClick, "the partners searched");
            // The first partner of the search list, whose user ID is checked to be 2001 in
            // /select_shake.
            Transform partner = _shake.transform.Find("SearchList/ScrollView/Grid").GetChild(0);
            // The button's onClick delegates run directly, as a press would run them.
            EventDelegate.Execute(partner.Find("Button").GetComponent<UIButton>().onClick);
            Placeholders.RunUntil(() => Server.Received("draw_shake_gacha") != null, "the draw");
            // Checked only once the draw has arrived, since the partner is chosen before the draw
            // is sent.
            Assert.Equal("2001", Server.Received("select_shake")["target_user_id"].ToString());
            Placeholders.RunUntil(() => Placeholders.Stored("1006") != null, "the monster drawn stored");
        }

        // A rare monster of the player's (drawn at the shake gacha before) offered in a trade with the partner found:
        // the monster chosen and shaken for (/start_shake with it), the partner chosen and agreeing, the trade
        // confirmed (/start_trade of the monster, /end_trade); the monster leaves the player's monsters and the
        // partner's joins them.
        [Fact]
        public void ATradeMovesTheMonsters()
        {
            // Drawn through the request itself, with this test as its listener, whose answers are
            // ignored.
            RequestHelper.drawShakeGacha(this);
            Placeholders.RunUntil(() => Placeholders.Stored("1006") != null, "a rare monster of the player's");
            OpenTheShakeMenu();
            _shake.onClickTrade();
            Placeholders.RunUntil(() => _shake.isState("TradeMonsterSelect") && _shake.IsEnableClick, "the monsters to offer");
            // The icon holding monster 1006; First throws if the row does not show it.
            GameObject icon = _shake.GetComponentsInChildren<ShakeMonsterIcon>().First(i => i.MemberMonster != null && i.MemberMonster.Id == "1006").gameObject;
            _shake.onClickMonsterSelect(icon);
            Placeholders.RunUntil(() => _shake.isState("Matching"), "the trade's shake");
            Shake();
            Assert.Equal("1006", Server.Received("start_shake")["user_monster_id"].ToString());
            Placeholders.RunUntil(() => _shake.isState("TargetSelect") && _shake.IsEnableClick, "the partners searched");
            Transform partner = _shake.transform.Find("SearchList/ScrollView/Grid").GetChild(0);
            EventDelegate.Execute(partner.Find("Button").GetComponent<UIButton>().onClick);
            Placeholders.RunUntil(() => _shake.isState("TradeConfirm") && _shake.IsEnableClick, "the trade to confirm");
            _shake.onClickTradeFinish();
            Placeholders.RunUntil(() => Server.Received("end_trade") != null, "the trade ended");
            Assert.Equal("1006", Server.Received("start_trade")["user_monster_id"].ToString());
            // Monster 1006 stays stored, flagged as deleted, while 3003 is added.
            Placeholders.RunUntil(() => Placeholders.Stored("3003") != null && Placeholders.Stored("1006").DeleteFlag, "the monsters moved");
            // Inactive objects included: exactly one MonsterDetails must exist, shown or not.
            MonsterDetails shown = _shake.GetComponentsInChildren<MonsterDetails>(true).Single();
            Placeholders.RunUntil(() => shown.OwnerMonster != null && shown.OwnerMonster.Id == "3003", "the monster received shown");
        }

        // An empty place of the trade's row pressed: no monster is chosen, and the menu waits on for one.
        [Fact]
        public void AnEmptyPlaceOfTheTradeRowChoosesNothing()
        {
            OpenTheShakeMenu();
            _shake.onClickTrade();
            Placeholders.RunUntil(() => _shake.isState("TradeMonsterSelect") && _shake.IsEnableClick, "the monsters to offer");
            _shake.onClickMonsterSelect(_shake.GetComponentsInChildren<ShakeMonsterIcon>().First(i => i.MemberMonster == null).gameObject);
            // Five frames for any change to show; the state and clickability must stay as they
            // were.
            PlayerLoop.RunFrames(5);
            Assert.True(_shake.isState("TradeMonsterSelect") && _shake.IsEnableClick);
        }

        // A friend made by shaking: the friends' shake with the partner found, the partner chosen and agreeing, the
        // request made (/start_shake_friend, /shake_friend): the partner is among the player's friends, and the
        // friendship confirmed.
        [Fact]
        public void AFriendIsMadeByShaking()
        {
            OpenTheShakeMenu();
            _shake.onClickFriend();
            Placeholders.RunUntil(() => _shake.isState("Matching"), "the friends' shake");
            Shake();
            Assert.Equal((long)gv.ShakeType.Friend, (long)Server.Received("start_shake")["shake_type"]);
            Placeholders.RunUntil(() => _shake.isState("TargetSelect") && _shake.IsEnableClick, "the partners searched");
            Transform partner = _shake.transform.Find("SearchList/ScrollView/Grid").GetChild(0);
            EventDelegate.Execute(partner.Find("Button").GetComponent<UIButton>().onClick);
            Placeholders.RunUntil(() => Server.Received("shake_friend") != null, "the friendship asked");
            Placeholders.RunUntil(() => Director.UserData.FriendTable.ToList().Any(f => f.UserId == "2001" && f.IsFriend), "the partner a friend");
            DialogCommon dialog = null;
            // The dialog is kept by the condition itself, as it searches.
            Placeholders.RunUntil(() => (dialog = _shake.GetComponentsInChildren<DialogCommon>().FirstOrDefault(d => d.Id == "ShakeFriendCompleted")) != null, "the friendship confirmed");
        }

        /// <summary>
        /// Left empty: the tests watch the store and the server's received requests instead.
        /// </summary>
        void DrawShakeGachaListener.IEventListener.onDrawShakeGacha(DrawShakeGachaResponse response) { }
        void DrawShakeGachaListener.IEventListener.onDrawShakeGachaFailed(int errorCode) { }
    }
}
