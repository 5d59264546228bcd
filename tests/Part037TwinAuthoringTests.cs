using System;
using System.IO;
using System.Linq;
using Backend;
using Frontline.DigitalTwinEditor;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037, twin authoring (Frontline/) beside the start's twin authoring tests: an unmodified twin
/// counted as saved with nothing sent, a twin saved by a newer app refused on opening; the editor's
/// toolbar, publish form, import progress and editing.
/// </summary>
public class Part037TwinAuthoringTests
{
    private static T Asset<T>(object target, string name) where T : ScriptableObject => Part037Host.Asset<T>(target, name);

    private static Mesh Quad(float size)
    {
        var mesh = new Mesh { name = "Quad " + size };
        mesh.vertices = new[] { Vector3.zero, new Vector3(size, 0, 0), new Vector3(0, size, 0), new Vector3(size, size, 0) };
        mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        mesh.RecalculateBounds();
        return mesh;
    }

    /// <summary>A pump model: its housing and seal, each with a mesh.</summary>
    private static GameObject Pump()
    {
        var root = new GameObject("Pump");
        foreach (var (name, size) in new[] { ("Housing", 2f), ("Seal", 0.5f) })
        {
            var part = new GameObject(name);
            part.transform.SetParent(root.transform, false);
            part.AddComponent<MeshFilter>().sharedMesh = Quad(size);
            part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Steel" };
        }
        return root;
    }

    /// <summary>A ".welsania" file of the pump, as an export from the editor leaves it.</summary>
    private static string PumpFile(string folder)
    {
        ScriptableObject.CreateInstance<InteractableObjectIntegrationServiceImplementation>();
        GameObject pump = Pump();
        string path = Path.Combine(folder, "Exports", "Pump.welsania");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        bool saved = false;
        ScriptableObject.CreateInstance<WELSANIAFileService>().Save(path, pump).Then(() => saved = true);
        Part037Host.Await(() => saved);
        Object.Destroy(pump);
        Player.Step();
        return path;
    }

    /// <summary>The network service asset as the editor holds it, in workspace "acme".</summary>
    private static DigitalTwinNetworkService NetworkService()
    {
        var network = ScriptableObject.CreateInstance<DigitalTwinNetworkService>();
        Part037Host.WireAssets(network);
        Asset<ScriptableVariable<Workspace>>(network, "activeWorkspace").Value = new Workspace("acme");
        return network;
    }

    private static T Settle<T>(Promise<T> promise)
    {
        T value = default;
        Exception failure = null;
        bool done = false;
        promise.Then(result => { value = result; done = true; }).Fail(e => { failure = e; done = true; });
        Part037Host.Await(() => done);
        Assert.Null(failure);
        return value;
    }

    /// <summary>
    /// The twin editor's saving controller, with the pump in the editor's holder beside the scene
    /// data, and the twin given active; counts its finished and failed saves.
    /// </summary>
    private static DigitalTwinSavingController Saving(Procedure twin, Action saved, Action failed)
    {
        ScriptableObject.CreateInstance<InteractableObjectIntegrationServiceImplementation>();
        var holder = new GameObject("Digital Twin Holder");
        GameObject model = Pump();
        model.transform.SetParent(holder.transform);
        Part037Host.Add<UIData>("UI Data", ("SceneData", new UIData.SceneDataContainer { MainModel = model })).transform.SetParent(holder.transform);
        var popups = ScriptableObject.CreateInstance<SELVEVIK.Modules.Popups.PopupsService>();
        Part037Host.WireAssets(popups);
        var saving = Part037Host.Scene<DigitalTwinSavingController>("Digital Twin Saving",
            ("digitalTwinNetworkService", NetworkService()),
            ("uiDataIntegrationService", ScriptableObject.CreateInstance<UIDataIntegrationServiceImplementation>()),
            ("welsaniaFileService", ScriptableObject.CreateInstance<WELSANIAFileService>()),
            ("popupsService", popups));
        Asset<ScriptableVariable<Procedure>>(saving, "activeDigitalTwin").Value = twin;
        Asset<ScriptableEvent>(saving, "digitalTwinComponentSaveFinishedEvent").Event += saved;
        Asset<ScriptableEvent>(saving, "digitalTwinSaveFailedEvent").Event += failed;
        return saving;
    }

