/*
 * Drives the field camera's shake offset for a fixed time after the command wakes. Each tick, the
 * elapsed fraction of that time samples the amplitude curve to blend between the minimum and
 * maximum offsets. The distance from the owner unit to the camera samples the decay curve, which
 * scales the blended offset. The camera is found by name in Awake; without it the values are still
 * computed but nothing is written.
 */
using UnityEngine;
using Pluto.Battle;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdShake
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdShake : PLCmdBase
		{
			/// <summary>
			/// Shake duration in frames, turned into seconds in Awake.
			/// </summary>
			[SerializeField]
			private	int _lifeFrame = 30;

			[SerializeField]
			private	Vector2 _minValue = Vector2.zero;

			[SerializeField]
			private	Vector2 _maxValue = Vector2.zero;

			/// <summary>
			/// Evaluated over 0 to 1, the elapsed fraction of the lifetime; 0 gives _minValue and 1
			/// gives _maxValue.
			/// </summary>
			[SerializeField]
			private	AnimationCurve _amplitude = new AnimationCurve();

			/// <summary>
			/// Evaluated over the distance between the owner and the camera in world units.
			/// </summary>
			[SerializeField]
			private	AnimationCurve _decay = new AnimationCurve();

			private	float _lifetime;

			private	float _worktime;

			private	BattleCamera _camera;

			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド名.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string CommandName
			{
				get {
					return "shake";
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// 生存時間(秒間タイム)
			/// </summary>
			//---------------------------------------------------------------------------
			public float Lifetime
			{
				get {
					return _lifetime;
				}
				set {
					_lifetime = value;
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// 最小値
			/// </summary>
			//---------------------------------------------------------------------------
			public Vector2 MinValue
			{
				get {
					return _minValue;
				}
				set {
					_minValue = value;
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// 最大値
			/// </summary>
			//---------------------------------------------------------------------------
			public Vector2 MaxValue
			{
				get {
					return _maxValue;
				}
				set {
					_maxValue = value;
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// 振幅
			/// </summary>
			//---------------------------------------------------------------------------
			public AnimationCurve Amplitude
			{
				get {
					return _amplitude;
				}
				set {
					_amplitude = value;
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// 距離に応じた減衰カーブ
			/// </summary>
			//---------------------------------------------------------------------------
			public AnimationCurve Decay
			{
				get {
					return _decay;
				}
				set {
					_decay = value;
				}
			}

			//=========================================================================
			// mono
			//=========================================================================
			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Awake()
			{
				base.Awake();

				// Frames are divided by 60 to get seconds, so the default 30 frames give 0.5.
				_lifetime = (float)_lifeFrame / 60.0f;

				// The camera is looked up once per Awake by object name, and a missing object
				// leaves _camera null.
				GameObject go =	GameObject.Find("FieldCamera");	
				if (go != null) {
					_camera = go.GetComponent<BattleCamera>();
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Start()
			{
				return;
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Update()
			{
				return;
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// Update
			/// </summary>
			//---------------------------------------------------------------------------
			public override bool Tick(float dt)
			{
				if (base.Tick(dt) != true) {
					return false;
				}

                //	リクエスト受け付け状態ならば
				if (IsRunning == true && IsWakeUp == false) {
					IsWakeUp = true;
                    // The elapsed time is reset on each wake, so waking again restarts the shake.
                    _worktime = 0.0f;
                }

				// The window runs while _worktime <= _lifetime, so the last tick can go past the
				// lifetime, and the clamp below keeps e at 1. The command does not clear the
				// offset afterwards, so the last value written comes from the curves near e = 1.
				if (IsWakeUp == true && _worktime <= _lifetime) {
					_worktime += dt;

					Vector2 o = (Vector2)OwnerUnit.transform.position;
					// Without a camera the distance is zero, so the decay curve is read at 0.
					Vector2 c = (_camera != null) ? (Vector2)_camera.transform.position : o;
					// Example: lifetime 0.5 and worktime 0.25 give e = 0.5.
					float e = Mathf.Clamp01(_worktime / _lifetime);
					float ap = _amplitude.Evaluate(e);
					float dy = _decay.Evaluate((c - o).magnitude);
					// Example: min (0,0), max (0.2,0.4), ap 0.5 and dy 0.5 give (0.05,0.1).
					Vector2 mag = Vector2.Lerp(_minValue, _maxValue, ap) * dy;
					if (_camera != null) {
						_camera.ShakeOffset = mag;
					}
				}

				return true;
			}
		}
	}
}
