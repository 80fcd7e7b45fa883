/*
 * Draws a horizontal bar by setting a child UISprite's width to a percentage of the frame's inner
 * width. Update animates the fill from StartGauge up to EndGauge with a per-frame step in
 * proportion to the remaining gap, while a drop in EndGauge snaps the bar at once. The _now*
 * fields snapshot the size, offset and colour, so a change to any of them through properties or
 * the inspector triggers a new layout on the next frame.
 */
using UnityEngine;
using System;

public class NguiGauge : MonoBehaviour {

	/// <summary>
	/// Both gauge values are percentages clamped to 0–100 by their setters and by the inspector
	/// Range attributes.
	/// </summary>
	private const float MaxEndGauge = 100f;

	private const float MinStartGauge = 0f;
	[SerializeField] private GameObject _gaugeObj;

	[SerializeField] [Range(MinStartGauge , MaxEndGauge)] private float _startGauge;
	
	[SerializeField] private float _gaugeWidth = 300;

	[SerializeField] private float _gaugeHeight = 40;

	[Range(MinStartGauge , MaxEndGauge)] [SerializeField] private float _endGauge = MaxEndGauge;

	private float _nowWidth;

	private float _nowHeight;

	/// <summary>
	/// Padding on each side, removed twice from the width before the fill percentage is applied.
	/// </summary>
	[SerializeField] private float _gaugeOfs = 10;

	private float _nowOfs;

	[SerializeField] [Range(0.0f,1.0f)] private float _AddGaugeAccelerate = 0.1f;

	private float _AddAccelerate;

	/// <summary>
	/// _StartGaugeAccelerate caps the per-frame step and _MaxGaugeAccelerate is its floor, as
	/// applied in Update.
	/// </summary>
	[SerializeField][Range(0.0f,20f)] private float _StartGaugeAccelerate = 5f;

	[Range(0.0f,20f)] [SerializeField] private float _MaxGaugeAccelerate = 1f;


	[SerializeField] private Color _gaugeColor = new Color (1, 1, 1, 1);
	private Color _nowColor = new Color (1, 1, 1, 1);

	public float GaugeWidth {
		get {
			return _gaugeWidth;
		}
		set {
			_gaugeWidth = value;
		}
	}

	public float GaugeHeight {
		get {
			return _gaugeHeight;
		}
		set {
			_gaugeHeight = value;
		}
	}

	public float EndGauge {
		get {
			return _endGauge;
		}
		set {
			if (value > MaxEndGauge) {
				value = MaxEndGauge;
			}else if (value < MinStartGauge) {
				value = MinStartGauge;
			}
			_endGauge = value;
		}
	}

	public float StartGauge {
		get {
			return _startGauge;
		}
		set {
			if (value > MaxEndGauge) {
				value = MaxEndGauge;
			}else if (value < MinStartGauge) {
				value = MinStartGauge;
			}
			_startGauge = value;
		}

	}

	public float AddGaugeAccelerate {
		get {
			return _AddGaugeAccelerate;
		}
		set {
			_AddGaugeAccelerate = value;
		}
	}

	// Use this for initialization
	void Awake () {

		if (_gaugeObj) {
			// Replaces the serialized prefab reference with the instantiated child, so all later
			// sizing acts on that copy.
			_gaugeObj = NGUITools.AddChild (gameObject , _gaugeObj);
		}
		SetGaugeSize ();
	}

	public void SetGaugeSize() {
		_AddAccelerate = _StartGaugeAccelerate;

		_nowWidth = _gaugeWidth;
		_nowHeight = _gaugeHeight;
		_nowColor = _gaugeColor;
		_nowOfs = _gaugeOfs;

		if (_gaugeObj) {
			UISprite gauge = _gaugeObj.GetComponent<UISprite>();
			if (gauge) {
				// E.g. width 300, offset 10, start 50: (300 - 20) * 0.5 = 140 pixels wide, placed
				// at x = -150 + 10 = -140.
				gauge.width = (int)((_gaugeWidth - (_gaugeOfs * 2)) * (_startGauge / MaxEndGauge));
				gauge.height = (int)((_gaugeHeight - 1));

				float colliderPosX = _gaugeWidth / 2f * -1 + _gaugeOfs;
				Vector3 localPos = _gaugeObj.transform.localPosition;
				localPos.x = colliderPosX;
				_gaugeObj.transform.localPosition = localPos;
				gauge.color = _gaugeColor;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (_startGauge < _endGauge) {

			// E.g. end 80, start 20, factor 0.1: gap 60 gives 6, capped to 5, so start becomes 25;
			// a gap of 5 gives 0.5, raised to the floor of 1.
			_AddAccelerate = (_endGauge - _startGauge) * _AddGaugeAccelerate;

			if (_AddAccelerate > _StartGaugeAccelerate) {
				_AddAccelerate = _StartGaugeAccelerate;
			} else if (_AddAccelerate < _MaxGaugeAccelerate) {
				_AddAccelerate = _MaxGaugeAccelerate;
			}

			_startGauge += _AddAccelerate;		

			// The last step can overshoot, so the fill is clamped to the target.
			if (_startGauge >= _endGauge) {
				_startGauge = _endGauge;
			}

			if (_gaugeObj) {
				UISprite gauge = _gaugeObj.GetComponent<UISprite>();
				if (gauge) {
					gauge.width = (int)((_gaugeWidth - (_gaugeOfs * 2)) * (_startGauge / MaxEndGauge));
				}
			}
			
		}else if (_startGauge > _endGauge) {
			// A lower target is applied without animation and the sprite is resized at once.
			_startGauge = _endGauge;

			SetGaugeSize ();
		}
		// Comparing against the snapshots taken in SetGaugeSize picks up changes to width, height,
		// offset or colour.
		if (_nowWidth != _gaugeWidth || _nowHeight != _gaugeHeight ||
			_nowOfs != _gaugeOfs || _nowColor != _gaugeColor) {
			SetGaugeSize();
		}
	}
}
