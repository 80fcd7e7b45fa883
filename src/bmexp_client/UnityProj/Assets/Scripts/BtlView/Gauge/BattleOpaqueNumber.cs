/*
 * Shows an integer in a fixed row of digit sprites and draws leading zero slots at half alpha.
 * Value only records the request. Update redraws when the request differs from the last drawn
 * number, writing each slot's digit and position from right to left. Digits and Align reset the
 * cached number through Invalidate to force a redraw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Battle {

  public class BattleOpaqueNumber : MonoBehaviour {

    public enum Alignment {
      Left,
      Center,
      Right,
    }

    private const int MaxLength = 10;
    /// <summary>
    /// Half-transparent white, used for slots above the highest nonzero digit.
    /// </summary>
    private static Color Opeque = new Color(1, 1, 1, 0.5f);
    private List<SimpleDigit> Numbers {
      get { return _digits ?? (_digits = new List<SimpleDigit>()); }
    }

    [SerializeField]
    private GameObject _digitPrefab;

    [SerializeField]
    private int _digitCount = 1;

    [SerializeField]
    private int _reqNum;

    private List<SimpleDigit> _digits;
    /// <summary>
    /// Starts at int.MinValue so the first Update draws.
    /// </summary>
    int _curNum = int.MinValue;

    [SerializeField]
    private Alignment _align = Alignment.Right;

    [SerializeField]
    private float _width = 64;

    [SerializeField]
    private Vector3 _offset = Vector3.zero;

    [SerializeField]
    private bool _kerning;

    /// <summary>
    /// Clamps the count to MaxLength. The pool of digit objects grows but never shrinks, and every
    /// pooled digit is reactivated.
    /// </summary>
    public int Digits {
      set {
        if (value >= MaxLength) {
          value = MaxLength;
        }

        for (int i = Numbers.Count; value > i; ++i) {
          var obj = Object.Instantiate(_digitPrefab) as GameObject;
          Numbers.Add(obj.GetComponent<SimpleDigit>());
          obj.transform.parent = this.transform;
          obj.layer = this.gameObject.layer;
          obj.transform.localScale = Vector3.one;
        }

        foreach (var v in Numbers) {
          v.IsVisible = true;
          v.gameObject.SetActive(true);
        }

        _digitCount = value;
        this.Invalidate();
      }

      get { return _digitCount; }
    }

    public int Value {
      set {
        _reqNum = value;
      }
      get { return _reqNum; }
    }

    public Alignment Align {
      set {
        _align = value;
        this.Invalidate();
      }

      get { return _align; }
    }

    /// <summary>
    /// Changing Offset alone doesn't force a redraw; the new offset is used at the next value
    /// change or Invalidate.
    /// </summary>
    public Vector3 Offset {
      set { _offset = value; }
      get { return _offset; }
    }

    /// <summary>
    /// Runs the Digits setter with the serialized count to build the digit pool.
    /// </summary>
    private void Start() {
      this.Digits = _digitCount;
    }
    
    private void Update() {
      if (_curNum == _reqNum) {
        return;
      }
      _curNum = _reqNum;

      // Slot 0 takes the lowest digit. Max ends as one past the highest nonzero slot, and is at
      // least 1. For 305 in five slots, the digits are 5,0,3,0,0 and max is 3.
      int value = _curNum;
      int max = 1;
      for (int i = 0; i < _digitCount; ++i) {
        int num = value % MaxLength;
        if (num != 0) {
          max = 1 + i;
        }
        var vv = Numbers[i];
        vv.Number = num;

        value /= MaxLength;
      }

      var pos = _offset;
      var width = 0f;

      // With kerning, the width sums each slot's sprite width plus _width, but only the first max
      // slots are moved.
      if (_kerning) {
        for (int i = 0; i < _digitCount; ++i) {
          var d = Numbers[i];

          width += d.CurrentWidth() + _width;
        }

        if (_align == Alignment.Left) {
          pos.x += width;
        } else if (_align == Alignment.Center) {
          pos.x += width * 0.5f;
        } else {
          pos.x += 0;
        }

        for (int i = 0; i < max; ++i) {
          var d = Numbers[i];
          d.transform.localPosition = pos;
          pos.x -= d.CurrentWidth() + _width;
        }
      } else {
        // Left alignment starts right by the full width and Center by half; each slot then steps
        // left by _width. With _width 64, max 3 and Left, the slots sit at 192, 128, 64, 0 and -64
        // from the offset.
        width = _width * max;

        if (_align == Alignment.Left) {
          pos.x += width;
        } else if (_align == Alignment.Center) {
          pos.x += width * 0.5f;
        } else {
          pos.x += 0;
        }

        for (int i = 0; i < _digitCount; ++i) {
          var d = Numbers[i];
          d.transform.localPosition = pos;
          pos.x -= _width;
        }
      }

      // Slots at or above max draw translucent, such as the two leading zeros of 00305.
      for (int i = 0; i < _digitCount; ++i) {
        var d = Numbers[i];
        var renderer = d.GetComponent<SpriteRenderer>();
        renderer.color = i < max ? Color.white : Opeque;
      }
    }

    private void Invalidate() {
      _curNum = int.MinValue;
    }
  }

}
