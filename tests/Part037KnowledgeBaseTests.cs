using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the knowledge base's server half (KnowledgeBaseNetworkService) against the backend's
/// stand-in run in this process (its seed's project "p-pumps" with a folder, two published items and
/// a draft), signed in as the seed's user ana@acme.test; a project loaded from the device's cache and
/// the server, its folder tree with counts, an item opened by the service of its kind, and the twin's
/// background colour through the integration service.
/// </summary>
public class Part037KnowledgeBaseTests
{
    private sealed class ActiveUserVariable : ScriptableVariable<AppUser>
    {
    }

    private sealed class ItemsVariable : ScriptableVariable<Dictionary<string, Procedure>>
    {
    }

    /// <summary>The service asset as the scene holds it: workspace "acme", the signed-in user.</summary>
    private static KnowledgeBaseNetworkService NetworkService(bool viewUnpublished = false)
    {
        var workspace = ScriptableObject.CreateInstance<ScriptableWorkspaceDataVariable>();
        workspace.Value = new Workspace("acme");
        var user = ScriptableObject.CreateInstance<ActiveUserVariable>();
        user.Value = new AppUser { id = "u-ana" };
        var unpublished = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        unpublished.Value = viewUnpublished;
        var service = ScriptableObject.CreateInstance<KnowledgeBaseNetworkService>();
        SetField(service, "activeWorkspace", workspace);
        SetField(service, "activeUser", user);
        SetField(service, "viewUnpublishedData", unpublished);
        return service;
    }

    [Fact]
    public void OpeningAnItem_FetchesItsPublishedVersion_AndRaisesTheLoadedEventOfItsType()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            var pipeline = ScriptableObject.CreateInstance<ItemsLoadingPipeline>();
            SetField(pipeline, "networkService", NetworkService());
            SetField(pipeline, "localService", ScriptableObject.CreateInstance<KnowledgeBaseLocalService>());
            var events = WireEvents(pipeline);
            var media = new List<Procedure>();
            ((ScriptableEvent<Procedure>)events["mediaLoadedEvent"]).Event += media.Add;
            int finished = 0;
            ((ScriptableEvent)events["fetchingItemFinishedEvent"]).Event += () => finished++;

            pipeline.LoadItem("i-manual");

            Assert.True(Player.RunUntil(() => finished > 0, 3000));
            Assert.Equal("Pump manual", media.Single().ProcedureName);
            // The server keeps the published item it gave among the user's recent items.
            Assert.Equal(("u-ana", "i-manual"), ((string)backend.Store.All("recent").Single()["UserId"], (string)backend.Store.All("recent").Single()["ProcedureIdentifier"]));
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void WhenTheServerHasNoSuchItem_ItComesFromTheOpenProjectsItems()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            var items = ScriptableObject.CreateInstance<ItemsVariable>();
            items.Value = new Dictionary<string, Procedure>
            {
                ["p-9"] = new Procedure { ProcedureIdentifier = "p-9", ProcedureName = "Kept", ProcedureType = ProcedureTypeEnum.REGULAR }
            };
            var local = ScriptableObject.CreateInstance<KnowledgeBaseLocalService>();
            SetField(local, "activeProjectItems", items);
            var pipeline = ScriptableObject.CreateInstance<ItemsLoadingPipeline>();
            SetField(pipeline, "networkService", NetworkService());
            SetField(pipeline, "localService", local);
            var events = WireEvents(pipeline);
            var procedures = new List<Procedure>();
            ((ScriptableEvent<Procedure>)events["procedureLoadedEvent"]).Event += procedures.Add;

            pipeline.LoadItem("p-9");

            Assert.True(Player.RunUntil(() => procedures.Count > 0, 3000));
            Assert.Equal("Kept", procedures.Single().ProcedureName);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void TheProjectsListIsTheUsers_AndKeyedById_FirstOfARepeatedIdKept()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            // The server holds a second project under the same id.
            backend.Store.Add("projects", new JObject { ["Workspace"] = "acme", ["ProjectIdentifier"] = "p-pumps", ["ProjectName"] = "Pumps again" });
            Dictionary<string, Project> projects = null;
            NetworkService().GetAllProjects().Then(result => projects = result);

            Assert.True(Player.RunUntil(() => projects != null, 3000));
            Assert.Equal(new[] { "p-private", "p-pumps" }, projects.Keys.OrderBy(k => k));
            Assert.Equal("Pump maintenance", projects["p-pumps"].ProjectName);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void DraftsComeOnlyWhileUnpublishedDataIsShown_AndAFailureRejectsWithTheServersResponse()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            Dictionary<string, Procedure> published = null, all = null;
            Dictionary<string, Folder> folders = null;
            object failure = null;
            NetworkService().GetAllItemsInProject("p-pumps").Then(result => published = result);
            NetworkService(viewUnpublished: true).GetAllItemsInProject("p-pumps").Then(result => all = result);
            NetworkService().GetAllFoldersInProject("p-pumps").Then(result => folders = result);
            NetworkService(viewUnpublished: true).GetItemById("i-seal", "demo").Fail(err => failure = err);

