// Stand-in for the Unity engine's physics (colliders, CharacterController, Rigidbody, queries), written for this project:
// Unity itself can't be had here. Simple geometry: oriented boxes, spheres, upright capsules; push-out contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        internal Collider colliderValue;
        public Collider collider { get { return colliderValue; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return colliderValue != null ? colliderValue.transform : null; } }
        public Rigidbody rigidbody { get { return colliderValue != null ? colliderValue.attachedRigidbody : null; } }
    }

    /// <summary>
    /// Carries only the other collider and the relative velocity, unlike Unity's Collision, which
    /// also gives the contact points and the impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    // ---------------- colliders ----------------
    public class Collider : Component
    {
        internal bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentValue) { var rb = t.gameObject.GetComponent<Rigidbody>(); if (rb != null) return rb; }
                return null;
            }
        }
        public Bounds bounds { get { Shape s = GetShape(); s.Aabb(out Vector3 min, out Vector3 max); return new Bounds((min + max) * 0.5f, max - min); } }

        internal bool Live { get { return !destroyed && enabledValue && gameObject.activeInHierarchy; } }
        internal virtual Shape GetShape() { return Shape.Sphere(transform.position, 0f); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        internal override Shape GetShape()
        {
            Transform t = transform; Quaternion q = t.rotation; Vector3 s = t.lossyScale;
            return new Shape
            {
                box = true, c = t.TransformPoint(center), ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward,
                h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f
            };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape.Sphere(transform.TransformPoint(center), radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
        }
    }

    public class CharacterController : Collider
    {
        const float Skin = 0.001f;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// Move reads none of stepOffset, slopeLimit or skinWidth and keeps its own fixed 0.001 gap
        /// instead. Unity's controller uses them to climb steps up to stepOffset high, to stop on
        /// slopes steeper than slopeLimit, and as its contact margin.
        /// </summary>
        public float stepOffset { get; set; } = 0.3f;
        public float slopeLimit { get; set; } = 45f;
        public float skinWidth { get; set; } = 0.08f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float half = Math.Max(height * Math.Abs(s.y) * 0.5f, r) - r;
            return new Shape { c = c, p0 = c - new Vector3(0f, half, 0f), p1 = c + new Vector3(0f, half, 0f), r = r };
        }

        // Moves by motion, pushed out of (so sliding along) every solid collider of other objects.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live) { Debug.LogError("CharacterController.Move called on inactive controller"); return CollisionFlags.None; }
            Transform t = transform;
            Vector3 start = t.position;
            var solids = new List<KeyValuePair<Collider, Shape>>();
            foreach (Collider c in Physics.LiveColliders())
                if (!c.isTrigger && c != this && !c.transform.IsChildOf(t)) solids.Add(new KeyValuePair<Collider, Shape>(c, c.GetShape()));
            var hits = new List<ControllerColliderHit>();
            CollisionFlags flags = CollisionFlags.None;
            // Like PhysX's controller, the move runs as an up pass, a side pass and a down pass;
            // a hit reports the direction of the pass that made it.
            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            foreach (Vector3 pass in new[] { new Vector3(0f, Math.Max(motion.y, 0f), 0f), side, new Vector3(0f, Math.Min(motion.y, 0f), 0f) })
                if (pass != Vector3.zero) flags |= Sweep(pass, solids, hits);
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (t.position - start) / Time.deltaTime : Vector3.zero;
            foreach (ControllerColliderHit hit in hits)
                Messages.Send(gameObject, "OnControllerColliderHit", hit, true);
            return flags;
        }

        CollisionFlags Sweep(Vector3 motion, List<KeyValuePair<Collider, Shape>> solids, List<ControllerColliderHit> hits)
        {
            Transform t = transform;
            CollisionFlags flags = CollisionFlags.None;
            Shape me = GetShape();
            int steps = Math.Min(200, Math.Max(1, (int)Math.Ceiling(motion.magnitude / Math.Max(me.r * 0.5f, 0.01f))));
            Vector3 step = motion / steps;
            for (int i = 0; i < steps; i++)
            {
                t.position = t.position + step;
                for (int pass = 0; pass < 3; pass++)
                {
                    bool pushed = false;
                    foreach (var s in solids)
                    {
                        me = GetShape();
                        if (!Shape.AabbOverlap(me, s.Value, Skin)) continue;
                        Shape.Contact(me, s.Value, out Vector3 n, out float depth, out Vector3 point);
                        if (depth <= 0f) continue;
                        t.position = t.position + n * (depth + Skin);
                        pushed = true;
                        flags |= n.y > 0.01f ? CollisionFlags.Below : n.y < -0.01f ? CollisionFlags.Above : CollisionFlags.Sides;
                        ControllerColliderHit hit = hits.Find(h => ReferenceEquals(h.collider, s.Key));
                        if (hit == null) hits.Add(hit = new ControllerColliderHit { controller = this, collider = s.Key, moveDirection = motion.normalized, moveLength = motion.magnitude });
                        hit.normal = n; hit.point = point;
                    }
                    if (!pushed) break;
                }
            }
            return flags;
        }
    }

    // ---------------- rigidbody ----------------
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Only stored: no step here turns a body, and contacts give it no spin, unlike Unity,
        /// which rotates the body by this rate.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        internal Vector3 acceleration;
        internal bool hasTarget;
        internal Vector3 target;

        /// <summary>
        /// Setting this moves the transform at once. In Unity, setting Rigidbody.position moves the
        /// body in the physics scene, and the transform follows only after the next simulation
        /// step.
        /// </summary>
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void MovePosition(Vector3 position) { hasTarget = true; target = position; }
    }

    // ---------------- queries and the simulation step ----------------
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        const float ContactTolerance = 0.01f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        static readonly Dictionary<(int, int), (Collider, Collider)> triggerPairs = new Dictionary<(int, int), (Collider, Collider)>();
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset()
        {
            triggerPairs.Clear(); touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
        }

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject g in EngineLoop.objects)
                if (g.activeInHierarchy) foreach (Component c in g.components) if (c is Collider col && col.Live) list.Add(col);
            return list;
        }

        static bool InMask(Collider c, int layerMask) { return ((1 << c.gameObject.layer) & layerMask) != 0; }

        // ---- raycasts ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 dir = direction / len;
            bool any = false;
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                if (c.GetShape().Ray(origin, dir, out float t, out Vector3 n) && t <= maxDistance && (!any || t < hitInfo.distance))
                {
                    any = true;
                    hitInfo = new RaycastHit { colliderValue = c, distance = t, point = origin + dir * t, normal = n };
                }
            }
            return any;
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            return Linecast(start, end, out RaycastHit _, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            Shape s = Shape.Sphere(position, radius);
            var found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                Shape o = c.GetShape();
                if (!Shape.AabbOverlap(s, o, 0f)) continue;
                Shape.Contact(s, o, out Vector3 _, out float depth, out Vector3 _);
                if (depth >= 0f) found.Add(c);
            }
            return found.ToArray();
        }

        // ---- one simulation step: rigidbodies, then collision and trigger messages ----
        internal static void Simulate(float dt)
        {
            List<Collider> colliders = LiveColliders();
            var bodies = new List<Rigidbody>();
            foreach (GameObject g in EngineLoop.objects)
                if (g.activeInHierarchy) foreach (Component c in g.components) if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
            var before = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody rb in bodies) { before[rb] = rb.velocity; MoveBody(rb, dt, colliders); }
            Collisions(bodies, colliders, before);
            Triggers(LiveColliders());
        }

        static List<Collider> SolidsOf(Rigidbody rb, List<Collider> colliders)
        {
            return colliders.FindAll(c => !c.isTrigger && ReferenceEquals(c.gameObject, rb.gameObject) && c.Live);
        }

        /// <summary>
        /// A contact only pushes this body out of the other collider and removes the part of its
        /// velocity that points into it. There is no bounce, no friction and no push or impulse on
        /// the other body, unlike Unity, whose solver applies restitution, friction and momentum to
        /// both sides.
        /// </summary>
        static void MoveBody(Rigidbody rb, float dt, List<Collider> colliders)
        {
            Transform t = rb.transform;
            if (rb.hasTarget) { t.position = rb.target; rb.hasTarget = false; }
            if (rb.isKinematic) { rb.acceleration = Vector3.zero; return; }
            rb.velocity += (rb.acceleration + (rb.useGravity ? gravity : Vector3.zero)) * dt;
            rb.acceleration = Vector3.zero;
            Vector3 delta = rb.velocity * dt;
            List<Collider> own = SolidsOf(rb, colliders);
            float size = float.MaxValue;
            foreach (Collider c in own) size = Math.Min(size, c.GetShape().MinExtent());
            int steps = own.Count == 0 ? 1 : Math.Min(50, Math.Max(1, (int)Math.Ceiling(delta.magnitude / Math.Max(size * 0.5f, 0.01f))));
            for (int i = 0; i < steps; i++)
            {
                t.position = t.position + delta / steps;
                foreach (Collider mine in own)
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || ReferenceEquals(other.gameObject, rb.gameObject) || !other.Live) continue;
                        Shape a = mine.GetShape(), b = other.GetShape();
                        if (!Shape.AabbOverlap(a, b, 0f)) continue;
                        Shape.Contact(a, b, out Vector3 n, out float depth, out Vector3 _);
                        if (depth <= 0f) continue;
                        t.position = t.position + n * depth;
                        float into = Vector3.Dot(rb.velocity, n);
                        if (into < 0f) rb.velocity -= n * into;
                    }
            }
        }

        /// <summary>
        /// Only OnCollisionEnter is ever sent here, and only for a pair that was not in touching
        /// after the previous step. Unity also sends OnCollisionStay while a pair keeps touching
        /// and OnCollisionExit when it parts, and this stub sends neither.
        /// </summary>
        static void Collisions(List<Rigidbody> bodies, List<Collider> colliders, Dictionary<Rigidbody, Vector3> before)
        {
            var now = new HashSet<(int, int)>();
            var fresh = new List<(Collider, Collider)>();
            foreach (Rigidbody rb in bodies)
            {
                if (rb.isKinematic || rb.destroyed) continue;
                foreach (Collider mine in SolidsOf(rb, colliders))
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || ReferenceEquals(other.gameObject, rb.gameObject) || !other.Live || !mine.Live) continue;
                        Shape a = mine.GetShape(), b = other.GetShape();
                        if (!Shape.AabbOverlap(a, b, ContactTolerance)) continue;
                        Shape.Contact(a, b, out Vector3 _, out float depth, out Vector3 _);
                        if (depth <= -ContactTolerance) continue;
                        var key = Key(mine, other);
                        if (now.Add(key) && !touching.Contains(key)) fresh.Add((mine, other));
                    }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in fresh)
            {
                Rigidbody ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
                Vector3 va = ra != null && before.ContainsKey(ra) ? before[ra] : Vector3.zero;
                Vector3 vb = rbB != null && before.ContainsKey(rbB) ? before[rbB] : Vector3.zero;
                if (a.Live && b.Live) Deliver(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = va - vb });
                if (a.Live && b.Live) Deliver(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = vb - va });
            }
        }

        static bool IsBody(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        static void Triggers(List<Collider> colliders)
        {
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !(IsBody(a) || IsBody(b)) || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && ReferenceEquals(ra, b.attachedRigidbody)) continue;
                    Shape sa = a.GetShape(), sb = b.GetShape();
                    if (!Shape.AabbOverlap(sa, sb, 0f)) continue;
                    Shape.Contact(sa, sb, out Vector3 _, out float depth, out Vector3 _);
                    if (depth > 0f) now[Key(a, b)] = (a, b);
                }
            // pairs that stopped overlapping while both stay live get OnTriggerExit; deactivated or destroyed ones don't (Unity's rule)
            var exits = new List<(Collider, Collider)>();
            foreach (var pair in new List<KeyValuePair<(int, int), (Collider, Collider)>>(triggerPairs))
                if (!now.ContainsKey(pair.Key)) { triggerPairs.Remove(pair.Key); exits.Add(pair.Value); }
            foreach (var kv in now)
            {
                var (a, b) = kv.Value;
                string msg = triggerPairs.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                triggerPairs[kv.Key] = kv.Value;
                if (a.Live && b.Live) Deliver(a, msg, b);
                if (a.Live && b.Live) Deliver(b, msg, a);
            }
            foreach (var (a, b) in exits) { if (a.Live && b.Live) { Deliver(a, "OnTriggerExit", b); Deliver(b, "OnTriggerExit", a); } }
        }

        static (int, int) Key(Collider a, Collider b)
        {
            return a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
        }

        // to the collider's object, and to its rigidbody's object when that is another one
        static void Deliver(Collider c, string message, object arg)
        {
            Messages.Send(c.gameObject, message, arg, true);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, c.gameObject)) Messages.Send(rb.gameObject, message, arg, true);
        }
    }

    // ---------------- geometry ----------------
    // An oriented box (c, axes, half sizes h) or an upright capsule (segment p0..p1 along world Y, radius r; a sphere when p0 == p1).
    internal struct Shape
    {
        public bool box;
        public Vector3 c, ax, ay, az, h, p0, p1;
        public float r;

        public static Shape Sphere(Vector3 center, float radius) { return new Shape { c = center, p0 = center, p1 = center, r = radius }; }

        Vector3 Axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        public float MinExtent() { return box ? 2f * Math.Min(h.x, Math.Min(h.y, h.z)) : 2f * r; }

        public void Aabb(out Vector3 min, out Vector3 max)
        {
            if (box)
            {
                Vector3 e = new Vector3(
                    Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                    Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                    Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
                min = c - e; max = c + e;
            }
            else { Vector3 e = new Vector3(r, r, r); min = p0 - e; max = p1 + e; }
        }

        public static bool AabbOverlap(Shape a, Shape b, float margin)
        {
            a.Aabb(out Vector3 amin, out Vector3 amax); b.Aabb(out Vector3 bmin, out Vector3 bmax);
            return amin.x <= bmax.x + margin && bmin.x <= amax.x + margin && amin.y <= bmax.y + margin && bmin.y <= amax.y + margin
                && amin.z <= bmax.z + margin && bmin.z <= amax.z + margin;
        }

        Vector3 ClosestOnBox(Vector3 p)
        {
            Vector3 d = p - c, q = c;
            for (int i = 0; i < 3; i++) { Vector3 a = Axis(i); float hi = Get(h, i); q += a * Math.Max(-hi, Math.Min(hi, Vector3.Dot(d, a))); }
            return q;
        }

        Vector3 ClosestOnSegment(Vector3 p) { return new Vector3(p0.x, Math.Max(p0.y, Math.Min(p1.y, p.y)), p0.z); }

        // normal: direction to push a out of b; depth > 0 when overlapping, < 0 roughly the gap; point: contact on b's surface.
        public static void Contact(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            if (!a.box && !b.box) CapsuleCapsule(a, b, out normal, out depth, out point);
            else if (!a.box) CapsuleBox(a, b, out normal, out depth, out point);
            else if (!b.box) { CapsuleBox(b, a, out normal, out depth, out point); normal = -normal; point = b.ClosestOnSegment(point) + normal * b.r; }
            else BoxBox(a, b, out normal, out depth, out point);
        }

        static void CapsuleCapsule(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            float lo = Math.Max(a.p0.y, b.p0.y), hi = Math.Min(a.p1.y, b.p1.y), ya, yb;
            if (lo <= hi) ya = yb = (lo + hi) * 0.5f;
            else if (a.p0.y > b.p1.y) { ya = a.p0.y; yb = b.p1.y; }
            else { ya = a.p1.y; yb = b.p0.y; }
            Vector3 pa = new Vector3(a.p0.x, ya, a.p0.z), pb = new Vector3(b.p0.x, yb, b.p0.z), d = pa - pb;
            float dist = d.magnitude;
            normal = dist > 1e-6f ? d / dist : Vector3.up;
            depth = a.r + b.r - dist;
            point = pb + normal * b.r;
        }

        static void CapsuleBox(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 s = (a.p0 + a.p1) * 0.5f, q = b.ClosestOnBox(s);
            for (int i = 0; i < 6; i++) { s = a.ClosestOnSegment(q); q = b.ClosestOnBox(s); }
            Vector3 d = s - q;
            float dist = d.magnitude;
            if (dist > 1e-5f) { normal = d / dist; depth = a.r - dist; point = q; return; }
            // the segment reaches inside the box: leave through the face that needs the least travel
            depth = float.MaxValue; normal = Vector3.up;
            for (int i = 0; i < 6; i++)
            {
                Vector3 n = b.Axis(i % 3) * (i < 3 ? 1f : -1f);
                float pen = Vector3.Dot(b.c, n) + Get(b.h, i % 3) - (Math.Min(Vector3.Dot(a.p0, n), Vector3.Dot(a.p1, n)) - a.r);
                if (pen < depth) { depth = pen; normal = n; }
            }
            point = s;
        }

        static void BoxBox(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 d = a.c - b.c;
            depth = float.MaxValue; normal = Vector3.up;
            for (int i = 0; i < 6; i++)
            {
                Vector3 l = i < 3 ? a.Axis(i) : b.Axis(i - 3);
                float dist = Vector3.Dot(d, l);
                float overlap = a.Radius(l) + b.Radius(l) - Math.Abs(dist);
                if (overlap < depth) { depth = overlap; normal = dist >= 0f ? l : -l; }
            }
            point = b.ClosestOnBox(a.c);
        }

        float Radius(Vector3 l) { return h.x * Math.Abs(Vector3.Dot(ax, l)) + h.y * Math.Abs(Vector3.Dot(ay, l)) + h.z * Math.Abs(Vector3.Dot(az, l)); }

        // Ray (unit dir) against the surface; a ray starting inside the shape hits nothing, as in Unity.
        public bool Ray(Vector3 o, Vector3 dir, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            if (box)
            {
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 1f;
                Vector3 rel = o - c;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 a = Axis(i);
                    float ol = Vector3.Dot(rel, a), dl = Vector3.Dot(dir, a), hi = Get(h, i);
                    if (Math.Abs(dl) < 1e-9f) { if (Math.Abs(ol) > hi) return false; continue; }
                    float t1 = (-hi - ol) / dl, t2 = (hi - ol) / dl;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > tmin) { tmin = t1; axis = i; sign = dl > 0f ? -1f : 1f; }
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
                if (axis < 0 || tmin < 0f) return false;
                t = tmin; normal = Axis(axis) * sign;
                return true;
            }
            if ((o - ClosestOnSegment(o)).sqrMagnitude < r * r) return false;
            float best = float.PositiveInfinity;
            foreach (Vector3 sc in new[] { p0, p1 })
            {
                Vector3 m = o - sc;
                float b = Vector3.Dot(m, dir), cc = Vector3.Dot(m, m) - r * r, disc = b * b - cc;
                if (disc < 0f) continue;
                float ts = -b - (float)Math.Sqrt(disc);
                if (ts >= 0f && ts < best) { best = ts; normal = (o + dir * ts - sc).normalized; }
            }
            float aa = dir.x * dir.x + dir.z * dir.z;
            if (p1.y > p0.y && aa > 1e-12f)
            {
                float mx = o.x - c.x, mz = o.z - c.z, b = mx * dir.x + mz * dir.z, cc = mx * mx + mz * mz - r * r, disc = b * b - aa * cc;
                if (disc >= 0f)
                {
                    float tc = (-b - (float)Math.Sqrt(disc)) / aa, y = o.y + dir.y * tc;
                    if (tc >= 0f && tc < best && y >= p0.y && y <= p1.y) { best = tc; Vector3 p = o + dir * tc; normal = new Vector3(p.x - c.x, 0f, p.z - c.z).normalized; }
                }
            }
            if (float.IsPositiveInfinity(best)) return false;
            t = best;
            return true;
        }
    }
}
