// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite and TextAsset: textures keep their size and
// pixels (Color32, row 0 at the bottom as in Unity); render textures and ReadPixels have no picture (blank).
using System;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat = 0 }
    public enum FilterMode { Bilinear = 1 }
    public enum RenderTextureFormat { Default = 7 }

    public class Texture : Object
    {
        public int width { get; protected internal set; }
        public int height { get; protected internal set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => Reinitialize(width, height, textureFormat, mipChain);

        // Formats without alpha read back opaque.
        Color32 Fit(Color32 c) => format == TextureFormat.RGB24 ? new Color32(c.r, c.g, c.b, 255) : c;

        internal void SetAll(int w, int h, TextureFormat f, Color32[] px)
        {
            width = w; height = h; format = f; pixels = px ?? new Color32[w * h];
            if (px == null && f == TextureFormat.RGB24) Array.Fill(pixels, new Color32(0, 0, 0, 255));
        }

        /// <summary>
        /// The mip flag is ignored and only one level of pixels is kept. In Unity it decides
        /// whether mip levels are made.
        /// </summary>
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap) { SetAll(width, height, format, null); return true; }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = Fit(color); }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height) throw new ArgumentException("Texture rectangle is out of bounds");
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return r;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels32(Color32[] colors) => SetPixels32(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) => SetPixels32(x, y, blockWidth, blockHeight, Array.ConvertAll(colors, c => (Color32)c));

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture rectangle is out of bounds or too few colors");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = Fit(colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Empty, unlike Unity, where Apply uploads changed pixels to the GPU. This stub has no GPU
        /// copy, and reads come from the same array.
        /// </summary>
        public void Apply() { }

        // Nothing is rendered, so the read rectangle (from RenderTexture.active or the screen) is black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // recalculateMipMaps is ignored, since the stub keeps no mip levels.
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, Color.black);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; } // in pixels from the rect's bottom-left, as in Unity
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) => data = Encoding.UTF8.GetBytes(text ?? string.Empty);
        internal TextAsset(byte[] bytes) => data = bytes;
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public override string ToString() => text;
    }
}
