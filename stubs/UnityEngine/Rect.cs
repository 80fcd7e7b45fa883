// Stand-in for the Unity engine: Rect, a 2D rectangle given by its corner and size.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) : this()
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }

        public float y { get; set; }

        public float width { get; set; }

        public float height { get; set; }

        public Vector2 size { get { return new Vector2(width, height); } }

        /// <summary>
        /// Read-only here; in Unity, setting xMin moves the left edge and keeps xMax.
        /// </summary>
        public float xMin { get { return x; } }

        public float xMax { get { return x + width; } }

        public float yMax { get { return y + height; } }

        public Vector2 center { get { return new Vector2(x + width * 0.5f, y + height * 0.5f); } }

        public void Set(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
