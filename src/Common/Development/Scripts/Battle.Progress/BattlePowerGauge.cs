/*
 * Drives the pull gauge drawn around a battle unit. External touch handlers start, track and end a
 * drag, and a StateStack switches between idle and pull behaviour each frame. The handlers only
 * store a requested scale and angle. Update copies those into the arrow and fletching transforms,
 * picks the ball sprite by Element and pushes Force to the guide UI. Length, Ratio, Force and
 * Angle are read from the anchor point _p0 and the touch point _p1, and ScreenToRadius_ turns
 * their pixel distance into world units.
 */
using System.Collections.Generic;
using UnityEngine;
using static gv;

namespace Pluto.Battle
{
	public class BattlePowerGauge : MonoBehaviour
	{
		public BattleGuideUI GuideUI
		{
			get { return _guideUI; }
			set { _guideUI = value; }
		}

		[SerializeField]
		private BattleController _controller = null;
		[SerializeField]
		private BattleDrawStars _starsUI = null;
		[SerializeField]
		private BattleGuideUI _guideUI = null;
		/// <summary>
		/// Not serialized, so it must be set through Locator before any touch handler, Angle or
		/// OnCameraFixed runs, because each of them reads its position.
		/// </summary>
		private GameObject _goLocator = null;
		[SerializeField]
		private GameObject _goArrow = null;
		[SerializeField]
		private GameObject _goBall = null;
		[SerializeField]
		private GameObject _goFletching = null;
		/// <summary>
		/// Update indexes this list directly by Element, so Element must stay within 0..Count-1.
		/// </summary>
		[SerializeField]
		private List<Sprite> _ballSprites = new List<Sprite>();
		private BattleCamera _fieldCamera = null;
		[SerializeField]
		private AnimationCurve _angleCurve = new AnimationCurve();
		public GameObject Locator
		{
			get { return _goLocator; }
			set { _goLocator = value; }
		}
		public int Element
		{
			get { return _element; }
			set { _element = value; }
		}
		enum Modes
		{
			None,
			Idle,
			Pull,
			Cancelled,
			Max,
		}


		private Modes _mode = Modes.None;
		private float _timer = 0.0f;
		private int _element = 0;
		private float _currentScale = 1.0f;
		private float _requestScale = 1.0f;
		private float _currentAngle = 0.0f;
		private float _requestAngle = 0.0f;
		private Vector3 _p0 = Vector3.zero;
		private Vector3 _p1 = Vector3.zero;
		/// <summary>
		/// These defaults are overwritten on every ApplyTouchBegin from the controller's values,
		/// which are divided by the camera scale unless IsPullSwipeScaling is set.
		/// </summary>
		private Vector3 _pullSwipeP = new Vector3(0.5f, 1.0f, 0);
		private float _pullSwipeEndR = 1.5f;
		private float _pullSwipeMinR = 1.75f;
		private float _pullSwipeMaxR = 3.0f;
		/// <summary>
		/// Set once a drag reaches the minimum radius inside the cancel angle. After that it stays
		/// set for the rest of the drag, because only StatePull_ clears it when the state begins.
		/// </summary>
		private bool _pullEnabled = false;
		/// <summary>
		/// Pull distance as a fraction of the maximum radius, reading 0 below the minimum radius.
		/// With min 1.75 and max 3.0, a radius of 2.4 gives 0.8 and a radius of 1.0 gives 0.
		/// </summary>
		public float Length
		{
			get
			{
				if (_mode != Modes.Pull)
					return 0.0f;

				var inMin = _pullSwipeMinR;
				var inMax = _pullSwipeMaxR;

				var length = ScreenToRadius_(_p0, _p1);
				if (length < inMin)
					length = 0.0f;
				else if (length > inMax)
					length = inMax;

				return length / inMax;
			}
		}
		/// <summary>
		/// Maps the pull distance linearly from [min, max] onto [0, 1], clamped at both ends. With
		/// min 1.75 and max 3.0, a radius of 2.4 gives (2.4 - 1.75) / 1.25 = 0.52.
		/// </summary>
		public float Ratio
		{
			get
			{
				if (_mode != Modes.Pull)
					return 0.0f;

				var inMin = _pullSwipeMinR;
				var inMax = _pullSwipeMaxR;

				var length = ScreenToRadius_(_p0, _p1);
				if (length < inMin)
					length = inMin;
				else if (length > inMax)
					length = inMax;

				return (length - inMin) / (inMax - inMin);
			}
		}
		/// <summary>
		/// The unit direction comes from the current angle as a fraction of 360, reshaped by
		/// _angleCurve and turned back into radians. Its length is lerped from PullForceMin to
		/// PullForceMax by Ratio, so outside Pull the length is PullForceMin.
		/// </summary>
		public Vector2 Force
		{
			get
			{
				Vector2 a = Vector2.zero;
				var angle = _currentAngle / 360.0f;
				angle = _angleCurve.Evaluate(angle) * Mathf.PI * 2.0f;
				a = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
				return a * Mathf.Lerp(_controller.PullForceMin, _controller.PullForceMax, Ratio);
			}
		}
		public bool PullEnabled
		{
			get
			{
				var b = true;
				return _mode == Modes.Pull && _pullEnabled == b;
			}
		}
		/// <summary>
		/// Direction in degrees from the touch point toward the locator's screen point, in (-180,
		/// 180]. A value of 0 means the touch sits directly left of the locator.
		/// </summary>
		public float Angle
		{
			get
			{
				if (!PullEnabled) return 0.0f;

				Vector3 a = _controller.FieldToScreenPoint(_goLocator.transform.position) - _p1;
				float angle = Mathf.Atan2(a.y, a.x) * Mathf.Rad2Deg;
				return angle;
			}
		}

