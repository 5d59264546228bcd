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
using static Region029tzHost;

/// <summary>
/// Part 029, projects and files: ProjectUIManager lists the user's projects from the backend and
/// loads the one picked; ProjectFileManager shows the active project's folders and items and moves
/// the selected items into the folder they are dragged onto, on the backend too.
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

    [Fact]
    public void ProjectUIManager_ListsTheUsersProjectsAndLoadsThePickedOne()
    {
        using var session = new Part029Session();
        Transform canvas = NewCanvas();
        Transform list = Widget<RectTransform>("Projects", canvas);
        ProjectUIListItem template = Widget<ProjectUIListItem>("Project", list);
        template.ProjectName = Widget<TextMeshProUGUI>("Name", template.transform);
        template.ProjectTags = Widget<TextMeshProUGUI>("Description", template.transform);
        template.IsOwner = Widget<TextMeshProUGUI>("Role", template.transform);
        template.ProjectLastUpdate = Widget<TextMeshProUGUI>("Updated", template.transform);
        template.gameObject.SetActive(false);
        GameObject managerObject = new GameObject("Project UI Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<ProjectUIManager>();
        manager.ListItem = manager.SquareListItem = template;
        manager.RefreshOnStart = true;
        manager.isMain = true;
        ProjectUIManager.Instance = null;
        manager.ProjectName = Widget<TextMeshProUGUI>("Project Name", canvas);
        manager.ProjectDescription = Widget<TextMeshProUGUI>("Project Description", canvas);
        new Part029Assets().Wire(manager);
        bool loaded = false;
        manager.OnProjectLoaded.AddListener(() => loaded = true);
        managerObject.SetActive(true);

        Assert.True(Player.RunUntil(() => manager.ProjectListItems.Count == 2, 600));
        ProjectUIListItem pumps = manager.ProjectListItems.Select(item => item.GetComponent<ProjectUIListItem>())
            .Single(item => item.ProjectName.text == "Pump maintenance");
        Assert.Equal("Owner", pumps.IsOwner.text);

        pumps.OnSelected();

        Assert.True(loaded);
        Assert.Equal("p-pumps", ApplicationConfig.ActiveProject.ProjectIdentifier);
        Assert.Equal("Procedures for the plant's pumps", manager.ProjectDescription.text);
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

    /// <summary>Drags a row as its forwarder would hand the drag on.</summary>
    private static void Drag(ListItemBase row) => row.OnDrag(new PointerEventData(EventSystem.current));

    [Fact]
    public void ProjectFileManager_MovesTheSelectedItemsIntoTheFolderTheyAreDroppedOn()
    {
        using var session = new Part029Session();
        lock (session.Backend.Store)
        {
            var valve = new JObject
            {
                ["Workspace"] = "acme", ["ProcedureIdentifier"] = "i-valve", ["ProcedureName"] = "Valve check", ["ProjectRef"] = "p-pumps",
                ["ParentFolder"] = "root", ["ProcedureType"] = 0, ["IsPublished"] = true
            };
            session.Backend.Store.Add("items", valve);
            session.Backend.Store.Add("published", (JObject)valve.DeepClone());
        }
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" };
        ApplicationConfig.ActiveFolder = "root";
        FilesScene scene = NewFilesScene();

        scene.Manager.RefreshData();
        Assert.True(Player.RunUntil(() => scene.Manager.FolderList.Count == 1 && scene.Manager.ProcedureList.Count(item => item.gameObject.activeSelf) == 2, 600));
        Player.Step();
        FolderListItem checks = scene.Manager.FolderList.Single();
        Assert.Equal("Daily checks", checks.Filename.text);

        Player.PressKey(KeyCode.LeftControl);
        Click(Row(scene, "Pump manual"));
        Click(Row(scene, "Valve check"));
        Player.ReleaseKey(KeyCode.LeftControl);
        Assert.Equal(2, scene.Manager.SelectedItems.Count);

        ProcedureListItem valveRow = Row(scene, "Valve check");
        Drag(valveRow);
        checks.OnPointerEnter(new PointerEventData(EventSystem.current));
        valveRow.OnEndDrag(new PointerEventData(EventSystem.current));

        Assert.True(Player.RunUntil(() => new[] { "i-manual", "i-valve" }.All(id => (string)session.Find("published", "ProcedureIdentifier", id)["ParentFolder"] == "f-checks"), 600));
        Assert.True(Player.RunUntil(() => scene.Manager.ProcedureList.All(item => !item || !item.gameObject.activeSelf), 60));
    }
}
