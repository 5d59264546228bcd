using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the twin's parts as the model editors change them (copy and paste, export a part to a
/// file; delete and duplicate are the start's twin authoring test), as a step's interactions play
/// on them, and as a spreadsheet imported into the parts catalog describes them (undoable).
/// </summary>
public class Part037TwinPartsTests
{
    #region Host

    /// <summary>The twin scene with a pump: its parts, the parts list's selection and the scene's references.</summary>
    private sealed class Twin
    {
        public Transform Pump, Housing, Impeller, Seal;
        public SELVEVIK.RuntimeManagment.camera Rig;
        public ShowInPartsListManager Parts;
        public List<string> Errors;
    }

    private static Transform Part(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
        part.name = name;
        part.transform.SetParent(parent, false);
        part.transform.localPosition = position;
        part.transform.localScale = size;
        return part.transform;
    }

    private static Twin NewTwin()
    {
        Player.Reset();
        var twin = new Twin { Errors = CollectErrors() };
        // The theme the UI controls draw with, as every scene after the login holds it.
        SceneObject<UIThemeManager>("UI Theme Manager", themes => SetField(themes, "themes", new List<Theme> { Program.Asset<Theme>(UIThemeManager.LightThemeName) }));
        Player.SetScreen(800, 600);
        var rig = SceneObject<SELVEVIK.RuntimeManagment.camera>("Camera Rig", cameraRig =>
        {
            var view = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            view.transform.SetParent(cameraRig.transform, false);
            view.transform.localPosition = new Vector3(0, 0, -10);
            cameraRig.MainCamera = view.GetComponent<Camera>();
            cameraRig.ZoomGraph = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        });
        twin.Rig = rig;
        SceneObject<SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager>("Runtime Scene Manager", runtime => runtime.MainCamera = runtime.ActiveCamera = rig);
        SceneObject<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>("XR Manager");
        new GameObject("Undo Redo Manager").AddComponent<UndoRedoManager>();
        twin.Pump = new GameObject("Pump").transform;
        twin.Housing = Part("Housing", twin.Pump, Vector3.zero, new Vector3(2, 2, 2));
        twin.Impeller = Part("Impeller", twin.Housing, new Vector3(0, 0, 1), new Vector3(0.5f, 0.5f, 0.5f));
        twin.Seal = Part("Seal", twin.Housing, new Vector3(0, 1, 0), new Vector3(0.5f, 0.5f, 0.5f));
        SceneObject<UIData>("UI Data", data => data.SceneData = new UIData.SceneDataContainer { MainModel = twin.Pump.gameObject, CameraDummy = new GameObject("Camera Dummy", typeof(Camera)) });
        // The twin's import sets its parts up.
        Program.Asset<Frontline.ScriptableData.UIDataIntegrationService>("uiDataIntegrationService").SetUpMainModel();

        var menu = SceneObject<PartsListAndSubsystemsMenu>("Parts And Subsystems", parts =>
        {
            parts.gameObject.AddComponent<Panel>();
            SetField(parts, "partsListPanel", SceneObject<Panel>("Parts List Panel"));
            SetField(parts, "subSystemsPanel", SceneObject<Panel>("Subsystems Panel"));
        });
        SceneObject<SceneRefs>("Scene Refs", refs =>
        {
            refs.partsListAndSubsystems = menu;
            refs.PartsCatalogPanel = SceneObject<Panel>("Parts Catalog Panel");
            refs.camerasHolder = rig.gameObject;
            refs.pivotsManager = SceneObject<PivotsManager>("Pivots Manager", pivots => pivots.pivotPrefab = PivotPrefab());
        });
        twin.Parts = SceneObject<ShowInPartsListManager>("Show In Parts List", parts =>
        {
            SetField(parts, "rightClickMenu", SceneObject<ShowInPartsListUIController>("Right Click Menu"));
            SetField(parts, "HighlightMaterial", new Material(Shader.Find("Standard")) { name = "Highlight" });
        });
        SceneObject<DigitalTwinSelectionIntegrator>("Digital Twin Selection Integrator");
        SceneObject<ModelEditingController>("Model Editing Controller");
        // The parts tree and its loader, which gives the twin's parts their holders.
        var tree = SceneObject<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>("Parts Tree", partsTree =>
        {
            partsTree.Parameters.Content = Child("Content", partsTree.transform).GetComponent<RectTransform>();
            var row = SceneObject<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>("Part Row", item => item.SceneObjectsListManagerRef = partsTree);
            row.gameObject.SetActive(false);
            row.transform.SetParent(partsTree.transform, false);
            partsTree.Parameters.ItemPrefab = row.GetComponent<RectTransform>();
        });
        SceneObject<SceneObjectsLoader>("Scene Objects Loader", loader => loader.SceneObjectsListManager = new List<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager> { tree });
        Player.RunFrames(3);
        twin.Errors.Clear();
        return twin;
    }

