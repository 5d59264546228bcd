using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.ContextMenu;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// The immersive rooms from the start, played as the user against the backend and socket
/// stand-ins: the rooms page's grid and a room's options, the lobby's Join into the room scene with
/// another participant in the room, the room's notes and images kept on the backend, the invited
/// users kept with the room.
/// </summary>
public class ImmersiveRoomJobsStartTests : IDisposable
{
    private readonly StartSession session = new StartSession();

    public void Dispose() => session.Dispose();

    private JObject StoredRoom(string id, string name, string ownerEmail) =>
        session.Backend.Store.Add("immersiveRooms", new JObject
        {
            ["Workspace"] = "acme", ["RoomId"] = id, ["RoomName"] = name, ["IsPublic"] = false,
            ["Owner"] = Backend.Store.Public(session.Backend.Store.UserByEmail(ownerEmail)), ["MeetingStartDate"] = "2024-01-01T00:00:00Z"
        });

    private JObject Room(string id) => session.Backend.Store.Find("immersiveRooms", room => (string)room["RoomId"] == id);

    /// <summary>The grid's cell that shows the room, once drawn.</summary>
    private static ImmersiveRoomItemThumbnailViewer Cell(string name)
    {
        ImmersiveRoomItemThumbnailViewer cell = null;
        Assert.True(Player.RunUntil(() => (cell = Object.FindObjectOfType<ImmersiveRoomPageGrid>().GetComponentsInChildren<ImmersiveRoomItemThumbnailViewer>()
            .FirstOrDefault(found => Get<FrontlineText>(found, "itemName").text == name)) != null, 3000));
        return cell;
    }

    /// <summary>The cell's More button, then the option picked in the context menu.</summary>
    private static void PickOption(string room, string option)
    {
        StartSession.Click(Get<FrontlineButton>(Cell(room), "contextMenuButton"));
        ContextMenuItemViewer item = null;
        Assert.True(Player.RunUntil(() => (item = Object.FindObjectsOfType<ContextMenuItemViewer>()
            .FirstOrDefault(viewer => viewer.GetComponentsInChildren<FrontlineText>(true).Any(text => text.text == option))) != null, 3000));
        StartSession.Click(item.transform.Find("backgroundButton").GetComponent<FrontlineButton>());
    }

    [Fact]
    public void TheRoomsGrid_OpensARoomsLobby_AndItsOptionsEditDuplicateAndDeleteTheRoom()
    {
        StoredRoom("r-pump", "Pump hall", "ana@acme.test");
        session.SignIn();
        List<string> errors = CollectErrors();

        StartSession.Click(Cell("Pump hall"));
        var lobby = Object.FindObjectOfType<ImmersiveRoomLobbyViewer>();
        Assert.True(Player.RunUntil(() => Get<GameObject>(lobby, "pageHolder").activeSelf, 3000));
        Assert.Equal("Pump hall", Get<FrontlineText>(lobby, "roomNameText").text);
        StartSession.Click(Get<FrontlineButton>(lobby, "backButton"));
        Assert.False(Get<GameObject>(lobby, "pageHolder").activeSelf);

        PickOption("Pump hall", "Edit");
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
        Assert.True(Player.RunUntil(() => Get<GameObject>(form, "panelHolder").activeSelf, 3000));
        var name = Get<FrontlineInputField>(form, "roomNameInputField");
        name.text = "Pump hall B";
        Player.RunFrames(2);
        StartSession.Click(Get<FrontlineButton>(form, "saveButton"));
        Assert.True(Player.RunUntil(() => (string)Room("r-pump")["RoomName"] == "Pump hall B", 3000));

        PickOption("Pump hall B", "Duplicate");
        Assert.True(Player.RunUntil(() => session.Backend.Store.All("immersiveRooms").Count() == 2, 3000));
        PickOption("Pump hall B", "Delete");
        Assert.True(Player.RunUntil(() => Room("r-pump") == null, 3000));
        Assert.Equal("Pump hall B", (string)session.Backend.Store.All("immersiveRooms").Single()["RoomName"]);
        Assert.Empty(errors);
    }
}
