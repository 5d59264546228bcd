using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.Modules.ImmersiveRoom.Digital_Twins_Panel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the twin a room links, picked in the room form of the main menu the
/// start builds from the workspace's projects and their twins on the backend stand-in; the twin
/// panel closed by its own button.
/// </summary>
public class Part029TwinSelectionTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    [Fact]
    public void ATwinPickedFromItsProjectsRow_IsTheNewRoomsTwin()
    {
        Player.Reset();
        FreshDataFolder();
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        backend.Store.Add("items", new JObject { ["Workspace"] = "acme", ["ProcedureIdentifier"] = "i-pump-video", ["ProcedureName"] = "Pump walkthrough", ["ProjectRef"] = "p-pumps", ["ProcedureType"] = (int)ProcedureTypeEnum.AugmentedVideo });
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);
        List<string> errors = CollectErrors();
        Part029ELHost.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "createNewRoomButton").gameObject);
        Player.RunFrames(3);
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();

        Part029ELHost.Click(Get<FrontlineButton>(form, "selectDigitalTwinButton").gameObject);
        var list = Object.FindObjectOfType<WorkspaceDigitalTwinList>(true);
        Assert.True(list.gameObject.activeSelf);
        Assert.True(Player.RunUntil(() => Rows(list).Any(row => row.Text == "Pump maintenance"), 3000));
        Part029ELHost.Click(Rows(list).Single(row => row.Text == "Pump maintenance").Button);
        Player.RunFrames(2);
        // Rows of items not mirrored (the project's, the twin's) show no mirrored badge.
        GameObject Badge(string name) => Get<FrontlineIcon>(list.GetComponentsInChildren<WorkspaceItemViewer>().Single(row => Get<FrontlineText>(row, "itemName").text == name), "isMirroredIcon").gameObject;
        Assert.False(Badge("Pump maintenance").activeSelf, "The project's row shows the mirrored badge.");
        Assert.False(Badge("Pump walkthrough").activeSelf, "A twin not mirrored shows the mirrored badge.");
        Part029ELHost.Click(Rows(list).Single(row => row.Text == "Pump walkthrough").Button);
        Player.RunFrames(2);
        Assert.False(list.gameObject.activeSelf);
        Assert.Equal("Digital Twin: Pump walkthrough", Get<FrontlineButton>(form, "selectDigitalTwinButton").textRef.text);
        Part029ELHost.Click(Get<FrontlineButton>(form, "saveButton").gameObject);

        Assert.True(Player.RunUntil(() => backend.Store.All("immersiveRooms").Any(), 3000));
        JObject room = backend.Store.All("immersiveRooms").Single();
        Assert.Equal(("i-pump-video", "p-pumps"), ((string)room["ConnectedDigitalTwinId"], (string)room["ConnectedDigitalTwinProjectId"]));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheTwinPanelsCloseButton_ClosesItWithTheList_AndTurnsTheFormsTwinToggleOff()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var toggle = Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>(true), "selectDigitalTwinButton");
        var panel = Object.FindObjectOfType<SelectDigitalTwinPanelViewer>(true);
        var list = Object.FindObjectOfType<WorkspaceDigitalTwinList>(true);

        Part029ELHost.Click(toggle.gameObject);
        Assert.True(panel.gameObject.activeSelf && list.gameObject.activeSelf);
        Part029ELHost.Click(Get<FrontlineButton>(panel, "panelCloserButton").gameObject);
        Assert.False(panel.gameObject.activeSelf || list.gameObject.activeSelf || toggle.isOn);
    }

    /// <summary>The list's rows on show: the name each draws and the row's button.</summary>
    private static IEnumerable<(string Text, GameObject Button)> Rows(WorkspaceDigitalTwinList list)
    {
        return list.GetComponentsInChildren<RecyclableItemHolderViewer>()
            .Select(row => (Get<FrontlineText>(row.GetComponentInChildren<WorkspaceItemViewer>(), "itemName").text, Get<FrontlineButton>(row, "backgroundButton").gameObject));
    }
}
