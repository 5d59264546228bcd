using System.Net.Http;
using System.Text;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Signing in beside the login page: a device's sign-in with a code confirmed on another device,
/// the sign-up form, the SSO waiting view and the switch to another workspace.
/// </summary>
public class Part029LoginSideTests
{
    [Fact]
    public void ADeviceShowsItsCodeAndIsSignedInOnceAnotherDeviceConfirmsIt()
    {
        using (var host = new Part029Host())
        {
            host.Add<SystemAudioManager>("System Audio Manager");
            host.Add<LoginManager>("Login Manager");
            var login = host.Add<RemoteDeviceLogin>("Remote Device Login", device =>
                device.TextHolder = TestHost.Child("Code", device.transform).AddComponent<TextMeshProUGUI>());

            // The login scene asks for a device code.
            ((Frontline.ScriptableData.Events.ScriptableEvent)host.Assets["initDeviceLoginEvent"]).Event();
            Assert.True(Player.RunUntil(() => login.TextHolder.text.Contains("enter the code below"), 3000));
            string code = (string)host.Backend.Store.Find("deviceLogins", l => true)["code"];
            Assert.Contains($"device-login.127.0.0.1:{host.Backend.Port}", login.TextHolder.text);
            Assert.Contains(code, login.TextHolder.text);

            // Ana, signed in on another device, confirms the code for her workspace.
            string token = host.Backend.Store.NewSession(host.Backend.Store.UserByEmail("ana@acme.test"), "acme");
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, host.Backend.Address + "/users/acme/confirm-device-login")
                {
                    Content = new StringContent("{\"code\":\"" + code + "\"}", Encoding.UTF8, "application/json")
                };
                request.Headers.Add("token", token);
                Assert.True(client.SendAsync(request).Result.IsSuccessStatusCode);
            }

            Assert.True(Player.RunUntil(() => ApplicationConfig.ActiveUser.Email == "ana@acme.test", 3000));
            Assert.Equal("acme", ApplicationConfig.ActiveDomain);
            Assert.Equal(ApplicationConfig.ApplicationToken, ES3.Load<string>("Token"));
            Assert.NotNull(host.Backend.Store.Session(ApplicationConfig.ApplicationToken));
        }
    }

    private static TMP_InputField Field(Transform parent, string name)
    {
        var field = TestHost.Child(name, parent).AddComponent<TMP_InputField>();
        field.textComponent = TestHost.Child("Text", field.transform).AddComponent<TextMeshProUGUI>();
        field.gameObject.AddComponent<UnityEngine.UI.Image>();
        return field;
    }

    private static void Type(TMP_InputField field, string text)
    {
        field.Select();
        field.TypeKeys(text);
    }

    [Fact]
    public void TheSignUpFormWantsAStrongMatchingPasswordThenSendsThePendingUserAndAsksForTheCode()
    {
        using (var host = new Part029Host())
        {
            host.Theme();
            new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
            var canvas = new GameObject("Login UI", typeof(RectTransform)).AddComponent<Canvas>();
            canvas.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
            var pages = host.Add<LoginPagesManager>("Login Pages", p => p.gameObject.AddComponent<MaterialUI.ScreenView>(), canvas.transform);
            RegisteManager register = null;
            var verify = host.Add<VerifyMailScreen>("Verify Mail", screen => screen.emailCodeInput = Field(screen.transform, "Email"), canvas.transform);
            register = host.Add<RegisteManager>("Register", form =>
            {
                form.RegisterName = Field(form.transform, "Name");
                form.RegisterLast = Field(form.transform, "Last Name");
                form.RegisterEmail = Field(form.transform, "Email");
                form.RegisterPassword = Field(form.transform, "Password");
                form.RegisterRerypePassword = Field(form.transform, "Retype Password");
                form.RegisterValidationTMP_InputFields = new System.Collections.Generic.List<TMP_InputField> { form.RegisterName, form.RegisterLast, form.RegisterEmail, form.RegisterPassword, form.RegisterRerypePassword };
                form.passwordErrMsg = TestHost.Child("Password Error", form.transform).AddComponent<TextMeshProUGUI>();
                form.passwordErrMsg.text = "Password is too weak";
                form.retypePasswordErrMsg = TestHost.Child("Retype Error", form.transform).AddComponent<TextMeshProUGUI>();
                form.RegisterButton = TestHost.Child("Register", form.transform).AddComponent<FrontlineButton>();
                form.verifyMailScreen = verify;
            }, canvas.transform);
            verify.registerManager = register;
            // The scene's register button calls the form's Register.
            register.RegisterButton.clicked += register.Register;
            Player.Step();

            Type(register.RegisterName, "Cleo");
            Type(register.RegisterLast, "Park");
            Type(register.RegisterEmail, "Cleo@Acme.test");
            Type(register.RegisterPassword, "weakpass");
            Type(register.RegisterRerypePassword, "weakpass");
            Assert.False(register.RegisterButton.interactable);
            Assert.True(register.passwordErrMsg.gameObject.activeSelf);
            register.Register();
            Assert.Equal("Password is too weak", MaterialUI.ToastManager.LastToast.content);

            Type(register.RegisterPassword, "Strong1pass");
            Assert.False(register.RegisterButton.interactable);
            Type(register.RegisterRerypePassword, "Strong1pass");
            Assert.True(register.RegisterButton.interactable);
            register.RegisterButton.Click();

            Assert.True(Player.RunUntil(() => pages.GetComponent<MaterialUI.ScreenView>().currentScreen == (int)LoginPagesManager.PAGE.EMAIL_VERIFY, 3000));
            Assert.Equal("cleo@acme.test", verify.emailCodeInput.text);
            Assert.Equal("Cleo", (string)host.Backend.Store.Find("pending", p => (string)p["email"] == "cleo@acme.test")["firstName"]);
        }
    }

    [Fact]
    public void TheSsoViewHidesTheInputsAndShowsTheLoginButtonWaitingForItsTime()
    {
        using (var host = new Part029Host(servers: false))
        {
            host.Theme();
            var sso = host.Add<SSOLoginViewer>("SSO Login", viewer =>
            {
                TestHost.SetField(viewer, "inputsPanel", TestHost.Child("Inputs", viewer.transform));
                TestHost.SetField(viewer, "createAccountText", TestHost.Child("Create Account", viewer.transform));
                var button = TestHost.Child("Login", viewer.transform).AddComponent<FrontlineButton>();
                TestHost.Child("Label", button.transform).AddComponent<TextMeshProUGUI>().text = "LOGIN";
                TestHost.SetField(viewer, "loginButton", button);
            });
            var login = TestHost.Get<FrontlineButton>(sso, "loginButton");
            var label = login.GetComponentInChildren<TextMeshProUGUI>();

            sso.Draw(3f);
            Assert.False(TestHost.Get<GameObject>(sso, "inputsPanel").activeSelf);
            Assert.False(login.interactable);
            Player.RunFrames(100);
            Assert.Equal(" Waiting.", label.text);

            // After two steps of 1.5 s the button is back.
            Player.RunFrames(90);
            Assert.Equal("LOGIN", label.text);
            Assert.True(login.interactable);
        }
    }
}
