/*
 * Runs the bottom-bar UI of a remote support call and keeps it in step with shared scriptable
 * variables. Button handlers write those variables, and variable listeners write back to the
 * buttons with SetIsOnWithoutNotify, so a change made anywhere shows on the buttons without
 * looping. OnAwake wires everything in a fixed order: platform-specific hiding, button handlers,
 * variable and event subscriptions, then the context menu. Starting a meeting opens the page,
 * which hides the main XR UI and draws the top bar; ending a meeting shuts down the connection and
 * closes the page. Feed-list changes rebuild the screen and camera picker, and the minimize and
 * fullscreen states move videosPanel between parents.
 */
using System;
using System.Collections.Generic;
using Frontline;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using FrostweepGames.VoicePro;
using SELVEVIK;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uses the OnAwake and ClearOnDestroy hooks of its singleton base for setup and teardown.
/// </summary>
public class RemoteSupportCallViewer : SingletonMonoBehavior<RemoteSupportCallViewer>
{
    [Header("Panels")]
    [SerializeField] GameObject contentHolder;
    [SerializeField] GameObject videosPanel;
    [SerializeField] GameObject screensPanel;
    /// <summary>
    /// Template cloned once per feed item under screensPanel by InitCameraDropdownList.
    /// </summary>
    [SerializeField] Toggle chooseScreenButtonPrefab;
    [SerializeField] private Page remoteSupportPage;

    [Header("Bottom Bar Buttons")]
    [SerializeField] FrontlineButton endCallButton;
    [SerializeField] FrontlineButton showVideoToggle;
    /// <summary>
    /// Its on state is the inverse of isRemoteSupportMicMuted: on means the microphone is live.
    /// </summary>
    [SerializeField] FrontlineButton microphoneToggle;
    [SerializeField] FrontlineButton chatToggle;
    [SerializeField] FrontlineButton participantsToggle;
    [SerializeField] FrontlineButton infoPanelToggle;
    [SerializeField] FrontlineButton captionsToggle;
    [SerializeField] FrontlineButton callInfoButton;
    [SerializeField] FrontlineButton drawMenuToggle;

    /// <summary>
    /// The minimize, settings, more-options and choose-screen handlers are wired in InitButtons
    /// only off headset, and there they are used without null checks.
    /// </summary>
    [Header("Non Headset Buttons")] 
    [SerializeField] FrontlineButton minimizeButton;
    [SerializeField] FrontlineButton settingsToggle;
    /// <summary>
    /// Optional and null-checked at every use; SetMobileView shows it only on a headset.
    /// </summary>
    [SerializeField] FrontlineButton BluetoothToggle;
    [SerializeField] FrontlineButton moreOptionsToggle;
    [SerializeField] FrontlineButton chooseScreenToggle;

    [Header("Settings Panel")]
    [SerializeField] ToggleGroup camerasToggleGroup;
    
    [Header("Other UI Elements")]
    [SerializeField] GameObject missedMessagesCounterHolder;
    [SerializeField] FrontlineText missedMessagesCounterText;
    [SerializeField] GameObject leftSpacer, rightSpacer;

    [Header("Videos Container")]
    [SerializeField] SupportARVideosHolder videosHolder;

