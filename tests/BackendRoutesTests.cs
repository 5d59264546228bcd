using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using BestHTTP;
using Frontline.Data;
using Frontline.Modules.ImmersiveRoom.Network;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using Teldazo.Data.ImmersiveRoom;
using uPromise;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Procedure = SELVEVIK.Data.Procedure;

/// <summary>
/// The backend's route groups the jobs use, each driven through the project's own network class
/// against the backend's stand-in run in this process, signed in as a user of its seed file: what
/// the class sent is in the stand-in's store, and what it answered is what the class hands on.
/// </summary>
public class BackendRoutesTests : IDisposable
{
    private readonly BackendHost backend = StartBackend();

    public BackendRoutesTests()
    {
        Player.Reset();
        FreshDataFolder();
        // The start's login scene hands GenericNetwork the session through its UI core layer.
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        ApplicationConfig.ServerEndPoint = backend.Address;
    }

    public void Dispose()
    {
        backend.Dispose();
        UnwireGenericNetwork();
        Player.Reset();
    }

    /// <summary>Signs in as the login page does once the workspace is chosen.</summary>
    private static AppUser SignIn(string email, string password, string workspace = "acme", bool newWorkspace = false)
    {
        ApplicationConfig.ActiveDomain = workspace;
        ApplicationConfig.RuntimeWorkspace = new Workspace(workspace);
        Assert.True(Await(LoginNetworkManager.Login(email, password, newWorkspace)));
        return ApplicationConfig.ActiveUser;
    }

    /// <summary>Runs frames until the promise settles and gives its value; a rejection fails the test.</summary>
    private static T Await<T>(Promise<T> promise)
    {
        bool settled = false;
        T value = default;
        object error = null;
        promise.Then(result => value = result).Fail(reason => error = reason ?? "no answer").Finally(() => settled = true);
        Assert.True(Player.RunUntil(() => settled, 3000));
        Assert.True(error == null, "rejected: " + (error is HTTPResponse response ? response.StatusCode + " " + response.DataAsText : error));
        return value;
    }

    private static void Await(Promise promise)
    {
        Await(PromiseOf(promise));
    }

    private static Promise<bool> PromiseOf(Promise promise)
    {
        var deferred = new Deferred<bool>();
        promise.Then(() => deferred.Resolve(true)).Fail(reason => deferred.Reject(reason));
        return deferred.Promise;
    }

    private JObject Stored(string list, string field, string value)
    {
        return backend.Store.All(list).Single(record => (string)record[field] == value);
    }

    [Fact]
    public void Users_TheMembersAreFoundByNameAndIdAndTheSignInDateIsKept()
    {
        SignIn("ana@acme.test", "ana-pass-1");

        List<AppUser> found = Await(UserNetworkManager.GetSupportARUsersPagedWithSearch(0, 10, "oka", new[] { "u-ana" }));
        AppUser ben = Await(UserNetworkManager.GetUserById("u-ben"));
        List<AppUser> many = Await(UserNetworkManager.GetMany(new List<string> { "u-ben", "u-nobody" }));
        Await(LoginNetworkManager.UpdateUserActivityDate());

        Assert.Equal("ben@acme.test", found.Single().Email);
        Assert.Equal(("u-ben", "Ben"), (ben.id, ben.Name));
        Assert.Equal("u-ben", many.Single().id);
        Assert.NotNull(Stored("users", "_id", "u-ana")["LastLoginDate"]);
    }

    [Fact]
    public void ProjectsFoldersAndItems_ANewProjectIsListedWithTheOthersAndAProjectsFoldersAreRead()
    {
        SignIn("ana@acme.test", "ana-pass-1");

        Project made = Await(ProjectNetworkManager.UpdateProject(new Project { ProjectName = "Compressors" }));
        List<Project> projects = Await(ProjectNetworkManager.GetAllProjects());
        List<Folder> folders = Await(SELVEVIK.NetworkManager.ProjectNetworkManager.GetAllFolders("p-pumps"));

        JObject stored = Stored("projects", "ProjectName", "Compressors");
        Assert.Equal(((string)stored["ProjectIdentifier"], "acme", "u-ana"), (made.ProjectIdentifier, (string)stored["Workspace"], (string)stored["ProjectOwner"]["_id"]));
        Assert.Equal(new[] { "Compressors", "Owner's drafts", "Pump maintenance" }, projects.Select(project => project.ProjectName).OrderBy(name => name));
        Assert.Equal(5, projects.Single(project => project.ProjectIdentifier == "p-pumps").NumberOfProcedures);
        Assert.Equal("Daily checks", folders.Single().FolderName);
    }

