using System;
using System.Linq;
using Frontline.ScriptableData.Variables;
using InnovationJam.UI.ScriptableData;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Managers.Panelmanager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The main menu's jobs from the start, the user signed in through the login page: the project
/// browser's folders, a notification opened, tasks made and synced, the settings kept, and the
/// recently viewed items; then the rules they rest on (the task list's order and offline copy, the
/// browser's selection, the settings' general page).
/// </summary>
public class StartMainMenuJobsTests
{
    private static T Named<T>(string name) where T : Component => Object.FindObjectsOfType<T>().Single(found => found.name == name);

    private static void DoubleClick(Component row) =>
        ExecuteEvents.Execute(row.gameObject, new PointerEventData(EventSystem.current) { clickCount = 2 }, ExecuteEvents.pointerClickHandler);

    /// <summary>The row dragged (its selection with it) and let go over the other row.</summary>
    private static void Drag(Component row, Component onto)
    {
        var pointer = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(row.gameObject, pointer, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(onto.gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(row.gameObject, pointer, ExecuteEvents.endDragHandler);
    }

    /// <summary>The prompt's field filled in and confirmed.</summary>
    private static void Answer(string text)
    {
        DialogPrompt prompt = DialogManager.Showing<DialogPrompt>();
        prompt.firstFieldText = text;
        prompt.AffirmativeButtonClicked();
    }

    private static ListItemBase Row(ProjectFileManager files, string name) =>
        files.GetComponentsInChildren<ListItemBase>().FirstOrDefault(row => row.Filename.text == name);

    private static JObject Stored(StartSession session, string list, string field, string value)
    {
        lock (session.Backend.Store)
        {
            return (JObject)session.Backend.Store.Find(list, found => (string)found[field] == value)?.DeepClone();
        }
    }

    /// <summary>The knowledge base's button, then the project's row in the browser.</summary>
    private static ProjectFileManager OpenProjectInBrowser()
    {
        StartSession.Click(Named<Button>("Knowledge Base Button"));
        var projects = Object.FindObjectOfType<ProjectUIManager>();
        Assert.True(projects.GetComponent<Panel>().IsPanelOpen);
        Func<ProjectUIListItem> pumps = () => projects.GetComponentsInChildren<ProjectUIListItem>().FirstOrDefault(row => row.ProjectName.text == "Pump maintenance");
        Assert.True(Player.RunUntil(() => pumps() != null, 3000));
        // The user opens the project once the main menu's knowledge base has its projects (which
        // leaves no project or folder active), as a user sees the menu loaded.
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<KnowledgeBaseController>(true).IsProjectsLoaded, 3000));
        StartSession.Click(pumps().GetComponent<Button>());
        var files = Object.FindObjectOfType<ProjectFileManager>();
        Assert.True(Player.RunUntil(() => files != null && Row(files, "Daily checks") != null && Row(files, "Pump manual") != null, 3000));
        return files;
    }

