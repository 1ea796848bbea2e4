// Stands in for the download host: pictures (blank PNGs of the size named in their address), uploaded
// pictures, and model bundles in the stand-in engine's AssetBundle format (UTF-8 asset names, one a line,
// the first the main asset, followed by the good's "size" [width, depth, height] in mm as "WxDxH"),
// AES-128/CBC/PKCS7-encrypted with data/bundle-key.txt as key and IV.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DesignHubServer
{
    public static class Files
    {
        public static (int, string, byte[]) Get(Store db, string path)
        {
            var m = Regex.Match(path, @"^/files/img/(\d+)x(\d+)/(\d+)\.png$");
            if (m.Success)
                return (200, "image/png", Png(Math.Clamp(int.Parse(m.Groups[1].Value), 1, 4096), Math.Clamp(int.Parse(m.Groups[2].Value), 1, 4096), long.Parse(m.Groups[3].Value)));
            m = Regex.Match(path, @"^/files/upload/(\d+)\.jpg$");
            if (m.Success && long.Parse(m.Groups[1].Value) is var n && n > Store.PicUpload * 10_000_000L)
            {
                string file = db.UploadPath((int)(n - Store.PicUpload * 10_000_000L));
                if (File.Exists(file)) return (200, "image/jpeg", File.ReadAllBytes(file));
            }
            m = Regex.Match(path, @"^/files/bundle/(\d+)\.bundle$");
            if (m.Success && db.goods.FirstOrDefault(g => (int)g["id"] == int.Parse(m.Groups[1].Value)) is { } goods)
            {
                var names = (goods["asset"]?.AsArray().Select(a => (string)a) ?? new[] { "Goods_" + goods["id"] }).ToArray();
                if (goods["size"] != null) names[0] += " " + string.Join("x", goods["size"].AsArray().Select(x => (int)x));
                return (200, "application/octet-stream", Encrypt(Encoding.UTF8.GetBytes(string.Join("\n", names) + "\n"), db.bundleKey));
            }
            return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        public static byte[] Encrypt(byte[] plain, string key)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(key);
            return aes.EncryptCbc(plain, aes.Key, PaddingMode.PKCS7);
        }

        /// <summary>A blank w x h RGB picture in one flat colour chosen by the picture number.</summary>
        public static byte[] Png(int w, int h, long n)
        {
            uint hash = (uint)(n * 2654435761L);
            byte r = (byte)(160 + (hash & 63)), g = (byte)(160 + ((hash >> 8) & 63)), b = (byte)(160 + ((hash >> 16) & 63));
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int x = 0; x < w; x++) { row[1 + x * 3] = r; row[2 + x * 3] = g; row[3 + x * 3] = b; }
                for (int y = 0; y < h; y++) z.Write(row);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 2; // 8-bit RGB
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in head.Skip(4).Concat(data))
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BE(tail, 0, ~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
    }
}
