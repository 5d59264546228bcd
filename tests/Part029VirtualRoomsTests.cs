using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's virtual rooms: joining one by its id (the room and its procedure from the backend
/// stand-in, the media room's socket opened (the media server's answer is another job's), the room's project
/// loaded), a wrong id, creating one for a digital twin, leaving, and the digital-twin dropdown of
/// the page, as the signed-in scene's virtual-room page holds them.
/// </summary>
public class Part029VirtualRoomsTests : System.IDisposable
{
    /// <summary>The rooms' media server named for these tests is theirs alone.</summary>
    public void Dispose() => ApplicationConfig.GetDefaultConferenceAppSocketEndPoint = null;

    private sealed class RoomsScene
    {
        public VirtualRoomPageController Page;
        public VirtualRoomConferenceAppController Conference;
        public ConferenceApp App;
        public RemoteSupportManager Media;
    }

    /// <summary>
    /// The page's controller among the scene's UI controllers (the knowledge base's beside it, its
    /// projects still loading), its viewer among the scene's viewers, the remote-connection
    /// interface, and the call's conference app with its media manager, set up for virtual rooms.
    /// </summary>
    private static RoomsScene BuildRooms()
    {
        var scene = new RoomsScene();
        Canvas canvas = NewCanvas();
        Global<Variable<string>>("Media Socket Server Url");
        Global<Variable<string>>("Active Digital Twin Id");
        ApplicationConfig.GetDefaultConferenceAppSocketEndPoint = "http://127.0.0.1:9/socket.io/";

        GameObject pageObject = TestHost.Child("Virtual Room Page", canvas.transform, false);
        var viewer = pageObject.AddComponent<VirtualRoomPageViewer>();
        var selection = TestHost.Child("Digital Twins", pageObject.transform).AddComponent<DigitalTwinsSelectionViewer>();
        SetField(viewer, "selectionList", selection);
        SetField(viewer, "joinRoomButton", Child<FrontlineButton>("Join", pageObject.transform));
        SetField(viewer, "createMeetingButton", Child<FrontlineButton>("Create", pageObject.transform));
        WireEvents(viewer);
        scene.Page = pageObject.AddComponent<VirtualRoomPageController>();
        GameObject knowledgeBase = TestHost.Child("Knowledge Base", canvas.transform, false);
        var knowledgeBaseController = knowledgeBase.AddComponent<KnowledgeBaseController>();

        GameObject managers = new GameObject("UI Managers");
        managers.SetActive(false);
        SetField(managers.AddComponent<ViewersManager>(), "sceneViewers", new List<Viewer> { viewer });
        var ui = managers.AddComponent<SceneUIManager>();
        SetField(ui, "mainCanvas", canvas);
        SetField(ui, "controllers", new List<FrontlineUIController> { scene.Page, knowledgeBaseController });
        WireEvents(ui);
        managers.SetActive(true);

        new GameObject("Remote Connection Interface").AddComponent<RemoteConnectionInterface>();
        GameObject call = new GameObject("Virtual Room Call");
        call.SetActive(false);
        scene.Media = call.AddComponent<RemoteSupportManager>();
        WireVariables(scene.Media);
        scene.App = call.AddComponent<ConferenceApp>();
        scene.App.RemoteSupportManagerRef = scene.Media;
        scene.Conference = call.AddComponent<VirtualRoomConferenceAppController>();
        call.SetActive(true);
        pageObject.SetActive(true);
        Player.Step();
        // The virtual-room mode sets the conference up, as its scene event does.
        scene.Conference.Setup();
        return scene;
    }

    private static void AddRoom(Part029TzSession session, string id, string procedure)
    {
        session.Change(store => store.Add("rooms", new JObject
        {
            ["Kind"] = "room", ["Workspace"] = "acme", ["RoomIdentifier"] = id, ["RoomName"] = "Pump room",
            ["Password"] = "", ["ProcedureRef"] = procedure, ["RoomToken"] = "room-token",
            ["CreatedBy"] = new JObject { ["_id"] = "u-ben" }
        }));
    }

    [Fact]
    public void JoinById_JoinsTheRoomsMediaRoom_AndLoadsItsProject()
    {
        using var session = new Part029TzSession();
        AddRoom(session, "vr-1001", "i-seal");
        RoomsScene scene = BuildRooms();

        scene.Page.JoinVirtualRoom("acme@vr-1001");

        Assert.True(Player.RunUntil(() => scene.Conference.IsInMeeting, 3000));
        Assert.Equal("vr-1001", ApplicationConfig.virtualRoomId);
        Assert.False(ApplicationConfig.isVirtualRoomHost);
        Assert.Equal("room-token", ApplicationConfig.activeSupportRoom.RoomToken);
        Assert.Equal("vr-1001", scene.Media.ActiveRoom);
        Assert.NotNull(scene.Media.m_socketManager);
        Assert.True(Player.RunUntil(() => ApplicationConfig.ActiveProject?.ProjectIdentifier == "p-pumps", 3000));

        // Leaving the room leaves the call, muted on the way out.
        RemoteConnectionInterface.Instance.LeaveRoom();
        Assert.True(Player.RunUntil(() => !scene.Conference.IsInMeeting, 3000));
        Assert.True(scene.App.IsAppMute);
        Assert.Null(scene.Media.m_socketManager);

        // A room without a procedure is joined too.
        AddRoom(session, "vr-1002", "");
        scene.Page.JoinVirtualRoom("vr-1002");
        Assert.True(Player.RunUntil(() => scene.Conference.IsInMeeting, 3000));
        Assert.Equal("vr-1002", scene.Media.ActiveRoom);
    }

