// Stand-in for Unity's Texture, Texture2D and Sprite: no GPU; Texture2D keeps size, pixels and encoded bytes.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        byte[] encoded;   // bytes given to LoadImage, returned by Encode* while pixels are unchanged
        bool encodedIsJpg;

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Fixed at 1 here even when the texture was made with mipmaps; Unity counts the levels of
        /// a mipmapped texture.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width; h = height; this.format = format;
            pixels = new Color32[Math.Max(0, w * h)];
        }

        Color32[] Pixels { get { if (pixels == null || pixels.Length != w * h) pixels = new Color32[Math.Max(0, w * h)]; return pixels; } }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            // Out-of-range coordinates are always clamped here; Unity clamps or repeats them
            // depending on wrapMode.
            x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1);
            return Pixels[y * w + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            Pixels[y * w + x] = color; encoded = null;
        }
        public Color[] GetPixels() { return Array.ConvertAll(Pixels, c => (Color)c); }
        public void SetPixels(Color[] colors) { pixels = Array.ConvertAll(colors, c => (Color32)c); encoded = null; }
        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); encoded = null; }
        /// <summary>
        /// Empty here: Unity uploads the pixels to the GPU, while this stub only keeps them in
        /// memory.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Empty here: Unity compresses the texture and changes its format, while this stub leaves
        /// the format as it was.
        /// </summary>
        public void Compress(bool highQuality) { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { w = width; h = height; pixels = null; encoded = null; return true; }
        // No screen is rendered: reading pixels gives black opaque pixels in the rectangle.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        // Keeps the bytes; the size is read from a PNG or JPEG header (pixels are not decoded).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            int iw, ih;
            // For bytes that are neither PNG nor JPEG, the texture becomes 8x8 with transparent
            // black pixels here, where Unity shows a red question-mark image.
            if (PngSize(data, out iw, out ih)) encodedIsJpg = false;
            else if (JpegSize(data, out iw, out ih)) encodedIsJpg = true;
            else { w = h = 8; pixels = null; encoded = null; return false; }
            w = iw; h = ih; pixels = null;
            encoded = (byte[])data.Clone();
            return true;
        }

        public byte[] EncodeToPNG()
        {
            if (encoded != null && !encodedIsJpg) return (byte[])encoded.Clone();
            return WritePng();
        }
        // No JPEG encoder here: the loaded JPEG bytes when unchanged, else PNG bytes.
        public byte[] EncodeToJPG(int quality = 75)
        {
            if (encoded != null) return (byte[])encoded.Clone();
            return WritePng();
        }

        static bool PngSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
            width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        static bool JpegSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                int len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (d[i + 5] << 8) | d[i + 6];
                    width = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        byte[] WritePng()
        {
            var px = Pixels;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)   // Unity rows go bottom-up, PNG rows top-down
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; Put(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; Put(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        /// <summary>
        /// The pivot argument is dropped here; Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }
}
