/*
 * Confirmation modal that marks the open task deleted. Delete flags it IsDeleted and dirty with a
 * UTC LastUpdated, then sends it. On success it drops the task from the list, saves the local
 * tasks and leaves the panel through DeleteActiveTask. The spinner and the modal close either way.
 */
using System;
using UnityEngine;

public class TaskDelete : MonoBehaviour
{
    public GameObject ModalContainer;
    public TaskController Task;
    public GameObject Loading;

    public void Open()
    {
        ModalContainer.SetActive(true);
    }

    public void Close()
    {
        ModalContainer.SetActive(false);
    }

    public void Delete()
    {
        Loading.SetActive(true);
        var taskToDelete = TaskController.Instance.ActiveTask.TaskDataIdentifier;
        TaskController.Instance.ActiveTask.IsDeleted = true;
        TaskController.Instance.ActiveTask.LastUpdated = DateTime.UtcNow;
        TaskController.Instance.ActiveTask.IsDirty = true;
        TasksNetworkManager.UpdateTask(TaskController.Instance.ActiveTask).Then(() =>
        {
            TaskListController.Instance.RemoveTaskFromList(taskToDelete);
            TaskListController.Instance.SaveLocalTasks();
            Task.DeleteActiveTask();
        }).Finally(() =>
        {
            Loading.SetActive(false);
            Close();
        });
    }
}
