using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Popups;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.XR;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>The start's builder of the login scene (build index 0).</summary>
public static partial class Program
{
    /// <summary>The backend's address the server choice's Custom entry offers (else the stand-in on
    /// this machine at FRONTLINE_BACKEND_PORT, 5200), and its socket server's (else the socket
    /// stand-in at FRONTLINE_SOCKET_PORT, 5100).</summary>
    public const string BackendUrlSetting = "FRONTLINE_BACKEND_URL";
    public const string SocketUrlSetting = "FRONTLINE_SOCKET_URL";

    private static readonly Dictionary<string, ScriptableObject> sceneAssets = NewSceneAssets();
    private static bool serverPreset;
    private static GameObject popupDialogCanvas;

    /// <summary>
    /// What the login scene holds, wired as the scene wires it: the camera, the event system and
    /// the managers that outlive it (theme, scene connector, deep links, resolution fixer, popups,
    /// the popup dialog's canvas);
    /// the UI core's delegates, the scene's UI manager, scene root and XR manager; the login manager
    /// with the server choice, the startup events and the settings; and the login UI's canvas: the
    /// loading indicator, the pages (e-mail and password with the guest button, register, forgot
    /// password, e-mail verification, workspace choice, new workspace, update) and the too many
    /// users panel. A login loads build index 1 (ApplicationConfig.MainMenuSceneName).
    /// </summary>
    public static void BuildLoginScene()
    {
        PresetCustomServer();

        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));

        GameObject themeObject = new GameObject("UI Theme Manager");
        themeObject.SetActive(false);
        Theme light = Resources.Load<Theme>("Themes/" + UIThemeManager.LightThemeName);
        BlankIcons(light);
        Wire(themeObject.AddComponent<UIThemeManager>(), "themes", new List<Theme> { light });
        themeObject.SetActive(true);

        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        new GameObject("Scene Connector").AddComponent<SceneConnector>();
        new GameObject("Scene Root").AddComponent<SceneRoot>();
        new GameObject("Runtime Xr Manager").AddComponent<RuntimeXrManager>();
        Wire(new GameObject("UI Resolution Fixer").AddComponent<UIResolutionFixer>(), "screenData", SceneAsset<ScreenData>("Screen Data"));
        PopupsService popupsService = BuildPopups();
        PopupDialogCanvas();

        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.gameObject.AddComponent<CanvasScaler>();

        GameObject toastObject = Child("Loading Toast", canvas.transform, false);
        var toast = toastObject.AddComponent<LoadingToastPopupViewer>();
        Wire(toast, "message", Child("Message", toastObject.transform).AddComponent<FrontlineText>());
        Wire(toast, "cancelButton", Child("Cancel", toastObject.transform).AddComponent<FrontlineButton>());
        Wire(toast, "clickBlocker", Child("Click Blocker", toastObject.transform));

        var stateViewer = Child("Login Loading", canvas.transform).AddComponent<LoginSceneLoadingViewer>();

        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        var viewers = viewersObject.AddComponent<ViewersManager>();
        Wire(viewers, "prefabs", new List<Viewer>());
        Wire(viewers, "sceneViewers", new List<Viewer> { stateViewer, toast });
        viewersObject.SetActive(true);

        var loginUI = Child("Login UI", canvas.transform).AddComponent<CanvasGroup>();
        GameObject controllerObject = new GameObject("Login Loading Controller");
        controllerObject.SetActive(false);
        var loadingController = controllerObject.AddComponent<LoginSceneLoadingController>();
        Wire(loadingController, "mainUICanvasGroup", loginUI);
        controllerObject.SetActive(true);

        var sceneUIManager = new GameObject("Scene UI Manager").AddComponent<SceneUIManager>();
        Wire(sceneUIManager, "mainCanvas", canvas);
        Wire(sceneUIManager, "controllers", new List<FrontlineUIController> { loadingController });

        var activeWorkspace = SceneAsset<ScriptableVariable<Workspace>>("Active Workspace");
        var activeUser = SceneAsset<ScriptableVariable<AppUser>>("Active User Variable");
        var deepLinks = new GameObject("Deep Link Manager").AddComponent<DeepLinkManager>();
        Wire(deepLinks, "loadingDeepLinkProcedure", SceneAsset<ScriptableBoolVariable>("Loading Deep Link Procedure"));
        Wire(deepLinks, "isProcedureOpen", SceneAsset<ScriptableVariable<bool>>("Is Procedure Open Variable"));
        Wire(deepLinks, "isDigitalTwinOpen", SceneAsset<ScriptableBoolVariable>("Is Digital Twin Open"));
        Wire(deepLinks, "activeWorkspace", activeWorkspace);
        Wire(deepLinks, "activeUser", activeUser);
        Wire(deepLinks, "activeProcedure", SceneAsset<ScriptableVariable<Procedure>>("Active Procedure"));
        Wire(deepLinks, "popupsService", popupsService);

        var settings = SceneAsset<ApplicationSettingsData>("Application Settings Data");
        Wire(settings, "folderPath", "Settings");
        Wire(settings, "activeUser", activeUser);

        GameObject managerObject = new GameObject("Login Manager");
        var loginManager = managerObject.AddComponent<LoginManager>();
        managerObject.AddComponent<StartupEvents>();
        Wire(loginManager, "wasAutoLogin", SceneAsset<ScriptableBoolVariable>("Was Auto Login"));
        Wire(loginManager, "allUsers", SceneAsset<ScriptableAppUserListVariable>("All Users"));
        Wire(loginManager, "wasLoggedInAsGuest", SceneAsset<ScriptableVariable<bool>>("Was Logged In As Guest"));
        Wire(loginManager, "deviceGUID", SceneAsset<ScriptableVariable<string>>("Device GUID"));
        Wire(loginManager, "activeWorkspace", activeWorkspace);
        Wire(loginManager, "applicationServerEndpoint", SceneAsset<ScriptableStringVariable>("Application Server Endpoint"));
        Wire(loginManager, "guestWorkspace", SceneAsset<ScriptableWorkspaceDataVariable>("Guest Workspace"));
        Wire(loginManager, "isDeveloperMode", SceneAsset<ScriptableBoolVariable>("Is Developer Mode"));
        Wire(loginManager, "viewUnpublishedData", SceneAsset<ScriptableBoolVariable>("View Unpublished Data"));
        Wire(loginManager, "applicationSettingsData", settings);
        Wire(loginManager, "popupsService", popupsService);
        Wire(loginManager, "loginSceneLoadingController", loadingController);
        loginManager.SkipLogin = true;
        UnityEventTools.AddPersistentListener(loginManager.OnUserLogin, loginManager.ChangeScene);

        BuildLoginPages(loginUI.transform, loginManager, activeWorkspace);
        AddPart029ELLoginObjects(canvas);
        AddLoginDevices(loginUI.transform, loginManager);

        // The rest of each object's assets, as the other scenes' objects get theirs (the scene
        // connector's change-scene event, the deep links' variables, events and services); the UI
        // is built whole above and gets no blank elements.
        Complete(LoginSceneName, false);
    }

    /// <summary>
    /// The pages the login pages manager shows, one child of its screen view a page, in the order of
    /// LoginPagesManager.PAGE; each page's buttons call what the scene's buttons call.
    /// </summary>
    private static void BuildLoginPages(Transform parent, LoginManager loginManager, ScriptableVariable<Workspace> activeWorkspace)
    {
        GameObject pagesObject = Child("Login Pages", parent);
        pagesObject.AddComponent<ScreenView>();
        pagesObject.AddComponent<LoginPagesManager>();
        string[] names = Enum.GetNames(typeof(LoginPagesManager.PAGE));
        var pages = new Transform[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            pages[i] = Child(names[i] + " Page", pagesObject.transform, false).transform;
        }

        // E-mail and password, the server choice, the guest and register buttons.
        Transform login = pages[(int)LoginPagesManager.PAGE.LOGIN];
        GameObject inputs = Child("Inputs", login);
        var inputViewer = inputs.AddComponent<LoginInputViewer>();
        Wire(inputViewer, "title", NewText("Title", inputs.transform));
        Wire(inputViewer, "inputField", NewInput("Input Field", inputs.transform));
        Wire(inputViewer, "inputFieldIcon", Child("Icon", inputs.transform).AddComponent<FrontlineIcon>());
        Wire(inputViewer, "showPasswordToggle", NewButton("Show Password", inputs.transform, true));
        Wire(inputViewer, "forgotPasswordButton", NewButton("Forgot Password", inputs.transform));
        Wire(inputViewer, "returnToEmailButton", NewButton("Return To Email", inputs.transform));
        loginManager.LoginButton = NewButton("Login Button", login);
        loginManager.ContinueAsGuestButton = NewButton("Continue As Guest", login);
        UnityEventTools.AddPersistentListener(loginManager.ContinueAsGuestButton.onToggleOn, loginManager.LoginAsGuest);
        FrontlineButton createAccount = NewButton("Create Account", login);
        UnityEventTools.AddPersistentListener(createAccount.onToggleOn, loginManager.openRegisterWin);
        loginManager.RemamberMe = NewButton("Remember Me", login, true);
        UnityEventTools.AddVoidPersistentListener(((Toggle)loginManager.RemamberMe).onValueChanged, loginManager.SetRemamberMeToggle);
        loginManager.ErrorText = NewText("Error", login);
        loginManager.DomainField = NewInput("Custom Workspace", login);
        loginManager.DomainField.gameObject.SetActive(false);
        loginManager.InputsHolder = inputs;
        Wire(loginManager, "loginInputViewer", inputViewer);
        Wire(loginManager, "createAccountButtonGo", createAccount.gameObject);
        var sso = login.gameObject.AddComponent<SSOLoginViewer>();
        Wire(sso, "inputsPanel", inputs);
        Wire(sso, "createAccountText", createAccount.gameObject);
        Wire(sso, "loginButton", loginManager.LoginButton);
        Wire(loginManager, "ssoLoginViewer", sso);

        GameObject serverObject = Child("Server", login);
        var domainChooser = serverObject.AddComponent<DomainChooser>();
        domainChooser.LoginMan = loginManager;
        domainChooser.endpointsDropdown = Child("Servers", serverObject.transform).AddComponent<FrontlineDropdown>();
        domainChooser.customServerInput = NewInput("Custom Server", serverObject.transform);
        loginManager.domainChooser = domainChooser;

        // Register, then the e-mail's code.
        Transform register = pages[(int)LoginPagesManager.PAGE.REGISTER];
        var registerManager = register.gameObject.AddComponent<RegisteManager>();
        registerManager.RegisterName = NewInput("First Name", register);
        registerManager.RegisterLast = NewInput("Last Name", register);
        registerManager.RegisterEmail = NewInput("Email", register);
        registerManager.RegisterPassword = NewInput("Password", register);
        registerManager.RegisterRerypePassword = NewInput("Retype Password", register);
        registerManager.RegisterValidationTMP_InputFields = new List<TMP_InputField>
        {
            registerManager.RegisterName, registerManager.RegisterLast, registerManager.RegisterEmail, registerManager.RegisterPassword
        };
        registerManager.passwordErrMsg = NewText("Password Error", register);
        registerManager.retypePasswordErrMsg = NewText("Retype Password Error", register);
        registerManager.RegisterButton = NewButton("Register", register);
        UnityEventTools.AddPersistentListener(registerManager.RegisterButton.onToggleOn, registerManager.Register);
        UnityEventTools.AddPersistentListener(NewButton("Back To Login", register).onToggleOn, loginManager.openLoginWin);
        registerManager.loginManager = loginManager;
        loginManager.registerManager = registerManager;
        AddPasswordViewerAndContactPopup(register, registerManager);

        // Forgot password: the e-mail the reset goes to.
        Transform forgot = pages[(int)LoginPagesManager.PAGE.FORGOT];
        FrontlineInputField forgotEmail = NewInput("Email", forgot);
        FrontlineButton recover = NewButton("Recover Password", forgot);
        UnityEventTools.AddPersistentListener(recover.onToggleOn, loginManager.Forgot);
        loginManager.ForgotEmail = forgotEmail;
        loginManager.ForgotButton = recover;
        Wire(loginManager, "forgotPasswordEmailInput", forgotEmail);
        Wire(loginManager, "recoverPasswordButton", recover);

        // The workspaces to choose from, a line each, copied from the line below.
        Transform choose = pages[(int)LoginPagesManager.PAGE.DOMAIN_CHOOSE];
        var chooseScreen = choose.gameObject.AddComponent<DomainChooseScreen>();
        Wire(chooseScreen, "searchInputField", NewInput("Search", choose));
        chooseScreen.registeManager = registerManager;
        chooseScreen.createNewButton = Child("Create New Workspace", choose).AddComponent<Button>();
        UnityEventTools.AddPersistentListener(chooseScreen.createNewButton.onClick, chooseScreen.onDomainCreateClicked);
        chooseScreen.domainLinesContainer = Child("Workspaces", choose).transform;
        chooseScreen.noWorkspaceText = NewText("No Workspace", choose).gameObject;
        chooseScreen.domainLine = WorkspaceLine(choose);
        loginManager.domainChooseScreen = chooseScreen;

        var verifyMail = pages[(int)LoginPagesManager.PAGE.EMAIL_VERIFY].gameObject.AddComponent<VerifyMailScreen>();
        verifyMail.emailCodeInput = NewInput("Email", verifyMail.transform);
        verifyMail.verifyCodeInput = NewInput("Code", verifyMail.transform);
        verifyMail.verifyButton = NewButton("Verify", verifyMail.transform);
        UnityEventTools.AddPersistentListener(verifyMail.verifyButton.onToggleOn, verifyMail.onVerifyBtnClick);
        verifyMail.domainChooseScreen = chooseScreen;
        verifyMail.registerManager = registerManager;
        Wire(verifyMail, "activeWorkspace", activeWorkspace);
        registerManager.verifyMailScreen = verifyMail;

        // A new workspace: its name, then its creation once checked.
        var newDomain = pages[(int)LoginPagesManager.PAGE.CREATE_NEW_DOMAIN].gameObject.AddComponent<NewDomainScreen>();
        newDomain.domainNameInput = NewInput("Workspace Name", newDomain.transform);
        UnityEventTools.AddPersistentListener(newDomain.domainNameInput.onValueChanged, newDomain.onDomainTextChange);
        newDomain.errText = NewText("Error", newDomain.transform);
        newDomain.createDomainBtn = Child("Create", newDomain.transform).AddComponent<Button>();
        UnityEventTools.AddPersistentListener(newDomain.createDomainBtn.onClick, newDomain.onCreateBtnClick);
        newDomain.registeManager = registerManager;
        newDomain.domainChooseScreen = chooseScreen;
        Transform verifyDomain = pages[(int)LoginPagesManager.PAGE.CREATE_NEW_DOMAIN_VERIFICATION];
        newDomain.verificationText = NewText("Verification", verifyDomain);
        chooseScreen.newDomainScreen = newDomain;
        chooseScreen.verifyDomainButton = Child("Create Workspace", verifyDomain).AddComponent<Button>();
        UnityEventTools.AddPersistentListener(chooseScreen.verifyDomainButton.onClick, chooseScreen.onDomainCreateApproveClicked);

        var update = pages[(int)LoginPagesManager.PAGE.NEW_VERSION_UPDATE].gameObject.AddComponent<NewVersionUpdateScreen>();
        update.message = NewText("Message", update.transform);
        update.Slider = Child("Progress", update.transform).AddComponent<Slider>();
        update.UpdateButton = NewButton("Update", update.transform).gameObject;
        UnityEventTools.AddPersistentListener(update.UpdateButton.GetComponent<FrontlineButton>().onToggleOn, update.OnUpdateVersionClick);
        pagesObject.GetComponent<LoginPagesManager>().newVersionUpdateScreen = update;

        GameObject tooManyObject = Child("Too Many Users", parent, false);
        var tooMany = tooManyObject.AddComponent<TooManyUsersPanel>();
        tooMany.loginManager = loginManager;
        tooMany.backPanel = tooManyObject;
        tooMany.mainPanel = Child("Panel", tooManyObject.transform);
        tooMany.DescriptionText = NewText("Description", tooMany.mainPanel.transform);
        GameObject titlesObject = Child("Titles", Child("Devices", tooMany.mainPanel.transform).transform);
        tooMany.TitlesLine = titlesObject.AddComponent<TooManyUsersUserLine>();
        tooMany.TitlesLine.isTitle = true;
        tooMany.TitlesLine.tooManyUsersPanel = tooMany;
        tooMany.TitlesLine.DeviceTypeTxt = NewText("Device Type", titlesObject.transform);
        tooMany.TitlesLine.IPTxt = NewText("IP", titlesObject.transform);
        tooMany.TitlesLine.LoginDateText = NewText("Login Date", titlesObject.transform);
        tooMany.TitlesLine.DisconnectBtn = NewButton("Disconnect", titlesObject.transform);
        tooMany.TitlesLine.DisconnectBtn.gameObject.SetActive(false);
        UnityEventTools.AddPersistentListener(tooMany.TitlesLine.DisconnectBtn.onToggleOn, tooMany.TitlesLine.OnDisconnectUserClicked);
        loginManager.tooManyUsersPanel = tooMany;
    }

    /// <summary>
    /// The popup holder that outlives the scene, with the choice and input popup under it, and the
    /// service the scene's managers show popups through.
    /// </summary>
    private static PopupsService BuildPopups()
    {
        var showPopupEvent = SceneAsset<ScriptablePopupDataEvent>("Show Choice Message Popup Event");
        var showInputPopupEvent = SceneAsset<ScriptableInputPopupDataEvent>("Show Input Popup Event");
        var canClickOnBackground = SceneAsset<ScriptableBoolVariable>("Can Click On Popup Background");
        var isPopupOpen = SceneAsset<ScriptableBoolVariable>("Is Popup Open");
        var service = SceneAsset<PopupsService>("Popups Service");
        Wire(service, "showChoiceMessagePopupEvent", new ScriptableEventInvoker<PopupData>(showPopupEvent));
        Wire(service, "showInputPopupEvent", new ScriptableEventInvoker<InputPopupData>(showInputPopupEvent));
        Wire(service, "canClickOnPopupBackground", canClickOnBackground);

        GameObject holderObject = new GameObject("Popups Holder", typeof(RectTransform), typeof(Canvas));
        var holder = holderObject.AddComponent<PopupsHolder>();
        Wire(holder, "isPopupOpen", isPopupOpen);
        Wire(holder, "canClickOnPopupBackground", canClickOnBackground);
        Wire(holder, "popupBackground", NewButton("Background", holderObject.transform));

        GameObject buttonPrefab = Player.AsPrefab(NewButton("Option Button", null).gameObject);
        GameObject viewerObject = Child("Choice Message Popup", holderObject.transform);
        var viewer = viewerObject.AddComponent<ChoiceMessagePopupViewer>();
        Wire(viewer, "showChoiceMessagePopupEvent", new ScriptableEventListener<PopupData>(showPopupEvent));
        Wire(viewer, "showInputPopupEvent", new ScriptableEventListener<InputPopupData>(showInputPopupEvent));
        Wire(viewer, "isPopupOpen", isPopupOpen);
        Wire(viewer, "title", NewText("Title", viewerObject.transform));
        Wire(viewer, "description", NewText("Description", viewerObject.transform));
        Wire(viewer, "buttonPrefab", buttonPrefab.GetComponent<FrontlineButton>());
        Wire(viewer, "buttonsHolder", Child("Buttons", viewerObject.transform).transform);
        Wire(viewer, "inputField", NewInput("Input", viewerObject.transform));
        Wire(viewer, "invalidInputText", NewText("Invalid Input", viewerObject.transform));
        Wire(viewer, "closeButton", NewButton("Close", viewerObject.transform));
        return service;
    }

    /// <summary>
    /// Once a run, by the first scene built that shows them: the popup dialog's canvas, which the
    /// dialogs of every scene (the login's newer-installer one too) load by name when first shown.
    /// </summary>
    private static void PopupDialogCanvas()
    {
        if (popupDialogCanvas == null)
        {
            popupDialogCanvas = Prefab<PopupDialog>("Popup Dialog Canvas", dialog => dialog.gameObject.AddComponent<Canvas>()).gameObject;
            Player.AddResource("PopupDialogCanvas", popupDialogCanvas);
        }
    }

    /// <summary>
    /// Once a run: saves the server choice's Custom entry (the address the setting names, else the
    /// stand-in on this machine) and chooses it, as a user who typed it into the custom server field
    /// would; a later login scene keeps what the user chose since.
    /// </summary>
    private static void PresetCustomServer()
    {
        if (serverPreset)
        {
            return;
        }
        serverPreset = true;
        string backend = Environment.GetEnvironmentVariable(BackendUrlSetting);
        if (string.IsNullOrEmpty(backend))
        {
            backend = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_PORT") ?? "5200");
        }
        string socket = Environment.GetEnvironmentVariable(SocketUrlSetting);
        if (string.IsNullOrEmpty(socket))
        {
            socket = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("FRONTLINE_SOCKET_PORT") ?? "5100") + "/socket.io/";
        }
        ES3.Save("LastUsedCustomServer", backend);
        ES3.Save("LastUsedCustomSocketServer", socket);
        ES3.Save("LastEndPointKey", "Custom");
    }

    /// <summary>
    /// An asset the scenes refer to, one for the whole run: the one shipped under Resources'
    /// "Scriptable Data" when there is one, else the one the other scenes' fields of that name are
    /// given (<see cref="Asset{T}"/>), so that a variable set in the login scene (developer mode, the
    /// open procedure...) is the one the main menu reads and sets.
    /// </summary>
    private static T SceneAsset<T>(string name) where T : ScriptableObject
    {
        ScriptableObject asset;
        if (!sceneAssets.TryGetValue(name, out asset) || asset == null)
        {
            asset = Resources.Load<T>("Scriptable Data/" + name);
            if (asset == null)
            {
                asset = Asset<T>(name);
            }
            sceneAssets[name] = asset;
        }
        return (T)asset;
    }

    /// <summary>The assets, the preset and the popup dialog's canvas are the player's: a reset of the player forgets them.</summary>
    private static Dictionary<string, ScriptableObject> NewSceneAssets()
    {
        var assets = new Dictionary<string, ScriptableObject>();
        Player.Resetting += () =>
        {
            assets.Clear();
            serverPreset = false;
            popupDialogCanvas = null;
        };
        return assets;
    }

    private static FrontlineText NewText(string name, Transform parent)
    {
        return Child(name, parent).AddComponent<FrontlineText>();
    }

    private static FrontlineButton NewButton(string name, Transform parent, bool isToggle = false)
    {
        var button = Child(name, parent).AddComponent<FrontlineButton>();
        button.isToggle = isToggle;
        button.textRef = NewText("Label", button.transform);
        return button;
    }

    private static FrontlineInputField NewInput(string name, Transform parent)
    {
        var field = Child(name, parent).AddComponent<FrontlineInputField>();
        field.textComponent = NewText("Text", field.transform);
        field.placeholder = NewText("Placeholder", field.transform);
        return field;
    }

    /// <summary>
    /// Part 029 M-Q: the register page's password shown or hidden by its toggle, and the contact
    /// popup with its mail link.
    /// </summary>
    private static void AddPasswordViewerAndContactPopup(Transform register, RegisteManager registerManager)
    {
        registerManager.RegisterPassword.contentType = TMP_InputField.ContentType.Password;
        var password = registerManager.RegisterPassword.gameObject.AddComponent<PasswordFieldViewer>();
        var showPassword = Child("Show Password", registerManager.RegisterPassword.transform).AddComponent<TeldazoButton>();
        showPassword.isToggle = true;
        Wire(password, "ShowPasswordToggle", showPassword);
        register.gameObject.AddComponent<PopupController>().popupPanal = Child("Contact Popup", register, false);
    }

    /// <summary>
    /// The theme's icons are art the program does not hold: each slot without an image gets a blank
    /// placeholder (the hand and text cursors are set from them on hover).
    /// </summary>
    private static void BlankIcons(Theme theme)
    {
        theme.AppIcons ??= new AppIcons();
        foreach (FieldInfo field in typeof(AppIcons).GetFields().Where(field => field.FieldType == typeof(IconPrefab) && (field.GetValue(theme.AppIcons) as IconPrefab)?.Image == null))
        {
            field.SetValue(theme.AppIcons, new IconPrefab { Name = field.Name, Image = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) });
        }
    }

    /// <summary>The workspace line a workspace list copies per workspace: its name, background and
    /// launch button.</summary>
    private static DomainLine WorkspaceLine(Transform parent)
    {
        GameObject lineObject = Child("Workspace Line", parent, false);
        var line = lineObject.AddComponent<DomainLine>();
        line.domainText = NewText("Name", lineObject.transform);
        line.bg = Child("Background", lineObject.transform).AddComponent<Image>();
        line.button = NewButton("Launch", lineObject.transform);
        line.btnText = line.button.textRef;
        UnityEventTools.AddPersistentListener(line.button.onToggleOn, line.onBtnClicked);
        return line;
    }
}
