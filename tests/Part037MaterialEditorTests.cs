using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037: the material editor on the digital twin against the backend's stand-in: a twin's saved
/// materials loaded when it opens and put on its parts' slots (and taken off again), and the edits
/// saved when the twin is saved.
/// </summary>
public class Part037MaterialEditorTests
{
    #region Host

    /// <summary>A scene object whose component gets its serialized fields before it wakes.</summary>
    private static T AddConfigured<T>(string name, Action<T> configure) where T : MonoBehaviour
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        configure(component);
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>A part of the twin with two material slots, steel and paint.</summary>
    private static (InteractableObject part, Material steel, Material paint) Bolt()
    {
        var steel = new Material(Shader.Find("Standard")) { name = "Steel" };
        var paint = new Material(Shader.Find("Standard")) { name = "Paint" };
        var part = new GameObject("Bolt").AddComponent<InteractableObject>();
        part.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { steel, paint };
        part.StartMaterials = new[] { steel, paint };
        part.ObjectData.GameobjectGUID = "g-bolt";
        InteractableObject.Set(part);
        // The twin's parts list holds the part.
        SELVEVIK.InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
        return (part, steel, paint);
    }

    private static LocalStandardMaterialData Standard(string name, Color color)
    {
        return new LocalStandardMaterialData(Guid.NewGuid().ToString(), new StandardMaterialData { materialName = name, color = color });
    }

