using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine.StandIn;
using uPromise;
using Xunit;
using NetworkManager = SELVEVIK.NetworkManager.NetworkManager;

/// <summary>
/// Part 029, the REST clients (NetworkManager, NotificationsNetworkManager, ProjectNetworkManager,
/// ProcedureSessionSessionNetworkManager), each against the backend stand-in with a signed-in
/// session, as the app's screens call them.
/// </summary>
public class Part029RestClientsTests
{
    /// <summary>Runs frames until the promise settles; returns its value, or throws with its rejection.</summary>
    internal static T Await<T>(Promise<T> promise)
    {
        bool settled = false;
        T value = default;
        object error = null;
        promise.Then(result =>
        {
            value = result;
            settled = true;
        }).Fail(reason =>
        {
            error = reason ?? "rejected";
            settled = true;
        });
        Assert.True(Player.RunUntil(() => settled, 3000), "The call never settled");
        if (error != null)
        {
            throw new InvalidOperationException("Rejected: " + error);
        }
        return value;
    }

    [Fact]
    public void NetworkManager_RenamesMovesAndDeletesAProcedureOfTheProject()
    {
        using var session = new SignedInSession();

        Await(NetworkManager.RenameProcedure("i-draft", "Bearing check"));
        Await(NetworkManager.changeProcedureFolder("i-draft", "root"));
        List<Procedure> listed = Await(NetworkManager.GetAllProcedures("p-pumps"));

        Procedure draft = listed.Single(p => p.ProcedureIdentifier == "i-draft");
        Assert.Equal(("Bearing check", "root"), (draft.ProcedureName, draft.ParentFolder));

        Await(NetworkManager.DeleteProcedure("i-draft"));
        Assert.DoesNotContain(Await(NetworkManager.GetAllProcedures("p-pumps")), p => p.ProcedureIdentifier == "i-draft");
    }

    [Fact]
    public void NetworkManager_UploadedFile_DownloadsIntoTheCache()
    {
        using var session = new SignedInSession();
        byte[] bytes = Encoding.UTF8.GetBytes("pump seal drawing");

        FileData uploaded = Await(NetworkManager.SendFileToServer(bytes, "seal.txt", null, (request, done, total) => { }, false));
        (byte[] downloaded, string cachePath) = Await(NetworkManager.GetFileFromServerWithCache(uploaded.FileId));

        Assert.Equal("seal.txt", uploaded.FileName);
        Assert.Equal(bytes, downloaded);
        Assert.Equal(bytes, File.ReadAllBytes(cachePath));
    }

    [Fact]
    public void NotificationsNetworkManager_ListsMarksReadAndDeletesTheUsersNotifications()
    {
        using var session = new SignedInSession("ben@acme.test");

        NotificationData welcome = Await(NotificationsNetworkManager.GetAll()).Single();
        Assert.Equal(("Welcome", true), (welcome.Header, welcome.IsUnread));

        Assert.True(Await(NotificationsNetworkManager.SetRead(welcome._id, true)));
        Assert.False(Await(NotificationsNetworkManager.GetAll()).Single().IsUnread);

        Assert.True(Await(NotificationsNetworkManager.Delete(welcome._id)));
        Assert.Empty(Await(NotificationsNetworkManager.GetAll()));
    }

    [Fact]
    public void ProjectNetworkManager_ListsProjectsAndKeepsTheActiveProjectsFolders()
    {
        using var session = new SignedInSession();

        List<Project> projects = Await(ProjectNetworkManager.GetAllProjects());
        Assert.Contains(projects, p => p.ProjectIdentifier == "p-pumps");
        ApplicationConfig.ActiveProject = projects.Single(p => p.ProjectIdentifier == "p-pumps");

        Folder created = Await(ProjectNetworkManager.UpdateFolder(new Folder { FolderIdentifier = "f-new", FolderName = "Seals", ParentFolder = "root", ProjectRef = "p-pumps" }));
        Await(ProjectNetworkManager.RenameFolder(created, "Seal kits"));
        Await(ProjectNetworkManager.changeFolderParent(created, "f-checks"));

        List<Folder> folders = JArray.Parse(Await(ProjectNetworkManager.GetAllFolders())).ToObject<List<Folder>>();
        Folder kits = folders.Single(f => f.FolderIdentifier == "f-new");
        Assert.Equal(("Seal kits", "f-checks"), (kits.FolderName, kits.ParentFolder));

        Await(ProjectNetworkManager.DeleteFolder("f-new"));
        Assert.DoesNotContain(JArray.Parse(Await(ProjectNetworkManager.GetAllFolders())).ToObject<List<Folder>>(), f => f.FolderIdentifier == "f-new");
    }

    [Fact]
    public void ProcedureSessionSessionNetworkManager_StoresListsAndDeletesARunOfAProcedure()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };

        ProcedureSession stored = Await(ProcedureSessionSessionNetworkManager.UpdateProcedureSession(
            new ProcedureSession { ProcedureSessionId = "s-1", ProjectRef = "p-pumps", ProcedureRef = "i-seal", UserId = session.User.id, Score = 80 }));
        Assert.Equal(("s-1", 80), (stored.ProcedureSessionId, stored.Score));

        Assert.Equal("i-seal", Await(ProcedureSessionSessionNetworkManager.GetAllProcedureSessions()).Single().ProcedureRef);

        Await(ProcedureSessionSessionNetworkManager.DeleteProcedureSession("s-1"));
        Assert.Empty(Await(ProcedureSessionSessionNetworkManager.GetAllProcedureSessions()));
    }
}
