using Frontline.ScriptableData.Events;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.StandIn;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;

/// <summary>
/// The objects the immersive rooms' jobs run on, in the scenes the start builds: the rooms' grid
/// and lobby in the main menu, the room's presence, persistence, permissions and media panel in
/// the room scene. Each scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the rooms page's grid with the cell it copies per room (a click opens the
    /// room's lobby, its More button the room's options), the lobby with its Join button, and the
    /// environments a room can stand in, under the label the settings form loads (blank art).
    /// </summary>
    private static void AddImmersiveRoomJobsMainMenuObjects(Canvas canvas)
    {
        var grid = Add<ImmersiveRoomPageGrid>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(true).gameObject, "Rooms Grid");
        grid.Parameters.Content = Child("Content", grid.transform).GetComponent<RectTransform>();
        grid.Parameters.Grid.CellPrefab = Prefab<ImmersiveRoomItemThumbnailViewer>("Immersive Room Thumbnail").GetComponent<RectTransform>();

        var lobby = Add<ImmersiveRoomLobbyViewer>(canvas.gameObject, "Immersive Room Lobby");
        Wire(lobby, "joinButton", NewButton("Join", lobby.transform));
        Wire(lobby, "muteMicButton", NewButton("Mute Mic", lobby.transform, true));
        Wire(lobby, "muteSpeakerButton", NewButton("Mute Speaker", lobby.transform, true));
        Part<LoadingBarViewer>(lobby, "progressSlider");

        // The room's environment holds the places the room's code finds by name.
        GameObject environment = Player.AsPrefab(new GameObject("Meeting Room Environment"));
        Child("Room Environment Location", environment.transform);
        Child("Root Digital Twin Position", environment.transform);
        Addressables.Register(environment.name, environment);
        var thumbnail = ScriptableObject.CreateInstance<EnvironmentThumbnailData>();
        thumbnail.name = thumbnail.EnvironmentName = "Meeting Room";
        thumbnail.Thumbnail = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        thumbnail.EnvironmentReference = new AssetReference(environment.name);
        Addressables.Register("Environments/Meeting Room", thumbnail, "Environment Thumbnails");
    }

    /// <summary>
    /// The room scene's: the room's call (the remote-support call the room joins), the room's socket
    /// presence (join, leave, heartbeat, the relay of the room's sync data), the persistence of its objects on the backend, the host's permissions, the media
    /// panel (add a text, media, a measurement), and the exit that closes the scene; the toolbar's
    /// exit, the presence and the exit raise and hear the one exit event.
    /// </summary>
    private static void AddImmersiveRoomJobsRoomObjects(Canvas canvas)
    {
        Object.Instantiate(Resources.Load<RemoteSupportIntegrationManager>(RemoteSupportResource)).name = RemoteSupportResource;
        GameObject room = new GameObject("Immersive Room Jobs");
        var socket = room.AddComponent<ImmersiveRoomSocketNetworkController>();
        room.AddComponent<ImmersiveRoomPersistenceController>();
        room.AddComponent<ImmersiveRoomPermissionsController>();
        Add<CanvasGroup>(canvas.gameObject, "Immersive Media Panel").gameObject.AddComponent<ImmersiveMediaPanelViewer>();

        var exit = Asset<ScriptableEvent>("Exit Digital Twin Event");
        Wire(room.AddComponent<ExitDigitalTwinController>(), "onExitDigitalTwin", new ScriptableEventListener(exit));
        Wire(socket, "onExitDigitalTwin", new ScriptableEventListener(exit));
        Wire(Object.FindObjectOfType<ImmersiveRoomViewer>(true), "onExitDigitalTwin", new ScriptableEventInvoker(exit));
    }
}
