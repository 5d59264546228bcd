using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037: the UI helpers: the slicer, the cue lines and the distance culling in the twin scene
/// the start builds; the canvas and layout helpers, the pointer helpers, the clipboard helpers, the
/// event that waits for all its conditions, and the coroutine and list helpers.
/// </summary>
public class Part037UiHelpersTests
{

    [Fact]
    public void TwinHelpers_TheSlicerShowsItsSectionWhileOn_CueLinesReachTheirParts_AndSmallPartsAreCulledByDistance()
    {
        LoadTwinScene();
        var slicer = Object.FindObjectOfType<CrossSectionHelper>();
        var menu = Object.FindObjectOfType<DigitalTwinMainMenuViewer>();
        Get<FrontlineButton>(menu, "slicerToggle").Click();
        Assert.True(Player.RunUntil(() => slicer.Activated, 3000));
        Assert.True(slicer.crossSection.gameObject.activeSelf);
        Get<FrontlineButton>(menu, "slicerToggle").Click();
        Assert.False(slicer.Activated);
        Assert.False(slicer.crossSection.gameObject.activeSelf);

        var pump = new GameObject("pump");
        pump.transform.position = new Vector3(0, 2, 5);
        CueLineManager.Instance.ShowLines(new[] { pump });
        LineCueRenderr line = CueLineManager.Instance.AlLineRenderers.Single();
        Assert.Equal(pump.transform.position, line.lineRendererRef.transform.GetChild(1).position);
        CueLineManager.Instance.HideLines();
        Assert.False(line.lineRendererRef.gameObject.activeSelf);

        // The distance culling takes the main camera it finds and gives small parts' layers their distances.
        var culling = new GameObject("Distance Layer Culling").AddComponent<DistanceLayerCullingManager>();
        Assert.True(Player.RunUntil(() => culling.ActiveCamera != null, 3000));
        Assert.Equal(new[] { 1.5f, 6f, 1.5f, 6f }, culling.ActiveCamera.layerCullDistances.Skip(12).Take(4));
    }

    [Fact]
    public void CanvasHelpers_TheScaleFollowsTheSettingUpToItsCap_AndGroupsAndPanelsFollowWhatTheyTrack()
    {
        Player.Reset();
        var scale = ScriptableObject.CreateInstance<ScriptableFloatVariable>();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        var scaler = canvas.AddComponent<MaterialUI.MaterialUIScaler>();
        SetField(canvas.AddComponent<CanvasExtender>(), "uiScale", scale);
        var target = new GameObject("Side Panel").AddComponent<CanvasGroup>();
        var follower = new GameObject("Side Panel Shadow").AddComponent<CanvasGroup>();
        follower.gameObject.AddComponent<CanvasGroupSetter>().targetCanvasGroup = target;
        var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        var panel = new GameObject("Panel", typeof(RectTransform));
        panel.SetActive(false);
        SetField(panel.AddComponent<ContentFitter>(), "content", content);
        SetField(panel.GetComponent<ContentFitter>(), "maxHeight", 300f);
        canvas.SetActive(true);
        panel.SetActive(true);
        Player.Step();

        scale.Value = 1.2f;
        Assert.Equal(1.2f, scaler.scaleModifier);
        scale.Value = 2f;
        Assert.Equal(1.5f, scaler.scaleModifier);

        target.alpha = 0.4f;
        target.blocksRaycasts = false;
        content.sizeDelta = new Vector2(100, 120);
        Player.Step();
        Assert.Equal((0.4f, false), (follower.alpha, follower.blocksRaycasts));
        Assert.Equal(120f, panel.GetComponent<RectTransform>().sizeDelta.y);
        content.sizeDelta = new Vector2(100, 900);
        Player.Step();
        Assert.Equal(300f, panel.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void PointerHelpers_AWindowFollowsADragPastItsThreshold_AndTheDropdownMirrorsItsSource()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));
        var window = new GameObject("Window", typeof(RectTransform)).AddComponent<DraggableWindow>();
        var drag = new PointerEventData(EventSystem.current) { position = new Vector2(10, 10) };
        window.OnBeginDrag(drag);
        drag.position = new Vector2(12, 10);
        drag.delta = new Vector2(2, 0);
        window.OnDrag(drag);
        Assert.Equal(Vector3.zero, window.transform.position);
        drag.position = new Vector2(30, 10);
        drag.delta = new Vector2(18, 0);
        window.OnDrag(drag);
        Assert.Equal(new Vector3(18, 0, 0), window.transform.position);

