// Replacement for NGUI's widgets: they hold what is set on them (text, sprite, colour, alpha, size) and draw nothing.
using UnityEngine;

public class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;

    public int width { get; set; } = 100;

    public int height { get; set; } = 100;

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D { get; set; }
}

public class UIPanel : UIRect
{
    public float alpha { get; set; } = 1f;
}

public class UIRoot : MonoBehaviour
{
    public bool fitHeight { get; set; }

    public int manualHeight { get; set; } = 720;
}
