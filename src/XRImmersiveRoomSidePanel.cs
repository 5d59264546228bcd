/*
 * Shows the immersive-room side buttons only while the immersive room is open, subject to the
 * microphone-disabled and pointer-allowed flags. It keeps each button's on state in step with its
 * variable in both directions. Button presses write the variables, and variable changes set the
 * buttons without notify, so neither direction loops. The microphone button is inverted: on means
 * unmuted.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

///<summary>Manages visibility of the pointer and the microphone buttons depending on the network settings and the role.</summary>
public class XRImmersiveRoomSidePanel : MonoBehaviour
{
    [SerializeField] private FrontlineButton ShowParticipentsPanel;
    [SerializeField] private FrontlineButton ToggleMic;
    [SerializeField] private FrontlineButton ShowRoomInfoButton;
    [SerializeField] private FrontlineButton PointerButton;
    [SerializeField] private ScriptableVariable<bool> isParticipantsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isMicMuted;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpenVariable;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomInfoPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isPointerShowing;
    [SerializeField] private ScriptableVariable<bool> isPointerAllowed;
    [SerializeField] private ScriptableVariable<bool> isMicrophoneDisabled;

    private void Awake()
    {
        InitEvents();
        // The initial state is applied by hand after connecting, using the variables' current
        // values.
        SetImmersiveButtonsState(isImmersiveRoomOpen.Value);
        UpdateButtons();
    }

    private void SetImmersiveButtonsState(bool value)
    {
        ShowParticipentsPanel.gameObject.SetActive(value);
        // For example, an open room with the microphone disabled hides the mic button, and a
        // closed room hides all four buttons whatever the flags say.
        ToggleMic.gameObject.SetActive(value && !isMicrophoneDisabled.Value);
        ShowRoomInfoButton.gameObject.SetActive(value);
        PointerButton.gameObject.SetActive(value && isPointerAllowed.Value);
    }

    private void InitEvents()
    {
        ShowParticipentsPanel.onValueChanged += ShowParticipantsPanelOnValueChanged;
        ShowRoomInfoButton.onValueChanged += ShowRoomInfoButtonOnValueChanged;
        ToggleMic.onValueChanged += ToggleMicOnValueChanged;
        PointerButton.onValueChanged += TogglePointerOnValueChanged;
        ScriptableDataUtils.Connect(isImmersiveRoomOpen, this, SetImmersiveButtonsState);
        // The pointer and microphone rules overwrite the same GameObjects that
        // SetImmersiveButtonsState sets whenever their own variables change.
        ScriptableDataUtils.Connect(isPointerAllowed, this, x => PointerButton.gameObject.SetActive(x));
        ScriptableDataUtils.Connect(isMicrophoneDisabled, this, x => ToggleMic.gameObject.SetActive(!x));
        ScriptableDataUtils.Connect(isPointerShowing, this, x => PointerButton.SetIsOnWithoutNotify(x));
        ScriptableDataUtils.Connect(isImmersiveRoomInfoPanelOpen, this, x => ShowRoomInfoButton.SetIsOnWithoutNotify(x));
        ScriptableDataUtils.Connect(isParticipantsPanelOpen, this, x => ShowParticipentsPanel.SetIsOnWithoutNotify(x));
        // Inverted to match the button, so muted true turns the button off.
        ScriptableDataUtils.Connect(isMicMuted, this, x => ToggleMic.SetIsOnWithoutNotify(!x));
    }

    private void ToggleMicOnValueChanged(bool value)
    {
        // Button on writes isMicMuted false; button off writes true.
        isMicMuted.Value = !value;
    }

    private void ShowRoomInfoButtonOnValueChanged(bool value) { isImmersiveRoomInfoPanelOpen.Value = value; }

    private void ShowParticipantsPanelOnValueChanged(bool value) { isParticipantsPanelOpen.Value = value; }

    private void TogglePointerOnValueChanged(bool value) { isPointerShowing.Value = value; }

    /// <summary>
    /// Pushes the current variable values into the buttons without raising onValueChanged, so
    /// startup does not write the variables back.
    /// </summary>
    private void UpdateButtons()
    {
        ShowParticipentsPanel.SetIsOnWithoutNotify(isParticipantsPanelOpen.Value);
        ShowRoomInfoButton.SetIsOnWithoutNotify(isImmersiveRoomInfoPanelOpen.Value);
        ToggleMic.SetIsOnWithoutNotify(!isMicMuted.Value);
        PointerButton.SetIsOnWithoutNotify(isPointerShowing.Value);
    }
}