    [Fact]
    public void AnUnmodifiedTwinCountsAsSavedWithNothingSent()
    {
        using var host = new Part037Host(true, Part037TwinRuntimeTests.TwinGlobals);
        host.SignIn();
        int saved = 0, failed = 0;
        var twin = new Procedure { ProcedureIdentifier = "dt-pump", ProcedureName = "Pump twin", ProjectRef = "p-pumps", ProcedureType = ProcedureTypeEnum.Fusion, WELSANIA = new FileData() };
        var saving = Saving(twin, () => saved++, () => failed++);

        Raise(Asset<ScriptableEvent>(saving, "digitalTwinSaveChangesEvent"));

        Assert.Equal((1, 0), (saved, failed));
        // Only the seed's twin file is stored.
        Assert.Equal(new[] { "file-twin" }, host.Backend.Store.All("files").Select(file => (string)file["_id"]));
    }

    /// <summary>
    /// A twin saved from the pump's file (its bytes first changed by <paramref name="edit"/>) on the
    /// backend, and the loading controller of the main menu with the twin scene registered.
    /// </summary>
    private static (DigitalTwinLoadingController Loading, Procedure Twin) SavedTwin(Part037Host host, string id, Action<string> edit = null)
    {
        Player.RegisterScene(Program.DigitalTwinViewerSceneName, () => new GameObject("Twin Scene Root"));
        DigitalTwinNetworkService network = NetworkService();
        string path = PumpFile(host.DataFolder);
        edit?.Invoke(path);
        FileData file = Settle(network.UploadDigitalTwinModel(path));
        // Saved but not published: the parts catalog comes from the local cache.
        Procedure twin = Settle(network.UpdateOrCreateDigitalTwin(new Procedure { ProcedureIdentifier = id, ProcedureName = "Pump twin", ProjectRef = "p-pumps", ProcedureType = ProcedureTypeEnum.Fusion, WELSANIA = file }));
        var popups = ScriptableObject.CreateInstance<SELVEVIK.Modules.Popups.PopupsService>();
        Part037Host.WireAssets(popups);
        var loading = Part037Host.Scene<DigitalTwinLoadingController>("Digital Twin Loading",
            ("welsaniaFileService", ScriptableObject.CreateInstance<WELSANIAFileService>()),
            ("digitalTwinLoadingPage", ScriptableObject.CreateInstance<Page>()),
            ("popupsService", popups));
        return (loading, twin);
    }

    [Fact]
    public void ATwinSavedByANewerApp_AsksForTheUpdate_AndClosesTheTwinScene()
    {
        using var host = new Part037Host(true, Part037TwinRuntimeTests.TwinGlobals);
        host.SignIn();
        // A newer exporter writes a higher version as the file's last four bytes.
        var (loading, twin) = SavedTwin(host, "dt-newer", path =>
        {
            using var file = new FileStream(path, FileMode.Open);
            file.Seek(-4, SeekOrigin.End);
            file.Write(BitConverter.GetBytes(WELSANIAExportingConstants.VERSION + 1));
        });
        PopupData popup = null;
        bool closed = false;
        Asset<ScriptableEvent<PopupData>>(Part037Host.Get<SELVEVIK.Modules.Popups.PopupsService>(loading, "popupsService"), "showChoiceMessagePopupEvent").Event += data => popup = data;
        Asset<ScriptableEvent>(loading, "closeLoadingScreenEvent").Event += () => closed = true;

        Raise(Asset<ScriptableEvent<Procedure>>(loading, "openFrontlineDigitalTwinEvent"), twin);
        Part037Host.Await(() => closed);

        Assert.Contains("newer app version", popup.Description);
        Assert.False(SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded);
    }

