// Replacement for NGUI's controls: buttons run their click delegates, toggles and inputs hold their value.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled { get; set; } = true;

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

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public string value { get; set; } = string.Empty;
}
