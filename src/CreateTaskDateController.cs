/*
 * Due-date picker for the task form. Open asks for a time and then a date, combines them into
 * DueDate, and shows both a relative and a full text. DateTime.MinValue stands for no date and
 * resets the control.
 */
using System;
using MaterialUI;
using TMPro;
using UnityEngine;
using SELVEVIK.Tools;

public class CreateTaskDateController : MonoBehaviour
{
    public DateTime DueDate;

    public TextMeshProUGUI DueDateText;
    public TextMeshProUGUI DueDateFullDate;
    public GameObject SelectButton;

    public void ResetComponent()
    {
        DueDate = DateTime.MinValue;

        DueDateText.gameObject.SetActive(false);
        // The full-date text is optional and is tested with Unity's object check before use.
        if (DueDateFullDate)
            DueDateFullDate.gameObject.SetActive(false);
        SelectButton.SetActive(true);
    }

    public void Open()
    {
        DateTime timeTime;
        var date = DateTime.Now;
        DialogManager.ShowTimePicker(date, (newTime) =>
        {
            timeTime = newTime;
            // A MinValue time skips the date picker and clears the due date.
            if (timeTime != DateTime.MinValue)
                DialogManager.ShowDatePicker(date.Year, date.Month, date.Day, (newDate) =>
                {
                    // The picked date arrives at midnight and gets the time's parts added: day 5
                    // with 14:30:00 gives day 5 at 14:30:00.
                    newDate = newDate.AddHours(timeTime.Hour);
                    newDate = newDate.AddMinutes(timeTime.Minute);
                    newDate = newDate.AddSeconds(timeTime.Second);
                    OnDateSelected(newDate);
                }, new Color32(75, 146, 254, 255));
            else
                OnDateSelected(timeTime);
        }, new Color32(75, 146, 254, 255)).ShowClearBtn(true);
    }

    private void OnDateSelected(DateTime date)
    {
        DueDate = date;
        if (date == DateTime.MinValue)
        {
            ResetComponent();
        }
        else
        {
            SelectButton.SetActive(false);
            DueDateText.text = Functions.GetDaysAgo(DueDate, false);
            DueDateText.gameObject.SetActive(true);
            if (DueDateFullDate)
            {
                DueDateFullDate.gameObject.SetActive(true);
                DueDateFullDate.text = DueDate.ToString("HH:mm dd/MM/yy");
            }
        }
    }
}
