/*
 * Boolean subtraction of meshes with BSP trees over CSG_Polygons: each object's triangles, taken
 * into the first object's local space, build a tree whose planes split the other object's
 * polygons into the parts in front of (outside) and behind (inside) it. Subtract keeps the parts
 * of a outside b and the parts of b's surface inside a, turned inwards, and returns them as a mesh
 * in a's local space.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MeshMakerNamespace
{
    public static class CSG
    {
        /// <summary>
        /// Distance tolerance, in a's local units: a vertex closer than this to a plane counts as
        /// lying in it, so nearly flat polygons are not split into slivers.
        /// </summary>
        const float Eps = 1e-5f;

        /// <summary>
        /// a minus b, in a's local space. keepSubmeshes gives each source sub-mesh its own sub-mesh
        /// (a's first, then b's) instead of one; smoothNormals keeps the source vertex normals
        /// instead of each face's own normal.
        /// </summary>
        public static Mesh Subtract(GameObject a, GameObject b, bool keepSubmeshes, bool smoothNormals)
        {
            Transform space = a.transform;
            int subA;
            var pa = ToPolygons(a, space, 0, out subA);
            int subB;
            // b's sub-mesh ids start at a's sub-mesh count, so with two sub-meshes in a, b's first
            // sub-mesh gets id 2 and the two objects' ids never overlap.
            var pb = ToPolygons(b, space, subA, out subB);
            var na = new Node(pa);
            var nb = new Node(pb);
            // Inverting a makes its tree describe the space outside a, so the next clip removes
            // the parts of a's surface inside b.
            na.Invert();
            na.ClipTo(nb);
            // na is still inverted here, so this removes the parts of b outside a and keeps b's
            // surface inside a.
            nb.ClipTo(na);
            // Only pieces lying in one of a's planes can come out differently on this second pass:
            // b's flipped polygons change which way Split sorts them as coplanar, so they reach
            // the other subtree of a.
            nb.Invert();
            nb.ClipTo(na);
            nb.Invert();
            // Adds b's remaining pieces to a's existing tree rather than building a new one.
            na.Build(nb.AllPolygons());
            // Turns a outward again and b's pieces inward, so they face into the cavity.
            na.Invert();
            // Without keepSubmeshes, every polygon goes to sub-mesh 0.
            return ToMesh(na.AllPolygons(), keepSubmeshes ? subA + subB : 1, keepSubmeshes, smoothNormals);
        }

        static List<CSG_Polygon> ToPolygons(GameObject go, Transform space, int firstId, out int count)
        {
            var list = new List<CSG_Polygon>();
            count = 0;
            var mf = go.GetComponent<MeshFilter>();
            // An object without a mesh gives no polygons and a sub-mesh count of 0.
            if (mf == null || mf.sharedMesh == null) return list;
            Mesh mesh = mf.sharedMesh;
            Vector3[] v = mesh.vertices, n = mesh.normals;
            Vector2[] uv = mesh.uv;
            Color[] col = mesh.colors;
            var pos = new Vector3[v.Length];
            var nrm = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Each vertex goes from go's local space through world space into a's local space,
                // so both objects share one frame.
                pos[i] = space.InverseTransformPoint(go.transform.TransformPoint(v[i]));
                // A mesh without normals gets zero normals, which ToMesh later replaces with the
                // face normal.
                nrm[i] = i < n.Length ? space.InverseTransformDirection(go.transform.TransformDirection(n[i])).normalized : Vector3.zero;
            }
            count = mesh.subMeshCount;
            for (int s = 0; s < count; s++)
            {
                int[] t = mesh.GetTriangles(s);
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    // Triangles with (near) zero area are skipped; they have no well-defined
                    // plane.
                    if (Vector3.Cross(pos[t[i + 1]] - pos[t[i]], pos[t[i + 2]] - pos[t[i]]).sqrMagnitude < 1e-14f) continue;
                    var vs = new List<CSG_Vertex>(3);
                    for (int k = 0; k < 3; k++)
                    {
                        int j = t[i + k];
                        vs.Add(new CSG_Vertex(pos[j], nrm[j], j < uv.Length ? uv[j] : Vector2.zero, j < col.Length ? col[j] : Color.white, firstId + s));
                    }
                    list.Add(new CSG_Polygon(vs));
                }
            }
            return list;
        }

        static Mesh ToMesh(List<CSG_Polygon> polys, int subCount, bool keepSubmeshes, bool smoothNormals)
        {
            var v = new List<Vector3>();
            var n = new List<Vector3>();
            var uv = new List<Vector2>();
            var col = new List<Color>();
            var tris = new List<List<int>>();
            for (int s = 0; s < subCount; s++)
            {
                tris.Add(new List<int>());
            }
            foreach (var p in polys)
            {
                // Each polygon gets its own copies of its vertices, so no vertex is shared between
                // polygons and per-face normals stay flat.
                int b = v.Count;
                foreach (var x in p.vertices)
                {
                    v.Add(x.position);
                    n.Add(smoothNormals && x.normal.sqrMagnitude > 0 ? x.normal.normalized : p.plane.normal);
                    uv.Add(x.uv);
                    col.Add(x.color);
                }
                // textureId is the sub-mesh id given in ToPolygons, so it always indexes one of
                // the subCount lists when keepSubmeshes is set.
                var t = tris[keepSubmeshes ? p.vertices[0].textureId : 0];
                // Fans the polygon from its first vertex: a five-vertex polygon gives (b, b+1,
                // b+2), (b, b+2, b+3) and (b, b+3, b+4).
                for (int i = 1; i + 1 < p.vertices.Count; i++)
                {
                    t.Add(b); t.Add(b + i); t.Add(b + i + 1);
                }
            }
            var mesh = new Mesh();
            mesh.vertices = v.ToArray();
            mesh.normals = n.ToArray();
            mesh.uv = uv.ToArray();
            mesh.colors = col.ToArray();
            // subMeshCount has to be set before SetTriangles can fill the indexed sub-meshes.
            mesh.subMeshCount = subCount;
            for (int s = 0; s < subCount; s++)
            {
                mesh.SetTriangles(tris[s], s);
            }
            mesh.RecalculateBounds();
            return mesh;
        }

        static CSG_Plane Copy(CSG_Plane plane)
        {
            // The constructor needs three points; its result is overwritten, so the copy is a
            // separate instance whose Flip leaves the original untouched.
            var c = new CSG_Plane(Vector3.zero, Vector3.right, Vector3.forward);
            c.normal = plane.normal;
            c.w = plane.w;
            return c;
        }

        /// <summary>
        /// Front and Back are separate bits, so OR-ing all vertex types gives Spanning (3) exactly
        /// when vertices lie on both sides.
        /// </summary>
        const int Coplanar = 0, Front = 1, Back = 2, Spanning = 3;

        // Sorts the polygon by the plane into the four lists, splitting it where it spans the plane.
        static void Split(CSG_Plane plane, CSG_Polygon poly, List<CSG_Polygon> coFront, List<CSG_Polygon> coBack, List<CSG_Polygon> front, List<CSG_Polygon> back)
        {
            int type = 0;
            var types = new int[poly.vertices.Count];
            for (int i = 0; i < poly.vertices.Count; i++)
            {
                float d = Vector3.Dot(plane.normal, poly.vertices[i].position) - plane.w;
                types[i] = d < -Eps ? Back : d > Eps ? Front : Coplanar;
                type |= types[i];
            }
            switch (type)
            {
                case Coplanar:
                    (Vector3.Dot(plane.normal, poly.plane.normal) > 0 ? coFront : coBack).Add(poly);
                    break;
                case Front:
                    front.Add(poly);
                    break;
                case Back:
                    back.Add(poly);
                    break;
                default:
                    var f = new List<CSG_Vertex>();
                    var b = new List<CSG_Vertex>();
                    int count = poly.vertices.Count;
                    for (int i = 0; i < count; i++)
                    {
                        int j = (i + 1) % count;
                        CSG_Vertex vi = poly.vertices[i], vj = poly.vertices[j];
                        if (types[i] != Back) f.Add(vi);
                        if (types[i] != Front) b.Add(vi);
                        if ((types[i] | types[j]) == Spanning)
                        {
                            // t is the fraction along vi→vj where the edge meets the plane: with
                            // distances 0.5 at vi and -0.3 at vj, t = -0.5 / -0.8 = 0.625.
                            float t = (plane.w - Vector3.Dot(plane.normal, vi.position)) / Vector3.Dot(plane.normal, vj.position - vi.position);
                            CSG_Vertex x = CSG_Vertex.Interpolate(vi, vj, t);
                            f.Add(x);
                            b.Add(x);
                        }
                    }
                    // Split pieces get their own copy of the source plane, so flipping one piece's
                    // plane does not flip its sibling's.
                    if (f.Count >= 3) front.Add(new CSG_Polygon(f) { plane = Copy(poly.plane) });
                    if (b.Count >= 3) back.Add(new CSG_Polygon(b) { plane = Copy(poly.plane) });
                    break;
            }
        }

        // A BSP tree node: its plane, the polygons lying in it, and the subtrees in front and behind.
        class Node
        {
            CSG_Plane plane;
            Node front, back;
            List<CSG_Polygon> polygons = new List<CSG_Polygon>();

            public Node(List<CSG_Polygon> list)
            {
                Build(list);
            }

            public void Invert()
            {
                foreach (var p in polygons) p.Flip();
                if (plane != null) plane.Flip();
                front?.Invert();
                back?.Invert();
                // Children are swapped after flipping so that front still means the side the
                // flipped plane faces.
                var t = front;
                front = back;
                back = t;
            }

            // Removes the parts of the polygons inside this tree's solid.
            List<CSG_Polygon> Clip(List<CSG_Polygon> list)
            {
                // A node without a plane holds no polygons and clips nothing.
                if (plane == null) return new List<CSG_Polygon>(list);
                var f = new List<CSG_Polygon>();
                var b = new List<CSG_Polygon>();
                // Coplanar pieces facing the same way as this plane go down the front side, those
                // facing the other way down the back side.
                foreach (var p in list) Split(plane, p, f, b, f, b);
                f = front != null ? front.Clip(f) : f;
                // With no back subtree, everything behind this plane is inside the solid and is
                // dropped.
                b = back != null ? back.Clip(b) : new List<CSG_Polygon>();
                f.AddRange(b);
                return f;
            }

            /// <summary>
            /// Replaces the polygons of every node in this tree with only their parts that other's
            /// Clip keeps.
            /// </summary>
            public void ClipTo(Node other)
            {
                polygons = other.Clip(polygons);
                front?.ClipTo(other);
                back?.ClipTo(other);
            }

            public List<CSG_Polygon> AllPolygons()
            {
                // Collects this node's polygons first, then the front subtree, then the back
                // subtree.
                var list = new List<CSG_Polygon>(polygons);
                if (front != null) list.AddRange(front.AllPolygons());
                if (back != null) list.AddRange(back.AllPolygons());
                return list;
            }

            public void Build(List<CSG_Polygon> list)
            {
                if (list.Count == 0) return;
                // The plane is kept once set, so a later Build on the same tree sorts new polygons
                // by the existing planes.
                if (plane == null) plane = Copy(list[0].plane);
                var f = new List<CSG_Polygon>();
                var b = new List<CSG_Polygon>();
                // Polygons lying in this node's plane stay at this node whichever way they face.
                foreach (var p in list) Split(plane, p, polygons, polygons, f, b);
                if (f.Count > 0)
                {
                    // An existing child is reused so that a second Build extends the tree instead
                    // of replacing it.
                    if (front == null) front = new Node(new List<CSG_Polygon>());
                    front.Build(f);
                }
                if (b.Count > 0)
                {
                    if (back == null) back = new Node(new List<CSG_Polygon>());
                    back.Build(b);
                }
            }
        }
    }
}
