/*
 * Runs the lobby screen shown before a user enters an immersive room: room details, a running time
 * and user count, mute and settings controls, loading progress and the join flow. Visibility
 * follows a shared flag, and the screen reacts to changes in mute state, room properties,
 * waiting-approval state, host presence and a loading-progress event. A join click can first ask
 * through a popup to close an open remote support session. It then marks the viewer as joining,
 * disables the join button and raises the join event. Later waiting-state and host-presence
 * changes relabel the button and re-enable it through ResetJoiningFlag. Times here are compared in
 * local time.
 */
using System;
using System.Collections;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;

public class ImmersiveRoomLobbyViewer : MonoBehaviour
{
    /*
     * [UI]
     */
    [Header("UI")]
    [SerializeField] private GameObject pageHolder;
    [SerializeField] private RectTransform roomInfoPanelHolder;
    [SerializeField] private RectTransform bottomRowHolder;
    [SerializeField] private FrontlineText roomNameText;
    [SerializeField] private FrontlineText roomDescriptionText;
    [SerializeField] private FrontlineText roomOwnerText;
    [SerializeField] private FrontlineText roomUserCountText;
    [SerializeField] private FrontlineText roomTimeText;
    [SerializeField] private FrontlineButton joinButton;
    [SerializeField] private FrontlineButton backButton;
    [SerializeField] private FrontlineButton muteMicButton;
    [SerializeField] private FrontlineButton muteSpeakerButton;
    [SerializeField] private FrontlineButton settingsButton;
    [SerializeField] private FrontlineButton openRoomNowButton;
    [SerializeField] private GameObject loadingPanelHolder;
    [SerializeField] private LoadingBarViewer progressSlider;
    /// <summary>
    /// A single instance is refilled and redrawn on each progress update.
    /// </summary>
    private LoadingBarData loadingBarData;
    
    [SerializeField] private FrontlineText progressPercentageText;
    
    [Header("Supported Platforms UI")]
    [SerializeField] private GameObject supportedPlatformsHolder;
    [SerializeField] private GameObject supportedWindowsPanel;
    [SerializeField] private GameObject supportedAndroidPanel;
    [SerializeField] private GameObject supportedIosPanel;
    [SerializeField] private GameObject supportedHololensPanel;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isMicMuted;
    [SerializeField] private ScriptableVariable<bool> isSpeakerMuted;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    /// <summary>
    /// Holds a WaitingState value stored as an int.
    /// </summary>
    [SerializeField] private ScriptableVariable<int> immersiveRoomWaitingState;
    /// <summary>
    /// Read by UsersCount to build the participant text.
    /// </summary>
    [SerializeField] private ScriptableVariable<int> immersiveRoomUsersCount;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;


    /*
     * [SCRIPTABLE_EVENT]
     */
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker joinImmersiveRoomEvent;
    [SerializeField] private ScriptableEventListener<string, float> immersiveRoomItemLoadingProgressEvent;
    [SerializeField] private ScriptableEventInvoker cancelImmersiveRoomLoadingEvent;
    [SerializeField] private ScriptableEventInvoker updateImmersiveRoomEvent;
    [SerializeField] private ScriptableEventInvoker closeRemoteSupportEvent;

    /*
     * [SERVICES]
     */
    [Header("Services")]
    [SerializeField] private PopupsService popupsService;

    private Coroutine uiUpdateLoopCoroutine;
    /// <summary>
    /// True from JoinImmersiveRoom until ResetJoiningFlag clears it, so repeated join clicks are
    /// ignored.
    /// </summary>
    private bool isJoiningRoom;
    /// <summary>
    /// When true, Awake leaves the open flag untouched and ToggleVisibility does not switch
    /// pageHolder.
    /// </summary>
    private bool isAR = false;
    
    void Awake() {
        if (!isAR)
        {
            isImmersiveRoomLobbyOpen.Value = false;
        }

        // Must exist before ToggleVisibility, because that method writes loadingBarData.value.
        loadingBarData = new LoadingBarData();
        
        InitButtons();
        InitEvents();
        ToggleVisibility(isImmersiveRoomLobbyOpen.Value);
        SetLoadingBarVisibility(false);
        // Mirrors the stored mic state onto the toggle before hiding it.
        SetMuteButtonState(isMicMuted.Value);
        muteMicButton.gameObject.SetActive(false);
    }

