using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's jobs reached from its own controls: the project browser (the knowledge base's
/// button, the projects' and the loaded project's rows), the tasks (the list's opening, the
/// create-task form, a task's comments) and the settings panel with its categories.
/// </summary>
public static partial class Program
{
    /// <summary>The main menu's project browser, tasks and settings, as the scene wires them.</summary>
    private static void AddMainMenuJobs(Canvas canvas)
    {
        ProjectBrowserJobs();
        TaskJobs();
        SettingsPanel();
    }

    /// <summary>
    /// The knowledge base's button (MainUI's entry) opens the projects panel, shown through its canvas
    /// group; a project row's click loads the project, which shows its procedures and folders (the
    /// project's details) and refreshes them. Their rows: a double click opens a folder or picks a
    /// procedure, a drag ends on the folder row it is dropped on, a folder row's button renames it;
    /// the list's buttons make a folder and delete the selection. The app's audio player plays a
    /// folder's opening click.
    /// </summary>
    private static void ProjectBrowserJobs()
    {
        var projects = Object.FindObjectOfType<ProjectUIManager>(true);
        var files = Object.FindObjectOfType<ProjectFileManager>(true);
        projects.isMain = true;
        Panel projectsPanel = projects.GetComponent<Panel>();
        projectsPanel.autoSetCanvasGroup = true;
        projects.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        var mainUI = Object.FindObjectOfType<MainUI>(true);
        UnityEventTools.AddPersistentListener(Add<Button>(mainUI.gameObject, "Knowledge Base Button").onClick, mainUI.OpenKnowledgeBase);
        ProjectUIListItem projectRow = projects.ListItem;
        UnityEventTools.AddPersistentListener(projectRow.gameObject.AddComponent<Button>().onClick, projectRow.OnSelected);

        projects.ProjectDetails = files.gameObject;
        var filesPanel = files.gameObject.AddComponent<Panel>();
        filesPanel.autoSetCanvasGroup = true;
        files.gameObject.AddComponent<CanvasGroup>();
        UnityEventTools.AddPersistentListener(projects.OnProjectLoaded, filesPanel.OpenPanel);
        UnityEventTools.AddPersistentListener(projects.OnProjectLoaded, files.RefreshData);
        UnityEventTools.AddPersistentListener(Add<Button>(files.gameObject, "New Folder").onClick, files.PromotCreateFolder);
        UnityEventTools.AddPersistentListener(Add<Button>(files.gameObject, "Delete").onClick, files.PromotDeleteSelected);
        Transform list = Child("Items", files.transform).transform;
        var folderRow = BrowserRow<FolderListItem>("Folder Row", list);
        UnityEventTools.AddPersistentListener(Add<Button>(folderRow.gameObject, "Rename").onClick, folderRow.Rename);
        files.FolderPrefabItem = files.FolderPrefabItemGrid = folderRow;
        var procedureRow = BrowserRow<ProcedureListItem>("Procedure Row", list);
        // The browser picks a procedure for whoever opened it (the knowledge base opens it itself).
        procedureRow.disableDefaultOpenProcedure = true;
        UnityEventTools.AddObjectPersistentListener<ProcedureListItem>(procedureRow.OnPressedEvent, files.onProcedureSelected, procedureRow);
        files.PrefabItem = files.PrefabItemGrid = procedureRow;
        new GameObject("Global Audio Player").AddComponent<GlobalAudioPlayer>();
    }

    /// <summary>
    /// A row template of the browser's list, in its place (the list copies it): its number and its
    /// drag; its selection shows through its events, not its colours.
    /// </summary>
    private static T BrowserRow<T>(string name, Transform list) where T : ListItemBase
    {
        T row = Child(name, list, false).AddComponent<T>();
        Child("ID", row.transform).AddComponent<Text>();
        row.Interactible = true;
        row.ChangeColors = false;
        var drag = row.gameObject.AddComponent<ForwardUIEvents>();
        UnityEventTools.AddPersistentListener(drag.OnDragForward, row.OnDrag);
        UnityEventTools.AddPersistentListener(drag.OnEndDragForward, row.OnEndDrag);
        return row;
    }

