/*
 * Maps each ContentColor value to a color that a theme can set. Each color starts at a Unity
 * built-in color until a saved asset overrides it.
 */
using System;
using UnityEngine;

[Serializable]
public class ContentColorsSettings {
    public Color BrightColor = Color.white;
    public Color DarkColor = Color.black;
    public Color DisabledColor = Color.gray;
    public Color LinkColor = Color.blue;
    public Color LeaveDeleteNew = Color.white;
    public Color DangerColor = Color.red;
    public Color RedColor = Color.red;
    public Color SecondaryColor = Color.gray;
    public Color HighColor = Color.black;
    public Color LowColor = Color.white;
    public Color OnBackgroundColor = Color.black;

    /// <summary>
    /// Selects the color with a switch, so a ContentColor member added without a case here falls
    /// through to white.
    /// </summary>
    public Color Get(ContentColor color) {
        switch (color) {
            case ContentColor.Bright: return BrightColor;
            case ContentColor.Dark: return DarkColor;
            case ContentColor.Disabled: return DisabledColor;
            case ContentColor.Link: return LinkColor;
            case ContentColor.LeaveDeleteNew: return LeaveDeleteNew;
            case ContentColor.Danger: return DangerColor;
            case ContentColor.Red: return RedColor;
            case ContentColor.Secondary: return SecondaryColor;
            case ContentColor.High: return HighColor;
            case ContentColor.Low: return LowColor;
            case ContentColor.OnBackground: return OnBackgroundColor;
            // OriginalColor and any unlisted value both give a fixed white, not a stored field, so
            // editing the fields above never changes them.
            case ContentColor.OriginalColor: return Color.white;
            default: return Color.white;
        }
    }
}
