using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Managers.Panelmanager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's tasks: the user's task list (from the backend, kept per user for offline use), an
/// open task (edits, lock, comments, due date, procedures, checklist, sub-tasks), assigning it,
/// attaching a picture and deleting it, as the signed-in scene's task panels hold them.
/// </summary>
public class Part029TasksTests
{
    private sealed class TasksScene
    {
        public TaskListController List;
        public TaskController Task;
        public Panel TaskPanel;
        public TaskAssignTo AssignTo;
        public TaskAttachImage AttachImage;
        public TaskDelete Delete;
        public TaskDueDateButton DueDateButton;
        public TaskChecklist Checklist;
        public TaskSubtasksList SubTasks;
        public ScriptableEvent<Procedure> OpenProcedure;
        public Transform Rows;
        public TextMeshProUGUI Badge;

        public List<string> Headers() => Rows.Cast<Transform>().Where(row => row.gameObject.activeSelf)
            .Select(row => row.GetComponent<TaskListObjectController>().Header.text).ToList();

        public TaskListObjectController Row(string headline) => Rows.GetComponentsInChildren<TaskListObjectController>()
            .First(row => row.Header.text == headline);
    }

    #region Scene

    private static TMP_InputField InputField(string name, Transform parent)
    {
        var field = Child<TMP_InputField>(name, parent);
        field.textComponent = Child<TextMeshProUGUI>("Text", field.transform);
        return field;
    }

    private static GameObject Prefab(string name)
    {
        return Player.AsPrefab(new GameObject(name, typeof(RectTransform)));
    }

    private static TaskProceduresList ProceduresList(string name, Transform parent, ScriptableEvent<Procedure> openProcedure)
    {
        var list = Child<TaskProceduresList>(name, parent);
        list.Headline = Child<TextMeshProUGUI>("Headline", list.transform);
        list.ProcedureListContent = Child("Content", list.transform).transform;
        list.Header = Child("Header", list.transform);
        list.AddProcedure = Child("Add", list.transform);
        GameObject row = Prefab("Procedure Row");
        var rowController = row.AddComponent<TaskProcedureListObjectController>();
        rowController.text = Child<TextMeshProUGUI>("Name", row.transform);
        rowController.DeleteIcon = Child("Delete", row.transform);
        list.ProcedureListObjectPrefab = row;
        SetField(list, "openProcedureEvent", new ScriptableEventInvoker<Procedure>(openProcedure));
        SetField(list, "expandCollapseBtnImg", Child("Arrow", list.transform).transform);
        return list;
    }

    private static TaskDueDateController DueDate(string name, Transform parent)
    {
        var dueDate = Child(name, parent);
        dueDate.AddComponent<Button>();
        var controller = dueDate.AddComponent<TaskDueDateController>();
        controller.DueDate = Child<TextMeshProUGUI>("Due Date", dueDate.transform);
        controller.DueDateFullDate = Child<TextMeshProUGUI>("Full Date", dueDate.transform);
        return controller;
    }

    private static TaskChecklist Checklist(Transform parent, ScriptableEvent<Procedure> openProcedure)
    {
        var checklist = Child<TaskChecklist>("Checklist", parent);
        SetField(checklist, "titleInput", InputField("Title", checklist.transform));
        SetField(checklist, "listContainer", Child("Items", checklist.transform).transform);
        SetField(checklist, "checklistContainer", Child("Container", checklist.transform));
        SetField(checklist, "checklistAddBtn", Child<Button>("Add Checklist", checklist.transform));
        SetField(checklist, "addItemBtn", Child<Button>("Add Item", checklist.transform));

        GameObject item = Prefab("Checklist Item");
        var itemController = item.AddComponent<TaskChecklistItem>();
        SetField(itemController, "isDoneCheck", Child<Toggle>("Done", item.transform));
        SetField(itemController, "nameText", InputField("Name", item.transform));
        GameObject details = Child("Details", item.transform);
        GameObject dateRow = Child("Date Row", details.transform);
        SetField(itemController, "DueDate", DueDate("Due Date", dateRow.transform));
        SetField(itemController, "usersContainer", Child("Users", details.transform).transform);
        SetField(itemController, "procedureList", ProceduresList("Procedures", item.transform, openProcedure));
        foreach (string button in new[] { "dueDateBtn", "proceduresBtn", "usersBtn", "deleteBtn", "selectUsersBtn" })
        {
            SetField(itemController, button, Child<Button>(button, item.transform));
        }
        SetField(checklist, "checklistItemPrefab", itemController);
        return checklist;
    }

