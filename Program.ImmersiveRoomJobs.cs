using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.VirtualRooms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.StandIn;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;

/// <summary>
/// The objects the immersive rooms' jobs run on, in the scenes the start builds: the rooms' grid
/// and lobby in the main menu, the room's presence, persistence, permissions and media panel in
/// the room scene, the virtual room in the twin scene. Each scene's builder calls its method here.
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
    /// presence (join, leave, heartbeat, the relay of the room's sync data), the persistence of its
    /// objects on the backend, the host's permissions, the media panel (add a text, media, a
    /// measurement), the main buttons and the more options their More opens (the room's info, and
    /// the settings, whose room category its host gets), and the exit that closes the scene; the
    /// toolbar's exit, the presence and the exit raise and hear the one exit event.
    /// </summary>
    private static void AddImmersiveRoomJobsRoomObjects(Canvas canvas)
    {
        // The room opens over the main menu, whose builder makes the call's prefab.
        var call = Resources.Load<RemoteSupportIntegrationManager>(RemoteSupportResource);
        if (call != null)
        {
            Object.Instantiate(call).name = RemoteSupportResource;
        }
        GameObject room = new GameObject("Immersive Room Jobs");
        var socket = room.AddComponent<ImmersiveRoomSocketNetworkController>();
        room.AddComponent<ImmersiveRoomPersistenceController>();
        room.AddComponent<ImmersiveRoomPermissionsController>();
        Add<CanvasGroup>(canvas.gameObject, "Immersive Media Panel").gameObject.AddComponent<ImmersiveMediaPanelViewer>();
        Add<DigitalTwinMainButtonsViewer>(canvas.gameObject, "Main Buttons");
        // On its own object, as in the twin scene: with the twin open first, the twin's copy is
        // the menu and this one destroys its object.
        Add<MoreOptionsPanelController>(new GameObject("More Options Panel"));

        var exit = Asset<ScriptableEvent>("Exit Digital Twin Event");
        Wire(room.AddComponent<ExitDigitalTwinController>(), "onExitDigitalTwin", new ScriptableEventListener(exit));
        Wire(socket, "onExitDigitalTwin", new ScriptableEventListener(exit));
        Wire(Object.FindObjectOfType<ImmersiveRoomViewer>(true), "onExitDigitalTwin", new ScriptableEventInvoker(exit));
    }

    /// <summary>
    /// The twin scene's virtual room, which runs when the twin opens with a room set (the main
    /// menu's virtual room page sets it): its manager with the room's socket and the procedure
    /// synchronizer asset (the twin's project items are its procedures), its headset rig and the
    /// twin's slicer it shares, the room's bar and participants panel, the avatar each other user
    /// stands as, and the scene root that places are shared against. The room starts once the
    /// twin is in (doneLoadingDigitalTwinSceneEvent), as it tracks the twin's main model, slicer
    /// and parts.
    /// </summary>
    private static void AddVirtualRoomTwinObjects(Canvas canvas)
    {
        new GameObject("Scene Root").AddComponent<SELVEVIK.XR.SceneRoot>();
        GameObject roomObject = new GameObject("Virtual Room");
        roomObject.SetActive(false);
        new ScriptableEventListener(Asset<ScriptableEvent>("doneLoadingDigitalTwinSceneEvent")).Connect(Object.FindObjectOfType<SceneRefs>(true), () => roomObject.SetActive(true));
        var socket = roomObject.AddComponent<VirtualRoomSocketManager>();
        roomObject.AddComponent<VirtualRoomVRManager>();
        var room = roomObject.AddComponent<VirtualRoomManager>();
        room.sockMan = socket;
        room.crossSection = Object.FindObjectOfType<CrossSectionHelper>(true);
        var synchronizer = Asset<VirtualRoomProcedureSynchronizer>("Virtual Room Procedure Synchronizer");
        Wire(synchronizer, "projectItems", Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Procedure>>>("activeProjectItems"));
        Wire(room, "procedureSynchronizer", synchronizer);
        room.UIMan = Add<VirtualRoomsUIManager>(canvas.gameObject, "Virtual Room Bar");
        room.UIMan.vroomMan = room;
        room.UIMan.ParticipantsPanel = Add<SELVEVIK.Managers.Panelmanager.Panel>(room.UIMan.gameObject, "Participants");
        room.UIMan.BottomPanel = Child("Bottom Panel", room.UIMan.transform);
        Object.FindObjectOfType<SceneRefs>(true).VirtualRoomBottomPanelRect = (RectTransform)room.UIMan.BottomPanel.transform;
        room.virtualUserPrefab = Prefab<VirtualUserRep>("Virtual User");
    }
}
