// Stand-in for the Unity engine: Random, Unity's ranges (float: min and max both included; int: max excluded).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        public static float Range(float min, float max) { return min + (float)Source.NextDouble() * (max - min); }

        /// <summary>A number from 0 to 1.</summary>
        public static float value { get { return (float)Source.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : Source.Next(min, max); }
    }
}