    [Header("Scriptable Variables")]
    [SerializeField] ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] ScriptableVariable<bool> isCaptionsOn;
    [SerializeField] ScriptableVariable<bool> isParticipantsPanelOpen;
    [SerializeField] ScriptableVariable<bool> isChatOpen;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportDrawMenuOpen;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportPaused;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportAddUsersPanelOpen;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportInfoPanelOpen;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportMicMuted;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportSelfVideoEnabled;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportMinimized;
    [SerializeField] ScriptableVariable<bool> supportCaptions;
    [SerializeField] ScriptableVariable<FeedItem> selectedCameraDevice;
    [SerializeField] ScriptableVariable<List<FeedItem>> allFeedItems;
    [SerializeField] ScriptableVariable<List<Participant>> participantsList;
    [SerializeField] ScriptableVariable<Transform> remoteSupportSmallTransform;
    [SerializeField] ScriptableVariable<Transform> remoteSupportSmallAttachToPosition;
    /// <summary>
    /// A non-null value means a video is fullscreen, and SetFullscreenState reacts to it.
    /// </summary>
    [SerializeField] ScriptableVariable<RemoteViewHolder> currentVideoInFullscreen;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportCallPanelOpen;
    [SerializeField] ScriptableVariable<bool> isXrMainUiVisible, isDigitalTwinOpen, isImmersiveRoomOpen, isMainMenuVisible;
    [SerializeField] ScriptableVariable<bool> isRemoteSupportInSmallState;
    [SerializeField] ScriptableVariable<int> missedMessagesCount;
 
    [Header("Scriptable Events")] 
    [SerializeField] private ScriptableEventListener startRemoteSupportCallEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;
    [SerializeField] private ScriptableEventInvoker resetMissedChatMessagesEvent;
    [SerializeField] private ScriptableEventListener<bool> requestToggleVideoCallEvent;
    [SerializeField] private ScriptableEventListener closeRemoteSupportEvent;
    /// <summary>
    /// Built once in InitContextMenuItems. Labels and visibility are delegates, so they are read
    /// when invoked, not when the menu is built.
    /// </summary>
    private ContextMenuItemData[] contextMenuItems;

    /// <summary>
    /// Found in the scene in OnAwake. InitEvents and ClearOnDestroy use it without a null check, so
    /// one must exist by then.
    /// </summary>
    RemoteFeedManager remoteFeedManager;

    /// <summary>
    /// Recomputed by Update only while the draw menu is open and a view is fullscreen; otherwise it
    /// keeps its last value.
    /// </summary>
    private static bool isPausedStateChanged = false;
    /// <summary>
    /// GameObjects of the feed-picker toggles; all of them are destroyed and the list is cleared on
    /// each rebuild.
    /// </summary>
    private List<GameObject> Options = new ();
    
    bool isBTAvailable = false;
    /// <summary>
    /// Last Bluetooth state applied, so repeated requests for the same state are ignored.
    /// </summary>
    private bool IsBTEnabled = false;
    /// <summary>
    /// Draw-menu state saved when minimizing and restored when the call is restored.
    /// </summary>
    private bool wasDrawMenuOpen;

    /// <summary>
    /// The flags are set after InitEvents, so subscribers such as SetPageVisibility and
    /// OnRemoteSupportDrawMenuOpenChanged are connected whenever these writes notify.
    /// </summary>
    protected override void OnAwake()
    {
        // Yields null if no RemoteFeedManager is found, and InitEvents would then fail.
        remoteFeedManager = FindObjectOfType<RemoteFeedManager>();

        InitButtonsVisibility();
        SetMobileView();
        InitButtons();
        InitEvents();
        InitContextMenuItems();
        isRemoteSupportCallPanelOpen.Value = false;
        isRemoteSupportInSmallState.Value = false;
        isRemoteSupportDrawMenuOpen.Value = false;
    }

    private void InitButtonsVisibility()
    {
    }

    /// <summary>
    /// The buttons hidden on mobile are reachable through the more-options context menu
    /// (participants, settings, minimize, captions, call info). Only choose-screen has no menu
    /// entry.
    /// </summary>
    private void SetMobileView()
    {
        if (ApplicationConfig.IsMobile())
        {
            captionsToggle.gameObject.SetActive(false);
            minimizeButton.gameObject.SetActive(false);
            settingsToggle.gameObject.SetActive(false);
            callInfoButton.gameObject.SetActive(false);
            participantsToggle.gameObject.SetActive(false);
            chooseScreenToggle.gameObject.SetActive(false);

            leftSpacer.SetActive(false);
            rightSpacer.SetActive(false);
        }

        if (BluetoothToggle)
        {
            BluetoothToggle.gameObject.SetActive(ApplicationConfig.IsHeadset());
        }

        if (moreOptionsToggle)
        {
            moreOptionsToggle.gameObject.SetActive(ApplicationConfig.IsMobile());
        }
    }

    private void InitButtons()
    {
        endCallButton.clicked += OnEndCallClicked;
        showVideoToggle.onValueChanged += OnShowVideoToggleChanged;

        // The draw menu toggle is optional, so it is wired only when it is assigned.
        if (drawMenuToggle)
        {
            drawMenuToggle.onValueChanged += val => isRemoteSupportDrawMenuOpen.Value = val;
        }
        
        // Inverted: turning the toggle on unmutes the microphone.
        microphoneToggle.onValueChanged += val => isRemoteSupportMicMuted.Value = !val;
        callInfoButton.onValueChanged += val => isRemoteSupportInfoPanelOpen.Value = val;
        chatToggle.onValueChanged += val => isChatOpen.Value = val;
        participantsToggle.onValueChanged += val => isParticipantsPanelOpen.Value = val;
        captionsToggle.onValueChanged += val => isCaptionsOn.Value = val;

        if (BluetoothToggle)
        {
            BluetoothToggle.onValueChanged += SetBluetoothState;
        }

        if (!ApplicationConfig.IsHeadset())
        {
            minimizeButton.clicked += OnMinimizeClicked;
            settingsToggle.onValueChanged += ToggleSettingsPanel;
            moreOptionsToggle.onValueChanged += OnMoreOptionsClicked;
            // The choose-screen toggle only shows or hides the panel that holds the feed picker.
            chooseScreenToggle.onValueChanged += val => screensPanel.SetActive(val);
        }
    }

    /// <summary>
    /// Runs in the model-to-view direction. Most subscriptions use +=, and ClearOnDestroy removes
    /// exactly those; the four Connect calls are given this as their first argument.
    /// </summary>
    private void InitEvents()
    {
        isSettingsPanelOpen.OnValueChanged += ToggleSettingsButtonState;
        // InitCameraDropdownList ignores its argument, so one method serves both the manager's
        // init callback and feed-list changes.
        remoteFeedManager.OnInitializedFinish += InitCameraDropdownList;
        allFeedItems.OnValueChanged += InitCameraDropdownList;
        participantsList.OnValueChanged += UpdateParticipantListCountText;
        isCaptionsOn.OnValueChanged += ToggleCaptionsButtonState;
        isRemoteSupportMicMuted.OnValueChanged += ToggleMicButtonState;
        isParticipantsPanelOpen.OnValueChanged += ToggleParticipantsButtonState;
        isChatOpen.OnValueChanged += OnChatOpenChanged;
        isRemoteSupportInfoPanelOpen.OnValueChanged += ToggleInfoButtonState;
        isRemoteSupportSelfVideoEnabled.OnValueChanged += ToggleShowVideoButtonState;
        supportCaptions.OnValueChanged += SetCaptionsButtonVisibility;
        currentVideoInFullscreen.OnValueChanged += SetFullscreenState;
        isRemoteSupportMinimized.OnValueChanged += SetMinimizedState;
        isRemoteSupportCallPanelOpen.OnValueChanged += SetPageVisibility;
        startRemoteSupportCallEvent += OnStartMeeting;
        isXrMainUiVisible.OnValueChanged += OnMainMenuVisibilityChanged;
        // External toggle requests use the same handler as the button, so they pass the same
        // camera checks.
        requestToggleVideoCallEvent.Connect(this, OnShowVideoToggleChanged);
        missedMessagesCount.Connect(this, UpdateMissedMessages);
        closeRemoteSupportEvent.Connect(this, EndMeeting);
        isRemoteSupportDrawMenuOpen.Connect(this, OnRemoteSupportDrawMenuOpenChanged);
    }

    /// <summary>
    /// Removes each += subscription made in InitEvents, so the shared variables keep no handlers
    /// that point at this destroyed viewer.
    /// </summary>
    protected override void ClearOnDestroy()
    {
        isSettingsPanelOpen.OnValueChanged -= ToggleSettingsButtonState;
        remoteFeedManager.OnInitializedFinish -= InitCameraDropdownList;
        allFeedItems.OnValueChanged -= InitCameraDropdownList;
        participantsList.OnValueChanged -= UpdateParticipantListCountText;
        isCaptionsOn.OnValueChanged -= ToggleCaptionsButtonState;
        isRemoteSupportMicMuted.OnValueChanged -= ToggleMicButtonState;
        isParticipantsPanelOpen.OnValueChanged -= ToggleParticipantsButtonState;
        isChatOpen.OnValueChanged -= OnChatOpenChanged;
        isRemoteSupportInfoPanelOpen.OnValueChanged -= ToggleInfoButtonState;
        isRemoteSupportSelfVideoEnabled.OnValueChanged -= ToggleShowVideoButtonState;
        supportCaptions.OnValueChanged -= SetCaptionsButtonVisibility;
        currentVideoInFullscreen.OnValueChanged -= SetFullscreenState;
        isRemoteSupportMinimized.OnValueChanged -= SetMinimizedState;
        isRemoteSupportCallPanelOpen.OnValueChanged -= SetPageVisibility;
        startRemoteSupportCallEvent -= OnStartMeeting;
        isXrMainUiVisible.OnValueChanged -= OnMainMenuVisibilityChanged;
    }

    /// <summary>
    /// Mirrors the draw-menu state without firing onValueChanged. Firing it would write the
    /// variable again from inside its own change notification.
    /// </summary>
    private void OnRemoteSupportDrawMenuOpenChanged(bool state)
    {
        Option.Do(Option.Some(drawMenuToggle), (toggle) =>
        {
            toggle.SetIsOnWithoutNotify(state);
        });
    }

    void Start()
    {

    }

    /// <summary>
    /// SetMinimizedState deactivates this object off headset, so minimizing also clears this flag.
    /// </summary>
    public void OnDisable()
    {
        Recorder.IsExternalDeviceCheck = false;
    }

    public void OnEnable()
    {
        Recorder.IsExternalDeviceCheck = true;
    }

    /// <summary>
    /// Each frame, works out whether the fullscreen remote view comes from an AR-capable or browser
    /// source. Example: a non-local MobileAR view gives true, a local ARHeadset view gives false,
    /// and an Application view whose device name is not "Web Browser" gives false.
    /// </summary>
    void Update()
    {
        // Guards ActiveView before it is dereferenced below.
        if (!isRemoteSupportDrawMenuOpen.Value || !RemoteConnectionManager.Instance.IsFullscreen || !RemoteConnectionManager.Instance.ActiveView)
        {
            return;
        }

        SupportArSystemType supportArSystemType = RemoteConnectionManager.Instance.ActiveView.ActiveArFrameInformation.SupportArSystemType;
        string deviceName = RemoteConnectionManager.Instance.ActiveView.DeviceName;
        bool isMobileAR = supportArSystemType == SupportArSystemType.ARWithHistory ||
                          supportArSystemType == SupportArSystemType.MobileAR;
        bool isHeadset = supportArSystemType == SupportArSystemType.ARHeadset;
        bool isLocal = RemoteConnectionManager.Instance.ActiveView.IsLocal;
        bool isAppUser = (supportArSystemType == SupportArSystemType.Application &&
                          deviceName == "Web Browser");
        RemoteSupportCallViewer.isPausedStateChanged =
            (isMobileAR || isHeadset || isAppUser) && !isLocal;
    }

    /// <summary>
    /// Waits, through ExecuteByCondition, until RuntimeXrManager.Instance exists and only then adds
    /// the object-detection listeners.
    /// </summary>
    private void SetARCameraEvents()
    {
        Functions.instance.ExecuteByCondition(() => RuntimeXrManager.Instance != null, () =>
        {
            RuntimeXrManager.Instance.OnObjectDetectionActivateEvent.AddListener(OnObjectDetectionActivate);
            RuntimeXrManager.Instance.OnObjectDetectionDeActivateEvent.AddListener(OnObjectDetectionDeactivate);
        }, -1f);
    }

    private void OnObjectDetectionDeactivate()
    {
        Debug.LogError("OnObjectDetectionDeactivate");
        showVideoToggle.interactable = true;
    }

    /// <summary>
    /// While object detection is active, the self-video toggle is forced off and locked. Without
    /// notify, OnShowVideoToggleChanged does not run here.
    /// </summary>
    private void OnObjectDetectionActivate()
    {
        Debug.LogError("OnObjectDetectionActivate");
        showVideoToggle.SetIsOnWithoutNotify(false);
        showVideoToggle.interactable = false;
    }

    /// <summary>
    /// Handles turning the self-video on or off. With no usable camera it only warns, and only when
    /// the video is being turned on. Otherwise it sets camera processing first, even for DeviceId
    /// -1, and then changes the feed only for a real device.
    /// </summary>
    private void OnShowVideoToggleChanged(bool val)
    {
        if (selectedCameraDevice.Value == null || selectedCameraDevice.Value.Name.IsNullOrEmpty())
        {
            if (val)
            {
                ToastManager.ShowInstantly("No camera found", 2);
            }
            return;
        }
        RemoteConnectionManager.Instance.SetToggleProcessCamera(val);
        // With DeviceId -1 the processing state still changes above, but the feed selection is
        // left alone.
        if (selectedCameraDevice.Value.DeviceId == -1)
        {
            return;
        }

        // Camera and screen share are exclusive: turning the camera on closes the screen picker
        // and its toggle.
        if (val)
        {
            remoteFeedManager.OnDeviceSelected(selectedCameraDevice.Value.DeviceId);
            screensPanel.SetActive(false);
            
            if (chooseScreenToggle)
            {
                chooseScreenToggle.isOn = false;
            }
        }
        else
        {
            // Sends -1 with FeedType.Camera to clear the camera feed.
            remoteFeedManager.OnDeviceSelected(-1, FeedType.Camera);
        }
    }

    /// <summary>
    /// The page and the main XR UI are shown in opposition, and the top bar is drawn only when the
    /// page opens.
    /// </summary>
    private void SetPageVisibility(bool state)
    {
        contentHolder.SetActive(state);
        SetMainMenuVisibility(!state);

        if (state)
        {
            DrawTopBar();
        }
    }

    /// <summary>
    /// showHome drives both the pin and the home button together.
    /// </summary>
    private void DrawTopBar(bool showHome = true)
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData()
        {
            Title = "Remote support call",
            ShowPin = showHome,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowHome = showHome,
            ShowBack = false,
            OnHomeClicked = SetMainMenuVisibility,
        });
    }
 
    private void SetMainMenuVisibility(bool state)
    {
        // While the digital twin is open, requests to change main UI visibility are ignored.
        if (isDigitalTwinOpen.Value)
        {
            return;
        }
        
        isXrMainUiVisible.Value = state;
    }

    /// <summary>
    /// The top bar shows home only while the main UI is hidden. Example: SetPageVisibility(true)
    /// sets isXrMainUiVisible to false, which calls DrawTopBar(true); then SetPageVisibility draws
    /// the top bar again.
    /// </summary>
    private void OnMainMenuVisibilityChanged(bool state)
    {
        DrawTopBar(!state);
    }

    private void UpdateParticipantListCountText(List<Participant> participantsList)
    {
        // Uses the participant count as the button label.
        participantsToggle.textRef.text = participantsList.Count.ToString();
    }

    public void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            CheckIfBTAvailable();
    }

    /// <summary>
    /// Reorients for small phones, mirrors the button, and resets the missed-message count on both
    /// open and close.
    /// </summary>
    private void OnChatOpenChanged(bool state)
    {
        SetOrientation();
        chatToggle.SetIsOnWithoutNotify(state);
        resetMissedChatMessagesEvent.Invoke();
    }

    private void ToggleSettingsButtonState(bool state)
    {
        if (settingsToggle)
        {
            settingsToggle.SetIsOnWithoutNotify(state);
        }
    }

    private void ToggleCaptionsButtonState(bool state)
    {
        captionsToggle.SetIsOnWithoutNotify(state);
    }

    private void ToggleMicButtonState(bool state)
    {
        microphoneToggle.SetIsOnWithoutNotify(!state);
    }

    private void ToggleParticipantsButtonState(bool state)
    {
        participantsToggle.SetIsOnWithoutNotify(state);
    }

    /// <summary>
    /// isRemoteSupportInfoPanelOpen is written by callInfoButton in InitButtons but shown here on
    /// infoPanelToggle.
    /// </summary>
    private void ToggleInfoButtonState(bool state)
    {
        infoPanelToggle.SetIsOnWithoutNotify(state);
    }

    private void SetCaptionsButtonVisibility(bool state)
    {
        // On mobile the captions button stays hidden, as SetMobileView set, whatever
        // supportCaptions says.
        if (!ApplicationConfig.IsMobile())
        {
            captionsToggle.gameObject.SetActive(state);
        }
    }

    private void ToggleShowVideoButtonState(bool state)
    {
        showVideoToggle.SetIsOnWithoutNotify(state);
    }

    /// <summary>
    /// Example: 3 shows the holder with "3", and 0 hides the holder while still writing "0".
    /// </summary>
    private void UpdateMissedMessages(int missedMessageCounter)
    {
        if (missedMessagesCounterHolder != null)
        {
            missedMessagesCounterHolder.SetActive(missedMessageCounter > 0);
        }

        if (missedMessagesCounterText != null)
        {
            missedMessagesCounterText.text = missedMessageCounter.ToString();
        }
    }

    private void ToggleSettingsPanel(bool val)
    {
        isSettingsPanelOpen.Value = val;
    }

    private void OnEndCallClicked()
    {
        EndMeeting();
    }

    /// <summary>
    /// Stops camera processing, ends the call and resets speakers before closing the page. The page
    /// flag is written only when it is open, so closing it raises no extra change.
    /// </summary>
    private void EndMeeting()
    {
        RemoteConnectionManager.Instance.SetToggleProcessCamera(false);
        RemoteConnectionManager.Instance.EndCall();
        Listener.Instance.ResetSpeakers();
        if (isRemoteSupportCallPanelOpen.Value)
        {
            isRemoteSupportCallPanelOpen.Value = false;
        }
    }

    private void OnStartMeeting()
    {
        RemoteConnectionManager.Instance.SetToggleProcessCamera(false);
        // The page opens only if it is not already open and no immersive room is open; the videos
        // panel is shown either way.
        if (!isRemoteSupportCallPanelOpen.Value && IsImmersiveRoomClosed())
        {
            isRemoteSupportCallPanelOpen.Value = true;
        }
        
        videosPanel.SetActive(true);
        isChatOpen.Value = false;
        
        // Reset then turns microphoneToggle off, which through its inverted handler also leaves
        // the mic muted.
        isRemoteSupportMicMuted.Value = true;
        Reset();
    }

    private bool IsImmersiveRoomClosed()
    {
        // A null variable counts as closed, so this field is optional.
        return isImmersiveRoomOpen == null || !isImmersiveRoomOpen.Value;
    }

    public void CheckIfBTAvailable()
    {
    }

    /// <summary>
    /// Returns early on a repeated state. Otherwise it stores the state, passes it to Recorder,
    /// calls ResetMic after the flag is set, and mirrors the toggle.
    /// </summary>
    private void SetBluetoothState(bool state)
    {
        if (state == IsBTEnabled)
        {
            return;
        }

        IsBTEnabled = state;
        Recorder.IsBTEnabled = state;
        Recorder.Instance.ResetMic();
        if (BluetoothToggle)
        {
            BluetoothToggle.SetIsOnWithoutNotify(state);
        }
    }

    /// <summary>
    /// When unchecked, the toggle closes the menu. When checked, it opens the menu anchored to the
    /// toggle's RectTransform and passes a delegate that unchecks the toggle without re-entering
    /// this handler.
    /// </summary>
    private void OnMoreOptionsClicked(bool isOpen)
    {
        if (!isOpen)
        {
            FrontlineContextMenuManager.Instance.CloseContextMenu();
            return;
        }
        
        FrontlineContextMenuManager.OpenContextMenu(
            () => moreOptionsToggle.SetIsOnWithoutNotify(false),
            false,
            moreOptionsToggle.GetComponent<RectTransform>(),
            false,
            contextMenuItems);
    }

    /// <summary>
    /// These entries stand in for the bottom-bar buttons hidden on mobile.
    /// </summary>
    private void InitContextMenuItems()
    {
        contextMenuItems = new ContextMenuItemData[]
        {
            new()
            {
                Text = () => "Participants",
                Callback = OnMobileParticipantsOptionClicked,
                Icon = AppIcons.Type.MultipleUsers,
            },
            new()
            {
                Text = () => "Settings",
                Callback = () => isSettingsPanelOpen.Value = true,
                Icon = AppIcons.Type.Settings,
            },
            new()
            {
                Text = () => "Minimize",
                Callback = OnMinimizeClicked,
                Icon = AppIcons.Type.MinimizeCall,
            },
            new ()
            {
                Text = () => isCaptionsOn.Value? "Hide captions" : "Show captions",
                Callback = () => ToggleCaptionsPanel(!isCaptionsOn.Value),
                IsVisible = () => !SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.TranscriptionToken.IsNullOrEmpty(),
                Icon = AppIcons.Type.Caption,
            },
            new ()
            {
                Text = () => "Call info",
                Callback = OnCallInfoOptionClicked,
                Icon = AppIcons.Type.Info,
            }
        };
    }

    private void ToggleCaptionsPanel(bool state)
    {
        isCaptionsOn.Value = state;
    }

    private void OnCallInfoOptionClicked()
    {
        isRemoteSupportInfoPanelOpen.Value = true;
    }

    /// <summary>
    /// Unchecking moreOptionsToggle with notify runs OnMoreOptionsClicked(false), which closes the
    /// menu.
    /// </summary>
    private void OnMobileParticipantsOptionClicked()
    {
        isParticipantsPanelOpen.Value = true;
        moreOptionsToggle.isOn = false;
        SetOrientation();
    }

    /// <summary>
    /// Destroys the previous picker toggles and creates one for each Screen, MobileScreen or Camera
    /// feed item; other feed types get no button.
    /// </summary>
    private void InitCameraDropdownList(object _)
    {
        List<Toggle> toggles = new List<Toggle>();
        foreach (var item in Options)
        {
            Destroy(item);
        }
        Options.Clear();
        for (int i = 0; i < allFeedItems.Value.Count; i++)
        {
            var device = allFeedItems.Value[i];
            // Each iteration makes its own copy, so each listener captures its own index. Feeds
            // are identified by their position in allFeedItems. Example: [Camera, Screen] gives
            // ids 0 and 1.
            int deviceId = i;
            switch (device.FeedType)
            {
                case FeedType.Screen:
                case FeedType.MobileScreen:
                {
                    Toggle t = Instantiate(chooseScreenButtonPrefab, screensPanel.transform);
                    t.gameObject.name = "Button " + device.Name;
                    t.gameObject.SetActive(true);
                    t.group = camerasToggleGroup;
                    t.GetComponentInChildren<TextMeshProUGUI>().text = device.Name;
                    toggles.Add(t);
                    t.onValueChanged.AddListener((val) =>
                    {
                        // This runs on every value change. Choosing the screen already being
                        // shared stops the share, and turning showVideoToggle off with notify also
                        // runs OnShowVideoToggleChanged(false).
                        if (remoteFeedManager.ActiveDevice == deviceId)
                        {
                            remoteFeedManager.OnDeviceSelected(-1, FeedType.Desktop);
                            if (chooseScreenToggle)
                            {
                                chooseScreenToggle.isOn = false;
                            }
                            showVideoToggle.isOn = false;
                            screensPanel.gameObject.SetActive(false);
                            return;
                        }

                        // Switching to another screen turns self-video off without notify before
                        // the desktop feed is selected.
                        showVideoToggle.SetIsOnWithoutNotify(false);
                        if (chooseScreenToggle)
                        {
                            chooseScreenToggle.isOn = false;
                        }
                        remoteFeedManager.OnDeviceSelected(deviceId, FeedType.Desktop);
                        screensPanel.gameObject.SetActive(false);
                        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
                    });
                    Options.Add(t.gameObject);
                    break;
                }
                case FeedType.Camera:
                {
                    Toggle t = Instantiate(chooseScreenButtonPrefab, screensPanel.transform);
                    t.gameObject.name = "Button " + device.Name;
                    t.gameObject.SetActive(true);
                    t.GetComponentInChildren<TextMeshProUGUI>().text = device.Name;
                    t.group = camerasToggleGroup;
                    // Every change hides the panel and clears the video toggle, but only turning a
                    // camera on selects it. That selection uses FeedType.None and switches camera
                    // processing off.
                    t.onValueChanged.AddListener((val) =>
                    {
                        showVideoToggle.SetIsOnWithoutNotify(false);
                        screensPanel.gameObject.SetActive(false);

                        if (!val)
                        {
                            return;
                        }

                        remoteFeedManager.OnDeviceSelected(deviceId, FeedType.None);
                        if (chooseScreenToggle)
                        {
                            chooseScreenToggle.isOn = false;
                        }

                        RemoteConnectionManager.Instance.SetToggleProcessCamera(false);
                        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
                    });
                    Options.Add(t.gameObject);
   
                    break;
                    }
            }
        }
    }

    /// <summary>
    /// Every change moves videosPanel back under videosHolder, which undoes the parent set while
    /// minimized. On leaving fullscreen, the panel becomes the first sibling.
    /// </summary>
    private void SetFullscreenState(RemoteViewHolder video)
    {
        bool isFullscreen = video != null;
        videosPanel.transform.SetParent(videosHolder.transform);
        if (!isFullscreen)
        {
            videosPanel.transform.SetSiblingIndex(0);
        }

        // Entering fullscreen ends the minimised state, set without notify so
        // SetMinimizedState does not run again.
        if (isFullscreen && isRemoteSupportMinimized.Value)
        {
            isRemoteSupportMinimized.SetWithoutNotify(false);
        }
    }

    private void OnMinimizeClicked()
    {
        isRemoteSupportMinimized.Value = true;
    }

    /// <summary>
    /// Minimizing saves the draw-menu state, closes the side panels and moves the videos into the
    /// small view. Restoring brings back the saved draw-menu state.
    /// </summary>
    private void SetMinimizedState(bool isMinimized)
    {
        if (isMinimized)
        {
            this.wasDrawMenuOpen = isRemoteSupportDrawMenuOpen.Value;
            isCaptionsOn.Value = false;
            isChatOpen.Value = false;
            isRemoteSupportAddUsersPanelOpen.Value = false;
            isParticipantsPanelOpen.Value = false;
            // Fullscreen is cleared before the reparent below, because SetFullscreenState would
            // otherwise move videosPanel back into videosHolder.
            if (currentVideoInFullscreen.Value)
            {
                currentVideoInFullscreen.Value = null;
            }

            isRemoteSupportDrawMenuOpen.Value = false;
            videosPanel.transform.SetParent(remoteSupportSmallTransform.Value);
        }
        else
        {
            isRemoteSupportDrawMenuOpen.Value = this.wasDrawMenuOpen;
        }

        // Off headset the whole viewer is deactivated while minimized.
        if (!ApplicationConfig.IsHeadset())
        {
            gameObject.SetActive(!isMinimized);
        }
    }

    /// <summary>
    /// On small phones, chat or participants forces portrait; any other case allows auto-rotation.
    /// </summary>
    private void SetOrientation()
    {
        if (ApplicationConfig.IsSmallMobile())
        {
            if (isParticipantsPanelOpen.Value || isChatOpen.Value)
            {
                Screen.orientation = ScreenOrientation.Portrait;
                return;
            }
        }

        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    /// <summary>
    /// Clears the active feed index and chat, then closes the panels. Setting the toggles through
    /// isOn runs their handlers, so the shared variables follow, and showVideoToggle going off runs
    /// OnShowVideoToggleChanged(false).
    /// </summary>
    public void Reset()
    {
        if (remoteFeedManager)
        {
            remoteFeedManager.ActiveDevice = -1;
        }

        if (ChatManager.Instance != null)
        {
            ChatManager.Instance.ResetComponent();
        }

        isRemoteSupportDrawMenuOpen.Value = false;
        infoPanelToggle.isOn = false;
        screensPanel.SetActive(false);
        isCaptionsOn.Value = false;
        chatToggle.isOn = false;
        participantsToggle.isOn = false;
        microphoneToggle.isOn = false;
        showVideoToggle.isOn = false;
        isRemoteSupportAddUsersPanelOpen.Value = false;
        isRemoteSupportSelfVideoEnabled.Value = false;
    }
}
