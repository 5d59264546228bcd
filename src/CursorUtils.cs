/*
 * Static helpers that switch the mouse cursor between the system default and two themed icon
 * cursors fetched from UIThemeManager.
 */
using UnityEngine;

public static class CursorUtils
{
    /// <summary>
    /// Hotspot of the hand cursor, measured from the texture's top-left corner.
    /// </summary>
    static readonly Vector2 selectionCursorOffset = new Vector2(6, 0);

    public static void SetCursorToNormal()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public static void SetCursorToSelection()
    {
        Cursor.SetCursor(UIThemeManager.GetIcon(AppIcons.Type.HandCursor).texture, selectionCursorOffset, CursorMode.Auto);
    }

    public static void SetCursorToInput()
    {
        Cursor.SetCursor(UIThemeManager.GetIcon(AppIcons.Type.InputFieldCursor).texture, Vector2.zero, CursorMode.Auto);
    }
}
