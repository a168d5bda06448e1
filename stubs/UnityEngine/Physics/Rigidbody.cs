// Stand-in for the Unity engine: Rigidbody (gravity, drag, forces, velocity and a ground contact), ForceMode, RigidbodyConstraints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public partial class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        Vector3 v, w, accel, deltaV;
        bool sleeping;
        internal Vector3 impactVelocity; // the velocity before this step's ground contact, for Collision.relativeVelocity

        public Vector3 velocity { get => v; set { v = value; sleeping = false; } }
        public Vector3 angularVelocity { get => w; set { w = value; sleeping = false; } }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: accel += force / mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: deltaV += force / mass; break;
                default: deltaV += force; break;
            }
        }

        /// <summary>
        /// Sleeping happens only through this call, whereas Unity also puts a body to sleep by
        /// itself once it has barely moved for a while.
        /// </summary>
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;

        internal void Integrate(float dt, List<Collider> cols)
        {
            if (this == null || !gameObject.activeInHierarchy) return;
            Transform t = transform;
            Vector3 dv = accel * dt + deltaV;
            accel = deltaV = Vector3.zero;
            if (isKinematic || sleeping) return;
            v += dv + (useGravity ? Physics.gravity * dt : Vector3.zero);
            v *= Mathf.Clamp01(1f - drag * dt);
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            for (int i = 0; i < 3; i++)
            {
                if (((int)constraints & (2 << i)) != 0) v[i] = 0f;
                if (((int)constraints & (16 << i)) != 0) w[i] = 0f;
            }
            impactVelocity = v;

            var mine = new List<Collider>();
            foreach (Collider c in GetComponentsInChildren<Collider>()) if (c.Live && !c.isTrigger && c.attachedRigidbody == this) mine.Add(c);
            var bottoms = mine.ConvertAll(c => c.bounds.min.y);
            t.position += v * dt;
            if (w != Vector3.zero) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;

            // Ground contact: a solid collider met from above stops the body on its top.
            const float skin = 0.05f;
            // Only vertical support is resolved here, by lifting the body's colliders onto a
            // surface below and stopping downward velocity. Unity's solver also pushes bodies
            // apart sideways and from above, and applies bounce and friction, which this stub
            // never does.
            float lift = float.NegativeInfinity;
            for (int i = 0; i < mine.Count; i++)
            {
                Bounds b = mine[i].bounds;
                Shape s = mine[i].WorldShape();
                Bounds swept = b;
                swept.Encapsulate(new Vector3(b.center.x, bottoms[i] + skin, b.center.z));
                swept.Expand(0.02f);
                foreach (Collider o in cols)
                {
                    if (o.isTrigger || mine.Contains(o) || !swept.Intersects(o.bounds)) continue;
                    Shape os = o.WorldShape();
                    Vector3 from = new Vector3(b.center.x, bottoms[i] + skin, b.center.z);
                    float top;
                    if (os.Ray(from, Vector3.down, 0f, out float d, out _)) top = from.y - d;
                    else if (Shape.Distance(s, os) <= 0.01f) top = o.bounds.max.y;
                    else continue;
                    if (top <= bottoms[i] + skin && top >= b.min.y - 0.01f) lift = Math.Max(lift, top - b.min.y);
                }
            }
            if (lift > float.NegativeInfinity)
            {
                if (lift > 0f) t.position += Vector3.up * lift;
                if (v.y < 0f) v.y = 0f;
            }
        }
    }
}
