// Stand-in for Amazing Assets Texture Adjustments (AmazingAssets.TextureAdjustments): the resize that
// renders a texture into a render texture no larger than maxResolution (by its largest side, or its
// width or height), and the flip's settings. Not the real library.
using UnityEngine;

namespace AmazingAssets.TextureAdjustments
{
    public class TextureAdjustments_Resize
    {
        public class Enum
        {
            public enum ResizeBy
            {
                LargestSide,
                Width,
                Height,
            }
        }

        public int maxResolution = 512;
        public Enum.ResizeBy resizeBy = Enum.ResizeBy.LargestSide;

        public TextureAdjustments_Resize(bool isGPU)
        {
        }

        /// <summary>Renders source into destination, made (again) at the resized size when it is missing or of another size.</summary>
        public void Render(Texture source, ref RenderTexture destination)
        {
            int width = source.width;
            int height = source.height;
            float scale;
            switch (resizeBy)
            {
                case Enum.ResizeBy.Width:
                    scale = (float)maxResolution / width;
                    break;
                case Enum.ResizeBy.Height:
                    scale = (float)maxResolution / height;
                    break;
                default:
                    scale = (float)maxResolution / Mathf.Max(width, height);
                    break;
            }
            scale = Mathf.Min(1f, scale);
            int newWidth = Mathf.Max(1, Mathf.RoundToInt(width * scale));
            int newHeight = Mathf.Max(1, Mathf.RoundToInt(height * scale));
            if (destination == null || destination.width != newWidth || destination.height != newHeight)
            {
                destination?.Release();
                destination = new RenderTexture(newWidth, newHeight, 0);
            }
            Graphics.Blit(source, destination);
        }
    }

    public class TextureAdjustments_Flip
    {
        public bool vertical;

        public TextureAdjustments_Flip(bool isGPU)
        {
        }
    }
}
