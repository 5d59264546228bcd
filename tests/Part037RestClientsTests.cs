using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Lists;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using NetworkManager = SELVEVIK.NetworkManager.NetworkManager;
using Projects = SELVEVIK.NetworkManager.ProjectNetworkManager;

/// <summary>
/// Part 037's REST clients against the backend stand-in, signed in as the login page signs in:
/// procedures saved, listed, renamed, moved, published and deleted; files uploaded, downloaded and
/// then served from the cache; the user's session calls; a project's folders and collaborators.
/// </summary>
public class Part037RestClientsTests
{
    [Fact]
    public void AProcedureIsSaved_Listed_Renamed_Moved_Published_ReadPublished_AndDeleted()
    {
        using var host = new Part037Host();
        host.SignIn();
        host.OpenProject("p-pumps");

        var draft = new Procedure { ProcedureIdentifier = "i-valve", ProcedureName = "Valve check", ProjectRef = "p-pumps", ParentFolder = "root" };
        draft.NestedNodes.Add(new Node { Identifier = "n-1", NodeCode = "V-1" });
        Procedure saved = null;
        NetworkManager.UpdateProcedure(draft).Then(p => saved = p);
        Part037Host.Await(() => saved != null);
        Assert.Equal("Valve check", saved.ProcedureName);

        List<Procedure> all = null;
        NetworkManager.GetAllProcedures().Then(list => all = list);
        Part037Host.Await(() => all != null);
        Assert.Equal("V-1", all.Single(p => p.ProcedureIdentifier == "i-valve").NestedNodes.Single().NodeCode);

        bool renamed = false, moved = false, published = false;
        NetworkManager.RenameProcedure("i-valve", "Valve inspection").Then(_ => renamed = true);
        NetworkManager.changeProcedureFolder("i-valve", "f-checks").Then(_ => moved = true);
        Part037Host.Await(() => renamed && moved);
        NetworkManager.PublishProcedure("i-valve", null, "2", "first release").Then(ok => published = ok);
        Part037Host.Await(() => published);

        Procedure read = null;
        UserNetworkManager.GetProcedureById("i-valve").Then(p => read = p);
        Part037Host.Await(() => read != null);
        Assert.Equal(("Valve inspection", "f-checks"), (read.ProcedureName, read.ParentFolder));

        bool deleted = false;
        NetworkManager.DeleteProcedure("i-valve").Then(_ => deleted = true);
        Part037Host.Await(() => deleted);
        all = null;
        NetworkManager.GetAllProcedures("p-pumps").Then(list => all = list);
        Part037Host.Await(() => all != null);
        Assert.DoesNotContain(all, p => p.ProcedureIdentifier == "i-valve");
        Assert.Contains(all, p => p.ProcedureIdentifier == "i-draft");
    }

    [Fact]
    public void AnUploadedFileDownloadsOnce_ThenComesFromTheCacheWithTheServerGone_AndLogsCarryTheIssue()
    {
        using var host = new Part037Host();
        host.SignIn();
        byte[] picture = new Texture2D(4, 4).EncodeToPNG();

        FileSchema sent = null;
        NetworkManager.SendFileToServer(picture, "valve.png", null, null, "media").Then(file => sent = file);
        Part037Host.Await(() => sent != null);
        Assert.Equal(fileTypeEnum.image, sent.FileType);

        byte[] first = null, second = null;
        NetworkManager.GetFileFromServer(sent.FileId, bytes => first = bytes);
        Part037Host.Await(() => first != null);
        Assert.Equal(picture, first);
        Assert.True(File.Exists(Path.Combine(host.DataFolder, "valve.png")));
        host.Backend.Stop();
        NetworkManager.GetFileFromServer(sent.FileId, bytes => second = bytes);
        Assert.Equal(picture, second);

        host.Backend.Start(TestHost.FreePort());
        ApplicationConfig.ServerEndPoint = host.Backend.Address;
        string manual = Path.Combine(host.DataFolder, "manual.pdf");
        File.WriteAllBytes(manual, new byte[] { 37, 80, 68, 70 });
        FileData big = null;
        NetworkManager.UploadFileBig(manual).Then(file => big = file);
        bool logsSent = false;
        NetworkManager.SendLogs(new byte[] { 1, 2, 3 }, "log.txt", new IssueData { Subject = "Crash on save" }).Then(ok => logsSent = ok);
        Part037Host.Await(() => big != null && logsSent);
        Assert.Equal(("manual.pdf", "pdf"), (big.FileName, big.FileType));
        JObject log = host.Backend.Store.All("files").Single(f => (string)f["FileName"] == "log.txt");
        Assert.Equal("Crash on save", (string)JObject.Parse((string)log["IssueData"])["Subject"]);
    }