    /// <summary>
    /// The top bar's tasks toggle opens the task list, whose opening fetches the tasks; a row's click
    /// opens its task, whose comment box sends a comment and whose add-user icon opens its assign-to
    /// panel; the list's add button opens the create-task form: its due date, assignee (picked in its
    /// assign-to panel), procedures (picked in the project browser) and create button. An assign-to
    /// panel's search lists result rows, whose click picks the row's user.
    /// </summary>
    private static void TaskJobs()
    {
        var tasks = Object.FindObjectOfType<TaskListController>(true);
        UnityEventTools.AddPersistentListener(tasks.GetComponent<Panel>().OnOpen, tasks.GetTasks);
        UnityEventTools.AddPersistentListener(Add<Toggle>(GameObject.Find("Top Bar"), "Tasks Toggle").onValueChanged, tasks.SetOpen);
        UnityEventTools.AddPersistentListener(Add<Button>(tasks.gameObject, "Add Task").onClick, tasks.OnAddTaskClick);
        var taskRow = tasks.TaskListAdapter.Parameters.ItemPrefab.GetComponent<TaskListObjectController>();
        UnityEventTools.AddPersistentListener(taskRow.gameObject.AddComponent<Button>().onClick, taskRow.OpenTask);
        var task = Object.FindObjectOfType<TaskController>(true);
        var comments = Add<CommentConroller>(task.gameObject, "Comment Box");
        comments.Comment = NewInput("Comment", comments.transform);
        comments.MicrophoneButton = Child("Microphone", comments.transform);
        comments.SendButton = Child("Send", comments.transform);
        UnityEventTools.AddVoidPersistentListener(comments.Comment.onSelect, comments.Select);
        UnityEventTools.AddVoidPersistentListener(comments.Comment.onDeselect, comments.OnDeselect);
        UnityEventTools.AddPersistentListener(comments.SendButton.AddComponent<Button>().onClick, comments.Send);
        UnityEventTools.AddPersistentListener(comments.OnSend, task.AddComment);

        var form = Object.FindObjectOfType<CreateTaskController>(true);
        form.Headline = NewInput("Headline", form.transform);
        form.Body = NewInput("Body", form.transform);
        form.CreateButton = Add<Button>(form.gameObject, "Create");
        UnityEventTools.AddPersistentListener(form.CreateButton.onClick, form.Create);
        var dueDate = Part<CreateTaskDateController>(form, "CreateTaskDateController");
        UnityEventTools.AddPersistentListener(dueDate.SelectButton.AddComponent<Button>().onClick, dueDate.Open);
        var assigned = Part<CreateTaskAssignedController>(form, "CreateTaskAssignedController");
        UnityEventTools.AddPersistentListener(assigned.Select.AddComponent<Button>().onClick, form.SelectAssignees);
        var assignTo = Part<TaskAssignTo>(form, "TaskAssignTo");
        assignTo.ResultPrefab = AssigneeRow();
        assignTo.SearchField = NewInput("Search", assignTo.transform);
        UnityEventTools.AddPersistentListener(assignTo.SearchField.onValueChanged, assignTo.OnSearchstrChange);
        TaskProceduresList procedures = form.TaskProceduresList;
        procedures.ProcedureListObjectPrefab = Prefab<TaskProcedureListObjectController>("Procedure Row", row => UnityEventTools.AddPersistentListener(row.DeleteIcon.AddComponent<Button>().onClick, row.DeleteProcedure)).gameObject;
        procedures.SelectProcedurePrefab = Object.FindObjectOfType<SelectProcedurePrefab>(true);
        UnityEventTools.AddPersistentListener(procedures.AddProcedure.AddComponent<Button>().onClick, procedures.OnClickAdd);
        task.AddUserIcon = Child("AddUserIcon", task.transform);
        UnityEventTools.AddPersistentListener(task.AddUserIcon.AddComponent<Button>().onClick, task.SelectAssignees);
        UnityEventTools.AddPersistentListener(task.TaskAssignTo.SearchField.onValueChanged, task.TaskAssignTo.OnSearchstrChange);
    }

    /// <summary>The assign-to panel's result row (a user), whose click picks its user.</summary>
    private static GameObject AssigneeRow() =>
        Prefab<AssigneeController>("Assignee", row => UnityEventTools.AddPersistentListener(row.gameObject.AddComponent<Button>().onClick, row.OnClick)).gameObject;

    /// <summary>
    /// The settings panel (opened by the user icon's settings button and "App Settings", in a twin
    /// or a room by their more options' "Settings") with a toggle and a content viewer per category,
    /// the toggles in the panel's categories group, so the one clicked switches the one before off
    /// (the controls whose changes they follow are toggles); the 3D category's variables are those
    /// the settings controller applies and keeps; the room's category, the room's settings form,
    /// stands hidden until the panel shows it to the room's host. Its canvas stands at the root: it
    /// shows over an open twin or room, which hide the main menu's canvas.
    /// </summary>
    private static void SettingsPanel()
    {
        var panel = Add<SettingsPanelViewer>(new GameObject("Settings Canvas", typeof(RectTransform), typeof(Canvas)), "Settings Panel");
        var categoryToggles = Part<ToggleGroup>(panel, "categoriesToggleGroup");
        var categories = new Dictionary<string, System.Type>
        {
            ["general"] = typeof(SettingsGeneralContentViewer),
            ["threeD"] = typeof(SettingsThreeDContentViewer),
            ["appearance"] = typeof(SettingsAppearanceContentViewer),
            ["devices"] = typeof(SettingsAudioVideoContentViewer),
            ["captions"] = typeof(SettingsCaptionsContentViewer),
            ["account"] = typeof(SettingsAccountContentViewer),
            ["immersiveRoom"] = typeof(ImmersiveRoomSettingsPanelViewer)
        };
        foreach (KeyValuePair<string, System.Type> category in categories)
        {
            FrontlineButton button = NewButton(category.Key + "Button", panel.transform, true);
            button.group = categoryToggles;
            Wire(panel, category.Key + "Button", button);
            var content = (SettingsCategory)Child(category.Key + "Category", panel.transform).AddComponent(category.Value);
            Wire(panel, category.Key + "Category", content);
            if (content is SettingsThreeDContentViewer)
            {
                Wire(content, "screenResolutionScriptableVariable", Asset<ScriptableVariable<Resolution>>("screenResolution"));
                Wire(content, "qualityScriptableVariable", Asset<ScriptableVariable<ScriptableQualityEnumVariable.Quality>>("currentQuality"));
                foreach (string sensitivity in new[] { "zoomSensitivity", "rotationSensitivity", "panSensitivity" })
                {
                    Wire(content, sensitivity + "ScriptableVariable", Asset<ScriptableVariable<float>>(sensitivity));
                }
            }
            if (content is ImmersiveRoomSettingsPanelViewer room)
            {
                RoomSettingsForm(room);
                room.gameObject.SetActive(false);
            }
            Assets(content);
            Blank(content, 1);
        }
    }
}
