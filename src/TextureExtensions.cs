/*
 * Scales a texture down on the GPU so that neither side exceeds a maximum, keeping the aspect
 * ratio.
 */
using UnityEngine;
public static class TextureExtensions
{
    public static Texture2D LimitTextureSize(this Texture2D source, int maxSize)
    {
        int width = source.width;
        int height = source.height;

        // The 1f cap stops upscaling: 4000x2000 with maxSize 1024 gives min(0.256, 0.512, 1) =
        // 0.256, so the result is 1024x512.
        float scale = Mathf.Min((float)maxSize / width, (float)maxSize / height, 1f);
        // The same instance is returned here, not a copy, so callers must not destroy the result
        // as if it were separate from source.
        if (scale >= 1f) return source; // No need to resize if image is under max size

        int newWidth = Mathf.RoundToInt(width * scale);
        int newHeight = Mathf.RoundToInt(height * scale);

        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
        Graphics.Blit(source, rt);

        // ReadPixels reads from the active render texture, so rt is made active for the read and
        // the previous one is restored afterward.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = rt;

        Texture2D resizedTexture = new Texture2D(newWidth, newHeight, TextureFormat.RGBA32, false);
        resizedTexture.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        resizedTexture.Apply();

        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(rt);

        return resizedTexture;
    }
}
