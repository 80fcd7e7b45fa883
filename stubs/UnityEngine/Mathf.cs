// Stand-in for the Unity engine: Mathf, with the real maths of each member the scripts call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public const float Deg2Rad = PI / 180f;

        public const float Rad2Deg = 180f / PI;

        public const float Epsilon = float.Epsilon;

        public const float Infinity = float.PositiveInfinity;

        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

        /// <summary>t wrapped into 0..length.</summary>
        public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }

        public static float Ceil(float f) { return (float)Math.Ceiling(f); }

        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        /// <summary>Rounds to the nearest integer, a half to the even one, as Unity does.</summary>
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }

        public static float Abs(float f) { return Math.Abs(f); }

        public static float Sin(float f) { return (float)Math.Sin(f); }

        public static float Cos(float f) { return (float)Math.Cos(f); }

        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

        public static float Min(float a, float b) { return a < b ? a : b; }

        public static float Max(float a, float b) { return a > b ? a : b; }

        public static int Min(int a, int b) { return a < b ? a : b; }

        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        /// <summary>Equal within a small tolerance scaled to the larger value, as Unity compares floats.</summary>
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
        }
    }
}
