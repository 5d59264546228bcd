using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The login scene's jobs beside the e-mail and password sign-in, from the start's login scene
/// against the backend stand-in: a device signed in by a code another signed-in device confirms,
/// the headset's QR code and PIN, a new user's own new workspace, the saved session of the last
/// start, the login's watchdog, and a newer installer offered at start.
/// </summary>
public class StartLoginJobsTests
{
    private static bool InMainMenu()
    {
        return SceneManager.GetActiveScene().name == ApplicationConfig.MainMenuSceneName && PostLoginManager.Instance != null;
    }

    /// <summary>The program started again in the same data folder: a new process's statics, the
    /// start's scenes, the login scene.</summary>
    private static void StartAgain()
    {
        Player.Reset();
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.Step();
    }

    [Fact]
    public void ADeviceShowsItsCode_AndOnceASignedInUserConfirmsIt_TheDeviceIsSignedInToThatUsersWorkspace()
    {
        using var session = new StartSession();
        session.WaitForLoginPage();
        var device = Object.FindObjectOfType<RemoteDeviceLogin>();
        Assert.True(Player.RunUntil(() => device.TextHolder.text.Contains("enter the code below"), 3000));
        string code = Regex.Match(device.TextHolder.text, @"<size=\+5>(\d+)</size>").Groups[1].Value;
        Assert.Contains("device-login.127.0.0.1:" + session.Backend.Port, device.TextHolder.text);

        // Ana, signed in on another device, confirms the code the device shows for her workspace.
        using (var client = new HttpClient())
        {
            HttpResponseMessage login = client.PostAsync(session.Backend.Address + "/users/login",
                new StringContent("{\"email\":\"ana@acme.test\",\"password\":\"ana-pass-1\",\"domain\":\"acme\"}", Encoding.UTF8, "application/json")).Result;
            var confirm = new HttpRequestMessage(HttpMethod.Post, session.Backend.Address + "/users/acme/confirm-device-login")
            {
                Content = new StringContent("{\"code\":\"" + code + "\"}", Encoding.UTF8, "application/json")
            };
            confirm.Headers.Add("token", login.Headers.GetValues("token").Single());
            Assert.True(client.SendAsync(confirm).Result.IsSuccessStatusCode);
        }

        Assert.True(Player.RunUntil(InMainMenu, 3000));
        Assert.Equal(("ana@acme.test", "acme"), (ApplicationConfig.ActiveUser.Email, ApplicationConfig.ActiveDomain));
        Assert.Equal("u-ana", (string)session.Backend.Store.Session(ApplicationConfig.ApplicationToken)["UserId"]);
    }

    [Fact]
    public void AHeadsetThatScannedAUsersQrCode_IsRefusedAWrongPin_AndSignedInAsThatUserWithTheRightOne()
    {
        using var session = new StartSession();
        JObject ben = session.Backend.Store.UserByEmail("ben@acme.test");
        ben["Pin"] = "4321";
        session.Backend.Store.Add("qrLogins", new JObject { ["Token"] = "qr-77", ["UserId"] = ben["_id"] });
        session.WaitForLoginPage();
        LoginQrPinController page = LoginQrPinController.Instance;

        // The headset's camera reads the QR code.
        page.SetData("qr-77");
        StartSession.Type(page.PinInput, "1111");
        StartSession.Click(page.LoginButton);
        Assert.True(Player.RunUntil(() => page.ErrorText.text != "", 3000));
        Assert.Equal("login failed, please try again (4 attempts left)", page.ErrorText.text);
        Assert.Equal(Program.LoginSceneName, SceneManager.GetActiveScene().name);

        StartSession.Type(page.PinInput, "4321");
        StartSession.Click(page.LoginButton);
        Assert.True(Player.RunUntil(InMainMenu, 3000));
        Assert.Equal(("ben@acme.test", "acme"), (ApplicationConfig.ActiveUser.Email, ApplicationConfig.ActiveDomain));
    }

