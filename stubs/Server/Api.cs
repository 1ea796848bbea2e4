// Stands in for the web server's /index.php actions (script.common.IUrl, src/script/common/MouseStyle.cs).
// Replies have the shapes the program's parsers read: {"code":"200"|"100","data":...}; on failure data is
// a message. Paged lists give data as an object keyed "0".."n-1" followed by page_count (getGoodsByCate)
// or extend_data.page_total (the others), as each caller reads it.
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace DesignHubServer
{
    public class Api
    {
        const int PageSize = 6;
        static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly Store db;
        readonly Dictionary<string, Func<Fields, JsonObject>> actions;

        public Api(Store db)
        {
            this.db = db;
            actions = new()
            {
                ["sapi/register"] = Register, ["sapi/login"] = Login,
                ["sapi/getGoodsCategory"] = GoodsCategory, ["sapi/getGoodsByCate"] = GoodsByCate,
                ["sapi/getGoodsList"] = GoodsList, ["sapi/getRalationGoodsByCate"] = RelationGoods,
                ["sapi/getGoodsInfo"] = GoodsInfo,
                ["sapis/materialList"] = MaterialList, ["sapis/materialCategoryList"] = MaterialCategories,
                ["sapis/materialDetail"] = MaterialDetail,
                ["sapi/brand_list"] = BrandList, ["sapi/getBrandListByGoodsCategoryId"] = BrandList, ["sapis/getBrandCategory"] = f => Ok(Rows(catalog("brandCategories"), c => new JsonObject { ["id"] = S(c["id"]), ["name"] = S(c["name"]) })),
                ["sapis/getAdList"] = f => Ok(Rows(catalog("adverts"), a => new JsonObject
                {
                    ["id"] = S(a["id"]), ["position_id"] = S(a["position_id"]), ["name"] = S(a["name"]),
                    ["content"] = Store.PicUrl(Store.PicAdvert, (int)a["id"], a["img"])
                })),
                ["sapis/model_package_category_list"] = f => Ok(Rows(catalog("packageCategories"), c => new JsonObject { ["id"] = S(c["id"]), ["name"] = S(c["name"]) })),
                ["sapis/model_package_list"] = PackageList,
                ["sapi/getFavoriteData"] = Favourites, ["sapis/inFavorite"] = AddFavourite,
                ["sapi/createOrder"] = CreateOrder, ["sapis/orderDesign"] = f => SaveDesign(f, "designs"), ["sapis/orderFloor"] = f => SaveDesign(f, "floors"),
                ["sapi/getOrderAll"] = Orders, ["sapi/getOrderDetail"] = OrderDetail,
                ["sapi/insertOrderImage"] = InsertImage, ["sapi/orderImageList"] = ImageList,
                ["sapis/getVillageList"] = Villages, ["sapis/getHouseTypePic"] = HouseTypes,
                ["sapi/getOrderSeller"] = f => Ok(Rows(Templates(f), h => new JsonObject
                {
                    ["id"] = S(h["id"]), ["name"] = S(h["name"]), ["order_img"] = Store.PicUrl(Store.PicSample, (int)h["id"], h["img"]),
                    ["create_time"] = S(h["create_time"]), ["seller_id"] = S(h.Parent.Parent["id"])
                })),
                ["sapi/getRoomType"] = f => Ok(Rows(catalog("roomTypes"), Copy)), ["sapi/getRoomStyle"] = f => Ok(Rows(catalog("roomStyles"), Copy)),
                ["sapi/getArea"] = Areas, ["sapi/createSuggestion"] = Suggestion,
                ["sapi/getSoftAll"] = Unpaid, ["sapi/getSoftDetail"] = Unpaid,
            };
        }

        public string Handle(Fields f)
        {
            JsonObject reply;
            lock (db)
                reply = actions.TryGetValue(f["controller"] + "/" + f["action"], out var act) ? act(f) : Fail("接口不存在");
            return reply.ToJsonString(Out);
        }

        // ---- helpers
        static JsonObject Ok(JsonNode data) => new() { ["code"] = "200", ["data"] = data };
        static JsonObject Fail(string msg) => new() { ["code"] = "100", ["data"] = msg };
        static string S(JsonNode n) => n?.ToString() ?? "";
        static JsonObject Copy(JsonObject o) => new(o.Select(p => KeyValuePair.Create(p.Key, (JsonNode)S(p.Value))));
        static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        IEnumerable<JsonObject> catalog(string name) => db.catalog[name].AsArray().Select(n => n.AsObject());
        static JsonArray Rows(IEnumerable<JsonObject> rows, Func<JsonObject, JsonObject> map) => new(rows.Select(r => (JsonNode)map(r)).ToArray());
        IEnumerable<JsonObject> Samples() => db.sellers.SelectMany(s => s["houses"]?.AsArray() ?? new JsonArray()).Select(h => h.AsObject());

        // the template rooms of the filters picked (type, room type, style), the keyword in their name, newest or recommended first
        IEnumerable<JsonObject> Templates(Fields f)
        {
            var rows = Samples().Where(h => S(h["name"]).Contains(f["keywords"].Trim()) && new[] { "type", "room_type_id", "room_style_id" }.All(k => f[k] == "" || S(h[k]) == f[k]));
            return f["sort"] == "最新" ? rows.OrderByDescending(h => S(h["create_time"])) : f["sort"] == "推荐" ? rows.OrderByDescending(h => h["commend"] != null) : rows;
        }

        static JsonObject Paged(IEnumerable<JsonObject> rows, Fields f, bool extend)
        {
            var list = rows.ToList();
            int total = (list.Count + PageSize - 1) / PageSize, page = Math.Max(1, f.Int("curpage", 1));
            var data = new JsonObject();
            int i = 0;
            foreach (var r in list.Skip((page - 1) * PageSize).Take(PageSize)) data[(i++).ToString()] = r;
            if (extend) data["extend_data"] = new JsonObject { ["page_total"] = total, ["page"] = page, ["total"] = list.Count };
            else data["page_count"] = total;
            return Ok(data);
        }

        JsonObject User(Fields f)
        {
            string token = f["token"];
            return token == "" ? null : db.Table("users").Select(u => u.AsObject()).FirstOrDefault(u => (string)u["token"] == token);
        }

        static string Hash(string password, string salt) =>
            Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromHexString(salt), 10000, HashAlgorithmName.SHA256, 32));

        // ---- users
        JsonObject Register(Fields f)
        {
            string name = f["username"].Trim(), pass = f["password"];
            if (name == "" || pass == "") return Fail("帐号/密码不能为空");
            if (f["password_confirm"] != pass) return Fail("前后密码不一样");
            if (db.Table("users").Any(u => (string)u["username"] == name)) return Fail("用户名已存在");
            string salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            db.Table("users").Add(new JsonObject
            {
                ["id"] = db.NextId("user", 1), ["username"] = name, ["salt"] = salt, ["hash"] = Hash(pass, salt), ["token"] = "", ["create_time"] = Now()
            });
            db.Save();
            return Ok("注册成功");
        }

        JsonObject Login(Fields f)
        {
            var user = db.Table("users").Select(u => u.AsObject()).FirstOrDefault(u => (string)u["username"] == f["username"].Trim());
            if (user == null) return Fail("用户不存在");
            if (Hash(f["password"], (string)user["salt"]) != (string)user["hash"]) return Fail("密码错误");
            user["token"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            user["login_time"] = Now();
            db.Save();
            var reply = Ok((string)user["token"]);
            reply["uid"] = S(user["id"]);
            return reply;
        }

        // ---- catalogue
        JsonObject CatNode(Category c, int level)
        {
            var o = new JsonObject { ["id"] = c.id.ToString(), ["name"] = c.name, ["parent_id"] = c.parent.ToString() };
            if (level <= 3) o[level == 1 ? "second" : level == 2 ? "third" : "four"] = new JsonArray(c.sub.Select(s => (JsonNode)CatNode(s, level + 1)).ToArray());
            return o;
        }

        JsonObject GoodsCategory(Fields f)
        {
            if (!int.TryParse(f["category_id"], out int id) || id == 0) return Ok(new JsonArray(db.roots.Select(c => (JsonNode)CatNode(c, 1)).ToArray()));
            return db.cats.TryGetValue(id, out var cat) ? Ok(new JsonArray(CatNode(cat, 1))) : Fail("分类不存在");
        }

        int Sales(int goodsId) => db.Table("orders").Sum(o => o["goods_info"].AsArray().Where(g => (string)g["goods_id"] == goodsId.ToString()).Sum(g => int.TryParse((string)g["goods_nums"], out int n) ? n : 0));

        JsonObject ListItem(JsonObject g) => new()
        {
            ["goods_id"] = S(g["id"]), ["name"] = S(g["name"]), ["goods_no"] = S(g["no"]), ["sale"] = Sales((int)g["id"]).ToString(),
            ["grade"] = S(g["grade"] ?? "0"), ["comments"] = "0", ["store_nums"] = "100", ["img"] = Store.PicUrl(Store.PicGoods, (int)g["id"], g["img"]),
            ["sell_price"] = S(g["price"]), ["layer"] = S(g["layer"]), ["seller_id"] = S(g["seller"]), ["size"] = Size(g),
        };

        // width*depth*height in mm, as goods_info gives it: the details card shows it
        static string Size(JsonObject g) => g["size"] is JsonArray z ? string.Join("*", z.Select(x => (int)x)) : "";

        IEnumerable<JsonObject> InCategory(Fields f)
        {
            var below = db.Below(f.Int("cid", -1));
            return db.goods.Where(g => below.Contains((int)g["cid"]));
        }

        JsonObject GoodsByCate(Fields f) => Paged(InCategory(f).Select(ListItem), f, false);
        JsonObject RelationGoods(Fields f) => Paged(InCategory(f).Select(ListItem), f, true);

        JsonObject GoodsList(Fields f)
        {
            IEnumerable<JsonObject> rows = db.goods;
            string key = f["search[keywords]"].Trim(), color = f["color"], bid = f["bid"], commend = f["commend_id"];
            if (key != "") rows = rows.Where(g => S(g["name"]).Contains(key, StringComparison.OrdinalIgnoreCase) || S(g["no"]).Contains(key, StringComparison.OrdinalIgnoreCase));
            if (color != "") rows = rows.Where(g => S(g["color"]) == color);
            if (bid != "") rows = rows.Where(g => g["brand"] != null && (bid == "0" || S(g["brand"]) == bid));
            if (commend != "") rows = rows.Where(g => g["commend"]?.AsArray().Any(c => S(c) == commend) == true);
            return Paged(rows.Select(ListItem), f, true);
        }

        JsonObject GoodsInfo(Fields f)
        {
            var g = db.goods.FirstOrDefault(x => S(x["id"]) == f["goods_id"]);
            if (g == null) return Fail("商品不存在");
            int id = (int)g["id"];
            var o = new JsonObject
            {
                ["id"] = id.ToString(), ["name"] = S(g["name"]), ["goods_no"] = S(g["no"]), ["category_id"] = S(g["cid"]),
                ["sell_price"] = S(g["price"]), ["market_price"] = S(g["price"]), ["content"] = S(g["name"]),
                ["img"] = Store.PicUrl(Store.PicGoods, id, g["img"]), ["pc"] = Store.BundleUrl(id),
                ["store_nums"] = "100", ["grade"] = S(g["grade"] ?? "0"), ["comments"] = "0", ["weight"] = S(g["weight"] ?? "0"), ["unit"] = S(g["unit"] ?? "件"),
                ["seller_id"] = S(g["seller"]), ["brand_id"] = S(g["brand"] ?? "0"), ["color"] = S(g["color"]),
                ["may"] = S(g["may"] ?? "1"), ["layer"] = S(g["layer"]), ["variable"] = S(g["variable"] ?? "0"),
                ["size"] = g["size"] is JsonArray size ? string.Join("*", size.Select(x => (int)x)) : "", // width*depth*height in mm
                // package: a closet's board description, or a profile's section outline, as JSON text
                ["package"] = g["package"] != null ? g["package"].ToJsonString(Out)
                    : g["section"] is JsonArray sec ? new JsonArray(sec.Select(p => (JsonNode)new JsonObject { ["x"] = p[0].GetValue<double>(), ["y"] = p[1].GetValue<double>() }).ToArray()).ToJsonString() : "",
            };
            if (g["place"] != null) o["Placementmethod"] = S(g["place"]);
            if (g["adapt"] != null) o["Adaptationobject"] = S(g["adapt"]);
            if (g["range"] is JsonObject r) o["Sizeinterval"] = "{" + string.Join(";", r.Select(p => $"\"{p.Key}\":\"{p.Value}\"")) + "}";
            return Ok(o);
        }

        JsonObject MaterialList(Fields f)
        {
            string cid = f["cid"];
            return Paged(catalog("materials").Where(m => cid == "" || S(m["cid"]) == cid).Select(MaterialRow), f, true);
        }

        static JsonObject MaterialRow(JsonObject m) => new() { ["id"] = S(m["id"]), ["name"] = S(m["name"]), ["image"] = Store.PicUrl(Store.PicMaterial, (int)m["id"], m["img"]) };

        JsonObject MaterialCategories(Fields f) => Ok(Rows(catalog("materialCategories"), c => new JsonObject
        {
            ["id"] = S(c["id"]), ["name"] = S(c["name"]), ["image"] = Store.PicUrl(Store.PicMaterialCat, (int)c["id"], c["img"])
        }));

        JsonObject MaterialDetail(Fields f)
        {
            var m = catalog("materials").FirstOrDefault(x => S(x["id"]) == f["id"]);
            return m == null ? Fail("贴图不存在") : Ok(new JsonArray(MaterialRow(m)));
        }

        JsonObject BrandList(Fields f)
        {
            string cid = f["cid"];
            return Paged(catalog("brands").Where(b => (cid == "" || S(b["cid"]) == cid) && S(b["name"]).Contains(f["keywords"].Trim()) && db.goods.Any(g => S(g["brand"]) == S(b["id"])))
                .Select(b => new JsonObject { ["id"] = S(b["id"]), ["name"] = S(b["name"]), ["logo"] = Store.PicUrl(Store.PicBrand, (int)b["id"], b["img"]) }), f, true);
        }

        JsonObject PackageList(Fields f)
        {
            string cid = f["cid"];
            // a package is a good of its own (its bundle holds the set), in a package category (pcid)
            return Paged(db.goods.Where(p => p["pcid"] != null && (cid == "" || S(p["pcid"]) == cid)).Select(p => new JsonObject
            {
                ["id"] = S(p["id"]), ["name"] = S(p["name"]), ["image"] = Store.PicUrl(Store.PicGoods, (int)p["id"], p["img"]),
                ["layer"] = S(p["layer"]), ["seller_id"] = S(p["seller"]), ["size"] = Size(p),
            }), f, true);
        }

        // ---- favourites
        JsonObject Favourites(Fields f)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            return Paged(db.Table("favourites").Where(x => (int)x["user_id"] == (int)user["id"]).Reverse()
                .Select(x => db.goods.FirstOrDefault(g => (int)g["id"] == (int)x["rid"])).Where(g => g != null)
                .Select(g => new JsonObject
                {
                    ["rid"] = S(g["id"]), ["goods_id"] = S(g["id"]), ["name"] = S(g["name"]), ["layer"] = S(g["layer"]),
                    ["img"] = Store.PicUrl(Store.PicGoods, (int)g["id"], g["img"])
                }), f, true);
        }

        JsonObject AddFavourite(Fields f)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            var g = db.goods.FirstOrDefault(x => S(x["id"]) == f["rid"]);
            if (g == null) return Fail("商品不存在");
            var favs = db.Table("favourites");
            if (favs.Any(x => (int)x["user_id"] == (int)user["id"] && (int)x["rid"] == (int)g["id"])) return Fail("已在我的库房中");
            favs.Add(new JsonObject { ["user_id"] = (int)user["id"], ["rid"] = (int)g["id"], ["create_time"] = Now() });
            db.Save();
            return Ok("已加入我的库房");
        }

        // ---- orders
        /// <summary>buy_info "id|n|[{...},...];id|n|[...]" (OrderMgr.Goods) as [{goods_id, goods_nums, goods_detail}].</summary>
        static JsonArray GoodsInfoOf(string buy)
        {
            var rows = new JsonArray();
            foreach (Match m in Regex.Matches(buy ?? "", @"([^|;]+)\|(\d+)\|(\[[^\]]*\])"))
                rows.Add(new JsonObject { ["goods_id"] = m.Groups[1].Value.Trim(), ["goods_nums"] = m.Groups[2].Value, ["goods_detail"] = m.Groups[3].Value });
            return rows;
        }

        JsonObject CreateOrder(Fields f)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            if (f["name"].Trim() == "") return Fail("请填写方案名称");
            if (f["order_detail"] == "") return Fail("户型数据为空");
            var orders = db.Table("orders");
            var order = orders.Select(o => o.AsObject()).FirstOrDefault(o => S(o["id"]) == f["id"] && (int)o["user_id"] == (int)user["id"]);
            if (order == null)
            {
                order = new JsonObject { ["id"] = db.NextId("order", 1001), ["user_id"] = (int)user["id"], ["create_time"] = Now(), ["pay_status"] = "0", ["order_img"] = "" };
                orders.Add(order);
            }
            foreach (var k in new[] { "name", "order_detail", "buy_info", "delivery_id", "accept_time", "payment", "order_message", "tax_title", "num", "origin",
                                      "mobile", "accept_name", "built_area", "house_type", "room_style_id", "room_type_id", "village_id" })
                order[k] = f[k];
            order["goods_info"] = GoodsInfoOf(f["buy_info"]);
            order["update_time"] = Now();
            try { if (f["order_img"] != "") order["order_img"] = db.SaveUpload(Convert.FromBase64String(f["order_img"])); }
            catch (FormatException) { return Fail("户型图格式错误"); }
            db.Save();
            var reply = Ok("保存成功");
            reply["id"] = S(order["id"]);
            return reply;
        }

        JsonObject SaveDesign(Fields f, string table)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            if (f["json"] == "") return Fail("数据为空");
            var rows = db.Table(table);
            var old = rows.FirstOrDefault(r => (int)r["user_id"] == (int)user["id"] && S(r["order_id"]) == f["orderId"]);
            if (old != null) rows.Remove(old);
            rows.Add(new JsonObject { ["user_id"] = (int)user["id"], ["order_id"] = f["orderId"], ["json"] = f["json"], ["time"] = Now() });
            db.Save();
            return Ok("保存成功");
        }

        JsonObject Orders(Fields f)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            return Paged(db.Table("orders").Where(o => (int)o["user_id"] == (int)user["id"]).Reverse().Select(o => new JsonObject
            {
                ["id"] = S(o["id"]), ["name"] = S(o["name"]), ["order_img"] = S(o["order_img"]), ["create_time"] = S(o["create_time"])
            }), f, true);
        }

        JsonObject OrderDetail(Fields f)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            var o = db.Table("orders").FirstOrDefault(x => S(x["id"]) == f["oid"] && (int)x["user_id"] == (int)user["id"]);
            if (o != null)
                return Ok(new JsonObject
                {
                    ["id"] = S(o["id"]), ["user_id"] = S(o["user_id"]), ["name"] = S(o["name"]), ["pay_status"] = S(o["pay_status"]),
                    ["order_detail"] = S(o["order_detail"]), ["goods_info"] = o["goods_info"].DeepClone(), ["create_time"] = S(o["create_time"])
                });
            var h = Samples().FirstOrDefault(x => S(x["id"]) == f["oid"]);
            if (h == null) return Fail("订单不存在");
            return Ok(new JsonObject
            {
                ["id"] = S(h["id"]), ["user_id"] = S(h.Parent.Parent["id"]), ["name"] = S(h["name"]), ["pay_status"] = "0",
                ["order_detail"] = h["order_detail"].ToJsonString(), ["goods_info"] = GoodsInfoOf(S(h["buy_info"])), ["create_time"] = S(h["create_time"])
            });
        }

        JsonObject InsertImage(Fields f)
        {
            string oid = f["order_id"];
            if (!db.Table("orders").Any(o => S(o["id"]) == oid)) return Fail("订单不存在");
            byte[] bytes;
            try { bytes = Convert.FromBase64String(f["image"]); }
            catch (FormatException) { return Fail("图片格式错误"); }
            if (bytes.Length == 0) return Fail("图片为空");
            int id = db.NextId("image", 1);
            db.Table("images").Add(new JsonObject
            {
                ["id"] = id, ["order_id"] = oid, ["name"] = f["name"], ["type"] = f["type"], ["room_type_id"] = f["room_type_id"],
                ["image"] = db.SaveUpload(bytes), ["create_time"] = Now()
            });
            db.Save();
            var reply = Ok("上传成功");
            reply["id"] = id.ToString();
            return reply;
        }

        JsonObject ImageList(Fields f) => Ok(Rows(db.Table("images").Where(i => S(i["order_id"]) == f["order_id"]).Select(i => i.AsObject()), i => new JsonObject
        {
            ["id"] = S(i["id"]), ["name"] = S(i["name"]), ["type"] = S(i["type"]), ["image"] = S(i["image"]), ["create_time"] = S(i["create_time"])
        }));

        // ---- places
        JsonObject Villages(Fields f)
        {
            var rows = db.places["villages"].AsArray().Select(v => v.AsObject());
            string key = f["key"].Trim();
            if (key != "") rows = rows.Where(v => S(v["village"]).Contains(key));
            foreach (var level in new[] { "province", "city", "area" })
                if (f.Int(level, 0) is int id && id != 0) rows = rows.Where(v => (int)v[level] == id);
            return Ok(Rows(rows, Copy));
        }

        JsonObject HouseTypes(Fields f)
        {
            var rows = db.places["houseTypes"].AsArray().Select(h => h.AsObject()).Where(h => S(h["village_id"]) == f["village_id"]);
            if (Regex.Match(f["layout"], @"^\d+") is { Success: true } m && int.Parse(m.Value) > 0) rows = rows.Where(h => (int)h["rooms"] == int.Parse(m.Value));
            if (Regex.Match(f["acreage"], @"^(\d+)-(\d+)$") is { Success: true } a)
                rows = rows.Where(h => (int)h["acreage"] >= int.Parse(a.Groups[1].Value) && (int)h["acreage"] <= int.Parse(a.Groups[2].Value));
            return Ok(Rows(rows, h => new JsonObject
            {
                ["id"] = S(h["id"]), ["village_id"] = S(h["village_id"]), ["layout"] = h["rooms"] + "居", ["acreage"] = S(h["acreage"]),
                ["img"] = Store.PicUrl(Store.PicHouseType, (int)h["id"], h["img"])
            }));
        }

        JsonObject Areas(Fields f)
        {
            // RefreshList reads items 0..Count-2: the list is an object closed by extend_data like the paged lists
            var data = new JsonObject();
            int i = 0;
            foreach (var a in db.places["areas"].AsArray().Where(a => (int)a["parent_id"] == f.Int("pid", 0)))
                data[(i++).ToString()] = Copy(a.AsObject());
            data["extend_data"] = new JsonObject { ["page_total"] = 1, ["total"] = i };
            return Ok(data);
        }

        /// <summary>The IP location look-up (Render.cs IPgpsPos): the seed's city for the caller's address.</summary>
        public string Locate(string ip)
        {
            JsonNode Area(int id) => db.places["areas"].AsArray().First(a => (int)a["area_id"] == id);
            var ips = db.places["ipLocations"].AsArray();
            var city = Area((int)(ips.FirstOrDefault(x => S(x["ip"]) == ip) ?? ips.First(x => S(x["ip"]) == "*"))["area_id"]);
            var province = Area((int)city["parent_id"]);
            return new JsonObject
            {
                ["status"] = 0, ["address"] = $"CN|{province["area_name"]}|{city["area_name"]}",
                ["content"] = new JsonObject
                {
                    ["address"] = S(province["area_name"]) + S(city["area_name"]),
                    ["address_detail"] = new JsonObject { ["province"] = S(province["area_name"]), ["city"] = S(city["area_name"]), ["district"] = "", ["street"] = "", ["street_number"] = "", ["city_code"] = (int)city["area_id"] }
                }
            }.ToJsonString(Out);
        }

        // ---- feedback and purchases
        JsonObject Suggestion(Fields f)
        {
            var user = User(f);
            if (user == null) return Fail("请先登录");
            if (f["title"].Trim() == "" || f["content"].Trim() == "") return Fail("标题和内容不能为空");
            db.Table("feedback").Add(new JsonObject { ["user_id"] = (int)user["id"], ["uid"] = f["uid"], ["title"] = f["title"], ["content"] = f["content"], ["time"] = f["time"] == "" ? Now() : f["time"] });
            db.Save();
            return Ok("提交成功");
        }

        /// <summary>Software purchases are never paid here.</summary>
        JsonObject Unpaid(Fields f) => User(f) == null ? Fail("请先登录") : Fail("未支付");
    }
}