    void InitEvents() {
        isImmersiveRoomLobbyOpen.OnValueChanged += ToggleVisibility;
        
        isMicMuted.OnValueChanged += SetMuteButtonState;
        isSpeakerMuted.OnValueChanged += SetMuteSpeakerButtonState;
        
        // Loading progress updates drive the loading bar.
        immersiveRoomItemLoadingProgressEvent.Connect(this, OnRoomLoadingProgressChanged);
        
        currentImmersiveRoomProperties.OnValueChanged += Draw;
        
        immersiveRoomWaitingState.OnValueChanged += OnImmersiveRoomWaitingStateChanged;
        isHostInImmersiveRoom.OnValueChanged += OnIsHostInImmersiveRoomChanged;
    }

    void OnImmersiveRoomWaitingStateChanged(int state) {
        // Waiting keeps the button disabled and labelled "Waiting for approval". Approved keeps it
        // disabled and back to "Join". Denied re-enables it and clears the joining flag. None
        // changes nothing.
        switch ((WaitingState)state) {
            case WaitingState.Waiting:
                ResetJoiningFlag(isInteractable: false, isJoining: true, joinButtonText: "Waiting for approval");
                break;
            case WaitingState.Approved:
                ResetJoiningFlag(isInteractable: false, isJoining: true, joinButtonText: "Join");
                break;
            case WaitingState.Denied:
                ResetJoiningFlag(isInteractable: true, isJoining: false, joinButtonText: "Join");
                break;
            default:
            case WaitingState.None:
                break;
        }
    }
    
    void ToggleRoomAccessState(bool canJoin) {
        joinButton.interactable = canJoin;
    }
    
    void SetLoadingBarVisibility(bool state) {
        // Skips SetActive when the panel is already in the requested state.
        if(loadingPanelHolder.activeSelf == state)
            return;
        
        loadingPanelHolder.SetActive(state);
    }

    void OnRoomLoadingProgressChanged(string message, float progress) {
        // The bar shows only while progress is above zero.
        SetLoadingBarVisibility(progress > 0f);

        try {
            loadingBarData.OperationName = message;
            loadingBarData.value = progress;
            progressSlider.Draw(loadingBarData);
            // Progress is a 0–1 fraction. For example, 0.4567 shows as "45.7%" and 0.5 as "50%".
            progressPercentageText.text = $"{progress * 100:0.#}%";
        }
        catch(Exception e) {
            // Drawing errors are logged as warnings, so a bad update does not escape the event
            // handler.
            Debug.LogWarning(e);
        }
    }

    void OnDestroy() {
        // Stops the refresh loop and detaches the variable handlers added in InitEvents.
        if(uiUpdateLoopCoroutine != null)
            StopCoroutine(uiUpdateLoopCoroutine);
        isMicMuted.OnValueChanged -= SetMuteButtonState;
        isSpeakerMuted.OnValueChanged -= SetMuteSpeakerButtonState;
        isImmersiveRoomLobbyOpen.OnValueChanged -= ToggleVisibility;
        currentImmersiveRoomProperties.OnValueChanged -= Draw;
        immersiveRoomWaitingState.OnValueChanged -= OnImmersiveRoomWaitingStateChanged;
        isHostInImmersiveRoom.OnValueChanged -= OnIsHostInImmersiveRoomChanged;
    }

    /// <summary>
    /// When host presence changes, the join button is re-evaluated. The current joining state and
    /// label are kept, and the button is enabled only when the viewer is not joining.
    /// </summary>
    void OnIsHostInImmersiveRoomChanged(bool isHostInRoom) => ResetJoiningFlag(!isJoiningRoom, isJoiningRoom, joinButton.textRef.text);

    void InitButtons() {
        joinButton.clicked += OnJoinButtonClicked;
        backButton.clicked += OnBackButtonClicked;
        muteMicButton.onValueChanged += OnMuteMicButtonClicked;
        muteSpeakerButton.onValueChanged += OnMuteSpeakerButtonClicked;
        settingsButton.clicked += OnSettingsButtonClicked;

        openRoomNowButton.clicked += OnOpenRoomNowButtonClicked;
    }

    void SetMuteButtonState(bool state) {
        // WithoutNotify stops the toggle from raising onValueChanged, which would write the value
        // back to the variable.
        muteMicButton.SetIsOnWithoutNotify(state);
    }
    
    void SetMuteSpeakerButtonState(bool state) {
        muteSpeakerButton.SetIsOnWithoutNotify(state);
    }

    void OnSettingsButtonClicked() {
        isSettingsPanelOpen.Value = true;
    }

    void OnMuteSpeakerButtonClicked(bool state) {
        isSpeakerMuted.Value = state;
    }

    void OnMuteMicButtonClicked(bool state) {
        isMicMuted.Value = state;
    }

    int UsersCount => immersiveRoomUsersCount.Value;

    void StartUIUpdateLoop() {
        uiUpdateLoopCoroutine = StartCoroutine(UpdateRoomTimeEverySecond());
    }

