// Stand-in for the Unity engine: Input. There is no screen to touch: no touches unless a test gives them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        /// <summary>The touches of this frame; a test may set them.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount { get { return Touches.Count; } }

        public static Touch GetTouch(int index) { return Touches[index]; }

        /// <summary>The keys held down this frame; a test may set them.</summary>
        public static readonly List<KeyCode> Keys = new List<KeyCode>();

        public static bool GetKey(KeyCode key) { return Keys.Contains(key); }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>The on-screen keyboard: there is none; it holds what is set on it.</summary>
    public static class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }
}
