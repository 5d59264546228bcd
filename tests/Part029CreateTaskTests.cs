using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Managers.Panelmanager;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, tasks: the open task checked off; a checklist item fills its procedures and users from
/// their ids; the comment box and an assignee row.
/// </summary>
public class Part029CreateTaskTests
{
    private sealed class TaskScene
    {
        public CreateTaskController Form;
        public TaskListController List;
    }

    /// <summary>The task page: the task list and the create-task form, as the main menu holds them.</summary>
    private static TaskScene NewTaskScene()
    {
        Transform canvas = NewCanvas();
        var scene = new TaskScene();
        GameObject listObject = Child("Task List", canvas, false);
        listObject.AddComponent<Panel>();
        scene.List = listObject.AddComponent<TaskListController>();
        scene.List.UserTasks = new List<TaskData>();
        scene.List.TaskListAdapter = Widget<TaskListAdapter>("Tasks", listObject.transform);
        scene.List.TaskListAdapter.Parameters.Content = Widget<RectTransform>("Content", scene.List.TaskListAdapter.transform);
        GameObject row = Child("Task Row", null);
        var rowController = row.AddComponent<TaskListObjectController>();
        rowController.Header = Widget<TextMeshProUGUI>("Header", row.transform);
        rowController.SubHeader = Widget<TextMeshProUGUI>("Sub Header", row.transform);
        rowController.DateText = Widget<TextMeshProUGUI>("Date", row.transform);
        rowController.CheckBox = Widget<Image>("Check Box", row.transform);
        Player.AsPrefab(row);
        scene.List.TaskListAdapter.Parameters.ItemPrefab = (RectTransform)row.transform;
        listObject.SetActive(true);

        GameObject formObject = Child("Create Task", canvas, false);
        formObject.AddComponent<Panel>();
        scene.Form = formObject.AddComponent<CreateTaskController>();
        scene.Form.Headline = Widget<TMP_InputField>("Headline", formObject.transform);
        scene.Form.Body = Widget<TMP_InputField>("Body", formObject.transform);
        scene.Form.Loading = Child("Loading", formObject.transform, false);
        GameObject assigned = Child("Assigned", formObject.transform);
        var assignee = scene.Form.CreateTaskAssignedController = assigned.AddComponent<CreateTaskAssignedController>();
        assignee.Name = Child("Name", assigned.transform, false);
        assignee.Select = Child("Select", assigned.transform);
        assignee.NameText = Widget<TextMeshProUGUI>("Name Text", assignee.Name.transform);
        assignee.Icon = Widget<Image>("Icon", assigned.transform);
        assignee.Initials = Widget<TextMeshProUGUI>("Initials", assigned.transform);
        GameObject date = Child("Due Date", formObject.transform);
        var dueDate = scene.Form.CreateTaskDateController = date.AddComponent<CreateTaskDateController>();
        dueDate.DueDateText = Widget<TextMeshProUGUI>("Due", date.transform);
        dueDate.DueDateFullDate = Widget<TextMeshProUGUI>("Full Date", date.transform);
        dueDate.SelectButton = Child("Select", date.transform);
        scene.Form.TaskProceduresList = Widget<TaskProceduresList>("Procedures", formObject.transform);
        scene.Form.TaskProceduresList.AllTaskProcedureListObjectControllers = new List<TaskProcedureListObjectController>();
        formObject.SetActive(true);
        Player.Step();
        return scene;
    }

    private static TaskListObjectController[] Rows(TaskScene scene) =>
        scene.List.TaskListAdapter.Parameters.Content.GetComponentsInChildren<TaskListObjectController>();

    private static void Type(TMP_InputField field, string text)
    {
        field.textComponent = field.textComponent ?? Widget<TextMeshProUGUI>("Text", field.transform);
        field.ActivateInputField();
        field.TypeKeys(text);
    }

