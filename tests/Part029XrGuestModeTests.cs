using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Scripts.XR;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the headset's guest sign-in: from the login scene the start builds, the
/// guest's name is asked and the backend stand-in signs the guest in.
/// </summary>
public class Part029XrGuestModeTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    [Fact]
    public void TheHeadsetsGuestButton_AsksTheGuestsName_AndSignsTheGuestIn()
    {
        Player.Reset();
        FreshDataFolder();
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.RunFrames(5);
        var asked = new List<InputPopupData>();
        Program.Asset<Frontline.ScriptableData.ScriptableInputPopupDataEvent>("Show Input Popup Event").Event += asked.Add;
        var guestMode = new GameObject("XR Guest Mode").AddComponent<XRGuestMode>();
        guestMode.LoginManager = Object.FindObjectOfType<LoginManager>();

        guestMode.LoginAsGuest();
        Assert.Equal("GuestWorkspace", ApplicationConfig.ActiveDomain);
        InputPopupData popup = Assert.Single(asked);
        ((InputPopupOption)popup.Options.Single(option => option.Option == "Continue")).OnClick("Kim");

        Assert.True(Player.RunUntil(() => ApplicationConfig.IsLoggedAsGuest, 3000));
        Assert.Equal(("Kim", true), (ApplicationConfig.ActiveUser.Name, ApplicationConfig.ActiveUser.IsGuest));
        Assert.NotNull(backend.Store.Session(ApplicationConfig.ApplicationToken));
    }
}