    [Fact]
    public void ANewUserWhoRegistersAndCreatesAWorkspace_EntersTheMainMenuInThatWorkspace()
    {
        using var session = new StartSession();
        var mailed = new List<string>();
        session.Backend.Log = line => { lock (mailed) { mailed.Add(line); } };
        LoginManager login = session.WaitForLoginPage();
        StartSession.Click(TestHost.Get<GameObject>(login, "createAccountButtonGo").GetComponent<FrontlineButton>());

        RegisteManager form = login.registerManager;
        StartSession.Type(form.RegisterName, "Cam");
        StartSession.Type(form.RegisterLast, "Diaz");
        StartSession.Type(form.RegisterEmail, "cam@new.test");
        // A weak password, and then a retyped one that differs, keep the register button off.
        StartSession.Type(form.RegisterPassword, "campass1");
        StartSession.Type(form.RegisterRerypePassword, "campass1");
        Assert.True(form.passwordErrMsg.gameObject.activeSelf);
        Assert.False(form.RegisterButton.interactable);
        StartSession.Type(form.RegisterPassword, "Cam-pass-1");
        Assert.False(form.RegisterButton.interactable);
        StartSession.Type(form.RegisterRerypePassword, "Cam-pass-1");
        StartSession.Click(form.RegisterButton);
        VerifyMailScreen verify = form.verifyMailScreen;
        Assert.True(Player.RunUntil(() => verify.gameObject.activeInHierarchy, 3000));
        string code;
        lock (mailed)
        {
            code = mailed.Select(line => Regex.Match(line, @"Verification code for cam@new.test: (\d+)")).First(match => match.Success).Groups[1].Value;
        }
        // A wrong code is refused and the page stays for another try.
        StartSession.Type(verify.verifyCodeInput, code == "000000" ? "111111" : "000000");
        StartSession.Click(verify.verifyButton);
        Assert.True(Player.RunUntil(() => MaterialUI.ToastManager.LastToast?.content == "Verification Failed" && verify.verifyButton.interactable, 3000));
        StartSession.Type(verify.verifyCodeInput, code);
        StartSession.Click(verify.verifyButton);

        DomainChooseScreen choose = verify.domainChooseScreen;
        Assert.True(Player.RunUntil(() => choose.gameObject.activeInHierarchy, 3000));
        StartSession.Click(choose.createNewButton);
        // A name that starts with a digit can't be sent; a taken one is refused by the server.
        StartSession.Type(choose.newDomainScreen.domainNameInput, "9plant");
        Assert.False(choose.newDomainScreen.createDomainBtn.interactable);
        StartSession.Click(choose.newDomainScreen.createDomainBtn);
        StartSession.Type(choose.newDomainScreen.domainNameInput, "acme");
        StartSession.Click(choose.newDomainScreen.createDomainBtn);
        Assert.True(Player.RunUntil(() => choose.newDomainScreen.createDomainBtn.interactable, 3000));
        Assert.False(choose.verifyDomainButton.gameObject.activeInHierarchy);
        StartSession.Type(choose.newDomainScreen.domainNameInput, "camworks");
        StartSession.Click(choose.newDomainScreen.createDomainBtn);
        Assert.True(Player.RunUntil(() => choose.verifyDomainButton.gameObject.activeInHierarchy, 3000));
        StartSession.Click(choose.verifyDomainButton);

        Assert.True(Player.RunUntil(InMainMenu, 3000));
        Assert.Equal("camworks", ApplicationConfig.ActiveDomain);
        Assert.Equal("camworks", Program.Asset<ScriptableVariable<Workspace>>("Active Workspace").Value.Name);
        Assert.True(ApplicationConfig.IsLoggedIn);
    }

