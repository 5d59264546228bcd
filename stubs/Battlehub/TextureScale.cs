// Stand-in for Battlehub's utilities (SELVEVIK_Battlehub.Utils.TextureScale): resizes a texture in
// place, each new pixel sampled bilinearly from the old ones. Not the real library.
using UnityEngine;

namespace SELVEVIK_Battlehub.Utils
{
    public static class TextureScale
    {
        public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] source = texture.GetPixels();
            Color[] target = new Color[newWidth * newHeight];
            float ratioX = newWidth > 1 ? (width - 1f) / (newWidth - 1f) : 0f;
            float ratioY = newHeight > 1 ? (height - 1f) / (newHeight - 1f) : 0f;
            for (int y = 0; y < newHeight; y++)
            {
                float sourceY = y * ratioY;
                int y0 = Mathf.Min((int)sourceY, height - 1);
                int y1 = Mathf.Min(y0 + 1, height - 1);
                for (int x = 0; x < newWidth; x++)
                {
                    float sourceX = x * ratioX;
                    int x0 = Mathf.Min((int)sourceX, width - 1);
                    int x1 = Mathf.Min(x0 + 1, width - 1);
                    Color bottom = Color.LerpUnclamped(source[y0 * width + x0], source[y0 * width + x1], sourceX - x0);
                    Color top = Color.LerpUnclamped(source[y1 * width + x0], source[y1 * width + x1], sourceX - x0);
                    target[y * newWidth + x] = Color.LerpUnclamped(bottom, top, sourceY - y0);
                }
            }
            texture.Reinitialize(newWidth, newHeight);
            texture.SetPixels(target);
            texture.Apply();
        }
    }
}
