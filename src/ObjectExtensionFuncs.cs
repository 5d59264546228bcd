using UnityEngine;

/// <summary>
/// Hierarchy and texture helpers, as extension methods.
/// </summary>
public static class ObjectExtensionFuncs
{
    /// <summary>
    /// True for a prefab asset: an object that stands in no scene.
    /// </summary>
    public static bool IsPrefab(this GameObject gameObject) => !gameObject.scene.IsValid();

    /// <summary>
    /// The nearest parent above the transform (the transform itself left out) that carries a T;
    /// null when none does.
    /// </summary>
    public static Transform FindParentWithComponent<T>(this Transform transform) where T : Component
    {
        for (var parent = transform.parent; parent != null; parent = parent.parent)
        {
            if (parent.GetComponent<T>() != null)
            {
                return parent;
            }
        }
        return null;
    }

    /// <summary>
    /// A new texture of the given size holding the texture scaled to it (the aspect ratio is not
    /// kept). The source is left as it is.
    /// </summary>
    public static Texture2D ResizeTexture(this Texture2D texture2D, int newWidth, int newHeight)
    {
        RenderTexture rt = new RenderTexture(newWidth, newHeight, 24);
        RenderTexture.active = rt;
        Graphics.Blit(texture2D, rt);
        Texture2D result = new Texture2D(newWidth, newHeight);
        result.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        result.Apply();
        rt.Release();
        return result;
    }
}
