/*
 * Draws a dotted aim guide: Awake creates the dots hidden under a root, SetActive shows or hides
 * them, and the idle state places them each frame along the arc a launch with Force would follow
 * from the Locator, scrolling along it.
 */
using UnityEngine;

namespace Pluto.Battle {
	public class BattleGuideUI : MonoBehaviour {
		// Serialize
		[SerializeField] private BattleController _controller = null;
		[SerializeField] private GameObject _goLocator = null;
		[SerializeField] private GameObject _goDotRoot = null;
		[SerializeField] private GameObject _dotPrefab = null;
		[SerializeField] private Vector2 _force = Vector2.zero;
		// PublicProperty.
		public GameObject Locator { get { return _goLocator; } set { _goLocator = value; } }
		public Vector2 Force { get { return _force; } set { _force = value; } }
		// PrivateMember
		private StateStack _stateStack = new StateStack();
		private StateStack State { get { return _stateStack; } }
		[SerializeField] private int _dotsCount = 20;

		private GameObjects _dots = new GameObjects();

		void Awake () {
			State.Push(StateIdle_);
			// ドットを生成する
			for (int i = 0; i < _dotsCount; i++) {
				var clone = Instantiate(_dotPrefab) as GameObject;
				_dots.Add(clone);
				clone.transform.parent = _goDotRoot.transform;
			}
			// 初期状態では表示しない
			SetActive( false );
		}
		
		void Update () {
			State.Update();
		}
		
		public void SetActive( bool value ) {
			_goDotRoot.SetActive( value );
		}
		
		private StateStack.Result StateIdle_() {
			var result = StateStack.Result.Yield;
			// ガード
			if (_goLocator == null) {
				return(result);
			}
			// コントローラーから持ってくる
			var gravity = Physics2D.gravity.y * _controller.BallGravity;
			var position = _goLocator.transform.position;
			var force = this.Force;
			position.z = 2.0f;
			
			State.Timer += Director.DeltaTime;
			while (State.Timer >= 1.0f) {
				State.Timer -= 1.0f;
			}
			
			// 放物線を計算
			var prevy = float.MinValue;
			for (int i = 0; i < _dots.Count; i++) {
				// The timer wraps in [0, 1), so dot i sits at t = (i + timer) × 0.1 and slides one
				// spacing per second; 20 dots cover t from 0 to about 2.
				var t = (i + State.Timer) * 0.1f;
				var x = force.x * t;
				var y = force.y * t + gravity * 0.5f * t * t;
				y -= x * 0.0225f;
				_dots[i].transform.position = new Vector3(position.x + x, position.y + y, position.z);
				// 地面もしくはパーティーに衝突したら非表示
				_dots[i].SetActive( force.x >= 1.0f && x <= 10f || prevy <= y );
				prevy = y;
			}
			return(result);
		}
	}
}
