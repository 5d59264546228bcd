/*
 * Form panel for creating a task or a subtask. Open resets every field and records an optional
 * parent, the assignee and procedure pickers fill the child controllers, and Create builds a
 * TaskData from them and sends it through TasksNetworkManager. On success the server's copy joins
 * TaskListController's list, and the parent's subtasks if it has one. On failure the local copy is
 * kept and marked dirty. Awake sets Instance so other scripts can reach the form.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;

public class CreateTaskController : MonoBehaviour
{
    public static CreateTaskController Instance;

    public Button CreateButton;

    public TMP_InputField Headline;
    public TMP_InputField Body;

    public GameObject Loading;

    public TaskAssignTo TaskAssignTo;
    public string HeadLineText;
    public string TaskBody;

    public CreateTaskAssignedController CreateTaskAssignedController;

    public CreateTaskDateController CreateTaskDateController;
    public TaskProceduresList TaskProceduresList;

    public GameObject Offline;

    public UnityEvent OnTaskCreated;
    [SerializeField]
    private TextMeshProUGUI MainTitle;
    private Panel panel;

    [SerializeField]
    private GameObject lowerToggle;
    private bool lowerToggleOrigState;

    private TaskData parentTask = null;
    private void Awake()
    {
        Instance = this;
        // Open uses panel; it stays null if this object has no Panel.
        TryGetComponent(out panel);
        TaskProceduresList.onAddProcedure = OnAddProcedure;
        TaskProceduresList.onRemoveProcedure = OnRemoveProcedure;
    }

    public void Create()
    {

        // A header is the only required field; nothing is sent without it.
        if (Headline.text.IsNullOrEmpty())
        {
            ToastManager.Show( "Please add a header", 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor);
            return;
        }
        Loading.SetActive(true);
        DateTime time = CreateTaskDateController.DueDate.ToUniversalTime();
        // MinValue is the date control's no-date marker, so it becomes null instead of a converted
        // time; any set date is sent in UTC.
        DateTime? dueDate = CreateTaskDateController.DueDate ==  DateTime.MinValue? (DateTime?)null : time;
        
        TaskData newTask = new TaskData()
        {
            CreatedBy = ApplicationConfig.ActiveUser,
            DueDate = dueDate,
            HeadLine = Headline.text,
            TaskBody = Body.text,
            AssignedTo = CreateTaskAssignedController.GetUsers(),
            AttachedProcedures = TaskProceduresList.GetAttachedProcedures(),
            AttachedProceduresIds = TaskProceduresList.GetAttachedProceduresIdentifiers(),
            AttachedComments = new List<TaskComment>(),
            ParentTask =parentTask !=null ? parentTask.TaskDataIdentifier : null
        };

        // The identifier is made on the client, so the task has one even when it is only stored
        // locally after a failed send.
        newTask.TaskDataIdentifier =  Guid.NewGuid().ToString();
        TasksNetworkManager.CreateTask(newTask).Then(taskData =>
        {
            // The form's procedures are copied back onto the returned task before it goes into the
            // list.
            taskData.AttachedProcedures = newTask.AttachedProcedures;
            taskData.AttachedProceduresIds = newTask.AttachedProceduresIds;
            
            TaskListController.Instance.AddTaskToList(taskData);
            if (!String.IsNullOrEmpty(taskData.ParentTask)) // is subtask
            {
                TaskController.Instance.AddSubTask(taskData);
            }
            GetComponent<Panel>().ClosePanel();
            Loading.SetActive(false);
            TaskListController.Instance.SaveLocalTasks();
            TaskListController.Instance.RefreshData();
        }).Finally(() =>
        {
            Loading.SetActive(false);
        }).Fail(() =>
        {
            Debug.Log("Failed");
            newTask.IsDirty = true;
            // On failure the task is added straight to UserTasks with IsDirty set, the same flag a
            // failed finish update sets.
            TaskListController.Instance.UserTasks.Add(newTask);

            TaskListController.Instance.SaveLocalTasks();
            TaskListController.Instance.RefreshData();
            GetComponent<Panel>().ClosePanel();
            Loading.SetActive(false);
        });
    }

    public void Open()
    {
       Open(null);
    }

    public void Open(TaskData parentTask)
    {
        panel.OpenPanel();
        
        // A parent with headline Plan gives the title "Create Subtask of Plan"; with no headline
        // the title is just "Create Subtask".
        if (parentTask != null)
        {
            var title = "Create Subtask";
            if (!String.IsNullOrEmpty(parentTask.HeadLine))
            {
                title += " of " + parentTask.HeadLine;
            }
            MainTitle.text = title;
        }
        else
        {
            MainTitle.text = "Create Task";
        }

        this.parentTask = parentTask;
        Loading.SetActive(false);
        CreateTaskDateController.ResetComponent();
        Body.text = "";
        Headline.text = "";
        // Resetting the child controls clears anything left from the last use of the form.
        TaskAssignTo.Close();
        CreateTaskAssignedController.SetUser(null);
        TaskProceduresList.SetProcedures(new List<SELVEVIK.Data.Procedure>());
    }

    public void CheckButton()
    {
    }


    public void SetOnline()
    {
        Offline.SetActive(false);
    }

    public void SetOffline()
    {
        Offline.SetActive(true);
    }


    public void OnPanelOpen()
    {
        // The lower toggle's visibility is saved on open and restored on close, so the open must
        // come first.
        lowerToggleOrigState = lowerToggle.activeSelf;
        lowerToggle.SetActive(false);
    }
    
    public void OnPanelClose()
    {
        lowerToggle.SetActive(lowerToggleOrigState);
    }

    public void OnAddProcedure(SELVEVIK.Data.Procedure procedure)
    {
        TaskProceduresList.AddProcedureToList(procedure);
    }

    /// <summary>
    /// The form's procedure list has already taken the procedure's row out; its view is refreshed
    /// so the header counts what is left. No task is saved: the form's task is not made yet.
    /// </summary>
    public void OnRemoveProcedure(SELVEVIK.Data.Procedure procedure)
    {
        TaskProceduresList.SetView();
        
    }
    
    public void SelectAssignees()
    {
        // The current assignee is passed in as the preselection.
        TaskAssignTo.Open(OnAssigneesSelected, CreateTaskAssignedController.GetUsers(),true,true);
    }

    private void OnAssigneesSelected(List<SELVEVIK.Data.Users.AppUser> users)
    {
        // Only the first returned user is kept; an empty list clears the assignee.
        if(users.Count > 0 )
            CreateTaskAssignedController.SetUser(users[0]);
        else
            CreateTaskAssignedController.SetUser(null);
    }
    
}