    /// <summary>The pivot a moved part turns about: its handle's mesh and its click sphere.</summary>
    private static MoveablePivot PivotPrefab()
    {
        var pivot = new GameObject("Pivot");
        pivot.SetActive(false);
        pivot.AddComponent<SphereCollider>();
        var handle = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
        handle.SetParent(pivot.transform, false);
        SetField(pivot.AddComponent<MoveablePivot>(), "meshHolder", handle);
        Player.AsPrefab(pivot);
        pivot.SetActive(true);
        return pivot.GetComponent<MoveablePivot>();
    }

    private static void Select(params Transform[] parts)
    {
        Program.Asset<ScriptableEvent<List<string>>>("selectPartsEvent").Event.Invoke(parts.Select(part => part.GetComponent<InteractableObject>().Identifier).ToList());
        Player.RunFrames(2);
    }

    private static Dictionary<string, GameObject> Selected() => Program.Asset<ScriptableVariable<Dictionary<string, GameObject>>>("selectedPartsGameObject").Value;

    private static void Raise(string eventName)
    {
        Program.Asset<ScriptableEvent>(eventName).Event.Invoke();
        Player.RunFrames(3);
    }

    private static string Id(Transform part) => part.GetComponent<InteractableObject>().Identifier;

    #endregion

    [Fact]
    public void ACopiedPart_IsPastedUnderTheSelectedPart_AndACutPartMovesThere_OnlyOnce()
    {
        Twin twin = NewTwin();
        Select(twin.Seal);
        Raise("copySelectionEvent");
        Assert.Empty(Selected());
        Select(twin.Impeller);

        Raise("pasteCopiedPartsEvent");

        Assert.True(Player.RunUntil(() => twin.Impeller.Find("Seal_Copy") != null, 3000));
        Assert.Same(twin.Housing, twin.Seal.parent);
        Assert.True(Player.RunUntil(() => Selected().Values.Single().name == "Seal_Copy", 3000));

        Select(twin.Seal);
        Raise("cutSelectionEvent");
        Select(twin.Impeller);
        Raise("pasteCopiedPartsEvent");
        Assert.True(Player.RunUntil(() => twin.Seal.parent == twin.Impeller, 3000));
        Select(twin.Housing);
        Raise("pasteCopiedPartsEvent");
        Player.RunFrames(5);
        Assert.Same(twin.Impeller, twin.Seal.parent);
        Assert.Equal(2, twin.Impeller.childCount);
    }

    [Fact]
    public void ExportingTheSelectedPart_WritesAFileThatLoadsBackAsThePartUnderTheFilesName()
    {
        Twin twin = NewTwin();
        string path = System.IO.Path.Combine(FreshDataFolder(), "impeller.welsania");
        SFB.StandaloneFileBrowser.SavePath = path;
        try
        {
            Select(twin.Impeller);

            Raise("exportPartsEvent");

            Assert.True(Player.RunUntil(() => System.IO.File.Exists(path) && GameObject.Find("impeller") == null, 3000));
            GameObject loaded = null;
            Program.Asset<Frontline.ScriptableData.WELSANIAFileService>("welsaniaFileService").LoadFromLocalCache(path, false).Then(root => loaded = root);
            Assert.True(Player.RunUntil(() => loaded != null, 3000));
            Assert.Equal("impeller", loaded.name);
            Assert.Equal(new[] { "Impeller" }, loaded.transform.Cast<Transform>().Select(child => child.name));
            Assert.Same(twin.Housing, twin.Impeller.parent);
        }
        finally
        {
            SFB.StandaloneFileBrowser.SavePath = null;
        }
    }

