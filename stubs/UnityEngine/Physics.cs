// Stand-in for Unity's physics (plain): Rigidbody, ForceMode, Collider, BoxCollider, Collision,
// RaycastHit, Physics (Raycast, IgnoreCollision, gravity) and the physics step the core runs after
// each fixed step. Boxes only; no friction, bounce, joints or rotation by physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    /// A body the physics step moves. Forces gather until the next step, as in Unity.
    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 pendingDv = Vector3.zero;
        internal bool hasMove;
        internal Vector3 movePos;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            pendingDv += mode == ForceMode.Force ? force * (Time.fixedDeltaTime / mass) : force / mass;
        }

        /// Moves the body to the position at the next physics step.
        public void MovePosition(Vector3 position) { hasMove = true; movePos = position; }
    }

    /// Unity 4's Collider is a Component with its own enabled flag (not a Behaviour).
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// World axis-aligned box around the collider.
        public Bounds bounds
        {
            get { Vector3 c, e; Physics.Aabb(this, out c, out e); return new Bounds(c, e * 2f); }
        }

        /// The oriented box: world centre, world axes, half sizes along them.
        internal virtual void Box(out Vector3 center, out Vector3[] axes, out Vector3 half)
        {
            center = transform.position;
            axes = new[] { Vector3.right, Vector3.up, Vector3.forward };
            half = Vector3.zero;
        }

        /// The nearest Rigidbody up the hierarchy (Unity's attachedRigidbody).
        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 c, out Vector3[] axes, out Vector3 half)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            c = t.position + axes[0] * (center.x * s.x) + axes[1] * (center.y * s.y) + axes[2] * (center.z * s.z);
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        }
    }

    /// What one side of a collision is told about the other side.
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get { return collider.Body; } }
        public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// The hit body's transform, or the collider's when it has no body.
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = collider.Body;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(new PairComparer());

        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (a == null || b == null) throw new NullReferenceException();
            if (ignore) ignored.Add((a, b)); else ignored.Remove((a, b));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        /// Nearest hit along the normalised direction, triggers included; a collider holding the
        /// origin is not hit, and only colliders whose layer bit is in the mask count.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-6f) return false;
            Vector3 dir = direction / len;
            bool found = false;
            foreach (Collider c in Engine.Active<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 ctr, half; Vector3[] ax;
                c.Box(out ctr, out ax, out half);
                // Slab test in the box's own axes.
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = Vector3.Dot(origin - ctr, ax[k]), d = Vector3.Dot(dir, ax[k]), h = half[k];
                    if (Math.Abs(d) < 1e-9f) { miss = o < -h || o > h; continue; }
                    float t1 = (-h - o) / d, t2 = (h - o) / d, s = -1f;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                    if (t1 > tmin) { tmin = t1; axis = k; sign = s; }
                    if (t2 < tmax) tmax = t2;
                }
                // tmin <= 0: the origin is inside the box (or the box is behind it).
                if (miss || axis < 0 || tmin > tmax || tmin <= 0f || tmin > distance) continue;
                if (found && tmin >= hitInfo.distance) continue;
                found = true;
                hitInfo.point = origin + dir * tmin;
                hitInfo.normal = ax[axis] * sign;
                hitInfo.distance = tmin;
                hitInfo.collider = c;
            }
            return found;
        }

        /// World axis-aligned box of a collider: centre and half extents.
        internal static void Aabb(Collider c, out Vector3 center, out Vector3 ext)
        {
            Vector3 half; Vector3[] ax;
            c.Box(out center, out ax, out half);
            ext = Vector3.zero;
            for (int j = 0; j < 3; j++)
            {
                float h = half[j];
                ext += new Vector3(Math.Abs(ax[j].x), Math.Abs(ax[j].y), Math.Abs(ax[j].z)) * h;
            }
        }

        /// Overlap of two AABBs along each axis (negative = gap).
        internal static Vector3 Overlap(Collider a, Collider b, out Vector3 ca, out Vector3 cb)
        {
            Vector3 ea, eb;
            Aabb(a, out ca, out ea);
            Aabb(b, out cb, out eb);
            return new Vector3(ea.x + eb.x - Math.Abs(ca.x - cb.x), ea.y + eb.y - Math.Abs(ca.y - cb.y), ea.z + eb.z - Math.Abs(ca.z - cb.z));
        }

        /// Unordered pair of colliders, by reference.
        internal sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q)
            {
                return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)
                    || ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
            }
            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }

    public static partial class Engine
    {
        const float Skin = 0.01f;   // solid boxes this close still count as touching
        static Dictionary<(Collider, Collider), bool> contacts =
            new Dictionary<(Collider, Collider), bool>(new Physics.PairComparer());

        static partial void ResetPhysics()
        {
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            Physics.ignored.Clear();
            contacts.Clear();
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        static partial void PhysicsStep()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> cols = Active<Collider>().Where(c => c.enabled).ToList();
            List<Rigidbody> owner = cols.Select(c => c.Body).ToList();

            // Move: pending forces, gravity, MovePosition, then velocity.
            foreach (Rigidbody rb in Active<Rigidbody>())
            {
                if (rb.hasMove) { rb.transform.position = rb.movePos; rb.hasMove = false; }
                Vector3 dv = rb.pendingDv;
                rb.pendingDv = Vector3.zero;
                if (rb.isKinematic) continue;
                rb.velocity += dv;
                if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }

            // Push each dynamic body out of the solid boxes it overlaps, biggest overlap first.
            for (int i = 0; i < cols.Count; i++)
            {
                Rigidbody rb = owner[i];
                if (!Dynamic(rb) || cols[i].isTrigger) continue;
                var hits = new List<(int j, float vol)>();
                for (int j = 0; j < cols.Count; j++)
                {
                    if (j == i || cols[j].isTrigger || ReferenceEquals(owner[j], rb) || Physics.ignored.Contains((cols[i], cols[j]))) continue;
                    Vector3 ca, cb, o = Physics.Overlap(cols[i], cols[j], out ca, out cb);
                    if (o.x > 0f && o.y > 0f && o.z > 0f) hits.Add((j, o.x * o.y * o.z));
                }
                foreach (var h in hits.OrderByDescending(h => h.vol))
                {
                    Vector3 ca, cb, o = Physics.Overlap(cols[i], cols[h.j], out ca, out cb);
                    if (!(o.x > 0f && o.y > 0f && o.z > 0f)) continue;
                    int k = o.x <= o.y && o.x <= o.z ? 0 : o.y <= o.z ? 1 : 2;
                    float dir = ca[k] >= cb[k] ? 1f : -1f;
                    Vector3 push = Vector3.zero;
                    push[k] = dir * o[k];
                    rb.transform.position += push;
                    Vector3 v = rb.velocity;
                    if (v[k] * dir < 0f) { v[k] = 0f; rb.velocity = v; }
                }
            }

            // Contacts: a pair needs a body on one side and is not ignored.
            var now = new Dictionary<(Collider, Collider), bool>(new Physics.PairComparer());
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = owner[i], rb = owner[j];
                    if (ra == null && rb == null || ReferenceEquals(ra, rb)) continue;
                    if (Physics.ignored.Contains((cols[i], cols[j]))) continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    float gap = trigger ? 0f : -Skin;
                    Vector3 ca, cb, o = Physics.Overlap(cols[i], cols[j], out ca, out cb);
                    if (o.x > gap && o.y > gap && o.z > gap) now[(cols[i], cols[j])] = trigger;
                }

            // Exit first (not for a side gone, disabled or now ignored), then Enter or Stay.
            foreach (var kv in contacts)
                if (!now.ContainsKey(kv.Key) && kv.Key.Item1.Live && kv.Key.Item2.Live && !Physics.ignored.Contains(kv.Key))
                    SendContact(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
            var old = contacts;
            contacts = now;
            foreach (var kv in now)
                SendContact(kv.Key.Item1, kv.Key.Item2, kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
        }

        /// Sends OnTrigger*/OnCollision* to both sides: each side's object, and its body's object
        /// when that is another one.
        static void SendContact(Collider a, Collider b, bool trigger, string phase)
        {
            ContactTo(a, b, trigger, phase);
            ContactTo(b, a, trigger, phase);
        }

        static void ContactTo(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = trigger ? (object)other : new Collision(other);
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Message(self.gameObject, method, arg, true);
            Rigidbody rb = self.Body;
            if (rb != null && rb.gameObject != self.gameObject) Message(rb.gameObject, method, arg, true);
        }
    }
}
