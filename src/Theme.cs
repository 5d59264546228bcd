/*
 * Bundles a theme's name, font, colors, text styles, radii and icons as a Unity asset. Clone makes
 * an Instantiate copy that can be edited apart from the asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Theme", menuName = "SELVEVIK/Create Theme")]
public class Theme : ScriptableObject {
    public string ApplicationName;
    public AppFont AppFont;
    public ContentColorsSettings ContentColors;
    public TextStyles TextStyles;
    public ColorPalette ColorPalette;
    public UIRadiuses Radiuses;
    public AppIcons AppIcons;

    public Theme Clone () {
        return Instantiate(this);
    }
}