    private static TaskSubtasksList SubTasks(Transform parent)
    {
        var subTasks = Child<TaskSubtasksList>("Sub Tasks", parent);
        SetField(subTasks, "linesContainer", Child("Lines", subTasks.transform).transform);
        SetField(subTasks, "title", Child<TextMeshProUGUI>("Title", subTasks.transform));
        SetField(subTasks, "expandCollapseBtnImg", Child("Arrow", subTasks.transform).transform);
        SetField(subTasks, "addSubTaskBtn", Child<Button>("Add Sub Task", subTasks.transform));
        GameObject line = Prefab("Sub Task Line");
        var lineController = line.AddComponent<TaskSubtaskLine>();
        SetField(lineController, "titleText", Child<TextMeshProUGUI>("Title", line.transform));
        SetField(lineController, "usersListContainer", Child("Users", line.transform));
        SetField(lineController, "statusToggle", Child<Toggle>("Status", line.transform));
        SetField(lineController, "statusToggleImg", Child<Image>("Status Image", line.transform));
        SetField(subTasks, "linePrefab", lineController);
        return subTasks;
    }

    private static TaskAssignTo AssignTo(Transform parent)
    {
        var assignTo = Child<TaskAssignTo>("Assign To", parent);
        assignTo.Container = Child("Container", assignTo.transform, false);
        assignTo.SearchResults = Child("Search Results", assignTo.Container.transform).transform;
        assignTo.SelectedResults = Child("Selected", assignTo.Container.transform).transform;
        assignTo.SearchField = InputField("Search", assignTo.Container.transform);
        assignTo.OKBtn = Child<Button>("OK", assignTo.Container.transform);
        GameObject result = Prefab("Assignee");
        var assignee = result.AddComponent<AssigneeController>();
        assignee.Name = Child<TextMeshProUGUI>("Name", result.transform);
        assignee.Email = Child<TextMeshProUGUI>("Email", result.transform);
        assignee.Avatar = Child<Image>("Avatar", result.transform);
        assignee.Initials = Child<TextMeshProUGUI>("Initials", result.transform);
        assignee.DeleteBtn = Child<Button>("Delete", result.transform);
        assignTo.ResultPrefab = result;
        // The search field's value changes go to the server search, as the scene wires it.
        assignTo.SearchField.onValueChanged.AddListener(assignTo.OnSearchstrChange);
        return assignTo;
    }

