using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Lists;
using SELVEVIK.Managers;
using SELVEVIK.NodeTypes;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Part 037's lists: a step's media (picked, uploaded with progress, reordered, removed), the
/// procedures a procedure requires, the documents shipped with the app, a project's collaborators
/// and the procedures of the runtime list, against the backend stand-in where they reach it.
/// </summary>
public class Part037ListsTests
{
    [Fact]
    public void PickedMediaFilesBecomeRowsOfTheSelectedStep_UploadWithProgress_AndARemovedRowLeavesTheList()
    {
        using var host = new Part037Host();
        host.SignIn();
        var step = new GameObject("Step Node").AddComponent<NodeUI>();
        step.ThisNodeInfo.Identifier = "n-seal";
        ProcedureIOSceneManager.ActiveNode = step;

        var row = new GameObject("Media Row", typeof(RectTransform));
        row.SetActive(false);
        var rowItem = row.AddComponent<SELVEVIK.Lists.StepMediaItem>();
        rowItem.MediaName = new GameObject("Name").AddComponent<Text>();
        rowItem.MediaName.transform.SetParent(row.transform);
        rowItem.OnUploadComplete = new UnityEvent();
        rowItem.UploadProgress = new UnityEventFloat();
        var list = Part037Host.Add<SELVEVIK.Lists.StepMediaList>("Step Media",
            ("prefab", row), ("ListHolder", new GameObject("Rows", typeof(RectTransform)).transform),
            ("AllMediaItems", new List<SELVEVIK.Lists.StepMediaItem>()), ("OnListChanged", new UnityEvent()), ("OnItemRemoved", new UnityEvent()));

        string picture = Path.Combine(host.DataFolder, "seal.jpg");
        string video = Path.Combine(host.DataFolder, "seal.mp4");
        File.WriteAllBytes(picture, new byte[2048]);
        File.WriteAllBytes(video, new byte[4096]);
        SFB.StandaloneFileBrowser.OpenPaths = new[] { picture, video };
        list.SelectNewMediaItem();
        Assert.Equal(new[] { "seal.jpg", "seal.mp4" }, list.AllMediaItems.Select(item => item.MediaName.text));
        Assert.All(list.AllMediaItems, item => Assert.Equal("n-seal", item.MediFileRef.ReleventNodeRef));

        Assert.True(Player.RunUntil(() => list.AllMediaItems.All(item => !item.MediFileRef.IsUploading), 3000));
        Assert.All(list.AllMediaItems, item => Assert.StartsWith(host.Backend.Address, item.MediFileRef.FileId));
        Assert.All(list.AllMediaItems, item => Assert.Equal(1f, item.MediFileRef.PercentUploaded));

        list.AllMediaItems[1].transform.SetAsFirstSibling();
        Assert.Equal(new[] { "seal.mp4", "seal.jpg" }, list.GetStepMediaList().Select(file => file.FileName));
        list.AllMediaItems[0].OnRemove();
        Assert.Equal("seal.jpg", list.GetStepMediaList().Single().FileName);
    }

    /// <summary>A folder header template as the picker's scene holds it: its header row first, then the rows it holds.</summary>
    private static GameObject HeaderTemplate(string name, bool active)
    {
        var header = new GameObject(name, typeof(RectTransform));
        header.SetActive(active);
        var text = new GameObject("Header Row", typeof(RectTransform)).AddComponent<Text>();
        text.transform.SetParent(header.transform, false);
        var script = header.AddComponent<global::ListItemHeader>();
        script.HeaderText = text;
        Part037Host.NewEvents(script);
        return header;
    }

