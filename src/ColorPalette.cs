/*
 * Holds one ColorPaletteItem per named UI color role and looks one up by a Type value. The public
 * fields are the per-theme data saved with the asset. Type gives each role a number, and Get
 * switches on that number to return the matching field. Aliases in Type reuse an existing role's
 * number, so they resolve to that role's field. Transparent and Null resolve to a fully
 * transparent set that is built once in static fields rather than stored with the palette.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorPalette {
    /// <summary>
    /// Each field holds one role's colors for every interaction state. Get returns it for the Type
    /// member of the same name, so a new role needs a field, a Type member and a case in Get. Unity
    /// stores these fields by name, so renaming one drops the value saved in existing assets.
    /// </summary>
    public ColorPaletteItem Main;
    public ColorPaletteItem ClassicButton;
    public ColorPaletteItem NavigationBar;
    public ColorPaletteItem Panels;
    public ColorPaletteItem Background;
    [InspectorName("Windows & Menus")]
    public ColorPaletteItem WindowsAndMenus;
    [InspectorName("Leave\\Delete\\New")]
    public ColorPaletteItem LeaveDeleteNew;
    [InspectorName("Online\\Success")]
    public ColorPaletteItem OnlineSuccess;
    [InspectorName("Disabled\\Unselected")]
    public ColorPaletteItem DisabledUnselected;
    public ColorPaletteItem CheckBox;
    public ColorPaletteItem Link;
    public ColorPaletteItem InputField;
    public ColorPaletteItem HighlightPart;
    public ColorPaletteItem WhiteAttention;
    public ColorPaletteItem RedAttention;
    public ColorPaletteItem BlueSchema;
    public ColorPaletteItem HighlightItemsBackground;
    public ColorPaletteItem Breadcrumbs;
    public ColorPaletteItem OfflineUser;
    public ColorPaletteItem L1;
    public ColorPaletteItem Valid;
    public ColorPaletteItem Invalid;
    public ColorPaletteItem White;
    public ColorPaletteItem WhiteTone90;
    public ColorPaletteItem Secondary;
    public ColorPaletteItem Active;
    public ColorPaletteItem UserIconBackgroundNormal;
    public ColorPaletteItem MaterialBlue280;
    public ColorPaletteItem SECONDARY_BORDER;
    public ColorPaletteItem BrandBlue;
    public ColorPaletteItem MediumGray;
    public ColorPaletteItem DARK_GREY;
    public ColorPaletteItem Cold;
    public ColorPaletteItem BackgroundLight2;
    public ColorPaletteItem Element;
    public ColorPaletteItem Normal;
    public ColorPaletteItem SelectionHighlightingClipper;

    /// <summary>
    /// A zero alpha makes the color invisible whatever its RGB values are.
    /// </summary>
    static readonly Color transparentColor = new Color(0, 0, 0, 0);
    /// <summary>
    /// A single state used for all five states below: it draws no border and maps its content to
    /// the Disabled content color.
    /// </summary>
    static readonly ItemColor transparentItemColor = new ItemColor() { Color = transparentColor, BorderColor = transparentColor, contentColor = ContentColor.Disabled, EnableBorder = false };
    /// <summary>
    /// Being static, this is not saved with the asset. Get returns this same instance for
    /// Transparent and Null, so a caller that changes its members changes them for every later
    /// caller.
    /// </summary>
    static readonly ColorPaletteItem Transparent = new ColorPaletteItem() { Normal = transparentItemColor, Hovered = transparentItemColor, Selected = transparentItemColor, Pressed = transparentItemColor, Disabled = transparentItemColor };

    /// <summary>
    /// Members are numbered from Main = 0 upward in declaration order, so Breadcrumbs is 17. Unity
    /// saves an enum field by this number, so inserting a role in the middle renumbers every role
    /// after it in saved assets.
    /// </summary>
    public enum Type {
        Main,
        ClassicButton,
        NavigationBar,
        Panels,
        Background,
        WindowsAndMenus,
        LeaveDeleteNew,
        OnlineSuccess,
        DisabledUnselected,
        CheckBox,
        Link,
        InputField,
        HighlightPart,
        WhiteAttention,
        RedAttention,
        BlueSchema,
        HighlightItemsBackground,
        /// <summary>
        /// The roles the breadcrumbs, user, notification, room, measure and hotspot views name,
        /// appended after the serialized roles above.
        /// </summary>
        Breadcrumbs,
        OfflineUser,
        L1,
        Valid,
        Invalid,
        White,
        WhiteTone90,
        Secondary,
        Active,
        UserIconBackgroundNormal,
        MaterialBlue280,
        SECONDARY_BORDER,
        BrandBlue,
        MediumGray,
        DARK_GREY,
        Cold,
        BackgroundLight2,
        /// <summary>
        /// The roles the room settings panel (its thumbnail, its date pickers) and the parts list's
        /// highlight name, appended after the ones above.
        /// </summary>
        Element,
        Normal,
        SelectionHighlightingClipper,
        /// <summary>
        /// The input-field roles under the names FrontlineDropdown gives them when enabled and
        /// disabled.
        /// </summary>
        InputFieldEnableBackground = InputField,
        /// <summary>
        /// Each alias takes the number of the role it names: InputFieldDisableBackground is 8, like
        /// DisabledUnselected, so Get returns that role's field. An alias cannot have a case of its
        /// own, because a second case label with the same value would not compile.
        /// </summary>
        InputFieldDisableBackground = DisabledUnselected,
        /// <summary>The background role under the name VersoinUi gives it.</summary>
        BackgroundContent = Background,
        /// <summary>
        /// The value -1 keeps it clear of the roles, which count up from 0. Null below takes the
        /// same -1.
        /// </summary>
        Transparent = -1,
        /// <summary>
        /// No background of its own: the same set as Transparent.
        /// </summary>
        Null = Transparent,
    }

    /// <summary>
    /// A value reaches its case by number alone, so the alias BackgroundContent (4) returns
    /// Background and Null (-1) returns the shared transparent set.
    /// </summary>
    public ColorPaletteItem Get(ColorPalette.Type color) {
        switch (color) {
            case ColorPalette.Type.Main: return Main;
            case ColorPalette.Type.ClassicButton: return ClassicButton;
            case ColorPalette.Type.NavigationBar: return NavigationBar;
            case ColorPalette.Type.Panels: return Panels;
            case ColorPalette.Type.Background: return Background;
            case ColorPalette.Type.WindowsAndMenus: return WindowsAndMenus;
            case ColorPalette.Type.LeaveDeleteNew: return LeaveDeleteNew;
            case ColorPalette.Type.OnlineSuccess: return OnlineSuccess;
            case ColorPalette.Type.DisabledUnselected: return DisabledUnselected;
            // Null also arrives here. It returns the static instance, not a saved field.
            case ColorPalette.Type.Transparent: return Transparent;
            case ColorPalette.Type.CheckBox: return CheckBox;
            case ColorPalette.Type.Link: return Link;
            case ColorPalette.Type.InputField: return InputField;
            case ColorPalette.Type.HighlightPart: return HighlightPart;
            case ColorPalette.Type.WhiteAttention: return WhiteAttention;
            case ColorPalette.Type.RedAttention: return RedAttention;
            case ColorPalette.Type.BlueSchema: return BlueSchema;
            case ColorPalette.Type.HighlightItemsBackground: return HighlightItemsBackground;
            case ColorPalette.Type.Breadcrumbs: return Breadcrumbs;
            case ColorPalette.Type.OfflineUser: return OfflineUser;
            case ColorPalette.Type.L1: return L1;
            case ColorPalette.Type.Valid: return Valid;
            case ColorPalette.Type.Invalid: return Invalid;
            case ColorPalette.Type.White: return White;
            case ColorPalette.Type.WhiteTone90: return WhiteTone90;
            case ColorPalette.Type.Secondary: return Secondary;
            case ColorPalette.Type.Active: return Active;
            case ColorPalette.Type.UserIconBackgroundNormal: return UserIconBackgroundNormal;
            case ColorPalette.Type.MaterialBlue280: return MaterialBlue280;
            case ColorPalette.Type.SECONDARY_BORDER: return SECONDARY_BORDER;
            case ColorPalette.Type.BrandBlue: return BrandBlue;
            case ColorPalette.Type.MediumGray: return MediumGray;
            case ColorPalette.Type.DARK_GREY: return DARK_GREY;
            case ColorPalette.Type.Cold: return Cold;
            case ColorPalette.Type.BackgroundLight2: return BackgroundLight2;
            case ColorPalette.Type.Element: return Element;
            case ColorPalette.Type.Normal: return Normal;
            case ColorPalette.Type.SelectionHighlightingClipper: return SelectionHighlightingClipper;

            // Reached only by numbers that no case lists, such as a cast of 99, or a Type member
            // added without a case. Callers then get null and must check for it before reading any
            // state.
            default: return null;
        }
    }
}
