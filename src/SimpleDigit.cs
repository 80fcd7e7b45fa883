/*
 * Shows one digit by putting the sprite at index Number of the sprite list onto a SpriteRenderer.
 * In Awake it falls back to the SpriteRenderer on the same object and draws the current number;
 * every later Number assignment redraws at once.
 */
using UnityEngine;
using System.Collections.Generic;

// 数字1桁: 0〜9のスプライトから今の数字の絵を出す.
public class SimpleDigit : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer _renderer = null;
    [SerializeField]
    protected List<Sprite> _numbers = new List<Sprite>();
    [SerializeField]
    protected bool _visible = true;

    protected int _number = 0;

    /// <summary>
    /// Only stores the flag; SimpleNumber hides the object itself with SetActive.
    /// </summary>
    public bool IsVisible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    public int Number
    {
        get { return _number; }
        set
        {
            _number = value;
            Apply_();
        }
    }

    protected virtual void Awake()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
        }
        Apply_();
    }

    // 今の数字の絵の幅
    public float CurrentWidth()
    {
        return CurrentBounds().size.x;
    }

    public Bounds CurrentBounds()
    {
        // A negative or out-of-range number, or a missing sprite, gives empty Bounds, so
        // CurrentWidth returns 0.
        if (_numbers == null || _number < 0 || _numbers.Count <= _number || _numbers[_number] == null)
        {
            return new Bounds();
        }
        return _numbers[_number].bounds;
    }

    private void Apply_()
    {
        // Out of range, the renderer keeps whatever sprite it showed before.
        if (_renderer == null || _numbers == null || _number < 0 || _numbers.Count <= _number)
        {
            return;
        }
        _renderer.sprite = _numbers[_number];
    }
}
