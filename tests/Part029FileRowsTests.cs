using System.Collections.Generic;
using System.Linq;
using Backend;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The project browser's rows (part 029's files E to L) under the project file manager: a folder
/// opened with a double click and its breadcrumb path (which no scene of the start holds).
/// </summary>
public class Part029FileRowsTests
{
    private static readonly Folder[] Folders =
    {
        new Folder { FolderIdentifier = "f-checks", FolderName = "Daily checks", ParentFolder = "root", NumberOfItems = 1 },
        new Folder { FolderIdentifier = "f-manuals", FolderName = "Manuals", ParentFolder = "root", NumberOfItems = 1 },
        new Folder { FolderIdentifier = "f-seals", FolderName = "Seals", ParentFolder = "f-checks", NumberOfItems = 1 }
    };

    /// <summary>The browser as its scene holds it: the row template under the list, the breadcrumbs with their root.</summary>
    private static (ProjectFileManager Files, FolderPathListManager Path) NewBrowser()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("Global Audio Player").AddComponent<GlobalAudioPlayer>();
        var files = Part029ELHost.Inactive<ProjectFileManager>("Project File Manager");
        Transform list = TestHost.Child("Folders", files.transform).transform;
        var row = Part029ELHost.Inactive<FolderListItem>("Folder Row", list);
        row.gameObject.AddComponent<Image>();
        row.Filename = TestHost.Child("Name", row.transform).AddComponent<TextMeshProUGUI>();
        TestHost.Child("ID", row.transform).AddComponent<Text>();
        row.ItemTexts = new Text[0];
        row.Interactible = true;
        row.SelectedColor = Color.blue;
        row.DeslectedColor = Color.white;
        Part029ELHost.WireAssets(row);
        files.FolderPrefabItem = files.FolderPrefabItemGrid = row;
        files.FolderUpGO = new GameObject[0];
        files.FolderUpGridGO = TestHost.Child("Folder Up", files.transform);
        files.SearchInputField = TestHost.Child("Search", files.transform).AddComponent<InputField>();
        files.AllFolders = Folders.Select(f => new Folder { FolderIdentifier = f.FolderIdentifier, FolderName = f.FolderName, ParentFolder = f.ParentFolder, NumberOfItems = f.NumberOfItems }).ToList();
        files.AllProcedures = new List<Procedure>();
        Part029ELHost.WireAssets(files);

        var path = Part029ELHost.Inactive<FolderPathListManager>("Folder Path", files.transform);
        var root = Part029ELHost.Inactive<FolderPathListItem>("Project", path.transform);
        root.IsRoot = true;
        root.FolderName = TestHost.Child("Name", root.transform).AddComponent<Text>();
        root.gameObject.SetActive(true);
        var entry = Part029ELHost.Inactive<FolderPathListItem>("Folder Entry", path.transform);
        entry.FolderName = TestHost.Child("Name", entry.transform).AddComponent<Text>();
        path.FolderPathListItem = entry;
        path.FolderPathGameObjects = new List<GameObject>();
        path.gameObject.SetActive(true);
        files.OnFolderChange.AddListener(path.OnFolderChange);
        files.gameObject.SetActive(true);
        Player.Step();
        files.OpenFolder("root");
        Player.Step();
        return (files, path);
    }

    private static FolderListItem Row(ProjectFileManager files, string name) => files.FolderList.Single(row => row.Filename.text == name);

    private static void Click(ListItemBase row, int clicks = 1) =>
        ExecuteEvents.Execute(row.gameObject, new PointerEventData(EventSystem.current) { clickCount = clicks }, ExecuteEvents.pointerClickHandler);

    [Fact]
    public void Folders_ADoubleClickOpensOne_ItsRowsAreItsSubfolders_AndTheBreadcrumbsReadFromTheProjectDown()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" };
        var (files, path) = NewBrowser();

        Click(Row(files, "Daily checks"));
        Assert.Equal("root", ApplicationConfig.ActiveFolder);
        Click(Row(files, "Daily checks"), 2);
        Player.Step();

        Assert.Equal("f-checks", ApplicationConfig.ActiveFolder);
        Assert.Equal(new[] { "Seals" }, files.FolderList.Select(row => row.Filename.text));
        Assert.Equal(new[] { "Pump maintenance", "Daily checks" }, path.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<FolderPathListItem>().FolderName.text));

        files.OpenFolder("root");
        Player.Step();
        Assert.Equal(new[] { "Pump maintenance" }, path.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<FolderPathListItem>().FolderName.text));
    }
}
