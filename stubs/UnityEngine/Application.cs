// Stand-in for the Unity engine: Application. The player is LinuxPlayer unless set; persistentDataPath is a folder the
// host program chooses (by default one under the system's temporary folder). There is no browser: OpenURL opens
// nothing.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static partial class Application
    {
        static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "PlutoPersistentData");

        /// <summary>Where the game keeps its files; the stand-in lets the host set it.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            set { _persistentDataPath = value; }
        }

        /// <summary>The files shipped with the game: StreamingAssets beside the running program.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>The name of the scene last loaded.</summary>
        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The player the game runs in: LinuxPlayer whatever the machine, unless the host or a test names
        /// another (the game's store is Google Play's, on Android).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>Opens the address in the browser: there is none, nothing is opened.</summary>
        public static void OpenURL(string url) { }
    }
}
