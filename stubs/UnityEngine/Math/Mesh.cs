// Stand-in for UnityEngine.Mesh, MeshTopology, CombineInstance and UnityEngine.Rendering.IndexFormat:
// mesh data kept in arrays (every change stores new arrays, so a field-by-field copy of a Mesh shares nothing mutable),
// with real RecalculateNormals/Bounds/Tangents and CombineMeshes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
}

namespace UnityEngine
{
    /// <summary>
    /// MeshTopology holds only Triangles in this stub, while Unity also defines Quads, Lines,
    /// LineStrip and Points, so every index list stored here is treated as triangles.
    /// </summary>
    public enum MeshTopology { Triangles = 0 }

    /// <summary>
    /// This CombineInstance has no lightmapScaleOffset or realtimeLightmapScaleOffset fields,
    /// unlike Unity's, which carries both for each instance.
    /// </summary>
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector4[] _tangents = new Vector4[0];
        Color[] _colors = new Color[0];
        Vector2[][] _uvs = Enumerable.Repeat(new Vector2[0], 8).ToArray();
        int[][] _indices = { new int[0] };
        MeshTopology[] _topology = { MeshTopology.Triangles };
        Bounds _bounds;

        public Mesh() { name = ""; }

        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;
        public Bounds bounds { get => _bounds; set => _bounds = value; }

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            // Any vertex count is accepted here whatever indexFormat says, whereas Unity rejects
            // more than 65535 vertices while the mesh uses the 16-bit UInt16 index format.
            set
            {
                value ??= new Vector3[0];
                int used = _indices.SelectMany(i => i).DefaultIfEmpty(-1).Max();
                if (value.Length <= used)
                {
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                    return;
                }
                int n = value.Length;
                if (n != _vertices.Length)
                {
                    // The other vertex streams follow the new vertex count.
                    _normals = Resized(_normals, n); _tangents = Resized(_tangents, n); _colors = Resized(_colors, n);
                    _uvs = _uvs.Select(u => Resized(u, n)).ToArray();
                }
                _vertices = (Vector3[])value.Clone();
            }
        }
        static T[] Resized<T>(T[] a, int n)
        {
            if (a.Length == 0) return a;
            var r = (T[])a.Clone();
            Array.Resize(ref r, n);
            return r;
        }
        T[] Channel<T>(T[] value, string what)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != _vertices.Length)
            {
                Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return null;
            }
            return (T[])value.Clone();
        }

        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = Channel(value, "normals") ?? _normals; }
        public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = Channel(value, "colors") ?? _colors; }
        public Vector2[] uv { get => (Vector2[])_uvs[0].Clone(); set => SetUVs(0, value); }
        /// <summary>
        /// Only uv and uv2 have properties in this stub, unlike Unity, which also has uv3 to uv8;
        /// the other stored channels are reachable only through SetUVs.
        /// </summary>
        public Vector2[] uv2 { get => (Vector2[])_uvs[1].Clone(); set => SetUVs(1, value); }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices?.ToArray();
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals?.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => SetUVs(channel, uvs?.ToArray());
        void SetUVs(int channel, Vector2[] uvs)
        {
            var set = (Vector2[][])_uvs.Clone();
            set[channel] = Channel(uvs, channel == 0 ? "uv" : "uv" + (channel + 1)) ?? _uvs[channel];
            _uvs = set;
        }

        public int subMeshCount
        {
            get => _indices.Length;
            set
            {
                if (value < 0) return;
                int old = _indices.Length;
                var idx = (int[][])_indices.Clone();
                var top = (MeshTopology[])_topology.Clone();
                Array.Resize(ref idx, value); Array.Resize(ref top, value);
                for (int i = old; i < value; i++) idx[i] = new int[0];
                _indices = idx; _topology = top;
            }
        }

        // Every triangle sub-mesh, one after the other; setting it leaves a single sub-mesh.
        public int[] triangles
        {
            get => Enumerable.Range(0, _indices.Length).Where(i => _topology[i] == MeshTopology.Triangles).SelectMany(i => _indices[i]).ToArray();
            set
            {
                if (!ValidIndices(value ?? new int[0], MeshTopology.Triangles, "triangles")) return;
                _indices = new[] { (int[])(value ?? new int[0]).Clone() };
                _topology = new[] { MeshTopology.Triangles };
                RecalculateBounds();
            }
        }

        public int[] GetTriangles(int submesh) =>
            CheckSubMesh(submesh, "GetTriangles") && _topology[submesh] == MeshTopology.Triangles ? (int[])_indices[submesh].Clone() : new int[0];

        public void SetTriangles(int[] triangles, int submesh) => SetIndices(triangles, MeshTopology.Triangles, submesh, true);
        public void SetTriangles(List<int> triangles, int submesh) => SetIndices(triangles?.ToArray(), MeshTopology.Triangles, submesh, true);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            indices ??= new int[0];
            if (!CheckSubMesh(submesh, "SetIndices") || !ValidIndices(indices, topology, topology == MeshTopology.Triangles ? "triangles" : "indices")) return;
            var idx = (int[][])_indices.Clone();
            var top = (MeshTopology[])_topology.Clone();
            idx[submesh] = (int[])indices.Clone();
            top[submesh] = topology;
            _indices = idx; _topology = top;
            if (calculateBounds) RecalculateBounds();
        }
        bool CheckSubMesh(int submesh, string what)
        {
            if (submesh >= 0 && submesh < _indices.Length) return true;
            Debug.LogError("Mesh." + what + ": sub-mesh index " + submesh + " is out of bounds (subMeshCount " + _indices.Length + ").");
            return false;
        }
        bool ValidIndices(int[] indices, MeshTopology topology, string what)
        {
            if (topology == MeshTopology.Triangles && indices.Length % 3 != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            if (indices.All(i => i >= 0 && i < _vertices.Length)) return true;
            Debug.LogError("Failed setting " + what + ". Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + _vertices.Length);
            return false;
        }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored here, so every vertex stream and sub-mesh is dropped
        /// whatever its value, whereas Unity keeps the vertex attribute layout when it is true.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _tangents = new Vector4[0]; _colors = new Color[0];
            _uvs = Enumerable.Repeat(new Vector2[0], 8).ToArray();
            _indices = new[] { new int[0] };
            _topology = new[] { MeshTopology.Triangles };
            _bounds = default;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { _bounds = default; return; }
            Vector3 lo = _vertices[0], hi = _vertices[0];
            foreach (var v in _vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
            var b = new Bounds();
            b.SetMinMax(lo, hi);
            _bounds = b;
        }

        IEnumerable<(int a, int b, int c)> Triangles()
        {
            for (int s = 0; s < _indices.Length; s++)
                if (_topology[s] == MeshTopology.Triangles)
                    for (int i = 0; i + 2 < _indices[s].Length; i += 3) yield return (_indices[s][i], _indices[s][i + 1], _indices[s][i + 2]);
        }

        // Smooth normals over the vertices that the triangles share by index, each face weighted by its area.
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            foreach (var (a, b, c) in Triangles())
            {
                Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        // Tangents along the u direction of uv, made orthogonal to the normal; w carries the bitangent's handedness.
        public void RecalculateTangents()
        {
            int count = _vertices.Length;
            var tan = new Vector3[count];
            var bit = new Vector3[count];
            Vector2[] uv0 = _uvs[0];
            if (uv0.Length == count)
                foreach (var (a, b, c) in Triangles())
                {
                    Vector3 e1 = _vertices[b] - _vertices[a], e2 = _vertices[c] - _vertices[a];
                    Vector2 d1 = uv0[b] - uv0[a], d2 = uv0[c] - uv0[a];
                    float det = d1.x * d2.y - d2.x * d1.y;
                    if (Math.Abs(det) < 1e-12f) continue;
                    float r = 1f / det;
                    Vector3 t = (e1 * d2.y - e2 * d1.y) * r, bt = (e2 * d1.x - e1 * d2.x) * r;
                    tan[a] += t; tan[b] += t; tan[c] += t;
                    bit[a] += bt; bit[b] += bt; bit[c] += bt;
                }
            var result = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 nrm = _normals.Length == count ? _normals[i] : Vector3.zero;
                Vector3 t = (tan[i] - nrm * Vector3.Dot(nrm, tan[i])).normalized;
                if (t == Vector3.zero)
                {
                    t = Vector3.Cross(nrm, Vector3.up);
                    if (t.sqrMagnitude < 1e-6f) t = Vector3.Cross(nrm, Vector3.forward);
                    t = t.sqrMagnitude < 1e-6f ? Vector3.right : t.normalized;
                }
                float w = Vector3.Dot(Vector3.Cross(nrm, t), bit[i]) < 0f ? -1f : 1f;
                result[i] = new Vector4(t.x, t.y, t.z, w);
            }
            _tangents = result;
        }

        // Appends every instance's vertices (moved by its matrix) and the indices of its chosen sub-mesh; a mirroring
        // matrix reverses the triangle winding so faces keep pointing outwards.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            // hasLightmapData is never read in this stub, while Unity, when it is true, applies
            // each instance's lightmapScaleOffset to uv2.
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var tans = new List<Vector4>(); var cols = new List<Color>();
            var uvs = new List<Vector2>[] { new List<Vector2>(), new List<Vector2>() };
            bool hasN = false, hasT = false, hasC = false;
            bool[] hasUV = new bool[2];
            var subs = new List<int[]>(); var tops = new List<MeshTopology>(); var merged = new List<int>();
            for (int k = 0; k < combine.Length; k++)
            {
                Mesh m = combine[k].mesh;
                if (m == null) { Debug.LogError("Combine mesh instance " + k + " is null."); continue; }
                int sub = combine[k].subMeshIndex;
                if (sub < 0 || sub >= m.subMeshCount) { Debug.LogError("Submesh index " + sub + " is invalid for mesh " + m.name); continue; }
                Matrix4x4 mat = useMatrices ? combine[k].transform : Matrix4x4.identity;
                Matrix4x4 nm = mat.inverse.transpose;
                int baseV = verts.Count, n = m._vertices.Length;
                verts.AddRange(m._vertices.Select(v => mat.MultiplyPoint3x4(v)));
                hasN |= m._normals.Length == n && n > 0;
                norms.AddRange(m._normals.Length == n ? m._normals.Select(v => nm.MultiplyVector(v).normalized) : new Vector3[n]);
                hasT |= m._tangents.Length == n && n > 0;
                tans.AddRange(m._tangents.Length == n ? m._tangents.Select(t => { Vector3 d = mat.MultiplyVector(t).normalized; return new Vector4(d.x, d.y, d.z, t.w); }) : new Vector4[n]);
                hasC |= m._colors.Length == n && n > 0;
                cols.AddRange(m._colors.Length == n ? m._colors : Enumerable.Repeat(Color.white, n));
                for (int c = 0; c < 2; c++)
                {
                    hasUV[c] |= m._uvs[c].Length == n && n > 0;
                    uvs[c].AddRange(m._uvs[c].Length == n ? m._uvs[c] : new Vector2[n]);
                }
                int[] idx = m._indices[sub].Select(i => i + baseV).ToArray();
                if (m._topology[sub] == MeshTopology.Triangles && mat.determinant < 0f)
                    for (int i = 0; i + 2 < idx.Length; i += 3) (idx[i + 1], idx[i + 2]) = (idx[i + 2], idx[i + 1]);
                if (mergeSubMeshes) merged.AddRange(idx);
                else { subs.Add(idx); tops.Add(m._topology[sub]); }
            }
            Clear();
            _vertices = verts.ToArray();
            if (hasN) _normals = norms.ToArray();
            if (hasT) _tangents = tans.ToArray();
            if (hasC) _colors = cols.ToArray();
            for (int c = 0; c < 2; c++) if (hasUV[c]) _uvs[c] = uvs[c].ToArray();
            if (mergeSubMeshes) { _indices = new[] { merged.ToArray() }; _topology = new[] { MeshTopology.Triangles }; }
            else if (subs.Count > 0) { _indices = subs.ToArray(); _topology = tops.ToArray(); }
            if (_vertices.Length > 65535) indexFormat = IndexFormat.UInt32;
            RecalculateBounds();
        }
    }
}
