/*
 * Groups one role's colors by interaction state, from normal through disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorPaletteItem {
    public ItemColor Normal;
    public ItemColor Hovered;
    public ItemColor Pressed;
    public ItemColor Selected;
    public ItemColor Disabled;
}
