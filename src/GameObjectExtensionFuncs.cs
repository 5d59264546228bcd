using UnityEngine;

/// <summary>
/// Component look-ups on game objects, as extension methods.
/// </summary>
public static class GameObjectExtensionFuncs
{
    /// <summary>
    /// The object's RectTransform; null when it has a plain Transform.
    /// </summary>
    public static RectTransform GetRectTransform(this GameObject gameObject) => gameObject.transform as RectTransform;
}
