/*
 * Rotates a Texture2D by 90 degrees by remapping its pixel array into a new texture with the width
 * and height swapped.
 */
using UnityEngine;

public class ImageRotator : MonoBehaviour
{
    public static Texture2D rotateTexture(Texture2D image, bool ccw)
    {
        // The new texture has no mipmaps, so only mip level 0 of the source is copied.
        Texture2D tmp_txt = new Texture2D(image.height, image.width, image.format, false);
        Color32[] pixels = image.GetPixels32(0);
        pixels = rotateTextureGrid(pixels, image.width, image.height, ccw);
        tmp_txt.SetPixels32(pixels);
        tmp_txt.Apply();
        return tmp_txt;
    }

    public static Color32[] rotateTextureGrid(Color32[] tex, int wid, int hi, bool ccw)
    {
        Color32[] ret = new Color32[wid * hi];

        for (int y = 0; y < hi; ++y)
        {
            for (int x = 0; x < wid; ++x)
            {
                if (ccw)
                {
                    // Source pixels are row-major with width wid, and the output is row-major with
                    // width hi. For example, with wid=3 and hi=2, source (0,0) lands at index 1,
                    // which is output (1,0).
                    ret[hi - 1 - y + x * hi] = tex[x + y * wid];
                }
                else
                {
                    // Clockwise, the same source pixel (0,0) lands at 0+(3-1-0)*2=4, which is
                    // output (0,2).
                    ret[y + (wid - 1 - x) * hi] = tex[x + y * wid];
                }
            }
        }

        return ret;
    }
}
