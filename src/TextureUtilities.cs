/*
 * Builds a Texture2D from a RenderTexture by reading its pixels as RGB24, or from encoded image
 * bytes, which LoadImage sizes past the 1×1 start.
 */
using UnityEngine;

public class TextureUtilities : MonoBehaviour
{
	public static Texture2D toTexture2D(RenderTexture rTex)
	{
		Texture2D dest = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
		RenderTexture.active = rTex;
		dest.ReadPixels(new Rect(0f, 0f, rTex.width, rTex.height), 0, 0);

		dest.Apply();
		return dest;
	}

	public static Texture2D toTexture2D(byte[] newTex)
	{
		Texture2D dest = new Texture2D(1, 1);
		dest.LoadImage(newTex);
		return dest;
	}
}
