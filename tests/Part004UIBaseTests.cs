using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using HeathenEngineering.UIX;
using Microsoft.MixedReality.Toolkit.Input;
using SELVEVIK.ContextMenu;
using SELVEVIK.QualitySettings;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static TestHost;

/// <summary>
/// Part 004, the UI kit: themed widgets, the context menu, tooltips, controllers and viewers, screen
/// orientation, text links, frame calls, the code-gen prefab list and the on-screen keyboard, each
/// run through the part's own classes on the engine stand-in with the test building the scene.
/// </summary>
public class Part004UIBaseTests
{
    #region What the scene holds

    private static readonly Color LightMain = new Color(0.1f, 0.2f, 0.9f, 1f);
    private static readonly Color LightMainHovered = new Color(0.2f, 0.3f, 1f, 1f);
    private static readonly Color DarkMain = new Color(0.05f, 0.05f, 0.3f, 1f);

    private static ItemColor State(Color color, ContentColor content) =>
        new ItemColor { Color = color, contentColor = content, EnableBorder = true, BorderColor = color * 0.5f };

    private static ColorPaletteItem PaletteItem(Color normal, Color hovered, ContentColor content) => new ColorPaletteItem
    {
        Normal = State(normal, content),
        Hovered = State(hovered, content),
        Pressed = State(hovered, content),
        Selected = State(normal, content),
        Disabled = State(Color.gray, ContentColor.Disabled)
    };