    #region Interactions

    [Fact]
    public void AStepsInteractions_MoveThePartAlongItsSegments_AndHighlightItWhileTheyRun_AsTheStepsSavedDataSays()
    {
        Twin twin = NewTwin();
        var move = new InteractionMoveData { target = new SerializedGameobject() };
        move.target.SetGameobject(twin.Impeller.gameObject);
        var start = new SerializedTransform { isLocal = true };
        start.position.setVector(new Vector3(0, 0, 1));
        var end = new SerializedTransform { isLocal = true };
        end.position.setVector(new Vector3(0, 0, 3));
        move.moveSegments.Add(new InteractionMoveSegment { targetLocation = start, animationTime = 0 });
        move.moveSegments.Add(new InteractionMoveSegment { targetLocation = end, animationTime = 2 });
        var highlight = new InteractionHighlightData { type = InteractionHighlightData.HighlightType.CONSTANT, startTime = 0, endTime = 2, highlightColorOverride = Color.red, target = move.target };
        // Saved with the step as the animation builder saves it, and read back as the step's player does.
        string saved = new InteractionCompoundData { interactionsData = { move, highlight } }.Serialize();
        var step = new InteractionCompoundSeqData { interactionName = "n-seal" };
        step.interactionsData.Add(new CustomInteractionData { InteractiveStepID = "n-seal", InteractionData = saved }.GetData());
        SELVEVIK.Interactions.InteractionBase interaction = step.GetInteraction();

        interaction.StartInteraction();
        interaction.ProcessTime(0);
        interaction.ProcessTime(1);
        Player.RunFrames(1);

        Assert.Equal(2f, interaction.GetInteractionTime());
        Assert.True(Vector3.Distance(new Vector3(0, 0, 2), twin.Impeller.localPosition) < 1e-4f, twin.Impeller.localPosition.ToString());
        Assert.Contains(twin.Impeller.gameObject, SELVEVIK.Managers.HighlightManager.Instance.HighlightedGameObjects);

        interaction.ProcessTime(2);
        Player.RunFrames(1);
        Assert.True(Vector3.Distance(new Vector3(0, 0, 3), twin.Impeller.localPosition) < 1e-4f, twin.Impeller.localPosition.ToString());
        Assert.DoesNotContain(twin.Impeller.gameObject, SELVEVIK.Managers.HighlightManager.Instance.HighlightedGameObjects);
        Assert.True(twin.Impeller.gameObject.activeSelf);
        Assert.True(twin.Errors.Count == 0, string.Join("\n", twin.Errors));
    }