    [Fact]
    public void ProjectBrowser_AFolderIsMadeRenamedMovedAndDeletedThroughItsRows()
    {
        using var session = new StartSession();
        session.SignIn();
        // A folder whose parent is not among the project's folders leaves the rest listed.
        session.Backend.Store.Add("folders", new JObject { ["Workspace"] = "acme", ["FolderIdentifier"] = "f-stray", ["FolderName"] = "Stray", ["ParentFolder"] = "f-elsewhere", ["ProjectRef"] = "p-pumps" });
        ProjectFileManager files = OpenProjectInBrowser();

        StartSession.Click(Named<Button>("New Folder"));
        Answer("Seals");
        Assert.True(Player.RunUntil(() => Row(files, "Seals") != null, 3000));
        string id = (string)Stored(session, "folders", "FolderName", "Seals")["FolderIdentifier"];
        StartSession.Click(Row(files, "Seals").transform.Find("Rename").GetComponent<Button>());
        Answer("Gaskets");
        Assert.True(Player.RunUntil(() => Row(files, "Gaskets") != null, 3000));
        Assert.Equal("Gaskets", (string)Stored(session, "folders", "FolderIdentifier", id)["FolderName"]);

        // The manual dragged into the new folder, then the folder into the daily checks.
        Drag(Row(files, "Pump manual"), Row(files, "Gaskets"));
        Assert.True(Player.RunUntil(() => (string)Stored(session, "items", "ProcedureIdentifier", "i-manual")["ParentFolder"] == id, 3000));
        Drag(Row(files, "Gaskets"), Row(files, "Daily checks"));
        Assert.True(Player.RunUntil(() => Row(files, "Gaskets") == null, 3000));
        Assert.Equal("f-checks", (string)Stored(session, "folders", "FolderIdentifier", id)["ParentFolder"]);

        // The project loaded again, the folder is in the daily checks, and deleted from there.
        files = OpenProjectInBrowser();
        Assert.True(Player.RunUntil(() => !files.LoadingDataUI.activeSelf && files.AllFolders.Any(folder => folder.FolderIdentifier == id && folder.NumberOfItems == 1), 3000));
        Player.Step();
        DoubleClick(Row(files, "Daily checks"));
        Assert.True(Player.RunUntil(() => Row(files, "Gaskets") != null, 3000));
        Player.Step();
        StartSession.Click(Row(files, "Gaskets"));
        StartSession.Click(Named<Button>("Delete"));
        DialogManager.Showing<DialogAlert>().AffirmativeButtonClicked();
        Assert.True(Player.RunUntil(() => Row(files, "Gaskets") == null, 3000));
        Assert.Null(Stored(session, "folders", "FolderIdentifier", id));
    }

    /// <summary>A task one seed user made for others, that many days ago, under the parent task if one is named.</summary>
    private static void AddTask(StartSession session, string id, string headline, string createdBy, string assignedTo, int daysAgo, string parent = null)
    {
        lock (session.Backend.Store)
        {
            JObject User(string email) => Backend.Store.Public(session.Backend.Store.UserByEmail(email));
            string created = DateTime.UtcNow.AddDays(-daysAgo).ToString("o");
            session.Backend.Store.Add("tasks", new JObject
            {
                ["TaskDataIdentifier"] = id, ["HeadLine"] = headline, ["TaskBody"] = "Pump 3", ["Workspace"] = "acme", ["CreatedBy"] = User(createdBy), ["ParentTask"] = parent,
                ["AssignedTo"] = new JArray(User(assignedTo)), ["CreatedIn"] = created, ["LastUpdated"] = created, ["AttachedProcedures"] = new JArray(), ["AttachedComments"] = new JArray()
            });
        }
    }

    /// <summary>Ben's task for Ana, and its notification to her.</summary>
    private static void AddTaskForAna(StartSession session)
    {
        AddTask(session, "t-seal", "Replace seal", "ben@acme.test", "ana@acme.test", 1);
        lock (session.Backend.Store)
        {
            string created = DateTime.UtcNow.AddDays(-1).ToString("o");
            session.Backend.Store.Add("notifications", new JObject
            {
                ["_id"] = "n-seal", ["UserId"] = "u-ana", ["Workspace"] = "acme", ["Header"] = "New task", ["Description"] = "Replace seal", ["Category"] = "task",
                ["Type"] = "task_assigned", ["Action"] = "go_to_connected", ["ConnectedTo"] = "t-seal", ["IsUnread"] = true, ["CreatedIn"] = created
            });
        }
    }

