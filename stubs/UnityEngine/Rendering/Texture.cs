// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite (real pixel arrays, nothing on a GPU).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        // Rows from the bottom, as Unity orders pixels; null until something is drawn into the texture.
        internal Color[] m_pixels;

        public virtual int width { get { return m_width; } set { m_width = value; m_pixels = null; } }
        public virtual int height { get { return m_height; } set { m_height = value; m_pixels = null; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;

        internal Color[] Pixels => m_pixels ?? (m_pixels = new Color[m_width * m_height]);
        internal Color Sample(int x, int y)
        {
            // Mirror and MirrorOnce clamp here just like Clamp, where Unity mirrors out-of-range
            // coordinates.
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_width) + m_width) % m_width; y = ((y % m_height) + m_height) % m_height; }
            else { x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1); }
            return m_pixels == null ? Color.clear : m_pixels[y * m_width + x];
        }

        // Copies every pixel of the source onto the destination, scaled to fit by nearest pixel.
        internal static void Copy(Texture source, Texture dest)
        {
            if (source == null || source.m_pixels == null || dest == null || dest.m_width == 0 || dest.m_height == 0) return;
            Color[] to = dest.Pixels;
            for (int y = 0; y < dest.m_height; y++)
                for (int x = 0; x < dest.m_width; x++)
                    to[y * dest.m_width + x] = source.m_pixels[(y * source.m_height / dest.m_height) * source.m_width + x * source.m_width / dest.m_width];
        }
    }

    public class Texture2D : Texture
    {
        Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and only one level of pixels exists, unlike Unity, which builds a
        /// mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width; m_height = height; format = textureFormat;
            m_pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y) { return Sample(x, y); }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = Sample(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_width, m_height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Does nothing here because reads and blits use the pixel array directly, while Unity
        /// needs Apply to upload SetPixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        // Reads a block of the active render texture (the screen when none is active) into this texture.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Texture from = RenderTexture.active != null ? (Texture)RenderTexture.active : Graphics.s_screen;
            if (from == null) return;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int fx = sx + i, fy = sy + j;
                    if (fx < 0 || fy < 0 || fx >= from.m_width || fy >= from.m_height) continue;
                    SetPixel(destX + i, destY + j, from.Sample(fx, fy));
                }
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_free = new List<RenderTexture>();
        internal static void ResetStandIn() { s_free.Clear(); active = null; }

        bool m_created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_width = width; m_height = height; this.depth = depth; this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public bool Create() { m_created = true; return true; }
        public bool IsCreated() { return m_created; }
        public void Release() { m_created = false; m_pixels = null; }
        public void DiscardContents() { m_pixels = null; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            RenderTexture rt = s_free.Find(t => IsAlive(t) && t.m_width == width && t.m_height == height && t.depth == depthBuffer && t.format == format);
            if (rt != null) { s_free.Remove(rt); return rt; }
            rt = new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer " + width + "x" + height };
            rt.Create();
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_free.Contains(temp)) s_free.Add(temp);
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>
        /// Always zero here; Unity gives the border the sprite was made with.
        /// </summary>
        public Vector4 border => Vector4.zero;
        // Local box in world units, placed so that the pivot sits at the origin.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public static class Graphics
    {
        // The screen's pixels, made when something is first drawn to it.
        internal static RenderTexture s_screen;
        internal static void ResetStandIn() { s_screen = null; s_blitMaterials.Clear(); }

        static Texture Target(RenderTexture dest)
        {
            if (dest != null) return dest;
            if (s_screen == null || s_screen.width != Screen.width || s_screen.height != Screen.height) s_screen = new RenderTexture(Screen.width, Screen.height, 24) { name = "Screen" };
            return s_screen;
        }

        // The materials blitted with while the cameras rendered the last frame, in order.
        internal static readonly List<Material> s_blitMaterials = new List<Material>();

        // Shaders do not run: the material's pass leaves the pixels as they are.
        public static void Blit(Texture source, RenderTexture dest)
        {
            Texture.Copy(source, Target(dest));
            RenderTexture.active = dest;
        }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { s_blitMaterials.Add(mat); Blit(source, dest); }
        public static void Blit(Texture source, Material mat, int pass = -1) { Blit(source, null, mat, pass); }
    }
}
