/*
 * Shows a task's due date as a relative label plus a full local timestamp, and raises
 * OnDateChanged when the date comes from the picker.
 */
using System;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A concrete serializable subclass lets the DateTime event be wired in the Inspector.
/// </summary>
[Serializable]
public class UnityEventDateTime : UnityEngine.Events.UnityEvent<DateTime> {}

public class TaskDueDateController : MonoBehaviour
{
    public TMPro.TextMeshProUGUI DueDate;
    public TMPro.TextMeshProUGUI DueDateFullDate;
    public GameObject Container;
    public DateTime dueDateDate;
    public UnityEventDateTime OnDateChanged;

    private Button button;
    private void Awake()
    {
        TryGetComponent(out button);
    }

    public void SetEnabled(bool enabled)
    {
        button.enabled = enabled;
    }

    public void OnDateChosen(DateTime date)
    {
        SetDate(date,true);
    }
    
    /// <summary>
    /// callCb is true only for dates picked by the user, so loading a task never raises
    /// OnDateChanged.
    /// </summary>
    public void SetDate(DateTime taskDueDate, bool callCb = false)
    {
        dueDateDate = taskDueDate;
        // A date more than 3650 days in the past, such as DateTime.MinValue, counts as no date.
        // The callback still fires so that clearing the date gets saved.
        if (taskDueDate.Subtract(DateTime.Now).Days < -3650)
        {
            DueDate.text = "Not Set";
            if(DueDateFullDate)
                DueDateFullDate.text = "";
            if (callCb)
            {
                OnDateChanged?.Invoke(taskDueDate);
            }
            return;
        }
        
        if(DueDateFullDate)
        {
            DueDateFullDate.text  =taskDueDate.ToLocalTime().ToString("HH:mm dd/MM/yy");
        }

        // Days truncates toward zero, so a task 12 hours late gives 0 and is not yet overdue. The
        // overdue branch raises no callback.
        if (taskDueDate.Subtract(DateTime.Now).Days < 0)
        {
            DueDate.text = "Over Due";
        }
        else
        {
            DueDate.text = Functions.GetDaysAgo(taskDueDate);
            if(callCb)
                OnDateChanged?.Invoke(taskDueDate);
        }
    }
}
