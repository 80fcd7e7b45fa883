/*
 * Auto-battle toggle button that, on every frame, shows the _true sprite while the scene's
 * IsAutoToggle is set and the _false sprite otherwise.
 */
using UnityEngine;

namespace Pluto.Battle {
	// オートバトルの切り替えボタン: 今の設定の絵を出す.
	public class BattleAutoModeUI : BattleButton {
		// Serialize
		[SerializeField] private SceneBattle _scene = null;
		[SerializeField] private Sprite _true = null;
		[SerializeField] private Sprite _false = null;

		void Update () {
			_renderer.sprite = _scene.IsAutoToggle ? _true : _false;
		}
	}
}
