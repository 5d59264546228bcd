using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Parts 016 and 010: a digital twin's object targets. Saved by the editor (the preview pictures
/// uploaded, then the list) and fetched back with their pictures, against the backend's stand-in;
/// then played: the twin's targets requested at start, one tracker per target with the parts it
/// tracks, a procedure step switching the target, and the scene reset when AR closes.
/// </summary>
public class Part016ObjectTargetsTests
{
    private static Texture2D Picture(Color color)
    {
        var texture = new Texture2D(4, 2);
        texture.SetPixels(Enumerable.Repeat(color, 8).ToArray());
        texture.Apply();
        return texture;
    }

    /// <summary>The twin scene's network half of the object targets, its events and variables wired.</summary>
    private static (ObjectTargetNetworkDataManager Manager, Dictionary<string, ScriptableObject> Events) NetworkManager(ScriptableStringVariable twinId, bool showUnpublished)
    {
        var host = new GameObject("Object Target Network Data");
        host.SetActive(false);
        var manager = host.AddComponent<ObjectTargetNetworkDataManager>();
        SetField(manager, "activeDigitalTwinId", twinId);
        SetField(manager, "isEditingPartsCatalog", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        var unpublished = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        unpublished.Value = showUnpublished;
        SetField(manager, "isShowUnpublished", unpublished);
        SetField(manager, "isLoadingObjectTargetItems", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        Dictionary<string, ScriptableObject> events = WireEvents(manager);
        host.SetActive(true);
        Player.Step();
        return (manager, events);
    }

    [Fact]
    public void TheEditorsSaveUploadsThePreviewsThenTheList_AndTheTargetsComeBackWithTheirPictures()
    {
        using var host = new Part037Host();
        host.SignIn();
        var twinId = ScriptableObject.CreateInstance<ScriptableStringVariable>();
        twinId.Value = "dt-pump";
        var (_, events) = NetworkManager(twinId, true);
        int saved = 0, failed = 0;
        ((ScriptableEvent)events["digitalTwinComponentSaveFinishedEvent"]).Event += () => saved++;
        ((ScriptableEvent)events["digitalTwinSaveFailedEvent"]).Event += () => failed++;

        var valve = new ObjectTargetItem { ObjectTargetName = "Valve", AffectedPartsId = new List<string> { "p-1" } };
        Raise(events["saveObjectTargetItemsEvent"], new List<ObjectTargetItem> { valve });
        Assert.Equal(1, failed);
        Assert.Contains(MaterialUI.ToastManager.Toasts, toast => toast.content.Contains("missing target's shapes"));
        // With the shape's picture but not the affected parts' the save is refused as well.
        valve.TargetPreviewImage = Picture(Color.red);
        Raise(events["saveObjectTargetItemsEvent"], new List<ObjectTargetItem> { valve });
        Assert.Equal(2, failed);

        valve.TargetPreviewImage = Picture(Color.red);
        valve.AffectedPartsPreviewImage = Picture(Color.blue);
        Raise(events["saveObjectTargetItemsEvent"], new List<ObjectTargetItem> { valve });
        Part037Host.Await(() => saved == 1);
        Assert.Equal(2, host.Backend.Store.All("files").Count(file => ((string)file["FileName"]).StartsWith(valve.ObjectTargetItemId)));
        JObject item = (JObject)host.Backend.Store.All("objectTargets").Single()["Items"].Single();
        Assert.Equal("Valve", (string)item["ObjectTargetName"]);
        Assert.Equal(valve.TargetPreviewImageLink, (string)item["TargetPreviewImage"]);
        Assert.StartsWith(host.Backend.Address, valve.TargetPreviewImageLink);

        List<ObjectTargetItem> received = null;
        ((ScriptableEvent<List<ObjectTargetItem>>)events["receiveNetworkDataEvent"]).Event += items => received = items;
        Raise(events["requestDataByObjectTargetItemEvent"], "dt-pump");
        Part037Host.Await(() => received != null);
        ObjectTargetItem back = received.Single();
        Assert.Equal(valve.ObjectTargetItemId, back.ObjectTargetItemId);
        Assert.Equal(new List<string> { "p-1" }, back.AffectedPartsId);
        Assert.Equal(Color.red, back.TargetPreviewImage.GetPixel(0, 0));
        Assert.Equal(Color.blue, back.AffectedPartsPreviewImage.GetPixel(1, 1));

        // A target whose preview the server no longer has (its address answers 404) still comes,
        // with a blank picture.
        item["TargetPreviewImage"] = host.Backend.Address + "/FileIO/files/gone/gone.png";
        received = null;
        Raise(events["requestDataByObjectTargetItemEvent"], "dt-pump");
        Part037Host.Await(() => received != null);
        Assert.Equal(1, received.Single().TargetPreviewImage.width);
        Assert.Equal(Color.blue, received.Single().AffectedPartsPreviewImage.GetPixel(1, 1));
    }

    /// <summary>The twin scene's object target player: its objects and the assets they share, by name.</summary>
    private sealed class TargetsScene
    {
        public Part037TwinRuntimeTests.Twin Twin;
        public PlayerObjectTargetController Controller;
        public readonly Dictionary<string, ScriptableObject> Assets = new Dictionary<string, ScriptableObject>();

        public T Asset<T>(string name) where T : ScriptableObject => (T)Assets[name];
    }

    /// <summary>
    /// Sets the named asset fields of the component to the scene's shared assets (a listener or
    /// invoker to its event), "field=asset" where the scene's reference has another name than the
    /// field; the other asset fields get assets of their own.
    /// </summary>
    private static void Share(Component component, TargetsScene scene, params string[] links)
    {
        foreach (string link in links)
        {
            string field = link.Split('=')[0], name = link.Split('=').Last();
            System.Type type = Get<object>(component, field)?.GetType() ?? component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType;
            System.Reflection.FieldInfo inner = type.GetField("_event", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            System.Type assetType = inner?.FieldType ?? type;
            // The project's own asset class of an abstract event or variable type.
            assetType = assetType.IsAbstract ? assetType.Assembly.GetTypes().Concat(typeof(PlayerObjectTargetController).Assembly.GetTypes()).First(t => !t.IsAbstract && assetType.IsAssignableFrom(t)) : assetType;
            if (!scene.Assets.TryGetValue(name, out ScriptableObject asset))
            {
                object current = Get<object>(component, field);
                asset = (inner != null && current != null ? inner.GetValue(current) : current) as ScriptableObject ?? ScriptableObject.CreateInstance(assetType);
                scene.Assets[name] = asset;
            }
            SetField(component, field, inner == null ? asset : System.Activator.CreateInstance(type, new object[] { asset }));
        }
        Part037Host.WireAssets(component);
    }

    /// <summary>
    /// The pump twin with its object targets published on the server: "Pump" (the default) tracking
    /// the seal for the housing, "Valve" tracking the impeller; the player's controller with the
    /// network and local data, the parts' integrator and the tracker prefab, as the twin scene holds them.
    /// </summary>
    private static TargetsScene OpenTwinWithTargets(Part037Host host)
    {
        host.SignIn();
        var scene = new TargetsScene { Twin = Part037TwinRuntimeTests.NewTwin() };
        string Id(Transform part) => part.GetComponent<SELVEVIK.Tools.InteractableObject>().Identifier;
        host.Backend.Store.Add("publishedObjectTargets", new JObject
        {
            ["Workspace"] = "acme", ["Model"] = "dt-pump",
            ["Items"] = new JArray(
                new JObject { ["ObjectTargetItemId"] = "t-valve", ["ObjectTargetName"] = "Valve", ["AffectedPartsId"] = new JArray(Id(scene.Twin.Impeller)), ["TargetPartsId"] = new JArray(Id(scene.Twin.Impeller)), ["ViewDistance"] = 2 },
                new JObject { ["ObjectTargetItemId"] = "t-pump", ["ObjectTargetName"] = "Pump", ["AffectedPartsId"] = new JArray(Id(scene.Twin.Housing)), ["TargetPartsId"] = new JArray(Id(scene.Twin.Seal)), ["DefaultTracker"] = true })
        });
        var twinId = ScriptableObject.CreateInstance<ScriptableStringVariable>();
        twinId.Value = "dt-pump";
        scene.Assets["activeDigitalTwinId"] = twinId;
        Assert.True(GlobalScriptableData.TryToGetScriptableVariable("All Object Tracking Managers", out ScriptableVariable<List<ObjectTrackingManager>> trackers));
        scene.Assets["allObjectTrackingManagers"] = trackers;
        var parts = ScriptableObject.CreateInstance<InteractableObjectIntegrationServiceImplementation>();
        scene.Assets["parts"] = parts;

        var tracker = Player.AsPrefab(new GameObject("ObjectTrackingManager"));
        tracker.SetActive(false);
        var manager = tracker.AddComponent<ObjectTrackingManager>();
        manager.BoundsTransform = new GameObject("Bounds");
        manager.BoundsTransform.transform.SetParent(tracker.transform, false);
        manager.BoundsOverride = manager.BoundsTransform.AddComponent<BoxCollider>();
        var integrator = tracker.AddComponent<ObjectTrackingManagerLegacyIntegrator>();
        SetField(integrator, "myObjectTrackingManager", manager);
        var targetParts = new GameObject("Target Parts");
        targetParts.transform.SetParent(tracker.transform, false);
        SetField(integrator, "targetPartsParent", targetParts);
        Share(integrator, scene, "allObjectTargetLegacyIntegrators", "isProcedureOpen", "isTargetSelectionEnabled", "isAROpen", "requestTargetPartsIdCreationEvent", "requestAffectedPartsGetEvent");
        scene.Asset<ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>>>("allObjectTargetLegacyIntegrators").Value = new Dictionary<string, ObjectTrackingManagerLegacyIntegrator>();
        tracker.SetActive(true);
        var library = ScriptableObject.CreateInstance<ScriptablePrefabLibraryVariable>();
        library.Value = new Dictionary<string, SELVEVIK.Data.AssetManagement.PrefabLibraryItem> { ["ObjectTrackingManager"] = new SELVEVIK.Data.AssetManagement.PrefabLibraryItem { name = "ObjectTrackingManager", prefab = tracker } };

        var objects = new GameObject("Object Targets");
        objects.SetActive(false);
        Share(objects.AddComponent<ObjectTargetInteractableObjectIntegrator>(), scene, "interactableObjectsIntegrationService=parts", "requestTargetPartsIdCreationEvent", "requestAffectedPartsGetEvent");
        var network = objects.AddComponent<ObjectTargetNetworkDataManager>();
        Share(network, scene, "activeDigitalTwinId", "requestDataByObjectTargetItemEvent=requestObjectTargetItemsByIDEvent", "receiveNetworkDataEvent");
        Share(objects.AddComponent<ObjectTargetLocalDataManager>(), scene, "activeDigitalTwinId", "requestObjectTargetItemsByIDEvent", "sendLocalDataEvent", "receiveLocalDataEvent", "isEditorMode");
        var history = ScriptableObject.CreateInstance<ObjectTargetHistoryImplementation>();
        SetField(history, "interactableObjectsIntegrationService", parts);
        scene.Controller = objects.AddComponent<PlayerObjectTargetController>();
        SetField(scene.Controller, "objectTargetsPrefabLibrary", library);
        SetField(scene.Controller, "objectTargetHistoryService", history);
        Share(scene.Controller, scene, "activeDigitalTwinId", "interactableObjectIntegrationService=parts", "requestObjectTargetItemsByIDEvent", "sendLocalDataEvent", "receiveLocalDataEvent", "receiveNetworkDataEvent",
            "allObjectTargetLegacyIntegrators", "isProcedureOpen", "isTargetSelectionEnabled", "isAROpen", "isEditorMode", "ObjectTargetNodeActivatedEvent", "requestResetSceneEvent", "activeObjectTargetItem", "activeProcedureNode", "requiresPlacementTutorial",
            "allObjectTrackingManagers", "objectTargetItemList", "isMainModelPlacedInAR");
        objects.SetActive(true);
        return scene;
    }

    private static ScriptableObject[] Globals() =>
        Part037TwinRuntimeTests.TwinGlobals().Append(Part037Host.NamedVariable("All Object Tracking Managers", new List<ObjectTrackingManager>())).ToArray();

    private static ObjectTrackingManagerLegacyIntegrator Tracker(TargetsScene scene, string id) =>
        scene.Asset<ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>>>("allObjectTargetLegacyIntegrators").Value[id];

    [Fact]
    public void AtStartTheTwinsTargetsAreFetched_AndEachGetsATrackerOnThePartsItTracks()
    {
        using var host = new Part037Host(true, Globals);
        TargetsScene scene = OpenTwinWithTargets(host);
        Part037Host.Await(() => scene.Asset<ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>>>("allObjectTargetLegacyIntegrators").Value.Count == 2);

        ObjectTrackingManagerLegacyIntegrator pump = Tracker(scene, "t-pump");
        Assert.Equal("Pump", pump.name);
        Assert.True(pump.MyObjectTrackingManager.IsMainTracker);
        Assert.False(Tracker(scene, "t-valve").MyObjectTrackingManager.IsMainTracker);
        Assert.Same(scene.Twin.Housing, pump.MyObjectTrackingManager.RootTransform);
        Assert.Equal(-2f, Tracker(scene, "t-valve").MyObjectTrackingManager.TrackingCameraDistance);
        // The tracked parts are hidden copies under the tracker, the model's own parts untouched.
        MeshFilter copy = pump.MyObjectTrackingManager.SubMeshes.Single();
        Assert.Equal("Seal", copy.name.Replace("(Clone)", ""));
        Assert.False(copy.GetComponent<MeshRenderer>().enabled);
        Assert.True(copy.transform.IsChildOf(pump.transform));
        Assert.True(scene.Twin.Seal.GetComponent<MeshRenderer>().enabled);
        // The targets are kept on the device for the next time, the default one first.
        Assert.Equal(new[] { "t-pump", "t-valve" }, scene.Asset<ScriptableVariable<List<ObjectTargetItem>>>("objectTargetItemList").Value.Select(item => item.ObjectTargetItemId));
    }

    private static T Of<T>(TargetsScene scene, string field) where T : ScriptableObject => Part037Host.Asset<T>(scene.Controller, field);

    [Fact]
    public void AnObjectTargetStepSwitchesTheTracker_AndGoingBackPutsTheTrackedPartsWhereTheyWere()
    {
        using var host = new Part037Host(true, Globals);
        TargetsScene scene = OpenTwinWithTargets(host);
        var active = Of<ScriptableVariable<ObjectTargetItem>>(scene, "activeObjectTargetItem");
        Part037Host.Await(() => scene.Asset<ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>>>("allObjectTargetLegacyIntegrators").Value.Count == 2);
        scene.Asset<ScriptableVariable<bool>>("isAROpen").Value = true;
        scene.Asset<ScriptableVariable<bool>>("isProcedureOpen").Value = true;
        Of<ScriptableVariable<SELVEVIK.Data.Node>>(scene, "activeProcedureNode").Value = new SELVEVIK.Data.Node { NodeType = (int)SELVEVIK.Data.Node.Type.ObjectTarget };
        Vector3 start = scene.Twin.Impeller.localPosition;

        Raise(scene.Assets["ObjectTargetNodeActivatedEvent"], "t-valve");
        Assert.Equal("t-valve", active.Value.ObjectTargetItemId);
        Assert.True(Tracker(scene, "t-valve").MyObjectTrackingManager.IsActive);
        Assert.True(scene.Asset<ScriptableVariable<bool>>("requiresPlacementTutorial").Value);
        Assert.False(scene.Asset<ScriptableVariable<bool>>("isTargetSelectionEnabled").Value);
        // A step naming no target of the twin leaves the tracker as it is.
        Raise(scene.Assets["ObjectTargetNodeActivatedEvent"], "t-none");
        Assert.Equal("t-valve", active.Value.ObjectTargetItemId);

        scene.Twin.Impeller.localPosition = start + new Vector3(0, 3, 0);
        Raise(Of<ScriptableEvent>(scene, "revertLastObjectTargetNodeEvent"));
        Assert.Equal(start, scene.Twin.Impeller.localPosition);
    }

    [Fact]
    public void ClosingARResetsTheScene()
    {
        using var host = new Part037Host(true, Globals);
        TargetsScene scene = OpenTwinWithTargets(host);
        var resets = new List<SELVEVIK.Data.ResetSceneConfig>();
        scene.Asset<ScriptableEvent<SELVEVIK.Data.ResetSceneConfig>>("requestResetSceneEvent").Event += resets.Add;
        var isAROpen = scene.Asset<ScriptableVariable<bool>>("isAROpen");
        isAROpen.Value = true;
        scene.Asset<ScriptableVariable<bool>>("isMainModelPlacedInAR").Value = true;
        Assert.Empty(resets);

        isAROpen.Value = false;
        SELVEVIK.Data.ResetSceneConfig reset = resets.Single();
        Assert.True(reset.ResetAR && reset.ResetCamera && reset.CloseAllPanels);
        Assert.False(scene.Asset<ScriptableVariable<bool>>("isMainModelPlacedInAR").Value);
    }
}
