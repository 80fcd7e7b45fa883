/*
 * Draws an int as a row of SimpleDigit objects made from a prefab, with the lowest digit first.
 * Update redraws only when the requested value differs from the one last drawn. It splits the
 * value into decimal digits, hides leading zeros unless padding is on, and steps each digit left
 * from the offset by a fixed width, or by the sprite width plus that gap when kerning is on.
 * Setting Digits or Align resets the remembered value, which forces a redraw on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

// 数字の表示: 桁(SimpleDigit)を並べて値を出す. 右端を基準に、下の桁から左へ並べる.
public class SimpleNumber : MonoBehaviour
{
    public enum Alignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// An int has at most 10 decimal digits, so more digit objects would never be used.
    /// </summary>
    private const int MaxLength = 10;

    [SerializeField]
    private GameObject _digitPrefab;
    [SerializeField]
    private int _digits = 1;
    [SerializeField]
    private int _reqNum = 0;
    [SerializeField]
    private Alignment _align = Alignment.Right;
    [SerializeField]
    private float _width = 0.3f;
    [SerializeField]
    private Vector3 _offset = Vector3.zero;
    [SerializeField]
    private bool _kerning = false;
    [SerializeField]
    private bool _padding = false;

    private List<SimpleDigit> _numbers = new List<SimpleDigit>();
    /// <summary>
    /// int.MinValue means "nothing drawn yet", so the next Update always redraws. Width, Offset,
    /// IsKerning and IsPadding do not reset it, so changes to them show only once the value
    /// changes.
    /// </summary>
    private int _curNum = int.MinValue;

    protected List<SimpleDigit> Numbers
    {
        get { return _numbers; }
    }

    public int Digits
    {
        get { return _digits; }
        set
        {
            // DigitCreate only adds digit objects and never removes any. Lowering Digits makes
            // Update skip the extra objects, which keep their last state.
            DigitCreate(value);
            _curNum = int.MinValue;
        }
    }

    public int Value
    {
        get { return _reqNum; }
        set { _reqNum = value; }
    }

    protected int CurNum
    {
        get { return _curNum; }
        set { _curNum = value; }
    }

    protected int ReqNum
    {
        get { return _reqNum; }
        set { _reqNum = value; }
    }

    public Alignment Align
    {
        get { return _align; }
        set
        {
            _align = value;
            _curNum = int.MinValue;
        }
    }

    public float Width
    {
        get { return _width; }
        set { _width = value; }
    }

    public Vector3 Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    // 数字の絵の幅で詰めて並べるか
    public bool IsKerning
    {
        get { return _kerning; }
        set { _kerning = value; }
    }

    // 上の桁の0も出すか
    public bool IsPadding
    {
        get { return _padding; }
        set { _padding = value; }
    }

    protected virtual void Start()
    {
        // Builds the digits set in the inspector, unless the Digits setter already did.
        if (_numbers.Count < _digits)
        {
            DigitCreate(_digits);
        }
    }

    // 桁を作る (足りない分だけ)
    protected virtual void DigitCreate(int value)
    {
        if (value > MaxLength)
        {
            value = MaxLength;
        }
        for (int i = _numbers.Count; i < value; ++i)
        {
            // Without a prefab no digits are made, but _digits is still set, which is why Update
            // takes the smaller of the two counts.
            if (_digitPrefab == null)
            {
                break;
            }
            GameObject obj = Object.Instantiate(_digitPrefab) as GameObject;
            obj.transform.parent = transform;
            obj.layer = gameObject.layer;
            obj.transform.localScale = Vector3.one;
            _numbers.Add(obj.GetComponent<SimpleDigit>());
        }
        _digits = value;
    }

    protected virtual void Update()
    {
        if (_curNum == _reqNum)
        {
            return;
        }
        _curNum = _reqNum;

        // Only the lowest count digits are shown. For example, 12345 with 3 digits shows 345.
        int count = Mathf.Min(_digits, _numbers.Count);
        int value = _curNum;
        // Starting at 1 means a value of 0 still shows a single "0".
        int visible = 1;
        for (int i = 0; i < count; ++i)
        {
            // Digit i is (value / 10^i) % 10. For 305 the digits come out as 5, 0, 3, and visible
            // ends at 3.
            int number = value % 10;
            if (number != 0)
            {
                visible = 1 + i;
            }
            _numbers[i].Number = number;
            value /= 10;
        }
        if (_padding)
        {
            visible = count;
        }

        float total = 0f;
        for (int i = 0; i < visible && i < count; ++i)
        {
            // With kerning each digit adds its sprite width plus _width as a gap; without kerning
            // each digit adds _width.
            total += _kerning ? _numbers[i].CurrentWidth() + _width : _width;
        }

        Vector3 pos = _offset;
        // With Right the lowest digit sits at the offset. For 305 with width 0.3 the digits go at
        // 0, -0.3 and -0.6; Left adds the 0.9 total, giving 0.9, 0.6 and 0.3.
        if (_align == Alignment.Left)
        {
            pos.x += total;
        }
        else if (_align == Alignment.Center)
        {
            pos.x += total * 0.5f;
        }

        for (int i = 0; i < count; ++i)
        {
            SimpleDigit digit = _numbers[i];
            // Hidden digits are still positioned, so turning on padding later needs no other
            // layout step.
            digit.IsVisible = i < visible;
            digit.gameObject.SetActive(digit.IsVisible);
            digit.transform.localPosition = pos;
            pos.x -= _kerning ? digit.CurrentWidth() + _width : _width;
        }
    }
}
