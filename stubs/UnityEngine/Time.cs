// Stand-in for the Unity engine: Time. Frames advance the game clock by a fixed step (scaled by timeScale);
// realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static partial class Time
    {
        /// <summary>The fixed length of one frame of the stand-in's player loop, in seconds.</summary>
        public const float FrameStep = 1f / 60f;

        static readonly Stopwatch Clock = Stopwatch.StartNew();

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime { get { return FrameStep * timeScale; } }

        public static float unscaledDeltaTime { get { return FrameStep; } }

        public static float time { get; internal set; }

        public static float realtimeSinceStartup { get { return (float)Clock.Elapsed.TotalSeconds; } }
    }
}
