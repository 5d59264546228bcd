/*
 * Drives the top bar viewer from one TopBarData instance; every change mutates it and redraws,
 * including the workspace name, unread count, search state and notification toggle. On desktop,
 * the bar's events open the notifications panel, show or close the options menu, and forward
 * search text to OnSearch. Menu entries are built once in Start, but their Text and IsVisible are
 * lambdas, so labels such as the recorder toggle are evaluated each time the menu reads them.
 * Start must run before the public update methods, because they draw with the viewer it fetches.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK;
using SELVEVIK.Static;
using SELVEVIK.Data.Users;
using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.ContextMenu;

public partial class TopBarController : FrontlineUIController
{
    Viewer<TopBarData, TopBarEvents> viewer;
    TopBarData topBarData;

    /// <summary>
    /// Shared scriptable flags; this bar opens the settings and report panels only by setting these
    /// to true.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isRecordingPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableEventListener onClearCacheEvent;
    [SerializeField] private ScriptableVariable<bool> isReportAnIssuePanelOpen;
    [SerializeField] private ScriptableVariable<bool> supportExternalLinks;
    [SerializeField] private ScriptableVariable<AppUser> activeUserVariable;
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;


    private List<string> persistentDataWhiteList = new List<string> { "HTTPCache", "logs" };
    private ContextMenuItemData[] mobileContextMenuItems;
    private ContextMenuItemData[] optionsContextMenuItems;

    public System.Action<string> OnSearch;
    public bool IsSearching { get; private set; }

    private void Start()
    {
        // OnDestroy removes this handler again, so the listener no longer calls into this
        // component after it is destroyed.
        onClearCacheEvent += ClearPersistentDataPath;

        // Guests see a guest name; other users see the workspace display name, falling back to
        // Name when DisplayName is null.
        string workspaceName = !activeUserVariable.Value.IsGuest ? activeWorkspace.Value.DisplayName ?? activeWorkspace.Value.Name : ApplicationConfig.ActiveUser.GetGuestName();

        topBarData = new TopBarData
        {
            workspace = workspaceName,
            ShowSearch = false
        };

        viewer = GetViewer<TopBarViewer>();
        viewer.Draw(topBarData);
        TopBarEvents events = viewer.GetEvents();

        InitMobileContextMenuItems();
        InitContextMenuItems();

        // On each active-workspace change the name is rewritten and redrawn using DisplayName
        // only, without the Name fallback used at start.
        activeWorkspace.Connect(this, data => 
        { 
            topBarData.workspace = data.DisplayName; 
            viewer.Draw(topBarData); 
        });

        // On mobile these bar events are not subscribed, so notifications, the options menu and
        // search do nothing from this bar there.
        if (!ApplicationConfig.IsMobile())
        {
            events.OnNotificationsToggleValueChanged += OpenNotificationsPanel;
            events.OnOptionsToggleValueChanged += SetOptionsMenuState;
            events.OnSearchInputfieldValueChanged +=(string value) => OnSearch?.Invoke(value);
        }

        NotificationsPanelController notificationsController = GetController<NotificationsPanelController>();
        // When the notifications panel closes, the toggle is forced off and redrawn so the bar
        // matches the panel.
        notificationsController.OnPanelClose += () => 
        { 
            topBarData.ForceNotificationsToggleOff = true;
            viewer.Draw(topBarData);
        };
    }

    private void OnDestroy()
    {
        onClearCacheEvent -= ClearPersistentDataPath;
    }

    private void InitMobileContextMenuItems()
    {
        mobileContextMenuItems = new ContextMenuItemData[]
        {
            new ContextMenuItemData
            {
                Text = () => "Exit",
                Icon = AppIcons.Type.Close,
                Callback = Application.Quit
            },
            new ContextMenuItemData
            {
                Text = () => "App Settings",
                Icon = AppIcons.Type.Settings,
                Callback = OpenAppSettings
            },
            new ContextMenuItemData
            {
                Text = () => "Log Out",
                Icon = AppIcons.Type.Logout,
                Callback = PostLoginManager.Instance.GotoLoadingScene
            }
        };
    }

    private void OpenNotificationsPanel(RectTransform uiElement)
    {
        GetController<NotificationsPanelController>().OpenPanel();
    }

    /// <summary>
    /// Send Feedback appears only for non-guests when external links are supported. The recorder
    /// label follows isRecordingPanelOpen, and its visibility comes from PermissionsManager.
    /// </summary>
    private void InitContextMenuItems()
    {
        optionsContextMenuItems = new ContextMenuItemData[]
        {
            new ContextMenuItemData
            {
                Text = () => "Send Feedback",
                Icon = AppIcons.Type.Mail,
                Callback = OpenSendFeedbackPanel,
                IsVisible = () => !activeUserVariable.Value.IsGuest && supportExternalLinks.Value
            },
            new ContextMenuItemData
            {
                Text = () => isRecordingPanelOpen.Value ? "Close Recorder" : "Open Recorder",
                Callback = () => RecordingManager.Instance.onRecordingPanelToggle(),
                Icon = AppIcons.Type.Camera,
                IsVisible = PermissionsManager.CanViewRecorder
            },
            new ContextMenuItemData
            {
                Text = () => "App Settings",
                Icon = AppIcons.Type.Settings,
                Callback = OpenAppSettings
            },
            new ContextMenuItemData
            {
                Text = () => "Exit",
                Icon = AppIcons.Type.Close,
                Callback = Application.Quit
            }
        };
    }

    /// <summary>
    /// Turning the toggle off closes the open context menu. Turning it on opens the options menu
    /// anchored to the toggle, with a callback that redraws the bar from topBarData.
    /// </summary>
    private void SetOptionsMenuState(bool state, RectTransform uiElement)
    {
        if (!state)
        {
            FrontlineContextMenuManager.Instance.CloseContextMenu();
            return;
        }

        FrontlineContextMenuManager.OpenContextMenu(() => viewer.Draw(topBarData), uiElement, optionsContextMenuItems);
    }

    /// <summary>
    /// Opens the web view overlay, then the account settings page on the dev or production login
    /// host, with the device id and application token as query parameters.
    /// </summary>
    private void OpenAccountSettings()
    {
        GetController<OverlayCanvasController>().OpenWebView();
        string loginURL = ApplicationConfig.IsDev() ? "login.dev.portal.example" : "login.portal.example";
        Application.OpenURL($"https://{loginURL}/account-settings?hideTop=1&deviceId_v2={ApplicationConfig.DeviceId}&token={ApplicationConfig.ApplicationToken}");
    }

    private void OpenSendFeedbackPanel()
    {
        isReportAnIssuePanelOpen.Value = true;
    }

    private void OpenAppSettings()
    {
        isSettingsPanelOpen.Value = true;
    }

    public void UpdateUnreadNotificationsNumber(int unreadNotificationsCount)
    {
        topBarData.UnreadNotificationsCount = unreadNotificationsCount;
        viewer.Draw(topBarData);
    }

    /// <summary>
    /// A null search keeps the previous text, while IsSearching is set either way.
    /// </summary>
    public void ShowSearch(string search)
    {
        IsSearching = true;
        topBarData.ShowSearch = true;
        if(search != null)
        {
            topBarData.CurrentSearch = search;
        }
        viewer.Draw(topBarData);
    }

    /// <summary>
    /// With changeState false, the field is hidden but IsSearching keeps its current value.
    /// </summary>
    public void HideSearch(bool changeState = true)
    {
        if(changeState)
        {
            IsSearching = false;
        }
        topBarData.ShowSearch = false;
        viewer.Draw(topBarData);
    }
}