    [Fact]
    public void APrerequisitePickedFromTheProjectsProceduresBySearchJoinsTheProcedure_AndARemovedOneLeavesIt()
    {
        using var host = new Part037Host(false);
        var (editor, history, main, stepPanel) = Part037ProcedureEditorTests.NewEditor();
        editor.ActiveProcedure.PreRequiredProcedures = new List<string> { "i-seal" };
        ApplicationConfig.ProjectFolders = new List<Folder> { new Folder { FolderIdentifier = "f-checks", FolderName = "Daily checks" } };
        ApplicationConfig.ProjectProcedures = new List<Procedure>
        {
            new Procedure { ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ParentFolder = "f-checks", FullPath = "root/f-checks/i-seal" },
            new Procedure { ProcedureIdentifier = "i-bearing", ProcedureName = "Bearing check", ParentFolder = "root", FullPath = "root/i-bearing" },
        };

        var itemTemplate = new GameObject("Procedure Row", typeof(RectTransform));
        itemTemplate.SetActive(false);
        var item = itemTemplate.AddComponent<global::ProjectFileListItem>();
        item.StepNameText = itemTemplate.AddComponent<Text>();
        var picker = Part037Host.Add<global::ProjectFileSelectManager>("Procedure Picker",
            ("ListItemPrefab", item), ("GroupHeaderItemPrefab", HeaderTemplate("Folder Header", false)),
            ("AllProcedures", new List<global::ProjectFileListItem>()), ("AllFolders", new List<global::ListItemHeader>()),
            ("ListContentBase", HeaderTemplate("Content", true).transform), ("SearchInput", new GameObject("Search").AddComponent<InputField>()));
        picker.OnOpen.AddListener(picker.CreateList);
        item.ManagerRef = picker;

        var rowTemplate = new GameObject("Prerequisite Row", typeof(RectTransform));
        rowTemplate.SetActive(false);
        rowTemplate.AddComponent<SELVEVIK.Lists.ProcedurePreRequiredItem>().PreRequiredName = rowTemplate.AddComponent<Text>();
        var list = Part037Host.Add<SELVEVIK.Lists.ProcedurePreRequiredList>("Prerequisites",
            ("PreabObject", rowTemplate), ("ListHolder", new GameObject("Rows", typeof(RectTransform)).transform),
            ("AllPreRequiredItems", new List<SELVEVIK.Lists.ProcedurePreRequiredItem>()), ("ProjectFileSelectManagerRef", picker));
        Player.Step();
        list.CreateList();
        Assert.Equal("Replace the pump seal", list.AllPreRequiredItems.Single().PreRequiredName.text);

        list.SelectNewPreRequired();
        Assert.True(picker.IsPanelOpen);
        Assert.Equal(2, picker.AllProcedures.Count);
        picker.SearchInput.text = "bear";
        Player.Step();
        Assert.Equal(new[] { "Bearing check" }, picker.AllProcedures.Where(p => p.gameObject.activeSelf).Select(p => p.ProcedureRef.ProcedureName));
        picker.AllProcedures.Single(p => p.gameObject.activeSelf).OnSelected();
        Assert.False(picker.IsPanelOpen);
        Assert.Equal(new[] { "i-seal", "i-bearing" }, editor.ActiveProcedure.PreRequiredProcedures);

        list.AllPreRequiredItems[0].OnRemove();
        Player.Step();
        Assert.Equal(new[] { "i-bearing" }, editor.ActiveProcedure.PreRequiredProcedures);
        Assert.Equal(0, list.AllPreRequiredItems.Single().ListId);
    }

    [Fact]
    public void TheShippedDocumentsAreListedByName_TheSearchShowsOnlyTheMatchingOnes_AndAPressedOneOpens()
    {
        using var host = new Part037Host(false);
        Player.DataPath = host.DataFolder;
        string docs = Path.Combine(Application.streamingAssetsPath, "Docs");
        Directory.CreateDirectory(docs);
        File.WriteAllBytes(Path.Combine(docs, "Pump manual.pdf"), new byte[] { 37 });
        File.WriteAllBytes(Path.Combine(docs, "Valve sheet.pdf"), new byte[] { 37 });
        File.WriteAllText(Path.Combine(docs, "notes.txt"), "not a document");

        var rows = new GameObject("Rows", typeof(RectTransform)).transform;
        var template = new GameObject("Doc Row", typeof(RectTransform));
        template.transform.SetParent(rows, false);
        template.SetActive(false);
        var entryTemplate = template.AddComponent<SELVEVIK.Lists.FileEntry>();
        entryTemplate.FileName = template.AddComponent<Text>();
        entryTemplate.MainPdfViewer = new GameObject("Pdf Viewer").AddComponent<Paroxe.PdfRenderer.PDFViewer>();
        entryTemplate.OnPressedEvent = new UnityEvent();
        var list = Part037Host.Add<SELVEVIK.Lists.DocListManager>("Docs List",
            ("PrefabGameObject", template), ("EntryList", new List<SELVEVIK.Lists.FileEntry>()), ("SearchText", new GameObject("Search").AddComponent<InputField>()));
        Player.Step();
        Assert.Equal(new[] { "Pump manual", "Valve sheet" }, list.EntryList.Select(entry => entry.FileName.text).OrderBy(n => n));
        Assert.All(list.EntryList, entry => Assert.Same(rows, entry.transform.parent));

        list.SearchText.text = "Valve";
        list.SearchFile();
        Assert.Equal(new[] { "Valve sheet" }, list.EntryList.Where(entry => entry.gameObject.activeSelf).Select(entry => entry.FileName.text));
        list.EntryList.Single(entry => entry.gameObject.activeSelf).OnPressedFn();
        Assert.Equal(("Valve sheet.pdf", true), (Path.GetFileName(entryTemplate.MainPdfViewer.FilePath), entryTemplate.MainPdfViewer.IsLoaded));
        list.SearchText.text = "";
        list.SearchFile();
        Assert.All(list.EntryList, entry => Assert.True(entry.gameObject.activeSelf));
    }

