using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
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
    /// <summary>Signs in as ana (as LoginManager does) and loads the main menu, as the login's scene change does.</summary>
    private static Backend.BackendHost SignIn(bool? allowPerformanceData = null)
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ActiveDomain = "acme";
        // The user's earlier answer to the data-gathering question, as the server keeps it.
        backend.Store.UserById("u-ana")["AllowPerformanceData"] = allowPerformanceData;
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Assert.True(Player.RunUntil(() => signedIn != null, 3000) && signedIn == true);
        var workspace = new Workspace("acme", "Acme Field Service");
        ApplicationConfig.RuntimeWorkspace = workspace;
        Program.Asset<Frontline.ScriptableData.ScriptableWorkspaceDataVariable>("Active Workspace").Value = workspace;
        ApplicationConfig.IsLoggedIn = true;
        SceneManager.LoadScene(ChangeSceneData.MAIN_SCENE);
        return backend;
    }

    /// <summary>Starts "Replace the pump seal" in 2D from the main menu, as the user clicks there.</summary>
    private static Backend.BackendHost OpenTheSealProcedure(bool withSurvey = false)
    {
        var backend = SignIn();
        backend.Store.Find("published", item => (string)item["ProcedureIdentifier"] == "i-seal")["Settings"] = new Newtonsoft.Json.Linq.JObject { ["ShowProcedureSummary"] = withSurvey };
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

    /// <summary>The event asset a component's listener or invoker field names.</summary>
    private static ScriptableEvent<T> Event<T>(Component owner, string field) => Get<ScriptableEvent<T>>(Get<object>(owner, field), "_event");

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

    /// <summary>
    /// At the end the summary shows the steps seen; the survey, which the procedure asks for, puts the
    /// user's ratings on the session with a survey step; the summary's End closes the run.
    /// </summary>
    [Fact]
    public void AtTheEnd_TheSummaryCountsTheSteps_AndTheSurveyRatesTheRun()
    {
        using var backend = OpenTheSealProcedure(withSurvey: true);
        Press("nextStepButton");
        Press("nextStepButton");

        var summary = Object.FindObjectOfType<ProcedureSummaryViewer>();
        Assert.True(summary.transform.Find("contentHolder").gameObject.activeSelf);
        Assert.Equal("2", summary.transform.Find("stepsViewedCountText").GetComponent<FrontlineText>().text);
        var survey = Object.FindObjectOfType<DigitalTwinSurveryPanelViewer>();
        Assert.True(survey.transform.Find("contentHolder").gameObject.activeSelf);
        var questions = survey.GetComponentsInChildren<DigitalTwinSurveyQuestionViewer>();
        Assert.Equal(2, questions.Length);
        // The second question is left as it shows, at three stars.
        questions[0].slider.value = 5;
        Click(survey.transform.Find("submitButton").gameObject);
        Player.RunFrames(10);
        Click(summary.transform.Find("endProcedure").gameObject);
        Player.RunFrames(20);

        var session = backend.Store.All("procedureSessions").Single(found => (string)found["AbandonedNode"] == "completed");
        Assert.Equal(5, (int)session["AppFeedbackScore"]);
        Assert.Equal(3, (int)session["InstructionsFeedbackScore"]);
        Assert.Equal("Quality Survey", (string)session["DebrifNodeEntries"].Last["NodeRef"]["StepHeader"]);
        Assert.False(survey.transform.Find("contentHolder").gameObject.activeSelf);
        Assert.False(summary.transform.Find("contentHolder").gameObject.activeSelf);
        Assert.False(Program.Asset<ScriptableBoolVariable>("Is Procedure Open").Value);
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

    /// <summary>
    /// The twin loader's load timer (started before the bundle loads, stopped with its data once it
    /// has) posts its report when the user allowed performance data, and only then.
    /// </summary>
    [Fact]
    public void ALoadTimerReportsItsTime_OnlyWhenTheUserAllowsPerformanceData()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme", "Acme Field Service");
        ApplicationConfig.LoadedProcedure = new Procedure { ProcedureIdentifier = "i-twin" };
        try
        {
            foreach (bool? allowed in new bool?[] { null, false, true })
            {
                ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { AllowPerformanceData = allowed };
                var timer = new Timer<ProcedureLoadTimeData>();
                timer.Start();
                Player.RunFrames(5);
                timer.Stop(new ProcedureLoadTimeData());
                Player.RunUntil(() => backend.Store.All("performanceSessions").Any(), 200);
            }

            var report = Assert.Single(backend.Store.All("performanceSessions"));
            Assert.Equal("acme/i-twin", (string)report["ProcedureRef"]);
            Assert.Equal(ApplicationConfig.PreformaceSessionIdentifier, (string)report["Identifier"]);
            Assert.True((float)report["ProcedureLoadingTime"] > 0);
        }
        finally
        {
            UnwireGenericNetwork();
            ApplicationConfig.LoadedProcedure = null;
        }
    }

    /// <summary>
    /// Inside the open twin, a procedure picked from the twin's list opens in 3D: the welcome panel
    /// shows its description and the modes, the chosen mode becomes the active one, and the steps
    /// go on to the end.
    /// </summary>
    [Fact]
    public void AProcedurePickedInsideTheTwin_OpensWithItsWelcomePanel_AndStepsIn3D()
    {
        using var backend = SignIn();
        Assert.True(Player.RunUntil(() => Card("Pump maintenance") != null, 3000));
        // The modes the scene's mode manager offers.
        ProcedureModsManager.AvailableProceduresMods = new ThreeDProceduresMod[0];
        var modes = new GameObject("Procedure Modes").AddComponent<ProcedureModsManager>();
        modes.CustomProceduresMods = new[] { ThreeDProceduresMod.Default, new ThreeDProceduresMod { Name = "Test", Features = new FeaturesData { IS_TEST = true } } };
        Click(Card("Pump maintenance"));
        Assert.True(Player.RunUntil(() => Card("Pump digital twin") != null, 3000));
        // The twin's scene, as the twin loader opens it.
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
        Program.Asset<ScriptableBoolVariable>("Is Digital Twin Open").Value = true;
        JObject item = backend.Store.Find("published", found => (string)found["ProcedureIdentifier"] == "i-seal");
        item["ProcedureDescription"] = "Seal kit 4 needed.";
        var procedure = item.ToObject<Procedure>();

        var flow = Object.FindObjectOfType<ProcedureFlowController>();
        Event<Procedure>(flow, "procedureSelectedEvent").Event.Invoke(procedure);
        Player.RunFrames(10);
        var welcome = Object.FindObjectOfType<ProcedureWelcomePanelViewer>();
        Assert.True(welcome.transform.Find("contentHolder").gameObject.activeSelf);
        Assert.Equal("Seal kit 4 needed.", welcome.transform.Find("procedureDescriptionText").GetComponent<FrontlineText>().text);
        var dropdown = welcome.transform.Find("modesDropdown").GetComponent<FrontlineDropdown>();
        Assert.Equal(new[] { "Default", "Test" }, dropdown.options.Select(option => option.text));
        dropdown.value = 1;
        Click(welcome.transform.Find("startProcedureButton").gameObject);
        var node = Program.Asset<ScriptableNodeVariable>("Active Procedure Node");
        Assert.True(Player.RunUntil(() => node.Value?.Identifier == "n-off", 3000));

        Assert.Equal("Test", ProcedureModsManager.ActiveMod.Name);
        Assert.Equal("n-off", node.Value.Identifier);
        Press("nextStepButton");
        Assert.Equal("n-seal", node.Value.Identifier);
        Press("nextStepButton");
        Assert.True(Program.Asset<ScriptableBoolVariable>("Is Procedure Summary Visible").Value);
        // The run's session, recorded in the mode the user chose.
        JObject session = null;
        Assert.True(Player.RunUntil(() => (session = backend.Store.Find("procedureSessions", found => (string)found["ProcedureRef"] == "i-seal")) != null, 3000));
        Assert.Equal(("Test", true), ((string)session["ModeName"], (bool)session["IsTest"]));
        Assert.Equal(new[] { "n-start", "n-off", "n-seal" }, session["DebrifNodeEntries"].Select(entry => (string)entry["NodeRef"]["Identifier"]));
    }
}
