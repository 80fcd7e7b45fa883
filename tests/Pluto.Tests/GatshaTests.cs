using System;
using System.Linq;
using Pluto.Gatsha;
using Pluto.Model;
using Pluto.Network;
using UnityLibs;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The gacha and the gem shop (Gatsha scene) under the engine's stand-in, with the game server's stand-in on this
    // machine.
    public class GatshaTests : IDisposable
    {
        SceneGatsha _gatsha;

        public GatshaTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            Placeholders.PastTheTutorial();
        }

        public void Dispose()
        {
            Application.SceneContents = null;
            // BuyAHundredGems switches the platform to Android, and the static value would carry
            // into later tests.
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        static readonly string[] Roots = { "GatshaTop", "GatshaGetPossible", "GetMonsterList", "ShopTop", "GemExchangeTop",
            "GearExchangeTop", "MonsterDetails", "GatshaDirect", "GatshaUnderBtnMain" };

        // The scene's objects that the scripts look for, as blank placeholders.
        void Contents(GameObject scene)
        {
            if (scene.name != "Gatsha") return;
            // Once matched, the root answers to GatshaMain and not to Gatsha.
            scene.name = "GatshaMain";
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            Placeholders.Add(scene, "BundleData", typeof(GatshaBundleLoad));
            foreach (string root in Roots) Placeholders.Add(scene, root, typeof(Blank));
            _gatsha = scene.GetComponent<SceneGatsha>();
            Blank.Fill(Placeholders.Add<GatshaData>(scene, "GatshaData"), _gatsha);
            Blank.Fill(_gatsha);
            // The models are kept inactive and off the gacha's root; Warning() searches only
            // _gatsha's direct children, so these are never matched.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var warnings = new System.Collections.Generic.List<GameObject>();
            warnings.Add(Placeholders.Add(prefabs, "WarningGatshaConfirm", typeof(Dalledex.Gatsha.WarningBtnGatshaConf)));
            warnings.Add(Placeholders.Add(prefabs, "WarningGatshaNoGem", typeof(WarningBtnNoGem)));
            // Index 0 is always the Transform, so [1] is the warning script added with the object.
            foreach (GameObject warning in warnings) Blank.Fill(warning.GetComponents<Component>()[1]);
            GameObject gemShop = Placeholders.Add(Placeholders.Add(prefabs, "GemShopDisp"), "GemShop", typeof(Blank));
            GemShopCommon common = Blank.Fill(gemShop.AddComponent<GemShopCommon>());
            gemShop.transform.Find("_goBase").gameObject.AddComponent<TweenScale>();
            GameObject item = Placeholders.Add(prefabs, "ShopItem", typeof(Blank), typeof(GemBuyBtnClick));
            Blank.Fill(item.AddComponent<TapReaction>());
            Placeholders.Set(common, "_goShopItemNormal", item);
            // The list holds GemShopDisp, the holder, and not GemShop under it.
            warnings.Add(gemShop.transform.parent.gameObject);
            Placeholders.Set(_gatsha, "_warningObjList", warnings);
            scene.AddComponent<UIRoot>();
        }

        // The shop's object that the game keeps across scenes (the shop's data with the store's events), as the
        // scene that starts the game holds it.
        static void GiveTheShop()
        {
            // The shop's object stands outside any scene's contents, so it is made before the
            // gacha is loaded.
            var shop = new GameObject("GemShopLoad");
            GemShopLoad load = Blank.Fill(shop.AddComponent<GemShopLoad>());
            GameObject prefabs = Placeholders.Add(shop, "Prefabs");
            prefabs.SetActive(false);
            GameObject error = Placeholders.Add(prefabs, "WarningShopError", typeof(WarningBtnShopError));
            GameObject dialog = Placeholders.Add(error, "Dialog", typeof(Blank), typeof(UIPanel), typeof(DialogCommon));
            Blank.Fill(dialog.GetComponent<DialogCommon>());
            Placeholders.Set(error.GetComponent<WarningBtnShopError>(), "_dialogBase", dialog);
            Placeholders.Set(load, "_warningShopError", error);
            // The store's events are added last, once the error warning is in place.
            shop.AddComponent<GemGoogleIABEvent>();
        }

        // The gacha as the game opens it, up to its top.
        void LoadTheGacha()
        {
            // It is cleared so the wait sees this load's gacha and not an earlier one.
            _gatsha = null;
            Application.LoadLevel("Gatsha");
            Placeholders.RunUntil(() => _gatsha != null && _gatsha.root_now_id == SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP, "the gacha's top");
        }

        // The warning the gacha shows, by its name; null when none is shown.
        Transform Warning(string name)
        {
            // Only direct children are searched, and null means no warning of that name is shown.
            foreach (Transform child in _gatsha.transform) if (child.name == name) return child;
            return null;
        }

        // A draw of the premium gacha (5 gems; the new player holds 10), confirmed in its warning: /draw_gacha sent
        // with the gacha's type, the gems spent and the drawn monster in the tables.
        [Fact]
        public void ADrawSpendsTheGachasPriceAndTheMonsterLandsInTheTables()
        {
            LoadTheGacha();
            Press(b => b.OnCatshaPullBtnClick());
            Placeholders.RunUntil(() => Warning("WarningGatshaConfirm") != null, "the draw's warning");
            // One frame lets the warning's script start before its yes is pressed.
            PlayerLoop.RunFrame();
            Warning("WarningGatshaConfirm").GetComponent<Dalledex.Gatsha.WarningBtnGatshaConf>().OnYesClick();
            Placeholders.RunUntil(() => Placeholders.Stored("1005") != null, "the drawn monster stored");

            // The gacha type is sent as a number and compared as a long.
            Assert.Equal((long)gv.GachaType.PremiumGachaOneGem, (long)Server.Received("draw_gacha")["type"]);
            // The new player holds 10 gems; the draw costs 5, which leaves 5.
            Assert.Equal(5, gv.Instance.My.Gem);
            Assert.Equal("Thunder Bird", Placeholders.Stored("1005").Name);
        }

        // The ten-draw (50 gems) with 10 gems held: its warning says the gems are short, and nothing is drawn.
        [Fact]
        public void ADrawCostingMoreGemsThanHeldIsStoppedByItsWarning()
        {
            LoadTheGacha();
            Press(b => b.OnCatshaPullTenBtnClick());
            // The ten-draw costs 50 against 10 held, so the gems' warning shows instead of the
            // confirmation.
            Placeholders.RunUntil(() => Warning("WarningGatshaNoGem") != null, "the gems' warning");

            Assert.Null(Warning("WarningGatshaConfirm"));
            // Requests already sent are let through first, so the null below is not just an early
            // read.
            Placeholders.LetSentRequestsArrive();
            Assert.Null(Server.Received("draw_gacha"));
            Assert.Equal(10, gv.Instance.My.Gem);
        }

        // Buys the shop's 100 gems as the player does: the gem shop opened from the gacha, the item's buy button, the
        // confirmation's yes; the store stand-in then answers.
        void BuyAHundredGems()
        {
            // Dispose sets the platform back afterwards.
            Application.platform = RuntimePlatform.Android;
            // The shop's object must exist before the gacha loads.
            GiveTheShop();
            LoadTheGacha();
            Press(b => b.OnCatshaGemShopBtnClick());
            Placeholders.RunUntil(() => GemGoogleIABEvent.SkuInfo.Count > 0, "the store's products");
            for (int i = 0; i < 10; i++) PlayerLoop.RunFrame();
            // The first item that has buy data is the one bought.
            _gatsha.GetComponentsInChildren<GemBuyBtnClick>().First(b => b.BuyData != null).OnGemBuyClick();
            // The yes waits for the developer payload as well, so the purchase carries it.
            Placeholders.RunUntil(() => Dialog("ShopGemBuy") != null && !string.IsNullOrEmpty(GemGoogleIABEvent.DeveloperPayload), "the purchase's confirmation");
            Dialog("ShopGemBuy").OnYes();
            for (int i = 0; i < 30; i++) PlayerLoop.RunFrame();
        }

        // The shop's dialog of that id, when shown.
        static DialogCommon Dialog(string id)
        {
            // FindObjectsOfType returns only active objects, so a dialog is found only while its
            // warning is shown.
            foreach (WarningBtnShopError d in UnityEngine.Object.FindObjectsOfType(typeof(WarningBtnShopError)))
            {
                if (d.getDialog().Id == id) return d.getDialog();
            }
            return null;
        }

        // The store stand-in does not pay: the purchase ends in the store's cancel, told to the player, and no gem is
        // added or asked of the game server.
        [Fact]
        public void AGemPurchaseTheStoreRefusesAddsNoGems()
        {
            BuyAHundredGems();

            Assert.NotNull(Dialog("ShopBuyCancel"));
            Assert.Null(Server.Received("buy_gem"));
            // The count is still the new player's 10.
            Assert.Equal(10, gv.Instance.My.Gem);
        }

        // A purchase the test lets the store pay: /buy_gem carries the store's purchase data (the product and the
        // game server's developer payload) and its signature, and the 100 gems are stored.
        [Fact]
        public void APaidGemPurchaseSendsTheStoresReceiptAndStoresTheGems()
        {
            // This must come before the purchase it lets succeed.
            Prime31.GoogleIAB.LetNextPurchaseSucceed();
            BuyAHundredGems();
            // The 10 gems held plus the 100 bought make 110.
            Placeholders.RunUntil(() => gv.Instance.My.Gem == 110, "the gems stored");

            var sent = Server.Received("buy_gem");
            // The shop id is sent as a string.
            Assert.Equal("1", (string)sent["shop_id"]);
            // The purchase data travels as a JSON string of its own, so it is parsed before it is
            // read.
            var purchase = System.Text.Json.Nodes.JsonNode.Parse((string)sent["purchase_info"]);
            Assert.Equal("gem_100", (string)purchase["productId"]);
            Assert.Equal("payload-0001", (string)purchase["developerPayload"]);
            Assert.False(string.IsNullOrEmpty((string)sent["signature"]));
        }

        // Presses a button of the gacha's screens as the player does.
        void Press(Action<GatshaBtnClick> click)
        {
            // Each press adds a new button under the gacha.
            GameObject button = Placeholders.Add(_gatsha.gameObject, "Button", typeof(Blank));
            Blank.Fill(button.AddComponent<TapReaction>());
            GatshaBtnClick handler = button.AddComponent<GatshaBtnClick>();
            // One frame lets the handler start before the click.
            PlayerLoop.RunFrame();
            click(handler);
        }
    }
}
