/*
 * Drives a sprite gauge bar by scaling this object's transform on x in proportion to a 0–100 value
 * that eases toward a target value a step per frame. Awake assigns the sprite and applies the
 * configured size and color through ModifyGaugeSize. Each Update moves _startGauge toward
 * _endGauge, reapplies size and color when any watched setting changed, and then rewrites the x
 * scale from the current value. The step is a fraction of the remaining distance, clamped between
 * two configurable bounds.
 */
using UnityEngine;

public class SpriteGauge : MonoBehaviour
{
    /// <summary>
    /// Gauge values are percentages: 0 gives zero width and 100 gives the full inner width.
    /// </summary>
    private const float GaugeMin = 0f;
    private const float GaugeMax = 100f;

    [SerializeField]
    private Sprite  _gaugeSpr;

    [SerializeField]
    private float   _gaugeWidth = 60f;

    [SerializeField]
    private float   _gaugeHeight = 1f;

    [SerializeField]
    private float   _gaugeOfs;

    [SerializeField, Range(GaugeMin, GaugeMax)]
    private float   _endGauge = GaugeMax;

    /// <summary>
    /// The default lies below the range, so the first Update takes the negative branch and jumps
    /// straight to _endGauge instead of animating.
    /// </summary>
    [SerializeField, Range(GaugeMin, GaugeMax)]
    private float   _startGauge = float.MinValue;

    /// <summary>
    /// Fraction of the remaining distance moved per frame before the step is clamped.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    private float   _addGaugeAccelerate = .1f;

    /// <summary>
    /// Upper cap on a single step: a larger computed step is cut down to this value.
    /// </summary>
    [SerializeField, Range(0, 20)]
    private float   _startGaugeAccelerate = 5f;

    /// <summary>
    /// Lower floor on a single step, so the gauge still reaches the target when the proportional
    /// step gets tiny.
    /// </summary>
    [SerializeField, Range(0.0f, 20.0f)]
    private float   _maxGaugeAccelerate = 1f;

    [SerializeField]
    private Color   _gaugeColor = Color.white;

    /// <summary>
    /// Copies of the last applied settings, compared in Update to detect changes made through the
    /// inspector or the public properties.
    /// </summary>
    private float   _nowWidth;
    private float   _nowHeight;
    private Color   _nowColor = Color.white;
    private float   _nowOfs;

    private float   _addAccelerate;

    private SpriteRenderer _sprRenderer;

    public float    GaugeWidth          { get { return _gaugeWidth; } set { _gaugeWidth = value; } }
    public float    GaugeHeight         { get { return _gaugeHeight; } set { _gaugeHeight = value; } }
    /// <summary>
    /// Clamped to [0, 100]: setting 150 stores 100 and setting -5 stores 0. StartGauge clamps the
    /// same way, so writing it starts an animation from that point.
    /// </summary>
    public float    EndGauge
    {
        get
        {
            return _endGauge;
        }

        set
        {
            if( value > GaugeMax )
            {
                value = GaugeMax;
            }

            if( value < 0.0f )
            {
                value = 0.0f;
            }

            _endGauge = value;
        }
    }

    public float    StartGauge
    {
        get
        {
            return _startGauge;
        }

        set
        {
            if( value > GaugeMax )
            {
                value = GaugeMax;
            }

            if( value < 0.0f )
            {
                value = 0.0f;
            }

            _startGauge = value;
        }
    }

    public float    AddGaugeAccelerate      { get { return _addGaugeAccelerate; } set { _addGaugeAccelerate = value; } }
    public float    StartGaugeAccelerate    { get { return _startGaugeAccelerate; } set { _startGaugeAccelerate = value; } }
    public float    MaxGaugeAccelerate      { get { return _maxGaugeAccelerate; } set { _maxGaugeAccelerate = value; } }

    void Awake()
    {
        _sprRenderer = GetComponent<SpriteRenderer>();

        if( _gaugeSpr != null && _sprRenderer != null )
        {
            _sprRenderer.sprite = _gaugeSpr;
        }

        ModifyGaugeSize();
    }

    /// <summary>
    /// Copies the current settings into the _now fields and applies the height, color and the x
    /// scale for the current gauge value. It does nothing without a SpriteRenderer.
    /// </summary>
    private void ModifyGaugeSize()
    {
        if( _sprRenderer == null )
        {
            return;
        }

        _addAccelerate = _startGaugeAccelerate;

        _nowWidth = _gaugeWidth;
        _nowHeight = _gaugeHeight;
        _nowColor = _gaugeColor;
        _nowOfs = _gaugeOfs;

        var size = transform.localScale;
        // The offset is removed from both ends: width 60, offset 5 and gauge 50 give (60 − 10) ×
        // 0.5 = 25.
        size.x = ( _gaugeWidth - _gaugeOfs * 2.0f ) * ( _startGauge * 0.01f );
        size.y = _gaugeHeight;
        transform.localScale = size;

        _sprRenderer.color = _gaugeColor;
    }

    void Update()
    {
        // Steps are applied per Update call and are not scaled by frame time.
        if( _startGauge < _endGauge )
        {
            if( _startGauge >= 0.0f )
            {
                // With start 20, end 80 and fraction 0.1 the step is 6, capped at 5, giving 25.
                // With start 78 the step is 0.2, raised to the floor of 1, giving 79. The
                // overshoot clamp below then stops the value exactly on the target.
                _addAccelerate = (_endGauge - _startGauge) * _addGaugeAccelerate;

                if( _addAccelerate > _startGaugeAccelerate )
                {
                    _addAccelerate = _startGaugeAccelerate;
                }
                else
                if( _addAccelerate < _maxGaugeAccelerate)
                {
                    _addAccelerate = _maxGaugeAccelerate;
                }

                _startGauge += _addAccelerate;

                if( _startGauge > _endGauge )
                {
                    _startGauge = _endGauge;
                }
            }
            else
            {
                // A negative current value snaps to the target with no animation.
                _startGauge = _endGauge;
            }
        }
        else
        if( _startGauge > _endGauge )
        {
            if( _startGauge >= 0.0f )
            {
                _addAccelerate = (_startGauge - _endGauge) * _addGaugeAccelerate;

                if( _addAccelerate > _startGaugeAccelerate )
                {
                    _addAccelerate = _startGaugeAccelerate;
                }
                else
                if( _addAccelerate < _maxGaugeAccelerate)
                {
                    _addAccelerate = _maxGaugeAccelerate;
                }

                _startGauge -= _addAccelerate;

                if( _startGauge < _endGauge )
                {
                    _startGauge = _endGauge;
                }
            }
            else
            {
                _startGauge = _endGauge;
            }
        }

        // A change to any of these four settings triggers a full reapply before the per-frame
        // resize.
        if( _nowWidth != _gaugeWidth ||
            _nowHeight != _gaugeHeight ||
            _nowOfs != _gaugeOfs ||
            _nowColor != _gaugeColor )
        {
            ModifyGaugeSize();
        }

        if( _sprRenderer == null )
        {
            return;
        }

        // Only x changes per frame; the y scale is set in ModifyGaugeSize.
        var size = transform.localScale;
        size.x = ( _gaugeWidth - _gaugeOfs * 2.0f ) * ( _startGauge * 0.01f );
        transform.localScale = size;
    }
}
