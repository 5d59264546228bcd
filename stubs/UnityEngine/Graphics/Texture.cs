// Stand-in for the Unity engine (UnityEngine): textures. Nothing is drawn. A texture holds its size and
// settings and a real RGBA pixel buffer (rows bottom-up, as the engine counts them) that the pixel
// calls, ReadPixels, Graphics.Blit and the PNG read/write work on.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14,
        R8 = 63,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }

    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;
        internal Color32[] m_Pixels;

        public virtual int width { get => m_Width; set => Resize(value, m_Height); }
        public virtual int height { get => m_Height; set => Resize(m_Width, value); }
        public TextureWrapMode wrapModeU { get; set; }
        public TextureWrapMode wrapModeV { get; set; }
        public TextureWrapMode wrapMode
        {
            get => wrapModeU;
            set { wrapModeU = value; wrapModeV = value; }
        }

        /// <summary>Sets the size and makes a new buffer (cleared) when the size changes.</summary>
        internal void Resize(int newWidth, int newHeight)
        {
            if (newWidth < 0 || newHeight < 0)
            {
                throw new ArgumentException("Texture size must not be negative");
            }
            if (m_Pixels != null && newWidth == m_Width && newHeight == m_Height)
            {
                return;
            }
            m_Width = newWidth;
            m_Height = newHeight;
            m_Pixels = new Color32[newWidth * newHeight];
        }

        internal Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color32[m_Width * m_Height];
                }
                return m_Pixels;
            }
        }

        /// <summary>Copies src onto this texture, scaled to this size (nearest pixel); a plain copy when sizes agree.</summary>
        internal void CopyPixelsFrom(Texture src)
        {
            if (src == null)
            {
                return;
            }
            var from = src.Pixels;
            var to = Pixels;
            if (src.m_Width == m_Width && src.m_Height == m_Height)
            {
                Array.Copy(from, to, to.Length);
                return;
            }
            if (src.m_Width == 0 || src.m_Height == 0)
            {
                return;
            }
            for (int y = 0; y < m_Height; y++)
            {
                int sy = y * src.m_Height / m_Height;
                for (int x = 0; x < m_Width; x++)
                {
                    to[y * m_Width + x] = from[sy * src.m_Width + x * src.m_Width / m_Width];
                }
            }
        }

        internal void Fill(Color32 c)
        {
            var p = Pixels;
            for (int i = 0; i < p.Length; i++)
            {
                p[i] = c;
            }
        }
    }
}
