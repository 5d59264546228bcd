using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Managers.Panels;
using SELVEVIK.NodeTypes;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037's procedure editor and player pieces: the node graph (load, add, select, arrange, undo
/// and redo, save to the backend stand-in) and the pieces the steps play.
/// </summary>
public class Part037ProcedureEditorTests
{
    /// <summary>A node template as the editor scene holds one, inactive: image, mover, the entry point it copies.</summary>
    private static NodeUI NodePrefab(string name, int sidePanel, ProcedureIOSceneManager editor)
    {
        var root = new GameObject(name, typeof(RectTransform));
        root.SetActive(false);
        root.AddComponent<Image>();
        root.AddComponent<Mover>().ProcedureIoSceneM = editor;
        var entry = new GameObject("Exit", typeof(RectTransform));
        entry.transform.SetParent(root.transform, false);
        entry.SetActive(false);
        var node = root.AddComponent<NodeUI>();
        node.ConnectionsNode = new List<NodeEntryManager>();
        node.PrefabItem = entry.AddComponent<NodeEntryManager>();
        node.OnSelectedFN = new UnityEvent();
        node.OnDeselectFN = new UnityEvent();
        node.ReleventSidePanelID = sidePanel;
        node.CreateNodeConnectionOnStart = true;
        return node;
    }

