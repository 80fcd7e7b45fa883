/*
 * Shows the _true sprite while the scene's AutoTimeIndex is 2, otherwise _false, and plays the
 * decide sound whenever that index changes between frames.
 */
using UnityEngine;

namespace Pluto.Battle {
	public class BattleFastModeUI : BattleButton {
		// Serialize
		[SerializeField] private SceneBattle _scene = null;
		[SerializeField] private Sprite _true = null;
		[SerializeField] private Sprite _false = null;
		// PrivateMamber
		private int _fastMode = 1;

		// Use this for initialization
		void Start () {
			// Syncing here keeps the sound from playing on the first frame.
			_fastMode = _scene.AutoTimeIndex;
		}
		
		// Update is called once per frame
		void Update () {
			var fastModeIndex = _scene.AutoTimeIndex;
			_renderer.sprite = _scene.AutoTimeIndex == 2 ? _true : _false;
			
			if (fastModeIndex != _fastMode) {
				_fastMode = fastModeIndex;
				Director.SoundManager.Play("se_button_decide");
			}
		}
	}
}
