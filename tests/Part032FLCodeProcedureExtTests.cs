using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 032: a step's script drives the running procedure through ProcedureManager (NextStep,
/// StepBack, GoToNode), the procedure extension that the engine manager's scene holds.
/// </summary>
public class Part032FLCodeProcedureExtTests
{
    [Fact]
    public void AStepsScriptMovesTheRunningProcedureForwardBackAndToANamedNode()
    {
        Player.Reset();
        var procedure = ScriptableObject.CreateInstance<ScriptableProcedureVariable>();
        var pump = new Node { Identifier = "n-pump" };
        var valve = new Node { Identifier = "n-valve" };
        procedure.Value = new Procedure { NestedNodes = new List<Node> { pump, valve } };

        var host = new GameObject("FL Code");
        host.SetActive(false);
        host.AddComponent<FLCodeEngineManager>().OnEngineStart = "";
        var extension = host.AddComponent<FLCodeProcedureExt>();
        SetField(extension, "activeProcedure", procedure);
        Dictionary<string, ScriptableObject> events = WireEvents(extension);
        host.SetActive(true);
        Player.Step();

        var heard = new List<string>();
        ((ScriptableEvent)events["requestNextProcedureNodeEvent"]).Event += () => heard.Add("next");
        ((ScriptableEvent)events["requestPreviousProcedureNodeEvent"]).Event += () => heard.Add("back");
        ((ScriptableEvent<Node>)events["activateProcedureStepEvent"]).Event += node => heard.Add(node?.Identifier ?? "none");

        FLCodeBridge.OnCodeExecuted.Invoke("ProcedureManager.NextStep(); ProcedureManager.StepBack(); ProcedureManager.GoToNode('n-valve'); ProcedureManager.GoToNode('nowhere');");

        Assert.Equal(new[] { "next", "back", "n-valve", "none" }, heard);
        Object.Destroy(host);
        Player.Step();
    }
}
