// Stand-in for the Unity engine (UnityEngine): RenderTexture, a texture that cameras "render" into and
// that ReadPixels reads from. Nothing is drawn: it holds a pixel buffer that Camera.Render clears to
// the camera's background colour and Graphics.Blit copies into.
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11,
        R8 = 16,
        BGRA32 = 20,
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_TemporaryPool = new List<RenderTexture>();
        private bool m_Created;

        static RenderTexture()
        {
            Player.Resetting += () =>
            {
                active = null;
                s_TemporaryPool.Clear();
            };
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            Resize(width, height);
            this.depth = depth;
            this.format = format;
        }

        /// <summary>The render texture that ReadPixels reads from; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public TextureDimension dimension { get; set; } = TextureDimension.Tex2D;

        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public bool IsCreated() => m_Created;

        public void Release()
        {
            m_Created = false;
        }

        /// <summary>Tells the engine the contents are no longer needed; the pixels kept here stay as they are.</summary>
        public void DiscardContents()
        {
        }

        /// <summary>Hands out a free pooled texture of that size and format, or a new one.</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            for (int i = 0; i < s_TemporaryPool.Count; i++)
            {
                var rt = s_TemporaryPool[i];
                if (rt != null && rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format)
                {
                    s_TemporaryPool.RemoveAt(i);
                    return rt;
                }
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_TemporaryPool.Contains(temp))
            {
                s_TemporaryPool.Add(temp);
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension
    {
        Unknown = -1,
        None = 0,
        Any = 1,
        Tex2D = 2,
        Tex3D = 3,
        Cube = 4,
        Tex2DArray = 5,
        CubeArray = 6,
    }
}
