// Stand-in for the Unity engine: Mathf, with the real maths of each member the scripts call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }
}