    [Fact]
    public void Procedures_AnItemsNodeInteractionsAreKeptAndItsPublishedCopyCarriesThem()
    {
        SignIn("ana@acme.test", "ana-pass-1");
        var node = new Node { Identifier = "n-1" };
        var item = new Procedure { ProcedureName = "Valve check", ProjectRef = "p-pumps", ProcedureIdentifier = "i-valve" };
        item.NestedNodes.Add(node);

        Await(NetworkManager.UpdateProcedure(item));
        Await(NetworkManager.UpdateNodeInteractions("i-valve", node, new Workspace("acme"), new List<InteractionItem> { new InteractionItem { InteractionId = "open-valve" } }));
        Await(NetworkManager.PublishProcedure("i-valve"));
        Procedure published = Await(UserNetworkManager.GetProcedureById("i-valve"));

        Assert.Equal("open-valve", (string)Stored("items", "ProcedureIdentifier", "i-valve")["NestedNodes"][0]["NodeInteractionItems"][0]["InteractionId"]);
        Assert.Equal("Valve check", published.ProcedureName);
        Assert.Equal("open-valve", published.NestedNodes.Single().NodeInteractionItems.Single().InteractionId);
    }

    [Fact]
    public void Files_AnUploadedFileIsKeptAndDownloadsFromTheAddressItWasGiven()
    {
        SignIn("ana@acme.test", "ana-pass-1");
        string path = Path.Combine(Application.persistentDataPath, "pump.png");
        byte[] content = { 137, 80, 78, 71, 1, 2, 3 };
        File.WriteAllBytes(path, content);

        FileData uploaded = Await(NetworkManager.UploadFileBig(path));
        byte[] downloaded = Await(NetworkManager.GetFileFromServer(uploaded.FileId));

        Assert.Equal(("pump.png", "image"), (uploaded.FileName, uploaded.FileType));
        Assert.StartsWith(backend.Address + "/FileIO/files/", uploaded.FileId);
        Assert.Equal(("acme", "u-ana"), ((string)Stored("files", "_id", uploaded._id)["Workspace"], (string)Stored("files", "_id", uploaded._id)["AddedBy"]));
        Assert.Equal(content, downloaded);
    }

    [Fact]
    public void Notifications_ACallTellsTheUserCalledWhoReadsItAndMarksItRead()
    {
        SignIn("ana@acme.test", "ana-pass-1");
        Await(NotificationsNetworkManager.SendUserCallNotification("u-ben"));

        SignIn("ben@acme.test", "ben-pass-1");
        List<NotificationData> notifications = Await(NotificationsNetworkManager.GetAll());
        NotificationData call = notifications.First();
        Assert.True(Await(NotificationsNetworkManager.SetRead(call._id, true)));

        Assert.Equal(2, notifications.Count);
        Assert.False((bool)Stored("notifications", "_id", call._id)["IsUnread"]);
    }

    [Fact]
    public void Tasks_ATaskMadeForAUserIsListed()
    {
        AppUser ana = SignIn("ana@acme.test", "ana-pass-1");
        new GameObject("Task List").AddComponent<TaskListController>();
        var task = new TaskData { HeadLine = "Grease the bearings", CreatedBy = ana, AssignedTo = new List<AppUser> { new AppUser { id = "u-ben", Name = "Ben" } } };

        TaskData made = Await(TasksNetworkManager.CreateTask(task));
        List<TaskData> listed = Await(TasksNetworkManager.GetRelevantTasks());

        Assert.Equal("Grease the bearings", listed.Single().HeadLine);
        Assert.Equal(made.TaskDataIdentifier, listed.Single().TaskDataIdentifier);
        Assert.Equal("u-ana", (string)Stored("tasks", "TaskDataIdentifier", made.TaskDataIdentifier)["CreatedBy"]["_id"]);
    }

    [Fact]
    public void Rooms_ASupportRoomIsListedByDateAndAnImmersiveRoomKeepsItsSceneObjectsWithTheirTypes()
    {
        SignIn("ana@acme.test", "ana-pass-1");
        var service = ScriptableObject.CreateInstance<ImmersiveRoomNetworkService>();
        SetField(service, "activeWorkspace", Resources.Load<ScriptableVariable<Workspace>>("Scriptable Data/Active Workspace"));

        SupportRoomData created = Await(SupportRoomNetworkManager.CreateSupportRoom(new SupportRoomData("Pump 4 support", "r-pump4")));
        List<SupportRoomData> rooms = Await(SupportRoomNetworkManager.GetSupportRoomByDate(DateTime.UtcNow.AddHours(-1)));
        Await(service.UpdateImmersiveRoom(new ImmersiveRoomProperties { RoomId = "ir-1", RoomName = "Plant floor" }));
        Await(service.UpdateSceneObjects("ir-1", new IPersistentSyncData[] { new TextSceneObjectData { SceneObjectIdentifier = "note-1", Text = "Check the seal" } }));
        List<IPersistentSyncData> sceneObjects = Await(service.GetAllSceneObjects("ir-1"));

        Assert.Equal("u-ana", created.CreatedBy.id);
        Assert.Equal("r-pump4", rooms.Single().RoomIdentifier);
        Assert.Equal("u-ana", (string)Stored("immersiveRooms", "RoomId", "ir-1")["Owner"]["_id"]);
        Assert.Equal("Check the seal", Assert.IsType<TextSceneObjectData>(sceneObjects.Single()).Text);
    }
}
