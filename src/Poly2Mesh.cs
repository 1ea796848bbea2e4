/*
 * Triangulation of flat polygons with holes. EarClip is the one 2D routine that MeshGenerator and
 * Triangulate below share: the holes are bridged into the outline (each hole joined to the
 * nearest outline vertex it can see by a two-way cut), then ears are clipped off the single ring.
 * Triangulate does this for a polygon lying in any plane of 3D space: it projects the points on
 * the plane the outline mostly faces and keeps the outline's own winding in the triangles.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Poly2Mesh
{
    // Tolerance of the cross products: set by EarClip from the size of the polygon, so that points
    // in a line up to float rounding count as in a line.
    static double Eps = 1e-10;

    /// <summary>
    /// Triangulates outline minus holes. vertices is the outline followed by every hole, in the
    /// given order; the indices point into it and wind as the outline does.
    /// </summary>
    public static IEnumerable<int> Triangulate(List<Vector3> outline, List<List<Vector3>> holes, out List<Vector3> vertices)
    {
        vertices = new List<Vector3>(outline);
        var loops = new List<List<int>> { Range(0, outline.Count) };
        if (holes != null)
        {
            foreach (var hole in holes)
            {
                loops.Add(Range(vertices.Count, hole.Count));
                vertices.AddRange(hole);
            }
        }
        // Newell normal of the outline: its largest axis names the projection plane.
        Vector3 n = Vector3.zero;
        for (int i = 0; i < outline.Count; i++)
        {
            n += Vector3.Cross(outline[i], outline[(i + 1) % outline.Count]);
        }
        int axis = Mathf.Abs(n.x) > Mathf.Abs(n.y) ? (Mathf.Abs(n.x) > Mathf.Abs(n.z) ? 0 : 2) : (Mathf.Abs(n.y) > Mathf.Abs(n.z) ? 1 : 2);
        var pts = new List<Vector2>(vertices.Count);
        foreach (var v in vertices)
        {
            // (u, v) with Cross(u axis, v axis) = +axis, so counter-clockwise in 2D faces +axis.
            pts.Add(axis == 0 ? new Vector2(v.y, v.z) : axis == 1 ? new Vector2(v.z, v.x) : new Vector2(v.x, v.y));
        }
        var tris = EarClip(pts, loops);
        if (n[axis] < 0)
        {
            Flip(tris);
        }
        return tris;
    }

    public static List<int> Range(int start, int count)
    {
        var list = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(start + i);
        }
        return list;
    }

    /// <summary>Reverses the winding of every triangle of an index list.</summary>
    public static void Flip(List<int> tris)
    {
        for (int i = 0; i + 2 < tris.Count; i += 3)
        {
            int t = tris[i + 1];
            tris[i + 1] = tris[i + 2];
            tris[i + 2] = t;
        }
    }

    /// <summary>
    /// Ear clipping of a 2D polygon with holes. loops[0] is the outline, the others are holes; each
    /// lists indices into pts, in either winding, closed or not (a repeated first point is
    /// dropped). Returns index triples into pts, every triangle counter-clockwise.
    /// </summary>
    public static List<int> EarClip(IList<Vector2> pts, List<List<int>> loops)
    {
        var result = new List<int>();
        float size = 0;
        foreach (var loop in loops)
        {
            foreach (int i in loop) size = Mathf.Max(size, Mathf.Abs(pts[i].x), Mathf.Abs(pts[i].y));
        }
        Eps = 1e-7 * size * size + 1e-12;
        var clean = new List<List<int>>();
        for (int k = 0; k < loops.Count; k++)
        {
            var loop = new List<int>();
            foreach (int i in loops[k])
            {
                if (loop.Count == 0 || !Same(pts[loop[loop.Count - 1]], pts[i])) loop.Add(i);
            }
            while (loop.Count > 1 && Same(pts[loop[0]], pts[loop[loop.Count - 1]])) loop.RemoveAt(loop.Count - 1);
            if (loop.Count < 3 || System.Math.Abs(Area(pts, loop)) < Eps)
            {
                if (k == 0) return result;
                continue;
            }
            // Outline counter-clockwise, holes clockwise.
            if ((Area(pts, loop) > 0) != (k == 0)) loop.Reverse();
            clean.Add(loop);
        }
        var ring = clean[0];
        var holes = clean.GetRange(1, clean.Count - 1);
        // Holes farthest right first, each bridged from its rightmost vertex.
        holes.Sort((a, b) => MaxX(pts, b).CompareTo(MaxX(pts, a)));
        for (int h = 0; h < holes.Count; h++)
        {
            Bridge(pts, ring, holes[h], holes.GetRange(h + 1, holes.Count - h - 1));
        }
        Clip(pts, ring, result);
        return result;
    }

    static void Bridge(IList<Vector2> pts, List<int> ring, List<int> hole, List<List<int>> later)
    {
        int m = 0;
        for (int i = 1; i < hole.Count; i++)
        {
            if (pts[hole[i]].x > pts[hole[m]].x) m = i;
        }
        Vector2 mp = pts[hole[m]];
        int best = -1;
        double bestD = double.MaxValue;
        for (int i = 0; i < ring.Count; i++)
        {
            Vector2 v = pts[ring[i]];
            double d = (v - mp).sqrMagnitude;
            // Prefer vertices to the right, as the sweep order guarantees one of them is visible.
            if (v.x < mp.x) d += 1e6;
            if (d >= bestD || !InWedge(pts, ring, i, mp) || Crosses(pts, ring, mp, v) || Crosses(pts, hole, mp, v)) continue;
            bool blocked = false;
            foreach (var other in later)
            {
                if (Crosses(pts, other, mp, v)) { blocked = true; break; }
            }
            if (blocked) continue;
            best = i;
            bestD = d;
        }
        if (best < 0) best = 0;
        // ring: ..., V, M, hole after M ..., M, V, ...
        var splice = new List<int>(hole.Count + 2);
        for (int i = 0; i <= hole.Count; i++)
        {
            splice.Add(hole[(m + i) % hole.Count]);
        }
        splice.Add(ring[best]);
        ring.InsertRange(best + 1, splice);
    }

    // The direction from ring vertex i to p lies inside the polygon's angle at i.
    static bool InWedge(IList<Vector2> pts, List<int> ring, int i, Vector2 p)
    {
        Vector2 a = pts[ring[(i + ring.Count - 1) % ring.Count]], b = pts[ring[i]], c = pts[ring[(i + 1) % ring.Count]];
        if (Cross(a, b, c) >= 0)
        {
            return Cross(b, c, p) > Eps && Cross(b, p, a) > Eps;
        }
        return !(Cross(b, p, c) >= -Eps && Cross(b, a, p) >= -Eps);
    }

    // Segment a-b crosses an edge of the loop, apart from touching at a or b themselves.
    static bool Crosses(IList<Vector2> pts, List<int> loop, Vector2 a, Vector2 b)
    {
        for (int i = 0; i < loop.Count; i++)
        {
            Vector2 c = pts[loop[i]], d = pts[loop[(i + 1) % loop.Count]];
            if (Same(c, a) || Same(c, b) || Same(d, a) || Same(d, b)) continue;
            double d1 = Cross(a, b, c), d2 = Cross(a, b, d), d3 = Cross(c, d, a), d4 = Cross(c, d, b);
            if (((d1 > Eps && d2 < -Eps) || (d1 < -Eps && d2 > Eps)) && ((d3 > Eps && d4 < -Eps) || (d3 < -Eps && d4 > Eps))) return true;
            if (System.Math.Abs(d1) <= Eps && OnSegment(a, b, c)) return true;
            if (System.Math.Abs(d2) <= Eps && OnSegment(a, b, d)) return true;
        }
        return false;
    }

    static bool OnSegment(Vector2 a, Vector2 b, Vector2 p)
    {
        return p.x >= Mathf.Min(a.x, b.x) - 1e-6f && p.x <= Mathf.Max(a.x, b.x) + 1e-6f && p.y >= Mathf.Min(a.y, b.y) - 1e-6f && p.y <= Mathf.Max(a.y, b.y) + 1e-6f;
    }

    static void Clip(IList<Vector2> pts, List<int> ring, List<int> result)
    {
        int i = 0, miss = 0;
        while (ring.Count > 3)
        {
            int n = ring.Count;
            i %= n;
            int ip = (i + n - 1) % n, inx = (i + 1) % n;
            Vector2 a = pts[ring[ip]], b = pts[ring[i]], c = pts[ring[inx]];
            double cr = Cross(a, b, c);
            if (System.Math.Abs(cr) <= Eps && Vector2.Dot(b - a, c - b) >= 0)
            {
                // Straight vertex: drop it, no triangle.
                ring.RemoveAt(i);
                miss = 0;
                continue;
            }
            // After a full round with no ear (rounding), take any convex corner, then any corner.
            bool ear = cr > Eps && (miss > 2 * n || IsEmpty(pts, ring, ip, i, inx));
            if (ear || miss > 3 * n)
            {
                if (cr > Eps) { result.Add(ring[ip]); result.Add(ring[i]); result.Add(ring[inx]); }
                ring.RemoveAt(i);
                miss = 0;
                continue;
            }
            i++;
            miss++;
        }
        if (ring.Count == 3 && Cross(pts[ring[0]], pts[ring[1]], pts[ring[2]]) > Eps)
        {
            result.AddRange(ring);
        }
    }

    // No other ring vertex lies in or on triangle a-b-c (vertices at a, b or c are ignored).
    static bool IsEmpty(IList<Vector2> pts, List<int> ring, int ia, int ib, int ic)
    {
        Vector2 a = pts[ring[ia]], b = pts[ring[ib]], c = pts[ring[ic]];
        for (int j = 0; j < ring.Count; j++)
        {
            if (j == ia || j == ib || j == ic) continue;
            Vector2 p = pts[ring[j]];
            if (Same(p, a) || Same(p, b) || Same(p, c)) continue;
            if (Cross(a, b, p) >= -Eps && Cross(b, c, p) >= -Eps && Cross(c, a, p) >= -Eps) return false;
        }
        return true;
    }

    static double Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return ((double)b.x - a.x) * ((double)c.y - a.y) - ((double)b.y - a.y) * ((double)c.x - a.x);
    }

    static double Area(IList<Vector2> pts, List<int> loop)
    {
        double s = 0;
        for (int i = 0; i < loop.Count; i++)
        {
            Vector2 p = pts[loop[i]], q = pts[loop[(i + 1) % loop.Count]];
            s += (double)p.x * q.y - (double)q.x * p.y;
        }
        return s / 2;
    }

    static float MaxX(IList<Vector2> pts, List<int> loop)
    {
        float x = float.MinValue;
        foreach (int i in loop) x = Mathf.Max(x, pts[i].x);
        return x;
    }

    static bool Same(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.x - b.x) < 1e-6f && Mathf.Abs(a.y - b.y) < 1e-6f;
    }
}