    /// <summary>
    /// The signed-in scene's task panels: the list (a row prefab under an adapter) and the task
    /// panel with its parts, wired as the scene wires them.
    /// </summary>
    private static TasksScene Build(Part029TzSession session)
    {
        var scene = new TasksScene();
        var canvas = NewCanvas();
        scene.OpenProcedure = ScriptableObject.CreateInstance<ScriptableEvent<Procedure>>();

        GameObject row = Prefab("Task Row");
        var rowController = row.AddComponent<TaskListObjectController>();
        rowController.Header = Child<TextMeshProUGUI>("Header", row.transform);
        rowController.SubHeader = Child<TextMeshProUGUI>("Sub Header", row.transform);
        rowController.DateText = Child<TextMeshProUGUI>("Date", row.transform);
        rowController.CheckBox = Child<Image>("Check Box", row.transform);

        GameObject listRoot = Child("Tasks", canvas.transform, false);
        listRoot.AddComponent<Panel>();
        scene.List = listRoot.AddComponent<TaskListController>();
        var adapter = Child<TaskListAdapter>("Task List", listRoot.transform);
        scene.Rows = Child("Content", adapter.transform).transform;
        adapter.Parameters.Content = (RectTransform)scene.Rows;
        adapter.Parameters.ItemPrefab = row.GetComponent<RectTransform>();
        scene.List.TaskListAdapter = adapter;
        scene.List.ListContent = scene.Rows;
        scene.List.Spinner = Child("Spinner", listRoot.transform, false);
        scene.List.Offline = Child("Offline", listRoot.transform, false);
        var counter = Child<NotificationCounter>("Tasks Badge", listRoot.transform);
        counter.Counter = scene.Badge = Child<TextMeshProUGUI>("Count", counter.transform);
        scene.List.AllTaskNotificationCounters = new[] { counter };

        GameObject taskRoot = Child("Task", canvas.transform, false);
        scene.TaskPanel = taskRoot.AddComponent<Panel>();
        TaskController task = scene.Task = taskRoot.AddComponent<TaskController>();
        task.panel = scene.TaskPanel;
        task.Headline = InputField("Headline", taskRoot.transform);
        task.TaskBody = InputField("Body", taskRoot.transform);
        task.AssignedBy = Child<TextMeshProUGUI>("Assigned By", taskRoot.transform);
        task.AssignedByInitials = Child<TextMeshProUGUI>("Initials", taskRoot.transform);
        task.Avatar = Child<Image>("Avatar", taskRoot.transform);
        task.CheckboxToggle = Child<CheckboxToggle>("Done", taskRoot.transform);
        task.CheckboxToggle.CheckBox = Child<Image>("Check", task.CheckboxToggle.transform);
        task.CheckboxToggle.Loading = Child("Loading", task.CheckboxToggle.transform, false);
        task.ScrollRectContent = (RectTransform)Child("Scroll Content", taskRoot.transform).transform;
        task.Menu = Child("Menu", taskRoot.transform);
        task.Offline = Child("Offline", taskRoot.transform, false);
        task.AddUserIcon = Child("Add User", taskRoot.transform);
        task.lockBtn = Child<Button>("Lock", taskRoot.transform);
        task.lockBtn.gameObject.AddComponent<Image>();
        task.TaskDueDateController = DueDate("Due Date", taskRoot.transform);
        task.TaskProceduresList = ProceduresList("Task Procedures", taskRoot.transform, scene.OpenProcedure);
        task.checklist = scene.Checklist = Checklist(taskRoot.transform, scene.OpenProcedure);
        SetField(task, "subTasks", scene.SubTasks = SubTasks(taskRoot.transform));
        task.TaskAssignTo = scene.AssignTo = AssignTo(taskRoot.transform);

        var comments = task.TaskCommentsController = Child<TaskCommentsController>("Comments", taskRoot.transform);
        comments.CommentListContent = Child("Content", comments.transform).transform;
        GameObject comment = Prefab("Comment");
        var commentController = comment.AddComponent<TaskCommentListObjectController>();
        commentController.Initials = Child<TextMeshProUGUI>("Initials", comment.transform);
        commentController.Avatar = Child<Image>("Avatar", comment.transform);
        commentController.CommentBody = Child<TextMeshProUGUI>("Body", comment.transform);
        commentController.UserName = Child<TextMeshProUGUI>("User", comment.transform);
        commentController.Date = Child<TextMeshProUGUI>("Date", comment.transform);
        commentController.ImageContainer = Child("Image Container", comment.transform);
        commentController.Image = Child<Image>("Image", commentController.ImageContainer.transform);
        commentController.Spinner = Child("Spinner", comment.transform);
        comments.CommentListObjectPrefab = comment;

        // The assignees' row holds the template icon, hidden, as the scene does.
        GameObject assignees = Child("Assignees", taskRoot.transform);
        GameObject icon = Child("User Icon", assignees.transform, false);
        var iconUi = icon.AddComponent<UserIconUi>();
        SetField(iconUi, "userInitials", Child<FrontlineText>("Initials", icon.transform));
        SetField(iconUi, "userImage", Child<FrontlineCustomImage>("Image", icon.transform));
        SetField(iconUi, "guestIcon", Child("Guest", icon.transform));
        var activeUser = ScriptableObject.CreateInstance<UserVariable>();
        activeUser.Value = session.User;
        SetField(iconUi, "activeUser", activeUser);
        SetField(iconUi, "isVoiceCommandsPanelOpen", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        task.UserIconPrefab = iconUi;

        scene.AttachImage = Child<TaskAttachImage>("Attach Image", taskRoot.transform);
        scene.AttachImage.Spinner = Child("Spinner", scene.AttachImage.transform, false);
        scene.Delete = Child<TaskDelete>("Delete", taskRoot.transform);
        scene.Delete.ModalContainer = Child("Modal", scene.Delete.transform, false);
        scene.Delete.Loading = Child("Loading", scene.Delete.transform, false);
        scene.Delete.Task = task;
        scene.DueDateButton = task.TaskDueDateController.gameObject.AddComponent<TaskDueDateButton>();
        scene.DueDateButton.CanvasGroup = task.TaskDueDateController.gameObject.AddComponent<CanvasGroup>();
        SetField(scene.DueDateButton, "controller", task.TaskDueDateController);

        // The task panel's fields and buttons call the controller, as the scene wires them.
        task.Headline.onEndEdit.AddListener(task.EditHeadline);
        task.lockBtn.onClick.AddListener(task.ToggleLockState);
        Get<Button>(scene.Checklist, "checklistAddBtn").onClick.AddListener(scene.Checklist.OnAddChecklistClick);
        Get<Button>(scene.Checklist, "addItemBtn").onClick.AddListener(scene.Checklist.OnAddItemBtnClick);

        listRoot.SetActive(true);
        taskRoot.SetActive(true);
        Player.Step();
        return scene;
    }

    #endregion

    #region Backend data

    private static JObject User(Part029TzSession session, string id)
    {
        var user = session.Stored("users", "_id", id);
        user.Remove("Password");
        return user;
    }

    /// <summary>A task as the backend holds it, made by one user for others.</summary>
    internal static JObject AddTask(Part029TzSession session, string id, string headline, string createdBy, string[] assignedTo,
        DateTime createdIn, string parent = null, string[] procedures = null)
    {
        var task = new JObject
        {
            ["TaskDataIdentifier"] = id,
            ["HeadLine"] = headline,
            ["TaskBody"] = headline + " body",
            ["Workspace"] = "acme",
            ["CreatedBy"] = User(session, createdBy),
            ["AssignedTo"] = new JArray(assignedTo.Select(user => User(session, user))),
            ["CreatedIn"] = createdIn.ToString("o"),
            ["LastUpdated"] = createdIn.ToString("o"),
            ["ParentTask"] = parent,
            ["AttachedProcedures"] = new JArray(procedures ?? new string[0]),
            ["AttachedComments"] = new JArray(),
        };
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("tasks", task);
        }
        return task;
    }

