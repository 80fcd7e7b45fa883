// Stand-in for the Unity engine: Color, RGBA floats from 0 to 1.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        /// <summary>An opaque colour: alpha is 1.</summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

        /// <summary>The same colour as gray, under its other spelling.</summary>
        public static Color grey { get { return gray; } }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }

        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }

        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }

        /// <summary>Unity's yellow (1, 0.92, 0.016).</summary>
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }

        /// <summary>
        /// This stub compares each channel exactly, unlike Unity, whose == also counts two colours
        /// as equal when they differ by less than a tiny tolerance.
        /// </summary>
        public static bool operator ==(Color lhs, Color rhs) { return lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a; }

        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        public override bool Equals(object other) { return other is Color c && this == c; }

        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
    }
}
