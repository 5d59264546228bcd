using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Server;
using Frontline.Modules.WELSANIA;
using SELVEVIK.Lists.SceneObjects;
using SFB;
using Teldazo.Modules.WELSANIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037's twin authoring from the start, as a signed-in user against the backend's stand-in: a
/// twin created in the knowledge base from two model files, named, its thumbnail and background
/// colour changed and an object target made in their categories, saved, published, saved again
/// with its thumbnail removed, and opened again (its object target listed for placement); a part picked in its tree duplicated, deleted
/// and the deletion undone; a part's material changed, renamed and recoloured in the material
/// editor; a save the backend refuses; a model's MQTT sensor on a broker run here.
/// </summary>
public class Part037TwinAuthoringStartTests
{
    #region User

    /// <summary>A ".welsania" model file of a root and its parts, each a square's mesh, as the editor's export leaves one.</summary>
    private static string ModelFile(string name, string[] parts, System.Action<GameObject> authored = null)
    {
        ScriptableObject.CreateInstance<InteractableObjectIntegrationServiceImplementation>();
        var root = new GameObject(name);
        foreach (string partName in parts)
        {
            var part = new GameObject(partName);
            part.transform.SetParent(root.transform, false);
            var mesh = new Mesh { name = partName };
            mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1, 1, 0) };
            mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
            mesh.RecalculateBounds();
            part.AddComponent<MeshFilter>().sharedMesh = mesh;
            part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Steel" };
        }
        authored?.Invoke(root);
        string path = Path.Combine(Path.GetTempPath(), "FrontlineTests", System.Guid.NewGuid().ToString("N"), name + ".welsania");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        bool saved = false;
        ScriptableObject.CreateInstance<WELSANIAFileService>().Save(path, root).Then(() => saved = true);
        Assert.True(Player.RunUntil(() => saved, 3000));
        Object.Destroy(root);
        Player.Step();
        return path;
    }

    private static GameObject Card(string name) => Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
        .FirstOrDefault(item => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text == name)?.transform.Find("backgroundButton").gameObject;

    private static void OpenCard(string name)
    {
        Assert.True(Player.RunUntil(() => Card(name) != null, 3000));
        StartSession.Click(Card(name).transform);
    }

    /// <summary>
    /// Signed in, the user opens the pump project, presses the knowledge base's create button,
    /// picks the pump's and the valve's model files on the upload page (and between them, where
    /// named, an empty model file that does not load) and creates the twin; returns the parts tree
    /// once it holds the imported parts.
    /// </summary>
    private static SceneObjectsListManager CreateTwin(StartSession session, System.Action<GameObject> pumpAuthored = null, string emptyModel = null)
    {
        var models = new List<string> { ModelFile("Pump", new[] { "Housing", "Seal" }, pumpAuthored), ModelFile("Valve", new[] { "Body", "Stem" }) };
        var modelNames = new List<string> { "Pump.welsania", "Valve.welsania" };
        if (emptyModel != null)
        {
            string emptyPath = Path.Combine(Path.GetDirectoryName(models[0]), emptyModel);
            File.WriteAllBytes(emptyPath, new byte[0]);
            models.Insert(1, emptyPath);
            modelNames.Insert(1, emptyModel);
        }
        session.SignIn();
        OpenCard("Pump maintenance");
        var create = Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinCreationViewer>(true), "createDigitalTwinButton");
        Assert.True(Player.RunUntil(() => create.gameObject.activeInHierarchy && create.interactable, 3000));
        StartSession.Click(create);

        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<DigitalTwinItemUploadPageViewer>() != null, 3000));
        var page = Object.FindObjectOfType<DigitalTwinItemUploadPageViewer>();
        StandaloneFileBrowser.OpenPaths = models.ToArray();
        StartSession.Click(Get<TeldazoButton>(page, "openFileDialogButton"));
        Player.RunFrames(2);
        Assert.Equal(modelNames, Get<GameObject>(page, "uploadedFilesParent").GetComponentsInChildren<DigitalTwinUploadItemViewer>()
            .Select(item => Get<TeldazoText>(item, "fileNameText").text));
        StartSession.Click(Get<TeldazoButton>(page, "createButton"));

        var tree = Object.FindObjectOfType<SceneObjectsListManager>(true);
        Assert.True(Player.RunUntil(() => tree.holders.Keys.Any(part => part.name == "Stem"), 3000));
        Player.RunFrames(2);
        return tree;
    }

    /// <summary>The tree's row of the part, opening the rows above it as the user does.</summary>
    private static SceneObjectListItem Row(SceneObjectsListManager tree, string name)
    {
        while (!Rows(tree).Contains(name))
        {
            SceneObjectListItem closed = tree.Parameters.Content.GetComponentsInChildren<SceneObjectListItem>().First(row => row.CloseIcon.activeSelf);
            StartSession.Click(closed.CloseIcon.transform);
            Player.RunFrames(2);
        }
        return tree.Parameters.Content.GetComponentsInChildren<SceneObjectListItem>().Single(row => row.ItemName.text == name);
    }

    /// <summary>A click on the row, as the user picks the part.</summary>
    private static void Pick(SceneObjectListItem row)
    {
        ExecuteEvents.Execute(row.gameObject, new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }, ExecuteEvents.pointerUpHandler);
        Player.RunFrames(3);
    }

    private static List<string> Rows(SceneObjectsListManager tree) => tree.Parameters.Content.GetComponentsInChildren<SceneObjectListItem>().Select(row => row.ItemName.text).ToList();

    /// <summary>A key pressed with Control held, as the user types the shortcut.</summary>
    private static void Shortcut(KeyCode key, bool control = true)
    {
        if (control)
        {
            Player.PressKey(KeyCode.LeftControl);
        }
        Player.PressKey(key);
        Player.Step();
        Player.ReleaseKey(key);
        Player.ReleaseKey(KeyCode.LeftControl);
        Player.RunFrames(5);
    }

    /// <summary>The program started again against the same servers on another machine, the user signed in again.</summary>
    private static void Restart(StartSession session)
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.Step();
        session.SignIn();
    }

    /// <summary>
    /// The toolbar's Save, then (once the save's last part, the object targets, is stored) its
    /// Publish at the version the form offers, so the knowledge base lists the twin; returns the
    /// twin as the backend stores it.
    /// </summary>
    private static Newtonsoft.Json.Linq.JObject SaveAndPublish(StartSession session, string name = "Pump")
    {
        var toolbar = Object.FindObjectOfType<DigitalTwinEditorActionsPanelViewer>();
        StartSession.Click(Get<FrontlineButton>(toolbar, "saveButton"));
        Newtonsoft.Json.Linq.JObject stored = null;
        Assert.True(Player.RunUntil(() => (stored = session.Backend.Store.Find("items", item => (string)item["ProcedureName"] == name)) != null
            && session.Backend.Store.Find("objectTargets", targets => (string)targets["Model"] == (string)stored["ProcedureIdentifier"]) != null, 3000));
        StartSession.Click(Get<FrontlineButton>(toolbar, "publishButton"));
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinItemPublishFormViewer>(), "publishButton"));
        Assert.True(Player.RunUntil(() => session.Backend.Store.Find("published", item => (string)item["ProcedureIdentifier"] == (string)stored["ProcedureIdentifier"]) != null, 3000));
        return stored;
    }

    /// <summary>The program started again, the twin opened from the pump project's card; returns its parts tree once it lists the parts.</summary>
    private static SceneObjectsListManager Reopen(StartSession session, string name = "Pump")
    {
        Restart(session);
        OpenCard("Pump maintenance");
        OpenCard(name);
        SceneObjectsListManager tree = null;
        Assert.True(Player.RunUntil(() => (tree = Object.FindObjectOfType<SceneObjectsListManager>()) != null && tree.holders.Keys.Any(part => part.name == "Stem"), 3000));
        return tree;
    }

    private static string[] MeshParts(SceneObjectsListManager tree) =>
        tree.holders.Keys.Where(part => part.activeInHierarchy && part.GetComponent<MeshFilter>() != null).Select(part => part.name).OrderBy(name => name).ToArray();

    /// <summary>The thumbnails the material editor's panel shows in the part of it named.</summary>
    private static SELVEVIK.MaterialItemThumbnailViewer[] Thumbnails(string panel) =>
        GameObject.Find(panel).GetComponentsInChildren<SELVEVIK.MaterialItemThumbnailViewer>().Where(item => item.UIMaterialData != null).ToArray();

    #endregion

    [Fact]
    public void ATwinCreatedFromTwoModelFiles_IsSaved_Uploaded_AndOpensAgainFromTheKnowledgeBase()
    {
        using var session = new StartSession();
        // An empty model file picked with them fails to load; the valve after it still loads.
        SceneObjectsListManager tree = CreateTwin(session, emptyModel: "Gear.welsania");
        Assert.Equal(new[] { "Body", "Housing", "Seal", "Stem" }, MeshParts(tree));
        // The settings category names the twin after its first file; a cleared name is refused
        // and the typed one taken, with the typed description.
        var settings = Object.FindObjectOfType<DigitalTwinEditorSettingsCategoryViewer>();
        var name = Get<FrontlineInputField>(settings, "itemNameInputField");
        Assert.Equal("Pump", name.text);
        StartSession.Type(name, "\b");
        Assert.Equal("Digital twin must have a name", Get<FrontlineText>(settings, "itemNameErrorText").text);
        Assert.True(Get<FrontlineText>(settings, "itemNameErrorText").gameObject.activeInHierarchy);
        StartSession.Type(name, "Pump Station");
        StartSession.Type(Get<FrontlineInputField>(settings, "itemDescriptionInputField"), "The station's feed pump and its valve.");
        Assert.False(Get<FrontlineText>(settings, "itemNameErrorText").gameObject.activeInHierarchy);

        // The thumbnail taken from the camera removed (the placeholder shows), the user's own 6x3
        // picture taken instead (its buttons shown on hovering the thumbnail), a dark blue
        // background picked.
        var preview = Get<FrontlineCustomImage>(settings, "thumbnailPreviewImage");
        Assert.True(Player.RunUntil(() => preview.sprite != null, 3000));
        ExecuteEvents.Execute(Get<FrontlineButton>(settings, "thumbnailPreviewButton").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        StartSession.Click(Get<FrontlineButton>(settings, "removeThumbnailButton"));
        Assert.True(Get<FrontlineCustomImage>(settings, "placeholderThumbnailImage").gameObject.activeInHierarchy);
        string picturePath = Path.Combine(Path.GetTempPath(), "FrontlineTests", System.Guid.NewGuid().ToString("N") + ".png");
        Directory.CreateDirectory(Path.GetDirectoryName(picturePath));
        File.WriteAllBytes(picturePath, new Texture2D(6, 3).EncodeToPNG());
        StandaloneFileBrowser.OpenPaths = new[] { picturePath };
        StartSession.Click(Get<FrontlineButton>(settings, "uploadCustomThumbnailButton"));
        Assert.Equal(6, preview.sprite.texture.width);
        StartSession.Click(Get<FrontlineButton>(settings, "changeColorButton"));
        RuntimeInspectorNamespace.ColorPicker.Instance.PickColor(new Color32(0, 0, 128, 255));
        RuntimeInspectorNamespace.ColorPicker.Instance.Submit();

        // A new object target in its category, the seal picked in the tree as its shape, renamed.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinEditorMenuViewer>(), "objectTargetButton"));
        var category = Object.FindObjectOfType<SELVEVIK.Module.DigitalTwinEditor.ObjectTargetCategoryViewer>();
        var target = Get<ObjectTargetItemViewer>(category, "objectTargetItemViewer");
        StartSession.Click(Get<FrontlineButton>(category, "createNewButton"));
        var targetName = Get<FrontlineInputField>(target, "itemNameInputField");
        Assert.True(Player.RunUntil(() => targetName.gameObject.activeInHierarchy && targetName.text == "Object Target 1", 3000));
        Pick(Row(tree, "Seal"));
        StartSession.Click(Get<FrontlineButton>(target, "useSelectionShapePartsButton"));
        Assert.True(Player.RunUntil(() => Get<UnityEngine.UI.Image>(target, "shapePreviewImage").sprite != null, 3000));
        StartSession.Type(targetName, "Seal Target\n");
        Assert.Equal(new[] { "Seal Target (Base)" }, Get<TMPro.TMP_Dropdown>(category, "objectTargetListDropdown").options.Select(option => option.text));
        string sealId = tree.holders.Keys.Single(part => part.name == "Seal").GetComponent<SELVEVIK.Tools.InteractableObject>().Identifier;

        Newtonsoft.Json.Linq.JObject stored = SaveAndPublish(session, "Pump Station");
        Assert.Equal("The station's feed pump and its valve.", (string)stored["ProcedureDescription"]);
        Assert.Equal(("p-pumps", 3), ((string)stored["ProjectRef"], (int)stored["ProcedureType"]));
        string file = Path.Combine(Application.persistentDataPath, "DigitalTwins", (string)stored["ProcedureIdentifier"] + ".welsania");
        Newtonsoft.Json.Linq.JObject upload = session.Backend.Store.Find("files", uploaded => ((string)stored["WELSANIA"]["FileId"]).Contains("/" + (string)uploaded["_id"] + "/"));
        Assert.Equal(File.ReadAllBytes(file), System.Convert.FromBase64String((string)upload["Data"]));
        var cover = new Texture2D(1, 1);
        Assert.True(cover.LoadImage(System.Convert.FromBase64String((string)session.Backend.Store.Find("files", saved => ((string)stored["coverImg"]).Contains("/" + (string)saved["_id"] + "/"))["Data"])));
        Assert.Equal((6, 3), (cover.width, cover.height));
        Assert.Equal(new[] { 0, 0, 0.502 }, stored["ThreeDSettings"]["BackgroundColor"].Values<double>().Select(value => System.Math.Round(value, 3)));
        Newtonsoft.Json.Linq.JObject targets = session.Backend.Store.Find("objectTargets", saved => (string)saved["Model"] == (string)stored["ProcedureIdentifier"]);
        Assert.Equal(("Seal Target", sealId), ((string)targets["Items"].Single()["ObjectTargetName"], (string)targets["Items"].Single()["TargetPartsId"].Single()));
        // The thumbnail removed in the settings, the twin is saved again without one.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinEditorMenuViewer>(), "digitalTwinSettingsButton"));
        ExecuteEvents.Execute(Get<FrontlineButton>(settings, "thumbnailPreviewButton").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        StartSession.Click(Get<FrontlineButton>(settings, "removeThumbnailButton"));
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinEditorActionsPanelViewer>(), "saveButton"));
        Assert.True(Player.RunUntil(() => string.IsNullOrEmpty((string)session.Backend.Store.Find("items", item => (string)item["ProcedureName"] == "Pump Station")["coverImg"]), 3000));

        // Opened again, the twin lists its parts and its object target for placement in AR (the
        // placement tutorial's list of all targets); its editor, opened from its options, shows
        // its name and description.
        tree = Reopen(session, "Pump Station");
        Assert.Equal(new[] { "Body", "Housing", "Seal", "Stem" }, MeshParts(tree));
        Assert.Equal(Program.DigitalTwinViewerSceneName, SceneManager.GetActiveScene().name);
        var placement = Object.FindObjectOfType<_Scripts.Modules.Object_Target.PlacementTutorialPanelViewer>(true);
        StartSession.Click(Get<FrontlineButton>(placement, "showSubTargetsButton"));
        // The twin's object targets arrive after it opens, and the list follows them.
        var placementTargets = Get<FrontlineDropdown>(placement, "objectTargetDropdown");
        Assert.True(Player.RunUntil(() => placementTargets.options.Select(option => option.text).SequenceEqual(new[] { "Seal Target" }), 3000));
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainButtonsViewer>(), "moreOptionsButton"));
        Player.RunFrames(2);
        StartSession.Click(Object.FindObjectsOfType<ContextMenuItemViewer>().Single(item => item.name == "Edit digital twin Option").GetComponentInChildren<FrontlineButton>());
        Player.RunFrames(3);
        settings = Object.FindObjectOfType<DigitalTwinEditorSettingsCategoryViewer>();
        Assert.Equal(("Pump Station", "The station's feed pump and its valve."),
            (Get<FrontlineInputField>(settings, "itemNameInputField").text, Get<FrontlineInputField>(settings, "itemDescriptionInputField").text));
    }

    [Fact]
    public void APartPickedInTheTree_IsDuplicated_TheCopyDeleted_AndTheDeletionUndone()
    {
        using var session = new StartSession();
        SceneObjectsListManager tree = CreateTwin(session);
        Transform pump = tree.holders.Keys.Single(part => part.name == "Pump").transform;
        int Seals() => pump.Cast<Transform>().Count(part => part.name.StartsWith("Seal") && part.gameObject.activeInHierarchy);

        Pick(Row(tree, "Seal"));
        Shortcut(KeyCode.D);
        Assert.True(Player.RunUntil(() => Seals() == 2, 3000));
        Assert.True(Player.RunUntil(() => Rows(tree).Contains("Seal Copy"), 3000));
        // The copy has an id of its own.
        Assert.Equal(2, pump.GetComponentsInChildren<SELVEVIK.Tools.InteractableObject>().Where(part => part.name.StartsWith("Seal")).Select(part => part.Identifier).Distinct().Count());

        // The copy, which the duplication picks, is deleted, and Ctrl+Z brings it back.
        Shortcut(KeyCode.Delete, control: false);
        Assert.True(Player.RunUntil(() => Seals() == 1 && !Rows(tree).Contains("Seal Copy"), 3000));
        Shortcut(KeyCode.Z);
        Assert.True(Player.RunUntil(() => Seals() == 2 && Rows(tree).Contains("Seal Copy"), 3000));
    }

    [Fact]
    public void ASaveTheBackendRefuses_EndsInSaveFailed_AndTheNextSaveStartsAgainFromTheTwinsFile()
    {
        using var session = new StartSession();
        CreateTwin(session);
        // Meanwhile the project is gone from the server.
        Newtonsoft.Json.Linq.JObject project = session.Backend.Store.Find("projects", found => (string)found["ProjectIdentifier"] == "p-pumps");
        session.Backend.Store.Remove("projects", found => found == project);

        var toolbar = Object.FindObjectOfType<DigitalTwinEditorActionsPanelViewer>();
        StartSession.Click(Get<FrontlineButton>(toolbar, "saveButton"));
        var refused = Object.FindObjectOfType<SELVEVIK.Modules.Popups.ChoiceMessagePopupViewer>(true);
        Assert.True(Player.RunUntil(() => Get<FrontlineText>(refused, "title").text == "Wrong name" && refused.gameObject.activeInHierarchy, 3000));
        StartSession.Click(Get<Transform>(refused, "buttonsHolder").GetComponentsInChildren<FrontlineButton>().Single());
        // The saving flow's message (drawn on the main menu's popups canvas).
        GeneralMessagePopupViewer failed = null;
        Assert.True(Player.RunUntil(() => (failed = Object.FindObjectsOfType<GeneralMessagePopupViewer>(true).FirstOrDefault(popup => popup.name.EndsWith("(Clone)"))) != null, 3000));
        Assert.Equal("Save Failed", Get<FrontlineText>(failed, "title").text);
        Assert.Null(session.Backend.Store.Find("items", item => (string)item["ProcedureName"] == "Pump"));

        session.Backend.Store.Add("projects", project);
        StartSession.Click(Get<FrontlineButton>(toolbar, "saveButton"));
        Assert.True(Player.RunUntil(() => session.Backend.Store.Find("items", item => (string)item["ProcedureName"] == "Pump") != null, 3000));
    }

    [Fact]
    public void APartsMaterialChangedInTheMaterialEditor_IsSaved_AndSeenOnReopening()
    {
        using var session = new StartSession();
        SceneObjectsListManager tree = CreateTwin(session);
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinEditorMenuViewer>(), "materialsButton"));
        Assert.True(GameObject.Find("Materials Content") != null);

        // The seal, picked in the tree, shows its steel; a new material of my materials is used on it.
        Pick(Row(tree, "Seal"));
        Assert.True(Player.RunUntil(() => Thumbnails("Selection").Length > 0, 3000));
        Assert.Equal(new[] { "Steel" }, Thumbnails("Selection").Select(item => item.UIMaterialData.Name));
        StartSession.Click(GameObject.Find("Add New Material").transform);
        Assert.True(Player.RunUntil(() => Thumbnails("My Materials").Length == 1, 3000));
        SELVEVIK.MaterialItemThumbnailViewer made = Thumbnails("My Materials").Single();
        ExecuteEvents.Execute(Get<FrontlineButton>(made, "thumbnailButton").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        StartSession.Click(Get<FrontlineButton>(made, "useMaterialButton"));
        var seal = tree.holders.Keys.Single(part => part.name == "Seal").GetComponent<SELVEVIK.Tools.InteractableObject>();
        Assert.True(Player.RunUntil(() => seal.StartMaterials.Single().name == "New Material", 3000));
        string sealId = seal.Identifier;

        // A second new material's colour picker opened, a colour tried and cancelled.
        StartSession.Click(GameObject.Find("Add New Material").transform);
        Assert.True(Player.RunUntil(() => Thumbnails("My Materials").Length == 2, 3000));
        StartSession.Click(Get<FrontlineButton>(Thumbnails("My Materials").Single(item => item != made), "thumbnailButton"));
        var properties = Object.FindObjectOfType<MaterialPropertyEditorViewer>();
        Assert.NotNull(properties);
        StartSession.Click(Get<FrontlineButton>(properties, "colorPickerButton"));
        RuntimeInspectorNamespace.ColorPicker.Instance.PickColor(new Color32(0, 128, 0, 255));
        RuntimeInspectorNamespace.ColorPicker.Instance.Cancel();

        // The material renamed on its thumbnail, and a brass colour picked in its properties (the
        // thumbnail clicked).
        StartSession.Type(Get<FrontlineInputField>(made, "nameInputField"), "Brass\n");
        StartSession.Click(Get<FrontlineButton>(made, "thumbnailButton"));
        StartSession.Click(Get<FrontlineButton>(properties, "colorPickerButton"));
        var brass = new Color32(181, 166, 66, 255);
        RuntimeInspectorNamespace.ColorPicker.Instance.PickColor(brass);
        RuntimeInspectorNamespace.ColorPicker.Instance.Submit();
        Assert.True(Player.RunUntil(() => seal.StartMaterials.Single().name == "Brass" && ((Color32)seal.StartMaterials.Single().color).Equals(brass), 3000));

        Newtonsoft.Json.Linq.JObject stored = SaveAndPublish(session);
        string materials = (string)session.Backend.Store.Find("modelMaterials", list => (string)list["ModelId"] == (string)stored["ProcedureIdentifier"] && (string)list["State"] == "publish")["localMaterialDataListAsString"];
        Assert.Contains("\"Brass\"", materials);
        Assert.Contains(sealId, materials);

        tree = Reopen(session);
        seal = tree.holders.Keys.Single(part => part.name == "Seal" && part.activeInHierarchy).GetComponent<SELVEVIK.Tools.InteractableObject>();
        Assert.Equal(sealId, seal.Identifier);
        Assert.Equal(("Brass", brass), (seal.StartMaterials.Single().name, (Color32)seal.StartMaterials.Single().color));
    }

    [Fact]
    public void AValuePublishedToTheModelsMqttTopic_ReachesTheModelsScript()
    {
        int port = FreePort();
        var broker = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder().WithDefaultEndpoint().WithDefaultEndpointPort(port).Build());
        bool subscribed = false;
        broker.ClientSubscribedTopicAsync += e =>
        {
            subscribed |= e.TopicFilter.Topic == "plant/pump/pressure";
            return Task.CompletedTask;
        };
        broker.StartAsync().Wait();
        BestMQTT.MQTTClient.BrokerPort = port;
        try
        {
            using var session = new StartSession();
            // The pump's author gave its housing a sensor on the plant's broker, whose script keeps the pressure.
            CreateTwin(session, pump =>
            {
                MQTT sensor = pump.transform.Find("Housing").gameObject.AddComponent<MQTT>();
                sensor.ServerId = "broker.plant.example";
                sensor.TopicName = "plant/pump/pressure";
                sensor.OnMessageCompute = "pressure = Number(_this.payload);";
            });
            Assert.True(Player.RunUntil(() => subscribed, 3000));

            // Published from another machine of the plant, off the player's thread.
            Task.Run(async () =>
            {
                using var publisher = new MqttClientFactory().CreateMqttClient();
                await publisher.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build());
                await publisher.PublishAsync(new MqttApplicationMessageBuilder().WithTopic("plant/pump/pressure").WithPayload("4.2").Build());
            }).Wait();

            Assert.True(Player.RunUntil(() => FLCodeEngineManager.JintEngine.GetValue("pressure").Type == Jint.Runtime.Types.Number, 3000));
            Assert.Equal(4.2, FLCodeEngineManager.JintEngine.GetValue("pressure").ToObject());
        }
        finally
        {
            BestMQTT.MQTTClient.BrokerPort = null;
            MQTTManager.Clients.Clear();
            broker.StopAsync().Wait();
            broker.Dispose();
        }
    }
}
