/*
 * Supplies the immersive room's hand menu buttons and their click handlers, using the base class's
 * add and remove helpers and its hand menu service. The microphone button has two named variants,
 * mute and unmute. AddMuteButton adds only the variant that matches the current state, and
 * OnIsMiceMutedChanged swaps one variant for the other through an update by name. The other
 * handlers raise events or open panels by setting shared flags.
 */
#nullable enable
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.Events;

public class XRImmersiveRoomHandMenuController : XRHandMenuButtonsController
{
    [SerializeField]
    private Texture muteButtonTexture;

    [SerializeField]
    private Texture unmuteButtonTexture;
    
    [SerializeField]
    private Texture placeImmersiveRoomButtonTexture;
    
    [SerializeField]
    private Texture exitImmersiveRoomButtonTexture;
    
    [SerializeField]
    private Texture infoPanelButtonTexture;
    
    [SerializeField]
    private Texture participantsButtonTexture;
    
    [Header("Scriptables")]
    [SerializeField]
    private ScriptableVariable<bool> isMicMuted;
    
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpenVariable;
    
    [SerializeField]
    private ScriptableEventInvoker exitDigitalTwinEvent;
    
    [SerializeField]
    private ScriptableVariable<bool> isParticipantsPanelOpen;
    
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomInfoPanelOpen;
    
    [SerializeField]
    private ScriptableEventInvoker startARPlacementEvent;

    public void OnDisable()
    {
        // Removal is by name, so this string must match the name the button was added with.
        RemoveButtonFromLeftHand("Open Info Panel");
    }

    private void AddMuteButton()
    {
        if (isMicMuted.Value)
        {
            AddButtonToLeftHand("Unmute Microphone", unmuteButtonTexture, OnMuteUnmuteButtonClicked);
            // Records the other variant's name in the base class's list of buttons to remove.
            buttonsToRemove.Add("Mute Microphone");
        }
        else
        {
            AddButtonToLeftHand("Mute Microphone", muteButtonTexture, OnMuteUnmuteButtonClicked);
            buttonsToRemove.Add("Unmute Microphone");
        }
    }

    private HandMenuButtonInfo GetMuteButtonInfo()
    {
        return new HandMenuButtonInfo
        {
            ButtonName = "Mute Microphone",
            ButtonQuadIcon = muteButtonTexture,
            ButtonOnClickAction = ActionToUnityEvent(OnMuteUnmuteButtonClicked)
        };
    }
    
    private HandMenuButtonInfo GetUnmuteButtonInfo()
    {
        return new HandMenuButtonInfo
        {
            ButtonName = "Unmute Microphone",
            ButtonQuadIcon = unmuteButtonTexture,
            ButtonOnClickAction = ActionToUnityEvent(OnMuteUnmuteButtonClicked)
        };
    }
    
    private void OnExitImmersiveRoomButtonClicked()
    {
        exitDigitalTwinEvent.Invoke();
    }
    
    /// <summary>
    /// Both variants share this handler, so one click always inverts the current state.
    /// </summary>
    private void OnMuteUnmuteButtonClicked()
    {
        isMicMuted.Value = !isMicMuted.Value;
    }
    
    /// <summary>
    /// The names used here must equal those used in AddMuteButton. For example, muting (true)
    /// replaces the button named Mute Microphone with the unmute info, and unmuting replaces Unmute
    /// Microphone with the mute info.
    /// </summary>
    private void OnIsMiceMutedChanged(bool value)
    {
        HandMenuButtonInfo buttonInfo = GetMuteButtonInfo();
        HandMenuButtonInfo reverseButtonInfo = GetUnmuteButtonInfo();

        if (value)
        {
            handMenuService.UpdateButtonByName(buttonInfo.ButtonName, reverseButtonInfo);
        }
        else
        {
            handMenuService.UpdateButtonByName(reverseButtonInfo.ButtonName, buttonInfo);
        }
    }
    
    private void OnPlaceImmersiveRoomButtonClicked()
    {
        startARPlacementEvent.Invoke();
    }
    
    private void OnInfoPanelButtonClicked()
    {
        isImmersiveRoomInfoPanelOpen.Value = true;
    }
    
    private void OnParticipantsListButtonClicked()
    {
        isParticipantsPanelOpen.Value = true;
    }
}