		private StateStack _stateStack = new StateStack();
		private StateStack State
		{
			get { return _stateStack; }
		}

		void Start()
		{
			// Update and the touch handlers read _fieldCamera, so Start must run before either of
			// them.
			_fieldCamera = _controller.FieldCamera.GetComponent<BattleCamera>();
			State.Push(StateIdle_);
		}

		void Update()
		{
			// The timer wraps every 1.5 seconds and drives the idle ball bob in OnCameraFixed.
			_timer += Director.DeltaTime;
			if (_timer > 1.5f)
				_timer -= 1.5f;

			// The state logic runs first, so any scale or angle it requests is applied in this
			// same frame.
			State.Update();

			_currentScale = _requestScale;
			_currentAngle = _requestAngle;

			Vector3 s = new Vector3(_currentScale, _currentScale, 1.0f);
			// The arrow and fletching are rotated by the requested angle minus 45 degrees.
			Quaternion r = Quaternion.AngleAxis(_currentAngle - 45.0f, Vector3.forward);

			_goArrow.transform.localScale = s;
			_goArrow.transform.localRotation = r;
			_goFletching.transform.localScale = s;
			_goFletching.transform.localRotation = r;
			
			// The ball counter-scales against the camera's CurrentScale: at a scale of 2.0 it is
			// drawn at 0.5.
			var scale = 1.0f / _fieldCamera.CurrentScale;
			_goBall.transform.localScale = new Vector3(scale, scale, 1.0f);
			_goBall.GetComponent<SpriteRenderer>().sprite = _ballSprites[_element];
			
			_fieldCamera.SendMessage("RegisterCallback", gameObject, SendMessageOptions.DontRequireReceiver);

			if (_guideUI != null)
			{
				if (PullEnabled)
					_guideUI.Force = Force;
				else
					_guideUI.Force = Vector3.zero;
			}
		}

		/// <summary>
		/// Resets the arrow scale to PullArrowMin and swaps the top state to idle, which hides the
		/// arrow, fletching and stars.
		/// </summary>
		public bool ApplyModeIdle()
		{
			ApplyScaleChanged(_controller.PullArrowMin);

			_mode = Modes.Idle;
			State.Swap(StateIdle_);
			return true;
		}

		/// <summary>
		/// Hit test for starting a drag; it answers only in Idle and changes nothing. The allowed
		/// radius is lerped from PullStartMinR to PullStartMaxR by where the camera scale sits
		/// between MinScale and MaxScale, so a scale exactly halfway gives their average.
		/// </summary>
		public bool QueryTouchBegin(Vector3 p)
		{
			if (_mode != Modes.Idle)
				return false;

			var cr = 1.0f;
			if (!_controller.IsPullSwipeScaling)
				cr = _fieldCamera.CurrentScale;

			var center = _controller.PullStartP / cr;
			var scale = _fieldCamera.CurrentScale;
			var s_min = _fieldCamera.MinScale;
			var s_max = _fieldCamera.MaxScale;
			var ratio = (scale - s_min) / (s_max - s_min);

			var inMin = _controller.PullStartMinR;
			var inMax = _controller.PullStartMaxR;
			var range = Mathf.Lerp(inMin, inMax, ratio);
			center = _controller.FieldToScreenPoint(_goLocator.transform.position + center);
			var length = ScreenToRadius_(p, center);
			return (length <= range);
		}

