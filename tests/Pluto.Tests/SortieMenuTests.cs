using System;
using System.Linq;
using Pluto.Menu;
using Pluto.Network;
using Pluto.Sortie;
using UnityEngine;
using Xunit;
using Server = PlutoServer.Server;

namespace Pluto.Tests
{
    // The sortie (SortieMenu scene) under the engine's stand-in, with the game server's stand-in on this machine.
    public class SortieMenuTests : IDisposable, TutorialListener.IEventListener
    {
        SceneSortieMenu _sortie;
        SortieData _data;

        public SortieMenuTests()
        {
            Placeholders.NewDevice();
            Application.SceneContents = Contents;
            Placeholders.Connect();
            RequestHelper.tutorial(this, (long)gv.TutorialStep.End);
            Placeholders.RunUntil(() => !Director.GameData.IsTutorial, "the tutorial over");
        }

        public void Dispose() { Application.SceneContents = null; }

        // The scene's objects that the scripts look for, as blank placeholders.
        void Contents(GameObject scene)
        {
            if (scene.name != "SortieMenu") return;
            scene.name = "SortieMain";
            foreach (string root in new[] { "ForeignSel", "PartySel", "SortieDetails" }) Placeholders.Add(scene, root, typeof(Blank));
            Placeholders.Add(scene, "AssetsPool", typeof(Pluto.Engine.AssetsController));
            Placeholders.Add(scene, "BundleData", typeof(SortieBundleLoad));
            _sortie = scene.GetComponent<SceneSortieMenu>();
            _data = Placeholders.Fill(Placeholders.Add<SortieData>(scene, "SortieData"), _sortie);
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Placeholders.Set(_sortie, "_warningObjList", new System.Collections.Generic.List<GameObject> { Placeholders.Add(prefabs, "WarningStaminaUse", typeof(WarningBtnStaminaUse)) });
            Placeholders.Fill(_sortie);
        }

        void LoadTheSortie()
        {
            _sortie = null;
            Application.LoadLevel("SortieMenu");
            Placeholders.RunUntil(() => _sortie != null && _data.ServerLoaded, "the sortie");
        }

        // The stamina drink offered by the sortie's warning, used: /use_item sent for it and one drink fewer in the
        // item table (the new player has two).
        [Fact]
        public void AStaminaDrinkUsedIsSentAndCounted()
        {
            LoadTheSortie();
            _sortie.WarningDisp(true, "WarningStaminaUse");
            PlayerLoop.RunFrame();
            _sortie.transform.Find("WarningStaminaUse").GetComponent<WarningBtnStaminaUse>().OnYesClick();
            Placeholders.RunUntil(() => Director.UserData.ItemTable.ToList().Any(i => i.ItemId == Pluto.Model.Item.Id.StaminaDrink && i.Count == 1), "one drink fewer");

            Assert.Equal(Pluto.Model.Item.Id.StaminaDrink, (string)Server.Received("use_item")["item_id"]);
        }

        void TutorialListener.IEventListener.onTutorial(TutorialResponse response) { }
        void TutorialListener.IEventListener.onTutorialFailed(int errorCode) { }
    }
}