    private static JObject Task(Part029TzSession session, string id) => session.Stored("tasks", "TaskDataIdentifier", id);

    /// <summary>The list loaded from the backend, as opening the tasks page does.</summary>
    private static void LoadList(TasksScene scene, int rows)
    {
        scene.List.GetTasks();
        Assert.True(Player.RunUntil(() => scene.Headers().Count == rows, 3000));
    }

    private static void Open(TasksScene scene, string headline)
    {
        scene.Row(headline).OpenTask();
        Player.Step();
    }

    private static void Type(TMP_InputField field, string text)
    {
        field.ActivateInputField();
        field.TypeKeys(new string('\b', field.text.Length) + text + "\n");
    }

    #endregion

    #region Jobs

    [Fact]
    public void OpenTask_ShowsIt_AndSendsItsHeadlineLockAndComments()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ben" }, DateTime.UtcNow.AddDays(-1));
        TasksScene scene = Build(session);
        LoadList(scene, 1);

        Open(scene, "Replace seal");
        Assert.True(scene.TaskPanel.IsPanelOpen);
        Assert.Equal("Replace seal", scene.Task.Headline.text);
        Assert.Equal("Ana Lopez", scene.Task.AssignedBy.text);
        Assert.Single(scene.Task.AllUsersIcons);

        Type(scene.Task.Headline, "Replace the seal and gasket");
        Assert.True(Player.RunUntil(() => (string)Task(session, "t-seal")["HeadLine"] == "Replace the seal and gasket", 3000));
        Assert.True(Player.RunUntil(() => scene.Headers().SequenceEqual(new[] { "Replace the seal and gasket" }), 3000));

        scene.Task.lockBtn.onClick.Invoke();
        Assert.True(Player.RunUntil(() => (bool)(Task(session, "t-seal")["IsLocked"] ?? false), 3000));