    [Fact]
    public void Notifications_OneOpenedFromItsRowOpensItsTask_AndIsMarkedRead()
    {
        using var session = new StartSession();
        AddTaskForAna(session);
        session.SignIn();
        var content = Object.FindObjectOfType<NotificationsListAdapted>(true).Parameters.Content;
        Assert.True(Player.RunUntil(() => content.GetComponentsInChildren<NotificationMessage>().Length == 1, 3000));
        NotificationMessage message = content.GetComponentInChildren<NotificationMessage>();

        StartSession.Click(message.btnContainer.GetComponent<Button>());

        Assert.True(Player.RunUntil(() => TaskController.Instance.IsOpen, 3000));
        Assert.Equal("Replace seal", TaskController.Instance.Headline.text);
        Assert.True(Player.RunUntil(() => !(bool)Stored(session, "notifications", "ConnectedTo", "t-seal")["IsUnread"], 3000));
    }

    /// <summary>The user's row the assign-to panel's search lists, clicked, then the panel's OK.</summary>
    private static void Assign(TaskAssignTo panel, string search, string email)
    {
        StartSession.Type(panel.SearchField, search);
        Func<AssigneeController> row = () => panel.SearchResults.GetComponentsInChildren<AssigneeController>().FirstOrDefault(found => found.user.Email == email);
        Assert.True(Player.RunUntil(() => row() != null, 3000));
        StartSession.Click(row().GetComponent<Button>());
        StartSession.Click(panel.OKBtn);
    }

    [Fact]
    public void Tasks_OneMadeWithAProcedureADueDateAndAnAssigneeIsListed_ASecondAssigneeIsAdded_AndOneCommentedOfflineIsSynced()
    {
        using var session = new StartSession();
        AddTaskForAna(session);
        session.SignIn();
        var tasksToggle = Named<Toggle>("Tasks Toggle");
        StartSession.Click(tasksToggle);
        Transform list = TaskListController.Instance.ListContent;
        TaskListObjectController Listed(string headline) => list.GetComponentsInChildren<TaskListObjectController>().FirstOrDefault(row => row.Header.text == headline);
        Assert.True(Player.RunUntil(() => Listed("Replace seal") != null, 3000));

        StartSession.Click(Named<Button>("Add Task"));
        var form = CreateTaskController.Instance;
        StartSession.Type(form.Headline, "Drain the tank");
        StartSession.Click(form.CreateTaskDateController.SelectButton.GetComponent<Button>());
        var time = DialogManager.Showing<DialogTimePicker>();
        time.currentTime = new DateTime(2030, 1, 1, 14, 30, 0);
        time.AffirmativeButtonClicked();
        var day = DialogManager.Showing<DialogDatePicker>();
        day.currentDate = new DateTime(2030, 5, 20);
        day.AffirmativeButtonClicked();
        StartSession.Click(form.CreateTaskAssignedController.Select.GetComponent<Button>());
        Assign(form.TaskAssignTo, "ben", "ben@acme.test");
        StartSession.Click(form.TaskProceduresList.AddProcedure.GetComponent<Button>());
        ProjectFileManager files = OpenProjectInBrowserFromPicker();
        DoubleClick(Row(files, "Pump manual"));
        Assert.Equal(new[] { "i-manual" }, form.TaskProceduresList.GetAttachedProceduresIdentifiers());
        StartSession.Click(form.CreateButton);

        Assert.True(Player.RunUntil(() => Listed("Drain the tank") != null, 3000));
        JObject made = Stored(session, "tasks", "HeadLine", "Drain the tank");
        Assert.Equal("i-manual", (string)made["AttachedProcedures"].Single());
        Assert.Equal(new DateTime(2030, 5, 20, 14, 30, 0).ToUniversalTime(), ((DateTime)made["DueDate"]).ToUniversalTime());
        Assert.Equal("u-ben", (string)made["AssignedTo"].Single()["_id"]);

        // The task opened, its add-user icon adds Ana beside Ben.
        StartSession.Click(Listed("Drain the tank").GetComponent<Button>());
        StartSession.Click(TaskController.Instance.AddUserIcon.GetComponent<Button>());
        Assign(TaskController.Instance.TaskAssignTo, "ana", "ana@acme.test");
        Assert.True(Player.RunUntil(() => TaskController.Instance.AllUsersIcons.Count == 2, 3000));
        Assert.Equal(new[] { "u-ben", "u-ana" }, Stored(session, "tasks", "HeadLine", "Drain the tank")["AssignedTo"].Select(user => (string)user["_id"]));
        // Each assignee's icon shows that user's initials.
        Assert.Equal(new[] { "BO", "AL" }, TaskController.Instance.AllUsersIcons.Select(icon => TestHost.Get<FrontlineText>(icon.GetComponent<UserIconUi>(), "userInitials").text));

        // Offline, a comment on the seal task stays on the device; the list opened again online sends it.
        StartSession.Click(Listed("Replace seal").GetComponent<Button>());
        int port = session.Backend.Port;
        session.Backend.Stop();
        StartSession.Type(Object.FindObjectOfType<CommentConroller>().Comment, "Seal is cracked");
        StartSession.Click(Named<Button>("Send"));
        Assert.True(Player.RunUntil(() => TaskController.Instance.ActiveTask.IsDirty, 3000));
        session.Backend.Start(port);
        StartSession.Click(tasksToggle);
        StartSession.Click(tasksToggle);
        Assert.True(Player.RunUntil(() => Stored(session, "tasks", "TaskDataIdentifier", "t-seal")["AttachedComments"].Any(comment => (string)comment["Body"] == "Seal is cracked"), 3000));

        // With the tank's task open, a procedure added to a new task's form and taken out again
        // leaves the form's list empty and the open task with its procedure.
        StartSession.Click(Listed("Drain the tank").GetComponent<Button>());
        StartSession.Click(Named<Button>("Add Task"));
        StartSession.Click(form.TaskProceduresList.AddProcedure.GetComponent<Button>());
        DoubleClick(Row(OpenProjectInBrowserFromPicker(), "Pump manual"));
        StartSession.Click(form.TaskProceduresList.AllTaskProcedureListObjectControllers.Single().DeleteIcon.GetComponent<Button>());
        Assert.Equal(("Task Procedures (0)", 0), (form.TaskProceduresList.Headline.text, form.TaskProceduresList.GetAttachedProcedures().Count));
        Assert.False(Player.RunUntil(() => !Stored(session, "tasks", "HeadLine", "Drain the tank")["AttachedProcedures"].Any(), 300));
    }

