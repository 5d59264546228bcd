/*
 * Settings panel for AR placement: one toggle opens and closes the panel, two buttons read and
 * write the auto-place and continuous-tracking options, and any change of the isPlacingAr variable
 * shuts the panel. Handlers are bound in OnEnable and unbound in OnDisable.
 */
using SELVEVIK.RuntimeManagment.VR;
using Frontline.ScriptableData.Variables;  
using UnityEngine.UI;
using UnityEngine;

public class PlacementSettingsViewer : MonoBehaviour
{
    #region UI

    [Header("UI")]
    [SerializeField]
    private FrontlineButton settingsToggle;
    [SerializeField]
    private FrontlineButton continuousTrackingToggle;
    [SerializeField]
    private FrontlineButton autoPlaceToggle;
    [SerializeField]
    private FrontlineButton closeButton;
    [SerializeField]
    private GameObject settingsPanelHolder;
    
    #endregion
    
    #region Scriptable Variables

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isPlacingAr;
    
    #endregion

    private void OnEnable()
    {
        closeButton.clicked += OnClose;
        isPlacingAr.OnValueChanged += CloseSettingsPanel;
        settingsToggle.onValueChanged += ToggleSettingsPanel;
        autoPlaceToggle.onValueChanged += ToggleAutoPlace;
        continuousTrackingToggle.onValueChanged += ToggleContinuousTracking;
        // The panel starts hidden on each enable, but the settings toggle itself is not reset
        // here.
        ToggleSettingsPanel(false);
        // The buttons are synced from the manager only when one is active; otherwise they keep
        // their previous state.
        if (ObjectTrackingManager.ActiveObjectTrackingManager)
        {
            ToggleAutoPlaceButton(ObjectTrackingManager.ActiveObjectTrackingManager.DoAutoPlace);
            ToggleContinuousTrackingButton(ObjectTrackingManager.ActiveObjectTrackingManager.IsContinousTracking);
        }
    }

    /// <summary>
    /// Removes the same five handlers that OnEnable added, so repeated enable cycles do not stack
    /// subscriptions.
    /// </summary>
    private void OnDisable()
    {
        closeButton.clicked -= OnClose;
        settingsToggle.onValueChanged -= ToggleSettingsPanel;
        autoPlaceToggle.onValueChanged -= ToggleAutoPlace;
        continuousTrackingToggle.onValueChanged -= ToggleContinuousTracking;
        isPlacingAr.OnValueChanged -= CloseSettingsPanel;
    }

    /// <summary>
    /// Writes to RuntimeXrManager, while OnEnable reads the starting button state from the active
    /// tracking manager.
    /// </summary>
    private void ToggleAutoPlace(bool state)
    {
        RuntimeXrManager.DoAutoPlace = state;
    }

    private void ToggleAutoPlaceButton(bool state)
    {
        autoPlaceToggle.SetIsOnWithoutNotify(state);
    }
    
    private void ToggleContinuousTracking(bool state)
    {
        // Only applied when an active tracking manager exists; OnEnable only syncs the button when one does.
        if (ObjectTrackingManager.ActiveObjectTrackingManager)
            ObjectTrackingManager.ActiveObjectTrackingManager.IsContinousTracking = state;
    }
    
    private void ToggleContinuousTrackingButton(bool state)
    {
        continuousTrackingToggle.SetIsOnWithoutNotify(state);
    }

    private void ToggleSettingsPanel(bool state)
    {
        settingsPanelHolder.SetActive(state);
    }

    /// <summary>
    /// The state is ignored: isPlacingAr becoming either true or false closes the panel.
    /// </summary>
    private void CloseSettingsPanel(bool state)
    {
        OnClose();
    }
 
    /// <summary>
    /// Only clears the toggle; hiding the panel is left to ToggleSettingsPanel, which is subscribed
    /// to this toggle's onValueChanged.
    /// </summary>
    private void OnClose()
    {
        settingsToggle.isOn = false;
    }
}
