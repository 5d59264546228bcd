using System.Collections.Generic;
using System.IO;
using System.Linq;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Interactions;
using SELVEVIK.Managers;
using SELVEVIK.NodeTypes;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Procedures from the start, played as a user against the backend's stand-in: a procedure made in
/// the editor (from the main menu's project browser) and previewed in the 3D scene; a 3D run of a
/// procedure on its twin with a step's animation, video and script; a step's animation made in the
/// twin's animation builder.
/// </summary>
public class ProcedureJobsTests
{
    private static T Named<T>(string name) where T : Component => Object.FindObjectsOfType<T>(true).First(found => found.name == name);

    private static T InScene<T>(string scene) where T : Component => Object.FindObjectsOfType<T>(true).First(found => found.gameObject.scene.name == scene);

    private static Frontline.ScriptableData.Variables.ScriptableVariable<Node> ActiveNode => Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<Node>>("activeProcedureNode");

    /// <summary>The start's session signed in.</summary>
    private static StartSession SignedIn()
    {
        var session = new StartSession();
        session.SignIn();
        return session;
    }

    /// <summary>Opens the knowledge base's cards in turn, as the user clicks them.</summary>
    private static void OpenCards(params string[] cards)
    {
        foreach (string card in cards)
        {
            KnowledgeBaseItemViewer Card() => Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
                .FirstOrDefault(item => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text == card);
            Assert.True(Player.RunUntil(() => Card() != null, 3000), card);
            StartSession.Click(Card().transform.Find("backgroundButton"));
        }
        Player.RunFrames(10);
    }