    [Fact]
    public void ACollaboratorRowShowsTheUsersName_SendsAChangedPermission_AndIsGoneOnceTheServerDeletedIt()
    {
        using var host = new Part037Host();
        host.SignIn();
        host.OpenProject("p-pumps");
        var row = Part037Host.Add<SELVEVIK.ProjectManagement.CollaboratorListItem>("Collaborator Row",
            ("CollaboratorRef", new Collaborator { UserId = "u-ben", Permission = 1 }),
            ("UserName", new GameObject("Name").AddComponent<Text>()),
            ("UserPermission", new GameObject("Permission").AddComponent<MaterialUI.MaterialDropdown>()));
        row.Init();
        Assert.True(Player.RunUntil(() => row.UserName.text != "", 3000), string.Join("; ", host.Errors));
        Assert.Equal("Ben Okafor", row.UserName.text);

        row.UserPermission.currentlySelected = 3;
        row.OnPermissionUpdate();
        Newtonsoft.Json.Linq.JObject project = host.Backend.Store.All("projects").First();
        // The backend makes the project's list before it adds the collaborator to it.
        Assert.True(Player.RunUntil(() => (project["ProjectCollaborators"] as Newtonsoft.Json.Linq.JArray)?.Count == 1, 3000));
        Assert.Equal(3, (int)project["ProjectCollaborators"][0]["Permission"]);

        row.DeleteCollaborator();
        Assert.True(Player.RunUntil(() => row == null, 3000));
        Assert.Empty(project["ProjectCollaborators"]);
    }

    [Fact]
    public void TheRuntimeListShowsTheProjectsProcedures_FiltersThemByNameOrTag_AndRefillsWithoutDuplicates()
    {
        using var host = new Part037Host(false);
        ApplicationConfig.ProjectProcedures = new List<Procedure>
        {
            new Procedure { ProcedureName = "Replace the pump seal", ProcedureTags = "seal" },
            new Procedure { ProcedureName = "Bearing check", ProcedureTags = "pump,weekly" },
            new Procedure { ProcedureName = "Valve inspection", ProcedureTags = "valve" },
        };
        var rows = new GameObject("Rows", typeof(RectTransform)).transform;
        var template = new GameObject("Procedure Row", typeof(RectTransform));
        template.transform.SetParent(rows, false);
        template.SetActive(false);
        var item = template.AddComponent<SELVEVIK.RuntimeManagment.Lists.RuntimeProcedureItem>();
        item.ProNameHolder = template.AddComponent<Text>();
        item.ProTagsHolder = new GameObject("Tags").AddComponent<Text>();
        item.ProTagsHolder.transform.SetParent(template.transform, false);
        var panel = Part037Host.Add<SELVEVIK.RuntimeManagment.Lists.ProcedureListPanel>("Procedures Panel",
            ("AllProcedureItems", new List<SELVEVIK.RuntimeManagment.Lists.RuntimeProcedureItem>()), ("ItemPrefab", template),
            ("SearchInputField", new GameObject("Search").AddComponent<InputField>()));
        panel.PopulateList();
        Assert.Equal("Tags:pump,weekly", panel.AllProcedureItems[1].ProTagsHolder.text);

        panel.SearchInputField.text = "PUMP";
        panel.OnSearchChanged();
        Assert.Equal(new[] { "Replace the pump seal", "Bearing check" }, panel.AllProcedureItems.Where(i => i.gameObject.activeSelf).Select(i => i.ThisProcedure.ProcedureName));
        panel.PopulateList();
        Player.Step();
        Assert.Equal("", panel.SearchInputField.text);
        Assert.Equal(3, rows.childCount - 1);
    }
}
