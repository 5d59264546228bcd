using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the immersive room settings form in the main menu the start builds,
/// filled in by the user and saved to the backend stand-in.
/// </summary>
public class Part029RoomSettingsFormTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    [Fact]
    public void ANewRoomsForm_OpensFromTheRoomsPage_AndSavesWhatIsTyped()
    {
        Player.Reset();
        FreshDataFolder();
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);
        List<string> errors = CollectErrors();

        var page = Object.FindObjectOfType<ImmersiveRoomsPageViewer>();
        Part029ELHost.Click(Get<FrontlineButton>(page, "createNewRoomButton").gameObject);
        Player.RunFrames(3);

        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
        Assert.True(Get<GameObject>(form, "panelHolder").activeSelf);
        Assert.Equal("New Room", Get<FrontlineText>(form, "settingsTitleText").text);
        Get<FrontlineInputField>(form, "roomNameInputField").text = "Seal workshop";
        Get<FrontlineInputField>(form, "roomDescriptionInputField").text = "Replacing the pump seal";
        Get<FrontlineButton>(form, "allowChatButton").isOn = true;
        Player.RunFrames(2);
        Part029ELHost.Click(Get<FrontlineButton>(form, "saveButton").gameObject);

        Assert.True(Player.RunUntil(() => backend.Store.All("immersiveRooms").Any(), 3000));
        JObject room = backend.Store.All("immersiveRooms").Single();
        Assert.Equal(("Seal workshop", "Replacing the pump seal", true), ((string)room["RoomName"], (string)room["RoomDescription"], (bool)room["IsChatAllowed"]));
        Assert.Equal("ana@acme.test", (string)room["Owner"]["Email"]);
        Assert.True(Player.RunUntil(() => !Get<GameObject>(form, "panelHolder").activeSelf, 3000));
        Assert.Empty(errors);
    }
}
