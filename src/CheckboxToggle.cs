/*
 * Checkbox that flips the active task's finished flag through TasksNetworkManager, showing a
 * spinner until the request settles and tinting the box by state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckboxToggle : MonoBehaviour
{
    private bool _isFinished = false;
    public Image CheckBox;
    public Color FinishedColor;
    public Color NotFinishedColor;
    public GameObject Loading;

    public void Toggle()
    {
        Loading.SetActive(true);

        // Sends the opposite of the shown state; on success the returned task is reloaded into the
        // task view and the list.
        TasksNetworkManager.UpdateFinished(TaskController.Instance.ActiveTask, !_isFinished).Then(task =>
        {
            TaskController.Instance.LoadTask(task, true);
            TaskListController.Instance.UpdateTaskInList(task);
        }).Fail(() =>
        {
            // On failure the task is flagged dirty and saved locally so the list keeps it; the
            // task view closes if the task is deleted.
            TaskController.Instance.ActiveTask.IsDirty = true;
            TaskListController.Instance.SaveLocalTasks();
            TaskListController.Instance.RefreshData();
            if (TaskController.Instance.ActiveTask.IsDeleted)
            {
                TaskController.Instance.OnCloseTask.Invoke();
            }
        }).Finally((() =>
        {
            Loading.SetActive(false);
        }));
    }

    /// <summary>
    /// Only records the state and the color; nothing is sent.
    /// </summary>
    public void Set(bool isFinished)
    {
        _isFinished = isFinished;


        CheckBox.color = _isFinished ? FinishedColor : NotFinishedColor;
    }
}
