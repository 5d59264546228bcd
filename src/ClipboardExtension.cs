/*
 * Extension helpers for GameObjects and strings. One puts a string on the system clipboard through
 * GUIUtility. Two return a component of a given type, adding it when the object has none.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ClipboardExtension
{
    public static void CopyToClipboard(this string str)
    {
        GUIUtility.systemCopyBuffer = str;
    }

    public static T GetOrAddComponent<T>(this GameObject child) where T : Component
    {
        T result = child.GetComponent<T>();
        if (result == null)
        {
            result = child.AddComponent<T>();
        }

        return result;
    }

    public static Component GetOrAddComponent(this GameObject child, System.Type type)
    {
        // Component compares with UnityEngine.Object's overloaded null check, so a destroyed
        // component counts as missing and a new one is added.
        Component result = child.GetComponent(type);
        if (result == null)
        {
            result = child.AddComponent(type);
        }

        return result;
    }
}
