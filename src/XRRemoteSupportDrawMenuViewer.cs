/*
 * Controls the remote support drawing menu: toggles for draw, beacon and marker modes, buttons to
 * clear markings, request a high resolution frame, pause and close. The panel's visibility follows
 * a shared menu-open variable, and each show or hide puts the panel back at its start position and
 * clears every mode toggle. The draw toggle goes through a shared draw-on variable, whose
 * listeners update the button and the active marker type, while beacon and marker set the marker
 * type directly. Pause can come from its toggle or from a shared paused variable and freezes the
 * active remote view when there is one.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

public class XRRemoteSupportDrawMenuViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;
    
    [SerializeField] private FrontlineButton drawButton;
    [SerializeField] private FrontlineButton beaconButton;
    [SerializeField] private FrontlineButton markerButton;
    [SerializeField] private FrontlineButton clearLastButton;
    [SerializeField] private FrontlineButton clearAllButton;
    [SerializeField] private FrontlineButton closeMenuButton;
    [SerializeField] private FrontlineButton highResRequestButton;
    [SerializeField] private FrontlineButton pauseButton;
    
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportDrawMenuOpen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportPaused;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportDrawOn;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker requestHighResFrameEvent;
    [SerializeField] private ScriptableEventInvoker<bool> requestClearAllMarkingsEvent;
    [SerializeField] private ScriptableEventInvoker requestClearLastMarkingEvent;
    
    /// <summary>
    /// Local position captured in Awake, so a panel that has been moved returns there each time its
    /// visibility changes.
    /// </summary>
    private Vector3 startPanelPosition;
    
    private void Awake()
    {
        InitButtons();
        InitEvents();
        
        // Clears the stored flag without notify, then the next two steps capture the position and
        // hide the panel directly.
        isRemoteSupportDrawMenuOpen.SetWithoutNotify(false);
        
        SetPanelStartingPosition();

        TogglePanelVisibility(isRemoteSupportDrawMenuOpen.Value);
        
        // Set after the Connect listeners are attached in InitEvents, so the draw button and
        // marker state sync from this value.
        isRemoteSupportDrawOn.Value = false;
    }

    private void InitEvents()
    {
        isRemoteSupportDrawMenuOpen.OnValueChanged += TogglePanelVisibility;
        isRemoteSupportPaused.OnValueChanged += OnPauseButtonClicked;
        
        isRemoteSupportDrawOn.Connect(this, SetDrawButtonState);
        // The draw mode uses marker type 2; marker and beacon use 0 and 1.
        isRemoteSupportDrawOn.Connect(this, (val) => { SetActiveLocalMarkerType(val, 2);});
    }

    private void SetPanelStartingPosition()
    {
        startPanelPosition = contentHolder.transform.localPosition;
    }
    
    private void OnDestroy()
    {
        isRemoteSupportDrawMenuOpen.OnValueChanged -= TogglePanelVisibility;
        isRemoteSupportPaused.OnValueChanged -= OnPauseButtonClicked;
    }
    
    #region Init
    
    private void TogglePanelVisibility(bool state)
    {
        contentHolder.transform.localPosition = startPanelPosition;
        
        // All three mode toggles are switched off next, so the panel always opens and closes with
        // no mode active.
        contentHolder.SetActive(state);
        
        drawButton.isOn = false;
        beaconButton.isOn = false;
        markerButton.isOn = false;

        if (MarkingManager.Instance)
        {
            // Because drawButton.isOn was just cleared, this passes false, so marking is turned
            // off on every show or hide.
            MarkingManager.Instance.SetCanMarkState(drawButton.isOn && state);
        }

        if (RemoteConnectionManager.HasInstance && RemoteConnectionManager.Instance.ActiveView)
        {
            // The high resolution button appears only if the active frame supports it and the view
            // is not the local one.
            highResRequestButton.gameObject.SetActive(RemoteConnectionManager.Instance.ActiveView.ActiveArFrameInformation.IsHighResSupported && !RemoteConnectionManager.Instance.ActiveView.IsLocal);
        }
    }

    private void InitButtons()
    {
        drawButton.onValueChanged += OnDrawButtonClicked;
        beaconButton.onValueChanged += OnBeaconButtonClicked;
        markerButton.onValueChanged += OnMarkerButtonClicked;
        pauseButton.onValueChanged += OnPauseButtonClicked;
        
        clearLastButton.clicked += OnClearLastButtonClicked;
        clearAllButton.clicked += OnClearAllButtonClicked;
        closeMenuButton.clicked += OnCloseMenuButtonClicked;
        highResRequestButton.clicked += OnHighResRequestButtonClicked;
    }
    
    #endregion 

    #region Buttons Events 
    
    private void OnCloseMenuButtonClicked()
    {
        isRemoteSupportDrawMenuOpen.Value = false;
    }

    private void OnClearAllButtonClicked()
    {
        // Goes through an event; the false argument is passed as it is.
        requestClearAllMarkingsEvent.Invoke(false);
    }

    private void OnClearLastButtonClicked()
    {
        requestClearLastMarkingEvent.Invoke();
    }
    
    private void OnMarkerButtonClicked(bool isActive)
    {
        SetActiveLocalMarkerType(isActive, 0);
    }

    private void OnBeaconButtonClicked(bool isActive)
    {
        SetActiveLocalMarkerType(isActive, 1);
    }

    private void OnDrawButtonClicked(bool isActive)
    {
        // Writes the shared variable instead of calling SetActiveLocalMarkerType, so its listeners
        // update the button and the marker type.
        isRemoteSupportDrawOn.Value = isActive;
    }
    
    private void SetActiveLocalMarkerType(bool state, int markerType)
    {
        // Checks all three toggles, so turning one off while another is still on keeps a marker
        // type active. With beacon on, type 1 is set and marking follows state; with none on, -1
        // is set and marking is off.
        var isActive = drawButton.isOn || beaconButton.isOn || markerButton.isOn;
        // Uses SupportARManager.Instance and MarkingManager.Instance without the existence checks
        // TogglePanelVisibility makes.
        SupportARManager.Instance.SetActiveLocalMarkerType(isActive ? markerType : -1);
        MarkingManager.Instance.SetCanMarkState(state && isActive);
    }

    private void OnHighResRequestButtonClicked()
    {
        if (RemoteConnectionManager.HasInstance && RemoteConnectionManager.Instance.ActiveView!=null)
        {
            // The request is sent only when a remote view is active.
            requestHighResFrameEvent.Invoke();
        }
    }
    
    /// <summary>
    /// Used both by the pause toggle and by changes to the shared paused variable; either one
    /// freezes or resumes the active view.
    /// </summary>
    private void OnPauseButtonClicked(bool state)
    {
        if (RemoteConnectionManager.HasInstance && RemoteConnectionManager.Instance.ActiveView!=null)
        {
            RemoteConnectionManager.Instance.ActiveView.SetIsFreezedState(state);
        }

        SetPauseButtonState(state);
    }

    #endregion Buttons Events

    #region Set Function

    private void SetPauseButtonState(bool state)
    {
        // Without notify, so syncing the toggle from the variable does not call
        // OnPauseButtonClicked again.
        pauseButton.SetIsOnWithoutNotify(state);
    }
    
    private void SetDrawButtonState(bool state)
    {
        // Without notify, so reflecting the draw-on variable does not re-enter
        // OnDrawButtonClicked.
        drawButton.SetIsOnWithoutNotify(state);
    }

    #endregion Setter Functions
}
