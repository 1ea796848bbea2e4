// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and MeshFilter: nothing is
// drawn; they keep their materials and meshes with Unity's instance-on-read rules (.material, .mesh), and
// bounds is the world box of the mesh.
using System.Runtime.CompilerServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Replaced, never changed in place.
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { var m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; m[0] = value; mats = m; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // Reading .material(s) first gives this renderer its own copies, named "<name> (Instance)".
        public Material material
        {
            get { Defaults(); return Own(0); }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get { Defaults(); for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set => sharedMaterials = value;
        }

        Material Own(int i)
        {
            Material m = mats[i];
            if (ReferenceEquals(m, null) || ReferenceEquals(m.owner, this)) return m;
            m = new Material(m) { name = m.name + " (Instance)", owner = this };
            var a = (Material[])mats.Clone();
            a[i] = m;
            mats = a;
            return m;
        }

        // A renderer without materials gets default ones; on a placeholder (missing art) several slots, as an
        // imported model has one per part.
        void Defaults()
        {
            if (mats.Length > 0) return;
            var a = new Material[gameObject.isPlaceholder ? 8 : 1];
            for (int i = 0; i < a.Length; i++) a[i] = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            mats = a;
        }

        internal virtual Mesh BoundsMesh => null;

        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = mesh.bounds;
                Vector3 min = lb.min, max = lb.max;
                var b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Mesh BoundsMesh => sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        // Which filter made each mesh its own (through .mesh); kept off the component so a clone does not inherit it.
        static readonly ConditionalWeakTable<Mesh, MeshFilter> owners = new ConditionalWeakTable<Mesh, MeshFilter>();
        Mesh shared;

        public Mesh sharedMesh { get => shared; set => shared = value; }

        // Reading .mesh gives this filter its own copy of a shared mesh (a new empty one when there is none).
        public Mesh mesh
        {
            get
            {
                if (ReferenceEquals(shared, null)) Own(new Mesh());
                else if (!owners.TryGetValue(shared, out MeshFilter o) || !ReferenceEquals(o, this)) Own(Copy(shared));
                return shared;
            }
            set => Own(value);
        }

        void Own(Mesh m)
        {
            shared = m;
            if (!ReferenceEquals(m, null)) owners.AddOrUpdate(m, this);
        }

        static Mesh Copy(Mesh s)
        {
            var m = new Mesh { name = s.name + " Instance", vertices = s.vertices, normals = s.normals, uv = s.uv, uv2 = s.uv2, colors = s.colors };
            m.subMeshCount = s.subMeshCount;
            for (int i = 0; i < s.subMeshCount; i++) m.SetTriangles(s.GetTriangles(i), i);
            m.bounds = s.bounds;
            return m;
        }
    }
}
