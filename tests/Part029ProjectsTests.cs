using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029Ui;
using static TestHost;

/// <summary>
/// Part 029, projects and files: ProjectFileManager's type filter over the active project's items,
/// and the editor's prerequisites picked in the project picker.
/// </summary>
public class Part029ProjectsTests
{
    private static T Template<T>(string name, Transform content) where T : ListItemBase
    {
        T item = Widget<T>(name, content);
        item.gameObject.AddComponent<Image>();
        item.Interactible = true;
        item.Filename = Widget<TextMeshProUGUI>("Name", item.transform);
        Widget<Text>("ID", item.transform);
        item.gameObject.SetActive(false);
        return item;
    }

    private sealed class FilesScene
    {
        public ProjectFileManager Manager;
        public Transform Content;
    }

    /// <summary>The project browser: the manager and the row templates under its content panel.</summary>
    private static FilesScene NewFilesScene()
    {
        Transform canvas = NewCanvas();
        GameObject browser = Widget<RectTransform>("Project Browser", canvas).gameObject;
        browser.SetActive(false);
        var scene = new FilesScene { Content = Widget<RectTransform>("Content", browser.transform) };
        scene.Manager = browser.AddComponent<ProjectFileManager>();
        new Part029Assets().Wire(scene.Manager);
        scene.Manager.PrefabItem = scene.Manager.PrefabItemGrid = Template<ProcedureListItem>("Item", scene.Content);
        scene.Manager.PrefabItem.ProcedureTags = Widget<TextMeshProUGUI>("Tags", scene.Manager.PrefabItem.transform);
        new Part029Assets().Wire(scene.Manager.PrefabItem);
        scene.Manager.FolderPrefabItem = scene.Manager.FolderPrefabItemGrid = Template<FolderListItem>("Folder", scene.Content);
        scene.Manager.FolderUpGO = new GameObject[0];
        scene.Manager.SearchInputField = Widget<InputField>("Search", browser.transform);
        browser.SetActive(true);
        return scene;
    }

    private static ProcedureListItem Row(FilesScene scene, string name) =>
        scene.Manager.ProcedureList.Single(item => item && item.gameObject.activeSelf && item.ThisProcedure.ProcedureName == name);

    [Fact]
    public void ProjectFileManager_ATypeFilterShowsOnlyItsItems()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" };
        ApplicationConfig.ActiveFolder = "f-checks";
        lock (session.Backend.Store)
        {
            session.Find("published", "ProcedureIdentifier", "i-manual")["ParentFolder"] = "f-checks";
        }
        FilesScene scene = NewFilesScene();
        scene.Manager.procedureFilterOptions = new List<ProcedureFilterOption>
        {
            new ProcedureFilterOption { Name = "All" },
            new ProcedureFilterOption { Name = "Media", Filter = new List<ProcedureTypeEnum> { ProcedureTypeEnum.MEDIA } }
        };
        scene.Manager.RefreshData();
        Assert.True(Player.RunUntil(() => scene.Manager.ProcedureList.Count(item => item.gameObject.activeSelf) == 2, 3000));

        scene.Manager.SetActiveList(1);
        Assert.Equal(new[] { "Pump manual" }, scene.Manager.ProcedureList.Where(item => item.gameObject.activeSelf).Select(item => item.Filename.text));
        Assert.Equal("Media", Row(scene, "Pump manual").ProcedureTags.text);

        scene.Manager.SetActiveList(0);
        Assert.Equal(2, scene.Manager.ProcedureList.Count(item => item.gameObject.activeSelf));
    }

    /// <summary>
    /// The editor's prerequisites: the list opens the project picker (ProjectFileSelectManager),
    /// which lists the project's items under their folders; the one picked is added, and a removed
    /// one leaves the others numbered in order.
    /// </summary>
    [Fact]
    public void ProcedurePreRequiredList_AddsTheItemPickedInTheProjectPickerAndRenumbersOnRemoval()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        SELVEVIK.Static.ApplicationConfig.ProjectFolders = new List<Folder> { new Folder { FolderIdentifier = "f-checks", FolderName = "Daily checks" } };
        SELVEVIK.Static.ApplicationConfig.ProjectProcedures = new List<Procedure>
        {
            new Procedure { ProcedureIdentifier = "i-manual", ProcedureName = "Pump manual", ParentFolder = "root", FullPath = "root/Pump manual" },
            new Procedure { ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ParentFolder = "f-checks", FullPath = "root/Daily checks/Replace the pump seal" },
            new Procedure { ProcedureIdentifier = "i-valve", ProcedureName = "Valve check", ParentFolder = "f-checks", FullPath = "root/Daily checks/Valve check" }
        };
        GameObject pickerObject = Widget<RectTransform>("Project File Picker", canvas).gameObject;
        pickerObject.SetActive(false);
        var picker = pickerObject.AddComponent<ProjectFileSelectManager>();
        picker.ListContentBase = Widget<RectTransform>("List", pickerObject.transform);
        picker.ListContentBase.gameObject.AddComponent<ListItemHeader>();
        picker.SearchInput = Widget<InputField>("Search", pickerObject.transform);
        var header = Widget<ListItemHeader>("Folder Header", null);
        header.HeaderText = Widget<Text>("Header", header.transform);
        picker.GroupHeaderItemPrefab = Player.AsPrefab(header.gameObject);
        var row = Widget<ProjectFileListItem>("Item", null);
        row.StepNameText = Widget<Text>("Name", row.transform);
        row.ManagerRef = picker;
        picker.ListItemPrefab = Player.AsPrefab(row.gameObject).GetComponent<ProjectFileListItem>();
        pickerObject.SetActive(true);

        var listObject = Widget<RectTransform>("Prerequisites", canvas).gameObject;
        var list = listObject.AddComponent<ProcedurePreRequiredList>();
        list.ListHolder = Widget<RectTransform>("Items", listObject.transform);
        list.ProjectFileSelectManagerRef = picker;
        var item = Widget<ProcedurePreRequiredItem>("Prerequisite", null);
        item.PreRequiredName = Widget<Text>("Name", item.transform);
        list.PreabObject = Player.AsPrefab(item.gameObject);
        Player.Step();

        for (int pick = 0; pick < 2; pick++)
        {
            list.SelectNewPreRequired();
            picker.CreateList();
            Player.Step();
            Assert.True(picker.IsPanelOpen);
            picker.SearchInput.text = pick == 0 ? "seal" : "valve";
            Player.Step();
            picker.AllProcedures.Single(p => p.gameObject.activeInHierarchy).OnSelected();
            Assert.False(picker.IsPanelOpen);
        }
        Assert.Equal(new[] { "Replace the pump seal", "Valve check" }, list.AllPreRequiredItems.Select(p => p.PreRequiredName.text));

        list.AllPreRequiredItems[0].OnRemove();
        ProcedurePreRequiredItem left = list.AllPreRequiredItems.Single();
        Assert.Equal(("i-valve", 0), (left.ProcedureRef.ProcedureIdentifier, left.ListId));
    }
}