    /// <summary>
    /// A step's recorded camera views: with the camera free nothing moves; once the camera is
    /// locked to the step it flies to the view of the step's time, eased along the segment.
    /// </summary>
    [Fact]
    public void AStepsCameraViews_MoveTheCameraOnlyWhileItIsLockedToTheStep_EasedAlongEachSegment()
    {
        Twin twin = NewTwin();
        Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Main Camera Manager", out ScriptableVariable<SELVEVIK.RuntimeManagment.camera> cameraManager);
        Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Is Camera Locked", out ScriptableVariable<bool> locked);
        cameraManager.Value = twin.Rig;
        locked.Value = false;
        var views = new InteractionCameraData { cameraStartLocation = null };
        views.CameraDataSegments.Add(new InteractionCameraDataSegment(Vector3.zero, Quaternion.identity, 2, 0, false, true));
        views.CameraDataSegments.Add(new InteractionCameraDataSegment(new Vector3(4, 0, 0), Quaternion.Euler(0, 90, 0), 6, 2, false, true));
        string saved = new InteractionCompoundData { interactionsData = { views } }.Serialize();
        var step = new InteractionCompoundSeqData { interactionName = "n-view" };
        step.interactionsData.Add(new CustomInteractionData { InteractiveStepID = "n-view", InteractionData = saved }.GetData());
        SELVEVIK.Interactions.InteractionBase interaction = step.GetInteraction();

        interaction.StartInteraction();
        interaction.ProcessTime(1);
        Player.RunFrames(60);
        Assert.Equal(Vector3.zero, twin.Rig.transform.position);

        // Locking the camera takes it to the view at the step's end, then half way is the middle view.
        locked.Value = true;
        Assert.True(Player.RunUntil(() => Vector3.Distance(twin.Rig.transform.position, new Vector3(4, 0, 0)) < 1e-3f, 600), twin.Rig.transform.position.ToString());
        interaction.ProcessTime(1);
        Assert.True(Player.RunUntil(() => Vector3.Distance(twin.Rig.transform.position, new Vector3(2, 0, 0)) < 1e-3f, 600), twin.Rig.transform.position.ToString());
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 45, 0), twin.Rig.transform.rotation) < 0.1f, twin.Rig.transform.eulerAngles.ToString());
        Assert.True(Player.RunUntil(() => Mathf.Abs(twin.Rig.MainCamera.transform.localPosition.z + 4) < 1e-3f, 600), twin.Rig.MainCamera.transform.localPosition.ToString());
        locked.Value = false;
        Assert.True(twin.Errors.Count == 0, string.Join("\n", twin.Errors));
    }

    #endregion

    #region Parts list import

    [Fact]
    public void ImportingAPartsSpreadsheet_UpdatesThePartsCatalogEntries_ReportsTheRowsItCouldNotUse_AndUndoPutsThemBack()
    {
        Twin twin = NewTwin();
        string folder = FreshDataFolder();
        PartsCatalogEditor.ImportCommandsFilesPath = folder;
        PartsCatalogLists.DataCollection = new Dictionary<string, PartsCatalogItemData>();
        PartsCatalogLists.AddDataToCollection(Id(twin.Impeller), twin.Impeller.GetComponent<InteractableObject>());
        string sheet = System.IO.Path.Combine(folder, "parts.xlsx");
        PartsListExcelHandler.ExportParts(new List<string[]>
        {
            SELVEVIK.Lists.SceneObjects.SceneObjectsListManager.PartListExcelHeader,
            new[] { "1", "Impeller assembly", "IMP-220", "True", "Balanced", "False", "Displayed", Id(twin.Impeller) },
            new[] { "1", "Bad row", "X", "maybe", "", "False", "Displayed", Id(twin.Seal) },
        }, sheet);
        var messages = new List<(string, string)>();
        var popup = ScriptableObject.CreateInstance<ScriptableEvent<string, string, Action>>();
        popup.Event += (title, message, _) => messages.Add((title, message));
        var done = new List<bool>();

        // The catalog editor's import, the spreadsheet picked.
        var import = new ImportPartsListCommand(sheet, new ScriptableEventInvoker<Frontline.ScriptableData.LoadingToastRequestData>(ScriptableObject.CreateInstance<ScriptableEvent<Frontline.ScriptableData.LoadingToastRequestData>>()),
            new ScriptableEventInvoker<string, string, Action>(popup), done.Add);
        import.Execute();

        Assert.True(Player.RunUntil(() => done.Count == 1, 3000));
        PartsCatalogItemData impeller = PartsCatalogLists.DataCollection[Id(twin.Impeller)];
        Assert.Equal(("IMP-220", "Impeller assembly", true, "Balanced"), (impeller.MetaData.CatalogID, impeller.MetaData.AssemblyName, impeller.MetaData.IsItSparePart, impeller.MetaData.AdditionalInformation));
        Assert.Equal("Import finished successfully", messages.Single().Item1);
        Assert.StartsWith("1 out of 2 parts where updated successfully.\nFailed to import rows:\n2", messages.Single().Item2);

        // The backup of the entries as they stood is written in the background; undo once it is.
        Assert.True(Player.RunUntil(() => (bool)typeof(SELVEVIK.Lists.SceneObjects.SceneObjectsListManager).GetField("doneExporting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null), 3000));
        UndoRedoManager.Instance.Undo();
        Assert.True(Player.RunUntil(() => done.Count == 2, 3000));
        Assert.NotEqual("IMP-220", PartsCatalogLists.DataCollection[Id(twin.Impeller)].MetaData.CatalogID);
        PartsCatalogLists.ClearListsFromMemory();
    }

    #endregion
}
