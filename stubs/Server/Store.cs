// Stands in for the web server's database: the seed catalogue (data/*.json, read-only) and what runs add
// (users, tokens, orders, designs, uploaded images, favourites, feedback), kept in <data-dir>/store.json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DesignHubServer
{
    public class Category
    {
        public int id, parent;
        public string name;
        public List<Category> sub = new();
    }

    public class Store
    {
        public const string Host = "http://download.designhub.example";
        // Picture numbers are digits only (the program takes the file name as a number), one range per kind.
        public const int PicGoods = 1, PicMaterial = 2, PicMaterialCat = 3, PicBrand = 4, PicAdvert = 5, PicPackage = 6, PicHouseType = 7, PicSample = 8, PicUpload = 9;

        readonly string seedDir, dataDir;
        public readonly List<Category> roots = new();
        public readonly Dictionary<int, Category> cats = new();
        public readonly List<JsonObject> goods;
        public readonly JsonObject catalog, places;
        public readonly JsonArray sellers;
        public readonly string bundleKey;
        public readonly JsonObject db;

        public Store(string seedDir, string dataDir)
        {
            this.seedDir = seedDir; this.dataDir = dataDir;
            Directory.CreateDirectory(Path.Combine(dataDir, "uploads"));
            foreach (var c in Seed("categories.json").AsArray()) roots.Add(AddCat(c.AsObject(), 0));
            goods = Seed("goods.json").AsArray().Select(n => n.AsObject()).ToList();
            catalog = Seed("catalog.json").AsObject();
            places = Seed("places.json").AsObject();
            sellers = Seed("sellers.json").AsArray();
            bundleKey = File.ReadAllText(Path.Combine(seedDir, "bundle-key.txt")).Trim();
            string file = Path.Combine(dataDir, "store.json");
            db = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            foreach (var k in new[] { "users", "orders", "designs", "floors", "images", "favourites", "feedback" })
                if (db[k] == null) db[k] = new JsonArray();
        }

        JsonNode Seed(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(seedDir, name)));

        Category AddCat(JsonObject o, int parent)
        {
            var c = new Category { id = (int)o["id"], name = (string)o["name"], parent = parent };
            cats[c.id] = c;
            if (o["sub"] is JsonArray sub) foreach (var s in sub) c.sub.Add(AddCat(s.AsObject(), c.id));
            return c;
        }

        /// <summary>The category and every category below it.</summary>
        public HashSet<int> Below(int id)
        {
            var set = new HashSet<int>();
            void Walk(Category c) { set.Add(c.id); c.sub.ForEach(Walk); }
            if (cats.TryGetValue(id, out var cat)) Walk(cat);
            return set;
        }

        public JsonArray Table(string name) => db[name].AsArray();

        public int NextId(string counter, int first)
        {
            int id = (int?)db["next_" + counter] ?? first;
            db["next_" + counter] = id + 1;
            return id;
        }

        public void Save()
        {
            string file = Path.Combine(dataDir, "store.json");
            File.WriteAllText(file + ".tmp", db.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(file + ".tmp", file, true);
        }

        public static string PicUrl(int kind, int id, JsonNode size)
        {
            int w = (int?)size?[0] ?? 256, h = (int?)size?[1] ?? 256;
            return $"{Host}/files/img/{w}x{h}/{kind * 10_000_000 + id}.png";
        }

        public static string BundleUrl(int goodsId) => $"{Host}/files/bundle/{goodsId}.bundle";

        /// <summary>Keeps uploaded picture bytes; returns the address they are served at.</summary>
        public string SaveUpload(byte[] bytes)
        {
            int n = NextId("upload", 1);
            File.WriteAllBytes(UploadPath(n), bytes);
            return $"{Host}/files/upload/{PicUpload * 10_000_000 + n}.jpg";
        }

        public string UploadPath(int n) => Path.Combine(dataDir, "uploads", n + ".jpg");

        public byte[] VersionFile() => File.ReadAllBytes(Path.Combine(seedDir, "version.json"));
    }
}
