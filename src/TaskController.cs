/*
 * Drives the task detail panel. It holds the task being shown, fills the headline, body, avatar,
 * assignees, due date, checklist, subtasks, procedures and comments from it, and sends edits
 * through TasksNetworkManager. Most edit handlers change ActiveTask in place, send it with
 * UpdateTask, and on success call LoadTask with the returned task, which replaces ActiveTask and
 * redraws the panel. Subtask navigation keeps a stack whose bottom is the task opened first and
 * whose top is the one shown, and the back button pops it before it closes the panel. Awake wires
 * the child controllers' callbacks and caches the lock button image that SetData later needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using uPromise;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;

public class TaskController : MonoBehaviour
{
    public UnityEvent OnCloseTask;
    /// <summary>
    /// Set in Awake. TaskCommentsController and TaskDelete reach the open task through it.
    /// </summary>
    public static TaskController Instance;
    public TaskData ActiveTask;
    public TMPro.TMP_InputField Headline;
    public GameObject Assigned;
    public TMPro.TextMeshProUGUI AssignedBy;
    public TMPro.TextMeshProUGUI AssignedByHeadLine;
    public Image Avatar;
    public TMPro.TextMeshProUGUI AssignedByInitials;
    public TMPro.TMP_InputField TaskBody;
    public CheckboxToggle CheckboxToggle;
    public RectTransform ScrollRectContent;
    public GameObject Menu;
    public GameObject Offline;
    public TaskDueDateController TaskDueDateController;
    public TaskProceduresList TaskProceduresList;
    public TaskCommentsController TaskCommentsController;
    public TaskAssignTo TaskAssignTo;
    public Sprite NoUserIcon;
    public Panel panel;
    public UserIconUi UserIconPrefab;
    public List<GameObject> AllUsersIcons;
    public GameObject AddUserIcon;
    public UnityEventBool CanEditEventBool;
    public bool IsOpen;

    public Button lockBtn;
    private Image lockBtnImg;
    public Sprite lockBtnUnlockedSprite;
    public Sprite lockBtnLockedSprite;

    public TaskChecklist checklist;
    public SelectProcedurePrefab selectProcedure;

    [SerializeField] private TaskSubtasksList subTasks;

    /// <summary>
    /// Empty until a subtask is opened. After that it holds the root task at the bottom and the
    /// task being shown on top.
    /// </summary>
    private Stack<TaskData> subTasksStack = new Stack<TaskData>();

    private void Awake()
    {
        Instance = this;
        // The image is cached so UpdateLockPermissions can swap between the locked and unlocked
        // sprites.
        lockBtn.TryGetComponent(out lockBtnImg);
        subTasks.taskController = this;
        TaskDueDateController.OnDateChanged.AddListener(UpdateDate);
        // These are plain delegate assignments, so they replace any handler set earlier rather
        // than adding to it.
        TaskProceduresList.onAddProcedure = AddProcedure;
        TaskProceduresList.onRemoveProcedure = OnRemoveProcedure;

        checklist.taskController = this;

        checklist.OnChange.AddListener(UpdateChecklistAndSaveData);
    }

    public void MarkTaskDirty()
    {
        ActiveTask.IsDirty = true;
    }

    public void Open(TaskData taskData)
    {
        IsOpen = true;
        // updateList is false because opening a task changes nothing that the list entry shows.
        LoadTask(taskData,false);
        panel.OpenPanel();
        TaskAssignTo.Close();
    }

    public void OnClose()
    {
        IsOpen = false;
        ActiveTask = null;
        // Clearing the stack lets the next Open start a fresh navigation from its own root.
        subTasksStack.Clear();
    }

    public void OnBackClick()
    {
        // Back first steps out of a subtask, and the panel closes only when CloseSubTask reports
        // there is no task left to return to.
        if (!CloseSubTask())
        {
            panel.ClosePanel();
        }
    }

    /// <summary>
    /// Sends ActiveTask without reloading it; the result is only logged.
    /// </summary>
    public void SaveTask()
    {
        TasksNetworkManager.UpdateTask(ActiveTask).Then(() =>
        {
            Debug.Log("Task saved");
        }).Fail(error =>
        {
            Debug.LogError($"Failed to save task {error}");
        });
    }
    
    public void LoadSubTask(TaskData task)
    {
        // The current task is pushed only on the first descent, which records the root. Opening A,
        // then subtask B, then C gives the stack A, B, C.
        if (subTasksStack.Count == 0)
        {
            subTasksStack.Push(ActiveTask);
        }
        
        subTasksStack.Push(task);
        Debug.Log($"Loading subtask, tot: {subTasksStack.Count}");
        LoadTask(task,false);
    }

    /// <summary>
    /// With the stack A, B, C it pops C and loads B. With A, B it pops B and loads A. With only A
    /// it pops A, finds the stack empty and returns false, so the panel closes.
    /// </summary>
    private bool CloseSubTask()
    {
        if(subTasksStack.Count > 0)
        {
            subTasksStack.Pop(); //remove the active task
            if (subTasksStack.Count > 0)
            {
                var nextTask = subTasksStack.Peek();
                Debug.Log($"Closing subtask, tot: {subTasksStack.Count}");
                if (nextTask != null)
                {
                    LoadTask(nextTask,false);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Changes only the local list and redraws it; no network call is made here.
    /// </summary>
    public void AddSubTask(TaskData taskData)
    {
        ActiveTask.subTasks.Add(taskData);
        subTasks.Populate(ActiveTask.subTasks);
    }

    public void DeleteActiveTask()
    {
        // The task is removed from its parent's subtask list only when it has a parent id that
        // TaskListController knows. OnBackClick then returns to that parent or closes the panel.
        if (!String.IsNullOrEmpty(ActiveTask.ParentTask) &&
            TaskListController.Instance.taskIds.ContainsKey(ActiveTask.ParentTask))
        {
            TaskListController.Instance.taskIds[ActiveTask.ParentTask].subTasks.Remove(ActiveTask);
        }
        OnBackClick();
    }

    public void RemSubTaskFromList(TaskData taskData)
    {
        subTasks.Populate(ActiveTask.subTasks);
    }

    /// <summary>
    /// Other methods call this after a server round trip, passing the returned task. updateList
    /// also refreshes the task's entry in the list view.
    /// </summary>
    public void LoadTask(TaskData taskData, bool updateList = true)
    {
        Debug.Log("Loading Task");
        ActiveTask = taskData;
        TaskListController.Instance.UpdateSubTaskData(taskData);
        if(updateList)
            TaskListController.Instance.UpdateTaskInList(taskData);
        SetData();
        TaskCommentsController.SetComments(taskData.AttachedComments);
        
        // When the loaded procedure objects and the id list differ in count, the procedures are
        // fetched first and drawn in the callback. Otherwise the cached objects are drawn at once.
        if(ActiveTask.AttachedProcedures.Count != ActiveTask.AttachedProceduresIds.Count)
        {
            ActiveTask.GetProcedures(() =>
            {
                TaskProceduresList.LoadProcedures(ActiveTask.AttachedProcedures);
            });
        }
        else
        {
            TaskProceduresList.LoadProcedures(ActiveTask.AttachedProcedures);
        }
    }

    /// <summary>
    /// Copies ActiveTask into every widget. ToggleLockState calls it again so the lock sprite and
    /// the edit permissions follow IsLocked.
    /// </summary>
    private void SetData()
    {
        Headline.text = ActiveTask.HeadLine;
        TaskBody.text = ActiveTask.TaskBody;
        SetAvatar(ActiveTask.CreatedBy);
        subTasks.Populate(ActiveTask.subTasks);
        // Only the task's creator can press the lock button.
        lockBtn.interactable = ActiveTask.CreatedBy.IsActiveUser();
        UpdateLockPermissions();
        CheckboxToggle.Set(ActiveTask.IsCompleted);
        // A missing due date becomes DateTime.MinValue, which TaskDueDateController shows as "Not
        // Set".
        TaskDueDateController.SetDate(ActiveTask.DueDate.GetValueOrDefault());
        // Existing icons are destroyed before redrawing so that repeated loads do not pile up
        // assignee icons.
        Functions.DestroyList(AllUsersIcons);
        foreach (var user in ActiveTask.AssignedTo)
        {
            CreateUserIcon(user);
        }

        checklist?.SetFromData(ActiveTask);
    }

    public void CreateUserIcon(AppUser userRef)
    {
        // Icons are created beside the template and moved to the front of that row.
        var go = GenUserIcon(userRef,UserIconPrefab.transform.parent);
        go.transform.SetAsFirstSibling();
        AllUsersIcons.Add(go.gameObject);
    }

    public UserIconUi GenUserIcon(AppUser userRef, Transform parent, UnityAction cb = null)
    {
        GameObject go = Instantiate(UserIconPrefab.gameObject, parent);
        // Instantiate copies the template's active state, so the clone is activated explicitly and
        // its scale is reset to one.
        go.SetActive(true);
        go.transform.localScale = Vector3.one;
        var icon = go.GetComponent<UserIconUi>();
        icon.Draw(userRef);
        return icon;
    }


    /// <summary>
    /// One switch for every editing control. CanEditEventBool lets other listeners follow the same
    /// state.
    /// </summary>
    public void SetPermission(bool isEditable)
    {
        Headline.readOnly = !isEditable;
        Headline.interactable = isEditable;
        TaskBody.readOnly = !isEditable;
        TaskBody.interactable = isEditable;
        Menu.SetActive(isEditable);
        TaskAssignTo.Intractable = isEditable;
        TaskProceduresList.IsProceduresEditable = isEditable;
        AddUserIcon.SetActive(isEditable);
        TaskDueDateController.SetEnabled(isEditable);
        CanEditEventBool.Invoke(isEditable);
        subTasks.SetEditable(isEditable);
        checklist?.SetEditable(isEditable);
    }

    public void SetAvatar(AppUser user)
    {
        if (user != null)
        {
            Functions.SetAvatar(user, Avatar, AssignedByInitials);
            AssignedBy.text = user.GetFullName();
        }
        else
        {
            // With no creator, a magenta-tinted placeholder icon and "Not Set" are shown.
            Avatar.sprite = NoUserIcon;
            Avatar.color = Color.magenta;
            AssignedByInitials.text = "";
            AssignedBy.text = "Not Set";
        }
    }

    public void ResetScroll()
    {
        // Setting y to 0 scrolls the content back to the top and keeps its horizontal position.
        ScrollRectContent.anchoredPosition = new Vector2(ScrollRectContent.anchoredPosition.x, 0f);
    }

    public void Reload(Action closeSpinner)
    {
        // Fetches a fresh copy of the task. Finally runs after both success and failure, so the
        // spinner closes either way.
        TasksNetworkManager.GetTask(ActiveTask).Then(taskData =>
        {
            LoadTask(taskData,true);
        }).Fail(() =>
        {
        }).Finally((() =>
            {
                closeSpinner?.Invoke();
            })
        );
    }
    public void AddComment(string Comment)
    {
        var comment = new TaskComment
        {
            Body = Comment,
            CreatedBy = ApplicationConfig.ActiveUser,
            CreatedIn = DateTime.Now
        };
        // On success the server's comment list replaces the local one and everything is redrawn.
        TasksNetworkManager.AddComment(ActiveTask, comment).Then(task =>
        {
            ActiveTask.AttachedComments = task;
            TaskListController.Instance.SaveLocalTasks();
            TaskCommentsController.SetComments(ActiveTask.AttachedComments);
        }).Fail(() =>
        {
            // If the send fails, the comment is kept locally as unsynced, the task is marked dirty
            // with a new LastUpdated, it is saved locally, and only this one row is added.
            comment.Synced = false;
            ActiveTask.IsDirty = true;
            ActiveTask.LastUpdated = DateTime.Now;
            ActiveTask.AttachedComments.Add(comment);
            TaskListController.Instance.SaveLocalTasks();
            TaskCommentsController.InstantiateComment(comment);
        });
    }

    public void UpdateDate(DateTime newDate)
    {
        // DateTime.MinValue, which the picker's clear path produces, is stored as no due date.
        ActiveTask.DueDate = newDate != DateTime.MinValue ? newDate : (DateTime?)null;
        TasksNetworkManager.UpdateTask(ActiveTask).Then(task => { LoadTask(task,true); }).Fail(error =>
        {
            // A "Deleted" error means the task no longer exists on the server, so OnCloseTask lets
            // listeners close the view. The other edit handlers react the same way.
            if (error.ToString() == "Deleted")
            {
                OnCloseTask.Invoke();
            }
        });
    }

    public void EditHeadline(string headline)
    {
        // A headline made only of spaces, such as "   ", becomes empty and is rejected: the field
        // is restored and nothing is sent.
        if (headline.Replace(" ", "").IsNullOrEmpty())
        {
            Headline.text = ActiveTask.HeadLine;
            return;
        }
        ActiveTask.HeadLine = headline;
        TasksNetworkManager.UpdateTask(ActiveTask).Then(task => { LoadTask(task,true); }).Fail(error =>
        {
            if (error.ToString() == "Deleted")
            {
                OnCloseTask.Invoke();
            }
        });
    }

    public void EditBody(string body)
    {
        ActiveTask.TaskBody = body;
        TasksNetworkManager.UpdateTask(ActiveTask).Then((task) => { LoadTask(task,true); }).Fail(error =>
        {
            if (error.ToString() == "Deleted")
            {
                OnCloseTask.Invoke();
            }
        });
    }

    public void EditUser(AppUser user)
    {
        // An assignee whose id is already in the list is ignored, so choosing the same user twice
        // sends nothing.
        if (ActiveTask.AssignedTo.Find(appUser => appUser.id == user.id) == null)
        {
            ActiveTask.AssignedTo.Add(user);
            TasksNetworkManager.UpdateTask(ActiveTask).Then((task) => { LoadTask(task,true); });
        }
    }

    public void UpdateTask()
    {
        TasksNetworkManager.UpdateTask(ActiveTask).Then((task) => { LoadTask(task,true); });
    }

    public void DeleteUser(AppUser user)
    {
        ActiveTask.AssignedTo.RemoveAll(appUser => appUser.id == user.id);
        TasksNetworkManager.UpdateTask(ActiveTask).Then((task) => { LoadTask(task,true); }).Fail(error =>
        {
            if (error.ToString() == "Deleted")
            {
                OnCloseTask.Invoke();
            }
        });
    }

    /// <summary>
    /// Rebuilds both the procedure objects and their ids from the list UI. It only marks the task
    /// dirty and does not send it.
    /// </summary>
    public void onProceduresChanged()
    {
        ActiveTask.AttachedProcedures = TaskProceduresList.GetAttachedProcedures();
        ActiveTask.AttachedProceduresIds = TasksNetworkManager.GetProceduresIds(ActiveTask.AttachedProcedures);
        ActiveTask.IsDirty = true;
    }

    public void DeleteProcedure(string id)
    {
        ActiveTask.AttachedProcedures.RemoveAll(procedure => procedure.id == id);
        TasksNetworkManager.UpdateTask(ActiveTask).Then((task) => { LoadTask(task,true); }).Fail(error =>
        {
            if (error.ToString() == "Deleted")
            {
                OnCloseTask.Invoke();
            }
        });
    }

    public void OnRemoveProcedure(SELVEVIK.Data.Procedure procedure)
    {
        // Removing both the object and its identifier keeps the two counts equal, so the next
        // LoadTask draws procedures without fetching them again.
        ActiveTask.AttachedProcedures.Remove(procedure);
        ActiveTask.AttachedProceduresIds.Remove(procedure.ProcedureIdentifier);
        UpdateTask();
    }

    public void AddProcedure(SELVEVIK.Data.Procedure procedure)
    {
        // Unpublished procedures, and procedures whose identifier is already attached, are
        // ignored.
        if (!procedure.IsPublished ||
            TaskProceduresList.GetAttachedProceduresIdentifiers().Contains(procedure.ProcedureIdentifier))
        {
            return;
        }
        ActiveTask.AttachedProcedures.Add(procedure);
        TasksNetworkManager.UpdateTask(ActiveTask).Then(task =>
            {
                // Procedures on the returned task are fetched before it is loaded, so the list can
                // show them.
                task.GetProcedures(() =>
                {
                    LoadTask(task, true);
                });
            }).Fail(error =>
            {
                ActiveTask.IsDirty = true;
                if (error.ToString() == "Deleted")
                {
                    OnCloseTask.Invoke();
                }
                // Invoke by name runs ReloadActive after one second, which redraws ActiveTask,
                // including the procedure added locally.
                Invoke(nameof(ReloadActive),1f);
            });
    }

    public void ReloadActive()
    {
        LoadTask(ActiveTask,true);
    }

    public void SetOffline()
    {
        Offline.SetActive(true);
    }

    public void SetOnline()
    {
    }

    public void ToggleLockState()
    {
        // The lock is flipped locally and redrawn before the server answers. On success the
        // server's value wins. On failure only a log entry is written and the local flip stays.
        ActiveTask.IsLocked = !ActiveTask.IsLocked;
        SetData();
        TasksNetworkManager.LockTaskToggle(ActiveTask.TaskDataIdentifier).Then(taskData =>
        {
            ActiveTask.IsLocked = taskData.IsLocked;
            SetData();
            Debug.Log($"Lock Task changed to: {taskData.IsLocked}");
        }).Fail(e =>
        {
            Debug.LogError("Failed to lock task: "+e);
        });
    }

    private void UpdateLockPermissions()
    {
        lockBtnImg.sprite = ActiveTask.IsLocked ? lockBtnLockedSprite : lockBtnUnlockedSprite;
        // Editing is allowed when the task is unlocked or the viewer created it. A locked task
        // viewed by another user gives SetPermission(false).
        SetPermission(!ActiveTask.IsLocked || ActiveTask.CreatedBy.IsActiveUser());
    }

    public void OnTextChange()
    {
        // Rebuilds the layout right away so the scroll content resizes to the new text in this
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ScrollRectContent.transform as RectTransform);
    }

    public void SelectUser()
    {
        TaskAssignTo.Open(true);
    }

    public void SelectAssignees()
    {
        // The picker starts from the current assignees, and its callback replaces the whole list.
        TaskAssignTo.Open((OnAssigneesSelected), ActiveTask.AssignedTo);
    }

    void OnAssigneesSelected(List<AppUser> users)
    {
        Debug.Log(users);
        ActiveTask.AssignedTo = users;
        TasksNetworkManager.UpdateTask(ActiveTask).Then((task) => { LoadTask(task,true); });
    }

    public void UpdateChecklistAndSaveData()
    {
        // When the checklist is missing or disabled, the title and the items are both stored as
        // null.
        ActiveTask.ChecklistTitle = checklist && checklist.isEnabled ? checklist.GetTitle() : null;
        ActiveTask.checklistItems = checklist && checklist.isEnabled ? checklist.GetItemsData() : null;
        SaveTask();
    }
}
