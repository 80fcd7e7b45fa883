// Replacement for NGUI's widgets: they hold what is set on them (text, sprite, colour, alpha, size) and draw nothing.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>Places the rect with its lower left corner at (x, y) and the given size; a plain rect has no area to place.</summary>
    public virtual void SetRect(float x, float y, float width, float height) { }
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

    /// <summary>A widget's pivot is its centre: the centre moves to the middle of the rect.</summary>
    public override void SetRect(float x, float y, float width, float height)
    {
        SetDimensions(Mathf.RoundToInt(width), Mathf.RoundToInt(height));
        transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, transform.localPosition.z);
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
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
