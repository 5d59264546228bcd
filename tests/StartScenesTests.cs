using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// The scenes after the login, each loaded through the start's builder; and the main menu's flow
/// from a login against the backend stand-in.
/// </summary>
public class StartScenesTests
{
    private readonly ITestOutputHelper output;

    public StartScenesTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(t => t.name == "itemName").text;

    private static GameObject Card(string name) =>
        UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name).transform.Find("backgroundButton").gameObject;

    private static List<string> Cards() => UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Select(Name).ToList();

    private void Dump(string what)
    {
        foreach (var item in UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>(true)) output.WriteLine(what + ": " + Name(item) + " " + item.gameObject.activeInHierarchy + " " + item.transform.parent?.name + " " + item.transform.parent?.gameObject.activeInHierarchy);
    }

    /// <summary>What the input module does for a click: press, release, click.</summary>
    private static void Click(GameObject target)
    {
        var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left };
        UnityEngine.EventSystems.ExecuteEvents.Execute(target, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
        UnityEngine.EventSystems.ExecuteEvents.Execute(target, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
        UnityEngine.EventSystems.ExecuteEvents.Execute(target, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void Harness()
    {
        Player.Reset();
        Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "StartScenes", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Player.PersistentDataPath);
        var logs = new List<string>();
        Application.logMessageReceived += (condition, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) logs.Add(type + ": " + condition + "\n" + string.Join("\n", (stack ?? "").Split('\n').Where(l => !l.Contains("Xunit") && !l.Contains("System.")).Take(8)));
        };
        using var backend = new BackendHost();
        backend.Start(5291);
        Program.RegisterScenes();
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ActiveDomain = "acme";
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Player.RunUntil(() => signedIn != null, 3000);
        var workspace = new Workspace("acme", "Acme Field Service");
        ApplicationConfig.RuntimeWorkspace = workspace;
        Program.Asset<Frontline.ScriptableData.ScriptableWorkspaceDataVariable>("Active Workspace").Value = workspace;
        ApplicationConfig.IsLoggedIn = true;
        output.WriteLine("signed in " + signedIn); foreach (var log in logs) output.WriteLine("LOGIN " + log); logs.Clear();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(300);
        try {
        Dump("projects");
        Click(Card("Pump maintenance"));
        Player.RunUntil(() => Cards().Contains("Daily checks"), 3000);
        Dump("project");
        Click(Card("Daily checks"));
        Player.RunUntil(() => Cards().Contains("Replace the pump seal"), 3000);
        Dump("folder");
        Click(Card("Replace the pump seal"));
        Player.RunFrames(60);
        var prep = UnityEngine.Object.FindObjectOfType<ItemLoadingPageViewer>();
        output.WriteLine("PREP " + prep.GetComponentsInChildren<FrontlineText>(true).FirstOrDefault(t => t.name == "itemName")?.text);
        Click(prep.transform.Find("start2DProcedureButton").gameObject);
        Player.RunFrames(60);
        var node = UnityEngine.Object.FindObjectOfType<ProcedureNodeViewer>();
        output.WriteLine("STEP " + node.GetComponentsInChildren<FrontlineText>(true).FirstOrDefault(t => t.name == "headerText")?.text);
        Click(prep.transform.Find("backButton").gameObject);
        Player.RunFrames(30);
        Click(Card("Pump digital twin"));
        bool loaded = Player.RunUntil(() => SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded, 3000);
        output.WriteLine("TWIN " + loaded + " " + SceneManager.GetActiveScene().name + " refs " + (SceneRefs.instance != null));
        Player.RunUntil(() => !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded, 3000);
        output.WriteLine("BACK " + SceneManager.GetActiveScene().name + " " + string.Join(",", Cards()));
        } finally {
        foreach (var g in logs.GroupBy(l => string.Join(" | ", l.Split('\n').Take(2)))) output.WriteLine(g.Count() + "x " + g.Key);
        }
    }
}
