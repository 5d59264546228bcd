/*
 * Runs a floating menu that holds two sub-panels, a parts list and a subsystems list, inside one
 * outer panel, and keeps the three panels' open states consistent. Open and close requests come
 * from shared boolean scriptable variables, the close button and public calls. Each request ends
 * up as outer-panel and sub-panel open/close events, which are reported back through
 * onPartsListToggle and onSubSystemToggle. The subsystems list is offered only when the main
 * device has sub-devices, no virtual room is active and custom interactions are not being edited;
 * this is recomputed whenever any of these changes. Awake wires the listeners and records the
 * layout, Start forces the initial closed state, and ToggleMobileView switches between a draggable
 * window and a stretched mobile layout.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.ContextMenu;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SELVEVIK.Static;
using SELVEVIK.RuntimeManagment.Managers;
using Tools = SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using TMPro;
using Color = UnityEngine.Color;
using Frontline.ScriptableData.Utils;

public class PartsListAndSubsystemsMenu : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened menu.
    /// </summary>
    public static PartsListAndSubsystemsMenu Instance;

    [Header("UI")]
    [SerializeField]
    FrontlineButton partListButton;
    [SerializeField]
    private Panel partsListPanel;
    [SerializeField]
    private Panel subSystemsPanel;
    [SerializeField]
    private RectTransform partsListScrollbar;
    [SerializeField]
    private RectTransform subSystemsScrollbar;
    [SerializeField]
    private RectTransform subsystemListContent;
    [SerializeField]
    private FrontlineButton closeButton;
    [SerializeField]
    private GameObject dragIcon;
    [SerializeField]
    private FrontlineButton splitScreenButton;
    [SerializeField]
    private FrontlineButton toolsButton;

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isPartsListPanelOpen;
    [SerializeField]
    private ScriptableVariable<bool> isSubSystemsPanelOpen;
    [SerializeField]
    private ScriptableVariable<bool> isFocusedOnPartsList;
    [SerializeField]
    private ScriptableVariable<bool> supportSwitchPartsList;
    [SerializeField]
    private ScriptableVariable<bool> isShowingSpareParts;
    [SerializeField]
    private ScriptableVariable<bool> isSearchSettingPanelOpen;
    [SerializeField]
    private ScriptableVariable<bool> isFindPartsByMaterialPanelOpen;
    [SerializeField]
    private ScriptableVariable<bool> isFindPartsByVolumePanelOpen;
    [SerializeField]
    private ScriptableVariable<Dictionary<string, GameObject>> selectedInteractableGameObjects;
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen;

    [Header("Events")]
    [SerializeField]
    private ScriptableEventInvoker<bool> onPartsListToggle;
    [SerializeField]
    private ScriptableEventInvoker<bool> showOnlySparePartsEvent;
    [SerializeField]
    private ScriptableEventInvoker findPartsBySimilarityEvent;

    public static Action OnMenuOpen;

    [Header("Scripts")]
    public SceneObjectsListManager PartsListManager;
    [SerializeField]
    private MinimizerByDrag dragElement;
    [Header("Data")]
    private bool ignorePanelOpen = false;

    private CanvasGroup canvasGroup;
    private Panel panel;
    Panel mainPanel;

    /// <summary>
    /// Layout captured in Awake and captured again in the mobile branch of ToggleMobileView before
    /// the panel is stretched; the desktop branch restores these values.
    /// </summary>
    private Vector2 originalAnchorMin;
    private Vector2 originalAnchorMax;
    private Vector2 originalOffsetMin;
    private Vector2 originalOffsetMax;
    private FrontlineImage panelBackgroundImage;
    private RectTransform rectTransform;
    ContextMenuItemData[] contextMenuItems;
    private UIRadiuses.Type originalRounding;
    private bool haveSubsystems;
    private bool isVirtualRoomActivated;
    private bool isCustomInteractionEditMode;

    public event Action<bool> onSubSystemToggle;

    public bool IsSubsystemPanelOpen { get; private set; }

    /// <summary>
    /// Remembers which sub-panel was opened last, so reopening the outer panel with both sub-panels
    /// closed brings back the same one. Starts as the parts list.
    /// </summary>
    private bool isPartsListSelected = true;

    private void Awake()
    {
        Instance = this;

        InitContextMenuItems();
        TryGetComponent(out panel);

        canvasGroup = GetComponent<CanvasGroup>();

        toolsButton.clicked += ShowContextMenu;

        isShowingSpareParts.Value = false;

        // Opening either sub-panel records it as the selected one and opens the outer panel,
        // unless the guard is set.
        partsListPanel.OnOpen.AddListener(delegate { isPartsListSelected = true; if (!ignorePanelOpen) panel.OpenPanel(); });
        subSystemsPanel.OnOpen.AddListener(delegate { isPartsListSelected = false; if (!ignorePanelOpen) panel.OpenPanel(); });

        // When the outer panel opens with neither sub-panel open, the last-selected one is
        // reopened. The guard stops that sub-panel's own listener from calling panel.OpenPanel
        // again during the outer open.
        panel.OnOpen.AddListener(() => {
            if (!subSystemsPanel.IsPanelOpen && !partsListPanel.IsPanelOpen) {
                ignorePanelOpen = true;
                if (isPartsListSelected) partsListPanel.OpenPanel();
                else subSystemsPanel.OpenPanel();
                ignorePanelOpen = false;
            }
        });
        panel.OnOpen.AddListener(() => {
            // Object controllers are switched off while the menu is open and switched back on by
            // the matching close listener.
            ObjectsController.SetAllControllers?.Invoke(false);
        });

        // Closing a sub-panel closes the outer panel only if it was the last one open (see
        // OnSubPanelClose).
        partsListPanel.OnClose.AddListener(OnSubPanelClose);
        subSystemsPanel.OnClose.AddListener(delegate { IsSubsystemPanelOpen = false; });
        subSystemsPanel.OnClose.AddListener(OnSubPanelClose);
        // Closing the outer panel closes both sub-panels and reports both lists as off.
        panel.OnClose.AddListener(() => {
            partsListPanel.ClosePanel();
            subSystemsPanel.ClosePanel();

            onSubSystemToggle?.Invoke(false);
            this.onPartsListToggle.Invoke(false);
        });
        panel.OnClose.AddListener(() => {
            ObjectsController.SetAllControllers?.Invoke(true);
        });

        VirtualRoomManager.OnRoomStateEvent += OnVirtualRoomState;

        // Both handlers are removed in OnDestroy, together with the room-state and orientation
        // handlers.
        isPartsListPanelOpen.OnValueChanged += OnTogglePartsList;
        isSubSystemsPanelOpen.OnValueChanged += OnToggleSubSystems;

        isDigitalTwinOpen.Connect(this, OnDigitalTwinOpenChanged);

        if (ScreenSizeManager.HasInstance)
        {
            ScreenSizeManager.Instance.onOrientationChanged += OnOrientationChanged;
        }

        rectTransform = GetComponent<RectTransform>();
        panelBackgroundImage = GetComponent<FrontlineImage>();
        // Desktop layout saved here so ToggleMobileView can restore it.
        originalAnchorMin = rectTransform.anchorMin;
        originalAnchorMax = rectTransform.anchorMax;
        originalOffsetMin = rectTransform.offsetMin;
        originalOffsetMax = rectTransform.offsetMax;
    }

    private void ShowContextMenu()
    {
        // The context menu is anchored to the tools button's RectTransform; without one, no menu
        // is shown.
        var rectTransform = toolsButton.TryGetComponent(out RectTransform component) ? component : null;
        if (rectTransform == null)
            return;

        FrontlineContextMenuManager.OpenContextMenu(null, false, rectTransform, false, contextMenuItems);
    }

    void InitContextMenuItems()
    {
        // Text and IsVisible are delegates rather than fixed values, so the spare-parts label and
        // the visibility of "Select similar parts" follow the current state whenever they are
        // read.
        contextMenuItems = new ContextMenuItemData[] {
            new() {
                Text = () => "Search settings",
                Callback = () => {
                    isSearchSettingPanelOpen.Value = !isSearchSettingPanelOpen.Value;
                },
            },
            new() {
                Text = () => isShowingSpareParts.Value ? "Show all parts" : "Show only spare parts",
                Callback = () => {
                    // Sends the inverse of the current flag; the flag itself is not changed here.
                    showOnlySparePartsEvent.Invoke(!isShowingSpareParts.Value);
                },
            },
            new() {
                Text = () => "Select by material",
                Callback = () => {
                    isFindPartsByMaterialPanelOpen.Value = true;
                },
            },
            new() {
                Text = () => "Select by volume",
                Callback = () => {
                    isFindPartsByVolumePanelOpen.Value = true;
                },
            },
            new() {
                Text = () => "Select similar parts",
                IsVisible = () => selectedInteractableGameObjects.Value is {Count: > 0},
                Callback = findPartsBySimilarityEvent.Invoke
            },
        };
    }

    private void Start()
    {
        // Initial subsystem check that does not force the parts list open.
        CheckMainDeviceSubsystems(false);
        SetToBlockMouseClickOn3D();

        SceneRefs.instance.customInteractionEditor.onEnable += OnCustomInteractionState;
        mainPanel = GetComponent<Panel>();
        // Invoking OnClose directly runs every close listener. Both sub-panels close, both lists
        // report off and controllers are re-enabled, so the menu starts in a known closed state.
        mainPanel.OnClose.Invoke();

        // Resetting both variables reaches OnTogglePartsList and OnToggleSubSystems through the
        // subscriptions made in Awake.
        closeButton.clicked += () =>
        {
            onPartsListToggle.Invoke(false);
            isPartsListPanelOpen.Value = false;
            isSubSystemsPanelOpen.Value = false;
        };

        splitScreenButton.onValueChanged += ToggleSplitScreen;

        // Read before ToggleMobileView sets the mobile radius to None, so the desktop branch can
        // restore it.
        originalRounding = GetComponent<FrontlineImage>().Radius;

        ToggleMobileView();
    }

    private void SetToBlockMouseClickOn3D()
    {
        camera[] cams = FindObjectsOfType<camera>(true);

        foreach (camera c in cams)
        {
            if (c != null && c.gameObject != null)
            {
                camera.AddUIElementToIgnore(gameObject, false);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Moving to the last sibling draws the menu above its siblings.
        transform.SetAsLastSibling();
    }

    private void OnSubPanelClose()
    {
        // Interaction is disabled only after the last sub-panel closes; while either is open, the
        // outer panel stays up.
        if (partsListPanel.IsPanelOpen || subSystemsPanel.IsPanelOpen)
            return;

        panel.ClosePanel();
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// The outer panel opens first, then the parts list is closed and deactivated, list switching
    /// is turned off and the subsystems panel is opened and made interactive.
    /// </summary>
    public void OpenSubSystems()
    {
        IsSubsystemPanelOpen = true;
        panel.OpenPanel();
        partsListPanel.ClosePanel();
        EnableSwitchLists(false);
        EnableSubsystems(true);

        partsListPanel.gameObject.SetActive(false);

        subSystemsPanel.OpenPanel();
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        onSubSystemToggle?.Invoke(true);
    }

    public void OpenPartsList()
    {
        panel.OpenPanel();
        partsListPanel.OpenPanel();
        subSystemsPanel.gameObject.SetActive(false);
        partsListPanel.gameObject.SetActive(true);
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        subSystemsPanel.ClosePanel();
        onPartsListToggle.Invoke(true);
        // Switching between lists is allowed only while the parts catalog is not being edited.
        EnableSwitchLists(!PartsListManager.IsEditingPartsCatalog);
    }

    public void OnTogglePartsList(bool isOn)
    {
        if (isOn)
        {
            OpenPartsList();
        }
        else
        {
            panel.ClosePanel();
            partsListPanel.ClosePanel();
            onPartsListToggle.Invoke(false);
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

    public void OnToggleSubSystems(bool isOn)
    {
        if (isOn)
        {
            OpenSubSystems();
        }
        else
        {
            panel.ClosePanel();
            subSystemsPanel.ClosePanel();
            this.onSubSystemToggle?.Invoke(false);
        }
    }

    public void AttachToRightScrollbars()
    {
        partsListScrollbar.SetAnchors(false);
        partsListScrollbar.anchoredPosition = new Vector2(3, 0);
        subSystemsScrollbar.SetAnchors(false);
    }

    private void CheckMainDeviceSubsystems()
    {
        CheckMainDeviceSubsystems(true);
    }

    private void CheckMainDeviceSubsystems(bool openPartsCatalog)
    {
        // If the manager, its data or the scene data is missing, haveSubsystems keeps its previous
        // value and no refresh happens.
        if (UIDataUIManager.Instance != null && UIDataUIManager.Instance.UIData != null && UIDataUIManager.Instance.UIData.SceneData != null)
        {
            var mainDevice = UIDataUIManager.Instance.UIData.SceneData.MainDevice;
            if (mainDevice != null && mainDevice.SubDevices != null)
            {
                // For example, a main device with zero sub-devices gives false, and so does a
                // missing device or sub-device list.
                haveSubsystems = mainDevice.SubDevices.Count > 0;
            } else {
                haveSubsystems = false;
            }

            RefreshSubsystemsState(openPartsCatalog);
        }
    }

    private void OnVirtualRoomState(bool virtualRoomActivated)
    {
        isVirtualRoomActivated = virtualRoomActivated;

        RefreshSubsystemsState(false);
    }

    public bool HasSubsystems()
    {
        // Recomputes the flag before returning it, without forcing the parts list open.
        CheckMainDeviceSubsystems(false);

        return haveSubsystems;
    }

    private void OnCustomInteractionState(bool state)
    {
        isCustomInteractionEditMode = state;
        RefreshSubsystemsState();
    }

    private void RefreshSubsystemsState(bool openPartsCatalogPanel = true)
    {
        // All three conditions must hold. For example, a device with sub-devices inside an active
        // virtual room gives EnableSubsystems(false), which also resets the subsystems manager.
        EnableSubsystems(haveSubsystems && !isVirtualRoomActivated && !isCustomInteractionEditMode, openPartsCatalogPanel);
    }

    public void EnableSubsystems(bool enable, bool openPanel = true)
    {
        // Disabling resets all subsystems and closes the subsystems panel. If openPanel is true,
        // the parts list is opened under the guard so the outer panel isn't opened by that call.
        if (!enable)
        {
            SubSystemsManager.Instance.ResetAll();
            Show(false);
            ignorePanelOpen = true;
            if (openPanel) partsListPanel.OpenPanel();
            ignorePanelOpen = false;
        }

        // The subsystems panel's GameObject stays active only while subsystems are enabled.
        subSystemsPanel.gameObject.SetActive(enable);
    }

    public void OpenPartsListPanel()
    {
        // OnMenuOpen listeners run before the parts list opens.
        OnMenuOpen?.Invoke();
        OpenPartsList();
    }

    public bool IsOpen()
    {
        return panel.IsPanelOpen;
    }

    private void OnDestroy()
    {
        VirtualRoomManager.OnRoomStateEvent -= OnVirtualRoomState;

        isPartsListPanelOpen.OnValueChanged -= OnTogglePartsList;
        isSubSystemsPanelOpen.OnValueChanged -= OnToggleSubSystems;

        if (ScreenSizeManager.HasInstance)
        {
            ScreenSizeManager.Instance.onOrientationChanged -= OnOrientationChanged;
        }
    }

    public void ToggleMobileView()
    {
        // On mobile, the current layout is saved first, then the panel is stretched to fill its
        // parent with square corners, and drag is replaced by the split-screen button.
        if (ApplicationConfig.IsMobile())
        {
            dragElement.enabled = false;
            dragIcon.SetActive(false);

            originalAnchorMin = rectTransform.anchorMin;
            originalAnchorMax = rectTransform.anchorMax;
            originalOffsetMin = rectTransform.offsetMin;
            originalOffsetMax = rectTransform.offsetMax;

            splitScreenButton.gameObject.SetActive(true);

            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);

            Tools.Functions.ExpandRectTransform(rectTransform);

            panelBackgroundImage.Radius = UIRadiuses.Type.None;
            panelBackgroundImage.ApplyStyle();
        }
        else
        {
            dragElement.enabled = true;
            dragIcon.SetActive(true);
            // Desktop restores the saved anchors, offsets and rounding and re-enables dragging.
            rectTransform.anchorMin = originalAnchorMin;
            rectTransform.anchorMax = originalAnchorMax;
            rectTransform.offsetMin = originalOffsetMin;
            rectTransform.offsetMax = originalOffsetMax;

            splitScreenButton.gameObject.SetActive(false);

            panelBackgroundImage.Radius = originalRounding;
            panelBackgroundImage.ApplyStyle();
        }
    }

    private void OnOrientationChanged()
    {
        // Any orientation other than the two landscape ones is treated as portrait.
        bool isLandscape = Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight;

        // Only applies while split screen is on: landscape uses the right section with 0.7f, other
        // orientations the bottom section with 0.4f.
        if (splitScreenButton.isOn)
            Tools.Functions.ExpandRectTransform(rectTransform, isLandscape ? Tools.Functions.ScreenSection.Right : Tools.Functions.ScreenSection.Bottom, isLandscape ? 0.7f : 0.4f);
    }

    private void ToggleSplitScreen(bool isSplitScreen)
    {
        if (isSplitScreen)
        {
            OnOrientationChanged();
        }
        else
        {
            // Leaving split screen stretches the panel back to its full area.
            Tools.Functions.ExpandRectTransform(rectTransform);
        }
    }

    public void SetEditingState(bool state)
    {
        PartsListManager.SetEditingState(state);
    }

    public void EnableSwitchLists(bool state)
    {
        supportSwitchPartsList.Value = state;
    }

    public void SetPartsCatalogListToggleTitle(string name)
    {
        // The title is changed only when the button has a text reference.
        FrontlineText text = partListButton.textRef;
        if (text == null)
        {
            return;
        }

        text.text = name;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover state is shared so other code can tell whether the pointer is over the menu.
        isFocusedOnPartsList.Value = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isFocusedOnPartsList.Value = false;
    }

    public void OpenPanel()
    {
        // This toggles the main panel, so calling it while open closes the menu.
        mainPanel.Toggle();
    }

    public void Show(bool state)
    {
        if (state)
            subSystemsPanel.OpenPanel();
        else
            subSystemsPanel.ClosePanel();
    }

    void OnDigitalTwinOpenChanged(bool state)
    {
        // Any digital-twin change clears the spare-parts flag; closing the twin also sends
        // show-all-parts.
        isShowingSpareParts.Value = false;
        if (!state)
            showOnlySparePartsEvent.Invoke(false);
    }
}
