/*
 * Draws one row of the subtasks list with a title, assignee icons and a completion toggle;
 * clicking the row opens the subtask through the owning TaskSubtasksList's TaskController.
 */
using System.Collections.Generic;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskSubtaskLine : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private GameObject usersListContainer;

    [SerializeField]
    private Toggle statusToggle;

    [SerializeField]
    private Image statusToggleImg;

    private TaskData taskData;

    private List<UserIconUi> userIconUis = new List<UserIconUi>();

    /// <summary>
    /// Must be set before SetFromTask, which builds the icons through subtasksList.taskController.
    /// </summary>
    public TaskSubtasksList subtasksList { private get; set; }

    public Color statusToggleImgOffClr = Color.white;

    public Color statusToggleImgOnClr;

    private void ClearIcons()
    {
        foreach(var icon in userIconUis)
        {
            Destroy(icon.gameObject);
        }
        userIconUis.Clear();
    }

    public void SetFromTask(TaskData task)
    {
        taskData = task;

        titleText.text = task.HeadLine;

        // Old icons are destroyed first, so repeated calls do not stack them.
        ClearIcons();
        foreach (var user in task.AssignedTo)
        {
            var userIconInstance = subtasksList.taskController.GenUserIcon(user, usersListContainer.transform);
            userIconUis.Add(userIconInstance);
        }

        // Set without notification, so loading a task does not trigger OnStatusToggleClick and
        // send an update.
        statusToggle.SetIsOnWithoutNotify(task.IsCompleted);
        UpdateStatusToggleColor();
    }

    public void OnClick()
    {
        subtasksList.taskController.LoadSubTask(taskData);
    }

    public void OnStatusToggleClick(bool val)
    {
        // Requests the opposite of the task's current IsCompleted. The color follows the toggle at
        // once without waiting for the reply, and a failure is only logged.
        TasksNetworkManager.UpdateFinished(taskData, !taskData.IsCompleted)
            .Then((task) => Debug.Log($"Subtask status changed to {taskData.IsCompleted}"))
            .Fail(() => Debug.LogError("Failed to update subtask status"));

        UpdateStatusToggleColor();
    }

    private void UpdateStatusToggleColor()
    {
        statusToggleImg.color = statusToggle.isOn ? statusToggleImgOnClr : statusToggleImgOffClr;
    }
}
