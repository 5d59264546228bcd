/*
 * Shows the details of the current immersive room in a panel whose visibility follows a shared
 * boolean scriptable variable. Awake resets that flag to closed, wires the buttons, subscribes to
 * changes of the flag, the room properties and the participant list, and then applies the starting
 * visibility. Opening the panel draws the room and starts a coroutine that refreshes the time and
 * participant text every second, and closing stops it. The room owner can open the room at once,
 * which rewrites the meeting dates on the shared properties object, redraws the panel and raises
 * an update event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;

public class ImmersiveRoomInfoPanelViewer : MonoBehaviour
{
    /*
     * [UI]
     */
     
    [Header("UI Elements")]
    [SerializeField] private RectTransform roomInfoPanelHolder;
    [SerializeField] private FrontlineText roomNameText;
    [SerializeField] private FrontlineText roomDescriptionText;
    [SerializeField] private FrontlineText roomOwnerText;
    [SerializeField] private FrontlineText roomUserCountText;
    [SerializeField] private FrontlineText roomTimeText;
    /// <summary>
    /// Shown only while the active user owns the room and no meeting is in progress (see Draw).
    /// </summary>
    [SerializeField] private FrontlineButton openRoomNowButton;
    /// <summary>
    /// Hidden by ToggleMobileView on mobile.
    /// </summary>
    [SerializeField] private GameObject dragElementHolder;
    [SerializeField] private FrontlineButton closeButton;
    
    [Header("Supported Platforms UI")]
    [SerializeField] private GameObject supportedPlatformsHolder;
    [SerializeField] private GameObject supportedWindowsPanel;
    [SerializeField] private GameObject supportedAndroidPanel;
    [SerializeField] private GameObject supportedIosPanel;
    [SerializeField] private GameObject supportedHololensPanel;

    /*
     * [SCRIPTABLE_VARIABLE]
     */
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomInfoPanelOpen;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<System.Collections.Generic.List<Participant>> participantsList;
    
    
    /*
     * [SCRIPTABLE_EVENT]
     */
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker updateImmersiveRoomEvent;

    /// <summary>
    /// Handle to the one-second refresh coroutine, kept so StopUIUpdateLoop can cancel it.
    /// </summary>
    private Coroutine uiUpdateLoopCoroutine;

    void Awake() {
        // The shared variable can hold a value from earlier use, so it is reset to closed before
        // the handlers are attached.
        isImmersiveRoomInfoPanelOpen.Value = false;
        openRoomNowButton.clicked += OnOpenRoomNowButtonClicked;
        // The close button is optional, so a prefab without one still works.
        if(closeButton)
            closeButton.clicked += CloseImmersiveRoomInfoPanel;

        InitEvents();
        // Called directly so the holder and the refresh loop match the flag at startup.
        ToggleVisibility(isImmersiveRoomInfoPanelOpen.Value);
    }
    
    void InitEvents() {
        isImmersiveRoomInfoPanelOpen.OnValueChanged += ToggleVisibility;
        currentImmersiveRoomProperties.OnValueChanged += Draw;
        participantsList.OnValueChanged += UpdateRoomParticipantsCount;
    }

    /// <summary>
    /// Detaches the handlers added in InitEvents so the shared variables stop calling into a
    /// destroyed viewer.
    /// </summary>
    void OnDestroy() {
        isImmersiveRoomInfoPanelOpen.OnValueChanged -= ToggleVisibility;
        currentImmersiveRoomProperties.OnValueChanged -= Draw;
        participantsList.OnValueChanged -= UpdateRoomParticipantsCount;
    }

    void ToggleVisibility(bool state) {
        // SetWithoutNotify keeps the flag in step when this is called directly, without running
        // this handler again.
        isImmersiveRoomInfoPanelOpen.SetWithoutNotify(state);
        roomInfoPanelHolder.gameObject.SetActive(state);

        if (state) {
            // Redraws from the current value on every open, then starts the per-second refresh.
            Draw(currentImmersiveRoomProperties.Value);
            StartUIUpdateLoop();
        }
        else {
            StopUIUpdateLoop();
        }
    }

    void Draw(ImmersiveRoomProperties data) {
        // A null room leaves the previous text in place.
        if(data == null)
            return;

        roomNameText.text = data.RoomName;
        roomDescriptionText.text = data.RoomDescription;
        roomOwnerText.text = "The room owner is " + data.Owner.GetFullName(firstNameFull:true);
        UpdateRoomParticipantsCount(participantsList.Value);
        // The button appears only for the owner, and only while IsMeetingInProgress is false.
        SetOpenRoomNowButtonVisibility(
            currentImmersiveRoomProperties.Value.ValidateOwnership(activeUser) &&
            !currentImmersiveRoomProperties.Value.IsMeetingInProgress());
        UpdateSupportedPlatforms(data);
        ToggleMobileView();
    }

    void StartUIUpdateLoop() {
        // Unity cannot start a coroutine on an inactive object, so in that case the time text
        // keeps whatever it already showed.
        if(!gameObject.activeInHierarchy)
            return;
        
        uiUpdateLoopCoroutine = StartCoroutine(UpdateRoomTimeEverySecond());
    }

    void StopUIUpdateLoop() {
        if(uiUpdateLoopCoroutine != null)
            StopCoroutine(uiUpdateLoopCoroutine);
    }

    IEnumerator UpdateRoomTimeEverySecond() {
        // Runs until StopUIUpdateLoop stops it or the component is disabled or destroyed.
        while (true) {
            UpdateRoomTime();
            UpdateRoomParticipantsCount(participantsList.Value);
            yield return new WaitForSeconds(1f);
        }
    }

    void UpdateRoomParticipantsCount(List<Participant> participants) {
        // The list must not be null. For example, 3 participants gives "There are 3 users in the
        // room."
        var usersCount = participants.Count;
        roomUserCountText.text = usersCount switch {
            0 => "There are no users in the room.",
            1 => "You are currently alone in the room.",
            _ => $"There are {usersCount} users in the room.",
        };
    }
    
    void SetOpenRoomNowButtonVisibility(bool state) {
        openRoomNowButton.gameObject.SetActive(state);
    }

    void UpdateSupportedPlatforms(ImmersiveRoomProperties data) {
        // Runs one frame later. The closure captures data, so the panels show the object that was
        // passed in.
        this.In(1).Frames().Call(() => {
            // The platform row is shown only when a digital twin id is set and at least one
            // platform is supported.
            supportedPlatformsHolder.gameObject.SetActive(!data.ConnectedDigitalTwinId.IsNullOrEmpty() && data.HasAnySupportedPlatform());
            supportedWindowsPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Windows));
            supportedAndroidPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Android));
            supportedIosPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Ios));
            supportedHololensPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens));
        });
    }

    void UpdateRoomTime() {
        var timeNow = DateTime.UtcNow;
        // HasRoomMeetingStarted is true while now is still before the start date, so that case
        // shows a countdown and the other case shows the elapsed time.
        if (HasRoomMeetingStarted(timeNow))
            CountTimeUntilOpen();
        else if (!HasRoomMeetingStarted(timeNow))
            CountTimeAfterOpen();
        else roomTimeText.text = "Room is currently closed, the owner of the room has to set a new meeting date";
    }

    void OnOpenRoomNowButtonClicked() {
        // Sets the start to now in UTC, which turns the countdown into elapsed time on the next
        // tick.
        currentImmersiveRoomProperties.Value.MeetingStartDate = DateTime.Now.ToUniversalTime();

        // An end date that has already passed is moved to one hour from now. For example, with an
        // end of 10:00 and a current time of 12:00, the new end is 13:00.
        if (currentImmersiveRoomProperties.Value.HasEndDate &&
            currentImmersiveRoomProperties.Value.MeetingEndDate < DateTime.UtcNow) {
            currentImmersiveRoomProperties.Value.MeetingEndDate = DateTime.Now.ToUniversalTime().AddHours(1);
        }

        SetOpenRoomNowButtonVisibility(false);
        // Draw recomputes the button from ownership and meeting state after the dates change.
        Draw(currentImmersiveRoomProperties.Value);
        ToastManager.ShowInstantly("Room opened, invited users can join now", 2f);
        updateImmersiveRoomEvent.Invoke();
    }
    
    /// <summary>
    /// Compares UTC now with the stored start, so the start is read as UTC here.
    /// </summary>
    bool HasRoomMeetingStarted(DateTime currentTime) => currentTime < currentImmersiveRoomProperties.Value.MeetingStartDate;

    
    void CountTimeUntilOpen() {
        var timeUntilOpen = currentImmersiveRoomProperties.Value.MeetingStartDate - DateTime.UtcNow;
        // With 1d 2h 3m 4s left, the text shows "1d 2h 3m 4s". Under one day it shows "2h:3m:4s"
        // with no day part.
        roomTimeText.text = timeUntilOpen.TotalDays >= 1
            ? $"Time until room opens: {timeUntilOpen.Days}d {timeUntilOpen.Hours}h {timeUntilOpen.Minutes}m {timeUntilOpen.Seconds}s"
            : $"Time until room opens: {timeUntilOpen.Hours}h:{timeUntilOpen.Minutes}m:{timeUntilOpen.Seconds}s";
    }

    void CountTimeAfterOpen() {
        var timeUntilOpen = DateTime.UtcNow - currentImmersiveRoomProperties.Value.MeetingStartDate;
        // Abs is applied to each part, so a negative span still prints positive numbers.
        roomTimeText.text = timeUntilOpen.TotalDays >= 1
            ? $"Time since room opened: {Mathf.Abs(timeUntilOpen.Days)}d {Mathf.Abs(timeUntilOpen.Hours)}h {Mathf.Abs(timeUntilOpen.Minutes)}m {Mathf.Abs(timeUntilOpen.Seconds)}s"
            : $"Time since room opened: {Mathf.Abs(timeUntilOpen.Hours)}h:{Mathf.Abs(timeUntilOpen.Minutes)}m:{Mathf.Abs(timeUntilOpen.Seconds)}s";
    }
    
    void ToggleMobileView() {
        // On mobile the panel expands, loses its corner radius and hides the drag handle. This
        // runs on every Draw.
        if (!ApplicationConfig.IsMobile())
            return;

        roomInfoPanelHolder.ExpandRectTransform(false);
        roomInfoPanelHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
        dragElementHolder.SetActive(false);
    }

    public void CloseImmersiveRoomInfoPanel() {
        // Clearing the flag hides the panel and stops the loop through the ToggleVisibility
        // subscription.
        isImmersiveRoomInfoPanelOpen.Value = false;
    }
}