    [Fact]
    public void TheToolbarsButtonsRaiseTheirEventsAndFlags_AndItShowsOnlyWhileTheEditorIsOpen()
    {
        using var host = new Part037Host(false);
        var toolbar = Part037Host.SceneWithViews<DigitalTwinEditorActionsPanelViewer>("Digital Twin Toolbar",
            ("digitalTwinEditorUndoRedoService", ScriptableObject.CreateInstance<DigitalTwinEditorUndoRedoService>()));
        GameObject content = Part037Host.Get<GameObject>(toolbar, "contentHolder");
        Assert.False(content.activeSelf);
        Asset<ScriptableVariable<bool>>(toolbar, "isDigitalTwinEditorOpen").Value = true;
        Assert.True(content.activeSelf);

        int saves = 0, imports = 0;
        RectTransform moreAt = null;
        ResetSceneConfig reset = null;
        Asset<ScriptableEvent>(toolbar, "digitalTwinSaveChangesPress").Event += () => saves++;
        Asset<ScriptableEvent>(toolbar, "selectModelToImportEvent").Event += () => imports++;
        Asset<ScriptableEvent<RectTransform>>(toolbar, "openMoreOptionsPanelEvent").Event += rect => moreAt = rect;
        Asset<ScriptableEvent<ResetSceneConfig>>(toolbar, "requestResetSceneEvent").Event += config => reset = config;
        FrontlineButton Button(string name) => Part037Host.Get<FrontlineButton>(toolbar, name);

        Button("addItemButton").Click();
        Button("saveButton").Click();
        Button("settingsButton").Click();
        Button("publishButton").Click();
        Button("moreOptionsButton").Click();
        Button("showGridButton").Click();
        Assert.Equal((1, 1), (imports, saves));
        Assert.Same(Button("moreOptionsButton").transform, moreAt);
        Assert.True(Asset<ScriptableVariable<bool>>(toolbar, "isSettingsPanelOpen").Value);
        Assert.True(Asset<ScriptableVariable<bool>>(toolbar, "isPublishFormVisible").Value);
        Assert.True(Asset<ScriptableVariable<bool>>(toolbar, "isDigitalTwinGridEnabled").Value);
        Button("showGridButton").Click();
        Assert.False(Asset<ScriptableVariable<bool>>(toolbar, "isDigitalTwinGridEnabled").Value);

        // The preview leaves the editor for the twin's own view, keeping the camera.
        Button("previewButton").Click();
        Assert.False(content.activeSelf);
        Assert.True(Asset<ScriptableVariable<bool>>(toolbar, "isDigitalTwinOpen").Value && Asset<ScriptableVariable<bool>>(toolbar, "isDigitalTwinPreviewModeActive").Value);
        Assert.Equal((false, true, true), (reset.ResetCamera, reset.ResetAR, reset.ResetUndoRedo));

        Asset<ScriptableVariable<bool>>(toolbar, "supportDigitalTwinCreation").Value = false;
        Assert.False(Button("addItemButton").gameObject.activeSelf);
    }

