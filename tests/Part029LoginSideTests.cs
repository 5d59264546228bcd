using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Signing in beside the login page: the SSO waiting view.
/// </summary>
public class Part029LoginSideTests
{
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
