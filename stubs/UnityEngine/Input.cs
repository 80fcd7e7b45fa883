// Stand-in for the Unity engine: Input. There is no screen to touch, no key, no mouse, no GPS: no touches, keys,
// mouse clicks or location unless a test gives them.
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
        /// <summary>How far and how long ago the touch last moved.</summary>
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        /// <summary>The touches of this frame; a test may set them.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();

        /// <summary>The device's acceleration in g (at rest, gravity alone, pointing down through the screen); a
        /// test shakes the device by setting it.</summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount { get { return Touches.Count; } }

        public static Touch GetTouch(int index) { return Touches[index]; }

        /// <summary>There is no keyboard or mouse here: no key is held and no button pressed.</summary>
        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static LocationService location { get; } = new LocationService();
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

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3,
    }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
        public float altitude { get; set; }
        public float horizontalAccuracy { get; set; }
        public float verticalAccuracy { get; set; }
        public double timestamp { get; set; }
    }

    /// <summary>The device's location: there is no GPS here; the player has not allowed it unless a test does,
    /// and then it runs at once with the location the test gives.</summary>
    public sealed class LocationService
    {
        public bool isEnabledByUser { get; set; }

        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData { get; set; }

        public void Start() { status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }
}
