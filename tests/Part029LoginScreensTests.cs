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
/// Part 029, the screens around the login: the signed-in session kept online and ended by a
/// remote disconnect (PostLoginManager), the password shown (PasswordFieldViewer) and the contact
/// popup (PopupController).
/// </summary>
public class Part029LoginScreensTests
{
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