    /// <summary>The save controller as the twin scene holds it, its save started by the twin's Save Changes.</summary>
    private static MaterialEditorSaveController SaveController()
    {
        return AddConfigured<MaterialEditorSaveController>("Material Editor Save Controller", saver =>
        {
            SetField(saver, "localMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("localMaterialDataDictionary"));
            SetField(saver, "workspaceMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("workSpaceMaterialDataDictionary"));
            SetField(saver, "activeDigitalTwin", Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin"));
            SetField(saver, "materialEditorSaveChangesEvent", new ScriptableEventListener(Program.Asset<ScriptableEvent>("digitalTwinSaveChangesEvent")));
            SetField(saver, "digitalTwinComponentSaveFinishedEvent", new ScriptableEventInvoker(Program.Asset<ScriptableEvent>("digitalTwinComponentSaveFinishedEvent")));
            SetField(saver, "digitalTwinSaveFailedEvent", new ScriptableEventInvoker(Program.Asset<ScriptableEvent>("digitalTwinSaveFailedEvent")));
        });
    }

    #endregion

    [Fact]
    public void SavingTheTwin_SendsTheChangedWorkspaceMaterials_DropsTheDeletedOne_AndKeepsTheTwinsOwnList()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        try
        {
            backend.Store.Add("workspaceMaterials", new JObject { ["Workspace"] = "acme", ["materialId"] = "w-old", ["materialDataAsString"] = "{}" });
            var blue = Standard("Blue", Color.blue);
            blue.IsDirty = true;
            var old = Standard("Old", Color.gray);
            old.Guid = "w-old";
            old.IsDeleted = true;
            Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("workSpaceMaterialDataDictionary").Value = new Dictionary<string, LocalMaterialData> { [blue.Guid] = blue, [old.Guid] = old };
            var red = Standard("Red", Color.red);
            red.AddPart((1, "g-bolt"));
            Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("localMaterialDataDictionary").Value = new Dictionary<string, LocalMaterialData> { [red.Guid] = red };
            Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = new Procedure { ProcedureIdentifier = "i-twin" };
            SaveController();
            Player.RunFrames(1);
            int finished = 0, failed = 0;
            Program.Asset<ScriptableEvent>("digitalTwinComponentSaveFinishedEvent").Event += () => finished++;
            Program.Asset<ScriptableEvent>("digitalTwinSaveFailedEvent").Event += () => failed++;

            // The twin editor's Save Changes.
            Program.Asset<ScriptableEvent>("digitalTwinSaveChangesEvent").Event.Invoke();

            Assert.True(Player.RunUntil(() => finished + failed > 0, 3000));
            Assert.Equal((1, 0), (finished, failed));
            Assert.Equal(new[] { blue.Guid }, backend.Store.All("workspaceMaterials").Select(m => (string)m["materialId"]));
            JObject kept = backend.Store.All("modelMaterials").Single();
            Assert.Equal(("i-twin", "un_publish"), ((string)kept["ModelId"], (string)kept["State"]));
            Assert.Contains("\"Red\"", (string)kept["localMaterialDataListAsString"]);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void OpeningATwin_LoadsItsPublishedMaterials_AndPutsThemOnThePartsSlots_AndRemovingOneRestoresTheSlot()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        try
        {
            // The twin's author saved a red paint for the bolt's second slot and published the twin.
            var red = Standard("Red", Color.red);
            red.AddPart((1, "g-bolt"));
            bool saved = false;
            MaterialEditorNetworkManager.PostLocalMaterialData(new LocalMaterialData[] { red }, "acme", "i-twin").Then(() => saved = true);
            Assert.True(Player.RunUntil(() => saved, 3000));
            using (var http = new HttpClient())
            {
                var publish = new HttpRequestMessage(HttpMethod.Put, backend.Address + "/ProcedureManagment/publish/acme/i-twin") { Content = new StringContent("{}") };
                publish.Headers.Add("token", GenericNetwork.GetApplicationToken());
                Assert.True(http.Send(publish).IsSuccessStatusCode);
            }
            var (part, steel, paint) = Bolt();

            // The twin scene's loader and the controller that paints the parts, the loader's "loaded"
            // event being the one the controller applies all materials on.
            var loaded = Program.Asset<ScriptableEvent>("onMaterialDataLoaded");
            AddConfigured<MaterialOverrideLoader>("Material Override Loader", loader =>
            {
                SetField(loader, "localMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("localMaterialDataDictionary"));
                SetField(loader, "workSpaceMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("workSpaceMaterialDataDictionary"));
                SetField(loader, "materialToMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<Material, LocalMaterialData>>>("materialToMaterialDataDictionary"));
                SetField(loader, "libraryMaterialDataDictionary", Program.Asset<ScriptableVariable<LibraryMaterialsData>>("libraryMaterialDataDictionary"));
                SetField(loader, "isEditingPartsCatalog", Program.Asset<ScriptableVariable<bool>>("isEditingPartsCatalog"));
                SetField(loader, "viewUnpublishedData", Program.Asset<ScriptableVariable<bool>>("viewUnpublishedData"));
                SetField(loader, "activeDigitalTwin", Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin"));
                SetField(loader, "isMaterialEditorDoneLoading", Program.Asset<ScriptableVariable<bool>>("isMaterialEditorDoneLoading"));
                SetField(loader, "onMaterialDataLoaded", new ScriptableEventInvoker(loaded));
            });
            var removeParts = ScriptableObject.CreateInstance<ScriptableEvent<LocalMaterialData, HashSet<(int, string)>>>();
            AddConfigured<MaterialEditorDigitalTwinController>("Material Editor Digital Twin Controller", controller =>
            {
                SetField(controller, "localMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("localMaterialDataDictionary"));
                SetField(controller, "workSpaceMaterialDataDictionary", Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("workSpaceMaterialDataDictionary"));
                SetField(controller, "onChangeMultipleParts", new ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>>(ScriptableObject.CreateInstance<ScriptableEvent<LocalMaterialData, HashSet<(int, string)>>>()));
                SetField(controller, "onRemoveMultipleParts", new ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>>(removeParts));
                SetField(controller, "onAppleAllMaterials", new ScriptableEventListener(loaded));
                SetField(controller, "originalMaterialsDictionary", Program.Asset<ScriptableVariable<Dictionary<string, List<Material>>>>("originalMaterialsDictionary"));
                SetField(controller, "currentSearchSettingsData", Program.Asset<ScriptableVariable<SearchSettingsData>>("currentSearchSettingsData"));
                SetField(controller, "unfilteredPartsIDList", Program.Asset<ScriptableVariable<HashSet<string>>>("unfilteredPartsIDList"));
            });
            // The twin scene's contextual filter starts with no part filtered out.
            Program.Asset<ScriptableVariable<HashSet<string>>>("unfilteredPartsIDList").Value = new HashSet<string>();
            Player.RunFrames(2);

            Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = new Procedure { ProcedureIdentifier = "i-twin" };

            var renderer = part.GetComponent<MeshRenderer>();
            Assert.True(Player.RunUntil(() => renderer.sharedMaterials[1] != paint, 3000));
            Assert.Equal("Red", renderer.sharedMaterials[1].name);
            Assert.Equal(Color.red, renderer.sharedMaterials[1].GetColor("_Color"));
            Assert.Same(steel, renderer.sharedMaterials[0]);
            Assert.Same(renderer.sharedMaterials[1], part.StartMaterials[1]);
            Assert.True(Program.Asset<ScriptableVariable<bool>>("isMaterialEditorDoneLoading").Value);

            // The material editor takes the bolt off the red material.
            LocalMaterialData loadedRed = Program.Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("localMaterialDataDictionary").Value.Values.Single();
            removeParts.Event.Invoke(loadedRed, new HashSet<(int, string)> { (1, "g-bolt") });
            Assert.Same(paint, renderer.sharedMaterials[1]);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }
}