            Assert.True(Player.RunUntil(() => published != null && all != null && folders != null && failure != null, 3000));
            Assert.Equal(new[] { "i-manual", "i-pump-room", "i-seal", "i-twin" }, published.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "i-draft", "i-manual", "i-pump-room", "i-seal", "i-twin" }, all.Keys.OrderBy(k => k));
            Assert.Equal("Daily checks", folders["f-checks"].FolderName);
            // The item is not in that workspace: the server's "not found".
            Assert.Equal(532, Assert.IsType<HTTPResponse>(failure).StatusCode);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    #region Loading a project, opening an item

    /// <summary>The session's assets as the start's scenes share them: workspace "acme", the signed-in ana.</summary>
    private static void SignedInAssets()
    {
        Program.Asset<ScriptableWorkspaceDataVariable>("Active Workspace").Value = new Workspace("acme");
        Program.Asset<ScriptableVariable<AppUser>>("Active User Variable").Value = new AppUser { id = "u-ana" };
    }

    [Fact]
    public void LoadingAProject_TakesTheServersItemsAndFolders_KeepsThemOnTheDevice_AndTheDeviceCopyServesWhenTheServerIsGone()
    {
        Player.Reset();
        FreshDataFolder();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            SignedInAssets();
            // The deep link's pipeline, its services and variables the assets of their names.
            var pipeline = Program.Asset<KnowledgeBaseProjectLoadingPipeline>("projectLoadingPipeline");
            var items = Program.Asset<ScriptableVariable<Dictionary<string, Procedure>>>("activeProjectItems");
            var folders = Program.Asset<ScriptableVariable<Dictionary<string, Folder>>>("activeProjectFolders");
            int succeeded = 0, failed = 0;
            Program.Asset<ScriptableEvent>("fetchingProjectItemsSuccessEvent").Event += () => succeeded++;
            Program.Asset<ScriptableEvent>("fetchingProjectItemsFailEvent").Event += () => failed++;
            var pumps = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" };

            // The pumps project's twin maps as the device keeps them.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "p-pumpsu-anaFrontlineDigitalTwinMap"), "[{\"ProcedureId\":\"i-twin\"}]");
            pipeline.LoadProject(pumps);
            Assert.True(Player.RunUntil(() => succeeded == 1, 3000));
            var maps = Program.Asset<ScriptableVariable<Dictionary<string, FrontlineDigitalTwinMap>>>("activeProjectDigitalTwinMaps");
            Assert.Equal(new[] { "i-twin" }, maps.Value.Keys);
            Assert.Same(pumps, Program.Asset<ScriptableVariable<Project>>("activeProject").Value);
            Assert.Equal(new[] { "i-manual", "i-pump-room", "i-seal", "i-twin" }, items.Value.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "f-checks" }, folders.Value.Keys);

            backend.Dispose();
            items.Value = null;
            pipeline.LoadProject(pumps);
            Assert.True(Player.RunUntil(() => failed == 1 && items.Value != null, 3000));
            Assert.Equal(new[] { "i-manual", "i-pump-room", "i-seal", "i-twin" }, items.Value.Keys.OrderBy(k => k));
            Assert.Equal(1, succeeded);

            // A project whose device copy holds no maps leaves none of the pumps project's.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "p-privateu-anaFrontlineDigitalTwinMap"), "[]");
            pipeline.LoadProject(new Project { ProjectIdentifier = "p-private" });
            Assert.True(Player.RunUntil(() => failed == 2, 3000));
            Assert.Empty(maps.Value);
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void TheFolderTree_CountsEachFoldersItemsWithItsSubfolders_DropsEmptyFolders_AndGoesUpToTheParent()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            // A plant folder holding only a subfolder with two items, and an empty folder.
            backend.Store.Add("folders", new JObject { ["Workspace"] = "acme", ["FolderIdentifier"] = "f-plant", ["FolderName"] = "Plant", ["ParentFolder"] = "root", ["ProjectRef"] = "p-pumps" });
            backend.Store.Add("folders", new JObject { ["Workspace"] = "acme", ["FolderIdentifier"] = "f-pump-a", ["FolderName"] = "Pump A", ["ParentFolder"] = "f-plant", ["ProjectRef"] = "p-pumps" });
            backend.Store.Add("folders", new JObject { ["Workspace"] = "acme", ["FolderIdentifier"] = "f-empty", ["FolderName"] = "Empty", ["ParentFolder"] = "", ["ProjectRef"] = "p-pumps" });
            foreach (string id in new[] { "i-a1", "i-a2" })
            {
                backend.Store.Add("published", new JObject { ["Workspace"] = "acme", ["ProcedureIdentifier"] = id, ["ProcedureName"] = id, ["ProjectRef"] = "p-pumps", ["ParentFolder"] = "f-pump-a", ["ProcedureType"] = 0 });
            }
            SignedInAssets();
            var pipeline = Program.Asset<KnowledgeBaseProjectLoadingPipeline>("projectLoadingPipeline");
            var folders = Program.Asset<ScriptableVariable<Dictionary<string, Folder>>>("activeProjectFolders");
            int succeeded = 0;
            Program.Asset<ScriptableEvent>("fetchingProjectItemsSuccessEvent").Event += () => succeeded++;

            pipeline.LoadProject(new Project { ProjectIdentifier = "p-pumps" });
            Assert.True(Player.RunUntil(() => succeeded == 1, 3000));

            Assert.Equal(new[] { ("f-checks", 1), ("f-plant", 2), ("f-pump-a", 2) }, folders.Value.Values.Select(f => (f.FolderIdentifier, f.NumberOfItems)).OrderBy(f => f.Item1));

            // The breadcrumbs' back: from Pump A to Plant, then to the project's root.
            var currentFolder = Program.Asset<ScriptableVariable<Folder>>("currentFolder");
            currentFolder.Value = folders.Value["f-pump-a"];
            Program.Asset<ScriptableEvent>("goToParentFolderEvent").Event.Invoke();
            Assert.Equal("f-plant", currentFolder.Value.FolderIdentifier);
            Program.Asset<ScriptableEvent>("goToParentFolderEvent").Event.Invoke();
            Assert.Null(currentFolder.Value);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void OpeningAMediaItem_LoadsIt_AndTheMediaServiceOpensItAsTheActiveItem()
    {
        Player.Reset();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            SignedInAssets();
            var loading = new GameObject("Knowledge Base Items Loading Controller");
            loading.SetActive(false);
            var opening = new GameObject("Knowledge Base Items Opening Controller");
            opening.SetActive(false);
            SetField(loading.AddComponent<KnowledgeBaseItemsLoadingController>(), "itemsLoadingPipeline", Program.Asset<ItemsLoadingPipeline>("itemsLoadingPipeline"));
            var controller = opening.AddComponent<KnowledgeBaseItemsOpeningController>();
            SetField(controller, "mediaOpeningService", Program.Asset<MediaOpeningService>("mediaOpeningService"));
            SetField(controller, "procedureOpeningService", Program.Asset<ProcedureOpeningService>("procedureOpeningService"));
            SetField(controller, "digitalTwinOpeningService", Program.Asset<DigitalTwinOpeningService>("digitalTwinOpeningService"));
            foreach (var (target, field) in new (Component, string)[] { (loading.GetComponent<KnowledgeBaseItemsLoadingController>(), "openKnowledgeBaseItemEvent"), (controller, "procedureLoadedEvent"), (controller, "mediaLoadedEvent"), (controller, "digitalTwinLoadedEvent") })
            {
                SetField(target, field, new ScriptableEventListener<Procedure>(Program.Asset<ScriptableEvent<Procedure>>(field)));
            }
            loading.SetActive(true);
            opening.SetActive(true);
            var opened = new List<Procedure>();
            Program.Asset<ScriptableEvent<Procedure>>("openMediaEvent").Event += opened.Add;

            // The knowledge base's list raises the item the user picked.
            Program.Asset<ScriptableEvent<Procedure>>("openKnowledgeBaseItemEvent").Event.Invoke(new Procedure { ProcedureIdentifier = "i-manual" });

            Assert.True(Player.RunUntil(() => opened.Count > 0, 3000));
            Assert.Equal("Pump manual", opened.Single().ProcedureName);
            Assert.Same(opened[0], Program.Asset<ScriptableVariable<Procedure>>("activeProcedure").Value);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void AnOpenedTwin_TintsTheSceneWithItsBackgroundColour_AndAColourPickedIsKeptInTheTwinsSettings()
    {
        Player.Reset();
        var twin = new Procedure { ProcedureIdentifier = "i-twin" };
        twin.ThreeDSettings.BackgroundColor = new Vector3(0.2f, 0.4f, 0.6f);
        Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = twin;
        var controller = new GameObject("Digital Twin Background");
        controller.SetActive(false);
        var background = controller.AddComponent<SELVEVIK.Module.DigitalTwinEditor.DigitalTwinBackgroundController>();
        SetField(background, "knowledgeBaseIntegrationService", Program.Asset<KnowledgeBaseIntegrationService>("knowledgeBaseIntegrationService"));
        var colour = Program.Asset<ScriptableVariable<Color>>("activeDigitalTwinBackgroundColor");
        var isOpen = Program.Asset<ScriptableVariable<bool>>("isDigitalTwinOpen");
        SetField(background, "activeDigitalTwinBackgroundColor", colour);
        SetField(background, "isDigitalTwinOpen", isOpen);
        controller.SetActive(true);

        isOpen.Value = true;
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), RenderSettings.skybox.GetColor("_Color"));
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), RenderSettings.fogColor);

        colour.Value = Color.red;
        Assert.Equal(new Vector3(1, 0, 0), twin.ThreeDSettings.BackgroundColor);
        Assert.Equal(Color.red, RenderSettings.skybox.GetColor("_Color"));
    }

    #endregion
}