    void StopUIUpdateLoop() {
        if(uiUpdateLoopCoroutine != null)
            StopCoroutine(uiUpdateLoopCoroutine);
    }

    void OnOpenRoomNowButtonClicked() {
        // Moves the start to now in UTC. If the end date has passed, the end is pushed to one hour
        // from now. For example, with an end of 10:00 and a current time of 12:00, the new end is
        // 13:00.
        currentImmersiveRoomProperties.Value.MeetingStartDate = DateTime.Now.ToUniversalTime();
        
        if (currentImmersiveRoomProperties.Value.HasEndDate && currentImmersiveRoomProperties.Value.MeetingEndDate < DateTime.UtcNow) {
            currentImmersiveRoomProperties.Value.MeetingEndDate = DateTime.Now.AddHours(1).ToUniversalTime();
        }
        
        SetOpenRoomNowButtonVisibility(false);
        // Enables joining directly, without the CanJoinRoom check that ResetJoiningFlag applies.
        ToggleRoomAccessState(true);
        Draw(currentImmersiveRoomProperties.Value);
        ToastManager.ShowInstantly("Room opened, invited users can join now", 2f);
        updateImmersiveRoomEvent.Invoke();
    }

    void OnBackButtonClicked() {
        // The order is: restore the workspace, hide the lobby (which stops the loop through
        // ToggleVisibility), then cancel any loading in progress.
        Functions.RestoreLastWorkspace();
        isImmersiveRoomLobbyOpen.Value = false;
        cancelImmersiveRoomLoadingEvent.Invoke();
    }
    
    void OnJoinButtonClicked() {
        // ignore clicks as long the peer is joining
        if (isJoiningRoom)
            return;
        
        // With remote support open, joining waits for the user to choose "Yes". "No" does nothing.
        if (isRemoteSupportOpen.Value) {
            var options = new PopupOptionBase[] {
                new PopupOption("Yes", CloseRemoteSupportAndJoinRoom),
                new PopupOption("No")
            };
            popupsService.ShowMultiChoiceMessage("Attention", "If you join the immersive room, the remote support session will be closed. Do you want to continue?",null ,options);
        } else {
            JoinImmersiveRoom();
        }
    }

    void CloseRemoteSupportAndJoinRoom() {
        // Remote support is closed before the join event is raised.
        CloseRemoteSupport();
        JoinImmersiveRoom();
    }

    void CloseRemoteSupport() {
        closeRemoteSupportEvent.Invoke();
    }

    void JoinImmersiveRoom() {
        // The flag is set before the event is raised, so clicks made during the join are ignored.
        isJoiningRoom = true;
        joinButton.interactable = false;
        joinImmersiveRoomEvent.Invoke();
    }

    public void ResetJoiningFlag(bool isInteractable = true, bool isJoining = false, string joinButtonText = "Join") {
        joinButton.textRef.text = joinButtonText;
        isJoiningRoom = isJoining; 
        // Passing isInteractable as true does not guarantee an enabled button: the room must also
        // allow the active user to join.
        joinButton.interactable = isInteractable && currentImmersiveRoomProperties.Value.CanJoinRoom(activeUser);
    }

    void SetOpenRoomNowButtonVisibility(bool state) {
        openRoomNowButton.gameObject.SetActive(state);
    }

    IEnumerator UpdateRoomTimeEverySecond() {
        // Runs until StopUIUpdateLoop or OnDestroy stops it.
        while (true) {
            UpdateRoomTime();
            UpdateRoomParticipantsCount();
            yield return new WaitForSeconds(1f);
        }
    }

    void UpdateRoomTime() {
        var timeNow = DateTime.Now;
        // HasRoomMeetingStarted is true while now is before the start, so that case counts down
        // and the other case counts up.
        if (HasRoomMeetingStarted(timeNow))
            CountTimeUntilOpen();
        else if (!HasRoomMeetingStarted(timeNow))
            CountTimeAfterOpen();
        else roomTimeText.text = "Room is currently closed, the owner of the room has to set a new meeting date";
    }

    /// <summary>
    /// For example, 0 users gives "There are no users in the room" and 4 gives "There are 4 users
    /// in the room".
    /// </summary>
    void UpdateRoomParticipantsCount() => roomUserCountText.text = "There are " + (UsersCount > 0 ? UsersCount.ToString() : "no") + " users in the room";

    /// <summary>
    /// The stored start is converted to local time so it can be compared with DateTime.Now.
    /// </summary>
    bool HasRoomMeetingStarted(DateTime currentTime) => currentTime < currentImmersiveRoomProperties.Value.MeetingStartDate.ToLocalTime();
    
