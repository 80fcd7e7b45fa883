/*
 * Each Apply*Mode call goes through ApplyMode_, which records where the camera starts and resets
 * the weights. Every LateUpdate, CalcAim_ picks an aim point and zoom for the current mode, clamps
 * the zoom to [min, max] and the x position into the wave rect. The camera then eases toward that
 * aim at a rate that does not depend on frame rate. The gap between camera and aim at the moment
 * of a mode change fades out over the given duration, so a moving aim is followed while the switch
 * stays smooth. Scroll mode reads SwipeT and SwipeOffset, which Adsorption pulls toward the chosen
 * side when called each frame. Shake is added after all of this and taken back out on the next
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Battle
{
	/// <summary>
	/// バトルのフィールドカメラ: ズーム率と揺れを持ち、位置が決まったら登録したオブジェクトに知らせる
	/// モード (ApplyXxxMode) で狙う位置とズーム率を決め、LateUpdate で重みに従って近づける
	/// </summary>
public class BattleCamera : MonoBehaviour
{
	// 狙い方
	private enum Modes
	{
		None,		// 動かさない
		Scroll,		// 味方側と敵側をスワイプで行き来する
		Target,		// オブジェクトを追う
		Enemy,		// 敵の範囲を映す
		Battle,		// 戦っている範囲 (敵とボール) を映す
		Whole,		// ウェーブ全体を映す
		Pull,		// 引っ張りの強さに応じて目標まで引く
		Push,		// 引いたのを味方側に戻す
		Throw,		// 投げたボールを追う
		PreOpen,	// 幕が開く前: ウェーブ全体にすぐ合わせる
		Opening,	// 幕が開く: 味方側へ寄る
		PreClose,	// 幕が閉じる前: その場で止める
		Closing,	// 幕が閉じる: ウェーブ全体へ引く
	}

	/// <summary>
	/// OrthoHeight multiplies this by the current scale, so a scale of 1.5 gives a half height of
	/// 4.8 units.
	/// </summary>
	[SerializeField]
	private float _orthoHeight = 3.2f;		// 等倍のときの画面の高さの半分

	[SerializeField]
	private float _minScale = 1.0f;

	[SerializeField]
	private float _maxScale = 1.5f;

	/// <summary>
	/// A larger scale shows more of the field, meaning the camera is zoomed out.
	/// </summary>
	[SerializeField]
	private float _currentScale = 1.0f;

	[SerializeField]
	private Vector3 _partyOffset = new Vector3(1.5f, 1.0f, 0.0f);	// 味方側を映すときの主人公からのずれ (主人公を狙ったときのずれを覚える)

	/// <summary>
	/// Every mode change resets the move and zoom weights to this value. At 0.25 the camera closes
	/// 25% of the remaining distance per 60fps frame.
	/// </summary>
	[SerializeField]
	private float _baseWeight = 0.25f;		// モードを変えたときの移動とズームの重み

	private Vector2 _shakeOffset = Vector2.zero;

	/// <summary>
	/// Remembers the shake added last frame, so that BasePosition_ can remove it and shake never
	/// builds up.
	/// </summary>
	private Vector2 _appliedShake = Vector2.zero;

	private List<GameObject> _callbacks = new List<GameObject>();

	private Modes _mode = Modes.None;

	private GameObject _target = null;

	private Vector3 _targetOffset = Vector3.zero;

	private float _duration = 0.0f;			// モードの切り替えにかける時間

	private float _elapsed = 0.0f;

	private Vector2 _fromPosition = Vector2.zero;	// モードを変えたときの位置

	private float _fromScale = 1.0f;

	/// <summary>
	/// The gap is measured on the next LateUpdate rather than in ApplyMode_, because the aim is
	/// only calculated there.
	/// </summary>
	private bool _gapPending = false;		// 次のLateUpdateで狙いとのずれを測る

	private Vector2 _gapPosition = Vector2.zero;	// モードを変えたときの狙いとのずれ (切り替えの間に無くす)

	private float _gapScale = 0.0f;

	private Vector2 _aimPosition = Vector2.zero;	// 最後に狙った位置

	/// <summary>
	/// Scales how fast _elapsed grows. At 2, a 1-second switch takes 0.5 seconds.
	/// </summary>
	private float _timeWeight = 1.0f;

	private float _moveWeight = 1.0f;

	private float _zoomWeight = 1.0f;

	private bool _ignorePinch = false;

	private float _pinchScale = 0.0f;

	private float _arrowScale = 0.0f;

	private GameObject _playerObject = null;

	private Rect _waveRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);

	private Bounds _enemyBounds = new Bounds(Vector3.zero, Vector3.zero);

	private Bounds _goodsBounds = new Bounds(Vector3.zero, Vector3.zero);

	private bool _isPartySide = true;

	/// <summary>
	/// The value goes from 0 on the party side to 1 on the enemy side, and Scroll mode interpolates
	/// the aim between them with it.
	/// </summary>
	private float _swipeT = 0.0f;

	private Vector3 _swipeOffset = Vector3.zero;

	public float CurrentScale { get { return _currentScale; } }

	public float MinScale { get { return _minScale; } }

	public float MaxScale { get { return _maxScale; } }

	// 画面の高さの半分 (ワールド座標)
	public float OrthoHeight { get { return _orthoHeight * _currentScale; } }

	// 画面の幅の半分 (ワールド座標)
	public float OrthoWidth
	{
		get { return OrthoHeight * Aspect_; }
	}

	// 画面に映る範囲
	public Bounds FrameBounds
	{
		// Uses transform.position, so the frame includes the current shake.
		get { return new Bounds(transform.position, new Vector3(OrthoWidth * 2.0f, OrthoHeight * 2.0f, 0.0f)); }
	}

	// 揺れ (次のLateUpdateで位置に足す)
	public Vector2 ShakeOffset
	{
		get { return _shakeOffset; }
		set { _shakeOffset = value; }
	}

	// モードの切り替えの速さ (切り替えにかける時間が 1/TimeWeight になる)
	public float TimeWeight
	{
		get { return _timeWeight; }
		set { _timeWeight = value; }
	}

	// 移動の重み (60fpsの1フレームで狙いへ近づく割合、1ですぐ)
	public float MoveWeight
	{
		get { return _moveWeight; }
		set { _moveWeight = value; }
	}

	// ズームの重み (60fpsの1フレームで狙いのズーム率へ近づく割合、1ですぐ)
	public float ZoomWeight
	{
		get { return _zoomWeight; }
		set { _zoomWeight = value; }
	}

	// ピンチのズームを使わない (投げてから戦い終わるまで)
	public bool IgnorePinch
	{
		get { return _ignorePinch; }
		set { _ignorePinch = value; }
	}

	// ピンチのズーム (0:寄り 1:引き)
	public float PinchScale
	{
		get { return _pinchScale; }
		set { _pinchScale = Mathf.Clamp01(value); }
	}

	// 引っ張りの強さ (0..1)
	public float ArrowScale
	{
		get { return _arrowScale; }
		set { _arrowScale = Mathf.Clamp01(value); }
	}

	// 主人公 (味方側の基準)
	public GameObject PlayerObject
	{
		get { return _playerObject; }
		set { _playerObject = value; }
	}

	// ウェーブの範囲 (横方向はこの中に収める)
	public Rect WaveRect
	{
		get { return _waveRect; }
		set { _waveRect = value; }
	}

	// 敵とボールの範囲 (敵側と戦いを映す)
	public Bounds EnemyBounds
	{
		get { return _enemyBounds; }
		set { _enemyBounds = value; }
	}

	// アイテムの範囲 (引っ張るときに入れる)
	public Bounds GoodsBounds
	{
		get { return _goodsBounds; }
		set { _goodsBounds = value; }
	}

	// 味方側に向いているか
	public bool IsPartySide { get { return _isPartySide; } }

	// スワイプの位置 (0:味方側 1:敵側)
	public float SwipeT
	{
		get { return _swipeT; }
		set { _swipeT = Mathf.Clamp01(value); }
	}

	// スワイプで指がずらした分 (味方側と敵側の間に収める)
	public Vector3 SwipeOffset
	{
		get { return _swipeOffset; }
		set {
			// The clamp keeps the party/enemy interpolation plus the offset between the two sides.
			// With party x 0, enemy x 10 and SwipeT 0.3, x is 3 and the offset is limited to [-3,
			// 7]. Because of this, SwipeT should be set before SwipeOffset.
			Vector2 party = PartyAim_();
			float enemyX = EnemyX_(party.x);
			float x = Mathf.Lerp(party.x, enemyX, _swipeT);
			value.x = Mathf.Clamp(value.x, Mathf.Min(party.x, enemyX) - x, Mathf.Max(party.x, enemyX) - x);
			_swipeOffset = value;
		}
	}

	private float Aspect_
	{
		get {
			Camera cam = camera;
			// Without a Camera the aspect is taken as 1.
			return (cam != null ? cam.aspect : 1.0f);
		}
	}

	// 揺れを除いた位置
	private Vector2 BasePosition_
	{
		get {
			Vector3 p = transform.position;
			return new Vector2(p.x - _appliedShake.x, p.y - _appliedShake.y);
		}
	}

	// ピンチで決まるズーム率
	private float PinchZoom_
	{
		// With min 1, max 1.5 and pinch 0.5 this gives 1.25. When pinch is ignored it is always
		// the minimum scale.
		get { return _ignorePinch ? _minScale : Mathf.Lerp(_minScale, _maxScale, _pinchScale); }
	}

	// スワイプで味方側と敵側を行き来する
	public void ApplyScrollMode()
	{
		ApplyMode_(Modes.Scroll, null, Vector3.zero, 1.0f);
	}

	// オブジェクトを追う (位置にoffsetを足したところを狙い、duration秒で切り替える)
	public void ApplyTargetMode(GameObject target, Vector3 offset, float duration)
	{
		// Following the player stores the offset as the party framing, so Scroll, Pull, Push and
		// Opening use the same framing afterward.
		if (target != null && target == _playerObject) {
			_partyOffset = offset;
		}
		ApplyMode_(Modes.Target, target, offset, duration);
	}

	// 敵の範囲を映す (duration秒で切り替える)
	public void ApplyEnemyMode(float duration)
	{
		ApplyMode_(Modes.Enemy, null, Vector3.zero, duration);
	}

	// 戦っている範囲を映す (duration秒で切り替える)
	public void ApplyBattleMode(float duration)
	{
		ApplyMode_(Modes.Battle, null, Vector3.zero, duration);
	}

	// ウェーブ全体を映す
	public void ApplyWholeMode()
	{
		ApplyMode_(Modes.Whole, null, Vector3.zero, 1.0f);
	}

	// 引っ張り始め (duration秒で切り替える)
	public void ApplyPullMode(float duration = 0.0f)
	{
		// Pulling starts from 0, so the zoom begins at the pinch zoom and opens up as ArrowScale
		// rises.
		_arrowScale = 0.0f;
		ApplyMode_(Modes.Pull, null, Vector3.zero, duration);
	}

	// 引っ張りをやめて味方側に戻す
	public void ApplyPushMode()
	{
		_arrowScale = 0.0f;
		ApplyMode_(Modes.Push, null, Vector3.zero, 0.5f);
	}

	// 投げたボールを追う (位置にoffsetを足したところを狙う)
	public void ApplyThrowMode(GameObject target, Vector3 offset)
	{
		ApplyMode_(Modes.Throw, target, offset, 0.5f);
	}

	// 幕が開く前 (幕の裏なのですぐ合わせる)
	public void ApplyPreOpenMode()
	{
		ApplyMode_(Modes.PreOpen, null, Vector3.zero, 0.0f);
		// These weights are set after ApplyMode_, which resets them. With weight 1, Ease_ returns
		// 1 for any dt above 0, so the camera snaps into place.
		_moveWeight = 1.0f;
		_zoomWeight = 1.0f;
	}

	// 幕が開く
	public void ApplyOpeningMode()
	{
		ApplyMode_(Modes.Opening, null, Vector3.zero, 1.0f);
	}

	// 幕が閉じる前
	public void ApplyPreCloseMode()
	{
		ApplyMode_(Modes.PreClose, null, Vector3.zero, 0.0f);
	}

	// 幕が閉じる
	public void ApplyClosingMode()
	{
		ApplyMode_(Modes.Closing, null, Vector3.zero, 1.0f);
	}

	// 味方側へ (Adsorptionで寄る)
	public void SwitchToParty()
	{
		_isPartySide = true;
	}

	// 敵側へ (Adsorptionで寄る)
	public void SwitchToEnemy()
	{
		_isPartySide = false;
	}

	// いまの位置から近い側へ
	public void SwitchSide()
	{
		Vector2 party = PartyAim_();
		float span = EnemyX_(party.x) - party.x;
		float t = _swipeT;
		// With party x 0, enemy x 10, SwipeT 0.2 and offset x 4, t is 0.6 and the enemy side is
		// chosen. When the two sides are at almost the same x, only SwipeT counts.
		if (Mathf.Abs(span) > 0.0001f) {
			t += _swipeOffset.x / span;
		}
		_isPartySide = (t < 0.5f);
	}

	// 吸着: スワイプの位置を向いている側へ寄せる (毎フレーム)
	public void Adsorption()
	{
		// Uses the move weight, so the swipe settles at the same rate at which the camera moves.
		float r = Ease_(_moveWeight, Director.DeltaTime);
		_swipeT = Mathf.Lerp(_swipeT, _isPartySide ? 0.0f : 1.0f, r);
		_swipeOffset = Vector3.Lerp(_swipeOffset, Vector3.zero, r);
	}

	// カメラの位置が決まった後に OnCameraFixed を受け取る (毎フレーム登録し直す; 主人公が決まるまでは位置が決まらない)
	private void RegisterCallback(GameObject go)
	{
		// A duplicate is ignored, so each object gets at most one OnCameraFixed per frame.
		if (go != null && !_callbacks.Contains(go)) {
			_callbacks.Add(go);
		}
	}

	// モードを変える (重みは戻す、同じモードと対象なら切り替えは続ける)
	private void ApplyMode_(Modes mode, GameObject target, Vector3 offset, float duration)
	{
		// Re-applying the same mode and target keeps the running switch, with its elapsed time and
		// gap. The duration, offset and weights are still replaced.
		if (mode != _mode || target != _target) {
			_fromPosition = BasePosition_;
			_fromScale = _currentScale;
			// Target or Throw with a null target leaves the aim here, so after a change the camera
			// holds its starting position.
			_aimPosition = _fromPosition;
			_elapsed = 0.0f;
			_gapPending = true;
		}
		_mode = mode;
		_target = target;
		_targetOffset = offset;
		_duration = duration;
		// TimeWeight, MoveWeight and ZoomWeight must be changed after the Apply call, because it
		// resets them.
		_timeWeight = 1.0f;
		_moveWeight = _baseWeight;
		_zoomWeight = _baseWeight;
	}

	// 60fpsの1フレームあたりの割合を、このフレームの割合にする
	private float Ease_(float weight, float dt)
	{
		// This turns a rate per 60fps frame into the rate for this frame. With weight 0.25 at
		// 30fps, the exponent is 2 and the result is 1 - 0.75² = 0.4375. A dt of 0 gives 0, so
		// nothing moves.
		return 1.0f - Mathf.Pow(1.0f - Mathf.Clamp01(weight), Mathf.Max(dt, 0.0f) * 60.0f);
	}

	// 味方側を映す位置
	private Vector2 PartyAim_()
	{
		if (_playerObject == null) {
			// With no player, the party aim is the camera's own position, so party-side modes hold
			// still.
			return BasePosition_;
		}
		Vector3 p = _playerObject.transform.position + _partyOffset;
		return new Vector2(p.x, p.y);
	}

	// 敵側を映す横位置
	private float EnemyX_(float partyX)
	{
		if (_enemyBounds.size == Vector3.zero) {
			// With empty enemy bounds the enemy side has the same x as the party side, so the
			// swipe span is 0.
			return partyX;
		}
		return _enemyBounds.center.x;
	}

	// ウェーブ全体 (わからなければ味方と敵を合わせた範囲)
	private bool WholeBounds_(out Bounds bounds)
	{
		// A wave rect with positive size wins. Otherwise the bounds cover the party aim and any
		// enemy bounds, and the return value of false tells PreOpen to keep its starting view.
		if (_waveRect.width > 0.0f && _waveRect.height > 0.0f) {
			Vector3 center = new Vector3(_waveRect.x + _waveRect.width * 0.5f, _waveRect.y + _waveRect.height * 0.5f, 0.0f);
			bounds = new Bounds(center, new Vector3(_waveRect.width, _waveRect.height, 0.0f));
			return true;
		}
		bounds = new Bounds(PartyAim_(), Vector3.zero);
		if (_enemyBounds.size != Vector3.zero) {
			bounds.Encapsulate(_enemyBounds);
		}
		return false;
	}

	// 中心から範囲が入るズーム率
	private float FitScale_(Vector2 center, Bounds bounds)
	{
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		float ex = Mathf.Max(Mathf.Abs(max.x - center.x), Mathf.Abs(min.x - center.x));
		float ey = Mathf.Max(Mathf.Abs(max.y - center.y), Mathf.Abs(min.y - center.y));
		// The needed half extent is divided by the half size at scale 1. With height 3.2, aspect
		// 16:9 (half width 5.69) and an extent of 8 by 2, this gives max(0.625, 1.406) = 1.406.
		return Mathf.Max(ey / _orthoHeight, ex / (_orthoHeight * Aspect_));
	}

	// 横方向をウェーブの範囲に収める
	private float ClampToWave_(float x, float scale)
	{
		if (_waveRect.width <= 0.0f) {
			return x;
		}
		// With wave x 0, width 20, scale 1 and aspect 16:9, the half width is 5.69, so x is kept
		// in [5.69, 14.31]. If the view is wider than the wave, the camera is centered on it.
		float hw = _orthoHeight * scale * Aspect_;
		float left = _waveRect.x + hw;
		float right = _waveRect.x + _waveRect.width - hw;
		if (left > right) {
			return _waveRect.x + _waveRect.width * 0.5f;
		}
		return Mathf.Clamp(x, left, right);
	}

	// モードの狙う位置とズーム率
	private void CalcAim_(out Vector2 aim, out float scale)
	{
		Bounds bounds;
		aim = _aimPosition;
		// Modes that do not set a scale, such as Scroll, Target, Throw, Push and Opening, use the
		// pinch zoom.
		scale = PinchZoom_;

		switch (_mode) {
		case Modes.Scroll: {
				Vector2 party = PartyAim_();
				aim.x = Mathf.Lerp(party.x, EnemyX_(party.x), _swipeT) + _swipeOffset.x;
				aim.y = party.y + _swipeOffset.y;
			}
			break;

		case Modes.Target:
		case Modes.Throw:
			if (_target != null) {
				Vector3 p = _target.transform.position + _targetOffset;
				aim = new Vector2(p.x, p.y);
			}
			break;

		case Modes.Enemy:
		case Modes.Battle:
			if (_enemyBounds.size == Vector3.zero) {
				aim = PartyAim_();
			} else {
				aim = new Vector2(_enemyBounds.center.x, _enemyBounds.center.y);
				// Zooms out far enough to fit the enemies, but never zooms in past the pinch zoom.
				scale = Mathf.Max(scale, FitScale_(aim, _enemyBounds));
			}
			break;

		case Modes.Whole:
		case Modes.Closing:
			WholeBounds_(out bounds);
			aim = new Vector2(bounds.center.x, bounds.center.y);
			scale = Mathf.Max(scale, FitScale_(aim, bounds));
			break;

		case Modes.PreOpen:
			if (WholeBounds_(out bounds)) {
				aim = new Vector2(bounds.center.x, bounds.center.y);
				// PreOpen ignores the pinch and fits the wave exactly, subject to the clamp below.
				scale = FitScale_(aim, bounds);
			} else {
				aim = _fromPosition;
				scale = _fromScale;
			}
			break;

		case Modes.Pull:
			aim = PartyAim_();
			if (_goodsBounds.size != Vector3.zero) {
				bounds = _goodsBounds;
				if (_playerObject != null) {
					bounds.Encapsulate(new Bounds(_playerObject.transform.position, Vector3.zero));
				}
				// As ArrowScale goes from 0 to 1, the zoom moves from the pinch zoom to a zoom
				// that fits the goods and the player.
				scale = Mathf.Lerp(scale, Mathf.Max(scale, FitScale_(aim, bounds)), _arrowScale);
			}
			break;

		case Modes.Push:
		case Modes.Opening:
			aim = PartyAim_();
			break;

		case Modes.PreClose:
			aim = _fromPosition;
			scale = _fromScale;
			break;
		}

		// The wave clamp uses the scale after clamping, and the stored aim is what Target and
		// Throw keep when their target is lost.
		scale = Mathf.Clamp(scale, _minScale, _maxScale);
		aim.x = ClampToWave_(aim.x, scale);
		_aimPosition = aim;
	}

	private void LateUpdate()
	{
		Vector2 position = BasePosition_;

		if (_mode != Modes.None) {
			float dt = Director.DeltaTime;
			Vector2 aim;
			float scale;
			CalcAim_(out aim, out scale);

			// モードを変えたときの狙いとのずれを duration 秒かけて無くす (狙いの動きはそのまま追う)
			if (_gapPending) {
				// The gap is taken from the camera's position without shake, against the first aim
				// after the change.
				_gapPosition = position - aim;
				_gapScale = _currentScale - scale;
				_gapPending = false;
			}
			// A negative dt or TimeWeight never moves _elapsed backward.
			_elapsed += Mathf.Max(dt * _timeWeight, 0.0f);
			float t = (_duration > 0.0f) ? Mathf.Clamp01(_elapsed / _duration) : 1.0f;
			// This is an inverted smoothstep that falls from 1 to 0. At a quarter of the duration
			// 84% of the gap remains, and at half 50%. A duration of 0 removes the gap at once.
			t = 1.0f - t * t * (3.0f - 2.0f * t);
			aim += _gapPosition * t;
			scale += _gapScale * t;

			// The aim with the gap added is then approached at the eased weight, so both
			// smoothings apply together.
			position = Vector2.Lerp(position, aim, Ease_(_moveWeight, dt));
			_currentScale = Mathf.Lerp(_currentScale, scale, Ease_(_zoomWeight, dt));
		}

		Camera cam = camera;
		if (cam != null) {
			// The size is updated even in None mode, so scale changes made by other code still
			// show.
			cam.orthographicSize = OrthoHeight;
		}

		Vector3 p = transform.position;
		p.x = position.x + _shakeOffset.x;
		p.y = position.y + _shakeOffset.y;
		transform.position = p;
		_appliedShake = _shakeOffset;

		// The list is copied and cleared first, so objects registered during SendMessage wait for
		// the next frame. With no player, the queue is still cleared and nothing is sent.
		GameObject[] callbacks = _callbacks.ToArray();
		_callbacks.Clear();
		foreach (GameObject go in callbacks) {
			if (go != null && _playerObject != null) {
				go.SendMessage("OnCameraFixed", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
}
