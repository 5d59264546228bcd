/*
 * Keeps the signed-in user's task list by merging server tasks with a copy cached on disk, and
 * shows a filtered, sorted view through TaskListAdapter. GetTasksFromServer merges each server
 * task into UserTasks with DiffTaskData, or reloads the cached file if the request fails. Both
 * paths then run PopulateTaskData, which syncs dirty tasks, rebuilds subtask links, refreshes the
 * view, updates the badges and writes the cache. UserTasks is the shared working list, and taskIds
 * indexes it by TaskDataIdentifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Popups;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using TMPro;
using UnifiedIO;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;

public enum TaskListMode
{
    All,
    CreatedByMe,
    AssignedToMe
}

public enum TaskCompleteFilter
{
    All,
    Open,
    Closed
}

public class TaskListController : MonoBehaviour
{
    public static TaskListController Instance;
    
    public TaskListMode ListMode;
    public TaskCompleteFilter CompleteFilter;
    public TaskListAdapter TaskListAdapter;
    public TaskListAdapter TaskListGridAdapter;
    public Panel panel;
    public bool DebugMode;

    public List<TaskData> LocalTaskData;
    /// <summary>
    /// Working list of every task, including deleted, archived and subtask entries; RefreshData
    /// filters it for display and SaveLocalTasks writes it whole.
    /// </summary>
    public List<TaskData> UserTasks;

    public GameObject TaskListObjectPrefab;
    public GameObject TaskListObjectPrefabGrid;
    public Transform ListContent;
    public GameObject Spinner;
    public GameObject Offline;

    public bool IsOnline;
    /// <summary>
    /// Counts tasks that are new or newer on the server during one fetch; it is reset at the start
    /// of GetTasksFromServer and pushed to the badges by UpdateCounters.
    /// </summary>
    public int NewTaskNotificationCounter = 0;

    public NotificationCounter[] AllTaskNotificationCounters;

    private void Awake()
    {
        Instance = this;
        TryGetComponent<Panel>(out panel);
    }

    public void GetTasks() => GetTasksFromServer();

    public void SetOpen(bool state) => panel.SetState(state);

    /// <summary>
    /// Builds a fresh list instead of reusing the old one, and unlike GenSubTasksData it leaves out
    /// deleted and archived children.
    /// </summary>
    public void UpdateSubTaskData(TaskData toUpdateTask)
    {
        toUpdateTask.subTasks = new List<TaskData>();

        foreach (var t in UserTasks)
        {
            if (!string.IsNullOrEmpty(t.ParentTask) && toUpdateTask.TaskDataIdentifier == t.ParentTask && !t.IsDeleted && t.IsArchive == false)
            {
                toUpdateTask.subTasks.Add(t);
            }
        }
    }

    public Dictionary<string, TaskData> taskIds = new Dictionary<string, TaskData>();

    /// <summary>
    /// Runs in two passes: the first indexes every task and clears its subtask list, so the second
    /// can attach a child even when its parent comes later in UserTasks. If an identifier repeats,
    /// the last task with it stays in the index.
    /// </summary>
    private void GenSubTasksData()
    {
        taskIds.Clear();

        foreach (var t in UserTasks)
        {
            taskIds[t.TaskDataIdentifier] = t;
            t.subTasks.Clear();
        }

        foreach (var t in UserTasks)
        {
            if (!string.IsNullOrEmpty(t.ParentTask))
            {
                if (taskIds.ContainsKey(t.ParentTask))
                {
                    taskIds[t.ParentTask].subTasks.Add(t);
                }
                else
                {
                    // A child whose parent is not in UserTasks is only logged and stays
                    // unattached.
                    Debug.LogWarning($"Couldn't find {t.ParentTask}");
                }
            }
        }
    }

    /// <summary>
    /// Filters by ownership, then by completion, then drops deleted, archived and subtask entries,
    /// so only top-level tasks reach the adapter.
    /// </summary>
    public void RefreshData()
    {
        var filteredTasks = UserTasks;

        switch (ListMode)
        {
            // A task is kept if the active user created it or is in its AssignedTo; a task with a
            // null CreatedBy can pass only through the assignment check.
            case TaskListMode.All:
                filteredTasks = UserTasks.Where(data =>
                    (data.CreatedBy != null && data.CreatedBy.id == ApplicationConfig.ActiveUser.id)
                    ||
                    data.AssignedTo.FindAll(user => user.id == ApplicationConfig.ActiveUser.id).Count > 0).ToList();
                break;
            case TaskListMode.CreatedByMe:
                filteredTasks = UserTasks.Where(data =>
                    (data.CreatedBy != null && data.CreatedBy.id == ApplicationConfig.ActiveUser.id)).ToList();
                break;
            case TaskListMode.AssignedToMe:
                filteredTasks = filteredTasks.Where(data =>
                    data.AssignedTo.FindAll(user => user.id == ApplicationConfig.ActiveUser.id).Count > 0).ToList();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        switch (CompleteFilter)
        {
            case TaskCompleteFilter.Open:
                filteredTasks = filteredTasks.Where(data => !data.IsCompleted).ToList();
                // Open and Closed narrow by IsCompleted and then jump into the All case, so the
                // shared filtering, sorting and SetData run for every filter value.
                goto case TaskCompleteFilter.All;
            case TaskCompleteFilter.Closed:
                filteredTasks = filteredTasks.Where(data => data.IsCompleted).ToList();
                goto case TaskCompleteFilter.All;
            case TaskCompleteFilter.All:
                filteredTasks = filteredTasks.Where(data => !data.IsDeleted && data.IsArchive == false && string.IsNullOrEmpty(data.ParentTask)).ToList();
                // OrderBy followed by Reverse puts the newest CreatedIn first; tasks created on
                // days 1, 3 and 2 come out as 3, 2, 1.
                filteredTasks = filteredTasks.OrderBy(data => data.CreatedIn).Reverse().ToList();
                
                TaskListAdapter.SetData(filteredTasks);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void SetListMode(int mode)
    {
        // 0, 1 and 2 map to All, CreatedByMe and AssignedToMe; any other value makes RefreshData
        // throw ArgumentOutOfRangeException.
        ListMode = (TaskListMode) mode;
        RefreshData();
    }

    public void SetCompleteFilter(int mode)
    {
        CompleteFilter = (TaskCompleteFilter) mode;
        RefreshData();
    }

    public void GetLocalTaskData()
    {
        // The file key is the user id plus "_Tasks", which is the same key SaveLocalTasks writes.
        var tasksKey = ApplicationConfig.ActiveUser.id + "_Tasks";
        try
        {
            // If there is no cached file, UserTasks is left as it was; a read or parse error is
            // logged and also leaves it unchanged.
            if (File.Exists(tasksKey))
            {
                var tasksData = File.ReadText(tasksKey);

                LocalTaskData = JsonConvert.DeserializeObject<List<TaskData>>(tasksData);

                UserTasks = LocalTaskData;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Identifiers returned by the server; CheckForUnSyncedTasks uses them to spot tasks the server
    /// no longer has.
    /// </summary>
    private List<string> serverTaskIds = new List<string>();

    public void GetTasksFromServer()
    {
        NewTaskNotificationCounter = 0;

        TasksNetworkManager.GetRelevantTasks()
            .Then(tasks =>
            {
                IsOnline = true;

                foreach (var t in tasks)
                {
                    serverTaskIds.Add(t.TaskDataIdentifier);

                    var localData = UserTasks.Find(data => data.TaskDataIdentifier == t.TaskDataIdentifier);

                    // A known task is merged with DiffTaskData. If the server copy is marked
                    // deleted, it replaces the local entry outright, so the deletion wins over
                    // local edits.
                    if (localData != null)
                    {
                        if (!t.IsDeleted)
                        {
                            var toUpdateTask = DiffTaskData(localData, t);
                            var index = UserTasks.IndexOf(localData);
                            UserTasks[index] = toUpdateTask;
                            
                            localData.AttachedComments = localData.AttachedComments.OrderBy(comment => comment.CreatedIn)
                                .ToList();
                        }
                        else
                        {
                            var index = UserTasks.IndexOf(localData);
                            UserTasks[index] = t;
                        }
                    }
                    else
                    {
                        //new data from server;
                        UserTasks.Add(t);
                        NewTaskNotificationCounter++;
                        
                        // The cache is saved again once this task's procedures have been fetched.
                        t.GetProcedures(()=>SaveLocalTasks());
                    }
                }

                PopulateTaskData();
            })
            .Fail(() =>
            {
                // When offline, the cached file replaces UserTasks, and the badges show zero
                // because the counter was reset above.
                IsOnline = false;
                GetLocalTaskData();

                PopulateTaskData();
            });
    }

    private void PopulateTaskData()
    {
        // Tasks marked deleted by the sync step are stored by the final SaveLocalTasks, and
        // subtask links are rebuilt before the view is redrawn.
        CheckForUnSyncedTasks();
        GenSubTasksData();
        RefreshData();
        UpdateCounters(NewTaskNotificationCounter);
        SaveLocalTasks();
    }

    public void CheckForUnSyncedTasks()
    {
        foreach (var task in UserTasks)
        {
            if (task.IsDirty)
            {
                // Each dirty task is sent on its own. The callbacks run later, so PopulateTaskData
                // may save before they arrive; that is why each callback saves again.
                TasksNetworkManager.UpdateTask(task)
                    .Then(data =>
                    {
                        task.IsDirty = false;
                        SaveLocalTasks();
                    })
                    .Fail((error) =>
                    {
                        // A failure whose text is "Deleted" marks the task deleted and stops
                        // retrying it. Any other failure leaves it dirty, so the next fetch sends
                        // it again.
                        if (error.ToString() == "Deleted")
                        {
                            task.IsDirty = false;
                            task.IsDeleted = true;
                            SaveLocalTasks();
                        }
                    });
            }

            // Only when online, because offline serverTaskIds does not reflect the server; a
            // dirty task is not on the server yet and is being synced above.
            else if (IsOnline && !serverTaskIds.Contains(task.TaskDataIdentifier))
            {
                task.IsDirty = false;
                task.IsDeleted = true;
                SaveLocalTasks();
            }
        }
    }

    public void UpdateCounters(int n)
    {
        foreach (var c in AllTaskNotificationCounters)
        {
            c.SetCounter(n);
        }
    }

    public void SaveLocalTasks()
    {
        var tasksKey = ApplicationConfig.ActiveUser.id + "_Tasks";
        // Deleted and archived tasks are written too, so their flags survive a restart.
        var taskData = JsonConvert.SerializeObject(UserTasks);
        File.WriteText(tasksKey, taskData);
    }

    /// <summary>
    /// Keeps the copy with the later LastUpdated and merges in the other copy's comments, matched
    /// by _id; a matched comment is overwritten only when the other copy's CreatedIn is later. With
    /// local 10 and remote 12 the remote branch runs; with local 12 and remote 10 the local copy is
    /// kept and marked IsDirty.
    /// </summary>
    public TaskData DiffTaskData(TaskData localTask, TaskData remoteTask)
    {
        // Starts as the same object as localTask, so the local-newer branch edits the local task
        // in place.
        TaskData toUpdateTask = localTask;

        if (localTask.LastUpdated > remoteTask.LastUpdated)
        {
            foreach (var comment in remoteTask.AttachedComments)
            {
                var buildInComment = toUpdateTask.AttachedComments.Find(c => c._id == comment._id);

                if (buildInComment != null)
                {
                    if (comment.CreatedIn > buildInComment.CreatedIn)
                    {
                        buildInComment.Init(comment);
                    }
                }
                else
                {
                    toUpdateTask.AttachedComments.Add(comment);
                }
            }

            // Marked dirty so the next CheckForUnSyncedTasks sends the local edits to the server.
            toUpdateTask.IsDirty = true;
        }
        else if (remoteTask.LastUpdated > localTask.LastUpdated)
        {
            NewTaskNotificationCounter++;

            toUpdateTask = remoteTask;

            foreach (var comment in localTask.AttachedComments)
            {
                var buildInComment = toUpdateTask.AttachedComments.FindAll(c => c._id == comment._id);

                if (buildInComment.Count > 0)
                {
                    if (comment.CreatedIn > buildInComment[0].CreatedIn)
                    {
                        buildInComment[0].Init(comment);
                    }
                }
                else
                {
                    toUpdateTask.AttachedComments.Add(comment);
                }
            }

            if(!toUpdateTask.IsDeleted)
            {
                // Procedures are fetched again only for tasks that are not deleted, and the cache
                // is saved once they arrive.
                toUpdateTask.GetProcedures(() => SaveLocalTasks());
            }
       
        }
        else
        {
            // Equal timestamps mean both copies agree, so no sync is pending.
            toUpdateTask.IsDirty = false;
            return toUpdateTask;
        }

        return toUpdateTask;
    }

    public void SortList()
    {
        RefreshData();
    }

    public void OnStartLoading()
    {
        ListContent.gameObject.SetActive(false);
        Spinner.SetActive(true);
    }

    public void OnEndLoading()
    {
        if (!ListContent.gameObject.activeSelf)
            ListContent.gameObject.SetActive(true);

        Spinner.SetActive(false);
    }

    public void AddTaskToList(TaskData task)
    {
        // Adds the task to the list and index without redrawing or saving; it shows after the next
        // RefreshData.
        UserTasks.Add(task);

        taskIds[task.TaskDataIdentifier] = task;
    }

    public void UpdateTaskInList(TaskData task)
    {
        var toUpdateTask = UserTasks.Find(data => data.TaskDataIdentifier == task.TaskDataIdentifier);

        if (toUpdateTask != null)
        {
            // Replaces the entry matched by identifier, then redraws and writes the cache; an
            // unknown identifier is only logged.
            UserTasks[UserTasks.IndexOf(toUpdateTask)] = task;
            taskIds[task.TaskDataIdentifier] = task;

            RefreshData();
            SaveLocalTasks();
        }
        else
        {
            Debug.LogError("Task " + task.TaskDataIdentifier + ", " + task.HeadLine + " not found in list!");
        }
    }

    public void RemoveTaskFromList(String taskDataIdentifier)
    {
        RefreshData();
    }

    public void SetOffline()
    {
        Offline.SetActive(true);
    }

    public void SetOnline()
    {
    }

    public void OnAddTaskClick()
    {
        CreateTaskController.Instance.Open();
    }
}