    /// <summary>The picker the form opened: the project's row, then its procedures.</summary>
    private static ProjectFileManager OpenProjectInBrowserFromPicker()
    {
        var projects = Object.FindObjectOfType<ProjectUIManager>();
        Assert.True(projects.GetComponent<Panel>().IsPanelOpen);
        Assert.True(Player.RunUntil(() => projects.GetComponentsInChildren<ProjectUIListItem>().Any(row => row.ProjectName.text == "Pump maintenance"), 3000));
        StartSession.Click(projects.GetComponentsInChildren<ProjectUIListItem>().First(row => row.ProjectName.text == "Pump maintenance").GetComponent<Button>());
        var files = Object.FindObjectOfType<ProjectFileManager>();
        Assert.True(Player.RunUntil(() => files != null && Row(files, "Pump manual") != null, 3000));
        return files;
    }

    [Fact]
    public void Settings_ACategoryClickedShowsItsPageAndHidesTheOneBefore_AndTheUIScaleSetThereIsKeptAfterARestart()
    {
        using var session = new StartSession();
        session.SignIn();
        StartSession.Click(TestHost.Get<FrontlineButton>(Named<UserIconUi>("User Icon Dropdown"), "settingsButton"));
        var panel = Object.FindObjectOfType<SettingsPanelViewer>();
        Assert.True(TestHost.Get<GameObject>(panel, "settingsHolder").activeSelf);
        GameObject Page(SettingsCategory category) => TestHost.Get<GameObject>(category, "categoryPanel");
        var general = Object.FindObjectOfType<SettingsGeneralContentViewer>();
        var appearance = Object.FindObjectOfType<SettingsAppearanceContentViewer>();
        Assert.True(Page(general).activeSelf);

        // The appearance category clicked shows its page and hides the general one; clicked again, it stays.
        StartSession.Click(TestHost.Get<FrontlineButton>(panel, "appearanceButton"));
        Assert.Equal((true, false), (Page(appearance).activeSelf, Page(general).activeSelf));
        StartSession.Click(TestHost.Get<FrontlineButton>(panel, "appearanceButton"));
        Assert.True(Page(appearance).activeSelf);
        StartSession.Click(TestHost.Get<TeldazoButton>(appearance, "uiScalePlus"));
        Assert.Equal("110%", TestHost.Get<TeldazoText>(appearance, "uiScalePercentsText").text);

        // The program quits and starts again; the saved session signs the user in.
        string data = Application.persistentDataPath;
        Application.Quit();
        Player.Reset();
        Player.PersistentDataPath = data;
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Assert.True(Player.RunUntil(() => PostLoginManager.Instance != null, 3000));

        Assert.Equal(1.1f, Program.Asset<ScriptableVariable<float>>("uiScale").Value, 3);
    }

