// Stand-in for the Unity engine: 2D physics, plain. Bodies and colliders hold what is set on them and forces
// change a body's velocity by the real formulas; there is no simulation step, so nothing collides and casts
// hit nothing.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public float angularVelocity { get; set; }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float gravityScale { get; set; } = 1f;

        /// <summary>A kinematic body is moved by the scripts only; forces leave it alone.</summary>
        public bool isKinematic { get; set; }

        /// <summary>An impulse changes the velocity at once by force / mass; a force does so over one physics step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            float step = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            if (mass > 0f) velocity += force * (step / mass);
        }

        /// <summary>As AddForce, and the force's lever arm about the body's position turns it (unit inertia).</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            AddForce(force, mode);
            Vector2 arm = position - (Vector2)transform.position;
            float torque = arm.x * force.y - arm.y * force.x;
            float step = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            if (mass > 0f) angularVelocity += torque * (step / mass) * Mathf.Rad2Deg;
        }
    }

    /// <summary>A collider's surface (friction, bounce): the stand-in only passes it from collider to collider.</summary>
    public sealed class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }

        /// <summary>The world box around the collider's shape.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        /// <summary>A local offset placed in the world by the transform's position and scale.</summary>
        internal Vector3 ToWorld(Vector2 local)
        {
            return transform.position + Vector3.Scale(transform.lossyScale, local);
        }

        internal Vector3 ScaleAbs(Vector2 size)
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 center { get; set; }

        internal override Bounds WorldBounds() { return new Bounds(ToWorld(center), ScaleAbs(size)); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public Vector2 center { get; set; }

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return new Bounds(ToWorld(center), new Vector3(r * 2f, r * 2f, 0f));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Bounds WorldBounds()
        {
            if (points.Length == 0) return base.WorldBounds();
            var b = new Bounds(ToWorld(points[0]), Vector3.zero);
            foreach (Vector2 p in points) b.Encapsulate(new Bounds(ToWorld(p), Vector3.zero));
            return b;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; set; }
    }

    /// <summary>What OnCollision*2D receives: the other object and the contact points.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; set; }

        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

        public Vector2 point { get; set; }

        /// <summary>Whether the cast hit something.</summary>
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>The stand-in has no physics scene: a ray hits nothing.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            return new RaycastHit2D();
        }
    }
}
