// Stand-in for the Unity engine: Bounds, an axis-aligned box given by its centre and size.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; }
    }
}
