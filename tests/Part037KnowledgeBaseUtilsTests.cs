using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using Frontline.Utils.KnowledgeBase;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037, the knowledge base's statics (Frontline/Utils/KnowledgeBase) as the twin's procedures
/// panel runs them against the backend's stand-in, signed in as the seed's ana@acme.test: the open
/// project's folders and items with each folder's item count, and the animation-builder
/// interactions of the twin chosen.
/// </summary>
public class Part037KnowledgeBaseUtilsTests
{
    private static T Asset<T>(object target, string name) where T : UnityEngine.ScriptableObject => Part037Host.Asset<T>(target, name);

    /// <summary>The procedures panel as the twin scene holds it: its lists empty, the network up.</summary>
    private static DigitalTwinProceduresPanelController Panel()
    {
        var panel = Part037Host.Scene<DigitalTwinProceduresPanelController>("Procedures Panel",
            ("proceduresAndFoldersFilter", UnityEngine.ScriptableObject.CreateInstance<ProceduresAndFoldersFilter>()));
        Asset<ScriptableVariable<Dictionary<string, Procedure>>>(panel, "projectItems").Value = new Dictionary<string, Procedure>();
        Asset<ScriptableVariable<Dictionary<string, Folder>>>(panel, "projectFolders").Value = new Dictionary<string, Folder>();
        Asset<ScriptableVariable<NetworkSignalConnectionStatus>>(panel, "currentNetworkSignalConnectionStatus").Value = new NetworkSignalConnectionStatus { IsConnected = () => true };
        Player.RunFrames(2);
        return panel;
    }

    [Fact]
    public void OpeningAProjectLoadsItsFoldersAndItemsFromTheBackend_EachFolderCountingTheItemsOfItsSubfoldersToo()
    {
        using var host = new Part037Host();
        host.SignIn();
        // "Daily checks" holds a subfolder with one item of its own.
        host.Backend.Store.Add("folders", new JObject { ["Workspace"] = "acme", ["FolderIdentifier"] = "f-seals", ["FolderName"] = "Seals", ["ParentFolder"] = "f-checks", ["ProjectRef"] = "p-pumps" });
        host.Backend.Store.Add("items", new JObject { ["Workspace"] = "acme", ["ProcedureIdentifier"] = "i-oring", ["ProcedureName"] = "Change the O-ring", ["ProjectRef"] = "p-pumps", ["ParentFolder"] = "f-seals", ["ProcedureType"] = 0 });
        var panel = Panel();
        Asset<ScriptableVariable<bool>>(panel, "viewUnpublishedData").Value = true;
        var fetching = Asset<ScriptableVariable<bool>>(panel, "isFetchingProcedures");

        Asset<ScriptableVariable<Project>>(panel, "activeProject").Value = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" };
        Assert.True(fetching.Value);
        Part037Host.Await(() => !fetching.Value);

        var folders = Asset<ScriptableVariable<Dictionary<string, Folder>>>(panel, "projectFolders").Value;
        var items = Asset<ScriptableVariable<Dictionary<string, Procedure>>>(panel, "projectItems").Value;
        Assert.Equal(new[] { "i-draft", "i-manual", "i-oring", "i-pump-room", "i-seal", "i-twin" }, items.Keys.OrderBy(id => id));
        Assert.Equal((3, 1), (folders["f-checks"].NumberOfItems, folders["f-seals"].NumberOfItems));
        Assert.Equal(6, ApplicationConfig.ProjectProcedures.Count);
    }

    [Fact]
    public void ChoosingATwinFetchesItsAnimationBuilderInteractions_KeyedByStep_AndKeepsThemInTheLocalCache()
    {
        using var host = new Part037Host();
        host.SignIn();
        foreach (var (step, action) in new[] { ("step-open", "Open cover"), ("step-seal", "Pull seal") })
        {
            host.Backend.Store.Add("userInteractions", new JObject { ["Workspace"] = "acme", ["ProjectRef"] = "p-pumps", ["ProcedureRef"] = "i-twin", ["InteractiveStepID"] = step, ["ActionName"] = action });
        }
        var panel = Panel();
        host.OpenProject("p-pumps");
        ApplicationConfig.ActiveProjectVariable = new Project { ProjectIdentifier = "p-pumps" };
        var twin = new Procedure { ProcedureIdentifier = "i-twin", ProjectRef = "p-pumps" };

        Asset<ScriptableVariable<Procedure>>(panel, "activeModel").Value = twin;
        Assert.False(KnowledgebaseUtils.DoneSettingCustomInteractionData);
        Part037Host.Await(() => KnowledgebaseUtils.DoneSettingCustomInteractionData);

        Assert.Equal("Pull seal", twin.customInteractionsData["step-seal"].ActionName);
        Assert.Equal(new[] { "step-open", "step-seal" }, twin.customInteractionsData.Keys.OrderBy(step => step));
        Assert.Equal(2, LocalCache.Load<List<CustomInteractionData>>(LocalCache.customInteractionsFile).Reduce(() => null).Count);

        // A twin with no interactions of its own takes none of the cached twin's.
        var manual = new Procedure { ProcedureIdentifier = "i-manual", ProjectRef = "p-pumps" };
        Asset<ScriptableVariable<Procedure>>(panel, "activeModel").Value = manual;
        Part037Host.Await(() => KnowledgebaseUtils.DoneSettingCustomInteractionData);
        Assert.Null(manual.customInteractionsData);
    }
    /// <summary>
    /// The start's main menu holds the twin's procedures controller: the twin the knowledge base
    /// opens stays chosen once the twin scene stands over the menu, the open project's items are
    /// fetched, and the twin panel's refresh fetches them again.
    /// </summary>
    [Fact]
    public void TheMainMenuKeepsTheOpenTwinsProcedures_AndTheTwinPanelsRefreshFetchesThemAgain()
    {
        using var host = new Part037Host();
        host.SignIn();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var twin = new Procedure { ProcedureIdentifier = "i-twin", ProjectRef = "p-pumps" };
        Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = twin;
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
        Assert.Same(twin, Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value);

        var items = Program.Asset<ScriptableVariable<Dictionary<string, Procedure>>>("activeProjectItems");
        Program.Asset<ScriptableVariable<bool>>("viewUnpublishedData").Value = true;
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        Assert.True(Player.RunUntil(() => items.Value?.ContainsKey("i-manual") == true, 3000));

        host.Backend.Store.Add("items", new JObject { ["Workspace"] = "acme", ["ProcedureIdentifier"] = "i-filter", ["ProcedureName"] = "Change the filter", ["ProjectRef"] = "p-pumps", ["ProcedureType"] = 0, ["Published"] = true });
        var panel = UnityEngine.Object.FindObjectOfType<DigitalTwinProcedurePanelViewer>(true);
        Part037Host.Get<FrontlineButton>(panel, "refreshButton").Click();
        Assert.True(Player.RunUntil(() => items.Value.ContainsKey("i-filter"), 3000));
    }
}
