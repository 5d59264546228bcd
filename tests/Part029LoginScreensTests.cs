using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029Ui;
using static TestHost;

/// <summary>
/// Part 029, the screens around the login: a new workspace's name checked on the backend
/// (NewDomainScreen), the latest installer downloaded (NewVersionUpdateScreen, up to where the
/// Windows or macOS updater would take it), the signed-in session kept online and ended by a
/// remote disconnect (PostLoginManager), the password shown (PasswordFieldViewer) and the contact
/// popup (PopupController).
/// </summary>
public class Part029LoginScreensTests
{
    /// <summary>The login canvas's page switcher, its screens in PAGE order.</summary>
    private static MaterialUI.ScreenView NewLoginPages(Transform canvas)
    {
        canvas.gameObject.AddComponent<CanvasScaler>();
        GameObject pages = Widget<RectTransform>("Login Pages", canvas).gameObject;
        pages.SetActive(false);
        var screens = pages.AddComponent<MaterialUI.ScreenView>();
        LoginPagesManager.instance = null;
        pages.AddComponent<LoginPagesManager>();
        pages.SetActive(true);
        return screens;
    }

    [Fact]
    public void NewDomainScreen_ChecksTheNameAndShowsTheNewWorkspaceForVerification()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ApplicationToken = "";
        Transform canvas = NewCanvas();
        MaterialUI.ScreenView pages = NewLoginPages(canvas);
        var screen = Widget<NewDomainScreen>("New Domain Screen", canvas);
        screen.domainNameInput = Widget<TMP_InputField>("Domain Name", screen.transform);
        screen.errText = Widget<TextMeshProUGUI>("Error", screen.transform);
        screen.verificationText = Widget<TextMeshProUGUI>("Verification", screen.transform);
        screen.createDomainBtn = Widget<Button>("Create", screen.transform);
        screen.domainChooseScreen = Widget<DomainChooseScreen>("Domain Choose Screen", canvas);
        screen.domainChooseScreen.domainUser = "ana@acme.test";
        screen.domainNameInput.onValueChanged.AddListener(screen.onDomainTextChange);
        Player.Step();

        screen.domainNameInput.text = "9plant";
        Assert.False(screen.createDomainBtn.interactable);
        Assert.True(screen.errText.gameObject.activeSelf);

        screen.domainNameInput.text = "acme";
        screen.onCreateBtnClick();
        Assert.True(Player.RunUntil(() => screen.createDomainBtn.interactable, 3000));
        Assert.NotEqual((int)LoginPagesManager.PAGE.CREATE_NEW_DOMAIN_VERIFICATION, pages.currentScreen);

        screen.domainNameInput.text = "plant2";
        screen.onCreateBtnClick();
        Assert.True(Player.RunUntil(() => pages.currentScreen == (int)LoginPagesManager.PAGE.CREATE_NEW_DOMAIN_VERIFICATION, 3000));
        Assert.Equal("Email: ana@acme.test\n\nWorkspace: plant2", screen.verificationText.text);
    }

    [Fact]
    public void PostLoginManager_KeepsTheUserOnlineAndLogsOutOnARemoteDisconnect()
    {
        using var session = new SignedInSession();
        Player.RegisterScene(Program.LoginSceneName, () => new GameObject("Login Scene"));
        Player.RegisterScene("MainMenu", () => new GameObject("Main Menu Scene"));
        SceneManager.LoadScene("MainMenu");
        Player.Step();
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        new GameObject("Scene Connector").AddComponent<SceneConnector>();
        GameObject deepLinks = new GameObject("Deep Link Manager");
        deepLinks.SetActive(false);
        new Part029Assets().Wire(deepLinks.AddComponent<DeepLinkManager>());
        deepLinks.SetActive(true);
        GameObject managerObject = new GameObject("Post Login Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<PostLoginManager>();
        new Part029Assets().Wire(manager);
        manager.OnLogout = new UnityEngine.Events.UnityEvent();
        bool loggedOut = false;
        manager.OnLogout.AddListener(() => loggedOut = true);
        managerObject.SetActive(true);

        Assert.True(Player.RunUntil(() => session.Find("users", "_id", "u-ana")["LastOnline"] != null, 3000));
        Assert.True(Player.RunUntil(() => (string)session.Find("analyticsEvents", "UserId", "u-ana")?["eventName"] == "App Use", 3000));
        lock (session.Backend.Store)
        {
            session.Backend.Store.Session(session.Token)["Disconnected"] = true;
        }
        Player.RunFrames(60 * 60);

        Assert.True(Player.RunUntil(() => loggedOut && SceneManager.GetActiveScene().name == Program.LoginSceneName, 3000));
    }

    [Fact]
    public void PasswordFieldViewer_ShowsThePasswordWhileItsToggleIsOn()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        var field = Widget<TMP_InputField>("Password", canvas);
        field.contentType = TMP_InputField.ContentType.Password;
        field.gameObject.SetActive(false);
        var viewer = field.gameObject.AddComponent<PasswordFieldViewer>();
        var toggle = Widget<TeldazoButton>("Show Password", field.transform);
        toggle.isToggle = true;
        SetField(viewer, "ShowPasswordToggle", toggle);
        field.gameObject.SetActive(true);
        Player.Step();
        Assert.Equal(TMP_InputField.ContentType.Password, field.contentType);

        toggle.isOn = true;
        Assert.Equal(TMP_InputField.ContentType.Standard, field.contentType);
        toggle.isOn = false;
        Assert.Equal(TMP_InputField.ContentType.Password, field.contentType);
    }

    [Fact]
    public void PopupController_OpensTheContactPopupAndTheMailToSupport()
    {
        Player.Reset();
        var popup = new GameObject("Contact").AddComponent<PopupController>();
        popup.popupPanal = new GameObject("Contact Panel");
        popup.popupPanal.SetActive(false);

        popup.OpenPopup();
        Assert.True(popup.popupPanal.activeSelf);
        popup.OpenContactUsURL();
        popup.ClosePopup();

        Assert.False(popup.popupPanal.activeSelf);
        Assert.Equal("mailto:support@vendor.example", Player.OpenedURLs.Last());
    }
}
