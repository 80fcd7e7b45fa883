// Stand-in for the Unity engine: Bounds, an axis-aligned box given by its centre and size.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) : this()
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

        public Vector3 min { get { return center - extents; } }

        public Vector3 max { get { return center + extents; } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        /// <summary>Grows the box to hold another box as well.</summary>
        public void Encapsulate(Bounds bounds)
        {
            Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
            SetMinMax(new Vector3(Mathf.Min(lo.x, blo.x), Mathf.Min(lo.y, blo.y), Mathf.Min(lo.z, blo.z)),
                      new Vector3(Mathf.Max(hi.x, bhi.x), Mathf.Max(hi.y, bhi.y), Mathf.Max(hi.z, bhi.z)));
        }

        /// <summary>Grows the size by the given amount along each axis.</summary>
        public void Expand(Vector3 amount) { size += amount; }

        public bool Intersects(Bounds bounds)
        {
            Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
            return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
        }
    }
}