    /// <summary>The editor scene: colours, canvas camera and grid, the main and step side panels, node prefabs, undo.</summary>
    internal static (ProcedureIOSceneManager editor, RedoUndoManager history, MainProcedureSidePanel main, SidePanelBase stepPanel) NewEditor()
    {
        Part037Host.Add<Defines>("Defines", ("NodeHighlightColor", Color.yellow), ("NodeNormalColor", Color.white));
        var camera = new GameObject("Canvas Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var grid = new GameObject("Grid", typeof(RectTransform)).GetComponent<RectTransform>();

        var editorObject = new GameObject("Procedure Editor");
        editorObject.SetActive(false);
        var editor = editorObject.AddComponent<ProcedureIOSceneManager>();
        var main = Part037Host.Add<MainProcedureSidePanel>("Main Side Panel",
            ("ProcedureName", new GameObject("Name").AddComponent<InputField>()),
            ("ProcedureTags", new GameObject("Tags").AddComponent<InputField>()),
            ("ProcedureIoSceneM", editor));
        var stepPanel = Part037Host.Add<SidePanelBase>("Step Side Panel");
        editor.CanvesGrid = grid;
        editor.CanvesCamera = camera;
        editor.MainProcedureSidePanel = main;
        editor.SidePanels = new[] { main, stepPanel };
        editor.AllAppPanels = new Panel[0];
        editor.NodePrefabs = new[] { NodePrefab("Start Node", 0, editor), NodePrefab("Step Node", 1, editor) };
        editor.VectorLineEnum = new[] { Vector3.zero, Vector3.left, Vector3.right };
        editor.OnReset = new UnityEvent();
        editorObject.SetActive(true);

        var history = Part037Host.Add<RedoUndoManager>("Redo Undo",
            ("ProcedureIOSceneManager", editor),
            ("ProcedureStateHistory", new List<SELVEVIK.Managers.ProcedureState>()),
            ("UndoBtns", new[] { new GameObject("Undo").AddComponent<Button>() }),
            ("RedoBtns", new[] { new GameObject("Redo").AddComponent<Button>() }),
            ("OnRedoUndoEvent", new UnityEvent()));
        Player.Step();
        return (editor, history, main, stepPanel);
    }

    private static void PressWithControl(KeyCode key)
    {
        Player.PressKey(KeyCode.LeftControl);
        Player.PressKey(key);
        Player.Step();
        Player.ReleaseKey(key);
        Player.Step();
        Player.ReleaseKey(KeyCode.LeftControl);
    }

    [Fact]
    public void TheEditorOpensAProcedure_AddsAStep_ArrangesIt_UndoesAndRedoesTheAdd_AndSavesTheGraph()
    {
        using var host = new Part037Host();
        host.SignIn();
        host.OpenProject("p-pumps");
        var (editor, history, main, stepPanel) = NewEditor();
        Assert.True(host.Errors.Count == 0, string.Join("\n", host.Errors));
        Assert.Single(editor.AllSceneNodes);

        var start = new Node { Identifier = "n-start", NodeType = 0 };
        start.ConnectionsData.Add(new ConnectionData { ConnectedTo = "n-seal" });
        var opened = new Procedure { ProcedureIdentifier = "i-pump", ProcedureName = "Pump service", ParentFolder = "root" };
        opened.NestedNodes.Add(start);
        opened.NestedNodes.Add(new Node { Identifier = "n-seal", NodeType = 1, NodeCode = "SEAL" });
        editor.LoadProcedure(opened);
        Player.RunFrames(3);
        Assert.Equal("Pump service", main.ProcedureName.text);
        Assert.Equal(2, editor.AllSceneNodes.Count);

        editor.AutoArrange();
        NodeUI seal = editor.FindNodeByIdentifier("n-seal");
        Assert.Equal(editor.FindNodeByIdentifier("n-start").transform.position.y - editor.AutoArrangenextStepDistance, seal.transform.position.y);

        editor.AddNewNode(1);
        Player.RunFrames(2);
        Assert.Equal(3, editor.AllSceneNodes.Count);
        NodeUI added = editor.AllSceneNodes[2];
        Assert.Same(added, ProcedureIOSceneManager.ActiveNode);
        Assert.True(stepPanel.IsPanelOpen);

        history.SetHistoryEnabledState(true);
        PressWithControl(KeyCode.Z);
        Assert.Equal(2, editor.AllSceneNodes.Count);
        PressWithControl(KeyCode.Y);
        Assert.Equal(3, editor.AllSceneNodes.Count);

        main.ProcedureName.text = "Pump seal service";
        main.OnTextChanged();
        editor.SaveProcedure();
        Assert.True(Player.RunUntil(() => host.Backend.Store.All("items").Any(i => (string)i["ProcedureIdentifier"] == "i-pump"), 3000));
        JObject saved = host.Backend.Store.All("items").Single(i => (string)i["ProcedureIdentifier"] == "i-pump");
        Assert.Equal(("Pump seal service", "p-pumps", 3), ((string)saved["ProcedureName"], (string)saved["ProjectRef"], ((JArray)saved["NestedNodes"]).Count));
        Assert.Equal("n-seal", (string)saved["NestedNodes"][0]["ConnectionsData"][0]["ConnectedTo"]);
    }

    [Fact]
    public void AnInteractionStepTakesItsTimelinesLength_IsSyncedUnderItsHierarchyPath_AndDeletedFromTheServer()
    {
        using var host = new Part037Host();
        host.SignIn();
        host.OpenProject("p-pumps");
        var category = new GameObject("Pumps");
        category.transform.SetParent(new GameObject("Interactions").transform, false);
        category.transform.parent.SetParent(new GameObject("Scene").transform, false);
        var stepObject = new GameObject("Open Valve");
        stepObject.transform.SetParent(category.transform, false);
        stepObject.SetActive(false);
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<ActivationTrack>("Valve").CreateDefaultClip().duration = 3;
        stepObject.AddComponent<PlayableDirector>().playableAsset = timeline;
        var step = stepObject.AddComponent<SELVEVIK.Procedure.InteractiveIOUI>();
        step.InteractiveIORef = new SELVEVIK.Data.InteractiveIO();
        step.OnActivate = new UnityEvent();
        step.OnDeactivate = new UnityEvent();
        step.ToggleStates = new UnityEventBool();
        stepObject.SetActive(true);
        Player.Step();
        Assert.Equal(3f, step.InteractionLength);

        step.CreateID();
        step.UpdateIOUIInfo();
        bool synced = false;
        step.SyncToServer(() => synced = true);
        Part037Host.Await(() => synced);
        JObject stored = host.Backend.Store.All("interactiveIOs").Single();
        Assert.Equal(("Open Valve", "Interactions/Pumps/", "p-pumps"), ((string)stored["ActionName"], (string)stored["InteractiveIOPath"], (string)stored["ProjectRef"]));

        step.DeleteFromServer();
        Assert.True(Player.RunUntil(() => !host.Backend.Store.All("interactiveIOs").Any(), 3000));
    }

    [Fact]
    public void ASpokenStepsClipIsKeptAsAFile_AndTheNextSessionGetsItBackByItsText()
    {
        using var host = new Part037Host(false);
        var first = new GameObject("TTS Cache").AddComponent<SELVEVIK.TTSCache>();
        Player.Step();
        AudioClip spoken = AudioClip.Create("speech", 4, 2, 22050, false);
        spoken.SetData(new[] { 0.1f, -0.1f, 0.2f, -0.2f, 0.3f, -0.3f, 0.4f, -0.4f }, 0);
        first.Save("Close the valve", spoken);
        Object.DestroyImmediate(first.gameObject);

        var next = new GameObject("TTS Cache").AddComponent<SELVEVIK.TTSCache>();
        Player.Step();
        AudioClip cached = next.GetClip("Close the valve");
        Assert.Equal((4, 2, 22050), (cached.samples, cached.channels, cached.frequency));
        var samples = new float[8];
        cached.GetData(samples, 0);
        Assert.Equal(new[] { 0.1f, -0.1f, 0.2f, -0.2f, 0.3f, -0.3f, 0.4f, -0.4f }, samples);
        Assert.Null(next.GetClip("Open the valve"));
    }

    /// <summary>The step media panel as the procedure scene holds it, its parts and assets wired, awake.</summary>
    private static SELVEVIK.RuntimeManagment.Managers.NodeMediaViewer NewMediaViewer(out Transform fullscreen)
    {
        var panel = new GameObject("Media Panel", typeof(RectTransform)).transform;
        fullscreen = new GameObject("Fullscreen Media Holder", typeof(RectTransform)).transform;
        var viewerObject = TestHost.Child("Node Media Viewer", panel, false);
        viewerObject.AddComponent<VerticalLayoutGroup>();
        var viewer = viewerObject.AddComponent<SELVEVIK.RuntimeManagment.Managers.NodeMediaViewer>();
        Transform root = viewerObject.transform;
        viewer.ImageHolder = TestHost.Child("Image", root).AddComponent<Image>();
        viewer.VideoHolder = TestHost.Child("Video", root);
        viewer.PdfHolder = TestHost.Child("Pdf", root);
        viewer.PdfViewerHolder = TestHost.Child("Pdf Viewer", root);
        viewer.PdfViewer = viewer.PdfViewerHolder.AddComponent<Paroxe.PdfRenderer.PDFViewer>();
        viewer.ControlsGo = TestHost.Child("Controls", root);
        viewer.GifHolder = TestHost.Child("Gif", root);
        viewer.GifPlayerPanel = TestHost.Child("Gif Player", viewer.GifHolder.transform).AddComponent<ProGifPlayerPanel>();
        viewer.AmounSlider = TestHost.Child("Amount", root).AddComponent<Slider>();
        viewer.VideoControlsViewer = TestHost.Child("Video Controls", root, false).AddComponent<VideoControlsViewer>();
        viewer.OnLoadAttachment = new UnityEvent();
        FrontlineButton next = TestHost.Child("Next", root).AddComponent<FrontlineButton>();
        FrontlineButton back = TestHost.Child("Back", root).AddComponent<FrontlineButton>();
        FrontlineButton openPdf = TestHost.Child("Open Pdf", root).AddComponent<FrontlineButton>();
        viewer.nextMediaButtons = new List<FrontlineButton> { next };
        viewer.backMediaButtons = new List<FrontlineButton> { back };
        Part037Host.Set(viewer, "openPdfButton", openPdf);
        Part037Host.WireAssets(viewer);
        Part037Host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<Transform>>(viewer, "fullscreenMediaHolder").Value = fullscreen;
        Part037Host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(viewer, "isProcedureOpen").Value = true;
        viewerObject.SetActive(true);
        Player.Step();
        return viewer;
    }

    [Fact]
    public void TheMediaPanelShowsAStepsPicture_ThenItsPdfOpenedFullScreenFromTheServer()
    {
        using var host = new Part037Host();
        host.SignIn();
        FileSchema picture = null, manual = null;
        SELVEVIK.NetworkManager.NetworkManager.SendFileToServer(new Texture2D(40, 20).EncodeToPNG(), "seal.png").Then(f => picture = f);
        SELVEVIK.NetworkManager.NetworkManager.SendFileToServer(new byte[] { 37, 80, 68, 70, 45 }, "seal.pdf").Then(f => manual = f);
        Part037Host.Await(() => picture != null && manual != null);

        var viewer = NewMediaViewer(out Transform fullscreen);
        Transform root = viewer.transform;
        FrontlineButton next = viewer.nextMediaButtons[0], back = viewer.backMediaButtons[0];
        FrontlineButton openPdf = Part037Host.Get<FrontlineButton>(viewer, "openPdfButton");

        var step = new Node { Identifier = "n-seal" };
        step.legacyNodeMediaFilesRefs.Add(picture);
        step.legacyNodeMediaFilesRefs.Add(manual);
        Part037Host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<Node>>(viewer, "activeProcedureNode").Value = step;
        Assert.True(Player.RunUntil(() => viewer.ImageHolder.sprite != null, 3000));
        Assert.Equal((40, 20), (viewer.ImageHolder.sprite.texture.width, viewer.ImageHolder.sprite.texture.height));
        Assert.True(next.gameObject.activeSelf);
        Assert.False(back.gameObject.activeSelf);

        next.Click();
        Assert.True(viewer.PdfHolder.activeSelf);
        Assert.False(viewer.ImageHolder.gameObject.activeSelf);
        Assert.True(openPdf.gameObject.activeSelf);
        openPdf.Click();
        Assert.Same(fullscreen, root.parent);
        Assert.True(Player.RunUntil(() => viewer.PdfViewer.IsLoaded, 3000));
        Assert.Equal(new byte[] { 37, 80, 68, 70, 45 }, viewer.PdfViewer.DataBuffer);
        Assert.False(openPdf.gameObject.activeSelf);
    }

    [Fact]
    public void APanelsAnimationOpensForwardToItsEnd_AndClosesBackToItsStart_TellingWhenEachIsDone()
    {
        using var host = new Part037Host(false);
        var clip = new AnimationClip { name = "Slide" };
        clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 100)));
        var panel = new GameObject("Panel");
        panel.SetActive(false);
        panel.AddComponent<Animation>().clip = clip;
        var animation = panel.AddComponent<SELVEVIK.Tools.PlayAnim>();
        animation.OnOpen = new UnityEvent();
        animation.OnClose = new UnityEvent();
        animation.OnOpenDone = new UnityEvent();
        animation.OnCloseDone = new UnityEvent();
        var done = new List<string>();
        animation.OnOpenDone.AddListener(() => done.Add("opened"));
        animation.OnCloseDone.AddListener(() => done.Add("closed"));
        panel.SetActive(true);
        Player.Step();

        animation.Toggle();
        Assert.True(Player.RunUntil(() => done.Count == 1, 3000));
        Assert.Equal(new[] { "opened" }, done);
        Assert.True(animation.isopend);
        animation.Toggle();
        Assert.True(Player.RunUntil(() => done.Count == 2, 3000));
        Assert.Equal("closed", done[1]);
        Assert.False(animation.isopend);
    }

    private static PlayableDirector NewDirector(string name, double seconds)
    {
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<ActivationTrack>("Part").CreateDefaultClip().duration = seconds;
        var director = new GameObject(name).AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        return director;
    }

    [Fact]
    public void ADirectorIsScrubbedForwardToItsEndOnOpen_AndBackToItsStartOnClose()
    {
        using var host = new Part037Host(false);
        PlayableDirector director = NewDirector("Cover", 0.25);
        var scrub = Part037Host.Add<PlayAnimPD>("Cover Toggle", ("PDRef", director), ("OnOpen", new UnityEvent()), ("OnClose", new UnityEvent()));
        Player.Step();
        Assert.Equal(0.25f, scrub.Duration);

        scrub.open();
        Player.RunFrames(30);
        Assert.Equal(0.25f, scrub.AnimTime);
        Assert.True(director.time >= 0.25);
        scrub.Close();
        Player.RunFrames(30);
        Assert.Equal(0f, scrub.AnimTime);
        Assert.True(director.time <= 0);

        // Its toggle opens it, and a second toggle closes it again.
        scrub.Toggle();
        Player.RunFrames(30);
        Assert.Equal(0.25f, scrub.AnimTime);
        scrub.Toggle();
        Player.RunFrames(30);
        Assert.Equal(0f, scrub.AnimTime);
    }

    [Fact]
    public void ADirectorsPlayButtonPlaysAndPauses_AndAForcedTimeHoldsTheDirectorThere()
    {
        using var host = new Part037Host(false);
        PlayableDirector director = NewDirector("Pump", 2);
        director.Play();
        director.Pause();
        var extender = Part037Host.Add<PlayableDirectorExtender>("Pump Controls", ("PlayableDirectorRef", director));
        Player.Step();
        Assert.False(extender.IsPlaying);

        extender.TogglePlay();
        Assert.True(extender.IsPlaying);
        extender.TogglePlay();
        Assert.Equal((PlayState.Paused, false), (director.state, extender.IsPlaying));

        extender.ForcedTime = 1.5f;
        extender.ForceTime = true;
        Player.Step();
        Assert.Equal(1.5, director.time, 3);
        extender.ResetPD();
        Assert.Equal(0, director.time, 3);
    }

    [Fact]
    public void TheVideoPageFillsTheScreenWithTheVideoInItsMiddleAndAnExitButton_AndClosingPutsItBack()
    {
        using var host = new Part037Host(false);
        var viewer = NewMediaViewer(out _);
        var page = new GameObject("Video Page Holder", typeof(RectTransform)).transform;
        var exit = TestHost.Child("X", viewer.transform, false).GetComponent<RectTransform>();
        exit.gameObject.AddComponent<LayoutElement>();
        viewer.gameObject.AddComponent<LayoutElement>();
        viewer.VideoHolder.AddComponent<LayoutElement>();
        var rect = (RectTransform)viewer.transform;
        rect.anchorMin = new Vector2(0.1f, 0.2f);
        Transform panel = rect.parent;
        var videoPage = viewer.gameObject.AddComponent<SELVEVIK.RuntimeManagment.Managers.VideoPlayPage>();
        videoPage.newParent = page;
        videoPage.XButton = exit;
        Player.Step();

        videoPage.OpenVideoPage();
        Assert.True(videoPage.IsFullScreenMode);
        Assert.Same(page, rect.parent);
        Assert.Equal((Vector2.zero, Vector2.one), (rect.anchorMin, rect.anchorMax));
        var video = (RectTransform)viewer.VideoHolder.transform;
        Assert.Equal((new Vector2(0.25f, 0), new Vector2(0.75f, 1)), (video.anchorMin, video.anchorMax));
        Assert.True(exit.gameObject.activeSelf);

        videoPage.CloseVideoPage();
        Assert.False(videoPage.IsFullScreenMode);
        Assert.Same(panel, rect.parent);
        Assert.Equal(new Vector2(0.1f, 0.2f), rect.anchorMin);
        Assert.False(exit.gameObject.activeSelf);
    }

    [Fact]
    public void TheEditorSceneTheStartBuildsOpensANewProcedureWithItsStartNode_AddsSteps_AndUndoesTheLast()
    {
        Player.Reset();
        var errors = TestHost.CollectErrors();
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.EditorSceneName);
        Player.RunFrames(3);
        ProcedureIOSceneManager editor = ProcedureIOSceneManager.Instance;
        Assert.Equal("New Procedure", editor.ActiveProcedure.ProcedureName);
        Assert.Single(editor.AllSceneNodes);

        editor.AddNewNode(1);
        Player.RunFrames(2);
        editor.AddNewNode(1);
        Player.RunFrames(2);
        Assert.Equal(3, editor.AllSceneNodes.Count);
        // Nodes added within the same second still get identifiers of their own.
        Assert.Equal(3, editor.AllSceneNodes.Select(node => node.ThisNodeInfo.Identifier).Distinct().Count());
        // A step's exit (one more, as its side panel adds one) is labelled with its connection's name and follows a rename.
        NodeUI step = editor.AllSceneNodes.Last();
        step.ThisNodeInfo.ConnectionsData.Add(new ConnectionData { ConnectionName = "Next" });
        step.UpdateConnectionsNodes();
        Player.RunFrames(2);
        Assert.Equal("Next", step.ConnectionsNode.Last().GetComponent<Text>().text);
        step.ThisNodeInfo.ConnectionsData.Last().ConnectionName = "Seal fitted";
        Player.Step();
        Assert.Equal("Seal fitted", step.ConnectionsNode.Last().GetComponent<Text>().text);
        RedoUndoManager.Instance.SetHistoryEnabledState(true);
        PressWithControl(KeyCode.Z);
        Assert.Equal(2, editor.AllSceneNodes.Count);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TheInfoPanelShowsTheProceduresDescription_AndATypedOneIsKeptWithAnUndoPoint()
    {
        Player.Reset();
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.EditorSceneName);
        Player.RunFrames(3);
        ProcedureIOSceneManager editor = ProcedureIOSceneManager.Instance;
        editor.ActiveProcedure.ProcedureDescription = "Replace the pump's seal";
        RedoUndoManager.Instance.SetHistoryEnabledState(true);
        int points = RedoUndoManager.Instance.ProcedureStateHistory.Count;

        editor.ShowPanel(2, null);
        var info = (SELVEVIK.Managers.Panels.ProcedureInfoSidePanel)editor.SidePanels[2];
        Assert.True(info.IsPanelOpen);
        Assert.Equal("Replace the pump's seal", info.ProcedureDescriptionInput.text);

        info.ProcedureDescriptionInput.ActivateInputField();
        info.ProcedureDescriptionInput.TypeKeys(" and its gasket");
        info.ProcedureDescriptionInput.DeactivateInputField();
        Assert.Equal("Replace the pump's seal and its gasket", editor.ActiveProcedure.ProcedureDescription);
        Assert.Equal("Description Text Changed", RedoUndoManager.Instance.ProcedureStateHistory.Last().ActionName);
        Assert.Equal(points + 1, RedoUndoManager.Instance.ProcedureStateHistory.Count);
    }
}
