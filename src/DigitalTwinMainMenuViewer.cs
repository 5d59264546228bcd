/*
 * Drives the lateral digital twin menu: it shows or hides each tool toggle from shared scriptable
 * variables and writes toggle clicks back into those variables. The sync runs both ways. Toggle
 * clicks write variables through onValueChanged, and variable changes push back through
 * SetIsOnWithoutNotify, so an echo cannot start a loop. Visibility of the tool toggles and
 * dividers is gated by isVisibleInVirtualRoom, which hides them for guests in a running virtual
 * room. DrawInitState redraws from current values on Start, on scene reset and on virtual room
 * changes. The exit button closes the editor when it is open, otherwise it exits the twin.
 */
using DG.Tweening;
using Frontline;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using SELVEVIK.VirtualRooms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the digital twin main menu, being the lateral one that allows to open other panels and access all the tools.
/// </summary>
public class DigitalTwinMainMenuViewer : MonoBehaviour
  {
    [Header("Menus")]
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private GameObject digitalTwinToolsMenu;
    [SerializeField] private FrontlineText titleText;
    [SerializeField] private FrontlineButton exitButton;
    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isMainMenuVisible;
    [SerializeField] private ScriptableVariable<Device> activeDevice;
    [SerializeField] private ScriptableVariable<bool> isNoDeviceOpen;
    [SerializeField] private ScriptableVariable<bool> displayPartsList;
    [SerializeField] private ScriptableVariable<bool> displaySubSystems;
    [SerializeField] private ScriptableVariable<bool> displayHotSpots;
    [SerializeField] private ScriptableVariable<bool> displayOperations;
    [SerializeField] private ScriptableVariable<bool> displayProcedures;
    [SerializeField] private ScriptableVariable<bool> isHotspotsToggledOn;
    [SerializeField] private ScriptableVariable<bool> isPartsListOpen;
    [SerializeField] private ScriptableVariable<bool> isSubSystemsOpen;
    [SerializeField] private ScriptableVariable<bool> isProceduresPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isOperationsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomRunning;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomHost;
    [SerializeField] private ScriptableVariable<bool> isArOpen;
    [SerializeField] private ScriptableVariable<bool> supportXRay;
    [SerializeField] private ScriptableVariable<bool> supportSlicer;
    [SerializeField] private ScriptableVariable<bool> isXRayOn;
    [SerializeField] private ScriptableVariable<bool> isSlicerOn;
    /// <summary>
    /// A null value hides the procedures toggle in SetProcedureToggleState; a non-null value sets
    /// supportSlicer through SetSupportSlicer.
    /// </summary>
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isBookmarksPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
    [SerializeField] private ScriptableVariable<bool> isXRayDevice;
    /// <summary>
    /// Target transforms that OnDigitalTwinEditorOpenChanged tweens the menu between.
    /// </summary>
    [SerializeField] private ScriptableVariable<Transform> digitalTwinMainMenuPositionInEditor;
    [SerializeField] private ScriptableVariable<Transform> digitalTwinMainMenuPositionInViewer;
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker<bool> toggleHotSpotsEvent;
    [SerializeField] private ScriptableEventListener onResetScene;
    [SerializeField] private ScriptableEventInvoker<bool> subsystemsXRayChangedEvent;
    [SerializeField] private ScriptableEventInvoker makeAllSolidEvent;
    [SerializeField] private ScriptableEventInvoker onCloseEditorPressedEvent;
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
    [SerializeField] private FrontlineButton slicerToggle;
    private MenuScaler menuScaler;
    /// <summary>
    /// True outside a virtual room or for its host; for example running=true and host=false gives
    /// false, which hides every toggle and divider gated on it.
    /// </summary>
    private bool isVisibleInVirtualRoom => !isVirtualRoomRunning.Value || isVirtualRoomHost.Value;
    private bool isMenuPinned;
    private bool wasSubSystemXRayed;

    private void Awake()
    {
      // Clicking these toggles writes the matching shared variable, which other listeners react
      // to.
      subsystemsToggle.onValueChanged += value => isSubSystemsOpen.Value = value;
      partsCatalogToggle.onValueChanged += value => isPartsListOpen.Value = value;
      hotSpotsToggle.onValueChanged += value => isHotspotsToggledOn.Value = value;
      //Set actionboard value from the command (when hotspots disappear by host it doesn't change the value of button of the event)
      isBookmarksPanelOpen.OnValueChanged += bookmarksToggle.SetIsOnWithoutNotify;
      // The hotspot toggle mirrors the variable without notifying, so a change made elsewhere does
      // not write the variable back.
      isHotspotsToggledOn.OnValueChanged += hotSpotsToggle.SetIsOnWithoutNotify;
      // The hotspots flag is reset after the mirror above is attached, so the toggle is set off
      // without firing its own handler.
      isDigitalTwinOpen.Value = true;
      isHotspotsToggledOn.Value = false;
      operationsToggle.onValueChanged += value =>
      {
        // The scaler is locked while either the operations or the procedures toggle is on.
        menuScaler.SetLockState(IsPanelLock);
        isOperationsPanelOpen.Value = value;
      };
      proceduresToggle.onValueChanged += value =>
      {
        menuScaler.SetLockState(IsPanelLock);
        isProceduresPanelOpen.Value = value;
      };
      bookmarksToggle.onValueChanged += value => isBookmarksPanelOpen.Value = value;
      exitButton.clicked += OnExitButtonClicked;
      isImmersiveRoomOpen.OnValueChanged += OnImmersiveRoomStateChanged;
      isHostInImmersiveRoom.OnValueChanged += OnImmersiveRoomStateChanged;
      isProcedureOpen.OnValueChanged += OnProcedureOpenStateChanged;
      // The handler is subscribed before the write so that the write can show the menu through
      // ToggleMenuVisibility.
      isMainMenuVisible.OnValueChanged += ToggleMenuVisibility;
      isMainMenuVisible.Value = true;
      // Called once by hand because the subscription only fires on later changes; the exit label
      // and visibility must match the current room state, so it runs after the menu is shown.
      OnImmersiveRoomStateChanged(isImmersiveRoomOpen.Value);
      // menuScaler is fetched after the lambdas above. They only read it when a toggle changes
      // later, and Start reads it for the mobile check.
      TryGetComponent(out menuScaler);
      HotkeyManager.EnableHotkeys(); //Added here because it worked only from the OuterUI_EventSyste, doesn't have to work only there
      ToggleDividers();
      // Whenever the active twin changes, support for the slicer is recomputed.
      activeDigitalTwin.OnValueChanged += SetSupportSlicer;
      isDigitalTwinEditorOpen.Connect(this, OnDigitalTwinEditorOpenChanged);
    }

    /// <summary>
    /// Detaches handlers that Awake and Start attached to shared variables and to the reset event.
    /// </summary>
    private void OnDestroy()
    {
      isMainMenuVisible.OnValueChanged -= ToggleMenuVisibility;
      isProceduresPanelOpen.OnValueChanged -= SetProceduresPanelToggleActiveState;
      isOperationsPanelOpen.OnValueChanged -= ToggleOperationsToggleActiveState;
      isHotspotsToggledOn.OnValueChanged -= hotSpotsToggle.SetIsOnWithoutNotify;
      isBookmarksPanelOpen.OnValueChanged -= bookmarksToggle.SetIsOnWithoutNotify;
      isImmersiveRoomOpen.OnValueChanged -= OnImmersiveRoomStateChanged;
      isHostInImmersiveRoom.OnValueChanged -= OnImmersiveRoomStateChanged;
      isArOpen.OnValueChanged -= OnDisplayHotSpotsStateChanged;
      supportXRay.OnValueChanged -= SetXRayToggleVisibility;
      isXRayOn.OnValueChanged -= SetXRayToggleState;
      supportSlicer.OnValueChanged -= SetSlicerToggleVisibility;
      isSlicerOn.OnValueChanged -= SetSlicerToggleState;
      onResetScene -= DrawInitState;
      activeDigitalTwin.OnValueChanged -= SetSupportSlicer;
    }

    private void Start()
    {
      // Redraws first, then subscribes, so the initial redraw does not also fire these panel
      // handlers.
      DrawInitState();
      isProceduresPanelOpen.OnValueChanged += SetProceduresPanelToggleActiveState;
      isOperationsPanelOpen.OnValueChanged += ToggleOperationsToggleActiveState;
      onResetScene += DrawInitState;
      SceneRefs.AddUIElementToIgnore(gameObject, true);//HandleAroundMenu on head-locked mode (raycastMesh)    
      HandleXrayEvents();
      HandleSlicerEvents();

      // On a small mobile screen with the menu not maximized, each button shows a text tooltip.
      if (ApplicationConfig.IsSmallMobile() && !menuScaler.isMaximized)
      {
        SetMobileTooltips();
      }
    }

    /// <summary>
    /// Subscribes first so that SetSupportSlicer at the end changes supportSlicer and can update
    /// the toggle's visibility through that subscription. It also syncs the toggle to the current
    /// slicer state.
    /// </summary>
    private void HandleSlicerEvents()
    {
      supportSlicer.OnValueChanged += SetSlicerToggleVisibility;
      isSlicerOn.OnValueChanged += SetSlicerToggleState; //This must be set after the event was connected to the listner (event null)
      SetSlicerToggleState(isSlicerOn.Value);
      slicerToggle.onValueChanged += SetSlicerState;//toggle onclick 
      SetSupportSlicer(activeDigitalTwin.Value);
    }

    /// <summary>
    /// A null twin leaves supportSlicer at its previous value.
    /// </summary>
    private void SetSupportSlicer(Procedure digitalTwin)
    {
      if (digitalTwin != null)
      {
        supportSlicer.Value = digitalTwin.AllowUseSlicer();
      }
    }

    /// <summary>
    /// Mirrors HandleSlicerEvents, but XRay support is not recomputed here; only the toggle state
    /// is synced.
    /// </summary>
    private void HandleXrayEvents()
    {
      supportXRay.OnValueChanged += SetXRayToggleVisibility;
      isXRayOn.OnValueChanged += SetXRayToggleState; //This must be set after the event was connected to the listner (event null)
      SetXRayToggleState(isXRayOn.Value);
      xRayToggle.onValueChanged += SetXRayState;//toggle onclick 
    }

    /// <summary>
    /// Escape turns off the panel toggles. The parts and subsystems hotkeys act only when those
    /// features are displayed. Flipping isOn runs onValueChanged, so the shared variables follow.
    /// </summary>
    private void Update()
    {
      if (HotkeyManager.IsKeyDown(HotKey.Escape))
      {
        SetAllButtonsOff();
      }

      if (displayPartsList.Value && HotkeyManager.IsKeyDown(HotKey.TogglePartsCatalog))
      {
        partsCatalogToggle.isOn = !partsCatalogToggle.isOn;
      }

      if (displaySubSystems.Value && HotkeyManager.IsKeyDown(HotKey.ToggleSubsystems))
      {
        subsystemsToggle.isOn = !subsystemsToggle.isOn;
      }

      // On mobile, while Escape is held, the parts and subsystems panels are closed through their
      // variables. While the menu is enabled, the OnEnable mirrors then set the toggles off
      // without notifying.
      if (ApplicationConfig.IsMobile())
      {
        if (HotkeyManager.IsKey(HotKey.Escape) && isPartsListOpen.Value)
        {
          isPartsListOpen.Value = false;
        }

        if (HotkeyManager.IsKey(HotKey.Escape) && isSubSystemsOpen.Value)
        {
          isSubSystemsOpen.Value = false;
        }
      }
    }

    private bool IsPanelLock => operationsToggle.isOn || proceduresToggle.isOn;
    /// <summary>
    /// visualModesDivider appears when the slicer or XRay is supported, and otherButtonsDivider
    /// when hotspots, operations or procedures are displayed. Both are forced off when
    /// isVisibleInVirtualRoom is false.
    /// </summary>
    private void ToggleDividers()
    {
      visualModesDivider.SetActive(isVisibleInVirtualRoom && (supportSlicer.Value || supportXRay.Value));
      otherButtonsDivider.SetActive(isVisibleInVirtualRoom && (displayHotSpots.Value || displayOperations.Value || displayProcedures.Value));
    }

    private void SetMobileTooltips()
    {
      partsCatalogToggle.SetTooltipOnAndOff("Parts catalog", 0, ToolTipData.Direction.Right);
      subsystemsToggle.SetTooltipOnAndOff("Sub systems", 0, ToolTipData.Direction.Right);
      hotSpotsToggle.SetTooltipOnAndOff("Hotspots", 0, ToolTipData.Direction.Right);
      operationsToggle.SetTooltipOnAndOff("Operations", 0, ToolTipData.Direction.Right);
      proceduresToggle.SetTooltipOnAndOff("Procedures", 0, ToolTipData.Direction.Right);
      bookmarksToggle.SetTooltipOnAndOff("Bookmarks", 0, ToolTipData.Direction.Right);
      xRayToggle.SetTooltipOnAndOff("Xray", 0, ToolTipData.Direction.Right);
      slicerToggle.SetTooltipOnAndOff("Slicer", 0, ToolTipData.Direction.Right);
      exitButton.SetTooltipOnAndOff("Exit digital twin", 0, ToolTipData.Direction.Right);
    }

    /// <summary>
    /// Only the parts, subsystems, hotspots, operations and procedures toggles are turned off;
    /// bookmarks, XRay and slicer keep their state.
    /// </summary>
    private void SetAllButtonsOff()
    {
      if (partsCatalogToggle.isOn)
      {
        partsCatalogToggle.isOn = false;
      }

      if (subsystemsToggle.isOn)
      {
        subsystemsToggle.isOn = false;
      }

      if (hotSpotsToggle.isOn)
      {
        hotSpotsToggle.isOn = false;
      }

      if (operationsToggle.isOn)
      {
        operationsToggle.isOn = false;
      }

      if (proceduresToggle.isOn)
      {
        proceduresToggle.isOn = false;
      }
    }

    /// <summary>
    /// The bool overload fits the signature of variable change handlers so it can listen to the
    /// virtual room flags; the argument is ignored.
    /// </summary>
    private void DrawInitState(bool temp)
    {
      DrawInitState();
    }

    /// <summary>
    /// Order matters. OnDeviceChanged sets the hotspot and operations toggles from the device, then
    /// the display handlers below override them with the display flags. Likewise
    /// SetProcedureToggleState runs twice, and the displayProcedures call wins.
    /// </summary>
    private void DrawInitState()
    {
      OnDeviceChanged(activeDevice.Value);
      OnMainDeviceStateChanged(isNoDeviceOpen.Value);
      OnDisplayPartsListStateChanged(displayPartsList.Value);
      OnDisplaySubSystemsStateChanged(displaySubSystems.Value);
      OnDisplayHotSpotsStateChanged(displayHotSpots.Value);
      OnDisplayOperationsStateChanged(displayOperations.Value);
      OnDisplayProceduresStateChanged(displayProcedures.Value);
      OnBookmarksPanelStateChanged();
      SetXRayToggleVisibility(supportXRay.Value);
      SetSlicerToggleVisibility(supportSlicer.Value);
    }

    /// <summary>
    /// These handlers are attached only while the menu is enabled; OnDisable removes the same set.
    /// </summary>
    private void OnEnable()
    {
      activeDevice.OnValueChanged += OnDeviceChanged;
      isNoDeviceOpen.OnValueChanged += OnMainDeviceStateChanged;
      displayPartsList.OnValueChanged += OnDisplayPartsListStateChanged;
      displaySubSystems.OnValueChanged += OnDisplaySubSystemsStateChanged;
      displayHotSpots.OnValueChanged += OnDisplayHotSpotsStateChanged;
      displayOperations.OnValueChanged += OnDisplayOperationsStateChanged;
      displayProcedures.OnValueChanged += OnDisplayProceduresStateChanged;
      isPartsListOpen.OnValueChanged += SetPartsCatalogToggleActiveState;
      isSubSystemsOpen.OnValueChanged += SetSubSystemsToggleActiveState;
      // Entering, leaving or changing host status in a virtual room redraws everything, because
      // isVisibleInVirtualRoom may have changed.
      isVirtualRoomRunning.OnValueChanged += DrawInitState;
      isVirtualRoomHost.OnValueChanged += DrawInitState;
      isArOpen.OnValueChanged += OnDisplayHotSpotsStateChanged;
      isBookmarksPanelOpen.OnValueChanged += SetBookmarksPanelToggleActiveState;
    }

    private void OnDisable()
    {
      activeDevice.OnValueChanged -= OnDeviceChanged;
      isNoDeviceOpen.OnValueChanged -= OnMainDeviceStateChanged;
      displayPartsList.OnValueChanged -= OnDisplayPartsListStateChanged;
      displaySubSystems.OnValueChanged -= OnDisplaySubSystemsStateChanged;
      displayHotSpots.OnValueChanged -= OnDisplayHotSpotsStateChanged;
      displayOperations.OnValueChanged -= OnDisplayOperationsStateChanged;
      displayProcedures.OnValueChanged -= OnDisplayProceduresStateChanged;
      isPartsListOpen.OnValueChanged -= SetPartsCatalogToggleActiveState;
      isSubSystemsOpen.OnValueChanged -= SetSubSystemsToggleActiveState;
      isVirtualRoomRunning.OnValueChanged -= DrawInitState;
      isVirtualRoomHost.OnValueChanged -= DrawInitState;
      isArOpen.OnValueChanged -= OnDisplayHotSpotsStateChanged;
      isBookmarksPanelOpen.OnValueChanged -= SetBookmarksPanelToggleActiveState;
    }

    private void SetPartsCatalogToggleActiveState(bool state) => partsCatalogToggle.SetIsOnWithoutNotify(state);

    private void SetSubSystemsToggleActiveState(bool state) => subsystemsToggle.SetIsOnWithoutNotify(state);

    private void SetBookmarksPanelToggleActiveState(bool state) => bookmarksToggle.SetIsOnWithoutNotify(state);

    private void SetProceduresPanelToggleActiveState(bool state) => proceduresToggle.SetIsOnWithoutNotify(state);

    private void ToggleOperationsToggleActiveState(bool isOn) => operationsToggle.SetIsOnWithoutNotify(isOn);

    /// <summary>
    /// Opening a procedure hides the menu and closing one shows it again.
    /// </summary>
    private void OnProcedureOpenStateChanged(bool state) => isMainMenuVisible.Value = !state;

    /// <summary>
    /// Only one of the two menus is touched; the other keeps its current active state.
    /// </summary>
    private void ToggleMenuVisibility(bool isVisible)
    {
      if (isImmersiveRoomOpen.Value)
      {
        digitalTwinToolsMenu.SetActive(isVisible);
      }
      else
      {
        mainMenu.SetActive(isVisible);
      }
    }

    /// <summary>
    /// A null device returns early and leaves every toggle as it was.
    /// </summary>
    private void OnDeviceChanged(Device device)
    {
      if (device == null)
      {
        return;
      }

      hotSpotsToggle.gameObject.SetActive(isVisibleInVirtualRoom && device.DeviceLocations is { Length: > 0 });
      // && binds tighter than ||, so this is true if the interaction module has operation buttons
      // or if the device has any custom buttons.
      var hasOperationsButton = device.InteractionModule != null &&
                                       device.InteractionModule.OperationButtons is { Length: > 0 }
                                || device.CustomButtons.Length > 0;
      OnDisplayOperationsStateChanged(hasOperationsButton);
      titleText.text = device.DeviceName;
      // When the device has no custom operations name, the label falls back to "Operations".
      operationsToggle.textRef.text = device.CustomOperationsName.IsNullOrEmpty() ? "Operations" : device.CustomOperationsName;
    }

    private void OnMainDeviceStateChanged(bool enabled)
    {
      // ToggleDividers may later overwrite this divider state from the display flags.
      otherButtonsDivider.gameObject.SetActive(isVisibleInVirtualRoom && enabled);
      SetProcedureToggleState(enabled);
    }

    private void SetProcedureToggleState(bool state)
    {
      // For example, inside an immersive room or the editor this is false, so the toggle hides
      // whatever state is passed in.
      var canOpenProcedure = activeDigitalTwin.Value != null && isVisibleInVirtualRoom && displayProcedures.Value && !isImmersiveRoomOpen.Value && !isDigitalTwinEditorOpen.Value;
      proceduresToggle.gameObject.SetActive(canOpenProcedure && state);
    }

    private void OnDisplayPartsListStateChanged(bool state)
    {
      partsCatalogToggle.gameObject.SetActive(isVisibleInVirtualRoom && state);
      ToggleDividers();
    }

    private void OnDisplaySubSystemsStateChanged(bool state)
    {
      subsystemsToggle.gameObject.SetActive(isVisibleInVirtualRoom && state);
      ToggleDividers();
    }

    private void OnBookmarksPanelStateChanged()
    {
      bookmarksToggle.gameObject.SetActive(isVisibleInVirtualRoom);
      ToggleDividers();
    }

    private void OnDisplayHotSpotsStateChanged(bool state)
    {
      // AR mode always hides the hotspot toggle, even when hotspots are displayed.
      hotSpotsToggle.gameObject.SetActive(isVisibleInVirtualRoom && state && !isArOpen.Value);
      ToggleDividers();
    }

    private void OnDisplayOperationsStateChanged(bool state)
    {
      operationsToggle.gameObject.SetActive(isVisibleInVirtualRoom && state);
      ToggleDividers();
    }

    private void OnDisplayProceduresStateChanged(bool state)
    {
      SetProcedureToggleState(state);
      ToggleDividers();
    }

    private void OnImmersiveRoomStateChanged(bool state)
    {
      // Inside an immersive room, the exit button is relabelled to exit the room.
      exitButton.textRef.text = state ? "Exit Room" : "Exit Digital Twin";

      // A non-host in an immersive room loses the main menu.
      if (state && !isHostInImmersiveRoom.Value)
      {
        isMainMenuVisible.Value = false;
      }

      //Procedures are not supported on immersive rooms
      if (state)
      {
        // When Awake calls this, the display handler is not attached yet; DrawInitState in Start
        // picks up the false value.
        displayProcedures.Value = false;
      }
    }

    /// <summary>
    /// Turning XRay on announces it for subsystems. Turning it off either restores XRay parts or
    /// makes everything solid, depending on isXRayDevice, and then clears that flag.
    /// </summary>
    private void SetXRayState(bool state)
    {
      if (state)
        subsystemsXRayChangedEvent.Invoke(true);
      else
      {
        //If reference device is xray restore the other parts
        //If device is not xray make solid the other parts
        if (isXRayDevice.Value)
          subsystemsXRayChangedEvent.Invoke(false);
        else
          makeAllSolidEvent.Invoke();
        isXRayDevice.Value = false;
      }
    }

    private void SetXRayToggleState(bool state) => xRayToggle.SetIsOnWithoutNotify(state);

    private void SetXRayToggleVisibility(bool state)
    {
      xRayToggle.gameObject.SetActive(isVisibleInVirtualRoom && state);
      ToggleDividers();
    }

    /// <summary>
    /// The slicer toggle writes isSlicerOn, which echoes back to the toggle without notifying
    /// through SetSlicerToggleState.
    /// </summary>
    private void SetSlicerState(bool state) => isSlicerOn.Value = state;
    private void SetSlicerToggleState(bool state) => slicerToggle.SetIsOnWithoutNotify(state);

    private void SetSlicerToggleVisibility(bool state)
    {
      slicerToggle.gameObject.SetActive(isVisibleInVirtualRoom && state);
      ToggleDividers();
    }

    /// <summary>
    /// DOKill stops any running move so that a quick toggle does not leave two tweens fighting. The
    /// menu then moves over 0.5 seconds. Entering the editor hides procedures and opens the parts
    /// list, and leaving it closes the parts list.
    /// </summary>
    private void OnDigitalTwinEditorOpenChanged(bool state)
    {
      transform.DOKill();
      transform.DOMove(state ? digitalTwinMainMenuPositionInEditor.Value.transform.position : digitalTwinMainMenuPositionInViewer.Value.transform.position, 0.5f);
      SetProcedureToggleState(!state);
      isPartsListOpen.Value = state; //  Always open the parts list when entering editor
    }

    /// <summary>
    /// The same button closes the editor when it is open and otherwise exits the digital twin.
    /// </summary>
    private void OnExitButtonClicked()
    {
      if (isDigitalTwinEditorOpen.Value)
      {
        onCloseEditorPressedEvent.Invoke();
      }
      else
      {
        exitDigitalTwinEvent.Invoke();
      }
    }
  }
