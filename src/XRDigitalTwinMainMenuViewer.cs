/*
 * Keeps the digital twin main menu in the virtual room in step with shared scriptable variables.
 * It shows or hides each feature toggle from the active device, the support flags and the viewer's
 * role, and writes button presses back into the matching open-state variables. Awake connects
 * listeners, wires the button callbacks and resets a set of variables. Start draws the initial
 * state, connects the remaining listeners and draws the top bar. Most visibility passes through
 * IsVisibleInVirtualRoom, and each visibility change ends in ToggleDividers so the two dividers
 * follow the buttons.
 */
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using Extensions = System.String;

///<summary>Manages the Main menu in the virtual room.</summary>
public class XRDigitalTwinMainMenuViewer : MonoBehaviour
{
    [Header("Menus")]
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private Page digitalTwinMainMenuPage;
    
    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isMainMenuVisible;
    [SerializeField] private ScriptableVariable<Device> activeDevice;
    [SerializeField] private ScriptableVariable<bool> isNoDeviceOpen;
    [SerializeField] private ScriptableVariable<bool> supportPartsList;
    [SerializeField] private ScriptableVariable<bool> supportSubSystems;
    [SerializeField] private ScriptableVariable<bool> supportHotSpots;
    [SerializeField] private ScriptableVariable<bool> supportOperations;
    [SerializeField] private ScriptableVariable<bool> supportProcedures;
    [SerializeField] private ScriptableVariable<bool> isHotspotsToggledOn;
    [SerializeField] private ScriptableVariable<bool> isPartsListOpen;
    [SerializeField] private ScriptableVariable<bool> isSubSystemsOpen;
    [SerializeField] private ScriptableVariable<bool> isProceduresPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isOperationsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomRunning;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomHost;
    [SerializeField] private ScriptableVariable<bool> isArOpen;
    [SerializeField] private ScriptableVariable<bool> supportXRay;
    [SerializeField] private ScriptableVariable<bool> isXRayOn;
    [SerializeField] private ScriptableVariable<bool> isExtractPanelOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isBookmarksPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedurePageOpen;
    
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker<bool> toggleHotSpotsEvent;
    [SerializeField] private ScriptableEventInvoker<bool> subsystemsXRayChangedEvent;
    [SerializeField] private ScriptableEventInvoker makeAllSolidEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;
    [SerializeField] private ScriptableEventListener<bool> requestToggleXRayEvent;

    [Header("Dividers UI")]
    [SerializeField] private GameObject visualModesDivider;
    [SerializeField] private GameObject otherButtonsDivider;
    
    [Header("Buttons")]
    [SerializeField] private FrontlineButton partsCatalogToggle;
    [SerializeField] private FrontlineButton subsystemsToggle;
    [SerializeField] private FrontlineButton hotSpotsToggle;
    [SerializeField] private FrontlineButton operationsToggle;
    [SerializeField] private FrontlineButton proceduresToggle;
    [SerializeField] private FrontlineButton bookmarksToggle;
    [SerializeField] private FrontlineButton xRayToggle;
    [SerializeField] private FrontlineButton extractToggle;

    private bool isMenuPinned;
    /// <summary>
    /// Set when x-ray is turned on through SetXRayState and cleared when it is turned off; it
    /// decides which event the next off request raises.
    /// </summary>
    private bool wasSubSystemXRayed;
    
    
    /// <summary>
    /// Only a host, or a user outside a running virtual room, sees the controls. Running false
    /// gives true whatever the host flag; running true with host false gives false; running true
    /// with host true gives true.
    /// </summary>
    private bool IsVisibleInVirtualRoom => !isVirtualRoomRunning.Value || isVirtualRoomHost.Value;
    
    
    #region Init
    private void Awake()
    {
        InitEvents();
        InitButtons();
        // Runs after InitEvents, so any change notifications these writes raise reach the handlers
        // connected there.
        ResetVariables();
    }

