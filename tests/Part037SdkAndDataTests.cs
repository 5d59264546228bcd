using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Backend;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037: the SDK's project check before the next scene, an encrypted twin file opened by the
/// asset bundle loader, a file uploaded for a schema, a new twin built from its creation data, the
/// user rules, materials copied between two copies of a model, and the printing press model's
/// delivery switches.
/// </summary>
public class Part037SdkAndDataTests : IDisposable
{
    private BackendHost backend;

    public void Dispose()
    {
        backend?.Dispose();
        Player.Reset();
    }

    private void SignIn()
    {
        backend ??= StartBackend();
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ActiveDomain = "acme";
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Assert.True(Player.RunUntil(() => signedIn != null, 1200) && signedIn == true);
    }

    private static void LoadMainMenu()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
    }

    /// <summary>The SDK's check on the login scene's manager, for the project of that token.</summary>
    private CheckProject NewCheck(string projectToken)
    {
        var info = ScriptableObject.CreateInstance<FusionInfo>();
        info.Workspace = new Workspace("acme");
        info.ProjectToken = projectToken;
        var check = new GameObject("Check Project").AddComponent<CheckProject>();
        var loginManager = Object.FindObjectOfType(typeof(CheckProject).GetField("loginManager").FieldType);
        SetField(check, "loginManager", loginManager);
        // The SDK's first scene shows the check's message on the login manager's error label.
        if (Get<TMPro.TextMeshProUGUI>(loginManager, "ErrorText") == null)
        {
            SetField(loginManager, "ErrorText", new GameObject("Error Text", typeof(RectTransform)).AddComponent<TMPro.TextMeshProUGUI>());
        }
        check.fusionInfo = info;
        check.sceneToLoad = 1;
        Player.Step();
        return check;
    }

    [Fact]
    public void ProjectCheck_OpensTheNextSceneForAProjectTheUserReaches_AndSaysSoForOneTheyDoNot()
    {
        Player.Reset();
        FreshDataFolder();
        backend = StartBackend();
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.RunFrames(3);
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        Assert.True(Player.RunUntil(() => ApplicationConfig.ServerEndPoint == backend.Address, 3000));
        SignIn();

        CheckProject refused = NewCheck("p-elsewhere");
        refused.Check();
        var loginManager = (Component)Get<object>(refused, "loginManager");
        Assert.True(Player.RunUntil(() => Get<TMPro.TextMeshProUGUI>(loginManager, "ErrorText").text == "Failed to access the project", 3000));
        Assert.Equal(Program.LoginSceneName, SceneManager.GetActiveScene().name);

        CheckProject allowed = NewCheck("p-pumps");
        Assert.Equal("p-pumps", ApplicationConfig.RuntimeProjectRef);
        allowed.Check();
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == ApplicationConfig.MainMenuSceneName, 3000));
    }

    [Fact]
    public void EncryptedTwinFile_TheBundleLoaderDecryptsWhatTheSdkEncrypted()
    {
        LoadMainMenu();
        // A twin's bundle (its signature, then its scenes), large, encrypted as the SDK ships it.
        var bundle = new StringBuilder("UnityFS\n");
        for (int i = 0; i < 3000; i++)
        {
            bundle.Append("Assets/Twins/Pump/Scene").Append(i).Append(".unity\n");
        }
        byte[] plain = Encoding.UTF8.GetBytes(bundle.ToString());
        byte[] encrypted = new AES_Encryptor().Encrypt(plain, AES_Encryptor.ENCRYPTION_KEY);
        Assert.False(encrypted.Take(7).SequenceEqual(plain.Take(7)));
        string path = Path.Combine(Application.persistentDataPath, "pump.fusion");
        File.WriteAllBytes(path, encrypted);

        var loader = AssetBundleLoader.Instance;
        loader.StartCoroutine(loader.LoadBundleAsync(path));
        Assert.True(Player.RunUntil(() => Get<AssetBundle>(loader, "myLoadedAssetBundle") != null, 3000));

        string[] scenes = Get<AssetBundle>(loader, "myLoadedAssetBundle").GetAllScenePaths();
        Assert.Equal(3000, scenes.Length);
        Assert.Equal("Assets/Twins/Pump/Scene2999.unity", scenes.Last());
    }

    [Fact]
    public void Upload_AFileForASchemaIsStoredOnTheServer_AndTheSchemaTakesItsIdentifiers()
    {
        LoadMainMenu();
        SignIn();
        var schema = new FileSchema { FileName = "seal.pdf", IsUploading = true };
        byte[] content = Encoding.UTF8.GetBytes("%PDF-1.4 replacement seal drawing");
        bool done = false;

        schema.UploadToServer(content, "seal.pdf", () => done = true);

        Assert.True(Player.RunUntil(() => done, 3000));
        Assert.False(schema.IsUploading);
        Assert.Equal(1f, schema.PercentUploaded);
        Assert.NotNull(backend.Store.Find("files", file => Store.Is(file, "FileId", schema.FileId)));
    }

    [Fact]
    public void NewTwin_IsBuiltFromItsCreationData_AsAFusionItemOfTheActiveProjectAtItsRoot()
    {
        Player.Reset();
        var service = ScriptableObject.CreateInstance<CreateKnowledgeBaseItemsService>();
        var project = ScriptableObject.CreateInstance<ScriptableProjectVariable>();
        project.Value = new Project { ProjectIdentifier = "p-pumps" };
        SetField(service, "activeProject", project);

        Procedure twin = service.CreateDigitalTwin(new DigitalTwinCreationData
        {
            DigitalTwinIdentifier = "i-new",
            ModelsToImport = new List<ModelToImportData> { new ModelToImportData { ModelName = "Pump housing.step" } }
        });

        Assert.Equal(("i-new", "Pump housing", ProcedureTypeEnum.Fusion, "p-pumps", "root"), (twin.ProcedureIdentifier, twin.ProcedureName, twin.ProcedureType, twin.ProjectRef, twin.ParentFolder));
        Assert.True(twin.IsNewDigitalTwin);
        Assert.Equal(2f, twin.ThreeDSettings.ZDistance);
    }

    [Fact]
    public void Users_TheActiveUserIsKnownByIdentifier_AndAUserIsInAListOnlyWhenItHoldsThem()
    {
        ApplicationConfig.ActiveUser = new AppUser { id = "u-ana" };
        var ana = new AppUser { id = "u-ana" };
        var ben = new AppUser { id = "u-ben" };

        Assert.True(ana.IsActiveUser());
        Assert.False(ben.IsActiveUser());
        Assert.True(ben.IsInList(new List<AppUser> { new AppUser { id = "u-ben" } }));
        Assert.False(ben.IsInList(new List<AppUser> { ana }));
    }

    private static MeshRenderer Box(string name, Transform parent, Vector3 position, Vector3 size, params Material[] materials)
    {
        var box = new GameObject(name);
        box.transform.SetParent(parent);
        box.transform.position = position;
        box.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, size) };
        var renderer = box.AddComponent<MeshRenderer>();
        renderer.sharedMaterials = materials;
        return renderer;
    }

    [Fact]
    public void CopyMaterials_EachPartTakesTheMaterialsOfThePartThatFillsTheSameSpaceInTheOtherCopy()
    {
        Player.Reset();
        Material steel = new Material(Shader.Find("Standard")) { name = "steel" }, rubber = new Material(Shader.Find("Standard")) { name = "rubber" };
        Transform painted = new GameObject("pump (painted)").transform;
        Box("housing", painted, Vector3.zero, new Vector3(2, 2, 2), steel);
        Box("seal", painted, new Vector3(0, 1.5f, 0), new Vector3(1, 0.1f, 1), rubber);
        var copy = new GameObject("pump (imported)").AddComponent<CopyMaterials>();
        MeshRenderer seal = Box("part 2", copy.transform, new Vector3(0, 1.5f, 0), new Vector3(1, 0.1f, 1));
        MeshRenderer housing = Box("part 1", copy.transform, Vector3.zero, new Vector3(2, 2, 2));
        SetField(copy, "copyFrom", painted.gameObject);

        copy.CopyMaterialsBetweenObjects();

        Assert.Equal(new[] { steel }, housing.sharedMaterials);
        Assert.Equal(new[] { rubber }, seal.sharedMaterials);
    }

    [Fact]
    public void PrintingPress_SingleDeliveryMovesTheDeliveryOver_PerfectingSwapsTheModels_AndPrintingStartsFromItsIntro()
    {
        Player.Reset();
        GameObject Part(string name) => new GameObject(name);
        GameObject pile = Part("pile"), secondDelivery = Part("second delivery"), singleCover = Part("single cover"), s10 = Part("S10 unit"), s10p = Part("S10P unit"), paper = Part("paper");
        pile.transform.position = new Vector3(1, 0, 0);
        var press = new GameObject("press");
        press.SetActive(false);
        var delivery = press.AddComponent<DeliveryManager>();
        delivery.MovingObjects = new List<GameObject> { pile };
        delivery.offset = new Vector3(0, 0, 2);
        delivery.DoubleDeliveryObjects = new List<GameObject> { secondDelivery };
        delivery.SingleDeliveryObjects = new List<GameObject> { singleCover };
        delivery.NornevikS10Objects = new List<GameObject> { s10 };
        delivery.NornevikS10PObjects = new List<GameObject> { s10p };
        delivery.PaperlineGameObjects = new List<GameObject> { paper };
        delivery.isPaperHidden = true;
        UnityEngine.Playables.PlayableDirector Timeline(string name)
        {
            var director = Part(name).AddComponent<UnityEngine.Playables.PlayableDirector>();
            director.playableAsset = ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
            return director;
        }
        delivery.PrintStartPD = Timeline("start");
        delivery.PrintStopPD = Timeline("stop");
        delivery.PrintLoopPD = Timeline("loop");
        press.SetActive(true);
        Player.Step();
        Assert.Equal((true, false, true, false, false), (secondDelivery.activeSelf, singleCover.activeSelf, s10p.activeSelf, s10.activeSelf, paper.activeSelf));

        delivery.SetDoubleDelivery(false);
        Assert.Equal(new Vector3(1, 0, 2), pile.transform.position);
        Assert.Equal((false, true), (secondDelivery.activeSelf, singleCover.activeSelf));
        delivery.SetPerfecting(false);
        Assert.Equal((false, true), (s10p.activeSelf, s10.activeSelf));
        delivery.SetDoubleDelivery(true);
        Assert.Equal(new Vector3(1, 0, 0), pile.transform.position);

        delivery.StartPrinting();
        Assert.True(paper.activeSelf);
        Assert.Equal(UnityEngine.Playables.PlayState.Playing, delivery.PrintStartPD.state);
        // Stopping waits for the loop: during the intro it is ignored.
        delivery.StopPrinting();
        Assert.NotEqual(UnityEngine.Playables.PlayState.Playing, delivery.PrintStopPD.state);
    }
}