    private static void Pointer<T>(Component target, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler =>
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), handler);

    /// <summary>
    /// A pump twin (a housing and a seal, each a part of its own id) put up as the twin editor saves
    /// one: its file written by the project's twin file service and uploaded through its network
    /// service, the twin published in the pumps project under an id of its own (the twins' local
    /// index keeps the path of the first file of an id for the run) and the seal procedure linked
    /// to it; its id.
    /// </summary>
    private static string PutUpPumpTwin(StartSession session)
    {
        var pump = new GameObject("Pump");
        foreach (var (name, size) in new[] { ("Housing", 2f), ("Seal", 0.5f) })
        {
            var part = new GameObject(name);
            part.transform.SetParent(pump.transform, false);
            var mesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(size, 0, 0), new Vector3(0, size, 0) }, triangles = new[] { 0, 1, 2 } };
            mesh.RecalculateBounds();
            part.AddComponent<MeshFilter>().sharedMesh = mesh;
            part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            part.AddComponent<SELVEVIK.Tools.InteractableObject>().ObjectData.GameobjectGUID = "g-" + name;
        }
        string path = Path.Combine(Application.persistentDataPath, "Pump.welsania");
        bool saved = false;
        Program.Asset<Frontline.ScriptableData.WELSANIAFileService>("welsaniaFileService").Save(path, pump).Then(() => saved = true);
        Assert.True(Player.RunUntil(() => saved, 3000));
        Object.Destroy(pump);
        FileData file = null;
        Program.Asset<Frontline.DigitalTwinEditor.DigitalTwinNetworkService>("digitalTwinNetworkService").UploadDigitalTwinModel(path).Then(uploaded => file = uploaded);
        Assert.True(Player.RunUntil(() => file != null, 3000));
        string id = "i-pump-" + System.Guid.NewGuid().ToString("N");
        var twin = new JObject
        {
            ["Workspace"] = "acme", ["ProcedureIdentifier"] = id, ["ProcedureName"] = "Pump twin", ["ProjectRef"] = "p-pumps", ["ParentFolder"] = "root",
            ["ProcedureType"] = (int)ProcedureTypeEnum.Fusion, ["IsPublished"] = true, ["DateCreated"] = "2024-03-01T08:00:00Z", ["WELSANIA"] = JObject.FromObject(file)
        };
        session.Backend.Store.Add("items", twin);
        session.Backend.Store.Add("published", (JObject)twin.DeepClone());
        foreach (JObject seal in new[] { "items", "published" }.Select(list => session.Backend.Store.Find(list, item => (string)item["ProcedureIdentifier"] == "i-seal")))
        {
            seal["ThreeDModelsConnected"] = new JArray(id);
        }
        return id;
    }

    /// <summary>An animation-builder animation: the part moves 3 along z and turns a quarter about y in its second.</summary>
    private static string PullOut(string part)
    {
        var move = new InteractionMoveData { target = new SELVEVIK.Tools.SerializedGameobject { guid = part } };
        var start = new SELVEVIK.Tools.SerializedTransform { useAngleAxis = true };
        var end = new SELVEVIK.Tools.SerializedTransform { useAngleAxis = true, angle = 90 };
        end.position.setVector(new Vector3(0, 0, 3));
        end.axis.setVector(Vector3.up);
        move.moveSegments.Add(new InteractionMoveSegment { targetLocation = start, animationTime = 0 });
        move.moveSegments.Add(new InteractionMoveSegment { targetLocation = end, animationTime = 1 });
        return new InteractionCompoundData { interactionsData = { move } }.Serialize();
    }

    [Fact]
    public void AProcedureMadeInTheEditor_WithThreeConnectedSteps_IsSavedAndPreviewedInThe3DScene()
    {
        using var session = SignedIn();
        // The knowledge base's button opens the project browser, the project's row its procedures;
        // New Procedure asks for a name.
        StartSession.Click(Named<Button>("Knowledge Base Button"));
        ProjectUIListItem Pumps() => Object.FindObjectsOfType<ProjectUIListItem>().FirstOrDefault(row => row.ProjectName.text == "Pump maintenance");
        Assert.True(Player.RunUntil(() => Pumps() != null, 3000));
        StartSession.Click(Pumps().GetComponent<Button>());
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<ProjectFileManager>() != null, 3000));
        StartSession.Click(Named<Button>("New Procedure"));
        DialogManager.Showing<DialogPrompt>().AffirmativeButtonClicked();
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == ApplicationConfig.EditorSceneName && ProcedureIOSceneManager.Instance != null, 3000));
        ProcedureIOSceneManager editor = ProcedureIOSceneManager.Instance;
        InputField name = editor.MainProcedureSidePanel.ProcedureName;
        name.ActivateInputField();
        name.text = "";
        name.TypeKeys("Seal check");
        name.DeactivateInputField();

        // Four steps (a node's id is the second it was made in), the last deleted again.
        for (int i = 0; i < 4; i++)
        {
            System.Threading.Thread.Sleep(1000);
            StartSession.Click(Named<Button>("Add Step"));
            Player.RunFrames(10);
        }
        // A press on the last node selects it (and, as the input module does, takes the selection off the toolbar).
        EventSystem.current.SetSelectedGameObject(null);
        Pointer(editor.AllSceneNodes[4], ExecuteEvents.pointerDownHandler);
        Player.PressKey(KeyCode.Delete);
        Player.Step();
        Player.ReleaseKey(KeyCode.Delete);
        Player.Step();
        DialogManager.Showing<DialogAlert>().AffirmativeButtonClicked();
        Player.RunFrames(2);
        Assert.Equal(4, editor.AllSceneNodes.Count);
        // Each node's exit dragged onto the next node's entry.
        for (int i = 0; i < 3; i++)
        {
            Player.PressMouseButton(0);
            Pointer(editor.AllSceneNodes[i].ConnectionsNode[0], ExecuteEvents.pointerDownHandler);
            Player.RunFrames(2);
            Pointer(editor.AllSceneNodes[i + 1].EntryNode, ExecuteEvents.pointerEnterHandler);
            Player.RunFrames(2);
            Player.ReleaseMouseButton(0);
            Player.RunFrames(2);
            Pointer(editor.AllSceneNodes[i + 1].EntryNode, ExecuteEvents.pointerExitHandler);
        }
        StartSession.Click(Named<Button>("Save"));

        JObject saved = null;
        Assert.True(Player.RunUntil(() => (saved = session.Backend.Store.Find("items", item => (string)item["ProcedureName"] == "Seal check")) != null, 3000));
        Assert.Equal("p-pumps", (string)saved["ProjectRef"]);
        JToken[] nodes = saved["NestedNodes"].ToArray();
        Assert.Equal(new[] { 0, 1, 1, 1 }, nodes.Select(node => (int)node["NodeType"]));
        Assert.Equal(nodes.Skip(1).Select(node => (string)node["Identifier"]).Append(""), nodes.Select(node => (string)node["ConnectionsData"][0]["ConnectedTo"]));

        StartSession.Click(Named<Button>("Preview"));
        DialogManager.Showing<DialogAlert>().AffirmativeButtonClicked();
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == Program.ThreeDSceneName && ActiveNode.Value?.NodeType == 1, 3000));
        Assert.Equal((string)nodes[1]["Identifier"], ActiveNode.Value.Identifier);
    }

    [Fact]
    public void A3DRunOfAProcedureOnItsTwin_PlaysTheStepsAnimationAndVideo_AndTheNextStepsScript()
    {
        using var session = SignedIn();
        string twin = PutUpPumpTwin(session);
        // The seal procedure as its author made it: its first step pulls the seal out (an animation
        // of the twin's) beside a video, its second runs a script that goes back to the first.
        session.Backend.Store.Add("userInteractions", new JObject
        {
            ["Workspace"] = "acme", ["InteractiveStepID"] = "a-pull-seal", ["ActionName"] = "Pull the seal out", ["ProcedureRef"] = twin, ["ProjectRef"] = "p-pumps", ["InteractionData"] = PullOut("g-Seal")
        });
        string video = session.Backend.Address + "/FileIO/files/v-seal/seal.mp4";
        UnityEngine.Video.VideoPlayer.StandInUrls[video] = new UnityEngine.Video.VideoClip { length = 4 };
        foreach (JObject seal in new[] { "items", "published" }.Select(list => session.Backend.Store.Find(list, item => (string)item["ProcedureIdentifier"] == "i-seal")))
        {
            JObject off = (JObject)seal["NestedNodes"].Single(node => (string)node["Identifier"] == "n-off");
            off["NodeInteractionItems"] = new JArray(new JObject { ["InteractionId"] = "a-pull-seal" });
            off["NodeMediaFilesRefs"] = new JArray(new JObject { ["_id"] = "v-seal", ["FileId"] = video, ["FileName"] = "seal.mp4", ["FileType"] = "video", ["FileExtension"] = "mp4" });
            seal["NestedNodes"].Single(node => (string)node["Identifier"] == "n-seal")["NodeCode"] = "ProcedureManager.GoToNode('n-off');";
        }
        var steps = new List<string>();
        ActiveNode.OnValueChanged += node => steps.Add(node?.Identifier);

        OpenCards("Pump maintenance", "Daily checks", "Replace the pump seal");
        Transform run3D = Object.FindObjectOfType<ItemLoadingPageViewer>().transform.Find("start3DProcedureButton");
        Assert.True(run3D.gameObject.activeSelf);
        StartSession.Click(run3D);
        Assert.True(Player.RunUntil(() => ActiveNode.Value?.Identifier == "n-off", 3000));

        Transform part = SELVEVIK.Tools.InteractableObject.Get("g-Seal").transform;
        Assert.True(Player.RunUntil(() => Vector3.Distance(part.position, new Vector3(0, 0, 3)) < 1e-3f, 3000), part.position.ToString());
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), part.rotation) < 0.1f, part.eulerAngles.ToString());
        var player = Object.FindObjectOfType<VideoController>()._mediaPlayer;
        Assert.Equal(video, player.url);
        // The step's video waits paused for the play button.
        Assert.False(player.isPlaying);
        StartSession.Click(TestHost.Get<FrontlineButton>(InScene<VideoControlsViewer>(Program.DigitalTwinViewerSceneName), "playButton"));
        Assert.True(Player.RunUntil(() => player.isPlaying, 3000));

        // A copy of the video saved on the device is what the step plays when the script comes back to it.
        string local = SELVEVIK.Tools.Functions.GetPersistedFilename("v-seal");
        File.WriteAllBytes(local, new byte[] { 1 });
        steps.Clear();
        StartSession.Click(InScene<ProcedurePlayerViewer>(Program.DigitalTwinViewerSceneName).GetComponentsInChildren<FrontlineButton>(true).First(button => button.name == "nextStepButton"));
        Assert.True(Player.RunUntil(() => steps.Count >= 2, 3000));
        Assert.Equal(new[] { "n-seal", "n-off" }, steps.Take(2));
        Assert.True(Player.RunUntil(() => player.url == local, 3000), player.url);
    }

    /// <summary>
    /// From the seed's twin opened from the knowledge base: its procedures panel (unpublished shown)
    /// runs the seal procedure, and its step's Add animation opens the builder, where an animation is
    /// given a view, named, its waypoints previewed and saved on the step (the builder's Exit refused
    /// while the save runs); back in the procedure the step offers Edit, the next step's animation
    /// may not take that name (531), and renamed it is saved on that step.
    /// </summary>
    [Fact]
    public void AnAnimationMadeForAStepFromTheTwin_IsPreviewedAndSavedOnTheStep_AndATakenNameIsRefused()
    {
        using var session = SignedIn();
        OpenCards("Pump maintenance", "Pump digital twin");
        // The twin's menu once its model has loaded.
        Assert.True(Player.RunUntil(() => SELVEVIK.Tools.InteractableObject.Get("seal") != null && Object.FindObjectOfType<DigitalTwinMainMenuViewer>() != null, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "proceduresToggle"));
        var procedures = Object.FindObjectOfType<DigitalTwinProcedurePanelViewer>(true);
        StartSession.Click(TestHost.Get<FrontlineButton>(procedures, "viewUnpublishedToggle"));
        DigitalTwinProcedureItemViewer Row() => procedures.GetComponentsInChildren<DigitalTwinProcedureItemViewer>().FirstOrDefault(row => row.name == "Replace the pump seal");
        Assert.True(Player.RunUntil(() => Row() != null, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(Row().GetComponentInParent<RecyclableItemHolderViewer>(), "backgroundButton"));
        Assert.True(Player.RunUntil(() => ActiveNode.Value?.Identifier == "n-off", 3000));

        FrontlineButton add = TestHost.Get<FrontlineButton>(Object.FindObjectOfType<ProcedureToAnimationBuilderViewer>(), "addAnimationButton");
        // A step without an animation offers Add, not Edit.
        Assert.False(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<ProcedureToAnimationBuilderViewer>(), "editAnimationButton").gameObject.activeSelf);
        // The popups the user is shown (the popups service's messages).
        var popups = new List<PopupData>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<PopupData>>("showChoiceMessagePopupEvent").Event += popups.Add;
        var builder = Object.FindObjectOfType<CustomInteractionEditor>(true);
        var main = Object.FindObjectOfType<AnimationBuilderMainPanelViewer>(true);
        void MakeAnimation(string name)
        {
            StartSession.Click(add);
            Assert.True(Player.RunUntil(() => builder.gameObject.activeInHierarchy, 3000));
            // The view button offers to save the view once the builder has drawn it (and the last
            // view's snapshot has shown).
            var view = TestHost.Get<FrontlineButton>(Object.FindObjectOfType<AnimationBuilderCameraEditorViewer>(), "editPointOfViewButton");
            Assert.True(Player.RunUntil(() => view.interactable && view.textRef.text == "Save view", 3000));
            StartSession.Click(view);
            StartSession.Type(TestHost.Get<FrontlineInputField>(main, "interactionNameInputField"), name);
            StartSession.Click(TestHost.Get<FrontlineButton>(builder.moveEditor, "addWaypointsButton"));
            Assert.True(Player.RunUntil(() => builder.WaypointsCount == 2, 3000));
            Player.RunFrames(5);
        }
        MakeAnimation("Pull the seal out");
        int previewed = 0;
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent>("finishedAnimationPreviewEvent").Event += () => previewed++;
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<AnimationBuilderPreviewPanelViewer>(), "playPauseToggle"));
        Assert.True(Player.RunUntil(() => previewed > 0, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(main, "saveInteractionButton"));
        // Exit while the save runs is refused: the blocker over the UI takes the click.
        StartSession.Click(TestHost.Get<FrontlineButton>(main, "exitButton"));

        JObject saved = null;
        Assert.True(Player.RunUntil(() => (saved = session.Backend.Store.Find("userInteractions", found => (string)found["ActionName"] == "Pull the seal out")) != null, 3000));
        Assert.Equal(("i-twin", "p-pumps"), ((string)saved["ProcedureRef"], (string)saved["ProjectRef"]));
        // Its preview clip, rendered from the twin's camera, is uploaded and linked; the local file removed.
        JObject clip = session.Backend.Store.Find("files", file => (string)file["FileName"] == "Pull the seal out.webm");
        Assert.Equal((string)clip["_id"], ((string)saved["InteractionPreviewLink"]).Split('/')[^2]);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Pull the seal out.webm")));
        JToken Step(string id) => session.Backend.Store.Find("items", item => (string)item["ProcedureIdentifier"] == "i-seal")["NestedNodes"].Single(node => (string)node["Identifier"] == id);
        Assert.True(Player.RunUntil(() => Step("n-off")["NodeInteractionItems"]?.Any() == true, 3000));
        Assert.Equal((string)saved["InteractiveStepID"], (string)Step("n-off")["NodeInteractionItems"].Single()["InteractionId"]);

        // Once the step's link has come back the blocker goes, and Exit (nothing more to save, no
        // prompt) goes back to the procedure, its step offering Edit, not Add; then on to the next step.
        Assert.True(Player.RunUntil(() => !Object.FindObjectOfType<UIBlockerPanel>(true).gameObject.activeSelf, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(main, "exitButton"));
        Assert.True(Player.RunUntil(() => !builder.gameObject.activeInHierarchy, 3000));
        Assert.True(Player.RunUntil(() => TestHost.Get<FrontlineButton>(Object.FindObjectOfType<ProcedureToAnimationBuilderViewer>(), "editAnimationButton").gameObject.activeSelf, 3000));
        Assert.False(add.gameObject.activeSelf);
        Assert.Empty(popups);
        StartSession.Click(InScene<ProcedurePlayerViewer>(Program.DigitalTwinViewerSceneName).GetComponentsInChildren<FrontlineButton>(true).First(button => button.name == "nextStepButton"));
        Assert.True(Player.RunUntil(() => ActiveNode.Value?.Identifier == "n-seal", 3000));
        MakeAnimation("Pull the seal out");
        StartSession.Click(TestHost.Get<FrontlineButton>(main, "saveInteractionButton"));

        Assert.True(Player.RunUntil(() => popups.Any(popup => popup.Title == "Saving failed"), 3000));
        Assert.Equal("- Interaction with the same name already exists", popups.Last().Description);
        Assert.Single(session.Backend.Store.All("userInteractions"));
        Assert.Empty(Step("n-seal")["NodeInteractionItems"]);

        // Renamed, it is saved and linked to the step.
        var name = TestHost.Get<FrontlineInputField>(main, "interactionNameInputField");
        name.text = "";
        StartSession.Type(name, "Seat the new seal");
        StartSession.Click(TestHost.Get<FrontlineButton>(main, "saveInteractionButton"));
        Assert.True(Player.RunUntil(() => (saved = session.Backend.Store.Find("userInteractions", found => (string)found["ActionName"] == "Seat the new seal")) != null, 3000));
        Assert.True(Player.RunUntil(() => Step("n-seal")["NodeInteractionItems"].Any(), 3000));
        Assert.Equal((string)saved["InteractiveStepID"], (string)Step("n-seal")["NodeInteractionItems"].Single()["InteractionId"]);
    }
}
