using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, annotations in a call: a click on a peer's video (ChalkBoardRaycaster) places a marker
/// at the clicked point of the video, sent to that peer through the room; a freehand line
/// (DrawMarkerManager) smooths its points and keeps its width to the viewer's distance; the
/// annotation toolbar (ChalkControlsMover) follows a drag.
/// </summary>
public class Part029AnnotationsTests
{
    [Fact]
    public void ChalkBoardRaycaster_AClickOnAPeersVideoSendsAMarkerAtThatPointOfTheVideo()
    {
        Player.Reset();
        RemoteSupportManager.MessageQueue.Clear();
        Transform canvas = NewCanvas();
        GameObject roomObject = new GameObject("Remote Support Manager");
        roomObject.SetActive(false);
        var room = roomObject.AddComponent<RemoteSupportManager>();
        var conference = new GameObject("Conference App").AddComponent<ConferenceApp>();
        conference.RemoteSupportManagerRef = room;
        GameObject supportObject = new GameObject("Support AR Manager");
        supportObject.SetActive(false);
        var support = supportObject.AddComponent<SupportARManager>();
        WireAssets(support);
        support.CallManager = conference;
        supportObject.SetActive(true);
        GameObject connectionObject = new GameObject("Remote Connection Manager");
        connectionObject.SetActive(false);
        var connection = connectionObject.AddComponent<RemoteConnectionManager>();
        WireAssets(connection);
        GameObject peerObject = Child("Peer Video", canvas, false);
        connection.ActiveView = peerObject.AddComponent<RemoteViewHolder>();
        connection.ActiveView.RemoteId = new ConnectionId("sid-ben", 1);
        // Ben's phone sends its AR camera's frames, held in landscape.
        connection.ActiveView.ActiveArFrameInformation = new SupportARFrameInformation { SupportArSystemType = SupportArSystemType.MobileAR };
        connectionObject.SetActive(true);
        GameObject markingObject = new GameObject("Marking Manager");
        markingObject.SetActive(false);
        var marking = markingObject.AddComponent<MarkingManager>();
        Dictionary<string, ScriptableObject> markingAssets = WireAssets(marking);
        ((Variable<Color>)markingAssets["activeDrawColor"]).Value = Color.red;
        marking.ActiveMarkingType = MarkingMode.Pin;
        markingObject.SetActive(true);
        GameObject videoObject = Child("Video", canvas, false);
        var video = (RectTransform)videoObject.transform;
        video.sizeDelta = new Vector2(800, 450);
        video.position = new Vector3(400, 225, 0);
        var image = videoObject.AddComponent<RawImage>();
        image.texture = new Texture2D(1920, 1080);
        var raycaster = videoObject.AddComponent<ChalkBoardRaycaster>();
        raycaster.ThisRawImage = image;
        videoObject.SetActive(true);
        Player.Step();

        Player.SetMouse(new Vector2(600, 337.5f));
        raycaster.OnClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

        RemoteSupportManager.MsgItem sent = RemoteSupportManager.MessageQueue.Single();
        Assert.Equal("OnRoomMessage", sent.EventName);
        JObject message = JObject.Parse((string)sent.args[0]);
        Assert.Equal("sid-ben", (string)message["roomId"]);
        JObject marker = JObject.Parse((string)message["data"]);
        Assert.Equal(0.75f, (float)marker["RayOutPos"]["x"], 3);
        Assert.Equal(0.75f, (float)marker["RayOutPos"]["y"], 3);
        Assert.Equal(1f, (float)marker["MarkerColor"]["x"]);
        Assert.Same(raycaster, ChalkBoardRaycaster.ActiveChalkBoardRaycaster);
        Assert.True(((Variable<bool>)markingAssets["isRemoteSupportPaused"]).Value);
        RemoteSupportManager.MessageQueue.Clear();
    }

    [Fact]
    public void DrawMarkerManager_TheLineTakesItsPointsSmoothedAndItsWidthFromTheViewersDistance()
    {
        Player.Reset();
        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -2);
        GameObject supportObject = new GameObject("Support AR Manager");
        supportObject.SetActive(false);
        WireAssets(supportObject.AddComponent<SupportARManager>());
        supportObject.SetActive(true);
        GameObject lineObject = new GameObject("Draw Marker", typeof(LineRenderer));
        var line = lineObject.AddComponent<DrawMarkerManager>();
        line.LineRef = lineObject.GetComponent<LineRenderer>();
        line.LinePoints = new List<Vector3>();
        line.ThisMarkerInfo = new MarkerInfo();
        Player.Step();

        line.Init();
        line.LinePoints.Add(new Vector3(1, 0, 0));
        line.LinePoints.Add(new Vector3(1, 1, 0));
        line.UpdateInfo();

        Assert.True(line.LineRef.positionCount >= 3);
        Assert.Equal(Vector3.zero, line.LineRef.GetPosition(0));
        Assert.Equal(new Vector3(1, 1, 0), line.LineRef.GetPosition(line.LineRef.positionCount - 1));
        Assert.Equal(2 * 0.13f, line.LineRef.startWidth, 3);

        cameraObject.transform.position = new Vector3(0, 0, -4);
        Player.RunFrames(40);
        Assert.Equal(4 * 0.13f, line.LineRef.startWidth, 3);
    }

    [Fact]
    public void ChalkControlsMover_TheToolbarFollowsADragPastItsThresholdKeepingItsGrabPoint()
    {
        Player.Reset();
        var camera = new GameObject("UI Camera", typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var toolbar = new GameObject("Chalk Controls").AddComponent<ChalkControlsMover>();
        toolbar.UICam = camera;
        Player.Step();
        Vector3 start = toolbar.transform.position;
        Vector3 grab = camera.ScreenPointToRay(Input.mousePosition).GetPoint(0) - start;

        Player.PressMouseButton(0);
        toolbar.OnMouseDown();
        Player.SetMouse(Input.mousePosition + new Vector3(3, 0, 0));
        Player.RunFrames(2);
        Assert.Equal(start, toolbar.transform.position);

        Vector3 target = Input.mousePosition + new Vector3(100, 40, 0);
        Player.SetMouse(target);
        Player.RunFrames(3);
        Vector3 expected = camera.ScreenPointToRay(target).GetPoint(0) - new Vector3(grab.x, grab.y, 0);
        Assert.True(Vector3.Distance(new Vector3(expected.x, expected.y, start.z), toolbar.transform.position) < 1e-3f);

        Player.ReleaseMouseButton(0);
        toolbar.OnMouseUp();
        Player.SetMouse(Vector2.zero);
        Player.RunFrames(3);
        Assert.False(toolbar.IsMouseDown);
        Assert.True(Vector3.Distance(new Vector3(expected.x, expected.y, start.z), toolbar.transform.position) < 1e-3f);
    }
}
