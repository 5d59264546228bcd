/*
 * Shows the exit button only while isNoDeviceOpen is false, and raises exitSubsystemEvent with
 * true when the button is clicked.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class ExitSubsytemsController : MonoBehaviour
{
    [SerializeField] private FrontlineButton exitSubsystemButton;
    [SerializeField] private ScriptableEventInvoker<bool> exitSubsystemEvent;
    
    [SerializeField] private ScriptableVariable<bool> isNoDeviceOpen;
    
     private void Awake()
    {
        exitSubsystemButton.clicked += ExitSubsystem;
        isNoDeviceOpen.OnValueChanged += ToggleButtonVisibility;
        
        // Applies the current value right away instead of waiting for the first change.
        ToggleButtonVisibility(isNoDeviceOpen.Value);
    }
    
    private void OnDestroy()
    {
        isNoDeviceOpen.OnValueChanged -= ToggleButtonVisibility;
    }
    
    private void ToggleButtonVisibility(bool state)
    {
        // Inverted because true means no device is open, so in that case the button is hidden.
        exitSubsystemButton.gameObject.SetActive(!state);
    }

    private void ExitSubsystem()
    {
        exitSubsystemEvent.Invoke(true);
    }
}