    private void InitEvents()
    {
        // The external request event and the X-ray button, which is wired in HandleXrayEvents,
        // both end in SetXRayState.
        ScriptableDataUtils.Connect(requestToggleXRayEvent, this, SetXRayState);
        // Variable-to-button updates use SetIsOnWithoutNotify so that mirroring a value does not
        // fire onValueChanged and write the variable back.
        ScriptableDataUtils.Connect(isBookmarksPanelOpen, this, bookmarksToggle.SetIsOnWithoutNotify);
        ScriptableDataUtils.Connect(isHotspotsToggledOn, this, hotSpotsToggle.SetIsOnWithoutNotify);
        // SetMainMenuPage listens to both the digital twin flag and the procedure flag, so its
        // state argument comes from whichever of them changed.
        ScriptableDataUtils.Connect(isDigitalTwinOpen, this, SetMainMenuPage);
        // Both immersive-room flags feed the same handler, which reads the host flag itself.
        ScriptableDataUtils.Connect(isImmersiveRoomOpen, this, OnImmersiveRoomStateChanged);
        ScriptableDataUtils.Connect(isHostInImmersiveRoom, this, OnImmersiveRoomStateChanged);
        ScriptableDataUtils.Connect(isMainMenuVisible, this, ToggleMenuVisibility);
        ScriptableDataUtils.Connect(isPlacingAr, this, OnPlacingArStateChanged);
        ScriptableDataUtils.Connect(isProcedureOpen, this, SetMainMenuPage);
    }

    private void InitButtons()
    {
        // This is the button-to-variable direction; the reverse direction is connected in
        // InitEvents, OnEnable and Start.
        subsystemsToggle.onValueChanged += x => isSubSystemsOpen.Value = x;
        partsCatalogToggle.onValueChanged += x => isPartsListOpen.Value = x;
        hotSpotsToggle.onValueChanged += x => isHotspotsToggledOn.Value = x;
        operationsToggle.onValueChanged += x => isOperationsPanelOpen.Value = x;
        proceduresToggle.onValueChanged += x => isProceduresPanelOpen.Value = x;
        bookmarksToggle.onValueChanged += x => isBookmarksPanelOpen.Value = x;
    }

    /// <summary>
    /// Each time this component wakes, it forces the digital twin open and the main menu shown, and
    /// turns hotspots, the extract panel and the parts list off.
    /// </summary>
    private void ResetVariables()
    {
        isDigitalTwinOpen.Value = true;
        isHotspotsToggledOn.Value = false;
        isExtractPanelOpen.Value = false;
        isPartsListOpen.Value = false;
        isMainMenuVisible.Value = true;
    }

    /// <summary>
    /// Switches page only when the state is true and no procedure is open. For example,
    /// isDigitalTwinOpen becoming true while isProcedureOpen is false switches pages. A change of
    /// isProcedureOpen never switches, because either the state is false or a procedure is open.
    /// The top bar is redrawn in every case.
    /// </summary>
    private void SetMainMenuPage(bool state)
    {
        if (state && !isProcedureOpen.Value)
        {
            PagesService.SwitchPage(digitalTwinMainMenuPage);
        }
        
        DrawTopBar();
    }

    private void Start()
    {
        // DrawInitState runs before the listeners below are connected, so it works from the
        // variables' current values.
        DrawInitState();
        ScriptableDataUtils.Connect(isProceduresPanelOpen, this, SetProceduresPanelToggleActiveState);
        ScriptableDataUtils.Connect(isOperationsPanelOpen, this, ToggleOperationsToggleActiveState);
        SceneRefs.AddUIElementToIgnore(gameObject, true);
        
        HandleXrayEvents();

        HandleExtractEvents();
        
        DrawTopBar();
    }

