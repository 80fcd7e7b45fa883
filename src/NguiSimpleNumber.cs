/*
 * Number display for NGUI built on SimpleNumber. It applies one stored colour to the UIWidget of
 * each digit, both when Color is set and after DigitCreate builds new digits. It also reports
 * where the last visible digit sits and how wide the first digit is, and it can reset or run the
 * number update on request.
 */
using UnityEngine;

// NGUIの画面に出す数字: 桁の並べ方は SimpleNumber のもの. 色は各桁の絵 (UIWidget) にかける.
public class NguiSimpleNumber : SimpleNumber
{
    private Color _color = Color.white;

    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            foreach (SimpleDigit digit in Numbers)
            {
                ApplyColor_(digit);
            }
        }
    }

    // 数字の終わり (いちばん上の桁) の位置
    public Vector3 NumEndPos
    {
        get
        {
            // Starts at Offset, so a number with no visible digit reports Offset; each visible
            // digit overwrites pos, leaving the last one in Numbers order.
            Vector3 pos = Offset;
            foreach (SimpleDigit digit in Numbers)
            {
                if (digit != null && digit.IsVisible)
                {
                    pos = digit.transform.localPosition;
                }
            }
            return pos;
        }
    }

    // 最初の桁 (一の位) の絵の幅
    public float FirstDiditsSizeX
    {
        get
        {
            UIWidget widget = Numbers.Count > 0 && Numbers[0] != null ? Numbers[0].GetComponent<UIWidget>() : null;
            // Returns 0 when there are no digits, the first digit is null, or it has no UIWidget.
            return widget != null ? widget.width : 0f;
        }
    }

    // 次の更新で描き直す
    public void Invalidate()
    {
        CurNum = int.MinValue;
    }

    // 今の値をすぐ出す
    public void UpdateNum()
    {
        // Calls the inherited Update directly instead of waiting for the next frame.
        Update();
    }

    protected override void DigitCreate(int value)
    {
        // The colour is applied after the base has built the digits, so newly made digits get the
        // current colour.
        base.DigitCreate(value);
        foreach (SimpleDigit digit in Numbers)
        {
            ApplyColor_(digit);
        }
    }

    private void ApplyColor_(SimpleDigit digit)
    {
        UIWidget widget = digit != null ? digit.GetComponent<UIWidget>() : null;
        if (widget != null)
        {
            widget.color = _color;
        }
    }
}
