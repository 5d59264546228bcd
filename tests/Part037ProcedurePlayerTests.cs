using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037's procedure player, from the start's main menu signed in against the backend stand-in:
/// the flow controller steps a procedure opened from the knowledge base, the session manager records
/// the run and uploads it, the summary and survey end it.
/// </summary>
public class Part037ProcedurePlayerTests
{
    /// <summary>Signs in as ana, loads the main menu and starts "Replace the pump seal" in 2D, as the user clicks there.</summary>
    private static Backend.BackendHost OpenTheSealProcedure()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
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
        foreach (string card in new[] { "Pump maintenance", "Daily checks", "Replace the pump seal" })
        {
            Assert.True(Player.RunUntil(() => Card(card) != null, 3000));
            Click(Card(card));
        }
        Player.RunFrames(10);
        Click(Object.FindObjectOfType<ItemLoadingPageViewer>().transform.Find("start2DProcedureButton").gameObject);
        Player.RunFrames(10);
        return backend;
    }

    private static GameObject Card(string name) => Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
        .FirstOrDefault(item => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text == name)?.transform.Find("backgroundButton").gameObject;

    private static void Click(GameObject target)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
    }

    private static void Press(string button)
    {
        Click(Object.FindObjectOfType<ProcedurePlayerViewer>(true).GetComponentsInChildren<FrontlineButton>(true).First(found => found.name == button).gameObject);
        Player.RunFrames(20);
    }

    private static string Step() => Object.FindObjectOfType<ProcedureNodeViewer>().transform.Find("headerText").GetComponent<FrontlineText>().text;

    [Fact]
    public void AProcedureFromTheKnowledgeBase_GoesNextAndBack_AndEndsInItsSummary()
    {
        using var backend = OpenTheSealProcedure();
        Assert.Equal("Shut the pump off", Step());

        Press("nextStepButton");
        Assert.Equal("Fit the new seal", Step());
        Press("previousStepButton");
        Assert.Equal("Shut the pump off", Step());
        Press("nextStepButton");
        Press("nextStepButton");

        Assert.True(Program.Asset<ScriptableBoolVariable>("Is Procedure Summary Visible").Value);
    }

    [Fact]
    public void ARunIsRecordedStepByStep_AndItsClosedSessionIsUploadedAndKeptOnTheDevice()
    {
        using var backend = OpenTheSealProcedure();
        Press("nextStepButton");
        Program.Asset<ScriptableEvent>("Close Procedure Event").Event.Invoke();
        Player.RunFrames(20);

        var stored = backend.Store.All("procedureSessions").Where(session => (string)session["AbandonedNode"] == "completed").ToList();
        Assert.Single(stored);
        Assert.Equal("i-seal", (string)stored[0]["ProcedureRef"]);
        Assert.Equal("u-ana", (string)stored[0]["UserId"]);
        Assert.Equal(new[] { "n-start", "n-off", "n-seal" }, stored[0]["DebrifNodeEntries"].Select(entry => (string)entry["NodeRef"]["Identifier"]));
        string local = File.ReadAllText(Path.Combine(Player.PersistentDataPath, "LocalSessions"));
        Assert.Contains((string)stored[0]["ProcedureSessionId"], local);
    }
}
