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

    /// <summary>The main menu the start builds, Ana signed in, the new room form opened from the rooms page.</summary>
    private ImmersiveRoomSettingsPanelViewer OpenNewRoomForm(out List<string> errors)
    {
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);
        errors = CollectErrors();
        Part029ELHost.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "createNewRoomButton").gameObject);
        Player.RunFrames(3);
        return Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
    }

    [Fact]
    public void ANewRoomsForm_OpensFromTheRoomsPage_AndSavesWhatIsTyped()
    {
        Player.Reset();
        FreshDataFolder();
        var form = OpenNewRoomForm(out List<string> errors);

        Assert.True(Get<GameObject>(form, "panelHolder").activeSelf);
        Assert.Equal("New Room", Get<FrontlineText>(form, "settingsTitleText").text);
        Get<FrontlineInputField>(form, "roomNameInputField").text = "Seal workshop";
        Get<FrontlineInputField>(form, "roomDescriptionInputField").text = "Replacing the pump seal";
        Part029ELHost.Click(Get<FrontlineButton>(form, "allowChatButton").gameObject);
        Player.RunFrames(2);
        Part029ELHost.Click(Get<FrontlineButton>(form, "saveButton").gameObject);

        Assert.True(Player.RunUntil(() => backend.Store.All("immersiveRooms").Any(), 3000));
        JObject room = backend.Store.All("immersiveRooms").Single();
        Assert.Equal(("Seal workshop", "Replacing the pump seal", false), ((string)room["RoomName"], (string)room["RoomDescription"], (bool)room["IsChatAllowed"]));
        Assert.Equal("ana@acme.test", (string)room["Owner"]["Email"]);
        Assert.True(Player.RunUntil(() => !Get<GameObject>(form, "panelHolder").activeSelf, 3000));
        Assert.Empty(errors);
    }

    [Fact]
    public void ANewRoomTakesTheFirstEnvironment_UntilAnotherIsPickedFromTheThumbnails()
    {
        Player.Reset();
        FreshDataFolder();
        // The environments the app's addressables catalogue holds under their label.
        foreach (string name in new[] { "Yard", "Hall" })
        {
            var environment = ScriptableObject.CreateInstance<EnvironmentThumbnailData>();
            environment.EnvironmentName = name;
            environment.EnvironmentReference = new UnityEngine.AddressableAssets.AssetReference("env-" + name.ToLowerInvariant());
            UnityEngine.AddressableAssets.Addressables.Register("Environments/" + name, environment, "Environment Thumbnails");
        }
        var form = OpenNewRoomForm(out List<string> errors);
        var environmentButton = Get<FrontlineButton>(form, "selectEnvironmentButton");
        Assert.Equal("Environment: Yard", environmentButton.textRef.text);

        Part029ELHost.Click(environmentButton.gameObject);
        var panel = Object.FindObjectOfType<SelectEnvironmentPanelViewer>();
        Assert.True(Get<GameObject>(panel, "panelHolder").activeSelf);
        EnvironmentThumbnailViewer hall = panel.GetComponentsInChildren<EnvironmentThumbnailViewer>().Single(thumbnail => thumbnail.mediaData.EnvironmentName == "Hall");
        Part029ELHost.Click(Get<FrontlineButton>(hall, "thumbnailButton").gameObject);
        Assert.False(Get<GameObject>(panel, "panelHolder").activeSelf);
        Assert.Equal("Environment: Hall", environmentButton.textRef.text);
        Part029ELHost.Click(Get<FrontlineButton>(form, "saveButton").gameObject);

        Assert.True(Player.RunUntil(() => backend.Store.All("immersiveRooms").Any(), 3000));
        Assert.Equal("env-hall", (string)backend.Store.All("immersiveRooms").Single()["EnvironmentAddress"]);
        Assert.Empty(errors);
    }
}