        scene.Task.AddComment("Gasket ordered");
        Assert.True(Player.RunUntil(() => scene.Task.TaskCommentsController.CommentsCounter == 1, 3000));
        var comment = scene.Task.TaskCommentsController.AllTaskCommentListObjectControllers[0];
        Assert.Equal("Gasket ordered", comment.CommentBody.text);
        Assert.Equal("Ana Lopez", comment.UserName.text);
        Assert.Equal("Gasket ordered", (string)Task(session, "t-seal")["AttachedComments"][0]["Body"]);
    }

    [Fact]
    public void TaskProcedures_AreFetchedByTheirIds_AndOpeningOneRaisesTheOpenProcedureEvent()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow, procedures: new[] { "i-seal" });
        Global<ProcedureVariable>("Active Procedure");
        Global<Frontline.ScriptableData.Variables.ScriptableFloatVariable>("Animation Camera Tween Time");
        TasksScene scene = Build(session);
        var opened = new List<Procedure>();
        scene.OpenProcedure.Event += opened.Add;
        LoadList(scene, 1);

        Open(scene, "Replace seal");
        TaskProceduresList list = scene.Task.TaskProceduresList;
        Assert.True(Player.RunUntil(() => list.AllTaskProcedureListObjectControllers.Count == 1, 3000));
        Assert.Equal("Replace the pump seal", list.AllTaskProcedureListObjectControllers[0].text.text);
        Assert.Equal("Task Procedures (1)", list.Headline.text);

        list.AllTaskProcedureListObjectControllers[0].StartProcedure();
        Assert.Equal("i-seal", Assert.Single(opened).ProcedureIdentifier);
    }

    [Fact]
    public void DueDateButton_PicksATimeThenADay_AndTheTaskIsSavedWithThatDueDate()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        TasksScene scene = Build(session);
        LoadList(scene, 1);
        Open(scene, "Replace seal");
        Assert.Equal("Not Set", scene.Task.TaskDueDateController.DueDate.text);

        scene.DueDateButton.OpenDatePicker();
        var time = DialogManager.Showing<DialogTimePicker>();
        time.currentTime = new DateTime(2000, 1, 1, 14, 30, 0);
        time.AffirmativeButtonClicked();
        var day = DialogManager.Showing<DialogDatePicker>();
        DateTime inFiveDays = DateTime.Now.Date.AddDays(5);
        day.currentDate = inFiveDays;
        day.AffirmativeButtonClicked();

        Assert.True(Player.RunUntil(() => Task(session, "t-seal")["DueDate"]?.Type == JTokenType.String, 3000));
        Assert.Equal(inFiveDays.AddHours(14).AddMinutes(30), DateTime.Parse((string)Task(session, "t-seal")["DueDate"]));
        Assert.Equal("In 5 days 14:30", scene.Task.TaskDueDateController.DueDate.text);
        Assert.False(scene.DueDateButton.IsOpened);
    }

    [Fact]
    public void AssignTo_SearchesTheWorkspaceUsers_AndThePickedOnesAreSavedOnTheTask()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        TasksScene scene = Build(session);
        LoadList(scene, 1);
        Open(scene, "Replace seal");

        scene.Task.SelectAssignees();
        Assert.True(scene.AssignTo.Container.activeSelf);
        Assert.Single(scene.AssignTo.SelectedResults.GetComponentsInChildren<AssigneeController>());
        Type(scene.AssignTo.SearchField, "Oka");
        Assert.True(Player.RunUntil(() => scene.AssignTo.SearchResults.GetComponentsInChildren<AssigneeController>().Length == 1, 3000));
        AssigneeController found = scene.AssignTo.SearchResults.GetComponentsInChildren<AssigneeController>()[0];
        Assert.Equal("ben@acme.test", found.Email.text);

        found.OnClick();
        scene.AssignTo.OKBtn.onClick.Invoke();

        Assert.False(scene.AssignTo.Container.activeSelf);
        Assert.True(Player.RunUntil(() => Task(session, "t-seal")["AssignedTo"].Count() == 2, 3000));
        Assert.Equal(new[] { "u-ana", "u-ben" }, Task(session, "t-seal")["AssignedTo"].Select(user => (string)user["_id"]));
        Assert.True(Player.RunUntil(() => scene.Task.AllUsersIcons.Count == 2, 3000));
    }

    [Fact]
    public void AttachImage_UploadsThePicture_AndCommentsWithItOnTheTask()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        TasksScene scene = Build(session);
        LoadList(scene, 1);
        Open(scene, "Replace seal");
        string picture = Path.Combine(session.DataFolder, "seal.jpg");
        File.WriteAllBytes(picture, new Texture2D(8, 6).EncodeToJPG());
        NativeCamera.PicturePath = picture;
        try
        {
            scene.AttachImage.OpenCamera();
            Assert.True(scene.AttachImage.Spinner.activeSelf || Player.RunUntil(() => scene.AttachImage.Spinner.activeSelf, 5));

            Assert.True(Player.RunUntil(() => !scene.AttachImage.Spinner.activeSelf, 3000));
            JToken comment = Assert.Single(Task(session, "t-seal")["AttachedComments"]);
            Assert.Equal("Ana attached an image", (string)comment["Body"]);
            string fileId = (string)comment["Attachments"][0];
            Assert.Equal("seal.jpg", (string)session.Stored("files", "FileId", fileId)["FileName"]);
            Assert.Equal(fileId, Assert.Single(scene.Task.ActiveTask.AttachedComments).Attachments[0]);
        }
        finally
        {
            NativeCamera.PicturePath = null;
        }
    }

    [Fact]
    public void Checklist_AddedAndGivenAnItem_IsSavedOnTheTask()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        TasksScene scene = Build(session);
        LoadList(scene, 1);
        Open(scene, "Replace seal");
        Button addChecklist = Get<Button>(scene.Checklist, "checklistAddBtn");
        Assert.True(addChecklist.gameObject.activeSelf);

        addChecklist.onClick.Invoke();
        Assert.False(addChecklist.gameObject.activeSelf);
        Assert.True(Player.RunUntil(() => (string)Task(session, "t-seal")["ChecklistTitle"] == "Checklist", 3000));

        Get<Button>(scene.Checklist, "addItemBtn").onClick.Invoke();
        Assert.True(Player.RunUntil(() => Task(session, "t-seal")["Checklist"]?.Count() == 1, 3000));
        Assert.Equal("Checklist Item", (string)Task(session, "t-seal")["Checklist"][0]["title"]);
        Assert.False((bool)Task(session, "t-seal")["Checklist"][0]["isDone"]);
    }

    [Fact]
    public void SubTasks_AreListedUnderTheirTask_AndBackReturnsFromOneToItsParentThenCloses()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-oil", "Check oil", "u-ana", new[] { "u-ana" }, DateTime.UtcNow.AddDays(-1));
        AddTask(session, "t-oil-1", "Drain the old oil", "u-ana", new[] { "u-ana" }, DateTime.UtcNow, "t-oil");
        AddTask(session, "t-belt", "Check belt", "u-ana", new[] { "u-ana" }, DateTime.UtcNow.AddDays(-2));
        AddTask(session, "t-belt-1", "Tighten the belt", "u-ana", new[] { "u-ana" }, DateTime.UtcNow, "t-belt");
        TasksScene scene = Build(session);
        // The panel's close reaches the controller, as the scene wires it.
        scene.TaskPanel.OnClose.AddListener(scene.Task.OnClose);
        LoadList(scene, 2);

        Open(scene, "Check oil");
        Assert.Equal("Sub Tasks (1)", Get<TextMeshProUGUI>(scene.SubTasks, "title").text);
        var line = Get<Transform>(scene.SubTasks, "linesContainer").GetComponentInChildren<TaskSubtaskLine>();
        Assert.Equal("Drain the old oil", Get<TextMeshProUGUI>(line, "titleText").text);

        line.OnClick();
        Assert.Equal("Drain the old oil", scene.Task.Headline.text);
        scene.Task.OnBackClick();
        Assert.Equal("Check oil", scene.Task.Headline.text);
        Assert.True(scene.TaskPanel.IsPanelOpen);
        scene.Task.OnBackClick();
        Assert.False(scene.TaskPanel.IsPanelOpen);

        // Closed while a sub-task is shown, then another task's sub-task: back returns to that task.
        Open(scene, "Check oil");
        Get<Transform>(scene.SubTasks, "linesContainer").GetComponentInChildren<TaskSubtaskLine>().OnClick();
        scene.TaskPanel.ClosePanel();
        Open(scene, "Check belt");
        Get<Transform>(scene.SubTasks, "linesContainer").GetComponentInChildren<TaskSubtaskLine>().OnClick();
        Assert.Equal("Tighten the belt", scene.Task.Headline.text);
        scene.Task.OnBackClick();
        Assert.Equal("Check belt", scene.Task.Headline.text);
    }

    [Fact]
    public void DeleteTask_MarksItDeletedOnTheServer_AndItLeavesTheList()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow.AddDays(-1));
        AddTask(session, "t-oil", "Check oil", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        TasksScene scene = Build(session);
        LoadList(scene, 2);
        Open(scene, "Replace seal");

        scene.Delete.Open();
        scene.Delete.Delete();

        Assert.True(Player.RunUntil(() => !scene.Delete.Loading.activeSelf, 3000));
        Assert.True((bool)Task(session, "t-seal")["IsDeleted"]);
        Assert.False(scene.Delete.ModalContainer.activeSelf);
        Assert.False(scene.TaskPanel.IsPanelOpen);
        Assert.Equal(new[] { "Check oil" }, scene.Headers());
    }

    [Fact]
    public void PullToReload_FetchesTheOpenTaskAgain_AndHidesTheSpinnerWhenDone()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        TasksScene scene = Build(session);
        LoadList(scene, 1);
        Open(scene, "Replace seal");
        var reload = scene.Task.gameObject.AddComponent<TaskReloadController>();
        reload.ListContent = scene.Task.ScrollRectContent;
        reload.ReloadSpinner = Child("Reload Spinner", scene.Task.transform, false);
        reload.Reload.AddListener(scene.Task.Reload);
        lock (session.Backend.Store)
        {
            session.Backend.Store.Find("tasks", t => (string)t["TaskDataIdentifier"] == "t-seal")["HeadLine"] = "Replace seal (urgent)";
        }

        reload.ListContent.anchoredPosition = new Vector2(0, -250);
        Player.Step();
        Assert.True(reload.ReloadSpinner.activeSelf);
        reload.ListContent.anchoredPosition = Vector2.zero;

        Assert.True(Player.RunUntil(() => !reload.ReloadSpinner.activeSelf, 3000));
        Assert.Equal("Replace seal (urgent)", scene.Task.Headline.text);
        Assert.Equal(new[] { "Replace seal (urgent)" }, scene.Headers());
    }

    #endregion

    #region Rules

    [Fact]
    public void ListFilters_ByOwnerAndCompletion()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-mine", "Mine", "u-ana", new[] { "u-ben" }, DateTime.UtcNow.AddDays(-2));
        AddTask(session, "t-given", "Given to me", "u-ben", new[] { "u-ana" }, DateTime.UtcNow.AddDays(-1))["IsCompleted"] = true;
        TasksScene scene = Build(session);
        LoadList(scene, 2);

        scene.List.SetListMode((int)TaskListMode.CreatedByMe);
        Assert.Equal(new[] { "Mine" }, scene.Headers());
        scene.List.SetListMode((int)TaskListMode.AssignedToMe);
        Assert.Equal(new[] { "Given to me" }, scene.Headers());
        scene.List.SetListMode((int)TaskListMode.All);
        scene.List.SetCompleteFilter((int)TaskCompleteFilter.Open);
        Assert.Equal(new[] { "Mine" }, scene.Headers());
        scene.List.SetCompleteFilter((int)TaskCompleteFilter.Closed);
        Assert.Equal(new[] { "Given to me" }, scene.Headers());
    }

    [Fact]
    public void ChecklistItems_ShowTheirResponsiblesAndProceduresFetchedByTheirIds()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow)["Checklist"] = new JArray
        {
            new JObject { ["title"] = "Drain", ["isDone"] = true, ["responsibles"] = new JArray("u-ben"), ["procedures"] = new JArray("i-seal") }
        };
        TasksScene scene = Build(session);
        LoadList(scene, 1);

        Open(scene, "Replace seal");
        var item = Get<Transform>(scene.Checklist, "listContainer").GetComponentInChildren<TaskChecklistItem>();
        Assert.Equal("Drain", Get<TMP_InputField>(item, "nameText").text);
        Assert.True(Get<Toggle>(item, "isDoneCheck").isOn);
        var users = Get<Transform>(item, "usersContainer");
        var procedures = Get<TaskProceduresList>(item, "procedureList");
        Assert.True(Player.RunUntil(() => users.GetComponentsInChildren<UserIconUi>().Length == 1
                                          && procedures.AllTaskProcedureListObjectControllers.Count == 1, 3000));
        Assert.True(users.gameObject.activeSelf);
        Assert.Equal("Replace the pump seal", procedures.AllTaskProcedureListObjectControllers[0].text.text);
    }

    /// <summary>
    /// Offline, a picture attached to the open task is kept on it with its data, unsynced, the task
    /// dirty (a comment's offline keeping is the start's task test); back online the next load
    /// sends the task.
    /// </summary>
    [Fact]
    public void OfflineAPicture_StaysOnTheTaskWithItsData_AndTheTaskIsSentOnTheNextLoad()
    {
        using var session = new Part029TzSession();
        AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow.AddDays(-1));
        TasksScene scene = Build(session);
        LoadList(scene, 1);
        Open(scene, "Replace seal");
        int port = session.Backend.Port;
        session.Backend.Stop();

        string picture = Path.Combine(session.DataFolder, "crack.jpg");
        File.WriteAllBytes(picture, new Texture2D(4, 4).EncodeToJPG());
        scene.AttachImage.DebugMode = true;
        scene.AttachImage.PathToDebugPhoto = picture;
        scene.AttachImage.OpenCamera();
        Assert.True(Player.RunUntil(() => scene.Task.ActiveTask.AttachedComments.Count == 1, 3000));
        TaskData task = scene.Task.ActiveTask;
        Assert.True(task.IsDirty);
        Assert.False(task.AttachedComments[0].Synced);
        Assert.NotNull(task.AttachedComments[0].OfflineData);

        session.Backend.Start(port);
        scene.List.GetTasks();
        Assert.True(Player.RunUntil(() => !task.IsDirty, 3000));
    }

    [Fact]
    public void Comments_AnAttachedImageIsDownloadedOnceForEveryCommentThatShowsIt()
    {
        using var session = new Part029TzSession();
        TasksScene scene = Build(session);
        var downloads = new List<string>();
        session.Backend.Log = line => { lock (downloads) { downloads.Add(line); } };
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("files", new JObject { ["_id"] = "f-crack", ["Data"] = Convert.ToBase64String(new Texture2D(4, 4).EncodeToPNG()) });
        }
        var photo = new List<string> { session.Backend.Address + "/FileIO/files/f-crack/crack.png" };
        TaskComment Comment(string body, int hoursAgo) => new TaskComment { Body = body, CreatedBy = session.User, CreatedIn = DateTime.Now.AddHours(-hoursAgo), Attachments = photo };
        TaskCommentsController comments = scene.Task.TaskCommentsController;
        scene.Task.ActiveTask = new TaskData { AttachedComments = new List<TaskComment> { Comment("Seal is cracked", 2), Comment("Same crack, other side", 1) } };

        comments.SetComments(scene.Task.ActiveTask.AttachedComments);
        Assert.True(Player.RunUntil(() => comments.AllTaskCommentListObjectControllers.All(c => c.Image.sprite != null), 3000));
        scene.Task.ActiveTask.AttachedComments.Add(Comment("Fixed", 0));
        comments.SetComments(scene.Task.ActiveTask.AttachedComments);
        Assert.True(Player.RunUntil(() => comments.AllTaskCommentListObjectControllers.Count == 3 && comments.AllTaskCommentListObjectControllers.All(c => c.Image.sprite != null), 3000));

        lock (downloads)
        {
            Assert.Single(downloads, line => line.Contains("/FileIO/files/f-crack"));
        }
    }

    [Fact]
    public void Comments_ShowNewestFirst_HideDeletedOnes_AndSystemMessagesOnlyWhenAskedFor()
    {
        using var session = new Part029TzSession();
        TasksScene scene = Build(session);
        TaskCommentsController comments = scene.Task.TaskCommentsController;
        AppUser ana = session.User;
        scene.Task.ActiveTask = new TaskData
        {
            AttachedComments = new List<TaskComment>
            {
                new TaskComment { Body = "first", CreatedBy = ana, CreatedIn = DateTime.Now.AddHours(-3) },
                new TaskComment { Body = "removed", CreatedBy = ana, CreatedIn = DateTime.Now.AddHours(-2), IsDeleted = true },
                new TaskComment { Body = "status changed", CreatedBy = ana, CreatedIn = DateTime.Now.AddHours(-1), IsSystemMsg = true },
                new TaskComment { Body = "latest", CreatedBy = ana, CreatedIn = DateTime.Now },
            }
        };

        List<string> Shown() => comments.CommentListContent.Cast<Transform>().Where(c => c.gameObject.activeSelf)
            .Select(c => c.GetComponent<TaskCommentListObjectController>().CommentBody.text).ToList();

        comments.SetComments(scene.Task.ActiveTask.AttachedComments);
        Assert.Equal(new[] { "latest", "first" }, Shown());
        comments.ToggleViewSystemMessages();
        Assert.Equal(new[] { "latest", "status changed", "first" }, Shown());
    }

    #endregion
}
