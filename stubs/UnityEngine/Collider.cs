// Stand-in for the Unity engine: 3D colliders (NGUI's touch areas); plain holders.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// The size is zero by default here, while Unity's BoxCollider starts at one along each
        /// axis.
        /// </summary>
        public Vector3 size { get; set; }
    }
}
