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
/// recently viewed items.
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

    /// <summary>Ben's task for Ana, and its notification to her.</summary>
    private static void AddTaskForAna(StartSession session)
    {
        lock (session.Backend.Store)
        {
            JObject ana = Backend.Store.Public(session.Backend.Store.UserByEmail("ana@acme.test"));
            JObject ben = Backend.Store.Public(session.Backend.Store.UserByEmail("ben@acme.test"));
            string created = DateTime.UtcNow.AddDays(-1).ToString("o");
            session.Backend.Store.Add("tasks", new JObject
            {
                ["TaskDataIdentifier"] = "t-seal", ["HeadLine"] = "Replace seal", ["TaskBody"] = "Pump 3", ["Workspace"] = "acme", ["CreatedBy"] = ben,
                ["AssignedTo"] = new JArray(ana), ["CreatedIn"] = created, ["LastUpdated"] = created, ["AttachedProcedures"] = new JArray(), ["AttachedComments"] = new JArray()
            });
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

    [Fact]
    public void Tasks_OneMadeWithAProcedureAndADueDateIsListed_AndOneCommentedOfflineIsSynced()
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
        StartSession.Click(form.TaskProceduresList.AddProcedure.GetComponent<Button>());
        ProjectFileManager files = OpenProjectInBrowserFromPicker();
        DoubleClick(Row(files, "Pump manual"));
        Assert.Equal(new[] { "i-manual" }, form.TaskProceduresList.GetAttachedProceduresIdentifiers());
        StartSession.Click(form.CreateButton);

        Assert.True(Player.RunUntil(() => Listed("Drain the tank") != null, 3000));
        JObject made = Stored(session, "tasks", "HeadLine", "Drain the tank");
        Assert.Equal("i-manual", (string)made["AttachedProcedures"].Single());
        Assert.Equal(new DateTime(2030, 5, 20, 14, 30, 0).ToUniversalTime(), ((DateTime)made["DueDate"]).ToUniversalTime());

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
    public void Settings_TheUIScaleSetInThePanelIsKeptAfterARestart()
    {
        using var session = new StartSession();
        session.SignIn();
        StartSession.Click(TestHost.Get<FrontlineButton>(Named<UserIconUi>("User Icon Dropdown"), "settingsButton"));
        var panel = Object.FindObjectOfType<SettingsPanelViewer>();
        Assert.True(TestHost.Get<GameObject>(panel, "settingsHolder").activeSelf);
        StartSession.Click(TestHost.Get<FrontlineButton>(panel, "appearanceButton"));
        var appearance = Object.FindObjectOfType<SettingsAppearanceContentViewer>();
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
    }
}
