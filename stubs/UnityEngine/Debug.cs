// Stand-in for the Unity engine: Debug, the log, written to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The stand-in runs as a development player.</summary>
        public static bool isDebugBuild { get { return true; } }

        /// <summary>
        /// Unity writes no frame or time before the message, but this stub does.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(Stamp + message); }

        public static void LogWarning(object message) { Console.WriteLine(Stamp + "Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine(Stamp + "Error: " + message); }

        /// <summary>The frame and game time of a line of the log.</summary>
        static string Stamp { get { return string.Format("[{0} {1:F2}s] ", PlayerLoop.Frame, Time.time); } }
    }

    /// <summary>The editor's debug drawing: there is no editor, nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
