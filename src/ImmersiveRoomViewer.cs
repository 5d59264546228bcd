/*
 * Keeps the immersive room's toolbar in step with shared scriptable variables, in both directions.
 * Button changes are written into the variables for chat, participants, media panel, pointer and
 * mic. Variable change events set the buttons' on state, visibility and interactability, and the
 * participant count label. Awake attaches the button handlers, copies the current variable values
 * into the UI, and then subscribes to variable changes; OnDestroy removes those variable
 * subscriptions. The exit button does not close anything itself; it raises a scriptable event.
 */
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ImmersiveRoomViewer : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private RectTransform actionsPanel;
    [SerializeField] private GameObject mainUiHolder;

    [Header("Buttons")]
    [SerializeField] private FrontlineButton exitButton;
    [SerializeField] private FrontlineButton showPointerButton;
    [SerializeField] private FrontlineButton addMediaButton;
    [SerializeField] private FrontlineButton muteMicButton;
    [SerializeField] private FrontlineButton participantsListButton;
    [SerializeField] private FrontlineButton chatButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isChatOpen;
    [SerializeField] private ScriptableVariable<bool> isParticipantsOpen;
    [SerializeField] private ScriptableVariable<bool> isPointerShowing;
    [SerializeField] private ScriptableVariable<bool> isMicMuted;
    [SerializeField] private ScriptableVariable<bool> isMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isEditingMediaObject;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<List<Participant>> participantsList;

    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    
    [Header("Permission Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isAddMediaAllowed;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isMicrophonesDisabled;
    [SerializeField] private ScriptableVariable<bool> isPointerAllowed;
    
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker onExitDigitalTwin;
    
    /// <summary>
    /// Order matters here: button handlers are attached first, then the initial state is copied
    /// straight from the variables, and InitEvents subscribes last. The first sync therefore runs
    /// once through direct calls, not through change events.
    /// </summary>
    private void Awake()
    {
        ToggleActionsPanel(true);
        showPointerButton.onValueChanged += OnShowPointerToggle;
        addMediaButton.onValueChanged += OnAddMediaToggle;
        muteMicButton.onValueChanged += OnMicMuteToggle;
        participantsListButton.onValueChanged += OnParticipantsListToggle;
        chatButton.onValueChanged += OnChatToggle;
        exitButton.clicked += CloseMeetingRoom;
        
        OnDigitalTwinLoaded(isDigitalTwinOpen.Value);
        ToggleParticipantsButton(isParticipantsOpen.Value);
        ToggleChatButton(isChatOpen.Value);
        ToggleAddMediaButton(isMediaPanelOpen.Value);
        SetMicButtonState(isMicrophonesDisabled.Value);
        InitEvents();
    }

    /// <summary>
    /// A host can always use the mic, but others can use it only when microphones are not disabled.
    /// For example, a non-host with isDisabled true gets a button that cannot be pressed and is
    /// shown off, whatever isMicMuted holds.
    /// </summary>
    private void SetMicButtonState(bool isDisabled)
    {
        // The button reads "on" as unmuted, so it shows on only when the stored muted flag is false
        // and the mic is usable, matching the inverted write in OnMicMuteToggle.
        muteMicButton.isOn = !isMicMuted.Value && (isHostInImmersiveRoom.Value || !isDisabled);
        muteMicButton.interactable = isHostInImmersiveRoom.Value || !isDisabled;
    }
    
    /// <summary>
    /// The actions panel is hidden while a media object is being edited and shown again when
    /// editing ends.
    /// </summary>
    private void ToggleObjectControls(bool state)
    {
        ToggleActionsPanel(!state);
    }

    private void SetArPlacementUI(bool state)
    {
        mainUiHolder.SetActive(!state);
    }

    /// <summary>
    /// The null check lets both the AR placement path and the media editing path run when no panel
    /// is assigned.
    /// </summary>
    private void ToggleActionsPanel(bool state)
    {
        if (actionsPanel)
        {
            actionsPanel.gameObject.SetActive(state);
        }
    }

    private void InitEvents()
    {
        isChatOpen.OnValueChanged += ToggleChatButton;
        // isPlacingAr has two handlers. This one shows the actions panel during AR placement, and
        // SetArPlacementUI below hides mainUiHolder at the same time.
        isPlacingAr.OnValueChanged += ToggleActionsPanel;
        isParticipantsOpen.OnValueChanged += ToggleParticipantsButton;
        isMediaPanelOpen.OnValueChanged += ToggleAddMediaButton;
        isDigitalTwinOpen.OnValueChanged += OnDigitalTwinLoaded;
        isAddMediaAllowed.OnValueChanged += OnAddMediaAllowedChanged;
        isMicrophonesDisabled.OnValueChanged += SetMicButtonState;
        participantsList.OnValueChanged += SetParticipantsCount;
        isEditingMediaObject.OnValueChanged += ToggleObjectControls;
        isPointerAllowed.OnValueChanged += SetShowPointerButtonState;
        isPlacingAr.OnValueChanged += SetArPlacementUI;
    }

    private void OnDestroy()
    {
        isChatOpen.OnValueChanged -= ToggleChatButton;
        isParticipantsOpen.OnValueChanged -= ToggleParticipantsButton;
        isMediaPanelOpen.OnValueChanged -= ToggleAddMediaButton;
        isDigitalTwinOpen.OnValueChanged -= OnDigitalTwinLoaded;
        isAddMediaAllowed.OnValueChanged -= OnAddMediaAllowedChanged;
        isMicrophonesDisabled.OnValueChanged -= SetMicButtonState;
        participantsList.OnValueChanged -= SetParticipantsCount;
        isEditingMediaObject.OnValueChanged -= ToggleObjectControls;
        isPointerAllowed.OnValueChanged -= SetShowPointerButtonState;
        isPlacingAr.OnValueChanged -= SetArPlacementUI;
    }

    /// <summary>
    /// The method rereads isPointerAllowed instead of using the argument. A non-host is switched
    /// off on every change, and the button is visible for the host or when pointers are allowed.
    /// </summary>
    private void SetShowPointerButtonState(bool isAllowed)
    {
        if (isHostInImmersiveRoom.Value == false) showPointerButton.isOn = false;
        showPointerButton.gameObject.SetActive(isHostInImmersiveRoom.Value || isPointerAllowed.Value);
    }

    private void OnAddMediaAllowedChanged(bool isAllowed)
    {
        // The button is shown for the host regardless of isAllowed; for everyone else it follows
        // isAllowed.
        addMediaButton.gameObject.SetActive(isHostInImmersiveRoom.Value | isAllowed);
    }
    
    private void OnDigitalTwinLoaded(bool state)
    {
        exitButton.gameObject.SetActive(!state);
    }
    
    private void OnChatToggle(bool state)
    {
        isChatOpen.Value = state;
    }
    
    private void OnParticipantsListToggle(bool state)
    {
        isParticipantsOpen.Value = state;
    }

    private void OnMicMuteToggle(bool state)
    {
        // When state is true the user turned the mic on, so the toast appears only on unmuting;
        // muting shows nothing.
        if (state)
        {
            ToastManager.ShowInstantly("You are unmuted", 2f, null);
        }
        isMicMuted.Value = !state;
    }

    private void SetParticipantsCount(List<Participant> obj)
    {
        // The label shows the list size, so three participants gives "3". The list passed in must
        // not be null.
        participantsListButton.textRef.text = $"{obj.Count}";
    }

    private void OnAddMediaToggle(bool state)
    {
        isMediaPanelOpen.Value = state;
    }

    private void OnShowPointerToggle(bool state)
    {
        isPointerShowing.Value = state;
    }

    /// <summary>
    /// The method reads isChatOpen instead of the argument and uses the no-notify setter. Syncing
    /// from the variable therefore does not pass back through OnChatToggle and write the value
    /// again. The two methods below follow the same pattern.
    /// </summary>
    private void ToggleChatButton(bool state)
    {
        chatButton.SetIsOnWithoutNotify(isChatOpen.Value);
    }

    private void ToggleParticipantsButton(bool state)
    {
        participantsListButton.SetIsOnWithoutNotify(isParticipantsOpen.Value);
    }

    private void ToggleAddMediaButton(bool state)
    {
        addMediaButton.SetIsOnWithoutNotify(isMediaPanelOpen.Value);
    }

    private void CloseMeetingRoom()
    {
        onExitDigitalTwin.Invoke();
    }
}
