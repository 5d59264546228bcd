/*
 * Stores corner radii per kind of UI element, plus a Width value, and reads or writes one of them
 * by Type. Get and Set switch on the same members. None reads as 0 and ignores writes, and so do
 * values with no case. Width has no Type member, so only direct field access reaches it.
 */
using System;

[Serializable]
public class UIRadiuses {
    public float Width = 2;
    public float Buttons;
    public float Thumbnails;
    public float InputFields;
    public float PopupWindows;
    public float Menus;
    public float CheckBox;
    public float Big;
    public float Medium;

    public enum Type {
        None,
        Buttons,
        Thumbnails,
        InputFields,
        PopupWindows,
        Menus,
        CheckBox,
        /// <summary>
        /// Radii by size, as the panels that ask for them name them.
        /// </summary>
        Big,
        Medium
    }

    public float Get(Type type) {
        switch (type) {
            // None is a constant 0, not a stored field.
            case Type.None: return 0;
            case Type.Buttons: return Buttons;
            case Type.Thumbnails: return Thumbnails;
            case Type.InputFields: return InputFields;
            case Type.PopupWindows: return PopupWindows;
            case Type.Menus: return Menus;
            case Type.CheckBox: return CheckBox;
            case Type.Big: return Big;
            case Type.Medium: return Medium;

            default: return 0;
        };
    }

    public void Set(Type type, float value) {
        switch (type) {
            // Writes to None, or to numbers with no member, are dropped without notice, so
            // Get(None) stays 0 whatever was passed to Set.
            case Type.None: return;
            case Type.Buttons: Buttons = value; break;
            case Type.Thumbnails: Thumbnails = value; break;
            case Type.InputFields: InputFields = value; break;
            case Type.PopupWindows: PopupWindows = value; break;
            case Type.Menus: Menus = value; break;
            case Type.CheckBox: CheckBox = value; break;
            case Type.Big: Big = value; break;
            case Type.Medium: Medium = value; break;

            default: return;
        };
    }
}
