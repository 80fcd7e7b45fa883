// Stand-in for the Unity engine: Screen, a plain one of the game's design size; it holds what is set on it.
// Handheld plays no movie.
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
        /// <summary>Plays the movie: there is no screen here, the movie is over at once.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return true;
        }
    }
}
