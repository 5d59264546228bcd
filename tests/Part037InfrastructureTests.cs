using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037: the debug screens (shown one at a time, and a server address typed there used by the
/// sign-in against the backend's stand-in), and the filter that keeps HTML and overlong text out of
/// a text field.
/// </summary>
public class Part037InfrastructureTests
{
    [Fact]
    public void DebugScreens_ShowOneScreenAtATime_AndACustomServerAddressIsWhereTheSignInGoes()
    {
        Player.Reset();
        using var backend = StartBackend();
        ApplicationConfig.ServerEndPoint = "http://127.0.0.1:9";
        ApplicationConfig.ActiveDomain = "acme";
        var logs = SceneObject<LogsMan>("Logs Man");
        Assert.Same(logs, LogsMan.instance);
        Assert.False(logs.gameObject.activeSelf);
        logs.gameObject.SetActive(true);

        logs.ShowInspector();
        logs.ShowLogs();
        Assert.Equal((true, false), (Get<GameObject>(logs, "LogsScreen").activeSelf, Get<GameObject>(logs, "InspectorScreen").activeSelf));

        // The address typed into the debug screen's server field.
        logs.SetCustomURL(backend.Address);
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);

        Assert.True(Player.RunUntil(() => signedIn != null, 3000));
        Assert.True(signedIn);
    }

    [Fact]
    public void HtmlTextFilter_TakesTheTagsOutOfATextField_AndCutsOnlyATextLongerThanItsLines()
    {
        Player.Reset();
        var field = new GameObject("Step Text").AddComponent<TextMeshProUGUI>();
        var filter = field.gameObject.AddComponent<HtmlTextFilter>();
        filter.MaxCharactersPerLine = 10;
        filter.MaxLine = 2;
        Player.RunFrames(1);

        field.text = "<b>Close</b> both <i>valves</i> before opening";
        Player.RunFrames(2);
        Assert.Equal("Close both valves be...", field.text);

        // Its tags make it longer than two lines, its words do not.
        field.text = "<color=#FF0000><b>Stop</b></color>";
        Player.RunFrames(2);
        Assert.Equal("Stop", field.text);
    }
}
