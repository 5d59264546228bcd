/*
 * Runs the login screen: it prepares server, workspace and user state early, then takes the user
 * through version checks, automatic login and manual or guest login. Start restores the last
 * workspace and email, and CheckVersion reads the bundled version file. The app config then
 * enforces a minimum version, and a PC update may be offered before autoLogin tries an in-memory
 * or stored token. Manual login has two steps: the email is first checked for an SSO redirect,
 * then the password drives Login. Login lists the user's workspaces through GetDomains and passes
 * the chosen one to doLogin. Most successful paths end in onLoginFinished, Logout undoes that
 * state, and shared state is held in ScriptableVariable assets, ApplicationConfig statics and ES3
 * keys.
 */
using BestHTTP;
using BestHTTP.Cookies;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using EasyEditor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using Siccity.GLTFUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// DefaultExecutionOrder(-100) makes Unity run this component's Awake, Start and Update before
/// scripts at the default order 0. ApplicationConfig and the shared variables below are therefore
/// prepared before other login-scene scripts read them.
/// </summary>
[DefaultExecutionOrder(-100)]
public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Raised at the end of onLoginFinished for non-guest logins only; the guest path returns
    /// before it reaches that call.
    /// </summary>
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker userLoginEvent;

    /// <summary>
    /// Invoked each time the user logs out/
    /// </summary>
    [SerializeField] private ScriptableEventInvoker userLogoutEvent;

    /// <summary>
    /// Raised from SetServer only when the resolved HTTP endpoint actually changes, and from
    /// InitRemoteDeviceLogin on the GetConfigAR success path.
    /// </summary>
    [SerializeField] private ScriptableEventInvoker initDeviceLoginEvent;

    /// <summary>
    /// Invoked by onLoginFinished before the guest check, so unlike userLoginEvent it also fires
    /// for guest sessions.
    /// </summary>
    public UnityEvent OnUserLogin;
    public UnityEventBool OnDevEvent;

    /// <summary>
    /// Set true by the stored-token branch of autoLogin; cleared in InitData and at the end of
    /// onLoginFinished. On the offline branch it is set after onLoginFinished has run, so it stays
    /// true. On the online branch doLogin only starts a request, so the flag is cleared later when
    /// a non-guest login finishes.
    /// </summary>
    [Header("Variables")]
    [SerializeField] private ScriptableVariable<bool> wasAutoLogin;

    /// <summary>
    /// Replaced with a new empty list by onLoginFinished at each login.
    /// </summary>
    [SerializeField] private ScriptableVariable<List<AppUser>> allUsers;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    /// <summary>
    /// Filled in Awake by getDeviceId and copied into ActiveUser.DeviceGuid when a login finishes.
    /// </summary>
    [SerializeField] private ScriptableVariable<string> deviceGUID;
    /// <summary>
    /// Each change is copied into ApplicationConfig.ActiveDomain by OnActiveWorkspaceChanged, so
    /// writing Value here also switches the domain used by later requests.
    /// </summary>
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;

    /// <summary>
    /// Emptied by InitData and written only by SetServer. A new non-empty value reaches
    /// OnServerEndPointChanged, which re-reads the version and fetches the app config.
    /// </summary>
    [SerializeField] private ScriptableVariable<string> applicationServerEndpoint;
    /// <summary>
    /// Filled from the app config in GetConfigAR and from the server response on the guest login
    /// success path. The legacy guest fallback activates it when no workspace name is set.
    /// </summary>
    [SerializeField] private ScriptableVariable<Workspace> guestWorkspace;
    /// <summary>
    /// onLoginFinished recomputes it through UpdateLoggerManager only while it is false, so once it
    /// becomes true nothing here turns it off.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isDeveloperMode;
    /// <summary>
    /// Forced to false for guest sessions in onLoginFinished; nothing in this class sets it to
    /// true.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;

    /// <summary>
    /// Awake keeps recoverPasswordButton disabled until this field holds a non-empty string that
    /// Functions.IsEmailValid accepts.
    /// </summary>
    [Header("UI")]
    [SerializeField] private FrontlineInputField forgotPasswordEmailInput;
    [SerializeField] private FrontlineButton recoverPasswordButton;
    [SerializeField] private SSOLoginViewer ssoLoginViewer;
    [SerializeField] private LoginInputViewer loginInputViewer;
    public FrontlineButton LoginButton;

    public FrontlineButton ContinueAsGuestButton;

    /// <summary>
    /// Fields that doLogin requires to be non-empty through ValidateLoginDetails; an empty list
    /// passes validation.
    /// </summary>
    public List<InputField> LoginValidationInputFields;

    public Image Logo;

    public TMPro.TextMeshProUGUI ErrorText;
    public TMPro.TMP_InputField DomainField;
    /// <summary>
    /// SetRemamberMeToggle reads this toggle to decide whether the saved email key is kept.
    /// autoLogin switches it on when a saved email exists.
    /// </summary>
    public FrontlineButton RemamberMe;

    public TMPro.TMP_InputField ForgotEmail;
    public FrontlineButton ForgotButton;
    public ScreenView screenView;
    public Color RegulerColor = Color.black;


    [SerializeField] private ApplicationSettingsData applicationSettingsData;
    public TooManyUsersPanel tooManyUsersPanel;

    [Header("Controllers/Managers")]
    [SerializeField] SELVEVIK.Modules.Popups.PopupsService popupsService;

    [SerializeField] LoginSceneLoadingController loginSceneLoadingController;

    public PopupController popupController;
    public ProjectFileManager projectFileManager;
    public RegisteManager registerManager;

    [SerializeField] GameObject createAccountButtonGo;


    /// <summary>
    /// When true, autoLogin may reuse a token saved by storeLoginDetails, but only while its stored
    /// expiry lies in the future.
    /// </summary>
    [Header("Settings")]
    public bool SkipLogin;

    /// <summary>
    /// Toggled by SetUseCustomDomain. While true, doLogin takes the workspace name typed into
    /// DomainField instead of the one the user picked.
    /// </summary>
    bool UseCustomDomain;
    /// <summary>
    /// When true, autoLogin does not prefill the saved email and OnPasswordChanged ignores typing,
    /// so currentUserPassword and the button state are left as they are.
    /// </summary>
    public bool dontUseSavedUser;
    public Color MissingColor;

    [TextArea(3, 10)]
    public string LoginAsGuestWarning;

    [Header("Misc")]
    public GameObject InputsHolder;

    public DomainChooser domainChooser;
    public DomainChooseScreen domainChooseScreen;

    /// <summary>
    /// Set by InitData only while it is null, so a later instance leaves it pointing at the first
    /// one. OnWorkspaceSelected calls onLoginFinished through this reference.
    /// </summary>
    public static LoginManager Instance;

    /// <summary>
    /// Static, so CheckVersion runs its work once per process even when the login scene is loaded
    /// again. Start also reads it to decide whether the SSO button can be enabled right away.
    /// </summary>
    static bool versionChecked = false;

    /// <summary>
    /// When set, GetDomains joins the matching workspace without showing the chooser. A successful
    /// doLogin clears it to null.
    /// </summary>
    public string autoDomain { get; set; }
    /// <summary>
    /// Start applies it to domainChooser once and then clears it.
    /// </summary>
    public DomainChooser.EndPointData autoServer { get; set; }

    /// <summary>
    /// Holds the email and password captured by Login. GetDomains sends them, and doLogin reuses
    /// the same pair once a workspace is chosen.
    /// </summary>
    LoginNetworkManager.DomainGetData loginInitialData = new LoginNetworkManager.DomainGetData();
    /// <summary>
    /// Set by SkipAutoLogin; while true, autoLogin returns without doing anything.
    /// </summary>
    bool skipAutoLogin = false;

    /// <summary>
    /// Set true after a failed doLogin, after Logout and when autoLogin finds no saved session.
    /// RunIfNotLoggedIn and CallDidNotLoginCallbacks run their callbacks only while it is true.
    /// </summary>
    bool didNotLogin;

    /// <summary>
    /// Set by the in-memory token branch of autoLogin and cleared by a successful doLogin. While it
    /// is true outside SSO mode, a confirmed device disconnect in OnTooManyUsersDismissed calls
    /// Login again.
    /// </summary>
    bool retryLoginAfterTooManyUsersDisc = false;

    /// <summary>
    /// Static flag set once the PC update check has finished. It gates RunIfFinishedCheckForUpdates
    /// and RunIfNotLoggedIn.
    /// </summary>
    private static bool isCheckedForUpdates;

    /// <summary>
    /// Invoked by OnTooManyUsersDismissed after a successful disconnect in SSO mode.
    /// TryToLoginEnumerator subscribes while it waits, so the token login can resume.
    /// </summary>
    private Action onDeviceDisconnected;

    public UnityEventBool OnLastUsedCustomDomain;

    /// <summary>
    /// When true, autoLogin skips the branch that logs in again with a token already held in
    /// ApplicationConfig.
    /// </summary>
    public bool IsRemoteLogin;

    /// <summary>
    /// Static login address taken from the app config. It survives scene reloads, so Start can wire
    /// the SSO button without fetching the config again.
    /// </summary>
    private static string hpLoginUrl;

    private class MsgResponse
    {
        public string message;
        public string success;
    }


    /// <summary>
    /// InitData runs before InitEvents, so the endpoint is emptied before OnServerEndPointChanged
    /// is subscribed. Any exception from the config, device and input setup is logged rather than
    /// thrown, so Start still runs.
    /// </summary>
    public void Awake()
    {
        PlayerPrefs.DeleteKey("AddressablesRuntimeDataPath");
        InitData();
        InitEvents();
        TurnOffCreateAccountButtonIos();

        try
        {
            ApplicationConfig.Init();
            getDeviceId();
            Functions.UpdateFusionData();
            MainSceneLayoutController.ForcePortraitMode();
            if (forgotPasswordEmailInput)
            {
                // The recover button follows the field's text. An empty string, or text that
                // IsEmailValid rejects, leaves the button disabled.
                forgotPasswordEmailInput.onValueChanged += (value) =>
                {
                    recoverPasswordButton.interactable = !string.IsNullOrEmpty(value)
                    && Functions.IsEmailValid(value);
                };
            }
            if (recoverPasswordButton)
            {
                recoverPasswordButton.interactable = false;
            }
            if (ApplicationConfig.usingSSO)
            {
                // SSO builds draw the SSO viewer with 0 at start; OpenHPLogin redraws it with 25.
                ssoLoginViewer.Draw(0);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("Error in LoginManager.Awake: {0}", ex));
        }
    }

    private void TurnOffCreateAccountButtonIos()
    {
    }


    void InitEvents()
    {
        // The static workspace handler is removed before it is added, so a second instance running
        // Awake does not subscribe it twice. The endpoint handler is bound to this instance and
        // DeInitEvents removes it in OnDestroy.
        activeWorkspace.OnValueChanged -= OnActiveWorkspaceChanged;
        activeWorkspace.OnValueChanged += OnActiveWorkspaceChanged;
        applicationServerEndpoint.OnValueChanged += OnServerEndPointChanged;
    }

    void DeInitEvents()
    {
        applicationServerEndpoint.OnValueChanged -= OnServerEndPointChanged;
    }

    void InitData()
    {
        // Always sets the instance to the first object we ever initializes this class
        if (Instance == null)
            Instance = this;

        // Resets the guest, auto-login and did-not-login state. Emptying the endpoint makes the
        // first SetServer call count as a change.
        wasLoggedInAsGuest.Value = false;
        wasAutoLogin.Value = false;
        didNotLogin = false;
        applicationServerEndpoint.Value = string.Empty;
    }

    /// <summary>
    /// Copies the new workspace's Name into ActiveDomain each time activeWorkspace changes.
    /// </summary>
    private static void OnActiveWorkspaceChanged(Workspace workspace)
    {
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = workspace.Name;
        ApplicationConfig.ActiveDomain = workspace.Name;
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = workspace.Name;
    }

    private void OnDestroy()
    {
        DeInitEvents();
    }

    private void OnServerEndPointChanged(string url)
    {
        // Endpoints that IsEmptyUrl treats as empty, such as the one written by InitData, are
        // ignored. Any other endpoint starts the version read and config fetch without waiting for
        // them.
        if (url.IsEmptyUrl())
        {
            return;
        }
        GetVersionAndCallAppConfig(url).Forget();
    }

    /// <summary>
    /// Reads the bundled version and passes it to GetAppConfig with no callback. A server switch
    /// therefore re-checks the minimum version but never starts the PC update prompt.
    /// </summary>
    private async UniTaskVoid GetVersionAndCallAppConfig(string url)
    {
        var version = await GetCurrentVersion();
        GetAppConfig(version);
    }

    void getDeviceId()
    {
        // Stores the converted device id both in ApplicationConfig and in the shared variable;
        // onLoginFinished later copies it onto the active user.
        ApplicationConfig.DeviceGUID = Functions.StringToInt(ApplicationConfig.DeviceId, true);
        deviceGUID.Value = ApplicationConfig.DeviceGUID;
    }


    public void LoginAsGuest()
    {
        // The guest name is limited to 30 characters. Continue starts the server guest login,
        // falls back to a local guest if that fails, and calls onLoginFinished from Finally in
        // either case.
        popupsService.ShowInputPopup(new InputPopupData
        {
            Title = "Login as Guest",
            Description = "To login as a guest, enter your name",
            CanClickOnBackground = false,
            ContentType = SELVEVIK.Data.ContentType.Standard,
            CharacterLimit = 30,
            CancelText = "Not a guest",
            Options = new List<PopupOptionBase>
            {
                new InputPopupOption(
                    "Continue",
                    (guestName) =>
                    {
                        LoginNetworkManager.LoginAsGuest().Then(OnLoginAsGuestSuccess(guestName))
                            .Fail(LoginAsGuestFallback(guestName))
                            .Finally(onLoginFinished);
                    }
                )
            }
        });
    }

    /// <summary>
    /// Builds the success handler for the typed name; an empty name becomes "Guest", which is used
    /// for both Email and Name. The server's workspace becomes active only when no workspace name
    /// is set, while guestWorkspace is replaced unconditionally.
    /// </summary>
    private Action<LoginNetworkManager.LoginAsGuestResult> OnLoginAsGuestSuccess(string stringInput)
    {
        return (response) =>
        {
            wasLoggedInAsGuest.Value = true;
            var domain = response.Workspace;

            ApplicationConfig.IsLoggedAsGuest = true;
            ApplicationConfig.ActiveUser = response.GuestUser;
            ApplicationConfig.ActiveUser.IsGuest = true;
            ApplicationConfig.ActiveUser.AvatarBackground = "#808080";
            ApplicationConfig.ActiveUser.Email = ApplicationConfig.ActiveUser.Name = string.IsNullOrEmpty(stringInput) ? "Guest" : stringInput;

            SELVEVIK.Static.ApplicationConfig.ActiveUser = response.GuestUser;
            SELVEVIK.Static.ApplicationConfig.IsLoggedAsGuest = true;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.IsGuest = true;

            // If not already set, enter the guest workspace
            if (activeWorkspace.Value.Name.IsNullOrEmpty())
            {
                activeWorkspace.Value = new Workspace(domain, domain);
            }
            guestWorkspace.Value = new Workspace(domain);

            // The guest token becomes the application token for later requests in both config
            // holders.
            ApplicationConfig.ApplicationToken = response.Token;
            SELVEVIK.Static.ApplicationConfig.RuntimeApplicationToken = response.Token;

            SELVEVIK.Static.ApplicationConfig.ActiveUser.AvatarBackground = ApplicationConfig.ActiveUser.AvatarBackground;
        };
    }


    /// <summary>
    /// Builds a local guest user when the server guest login fails. The id joins "Guest", a new
    /// GUID and the name, so two guests called Visitor still get different ids. Only the two listed
    /// permission keys are granted.
    /// </summary>
    private Action LoginAsGuestFallback(string stringInput)
    {
        return () =>
        {
            // if the login as guest failed, revert to the legacy guest
            Debug.LogWarning("Failed to login as guest. Fallback to legacy guest login.");
            
            wasLoggedInAsGuest.Value = true;
            ApplicationConfig.IsLoggedAsGuest = true;
            ApplicationConfig.ActiveUser = new AppUser();
            ApplicationConfig.ActiveUser.IsGuest = true;
            ApplicationConfig.ActiveUser.Email = ApplicationConfig.ActiveUser.Name = string.IsNullOrEmpty(stringInput) ? "Guest" : stringInput;
            ApplicationConfig.ActiveUser.id = "Guest" + Guid.NewGuid().ToString() + ApplicationConfig.ActiveUser.Name;
            ApplicationConfig.ActiveUser.AvatarBackground = "#808080";
            ApplicationConfig.ActiveUser.permissionsKeys = new List<string>{"view_virtual_room", "view_remote_support"};

            // The second config receives a new AppUser with copied fields, not the same object,
            // and its own permission list.
            SELVEVIK.Static.ApplicationConfig.ActiveUser = new AppUser();
            SELVEVIK.Static.ApplicationConfig.IsLoggedAsGuest = true;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.IsGuest = true;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.Email = ApplicationConfig.ActiveUser.Email;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.AvatarBackground = ApplicationConfig.ActiveUser.AvatarBackground;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.Name = ApplicationConfig.ActiveUser.Name;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.LastName = ApplicationConfig.ActiveUser.LastName;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.UserName = ApplicationConfig.ActiveUser.UserName;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.PreferredLanguage = ApplicationConfig.ActiveUser.PreferredLanguage;
            SELVEVIK.Static.ApplicationConfig.ActiveUser.permissionsKeys = new List<string>{"view_virtual_room", "view_remote_support"};

            // Set the workspace only if it wasnt set in the Edit Mode.
            if (string.IsNullOrEmpty(activeWorkspace.Value.Name))
            {
                // When no workspace name is set, this falls back to whatever guestWorkspace
                // currently holds.
                activeWorkspace.Value = guestWorkspace.Value;
            }
        };
    }


    public void openRegisterWin()
    {
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.REGISTER);
    }

    public void openLoginWin()
    {
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.LOGIN);
    }

    /// <summary>
    /// Set by SetServer and never cleared here, so it stays true for the rest of the process once a
    /// server has been applied.
    /// </summary>
    public static bool ServerEndPointWasSet { get; private set; }


    /// <summary>
    /// On IXVEVO production builds the HTTP endpoint is pinned regardless of the chosen server.
    /// The socket URL still comes from the selection.
    /// </summary>
    public void SetServer(DomainChooser.EndPointData endPointData)
    {
        // Normally both URLs come from the selection; with pinning flags off, a chosen Url A and
        // SocketUrl B are used as given.
        ApplicationConfig.ServerEndPoint = endPointData.Url;
        ApplicationConfig.SocketServerEndPoint = endPointData.SocketUrl;
        if (ApplicationConfig.isHPBuild && ApplicationConfig.isProdBuild)
        {
            ApplicationConfig.ServerEndPoint = ApplicationConfig.HPProdServerEndPoint;
            ApplicationConfig.SocketServerEndPoint = endPointData.SocketUrl;
        }
        ServerEndPointWasSet = true;

        SELVEVIK.Static.ApplicationConfig.ServerEndPoint = ApplicationConfig.ServerEndPoint;

        // The shared variable is written only when the resolved endpoint differs. Choosing the
        // same server again therefore neither refetches the app config nor raises
        // initDeviceLoginEvent.
        if (applicationServerEndpoint.Value == ApplicationConfig.ServerEndPoint)
            return;

        applicationServerEndpoint.Value = ApplicationConfig.ServerEndPoint;

        initDeviceLoginEvent.Invoke();
    }

    /// <summary>
    /// Shows DomainField only while custom domains are used; a call with the current value returns
    /// early.
    /// </summary>
    public void SetUseCustomDomain(bool useCust)
    {

        if (UseCustomDomain == useCust)
            return;

        UseCustomDomain = useCust;

        DomainField.gameObject.SetActive(useCust);
    }

    public bool ValidateLoginDetails(List<InputField> inputFields)
    {

        // Every field is checked without stopping at the first empty one, so each empty field gets
        // MissingColor and each filled one returns to RegulerColor. The result is false if any
        // field was empty.
        var isVali = true;

        foreach (var inputField in inputFields)
        {

            if (string.IsNullOrEmpty(inputField.text))
            {

                inputField.GetComponent<InputField>().textComponent.color = MissingColor;
                isVali = false;
            }
            else
            {
                inputField.GetComponent<InputField>().textComponent.color = RegulerColor;
            }
        }

        return isVali;
    }

    /// <summary>
    /// Common end of a login. It tags the user with the device GUID, marks the session as logged
    /// in, raises OnUserLogin and loads settings. Guests stop there. Other users also fetch the
    /// workspace theme and update the activity date in the background, may switch on developer
    /// mode, raise userLoginEvent and clear wasAutoLogin.
    /// </summary>
    public void onLoginFinished()
    {
        ApplicationConfig.ActiveUser.DeviceGuid = deviceGUID.Value; // set connected devcie guid
        Functions.UpdateFusionUserData();
        ApplicationConfig.IsLoggedIn = true;
        OnUserLogin.Invoke();

        allUsers.Value = new List<AppUser>();
        applicationSettingsData.LoadSettings();

        if (ApplicationConfig.IsLoggedAsGuest)
        {
            // Guest cannot see unpublished stuff
            viewUnpublishedData.Value = false;
            return;
        }

        // The theme fetch is not awaited. On failure ApplyAndUpdateCustomTheme is called with null
        // in place of the config theme. Builds with isHPBuild set skip the theme call in both
        // cases.
        LoginNetworkManager
            .GetDomainConfig(ApplicationConfig.ActiveDomain)
            .Then(domainConfig =>
            {
                didNotLogin = false;
                if (!ApplicationConfig.isHPBuild)
                {
                    UIThemeManager.Instance.ApplyAndUpdateCustomTheme(domainConfig.theme?.ToString(), ApplicationConfig.ActiveDomain);
                }
            })
            .Fail(res =>
            {
                Debug.LogError(res.ToString());
                if (!ApplicationConfig.isHPBuild)
                {
                    UIThemeManager.Instance.ApplyAndUpdateCustomTheme(null, ApplicationConfig.ActiveDomain);
                }
            });

        // Fire-and-forget; either outcome is only logged and does not affect the login.
        LoginNetworkManager
            .UpdateUserActivityDate()
            .Then(res =>
            {
                Debug.Log("User activity date updated successfully.");
            })
            .Fail(res =>
            {
                Debug.LogWarning("Failed to update user activity date.");
            });

        if (!isDeveloperMode.Value)
        {
            UpdateLoggerManager();
        }
        userLoginEvent.Invoke();
        wasAutoLogin.Value = false;
    }

    private void UpdateLoggerManager()
    {
        // True only when DomainChooser classifies ServerEndPoint as a dev or QA server and the app
        // is not running on a headset.
        isDeveloperMode.Value = (DomainChooser.IsDevServer(ApplicationConfig.ServerEndPoint) ||
                                 DomainChooser.IsQAServer(ApplicationConfig.ServerEndPoint))
                                && !SELVEVIK.Static.ApplicationConfig.IsHeadset();
    }

    public void ChangeScene()
    {
        SceneConnector.Instance.ChangeScene(1, false, null);
    }

    /// <summary>
    /// Points both ActiveDomain values and activeWorkspace at the chosen workspace before doLogin,
    /// so the login request targets it. The passed action is run from doLogin's Finally step.
    /// </summary>
    public void onDomainJoinClick(Workspace workspace, UnityEngine.Events.UnityAction action)
    {
        ApplicationConfig.ActiveDomain = workspace.Name;
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = workspace.Name;

        activeWorkspace.Value = workspace;

        doLogin(false, action);

    }

    /// <summary>
    /// Coroutine used as a timeout: it waits the given seconds and then runs the action, unless
    /// StopCoroutine ends it first.
    /// </summary>
    IEnumerator DoInSecs(float seconds, UnityEngine.Events.UnityAction action)
    {
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }

    /// <summary>
    /// Sends the captured credentials to fetch the user's workspaces and decides what happens next.
    /// Entries with status 0 are shown in the chooser; entries with status 1 are passed separately
    /// as not visible. A workspace matching autoDomain is joined directly; otherwise a single
    /// workspace overall is joined directly; otherwise the chooser page opens.
    /// </summary>
    public void GetDomains(Coroutine timeout = null)

    {
        if (loginSceneLoadingController)
        {
            loginSceneLoadingController.ShowGetDomainsIndicator();
        }
        // Only the single-workspace case clears this flag. The loading indicator then stays up
        // while that join proceeds, and it is hidden in every other case.
        var needToChooseDomain = true;
        LoginNetworkManager.GetDomains(loginInitialData).Then((res =>
        {
            var domainsByName = res.domainsDisplayedNames.Where(w => w.Statues == 0).Select(w => new Workspace(w.Workspace, w.WorkspaceDisplayedName)).ToList();
            var domainsByNameNotVisible = res.domainsDisplayedNames.Where(w => w.Statues == 1).Select(w => new Workspace(w.Workspace, w.WorkspaceDisplayedName)).ToList();
            // For example, one entry with status 0 and one with status 1 give a count of 2, so the
            // chooser opens even though only one workspace is visible.
            var domainsCount = domainsByName.Count() + domainsByNameNotVisible.Count();

            // The autoDomain match is searched in both lists, so a workspace that is not visible
            // can still be joined this way.
            if (autoDomain != null && (domainsByName.Any(w => w == autoDomain) || domainsByNameNotVisible.Any(w => w == autoDomain)))
            {
                var domain = domainsByName.Concat(domainsByNameNotVisible).First(w => w == autoDomain);
                onDomainJoinClick(domain, null);
                return;
            }
            if (domainsByName.Count() == 1 && domainsCount == 1)
            {
                needToChooseDomain = false;
                onDomainJoinClick(domainsByName.First(), null);
                return;
            }
            domainChooseScreen.SetDomains(domainsByName, domainsByNameNotVisible, onDomainJoinClick, onDomainCreateClick,
                loginInitialData.email);
            LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.DOMAIN_CHOOSE);

        })
        ).Fail(response =>
       {
           // A null response is reported as no connection. Any other failure is reported as wrong
           // credentials, and this object is shaken.
           if ((HTTPResponse)response == null)
           {
               popupsService.ShowMessage("No internet connection", "Unable to connect. Please check your internet connection.", true);
               return;
           }

           transform.DOShakePosition(0.3f, 2);
           ToastManager.Show("Wrong login credentials", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
              SELVEVIK.Static.ApplicationConfig.ToastTextColor);
           Debug.LogError("Failed getting domains");
       }).Finally(() =>
        {
            // The Finally step re-enables the login button and stops the timeout started by Login.
            // It also copies the typed password onto ActiveUser, so OnWorkspaceSelected can log in
            // with ActiveUser.Email and Password.
            if (LoginButton)
            {
                LoginButton.interactable = true;
            }
            if (loginSceneLoadingController & needToChooseDomain)
            {
                loginSceneLoadingController.HideLoginIndicator();
            }

            ApplicationConfig.ActiveUser.Password = loginInitialData.password;

            if (timeout is not null)
                StopCoroutine(timeout);
        }
        );

    }

    /// <summary>
    /// Starts a login from the typed email and password by fetching the user's workspaces.
    /// </summary>
    public void Login()
    {
        // When the typed email and password equal these two fixed strings, the log window and its
        // button are enabled and no login is sent.
        if (currentUserEmail == "INTERNAL_USER_PLACEHOLDER" && currentUserPassword == "INTERNAL_PASSWORD_PLACEHOLDER")
        {
            LoggerMgr.Instance.SetLogWindowAndButton(true);
            return;
        }
        // The email is lowercased and trimmed, so " Name@Host " becomes "name@host". The password
        // is kept exactly as typed.
        loginInitialData.email = currentUserEmail.ToLower().Trim();
        loginInitialData.password = currentUserPassword;
        LoginButton.interactable = false;

        // If GetDomains has not reached its Finally step within 5 seconds, an error is logged and
        // the button is re-enabled. GetDomains stops this coroutine when it ends.
        var timeout = StartCoroutine(DoInSecs(5, () =>
        {
            Debug.LogError("Get domains timed out");
            LoginButton.interactable = true;
        }));

        try
        {
            GetDomains(timeout);
        }
        catch (Exception e)
        {
            Debug.LogError("Error getting domains " + e.Message);
            LoginButton.interactable = true;
            StopCoroutine(timeout);
        }
    }

    /// <summary>
    /// Same as joining a workspace, except that doLogin is told the workspace is new.
    /// </summary>
    public void onDomainCreateClick(Workspace workspace, UnityEngine.Events.UnityAction action)
    {
        ApplicationConfig.ActiveDomain = workspace.Name;
        activeWorkspace.Value = workspace;
        doLogin(true, action);
    }

    // Call this when the source is a Url with deep link.
    public void LoginUsingToken(string token, string workspace, string workspaceDisplayName, Action<bool> onFinished)
    {
        // The token from the link is set before the coroutine starts, because the user fetch and
        // the login call it makes send no email or password.
        ApplicationConfig.ApplicationToken = token;
        ApplicationConfig.ActiveDomain = workspace;

        // When using the deep link, dont override the user workspace name
        activeWorkspace.Value = new Workspace(workspace, workspaceDisplayName);

        SELVEVIK.Static.ApplicationConfig.RuntimeApplicationToken = token;
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new Workspace(workspace, workspaceDisplayName);

        // The coroutine first waits for the current user, then loops on the token login;
        // onFinished receives the outcome.
        StartCoroutine(LoginUsingTokenCoroutine(onFinished));
    }

    /// <summary>
    /// Checks once per frame, for up to 10 seconds of frame time, whether GetCurrentUser has
    /// resolved. A failed or late request leaves user null, which the caller treats as failure.
    /// </summary>
    private IEnumerator TryToGetUserEnumerator(Action<AppUser> onUserFound)
    {
        AppUser user = null;

        UserNetworkManager.GetCurrentUser().Then(appUser => user = appUser);

        float t = 0f;
        float timeToWait = 10f;
        while (user == null && t < timeToWait)
        {
            t += Time.deltaTime;
            yield return null;
        }

        onUserFound?.Invoke(user);
    }

    /// <summary>
    /// Repeats a login without credentials until it succeeds or fails outright. A 429 response
    /// shows the too-many-users panel and leaves isTryToLogin true, so WaitWhile holds the loop.
    /// When onDeviceDisconnected fires, MarkLoginAsFailed clears isTryToLogin without setting
    /// either end flag, so the loop sends another login.
    /// </summary>
    private IEnumerator TryToLoginEnumerator(AppUser user, Action<bool> onFinished)
    {
        bool isTryToLogin = false;
        bool loggedIn = false;
        bool failToLogin = false;

        onDeviceDisconnected += MarkLoginAsFailed;

        while (!loggedIn && !failToLogin)
        {
            isTryToLogin = true;
            LoginNetworkManager.Login("", "", false)
                .Then(() =>
                {
                    isTryToLogin = false;
                    loggedIn = true;
                    failToLogin = false;
                    // On success the token, workspace and user are stored for a later auto login.
                    storeLoginDetails();
                })
                .Fail(obj =>
                {
                    HTTPResponse resObj = (HTTPResponse)obj;
                    if (resObj != null && resObj.StatusCode == 429)
                    {
                        OnLoginUsingTokenToManyUsers(user, resObj);
                    }
                    else
                    {
                        isTryToLogin = false;
                        loggedIn = false;
                        failToLogin = true;
                    }
                });
            yield return new WaitWhile(() => isTryToLogin);
        }

        // The handler is removed before reporting, so a later disconnect cannot change the flags
        // of this finished coroutine.
        onDeviceDisconnected -= MarkLoginAsFailed;
        onFinished?.Invoke(loggedIn);

        if (!loggedIn)
        {
            Debug.LogError("Fail to login using token.", this);
        }

        void MarkLoginAsFailed()
        {
            isTryToLogin = false;
            loggedIn = false;
            failToLogin = false;
        }
    }

    private void OnLoginUsingTokenToManyUsers(AppUser user, HTTPResponse response)
    {
        // Parses the connectionsList array from the 429 body. The token user's email is put back
        // into the email input and into currentUserEmail, which OnTooManyUsersDismissed sends with
        // the disconnect request. An empty list shows nothing.
        List<TooManyUsersResponse> usersResponse =
            JsonConvert.DeserializeObject<List<TooManyUsersResponse>>(JObject.Parse(response.DataAsText)["connectionsList"].ToString());

        if (usersResponse.Count > 0)
        {
            SetInputToEmail(user.Email, true);
            currentUserEmail = user.Email;

            tooManyUsersPanel.ShowPanel();
            tooManyUsersPanel.setFromData(user.Email, usersResponse);

        }
    }

    IEnumerator LoginUsingTokenCoroutine(Action<bool> onFinished)
    {
        AppUser user = null;
        yield return TryToGetUserEnumerator((foundedUser) => user = foundedUser);

        // Ends with false, without attempting the login, when no user arrived within the wait.
        if (user is null)
        {
            Debug.LogError("Cannot get user from token", this);
            onFinished?.Invoke(false);
            yield break;
        }

        yield return TryToLoginEnumerator(user, onFinished);
    }

    /// <summary>
    /// Saves the session with ES3: token, workspace, email, the serialized active user and an
    /// expiry 30 days after now in Unix time. autoLogin reuses the token only while that moment is
    /// still ahead. AllowPerformanceData is saved as 1 or 0, and only when it has a value.
    /// </summary>
    public void storeLoginDetails()
    {
        ES3.Save("Token", ApplicationConfig.ApplicationToken);
        SELVEVIK.Tools.Functions.instance.SaveWorkspace(activeWorkspace.Value);

        ES3.Save(lastusernameKey, ApplicationConfig.ActiveUser.Email);

        DateTime tokenExpireDate = DateTime.UtcNow.AddDays(30);
        ES3.Save("TokenExpireDate", Functions.DatetimetoUnix(tokenExpireDate));
        ES3.Save("UserData", JsonConvert.SerializeObject(ApplicationConfig.ActiveUser));
        if (ApplicationConfig.ActiveUser.AllowPerformanceData != null)
            ES3.Save("AllowPerformanceData", ApplicationConfig.ActiveUser.AllowPerformanceData.Value ? 1 : 0);
    }

    /// <summary>
    /// Logs in with the email and password held on ActiveUser, as set by GetDomains' Finally step.
    /// Each failure popup ends by calling failedToGetDomainAction; status 410 calls
    /// expiredDomainAction first.
    /// </summary>
    public void OnWorkspaceSelected(
        UnityAction validDomainAction,
        UnityAction expiredDomainAction,
        UnityAction failedToGetDomainAction)
    {
        LoginNetworkManager.Login
            (ApplicationConfig.ActiveUser.Email, ApplicationConfig.ActiveUser.Password)
        .Then(response =>
        {
            LoginManager.Instance.onLoginFinished();
            validDomainAction?.Invoke();
        })
            .Fail(response =>
            {
                try
                {
                    // A null failure response is treated as a lost connection.
                    if (response == null)
                    {
                        popupsService.ShowMessage("No Internet Connection", "Unable to connect. Please check your internet connection.", true, null, () =>
                        {
                            failedToGetDomainAction?.Invoke();
                        });
                        return;
                    }

                    switch (((HTTPResponse)response).StatusCode)
                    {

                        case 429: //too many users
                            {
                                popupsService.ShowMessage("Too many requests",
                                "Please try again later",
                                true, null, () =>
                                {
                                    failedToGetDomainAction?.Invoke();
                                });
                            }
                            break;

                        case 403:
                            {
                                popupsService.ShowMessage("SSO Access Denied",
                                        "Your workspace is now pending approval. Check your credentials or contact your support",
                                        true,
                                        null,
                                        () =>
                                        {
                                            failedToGetDomainAction?.Invoke();
                                        });
                            }
                            break;
                        case 534:
                            {
                                popupsService.ShowMessage("SSO Failed",
                                    "SSO Failed. Please try again later or contact your support",
                                    true,
                                    null,
                                    () =>
                                    {
                                        failedToGetDomainAction?.Invoke();
                                    });

                            }
                            break;
                        case 500: // sso unresponse
                            {
                                popupsService.ShowMessage("Server Unresponsive",
                                    "No response from server. Please try again later or contact your support",
                                    true,
                                    null,
                                    () =>
                                    {
                                        failedToGetDomainAction?.Invoke();
                                    });
                            }
                            break;

                        case 410: // expired domain
                            {
                                popupsService.ShowMessage("Workspace Expired",
                                    "The selected workspace is Expired. Please contact your support",
                                    true,
                                    null,
                                    () =>
                                    {
                                        expiredDomainAction?.Invoke();
                                        failedToGetDomainAction?.Invoke();
                                    });
                            }
                            break;

                        default:
                            {
                                popupsService.ShowMessage("Error", "Please try again later", true, null, () =>
                                {
                                    failedToGetDomainAction?.Invoke();
                                });
                            }
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // An exception while handling the failure is written out and rethrown into the
                    // promise chain.
                    Console.WriteLine(ex);
                    throw;
                }
            })
     .Finally(() =>
     {
         return;
     });
    }


    /// <summary>
    /// Sends the login for the chosen workspace. It starts a 5 second timeout that re-enables the
    /// chooser rows, validates the required fields, shows the loading state through OnLogin and
    /// sends the stored credentials. On success the credentials are stored when both are non-empty,
    /// then onLoginFinished runs; failures are mapped by HTTP status to popups.
    /// </summary>
    public void doLogin(bool newDomain = false, UnityEngine.Events.UnityAction successfulLoginAction = null, UnityEngine.Events.UnityAction expiredDomainAction = null)
    {
        // Declared before the coroutine starts, so the timeout lambda and the failure handlers
        // share this one variable. The timeout sets it to null, and the later is-not-null checks
        // then skip StopCoroutine.
        Coroutine loginTimeoutCo = null;
        loginTimeoutCo = StartCoroutine(DoInSecs(5, () =>
        {
            Debug.LogError("Login timed out");
            domainChooseScreen.setAllLineButtonsState(true);
            loginTimeoutCo = null;
        }));

        // If this is custom domain we need to use the custom domain and not the current one that the user chose
        if (DomainField != null && UseCustomDomain)
        {
            // With a custom domain, the typed name replaces the workspace already set by
            // onDomainJoinClick or onDomainCreateClick.
            ApplicationConfig.ActiveDomain = DomainField.text;

            SELVEVIK.Static.ApplicationConfig.ActiveDomain = DomainField.text;
        }

        if (!ValidateLoginDetails(LoginValidationInputFields))
        {
            ErrorText.text = "Please Fill All Required Elements";
            ToastManager.Show("Please Fill All Required Elements", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor);
            domainChooseScreen.setAllLineButtonsState(true);
            StopCoroutine(loginTimeoutCo);
            return;
        }

        // OnLogin disables the button and shows the indicator only after validation passes, so a
        // failed validation leaves the button as it was.
        OnLogin();

        try
        {
            LoginNetworkManager.Login(loginInitialData.email, loginInitialData.password, newDomain)
                .Then(response =>
                {
                    if (response)
                    {
                        autoDomain = null;
                        retryLoginAfterTooManyUsersDisc = false;
                        // When loginInitialData is empty, for example after the stored-token
                        // branch of autoLogin with nothing typed, storeLoginDetails is skipped and
                        // the saved session is not overwritten.
                        if (!string.IsNullOrEmpty(loginInitialData.email) && !string.IsNullOrEmpty(loginInitialData.password))
                        {
                            storeLoginDetails();
                        }
                        onLoginFinished();
                    }
                    else
                    {
                        Debug.LogError("Login failed");
                    }
                })
                .Fail(response =>
                {
                    // Marks the attempt as failed, so callbacks queued through RunIfNotLoggedIn
                    // can run.
                    didNotLogin = true;
                    if (loginSceneLoadingController)
                    {
                        loginSceneLoadingController.HideLoginIndicator();
                    }
                    if (response != null)
                    {
                        var hadTooManyUsers = false;
                        try
                        {

                            HTTPResponse resObj = (HTTPResponse)response;
                            switch (resObj.StatusCode)
                            {
                                case 429: //too many users
                                    {
                                        // The 429 body lists the current connections under
                                        // connectionsList.
                                        List<TooManyUsersResponse> usersResponse =
                                            JsonConvert.DeserializeObject<List<TooManyUsersResponse>>(
                                                JObject.Parse(resObj.DataAsText)["connectionsList"].ToString());

                                        // With at least one connection, the panel lets the user
                                        // choose a device to disconnect. The chooser rows and the
                                        // timeout are then left untouched below.
                                        if (usersResponse.Count > 0)
                                        {
                                            hadTooManyUsers = true;
                                            tooManyUsersPanel.ShowPanel();
                                            tooManyUsersPanel.setFromData(currentUserEmail, usersResponse);
                                        }
                                        else
                                        {
                                            ToastManager.Show("Too many users are logged in. Couldn't find users",
                                                2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor);
                                        }
                                    }
                                    break;

                                case 428: // need to verify email
                                    {
                                        popupsService.ShowMessage("Power User Error",
                                            "Power User, Please confirm authentication in your email",
                                            true,
                                            null,
                                            () => { OnErrorPopUpOK(loginTimeoutCo); });
                                    }
                                    break;

                                case 403:
                                    {
                                        popupsService.ShowMessage("SSO Access Denied",
                                        "Your workspace is now pending approval. Check your credentials or contact your support",
                                        true,
                                        null,
                                        () => { OnErrorPopUpOK(loginTimeoutCo); });
                                    }
                                    break;

                                case 410: // expired domain
                                    {
                                        popupsService.ShowMessage("Workspace Expired",
                                            "The selected workspace is Expired. Please contact your support",
                                            true,
                                            null,
                                            () =>
                                            {
                                                expiredDomainAction?.Invoke();
                                                OnErrorPopUpOK(loginTimeoutCo);
                                            });
                                    }
                                    break;

                                case 500: // sso unresponse
                                    {
                                        popupsService.ShowMessage("Server Unresponsive",
                                            "No response from server. Please try again later or contact your support",
                                            true,
                                            null,
                                            () => { OnErrorPopUpOK(loginTimeoutCo); });
                                    }
                                    break;

                                case 534:
                                    {
                                        popupsService.ShowMessage("SSO Failed",
                                            "SSO Failed. Please try again later or contact your support",
                                            true,
                                            null,
                                            () => { OnErrorPopUpOK(loginTimeoutCo); });
                                    }

                                    break;

                                default:
                                    {
                                        popupsService.ShowMessage("Login failed", "Login failed. Please try again later", true, null, () =>
                                        {
                                            OnErrorPopUpOK(loginTimeoutCo);
                                        });
                                    }
                                    break;
                            }


                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                        }
                        // The chooser rows are re-enabled and the timeout stopped for every
                        // handled status except a shown too-many-users panel.
                        if (!hadTooManyUsers)
                        {
                            domainChooseScreen.setAllLineButtonsState(true);
                            if (loginTimeoutCo is not null)
                                StopCoroutine(loginTimeoutCo);
                        }
                    }
                    else
                    {
                        // A null response is taken as no connectivity; OK on the popup returns to
                        // the login page.
                        Debug.LogError("login response empty");
                        popupsService.ShowMessage("No internet connection", "Unable to connect. Please check your internet connection.", true, null, () =>
                        {
                            OnErrorPopUpOK(loginTimeoutCo);
                        });
                    }
                })
                .Finally(() =>
                {
                    // successfulLoginAction is run from the Finally step, not only from the
                    // success branch.
                    successfulLoginAction?.Invoke();
                });
        }
        catch (Exception e)
        {
            // Handles exceptions thrown while building the request chain by undoing the loading
            // state, stopping the timeout and showing the message.
            if (domainChooseScreen)
            {
                domainChooseScreen.setAllLineButtonsState(true);
            }
            if (loginSceneLoadingController)
            {
                loginSceneLoadingController.HideLoginIndicator();
            }
            StopCoroutine(loginTimeoutCo);
            ToastManager.Show("Login error " + e.Message, 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor);

        }
    }





    /// <summary>
    /// Shared OK handler for the error popups: it returns to the login page when LoginPagesManager
    /// exists and stops the timeout if it is still running.
    /// </summary>
    private void OnErrorPopUpOK(Coroutine loginTimeoutCo)
    {
        if(LoginPagesManager.instance != null)
        {
            LoginPagesManager.instance.LoadLoginPage();
        }
        if (loginTimeoutCo is not null)
            StopCoroutine(loginTimeoutCo);
    }

    /// <summary>
    /// A negative idx means the panel was closed without choosing a connection; idx 0 or more
    /// disconnects that entry. A reply of "ok" either wakes the waiting token login in SSO mode or,
    /// when the retry flag is set, runs Login again.
    /// </summary>
    public void OnTooManyUsersDismissed(int idx)
    {
        if (idx >= 0)
        {
            // The email is lowercased and trimmed the same way as in Login.
            UserNetworkManager.DisconnectDevice(currentUserEmail.ToLower().Trim(), currentUserPassword, idx)
                .Then(response =>
                {
                    if (response == "ok")
                    {
                        if (ApplicationConfig.usingSSO)
                        {
                            onDeviceDisconnected?.Invoke();
                        }
                        else if (retryLoginAfterTooManyUsersDisc)
                        {
                            Login();
                        }
                    }
                    else
                    {
                        Debug.LogError("Disconnect user failed: " + response);
                        ToastManager.Show("Disconnect user failed", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                            SELVEVIK.Static.ApplicationConfig.ToastTextColor);
                    }
                })
                .Fail(res =>
                {
                    Debug.LogError("Disconnect user failed: " + ((HTTPResponse)res).DataAsText);
                    ToastManager.Show("Disconnect user failed", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                        SELVEVIK.Static.ApplicationConfig.ToastTextColor);
                });
        }

        // The button is re-enabled at once, without waiting for the disconnect result.
        if (LoginButton)
        {
            LoginButton.interactable = true;
        }
    }

    /// <summary>
    /// Loading state for a login attempt: it shows the indicator, disables the button and clears
    /// cached images.
    /// </summary>
    public void OnLogin()
    {
        if (loginSceneLoadingController)
        {
            loginSceneLoadingController.ShowLoginIndicator();
        }

        if (LoginButton)
        {
            LoginButton.interactable = false;
        }

        Functions.ClearCachedImages();
    }

    /// <summary>
    /// Ends the session. It optionally tells the server to disconnect this device, ends any remote
    /// call and resets the guest, login, token and workspace state. It then clears local keys and
    /// cookies, returns the input to the email step, resets the theme one frame later and finally
    /// raises userLogoutEvent.
    /// </summary>
    public void Logout(bool disconnect = true)
    {
        if (disconnect)
        {
            UserNetworkManager.DisconnectMyDevice();
        }

        if (SELVEVIK.Singleton<RemoteConnectionManager>.HasInstance)
        {
            SELVEVIK.Singleton<RemoteConnectionManager>.Instance.EndCall();
        }

        wasLoggedInAsGuest.Value = false;
        activeWorkspace.Value = new Workspace("", "");
        ApplicationConfig.IsLoggedAsGuest = false;
        ApplicationConfig.IsLoggedIn = false;
        ApplicationConfig.ApplicationToken = "";
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new Workspace("");

        // Marks the user as not logged in, so later RunIfNotLoggedIn callbacks run once the update
        // check has finished.
        didNotLogin = true;

        // Removes the stored token, expiry, user data and last domain; the saved email and last
        // domain display name are kept.
        DeleteLocalKeys();

        if (LoginButton)
        {
            LoginButton.interactable = true;
        }

        // Shows the email step again with the last typed email and clears the held password.
        SetInputToEmail(currentUserEmail);

        CookieJar.Clear();

        var fn = Functions.Instance;
        // The light theme is set one frame later through CallInXFrames, not at once.
        fn.CallInXFrames(() =>
        {
            UIThemeManager.SetTheme(UIThemeManager.LightThemeName);
        },
        1);

        userLogoutEvent.Invoke();
    }

    public void LoadScene(int sceneId)
    {
        StartCoroutine(LoadSceneIE(sceneId));
    }

    /// <summary>
    /// Waits for the end of the frame, shows a linear progress dialog, then hides it once
    /// LoadSceneAsync for that build index completes.
    /// </summary>
    IEnumerator LoadSceneIE(int sceneId)
    {
        yield return new WaitForEndOfFrame();
        DialogProgress dialog = DialogManager.ShowProgressLinear("Loading...!", "Loading",
            MaterialIconHelper.GetIcon(MaterialIconEnum.ICON_FILE_DOWNLOAD));

        yield return SceneManager.LoadSceneAsync(sceneId);

        dialog.Hide();
    }

    public void TestGetUser()
    {
        // Looks up one fixed user and toasts the returned name.
        UserNetworkManager.GetUser("test.user@company.example").Then((response) =>
        {

            ToastManager.Show(response.Name);
        });
    }

    /// <summary>
    /// Prepares the session and the first input step, applies any pending server, waits half a
    /// second, then restores the last workspace and email. After that it starts the version check
    /// and hands over delayed deep links.
    /// </summary>
    IEnumerator Start()
    {
        // The session id is created once per process; later loads of this scene keep it because
        // WasSessionSet stays true.
        if (!ApplicationConfig.WasSessionSet)
        {
            ApplicationConfig.WasSessionSet = true;
            ApplicationConfig.SessionId = Guid.NewGuid().ToString("N");
        }
        SELVEVIK.Static.ApplicationConfig.Reset();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetFrameRate();
        if (ApplicationConfig.usingSSO)
        {
            LoginButton.interactable = false;
            // If the version check ran during an earlier load, hpLoginUrl is already known and the
            // SSO button is enabled now. Otherwise GetAppConfig enables it when the config
            // arrives.
            if (versionChecked)
            {
                InitHPLoginButton();
            }
        }
        else
        {
            // Non-SSO builds start at the email step, with the button set to Continue.
            InitLoginInputsViewer();
            SetLoginButton(false);
        }
        if (autoServer != null)
        {
            domainChooser.OptionSet(autoServer);
            autoServer = null;
        }
        yield return new WaitForSeconds(0.5f);
        // When a saved display name is missing, the workspace is first set with its name as
        // display name. The fetched display name then replaces it and is saved for the next start.
        if (ES3.KeyExists(lastdomainKey))
        {
            ApplicationConfig.ActiveDomain = ES3.Load<string>(lastdomainKey);
            var displayName = ApplicationConfig.ActiveDomain;
            if (ES3.KeyExists(lastdomaindisplayKey))
            {
                displayName = ES3.Load<string>(lastdomaindisplayKey);
            }
            else
            {
                WorkspaceDataNetworkManager.GetWorkspaceData(ApplicationConfig.ActiveDomain).Then((res) =>
                {
                    displayName = res.workspaceDisplayedName;
                    activeWorkspace.Value = new Workspace(ApplicationConfig.ActiveDomain, displayName);
                    ES3.Save(lastdomaindisplayKey, displayName);
                });
            }

            activeWorkspace.Value = new Workspace(ApplicationConfig.ActiveDomain, displayName);
        }

        if (ES3.KeyExists(lastusernameKey))
        {
            SetInputToEmail(ES3.Load<string>(lastusernameKey));
        }

        // Started without awaiting it, so deep links below are handled while the check is still
        // running.
        CheckVersion().Forget();

        if (DeepLinkManager.Instance)
        {
            DeepLinkManager.Instance.HandleDelayedLinks();
        }
    }

    void Update()
    {
        // Escape, which Unity also reports for the Android back button, moves back one login page.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LoginPagesManager.instance.LoadBack();
        }
    }

    /// <summary>
    /// Draws the email step and connects the input events; SSO builds use the SSO viewer instead
    /// and skip this.
    /// </summary>
    void InitLoginInputsViewer()
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        loginInputViewer.Draw(loginInputData);
        InitLoginInputsEvents();
    }

    void InitLoginInputsEvents()
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        var events = loginInputViewer.GetEvents();
        events.OnPasswordChanged += OnPasswordChanged;
        events.OnPasswordSubmitted += OnPasswordSubmitted;
        events.OnEmailChanged += OnEmailTextChanged;
        events.OnEmailSubmitted += OnEmailSubmitted;
        events.OnForgotPasswordClicked += onForgotPasswordClick;
        events.OnReturnToEmailClicked += OnReturnToEmailClicked;
    }

    /// <summary>
    /// Asks the server whether this email logs in through SSO. Emails that IsEmailValid rejects are
    /// ignored.
    /// </summary>
    private void OnEmailSubmitted(string email)
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        if (!Functions.IsEmailValid(email))
        {
            return;
        }

        LoginNetworkManager.GetSSOLogin(email).Then(OnGetSSOLoginSuccess);
    }

    private void OnPasswordSubmitted(string password)
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        // Keeps the submitted password and starts Login with the email typed earlier.
        currentUserPassword = password;
        Login();
    }

    private void OnEmailTextChanged(string email)
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        // Keeps the email and enables the button only while it passes IsEmailValid.
        currentUserEmail = email;
        LoginButton.interactable = Functions.IsEmailValid(email);
    }

    void OnReturnToEmailClicked()
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        // Returns to the email step but keeps the held password, since resetPassword is false.
        SetInputToEmail(currentUserEmail, false);
        SetLoginButton(false);
    }

    private void OnGetSSOLoginSuccess(LoginNetworkManager.GetSSOResponse response)
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        // An empty url means a password login, so the input switches to the password step and the
        // button to Log In. Otherwise the SSO page opens in the browser.
        if ((response.url).IsNullOrEmpty())
        {
            SetInputToPassword();
            SetLoginButton(true);
            return;
        }
        Application.OpenURL(response.url);
    }

    void SetLoginButton(bool isTypingPassword)
    {
        if (ApplicationConfig.usingSSO)
        {
            return;
        }
        // ResetEvents removes earlier handlers, so exactly one click action is attached after each
        // switch between the Continue and Log In steps.
        LoginButton.ResetEvents();
        if (isTypingPassword)
        {
            LoginButton.clicked += Login;
            LoginButton.textRef.text = "Log In";
            return;
        }

        LoginButton.clicked += () =>
        {
            OnEmailSubmitted(currentUserEmail);
        };
        LoginButton.textRef.text = "Continue";
    }

    void SetInputToEmail(string email, bool resetPassword = true)
    {
        // Reuses the shared loginInputData and redraws it. OnEmailTextChanged keeps
        // currentUserEmail and the button state in step with the shown email.
        loginInputData.ContentType = TMPro.TMP_InputField.ContentType.EmailAddress;
        loginInputData.InputFieldText = email;
        loginInputData.InputFieldPlaceholder = "Enter your email";
        OnEmailTextChanged(email);
        if (resetPassword)
        {
            currentUserPassword = "";
        }

        loginInputViewer.Draw(loginInputData);
    }

    void SetInputToPassword()
    {
        // Calling OnPasswordChanged with an empty string disables the button until the user types,
        // unless dontUseSavedUser makes that method do nothing.
        loginInputData.ContentType = TMPro.TMP_InputField.ContentType.Password;
        loginInputData.InputFieldText = "";
        loginInputData.InputFieldPlaceholder = "Enter password";
        loginInputViewer.Draw(loginInputData);
        loginInputViewer.FocusOnInputField();
        OnPasswordChanged("");
    }

    /// <summary>
    /// Single input description shared by the email and password steps; each step rewrites it and
    /// redraws the viewer.
    /// </summary>
    private LoginInputData loginInputData = new LoginInputData()
    {
        ContentType = TMPro.TMP_InputField.ContentType.EmailAddress,
        InputFieldText = "",
        InputFieldPlaceholder = "Enter your email"
    };

    [ContextMenu("SetFrameRate")]
    public void SetFrameRate()
    {
        Debug.Log("Called Framerate 1");
    }

    /// <summary>
    /// Callbacks waiting for a finished update check while no login happened; they are run by
    /// CallDidNotLoginCallbacks.
    /// </summary>
    private List<Action> NotLoggedInCallbacks = new List<Action>();

    private List<Action> afterCheckedForUpdatesCallbacks = new List<Action>();

    /// <summary>
    /// Runs the callback at once if the update check has finished; otherwise queues it for
    /// OnCheckForUpdatesFinished.
    /// </summary>
    public void RunIfFinishedCheckForUpdates(Action cb)
    {
        if (isCheckedForUpdates)
        {
            cb?.Invoke();
        }
        else
        {
            afterCheckedForUpdatesCallbacks.Add(cb);
        }
    }

    /// <summary>
    /// Runs the callback at once only when the update check has finished and no login happened.
    /// Otherwise it is queued until both hold.
    /// </summary>
    public void RunIfNotLoggedIn(Action cb)
    {
        if (isCheckedForUpdates && didNotLogin)
        {
            cb?.Invoke();
        }
        else
        {
            NotLoggedInCallbacks.Add(cb);
        }
    }

    /// <summary>
    /// Marks the check as done, runs the queued update callbacks, then the not-logged-in callbacks
    /// if no login happened.
    /// </summary>
    private void OnCheckForUpdatesFinished()
    {
        isCheckedForUpdates = true;
        foreach (Action cb in afterCheckedForUpdatesCallbacks)
        {
            cb?.Invoke();
        }
        CallDidNotLoginCallbacks();
    }

    private void CallDidNotLoginCallbacks()
    {
        // Both conditions must hold; for example, a call from autoLogin before the update check
        // finishes runs nothing.
        if (!isCheckedForUpdates || !didNotLogin)
        {
            return;
        }
        foreach (Action cb in NotLoggedInCallbacks)
        {
            cb?.Invoke();
        }
    }

    /// <summary>
    /// Chooses among four cases in order. An existing session just finishes the login. A token in
    /// memory, outside remote login, runs Login again. With SkipLogin, a saved unexpired token
    /// restores the saved user. Otherwise no login happens and the saved email is prefilled.
    /// </summary>
    public async void autoLogin()
    {
        if (skipAutoLogin)
        {
            return;
        }
        if (ApplicationConfig.IsLoggedIn)
        {
            OnLogin();
            onLoginFinished();
        }
        else if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken) && !IsRemoteLogin)
        {
            // Setting the flag lets a too-many-users disconnect rerun Login with the credentials
            // in the inputs.
            retryLoginAfterTooManyUsersDisc = true;
            Login();
        }
        else if (ES3.KeyExists("Token") && SkipLogin)
        {
            // An expired token clears the saved session through DeleteLocalKeys and leaves the
            // user at the login screen.
            if (Functions.UnixToDateTime(ES3.Load<int>("TokenExpireDate")) > DateTime.UtcNow)
            {
                ApplicationConfig.ApplicationToken = ES3.Load<string>("Token");
                ApplicationConfig.ActiveUser =
                    JsonConvert.DeserializeObject<AppUser>(ES3.Load<string>("UserData"));
                if (!dontUseSavedUser)
                {
                    SetInputToEmail(ApplicationConfig.ActiveUser.Email, true);
                }

                // The connectivity check runs on a thread pool thread; the await then resumes on
                // Unity's main thread. Without internet the saved user is used offline with no
                // server call; with internet doLogin sends a login.
                if (!await Task.Run(NetworkConnection.HaveInternetConnection))
                {
                    OnLogin();
                    onLoginFinished();
                    wasAutoLogin.Value = true;
                    didNotLogin = false;
                }
                else
                {
                    doLogin();
                    wasAutoLogin.Value = true;
                    didNotLogin = false;
                }
            }
            else
            {
                DeleteLocalKeys();
            }
        }
        else
        {
            // Marks that no login happened, runs any callbacks waiting for that once the update
            // check has finished, and prefills the saved email when the field is still empty.
            Debug.Log($"No auto login user found {SkipLogin}");
            didNotLogin = true;
            CallDidNotLoginCallbacks();

            if (!dontUseSavedUser && ES3.KeyExists(lastusernameKey))
            {
                if (string.IsNullOrEmpty(currentUserEmail))
                {
                    SetInputToEmail(ES3.Load<string>(lastusernameKey));
                }

                if (RemamberMe)
                {
                    RemamberMe.isOn = true;
                }
            }
        }
    }

    /// <summary>
    /// Compares two version strings, with empty ones ordered below any non-empty one: both empty
    /// gives 0, only the right empty gives 1. After "-beta" is removed, both are compared as
    /// System.Version. For example, "2.1.0-beta" against "2.0.5" compares 2.1.0 with 2.0.5 and
    /// returns a positive number.
    /// </summary>
    private int CompareVersions(string leftVer, string rightVer)
    {
        if (string.IsNullOrEmpty(rightVer))
        {
            if (string.IsNullOrEmpty(leftVer))
            {
                return 0;
            }
            return 1;
        }
        else
        {
            if (string.IsNullOrEmpty(leftVer))
            {
                return -1;
            }
        }
        leftVer = leftVer.Replace("-beta", "");
        rightVer = rightVer.Replace("-beta", "");
        var currVer = new Version(leftVer);
        var latestVer = new Version(rightVer);
        return currVer.CompareTo(latestVer);
    }

    /// <summary>
    /// Asks the server whether a newer PC build exists and, when one does, shows an update prompt.
    /// Autologin is suppressed while the prompt is open; CANCEL resumes it, and a critical update
    /// offers only Quit. The Finally step hides the indicator, runs autoLogin if no prompt was
    /// shown and marks the update check as finished.
    /// </summary>
    private void PCNewVersionCheck(string currVersion)
    {
        var shouldLogin = true;
        if (loginSceneLoadingController)
        {
            loginSceneLoadingController.ShowCheckingForUpdatesIndicator();
        }

        if (BuildParameters.Instance.IsBeta)
        {
            // Beta builds send their version with "-beta" appended.
            currVersion = $"{currVersion}-beta";
        }

        LoginNetworkManager.CheckShouldUpdatePC(currVersion)
            .Then(updateData =>
            {
                // No update data, or stream mode, skips the prompt; shouldLogin stays true, so
                // autoLogin runs in Finally.
                if (updateData == null || ApplicationConfig.IsStreamMode)
                {
                    return;
                }

                NewVersionUpdateScreen.InstallationType installationType = NewVersionUpdateScreen.InstallationType.PC_MSI;

                string updateVer = null;
                if (!string.IsNullOrEmpty(updateData.zip) || !string.IsNullOrEmpty(updateData.msi))
                {
                    // The larger of the zip and msi versions is offered, with ties going to the
                    // zip. For example, zip "2.1.0" and msi "" picks the zip. When both are empty,
                    // updateVer stays null and the check below returns without a prompt.
                    if (CompareVersions(updateData.zip, updateData.msi) >= 0)
                    {
                        installationType = NewVersionUpdateScreen.InstallationType.PC_ZIP;
                        updateVer = updateData.zip;
                    }
                    else
                    {
                        installationType = NewVersionUpdateScreen.InstallationType.PC_MSI;
                        updateVer = updateData.msi;
                    }
                }

                // A version whose don't-show-again flag was saved as 1, or a null version, skips
                // the prompt.
                if (WasUpdateDontShowAgainChecked(updateVer))
                {
                    return;
                }

                // A critical update hides the login indicator and turns the cancel button into
                // Quit App.
                var isForceUpdate = updateData.releaseNotes.isCritical;
                if (isForceUpdate)
                {
                    loginSceneLoadingController.HideLoginIndicator();
                }
                // From here autoLogin is left to the popup buttons instead of the Finally step.
                shouldLogin = false;

                var dialogMessage = ComposeNewVersionMessage(updateData.releaseNotes, installationType, updateVer, !string.IsNullOrEmpty(updateData.releaseNotes.link));

                PopupDialogManager.Show(
                    dialogMessage.title,
                    "UPDATE",
                    (isChecked, inputFieldText) =>
                    {
                        Debug.Log("Newer version available");
                        // The UPDATE button also saves the don't-show-again checkbox for this
                        // version before the download page opens.
                        SetUpdateDontShowAgain(updateVer, isChecked);
                        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.NEW_VERSION_UPDATE);
                        LoginPagesManager.instance.newVersionUpdateScreen.StartDownloadPC(installationType);
                    },
                    isForceUpdate ? "Quit App" : "CANCEL",
                    isChecked =>
                    {
                        // For a critical update the second button quits; otherwise it saves the
                        // checkbox, returns to the login page and runs autoLogin.
                        if (isForceUpdate)
                        {
                            Application.Quit();
                            return;
                        }

                        SetUpdateDontShowAgain(updateVer, isChecked);
                        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.LOGIN);
                        {
                            autoLogin();
                        }
                    },
                    null,
                    dialogMessage.description,
                    true,
                    false,
                    true,
                    (LINK_ID, updateData.releaseNotes.link)
                );
            })
            .Fail(() =>
            {
                // A failed check opens the login page; shouldLogin is still true, so autoLogin
                // runs in Finally.
                Debug.LogError("Failed to check for newer version. Continuing");
                LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.LOGIN);
            })
            .Finally(() =>
            {
                // OnCheckForUpdatesFinished runs after each outcome here, so queued callbacks are
                // released even when no prompt was shown.
                if (loginSceneLoadingController)
                {
                    loginSceneLoadingController.HideLoginIndicator();
                }
                if (shouldLogin)
                {
                    autoLogin();
                }
                OnCheckForUpdatesFinished();
            });
    }

    /// <summary>
    /// The same id appears in the description's link and in the (id, link) pair passed to
    /// PopupDialogManager.Show, which ties the link text to the release notes address.
    /// </summary>
    private string LINK_ID => "1";
    /// <summary>
    /// Builds the prompt text. For notes "Fix A" and "Fix B", an installer build of version 2.1.0
    /// and a non-dev config, the description starts "Here are some changes done in version
    /// installer (2.1.0) :" and lists each note on its own line after a bullet. The optional link
    /// follows, then the question.
    /// </summary>
    private (string title, string description) ComposeNewVersionMessage(LoginNetworkManager.ReleaseNotes updateDataReleaseNotes, NewVersionUpdateScreen.InstallationType installationType, string updateVer, bool hasLink = true)
    {
        var devVersionText = ApplicationConfig.IsDev() ? "(DEV)" : "";
        var installerText = installationType == NewVersionUpdateScreen.InstallationType.PC_MSI ? "installer " : "";

        var headerSection = "New Update Available\n";
        var firstNonBoldLine = $"Here are some changes done in version {installerText}({updateVer}) {devVersionText}:\n";
        var description = updateDataReleaseNotes.notes.Aggregate(firstNonBoldLine, (current, note) => current + "  •  " + note + "\n");
        if (hasLink)
        {
            description += UIStringUtils.AddLinks("\n<link>\n\n", new UIStringUtils.LinkData[] { (LINK_ID, " Click here to view more details") });
        }

        description += "Would you like to update?";

        return (title: headerSection, description);
    }

    /// <summary>
    /// Alternate config path: it sets the guest workspace, registers servers, runs autoLogin and
    /// raises initDeviceLoginEvent, then saves the received ice servers. On failure a default
    /// AppConfig supplies the servers, and autoLogin still runs.
    /// </summary>
    public void GetConfigAR()
    {
        LoadDefualtOrStoredIceServers();
        LoginNetworkManager.GetAppConfig().Then((res =>
       {
           guestWorkspace.Value = new Workspace(res.guestWorkspace);

           try
           {
               InitDomainChooser(res);
               InitUrlsFromAppConfig(res);
               autoLogin();
               InitRemoteDeviceLogin();
               ES3.Save("iceServers", res.iceServerList);
           }
           catch (Exception e)
           {
               Debug.LogError(e);
               LoadDefualtOrStoredIceServers();
           }
       })).Fail(() =>
           {
               var d = new LoginNetworkManager.AppConfig();
               InitDomainChooser(d);
               autoLogin();
               LoadDefualtOrStoredIceServers();
           })
           .Finally(() =>
           {
               return;
           });
    }

    private void InitRemoteDeviceLogin()
    {
        initDeviceLoginEvent.Invoke();
    }

    /// <summary>
    /// Registers each endpoint from the config with domainChooser, sets the socket endpoint, then
    /// initializes the chooser.
    /// </summary>
    private void InitDomainChooser(LoginNetworkManager.AppConfig res)
    {
        foreach (var ep in res.endpoints)
        {
            domainChooser.AddEndPoint(ep.Key, ep.Value);
        }

        domainChooser.SetCustomSocketServerEndPoint(res.SocketServerEndPoint);
        domainChooser.Init();
    }

    private static void LoadDefualtOrStoredIceServers()
    {
        if (ES3.KeyExists("IceServers"))
        {
            var servers = ES3.Load<LoginNetworkManager.IceServerData[]>("IceServers");
            foreach (var serv in servers)
            {
                foreach (var url in serv.urls)
                {
                }
            }
        }
    }

    /// <summary>
    /// Shows the checking-for-updates indicator, then defers to GetAppConfig; onDone receives true
    /// when a forced update page was opened.
    /// </summary>
    private void MinSupportedVersionCheck(string currVersion, Action<bool> onDone)
    {
        if (loginSceneLoadingController)
        {
            loginSceneLoadingController.ShowCheckingForUpdatesIndicator();
        }
        GetAppConfig(currVersion, onDone);
    }

    /// <summary>
    /// Fetches the app config, registers its endpoints and checks the minimum version. It also
    /// applies the socket endpoint and, in SSO mode, wires the login button. On failure the default
    /// endpoints are registered and the login page opens. The Finally step shows the endpoint
    /// dropdown and reports whether login must wait for an update.
    /// </summary>
    private void GetAppConfig(string currVersion = "", Action<bool> onDone = null)
    {
        var shouldLogin = true;
        LoginNetworkManager.GetAppConfig().Then((res =>
        {
            var minimumVersion = res.minimumVersion;

            UpdateCadImporterLicense(res);

            foreach (var ep in res.endpoints)
            {
                domainChooser.AddEndPoint(ep.Key, ep.Value);
            }

            domainChooser.SetCustomSocketServerEndPoint(res.SocketServerEndPoint);

            domainChooser.Init();
            Debug.Log("Min version: " + minimumVersion);
            Debug.Log("Curr version: " + currVersion);
            // A current version below the minimum opens the update page and reports true through
            // onDone, which stops CheckVersion from running the PC check.
            if (minVerHigher(minimumVersion, currVersion))
            {
                Debug.Log("Min version bigger");
                shouldLogin = false;
                LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.NEW_VERSION_UPDATE);
            }
            // An empty socket endpoint from the config keeps the current one.
            if (!string.IsNullOrEmpty(res.SocketServerEndPoint))
            {
                ApplicationConfig.SocketServerEndPoint = res.SocketServerEndPoint;
            }

            if (ApplicationConfig.usingSSO)
            {
                // The login URL is kept in a static field before the button is wired, so
                // OpenHPLogin and later scene loads can use it.
                hpLoginUrl = res.loginUrl;
                InitHPLoginButton();
            }
            InitUrlsFromAppConfig(res);
            SetAppNotificationsAppKey(res);
        })).Fail((() =>
        {
            foreach (var ep in new LoginNetworkManager.AppConfig().endpoints)
            {
                domainChooser.AddEndPoint(ep.Key, ep.Value);
            }
            domainChooser.Init();

            Debug.LogError("Failed to get minimum version. Continuing");
            LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.LOGIN);
        }))
            .Finally(() =>
            {
                // onDone receives true only when the minimum-version check opened the update page;
                // a failed request reports false.
                domainChooser.SetEndPointsDropdownVisibility(true);
                onDone?.Invoke(!shouldLogin);
            });
    }

    private static void UpdateCadImporterLicense(LoginNetworkManager.AppConfig res)
    {
        // An empty license in the config leaves the current converter license in place.
        if (!res.modelConverterLicense.IsNullOrEmpty())
            CADImporter.ConverterLicense = res.modelConverterLicense;
    }

    private void SetAppNotificationsAppKey(LoginNetworkManager.AppConfig res)
    {
    }

    private void InitUrlsFromAppConfig(LoginNetworkManager.AppConfig res)
    {
        // A config without an ice server list is logged as a warning and ignored.
        if (res.iceServerList == null)
        {
            Debug.LogWarning("No ice server were received in login");
            return;
        }
        foreach (var serv in res.iceServerList)
        {
            foreach (var url in serv.urls)
            {
            }
        }
    }

    /// <summary>
    /// Re-enables the button and replaces its click handlers with OpenHPLogin, so it opens the SSO
    /// page instead of the email flow.
    /// </summary>
    private void InitHPLoginButton()
    {
        LoginButton.interactable = true;
        LoginButton.ResetEvents();
        LoginButton.clicked += OpenHPLogin;

    }

    private void OpenHPLogin()
    {
        // Opens the stored login URL in the browser and redraws the SSO viewer with 25.
        Application.OpenURL(hpLoginUrl);
        Debug.Log("Open: " + hpLoginUrl);
        ssoLoginViewer.Draw(25f);
    }

    private bool WasUpdateDontShowAgainChecked(string version)
    {
        // Keys are the prefix plus the version, for example
        // "Updater_dontShowAgainForVersion2.1.0". An empty or null version counts as checked, so
        // no prompt is shown for it.
        var pref = UPDATE_DONT_SHOW_AGAIN_PREF + version;
        return string.IsNullOrEmpty(version) || (ES3.KeyExists(pref) && ES3.Load<int>(pref) == 1);
    }

    private void SetUpdateDontShowAgain(string version, bool show)
    {
        // Saves 1 when the box was checked and 0 otherwise, under the same per-version key.
        ES3.Save(UPDATE_DONT_SHOW_AGAIN_PREF + version, show ? 1 : 0);
    }

    const string UPDATE_DONT_SHOW_AGAIN_PREF = "Updater_dontShowAgainForVersion";

    /// <summary>
    /// Reads the version file from StreamingAssets. Paths containing "://", as on Android where
    /// StreamingAssets sits inside the package, go through UnityWebRequest; plain file paths are
    /// read directly.
    /// </summary>
    private async UniTask<string> GetCurrentVersion()
    {
        string ret;
        string path = Path.Combine(Application.streamingAssetsPath, ApplicationConfig.AutoVersionFileName);
        if (path.Contains("://") || path.Contains(":///"))
        {
            var www = UnityWebRequest.Get(path);

            await www.SendWebRequest();
            ret = www.downloadHandler.text;
        }
        else
        {
            ret = await File.ReadAllTextAsync(path);
        }

        return ret;
    }

    private async UniTaskVoid CheckVersion()
    {
        // Runs once per process; versionChecked is set before the awaits, so an overlapping second
        // call also returns.
        if (versionChecked)
        {
            return;
        }
        versionChecked = true;
        var verStr = await GetCurrentVersion();
        var currVer = verStr;
        // The PC update check runs only when the minimum-version check did not force an update;
        // otherwise the login indicator is just hidden.
        MinSupportedVersionCheck(currVer, haveNewForcedVersion =>
        {
            if (!haveNewForcedVersion)
            {
                PCNewVersionCheck(currVer);
            }
            else
            {
                if (loginSceneLoadingController)
                {
                    loginSceneLoadingController.HideLoginIndicator();
                }
            }
        });
    }

    /// <summary>
    /// Returns true only when both strings have exactly three numeric parts and the minimum is
    /// higher. "2.3.0" against "2.2.9" gives true. "2.3" against "2.2.9" gives false because the
    /// part counts differ. A part such as "0-beta" fails int.Parse, and the method logs and returns
    /// false.
    /// </summary>
    private bool minVerHigher(string minVersion, string currVersion)
    {
        int[] minVer, currVer;
        try
        {
            minVer = Array.ConvertAll(minVersion.Split('.'), int.Parse);
            currVer = Array.ConvertAll(currVersion.Split('.'), int.Parse);
        }
        catch (Exception e)
        {
            Debug.LogError("Version parsing error: " + e.Message);
            return false;
        }

        if (minVer.Length == 3 && currVer.Length == 3)
        {
            if (minVer[0] > currVer[0])
                return true;
            else if (minVer[0] == currVer[0])
            {
                if (minVer[1] > currVer[1])
                    return true;
                else if (minVer[1] == currVer[1])
                    return minVer[2] > currVer[2];
            }
        }

        return false;
    }

    /// <summary>
    /// Prefills the login email step and clears the held password.
    /// </summary>
    public void preSetLoginUser(string user)
    {
        SetInputToEmail(user);
    }

    public void preSetRegisterUser(string user)
    {
        registerManager.RegisterEmail.text = user;
    }

    /// <summary>
    /// Clears the saved token, its expiry, the saved user and the last domain, and marks the
    /// session as not logged in. The saved email and display name stay.
    /// </summary>
    public void DeleteLocalKeys()
    {
        Debug.Log("Deleting");
        ES3.DeleteKey("Token");
        ES3.DeleteKey("TokenExpireDate");
        ES3.DeleteKey("UserData");
        ES3.DeleteKey(lastdomainKey);
        ApplicationConfig.IsLoggedIn = false;
    }

    public void SetRemamberMeToggle()
    {
        // Turning the toggle off forgets the saved email, so autoLogin and Start no longer prefill
        // it.
        if (!RemamberMe.isOn)
        {
            ES3.DeleteKey(lastusernameKey);
        }
    }

    private const string lastusedserverKey = "LastUsedServer";
    private const string lastusedcustomserverKey = "LastUsedCustomServer";
    private const string lastdomainKey = "LastDomain";
    private const string lastdomaindisplayKey = "LastDomainDisplay";
    private const string lastusernameKey = "LastUserName";

    /// <summary>
    /// Requests a password reset for the email in ForgotEmail, after lowercasing and trimming it.
    /// Invalid emails only show a toast. The page returns to login right after sending, without
    /// waiting for the reply; both outcomes show a toast and re-enable ForgotButton.
    /// </summary>
    public void Forgot()
    {
        if (!Functions.IsEmailValid(ForgotEmail.text))
        {
            ToastManager.Show("Email Not Valid", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor);
            return;
        }

        UserNetworkManager.ResetPassword(ForgotEmail.text.ToLower().Trim())
            .Then(response =>
            {
                if (response)
                {
                    ToastManager.Show("Check your Email for reset", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                        SELVEVIK.Static.ApplicationConfig.ToastTextColor);
                }
                else
                {
                    ToastManager.Show("Wrong credentials", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                        SELVEVIK.Static.ApplicationConfig.ToastTextColor);
                }

                if (ForgotButton)
                {
                    ForgotButton.interactable = true;
                }
            })
            .Fail(response =>
            {
                ToastManager.Show("Reset failed: " + response, 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                    SELVEVIK.Static.ApplicationConfig.ToastTextColor);
                if (ForgotButton)
                {
                    ForgotButton.interactable = true;
                }
            });
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.LOGIN);
    }

    public void onForgotPasswordClick()
    {
        // Prefills the reset field with the typed login email only when the field is empty.
        if (string.IsNullOrEmpty(ForgotEmail.text) && !string.IsNullOrEmpty(currentUserEmail))
        {
            ForgotEmail.text = currentUserEmail;
        }
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.FORGOT);
    }

    /// <summary>
    /// Logs the device identifier and a number derived from it. A Guid built from the 16-byte MD5
    /// hash returns the same bytes from ToByteArray, so after the resize the number is the first 10
    /// hash bytes. BigInteger reads them as a little-endian signed value, which can be negative.
    /// </summary>
    [InspectorAttribute]
    public void GetDeviceId()
    {
        Debug.Log(SystemInfo.deviceUniqueIdentifier);
        var json = SystemInfo.deviceUniqueIdentifier;

        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(json));
            Guid uuid = new Guid(hash);
            byte[] mybbytes = uuid.ToByteArray();
            Array.Resize(ref mybbytes, 10);
            System.Numerics.BigInteger bigint = new System.Numerics.BigInteger(mybbytes);
            Debug.Log(bigint.ToString());
        }
    }

    /// <summary>
    /// Filled by the email input events, SetInputToEmail and the 429 token path; Login,
    /// OnTooManyUsersDismissed and the forgot-password page read it.
    /// </summary>
    private string currentUserEmail;
    /// <summary>
    /// Set while typing or on submit; SetInputToEmail clears it when resetPassword is true.
    /// </summary>
    private string currentUserPassword;

    public void OnPasswordChanged(string pass)
    {
        // Ignored when dontUseSavedUser is set or in SSO mode. Otherwise the button is enabled
        // only while the password has at least one character.
        if (!dontUseSavedUser)
        {
            if (!ApplicationConfig.usingSSO)
            {
                currentUserPassword = pass;
                if (LoginButton)
                {
                    LoginButton.interactable = pass.Length > 0;
                }
            }
        }
    }
    public void OnHelpdeskClick()
    {
        HelpdeskManager.ShowHelpdesk(true);
    }

    public void SkipAutoLogin()
    {
        // Once set, autoLogin returns at once for the rest of this instance's life.
        skipAutoLogin = true;
    }
}
