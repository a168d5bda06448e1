// Stand-in for the Unity engine: Physics (ray and sphere casts, the per-frame step with contact and trigger messages), RaycastHit.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer;
        const float Contact = 0.01f; // surfaces this close count as touching
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Nearest(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = default;
            foreach (RaycastHit h in hits) if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hitInfo.collider != null;
        }

        // Every live collider the ray (or a sphere of the given radius swept along it) meets within maxDistance.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits;
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                if (c.WorldShape().Ray(origin, d, radius, out float t, out Vector3 n) && t <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + d * t - n * radius, normal = n, distance = t });
            }
            return hits;
        }

        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.Live) list.Add(c);
            return list;
        }

        // Called by the frame loop once per frame after FixedUpdate.
        internal static void Step(float dt)
        {
            List<Collider> cols = Colliders();
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt, cols);
            UpdateContacts(cols);
            NavMeshAgent.StepAll(dt);
            Animation.StepAll(dt);
        }

        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
        static Physics() { StandIn.Host.Resetting += () => contacts.Clear(); }

        // Pairs in contact now, as Unity pairs them: a trigger with any rigidbody side, or solids with a non-kinematic side.
        static void UpdateContacts(List<Collider> cols)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            var rbs = cols.ConvertAll(c => c.attachedRigidbody);
            var shapes = cols.ConvertAll(c => c.WorldShape());
            var bounds = cols.ConvertAll(c => { Bounds b = c.bounds; b.Expand(Contact); return b; });
            for (int i = 0; i < cols.Count; i++)
                for (int j = 0; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (ra == null || rb != null && j <= i || ra == rb) continue; // each pair once, from a side with a body
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (!bounds[i].Intersects(bounds[j]) || Shape.Distance(shapes[i], shapes[j]) > Contact) continue;
                    now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
                }
            var old = contacts;
            contacts = now;
            // Only Enter and Exit messages are ever sent, whereas Unity also sends OnCollisionStay
            // and OnTriggerStay on every physics step while a pair stays in contact.
            foreach (var p in now) if (!old.ContainsKey(p.Key)) Notify(p.Key.Item1, p.Key.Item2, p.Value, "Enter");
            foreach (var p in old) if (!now.ContainsKey(p.Key)) Notify(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            // as in Unity, a trigger that ends by destroying or disabling either side sends no exit
            if (trigger && phase == "Exit" && !(a.Live && b.Live)) return;
            if (trigger) { Send(a, "OnTrigger" + phase, b); Send(b, "OnTrigger" + phase, a); }
            else { Send(a, "OnCollision" + phase, new Collision(a, b)); Send(b, "OnCollision" + phase, new Collision(b, a)); }
        }

        // To the collider's object and, when it sits below its rigidbody's object, to that one too.
        static void Send(Collider self, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public partial class Collision
    {
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;

        internal Collision(Collider self, Collider other)
        {
            collider = other;
            rigidbody = other != null ? other.attachedRigidbody : null;
            Rigidbody mine = self != null ? self.attachedRigidbody : null;
            relativeVelocity = (rigidbody != null ? rigidbody.impactVelocity : Vector3.zero) - (mine != null ? mine.impactVelocity : Vector3.zero);
            contacts = new ContactPoint[0];
            if (self == null || other == null) return;
            Shape.Closest(self.WorldShape(), other.WorldShape(), out Vector3 p, out Vector3 q);
            Vector3 n = (p - q).normalized;
            if (n == Vector3.zero) n = (self.bounds.center - other.bounds.center).normalized;
            // The contacts array holds at most one point, or none when either side is null, unlike
            // Unity, whose Collision can report several contact points for one touch.
            contacts = new[] { new ContactPoint { point = q + n * other.WorldShape().r, normal = n, thisCollider = self, otherCollider = other } };
        }
    }
}
