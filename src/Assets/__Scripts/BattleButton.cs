/*
 * Battle-screen button that exposes its Id, a CanAccept flag set from outside, and OnDone, which
 * plays the decide sound for every id except FastMode.
 */
using UnityEngine;

namespace Pluto.Battle {
	// バトル画面のボタン: UIレイヤーのコライダーをSceneBattleがRaycastで拾い、Idで振り分けてOnDoneを呼ぶ.
	public class BattleButton : MonoBehaviour {
		public enum Ids {
			/// <summary>
			/// None is the id of a button whose id was not set.
			/// </summary>
			None = 0,
			TapShot,
			FastMode,
			AutoMode,
			Pause,
			Close,
			Retire,
		}

		// Serialize
		[SerializeField] protected Ids _id = Ids.None;
		[SerializeField] protected SpriteRenderer _renderer = null;
		// PublicProperty
		public Ids Id { get { return _id; } }
		// 押してよいか (SceneBattleが毎フレーム決める)
		public bool CanAccept { get; set; }

		public void SetActive(bool value) {
			gameObject.SetActive(value);
		}

		// 押されたとき (速さの切り替えの音は BattleFastModeUI が切り替わったときに鳴らす)
		public void OnDone() {
			if (_id != Ids.FastMode) {
				Director.SoundManager.Play("se_button_decide");
			}
		}
	}
}
