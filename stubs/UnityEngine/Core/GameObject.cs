// Stand-in for UnityEngine.GameObject: components, active state, tags and layers, Find, primitives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_ActiveInHierarchy, m_AssetRoot, m_Kept, m_Destroying;
        internal int m_Layer;
        internal string m_Tag = "Untagged";
        /// <summary>Stands for a prefab whose asset is absent: Transform.Find makes missing children, GetComponent adds missing engine components.</summary>
        internal bool isPlaceholder;
        [ThreadStatic] internal static int s_Building, s_AssetMode;
        [ThreadStatic] internal static GameObject s_NewOwner;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            Type tt = typeof(Transform);
            if (components != null) foreach (var t in components) if (t != null && typeof(Transform).IsAssignableFrom(t)) tt = t;
            m_Transform = (Transform)CreateComponent(tt);
            if (s_Building > 0) return;
            if (s_AssetMode > 0) m_AssetRoot = true;
            else EngineHost.s_Roots.Add(this);
            RefreshActive(true);
            if (components != null) foreach (var t in components) if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept; Unity only accepts layers 0 to 31 and logs an error for other values.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// Any string is kept, and null becomes Untagged; Unity raises an error for a tag that is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveInHierarchy;
        /// <summary>
        /// Plain string comparison; Unity's CompareTag logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        internal bool IsAsset
        {
            get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject.m_AssetRoot; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshActive(false);
        }

        // Recomputes activeInHierarchy below this object and sends Awake/OnEnable/OnDisable where it changed.
        internal void RefreshActive(bool force)
        {
            if (m_Destroyed) return;
            var p = m_Transform.m_Parent;
            bool now = m_ActiveSelf && (p == null || p.m_GameObject.m_ActiveInHierarchy);
            if (now == m_ActiveInHierarchy && !force) return;
            m_ActiveInHierarchy = now;
            bool asset = IsAsset;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !asset)
                {
                    if (m_ActiveInHierarchy) EngineHost.Activate(mb); else EngineHost.Deactivate(mb);
                }
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.RefreshActive(force);
        }

        // ---- components ----
        internal Component CreateComponent(Type t)
        {
            var prev = s_NewOwner;
            s_NewOwner = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { s_NewOwner = prev; }
            c.m_GameObject = this;
            if (c is Transform tr && m_Transform == null) { m_Components.Insert(0, tr); }
            else if (!(c is Transform)) m_Components.Add(c);
            c.OnAttach();
            return c;
        }

        // Replaces the Transform by one of type t (RectTransform), keeping parent, children, sibling place and local values.
        internal Transform SwapTransform(Type t)
        {
            var old = m_Transform;
            if (t.IsInstanceOfType(old)) return old;
            var prev = s_NewOwner;
            s_NewOwner = this;
            Transform nt;
            try { nt = (Transform)Activator.CreateInstance(t, true); } finally { s_NewOwner = prev; }
            nt.m_GameObject = this;
            nt.m_Parent = old.m_Parent;
            nt.m_Children = old.m_Children;
            foreach (var ch in nt.m_Children) ch.m_Parent = nt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
            nt.m_LocalPosition = old.m_LocalPosition; nt.m_LocalRotation = old.m_LocalRotation; nt.m_LocalScale = old.m_LocalScale;
            m_Components[0] = nt;
            m_Transform = nt;
            old.m_Destroyed = true;
            nt.OnAttach();
            return nt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return SwapTransform(componentType);
            if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("Cannot add component of type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponentRaw(req) == null) AddComponent(req);
            var c = CreateComponent(componentType);
            if (c is MonoBehaviour mb && s_Building == 0 && m_ActiveInHierarchy && !IsAsset) EngineHost.Activate(mb);
            return c;
        }

        internal Component GetComponentRaw(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            var c = GetComponentRaw(type);
            if (c == null && isPlaceholder && type.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && CalledFromScripts())
            {
                c = AddComponent(type);
                // It stands for one the prefab held from the start: once the prefab's scripts have started, so has it.
                if (c is MonoBehaviour mb) mb.m_LcStarted = mb.m_LcLive && PrefabStarted();
            }
            return c;
        }
        bool PrefabStarted()
        {
            for (var t = m_Transform; t != null && t.m_GameObject.isPlaceholder; t = t.m_Parent)
                if (t.m_GameObject.m_Components.Exists(x => x is MonoBehaviour b && b.m_LcStarted)) return true;
            return false;
        }
        // Placeholders fill in engine components for the scripts' lookups only, not for the engine's own ones;
        // the program's own scripts come from a prefab file or the code's AddComponent.
        static bool CalledFromScripts()
        {
            foreach (var f in new System.Diagnostics.StackTrace(1, false).GetFrames())
            {
                var t = f.GetMethod()?.DeclaringType;
                if (t == typeof(GameObject) || t == typeof(Component)) continue;
                return t != null && t.Assembly != typeof(GameObject).Assembly;
            }
            return false;
        }
        public T[] GetComponents<T>() => Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);
        public Component[] GetComponents(Type type) => m_Components.FindAll(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            Collect(type, includeInactive, l, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            Collect(type, includeInactive, l, false);
            return l.ToArray();
        }
        void Collect(Type type, bool inactive, List<Component> into, bool first)
        {
            if (!inactive && !m_ActiveInHierarchy) return;
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) { into.Add(c); if (first) return; }
            foreach (var ch in m_Transform.m_Children) { ch.m_GameObject.Collect(type, inactive, into, first); if (first && into.Count > 0) return; }
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.m_ActiveInHierarchy) { var c = t.m_GameObject.GetComponentRaw(type); if (c != null) return c; }
            return null;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var segs = name.Trim('/').Split('/');
            foreach (var go in EngineHost.ActiveObjects())
            {
                if (go.m_Name != segs[segs.Length - 1]) continue;
                var t = go.m_Transform;
                int i = segs.Length - 2;
                for (; i >= 0; i--) { t = t.m_Parent; if (t == null || t.m_GameObject.m_Name != segs[i]) break; }
                if (i < 0 && (!rooted || t.m_Parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no active object carries gives null even when the tag is undefined; Unity
        /// throws for an undefined tag and gives null only for a defined one.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineHost.ActiveObjects()) if (go.m_Tag == tag) return go;
            return null;
        }

        // ---- primitives ----
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            Mesh mesh = PrimitiveMesh(type);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                default: go.AddComponent<MeshCollider>().sharedMesh = mesh; break;
            }
            return go;
        }

        internal static Mesh PrimitiveMesh(PrimitiveType type)
        {
            // Sphere, Capsule and Cylinder all get the cube mesh here, whereas Unity gives each
            // its own rounded mesh; the colliders that CreatePrimitive adds still follow Unity's
            // choice.
            Mesh mesh = type == PrimitiveType.Plane ? PlaneMesh() : type == PrimitiveType.Quad ? QuadMesh() : CubeMesh();
            mesh.name = type.ToString();
            return mesh;
        }

        // An object made for an absent asset: as a UI object it takes no room on the screen.
        internal static GameObject Placeholder(string name, bool ui)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.isPlaceholder = true;
            if (ui) ((RectTransform)go.m_Transform).sizeDelta = Vector2.zero;
            return go;
        }

        static Mesh MakeMesh(List<Vector3> v, List<Vector3> n, List<Vector2> uv, List<int> tri)
        {
            var m = new Mesh { vertices = v.ToArray(), normals = n.ToArray(), uv = uv.ToArray(), triangles = tri.ToArray() };
            m.RecalculateBounds();
            return m;
        }
        // Adds a quad with centre c and outward normal cross(v, u), spanning the vectors u and v.
        static void Quad(List<Vector3> v, List<Vector3> n, List<Vector2> uv, List<int> tri, Vector3 c, Vector3 u, Vector3 w)
        {
            int b = v.Count;
            Vector3 nn = Vector3.Cross(w, u).normalized;
            v.Add(c - u * 0.5f - w * 0.5f); v.Add(c - u * 0.5f + w * 0.5f); v.Add(c + u * 0.5f + w * 0.5f); v.Add(c + u * 0.5f - w * 0.5f);
            for (int i = 0; i < 4; i++) n.Add(nn);
            uv.Add(new Vector2(0, 0)); uv.Add(new Vector2(0, 1)); uv.Add(new Vector2(1, 1)); uv.Add(new Vector2(1, 0));
            tri.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
        }
        static Mesh CubeMesh()
        {
            var v = new List<Vector3>(); var n = new List<Vector3>(); var uv = new List<Vector2>(); var tri = new List<int>();
            foreach (var d in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
            {
                Vector3 u = Mathf.Abs(d.y) > 0.5f ? Vector3.right : Vector3.up;
                Quad(v, n, uv, tri, d * 0.5f, u, Vector3.Cross(u, d));
            }
            return MakeMesh(v, n, uv, tri);
        }
        static Mesh QuadMesh()
        {
            var v = new List<Vector3>(); var n = new List<Vector3>(); var uv = new List<Vector2>(); var tri = new List<int>();
            Quad(v, n, uv, tri, Vector3.zero, Vector3.right, Vector3.up);
            return MakeMesh(v, n, uv, tri);
        }
        static Mesh PlaneMesh()
        {
            var v = new List<Vector3>(); var n = new List<Vector3>(); var uv = new List<Vector2>(); var tri = new List<int>();
            for (int j = 0; j <= 10; j++)
                for (int i = 0; i <= 10; i++) { v.Add(new Vector3(5 - i, 0, 5 - j)); n.Add(Vector3.up); uv.Add(new Vector2(i / 10f, j / 10f)); }
            for (int j = 0; j < 10; j++)
                for (int i = 0; i < 10; i++)
                {
                    int a = j * 11 + i;
                    tri.AddRange(new[] { a, a + 11, a + 1, a + 1, a + 11, a + 12 });
                }
            return MakeMesh(v, n, uv, tri);
        }
    }
}
