using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;

/// <summary>
/// Part 029, remote-support marking on the device that receives it: a peer's marker message makes
/// SupportARManager place a MarkerManager from the call's prefab of its type, in front of the
/// camera of the frame the peer clicked on, in the peer's colour and turned as the peer turned
/// it; a later message with the same id turns the same marker to the angle it brings.
/// </summary>
public class Part029MarkersTests
{
    [Fact]
    public void APeersPinStandsInFrontInItsColour_AndAnUpdateTurnsTheSameMarker()
    {
        Player.Reset();
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        var call = Program.BuildRemoteSupportPrefab(target => { });
        GameObject supportObject = new GameObject("Support AR Manager");
        supportObject.SetActive(false);
        var support = supportObject.AddComponent<SupportARManager>();
        WireAssets(support);
        support.MarkerPrefabs = call.GetComponentInChildren<SupportARManager>(true).MarkerPrefabs;
        supportObject.SetActive(true);
        Player.Step();
        // The frame the peer clicked on: this phone's camera a metre up, looking ahead.
        var frame = new SupportARFrameInformation
        {
            SupportArSystemType = SupportArSystemType.MobileAR,
            Resolution = new Vector2(1920, 1080),
            Camera2WorldMatrix = Matrix4x4.TRS(new Vector3(0, 1, 0), Quaternion.identity, Vector3.one),
            ProjectionMatrix = Matrix4x4.Perspective(60, 16f / 9f, 0.1f, 100)
        };
        var pin = new MarkerInfo
        {
            MarkerId = "m-1", MarkerType = (int)MarkerType.Pin, RayOutPos = new Vector2(0.5f, 0.5f),
            MarkerColor = new Vector3(1, 0, 0), MarkerRotation = 30, CamFrameInformation = frame
        };
        void Receive(MarkerInfo marker) =>
            support.OnMessageRecived(new MessageEventArgs(new ConnectionId("sid-ana", 2), JsonConvert.SerializeObject(marker), true));

        Receive(pin);

        MarkerManager placed = Assert.Single(support.AllSceneMarkers);
        Assert.True(placed.gameObject.activeInHierarchy && placed.transform.position.z > 0);
        Assert.Equal(Color.red, placed.GetComponentInChildren<MeshRenderer>().material.color);
        Assert.Equal(30f, placed.MarkerRotator.localEulerAngles.z, 3);
        Assert.Equal(2, placed.ThisMarkerInfo.RecivedFromRemoteId);

        pin.MarkerRotation = 60;
        Receive(pin);

        Assert.Same(placed, Assert.Single(support.AllSceneMarkers));
        // This desktop shows the peer's image mirrored, so the turn is mirrored too.
        Assert.Equal(SupportArSystemType.ImageOnly, support.SupportArSystemType);
        Assert.Equal(120f, placed.MarkerRotator.localEulerAngles.z, 3);
    }
}
