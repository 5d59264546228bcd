// Stand-in for the Unity engine (UnityEngine): Graphics. Nothing is drawn; Blit and CopyTexture copy the
// pixel buffers (a shader given to Blit is not run: the pixels go across as they are).
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>Copies source onto dest (scaled to dest's size); a null dest is the screen, which keeps nothing.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null)
            {
                dest.CopyPixelsFrom(source);
            }
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);

        public static void CopyTexture(Texture src, Texture dst) => dst?.CopyPixelsFrom(src);

        public static void CopyTexture(Texture src, int srcElement, Texture dst, int dstElement) => dst?.CopyPixelsFrom(src);
    }
}
