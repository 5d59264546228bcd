using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 032: code carried by a procedure step, run by the script engine that the engine manager
/// starts, as the procedure flow hands it over the bridge.
/// </summary>
public class Part032FLCodeTests
{
    [Fact]
    public void CodeSentOverTheBridgeRunsInTheEngine_ABadScriptIsLoggedAndTheNextOneStillRuns()
    {
        Player.Reset();
        var logs = new List<(string, LogType)>();
        LogCallback onLog = (message, stack, type) => logs.Add((message, type));
        Application.logMessageReceived += onLog;
        try
        {
            var manager = new GameObject("FL Code Engine").AddComponent<FLCodeEngineManager>();
            manager.OnEngineStart = "var visits = 0; log('engine ready');";
            Player.Step();
            Assert.Contains(("engine ready", LogType.Log), logs);

            FLCodeBridge.OnCodeExecuted.Invoke("visits = visits + 1; log('step ' + visits);");
            Assert.Contains(("step 1", LogType.Log), logs);

            FLCodeBridge.OnCodeExecuted.Invoke("this is not javascript");
            Assert.Contains(logs, entry => entry.Item2 == LogType.Error);

            FLCodeBridge.OnCodeExecuted.Invoke("visits = visits + 1; log('step ' + visits);");
            Assert.Contains(("step 2", LogType.Log), logs);

            // Once the manager is gone, code on the bridge reaches no engine.
            Object.Destroy(manager.gameObject);
            Player.Step();
            int count = logs.Count;
            FLCodeBridge.OnCodeExecuted.Invoke("log('after')");
            Assert.Equal(count, logs.Count);
            Assert.Null(FLCodeEngineManager.JintEngine);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }
    }
}
