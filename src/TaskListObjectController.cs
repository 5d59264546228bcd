/*
 * Shows one task as a list row and opens that task in TaskController when the row is clicked.
 */
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskListObjectController : MonoBehaviour
{
    public TextMeshProUGUI Header;
    public TextMeshProUGUI SubHeader;
    public TextMeshProUGUI DateText;
    public Image CheckBox;
    public Color NotCleared;
    public Color Cleared;

    public TaskData Task;

    /// <summary>
    /// Stores the task for OpenTask and fills the row from it. It reads CreatedBy.Name, so the task
    /// must have a creator; the check box uses Cleared when IsCompleted is true.
    /// </summary>
    public void SetData(TaskData taskData)
    {
        Task = taskData;
        Header.text = taskData.HeadLine;
        SubHeader.text = "Assigned by " + taskData.CreatedBy.Name;
        DateText.text = Functions.GetDaysAgo(taskData.CreatedIn);
        CheckBox.color = taskData.IsCompleted ? Cleared : NotCleared;
    }

    public void OpenTask()
    {
        TaskController.Instance.Open(Task);
    }
}
