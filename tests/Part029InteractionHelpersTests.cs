using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// The 3D scene's and the UI's helpers of part 029's files E to L: input relayed to the scene's
/// events (mouse, MRTK hands and pointers, UI drags), the interactive IO list from the backend
/// stand-in, the IK weight, the procedure's end summary, designer scripts, meshes reloaded from the
/// exported file, and the UI helpers (tab between fields, the 3D keyboard, the lower page toggles,
/// smoothed lines, fitted images, look-at, the trigger key).
/// </summary>
public class Part029InteractionHelpersTests
{
    private static List<string> Record(params (string Name, UnityEvent Event)[] events)
    {
        var seen = new List<string>();
        foreach (var (name, unityEvent) in events)
        {
            unityEvent.AddListener(() => seen.Add(name));
        }
        return seen;
    }

    [Fact]
    public void MouseOnAPart_IsForwardedFromItsColliderToTheInteractiveObject_WhichTakesOnePressUntilEnabledAgain()
    {
        Player.Reset();
        ApplicationConfig.SystemMode = SystemMode.Interact;
        var part = new GameObject("Valve").AddComponent<InteractiveObject>();
        var collider = new GameObject("Valve Collider", typeof(BoxCollider)).AddComponent<ForwardMouseEvents>();
        collider.ForwadMouseEventsGameObject = part.gameObject;
        part.ColliderRef = collider.GetComponent<BoxCollider>();
        List<string> seen = Record(("enter", part.OnTouchEnterEvent = new UnityEvent()), ("down", part.OnTouchDownEvent = new UnityEvent()),
            ("up", part.OnTouchUpEvent = new UnityEvent()), ("exit", part.OnTouchExitEvent = new UnityEvent()));
        Player.Step();

        // The engine sends the mouse's messages to the collider under it.
        foreach (string message in new[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseDown", "OnMouseExit" })
        {
            collider.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
        Assert.Equal(new[] { "enter", "down", "up", "exit" }, seen);
        Assert.False(part.ColliderRef.enabled);

        part.gameObject.SetActive(false);
        part.gameObject.SetActive(true);
        collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        Assert.Equal("down", seen.Last());
    }

    [Fact]
    public void HandsAndPointers_RaiseTheSameEventsAsTheMouse_AndAPointerPressMarksItsHitPoint()
    {
        Player.Reset();
        new GameObject("MixedRealityToolkit").AddComponent<MixedRealityToolkit>();
        var part = new GameObject("Lever", typeof(BoxCollider)).AddComponent<InteractiveObjectEvents>();
        part.transform.position = new Vector3(1, 2, 3);
        List<string> seen = Record(("enter", part.OnTouchEnterEvent = new UnityEvent()), ("down", part.OnTouchDownEvent = new UnityEvent()),
            ("up", part.OnTouchUpEvent = new UnityEvent()), ("exit", part.OnTouchExitEvent = new UnityEvent()), ("enabled", part.OnEnabledEvent = new UnityEvent()));
        new GameObject("Hit Point Test").AddComponent<HitPointTest>();
        Player.Step();
        seen.Clear();

        CoreServices.InputSystem.RaiseFocusEnter(part.gameObject);
        CoreServices.InputSystem.RaiseTouchStarted(part.gameObject, part.transform.position);
        CoreServices.InputSystem.RaiseTouchCompleted(part.gameObject, part.transform.position);
        CoreServices.InputSystem.RaisePointerDown(part.gameObject);
        CoreServices.InputSystem.RaisePointerUp(part.gameObject);
        CoreServices.InputSystem.RaiseFocusExit(part.gameObject);

        Assert.Equal(new[] { "enter", "down", "up", "down", "up", "exit" }, seen);
        var mark = Object.FindObjectsOfType<MeshFilter>().Single(filter => filter.transform.localScale == Vector3.one * 0.01f);
        Assert.Equal(new Vector3(1, 2, 3), mark.transform.position);
    }

    [Fact]
    public void UiRelays_ADragInsideAScrollReachesTheHub_AndTheInvokerRunsTheEventOfTheId()
    {
        Player.Reset();
        var hub = new GameObject("Central Hub", typeof(RectTransform)).AddComponent<ForwardUIEvents>();
        hub.OnBeginDragForward = new PointerEventDataUnityEvent();
        hub.OnDragForward = new PointerEventDataUnityEvent();
        hub.OnEndDragForward = new PointerEventDataUnityEvent();
        var drags = new List<Vector2>();
        hub.OnDragForward.AddListener(data => drags.Add(data.position));
        var invoker = new GameObject("Invoker").AddComponent<Invoker>();
        var fired = new List<int>();
        invoker.Events = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
        invoker.Events[1].AddListener(() => fired.Add(1));
        Player.Step();

        ExecuteEvents.Execute(hub.gameObject, new PointerEventData(null) { position = new Vector2(5, 7) }, ExecuteEvents.dragHandler);
        invoker.InvokeEvent(1);
        invoker.InvokeEvent(2);

        Assert.Equal(new[] { new Vector2(5, 7) }, drags);
        Assert.Equal(new[] { 1 }, fired);
    }

    [Fact]
    public void InteractiveIoList_GroupsTheProjectsActionsUnderTheirPathsHeaders_SearchesThem_AndGivesTheChosenOne()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        foreach (var (path, name) in new[] { ("Pump/Valves", "Open inlet"), ("Pump/Valves", "Close inlet"), ("Pump", "Start motor") })
        {
            backend.Store.Add("interactiveIOs", new JObject { ["Workspace"] = "acme", ["ProjectRef"] = "p-pumps", ["InteractiveStepID"] = name, ["InteractiveIOPath"] = path, ["ActionName"] = name });
        }
        var list = Part029ELHost.Inactive<InteractiveIoListManager>("Interactive IO List");
        list.ListContentBase = TestHost.Child("Content", list.transform).transform;
        list.SearchInput = TestHost.Child("Search", list.transform).AddComponent<InputField>();
        var header = Part029ELHost.Inactive<ListItemHeader>("Header");
        header.HeaderText = TestHost.Child("Title", header.transform).AddComponent<Text>();
        header.OnEmptyHide = new UnityEvent();
        header.OnShow = new UnityEvent();
        header.OnOpen = new UnityEvent();
        header.OnClose = new UnityEvent();
        list.GroupHeaderItemPrefab = Part029ELHost.Prefab(header).gameObject;
        var item = Part029ELHost.Inactive<InteractiveIoListItem>("Item", list.transform);
        item.StepNameText = TestHost.Child("Name", item.transform).AddComponent<Text>();
        item.ManagerRef = list;
        list.ListItemPrefab = item;
        list.AllInteractiveIoListItems = new List<InteractiveIoListItem>();
        list.AllInteractiveIoHeaders = new List<ListItemHeader>();
        list.OnTextUpdate = new UnityEvent();
        list.gameObject.SetActive(true);

        Assert.True(Player.RunUntil(() => list.AllInteractiveIoListItems.Count == 3, 3000));
        Transform valves = list.ListContentBase.Find("Pump").Find("Valves");
        Assert.Equal(new[] { "Close inlet", "Open inlet" }, valves.Cast<Transform>().Select(t => t.name).Where(n => n.EndsWith("inlet")).OrderBy(n => n));
        Assert.Equal("Start motor", list.ListContentBase.Find("Pump").Cast<Transform>().Single(t => t.GetComponent<InteractiveIoListItem>()).GetComponent<InteractiveIoListItem>().StepNameText.text);

        list.SearchInput.text = "OPEN";
        Player.Step();
        Assert.Equal(new[] { "Open inlet" }, list.AllInteractiveIoListItems.Where(i => i.gameObject.activeSelf).Select(i => i.name));

        InteractiveIO chosen = null;
        list.OpenPanelForSelect(new System.Action<InteractiveIO>(io => chosen = io));
        list.AllInteractiveIoListItems.Single(i => i.name == "Open inlet").OnSelected();
        Assert.Equal("Pump/Valves", chosen.InteractiveIOPath);
        Assert.False(list.IsPanelOpen);
    }

    [Fact]
    public void Ik_TheSolversWeightFollowsTheSetWeightEveryFrame()
    {
        Player.Reset();
        var arm = new GameObject("Arm").AddComponent<RootMotion.FinalIK.LimbIK>();
        var extender = new GameObject("IK Extender").AddComponent<IkExtander>();
        extender.LimbIkRef = arm;
        extender.LimbIkWeight = 0.25f;
        Player.Step();
        Assert.Equal(0.25f, arm.GetIKSolver().IKPositionWeight);
        arm.GetIKSolver().SetIKPositionWeight(1);
        extender.LimbIkWeight = 0.6f;
        Player.Step();
        Assert.Equal(0.6f, arm.GetIKSolver().IKPositionWeight);
    }

    [Fact]
    public void EndSummary_ShowsTheRunsStatistics_AndStartOverRestartsOnceUntilShownAgain()
    {
        Player.Reset();
        TestHost.NewThemeManager();
        var summary = Part029ELHost.Inactive<EndNodePnl>("End Node Panel");
        summary.gameObject.AddComponent<CanvasGroup>();
        summary.gameObject.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        summary.durationTxt = TestHost.Child("Duration", summary.transform).AddComponent<TextMeshProUGUI>();
        summary.stepsTxt = TestHost.Child("Steps", summary.transform).AddComponent<TextMeshProUGUI>();
        summary.mediaTxt = TestHost.Child("Media", summary.transform).AddComponent<TextMeshProUGUI>();
        var startOver = Part029ELHost.Inactive<FrontlineButton>("Start Over", summary.transform);
        startOver.gameObject.SetActive(true);
        SetField(summary, "startOverButton", startOver);
        ScriptableObject restart = WireEvents(summary)["restartProcedureEvent"];
        int restarts = 0;
        ((Frontline.ScriptableData.Events.ScriptableEvent)restart).Event += () => restarts++;
        summary.gameObject.SetActive(true);
        var stats = new ProcedureRunStatistics { stepsViewed = 7, mediaAdded = 2 };
        stats.EndMeasure();

        summary.openPanel(true);
        summary.SetFromData(stats);
        Assert.Equal(("7", "2", stats.GetProcedureDuration()), (summary.stepsTxt.text, summary.mediaTxt.text, summary.durationTxt.text));
        Assert.Equal(1f, summary.GetComponent<CanvasGroup>().alpha);

        startOver.Click();
        Assert.False(startOver.enabled);
        summary.openPanel(true);
        Assert.True(startOver.enabled);
        Assert.Equal(1, restarts);
    }

    [Fact]
    public void DesignerScript_RunsItsStartAndUpdateCode_AndReachesItsOwnEventsThroughThis()
    {
        Player.Reset();
        new GameObject("FL Code Engine").AddComponent<FLCodeEngineManager>();
        var script = Part029ELHost.Inactive<FLCodeScript>("Door Script");
        var opened = new List<string>();
        script.OnStringEvent.AddListener(opened.Add);
        script.OnEvents.Add(new UnityEvent());
        var started = Record(("started", script.OnEvents[0]));
        script.OnScriptStart = "var frames = 0; _this.ExecuteEvent(0);";
        script.OnScriptUpdate = "frames++; if (frames == 3) { _this.ExecuteStringEvent('opened after ' + frames); }";
        script.gameObject.SetActive(true);

        // The start code reaches its own component through _this too.
        Player.Step();
        Assert.Equal(new[] { "started" }, started);

        Player.RunFrames(4);

        Assert.Equal(new[] { "opened after 3" }, opened);
        Assert.Equal(new[] { "started" }, started);
    }

    [Fact]
    public void Meshes_EmptyFiltersGetTheirMeshesFromTheExportedFile_AndFilledOnesAreKept()
    {
        Player.Reset();
        string folder = FreshDataFolder();
        var exporter = new GameObject("Exporter").AddComponent<FrontlineExporter>();
        var model = new GameObject("Model");
        MeshFilter Part(string name) => new GameObject(name, typeof(MeshFilter)).GetComponent<MeshFilter>();
        MeshFilter housing = Part("Housing"), impeller = Part("Impeller"), shaft = Part("Shaft");
        foreach (MeshFilter part in new[] { housing, impeller, shaft })
        {
            part.transform.SetParent(model.transform);
        }
        var quad = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right, Vector3.one }, triangles = new[] { 0, 1, 2, 2, 1, 3 } };
        var triangle = new Mesh { vertices = new[] { Vector3.zero, Vector3.forward, Vector3.right }, triangles = new[] { 0, 1, 2 } };
        byte[] first = TELVOZO.MeshTools.MeshSerializer.SerializeMesh(quad), second = TELVOZO.MeshTools.MeshSerializer.SerializeMesh(triangle);
        string file = Path.Combine(folder, "Meshes.frontline");
        File.WriteAllBytes(file, first.Concat(second).ToArray());
        exporter.meshEntries = new List<MeshMap>
        {
            new MeshMap { MeshId = 1, MeshFilterRef = housing, Offset = 0, Size = first.Length },
            new MeshMap { MeshId = 2, MeshFilterRef = impeller, Offset = first.Length, Size = second.Length },
            new MeshMap { MeshId = 3, MeshFilterRef = shaft, Offset = 0, Size = first.Length }
        };
        var kept = new Mesh { vertices = new[] { Vector3.one } };
        shaft.sharedMesh = kept;
        ApplicationConfig.MeshAssetFilePath = file;
        Player.Step();

        ApplicationConfig.invokeGetMeshes(new List<GameObject> { model });

        Assert.Equal(4, housing.sharedMesh.vertices.Length);
        Assert.Equal(new[] { 0, 1, 2 }, impeller.sharedMesh.triangles);
        Assert.Same(kept, shaft.sharedMesh);
    }
}
