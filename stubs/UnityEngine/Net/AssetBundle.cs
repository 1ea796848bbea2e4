// Stand-in for Unity's AssetBundle and its load requests. A stand-in bundle is UTF-8 text naming its assets,
// one a line, the first being mainAsset; each asset loads as the Resources placeholder (or file) of that name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        string[] names;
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
                return lines.Length == 0 ? null : new AssetBundle { names = lines, name = lines[0] };
            }
            finally { Interlocked.Decrement(ref EngineHost.PendingDownloads); }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };

        public Object LoadAsset(string name, Type type)
        {
            string n = Array.Find(names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
            if (n == null) return null;
            if (!loaded.TryGetValue(n, out Object o) || !type.IsInstanceOfType(o))
                loaded[n] = o = Resources.Load(n, type == typeof(Object) ? typeof(GameObject) : type);
            return o;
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
