using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Region029tzHost;

/// <summary>
/// Part 029, procedures: ProcedureRuntimeManager opens a procedure from the open event, walks its
/// steps on the next/back requests (the chosen option, nested procedures), keeps history and
/// statistics, and records the run as a session (ProcedureSessionRuntimeManager) on the backend.
/// </summary>
public class Part029ProceduresTests
{
    private static ConnectionData To(string node, string name = "Next", bool isDefault = false) =>
        new ConnectionData { ConnectedTo = node, ConnectionName = name, IsDefault = isDefault };

    private static Node Step(string id, string header, int type, params ConnectionData[] connections)
    {
        var node = new Node { Identifier = id, NodeType = type, ConnectionsData = connections.ToList() };
        node.StepHeader = header;
        return node;
    }

    /// <summary>Check the seal; if it is worn replace it; done.</summary>
    private static Procedure SealProcedure() => new Procedure
    {
        id = "seal", ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ProjectRef = "p-pumps",
        ProcedureType = ProcedureTypeEnum.REGULAR,
        NestedNodes = new List<Node>
        {
            Step("n-start", "Start", 0, To("n-check")),
            Step("n-check", "Check the seal", 1, To("n-replace", "Worn"), To("n-done", "Fine", true)),
            Step("n-replace", "Replace the seal", 1, To("n-done")),
            Step("n-done", "Done", 1)
        }
    };

    /// <summary>
    /// The 2D procedure scene's managers: the runtime manager and the session manager, sharing the
    /// scene's variables and events (the globals the data classes read among them).
    /// </summary>
    private static Part029Assets NewScene()
    {
        var assets = new Part029Assets();
        assets.ByName["activeProcedure"] = GlobalScriptableData.GetScriptableVariable<Procedure>("Active Procedure").Reduce(() => null);
        assets.ByName["activeProcedureSession"] = GlobalScriptableData.GetScriptableVariable<ProcedureSession>("Active Procedure Session").Reduce(() => null);
        assets.ByName["procedureSelectedLanguage"] = GlobalScriptableData.GetScriptableVariable<MultiLanguage.Language>("Procedure Selected Language").Reduce(() => null);
        assets.ByName["isProcedureOpen"] = GlobalScriptableData.GetScriptableVariable<bool>("Is Procedure Open Variable").Reduce(() => null);

        GameObject managers = new GameObject("Procedure Managers");
        managers.SetActive(false);
        assets.Wire(managers.AddComponent<ProcedureSessionRuntimeManager>());
        ProcedureRuntimeManager runtime = assets.Wire(managers.AddComponent<ProcedureRuntimeManager>());
        Set(runtime, "procedure2DPage", ScriptableObject.CreateInstance<Page>());
        Set(runtime, "knowledgeBasePage", ScriptableObject.CreateInstance<Page>());
        Set(runtime, "mediaItemPage", ScriptableObject.CreateInstance<Page>());
        managers.SetActive(true);
        Player.Step();
        return assets;
    }

    private static string ActiveStep(Part029Assets assets) => assets.Variable<Node>("activeProcedureNode").Value?.StepHeader;

    [Fact]
    public void ProcedureRuntimeManager_RunsAProcedureStepByStepAndRecordsItsSession()
    {
        using var session = new Part029Session();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        Part029Assets assets = NewScene();

        Raise(assets.ByName["openProcedureEvent"], SealProcedure());
        Assert.True(Player.RunUntil(() => ActiveStep(assets) == "Check the seal", 60));
        Assert.True(assets.Variable<bool>("isProcedureOpen").Value);

        assets.Variable<string>("nextProcedureNodeId").Value = "n-replace";
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);
        Assert.Equal("Replace the seal", ActiveStep(assets));
        Raise(assets.ByName["requestPreviousProcedureNodeEvent"]);
        Assert.Equal("Check the seal", ActiveStep(assets));

        assets.Variable<string>("nextProcedureNodeId").Value = "n-done";
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);
        Assert.Equal("Done", ActiveStep(assets));
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);

        Assert.True(assets.Variable<bool>("isProcedureSummaryVisible").Value);
        Assert.Equal(4, assets.Variable<ProcedureRunStatistics>("activeProcedureStatistics").Value.stepsViewed);
        Assert.True(Player.RunUntil(() => (string)session.Find("procedureSessions", "ProcedureRef", "i-seal")?["AbandonedNode"] == "completed", 600));
        Assert.Equal(new[] { "n-start", "n-check", "n-replace", "n-check", "n-done" },
            session.Find("procedureSessions", "ProcedureRef", "i-seal")["DebrifNodeEntries"].Select(entry => (string)entry["NodeRef"]["Identifier"]));
    }
}
