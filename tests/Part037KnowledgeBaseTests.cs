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
/// a draft), signed in as the seed's user ana@acme.test.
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

            Assert.True(Player.RunUntil(() => finished > 0, 2000));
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

            Assert.True(Player.RunUntil(() => procedures.Count > 0, 2000));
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

            Assert.True(Player.RunUntil(() => projects != null, 2000));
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

            Assert.True(Player.RunUntil(() => published != null && all != null && folders != null && failure != null, 2000));
            Assert.Equal(new[] { "i-manual", "i-seal", "i-twin" }, published.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "i-draft", "i-manual", "i-seal", "i-twin" }, all.Keys.OrderBy(k => k));
            Assert.Equal("Daily checks", folders["f-checks"].FolderName);
            // The item is not in that workspace: the server's "not found".
            Assert.Equal(532, Assert.IsType<HTTPResponse>(failure).StatusCode);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }
}