    private static Sprite NewSprite(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>A theme asset as the project holds them: every palette role, text style and icon slot filled.</summary>
    private static Theme NewTheme(string name, Color main, Color bright)
    {
        var theme = ScriptableObject.CreateInstance<Theme>();
        theme.name = name;
        theme.ApplicationName = "Frontline " + name;
        theme.AppFont = new AppFont { Regular = ScriptableObject.CreateInstance<TMP_FontAsset>(), Bold = ScriptableObject.CreateInstance<TMP_FontAsset>(), characterSpacing = 2 };
        theme.ContentColors = new ContentColorsSettings { BrightColor = bright, DarkColor = Color.black, LinkColor = new Color(0f, 0f, 1f, 1f) };
        theme.ColorPalette = new ColorPalette();
        foreach (FieldInfo field in typeof(ColorPalette).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.ColorPalette, PaletteItem(Color.white, Color.white, ContentColor.Dark));
        }
        theme.ColorPalette.Main = PaletteItem(main, name == "Light" ? LightMainHovered : main, ContentColor.Bright);
        theme.ColorPalette.InputField = PaletteItem(Color.white, Color.white, ContentColor.Dark);
        theme.ColorPalette.DisabledUnselected = PaletteItem(Color.gray, Color.gray, ContentColor.Disabled);
        theme.TextStyles = new TextStyles();
        foreach (FieldInfo field in typeof(TextStyles).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.TextStyles, new TextStyle { FontSize = 14 });
        }
        theme.TextStyles.ContentTitle1 = new TextStyle { FontSize = 24, Bold = true, AllCapitals = true };
        theme.Radiuses = new UIRadiuses { Buttons = 8, InputFields = 4, Width = 2 };
        theme.AppIcons = new AppIcons
        {
            HandCursor = new IconPrefab { Name = "hand", Image = NewSprite("hand") },
            InputFieldCursor = new IconPrefab { Name = "beam", Image = NewSprite("beam") },
            CheckMark = new IconPrefab { Name = "check", Image = NewSprite("check") },
            logo = new IconPrefab { Name = "logo", Image = NewSprite("logo") }
        };
        return theme;
    }

    /// <summary>The scene's event system, canvas and theme manager (light and dark themes).</summary>
    private static (UIThemeManager manager, Canvas canvas) NewScene()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));

        var managerObject = new GameObject("UI Theme Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<UIThemeManager>();
        SetField(manager, "themes", new List<Theme> { NewTheme("Light", LightMain, Color.white), NewTheme("Dark", DarkMain, Color.yellow) });
        managerObject.SetActive(true);
        UIThemeManager.SetTheme(UIThemeManager.LightThemeName);

        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        return (manager, canvas);
    }

    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    private static FrontlineButton.Style ButtonStyle(string tooltip = null) => new FrontlineButton.Style
    {
        HasBackgroundColor = true,
        BackgroundColor = ColorPalette.Type.Main,
        BackgroundRadius = UIRadiuses.Type.Buttons,
        ChangeIcon = true,
        Icon = AppIcons.Type.CheckMark,
        Tooltip = tooltip
    };

    /// <summary>A themed button as its prefab holds it: background image, label and icon.</summary>
    private static FrontlineButton NewButton(string name, Transform parent, bool isToggle = false, string tooltip = null)
    {
        GameObject buttonObject = Child(name, parent, false);
        var background = buttonObject.AddComponent<FrontlineImage>();
        var button = buttonObject.AddComponent<FrontlineButton>();
        var label = Child("Label", buttonObject.transform, false).AddComponent<FrontlineText>();
        var icon = Child("Icon", buttonObject.transform, false).AddComponent<FrontlineIcon>();
        button.targetGraphic = background;
        button.textRef = label;
        button.iconRef = icon;
        button.isToggle = isToggle;
        button.onStyle = ButtonStyle(tooltip);
        button.offStyle = ButtonStyle(tooltip);
        button.offStyle.BackgroundColor = ColorPalette.Type.DisabledUnselected;
        button.disabledStyle = ButtonStyle();
        button.onToggleOn = new UnityEvent();
        button.onToggleOff = new UnityEvent();
        button.onHoverOn = new UnityEvent();
        button.onHoverOff = new UnityEvent();
        label.gameObject.SetActive(true);
        icon.gameObject.SetActive(true);
        buttonObject.SetActive(true);
        return button;
    }

    /// <summary>An active template, as a prefab asset is: copies of it start active.</summary>
    private static GameObject Prefab(GameObject root)
    {
        Player.AsPrefab(root);
        root.SetActive(true);
        return root;
    }

    private static PointerEventData Pointer(PointerEventData.InputButton button = PointerEventData.InputButton.Left) =>
        new PointerEventData(EventSystem.current) { button = button };

    /// <summary>What the input module does for a click: press, release, click.</summary>
    private static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        ExecuteEvents.Execute(target, Pointer(button), ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, Pointer(button), ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, Pointer(button), ExecuteEvents.pointerClickHandler);
    }

    #endregion

    /// <summary>The context menu as its scene holds it: a canvas with a content child, a raycast blocker and the menu prefab.</summary>
    private static Canvas NewContextMenuManager()
    {
        GameObject itemRoot = Child("Context Menu Item", null, false);
        var item = itemRoot.AddComponent<ContextMenuItemViewer>();
        FrontlineButton itemButton = NewButton("Button", itemRoot.transform);
        var itemIcon = Child("Icon", itemRoot.transform).AddComponent<FrontlineIcon>();
        var itemText = Child("Text", itemRoot.transform).AddComponent<FrontlineText>();
        SetField(item, "backgroundButton", itemButton);
        SetField(item, "icon", itemIcon);
        SetField(item, "textRef", itemText);
        Prefab(itemRoot);

        GameObject menuRoot = Child("Context Menu", null, false);
        var menu = menuRoot.AddComponent<ContextMenuViewer>();
        SetField(menu, "contextMenuItemPrefab", item);
        SetField(menu, "dividerPrefab", Prefab(Child("Divider", null, false)));
        SetField(menu, "content", Child("Content", menuRoot.transform).transform);
        Prefab(menuRoot);

        var menuCanvas = new GameObject("Context Menu Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        Child("Content", menuCanvas.transform);
        FrontlineButton blocker = NewButton("Raycast Blocker", menuCanvas.transform);

        var managerObject = new GameObject("Context Menu Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<FrontlineContextMenuManager>();
        SetField(manager, "contextMenuCanvas", menuCanvas);
        SetField(manager, "raycastBlocker", blocker);
        SetField(manager, "contextMenuItemPrefab", menu);
        FrontlineContextMenuManager.IsSmallMobile = () => false;
        managerObject.SetActive(true);
        Player.Step();
        return menuCanvas;
    }

    private static Transform MenuContent(Canvas menuCanvas) => menuCanvas.transform.GetChild(0);

    private static GameObject MenuItem(Canvas menuCanvas, string name) =>
        MenuContent(menuCanvas).GetComponentsInChildren<ContextMenuItemViewer>(true).Single(item => item.name == name)
            .GetComponentInChildren<FrontlineButton>().gameObject;

    /// <summary>A themed input field: background image, text and placeholder.</summary>
    private static FrontlineInputField NewInputField(string name, Transform parent)
    {
        GameObject fieldObject = Child(name, parent, false);
        var background = fieldObject.AddComponent<FrontlineImage>();
        fieldObject.AddComponent<FrontlineText>();
        var field = fieldObject.AddComponent<FrontlineInputField>();
        field.targetGraphic = background;
        field.textComponent = Child("Text", fieldObject.transform).AddComponent<FrontlineText>();
        field.placeholder = Child("Placeholder", fieldObject.transform).AddComponent<FrontlineText>();
        field.BackgroundColor = ColorPalette.Type.InputField;
        fieldObject.SetActive(true);
        return field;
    }

    #region Themed widgets

    [Fact]
    public void ThemedButtonTakesItsLookFromTheThemeClicksAndFollowsAThemeChange()
    {
        (_, Canvas canvas) = NewScene();
        FrontlineButton button = NewButton("Save", canvas.transform);
        int clicks = 0;
        int toggledOn = 0;
        button.clicked += () => clicks++;
        button.onToggleOn.AddListener(() => toggledOn++);
        Player.Step();

        var background = (FrontlineImage)button.targetGraphic;
        Assert.Equal(LightMain, background.fillColor);
        Assert.Equal(8f, background.roundedValue);
        Assert.Equal(Color.white, button.textRef.color);
        Assert.Equal("check", button.iconRef.sprite.name);

        Click(button.gameObject);
        Assert.Equal(1, clicks);
        Assert.Equal(1, toggledOn);

        UIThemeManager.SetTheme(UIThemeManager.DarkThemeName);
        Assert.Equal(DarkMain, background.fillColor);
        Assert.Equal(Color.yellow, button.textRef.color);
    }

    [Fact]
    public void ToggleButtonSwitchesBetweenItsOnAndOffStyles()
    {
        (_, Canvas canvas) = NewScene();
        FrontlineButton toggle = NewButton("Mute", canvas.transform, isToggle: true);
        var values = new List<bool>();
        int toggledOff = 0;
        toggle.onValueChanged += values.Add;
        toggle.onToggleOff.AddListener(() => toggledOff++);
        toggle.SetIsOnWithoutNotify(true);
        Player.RunFrames(2);
        var background = (FrontlineImage)toggle.targetGraphic;
        Assert.Equal(LightMain, background.fillColor);

        Click(toggle.gameObject);

        Assert.False(toggle.isOn);
        Assert.Equal(new[] { false }, values);
        Assert.Equal(1, toggledOff);
        Assert.Equal(Color.gray, background.fillColor);
    }

    [Fact]
    public void ThemedTextTakesFontSizeAndCaseFromItsStyle()
    {
        (UIThemeManager manager, Canvas canvas) = NewScene();
        GameObject textObject = Child("Title", canvas.transform, false);
        var text = textObject.AddComponent<FrontlineText>();
        text.Style = TextStyles.Type.ContentTitle1;
        text.FontColor = ContentColor.Dark;
        textObject.SetActive(true);
        Player.Step();

        Assert.Equal(24f, text.fontSize);
        Assert.Equal(FontStyles.Bold | FontStyles.UpperCase, text.fontStyle);
        Assert.Same(manager.ActiveTheme.AppFont.Bold, text.font);
        Assert.Equal(2f, text.characterSpacing);
        Assert.Equal(Color.black, text.color);
    }

    [Fact]
    public void InputFieldReportsTheTextOncePerFrameAndOffersCopyAndPasteOnRightClick()
    {
        (_, Canvas canvas) = NewScene();
        Canvas menuCanvas = NewContextMenuManager();
        FrontlineInputField field = NewInputField("Name", canvas.transform);
        var values = new List<string>();
        field.onValueChanged += values.Add;
        Player.Step();

        EventSystem.current.SetSelectedGameObject(field.gameObject);
        field.TypeKeys("abc");
        Assert.Empty(values);
        Player.Step();
        Assert.Equal(new[] { "abc" }, values);

        GUIUtility.systemCopyBuffer = "first line\nsecond line";
        ExecuteEvents.Execute(field.gameObject, Pointer(PointerEventData.InputButton.Right), ExecuteEvents.pointerUpHandler);
        Player.Step();
        Click(MenuItem(menuCanvas, "Paste Option"));
        Player.RunFrames(2);

        Assert.Equal("first line second line", field.text);
        Assert.False(menuCanvas.gameObject.activeSelf);

        // A field whose background role the theme lacks is enabled and restyled without an error.
        List<string> errors = CollectErrors();
        UIThemeManager.Instance.ActiveTheme.ColorPalette.Cold = null;
        field.BackgroundColor = ColorPalette.Type.Cold;
        field.gameObject.SetActive(false);
        field.gameObject.SetActive(true);
        field.ApplyStyle();
        Assert.Empty(errors);
    }

    [Fact]
    public void HotkeyLabelNamesItsKeysLightsUpWhilePressedAndIsDeafWhileAFieldHasTheFocus()
    {
        (_, Canvas canvas) = NewScene();
        GameObject hotkeyObject = Child("Undo Hotkey", canvas.transform, false);
        var hotkey = hotkeyObject.AddComponent<FrontlineHotkey>();
        var label = Child("Label", hotkeyObject.transform).AddComponent<FrontlineText>();
        var image = Child("Key", hotkeyObject.transform).AddComponent<FrontlineImage>();
        SetField(hotkey, "hotkeyText", label);
        SetField(hotkey, "selectedHotKey", HotKey.Undo);
        SetField(hotkey, "relevantImage", image);
        hotkeyObject.SetActive(true);
        FrontlineInputField field = NewInputField("Search", canvas.transform);
        Player.Step();
        Assert.Equal("Ctrl+Z", label.text);

        Player.PressKey(KeyCode.Z);
        Player.Step();
        Assert.Equal(ColorPalette.Type.Main, image.Color);

        Player.ReleaseKey(KeyCode.Z);
        Player.PressKey(KeyCode.LeftControl);
        Player.PressKey(KeyCode.Z);
        Player.Step();
        Assert.Equal(ColorPalette.Type.ClassicButton, image.Color);
        Assert.Equal(ContentColor.Bright, label.FontColor);

        Player.ReleaseKey(KeyCode.Z);
        Player.Step();
        Assert.Equal(ColorPalette.Type.CheckBox, image.Color);

        EventSystem.current.SetSelectedGameObject(field.gameObject);
        Player.PressKey(KeyCode.Z);
        Player.Step();
        Assert.Equal(ColorPalette.Type.CheckBox, image.Color);
        Player.ReleaseKey(KeyCode.Z);

        EventSystem.current.SetSelectedGameObject(null);
        Player.PressKey(KeyCode.Z);
        Player.Step();
        Assert.Equal(ColorPalette.Type.ClassicButton, image.Color);
        Player.ReleaseKey(KeyCode.Z);
        Player.ReleaseKey(KeyCode.LeftControl);
    }

    [Fact]
    public void DropdownTakesTheInputFieldColoursAndGreysOutWhenDisabled()
    {
        (_, Canvas canvas) = NewScene();
        GameObject dropdownObject = Child("Units", canvas.transform, false);
        var background = dropdownObject.AddComponent<FrontlineImage>();
        var dropdown = dropdownObject.AddComponent<FrontlineDropdown>();
        dropdown.targetGraphic = background;
        dropdownObject.SetActive(true);
        Player.Step();

        dropdown.SetInteractable(false);
        Assert.Equal(Color.gray, background.color);
        Assert.False(dropdown.interactable);

        dropdown.SetInteractable(true);
        Assert.Equal(Color.white, background.color);
    }

    [Fact]
    public void SliderReportsTheDragStartAndTheValueItEndedOn()
    {
        (_, Canvas canvas) = NewScene();
        var slider = Child("Volume", canvas.transform).AddComponent<FrontlineSlider>();
        int starts = 0;
        float? endValue = null;
        slider.onDragStartEvent += () => starts++;
        slider.onDragEndEvent += value => endValue = value;
        Player.Step();

        ExecuteEvents.Execute(slider.gameObject, Pointer(), ExecuteEvents.pointerDownHandler);
        slider.value = 0.75f;
        ExecuteEvents.Execute(slider.gameObject, Pointer(), ExecuteEvents.pointerUpHandler);

        Assert.Equal(1, starts);
        Assert.Equal(0.75f, endValue);
    }

    [Fact]
    public void CustomImageTakesItsThemedFillAndRadiusAndBlocksTheCamera()
    {
        (_, Canvas canvas) = NewScene();
        var ignored = new List<GameObject>();
        FrontlineCustomImage.AddUIElementToIgnore = ignored.Add;
        try
        {
            GameObject panelObject = Child("Panel", canvas.transform, false);
            var panel = panelObject.AddComponent<FrontlineCustomImage>();
            panel.themeUsage = FrontlineCustomImage.ThemedColorType.BackgroundColor;
            panel.backgroundColorType = ColorPalette.Type.Main;
            panel.Radius = UIRadiuses.Type.InputFields;
            panelObject.SetActive(true);
            Player.Step();

            Assert.Equal(LightMain, panel.color);
            Assert.True(panel.enableBorder);
            Assert.Equal(4f, panel.roundedValue);
            Assert.Equal(new[] { panelObject }, ignored);

            panel.BlockCameraRaycasting = false;
            Assert.Single(ignored);
        }
        finally
        {
            FrontlineCustomImage.AddUIElementToIgnore = null;
        }
    }

    [Fact]
    public void DomainThemeOverridesTheDefaultLoadsItsLogoAndFallsBackWithoutOne()
    {
        (UIThemeManager manager, Canvas canvas) = NewScene();
        GameObject imageObject = Child("Header", canvas.transform, false);
        var header = imageObject.AddComponent<FrontlineImage>();
        header.Color = ColorPalette.Type.Main;
        imageObject.SetActive(true);
        Player.Step();

        var domainColor = new Color(0.9f, 0.4f, 0.1f, 1f);
        ColorPalette palette = NewTheme("Acme", domainColor, Color.white).ColorPalette;
        string requested = null;
        UIThemeLoader.LoadFileFromServerHttpRequest = (url, callback) =>
        {
            requested = url;
            callback(new byte[] { 1, 2, 3 });
        };
        UIThemeLoader.CreateSprite = (data, size) => NewSprite("acme logo");
        string json = "{\"ApplicationName\":\"Acme Field\",\"LogoUrl\":\"https://acme.example/logo.png\",\"ColorPalette\":" + JsonUtility.ToJson(palette) + "}";

        manager.ApplyAndUpdateCustomTheme(json, "acme");

        Assert.Equal(domainColor, header.color);
        Assert.Equal("Acme Field", UIThemeManager.GetApplicationName());
        Assert.Equal("https://acme.example/logo.png", requested);
        Assert.Equal("acme logo", UIThemeManager.GetIcon(AppIcons.Type.Logo).name);
        Assert.Equal("hand", UIThemeManager.GetIcon(AppIcons.Type.HandCursor).name);

        manager.ApplyAndUpdateCustomTheme(null, "acme");

        Assert.Equal(LightMain, header.color);
        Assert.Equal("Frontline Light", UIThemeManager.GetApplicationName());
        Assert.Equal("logo", UIThemeManager.GetIcon(AppIcons.Type.Logo).name);
    }

    #endregion

    #region Context menu, tooltips, controllers and viewers

    [Fact]
    public void ContextMenuShowsItsItemsRunsTheClickedOneAndCloses()
    {
        NewScene();
        Canvas menuCanvas = NewContextMenuManager();
        bool renamed = false;
        bool closed = false;

        FrontlineContextMenuManager.OpenContextMenu(
            () => closed = true,
            new ContextMenuItemData { Text = () => "Rename", Icon = AppIcons.Type.CheckMark, Callback = () => renamed = true },
            new ContextMenuItemData { Text = () => "" },
            new ContextMenuItemData { Text = () => "Delete", Callback = () => { } });
        Player.RunFrames(2);

        var menu = MenuContent(menuCanvas).GetComponentInChildren<ContextMenuViewer>();
        Assert.True(menuCanvas.gameObject.activeSelf);
        Assert.Equal(new[] { "Rename Option", "Delete Option" }, menu.GetComponentsInChildren<ContextMenuItemViewer>().Select(item => item.name));
        Assert.Equal("Rename", MenuItem(menuCanvas, "Rename Option").GetComponentInParent<ContextMenuItemViewer>().GetComponentsInChildren<FrontlineText>().Last().text);

        Click(MenuItem(menuCanvas, "Rename Option"));
        Player.Step();

        Assert.True(renamed);
        Assert.True(closed);
        Assert.False(menuCanvas.gameObject.activeSelf);
        Assert.Equal(0, MenuContent(menuCanvas).childCount);
    }

    [Fact]
    public void ContextMenuSkipsHiddenItemsDisablesOthersAndClosesOnEscape()
    {
        NewScene();
        Canvas menuCanvas = NewContextMenuManager();
        bool closed = false;

        FrontlineContextMenuManager.OpenContextMenu(
            () => closed = true,
            new ContextMenuItemData { Text = () => "Share", IsVisible = () => false },
            new ContextMenuItemData { Text = () => "Publish", IsDisabled = () => true },
            new ContextMenuItemData { Text = () => "" },
            new ContextMenuItemData { Text = () => null });
        Player.RunFrames(2);

        var menu = MenuContent(menuCanvas).GetComponentInChildren<ContextMenuViewer>();
        Assert.Equal(new[] { "Publish Option" }, menu.GetComponentsInChildren<ContextMenuItemViewer>().Select(item => item.name));
        Assert.Single(menu.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Divider"));
        Assert.False(MenuItem(menuCanvas, "Publish Option").GetComponent<FrontlineButton>().interactable);

        Player.PressKey(KeyCode.Escape);
        Player.Step();
        Player.ReleaseKey(KeyCode.Escape);

        Assert.True(closed);
        Assert.False(menuCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void HoveredButtonShowsItsTooltipAfterTheDelayAndHidesItWhenThePointerLeaves()
    {
        (_, Canvas canvas) = NewScene();
        GameObject tooltipRoot = Child("Tooltip", null, false);
        tooltipRoot.AddComponent<VerticalLayoutGroup>();
        var tooltipPrefab = tooltipRoot.AddComponent<ToolTipViewer>();
        SetField(tooltipPrefab, "textField", Child("Text", tooltipRoot.transform).AddComponent<FrontlineText>());
        Prefab(tooltipRoot);

        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        SetField(viewersObject.AddComponent<ViewersManager>(), "prefabs", new List<Viewer> { tooltipPrefab });
        viewersObject.SetActive(true);

        var tooltipCanvas = new GameObject("Tooltip Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject tooltipManagerObject = new GameObject("Tooltip Manager");
        tooltipManagerObject.SetActive(false);
        SetField(tooltipManagerObject.AddComponent<FrontlineToolTipManager>(), "canvas", tooltipCanvas);
        tooltipManagerObject.SetActive(true);

        FrontlineButton button = NewButton("Save", canvas.transform, tooltip: "Save the twin");
        button.onStyle.TooltipDelay = 0.5f;
        var rect = (RectTransform)button.transform;
        rect.sizeDelta = new Vector2(100f, 40f);
        rect.position = new Vector3(200f, 200f, 0f);
        Player.Step();

        ExecuteEvents.Execute(button.gameObject, Pointer(), ExecuteEvents.pointerExitHandler);
        Player.SetMouse(new Vector2(210f, 205f));
        ExecuteEvents.Execute(button.gameObject, Pointer(), ExecuteEvents.pointerEnterHandler);
        Player.RunFrames(20);
        Assert.Null(tooltipCanvas.GetComponentInChildren<ToolTipViewer>());

        Player.RunFrames(20);
        var shown = tooltipCanvas.GetComponentInChildren<ToolTipViewer>();
        Assert.NotNull(shown);
        Assert.Equal("Save the twin", shown.GetComponentInChildren<FrontlineText>().text);

        Player.SetMouse(new Vector2(900f, 900f));
        ExecuteEvents.Execute(button.gameObject, Pointer(), ExecuteEvents.pointerExitHandler);
        Player.RunFrames(2);
        Assert.Null(tooltipCanvas.GetComponentInChildren<ToolTipViewer>());
    }

    /// <summary>A controller of the scene, reaching the others and the viewers as every controller does.</summary>
    private sealed class HostController : FrontlineUIController
    {
        public T Controller<T>() where T : FrontlineUIController => GetController<T>();

        public T ViewerOf<T>(Transform parent = null) where T : Viewer => GetViewer<T>(parent);
    }

    [Fact]
    public void SceneUIManagerHandsOutItsControllersAndHidesTheUIWhenTheTwinHasLoaded()
    {
        (_, Canvas canvas) = NewScene();
        var settingsViewer = new GameObject("Settings Data").AddComponent<SettingsDataViewer>();
        var host = new GameObject("Host Controller").AddComponent<HostController>();
        var doneLoading = ScriptableObject.CreateInstance<ScriptableEvent>();

        GameObject managerObject = new GameObject("Scene UI Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<SceneUIManager>();
        SetField(manager, "mainCanvas", canvas);
        SetField(manager, "controllers", new List<FrontlineUIController> { settingsViewer, null, host });
        SetField(manager, "doneLoadingDigitalTwinSceneEvent", new ScriptableEventListener(doneLoading));
        managerObject.SetActive(true);
        Player.Step();

        Assert.Same(settingsViewer, SceneUIManager.GetController<SettingsDataViewer>());
        Assert.Same(settingsViewer, host.Controller<SettingsDataViewer>());
        Assert.Same(host, host.Controller<HostController>());

        doneLoading.Event?.Invoke();
        Assert.False(canvas.gameObject.activeSelf);
    }

    [Fact]
    public void ViewersManagerCopiesPrefabViewersAndHandsOutSceneViewers()
    {
        (_, Canvas canvas) = NewScene();
        GameObject tooltipRoot = Child("Tooltip", null, false);
        tooltipRoot.AddComponent<VerticalLayoutGroup>();
        var tooltipPrefab = tooltipRoot.AddComponent<ToolTipViewer>();
        SetField(tooltipPrefab, "textField", Child("Text", tooltipRoot.transform).AddComponent<FrontlineText>());
        Prefab(tooltipRoot);
        GameObject listedObject = Child("Listed Item", canvas.transform);
        var listed = listedObject.AddComponent<ContextMenuItemViewer>();

        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        var viewers = viewersObject.AddComponent<ViewersManager>();
        SetField(viewers, "prefabs", new List<Viewer> { tooltipPrefab });
        SetField(viewers, "sceneViewers", new List<Viewer> { listed });
        viewersObject.SetActive(true);
        var host = new GameObject("Host Controller").AddComponent<HostController>();
        Player.Step();

        ToolTipViewer first = host.ViewerOf<ToolTipViewer>(canvas.transform);
        ToolTipViewer second = host.ViewerOf<ToolTipViewer>(canvas.transform);
        Assert.NotSame(first, second);
        Assert.Same(canvas.transform, first.transform.parent);
        Assert.Same(listed, host.ViewerOf<ContextMenuItemViewer>());
        Assert.False(ViewersManager.TryGetAllViewers(out ToolTipViewer[] _));

        Object.Destroy(listedObject);
        Player.Step();
        var unlisted = Child("Unlisted Menu", canvas.transform).AddComponent<ContextMenuViewer>();
        Assert.Same(unlisted, ViewersManager.GetViewer<ContextMenuViewer>());
        Assert.True(ViewersManager.TryGetAllViewers(out ContextMenuViewer[] all));
        Assert.Equal(new[] { unlisted }, all);
        Assert.Null(ViewersManager.GetViewer<ContextMenuItemViewer>());
    }

    [Fact]
    public void ScreenSizeManagerReportsOrientationAndSizeChanges()
    {
        Player.Reset();
        Player.SetScreen(1920, 1080);
        var screen = new GameObject("Screen Size Manager").AddComponent<ScreenSizeManager>();
        int orientationChanges = 0;
        int sizeChanges = 0;
        screen.onOrientationChanged += () => orientationChanges++;
        screen.onScreenSizeChanged += () => sizeChanges++;
        Player.Step();
        Assert.Equal((1, 1), (orientationChanges, sizeChanges));
        Assert.True(screen.IsLandscape());

        Player.SetScreen(1080, 1920);
        Player.Step();
        Assert.Equal((2, 2), (orientationChanges, sizeChanges));
        Assert.True(screen.IsPortrait());

        Player.SetScreen(1080, 2000);
        Player.Step();
        Assert.Equal((2, 3), (orientationChanges, sizeChanges));
        Player.SetScreen(1920, 1080);
    }

    [Fact]
    public void LinksTakeTheirPlacesInTheTextInTheThemesColoursOrStayPlainWhenExternalLinksAreOff()
    {
        NewScene();
        Assert.True(GlobalScriptableData.TryToGetScriptableVariable("Support External Links", out Frontline.ScriptableData.Variables.ScriptableVariable<bool> supportExternalLinks));
        supportExternalLinks.Value = true;

        string text = "Read the <link> or ask <link>.".AddLinks(("manual", "manual"), ("support", "support", ContentColor.Secondary));

        string secondary = ColorUtility.ToHtmlStringRGBA(Color.gray);
        Assert.Equal($"Read the <link=manual><#0000FFFF>manual</color></link> or ask <link=support><#{secondary}>support</color></link>.", text);

        supportExternalLinks.Value = false;
        Assert.Equal("Read the manual or ask support.", "Read the <link> or ask <link>.".AddLinks(("manual", "manual"), ("support", "support")));
        Assert.Equal("One <link> only", "One <link> only".AddLinks());
    }

    [Fact]
    public void FrameAndSecondCallsRunLaterOnTheirBehaviourAndNotAfterItIsGone()
    {
        Player.Reset();
        var host = new GameObject("Host").AddComponent<UIBoxColliderHelper>();
        var gone = new GameObject("Gone").AddComponent<UIBoxColliderHelper>();
        int frameCalls = 0;
        int secondCalls = 0;
        int goneCalls = 0;

        host.In(3).Frames().Call(() => frameCalls++);
        host.In(0.5f).Seconds().Call(() => secondCalls++);
        gone.In(3).Frames().Call(() => goneCalls++);
        Object.Destroy(gone.gameObject);

        Player.RunFrames(2);
        Assert.Equal(0, frameCalls);
        Player.Step();
        Assert.Equal(1, frameCalls);
        Assert.Equal(0, secondCalls);
        Player.RunFrames(30);
        Assert.Equal(1, secondCalls);
        Assert.Equal(0, goneCalls);
    }

    [Fact]
    public void PrefabListWritesTheFieldAndEventCodeOfAViewer()
    {
        Player.Reset();
        var prefabs = ScriptableObject.CreateInstance<UIPrefabs>();
        var buttonObject = new GameObject("Play Button");
        buttonObject.SetActive(false);
        var play = new ButtonPrefab { prefab = buttonObject.AddComponent<FrontlineButton>() };
        var mute = new TogglePrefab { Name = "Mute", prefab = buttonObject.GetComponent<FrontlineButton>() };
        prefabs.prefabs.Add(play);
        prefabs.prefabs.Add(mute);
        prefabs.prefabs.Add(null);

        typeof(UIPrefabs).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(prefabs, null);

        Assert.Equal("Play Button", play.Name);
        Assert.Equal("[SerializeField] private FrontlineButton play;", play.GetFieldDeclaration("play"));
        Assert.Equal(new[] { "public System.Action OnPlayClick;" }, play.GetEventsDeclarations("Play"));
        Assert.Equal(new[] { "play.clicked += ()=>events.OnplayClick?.Invoke();" }, play.GetEventsConnections("play"));
        Assert.Equal(new[] { "public System.Action<bool> OnMuteValueChanged;" }, mute.GetEventsDeclarations("Mute"));
        Assert.Equal(new[] { "mute.onValueChanged += (val)=>viewerEvents.OnmuteValueChanged?.Invoke(val);" }, mute.GetEventsConnections("mute", "viewerEvents"));
        Assert.Equal("public System.Action<int,string> OnListChanged;", new EventsData("Changed", "changed", "int,string", false).GetDeclaration("List"));
        Assert.Equal("list.changed.AddListener((val1,val2)=>events.OnlistChanged?.Invoke(val1,val2));", new EventsData("Changed", "changed", "int,string", true).GetConnection("list"));
    }

    [Fact]
    public void HandTouchOnAControlClicksItThroughItsUIEvents()
    {
        (_, Canvas canvas) = NewScene();
        FrontlineButton button = NewButton("Locate", canvas.transform);
        var handler = button.gameObject.AddComponent<MRTKEventsHandler>();
        int clicks = 0;
        button.clicked += () => clicks++;
        Player.Step();

        var touch = new HandTrackingInputEventData(EventSystem.current);
        handler.OnTouchStarted(touch);
        Assert.Equal(0, clicks);
        handler.OnTouchCompleted(touch);
        Assert.Equal(1, clicks);

        handler.OnPointerClicked(new MixedRealityPointerEventData(EventSystem.current));
        Assert.Equal(2, clicks);
    }

    #endregion

    #region On-screen keyboard

    private static KeyboardKey NewKey(Keyboard keyboard, Transform parent, KeyboardKeyType type, string normal, string shifted)
    {
        GameObject keyObject = Child(normal, parent, false);
        keyObject.AddComponent<FrontlineButton>();
        var key = keyObject.AddComponent<KeyboardKey>();
        key.Keyboard = keyboard;
        key.keyType = type;
        var normalFace = Child("Normal", keyObject.transform).AddComponent<TextMeshProUGUI>();
        var shiftedFace = Child("Shifted", keyObject.transform, false).AddComponent<TextMeshProUGUI>();
        key.keyGlyph = new KeyboardKeyGlyph { normalString = normal, shiftedString = shifted, normal = normalFace, shifted = shiftedFace };
        var button = keyObject.GetComponent<FrontlineButton>();
        button.onStyle = ButtonStyle();
        button.offStyle = ButtonStyle();
        button.disabledStyle = ButtonStyle();
        button.onToggleOn = new UnityEvent();
        button.onToggleOff = new UnityEvent();
        keyObject.SetActive(true);
        return key;
    }

    private static (Keyboard keyboard, Dictionary<string, KeyboardKey> keys, List<GameObject> opened, List<string> done) NewKeyboard(Transform parent)
    {
        GameObject keyboardObject = Child("Keyboard", parent, false);
        var keyboard = keyboardObject.AddComponent<Keyboard>();
        keyboard.KeypadHolder = Child("Keypad", keyboardObject.transform);
        keyboard.RegularKeyboardHolder = Child("Regular", keyboardObject.transform);
        var keys = new Dictionary<string, KeyboardKey>
        {
            ["a"] = NewKey(keyboard, keyboard.RegularKeyboardHolder.transform, KeyboardKeyType.Character, "a", "A"),
            ["shift"] = NewKey(keyboard, keyboard.RegularKeyboardHolder.transform, KeyboardKeyType.Shift, "shift", "SHIFT"),
            ["back"] = NewKey(keyboard, keyboard.RegularKeyboardHolder.transform, KeyboardKeyType.Backspace, "back", "back"),
            ["return"] = NewKey(keyboard, keyboard.RegularKeyboardHolder.transform, KeyboardKeyType.Return, "return", "return")
        };
        keyboard.AllKeys = keys.Values.ToArray();
        keyboard.ShiftHighlights = new[] { Child("Shift Highlight", keyboardObject.transform, false) };
        var opened = new List<GameObject>();
        var done = new List<string>();
        keyboard.OnKeyboardSeleted = new HeathenEngineering.UIX.UnityEventGameObject();
        keyboard.OnKeyboardSeleted.AddListener(opened.Add);
        keyboard.OnDoneEditing = new UnityEvent();
        keyboard.OnDoneEditing.AddListener(() => done.Add("done"));
        keyboardObject.SetActive(true);
        return (keyboard, keys, opened, done);
    }

    private static TMP_InputField NewTmpField(string name, Transform parent, TMP_InputField.ContentType contentType)
    {
        GameObject fieldObject = Child(name, parent, false);
        var field = fieldObject.AddComponent<TMP_InputField>();
        field.textComponent = Child("Text", fieldObject.transform).AddComponent<TextMeshProUGUI>();
        field.contentType = contentType;
        fieldObject.SetActive(true);
        return field;
    }

    [Fact]
    public void OnScreenKeyboardTypesIntoTheFocusedFieldWithShiftBackspaceAndReturn()
    {
        (_, Canvas canvas) = NewScene();
        TMP_InputField email = NewTmpField("Email", canvas.transform, TMP_InputField.ContentType.EmailAddress);
        var submitted = new List<string>();
        email.onSubmit.AddListener(submitted.Add);
        (Keyboard keyboard, Dictionary<string, KeyboardKey> keys, List<GameObject> opened, List<string> done) = NewKeyboard(canvas.transform);
        Player.RunFrames(61);

        EventSystem.current.SetSelectedGameObject(email.gameObject);
        Player.Step();
        Assert.Equal(new[] { email.gameObject }, opened);
        Assert.True(keyboard.RegularKeyboardHolder.activeSelf);
        Assert.False(keyboard.KeypadHolder.activeSelf);

        Click(keys["a"].gameObject);
        Player.Step();
        Click(keys["shift"].gameObject);
        Assert.True(keys["a"].keyGlyph.shifted.gameObject.activeSelf);
        Assert.True(keyboard.ShiftHighlights[0].activeSelf);
        Click(keys["a"].gameObject);
        Player.Step();
        Click(keys["a"].gameObject);
        Player.Step();
        Assert.Equal("aAa", email.text);
        Assert.False(keyboard.ShiftToggle);
        Assert.True(keys["a"].keyGlyph.normal.gameObject.activeSelf);

        Click(keys["back"].gameObject);
        Player.Step();
        Assert.Equal("aA", email.text);

        Click(keys["return"].gameObject);
        Assert.Equal(new[] { "aA" }, submitted);
        Assert.Equal(new[] { "done" }, done);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Player.RunFrames(10);
        Assert.Null(keyboard.ActiveInputField);

        // An alphanumeric field takes letters, so it gets the full keyboard too.
        TMP_InputField code = NewTmpField("Code", canvas.transform, TMP_InputField.ContentType.Alphanumeric);
        Player.RunFrames(61);
        EventSystem.current.SetSelectedGameObject(code.gameObject);
        Player.Step();
        Assert.True(keyboard.RegularKeyboardHolder.activeSelf);
        Assert.False(keyboard.KeypadHolder.activeSelf);
    }

    [Fact]
    public void KeyboardShowsTheKeypadForNumbersButNotWithinASecondOfClosing()
    {
        (_, Canvas canvas) = NewScene();
        TMP_InputField name = NewTmpField("Name", canvas.transform, TMP_InputField.ContentType.Standard);
        TMP_InputField pin = NewTmpField("Pin", canvas.transform, TMP_InputField.ContentType.Pin);
        (Keyboard keyboard, Dictionary<string, KeyboardKey> keys, List<GameObject> opened, _) = NewKeyboard(canvas.transform);
        Player.RunFrames(61);
        EventSystem.current.SetSelectedGameObject(name.gameObject);
        Player.Step();
        Click(keys["return"].gameObject);
        Player.RunFrames(10);

        EventSystem.current.SetSelectedGameObject(pin.gameObject);
        Player.Step();
        Assert.Equal(new[] { name.gameObject }, opened);

        Player.RunFrames(60);
        Assert.Equal(new[] { name.gameObject, pin.gameObject }, opened);
        Assert.True(keyboard.KeypadHolder.activeSelf);
        Assert.False(keyboard.RegularKeyboardHolder.activeSelf);
    }

    [Fact]
    public void PasswordFieldShowsAndHidesItsText()
    {
        (_, Canvas canvas) = NewScene();
        TMP_InputField password = NewTmpField("Password", canvas.transform, TMP_InputField.ContentType.Password);
        password.text = "secret";
        var extander = password.gameObject.AddComponent<InputFieldExtander>();
        extander.ShowContentType = TMP_InputField.ContentType.Standard;
        Player.Step();
        Assert.Equal("******", password.textComponent.text);

        extander.ToggleShowInputField();
        Assert.Equal("secret", password.textComponent.text);

        extander.ToggleShowInputField();
        Assert.Equal("******", password.textComponent.text);
        Assert.Equal(TMP_InputField.ContentType.Password, password.contentType);
    }

    #endregion
}