    [Fact]
    public void AUserSignedInOnce_IsSignedInByTheNextStartWithTheSavedSession_AndSignedOutWithRememberMeOff_IsNotOfferedHerEMail()
    {
        using var session = new StartSession();
        session.SignIn();

        StartAgain();

        Assert.True(Player.RunUntil(InMainMenu, 3000));
        Assert.Equal(("ana@acme.test", "acme"), (ApplicationConfig.ActiveUser.Email, ApplicationConfig.ActiveDomain));

        // Signed out from the settings' account page, the next start offers her e-mail with remember
        // me on; remember me turned off, the start after has no e-mail.
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<UserIconUi>(), "settingsButton"));
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<SettingsPanelViewer>(), "accountButton"));
        StartSession.Click(TestHost.Get<TeldazoButton>(Object.FindObjectOfType<SettingsAccountContentViewer>(), "logoutButton"));
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == Program.LoginSceneName && !ApplicationConfig.IsLoggedIn, 3000));
        FrontlineInputField Email() => TestHost.Get<FrontlineInputField>(Object.FindObjectOfType<LoginInputViewer>(), "inputField");
        StartAgain();
        LoginManager login = session.WaitForLoginPage();
        Assert.Equal(("ana@acme.test", true), (Email().text, login.RemamberMe.isOn));
        StartSession.Click(login.RemamberMe);
        StartAgain();
        session.WaitForLoginPage();
        Assert.Equal("", Email().text);
    }

    [Fact]
    public void AForgottenPasswordIsSentForReset_AndForgotPasswordOpensItsPageAgainAfterwards()
    {
        using var session = new StartSession();
        var resets = new List<string>();
        session.Backend.Log = line =>
        {
            lock (resets)
            {
                resets.Add(line);
            }
        };
        LoginManager login = session.WaitForLoginPage();
        var inputs = Object.FindObjectOfType<LoginInputViewer>();
        var forgotPassword = TestHost.Get<FrontlineButton>(inputs, "forgotPasswordButton");
        StartSession.Type(TestHost.Get<FrontlineInputField>(inputs, "inputField"), "ana@acme.test");
        StartSession.Click(login.LoginButton);
        Assert.True(Player.RunUntil(() => forgotPassword.gameObject.activeInHierarchy, 3000));

        for (int request = 1; request <= 2; request++)
        {
            StartSession.Click(forgotPassword);
            Player.Step();
            Assert.True(login.ForgotEmail.gameObject.activeInHierarchy);
            if (request == 1)
            {
                login.ForgotEmail.text = "";
                StartSession.Type(login.ForgotEmail, "ana@acme.test");
            }
            StartSession.Click(login.ForgotButton);
            Assert.True(Player.RunUntil(() => resets.Count(line => line == "Password reset mail for ana@acme.test") == request, 3000));
            Assert.True(inputs.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void TheLoginsWatchdogEndsWithTheLogin()
    {
        using var session = new StartSession();
        session.SignIn();
        List<string> errors = TestHost.CollectErrors();

        Player.RunFrames(6 * 60);

        Assert.DoesNotContain("Login timed out", errors);
    }

    [Fact]
    public void ANewerInstallerIsOfferedInADialogAtStart_AndItsUpdateDownloadsIt()
    {
        byte[] installer = { 0x50, 0x4b, 0x03, 0x04, 1, 2, 3 };
        using var session = new StartSession(withSocketServer: false, seed: store =>
        {
            store.Add("files", new JObject { ["_id"] = "f-zip", ["FileName"] = "Frontline-99.zip", ["Data"] = Convert.ToBase64String(installer) });
            store.Data["config"]["installers"] = new JObject { ["getLatestAsZip"] = "f-zip" };
            store.Data["config"]["versionUpdate"] = new JObject { ["zip"] = "99.0.0", ["releaseNotes"] = new JObject { ["notes"] = new JArray("Faster sign-in"), ["isCritical"] = false } };
        });

        PopupDialog dialog = null;
        Assert.True(Player.RunUntil(() => (dialog = Object.FindObjectOfType<PopupDialog>()) != null, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(dialog, "okBtn"));

        var update = Object.FindObjectOfType<NewVersionUpdateScreen>();
        string saved = System.IO.Path.Combine(Application.persistentDataPath, update.zipSaveFileName);
        Assert.True(Player.RunUntil(() => System.IO.File.Exists(saved) && System.IO.File.ReadAllBytes(saved).SequenceEqual(installer), 3000));
    }
}
