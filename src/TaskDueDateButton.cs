/*
 * Lets the user pick a due date with a time picker followed by a date picker. It merges the two
 * into one DateTime and passes it to TaskDueDateController.OnDateChosen. The panel is dimmed while
 * the pickers are open, and IsOpened blocks opening them twice.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class TaskDueDateButton : MonoBehaviour
{
    public bool IsOpened;
    public CanvasGroup CanvasGroup;
    [SerializeField] private TaskDueDateController controller;
    public bool allowClear = true;

    public void OpenDatePicker()
    {
        if (IsOpened)
        {
            return;
        }

        IsOpened = true;
        CanvasGroup.alpha = 0.2f;
        var date = controller.dueDateDate;
        // When no date is set, the pickers start at the current time.
        if (date == DateTime.MinValue)
        {
            date = DateTime.Now;
        }
        var timepicker=MaterialUI.DialogManager.ShowTimePicker(date, (time) =>
        {
            var time_=time;
            // DateTime.MinValue from the time picker is passed on unchanged, and the controller
            // shows it as no date.
            if (time_ != DateTime.MinValue)
            {
                var dd = MaterialUI.DialogManager.ShowDatePicker(date.Year, date.Month, date.Day,
                    (newDate) =>
                    {
                        ClosePanel();
                        // Adds the chosen hour, minute and second to the picked day, so 14:30:00
                        // becomes that day at 14:30.
                        newDate = newDate.AddHours(time_.Hour);
                        newDate = newDate.AddMinutes(time_.Minute);
                        newDate = newDate.AddSeconds(time_.Second);
                        controller.OnDateChosen(newDate);
                    }, ClosePanel,new Color32(75, 146, 254,255)
                );
                dd.callbackHideAnimationOver += ClosePanel;
            }
            else
            {
                ClosePanel();
                controller.OnDateChosen(time_);
            }
        },new Color32(75, 146, 254,255));
        // ClosePanel is hooked to the hide animations, so closing a picker by any route undims the
        // panel.
        timepicker.callbackHideAnimationOver += ClosePanel;
        timepicker.ShowClearBtn(allowClear);
    }

    public void ClosePanel()
    {
        IsOpened = false;
        CanvasGroup.alpha = 1;
    }
}