    [Fact]
    public void CheckboxToggle_TheOpenTaskIsCheckedOffOnTheBackendAndInTheList()
    {
        using var session = new Part029AdSession();
        TaskScene scene = NewTaskScene();
        Type(scene.Form.Headline, "Drain the tank");
        scene.Form.Create();
        Assert.True(Player.RunUntil(() => Rows(scene).Length == 1, 3000));
        GameObject panel = Child("Task", scene.List.transform.parent, false);
        panel.AddComponent<Panel>();
        var task = panel.AddComponent<TaskController>();
        Fill(task);
        task.lockBtn.gameObject.AddComponent<Image>();
        task.TaskDueDateController.gameObject.AddComponent<Button>();
        task.CheckboxToggle.FinishedColor = Color.green;
        task.CheckboxToggle.NotFinishedColor = Color.white;
        panel.SetActive(true);
        task.Open(scene.List.UserTasks[0]);
        Assert.Equal(Color.white, task.CheckboxToggle.CheckBox.color);

        task.CheckboxToggle.Toggle();

        Assert.True(Player.RunUntil(() => scene.List.UserTasks[0].IsCompleted, 3000));
        Assert.Equal(Color.green, task.CheckboxToggle.CheckBox.color);
        Assert.False(task.CheckboxToggle.Loading.activeSelf);
        Assert.True((bool)session.Find("tasks", "HeadLine", "Drain the tank")["IsCompleted"]);
    }

    [Fact]
    public void ChecklistItemData_FillsItsProceduresAndResponsiblesFromTheirIds()
    {
        using var session = new Part029AdSession();
        NewTaskScene();
        string procedureId = (string)session.Backend.Store.All("published").First(item => (string)item["Workspace"] == "acme")["ProcedureIdentifier"];
        string benId = (string)session.Backend.Store.UserByEmail("ben@acme.test")["_id"];
        var item = new ChecklistItemData { title = "Valves", procedures = new List<string> { procedureId }, responsibles = new List<string> { benId } };
        List<Procedure> procedures = null;
        List<AppUser> users = null;

        item.PopulateProceduresFromIds(list => procedures = list);
        item.PopulateUsersFromIds(list => users = list);

        Assert.True(Player.RunUntil(() => procedures != null && users != null, 3000));
        Assert.Equal(procedureId, item.proceduresData.Single().ProcedureIdentifier);
        Assert.Equal("ben@acme.test", item.responsiblesData.Single().Email);
    }

    [Fact]
    public void CommentConroller_ATypedCommentIsSentAndTheBoxGoesBackToTheMicrophone()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        var comments = Widget<CommentConroller>("Comment Box", canvas);
        comments.MicrophoneButton = Child("Microphone", comments.transform);
        comments.SendButton = Child("Send", comments.transform, false);
        comments.Comment = Widget<TMP_InputField>("Comment", comments.transform);
        comments.OnSend = new UnityEventText();
        var sent = new List<string>();
        comments.OnSend.AddListener(sent.Add);

        comments.Select();
        Assert.True(comments.SendButton.activeSelf);
        comments.Send();
        Assert.Empty(sent);
        Assert.True(comments.MicrophoneButton.activeSelf);

        comments.Select();
        Type(comments.Comment, "Done at 14:00");
        comments.Send();
        Assert.Equal(new[] { "Done at 14:00" }, sent);
        Assert.Equal("", comments.Comment.text);
        Assert.False(comments.SendButton.activeSelf);
    }

    [Fact]
    public void AssigneeController_TheRowSelectsItsUserAndDeletesOnlyWhereAllowed()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject rowObject = Child("Assignee", canvas, false);
        var row = rowObject.AddComponent<AssigneeController>();
        row.Name = Widget<TextMeshProUGUI>("Name", rowObject.transform);
        row.Email = Widget<TextMeshProUGUI>("Email", rowObject.transform);
        row.Avatar = Widget<Image>("Avatar", rowObject.transform);
        row.Initials = Widget<TextMeshProUGUI>("Initials", rowObject.transform);
        row.DeleteBtn = Widget<Button>("Delete", rowObject.transform);
        rowObject.SetActive(true);
        var ben = new AppUser { id = "u-ben", Name = "Ben", LastName = "Stone", Email = "ben@acme.test" };
        var selected = new List<AppUser>();
        var deleted = new List<AppUser>();

        row.SetData(ben, r => selected.Add(r.user));
        Assert.Equal("ben@acme.test", row.Email.text);
        Assert.False(row.DeleteBtn.gameObject.activeSelf);
        row.OnClick();
        Assert.Equal(new[] { ben }, selected);

        row.SetData(ben, r => selected.Add(r.user), r => deleted.Add(r.user));
        Assert.True(row.DeleteBtn.gameObject.activeSelf);
        row.DeleteBtn.onClick.Invoke();
        Assert.Equal(new[] { ben }, deleted);
    }
}
