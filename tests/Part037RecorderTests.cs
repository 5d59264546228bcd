using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Frontline.ScriptableData.Events;
using SELVEVIK;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the recorder panel (video and snapshots of the view, with the layer culling stepping
/// aside while the feed is captured).
/// </summary>
public class Part037RecorderTests
{
    private static FrontlineButton NewButton(string name)
    {
        var buttonObject = new GameObject(name, typeof(RectTransform));
        buttonObject.AddComponent<FrontlineImage>();
        var button = buttonObject.AddComponent<FrontlineButton>();
        button.targetGraphic = buttonObject.GetComponent<FrontlineImage>();
        return button;
    }

    [Fact]
    public void RecorderPanelRecordsAVideoAndASnapshotWhileCullingStepsAside()
    {
        Player.Reset();
        string data = FreshDataFolder();
        Player.SetScreen(64, 48);
        NewThemeManager();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var culling = new GameObject("Culling").AddComponent<DistanceLayerCullingManager>();

        var panel = new GameObject("Recorder Panel");
        var recorder = panel.AddComponent<RecorderManager>();
        var ui = panel.AddComponent<RecorderUIManager>();
        var toggleRecorder = ScriptableObject.CreateInstance<ScriptableEvent<bool>>();
        var panelStates = new List<bool>();
        toggleRecorder.Event += panelStates.Add;
        FrontlineButton close = NewButton("Close");
        FrontlineButton record = NewButton("Record");
        FrontlineButton stop = NewButton("Stop");
        FrontlineButton snapshot = NewButton("Snapshot");
        SetField(ui, "toggleRecorderEvent", new ScriptableEventInvoker<bool>(toggleRecorder));
        SetField(ui, "closePanelButton", close);
        SetField(ui, "recordVideoButton", record);
        SetField(ui, "stopRecordingButton", stop);
        SetField(ui, "takeSnapshotButton", snapshot);
        Player.Step();

        record.Click();
        Assert.True(recorder.IsRecording);
        Assert.False(close.interactable);
        Assert.False(culling.cullingEnabled);
        Player.RunFrames(3);

        stop.Click();
        string recordings = Path.Combine(data, "Recordings");
        Assert.True(Player.RunUntil(() => Directory.Exists(recordings) && Directory.GetFiles(recordings, "*.mp4").Length == 1, 3000));
        Assert.False(recorder.IsRecording);
        Assert.True(close.interactable);
        Assert.True(culling.cullingEnabled);

        snapshot.Click();
        Assert.True(Player.RunUntil(() => Directory.GetFiles(recordings, "*.png").Length == 1, 3000));
        var image = new Texture2D(2, 2);
        image.LoadImage(File.ReadAllBytes(Directory.GetFiles(recordings, "*.png")[0]));
        // The panel asks for snapshots at twice the screen's size.
        Assert.Equal((128, 96), (image.width, image.height));
        Assert.True(culling.cullingEnabled);

        close.Click();
        Assert.Equal(new List<bool> { false }, panelStates);
    }
}