    void CountTimeUntilOpen() {
        // With 26h 5m left, the text shows "1d 2h 5m 0s". Under one day it shows "h:m:s" with no
        // day part.
        var timeUntilOpen = currentImmersiveRoomProperties.Value.MeetingStartDate.ToLocalTime() - DateTime.Now;
        roomTimeText.text = timeUntilOpen.TotalDays >= 1 
            ? $"Time until room opens: {Mathf.Abs(timeUntilOpen.Days)}d {Mathf.Abs(timeUntilOpen.Hours)}h {Mathf.Abs(timeUntilOpen.Minutes)}m {Mathf.Abs(timeUntilOpen.Seconds)}s" 
            : $"Time until room opens: {Mathf.Abs(timeUntilOpen.Hours)}h:{Mathf.Abs(timeUntilOpen.Minutes)}m:{Mathf.Abs(timeUntilOpen.Seconds)}s";
    }

    void CountTimeAfterOpen() {
        var timeUntilOpen = DateTime.Now - currentImmersiveRoomProperties.Value.MeetingStartDate.ToLocalTime();
        roomTimeText.text = timeUntilOpen.TotalDays >= 1
            ? $"Time since room opened: {Mathf.Abs(timeUntilOpen.Days)}d {Mathf.Abs(timeUntilOpen.Hours)}h {Mathf.Abs(timeUntilOpen.Minutes)}m {Mathf.Abs(timeUntilOpen.Seconds)}s"
            : $"Time since room opened: {Mathf.Abs(timeUntilOpen.Hours)}h:{Mathf.Abs(timeUntilOpen.Minutes)}m:{Mathf.Abs(timeUntilOpen.Seconds)}s";
    }

    void ToggleVisibility(bool state) {
        // Each open or close clears the loading bar and resets the join button to a disabled
        // "Join" state. The button is re-enabled later by a waiting-state change, a host-presence
        // change or opening the room.
        loadingBarData.value = 0f;
        loadingPanelHolder.SetActive(false);
        ResetJoiningFlag(false, false, "Join");
        if (!isAR)
        {
            pageHolder.SetActive(state);
        }
        
        // Keeps the flag in step without running this handler again.
        isImmersiveRoomLobbyOpen.SetWithoutNotify(state);
        if (state) {
            Draw(currentImmersiveRoomProperties.Value);
            StartUIUpdateLoop();
        }
        else {
            StopUIUpdateLoop();
        }
    }

    void Draw(ImmersiveRoomProperties data) {
        if(data == null)
            return;

        roomNameText.text = data.RoomName;
        roomDescriptionText.text = data.RoomDescription;
        roomOwnerText.text = "The room owner is " + data.Owner.GetFullName(firstNameFull:true);
        UpdateRoomParticipantsCount();
        // The open-now button appears only for the owner, and only while no meeting is in
        // progress.
        SetOpenRoomNowButtonVisibility(
            currentImmersiveRoomProperties.Value.ValidateOwnership(activeUser) &&
            !currentImmersiveRoomProperties.Value.IsMeetingInProgress());
        UpdateSupportedPlatforms(data);
        ToggleMobileView();
    }

    void UpdateSupportedPlatforms(ImmersiveRoomProperties data) {
        // Runs one frame later using the captured data. The platform row needs a digital twin id
        // and at least one platform.
        this.In(1).Frames().Call(() => {
            supportedPlatformsHolder.gameObject.SetActive(!data.ConnectedDigitalTwinId.IsNullOrEmpty() && data.HasAnySupportedPlatform());
            supportedWindowsPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Windows));
            supportedAndroidPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Android));
            supportedIosPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Ios));
            supportedHololensPanel.SetActive(data.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens));
        });
    }

    void ToggleMobileView() {
        // The mobile layout hides settings and keeps the info panel 100 units above the bottom.
        // The bottom row is anchored full-width to the bottom edge, 50 to 85 units high, giving a
        // 35-unit strip.
        if (!ApplicationConfig.IsMobile())
            return;
        settingsButton.gameObject.SetActive(false);
        roomInfoPanelHolder.ExpandRectTransform(false);
        roomInfoPanelHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
        roomInfoPanelHolder.offsetMin = new Vector2(roomInfoPanelHolder.offsetMin.x, 100);
        bottomRowHolder.anchorMin = new Vector2(0, 0);
        bottomRowHolder.anchorMax = new Vector2(1, 0);
        bottomRowHolder.pivot = new Vector2(0.5f, 0f);
        bottomRowHolder.offsetMin = new Vector2(0, 50);
        bottomRowHolder.offsetMax = new Vector2(0, 85);

    }

}
