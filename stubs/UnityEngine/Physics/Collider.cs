// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider, CapsuleCollider (world-space shapes).
using System;

namespace UnityEngine
{
    // A collider's world shape: an oriented box (c, axes, half extents h) or a segment a-b with radius r.
    internal struct Shape
    {
        public bool box;
        public Vector3 c, ax, ay, az, h, a, b;
        public float r;

        public Vector3 Core(Vector3 p)
        {
            if (box)
            {
                Vector3 d = p - c;
                return c + ax * Mathf.Clamp(Vector3.Dot(d, ax), -h.x, h.x) + ay * Mathf.Clamp(Vector3.Dot(d, ay), -h.y, h.y)
                    + az * Mathf.Clamp(Vector3.Dot(d, az), -h.z, h.z);
            }
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        // Distance between the surfaces of two shapes (<= 0 when they overlap), by alternating projection.
        public static float Distance(Shape s, Shape o) => Closest(s, o, out Vector3 p, out Vector3 q) - s.r - o.r;

        // Nearest points p (on s's core) and q (on o's core) and their distance.
        public static float Closest(Shape s, Shape o, out Vector3 p, out Vector3 q)
        {
            p = s.box ? s.c : (s.a + s.b) * 0.5f;
            q = p;
            for (int i = 0; i < 16; i++) { q = o.Core(p); p = s.Core(q); }
            return Vector3.Distance(p, q);
        }

        // Ray against this shape grown by `grow`; no hit when the origin is inside, as Unity does.
        public bool Ray(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
        {
            t = 0; n = Vector3.zero;
            if (box)
            {
                Vector3[] axes = { ax, ay, az };
                float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float e = h[i] + grow, po = Vector3.Dot(o - c, axes[i]), dd = Vector3.Dot(d, axes[i]);
                    if (Math.Abs(dd) < 1e-9f) { if (Math.Abs(po) > e) return false; continue; }
                    float t1 = (-e - po) / dd, t2 = (e - po) / dd;
                    Vector3 nn = dd > 0 ? -axes[i] : axes[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tin) { tin = t1; n = nn; }
                    tout = Math.Min(tout, t2);
                }
                if (tin > tout || tin <= 0) return false;
                t = tin;
                return true;
            }
            float rr = r + grow;
            if (Vector3.Distance(o, Core(o)) <= rr) return false;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
            float A = baba - bard * bard, B = baba * rdoa - baoa * bard, C = baba * oaoa - baoa * baoa - rr * rr * baba, H = B * B - A * C;
            t = -1;
            if (A > 1e-9f && H >= 0)
            {
                float tt = (-B - (float)Math.Sqrt(H)) / A, y = baoa + tt * bard;
                if (y > 0 && y < baba) t = tt;
            }
            if (t < 0)
            {
                // the end spheres
                foreach (Vector3 e in new[] { a, b })
                {
                    Vector3 oc = o - e;
                    float bb = Vector3.Dot(d, oc), hh = bb * bb - (Vector3.Dot(oc, oc) - rr * rr);
                    if (hh < 0) continue;
                    float tt = -bb - (float)Math.Sqrt(hh);
                    if (tt > 0 && (t < 0 || tt < t)) t = tt;
                }
            }
            if (t <= 0) return false;
            Vector3 p = o + d * t;
            n = (p - Core(p)).normalized;
            return true;
        }
    }

    public abstract partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
        internal abstract Shape WorldShape();

        /// <summary>
        /// This is computed from the shape even when the collider is disabled or its object is
        /// inactive, while Unity returns an empty box in those cases.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Shape s = WorldShape();
                if (s.box)
                {
                    Vector3 e = Abs(s.ax) * s.h.x + Abs(s.ay) * s.h.y + Abs(s.az) * s.h.z;
                    return new Bounds(s.c, e * 2f);
                }
                Bounds b = new Bounds(s.a, Vector3.one * (2f * s.r));
                b.Encapsulate(new Bounds(s.b, Vector3.one * (2f * s.r)));
                return b;
            }
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        internal static Vector3 AbsScale(Transform t) => Abs(t.lossyScale);
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            return new Shape { box = true, c = t.TransformPoint(center), ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward,
                h = Vector3.Scale(size, AbsScale(t)) * 0.5f };
        }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = AbsScale(transform), c = transform.TransformPoint(center);
            return new Shape { a = c, b = c, r = radius * Math.Max(s.x, Math.Max(s.y, s.z)) };
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Vector3 s = AbsScale(t), axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float r = radius * (direction == 0 ? Math.Max(s.y, s.z) : direction == 2 ? Math.Max(s.x, s.y) : Math.Max(s.x, s.z));
            float half = Math.Max(height * s[direction] * 0.5f - r, 0f);
            Vector3 c = t.TransformPoint(center), w = t.rotation * axis;
            return new Shape { a = c - w * half, b = c + w * half, r = r };
        }
    }
}
