// Stand-in for the Unity engine: 2D colliders, bodies and contacts, without dynamics. Each fixed step,
// overlapping colliders of which at least one has a simulated body get trigger or collision messages;
// forces change a body's velocity only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY, FreezeAll = FreezePosition | FreezeRotation
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // Velocity changes at once and the body's constraints are not consulted; Unity applies
            // the force during the next physics step and keeps frozen axes still.
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// No joint settings and no link between bodies, unlike Unity's HingeJoint2D, which has a
    /// connected body, anchors, a motor and limits.
    /// </summary>
    public class HingeJoint2D : Behaviour { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        protected Vector2 Center => transform.TransformPoint(offset);

        public virtual Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(Center, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
            }
        }

        internal virtual float Radius => -1f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(Center, new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), 0));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public override Bounds bounds => new Bounds(Center, Vector3.one * 2 * Radius);
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount => paths.Count;
        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();

        public void SetPath(int index, Vector2[] points)
        {
            while (paths.Count <= index) paths.Add(new Vector2[0]);
            paths[index] = (Vector2[])points.Clone();
        }

        public override Bounds bounds => PointBounds(paths.SelectMany(p => p), this);

        internal static Bounds PointBounds(IEnumerable<Vector2> points, Collider2D c)
        {
            Bounds b = new Bounds(c.transform.TransformPoint(c.offset), Vector3.zero);
            bool first = true;
            foreach (var p in points)
            {
                Vector3 w = c.transform.TransformPoint(p + c.offset);
                if (first) b = new Bounds(w, Vector3.zero);
                else b.Encapsulate(w);
                first = false;
            }
            return b;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public override Bounds bounds => PolygonCollider2D.PointBounds(points, this);
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        // The object of the other collider's body when it has one, else the collider's own.
        public GameObject gameObject => collider.attachedRigidbody ? collider.attachedRigidbody.gameObject : collider.gameObject;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -1;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // A body that is not simulated takes its colliders out of physics.
        static List<Collider2D> Colliders()
            => Engine.FindObjects(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled && (c.attachedRigidbody?.simulated ?? true)).ToList();

        static bool Overlap(Collider2D a, Bounds ab, Collider2D b, Bounds bb)
        {
            // Two circles are tested by their shapes; every other pair is tested by the boxes from
            // bounds. Box bounds here take no rotation into account, so boxes, polygons and edges
            // can touch where Unity, which tests the shapes themselves, finds no contact.
            if (a.Radius >= 0 && b.Radius >= 0)
                return Vector2.Distance(ab.center, bb.center) <= a.Radius + b.Radius;
            return ab.min.x <= bb.max.x && bb.min.x <= ab.max.x && ab.min.y <= bb.max.y && bb.min.y <= ab.max.y;
        }

        static Vector2 Closest(Bounds b, Vector2 p)
            => new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).Where(c =>
            {
                var b = c.bounds;
                return c.Radius >= 0 ? Vector2.Distance(b.center, point) <= radius + c.Radius
                    : Vector2.Distance(Closest(b, point), point) <= radius;
            }).ToArray();
        }

        internal static void Step()
        {
            var all = Colliders();
            var bounds = all.Select(c => c.bounds).ToList();
            var bodies = all.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var events = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (!bodies[i] && !bodies[j] || (object)bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!Overlap(all[i], bounds[i], all[j], bounds[j])) continue;
                    now.Add((all[i], all[j]));
                    events.Add((all[i], all[j], touching.Contains((all[i], all[j]))));
                }
            var left = touching.Where(p => !now.Contains(p)).ToList();
            touching = now;
            foreach (var (a, b, stay) in events)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Trigger(a, b, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    Trigger(b, a, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                }
                else if (!stay)
                {
                    // Only OnCollisionEnter2D is sent, on the first step of a touch. Unity also
                    // sends OnCollisionStay2D while the colliders keep touching and
                    // OnCollisionExit2D when they part.
                    Collide(a, b);
                    Collide(b, a);
                }
            }
            foreach (var (a, b) in left)
                if (a && b && (a.isTrigger || b.isTrigger))
                {
                    Trigger(a, b, "OnTriggerExit2D");
                    Trigger(b, a, "OnTriggerExit2D");
                }
        }

        // A message goes to the collider's object and to its body's object.
        static void Send(Collider2D self, string message, object arg)
        {
            if (!self) return;
            Engine.SendPhysics(self.gameObject, message, arg);
            var rb = self.attachedRigidbody;
            if (rb && !ReferenceEquals(rb.gameObject, self.gameObject)) Engine.SendPhysics(rb.gameObject, message, arg);
        }

        static void Trigger(Collider2D self, Collider2D other, string message)
        {
            if (other) Send(self, message, other);
        }

        static void Collide(Collider2D self, Collider2D other)
        {
            if (!self || !other) return;
            // The one contact point is the point of the other collider's bounds nearest this
            // collider's bounds centre. Unity computes contact points from the shapes and can
            // report several.
            var point = Closest(other.bounds, self.bounds.center);
            Send(self, "OnCollisionEnter2D", new Collision2D
            {
                collider = other, contacts = new[] { new ContactPoint2D { point = point } }
            });
        }
    }
}
