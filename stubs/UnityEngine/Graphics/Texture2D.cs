// Stand-in for the Unity engine (UnityEngine): Texture2D over a real pixel buffer (see Texture.cs).
// Apply uploads nothing (there is no GPU); the pixels are always readable.
using System;
using System.Runtime.InteropServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private static Texture2D s_White;
        private static Texture2D s_Black;

        static Texture2D()
        {
            Player.Resetting += () => s_White = s_Black = null;
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Resize(width, height);
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public bool isReadable => true;

        private static Texture2D MakeFilled(string textureName, Color32 c)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = textureName };
            t.Fill(c);
            return t;
        }

        #region Pixels

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0)
            {
                return default;
            }
            return Pixels[Wrap(y, height, wrapModeV) * width + Wrap(x, width, wrapModeU)];
        }

        private static int Wrap(int i, int size, TextureWrapMode mode)
        {
            switch (mode)
            {
                case TextureWrapMode.Clamp:
                    return Math.Max(0, Math.Min(size - 1, i));
                case TextureWrapMode.Mirror:
                    int m = ((i % (2 * size)) + 2 * size) % (2 * size);
                    return m < size ? m : 2 * size - 1 - m;
                case TextureWrapMode.MirrorOnce:
                    return Math.Max(0, Math.Min(size - 1, i < 0 ? -i - 1 : i));
                default:
                    return ((i % size) + size) % size;
            }
        }

        public Color[] GetPixels() => GetPixels(0, 0, width, height);

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var p = Pixels;
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    result[j * blockWidth + i] = p[(y + j) * width + x + i];
                }
            }
            return result;
        }

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();

        /// <summary>The texture has only mip level 0, which every level reads.</summary>
        public Color32[] GetPixels32(int miplevel) => GetPixels32();

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                Pixels[y * width + x] = color;
            }
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            var p = Pixels;
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    p[(y + j) * width + x + i] = colors[j * blockWidth + i];
                }
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            var p = Pixels;
            if (colors == null || colors.Length < p.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, p, p.Length);
        }

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                throw new ArgumentException("Texture rectangle is out of bounds");
            }
        }

        /// <summary>Nothing to upload: the buffer is the texture.</summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>GPU block compression: there is no GPU format, so the pixels stay as they are.</summary>
        public void Compress(bool highQuality)
        {
        }

        public bool Reinitialize(int newWidth, int newHeight)
        {
            Resize(newWidth, newHeight);
            return true;
        }

        public bool Reinitialize(int newWidth, int newHeight, TextureFormat newFormat, bool hasMipMap)
        {
            Resize(newWidth, newHeight);
            format = newFormat;
            return true;
        }

        /// <summary>Reads the block from the active RenderTexture (the screen, black, when none) into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var from = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            var to = Pixels;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    int tx = destX + i, ty = destY + j;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height)
                    {
                        continue;
                    }
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (from != null)
                    {
                        int fx = sx + i, fy = sy + j;
                        if (fx < 0 || fy < 0 || fx >= from.width || fy >= from.height)
                        {
                            continue;
                        }
                        c = from.Pixels[fy * from.width + fx];
                    }
                    to[ty * width + tx] = c;
                }
            }
        }

        #endregion

        #region Raw data

        private int BytesPerPixel
        {
            get
            {
                switch (format)
                {
                    case TextureFormat.Alpha8:
                    case TextureFormat.R8:
                        return 1;
                    case TextureFormat.RGB24:
                        return 3;
                    default:
                        return 4;
                }
            }
        }

        /// <summary>The pixels as bytes in this texture's format, rows bottom-up.</summary>
        public byte[] GetRawTextureData()
        {
            var p = Pixels;
            int bpp = BytesPerPixel;
            var data = new byte[p.Length * bpp];
            for (int i = 0; i < p.Length; i++)
            {
                var c = p[i];
                int o = i * bpp;
                switch (format)
                {
                    case TextureFormat.Alpha8: data[o] = c.a; break;
                    case TextureFormat.R8: data[o] = c.r; break;
                    case TextureFormat.RGB24: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; break;
                    case TextureFormat.ARGB32: data[o] = c.a; data[o + 1] = c.r; data[o + 2] = c.g; data[o + 3] = c.b; break;
                    case TextureFormat.BGRA32: data[o] = c.b; data[o + 1] = c.g; data[o + 2] = c.r; data[o + 3] = c.a; break;
                    default: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a; break;
                }
            }
            return data;
        }

        /// <summary>Fills the pixels from bytes in this texture's format; too little data is an error, as in the engine.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            var p = Pixels;
            int bpp = BytesPerPixel;
            if (data == null || data.Length < p.Length * bpp)
            {
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            }
            for (int i = 0; i < p.Length; i++)
            {
                int o = i * bpp;
                switch (format)
                {
                    case TextureFormat.Alpha8: p[i] = new Color32(255, 255, 255, data[o]); break;
                    case TextureFormat.R8: p[i] = new Color32(data[o], 0, 0, 255); break;
                    case TextureFormat.RGB24: p[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.ARGB32: p[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    case TextureFormat.BGRA32: p[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    default: p[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
        }

        public void LoadRawTextureData(IntPtr data, int size)
        {
            var bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, size);
            LoadRawTextureData(bytes);
        }

        #endregion

        /// <summary>Sets the size and format from a decoded image (ImageConversion.LoadImage).</summary>
        internal void SetDecoded(int newWidth, int newHeight, bool hasAlpha, Color32[] decoded)
        {
            Resize(newWidth, newHeight);
            format = hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            Array.Copy(decoded, Pixels, decoded.Length);
        }
    }
}
