using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037 G-O in the start's scenes: the objects its jobs run on stand in the scenes the start
/// builds, wake there without errors, and find what they need.
/// </summary>
public class Part037StartScenesTests
{
    private static List<string> Load(params string[] scenes)
    {
        Player.Reset();
        // Signed in to a workspace, as the scenes after the login are.
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "Part037Scenes", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Player.PersistentDataPath);
        Program.RegisterScenes();
        List<string> errors = CollectErrors();
        for (int i = 0; i < scenes.Length; i++)
        {
            SceneManager.LoadScene(scenes[i], i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive);
            Player.RunFrames(3);
        }
        return errors;
    }

    [Fact]
    public void TheMainMenuOpensAnItemTheListsAskFor_WithTheSpeechServiceAndDebugScreensStanding()
    {
        using var backend = StartBackend();
        List<string> errors = Load(ApplicationConfig.MainMenuSceneName);
        WireGenericNetwork(backend, "u-ana");
        try
        {
            Program.Asset<ScriptableWorkspaceDataVariable>("Active Workspace").Value = new Workspace("acme");
            var opened = new List<Procedure>();
            Program.Asset<ScriptableEvent<Procedure>>("openMediaEvent").Event += opened.Add;

            Program.Asset<ScriptableEvent<Procedure>>("openKnowledgeBaseItemEvent").Event.Invoke(new Procedure { ProcedureIdentifier = "i-manual" });

            Assert.True(Player.RunUntil(() => opened.Count > 0, 3000));
            Assert.Equal("Pump manual", opened[0].ProcedureName);
            Assert.NotNull(GoogleCloudNetworkManager.Instance);
            Assert.NotNull(LogsMan.instance);
            Assert.DoesNotContain(errors, error => new[] { "KnowledgeBaseItems", "GoogleCloudNetworkManager", "LogsMan" }.Any(error.Contains));
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void TheTwinSceneHoldsTheEditorsMaterialsPivotsAndOperations_AndTheThreeDSceneTheSpeechAndOperations()
    {
        List<string> errors = Load(ApplicationConfig.MainMenuSceneName, Program.DigitalTwinViewerSceneName);

        Assert.NotNull(Program.Asset<ScriptableVariable<Transform>>("deletedObjectsHolder").Value);
        Assert.NotNull(SceneRefs.instance.pivotsManager.pivotPrefab.GetComponent<SphereCollider>());
        foreach (Type script in new[] { typeof(MaterialOverrideLoader), typeof(MaterialEditorDigitalTwinController), typeof(MaterialEditorSaveController),
                     typeof(SELVEVIK.Runtime.SelectionTools.FindPartsBySimilarityController), typeof(SELVEVIK.Runtime.SelectionTools.FindPartsByVolumeController), typeof(OperationsPanelViewer) })
        {
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(script, true));
        }
        string[] mine = { "ModelEditingController", "MaterialEditor", "MaterialOverrideLoader", "FindPartsBy", "PivotsManager", "OperationsPanelViewer" };
        Assert.True(!errors.Any(error => mine.Any(error.Contains)), string.Join("\n", errors.Where(error => mine.Any(error.Contains))));

        errors = Load(Program.ThreeDSceneName);
        Assert.NotNull(GoogleCloudNetworkManager.Instance);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<OperationsPanelViewer>(true));
        Assert.DoesNotContain(errors, error => error.Contains("OperationsPanelViewer") || error.Contains("GoogleCloudNetworkManager"));
    }
}
