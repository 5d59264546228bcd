using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's app shell after login: the top bar (workspace title, its options menu with the
/// recorder and app settings, the account-settings and notifications controls), the user icon's dropdown, the version overlay and the small widgets the screens
/// share, as the signed-in scene holds them.
/// </summary>
public class Part029AppShellTests
{
    private static FrontlineButton Button(string name, Transform parent, bool isToggle = false)
    {
        GameObject buttonObject = Child(name, parent, false);
        var button = buttonObject.AddComponent<FrontlineButton>();
        button.textRef = Child<FrontlineText>("Label", button.transform);
        button.isToggle = isToggle;
        buttonObject.SetActive(true);
        return button;
    }

    /// <summary>The context menu manager as its scene holds it: a canvas with a content child, a raycast blocker and the menu prefab.</summary>
    private static Transform ContextMenu()
    {
        GameObject itemRoot = Child("Context Menu Item", null, false);
        var item = itemRoot.AddComponent<ContextMenuItemViewer>();
        SetField(item, "backgroundButton", Button("Button", itemRoot.transform));
        SetField(item, "icon", Child<FrontlineIcon>("Icon", itemRoot.transform));
        SetField(item, "textRef", Child<FrontlineText>("Text", itemRoot.transform));
        Player.AsPrefab(itemRoot).SetActive(true);

        GameObject menuRoot = Child("Context Menu", null, false);
        var menu = menuRoot.AddComponent<ContextMenuViewer>();
        SetField(menu, "contextMenuItemPrefab", item);
        SetField(menu, "dividerPrefab", Player.AsPrefab(Child("Divider", null)));
        SetField(menu, "content", Child("Content", menuRoot.transform).transform);
        Player.AsPrefab(menuRoot).SetActive(true);

        var menuCanvas = new GameObject("Context Menu Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        Transform content = Child("Content", menuCanvas.transform).transform;
        GameObject managerObject = new GameObject("Context Menu Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<FrontlineContextMenuManager>();
        SetField(manager, "contextMenuCanvas", menuCanvas);
        SetField(manager, "raycastBlocker", Button("Raycast Blocker", menuCanvas.transform));
        SetField(manager, "contextMenuItemPrefab", menu);
        FrontlineContextMenuManager.IsSmallMobile = () => false;
        managerObject.SetActive(true);
        return content;
    }

    private static List<string> MenuItems(Transform menuContent) =>
        menuContent.GetComponentsInChildren<ContextMenuItemViewer>().Select(item => item.name).ToList();

    private static void ClickMenuItem(Transform menuContent, string text) =>
        menuContent.GetComponentsInChildren<ContextMenuItemViewer>().Single(item => item.name == text + " Option")
            .GetComponentInChildren<FrontlineButton>().Click();

    /// <summary>The signed-in scene's session manager (its data poll off), whose logout the menus call.</summary>
    private static PostLoginManager PostLogin()
    {
        var postLogin = new GameObject("Post Login Manager");
        postLogin.SetActive(false);
        var manager = postLogin.AddComponent<PostLoginManager>();
        WireEvents(manager);
        DbgSettings.disableDataPoll = true;
        postLogin.SetActive(true);
        return manager;
    }

    private sealed class TopBarScene
    {
        public TopBarController Controller;
        public TopBarViewer Viewer;
        public FrontlineButton Options;
        public FrontlineButton AccountSettings;
        public ScriptableBoolVariable IsRecordingPanelOpen;
        public ScriptableBoolVariable IsSettingsPanelOpen;
        public ScriptableEvent ClearCache;
        public ScriptableEvent AccountSettingsClicked;
        public Transform Menu;
    }

    /// <summary>
    /// The signed-in scene's top bar: its viewer among the scene's viewers, its controller among the
    /// scene's UI controllers (the notifications panel's beside it), the context menu, and the
    /// assets they share.
    /// </summary>
    private static TopBarScene BuildTopBar(Part029TzSession session)
    {
        var scene = new TopBarScene();
        Canvas canvas = NewCanvas();
        PostLogin();
        scene.Menu = ContextMenu();
        GameObject recorder = new GameObject("Recording Manager");
        recorder.SetActive(false);
        scene.IsRecordingPanelOpen = Asset<ScriptableBoolVariable>("Is Recording Panel Open");
        SetField(recorder.AddComponent<RecordingManager>(), "isRecordingPanelOpen", scene.IsRecordingPanelOpen);
        recorder.SetActive(true);

        GameObject bar = Child("Top Bar", canvas.transform, false);
        var viewer = scene.Viewer = bar.AddComponent<TopBarViewer>();
        SetField(viewer, "AccountSettingsToggle", scene.AccountSettings = Button("Account Settings", bar.transform));
        SetField(viewer, "NotificationsToggle", Button("Notifications", bar.transform));
        SetField(viewer, "OptionsToggle", scene.Options = Button("Options", bar.transform, true));
        SetField(viewer, "Title", Child<FrontlineText>("Title", bar.transform));
        GameObject badge = Child("Badge", bar.transform);
        SetField(viewer, "NotificationsIndicationHolder", badge);
        SetField(viewer, "NotificationsIndication", Child<FrontlineText>("Count", badge.transform));
        SetField(viewer, "contactUsButton", Button("Contact Us", bar.transform));
        var externalLinks = Asset<ScriptableBoolVariable>("Support External Links");
        externalLinks.Value = true;
        SetField(viewer, "supportExternalLinks", externalLinks);
        scene.AccountSettingsClicked = Asset<ScriptableEvent>("Account Settings Clicked");
        SetField(viewer, "onAccountSettingsClicked", new ScriptableEventInvoker(scene.AccountSettingsClicked));
        GameObject icon = Child("User Icon", bar.transform);
        var iconViewer = icon.AddComponent<UserIconViewer>();
        SetField(iconViewer, "background", Child<FrontlineCustomImage>("Background", icon.transform));
        SetField(iconViewer, "guestIcon", Child<FrontlineImage>("Guest", icon.transform));
        SetField(iconViewer, "initials", Child<FrontlineText>("Initials", icon.transform));
        SetField(iconViewer, "onlineStatusIndication", Child<FrontlineCustomImage>("Online", icon.transform));
        SetField(viewer, "UserIcon", iconViewer);

        var controller = scene.Controller = bar.AddComponent<TopBarController>();
        SetField(controller, "isRecordingPanelOpen", scene.IsRecordingPanelOpen);
        SetField(controller, "isSettingsPanelOpen", scene.IsSettingsPanelOpen = Asset<ScriptableBoolVariable>("Is Settings Panel Open"));
        SetField(controller, "isReportAnIssuePanelOpen", Asset<ScriptableBoolVariable>("Is Report An Issue Panel Open"));
        SetField(controller, "supportExternalLinks", externalLinks);
        var activeUser = Asset<UserVariable>("Active User");
        activeUser.Value = session.User;
        SetField(controller, "activeUserVariable", activeUser);
        var workspace = Asset<ScriptableWorkspaceDataVariable>("Active Workspace");
        workspace.Value = new Workspace("acme", "Acme Field Service");
        SetField(controller, "activeWorkspace", workspace);
        scene.ClearCache = Asset<ScriptableEvent>("Clear Cache Event");
        SetField(controller, "onClearCacheEvent", new ScriptableEventListener(scene.ClearCache));

        // The notifications panel's controller stands beside it, its panel closed.
        GameObject notifications = Child("Notifications Panel", canvas.transform, false);
        var notificationsController = notifications.AddComponent<NotificationsPanelController>();

        GameObject managers = new GameObject("UI Managers");
        managers.SetActive(false);
        SetField(managers.AddComponent<ViewersManager>(), "sceneViewers", new List<Viewer> { viewer });
        var ui = managers.AddComponent<SceneUIManager>();
        SetField(ui, "mainCanvas", canvas);
        SetField(ui, "controllers", new List<FrontlineUIController> { controller, notificationsController });
        WireEvents(ui);
        managers.SetActive(true);
        bar.SetActive(true);
        Player.Step();
        return scene;
    }

    #region Jobs

    [Fact]
    public void TopBar_ShowsTheWorkspace_AndItsOptionsMenuOpensTheRecorderAndTheAppSettings()
    {
        // The main menu the start builds, for a user of a workspace whose role sees the recorder.
        using var session = new StartSession();
        lock (session.Backend.Store)
        {
            ((Newtonsoft.Json.Linq.JArray)session.Backend.Store.Workspace("acme")["Permissions"]).Add(PermissionsManager.VIEW_RECORDER);
        }
        session.SignIn();
        var viewer = Object.FindObjectOfType<TopBarViewer>();
        var controller = Object.FindObjectOfType<TopBarController>();
        var options = Get<FrontlineButton>(viewer, "OptionsToggle");
        Assert.Equal("Acme Field Service", Get<FrontlineText>(viewer, "Title").text);
        // The menus open on their own canvas, at the root, which outlives the scene.
        Canvas menuCanvas = Get<Canvas>(FrontlineContextMenuManager.Instance, "contextMenuCanvas");
        Assert.Null(menuCanvas.transform.parent);
        Assert.Equal("DontDestroyOnLoad", menuCanvas.gameObject.scene.name);
        Transform menu = menuCanvas.transform.GetChild(0);

        StartSession.Click(options);
        Player.RunFrames(2);
        Assert.Equal(new[] { "Send Feedback Option", "Open Recorder Option", "App Settings Option", "Exit Option" }, MenuItems(menu));
        ClickMenuItem(menu, "Open Recorder");
        Player.Step();
        Assert.True(Get<ScriptableVariable<bool>>(controller, "isRecordingPanelOpen").Value);
        Assert.Empty(MenuItems(menu));
        Assert.False(options.isOn);

        StartSession.Click(options);
        Player.RunFrames(2);
        Assert.Contains("Close Recorder Option", MenuItems(menu));
        ClickMenuItem(menu, "App Settings");
        Player.Step();
        Assert.True(Get<ScriptableVariable<bool>>(controller, "isSettingsPanelOpen").Value);
    }

    [Fact]
    public void TopBar_AccountButtonAsksForTheAccountSettings_AndTheBadgeShowsTheUnreadNotifications()
    {
        using var session = new Part029TzSession();
        TopBarScene scene = BuildTopBar(session);
        int asked = 0;
        scene.AccountSettingsClicked.Event += () => asked++;

        scene.AccountSettings.Click();
        Assert.Equal(1, asked);

        scene.Controller.UpdateUnreadNotificationsNumber(4);
        Assert.True(Get<GameObject>(scene.Viewer, "NotificationsIndicationHolder").activeSelf);
        Assert.Equal("4", Get<FrontlineText>(scene.Viewer, "NotificationsIndication").text);
        scene.Controller.UpdateUnreadNotificationsNumber(0);
        Assert.False(Get<GameObject>(scene.Viewer, "NotificationsIndicationHolder").activeSelf);
    }

    [Fact]
    public void UserIcon_ShowsTheUser_AndItsDropdownOpensSettingsHelpAndLogsOut()
    {
        using var session = new Part029TzSession();
        Canvas canvas = NewCanvas();
        int loginScenes = 0;
        Player.RegisterScene("Login", () => loginScenes++);
        new GameObject("Scene Connector").AddComponent<SceneConnector>();
        PostLoginManager manager = PostLogin();
        int loggedOut = 0;
        manager.OnLogout.AddListener(() => loggedOut++);

        GameObject root = Child("User Icon", canvas.transform, false);
        var icon = root.AddComponent<UserIconUi>();
        SetField(icon, "userInitials", Child<FrontlineText>("Initials", root.transform));
        SetField(icon, "userImage", Child<FrontlineCustomImage>("Image", root.transform));
        SetField(icon, "guestIcon", Child("Guest", root.transform));
        SetField(icon, "UserName", Child<FrontlineText>("Name", root.transform));
        GameObject dropdown = Child("Dropdown", root.transform);
        SetField(icon, "dropdownHolder", dropdown);
        FrontlineButton user = Button("User", root.transform);
        FrontlineButton settings = Button("Settings", dropdown.transform);
        FrontlineButton help = Button("Help", dropdown.transform);
        FrontlineButton logOut = Button("Log Out", dropdown.transform);
        SetField(icon, "userButton", user);
        SetField(icon, "settingsButton", settings);
        SetField(icon, "helpButton", help);
        SetField(icon, "logOutButton", logOut);
        var activeUser = Asset<UserVariable>("Active User");
        activeUser.Value = session.User;
        SetField(icon, "activeUser", activeUser);
        var settingsOpen = Asset<ScriptableBoolVariable>("Is Settings Panel Open");
        SetField(icon, "isSettingsPanelOpen", settingsOpen);
        SetField(icon, "isVoiceCommandsPanelOpen", Asset<ScriptableBoolVariable>("Is Voice Commands Panel Open"));
        root.SetActive(true);
        Player.Step();
        Assert.Equal("Ana Lopez", Get<FrontlineText>(icon, "UserName").text);
        Assert.Equal("AL", Get<FrontlineText>(icon, "userInitials").text);
        Assert.False(dropdown.activeSelf);

        user.Click();
        Assert.True(dropdown.activeSelf);
        settings.Click();
        Assert.True(settingsOpen.Value);
        Assert.False(dropdown.activeSelf);

        help.Click();
        Assert.Equal("https://helpdesk.example", Player.OpenedURLs.Last());

        user.Click();
        logOut.Click();
        Assert.Equal(1, loggedOut);
        Assert.True(Player.RunUntil(() => loginScenes == 1, 3000));
    }

    [Fact]
    public void VersionOverlay_ShowsTheVersionFromTheStreamingAssetsFiles()
    {
        using var session = new Part029TzSession();
        string dataPath = Player.DataPath;
        Player.DataPath = Path.Combine(session.DataFolder, "App");
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "ver"), "1.4.2");
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "autover"), "build 77");
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "ApplicationBrandType"), "Field");
        var parameters = Asset<BuildParameters>("Build Parameters");
        parameters.MajorVersion = "3";
        Player.AddResource("Build Parameters", parameters);
        try
        {
            Canvas canvas = NewCanvas();
            GameObject overlay = Child("Version", canvas.transform, false);
            var version = overlay.AddComponent<VersoinUi>();
            version.newSystem = true;
            version.AllVerHolders = new[] { Child<TextMeshProUGUI>("Version Text", overlay.transform) };
            overlay.SetActive(true);
            Player.Step();

            Assert.Equal("v1.4.2", version.AllVerHolders[0].text);
            version.ShowVer();
            Assert.Equal("Version: 3 (build 77, 1.4.2)", ToastManager.LastToast.content);
            Assert.Equal("Field", VersoinUi.GetApplicationBrandType());
        }
        finally
        {
            Player.DataPath = dataPath;
        }
    }

    [Fact]
    public void TooManyDevices_TheLoginListsTheAccountsDevices_AndOneDisconnectedLetsTheUserIn()
    {
        FreshDataFolder();
        using Backend.BackendHost backend = StartBackend();
        lock (backend.Store)
        {
            Newtonsoft.Json.Linq.JObject ana = backend.Store.UserByEmail("ana@acme.test");
            ana["DeviceLimit"] = 1;
            backend.Store.Session(backend.Store.NewSession(ana, "acme"))["DeviceType"] = "HoloLens";
        }
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        try
        {
            Player.Reset();
            Player.RegisterScene(Program.LoginSceneName, Program.BuildLoginScene);
            Player.RegisterScene(ApplicationConfig.MainMenuSceneName, () => new GameObject("Main Menu"));
            SceneManager.LoadScene(Program.LoginSceneName);
            Player.Step();
            LoginManager login = LoginManager.Instance;
            bool started = false;
            login.RunIfFinishedCheckForUpdates(() => started = true);
            Assert.True(Player.RunUntil(() => started && ApplicationConfig.ServerEndPoint == backend.Address, 3000));
            Assert.True(Player.RunUntil(() => GameObject.Find("Login UI").GetComponent<CanvasGroup>().interactable, 3000));
            void TypeAndGoOn(string text)
            {
                var field = Get<FrontlineInputField>(Object.FindObjectOfType<LoginInputViewer>(), "inputField");
                ExecuteEvents.Execute(field.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                field.TypeKeys(text);
                Player.RunFrames(2);
                login.LoginButton.Click();
            }
            void ChooseAcme()
            {
                var choose = Object.FindObjectOfType<DomainChooseScreen>(true);
                Assert.True(Player.RunUntil(() => choose.gameObject.activeInHierarchy, 3000));
                choose.domainLinesContainer.GetComponentsInChildren<DomainLine>().Single(line => line.domain.Name == "acme").button.Click();
            }
            TypeAndGoOn("ana@acme.test");
            Assert.True(Player.RunUntil(() => login.LoginButton.textRef.text == "Log In", 3000));
            TypeAndGoOn("ana-pass-1");
            ChooseAcme();

            TooManyUsersPanel panel = login.tooManyUsersPanel;
            Assert.True(Player.RunUntil(() => panel.backPanel.activeSelf, 3000));
            TooManyUsersUserLine device = panel.TitlesLine.transform.parent.GetComponentsInChildren<TooManyUsersUserLine>().Single(line => !line.isTitle);
            Assert.Equal("HoloLens", device.DeviceTypeTxt.text);
            Assert.Equal("127.0.0.1", device.IPTxt.text);
            Assert.Contains("already has <b>1</b> active connections", panel.DescriptionText.text);

            device.DisconnectBtn.Click();
            Assert.True(Player.RunUntil(() => backend.Store.All("sessions").Count() == 0, 3000));
            ChooseAcme();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == ApplicationConfig.MainMenuSceneName, 3000));
            Assert.Equal("u-ana", ApplicationConfig.ActiveUser.id);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
            Player.Reset();
        }
    }

    #endregion

    #region Widgets

    [Fact]
    public void Widgets_BlockerFollowsTheBlockEvent_TooltipFollowsThePointer_AndZeroStateRestoresTheObject()
    {
        Player.Reset();
        Canvas canvas = NewCanvas();
        var block = Asset<ScriptableEvent<bool>>("Block UI Event");
        GameObject blocker = Child("UI Blocker", canvas.transform, false);
        SetField(blocker.AddComponent<UIBlockerPanel>(), "blockUIEvent", new ScriptableEventListener<bool>(block));
        blocker.SetActive(true);

        GameObject buttonObject = Child("Pin Button", canvas.transform, false);
        var button = buttonObject.AddComponent<SELVEVIK.UI.UIButton>();
        GameObject tipObject = Child("Tooltip", buttonObject.transform);
        var tip = tipObject.AddComponent<XRToolTip>();
        tip.Text = "Pin the menu";
        tip.CanvasGroupRef = tipObject.AddComponent<CanvasGroup>();
        tip.TextRef = Child<TextMeshProUGUI>("Text", tipObject.transform);
        buttonObject.SetActive(true);

        GameObject part = new GameObject("Pump Cover");
        var zero = part.AddComponent<ZeroStateHolder>();
        part.transform.localPosition = new Vector3(1, 2, 3);
        zero.RefreshData();
        Player.Step();

        Assert.False(blocker.activeSelf);
        Raise(block, true);
        Assert.True(blocker.activeSelf);
        Raise(block, false);
        Assert.False(blocker.activeSelf);

        Assert.Equal("Pin the menu", tip.TextRef.text);
        Assert.Equal(0f, tip.CanvasGroupRef.alpha);
        button.OnPointerEnter.Invoke();
        Assert.Equal(1f, tip.CanvasGroupRef.alpha);
        button.OnPointerExit.Invoke();
        Assert.Equal(0f, tip.CanvasGroupRef.alpha);

        part.transform.localPosition = Vector3.zero;
        part.transform.localScale = Vector3.one * 2;
        part.SetActive(false);
        zero.ResetState();
        Assert.Equal(new Vector3(1, 2, 3), part.transform.localPosition);
        Assert.Equal(Vector3.one, part.transform.localScale);
        Assert.True(part.activeSelf);
    }

    #endregion
}
