using System;
using System.Linq;
using Pluto.Menu;
using Pluto.Engine;
using Pluto.Network;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The home (HomeMenu scene) under the engine's stand-in, with the game server's stand-in on this machine.
    public class HomeMenuTests : IDisposable, InputCampaignCodeListener.IEventListener
    {
        // The home's parts as its scene holds them (the last home loaded).
        static HomeMenu _home;
        /// <summary>
        /// These fields are static because Contents is static and is also used from a lambda; every
        /// load of the home overwrites them.
        /// </summary>
        static HomeLoginBonus _loginBonus;
        static GameObject _presentButton, _messageButton;
        static DialogCommon _dialog;
        static SceneOptionMenu _option;
        static SceneUserMenu _user;
        readonly GameObject _prefabs;

        // A player past the tutorial, on a device of its own; the bundle of the party's unit holds its prefab.
        public HomeMenuTests()
        {
            Placeholders.NewDevice();
            // The holder is inactive and kept across scene loads, so the unit prefab survives each
            // load; Dispose destroys it.
            _prefabs = new GameObject("Bundles");
            _prefabs.SetActive(false);
            Object.DontDestroyOnLoad(_prefabs);
            // Only bundle "101" has content, and every other bundle gives null.
            Application.BundleContents = name => name == "101" ? new Object[] { Placeholders.Unit(_prefabs, name) } : null;
            // The monster box's contents are filled too, because the notice test passes through
            // MonsterBox.
            Application.SceneContents = scene => { Contents(scene); MonsterBoxTests.Contents(scene); };
            Placeholders.PastTheTutorial();
        }

        public void Dispose()
        {
            Application.SceneContents = null;
            Application.BundleContents = null;
            Object.DestroyImmediate(_prefabs);
        }

        // The scene's objects that the scripts look for, as blank placeholders.
        internal static void Contents(GameObject scene)
        {
            if (scene.name != "HomeMenu") return;
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            // (the shop's object, kept across scenes)
            if (Object.FindObjectOfType<GemGoogleIABEvent>() == null) new GameObject("GemShop").AddComponent<GemShopLoad>().gameObject.AddComponent<GemGoogleIABEvent>();
            var header = Placeholders.Add<TweenPosition>(scene, "HeaderIn");
            Placeholders.Add<BingoCardCommon>(Placeholders.Add(header.gameObject, "BingoBtn"), "BingoCard");
            _loginBonus = Placeholders.Add(scene, "LoginBonus", typeof(QuestBundleLoad), typeof(HomeLoginBonus)).GetComponent<HomeLoginBonus>();
            foreach (string tag in new[] { "LoginBonusIn", "LoginBonusOut" })
            {
                var tween = Placeholders.Add<TweenScale>(_loginBonus.gameObject, tag);
                // The tag id tells the bonus's two tweens apart, and TweenEnd runs when each one
                // finishes.
                tween.tweenTagId = tag;
                EventDelegate.Add(tween.onFinished, _loginBonus.TweenEnd);
            }
            var item = Blank.Fill(Placeholders.Add<HomeLoginBonusItemData>(scene, "LoginBonusItem"));
            Placeholders.Set(_loginBonus, "itemBoxPref", item.gameObject);
            Blank.Fill(Placeholders.Set(_loginBonus, "getDialog", Dialog(_loginBonus.gameObject)));
            _presentButton = Placeholders.Add(scene, "PresentButton");
            _messageButton = Placeholders.Add(scene, "MessageButton");
            foreach (GameObject button in new[] { _presentButton, _messageButton }) Placeholders.Add<UILabel>(Placeholders.Add(button, "Sprite"), "Label");
            _home = scene.GetComponent<HomeMenu>();
            Placeholders.Set(_home, "m_presentBt", _presentButton);
            Placeholders.Set(_home, "m_messageBt", _messageButton);
            Placeholders.Set(_home, "_dialog", _dialog = Dialog(scene));
            // There are five party rows, PartyRoot0 to PartyRoot4.
            Placeholders.Set(_home, "m_PartyRoot", Enumerable.Range(0, 5).Select(i => Placeholders.Add(scene, "PartyRoot" + i)).ToList());
            // My page's option menu (its BGM slider and two notification toggles) and user menu (its inputs).
            _option = Placeholders.Add<SceneOptionMenu>(scene, "OptionMenu");
            GameObject optionRoot = Placeholders.Add(_option.gameObject, "OptionMenuRoot", typeof(Blank));
            Blank.Fill(Placeholders.Add<OptionMenuData>(scene, "OptionMenuData"));
            Placeholders.Add(Placeholders.Add(optionRoot, "BGMGroup", typeof(OptionMenuBGMGroup)), "BGM_Bar", typeof(UISlider), typeof(OptionMenuBGMSet));
            GameObject notifications = Placeholders.Add(optionRoot, "NotificationGroup", typeof(OptionMenuNotificationGroup));
            Placeholders.Add(notifications, "Toggle_Stamina", typeof(UISprite), typeof(UIButton), typeof(OptionMenuToggleSwitch));
            // Offer gets id 1, and Stamina keeps its default id.
            Placeholders.Add(notifications, "Toggle_Offer", typeof(UISprite), typeof(UIButton), typeof(OptionMenuToggleSwitch)).GetComponent<OptionMenuToggleSwitch>()._toggleID = 1;
            Blank.Fill(_option);
            UIAtlas atlas = Placeholders.Atlas(scene, Placeholders.NumberSprites);
            _user = Blank.Fill(Placeholders.Add<SceneUserMenu>(scene, "UserMenu"), atlas);
            foreach (MonoBehaviour page in new MonoBehaviour[] { _user.m_ChangeNamePage, _user.m_ChangeCommentPage })
            {
                // Each page's input is told which page it serves; only the name page's input is a
                // name input.
                var input = (page is UserMenuChangeNamePage ? _user.m_ChangeNamePage.m_uiInput : _user.m_ChangeCommentPage.m_uiInput).gameObject.AddComponent<UserMenuInput>();
                input.m_PageObject = page.gameObject;
                input.IsNameInput = page is UserMenuChangeNamePage;
            }
            // The home is filled last with the parts built above.
            Blank.Fill(_home, header, _loginBonus, _option, _user);
            // The message and present boxes' rows (prefabs with their two lines of text), the camera and the
            // messages' scroll panel.
            var messageRow = Blank.Fill(_home.transform.Find("m_messageBox").GetComponent<MessageBoxMain>().m_messageSort.prefab_MessageData.AddComponent<MessageData>());
            messageRow.label_description = Lines(messageRow.gameObject);
            var presents = _home.transform.Find("m_presentBox").GetComponent<PresentBox>();
            var presentRow = Blank.Fill(presents.m_presentSort.prefab_PresentData.AddComponent<PresentData>());
            presentRow.label_description = Lines(presentRow.gameObject);
            Placeholders.Add(scene, "Camera", typeof(Camera));
            Placeholders.Add(scene, "MessageScroll", typeof(UIPanel));
        }

        static UILabel[] Lines(GameObject row) { return new[] { Placeholders.Add<UILabel>(row, "Line1"), Placeholders.Add<UILabel>(row, "Line2") }; }

        // A dialog, hidden until it is opened.
        static DialogCommon Dialog(GameObject parent)
        {
            var dialog = Placeholders.Add<DialogCommon>(parent, "Dialog");
            dialog.gameObject.SetActive(false);
            return dialog;
        }

        // The home as the game opens it, up to the login bonus it shows.
        DialogCommon LoadHomeUpToTheLoginBonus()
        {
            // It is cleared so the wait sees this load's bonus and not an earlier one.
            _loginBonus = null;
            Application.LoadLevel("HomeMenu");
            Placeholders.RunUntil(() => _loginBonus != null && _loginBonus.GetComponentsInChildren<HomeLoginBonusItemData>().Length > 0, "the login bonus");
            DialogCommon bonus = _loginBonus.transform.Find("Dialog").GetComponent<DialogCommon>();
            // the player taps the bonus's frame until it closes and the dialog of what was got opens
            Placeholders.RunUntil(() => { _loginBonus.OnClickCloseFrame(); return bonus.gameObject.activeSelf; }, "the login bonus's dialog");
            return bonus;
        }

        [Fact]
        public void TheHomeShowsTheLoginBonusReadsThePresentsAndMessagesAndSendsAButtonToItsScene()
        {
            DialogCommon bonus = LoadHomeUpToTheLoginBonus();
            Assert.Equal("HomeGetItemLoginBonus", bonus.Id);
            // MessageArgs[1] holds the coin amount.
            Assert.Equal("1000", bonus.MessageArgs[1]); // the coins of get_login_bonus
            bonus.OnYes();
            // the party's leader (party 0, slot 0 of the party rows) placed on the home
            Assert.Contains((PLBtlUnit[])Object.FindObjectsOfType(typeof(PLBtlUnit)), u => u.IsStandalone && u.name.StartsWith("101"));

            Placeholders.RunUntil(() => _presentButton.activeSelf && _messageButton.activeSelf, "the present and message counts");
            Assert.Equal("1", _presentButton.transform.Find("Sprite/Label").GetComponent<UILabel>().text); // the login's gift table
            Assert.Equal("1", _messageButton.transform.Find("Sprite/Label").GetComponent<UILabel>().text); // its unread message

            // The monster button is pressed on every check until the transition picks the monster
            // box.
            Placeholders.RunUntil(() => { _home.OnClickMonster(); return Director.TransitionBase.NextScene == "MonsterBox"; }, "the monster box");
        }

        // The notice (the web view's top page) shows on the way home from the title only: home again from the monster
        // box, which the transition loads itself, it does not.
        [Fact]
        public void TheNoticeShowsOnTheWayFromTheTitleOnly()
        {
            // The title is loaded first, so the home is reached from the title.
            Application.LoadLevel("TitleMenu");
            PlayerLoop.RunFrame();
            LoadHomeUpToTheLoginBonus().OnYes();
            var notice = _home.transform.Find("m_webView/normalWindow").GetComponent<Pluto.Webview.WindowAnimation>();
            Placeholders.RunUntil(() => notice.ShowWebViewFlag, "the notice");
            // Hiding the notice with no delay lets the monster button be pressed.
            notice.HideAnim(0f);
            Placeholders.RunUntil(() => { _home.OnClickMonster(); return Application.loadedLevelName == "MonsterBox"; }, "the monster box");
            var box = Object.FindObjectOfType<SceneMonsterBox>(); // (its objects as the monster box's tests give them)
            Placeholders.RunUntil(() => box.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU, "the box's menu");
            // Setting the box's root to HOME sends the player back home.
            box.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.HOME;
            // The fields now point at the new home's objects, because Contents sets them on every
            // load.
            Placeholders.RunUntil(() => Application.loadedLevelName == "HomeMenu" && _presentButton.activeSelf, "home again, past the notice");
            // The window is looked up again on the new home.
            Assert.False(_home.transform.Find("m_webView/normalWindow").GetComponent<Pluto.Webview.WindowAnimation>().ShowWebViewFlag);
        }

        [Fact]
        public void ACampaignCodeEnteredBeforeIsRefusedAndForgotten()
        {
            Director.URLScheme = "pluto://campaign?code=SPRING2015";
            // This test is its own listener; it only needs the first entry to reach the server.
            RequestHelper.inputCampaignCode(this, "SPRING2015"); // entered once already
            Placeholders.RunUntil(() => Server.Received("input_campaign_code") != null, "the first entry");

            Application.LoadLevel("HomeMenu");
            Placeholders.RunUntil(() => _dialog != null && _dialog.gameObject.activeSelf, "the answer to the code");
            Assert.Equal("HomeCampaignAlready", _dialog.Id);
            // The URL scheme is cleared once the code has been refused.
            Assert.Equal(string.Empty, Director.URLScheme);
        }

        // The message box opened from the home: the login's unread message read, /read_message sent for it and its
        // read flag stored in the table.
        [Fact]
        public void AMessageReadIsSentAndItsFlagStored()
        {
            LoadHomeUpToTheLoginBonus().OnYes();
            var box = _home.transform.Find("m_messageBox").GetComponent<MessageBoxMain>();
            Placeholders.RunUntil(() => { _home.OnClickMessage(); return box.gameObject.activeSelf; }, "the message box");
            // Message 1 is the login's unread message.
            Placeholders.RunUntil(() => { box.OnClickMessageData(1); return Server.Received("read_message") != null; }, "the message read");

            Assert.Equal("1", (string)Server.Received("read_message")["message_id"]);
            Pluto.Model.MessageBox stored = null;
            UnityLibs.Database.Instance.get<Pluto.Model.MessageBox>(r => stored = r, new UnityLibs.Column("message_id", "1"));
            Assert.True(stored.IsOpen);
        }

        // The present box opened from the home: the login's gift of 1000 coins received with /receive_gift, the coins
        // in the player's row and the gift gone from the gift table and the box.
        [Fact]
        public void AGiftReceivedLandsInTheTablesAndLeavesTheBox()
        {
            LoadHomeUpToTheLoginBonus().OnYes();
            // The coin gift's icon (art, missing here): a blank sprite and its atlas in the icons the home loaded.
            GameObject iconAtlas = Placeholders.Add(_home.gameObject, "icon_atlas", typeof(UIAtlas));
            iconAtlas.SetActive(false);
            Director.IconResource.AddResource(new Sprite { name = GameHelper.GenerateItemIconName("0"), texture = new Texture2D { name = iconAtlas.name } });
            Director.IconResource.AddResource(iconAtlas);
            // The coins are read before receiving, to compare against after.
            long coins = gv.Instance.My.Coin;
            var box = _home.transform.Find("m_presentBox").GetComponent<PresentBox>();
            Placeholders.RunUntil(() => { _home.OnClickPresent(); return box.gameObject.activeSelf; }, "the present box");
            Placeholders.RunUntil(() => { box.OnClickPresentData(1); return Server.Received("receive_gift") != null; }, "the gift received");
            // The coins before plus the gift's 1000.
            Placeholders.RunUntil(() => gv.Instance.My.Coin == coins + 1000, "the coins stored");

            // The gift ids go out as a numeric array.
            Assert.Equal(1L, (long)Server.Received("receive_gift")["gift_ids"][0]);
            Assert.Empty(Director.UserData.GiftTable.ToList());
        }

        // My page's option menu, opened from the home.
        MyPage OpenMyPage()
        {
            LoadHomeUpToTheLoginBonus().OnYes();
            var myPage = _home.transform.Find("m_MyPage").GetComponent<MyPage>();
            Placeholders.RunUntil(() => { _home.OnClickMyPage(); return myPage.m_fadeObj.activeSelf; }, "my page");
            return myPage;
        }

        // My page's shake, on a system whose name holds no Android version (this machine's), goes to the shake menu.
        [Fact]
        public void MyPagesShakeGoesToTheShakeMenu()
        {
            MyPage myPage = OpenMyPage();
            Placeholders.RunUntil(() => { myPage.OnClickShake(); return Director.TransitionBase.NextScene == "ShakeMenu"; }, "the shake menu");
        }

        void OpenTheOptions()
        {
            MyPage myPage = OpenMyPage();
            Placeholders.RunUntil(() => { myPage.OnClickOption(); return _option.transform.Find("OptionMenuRoot").gameObject.activeInHierarchy; }, "the options");
            // Each call to OpenMyPage loads the home again.
            for (int i = 0; i < 5; i++) PlayerLoop.RunFrame(); // the screen's parts set up
        }

        // The BGM slider moved and a notification toggled off: the volume kept in the game's data and applied to the
        // music, the toggle in the player's prefs; the home loaded again shows them so.
        [Fact]
        public void SettingsChangedAreAppliedAndStillSetAfterTheSceneIsLoadedAgain()
        {
            OpenTheOptions();
            GameObject bar = GameObject.Find("BGM_Bar");
            bar.GetComponent<UISlider>().value = 0.3f;
            // SetData is called directly, since changing the value alone is not what the test
            // relies on.
            bar.GetComponent<OptionMenuBGMSet>().SetData();
            GameObject.Find("Toggle_Offer").GetComponent<OptionMenuToggleSwitch>().OnChangeToggle();
            PlayerLoop.RunFrame();
            Assert.Equal(0.3f, Director.GameData.BGMVolume);
            // The volume is compared to 3 decimal places.
            Assert.Equal(0.3f, Director.MusicManager.GetComponent<AudioSource>().volume, 3);
            // The offer toggle is stored under "noffer", and 0 means off.
            Assert.Equal(0, PlayerPrefs.GetInt("noffer"));

            // Opening again loads the home from scratch, so the values shown come from the stored
            // data.
            OpenTheOptions();
            Assert.Equal(0.3f, GameObject.Find("BGM_Bar").GetComponent<UISlider>().value);
            Assert.False(GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>().NOfferFlag);
        }

        // The user menu, opened from my page, on one of its pages.
        void OpenTheUserMenu(Action page)
        {
            MyPage myPage = OpenMyPage();
            Placeholders.RunUntil(() => { myPage.OnClickUserMenu(); return _user.m_MainPage.gameObject.activeInHierarchy; }, "the user menu");
            // The page button is pressed again until the main page is hidden.
            Placeholders.RunUntil(() => { page(); return !_user.m_MainPage.gameObject.activeSelf; }, "the page");
            for (int i = 0; i < 5; i++) PlayerLoop.RunFrame();
        }

        // Types into a page's input as the player does: selects it, types, and leaves it.
        static void Type(UIInput input, string text)
        {
            // The input's selection is left with OnSelect false, and a comment is cut only then.
            input.SendMessage("OnSelect", true);
            input.value = text;
            input.SendMessage("OnSelect", false);
        }

        // The name typed on the name page, its decision button pressed: /change_name sent and the name stored in the
        // player's row; an empty name shows no decision button, and nothing is sent.
        [Fact]
        public void ANameChangedReachesTheServerAndTheTablesAndAnEmptyOneSendsNothing()
        {
            OpenTheUserMenu(() => _user.OnClickNextNamePage());
            Type(_user.m_ChangeNamePage.m_uiInput, string.Empty);
            Assert.False(_user.m_ChangeNamePage.m_decisionButton.activeSelf);

            Type(_user.m_ChangeNamePage.m_uiInput, "Hero");
            Assert.True(_user.m_ChangeNamePage.m_decisionButton.activeSelf);
            _user.OnClickNameChange();
            Placeholders.RunUntil(() => gv.Instance.My.Name == "Hero", "the name stored");
            Assert.Equal("Hero", (string)Server.Received("change_name")["name"]);
        }

        // A comment longer than the 40 letters allowed, typed on the comment page: cut to 40 as the player leaves the
        // input, sent with /change_comment and stored in the player's row.
        [Fact]
        public void ACommentIsCutToItsLimitSentAndStored()
        {
            OpenTheUserMenu(() => _user.OnClickNextCommentPage());
            // Fifty letters are typed, and only the first 40 are kept.
            Type(_user.m_ChangeCommentPage.m_uiInput, new string('a', 50));
            _user.OnClickCommentChange();
            Placeholders.RunUntil(() => gv.Instance.My.Message == new string('a', 40), "the comment stored");
            Assert.Equal(new string('a', 40), (string)Server.Received("change_comment")["message"]);
        }

        /// <summary>
        /// These are left empty, because only the first entry's request matters to the test.
        /// </summary>
        void InputCampaignCodeListener.IEventListener.onInputCampaignCode(InputCampaignCodeResponse response) { }
        void InputCampaignCodeListener.IEventListener.onInputCampaignCodeFailed(int errorCode) { }
    }
}
