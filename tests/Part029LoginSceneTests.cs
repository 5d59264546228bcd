using System.Collections.Generic;
using System.Reflection;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029: the login scene's loading steps shown in the loading toast, and the login input taking
/// the email and then the password, run through the project's own classes on the engine stand-in,
/// the test building the scene as the login scene holds it.
/// </summary>
public class Part029LoginSceneTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    /// <summary>
    /// The login scene as the program's start builds it, against the backend's stand-in, once its
    /// start-up (the update check) is over: its loading controller, the shared loading toast and its
    /// text, and the login UI's canvas group.
    /// </summary>
    private (LoginSceneLoadingController controller, LoadingToastPopupViewer toast, FrontlineText toastText, CanvasGroup loginUI) NewLoginScene(System.Action beforeLoad = null)
    {
        Player.Reset();
        beforeLoad?.Invoke();
        FreshDataFolder();
        backend = StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Player.RegisterScene(Program.LoginSceneName, Program.BuildLoginScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.LoginSceneName);
        Player.Step();
        bool started = false;
        LoginManager.Instance.RunIfFinishedCheckForUpdates(() => started = true);
        Assert.True(Player.RunUntil(() => started && SELVEVIK.Static.ApplicationConfig.ServerEndPoint == backend.Address, 3000));
        var toast = UnityEngine.Object.FindObjectOfType<LoadingToastPopupViewer>(true);
        var loginUI = GameObject.Find("Login UI").GetComponent<CanvasGroup>();
        // The start-up's last steps answer over the network: wait until the scene waits for the user.
        Assert.True(Player.RunUntil(() => !toast.gameObject.activeSelf && loginUI.interactable, 3000));
        Player.RunFrames(60);
        return (UnityEngine.Object.FindObjectOfType<LoginSceneLoadingController>(), toast,
            toast.transform.Find("Message").GetComponent<FrontlineText>(), loginUI);
    }

    [Fact]
    public void LoginSceneShowsEachLoadingStepInTheToastAndFreesTheLoginUIOnlyWhenWaitingForTheUser()
    {
        var (controller, toast, toastText, loginUI) = NewLoginScene();
        List<string> errors = CollectErrors();

        controller.ShowCheckingForUpdatesIndicator();
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("Checking for Updates", toastText.text);
        Assert.False(loginUI.interactable);
        Assert.False(loginUI.blocksRaycasts);

        controller.HideLoginIndicator();
        Assert.False(toast.gameObject.activeSelf);
        Assert.Equal("", toastText.text);
        Assert.True(loginUI.interactable);
        Assert.True(loginUI.blocksRaycasts);

        controller.ShowLoginIndicator();
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("Signing in, please wait", toastText.text);
        Assert.False(loginUI.interactable);
        // The toast's widgets take their style from the scene's theme.
        Player.Step();
        Assert.Empty(errors);
    }

    [Fact]
    public void LoginSceneStepWaitsForAToastOnScreenAndThenDrawsOnlyTheNewestStep()
    {
        var (controller, toast, toastText, loginUI) = NewLoginScene();
        ToastManager.Show("Wrong password", 1f);
        Assert.True(ToastManager.Instance.m_IsActive);

        controller.ShowCheckingForUpdatesIndicator();
        controller.ShowGetDomainsIndicator();
        Assert.False(toast.gameObject.activeSelf);
        Assert.True(loginUI.interactable);

        Assert.True(Player.RunUntil(() => toast.gameObject.activeSelf, 3000));
        Assert.False(ToastManager.Instance.m_IsActive);
        Assert.Equal("Loading Available Workspaces", toastText.text);
        Assert.False(loginUI.interactable);

        // Hiding while a draw waits cancels it: the waiting state stays.
        ToastManager.Show("Network is back", 1f);
        controller.ShowCheckingForUpdatesIndicator();
        controller.HideLoginIndicator();
        Player.RunFrames(120);
        Assert.False(toast.gameObject.activeSelf);
        Assert.True(loginUI.interactable);
    }

    #region The login input

    private static ItemColor State(Color color, ContentColor content) =>
        new ItemColor { Color = color, contentColor = content, EnableBorder = true, BorderColor = color * 0.5f };

    private static ColorPaletteItem PaletteItem(Color color, ContentColor content) => new ColorPaletteItem
    {
        Normal = State(color, content),
        Hovered = State(color, content),
        Pressed = State(color, content),
        Selected = State(color, content),
        Disabled = State(Color.gray, ContentColor.Disabled)
    };

    private static IconPrefab Icon(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        sprite.name = name;
        return new IconPrefab { Name = name, Image = sprite };
    }

    /// <summary>The theme manager with one theme, every palette role and text style filled.</summary>
    private static void NewThemedScene()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));
        var theme = ScriptableObject.CreateInstance<Theme>();
        theme.name = "Light";
        theme.ApplicationName = "Frontline";
        theme.AppFont = new AppFont { Regular = ScriptableObject.CreateInstance<TMP_FontAsset>(), Bold = ScriptableObject.CreateInstance<TMP_FontAsset>() };
        theme.ContentColors = new ContentColorsSettings { BrightColor = Color.white, DarkColor = Color.black, LinkColor = Color.blue };
        theme.ColorPalette = new ColorPalette();
        foreach (FieldInfo field in typeof(ColorPalette).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.ColorPalette, PaletteItem(Color.white, ContentColor.Dark));
        }
        theme.TextStyles = new TextStyles();
        foreach (FieldInfo field in typeof(TextStyles).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.TextStyles, new TextStyle { FontSize = 14 });
        }
        theme.Radiuses = new UIRadiuses { Buttons = 8, InputFields = 4, Width = 2 };
        theme.AppIcons = new AppIcons { user = Icon("user"), lockClosed = Icon("lock"), InputFieldCursor = Icon("beam"), HandCursor = Icon("hand") };

        var managerObject = new GameObject("UI Theme Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<UIThemeManager>();
        SetField(manager, "themes", new List<Theme> { theme });
        managerObject.SetActive(true);
        UIThemeManager.SetTheme(UIThemeManager.LightThemeName);
    }

    [Fact]
    public void LoginInputTakesTheEmailThenThePasswordAndKeepsReportingAPasswordItShows()
    {
        NewThemedScene();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject viewerObject = Child("Login Input", canvas.transform, false);
        var viewer = viewerObject.AddComponent<LoginInputViewer>();

        GameObject fieldObject = Child("Input Field", viewerObject.transform, false);
        fieldObject.AddComponent<FrontlineImage>();
        var field = fieldObject.AddComponent<FrontlineInputField>();
        field.textComponent = Child("Text", fieldObject.transform).AddComponent<FrontlineText>();
        field.placeholder = Child("Placeholder", fieldObject.transform).AddComponent<FrontlineText>();
        fieldObject.SetActive(true);
        var icon = Child("Icon", viewerObject.transform).AddComponent<FrontlineIcon>();
        var title = Child("Title", viewerObject.transform).AddComponent<FrontlineText>();
        FrontlineButton Button(string name, bool isToggle)
        {
            GameObject buttonObject = Child(name, viewerObject.transform, false);
            var button = buttonObject.AddComponent<FrontlineButton>();
            button.isToggle = isToggle;
            buttonObject.SetActive(true);
            return button;
        }
        FrontlineButton showPassword = Button("Show Password", true);
        FrontlineButton forgotPassword = Button("Forgot Password", false);
        FrontlineButton returnToEmail = Button("Return To Email", false);
        SetField(viewer, "title", title);
        SetField(viewer, "inputField", field);
        SetField(viewer, "inputFieldIcon", icon);
        SetField(viewer, "showPasswordToggle", showPassword);
        SetField(viewer, "forgotPasswordButton", forgotPassword);
        SetField(viewer, "returnToEmailButton", returnToEmail);
        viewerObject.SetActive(true);
        Player.Step();

        var emails = new List<string>();
        var passwords = new List<string>();
        var submittedPasswords = new List<string>();
        LoginInputEvents events = viewer.GetEvents();
        events.OnEmailChanged += emails.Add;
        events.OnPasswordChanged += passwords.Add;
        events.OnPasswordSubmitted += submittedPasswords.Add;

        viewer.Draw(new LoginInputData { InputFieldTitle = "Email", InputFieldPlaceholder = "name@company", ContentType = TMP_InputField.ContentType.EmailAddress });
        Assert.Equal("Email", title.text);
        Assert.Equal(AppIcons.Type.User, icon.Icon);
        Assert.False(showPassword.gameObject.activeSelf);
        EventSystem.current.SetSelectedGameObject(field.gameObject);
        field.TypeKeys("ann@example.com");
        Player.Step();
        Assert.Equal(new[] { "ann@example.com" }, emails);

        viewer.Draw(new LoginInputData { InputFieldTitle = "Password", ContentType = TMP_InputField.ContentType.Password });
        Assert.Equal(AppIcons.Type.LockClosed, icon.Icon);
        Assert.True(showPassword.gameObject.activeSelf);
        Assert.True(forgotPassword.gameObject.activeSelf);
        Assert.Equal("", field.text);

        showPassword.isOn = true;
        Assert.Equal(TMP_InputField.ContentType.Standard, field.contentType);
        EventSystem.current.SetSelectedGameObject(field.gameObject);
        field.TypeKeys("s3cret");
        Player.Step();
        field.TypeKeys("\n");
        Assert.Equal(new[] { "s3cret" }, passwords);
        Assert.Equal(new[] { "s3cret" }, submittedPasswords);
        Assert.Single(emails);
    }

    #endregion

    [Fact]
    public void TheLogoShowsTheLogoIconAndTheThemesApplicationName()
    {
        NewLoginScene(() => Resources.Load<Theme>("Themes/" + UIThemeManager.LightThemeName).ApplicationName = "Field Service");
        var logo = UnityEngine.Object.FindObjectOfType<LogoViewer>();

        Assert.Equal("Field Service", Get<TeldazoText>(logo, "applicationName").text);
        Assert.Equal(AppIcons.Type.Logo, Get<TeldazoIcon>(logo, "icon").Icon);
    }
}
