using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029: a task's due-date field, showing the days left or that the task is over due, and
/// saving a date the user picks.
/// </summary>
public class Part029TaskDueDateTests
{
    /// <summary>A task's due-date field as the task panel holds it: the short and the full date texts.</summary>
    private static (TaskDueDateController controller, TextMeshProUGUI dueDate, TextMeshProUGUI fullDate, List<DateTime> saved) NewDueDateField()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject field = Child("Due Date", canvas.transform);
        field.AddComponent<UnityEngine.UI.Button>();
        var controller = field.AddComponent<TaskDueDateController>();
        controller.DueDate = Child("Due Date Text", field.transform).AddComponent<TextMeshProUGUI>();
        controller.DueDateFullDate = Child("Full Date Text", field.transform).AddComponent<TextMeshProUGUI>();
        controller.OnDateChanged = new UnityEventDateTime();
        var saved = new List<DateTime>();
        controller.OnDateChanged.AddListener(saved.Add);
        Player.Step();
        return (controller, controller.DueDate, controller.DueDateFullDate, saved);
    }

    [Fact]
    public void TaskDueDate_PickedDateShowsTheDaysLeftAndIsSaved()
    {
        var (controller, dueDate, fullDate, saved) = NewDueDateField();
        DateTime inThreeDays = DateTime.Now.Date.AddDays(3).AddHours(14).AddMinutes(30);

        controller.OnDateChosen(inThreeDays);

        Assert.Equal("In 3 days 14:30", dueDate.text);
        Assert.Equal(inThreeDays.ToLocalTime().ToString("HH:mm dd/MM/yy"), fullDate.text);
        Assert.Equal(new[] { inThreeDays }, saved);
    }

    [Fact]
    public void TaskDueDate_PastDateShowsOverDueUnsaved_UnsetDateShowsNotSetAndIsSaved()
    {
        var (controller, dueDate, fullDate, saved) = NewDueDateField();

        controller.OnDateChosen(DateTime.Now.AddDays(-2));
        Assert.Equal("Over Due", dueDate.text);
        Assert.Empty(saved);

        // A date shown on load (no callback) never saves, whatever it is.
        controller.SetDate(DateTime.Now.AddDays(5));
        Assert.Empty(saved);

        controller.OnDateChosen(DateTime.MinValue);
        Assert.Equal("Not Set", dueDate.text);
        Assert.Equal("", fullDate.text);
        Assert.Equal(new[] { DateTime.MinValue }, saved);
    }
}