    [Fact]
    public void ThePublishFormSuggestsTheNextVersion_RefusesOneNotGreater_AndSendsTheTypedVersionAndNotes()
    {
        using var host = new Part037Host(false);
        var form = Part037Host.SceneWithViews<DigitalTwinItemPublishFormViewer>("Publish Form");
        var twin = new Procedure { ProcedureIdentifier = "dt-pump", CurrentVersion = "1.9", IsPublished = true };
        Asset<ScriptableVariable<Procedure>>(form, "activeDigitalTwin").Value = twin;
        (string Version, string Notes) published = default;
        Asset<ScriptableEvent<string, string>>(form, "requestItemPublishEvent").Event += (version, notes) => published = (version, notes);
        var version = Part037Host.Get<FrontlineInputField>(form, "versionNumberInputField");
        var notes = Part037Host.Get<FrontlineInputField>(form, "changeNotesInputField");
        foreach (FrontlineInputField field in new[] { version, notes })
        {
            field.textComponent = TestHost.Child("Text", field.transform).AddComponent<TMPro.TextMeshProUGUI>();
        }
        void Type(FrontlineInputField field, string text)
        {
            field.ActivateInputField();
            field.TypeKeys(text);
            field.DeactivateInputField();
            Player.RunFrames(2);
        }

        Asset<ScriptableVariable<bool>>(form, "isPublishFormVisible").Value = true;
        Assert.True(Part037Host.Get<GameObject>(form, "contentHolder").activeSelf);
        Assert.Equal("1.9", Part037Host.Get<FrontlineText>(form, "currentVersionText").text);
        Assert.Equal("1.10", version.text);

        Type(version, "1.8.5");
        Assert.Equal(("1.10", "1.10"), (version.text, twin.CurrentVersion));
        Type(version, "2.0");
        Type(notes, "New seal");
        Assert.Equal(("2.0", "New seal"), (twin.CurrentVersion, twin.ProcedureDescription));

        Part037Host.Get<FrontlineButton>(form, "publishButton").Click();
        Assert.Equal(("2.0", "New seal"), published);
        Assert.False(Part037Host.Get<GameObject>(form, "contentHolder").activeSelf);

        // A new twin starts at 1.0.
        twin.IsNewDigitalTwin = true;
        Asset<ScriptableVariable<bool>>(form, "isPublishFormVisible").Value = true;
        Assert.Equal("1.0", version.text);
    }

    [Fact]
    public void TheImportProgressPopupOpensWithTheFirstProgress_CountsTheTimePassed_AndClosesWhenTheImportEnds()
    {
        using var host = new Part037Host(false);
        var popup = Part037Host.SceneWithViews<ModelImportProcessViewer>("Model Import Progress");
        GameObject content = Part037Host.Get<GameObject>(popup, "contentHolder");
        Player.RunFrames(30);
        Assert.False(content.activeSelf);

        Raise(Asset<ScriptableEvent<string, float>>(popup, "modelImportProgressEvent"), "Reading Pump.step", 0.25f);
        Assert.True(content.activeSelf);
        Assert.Equal("Reading Pump.step", Part037Host.Get<FrontlineText>(popup, "progressText").text);
        Assert.Equal(0.25f, Part037Host.Get<UnityEngine.UI.Slider>(popup, "progressSlider").value);
        float opened = Time.time;
        Player.RunUntil(() => Time.time - opened > 1.2f, 600);
        Assert.Equal("00:01", Part037Host.Get<FrontlineText>(popup, "timePassedText").text);

        Raise(Asset<ScriptableEvent>(popup, "doneLoadingDigitalTwinSceneEvent"));
        Player.RunFrames(60);
        Assert.False(content.activeSelf);
    }

    [Fact]
    public void DeletingATwinMarksItDeletedOnTheBackend_AndATwinTheBackendLacksFailsWithItsStatus()
    {
        using var host = new Part037Host();
        host.SignIn();
        DigitalTwinNetworkService network = NetworkService();
        Settle(network.UpdateOrCreateDigitalTwin(new Procedure { ProcedureIdentifier = "dt-old", ProcedureName = "Old twin", ProjectRef = "p-pumps", ProcedureType = ProcedureTypeEnum.Fusion }));

        Settle(network.DeleteItem(new Procedure { ProcedureIdentifier = "dt-old" }));
        Assert.True((bool)host.Backend.Store.Find("items", item => Store.Is(item, "ProcedureIdentifier", "dt-old"))["IsDeleted"]);

        Exception failure = null;
        network.DeleteItem(new Procedure { ProcedureIdentifier = "dt-gone" }).Fail(e => failure = e);
        Part037Host.Await(() => failure != null);
        Assert.Equal(532, Assert.IsType<DigitalTwinNetworkService.DeleteItemFailed>(failure).StatusCode);
    }

    private static void Raise(ScriptableObject asset) => TestHost.Raise(asset);

    private static void Raise<T>(ScriptableObject asset, T value) => TestHost.Raise(asset, value);

    private static void Raise<T1, T2>(ScriptableObject asset, T1 first, T2 second) => ((ScriptableEvent<T1, T2>)asset).Event?.Invoke(first, second);
}