    [Fact]
    public void AnImageLargerThanTheLimitBecomesASpriteShrunkToTheLimitKeepingItsShape()
    {
        using var host = new Part037Host(false);
        Sprite sprite = NetworkManager.CreateSprite(new Texture2D(400, 100).EncodeToPNG(), 200);
        Assert.Equal((200, 50), (sprite.texture.width, sprite.texture.height));
    }

    [Fact]
    public void TheSessionSignsIn_PollsWithoutBeingDisconnected_AndFindsTheProceduresOfAModel_AWrongPasswordIsRefused()
    {
        using var host = new Part037Host();
        bool refused = false;
        ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme");
        UserNetworkManager.Login("ana@acme.test", "wrong").Fail(_ => refused = true);
        Part037Host.Await(() => refused);
        Assert.True(string.IsNullOrEmpty(ApplicationConfig.RuntimeApplicationToken));
        // Without a session a model's procedures are refused, not read from the error's body.
        bool listRefused = false;
        UserNetworkManager.GetModelRelatedProceduresAndFolders("p-pumps", "m-pump", true).Fail(_ => listRefused = true);
        Part037Host.Await(() => listRefused);

        host.SignIn();
        Assert.False(string.IsNullOrEmpty(ApplicationConfig.RuntimeApplicationToken));
        Assert.Equal("u-ana", ApplicationConfig.ActiveUser.id);
        bool? disconnect = null;
        UserNetworkManager.DataPoll().Then(force => disconnect = force);
        Part037Host.Await(() => disconnect != null);
        Assert.False(disconnect.Value);

        host.Backend.Store.All("items").Single(i => (string)i["ProcedureIdentifier"] == "i-seal")["ThreeDModelsConnected"] = new JArray("m-pump");
        ModelProceduresAndFolders related = null;
        UserNetworkManager.GetModelRelatedProceduresAndFolders("p-pumps", "m-pump", true).Then(r => related = r);
        Part037Host.Await(() => related != null);
        Assert.Equal("i-seal", related.publishedProcedures.Single().ProcedureIdentifier);
        Assert.Equal("f-checks", related.folders.Single().FolderIdentifier);
    }

    [Fact]
    public void AProjectsFoldersAreListed_Renamed_Moved_AndDeleted_AndItsCollaboratorsUpdatedAndRemoved()
    {
        using var host = new Part037Host();
        host.SignIn();
        List<Project> projects = null;
        Projects.GetAllProjects().Then(list => projects = list);
        Part037Host.Await(() => projects != null);
        Assert.Contains(projects, p => p.ProjectIdentifier == "p-pumps");
        host.OpenProject("p-pumps");

        List<Folder> folders = null;
        Projects.GetAllFolders().Then(list => { folders = list; });
        Part037Host.Await(() => folders != null);
        Folder checks = folders.Single();
        Folder renamed = null, moved = null;
        Projects.RenameFolder(checks, "Weekly checks").Then(f => renamed = f);
        Projects.changeFolderParent(checks, "f-archive").Then(f => moved = f);
        Part037Host.Await(() => renamed != null && moved != null);
        JObject stored = host.Backend.Store.All("folders").Single();
        Assert.Equal(("Weekly checks", "f-archive"), ((string)stored["FolderName"], (string)stored["ParentFolder"]));

        Collaborator added = null;
        Projects.UpdateCollaborator(new Collaborator { UserId = "u-ben", Permission = 2 }).Then(c => added = c);
        Part037Host.Await(() => added != null);
        Assert.Equal("p-pumps", added.ProjectRef);
        bool removed = false, deleted = false;
        Projects.DeleteCollaborator("u-ben").Then(_ => removed = true);
        Projects.DeleteFolder("f-checks").Then(_ => deleted = true);
        Part037Host.Await(() => removed && deleted);
        Assert.Empty(host.Backend.Store.All("projects").First()["ProjectCollaborators"]);
        Assert.Empty(host.Backend.Store.All("folders"));
    }
}
