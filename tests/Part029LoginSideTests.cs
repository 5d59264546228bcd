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
}
