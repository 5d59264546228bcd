using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Newtonsoft.Json.Linq;
using SELVEVIK.APP.ApplicationUI;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the start panel of an opened procedure, which offers a run in 2D or in
/// 3D and fetches the linked 3D procedure from the backend stand-in to start it.
/// </summary>
public class Part029StartProcedurePanelTests
{
    [Fact]
    public void AProcedureLinkedToA3DOne_FetchesIt_AndRunsItIn3D()
    {
        Player.Reset();
        FreshDataFolder();
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        new GameObject("Functions").AddComponent<SELVEVIK.Tools.Functions>();
        new GameObject("Network Manager").AddComponent<SELVEVIK.NetworkManager.NetworkManager>();
        backend.Store.Add("published", new JObject
        {
            ["ProcedureIdentifier"] = "p-pump-3d",
            ["ProcedureName"] = "Pump in 3D",
            ["Workspace"] = "acme",
            ["ProcedureType"] = (int)ProcedureTypeEnum.THREE_D,
            ["WELSANIA"] = new JObject { ["FileId"] = "f-pump" },
        });
        var procedure = new Procedure
        {
            ProcedureIdentifier = "i-seal",
            ProcedureName = "Replace the pump seal",
            ProcedureType = ProcedureTypeEnum.REGULAR,
            AllowRun = Procedure.RunProcedureInEnum.both,
            ThreeDModelsConnected = new List<string> { "p-pump-3d" },
        };
        ApplicationConfig.ActiveProcedure = procedure;
        ApplicationConfig.ProjectProcedures = new List<Procedure> { procedure };

        GameObject panelObject = new GameObject("Start Procedure Panel", typeof(RectTransform));
        panelObject.SetActive(false);
        var panel = panelObject.AddComponent<StartProcedurePanel>();
        Dictionary<string, ScriptableObject> assets = Fill(panel);
        var runIn3D = Get<Button>(panel, "runIn3DBtn");
        SetField(panel, "runIn3DControlls", new[] { runIn3D.gameObject });
        runIn3D.onClick.AddListener(panel.StartIn3D);
        ((Variable<Procedure>)assets["activeProcedure"]).Value = procedure;
        panelObject.SetActive(true);
        Player.Step();
        var opened = new List<Procedure>();
        ((ScriptableEvent<Procedure>)assets["openProcedureEvent"]).Event += opened.Add;

        ((Variable<bool>)assets["isProcedureOpen"]).Value = true;
        Assert.True(Player.RunUntil(() => runIn3D.interactable, 3000));
        Assert.True(Get<Button>(panel, "runIn2DBtn").gameObject.activeSelf);
        Assert.Equal("Run in 3D", Get<TextMeshProUGUI>(panel, "runIn3DBtnText").text);

        Click(runIn3D);
        Assert.Equal("p-pump-3d", Assert.Single(opened).ProcedureIdentifier);
        Assert.False(Get<GameObject>(panel, "startBtns").activeSelf);

        // A procedure whose first link no longer resolves still runs the one model that does.
        ApplicationConfig.ActiveProcedure = new Procedure
        {
            ProcedureIdentifier = "i-bolts", ProcedureName = "Tighten the pump bolts", ProcedureType = ProcedureTypeEnum.REGULAR,
            AllowRun = Procedure.RunProcedureInEnum.both, ThreeDModelsConnected = new List<string> { "p-gone", "p-pump-3d" },
        };
        ((Variable<bool>)assets["isProcedureOpen"]).Value = false;
        ((Variable<bool>)assets["isProcedureOpen"]).Value = true;
        Assert.True(Player.RunUntil(() => runIn3D.interactable, 3000));
        Click(runIn3D);
        Assert.Equal("p-pump-3d", opened[1].ProcedureIdentifier);
    }
    [Fact]
    public void TheMainMenusPanel_StartsWithTheFirstProcedureOpened_AndOffersItsRun()
    {
        Player.Reset();
        FreshDataFolder();
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        UnityEngine.SceneManagement.SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);
        List<string> errors = CollectErrors();
        var panel = Object.FindObjectOfType<StartProcedurePanel>(true);
        Assert.False(panel.gameObject.activeInHierarchy);

        var procedure = new Procedure { ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ProcedureType = ProcedureTypeEnum.REGULAR, AllowRun = Procedure.RunProcedureInEnum.two_d };
        ApplicationConfig.ProjectProcedures = new List<Procedure> { procedure };
        ApplicationConfig.ActiveProcedure = procedure;
        Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isProcedureOpen").Value = true;
        Player.RunFrames(2);
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);

        Assert.True(Get<Button>(panel, "runIn2DBtn").gameObject.activeInHierarchy);
        Assert.Equal("Start Procedure", Get<TextMeshProUGUI>(panel, "runIn2DBtnText").text);
        Assert.False(Get<Button>(panel, "runIn3DBtn").gameObject.activeSelf);
        Assert.Empty(errors);
    }
}
