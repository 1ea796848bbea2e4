// Stand-in for UnityEngine.Resources: files under Assets/Resources, else blank placeholders for the missing art and prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        const string Root = "Assets/Resources";
        /// <summary>
        /// Only these image formats load as textures here. Unity's importer also takes others, such
        /// as .tga, .psd, .bmp and .gif.
        /// </summary>
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_Components;
        static int s_AssemblyCount;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/');
            string key = path + "|" + systemTypeInstance.FullName;
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (name.Length == 0) return null; // a folder's path ("YiGui/Model/") names no asset
            // Where no file matches, a placeholder object comes back instead of the null that
            // Unity's Resources.Load gives for a path with no asset of that type. A folder path or
            // an abstract type still yields null.
            Object o = FromFile(path, systemTypeInstance) ?? Placeholder(path, name, systemTypeInstance == typeof(Object) ? Guess(path, name) : systemTypeInstance);
            if (o == null) return null;
            if (!(o is Component)) o.name = name;
            return s_Cache[key] = o;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // Completes at once and frees nothing, and s_Cache keeps every loaded object. Unity's
            // call unloads the assets that nothing references.
            op.InvokeCompletionEvent();
            return op;
        }

        internal static void ResetAll() { s_Cache.Clear(); }

        static Object FromFile(string path, Type t)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path)), file = Path.GetFileName(path);
            if (string.IsNullOrEmpty(file) || !Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, file + ".*"))
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (Path.GetFileNameWithoutExtension(f) != file) continue;
                if (s_ImageExt.Contains(ext) && (t == typeof(Object) || t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(Sprite)))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(f));
                    tex.name = file;
                    // Any image loads as a Sprite when one is asked for, made over the whole
                    // texture with a centred pivot. Unity returns a Sprite only from a texture
                    // imported as one, and null otherwise.
                    return t == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
                }
                if (s_TextExt.Contains(ext) && (t == typeof(Object) || t == typeof(TextAsset)))
                    return new TextAsset(File.ReadAllBytes(f));
                if (ext == ".prefab" && (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                {
                    var go = PrefabFile(f, path.StartsWith("Prefabs/UI"));
                    return t == typeof(Object) || t == typeof(GameObject) ? go : go.GetComponentRaw(t);
                }
            }
            return null;
        }

        // Type of an untyped Load from its path: "...Mat" names are materials, files in texture folders are textures, the rest prefabs.
        static Type Guess(string path, string name)
        {
            if (name.EndsWith("Mat")) return typeof(Material);
            foreach (var seg in path.Split('/'))
                if (seg == "Materials" || seg == "objT" || seg == "Textures" || seg == "sprite" || seg == "png") return typeof(Texture2D);
            return typeof(GameObject);
        }

        static Object Placeholder(string path, string name, Type t)
        {
            if (t == typeof(GameObject)) return Prefab(path, name);
            if (typeof(Component).IsAssignableFrom(t)) { var go = Prefab(path, name); return go.GetComponentRaw(t) ?? (t.IsAbstract ? null : go.AddComponent(t)); }
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2);
            if (t == typeof(RenderTexture)) return new RenderTexture(2, 2, 16);
            if (t == typeof(Material)) return new Material(Shader.Find("Standard"));
            if (t.IsAbstract) return null;
            try { return (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return null; }
        }

        // A placeholder prefab: a GameObject named after the path carrying the component of that class name, if any.
        static GameObject Prefab(string path, string name)
        {
            GameObject.s_AssetMode++;
            try
            {
                var go = GameObject.Placeholder(name, path.StartsWith("Prefabs/UI"));
                var ct = ComponentType(name);
                if (ct != null) Wire(go.AddComponent(ct), 0);
                return go;
            }
            finally { GameObject.s_AssetMode--; }
        }

        // A prefab file (Assets/Resources/<path>.prefab), the plainest form of a prefab: one object a line,
        // two spaces of indent a level, "name" or "name: Component Component ..." (class names, the
        // project's first), then the inspector values the code reads, each "| key=value": active=false,
        // text=... (its Text), isOn=true (its Toggle), options=a,b,c (its Dropdown), size=WxH (its
        // RectTransform), mesh=Cube (a primitive in its MeshFilter and MeshCollider, a blank material on its renderer), box=XxYxZ (its BoxCollider's size),
        // orthographic=true, depth=1, culling=Layer,Layer (its Camera's projection, depth and culling mask by layer names),
        // scale=XxYxZ (its local scale), position=XxYxZ (its local position), layer=Tool (its layer by name),
        // field=Name (the scripts' inspector field Name points at it), group=Name (its Toggle's group: the ToggleGroup of its enclosing object Name).
        // It stays a placeholder: what its code looks up and the file lacks is made.
        static GameObject PrefabFile(string file, bool ui)
        {
            GameObject.s_AssetMode++;
            try
            {
                var levels = new List<Transform>();
                var made = new List<Component>();
                var refs = new List<(GameObject go, string field)>();
                foreach (var line in File.ReadAllLines(file))
                {
                    string text = line.Trim();
                    if (text.Length == 0 || text.StartsWith("#")) continue;
                    int depth = (line.Length - line.TrimStart().Length) / 2;
                    string[] parts = text.Split('|');
                    int colon = parts[0].IndexOf(':');
                    var go = GameObject.Placeholder((colon < 0 ? parts[0] : parts[0].Substring(0, colon)).Trim(), ui);
                    if (depth > 0) go.transform.SetParent(levels[depth - 1], false);
                    levels.RemoveRange(depth, levels.Count - depth);
                    levels.Add(go.transform);
                    if (colon >= 0)
                        foreach (var cn in parts[0].Substring(colon + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                            made.Add(go.AddComponent(ComponentType(cn) ?? throw new ArgumentException(file + ": no component " + cn)));
                    foreach (var value in parts.Skip(1))
                        if (value.Split('=', 2)[0].Trim() == "field") refs.Add((go, value.Split('=', 2)[1].Trim()));
                        else if (value.Split('=', 2)[0].Trim() == "group") Part<UI.Toggle>(go).group = Part<UI.ToggleGroup>(levels.Last(t => t.name == value.Split('=', 2)[1].Trim()).gameObject);
                        else SetValue(go, value.Split('=', 2)[0].Trim(), value.Split('=', 2)[1].Trim());
                }
                foreach (var c in made)
                    foreach (var (go, name) in refs)
                        if (c.GetType().GetField(name) is FieldInfo f)
                            f.SetValue(c, f.FieldType == typeof(GameObject) ? go : (object)go.GetComponentRaw(f.FieldType));
                foreach (var c in made) Wire(c, 0);
                return levels[0].gameObject;
            }
            finally { GameObject.s_AssetMode--; }
        }

        static T Part<T>(GameObject go) where T : Component => (T)(go.GetComponentRaw(typeof(T)) ?? go.AddComponent(typeof(T)));
        static void SetValue(GameObject go, string key, string value)
        {
            float[] n = key == "size" || key == "box" || key == "scale" || key == "position" ? value.Split('x').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : null;
            switch (key)
            {
                case "active": go.SetActive(bool.Parse(value)); break;
                case "text": Part<UI.Text>(go).text = value; break;
                case "isOn": Part<UI.Toggle>(go).isOn = bool.Parse(value); break;
                case "options": Part<UI.Dropdown>(go).options = value.Split(',').Select(o => new UI.Dropdown.OptionData { text = o }).ToList(); break;
                case "size": ((RectTransform)go.transform).sizeDelta = new Vector2(n[0], n[1]); break;
                case "mesh":
                    Part<MeshFilter>(go).sharedMesh = GameObject.PrimitiveMesh((PrimitiveType)Enum.Parse(typeof(PrimitiveType), value));
                    if (go.GetComponentRaw(typeof(MeshCollider)) is MeshCollider mc) mc.sharedMesh = Part<MeshFilter>(go).sharedMesh;
                    if (go.GetComponentRaw(typeof(MeshRenderer)) is MeshRenderer mr) mr.sharedMaterial = new Material(Shader.Find("Standard")); // missing art: blank
                    break;
                case "box": Part<BoxCollider>(go).size = new Vector3(n[0], n[1], n[2]); break;
                case "orthographic": Part<Camera>(go).orthographic = bool.Parse(value); break;
                case "depth": Part<Camera>(go).depth = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                case "culling": Part<Camera>(go).cullingMask = value.Split(',').Aggregate(0, (m, l) => m | 1 << LayerMask.NameToLayer(l)); break;
                case "scale": go.transform.localScale = new Vector3(n[0], n[1], n[2]); break;
                case "position": go.transform.localPosition = new Vector3(n[0], n[1], n[2]); break;
                case "layer": go.layer = LayerMask.NameToLayer(value); break;
                default: throw new ArgumentException("prefab value " + key);
            }
        }

        // The nearest descendant of that name, else a new child of it.
        static Transform Named(Transform t, string name)
        {
            var queue = new Queue<Transform>();
            queue.Enqueue(t);
            while (queue.Count > 0)
            {
                var x = queue.Dequeue();
                for (int i = 0; i < x.childCount; i++) { var ch = x.GetChild(i); if (ch.name == name) return ch; queue.Enqueue(ch); }
            }
            return t.Find(name);
        }

        // The inspector references of a script on a placeholder: each empty public or [SerializeField] field that
        // holds a GameObject or a component, and is not hidden from the inspector, is pointed at the descendant
        // named after the field (made if missing); a material field gets a blank material.
        static void Wire(Component c, int depth)
        {
            if (depth > 2 || c.GetType().Assembly == typeof(Object).Assembly) return;
            for (var type = c.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray && (typeof(Component).IsAssignableFrom(ft.GetElementType()) || ft.GetElementType() == typeof(GameObject)))
                    {
                        // An array: the children of the child named after the field (or that type's parts on them), in order.
                        var items = new List<Object>();
                        var holder = Named(c.transform, f.Name);
                        for (int i = 0; holder != null && i < holder.childCount; i++)
                            items.Add(ft.GetElementType() == typeof(GameObject) ? holder.GetChild(i).gameObject : (Object)holder.GetChild(i).gameObject.GetComponentRaw(ft.GetElementType()));
                        var array = Array.CreateInstance(ft.GetElementType(), items.Count(x => x != null));
                        int n = 0;
                        foreach (var item in items) if (item != null) array.SetValue(item, n++);
                        f.SetValue(c, array);
                        continue;
                    }
                    if (ft == typeof(Material)) { f.SetValue(c, new Material(Shader.Find("Standard"))); continue; } // missing art: blank
                    if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)) continue;
                    var child = Named(c.transform, f.Name);
                    if (ft == typeof(GameObject)) { f.SetValue(c, child.gameObject); continue; }
                    if (typeof(Transform).IsAssignableFrom(ft)) { if (ft.IsInstanceOfType(child)) f.SetValue(c, child); continue; }
                    var part = child.gameObject.GetComponentRaw(ft) ?? child.gameObject.AddComponent(ft);
                    f.SetValue(c, part);
                    Wire(part, depth + 1);
                }
        }

        static Type ComponentType(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Components == null || asms.Length != s_AssemblyCount)
            {
                s_AssemblyCount = asms.Length;
                s_Components = new Dictionary<string, Type>();
                var engine = typeof(Object).Assembly;
                foreach (var a in asms.OrderBy(a => a == engine ? 1 : 0))
                {
                    if (a != engine && !a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)) continue;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var t in types)
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && !typeof(Transform).IsAssignableFrom(t) && !s_Components.ContainsKey(t.Name))
                            s_Components[t.Name] = t;
                }
            }
            return s_Components.TryGetValue(name, out var r) ? r : null;
        }
    }
}
