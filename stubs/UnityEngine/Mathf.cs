// Stand-in for the Unity engine: Mathf, with the real maths of each member the scripts call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        /// <summary>Equal within a small tolerance, as Unity compares floats.</summary>
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        }
    }
}