		/// <summary>
		/// Fixes the swipe radii for this drag, so later zoom changes do not resize them. It then
		/// sets _p0 to the anchor's screen point and _p1 to the touch, and enters Pull with the
		/// pull not yet armed.
		/// </summary>
		public bool ApplyTouchBegin(Vector3 p)
		{
			if (_mode != Modes.Idle)
				return false;

			var cr = 1.0f;
			if (!_controller.IsPullSwipeScaling)
				cr = _fieldCamera.CurrentScale;

			_pullSwipeP = _controller.PullSwipeP / cr;
			_pullSwipeEndR = _controller.PullSwipeEndR / cr;
			_pullSwipeMinR = _controller.PullSwipeMinR / cr;
			_pullSwipeMaxR = _controller.PullSwipeMaxR / cr;

			_p0 = _controller.FieldToScreenPoint(_goLocator.transform.position + _pullSwipeP);
			_p1 = p;

			_mode = Modes.Pull;
			_pullEnabled = false;
			State.Swap(StatePull_);
			return true;
		}

		/// <summary>
		/// Recomputes the anchor on every call because the locator can move. Returns false when the
		/// drag is rejected: an armed pull that falls back inside the end radius, or a pull that
		/// reaches the minimum radius outside the cancel angle.
		/// </summary>
		public bool ApplyTouchMove(Vector3 p)
		{
			if (_mode != Modes.Pull)
				return false;

			// Pixel movement since the last call. StatePull_ passes the stored point, so d is 0 on
			// that call and the scale is left alone.
			var d = (p - _p1).magnitude;

			_p0 = _controller.FieldToScreenPoint(_goLocator.transform.position + _pullSwipeP);
			_p1 = p;

			var length = ScreenToRadius_(_p0, _p1);
			Vector3 a1 = _controller.FieldToScreenPoint(_goLocator.transform.position) - _p1;
			float angle = Mathf.Atan2(a1.y, a1.x) * Mathf.Rad2Deg;

			var cancelAngle = _controller.PullCancelAngle;
			if (_pullEnabled)
			{
				if (length < _pullSwipeEndR)
					return false;
			}
			else
			{
				// Below the minimum radius the pull stays unarmed, but the angle still follows the
				// finger.
				if (length < _pullSwipeMinR)
				{
				}
				else
				{
					if (Mathf.Abs(angle) <= cancelAngle)
					{
						_pullEnabled = true;
					}
					else
					{
						return false;
					}
				}
			}

			if (d >= 1.0f)
			{
				var value = Mathf.Lerp(_controller.PullArrowMin, _controller.PullArrowMax, Ratio);
				ApplyScaleChanged(value);
			}

			// Once armed, swinging past the cancel angle still updates the scale above but leaves
			// the angle frozen.
			if (_pullEnabled && length >= _pullSwipeMinR && Mathf.Abs(angle) > cancelAngle)
				return false;

			// The angle is clamped to +/- PullBorderAngle and negative values are wrapped into
			// 0..360. With a border of 60, -75 becomes -60 and then 300.
			var angleMax = _controller.PullBorderAngle;
			if (angle > angleMax) angle = angleMax;
			if (angle < -angleMax) angle = -angleMax;
			if (angle < 0.0f) angle += 360.0f;
			ApplyAngleChanged(angle);
			return true;
		}

		/// <summary>
		/// Only resets the arrow scale; the mode stays Pull until ApplyModeIdle is called.
		/// </summary>
		public void ApplyTouchEnd()
		{
			ApplyScaleChanged(_controller.PullArrowMin);
		}

		public void ApplyScaleChanged(float value)
		{
			_requestScale = value;
		}

		public void ApplyAngleChanged(float value)
		{
			_requestAngle = value;
		}

		/// <summary>
		/// Scales the pixel distance by its share of the screen height times twice OrthoHeight. For
		/// example, 250 px on a 1000 px screen with OrthoHeight 5 gives 250 / 1000 * 10 = 2.5.
		/// </summary>
		private float ScreenToRadius_(Vector3 p0, Vector3 p1)
		{
			var m = new Vector2(0.0f, Screen.height);
			float r0 = (p0 - p1).magnitude / m.magnitude * (_controller.OrthoHeight * 2.0f);
			return r0;
		}

