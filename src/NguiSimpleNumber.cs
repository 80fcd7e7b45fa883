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

    // 次の更新で描き直す
    public void Invalidate()
    {
        CurNum = int.MinValue;
    }

    // 今の値をすぐ出す
    public void UpdateNum()
    {
        Update();
    }

    protected override void DigitCreate(int value)
    {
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
