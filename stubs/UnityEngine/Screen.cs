// Stand-in for the Unity engine: Screen, a plain one of the game's design size; it holds what is set on it.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;

        public static int height { get; set; } = 1136;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
