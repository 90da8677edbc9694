// Stand-in for UnityEngine.Physics: queries test colliders' world bounds; each step moves rigidbodies and sends trigger and collision messages from bounds overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        const float ContactOffset = 0.01f;

        sealed class Contact
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public bool trigger;
        }

        static readonly List<Collider> s_colliders = new List<Collider>();
        static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
        static List<Contact> s_contacts = new List<Contact>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static Physics() { EngineLoop.AddPhysicsStep(Step); }

        internal static void ResetStandIn()
        {
            s_colliders.Clear(); s_bodies.Clear(); s_contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
        }

        internal static void Register(Collider c) { s_colliders.Add(c); }
        internal static void Register(Rigidbody r) { s_bodies.Add(r); }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

        // Queries

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return s_colliders.Where(c => c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)).ToList();
        }

        /// <summary>
        /// Casts test each collider's axis-aligned world bounds, not its shape, so a sphere or
        /// rotated box is hit where its bounding box is, unlike Unity, which casts against the
        /// collider's own shape.
        /// </summary>
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in Candidates(layerMask, query))
                if (RayBox(origin, dir, c.bounds, out float t, out Vector3 normal) && t <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + dir * t, normal = normal, distance = t });
            return hits.OrderBy(h => h.distance).ToList();
        }

        // Slab test of a ray against an axis-aligned box; a ray starting inside the box does not hit it.
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 lo = b.min, hi = b.max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;
            distance = tMin;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        /// <summary>
        /// Distance is measured to the collider's bounds rather than its shape, so a sphere
        /// collider can be reported when only a corner of its bounding box is in range, unlike
        /// Unity.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Candidates(layerMask, queryTriggerInteraction).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        // The oriented box is tested through its world-axis-aligned bounds.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 extents = Abs(orientation * new Vector3(halfExtents.x, 0f, 0f)) + Abs(orientation * new Vector3(0f, halfExtents.y, 0f)) + Abs(orientation * new Vector3(0f, 0f, halfExtents.z));
            var box = new Bounds(center, extents * 2f);
            return Candidates(layerMask, queryTriggerInteraction).Where(c => c.bounds.Intersects(box)).ToArray();
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) { return OverlapBox(center, halfExtents, Quaternion.identity); }

        // The physics step

        static bool Touching(Bounds a, Bounds b)
        {
            Vector3 gap = Abs(b.center - a.center) - a.extents - b.extents;
            return gap.x <= ContactOffset && gap.y <= ContactOffset && gap.z <= ContactOffset;
        }

        static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

        /// <summary>
        /// Contacts come from bounds lying within ContactOffset of each other, unlike Unity, whose
        /// solver finds contacts from the collider shapes themselves.
        /// </summary>
        static void Step()
        {
            float dt = Time.deltaTime;
            s_bodies.RemoveAll(r => !Object.IsAlive(r));
            s_colliders.RemoveAll(c => !Object.IsAlive(c));
            List<Rigidbody> bodies = s_bodies.Where(r => r.gameObject.activeInHierarchy).ToList();
            List<Collider> live = s_colliders.Where(c => c.IsLive).ToList();
            var attached = live.ToDictionary(c => c, c => c.attachedRigidbody);

            if (dt > 0f)
            {
                foreach (Rigidbody body in bodies) body.Integrate(dt);
                foreach (Rigidbody body in bodies.Where(r => r.IsDynamic))
                    foreach (Collider own in live.Where(c => !c.isTrigger && attached[c] == body))
                        foreach (Collider other in live)
                            if (!other.isTrigger && attached[other] != body && other.gameObject != own.gameObject)
                                body.Separate(own.bounds, other.bounds);
            }

            var now = new List<Contact>();
            Bounds[] bounds = live.Select(c => c.bounds).ToArray();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = attached[a], rb = attached[b];
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !Touching(bounds[i], bounds[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool interacts = trigger ? ra != null || rb != null : (ra != null && ra.IsDynamic) || (rb != null && rb.IsDynamic);
                    if (interacts) now.Add(new Contact { a = a, b = b, bodyA = ra, bodyB = rb, trigger = trigger });
                }

            var before = new Dictionary<long, Contact>();
            foreach (Contact c in s_contacts) before[Key(c.a, c.b)] = c;
            var events = new List<KeyValuePair<Contact, string>>();
            foreach (Contact c in now)
            {
                long key = Key(c.a, c.b);
                bool stays = before.TryGetValue(key, out Contact old) && old.trigger == c.trigger;
                if (stays) before.Remove(key);
                events.Add(new KeyValuePair<Contact, string>(c, stays ? "Stay" : "Enter"));
            }
            var exits = before.Values.Select(c => new KeyValuePair<Contact, string>(c, "Exit")).ToList();
            s_contacts = now;

            foreach (var e in exits.Concat(events)) Send(e.Key, e.Value);
        }

        static void Send(Contact c, string phase)
        {
            string message = (c.trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(c.a, c.bodyA, message, c.trigger ? (object)c.b : new Collision(c.a, c.b, Velocity(c.bodyB) - Velocity(c.bodyA)));
            Deliver(c.b, c.bodyB, message, c.trigger ? (object)c.a : new Collision(c.b, c.a, Velocity(c.bodyA) - Velocity(c.bodyB)));
        }

        static Vector3 Velocity(Rigidbody body) { return Object.IsAlive(body) ? body.m_stepVelocity : Vector3.zero; }

        // The message goes to the collider's own object and, when the rigidbody sits on a parent, to that object too.
        static void Deliver(Collider self, Rigidbody body, string message, object argument)
        {
            if (!Object.IsAlive(self)) return;
            var targets = new List<GameObject> { self.gameObject };
            if (Object.IsAlive(body) && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (Object.IsAlive(mb) && mb.gameObject.activeInHierarchy) Messages.Call(mb, message, argument);
        }
    }
}
