using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the headset's knowledge base list in the main menu the start builds: the
/// open project's folders and items at the folder open, a folder opened and an item opened from it.
/// </summary>
public class Part029XrKnowledgeBaseListTests
{
    [Fact]
    public void TheListShowsTheRootsFoldersAndItems_OpensAFolder_AndOpensAnItemInIt()
    {
        Player.Reset();
        FreshDataFolder();
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        List<string> errors = CollectErrors();
        var seals = new Folder { FolderIdentifier = "f-seals", FolderName = "Seals", ParentFolder = "root" };
        var guide = new Procedure { ProcedureIdentifier = "i-guide", ProcedureName = "Pump guide", ParentFolder = "root", ProcedureType = ProcedureTypeEnum.MEDIA };
        var oring = new Procedure { ProcedureIdentifier = "i-oring", ProcedureName = "Change the O-ring", ParentFolder = "f-seals" };
        var opened = new List<Procedure>();
        Program.Asset<ScriptableEvent<Procedure>>("openKnowledgeBaseItemEvent").Event += opened.Add;
        // A project loaded as the knowledge base's loading does: its folders, at its root, its items.
        Program.Asset<ScriptableVariable<Dictionary<string, Folder>>>("activeProjectFolders").Value = new Dictionary<string, Folder> { ["f-seals"] = seals };
        Program.Asset<ScriptableVariable<Folder>>("currentFolder").Value = null;
        Program.Asset<ScriptableVariable<Dictionary<string, Procedure>>>("activeProjectItems").Value = new Dictionary<string, Procedure> { ["i-guide"] = guide, ["i-oring"] = oring };
        Player.RunFrames(2);

        var list = Object.FindObjectOfType<Frontline.Modules.XR.XRKnowledgeBaseItemsListViewer>();
        string[] Shown() => list.Parameters.Content.GetComponentsInChildren<XRKnowledgeBaseItemViewer>().Select(item => Get<FrontlineText>(item, "titleText").text).ToArray();
        Assert.Equal(new[] { "Seals", "Pump guide" }, Shown());
        Get<FrontlineButton>(list.Parameters.Content.GetComponentsInChildren<XRKnowledgeBaseItemViewer>()[0], "openButton").Click();
        Player.RunFrames(2);
        Assert.Same(seals, Program.Asset<ScriptableVariable<Folder>>("currentFolder").Value);
        Assert.Equal(new[] { "Change the O-ring" }, Shown());

        Get<FrontlineButton>(list.Parameters.Content.GetComponentsInChildren<XRKnowledgeBaseItemViewer>()[0], "openButton").Click();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        Assert.Same(oring, Assert.Single(opened));
        Assert.Empty(errors);
    }
}
