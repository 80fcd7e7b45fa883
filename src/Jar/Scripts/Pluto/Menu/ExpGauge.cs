/*
 * NGUI gauge that adds a second sprite beneath the main one to show a pending gain.
 * StartUnderGauge, clamped to 0–100, sets that sprite's width as a percentage of GaugeWidth, and
 * SwitchColor tints it.
 */
using UnityEngine;

/// <summary>経験値・スタミナのゲージ: 伸び方は NguiGauge のもの. 下に重ねたゲージで、強化後の伸び (StartUnderGauge) を見せる</summary>
public class ExpGauge : NguiGauge
{
	[SerializeField] private UISprite _underGauge;					// 強化後の伸びを見せるゲージ
	[SerializeField] private Color _switchColor = new Color(1f, 1f, 0f, 1f);	// 伸びがあるときの色

	private float _startUnderGauge;
	private bool _switchColorFlag;

	// 下のゲージの長さ (0〜100)
	public float StartUnderGauge
	{
		get { return _startUnderGauge; }
		set
		{
			_startUnderGauge = Mathf.Clamp(value, 0f, 100f);
			if (_underGauge != null)
			{
				// For example, GaugeWidth 200 and a value of 37.9 give 75.8, which the cast cuts
				// down to width 75.
				_underGauge.width = (int)(GaugeWidth * (_startUnderGauge / 100f));
			}
		}
	}

	// 伸びがあるときは下のゲージの色を変える
	public bool SwitchColor
	{
		get { return _switchColorFlag; }
		set
		{
			_switchColorFlag = value;
			if (_underGauge != null)
			{
				// Turning the flag off goes back to white, not to the sprite's earlier colour.
				_underGauge.color = value ? _switchColor : Color.white;
			}
		}
	}
}
