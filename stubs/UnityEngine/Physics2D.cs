// Stand-in for the Unity engine: 2D physics, plain. Bodies and colliders hold what is set on them and forces
// change a body's velocity by the real formulas; nothing is moved by the physics. Each physics step reports the
// colliders that overlap (by their boxes) as triggers or contacts, and a ray hits the first collider box on its
// way.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public enum RigidbodySleepMode2D
    {
        NeverSleep = 0,
        StartAwake = 1,
        StartAsleep = 2,
    }

    public enum CollisionDetectionMode2D
    {
        None = 0,
        Continuous = 1,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;

        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 velocity { get; set; }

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

        /// <summary>As AddForce (the body's turning is not kept: nothing is moved by the physics here).</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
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

        public Vector2 point { get; set; }

        /// <summary>The other collider, as the receiver sees it.</summary>
        public Collider2D collider { get; set; }
    }

    /// <summary>What OnCollision*2D receives: the other object and the contact points.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; set; }

        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        /// <summary>The other object: the one of the body the collider moves with, else the collider's.</summary>
        public GameObject gameObject
        {
            get
            {
                if (collider == null) return null;
                Rigidbody2D body = Physics2D.Body(collider);
                return body != null ? body.gameObject : collider.gameObject;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

        public Vector2 point { get; set; }

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        /// <summary>Whether the cast hit something.</summary>
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>The world's gravity, Unity's default.</summary>
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The first collider of the layers in the mask whose box the ray meets within the distance (one the
        /// ray starts in is met at its origin).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            float nearest = distance;
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                if (!Meets(c.bounds, origin, d, out t) || t > nearest || (hit && t == nearest)) continue;
                nearest = t;
                hit = new RaycastHit2D { collider = c, point = origin + d * t };
            }
            return hit;
        }

        /// <summary>Where the ray enters the box (the slab method), 0 when it starts inside.</summary>
        static bool Meets(Bounds box, Vector2 o, Vector2 d, out float enter)
        {
            enter = 0f;
            float exit = float.PositiveInfinity;
            float[] origin = { o.x, o.y }, dir = { d.x, d.y }, min = { box.min.x, box.min.y }, max = { box.max.x, box.max.y };
            for (int i = 0; i < 2; ++i)
            {
                if (Mathf.Abs(dir[i]) < 1E-09f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return false;
                    continue;
                }
                float t0 = (min[i] - origin[i]) / dir[i], t1 = (max[i] - origin[i]) / dir[i];
                enter = Mathf.Max(enter, Mathf.Min(t0, t1));
                exit = Mathf.Min(exit, Mathf.Max(t0, t1));
            }
            return enter <= exit;
        }

        static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (GameObject go in PlayerLoop.Objects.ToArray())
            {
                if (go.Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.Components.ToArray())
                {
                    if (c is Collider2D collider && collider.enabled && !c.Destroyed) yield return collider;
                }
            }
        }

        /// <summary>The physics step, for each two colliders that overlap (by their boxes), not of the same body and
        /// one at least on a body: a trigger among them sends each collider's object (and its body's)
        /// OnTriggerEnter2D, then OnTriggerStay2D while they stay so, with the other collider; two solid ones send the
        /// body's object OnCollisionEnter2D, then OnCollisionStay2D, with one contact whose normal points out of the
        /// other collider along the shallower overlap.</summary>
        internal static void Step()
        {
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var live = new List<Collider2D>(LiveColliders());
            foreach (Collider2D a in live)
            {
                // (A message may destroy what the step has not reached yet.)
                if (!a) continue;
                Rigidbody2D body = Body(a);
                foreach (Collider2D b in live)
                {
                    if (!a) break;
                    if (!b) continue;
                    Rigidbody2D other = Body(b);
                    if (b == a || other == body) continue;
                    // (2D physics: the shapes meet in the plane, whatever their depths)
                    Bounds ba = a.bounds, bb = b.bounds;
                    ba.center = (Vector2)ba.center;
                    bb.center = (Vector2)bb.center;
                    if (!ba.Intersects(bb)) continue;
                    string phase = _touching.Contains((a, b)) ? "Stay2D" : "Enter2D";
                    touching.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                        if (body != null && body.gameObject != a.gameObject) body.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                        continue;
                    }
                    if (body == null) continue;
                    Vector3 gap = ba.center - bb.center;
                    float dx = ba.extents.x + bb.extents.x - Mathf.Abs(gap.x), dy = ba.extents.y + bb.extents.y - Mathf.Abs(gap.y);
                    Vector2 normal = dx < dy ? new Vector2(gap.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, gap.y < 0f ? -1f : 1f);
                    // The contact point: the middle of the overlap.
                    var middle = new Vector2((Mathf.Max(ba.min.x, bb.min.x) + Mathf.Min(ba.max.x, bb.max.x)) * 0.5f,
                                             (Mathf.Max(ba.min.y, bb.min.y) + Mathf.Min(ba.max.y, bb.max.y)) * 0.5f);
                    var point = new ContactPoint2D { normal = normal, point = middle, collider = b };
                    body.gameObject.SendMessage("OnCollision" + phase, new Collision2D { collider = b, contacts = new[] { point } }, SendMessageOptions.DontRequireReceiver);
                }
            }
            _touching = touching;
        }

        /// <summary>The body the collider moves with: on its object or above it.</summary>
        internal static Rigidbody2D Body(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }
    }
}
