// Stand-in for the Unity engine: Debug, the log, written to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The stand-in runs as a development player.</summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
