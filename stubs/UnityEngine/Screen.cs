// Stand-in for the Unity engine: Screen, a plain one of the game's design size; it holds what is set on it.
// Handheld plays no movie: it keeps the last one asked for.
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

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3,
    }

    public static class Handheld
    {
        /// <summary>The address of the last movie asked for.</summary>
        internal static string LastMovie { get; private set; }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            LastMovie = path;
            return true;
        }
    }
}