		/// <summary>
		/// Moves the gauge onto the locator in state space. While the pull is unarmed it only bobs
		/// the ball. Once armed it places the fletching behind the gauge along the arrow direction,
		/// at the pull radius capped at the maximum, and lays the stars along the same line.
		/// </summary>
		private void OnCameraFixed()
		{
			Vector3 pos0 = _controller.FieldToScreenPoint(_goLocator.transform.position);
			var pos = _controller.ScreenToStatePoint(pos0);
			pos.z = 1.0f;
			transform.position = pos;

			var length = ScreenToRadius_(pos0, _p1);
			if (length > _pullSwipeMaxR)
				length = _pullSwipeMaxR;

			var a = _currentAngle * Mathf.Deg2Rad;
			var ra = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
			var offset = ra * length;

			if (!PullEnabled)
			{
				pos = Vector3.zero;
				// One full sine cycle per 1.5-second timer period, with an amplitude of 0.03
				// units.
				pos.y = Mathf.Sin(_timer / 1.5f * 360.0f * Mathf.Deg2Rad) * 0.03f;
				pos.z = 1;
				_goBall.transform.localPosition = pos;
				return;
			}
			else
			{
				_goFletching.transform.position = (pos - offset);
				_goBall.transform.localPosition = new Vector3(0.0f, 0.0f, 0.5f);
				_starsUI.SetPosition(Vector3.zero, ra * -(length - 0.5f * _currentScale));
				_starsUI.Scale = _goFletching.transform.localScale;
			}
		}

		private StateStack.Result StateIdle_()
		{
			var r = StateStack.Result.Yield;
			if (State.Begin)
			{
				_goFletching.transform.localPosition = Vector3.zero;
				_goArrow.SetActive(false);
				_goFletching.SetActive(false);
				_starsUI.gameObject.SetActive(false);
			}
			return r;
		}

		/// <summary>
		/// Re-running ApplyTouchMove with the last touch each frame keeps the anchor following the
		/// locator while the finger is still.
		/// </summary>
		private StateStack.Result StatePull_()
		{
			var r = StateStack.Result.Yield;
			if (State.Begin)
			{
				_pullEnabled = false;
			}
			if (_pullEnabled)
			{
				_goArrow.SetActive(true);
				_goFletching.SetActive(true);
				_starsUI.gameObject.SetActive(true);
			}
			ApplyTouchMove(_p1);
			return r;
		}

		/// <summary>
		/// Runs in two phases: it first resets the scale request and the fletching position, then
		/// waits until the current scale equals 1.0 before swapping to idle and returning Continue.
		/// </summary>
		private StateStack.Result StateCancelled_()
		{
			var r = StateStack.Result.Yield;
			if (State.Phase == 0)
			{
				ApplyScaleChanged(_controller.PullArrowMin);
				_goFletching.transform.position = Vector3.zero;
				State.Phase++;
			}
			else if (State.Phase == 1 && _currentScale == 1.0f)
			{
				State.Swap(StateIdle_);
				r = StateStack.Result.Continue;
			}
			return r;
		}

		/// <summary>
		/// Editor-only circles for the start and swipe radii around the locator, plus the border
		/// angle lines (green) and cancel angle lines (gray) pointing left from the swipe anchor.
		/// </summary>
		private void OnDrawGizmosSelected()
		{
			if (_goLocator == null) return;
			if (_controller == null) return;

			var center = _goLocator.transform.position;
			var scale = _fieldCamera.CurrentScale;

			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(center + _controller.PullStartP, _controller.PullStartMaxR);

			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(center + _controller.PullSwipeP, _controller.PullSwipeEndR * scale);

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(center + _controller.PullSwipeP, _controller.PullSwipeMinR * scale);

			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(center + _controller.PullSwipeP, _controller.PullSwipeMaxR * scale);

			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(_controller.PullStartP * -1.0f, new Vector3(0.75f, _goLocator.transform.localPosition.y, 0));

			var c0 = center + _controller.PullSwipeP;

			var a0 = _controller.PullBorderAngle * Mathf.Deg2Rad;
			var d0 = new Vector3(-Mathf.Cos(a0), Mathf.Sin(a0), 0) * (_controller.PullSwipeMaxR * 1.1f);
			var d1 = new Vector3(-Mathf.Cos(a0), -Mathf.Sin(a0), 0) * (_controller.PullSwipeMaxR * 1.1f);

			var a1 = _controller.PullCancelAngle * Mathf.Deg2Rad;
			var d2 = new Vector3(-Mathf.Cos(a1), Mathf.Sin(a1), 0) * (_controller.PullSwipeMaxR * 1.1f);
			var d3 = new Vector3(-Mathf.Cos(a1), -Mathf.Sin(a1), 0) * (_controller.PullSwipeMaxR * 1.1f);

			Gizmos.color = Color.green;
			Gizmos.DrawLine(c0, c0 + d0);
			Gizmos.DrawLine(c0, c0 + d1);

			Gizmos.color = Color.gray;
			Gizmos.DrawLine(c0, c0 + d2);
			Gizmos.DrawLine(c0, c0 + d3);
		}
	}
}
