// Stand-in for Unity's AssetBundle and its load requests. A stand-in bundle is UTF-8 text naming its assets,
// one a line, the first being mainAsset; each asset loads as the Resources placeholder (or file) of that name.
// A line "name WxDxH" (e.g. "Sofa_3seat 2100x900x800") names a model of that size in millimetres (width x,
// depth z, height y): a placeholder whose child "body" is a box (mesh and renderer) standing on its origin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        string[] names;
        Vector3[] sizes;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public Object mainAsset => LoadAsset(names[0], typeof(GameObject));

        // null when the bytes name no asset.
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            Interlocked.Increment(ref EngineHost.PendingDownloads);
            try
            {
                string[] lines = binary == null ? new string[0] : Encoding.UTF8.GetString(binary).TrimStart('\uFEFF')
                    .Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                if (lines.Length == 0) return null;
                var m = lines.Select(l => Regex.Match(l, @"^(.+?)(?:\s+(\d+)x(\d+)x(\d+))?$")).ToArray();
                var b = new AssetBundle { names = m.Select(x => x.Groups[1].Value).ToArray() };
                b.sizes = m.Select(x => x.Groups[2].Success ? new Vector3(float.Parse(x.Groups[2].Value), float.Parse(x.Groups[4].Value), float.Parse(x.Groups[3].Value)) / 1000f : Vector3.zero).ToArray();
                b.name = b.names[0];
                return b;
            }
            finally { Interlocked.Decrement(ref EngineHost.PendingDownloads); }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };

        public Object LoadAsset(string name, Type type)
        {
            int i = Array.FindIndex(names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) return null;
            string n = names[i];
            if (!loaded.TryGetValue(n, out Object o) || !type.IsInstanceOfType(o))
                loaded[n] = o = sizes[i] != Vector3.zero && type.IsAssignableFrom(typeof(GameObject)) ? Model(n, sizes[i])
                    : Resources.Load(n, type == typeof(Object) ? typeof(GameObject) : type);
            return o;
        }

        static GameObject Model(string name, Vector3 size)
        {
            GameObject.s_AssetMode++;
            try
            {
                var go = new GameObject(name) { isPlaceholder = true };
                var body = GameObject.CreatePrimitive(PrimitiveType.Cube);
                DestroyImmediate(body.GetComponent<BoxCollider>());
                body.name = "body";
                body.transform.SetParent(go.transform, false);
                body.transform.localPosition = new Vector3(0, size.y / 2, 0);
                body.transform.localScale = size;
                return go;
            }
            finally { GameObject.s_AssetMode--; }
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { asset = LoadAsset(name, type) };
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) Destroy(o);
            loaded.Clear();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
        public override bool isDone => true;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public override bool isDone => true;
    }
}
