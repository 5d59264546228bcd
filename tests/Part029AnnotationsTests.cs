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
/// Part 029, annotations in a call: a freehand line (DrawMarkerManager) smooths its points and keeps
/// its width to the viewer's distance; the annotation toolbar (ChalkControlsMover) follows a drag.
/// </summary>
public class Part029AnnotationsTests
{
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
