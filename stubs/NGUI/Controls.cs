// Replacement for NGUI's controls: buttons run their click delegates and hold their colours and normal sprite's name,
// toggles and inputs hold their value (an input its default text too); a scroll view moves its panel and goes back to
// its start, a spring panel moves its panel to a target over time, UICenterOnChild brings a child to the middle,
// UIGrid lays its active children out in cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The colours a button is tinted with in its states (held; nothing is drawn).</summary>
public class UIButtonColor : MonoBehaviour
{
    /// <summary>The colour while nothing touches the button.</summary>
    public Color defaultColor { get; set; } = Color.white;

    /// <summary>The colour while a pointer is over it.</summary>
    public Color hover { get; set; } = Color.white;

    /// <summary>The colour while it is pressed.</summary>
    public Color pressed { get; set; } = Color.white;
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled { get; set; } = true;

    /// <summary>The name of the sprite the button shows while nothing touches it (held).</summary>
    public string normalSprite { get; set; }

    /// <summary>The names of the sprites shown while hovered and pressed (held).</summary>
    public string hoverSprite { get; set; }

    public string pressedSprite { get; set; }

    /// <summary>NGUI's click message: an enabled button runs its delegates.</summary>
    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public bool value { get; set; }
}

/// <summary>A slider: its thumb's place, from 0 to 1.</summary>
public class UISlider : MonoBehaviour
{
    public float value { get; set; }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public string value { get; set; } = string.Empty;

    /// <summary>The text shown while nothing is typed (held; nothing is drawn).</summary>
    public string defaultText { get; set; } = string.Empty;
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    /// <summary>Called when the view comes to rest after it was moved (the engine's drags are a test's).</summary>
    public OnDragNotification onStoppedMoving;

    /// <summary>The panel that clips the view's content.</summary>
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>Moves the content back to its start: the view moves back by the panel's clip offset, which goes
    /// back to zero (scrolling moves the view and the offset by opposite amounts).</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p == null) return;
        Vector2 offset = p.clipOffset;
        transform.localPosition += new Vector3(offset.x, offset.y, 0f);
        p.clipOffset = Vector2.zero;
    }
}

/// <summary>Moves its object's local position towards target a share of the way left each frame, moving the clipped
/// area of the panel on it back by as much (as a scroll does); once there it stops and disables itself.</summary>
public class SpringPanel : MonoBehaviour
{
    /// <summary>The local position the object moves to.</summary>
    public Vector3 target = Vector3.zero;

    /// <summary>How fast it moves: the larger, the bigger the share of the way covered each second.</summary>
    public float strength = 10f;

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
        bool arrived = (after - target).sqrMagnitude < 0.0001f;
        if (arrived) after = target;
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        if (arrived) enabled = false;
    }
}

/// <summary>Keeps one of its children in the middle of the scroll view above it.</summary>
public class UICenterOnChild : MonoBehaviour
{
    /// <summary>Moves the children so that the target stands at this object's origin.</summary>
    public void CenterOn(Transform target)
    {
        Vector3 offset = target.localPosition;
        foreach (Transform child in transform) child.localPosition -= offset;
    }
}

/// <summary>A click centers the nearest UICenterOnChild above this object on it.</summary>
public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UICenterOnChild center = t.GetComponent<UICenterOnChild>();
            if (center != null) { center.CenterOn(transform); return; }
        }
    }
}

/// <summary>Lays its active children out in cells of cellWidth by cellHeight: left to right from this object's
/// origin, a new row down after maxPerLine of them (0: all in one row).</summary>
/// <summary>Keeps a scrolled grid's rows filled as they wrap (held: the stand-in does not scroll).</summary>
public class UIWrapContent : MonoBehaviour
{
    public int minIndex = 0;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    /// <summary>Set to lay the children out in the next Update.</summary>
    public bool repositionNow = false;

    /// <summary>Places each active child, in the children's order, in its cell (its z is kept).</summary>
    public void Reposition()
    {
        int index = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int column = maxPerLine > 0 ? index % maxPerLine : index;
            int row = maxPerLine > 0 ? index / maxPerLine : 0;
            child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
            ++index;
        }
    }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }
}

/// <summary>Lets a drag on this object scroll the scroll view it belongs to.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
