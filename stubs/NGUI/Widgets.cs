// Replacement for NGUI's widgets: they hold what is set on them (text, sprite, colour, alpha, size, depth, clip
// region, anchor offset) and draw nothing. A widget's size is its width and height around its centre; a sprite takes
// its pixel size from its atlas's data for its sprite name, which the atlas finds by name.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>Where one edge of a rect is held: an offset in pixels from its target (there is no target here).</summary>
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint bottomAnchor = new AnchorPoint();

    /// <summary>The nearest rect on an object above this one, or null.</summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null) return rect;
            }
            return null;
        }
    }

    /// <summary>Places the rect with its lower left corner at (x, y) and the given size; a plain rect has no area to place.</summary>
    public virtual void SetRect(float x, float y, float width, float height) { }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;

    /// <summary>The colour's alpha.</summary>
    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    /// <summary>The order the widget is drawn in among its panel's.</summary>
    public int depth { get; set; }

    public int width { get; set; } = 100;

    public int height { get; set; } = 100;

    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>The drawn area's corners (left, bottom, right, top) in the widget's own space, around its centre.</summary>
    public Vector4 drawingDimensions { get { return new Vector4(-width * 0.5f, -height * 0.5f, width * 0.5f, height * 0.5f); } }

    /// <summary>Tells the widget to be drawn again: nothing is drawn.</summary>
    public void MarkAsChanged() { }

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

    /// <summary>Puts the widget on whole pixels: its position rounded, its scale one.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
        transform.localScale = Vector3.one;
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public string text { get { return mText; } set { mText = value; } }

    /// <summary>The space between the lines of the text, in pixels.</summary>
    public int spacingY { get; set; }

    /// <summary>The font the text is drawn in (missing art) and its size.</summary>
    public Font trueTypeFont { get; set; }

    public int fontSize { get; set; }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

    [SerializeField] string mSpriteName;

    /// <summary>The name of the sprite in the atlas (kept by a copy of the prefab).</summary>
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    /// <summary>The atlas's data for the sprite name, or null.</summary>
    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }

    /// <summary>Sizes the widget to the sprite's pixels when the atlas has the sprite.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData data = GetAtlasSprite();
        if (data != null) SetDimensions(data.width, data.height);
    }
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

    /// <summary>The render queue the panel's draw calls start at.</summary>
    public int startingRenderQueue { get; set; } = 3000;

    /// <summary>The order the panel is drawn in among the others.</summary>
    public int depth { get; set; }

    /// <summary>The clipped area: its centre (x, y) and its size (z, w).</summary>
    public Vector4 baseClipRegion { get; set; }

    /// <summary>How far the clipped area is moved from the panel's place.</summary>
    public Vector2 clipOffset { get; set; }

    /// <summary>The clipped area's height.</summary>
    public float height { get { return baseClipRegion.w; } }
}

/// <summary>An atlas: the sheet of sprites a UISprite takes its picture from (the pictures are missing art).</summary>
public class UIAtlas : MonoBehaviour
{
    /// <summary>The data of the sprites on the sheet: none unless a test gives them.</summary>
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>The data of the sprite of that name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

/// <summary>One sprite of an atlas: its name and size in pixels.</summary>
[System.Serializable]
public class UISpriteData
{
    public string name = string.Empty;
    public int width;
    public int height;
}

public class UIRoot : MonoBehaviour
{
    public bool fitHeight { get; set; }

    public int manualHeight { get; set; } = 720;

    /// <summary>The height the UI keeps at the least, in pixels.</summary>
    public int minimumHeight { get; set; } = 320;
}
