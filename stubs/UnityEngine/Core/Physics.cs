// Stand-in for UnityEngine.Physics queries (Raycast, OverlapSphere), colliders, Rigidbody, joints and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int triangleIndex { get; internal set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }

    public struct LayerMask
    {
        // Layer table: Unity's built-in layers and the project's layers (numbers as Global.GEnum.Layer; EditRegion 31, as ObjectDrag numbers it).
        static readonly string[] s_Names = new string[32];
        static LayerMask()
        {
            string[] n = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "WallLayer", "FloorLayer", "RoofLayer",
                "Jiaju_wall", "Jiaju_floor", "Jiaju_roof", "Tihuan_material", "DiMianLayer", "Tool", "Closet", "Frame", "Board", "JiaoXian", "JieGou", "Point" };
            Array.Copy(n, s_Names, n.Length);
            s_Names[31] = "EditRegion";
        }
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        const float Inf = float.PositiveInfinity;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            if (direction.sqrMagnitude < 1e-20f) return false;
            return Cast(new Ray(origin, direction.normalized), maxDistance, layerMask, queryTriggerInteraction, out hitInfo, null);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<Collider>();
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
                if ((c.ClosestPointInternal(position) - position).sqrMagnitude <= radius * radius) l.Add(c);
            return l.ToArray();
        }

        static IEnumerable<Collider> Candidates(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Collider.s_All.ToArray())
            {
                var go = c.m_GameObject;
                if (!c.enabled || c.m_Destroyed || go == null || !go.m_ActiveInHierarchy || go.IsAsset) continue;
                if (((1 << go.m_Layer) & mask) == 0 || (c.isTrigger && !triggers)) continue;
                yield return c;
            }
        }

        static bool Cast(Ray ray, float max, int mask, QueryTriggerInteraction q, out RaycastHit best, List<RaycastHit> all)
        {
            best = default;
            bool any = false;
            foreach (var c in Candidates(mask, q))
                if (c.RaycastInternal(ray, max, out var h))
                {
                    all?.Add(h);
                    if (!any || h.distance < best.distance) best = h;
                    any = true;
                }
            return any;
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal override void OnAttach() { s_All.Add(this); }
        internal override void OnDetach() { s_All.Remove(this); }

        /// <summary>
        /// Computed whatever the collider's state here. Unity gives an empty box for a disabled
        /// collider or for one on an inactive GameObject.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var pts = WorldCorners();
                var b = new Bounds(pts[0], Vector3.zero);
                foreach (var p in pts) b.Encapsulate(p);
                return b;
            }
        }
        internal virtual Vector3[] WorldCorners() => new[] { transform.position };
        internal static Vector3[] BoxCorners(Matrix4x4 m, Vector3 center, Vector3 size)
        {
            var r = new Vector3[8];
            for (int i = 0; i < 8; i++)
                r[i] = m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return r;
        }

        internal bool RaycastInternal(Ray ray, float max, out RaycastHit hit)
        {
            hit = default;
            if (!Hit(ray, out float t, out Vector3 n, out int tri) || t > max) return false;
            hit = new RaycastHit { m_Collider = this, point = ray.origin + ray.direction * t, normal = n.normalized, distance = t, triangleIndex = tri };
            return true;
        }
        /// <summary>Nearest entry of the (normalised) ray into this collider: distance t and world normal.</summary>
        internal virtual bool Hit(Ray ray, out float t, out Vector3 normal, out int triangle) { t = 0; normal = Vector3.zero; triangle = -1; return false; }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
        }
        internal virtual Vector3 ClosestPointInternal(Vector3 p) => ClosestPointOnBounds(p);

        // Ray against the box centre/size in the space of matrix m (world = m * local), the normal from the face hit.
        internal static bool HitBox(Ray ray, Matrix4x4 m, Vector3 center, Vector3 size, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Matrix4x4 inv = m.inverse;
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
            float[] lo = { center.x - Mathf.Abs(size.x) / 2, center.y - Mathf.Abs(size.y) / 2, center.z - Mathf.Abs(size.z) / 2 };
            float[] hi = { center.x + Mathf.Abs(size.x) / 2, center.y + Mathf.Abs(size.y) / 2, center.z + Mathf.Abs(size.z) / 2 };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-12f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i], s = -1;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            t = tmin;
            Vector4 row = inv.GetRow(axis);
            normal = new Vector3(row.x, row.y, row.z) * sign;
            return true;
        }
        internal static Vector3 ClosestOnBox(Vector3 p, Matrix4x4 m, Vector3 center, Vector3 size)
        {
            Vector3 l = m.inverse.MultiplyPoint3x4(p) - center, h = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            return m.MultiplyPoint3x4(center + new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z)));
        }
        internal static bool HitSphere(Ray ray, Vector3 c, float r, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
            if (cc <= 0) return false;
            float disc = b * b - cc;
            if (disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0) return false;
            normal = ray.origin + ray.direction * t - c;
            return true;
        }
        internal float MaxScale { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void OnAttach()
        {
            base.OnAttach();
            var mf = m_GameObject.GetComponentRaw(typeof(MeshFilter)) as MeshFilter;
            if (mf != null && mf.sharedMesh != null) { var b = mf.sharedMesh.bounds; center = b.center; size = b.size; }
        }
        internal override Vector3[] WorldCorners() => BoxCorners(transform.localToWorldMatrix, center, size);
        internal override bool Hit(Ray ray, out float t, out Vector3 normal, out int triangle) { triangle = -1; return HitBox(ray, transform.localToWorldMatrix, center, size, out t, out normal); }
        internal override Vector3 ClosestPointInternal(Vector3 p) => ClosestOnBox(p, transform.localToWorldMatrix, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        Vector3 WorldCenter => transform.TransformPoint(center);
        float WorldRadius => Math.Abs(radius) * MaxScale;
        internal override Vector3[] WorldCorners() => new[] { WorldCenter - Vector3.one * WorldRadius, WorldCenter + Vector3.one * WorldRadius };
        internal override bool Hit(Ray ray, out float t, out Vector3 normal, out int triangle) { triangle = -1; return HitSphere(ray, WorldCenter, WorldRadius, out t, out normal); }
        internal override Vector3 ClosestPointInternal(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        Vector3 Axis => direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            // The radius grows with the largest scale on any of the three axes. Unity uses only
            // the two axes across the capsule's direction, so a capsule stretched along its own
            // axis gets a wider radius here than in Unity.
            r = Math.Abs(radius) * MaxScale;
            float half = Math.Max(0, height / 2 - Math.Abs(radius));
            a = transform.TransformPoint(center - Axis * half);
            b = transform.TransformPoint(center + Axis * half);
        }
        internal override Vector3[] WorldCorners() { Segment(out var a, out var b, out var r); var e = Vector3.one * r; return new[] { a - e, a + e, b - e, b + e }; }
        internal override bool Hit(Ray ray, out float t, out Vector3 normal, out int triangle)
        {
            triangle = -1; t = float.PositiveInfinity; normal = Vector3.zero;
            Segment(out var a, out var b, out var r);
            if ((ClosestOnSegment(ray.origin, a, b) - ray.origin).sqrMagnitude <= r * r) return false;
            foreach (var c in new[] { a, b })
                if (HitSphere(ray, c, r, out float ts, out Vector3 ns) && ts < t) { t = ts; normal = ns; }
            Vector3 ax = b - a;
            float len = ax.magnitude;
            if (len > 1e-6f)
            {
                ax /= len;
                Vector3 oc = ray.origin - a, dp = ray.direction - ax * Vector3.Dot(ray.direction, ax), op = oc - ax * Vector3.Dot(oc, ax);
                float qa = dp.sqrMagnitude, qb = 2 * Vector3.Dot(dp, op), qc = op.sqrMagnitude - r * r, disc = qb * qb - 4 * qa * qc;
                if (qa > 1e-12f && disc >= 0)
                {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / (2 * qa);
                    Vector3 p = ray.origin + ray.direction * tc;
                    float s = Vector3.Dot(p - a, ax);
                    if (tc >= 0 && s >= 0 && s <= len && tc < t) { t = tc; normal = p - (a + ax * s); }
                }
            }
            return !float.IsPositiveInfinity(t);
        }
        internal override Vector3 ClosestPointInternal(Vector3 p)
        {
            Segment(out var a, out var b, out var r);
            Vector3 c = ClosestOnSegment(p, a, b), d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }
        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override void OnAttach()
        {
            base.OnAttach();
            var mf = m_GameObject.GetComponentRaw(typeof(MeshFilter)) as MeshFilter;
            if (mf != null) sharedMesh = mf.sharedMesh;
        }
        internal override Vector3[] WorldCorners()
        {
            if (sharedMesh == null) return base.WorldCorners();
            var b = sharedMesh.bounds;
            return BoxCorners(transform.localToWorldMatrix, b.center, b.size);
        }
        Vector3[] WorldVertices()
        {
            var v = sharedMesh.vertices;
            var m = transform.localToWorldMatrix;
            for (int i = 0; i < v.Length; i++) v[i] = m.MultiplyPoint3x4(v[i]);
            return v;
        }
        // Triangles are hit from their front side (normal = cross(b-a, c-a)), both sides when convex or queriesHitBackfaces;
        // a ray through the edge two triangles share hits (a rounding margin on the edges).
        internal override bool Hit(Ray ray, out float t, out Vector3 normal, out int triangle)
        {
            t = float.PositiveInfinity; normal = Vector3.zero; triangle = -1;
            if (sharedMesh == null) return false;
            var v = WorldVertices();
            var tri = sharedMesh.triangles;
            // convex only makes each triangle count from both sides here. For a convex collider
            // Unity collides against the convex hull of the mesh instead, so a ray that enters a
            // concave part of the mesh hits the hull in Unity but only the triangles here.
            bool twoSided = convex || Physics.queriesHitBackfaces;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (twoSided ? Math.Abs(det) < 1e-12f : det < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < -1e-6f || u > 1 + 1e-6f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(ray.direction, q) * inv;
                if (w < -1e-6f || u + w > 1 + 1e-6f) continue;
                float d = Vector3.Dot(e2, q) * inv;
                if (d >= 0 && d < t) { t = d; normal = Vector3.Cross(e1, e2); triangle = i / 3; }
            }
            return triangle >= 0;
        }
        internal override Vector3 ClosestPointInternal(Vector3 p)
        {
            if (sharedMesh == null) return transform.position;
            var v = WorldVertices();
            var tri = sharedMesh.triangles;
            Vector3 best = v.Length > 0 ? v[0] : transform.position;
            float bd = float.PositiveInfinity;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 c = ClosestOnTriangle(p, v[tri[i]], v[tri[i + 1]], v[tri[i + 2]]);
                float d = (c - p).sqrMagnitude;
                if (d < bd) { bd = d; best = c; }
            }
            return best;
        }
        static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a, ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0 && d2 <= 0) return a;
            Vector3 bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0 && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
            Vector3 cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0 && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
            float den = 1f / (va + vb + vc);
            return a + ab * (vb * den) + ac * (vc * den);
        }
    }

    /// <summary>
    /// velocity and angularVelocity are plain stored values in this class, with no mass, gravity or
    /// collision response. In Unity the physics step moves the body by them.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
    }

    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        /// <summary>
        /// connectedBody is only stored; nothing in these classes ties the two bodies together, as
        /// a FixedJoint does in Unity.
        /// </summary>
        public Rigidbody connectedBody { get; set; }
    }
    public class FixedJoint : Joint { }
}
