/*
 * Builds the meshes the house and the fittings are made of. Plan outlines are 2D with their y on
 * the world z axis. O_Extrude/Ms_Extrude make prisms placed at the outline's centre (the object
 * sits there, the vertices are relative to it); T_Plane and T_Extrude make floors, caps, roofs and
 * region slabs in place (object at the origin); T_Lofting sweeps a section along a path. Faces
 * point outwards with flat normals. The objects get a MeshFilter and a MeshRenderer, and a
 * MeshCollider where no caller adds one (the lofts and the border strip get theirs from the
 * caller). The polygons are cut into triangles by Poly2Mesh.EarClip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MeshGenerator
{
    /// <summary>Prism of the x–z outline from y = 0 to height, the object at the outline's centre.</summary>
    public static GameObject O_Extrude(Vector2[] outline, float height, Material mat, string name)
    {
        var pts = new List<Vector2>(outline);
        Vector2 c = Centre(pts);
        var go = Build(name, Prism(pts, null, 0, height, c, true, name), mat, true);
        go.transform.position = new Vector3(c.x, 0, c.y);
        return go;
    }

    /// <summary>The mesh of O_Extrude: vertices relative to the outline's centre.</summary>
    public static Mesh Ms_Extrude(Vector2[] outline, float height, string name)
    {
        var pts = new List<Vector2>(outline);
        return Prism(pts, null, 0, height, Centre(pts), true, name);
    }

    /// <summary>Slab of the outline minus holes from y = 0 to thickness (below 0 when negative), in place.</summary>
    public static GameObject T_Extrude(Vector2[] outline, List<List<Vector2>> holes, float thickness, Material mat, string name)
    {
        return Build(name, Prism(new List<Vector2>(outline), holes, 0, thickness, Vector2.zero, false, name), mat, true);
    }

    public static GameObject T_Extrude(List<AnalyticGeometry2D.Point> outline, List<List<AnalyticGeometry2D.Point>> holes, float thickness, Material mat, string name)
    {
        return T_Extrude(ToV2(outline).ToArray(), ToV2(holes), thickness, mat, name);
    }

    /// <summary>Floor of a room at height y, facing up (down when reverse); it carries its PolygonInfo.</summary>
    public static GameObject T_Plane(List<AnalyticGeometry2D.Point> poly, float y, bool reverse, string name, Material mat)
    {
        GameObject go = T_Plane(poly, null, y, reverse, name, mat);
        var polygon = new List<Vector3>(poly.Count);
        foreach (var p in poly)
        {
            polygon.Add(new Vector3(p.x, y, p.y));
        }
        var info = go.AddComponent<PolygonInfo>();
        info.polygon = polygon;
        info.polyNormal = reverse ? Vector3.down : Vector3.up;
        return go;
    }

    public static GameObject T_Plane(List<AnalyticGeometry2D.Point> poly, List<List<Vector2>> holes, float y, bool reverse, string name, Material mat)
    {
        return Build(name, Plane(ToV2(poly), holes, y, reverse, name), mat, true);
    }

    /// <summary>Plane inside the outline's walls minus the rooms' walls (each loop runs through its edges' p1).</summary>
    public static GameObject T_Plane(List<DHEdge> outline, List<List<DHEdge>> holes, float y, bool reverse, string name, Material mat)
    {
        var hs = new List<List<Vector2>>();
        if (holes != null)
        {
            foreach (var h in holes)
            {
                hs.Add(EdgeLoop(h));
            }
        }
        return Build(name, Plane(EdgeLoop(outline), hs, y, reverse, name), mat, true);
    }

    /// <summary>Turns every face of the object's mesh to the other side.</summary>
    public static void T_Reverse(GameObject obj)
    {
        var mf = obj.GetComponent<MeshFilter>();
        if (mf == null) return;
        Mesh mesh = mf.mesh;
        for (int s = 0; s < mesh.subMeshCount; s++)
        {
            var tris = new List<int>(mesh.GetTriangles(s));
            Poly2Mesh.Flip(tris);
            mesh.SetTriangles(tris, s);
        }
        var normals = mesh.normals;
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = -normals[i];
        }
        mesh.normals = normals;
        var mc = obj.GetComponent<MeshCollider>();
        if (mc != null) mc.sharedMesh = mesh;
    }

    /// <summary>
    /// Triangles of a wall polygon seen in the XY plane (facing +z) or the YZ plane (facing -x);
    /// reverse faces them the other way.
    /// </summary>
    public static int[] Triangulate(List<Vector3> poly, AxisPlane plane, bool reverse = false)
    {
        var pts = new List<Vector2>(poly.Count);
        foreach (var v in poly)
        {
            pts.Add(plane == AxisPlane.XY ? new Vector2(v.x, v.y) : new Vector2(v.z, v.y));
        }
        var tris = Poly2Mesh.EarClip(pts, new List<List<int>> { Poly2Mesh.Range(0, poly.Count) });
        if (reverse) Poly2Mesh.Flip(tris);
        return tris.ToArray();
    }

    /// <summary>
    /// Tile UVs on the x–z plane: one texture repeat covers tileSize (metres), anchored at the
    /// corner or side of the mesh's extent that ali names, shifted by offset (metres), turned by
    /// angle (degrees); mirror flips it left to right.
    /// </summary>
    public static Vector2[] T_BuildUV(Mesh mesh, Vector2 tileSize, Vector2 offset, float angle, AlignmentType ali, bool mirror)
    {
        Vector3[] v = mesh.vertices;
        var uv = new Vector2[v.Length];
        if (v.Length == 0) return uv;
        Vector2 min = new Vector2(v[0].x, v[0].z), max = min;
        foreach (var p in v)
        {
            min = Vector2.Min(min, new Vector2(p.x, p.z));
            max = Vector2.Max(max, new Vector2(p.x, p.z));
        }
        string a = ali.ToString();
        float fx = a.StartsWith("Left") ? 0 : a.StartsWith("Center") ? 0.5f : 1;
        float fy = a.EndsWith("Up") ? 1 : a.EndsWith("Bottom") ? 0 : 0.5f;
        Vector2 anchor = new Vector2(Mathf.Lerp(min.x, max.x, fx), Mathf.Lerp(min.y, max.y, fy));
        Vector2 size = new Vector2(tileSize.x == 0 ? 1 : tileSize.x, tileSize.y == 0 ? 1 : tileSize.y);
        float cos = Mathf.Cos(-angle * Mathf.Deg2Rad), sin = Mathf.Sin(-angle * Mathf.Deg2Rad);
        for (int i = 0; i < v.Length; i++)
        {
            Vector2 d = new Vector2(v[i].x - anchor.x, v[i].z - anchor.y);
            if (mirror) d.x = -d.x;
            d = new Vector2(d.x * cos - d.y * sin, d.x * sin + d.y * cos) - offset;
            uv[i] = new Vector2(d.x / size.x + fx, d.y / size.y + fy);
        }
        return uv;
    }

    /// <summary>Box-projected UVs: each vertex maps on the plane its normal faces most, x, y, z metres a repeat.</summary>
    public static Vector2[] T_BuildUVW(Mesh mesh, float x, float y, float z)
    {
        Vector3[] v = mesh.vertices;
        Vector3[] n = mesh.normals;
        if (n.Length != v.Length) n = FaceSums(v, mesh.triangles);
        x = x == 0 ? 1 : x; y = y == 0 ? 1 : y; z = z == 0 ? 1 : z;
        var uv = new Vector2[v.Length];
        for (int i = 0; i < v.Length; i++)
        {
            float ax = Mathf.Abs(n[i].x), ay = Mathf.Abs(n[i].y), az = Mathf.Abs(n[i].z);
            if (ax >= ay && ax >= az) uv[i] = new Vector2(v[i].z / z, v[i].y / y);
            else if (ay >= az) uv[i] = new Vector2(v[i].x / x, v[i].z / z);
            else uv[i] = new Vector2(v[i].x / x, v[i].y / y);
        }
        return uv;
    }

    /// <summary>
    /// Smooths the normals across vertices at the same place whose faces meet at less than angle
    /// degrees; sharper edges stay hard.
    /// </summary>
    public static IEnumerator SmoothMesh(Mesh mesh, int angle)
    {
        Vector3[] v = mesh.vertices;
        Vector3[] own = FaceSums(v, mesh.triangles);
        var groups = new Dictionary<(int, int, int), List<int>>();
        for (int i = 0; i < v.Length; i++)
        {
            var key = (Mathf.RoundToInt(v[i].x * 10000), Mathf.RoundToInt(v[i].y * 10000), Mathf.RoundToInt(v[i].z * 10000));
            if (!groups.TryGetValue(key, out var list)) groups.Add(key, list = new List<int>());
            list.Add(i);
        }
        float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
        var normals = new Vector3[v.Length];
        foreach (var list in groups.Values)
        {
            foreach (int i in list)
            {
                Vector3 sum = Vector3.zero;
                foreach (int j in list)
                {
                    if (Vector3.Dot(own[i].normalized, own[j].normalized) >= cos - 1e-5f) sum += own[j];
                }
                normals[i] = sum.normalized;
            }
        }
        mesh.normals = normals;
        yield break;
    }

    /// <summary>
    /// Sweeps the section along the path: section x runs across the path, into the loop when the
    /// path is closed, and section y along up. A path whose last point repeats the first is a loop;
    /// an open path gets end caps.
    /// </summary>
    public static GameObject T_Lofting(Vector3[] path, Vector2[] profile, Material mat, Vector3 up, string name)
    {
        return Build(name, Loft(path, profile, up, true, name), mat, false);
    }

    /// <summary>The same sweep for top and base mouldings, whose section stands out of the loop.</summary>
    public static GameObject T_LoftingForDJ(Vector3[] path, Vector2[] profile, Material mat, Vector3 up, string name)
    {
        return Build(name, Loft(path, profile, up, false, name), mat, false);
    }

    /// <summary>
    /// Border strip along a room outline at y = 0: between the outline and the outline moved by
    /// offset (inwards when negative). The texture's height spans the strip, its width repeats along
    /// it in the proportion of texSize (its pixel size).
    /// </summary>
    public static GameObject Z_CreateBodaoPlane(List<Vector2> path, float offset, string name, Material mat, Vector2 texSize)
    {
        var p = Clean(path, true);
        var b = new Builder();
        int n = p.Count;
        if (n >= 3)
        {
            float sign = SignedArea(p) > 0 ? 1 : -1;
            var inner = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 n0 = InNormal(p[(i + n - 1) % n], p[i], sign), n1 = InNormal(p[i], p[(i + 1) % n], sign);
                Vector2 m = (n0 + n1).normalized;
                inner[i] = p[i] + m * (-offset / Mathf.Max(0.2f, Vector2.Dot(m, n0)));
            }
            float width = Mathf.Abs(offset);
            float repeat = width * (texSize.y > 0 ? texSize.x / texSize.y : 1);
            repeat = repeat > 0 ? repeat : 1;
            float u = 0;
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                Vector2 t = (p[j] - p[i]).normalized;
                float len = Vector2.Distance(p[i], p[j]);
                b.Face(new[] { V3(p[i], 0), V3(p[j], 0), V3(inner[j], 0), V3(inner[i], 0) },
                    new[] { new Vector2(u / repeat, 0), new Vector2((u + len) / repeat, 0),
                        new Vector2((u + len + Vector2.Dot(inner[j] - p[j], t)) / repeat, 1), new Vector2((u + Vector2.Dot(inner[i] - p[i], t)) / repeat, 1) },
                    Quad, Vector3.up);
                u += len;
            }
        }
        return Build(name, b.ToMesh(name), mat, false);
    }

    static readonly List<int> Quad = new List<int> { 0, 1, 2, 0, 2, 3 };

    // Mesh under construction. Face adds a flat polygon turned to face the hint direction.
    class Builder
    {
        readonly List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
        readonly List<Vector2> uv = new List<Vector2>();
        readonly List<int> t = new List<int>();

        public void Face(IList<Vector3> p, IList<Vector2> uvs, List<int> tris, Vector3 hint)
        {
            Vector3 normal = Vector3.zero;
            for (int i = 0; i < p.Count; i++)
            {
                normal += Vector3.Cross(p[i], p[(i + 1) % p.Count]);
            }
            normal = normal.sqrMagnitude > 1e-16f ? normal.normalized : hint.normalized;
            if (Vector3.Dot(normal, hint) < 0) normal = -normal;
            int b = v.Count;
            for (int i = 0; i < p.Count; i++)
            {
                v.Add(p[i]);
                n.Add(normal);
                uv.Add(uvs[i]);
            }
            for (int k = 0; k + 2 < tris.Count; k += 3)
            {
                int a = tris[k], c1 = tris[k + 1], c2 = tris[k + 2];
                if (Vector3.Dot(Vector3.Cross(p[c1] - p[a], p[c2] - p[a]), normal) < 0)
                {
                    int s = c1; c1 = c2; c2 = s;
                }
                t.Add(b + a); t.Add(b + c1); t.Add(b + c2);
            }
        }

        public Mesh ToMesh(string name)
        {
            var mesh = new Mesh();
            mesh.name = name;
            mesh.vertices = v.ToArray();
            mesh.normals = n.ToArray();
            mesh.uv = uv.ToArray();
            mesh.triangles = t.ToArray();
            mesh.RecalculateBounds();
            return mesh;
        }
    }

    static GameObject Build(string name, Mesh mesh, Material mat, bool collider)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>().material = mat;
        if (collider) go.AddComponent<MeshCollider>().sharedMesh = mesh;
        return go;
    }

    // Prism between heights y0 and y1 of outline minus holes, moved by -shift. Cap UVs span the
    // outline's extent (fitCapUv) or are metres; side UVs are metres along the loop and up.
    static Mesh Prism(List<Vector2> outline, List<List<Vector2>> holes, float y0, float y1, Vector2 shift, bool fitCapUv, string name)
    {
        var pts = new List<Vector2>();
        var loops = new List<List<int>>();
        AddLoop(pts, loops, outline, shift);
        if (holes != null)
        {
            foreach (var h in holes)
            {
                AddLoop(pts, loops, h, shift);
            }
        }
        float lo = Mathf.Min(y0, y1), hi = Mathf.Max(y0, y1);
        var b = new Builder();
        var tris = Poly2Mesh.EarClip(pts, loops);
        Vector2 min = pts.Count > 0 ? pts[0] : Vector2.zero, max = min;
        foreach (var p in pts)
        {
            min = Vector2.Min(min, p);
            max = Vector2.Max(max, p);
        }
        Vector2 size = max - min;
        var capUv = new Vector2[pts.Count];
        for (int i = 0; i < pts.Count; i++)
        {
            capUv[i] = fitCapUv ? new Vector2(size.x > 0 ? (pts[i].x - min.x) / size.x : 0, size.y > 0 ? (pts[i].y - min.y) / size.y : 0) : pts[i];
        }
        b.Face(pts.ConvertAll(p => V3(p, hi)), capUv, tris, Vector3.up);
        if (hi > lo)
        {
            b.Face(pts.ConvertAll(p => V3(p, lo)), capUv, tris, Vector3.down);
            for (int k = 0; k < loops.Count; k++)
            {
                var loop = loops[k];
                var lp = loop.ConvertAll(i => pts[i]);
                // Outwards is right of the edges on a counter-clockwise outline and on a clockwise hole.
                float sign = (SignedArea(lp) > 0) == (k == 0) ? 1 : -1;
                float u = 0;
                for (int i = 0; i < lp.Count; i++)
                {
                    Vector2 a = lp[i], c = lp[(i + 1) % lp.Count];
                    float len = Vector2.Distance(a, c);
                    if (len < 1e-6f) continue;
                    Vector2 d = c - a;
                    b.Face(new[] { V3(a, lo), V3(c, lo), V3(c, hi), V3(a, hi) },
                        new[] { new Vector2(u, 0), new Vector2(u + len, 0), new Vector2(u + len, hi - lo), new Vector2(u, hi - lo) },
                        Quad, new Vector3(d.y, 0, -d.x) * sign);
                    u += len;
                }
            }
        }
        return b.ToMesh(name);
    }

    // Horizontal plane at y facing up (down when reverse), UVs in metres.
    static Mesh Plane(List<Vector2> outline, List<List<Vector2>> holes, float y, bool reverse, string name)
    {
        var pts = new List<Vector2>();
        var loops = new List<List<int>>();
        AddLoop(pts, loops, outline, Vector2.zero);
        if (holes != null)
        {
            foreach (var h in holes)
            {
                AddLoop(pts, loops, h, Vector2.zero);
            }
        }
        var b = new Builder();
        b.Face(pts.ConvertAll(p => V3(p, y)), pts, Poly2Mesh.EarClip(pts, loops), reverse ? Vector3.down : Vector3.up);
        return b.ToMesh(name);
    }

    static Mesh Loft(Vector3[] path, Vector2[] profile, Vector3 up, bool inside, string name)
    {
        var b = new Builder();
        Vector3 n = up.sqrMagnitude > 0 ? up.normalized : Vector3.up;
        var p = new List<Vector3>();
        foreach (var q in path)
        {
            if (p.Count == 0 || (q - p[p.Count - 1]).sqrMagnitude > 1e-10f) p.Add(q);
        }
        bool closed = p.Count > 2 && (p[0] - p[p.Count - 1]).sqrMagnitude < 1e-8f;
        if (closed) p.RemoveAt(p.Count - 1);
        bool profClosed = profile.Length > 2 && profile[0] == profile[profile.Length - 1];
        var prof = Clean(new List<Vector2>(profile), profClosed);
        // A section drawn below its path (y <= 0, as a ceiling line's) reaches along up by its depth.
        if (prof.TrueForAll(q => q.y <= 0)) prof = prof.ConvertAll(q => new Vector2(q.x, -q.y));
        if (p.Count < 2 || prof.Count < 2) return b.ToMesh(name);
        int joints = p.Count, segs = closed ? joints : joints - 1;
        // Turn of the loop about up: counter-clockwise loops have their inside on Cross(up, tangent).
        float turn = 0;
        for (int i = 0; closed && i < joints; i++)
        {
            turn += Vector3.Dot(Vector3.Cross(p[i], p[(i + 1) % joints]), n);
        }
        float sign = (closed && turn < 0 ? -1 : 1) * (inside ? 1 : -1);
        var side = new Vector3[segs];
        var tan = new Vector3[segs];
        for (int k = 0; k < segs; k++)
        {
            tan[k] = Vector3.ProjectOnPlane(p[(k + 1) % joints] - p[k], n).normalized;
            side[k] = Vector3.Cross(n, tan[k]).normalized * sign;
        }
        // Mitred joints: the section widens where the path turns so both strips meet.
        var js = new Vector3[joints];
        var pathU = new float[joints + 1];
        for (int j = 0; j < joints; j++)
        {
            bool end = !closed && (j == 0 || j == joints - 1);
            Vector3 s0 = side[end && j == 0 ? 0 : (j + segs - 1) % segs], s1 = side[end ? (j == 0 ? 0 : segs - 1) : j];
            Vector3 m = (s0 + s1).normalized;
            js[j] = m * (1 / Mathf.Max(0.2f, Vector3.Dot(m, s1)));
            if (j < segs) pathU[j + 1] = pathU[j] + Vector3.Distance(p[j], p[(j + 1) % joints]);
        }
        float area = SignedArea(prof);
        int edges = profClosed ? prof.Count : prof.Count - 1;
        for (int k = 0; k < segs; k++)
        {
            int j0 = k, j1 = (k + 1) % joints;
            float v = 0;
            for (int e = 0; e < edges; e++)
            {
                Vector2 a = prof[e], c = prof[(e + 1) % prof.Count], d = c - a;
                Vector2 o = area >= 0 ? new Vector2(d.y, -d.x) : new Vector2(-d.y, d.x);
                float len = d.magnitude;
                b.Face(new[] { At(p[j0], js[j0], n, a), At(p[j1], js[j1], n, a), At(p[j1], js[j1], n, c), At(p[j0], js[j0], n, c) },
                    new[] { new Vector2(pathU[k], v), new Vector2(pathU[k + 1], v), new Vector2(pathU[k + 1], v + len), new Vector2(pathU[k], v + len) },
                    Quad, side[k] * o.x + n * o.y);
                v += len;
            }
        }
        if (!closed && profClosed)
        {
            var tris = Poly2Mesh.EarClip(prof, new List<List<int>> { Poly2Mesh.Range(0, prof.Count) });
            b.Face(prof.ConvertAll(q => At(p[0], js[0], n, q)), prof, tris, -tan[0]);
            b.Face(prof.ConvertAll(q => At(p[joints - 1], js[joints - 1], n, q)), prof, tris, tan[segs - 1]);
        }
        return b.ToMesh(name);
    }

    static Vector3 At(Vector3 joint, Vector3 across, Vector3 up, Vector2 q)
    {
        return joint + across * q.x + up * q.y;
    }

    static void AddLoop(List<Vector2> pts, List<List<int>> loops, List<Vector2> loop, Vector2 shift)
    {
        var clean = Clean(loop, true);
        loops.Add(Poly2Mesh.Range(pts.Count, clean.Count));
        foreach (var p in clean)
        {
            pts.Add(p - shift);
        }
    }

    // Drops repeated neighbours and, for a loop, a last point equal to the first.
    static List<Vector2> Clean(List<Vector2> pts, bool loop)
    {
        var r = new List<Vector2>();
        foreach (var p in pts)
        {
            if (r.Count == 0 || (p - r[r.Count - 1]).sqrMagnitude > 1e-12f) r.Add(p);
        }
        while (loop && r.Count > 1 && (r[0] - r[r.Count - 1]).sqrMagnitude <= 1e-12f) r.RemoveAt(r.Count - 1);
        return r;
    }

    static Vector3[] FaceSums(Vector3[] v, int[] t)
    {
        var s = new Vector3[v.Length];
        for (int i = 0; i + 2 < t.Length; i += 3)
        {
            Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
            s[t[i]] += f; s[t[i + 1]] += f; s[t[i + 2]] += f;
        }
        return s;
    }

    static Vector2 InNormal(Vector2 a, Vector2 b, float sign)
    {
        Vector2 d = (b - a).normalized;
        return new Vector2(-d.y, d.x) * sign;
    }

    static float SignedArea(List<Vector2> p)
    {
        float s = 0;
        for (int i = 0; i < p.Count; i++)
        {
            Vector2 a = p[i], c = p[(i + 1) % p.Count];
            s += a.x * c.y - c.x * a.y;
        }
        return s / 2;
    }

    static Vector2 Centre(List<Vector2> pts)
    {
        if (pts.Count == 0) return Vector2.zero;
        Vector2 min = pts[0], max = pts[0];
        foreach (var p in pts)
        {
            min = Vector2.Min(min, p);
            max = Vector2.Max(max, p);
        }
        return (min + max) / 2;
    }

    static Vector3 V3(Vector2 p, float y)
    {
        return new Vector3(p.x, y, p.y);
    }

    static List<Vector2> EdgeLoop(List<DHEdge> edges)
    {
        var r = new List<Vector2>(edges.Count);
        foreach (var e in edges)
        {
            r.Add(new Vector2(e.p1.x, e.p1.y));
        }
        return r;
    }

    static List<Vector2> ToV2(List<AnalyticGeometry2D.Point> poly)
    {
        var r = new List<Vector2>(poly.Count);
        foreach (var p in poly)
        {
            r.Add(new Vector2(p.x, p.y));
        }
        return r;
    }

    static List<List<Vector2>> ToV2(List<List<AnalyticGeometry2D.Point>> holes)
    {
        if (holes == null) return null;
        return holes.ConvertAll(ToV2);
    }
}
