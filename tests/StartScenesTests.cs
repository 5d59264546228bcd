using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// The scenes after the login, each loaded through the start's builder; and the main menu's flow
/// from a login against the backend stand-in: the knowledge base, a procedure's first step, the
/// digital twin viewer and back.
/// </summary>
public class StartScenesTests
{
    private static void NewPlayer()
    {
        Player.Reset();
        Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "StartScenes", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Player.PersistentDataPath);
        Program.RegisterScenes();
    }

    private static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Player.RunFrames(3);
    }

    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text;

    private static List<string> Cards() => UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Select(Name).ToList();

    private static GameObject Card(string name) =>
        UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name).transform.Find("backgroundButton").gameObject;

    /// <summary>What the input module does for a click: press, release, click.</summary>
    private static void Click(GameObject target)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void TheLoginScenesButtonsAndFieldsSetTheirCursorsFromTheShippedTheme()
    {
        NewPlayer();
        Load("Login");
        var pointer = new PointerEventData(EventSystem.current);

        // The shipped theme holds no art: its cursors are blank placeholders, not missing.
        foreach (var button in UnityEngine.Object.FindObjectsOfType<FrontlineButton>().Where(button => button.interactable).Take(3))
        {
            button.OnPointerEnter(pointer);
        }
        UnityEngine.Object.FindObjectOfType<FrontlineInputField>().OnPointerEnter(pointer);
        Assert.NotNull(UIThemeManager.GetIcon(AppIcons.Type.InputFieldCursor).texture);
    }

    [Fact]
    public void TheScenesStandAtTheBuildIndicesTheCodeLoadsThemBy()
    {
        NewPlayer();
        var found = new List<(string, int)>();
        foreach (int index in new[] { 1, 2, 3, 4 })
        {
            SceneManager.LoadScene(index);
            Player.RunFrames(2);
            found.Add((SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().buildIndex));
        }

        Assert.Equal(new[] { (ApplicationConfig.MainMenuSceneName, 1), (Program.ThreeDSceneName, 2), (Program.ImmersiveRoomSceneName, 3), (Program.DigitalTwinViewerSceneName, 4) }, found);
    }

    [Fact]
    public void MainMenuManagersFindEachOther()
    {
        NewPlayer();
        Load(ApplicationConfig.MainMenuSceneName);

        Assert.NotNull(SceneUIManager.GetController<KnowledgeBaseController>());
        Assert.NotNull(SceneUIManager.GetController<KnowledgeBaseItemsController>());
        Assert.NotNull(SceneUIManager.GetController<PagesController>());
        Assert.NotNull(ViewersManager.GetViewer<KnowledgeBasePageViewer>());
        Assert.NotNull(ViewersManager.GetViewer<ItemLoadingPageViewer>());
        Assert.NotNull(ProcedureSessionRuntimeManager.Instance);
        Assert.NotNull(AssetBundleLoader.Instance);
        Assert.True(SingletonMonoBehavior<PopupWindowsManager>.HasInstance);
        // The flow controller and the step panel share the active step.
        var step = new Node { Identifier = "n-1" };
        Program.Asset<ScriptableNodeVariable>("activeProcedureNode").Value = step;
        Assert.Same(step, Program.Asset<ScriptableNodeVariable>("Active Procedure Node").Value);
    }

    [Fact]
    public void ThreeDSceneManagersFindEachOther()
    {
        NewPlayer();
        Load(Program.ThreeDSceneName);

        Assert.NotNull(RuntimeSceneManager.Instance);
        Assert.Same(Camera.main.GetComponent<SELVEVIK.RuntimeManagment.camera>(), RuntimeSceneManager.Instance.MainCamera);
        Assert.NotNull(ProcedureSessionRuntimeManager.Instance);
        Assert.True(UnityEngine.Object.FindObjectOfType<ProcedureNodeViewer>().is3DProcedure);
    }

    [Fact]
    public void ImmersiveRoomSceneNamesItsCamera()
    {
        NewPlayer();
        Load(Program.ImmersiveRoomSceneName);

        Assert.Same(GameObject.Find("Immersive Room Main Camera").transform, Program.Asset<Frontline.ScriptableData.ScriptableTransformVariable>("Immersive Room Main Camera").Value);
    }

    [Fact]
    public void DigitalTwinSceneManagersFindEachOther()
    {
        NewPlayer();
        Load(ApplicationConfig.MainMenuSceneName);
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(2);

        Assert.Same(RuntimeSceneManager.Instance, SceneRefs.instance.runtimeSceneManager);
        Assert.Same(SceneRefs.instance.mainCanvas.transform, Program.Asset<Frontline.ScriptableData.ScriptableTransformVariable>("mainDigitalTwinUICanvas").Value);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ExitDigitalTwinController>());
        Assert.True(SceneManager.GetSceneByName(ApplicationConfig.MainMenuSceneName).isLoaded);
    }

    [Fact]
    public void EditorSceneHoldsTheNodeEditor()
    {
        NewPlayer();
        Load(ApplicationConfig.EditorSceneName);

        Assert.NotNull(ProcedureIOSceneManager.Instance);
        Assert.NotNull(ProcedureIOSceneManager.Instance.CanvesGrid);
    }

    /// <summary>
    /// Signs in with LoginNetworkManager.Login (the call LoginManager.doLogin makes) and sets the
    /// workspace as LoginManager does when one is chosen; then loads the main menu as the login's
    /// scene change does, and acts as the user.
    /// </summary>
    [Fact]
    public void AfterALogin_TheMainMenuListsTheKnowledgeBase_OpensAProceduresFirstStep_AndTheTwinViewer_AndComesBack()
    {
        NewPlayer();
        using var backend = TestHost.StartBackend();
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ActiveDomain = "acme";
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Assert.True(Player.RunUntil(() => signedIn != null, 3000) && signedIn == true);
        var workspace = new Workspace("acme", "Acme Field Service");
        ApplicationConfig.RuntimeWorkspace = workspace;
        Program.Asset<Frontline.ScriptableData.ScriptableWorkspaceDataVariable>("Active Workspace").Value = workspace;
        ApplicationConfig.IsLoggedIn = true;

        SceneManager.LoadScene(1);
        Assert.True(Player.RunUntil(() => Cards().Contains("Pump maintenance"), 3000));
        Assert.Equal(new[] { "Owner's drafts", "Pump maintenance" }, Cards().OrderBy(name => name));

        Click(Card("Pump maintenance"));
        Assert.True(Player.RunUntil(() => Cards().Contains("Daily checks"), 3000));
        Click(Card("Daily checks"));
        Assert.True(Player.RunUntil(() => Cards().Contains("Replace the pump seal"), 3000));
        Click(Card("Replace the pump seal"));
        Player.RunFrames(10);
        var preparation = UnityEngine.Object.FindObjectOfType<ItemLoadingPageViewer>();
        Click(preparation.transform.Find("start2DProcedureButton").gameObject);
        Player.RunFrames(10);
        var step = UnityEngine.Object.FindObjectOfType<ProcedureNodeViewer>().transform.Find("headerText").GetComponent<FrontlineText>();
        Assert.Equal("Shut the pump off", step.text);
        Assert.Equal(ApplicationConfig.MainMenuSceneName, SceneManager.GetActiveScene().name);

        Click(preparation.transform.Find("backButton").gameObject);
        Player.RunFrames(10);
        Click(Card("Pump digital twin"));
        Assert.True(Player.RunUntil(() => SceneRefs.instance != null, 3000));
        Assert.True(SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded);
        // The seed's twin is in the scene.
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null, 3000));

        // The twin's exit, as its button raises it.
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent>("Exit Digital Twin Event").Event.Invoke();
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded, 3000));
        Player.RunFrames(10);
        Assert.Equal(ApplicationConfig.MainMenuSceneName, SceneManager.GetActiveScene().name);
        Assert.Contains("Replace the pump seal", Cards());
    }
}
