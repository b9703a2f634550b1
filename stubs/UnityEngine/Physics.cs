// Stand-in for Unity's physics: rigidbodies integrated in the fixed step with gravity, box colliders
// as axis-aligned bounds, bodies resting on static colliders, and OnTriggerEnter/OnTriggerExit/
// OnCollisionEnter sent to both objects when their bounds start or stop meeting.
using System.Collections.Generic;
using System.Linq;
using Headless;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration, which this stub leaves out.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        [SerializeField] Vector3 m_Velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Sets the transform at once, where Unity carries the move out in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 target) => transform.position = target;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) m_Velocity += force / mass;
            else if (mode == ForceMode.VelocityChange) m_Velocity += force;
            else m_Velocity += force * Time.fixedDeltaTime / mass;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual (Vector3 min, Vector3 max) Bounds => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(center);
                // Scale is applied but rotation never turns the box, unlike Unity's BoxCollider,
                // which rotates with its transform.
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) / 2f;
                return (c - half, c + half);
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float friction = 0.6f;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            var box = (center - halfExtents, center + halfExtents);
            return Engine.LiveComponents().OfType<Collider>().Where(c => c.enabled && Overlap(c.Bounds, box, 0f)).ToArray();
        }

        /// <summary>
        /// Compares only x and y, so boxes at any z still meet here, where Unity's 3D physics also
        /// tests z.
        /// </summary>
        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, float slack) =>
            a.min.x < b.max.x + slack && b.min.x < a.max.x + slack && a.min.y < b.max.y + slack && b.min.y < a.max.y + slack;

        internal static void Step(float dt, IEnumerable<Component> live)
        {
            var all = live.ToArray();
            foreach (var rb in all.OfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.position += rb.velocity * dt;
            }

            var colliders = all.OfType<Collider>().Where(c => c.enabled).ToArray();
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (var moving in colliders.Where(c => !c.isTrigger && bodies[c] != null && !bodies[c].isKinematic))
                foreach (var solid in colliders.Where(c => !c.isTrigger && bodies[c] == null))
                    RestOn(bodies[moving], moving, solid, dt);

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (bodies[a] == bodies[b]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (Overlap(a.Bounds, b.Bounds, trigger ? 0f : 0.01f)) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray())
                Meet(pair.Item1, pair.Item2, pair.Item1.isTrigger || pair.Item2.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
            // Only trigger pairs get an exit message; OnCollisionExit, OnCollisionStay and
            // OnTriggerStay are never sent, though Unity sends all three.
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && (p.Item1.isTrigger || p.Item2.isTrigger)).ToArray())
                Meet(pair.Item1, pair.Item2, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Pushes a body out of a static collider along the shallower axis and stops it there; one
        /// standing on it slows down by the default friction.</summary>
        static void RestOn(Rigidbody body, Collider moving, Collider solid, float dt)
        {
            var a = moving.Bounds;
            var b = solid.Bounds;
            if (!Overlap(a, b, 0f)) return;
            float up = b.max.y - a.min.y, down = a.max.y - b.min.y, right = b.max.x - a.min.x, left = a.max.x - b.min.x;
            float dy = up < down ? up : -down, dx = right < left ? right : -left;
            Vector3 v = body.velocity;
            if (Mathf.Abs(dy) <= Mathf.Abs(dx))
            {
                body.position += new Vector3(0, dy, 0);
                if (v.y * dy < 0) v.y = 0;
                if (dy > 0) v.x = Mathf.MoveTowards(v.x, 0, friction * -gravity.y * dt);
            }
            else
            {
                body.position += new Vector3(dx, 0, 0);
                if (v.x * dx < 0) v.x = 0;
            }
            body.velocity = v;
        }

        static void Meet(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
                foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                    if (self && other && self.gameObject.activeInHierarchy) Engine.Send(mb, message, arg);
            }
        }
    }
}
