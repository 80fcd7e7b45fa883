/*
 * Lays out a total-damage number with a word sprite to its right, then sets up staggered entry and
 * jump tweens. Whenever the requested number changes, Update splits it into digits, shows only the
 * significant ones, and positions them right to left from the word using fixed or per-digit
 * (kerned) widths. It also sets each tween's delay and pins the x of each jump tween.
 * PlayTweenWithTagId then starts the tweens collected during the last layout pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotalDamageNumber : SimpleNumber
{
    /// <summary>
    /// Delay gap between consecutive entry tweens; jump tweens use a gap of 0.1.
    /// </summary>
    float _inDelayOnce = .05f;
    [SerializeField]
    private Pluto.Battle.BattleComboUI comboController;
    [SerializeField]
    private SpriteRenderer totalDamageWord;
    public float InDelayOnce
    {
        get { return _inDelayOnce; }
    }
    /// <summary>
    /// Adds nothing to the base digit creation.
    /// </summary>
    protected override void DigitCreate(int value)
    {
        base.DigitCreate(value);
    }


    // 숫자 다 합쳐진 가로폭 계산
    public float VisibleNumberAllWidth
    {
        get
        {
            float allWidth = 0f;
            List<SimpleDigit>.Enumerator itNum = Numbers.GetEnumerator();
            while (itNum.MoveNext())
            {
                SimpleDigit num = itNum.Current;
                if (!num.IsVisible)
                {
                    continue;
                }
                // Unlike the layout pass in Update, this total keeps the spacing after the last
                // visible digit.
                if (IsKerning)
                {
                    allWidth += num.CurrentWidth() + Width;
                }
                else
                {
                    allWidth += Width;
                }
            }
            allWidth += totalDamageWord.sprite.bounds.size.x;
            return allWidth;
        }
    }

    /// <summary>
    /// Creates the digit objects before any Update lays them out.
    /// </summary>
    void Awake()
    {
        DigitCreate(Digits);
    }

    UITweener[] _tweeners;
    
    protected override void Update()
    {
        // Layout and tween setup run only once per change of the requested number.
        if (CurNum == ReqNum)
        {
            return;
        }
        CurNum = ReqNum;

        int j = CurNum;
        int non_zero_position = 0;
        // Numbers[0] holds the ones digit. With Digits 6 and 3050, digits 0,5,0,3,0,0 are stored
        // and the highest non-zero one sits at index 3, so non_zero_position becomes 4.
        for (int i = 0; i < Digits; ++i)
        {
            int number = j % 10;
            if (number != 0)
            {
                non_zero_position = 1 + i;
            }
            SimpleDigit num = Numbers[i];
            num.IsVisible = false;
            num.Number = number;
            j /= 10;
        }

        // A value of 0 still shows one digit.
        if (non_zero_position == 0)
        {
            non_zero_position = 1;
        }

        // Padding shows every digit slot, including leading zeros.
        if (IsPadding)
        {
            non_zero_position = Digits;
        }

        Vector3 offset = Offset;
        float totalWidth = 0f;
        if (IsKerning)
        {
            #region 커닝일 경우
            // Word width plus each shown digit's width and spacing, minus one spacing because the
            // last digit has no neighbour.
            totalWidth = totalDamageWord.sprite.bounds.size.x;
            for (int k = 0; k < non_zero_position; ++k)
            {
                SimpleDigit num2 = Numbers[k];
                totalWidth += num2.CurrentWidth() + Width;
            }
            totalWidth -= Width;
            // Placement below runs leftward from offset. Left alignment starts a full width to the
            // right and Center starts half a width to the right; other alignments start at offset.
            if (Align == Alignment.Left)
            {
                offset.x += totalWidth;
            }
            else if (Align == Alignment.Center)
            {
                offset.x += totalWidth * 0.5f;
            }

            float halfWidth = 0f;
            // The word is placed first, at the right end. Each later step moves left by half the
            // previous item's width, half the next item's width and one spacing, so the ones digit
            // ends up next to the word.
            offset.x -= (totalDamageWord.sprite.bounds.size.x / 2f + halfWidth + Width);

            Vector3 wordOffset = offset;
            wordOffset.y = -.25f;
            totalDamageWord.gameObject.SetActive(true);
            totalDamageWord.transform.localPosition = wordOffset;
            halfWidth = totalDamageWord.sprite.bounds.size.x / 2f;
            for (int k = 0; k < non_zero_position; ++k)
            {
                SimpleDigit num3 = Numbers[k];
                offset.x -= (num3.CurrentWidth() / 2f + halfWidth + Width);
                num3.IsVisible = true;
                num3.transform.localPosition = offset;
                halfWidth = num3.CurrentWidth() / 2f;
            }
            #endregion
        }
        else
        {
            // Fixed-width layout: each digit takes Width, and the word sprite is not repositioned
            // here.
            totalWidth = Width * (float)non_zero_position;
            if (Align == Alignment.Left)
            {
                offset.x += totalWidth;
            }
            else if (Align == Alignment.Center)
            {
                offset.x += totalWidth * 0.5f;
            }

            for (int l = 0; l < non_zero_position; ++l)
            {
                SimpleDigit num4 = Numbers[l];
                num4.IsVisible = true;
                num4.transform.localPosition = offset;
                offset.x -= Width;
            }
        }
        // Digits beyond the significant ones stay inactive.
        for (int m = 0; m < Digits; ++m)
        {
            SimpleDigit num5 = Numbers[m];
            num5.gameObject.SetActive(num5.IsVisible);            
        }
        // Delays count down from the largest value, so the word and the lower digits start later
        // than the higher digits.
        float _jumpDelayOnce = 0.1f;
        float _inDelay = Digits * _inDelayOnce;
        float _jumpDelay = Digits * _jumpDelayOnce;
        
        _tweeners = totalDamageWord.gameObject.GetComponentsInChildren<UITweener>();
        totalDamageWord.transform.localScale = Vector3.zero;
        foreach (var childData in _tweeners)
        {
            if (childData.tweenTagId == "TotalDigitIn")
            {
                // With Digits 6 the word's entry tween gets 0.30, Numbers[0] gets 0.25 and so on
                // down to Numbers[5] at 0.0, assuming one tagged tween per object. Hidden digits
                // also take up delay slots.
                childData.delay = _inDelay;
                _inDelay -= _inDelayOnce;
            }
            else if (childData.tweenTagId == "TotalDigitJumpUp")
            {
                childData.delay = _jumpDelay;
                _jumpDelay -= _jumpDelayOnce;

                // Added again on each layout pass, without clearing earlier callbacks.
                EventDelegate.Add(childData.onFinished, comboController.TotalJumpEnd);

                TweenPosition tp = childData.GetComponent<TweenPosition>();
                // The jump keeps the tween's y and z but pins x to the word's new position, so the
                // jump only moves vertically.
                tp.from = new Vector3(totalDamageWord.transform.localPosition.x, tp.from.y, tp.from.z);
                tp.to = new Vector3(totalDamageWord.transform.localPosition.x, tp.to.y, tp.to.z);
            }
        }

        foreach (var digit in Numbers)
        {
            _tweeners = digit.gameObject.GetComponentsInChildren<UITweener>();
            // Zero scale keeps each digit invisible until its entry tween runs.
            digit.transform.localScale = Vector3.zero;
            foreach (var childData in _tweeners)
            {
                if (childData.tweenTagId == "TotalDigitIn")
                {
                    childData.delay = _inDelay;
                    _inDelay -= _inDelayOnce;
                }
                else if (childData.tweenTagId == "TotalDigitJumpUp")
                {
                    childData.delay = _jumpDelay;
                    _jumpDelay -= _jumpDelayOnce;
                    TweenPosition tp = childData.GetComponent<TweenPosition>();

                    tp.from = new Vector3(digit.transform.localPosition.x, tp.from.y, tp.from.z);
                    tp.to = new Vector3(digit.transform.localPosition.x, tp.to.y, tp.to.z);
                }
            }
        }
        // Replaces the list with every tweener under this object, which is the set
        // PlayTweenWithTagId acts on.
        _tweeners = gameObject.GetComponentsInChildren<UITweener>();
    }

    /// <summary>
    /// Starts every collected tweener whose tag matches, optionally rewinding it first. Until a
    /// layout pass has run, no tweeners are collected.
    /// </summary>
    public void PlayTweenWithTagId(string tagId, bool reset = false)
    {
        foreach (var childData in _tweeners)
        {
            if (childData.tweenTagId == tagId)
            {
                if (reset)
                    childData.ResetToBeginning();
                childData.enabled = true;
                childData.PlayForward();
            }
        }
    }

}