    [Fact]
    public void RecentlyViewed_AnItemOpenedIsListedWithItsProjectsName()
    {
        using var session = new StartSession();
        session.SignIn();
        KnowledgeBaseItemViewer Card(string name) => Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
            .FirstOrDefault(card => card.GetComponentsInChildren<FrontlineText>(true).Any(text => text.name == "itemName" && text.text == name));
        Assert.True(Player.RunUntil(() => Card("Pump maintenance") != null, 3000));
        StartSession.Click(Card("Pump maintenance").transform.Find("backgroundButton").GetComponent<FrontlineButton>());
        Assert.True(Player.RunUntil(() => Card("Pump manual") != null, 3000));

        StartSession.Click(Card("Pump manual").transform.Find("backgroundButton").GetComponent<FrontlineButton>());

        QuickAccessPanelViewer recent = Object.FindObjectsOfType<QuickAccessPanelViewer>().Single(viewer => !viewer.name.Contains("Favorites"));
        Assert.True(Player.RunUntil(() => recent.GetComponentsInChildren<QuickAccessPanelItemViewer>().Any(), 3000));
        QuickAccessPanelItemViewer item = recent.GetComponentsInChildren<QuickAccessPanelItemViewer>().Single();
        Assert.Equal(("Pump manual", "Pump maintenance"), (TestHost.Get<FrontlineText>(item, "title").text, TestHost.Get<FrontlineText>(item, "description").text));
        // With the seal procedure running in 2D, the manual picked again from the list asks first; continuing opens it.
        string opened = null;
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.Procedure>>("openProcedureEvent").Event += procedure => opened = procedure.ProcedureName;
        StartSession.Click(Card("Daily checks").transform.Find("backgroundButton").GetComponent<FrontlineButton>());
        Assert.True(Player.RunUntil(() => Card("Replace the pump seal") != null, 3000));
        StartSession.Click(Card("Replace the pump seal").transform.Find("backgroundButton").GetComponent<FrontlineButton>());
        Player.RunFrames(10);
        StartSession.Click(Object.FindObjectOfType<ItemLoadingPageViewer>().transform.Find("start2DProcedureButton").GetComponent<FrontlineButton>());
        Player.RunFrames(10);
        Assert.Equal("Replace the pump seal", opened);
        StartSession.Click(TestHost.Get<FrontlineButton>(recent.GetComponentsInChildren<QuickAccessPanelItemViewer>().Single(row => TestHost.Get<FrontlineText>(row, "title").text == "Pump manual"), "backgroundButton"));
        var popup = Object.FindObjectOfType<GeneralMessagePopupViewer>();
        Assert.Equal("Run new item?", TestHost.Get<FrontlineText>(popup, "title").text);
        StartSession.Click(TestHost.Get<FrontlineButton>(popup, "confirmationButton"));
        Assert.True(Player.RunUntil(() => opened == "Pump manual", 3000), opened);
    }

