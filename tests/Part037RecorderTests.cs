using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Frontline.ScriptableData.Events;
using SELVEVIK;
using SELVEVIK.Generic;
using SELVEVIK.VirtualRooms;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's SELVEVIK runtime: the recorder panel (video and snapshots of the view, with the
/// layer culling stepping aside while the feed is captured), the file browser that reads a file
/// the user picks, and the tracker that tells a shared room when an object moved.
/// </summary>
public class Part037RecorderTests
{
    private static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "Region037core", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Player.PersistentDataPath = folder;
        return folder;
    }

    private static ColorPaletteItem PaletteItem(Color color)
    {
        var state = new ItemColor { Color = color, contentColor = ContentColor.Dark };
        return new ColorPaletteItem { Normal = state, Hovered = state, Pressed = state, Selected = state, Disabled = state };
    }

    /// <summary>The scene's theme manager with one theme, every palette role filled, as the app's theme assets are.</summary>
    private static void NewThemeManager()
    {
        var theme = ScriptableObject.CreateInstance<Theme>();
        theme.name = "Light";
        theme.AppFont = new AppFont { Regular = ScriptableObject.CreateInstance<TMP_FontAsset>(), Bold = ScriptableObject.CreateInstance<TMP_FontAsset>() };
        theme.ContentColors = new ContentColorsSettings { BrightColor = Color.white, DarkColor = Color.black };
        theme.ColorPalette = new ColorPalette();
        foreach (FieldInfo field in typeof(ColorPalette).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.ColorPalette, PaletteItem(Color.white));
        }
        theme.TextStyles = new TextStyles();
        foreach (FieldInfo field in typeof(TextStyles).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.TextStyles, new TextStyle { FontSize = 14 });
        }
        theme.Radiuses = new UIRadiuses { Buttons = 8, InputFields = 4, Width = 2 };
        theme.AppIcons = new AppIcons();

        var managerObject = new GameObject("UI Theme Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<UIThemeManager>();
        SetField(manager, "themes", new List<Theme> { theme });
        managerObject.SetActive(true);
        UIThemeManager.SetTheme("Light");
    }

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
        string data = NewDataFolder();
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
        Assert.True(Player.RunUntil(() => recorder.LastSavedPath != null, 100));
        Assert.False(recorder.IsRecording);
        Assert.True(close.interactable);
        Assert.True(culling.cullingEnabled);
        Assert.Equal(Path.Combine(data, "Recordings"), Path.GetDirectoryName(recorder.LastSavedPath));
        Assert.EndsWith(".mp4", recorder.LastSavedPath);
        Assert.True(File.Exists(recorder.LastSavedPath));

        snapshot.Click();
        Assert.True(Player.RunUntil(() => recorder.LastSavedPath.EndsWith(".png"), 100));
        var image = new Texture2D(2, 2);
        image.LoadImage(File.ReadAllBytes(recorder.LastSavedPath));
        // The panel asks for snapshots at twice the screen's size.
        Assert.Equal((128, 96), (image.width, image.height));
        Assert.True(culling.cullingEnabled);

        close.Click();
        Assert.Equal(new List<bool> { false }, panelStates);
    }

    [Fact]
    public void FileBrowserReadsThePickedFileAndHandsNothingWhenThePickIsCancelled()
    {
        Player.Reset();
        string folder = NewDataFolder();
        string path = Path.Combine(folder, "manual.txt");
        File.WriteAllText(path, "torque 12 Nm");
        var browser = ScriptableObject.CreateInstance<FileBrowser>();

        SFB.StandaloneFileBrowser.OpenPaths = new[] { path };
        byte[] read = null;
        string readPath = null;
        browser.LoadFile((bytes, picked) => { read = bytes; readPath = picked; }, new[] { "txt" });
        Assert.True(Player.RunUntil(() => read != null, 100));
        Assert.Equal("torque 12 Nm", System.Text.Encoding.UTF8.GetString(read));
        Assert.Equal(path, readPath);
        Assert.Equal("manual.txt", browser.GetFileName());
        Assert.Equal(new[] { "txt" }, SFB.StandaloneFileBrowser.Requests[0].Extensions[0].Extensions);

        SFB.StandaloneFileBrowser.OpenPaths = new string[0];
        bool called = false;
        byte[] cancelled = new byte[1];
        browser.LoadFile(bytes => { called = true; cancelled = bytes; });
        Assert.True(Player.RunUntil(() => called, 100));
        Assert.Null(cancelled);
        Assert.Null(browser.GetFileName());
    }

    [Fact]
    public void TrackerTellsOnceWhenTheObjectMovedAndNotWhenItStayed()
    {
        Player.Reset();
        var part = new GameObject("Valve").transform;
        part.position = new Vector3(1, 2, 3);
        var changes = new List<Vector3>();
        VirtualObjectTracker tracker = VirtualObjectTracker.track(part, t => changes.Add(t.currTransform.position.getVector()));

        Assert.False(tracker.checkChange());

        part.position = new Vector3(1, 2.5f, 3);
        Assert.True(tracker.checkChange());
        Assert.False(tracker.checkChange());

        part.localScale = new Vector3(2, 2, 2);
        Assert.True(tracker.checkChange());

        Assert.Equal(new List<Vector3> { new Vector3(1, 2.5f, 3), new Vector3(1, 2.5f, 3) }, changes);
    }

    /// <summary>A director with a timeline of one clip of the given length, as an animation's prefab holds it.</summary>
    private static PlayableDirector NewDirector(string name, double seconds, DirectorWrapMode wrapMode)
    {
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<ActivationTrack>("Part").CreateDefaultClip().duration = seconds;
        var director = new GameObject(name).AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        director.extrapolationMode = wrapMode;
        return director;
    }

    [Fact]
    public void TimelinePlaysItsIntroThenLoopsTheMainAnimationUntilStoppedAtTheEndOfALoopThenThePartAfter()
    {
        Player.Reset();
        var steps = new List<string>();
        var manager = new GameObject("Timeline").AddComponent<TimelineManager>();
        PlayableDirector intro = NewDirector("Intro", 0.1, DirectorWrapMode.None);
        PlayableDirector main = NewDirector("Main", 0.25, DirectorWrapMode.Loop);
        PlayableDirector outro = NewDirector("Outro", 0.1, DirectorWrapMode.None);
        manager.BeforeMainLoopAnimations = new List<PlayableDirector> { intro };
        manager.MainLoopAnimation = main;
        manager.AfterMainLoopAnimations = new List<PlayableDirector> { outro };
        manager.OnTimelineStart = new UnityEvent();
        manager.OnMainLoopStart = new UnityEvent();
        manager.OnMainLoopEnd = new UnityEvent();
        manager.OnTimelineStart.AddListener(() => steps.Add("start"));
        manager.OnMainLoopStart.AddListener(() => steps.Add("main"));
        manager.OnMainLoopEnd.AddListener(() => steps.Add("end"));
        Player.Step();

        manager.StartTimeline();
        Assert.Equal(PlayState.Playing, intro.state);
        Assert.True(Player.RunUntil(() => main.state == PlayState.Playing, 60));
        Assert.Equal(new List<string> { "start", "main" }, steps);

        // The main animation loops: after more than two of its lengths it is still on.
        Player.RunFrames(40);
        Assert.Equal(PlayState.Playing, main.state);
        Assert.Equal(PlayState.Paused, outro.state);

        manager.StopTimeline();
        Assert.Equal(PlayState.Playing, main.state);
        Assert.True(Player.RunUntil(() => steps.Count == 3, 60));
        Assert.Equal("end", steps[2]);
        Assert.Equal(PlayState.Playing, outro.state);
        Assert.Equal(DirectorWrapMode.Loop, main.extrapolationMode);
    }
}