    /// <summary>
    /// The title comes from the active digital twin's procedure name, and the close button raises
    /// exitDigitalTwinEvent. The top bar is redrawn from Start and from every SetMainMenuPage call.
    /// </summary>
    private void DrawTopBar()
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData
        {
            Title = activeDigitalTwin.Value.ProcedureName,
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowBack = false,
            ShowClose = true,
            OnCloseClicked = exitDigitalTwinEvent.Invoke,
        });
    }
    
    private void HandleExtractEvents()
    {
        // Extract toggle presses only write isExtractPanelOpen; the extract panel viewer reacts to
        // that variable.
        extractToggle.onValueChanged += SetExtractPanelState;
    }

    /// <summary>
    /// The support flag drives visibility here together with extract being enabled, matching
    /// DrawInitState.
    /// </summary>
    private void HandleXrayEvents()
    {
        ScriptableDataUtils.Connect(supportXRay, this, x => SetXRayToggleVisibility(IsExtractEnabled() && x));
        // The variable is mirrored to the button without notify, and the current value is applied
        // once on the next line so that the button starts in step.
        ScriptableDataUtils.Connect(isXRayOn, this, SetXRayToggleState);
        SetXRayToggleState(isXRayOn.Value);
        xRayToggle.onValueChanged += SetXRayState;
    }

    #endregion //Init

    #region Ui Changes

    /// <summary>
    /// visualModesDivider shows when controls are visible and either the extract toggle is active
    /// in the hierarchy or x-ray is supported. otherButtonsDivider needs any of the hotspot,
    /// operation or procedure support flags. activeInHierarchy also reads false while a parent
    /// object is inactive.
    /// </summary>
    private void ToggleDividers()
    {
        visualModesDivider.SetActive(IsVisibleInVirtualRoom && (extractToggle.gameObject.activeInHierarchy || supportXRay.Value));
        otherButtonsDivider.SetActive(IsVisibleInVirtualRoom && (supportHotSpots.Value || supportOperations.Value || supportProcedures.Value));
    }
    
    /// <summary>
    /// This bool overload lets DrawInitState subscribe to the virtual-room running and host
    /// variables. The value is ignored and everything is redrawn, because IsVisibleInVirtualRoom
    /// depends on both variables.
    /// </summary>
    private void DrawInitState(bool temp)
    {
        DrawInitState();
    }

    /// <summary>
    /// The order matters. OnDeviceChanged may show the hotspots toggle and set operations
    /// visibility, but OnSupportHotSpotsStateChanged then hides hotspots and
    /// OnSupportOperationsStateChanged resets operations from the flag. Later ToggleDividers calls
    /// recompute the divider set by OnMainDeviceStateChanged. Extract visibility comes last, so the
    /// visual-modes divider sees the toggle's final state.
    /// </summary>
    private void DrawInitState()
    {
        OnDeviceChanged(activeDevice.Value);
        OnMainDeviceStateChanged(isNoDeviceOpen.Value);
        OnSupportPartsListStateChanged(supportPartsList.Value);
        OnSupportSubSystemsStateChanged(supportSubSystems.Value);
        OnSupportHotSpotsStateChanged(supportHotSpots.Value);
        OnSupportOperationsStateChanged(supportOperations.Value);
        OnSupportProceduresStateChanged(supportProcedures.Value);
        OnBookmarksPanelStateChanged();
        SetXRayToggleVisibility(IsXraySupported());
        SetExtractToggleVisibility(IsExtractEnabled());
    }

    /// <summary>
    /// Extract is enabled only when ApplicationConfig.IsSeperatedMeshes is false. IsXraySupported
    /// additionally requires supportXRay, so separated meshes hide x-ray whatever that flag says.
    /// </summary>
    public bool IsExtractEnabled()
    {
        return !ApplicationConfig.IsSeperatedMeshes;
    }

    public bool IsXraySupported()
    {
        return IsExtractEnabled() && supportXRay.Value;
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable, so while the component is
    /// disabled it ignores these variables.
    /// </summary>
    private void OnEnable()
    {
        activeDevice.OnValueChanged += OnDeviceChanged;
        isNoDeviceOpen.OnValueChanged += OnMainDeviceStateChanged;
        supportPartsList.OnValueChanged += OnSupportPartsListStateChanged;
        supportSubSystems.OnValueChanged += OnSupportSubSystemsStateChanged;
        supportHotSpots.OnValueChanged += OnSupportHotSpotsStateChanged;
        supportOperations.OnValueChanged += OnSupportOperationsStateChanged;
        supportProcedures.OnValueChanged += OnSupportProceduresStateChanged;
        isPartsListOpen.OnValueChanged += SetPartsCatalogToggleActiveState;
        isSubSystemsOpen.OnValueChanged += SetSubSystemsToggleActiveState;
        isVirtualRoomRunning.OnValueChanged += DrawInitState;
        isVirtualRoomHost.OnValueChanged += DrawInitState;
        // Entering or leaving AR reruns the hotspots handler.
        isArOpen.OnValueChanged += OnSupportHotSpotsStateChanged;
        isBookmarksPanelOpen.OnValueChanged += SetBookmarksPanelToggleActiveState;
    }

    private void OnDisable()
    {
        activeDevice.OnValueChanged -= OnDeviceChanged;
        isNoDeviceOpen.OnValueChanged -= OnMainDeviceStateChanged;
        supportPartsList.OnValueChanged -= OnSupportPartsListStateChanged;
        supportSubSystems.OnValueChanged -= OnSupportSubSystemsStateChanged;
        supportHotSpots.OnValueChanged -= OnSupportHotSpotsStateChanged;
        supportOperations.OnValueChanged -= OnSupportOperationsStateChanged;
        supportProcedures.OnValueChanged -= OnSupportProceduresStateChanged;
        isPartsListOpen.OnValueChanged -= SetPartsCatalogToggleActiveState;
        isSubSystemsOpen.OnValueChanged -= SetSubSystemsToggleActiveState;
        isVirtualRoomRunning.OnValueChanged -= DrawInitState;
        isVirtualRoomHost.OnValueChanged -= DrawInitState;
        isArOpen.OnValueChanged -= OnSupportHotSpotsStateChanged;
        isBookmarksPanelOpen.OnValueChanged -= SetBookmarksPanelToggleActiveState;
    }

    private void SetPartsCatalogToggleActiveState(bool state)
    {
        partsCatalogToggle.SetIsOnWithoutNotify(state);
    }

    private void SetSubSystemsToggleActiveState(bool state)
    {
        subsystemsToggle.SetIsOnWithoutNotify(state);
    }

    private void SetBookmarksPanelToggleActiveState(bool state)
    {
        bookmarksToggle.SetIsOnWithoutNotify(state);
    }

    private void SetProceduresPanelToggleActiveState(bool state)
    {
        proceduresToggle.SetIsOnWithoutNotify(state);
    }

    private void ToggleOperationsToggleActiveState(bool isOn)
    {
        operationsToggle.SetIsOnWithoutNotify(isOn);
    }

    /// <summary>
    /// Outside a procedure, placing AR hides the main menu and finishing the placement shows it
    /// again. Inside a procedure, the procedure page is hidden and shown instead, and the main menu
    /// is left alone.
    /// </summary>
    private void OnPlacingArStateChanged(bool state)
    {
        if (!isProcedureOpen.Value)
        {
            isMainMenuVisible.Value = !state;
            return;
        }
        
        isProcedurePageOpen.Value = !state;
    }

    private void ToggleMenuVisibility(bool isVisible)
    {
        mainMenu.SetActive(isVisible);
    }

    /// <summary>
    /// A null device is ignored and leaves the toggles as they were. A null DeviceLocations makes
    /// the lifted comparison false, which hides the hotspots toggle.
    /// </summary>
    private void OnDeviceChanged(Device device)
    {
        if (device == null)
            return;
        
        hotSpotsToggle.gameObject.SetActive(IsVisibleInVirtualRoom && device.DeviceLocations?.Length > 0);
        // hasOperations needs an interaction module plus either operation buttons or custom
        // buttons. A null OperationButtons compares false and falls through to CustomButtons; for
        // example, a module with null OperationButtons and two CustomButtons gives true.
        bool hasOperations = device.InteractionModule != null &&
                             ((device.InteractionModule.OperationButtons?.Length > 0) ||
                              device.CustomButtons.Length > 0);
        OnSupportOperationsStateChanged(hasOperations);
        // Extensions aliases System.String, so this is string.IsNullOrEmpty. A null or empty
        // custom name falls back to the label Operations.
        operationsToggle.textRef.text = Extensions.IsNullOrEmpty(device.CustomOperationsName) ? "Operations" : device.CustomOperationsName;
    }

    private void OnMainDeviceStateChanged(bool enabled)
    {
        otherButtonsDivider.gameObject.SetActive(IsVisibleInVirtualRoom && enabled);
        // The procedures toggle needs visibility, this flag and procedure support together. For
        // example, a host in a running room with the flag true but supportProcedures false hides
        // it.
        proceduresToggle.gameObject.SetActive(IsVisibleInVirtualRoom && enabled && supportProcedures.Value);
    }

    private void OnSupportPartsListStateChanged(bool state)
    {
        partsCatalogToggle.gameObject.SetActive(IsVisibleInVirtualRoom && state);
        ToggleDividers();
    }

    private void OnSupportSubSystemsStateChanged(bool state)
    {
        subsystemsToggle.gameObject.SetActive(false);
        ToggleDividers();
    }

    private void OnBookmarksPanelStateChanged()
    {
        ToggleDividers();
    }

    private void OnSupportHotSpotsStateChanged(bool state)
    {
        hotSpotsToggle.gameObject.SetActive(false);
        ToggleDividers();
    }

    private void OnSupportOperationsStateChanged(bool state)
    {
        operationsToggle.gameObject.SetActive(IsVisibleInVirtualRoom && state);
        ToggleDividers();
    }

    private void OnSupportProceduresStateChanged(bool state)
    {
        proceduresToggle.gameObject.SetActive(IsVisibleInVirtualRoom && state);
        ToggleDividers();
    }

    /// <summary>
    /// state is the value of whichever immersive flag changed. A non-host entering hides the main
    /// menu, and any true value hides the bookmarks toggle. False values change nothing here. For
    /// example, isHostInImmersiveRoom turning true gives state true with the host flag true, so the
    /// menu stays and the bookmarks toggle hides.
    /// </summary>
    private void OnImmersiveRoomStateChanged(bool state)
    {
        if (state && !isHostInImmersiveRoom.Value)
        {
            isMainMenuVisible.Value = false;
        }

        if (state)
        {
            bookmarksToggle.gameObject.SetActive(false);
        }
    }
    #endregion

    #region X-Ray

    /// <summary>
    /// Turning x-ray on raises the subsystem event with true and records it. Turning it off raises
    /// the subsystem event with false if x-ray was recorded as on, and makeAllSolidEvent otherwise.
    /// For example, on then off raises true then false, while on, off, off raises true, false, then
    /// makeAllSolid.
    /// </summary>
    private void SetXRayState(bool state)
    {
        if (state)
        {
            subsystemsXRayChangedEvent.Invoke(true);
            wasSubSystemXRayed = true;
        }
        else
        {
            if (wasSubSystemXRayed)
            {
                subsystemsXRayChangedEvent.Invoke(false);
            }
            else
            {
                makeAllSolidEvent.Invoke();
            }

            wasSubSystemXRayed = false;
        }
    }

    private void SetXRayToggleState(bool state)
    {
        xRayToggle.SetIsOnWithoutNotify(state);
    }
    
    private void SetXRayToggleVisibility(bool state)
    {
        // Visibility still requires IsVisibleInVirtualRoom. The dividers are recomputed because
        // visualModesDivider depends on x-ray support.
        xRayToggle.gameObject.SetActive(IsVisibleInVirtualRoom && state);
        ToggleDividers();
    }
    #endregion
    
    #region Extract

    private void SetExtractPanelState(bool state)
    {
        isExtractPanelOpen.Value = state;
    }

    private void SetExtractToggleVisibility(bool state)
    {
        // The dividers are recomputed after this change because visualModesDivider reads the
        // extract toggle's activeInHierarchy.
        extractToggle.gameObject.SetActive(IsVisibleInVirtualRoom && state);
        ToggleDividers();
    }
    #endregion
}