    #region Rules

    private static string[] Listed() => TaskListController.Instance.ListContent.GetComponentsInChildren<TaskListObjectController>().Select(row => row.Header.text).ToArray();

    /// <summary>
    /// The user's tasks (those given to her and those she gave) listed newest first, a sub-task kept
    /// under its task and Ben's own left out; the task panel's back leads from a sub-task to its task,
    /// then closes it; the list kept on the device serves while the backend is gone, where a new task
    /// is kept dirty; the form sends none without a header.
    /// </summary>
    [Fact]
    public void Tasks_AreListedNewestFirst_BackLeadsFromASubTaskToItsTask_AndOfflineComeFromTheDevice_WhereANewOneIsKeptDirty_ButNoneWithoutAHeader()
    {
        using var session = new StartSession();
        AddTask(session, "t-seal", "Replace seal", "ben@acme.test", "ana@acme.test", 2);
        AddTask(session, "t-oil", "Check oil", "ana@acme.test", "ben@acme.test", 1);
        AddTask(session, "t-oil-1", "Drain the old oil", "ana@acme.test", "ana@acme.test", 0, "t-oil");
        AddTask(session, "t-ben", "Ben's own", "ben@acme.test", "ben@acme.test", 0);
        session.SignIn();
        var tasksToggle = Named<Toggle>("Tasks Toggle");
        StartSession.Click(tasksToggle);
        TaskListController list = TaskListController.Instance;
        Assert.True(Player.RunUntil(() => Listed().Length == 2, 3000));
        Assert.Equal(new[] { "Check oil", "Replace seal" }, Listed());
        Assert.Equal("Assigned by Ben", list.ListContent.GetComponentsInChildren<TaskListObjectController>()[1].SubHeader.text);
        Assert.Equal("Drain the old oil", Assert.Single(list.taskIds["t-oil"].subTasks).HeadLine);
        TaskController task = TaskController.Instance;
        Button back = task.transform.Find("Back").GetComponent<Button>();
        StartSession.Click(list.ListContent.GetComponentsInChildren<TaskListObjectController>()[0].GetComponent<Button>());
        StartSession.Click(task.GetComponentInChildren<TaskSubtaskLine>().GetComponent<Button>());
        Assert.Equal("Drain the old oil", task.Headline.text);
        StartSession.Click(back);
        Assert.Equal(("Check oil", true), (task.Headline.text, task.panel.IsPanelOpen));
        StartSession.Click(back);
        Assert.False(task.panel.IsPanelOpen || task.IsOpen);
        StartSession.Click(Named<Button>("Add Task"));
        CreateTaskController form = CreateTaskController.Instance;
        StartSession.Click(form.CreateButton);
        Assert.Equal("Please add a header", ToastManager.LastToast.content);
        Assert.False(form.Loading.activeSelf);

        int port = session.Backend.Port;
        session.Backend.Stop();
        StartSession.Click(tasksToggle);
        StartSession.Click(tasksToggle);
        Assert.True(Player.RunUntil(() => !list.IsOnline && Listed().Length == 2, 3000));
        Assert.Equal(new[] { "Check oil", "Replace seal" }, Listed());
        StartSession.Click(Named<Button>("Add Task"));
        StartSession.Type(form.Headline, "Check the valves");
        StartSession.Click(form.CreateButton);
        Assert.True(Player.RunUntil(() => Listed().Contains("Check the valves"), 3000));
        Assert.True(list.UserTasks.Single(task => task.HeadLine == "Check the valves").IsDirty);
        Assert.Contains("Check the valves", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "u-ana_Tasks")));

        // Back online before the server has it, the new task is still listed, kept dirty to be sent.
        var sent = new System.Collections.Generic.List<string>();
        session.Backend.Log = line => { lock (sent) { sent.Add(line); } };
        session.Backend.Start(port);
        StartSession.Click(tasksToggle);
        StartSession.Click(tasksToggle);
        Assert.True(Player.RunUntil(() => { lock (sent) { return sent.Any(line => line.Contains("UpdateTask/ -> 532")); } }, 3000));
        Player.RunFrames(10);
        Assert.Contains("Check the valves", Listed());
        TaskData valves = list.UserTasks.Single(task => task.HeadLine == "Check the valves");
        Assert.Equal((false, true), (valves.IsDeleted, valves.IsDirty));
    }

    [Fact]
    public void ProjectBrowser_ACtrlClickAddsARowToTheSelectionOrTakesItOut_AndTheSelectionDroppedOnAFolderMovesThere()
    {
        using var session = new StartSession();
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
        session.SignIn();
        ProjectFileManager files = OpenProjectInBrowser();
        Assert.True(Player.RunUntil(() => !files.LoadingDataUI.activeSelf && Row(files, "Valve check") != null, 3000));
        Player.RunFrames(3);

        StartSession.Click(Row(files, "Pump manual"));
        Player.PressKey(KeyCode.LeftControl);
        StartSession.Click(Row(files, "Valve check"));
        StartSession.Click(Row(files, "Pump manual"));
        Assert.Equal(new[] { "Valve check" }, files.SelectedItems.Select(row => row.Filename.text));
        StartSession.Click(Row(files, "Pump manual"));
        Player.ReleaseKey(KeyCode.LeftControl);
        Assert.Equal(2, files.SelectedItems.Count);

        Drag(Row(files, "Valve check"), Row(files, "Daily checks"));
        Assert.True(Player.RunUntil(() => new[] { "i-manual", "i-valve" }.All(id => (string)Stored(session, "items", "ProcedureIdentifier", id)["ParentFolder"] == "f-checks"), 3000));
        Assert.True(Player.RunUntil(() => Row(files, "Valve check") == null && Row(files, "Pump manual") == null, 3000));
    }

    /// <summary>
    /// The settings panel opens on its general page, whose toggle shows unpublished items and whose
    /// clear cache empties the data folder but for the web cache and the logs; its close button
    /// closes it.
    /// </summary>
    [Fact]
    public void Settings_TheGeneralPageShowsUnpublishedItems_AndClearsTheCache()
    {
        using var session = new StartSession();
        session.SignIn();
        string data = Application.persistentDataPath;
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(data, "Downloads", "p-pumps"));
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(data, "HTTPCache"));
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(data, "logs"));
        StartSession.Click(TestHost.Get<FrontlineButton>(Named<UserIconUi>("User Icon Dropdown"), "settingsButton"));
        var panel = Object.FindObjectOfType<SettingsPanelViewer>();
        var general = Object.FindObjectOfType<SettingsGeneralContentViewer>();
        Assert.True(TestHost.Get<GameObject>(general, "categoryPanel").activeInHierarchy);

        StartSession.Click(TestHost.Get<FrontlineButton>(general, "showUnpublishedItemsButton"));
        Assert.True(Program.Asset<ScriptableVariable<bool>>("viewUnpublishedData").Value);
        StartSession.Click(TestHost.Get<FrontlineButton>(general, "clearCacheButton"));
        Assert.Equal(new[] { "HTTPCache", "logs" }, System.IO.Directory.GetFileSystemEntries(data).Select(System.IO.Path.GetFileName).OrderBy(name => name));

        StartSession.Click(TestHost.Get<FrontlineButton>(panel, "closeButton"));
        Assert.False(TestHost.Get<GameObject>(panel, "settingsHolder").activeSelf);
    }

    #endregion
}
