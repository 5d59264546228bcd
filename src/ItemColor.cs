/*
 * One state's fill color, content color choice and optional border color.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemColor {
    public Color Color = Color.white;
    public ContentColor contentColor;
    public bool EnableBorder = false;
    public Color BorderColor = Color.white;
}
