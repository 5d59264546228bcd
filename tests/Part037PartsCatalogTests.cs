using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037's parts catalog: the published catalog a twin's parts list shows (names, catalog
/// numbers and groups from the backend stand-in, kept on the device for offline use).
/// </summary>
public class Part037PartsCatalogTests
{
    private static InteractableObject Part(string guid, string name, Transform parent = null)
    {
        var part = new GameObject(name).AddComponent<InteractableObject>();
        part.transform.SetParent(parent, false);
        part.ObjectData.GameobjectGUID = guid;
        part.ObjectData.Name = name;
        return part;
    }

    private static JObject Entry(string name, string number, bool spare, bool grouped) => new JObject
    {
        ["MetaData"] = new JObject { ["AssemblyName"] = name, ["CatalogID"] = number, ["IsItSparePart"] = spare },
        ["ViewData"] = new JObject { ["Visibility"] = 0, ["Collapsed"] = grouped }
    };

    /// <summary>
    /// The twin's loader fetches the published catalog before the scene loads; once the model is in,
    /// its parts take the catalog's names and numbers, a grouped assembly holds its parts, and the
    /// catalog is kept; offline, the kept catalog is used and the loading goes on.
    /// </summary>
    [Fact]
    public void ATwinsPublishedCatalogNamesAndGroupsItsParts_AndIsKeptForOfflineUse()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme", "Acme Field Service");
        backend.Store.Find("published", item => (string)item["ProcedureIdentifier"] == "i-twin")["CadData"] = new JObject
        {
            ["g-pump"] = Entry("Pump assembly", "P-100", false, true),
            ["g-seal"] = Entry("Shaft seal", "S-7", true, false)
        };
        try
        {
            bool fetched = false;
            PartsCatalogLists.GetAllLists("i-twin", () => fetched = true);
            Assert.True(Player.RunUntil(() => fetched, 3000));
            SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
            Player.RunFrames(2);
            TwinLoaded();
            InteractableObject pump = Part("g-pump", "PUMP_01");
            InteractableObject seal = Part("g-seal", "SEAL_01", pump.transform);
            InteractableObject bolt = Part("g-bolt", "BOLT_01", seal.transform);
            var loader = new GameObject("Scene Objects Loader").AddComponent<SELVEVIK.SceneObjectsLoader>();
            bool listed = false;
            loader.StartCoroutine(PartsCatalogLists.SetAllLists("i-twin", pump.gameObject, loader, () => listed = true));
            Assert.True(Player.RunUntil(() => listed, 3000));

            Assert.False(PartsCatalogLists.IsCADList);
            Assert.Equal(("Shaft seal", "S-7", true), (seal.ObjectData.Name, seal.ObjectData.Number, seal.ObjectData.IsSparePart));
            Assert.Equal("Pump assembly", pump.ObjectData.Name);
            Assert.Same(pump, seal.groupParent);
            Assert.Same(pump, bolt.groupParent);
            Assert.True(File.Exists(Path.Combine(Player.PersistentDataPath, "i-twin Data.json")));

            // Offline the next time: the kept catalog is used, and the twin's loading goes on.
            PartsCatalogLists.ClearListsFromMemory();
            backend.Dispose();
            fetched = false;
            PartsCatalogLists.GetAllLists("i-twin", () => fetched = true);
            Assert.True(Player.RunUntil(() => fetched, 3000));
            Assert.Equal("Shaft seal", PartsCatalogLists.DataCollection["g-seal"].MetaData.AssemblyName);
            Assert.True(PartsCatalogLists.IsPartGrouped("g-pump"));
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
            PartsCatalogLists.ClearListsFromMemory();
        }
    }

    /// <summary>
    /// The twin scene with its model (a pump holding a seal), and the editor the more-options menu
    /// opens over the twin's canvas, ready once it has its catalog.
    /// </summary>
    private static PartsCatalogEditor OpenEditor(out InteractableObject pump, out InteractableObject seal)
    {
        ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme", "Acme Field Service");
        ApplicationConfig.DigitalTwinIdentifier = "i-twin";
        TestHost.NewThemeManager();
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
        Player.RunFrames(2);
        TwinLoaded();
        var model = Part037Host.Add<SELVEVIK.Managers.ZeroStateManager>("Pump", ("ResetOnStart", false));
        pump = model.gameObject.AddComponent<InteractableObject>();
        pump.ObjectData.GameobjectGUID = "g-pump";
        seal = Part("g-seal", "SEAL_01", pump.transform);
        seal.ObjectData.Number = "S-7";
        seal.ObjectData.AdditionalInformation = "";
        pump.ObjectData.AdditionalInformation = "";
        model.RuntimeSetup();
        SELVEVIK.UIData.Instance.SceneData.MainModel = pump.gameObject;
        SELVEVIK.UIData.Instance.SceneData.MainDevice = pump.gameObject.AddComponent<SELVEVIK.RuntimeManagment.Device>();
        var editor = Object.Instantiate(SceneRefs.instance.PartsCatalogEditorPrefab, SceneRefs.instance.mainCanvas.transform).GetComponent<PartsCatalogEditor>();
        Assert.True(Player.RunUntil(() => PartsCatalogLists.AreGroupsInteractable, 3000));
        Player.RunFrames(3);
        return editor;
    }

    /// <summary>
    /// The editor the more-options menu opens on the twin: a part picked in the parts list shows its
    /// catalog number; the number typed over it is an undoable command on the part and its catalog
    /// entry; saved, the catalog reaches the backend as the twin's edited catalog, and the saved
    /// panel opens the twin's publish form.
    /// </summary>
    [Fact]
    public void InTheEditorATypedCatalogNumberIsUndoneAndRedone_ThenSavedToTheTwinAndOffersPublishing()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            PartsCatalogEditor editor = OpenEditor(out _, out InteractableObject seal);
            ShowInPartsListManager.instance.OnPartClicked(seal.HolderRef);
            Player.RunFrames(5);
            var number = editor.GetComponentInChildren<PartsCatalogInfoPanelViewer>(true).transform.Find("catalogNumberViewer");
            var field = number.GetComponentInChildren<FrontlineInputField>(true);
            field.ActivateInputField();
            // Typed over a frame (the field passes its text on once a frame), then Enter.
            field.TypeKeys("S-8");
            Player.Step();
            field.TypeKeys("\n");
            Assert.True(Player.RunUntil(() => UndoRedoManager.Instance.CanUndo, 3000));
            Assert.Equal(("S-8", "S-8"), (seal.ObjectData.Number, PartsCatalogLists.DataCollection["g-seal"].MetaData.CatalogID));

            UndoRedoManager.Instance.Undo();
            Assert.Equal("S-7", seal.ObjectData.Number);
            Assert.Equal("S-7", PartsCatalogLists.DataCollection["g-seal"].MetaData.CatalogID);
            Player.RunFrames(3);
            UndoRedoManager.Instance.Redo();
            Assert.Equal("S-8", PartsCatalogLists.DataCollection["g-seal"].MetaData.CatalogID);

            Raise(Part037Host.Asset<ScriptableObject>(editor, "savePartsCatalogComponentEvent"), false);
            Assert.True(Player.RunUntil(() => backend.Store.Find("items", item => (string)item["ProcedureIdentifier"] == "i-twin")["CadData"] != null, 3000));
            Assert.Equal("S-8", (string)backend.Store.Find("items", item => (string)item["ProcedureIdentifier"] == "i-twin")["CadData"]["g-seal"]["MetaData"]["CatalogID"]);
            // Saved, the panel offers to publish: the twin's publish form opens.
            var saved = editor.GetComponentInChildren<PartsCatalogSaveConfirmationViewer>(true);
            Assert.True(Player.RunUntil(() => Get<FrontlineButton>(saved, "publishButton").gameObject.activeInHierarchy, 3000));
            Get<FrontlineButton>(saved, "publishButton").Click();
            Assert.True(Part037Host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(saved, "isPublishFormVisible").Value);
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
            PartsCatalogLists.ClearListsFromMemory();
        }
    }

    /// <summary>
    /// The editor's other edits on a picked part (a typed name, the spare part toggle, typed
    /// notes, the visibility toggle): each is an undoable command on the part and its catalog
    /// entry, the undo bringing back the part's values and the panel's.
    /// </summary>
    [Fact]
    public void InTheEditorTheNameSparePartNotesAndVisibilityEditsAreEachUndone()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            PartsCatalogEditor editor = OpenEditor(out _, out InteractableObject seal);
            ShowInPartsListManager.instance.OnPartClicked(seal.HolderRef);
            Player.RunFrames(5);
            var info = editor.GetComponentInChildren<PartsCatalogInfoPanelViewer>(true);
            // The command runs once it is validated, off the frame that made it.
            void Done() => Assert.True(Player.RunUntil(() => UndoRedoManager.Instance.CanUndo, 3000));
            // With no catalog from the server, the editor's catalog is generated from the model.
            string entry = JsonConvert.SerializeObject(PartsCatalogLists.DataCollection["g-seal"]);
            void Undone()
            {
                UndoRedoManager.Instance.Undo();
                Assert.Equal(entry, JsonConvert.SerializeObject(PartsCatalogLists.DataCollection["g-seal"]));
                Player.RunFrames(3);
            }
            void Type(string viewer, string text)
            {
                var field = info.transform.Find(viewer).GetComponentInChildren<TMPro.TMP_InputField>(true);
                field.ActivateInputField();
                field.TypeKeys(text);
                Player.Step();
                field.DeactivateInputField();
            }

            Type("assemblyNameViewer", "Lip seal");
            Done();
            Assert.Equal(("Lip seal", "Lip seal"), (seal.ObjectData.Name, PartsCatalogLists.DataCollection["g-seal"].MetaData.AssemblyName));
            Undone();
            Assert.Equal("SEAL_01", seal.ObjectData.Name);

            Get<FrontlineButton>(Get<BoolPropertyViewer>(info, "isItSparePartViewer"), "sparePartToggle").Click();
            Done();
            Assert.True(seal.ObjectData.IsSparePart && PartsCatalogLists.DataCollection["g-seal"].MetaData.IsItSparePart);
            Undone();
            Assert.False(seal.ObjectData.IsSparePart || Get<FrontlineButton>(Get<BoolPropertyViewer>(info, "isItSparePartViewer"), "sparePartToggle").isOn);

            Type("additionalInfoViewer", "Viton");
            Done();
            Assert.Equal(("Viton", "Viton"), (seal.ObjectData.AdditionalInformation, PartsCatalogLists.DataCollection["g-seal"].MetaData.AdditionalInformation));
            Undone();
            Assert.Equal("", seal.ObjectData.AdditionalInformation);

            var visible = Get<FrontlineButton>(info, "isVisibleButton");
            Assert.True(visible.isOn);
            visible.Click();
            Done();
            Assert.Equal(PartsCatalogViewData.VisibilityType.Hidden, PartsCatalogLists.DataCollection["g-seal"].ViewData.Visibility);
            Undone();
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
            PartsCatalogLists.ClearListsFromMemory();
        }
    }

    /// <summary>
    /// The group button groups the picked assembly in one undoable step (the panel's button was
    /// wired twice, so one press made two steps and one undo left it grouped).
    /// </summary>
    [Fact]
    public void TheGroupButtonGroupsTheAssemblyInOneUndoableStep()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            PartsCatalogEditor editor = OpenEditor(out InteractableObject pump, out _);
            ShowInPartsListManager.instance.OnPartClicked(pump.HolderRef);
            Player.RunFrames(5);
            var info = editor.GetComponentInChildren<PartsCatalogInfoPanelViewer>(true);
            Get<FrontlineButton>(info, "groupsAssemblyButton").Click();
            Assert.True(Player.RunUntil(() => UndoRedoManager.Instance.CanUndo, 3000));
            Assert.True(PartsCatalogLists.IsPartGrouped("g-pump", true));

            // One undo takes the press back: the assembly is no longer grouped.
            Player.RunFrames(3);
            UndoRedoManager.Instance.Undo();
            Assert.False(PartsCatalogLists.IsPartGrouped("g-pump", true));
            Assert.False(UndoRedoManager.Instance.CanUndo);
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
            PartsCatalogLists.ClearListsFromMemory();
        }
    }

    /// <summary>
    /// The parts list's switch over the twin's published catalog: the CAD list undoes the catalog's
    /// groups, the catalog list brings them back.
    /// </summary>
    [Fact]
    public void TheListsSwitchShowsTheCadAssemblyOrTheCatalogsGroups()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme", "Acme Field Service");
        backend.Store.Find("published", item => (string)item["ProcedureIdentifier"] == "i-twin")["CadData"] = new JObject
        {
            ["g-pump"] = Entry("Pump assembly", "P-100", false, true)
        };
        try
        {
            bool fetched = false;
            PartsCatalogLists.GetAllLists("i-twin", () => fetched = true);
            Assert.True(Player.RunUntil(() => fetched, 3000));
            // A user who may see the CAD assembly keeps the switch.
            ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { canSeeCad = true };
            TestHost.NewThemeManager();
            SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
            Player.RunFrames(2);
            TwinLoaded();
            var model = Part037Host.Add<SELVEVIK.Managers.ZeroStateManager>("Pump", ("ResetOnStart", false));
            InteractableObject pump = model.gameObject.AddComponent<InteractableObject>();
            pump.ObjectData.GameobjectGUID = "g-pump";
            InteractableObject seal = Part("g-seal", "SEAL_01", pump.transform);
            model.RuntimeSetup();
            SELVEVIK.UIData.Instance.SceneData.MainModel = pump.gameObject;
            var lists = Object.FindObjectOfType<PartsCatalogListsSwitch>(true);

            Get<FrontlineButton>(lists, "cadListButton").Click();
            Assert.True(PartsCatalogLists.IsCADList);
            Assert.Null(seal.groupParent);
            Assert.Equal("CAD Assembly", Get<FrontlineText>(lists, "selectedListText").text);

            Get<FrontlineButton>(lists, "partsCatalogButton").Click();
            Assert.False(PartsCatalogLists.IsCADList);
            Assert.Same(pump, seal.groupParent);
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
            ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser();
            PartsCatalogLists.ClearListsFromMemory();
        }
    }

    /// <summary>
    /// The pointer over a row of the twin's parts list hovers the row (the list is then the one
    /// hovered), a click there picks its part, and leaving the row ends the hover.
    /// </summary>
    [Fact]
    public void APartsListRowHoveredHoversItsPart_AndClickedPicksIt()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        TestHost.NewThemeManager();
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
        Player.RunFrames(2);
        TwinLoaded();
        var model = Part037Host.Add<SELVEVIK.Managers.ZeroStateManager>("Pump", ("ResetOnStart", false));
        InteractableObject seal = Part("g-row-seal", "SEAL_01", model.transform);
        model.RuntimeSetup();
        Object.FindObjectOfType<SELVEVIK.SceneObjectsLoader>().GetAllSceneManagers();
        Player.RunFrames(3);
        var tree = Object.FindObjectOfType<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>().Single().CloseIcon.GetComponent<FrontlineButton>().Click();
        Player.Step();
        GameObject row = tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>().Single(item => item.ItemName.text == "SEAL 01").gameObject;
        var item = row.GetComponent<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();

        var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left };
        UnityEngine.EventSystems.ExecuteEvents.Execute(row, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
        Assert.Same(item, SELVEVIK.Lists.SceneObjects.SceneObjectListItem.CurrentHoveredItem);
        Assert.True(ShowInPartsListManager.instance.isItHoverOnPartsCatalog && item.isHovered);
        UnityEngine.EventSystems.ExecuteEvents.Execute(row, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
        UnityEngine.EventSystems.ExecuteEvents.Execute(row, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
        Assert.True(Player.RunUntil(() => ShowInPartsListManager.instance.clickedItems.Count > 0, 3000));
        Assert.Same(seal, Assert.Single(ShowInPartsListManager.instance.clickedItems).interactable);

        UnityEngine.EventSystems.ExecuteEvents.Execute(row, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerExitHandler);
        Assert.Null(SELVEVIK.Lists.SceneObjects.SceneObjectListItem.CurrentHoveredItem);
        Assert.False(ShowInPartsListManager.instance.isItHoverOnPartsCatalog || item.isHovered);
    }
}
