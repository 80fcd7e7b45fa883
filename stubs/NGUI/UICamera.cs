// Replacement for NGUI's UICamera, the UI's event system: no input exists here, it holds what the game sets on it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The object that gets the events nothing else takes (held; no events are sent).</summary>
    public static GameObject fallThrough;
}
