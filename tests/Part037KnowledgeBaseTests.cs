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
/// Part 037: the knowledge base's server half (KnowledgeBaseNetworkService) against a company
/// server on this machine that answers the project and procedure management routes.
/// </summary>
public class Part037KnowledgeBaseTests
{
    private sealed class ActiveUserVariable : ScriptableVariable<AppUser>
    {
    }

    private sealed class ItemsVariable : ScriptableVariable<Dictionary<string, Procedure>>
    {
    }

    /// <summary>The service asset as the scene holds it: workspace "acme", user "user-1".</summary>
    private static KnowledgeBaseNetworkService NetworkService(bool viewUnpublished = false)
    {
        var workspace = ScriptableObject.CreateInstance<ScriptableWorkspaceDataVariable>();
        workspace.Value = new Workspace("acme");
        var user = ScriptableObject.CreateInstance<ActiveUserVariable>();
        user.Value = new AppUser { id = "user-1" };
        var unpublished = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        unpublished.Value = viewUnpublished;
        var service = ScriptableObject.CreateInstance<KnowledgeBaseNetworkService>();
        SetField(service, "activeWorkspace", workspace);
        SetField(service, "activeUser", user);
        SetField(service, "viewUnpublishedData", unpublished);
        return service;
    }

    private static (int, string) Answer(string method, string path, string body)
    {
        switch ((method, path))
        {
            case ("POST", "/ProjectManagment/acme/GetAllProjects"):
                return (200, "[{\"ProjectIdentifier\":\"pr-1\",\"ProjectName\":\"Pumps\"},null,{\"ProjectIdentifier\":\"pr-2\",\"ProjectName\":\"Valves\"},{\"ProjectIdentifier\":\"pr-1\",\"ProjectName\":\"Pumps again\"}]");
            case ("GET", "/ProjectManagment/acme/pr-1/GetAllFolders"):
                return (200, "[{\"FolderIdentifier\":\"f-1\",\"FolderName\":\"Manuals\"}]");
            case ("GET", "/ProcedureManagment/acme/pr-1/GetAllPublishProcedures"):
                return (200, "[{\"ProcedureIdentifier\":\"p-1\",\"ProcedureName\":\"Published\"}]");
            case ("GET", "/ProcedureManagment/acme/pr-1/GetAllProcedures"):
                return (200, "[{\"ProcedureIdentifier\":\"p-1\",\"ProcedureName\":\"Published\"},{\"ProcedureIdentifier\":\"p-2\",\"ProcedureName\":\"Draft\"}]");
            case ("GET", "/ProcedureManagment/published/acme/p-1"):
                return (200, "{\"ProcedureIdentifier\":\"p-1\",\"ProcedureName\":\"Filter change\",\"ProcedureType\":" + (int)ProcedureTypeEnum.MEDIA + "}");
            default:
                return (404, "not found");
        }
    }

    [Fact]
    public void OpeningAnItem_FetchesItsPublishedVersion_AndRaisesTheLoadedEventOfItsType()
    {
        Player.Reset();
        using var server = new TestServer(Answer);
        WireGenericNetwork(server.EndPoint);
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

            pipeline.LoadItem("p-1");

            Assert.True(Player.RunUntil(() => finished > 0, 2000));
            Assert.Equal("Filter change", media.Single().ProcedureName);
            var request = server.Received().Single();
            Assert.Equal(("GET", "/ProcedureManagment/published/acme/p-1", "session-token"), (request.Method, request.Path, request.Token));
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
        using var server = new TestServer(Answer);
        WireGenericNetwork(server.EndPoint);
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
    public void TheProjectsListIsAskedForTheActiveUser_AndKeyedById_FirstOfARepeatedIdKept()
    {
        Player.Reset();
        using var server = new TestServer(Answer);
        WireGenericNetwork(server.EndPoint);
        try
        {
            Dictionary<string, Project> projects = null;
            NetworkService().GetAllProjects().Then(result => projects = result);

            Assert.True(Player.RunUntil(() => projects != null, 2000));
            Assert.Equal(new[] { "pr-1", "pr-2" }, projects.Keys.OrderBy(k => k));
            Assert.Equal("Pumps", projects["pr-1"].ProjectName);
            Assert.Equal("user-1", (string)JObject.Parse(server.Received().Single().Body)["_id"]);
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
        using var server = new TestServer(Answer);
        WireGenericNetwork(server.EndPoint);
        try
        {
            Dictionary<string, Procedure> published = null, all = null;
            Dictionary<string, Folder> folders = null;
            object failure = null;
            NetworkService().GetAllItemsInProject("pr-1").Then(result => published = result);
            NetworkService(viewUnpublished: true).GetAllItemsInProject("pr-1").Then(result => all = result);
            NetworkService().GetAllFoldersInProject("pr-1").Then(result => folders = result);
            NetworkService(viewUnpublished: true).GetItemById("p-1", "other").Fail(err => failure = err);

            Assert.True(Player.RunUntil(() => published != null && all != null && folders != null && failure != null, 2000));
            Assert.Equal(new[] { "p-1" }, published.Keys);
            Assert.Equal(new[] { "p-1", "p-2" }, all.Keys.OrderBy(k => k));
            Assert.Equal("Manuals", folders["f-1"].FolderName);
            Assert.Equal(404, Assert.IsType<HTTPResponse>(failure).StatusCode);
            Assert.Contains(server.Received(), r => r.Path == "/ProcedureManagment/other/p-1");
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }
}
