/*
 * Connects app login and logout signals to the OneSignal push service. On login it initializes the
 * SDK with the key given earlier through SetAppKey. It then identifies the user, asks for
 * permission when it can, tags the device and hooks the notification callbacks. Clicked and
 * foreground notifications are passed into shared scriptable events and variables, so scene
 * objects react to them without touching the SDK. SetAppKey must run before the login event fires,
 * or initialization is skipped with a warning, and logout only calls OneSignal.Logout while the
 * callbacks stay registered.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using OneSignalSDK;
using OneSignalSDK.Notifications;
using UnityEngine;
using SELVEVIK.Static;

public class AppNotificationsSettings : ScriptableSettings<AppNotificationsSettings>
{
    [Header("Variables")]
    [SerializeField]
    private ScriptableVariable<bool> wasAutoLogin;

    [Header("Events")]
    [SerializeField]
    private ScriptableEventListener userLoginEvent;

    [SerializeField]
    private ScriptableEventListener userLogoutEvent;

    [SerializeField]
    private ScriptableEventInvoker<string> nativeNotificationRead;

    [SerializeField]
    private ScriptableEventInvoker<NotificationWillDisplayEventArgs> onForegroundNotification;

    [SerializeField]
    private ScriptableVariable<NotificationData> pushNotificationDataVariable;

    [SerializeField]
    private ScriptableVariable<Workspace> activeWorkspace;

    [SerializeField]
    private ScriptableVariable<bool> supportNativeNotifications;
    
    /// <summary>
    /// Set only through SetAppKey; while it is null or empty, InitOneSignal logs a warning instead
    /// of initializing.
    /// </summary>
    private string appKey;
    
    private const string DOMAIN_TAG = "domain";
    private const string DEVICE_ID_TAG = "device_id";
    private const string USER_ID_TAG = "user_id";
    /// <summary>
    /// AdditionalData key checked on click; a bool value stored under it is what triggers the read
    /// event.
    /// </summary>
    private const string NOTIFICATION_UNREAD = "isUnread";
    
    /// <summary>
    /// Handlers are added on enable and removed on disable in matching pairs, so repeated enabling
    /// does not stack duplicate subscriptions.
    /// </summary>
    private void OnEnable()
    {
        userLoginEvent += InitOneSignal;
        userLogoutEvent += OnUserLogout;
    }
    
    private void OnDisable()
    {
        userLoginEvent -= InitOneSignal;
        userLogoutEvent -= OnUserLogout;
    }
    
    private void InitOneSignal()
    {
        // When native notifications are switched off, nothing about OneSignal is touched,
        // including the callbacks.
        if (!supportNativeNotifications.Value)
        {
            return;
        };
        
        if (!appKey.IsNullOrEmpty())
        {
            OneSignal.Initialize(appKey);

            // On auto-login the external login, the permission prompt and the tags are skipped,
            // and only the callbacks are registered.
            if (!wasAutoLogin.Value)
            {
                InitializeOnLogin();
            }

            RegisterNotificationsCallbacks();
            return;
        }

        Debug.LogWarning("Failed to get App Key for OneSignal");
    }

    private void InitializeOnLogin()
    {
        // The external id is the plain concatenation of device id, user id and workspace name with
        // no separator, so the same user on another device or workspace gets a different id.
        OneSignal.Login(ApplicationConfig.DeviceId + ApplicationConfig.ActiveUser.id + activeWorkspace.Value.Name);

        // Prompting returns early, and tags are then added only if the async request is granted,
        // so a refused prompt leaves the device untagged.
        if (CanRequestPermission() && !HavePermission())
        {
            PromptForPush();
            return;
        }

        RegisterTags();
    }
    
    /// <summary>
    /// Runs as fire-and-forget, so InitializeOnLogin returns before the user answers the permission
    /// request.
    /// </summary>
    private async void PromptForPush()
    {
        bool permission = await OneSignal.Notifications.RequestPermissionAsync(true);
        if (permission)
        {
            RegisterTags();
        }
    }

    private void RegisterNotificationsCallbacks()
    {
        // Removing before adding keeps exactly one subscription per handler even when login fires
        // several times.
        OneSignal.Notifications.ForegroundWillDisplay -= OnForegroundNotification;
        OneSignal.Notifications.ForegroundWillDisplay += OnForegroundNotification;
        OneSignal.Notifications.Clicked -= OnNotificationClicked;
        OneSignal.Notifications.Clicked += OnNotificationClicked;
    }
    
    private void OnNotificationClicked(object obj, NotificationClickEventArgs notificationClickEventArgs)
    {
        // Only a notification carrying an isUnread entry whose value is a bool raises the read
        // event, and whether it is true or false is not checked; the notification's _id entry is
        // sent as the id.
        if (NotificationHaveUnreadField(notificationClickEventArgs, out object isUnread))
        {
            if (isUnread is bool)
            {
                nativeNotificationRead.Invoke(notificationClickEventArgs.Notification.AdditionalData["_id"].ToString());
            }
        }

        // Uses an explicit conversion defined on NotificationData; anything connected to the
        // shared variable reacts when the value is assigned.
        NotificationData data = (NotificationData)notificationClickEventArgs;
        pushNotificationDataVariable.Value = data;
    }

    private bool NotificationHaveUnreadField(NotificationClickEventArgs e, out object isUnread)
    {
        return e.Notification.AdditionalData.TryGetValue(NOTIFICATION_UNREAD, out isUnread);
    }
    
    private bool HavePermission()
    {
        return OneSignal.Notifications.Permission;
    }

    private bool CanRequestPermission()
    {
        return OneSignal.Notifications.CanRequestPermission;
    }
    
    private void RegisterTags()
    {
        AddTag(DOMAIN_TAG, ApplicationConfig.ActiveDomain);
        AddTag(DEVICE_ID_TAG, ApplicationConfig.DeviceGUID);
        AddTag(USER_ID_TAG, ApplicationConfig.ActiveUser.id);
    }

    private void AddTag(string key, string value)
    {
        OneSignal.User.AddTag(key, value);
    }

    private void OnForegroundNotification(object sender, NotificationWillDisplayEventArgs e)
    {
        // Wraps the args in an option and runs the handler on its value.
        Option.Do(Option.Some(e), HandleForegroundNotification);
    }

    private void HandleForegroundNotification(NotificationWillDisplayEventArgs args)
    {
        // PreventDefault stops the SDK from showing the notification while the app is in the
        // foreground, and the raised event hands it to in-app code instead.
        args.PreventDefault();
        onForegroundNotification.Invoke(args);
    }

    private void OnUserLogout()
    {
        OneSignal.Logout();
    }

    public void SetAppKey(string appKey)
    {
        this.appKey = appKey;
    }

    protected override string GetDisplayName()
    {
        return "App Notifications Settings";
    }
}