    [Fact]
    public void JoinById_OfARoomThatIsNotThere_SaysSo_AndForgetsTheId()
    {
        using var session = new Part029TzSession();
        RoomsScene scene = BuildRooms();

        scene.Page.JoinVirtualRoom("vr-404");
        Assert.Equal("vr-404", ApplicationConfig.virtualRoomId);

        Assert.True(Player.RunUntil(() => ApplicationConfig.virtualRoomId == null, 3000));
        Assert.Equal("Room not found - Make sure ID is correct", ToastManager.LastToast.content);
        Assert.False(scene.Conference.IsInMeeting);
    }

    [Fact]
    public void DigitalTwinDropdown_ListsItsGroupsTwins_LeavesOutThoseWithoutWindowsFiles_AndPicksOne()
    {
        Player.Reset();
        Canvas canvas = NewCanvas();
        GameObject option = Player.AsPrefab(new GameObject("Option", typeof(RectTransform)));
        option.AddComponent<FrontlineButton>().textRef = Child<FrontlineText>("Label", option.transform);
        option.SetActive(true);
        GameObject dropdown = TestHost.Child("Pumps Dropdown", canvas.transform, false);
        var viewer = dropdown.AddComponent<VirtualRoomDropdownViewer>();
        var button = Child<FrontlineButton>("Header", dropdown.transform);
        button.textRef = Child<FrontlineText>("Label", button.transform);
        Transform options = TestHost.Child("Options", dropdown.transform).transform;
        SetField(viewer, "button", button);
        SetField(viewer, "optionsLayout", options);
        SetField(viewer, "icon", TestHost.Child("Arrow", dropdown.transform).transform);
        SetField(viewer, "optionPrefab", option.GetComponent<FrontlineButton>());
        SetField(viewer, "loadingPanel", TestHost.Child("Loading", dropdown.transform, false));
        dropdown.SetActive(true);
        Player.Step();
        var chosen = new List<Procedure>();
        viewer.GetEvents().OnItemChosen += chosen.Add;

        var seal = new Procedure { ProcedureName = "Replace the pump seal", ProcedureType = ProcedureTypeEnum.REGULAR };
        var model = new Procedure { ProcedureName = "Pump model", ProcedureType = ProcedureTypeEnum.THREE_D };
        viewer.Draw(new VirtualRoomDropdownData
        {
            GroupName = "Pump maintenance", Options = new List<Procedure> { seal, model }, IsOpen = true, CreateOptions = true, WereItemsLoaded = true
        });
        Player.Step();

        Assert.Equal("Pump maintenance (2 items)", button.textRef.text);
        FrontlineButton shown = options.GetComponentsInChildren<FrontlineButton>().Single();
        Assert.Equal("Replace the pump seal", shown.textRef.text);
        shown.Click();
        Assert.Same(seal, chosen.Single());
    }

    [Fact]
    public void UploadingPanel_ShowsWhileAFileGoesUp_WithItsProgress()
    {
        Player.Reset();
        Canvas canvas = NewCanvas();
        GameObject panel = TestHost.Child("Uploading Panel", canvas.transform, false);
        var viewer = panel.AddComponent<UploadingPanelViewer>();
        viewer.UploadingPanel = (RectTransform)panel.transform;
        CanvasGroup group = panel.AddComponent<CanvasGroup>();
        group.alpha = 0;
        viewer.uploadingPanelText = Child<FrontlineText>("Text", panel.transform);
        var uploading = Asset<Frontline.ScriptableData.ScriptableBoolVariable>("Is Uploading");
        viewer.isUploading = uploading;
        var progress = Asset<ScriptableEvent<float>>("Uploading Progress Event");
        viewer.uploadingProgressEvent = new ScriptableEventListener<float>(progress);
        panel.SetActive(true);
        Player.Step();

        uploading.Value = true;
        Raise(progress, 42.5f);
        Assert.Equal((1f, true), (group.alpha, group.blocksRaycasts));
        Assert.Equal("Uploading 42.50%", viewer.uploadingPanelText.text);
        Raise(progress, 100f);
        Assert.Equal("Loading...", viewer.uploadingPanelText.text);
        uploading.Value = false;
        Assert.Equal((0f, false), (group.alpha, group.interactable));
    }
}
