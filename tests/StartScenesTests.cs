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
        output.WriteLine("signed in " + signedIn); foreach (var log in logs) output.WriteLine("LOGIN " + log); logs.Clear();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(300);
        foreach (var item in UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>()) output.WriteLine("ITEM " + item.GetComponentsInChildren<FrontlineText>(true).FirstOrDefault(t => t.name == "itemName")?.text);
        foreach (var g in logs.GroupBy(l => string.Join(" | ", l.Split('\n').Take(2)))) output.WriteLine(g.Count() + "x " + g.Key);
    }
}
