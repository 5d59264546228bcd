/*
 * Keeps a lock button and a shared boolean lock variable in step in both directions. At Start,
 * whichever button components are present (an MRTK toggle Interactable, a UIButton, or both) are
 * wired so presses write the shared value. The component also subscribes to the value's change
 * event so writes from elsewhere update the button visuals. That subscription is removed on
 * destroy.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.UI;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Is handling the lock button of the main menu
/// </summary>
public class MainUILockButton : MonoBehaviour
{
    [Header("Shared data")]
    [SerializeField]
    private ScriptableVariable<bool> isXrMainUiLocked;
    
    /// <summary>
    /// ButtonSetup overwrites this with the type of the component it finds; if both exist,
    /// "UIButton" wins because it is checked second.
    /// </summary>
    [SerializeField]
    private string LockButtonType = "MRTK";

    private Interactable LockMRTKInteractable;
    private UIButton LockUIButton;
    
    private void Start()
    {
        ButtonSetup();
    }
    
    private void ButtonSetup()
    {
        if (TryGetComponent(out LockMRTKInteractable))
        {
            LockButtonType = "MRTK";
            var receiver = LockMRTKInteractable.GetReceiver<InteractableOnToggleReceiver>();
            receiver.OnSelect.AddListener(() => { SetLockState(true); });
            receiver.OnDeselect.AddListener(() => { SetLockState(false); });
        }
        if (TryGetComponent(out LockUIButton))
        {
            LockButtonType = "UIButton";
            LockUIButton.onValueChanged += SetLockState;
        }
        
        isXrMainUiLocked.OnValueChanged += OnLockChanged;
        // Applies the current value once, so the button matches a state set before this
        // subscription existed.
        OnLockChanged(isXrMainUiLocked.Value);
    }
    
    private void OnLockChanged(bool state)
    {
        if (LockMRTKInteractable)
        {
            // A true lock state maps to dimension 1, the toggled look; false maps to 0.
            LockMRTKInteractable.CurrentDimension = state ? 1 : 0;
        }

        if (LockUIButton)
        {
            // Sets the state without notifying, so onValueChanged does not call SetLockState again
            // and loop.
            LockUIButton.SetIsOnWithoutNotify(state);
        }
    }
    
    private void SetLockState(bool state)
    {
        isXrMainUiLocked.Value = state;
    }

    /// <summary>
    /// Writes false to the shared variable, the same as deselecting the toggle.
    /// </summary>
    public void LockMenu() { SetLockState(false);}
    
    private void ButtonCleanup()
    {
        isXrMainUiLocked.OnValueChanged -= OnLockChanged;
    }
    
    private void OnDestroy()
    {
        ButtonCleanup();
    }
}
