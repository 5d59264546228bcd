using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using InnovationJam.UI.ScriptableData;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the remote support call's drawing menu over a peer's video: it opens
/// when drawing is switched on, picks the marking tool, clears the markings and asks the peer for
/// a high-resolution frame, pausing the video.
/// </summary>
public class Part029DrawMenuTests
{
    /// <summary>The call's marking manager and connection, with a peer's AR video that takes
    /// high-resolution frames, as a call over a phone holds them.</summary>
    internal static MarkingManager MarkingOverPeerVideo(Transform canvas)
    {
        GameObject markingObject = new GameObject("Marking Manager");
        markingObject.SetActive(false);
        var marking = markingObject.AddComponent<MarkingManager>();
        WireAssets(marking);
        markingObject.SetActive(true);
        GameObject connectionObject = new GameObject("Remote Connection Manager");
        connectionObject.SetActive(false);
        var connection = connectionObject.AddComponent<RemoteConnectionManager>();
        WireAssets(connection);
        connection.ActiveView = Child("Peer Video", canvas, false).AddComponent<RemoteViewHolder>();
        connection.ActiveView.ActiveArFrameInformation = new SupportARFrameInformation { SupportArSystemType = SupportArSystemType.MobileAR, IsHighResSupported = true };
        connectionObject.SetActive(true);
        return marking;
    }

    [Fact]
    public void TheDrawMenu_OpensWithDrawing_SwitchesTheTool_ClearsAll_AndAsksForAHighResFrame()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        MarkingManager marking = MarkingOverPeerVideo(canvas);
        GameObject menuObject = Child("Draw Menu", canvas, false);
        var menu = menuObject.AddComponent<RemoteSupportDrawMenuViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(menu);
        // The tools, the pause and the scan overlay are toggles in the scene.
        foreach (string toggle in new[] { "drawButton", "beaconButton", "markerButton", "pauseButton", "scanOverlayButton" })
        {
            Get<FrontlineButton>(menu, toggle).SetToggle();
        }
        menuObject.SetActive(true);
        Player.Step();
        GameObject content = Get<GameObject>(menu, "contentHolder");
        Assert.False(content.activeSelf);

        ((Variable<bool>)assets["isRemoteSupportDrawOn"]).Value = true;
        Assert.True(content.activeSelf);
        Assert.Equal((MarkingMode.Draw, true), (marking.ActiveMarkingType, marking.CanMark));
        Player.RunFrames(6);
        var highRes = Get<FrontlineButton>(menu, "highResRequestButton");
        Assert.True(highRes.gameObject.activeSelf);

        Click(Get<FrontlineButton>(menu, "beaconButton"));
        Assert.Equal((MarkingMode.Beacon, true), (marking.ActiveMarkingType, marking.CanMark));
        bool? clearedWithOwn = null;
        ((ScriptableEvent<bool>)assets["requestClearAllMarkingsEvent"]).Event += own => clearedWithOwn = own;
        Click(Get<FrontlineButton>(menu, "clearAllButton"));
        Assert.False(clearedWithOwn);
        int requests = 0;
        ((ScriptableEvent)assets["requestHighResFrameEvent"]).Event += () => requests++;
        Click(highRes);
        Assert.Equal(1, requests);
        Assert.True(Get<FrontlineButton>(menu, "pauseButton").isOn);
    }

    [Fact]
    public void AColourPickedInTheMenu_IsTheColourTheMarkingsAreDrawnIn()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject markingObject = new GameObject("Marking Manager");
        markingObject.SetActive(false);
        Dictionary<string, ScriptableObject> markingAssets = WireAssets(markingObject.AddComponent<MarkingManager>());
        markingObject.SetActive(true);
        GameObject colourObject = Child("Red", canvas, false);
        var colour = colourObject.AddComponent<RemoteSupportDrawColorViewer>();
        SetField(colour, "activeDrawColor", markingAssets["activeDrawColor"]);
        Fill(colour);
        Get<FrontlineCustomImage>(colour, "colorImage").color = Color.red;
        Get<FrontlineButton>(colour, "colorSelectButton").SetToggle();
        colourObject.SetActive(true);
        Player.Step();

        Click(Get<FrontlineButton>(colour, "colorSelectButton"));

        Assert.Equal(Color.red, ((Variable<Color>)markingAssets["activeDrawColor"]).Value);
    }
}