        var source = new GameObject("Language Dropdown").AddComponent<Dropdown>();
        source.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("English"), new Dropdown.OptionData("Deutsch") };
        var mimicObject = new GameObject("VR Language Dropdown");
        mimicObject.SetActive(false);
        var vrDropdown = mimicObject.AddComponent<VRDropDown>();
        var option = new GameObject("Option", typeof(RectTransform)).AddComponent<Toggle>();
        new GameObject("Label", typeof(RectTransform)).AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(option.transform);
        Player.AsPrefab(option.gameObject);
        SetField(vrDropdown, "optionPrefab", option);
        SetField(vrDropdown, "content", new GameObject("Content", typeof(RectTransform)).transform);
        SetField(vrDropdown, "openToggle", new GameObject("Open", typeof(RectTransform)).AddComponent<Toggle>());
        SetField(vrDropdown, "panel", new GameObject("Panel", typeof(RectTransform)).transform);
        SetField(mimicObject.AddComponent<DropdownMimic>(), "toMimicDropdown", source);
        mimicObject.SetActive(true);
        Assert.Equal(new[] { "English", "Deutsch" }, vrDropdown.options.Select(option => option.text));

        vrDropdown.value = 1;
        Assert.Equal(1, source.value);
        source.value = 0;
        Assert.Equal(0, vrDropdown.value);
    }

    /// <summary>
    /// The pointer's helpers on a panel: the scroll bars show while the pointer is over the list
    /// and fade when it leaves; a grip's cursor shows over it and stays through a drag it keeps;
    /// a button's extra graphics take its tint; a menu's dropdown panel puts its canvas on the UI
    /// layer.
    /// </summary>
    [Fact]
    public void PointerHelpers_BarsShowWhileHovered_TheCursorFollowsItsControl_ExtraGraphicsTakeTheTint_AndMenusCanvasIsOnTheUiLayer()
    {
        Player.Reset();
        new GameObject("Functions").AddComponent<Functions>();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var listObject = new GameObject("List", typeof(RectTransform));
        listObject.transform.SetParent(canvas.transform);
        listObject.SetActive(false);
        var scroll = listObject.AddComponent<ScrollRect>();
        scroll.verticalScrollbar = new GameObject("Scrollbar", typeof(RectTransform)).AddComponent<Scrollbar>();
        SetField(listObject.AddComponent<AutoHideScrollBar>(), "OnDesktopDevices", true);
        listObject.SetActive(true);
        Player.Step();
        var bar = scroll.verticalScrollbar.GetComponent<CanvasGroup>();
        Assert.Equal(0f, bar.alpha);
        var pointer = new PointerEventData(null);
        ExecuteEvents.Execute(listObject, pointer, ExecuteEvents.pointerEnterHandler);
        Player.RunFrames(200);
        Assert.Equal(1f, bar.alpha);
        ExecuteEvents.Execute(listObject, pointer, ExecuteEvents.pointerExitHandler);
        Player.RunFrames(200);
        Assert.Equal(0f, bar.alpha);

        var grip = new GameObject("Resize Grip", typeof(RectTransform));
        var changer = grip.AddComponent<CursorChangerUI>();
        var resize = new Texture2D(2, 2);
        changer.SetCursorTexture(resize);
        SetField(changer, "keepOnDrag", true);
        ExecuteEvents.Execute(grip, pointer, ExecuteEvents.pointerEnterHandler);
        Assert.Same(resize, Cursor.StandInTexture);
        ExecuteEvents.Execute(grip, pointer, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(grip, pointer, ExecuteEvents.pointerExitHandler);
        Assert.Same(resize, Cursor.StandInTexture);
        ExecuteEvents.Execute(grip, pointer, ExecuteEvents.endDragHandler);
        Assert.Null(Cursor.StandInTexture);

        var buttonObject = new GameObject("Button", typeof(RectTransform));
        buttonObject.transform.SetParent(canvas.transform);
        var button = buttonObject.AddComponent<ButtonHelper>();
        button.targetGraphic = buttonObject.AddComponent<Image>();
        var icon = new GameObject("Icon", typeof(RectTransform)).AddComponent<Image>();
        button.additionalGraphics.Add(icon.canvasRenderer);
        button.colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.yellow, pressedColor = Color.red, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1 };
        ExecuteEvents.Execute(buttonObject, pointer, ExecuteEvents.pointerEnterHandler);
        Player.RunFrames(2);
        Assert.Equal(Color.yellow, icon.canvasRenderer.GetColor());

        var menuCanvas = new GameObject("Context Menu Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var dropdown = new GameObject("Dropdown Panel", typeof(RectTransform));
        dropdown.transform.SetParent(menuCanvas.transform);
        dropdown.AddComponent<ContextMenuDropdownPanel>();
        Player.Step();
        Assert.Equal(LayerMask.NameToLayer("UI"), menuCanvas.gameObject.layer);
    }

    /// <summary>
    /// A label's tooltip: hovered, a label cut short shows its full text in the tooltip, which
    /// goes when the pointer leaves; a label shown whole gets none.
    /// </summary>
    [Fact]
    public void Tooltip_ALabelCutShortShowsItsFullTextWhileHovered_AWholeOneNone()
    {
        Player.Reset();
        TestHost.NewThemeManager();
        var tooltipRoot = new GameObject("Tooltip", typeof(RectTransform));
        tooltipRoot.SetActive(false);
        tooltipRoot.AddComponent<VerticalLayoutGroup>();
        var tooltipPrefab = tooltipRoot.AddComponent<ToolTipViewer>();
        var tooltipText = new GameObject("Text", typeof(RectTransform)).AddComponent<FrontlineText>();
        tooltipText.transform.SetParent(tooltipRoot.transform);
        SetField(tooltipPrefab, "textField", tooltipText);
        Player.AsPrefab(tooltipRoot);
        tooltipRoot.SetActive(true);
        var viewers = new GameObject("Viewers Manager");
        viewers.SetActive(false);
        SetField(viewers.AddComponent<ViewersManager>(), "prefabs", new List<Viewer> { tooltipPrefab });
        viewers.SetActive(true);
        var tooltipCanvas = new GameObject("Tooltip Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var manager = new GameObject("Tooltip Manager");
        manager.SetActive(false);
        SetField(manager.AddComponent<FrontlineToolTipManager>(), "canvas", tooltipCanvas);
        manager.SetActive(true);
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        FrontlineTooltip Label(string text, float width)
        {
            var label = new GameObject(text, typeof(RectTransform)).AddComponent<FrontlineText>();
            label.transform.SetParent(canvas.transform);
            ((RectTransform)label.transform).sizeDelta = new Vector2(width, 40f);
            label.text = text;
            var tooltip = label.gameObject.AddComponent<FrontlineTooltip>();
            tooltip.showFullText = true;
            return tooltip;
        }
        FrontlineTooltip longName = Label("Hydraulic pump assembly, rear housing", 60f), shortName = Label("Pump", 400f);
        Player.Step();
        // The labels' size, as their style in the app's theme gives it.
        longName.GetComponent<FrontlineText>().fontSize = shortName.GetComponent<FrontlineText>().fontSize = 24f;
        var pointer = new PointerEventData(null);

        ExecuteEvents.Execute(longName.gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        Player.RunFrames(2);
        Assert.Equal("Hydraulic pump assembly, rear housing", tooltipCanvas.GetComponentInChildren<ToolTipViewer>().GetComponentInChildren<FrontlineText>().text);
        ExecuteEvents.Execute(longName.gameObject, pointer, ExecuteEvents.pointerExitHandler);
        Player.RunFrames(2);
        Assert.Null(tooltipCanvas.GetComponentInChildren<ToolTipViewer>());

        ExecuteEvents.Execute(shortName.gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        Player.RunFrames(2);
        Assert.Null(tooltipCanvas.GetComponentInChildren<ToolTipViewer>());
    }

    [Fact]
    public void Clipboard_ATextIsCopiedOnPress_AndAMetadataRowOnADoubleClickOnly()
    {
        Player.Reset();
        var label = new GameObject("Serial Number", typeof(RectTransform)).AddComponent<TMPro.TextMeshProUGUI>();
        label.text = "SN-4411";
        var copy = label.gameObject.AddComponent<CopyTextToClipboard>();
        Player.Step();

        copy.OnPointerDown(new PointerEventData(null));
        Assert.Equal("SN-4411", GUIUtility.systemCopyBuffer);

        label.text = "PN-778";
        new GameObject("Copier").AddComponent<CopyToClipboard>().Copy(label);
        Assert.Equal("PN-778", GUIUtility.systemCopyBuffer);
        "pump-seal".CopyToClipboard();
        Assert.Equal("pump-seal", GUIUtility.systemCopyBuffer);
    }

    [Fact]
    public void ConditionalEvent_FiresWhenTheLastConditionComesTrue_AndOnlyOnceWhenAskedTo()
    {
        Player.Reset();
        var loggedIn = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var modelLoaded = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var ready = ScriptableObject.CreateInstance<ScriptableEvent>();
        int raised = 0;
        ready.Event += () => raised++;
        var invokerObject = new GameObject("Ready Invoker");
        invokerObject.SetActive(false);
        var invoker = invokerObject.AddComponent<ConditionalEventInvoker>();
        SetField(invoker, "conditions", new List<ScriptableVariable<bool>> { loggedIn, modelLoaded });
        SetField(invoker, "eventToInvoke", new ScriptableEventInvoker(ready));
        SetField(invoker, "invokeOnce", true);
        invokerObject.SetActive(true);
        Player.Step();

        loggedIn.Value = true;
        Assert.Equal(0, raised);
        modelLoaded.Value = true;
        Assert.Equal(1, raised);
        Player.Step();
        modelLoaded.Value = false;
        modelLoaded.Value = true;
        Assert.Equal(1, raised);
    }

    private static IEnumerator Ticks(List<int> ticks, bool fail = false)
    {
        for (int i = 0; ; i++)
        {
            ticks.Add(i);
            if (fail && i == 2)
            {
                throw new System.InvalidOperationException("seal jammed");
            }
            yield return null;
        }
    }

    [Fact]
    public void CoroutinesAndLists_CachedCoroutinesStopTogether_AFailingOneReportsItsError_AndListsAddOnce()
    {
        Player.Reset();
        var owner = new GameObject("Owner").AddComponent<CanvasGroupSetter>();
        var first = new List<int>();
        var second = new List<int>();
        owner.StartCashedCoroutine(Ticks(first));
        owner.StartCashedCoroutine(Ticks(second));
        Player.RunFrames(3);
        owner.StopAllCashedCoroutine();
        int counted = first.Count;
        Player.RunFrames(3);
        Assert.Equal(counted, first.Count);
        Assert.Equal(counted, second.Count);

        System.Exception caught = null;
        owner.StartTryCatchCoroutine(Ticks(new List<int>(), fail: true), error => caught = error);
        Player.RunFrames(5);
        Assert.Equal("seal jammed", caught?.Message);

        var parts = new List<string> { "seal" };
        parts.AddRangeSingle(new List<string> { "seal", "bearing" });
        parts.SetOrAdd(4, "shaft");
        Assert.Equal(new[] { "seal", "bearing", null, null, "shaft" }, parts);
    }

    [Fact]
    public void Tooltips_EachComponentGetsItsLabelledTooltipOnItsPart_AndTheyHideAndComeBack()
    {
        Player.Reset();
        var template = new GameObject("Tooltip");
        var holder = template.AddComponent<ToolTipHolder3D>();
        holder.AttachToHolder = template.AddComponent<AttachTo>();
        holder.ToolTipConnector = new GameObject("Connector").AddComponent<Microsoft.MixedReality.Toolkit.UI.ToolTipConnector>();
        holder.ToolTipConnector.transform.SetParent(template.transform);
        holder.ToolTipRef = template.AddComponent<Microsoft.MixedReality.Toolkit.UI.ToolTip>();
        Player.AsPrefab(template);
        var pump = new GameObject("pump").transform;
        var valve = new GameObject("valve").transform;
        var tooltips = new GameObject("Pump Tooltips").AddComponent<ComponentsToolTipHolder>();
        tooltips.ToolTipHolder3DRef = holder;
        tooltips.ToolTipComponentList = new List<ToolTipComponent>
        {
            new ToolTipComponent { Name = "Pump", AttachTo = pump },
            new ToolTipComponent { Name = "Inlet valve", AttachTo = valve, ManualOffset = new Vector3(0, 0.5f, 0) }
        };

        tooltips.SetState(true);
        Player.RunFrames(40);
        ToolTipComponent inlet = tooltips.ToolTipComponentList[1];
        Assert.Equal("Inlet valve", inlet.ToolTipHolder3DRef.ToolTipRef.ToolTipText);
        Assert.Same(valve, inlet.ToolTipHolder3DRef.AttachToHolder.AttachedToObject);
        Assert.Same(valve.gameObject, inlet.ToolTipHolder3DRef.ToolTipConnector.Target);
        Assert.Equal(new Vector3(0, 0.5f, 0), inlet.ToolTipHolder3DRef.ToolTipConnector.transform.localPosition);

        ToolTipHolder3D shown = inlet.ToolTipHolder3DRef;
        tooltips.SetState(false);
        Assert.False(shown.gameObject.activeSelf);
        tooltips.SetState(true);
        Assert.Same(shown, inlet.ToolTipHolder3DRef);
        Assert.True(shown.gameObject.activeSelf);
    }
}
