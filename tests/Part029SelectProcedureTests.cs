using System;
using SELVEVIK.Data;
using SELVEVIK.Managers.Panelmanager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Part 029, the procedure picker (SelectProcedurePrefab) in the start's main menu: a task's "add
/// procedure" opens the projects to pick from, and the procedure picked there joins the task.
/// </summary>
public class Part029SelectProcedureTests
{
    [Fact]
    public void ATasksAddProcedureOpensTheProjectsAndTheProcedurePickedThereJoinsTheTask()
    {
        using var session = new Part029TzSession();
        Part029TasksTests.AddTask(session, "t-seal", "Replace seal", "u-ana", new[] { "u-ana" }, DateTime.UtcNow);
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        TaskListController.Instance.GetTasks();
        Assert.True(Player.RunUntil(() => TaskListController.Instance.ListContent.GetComponentsInChildren<TaskListObjectController>().Length == 1, 3000));
        TaskListController.Instance.ListContent.GetComponentInChildren<TaskListObjectController>().OpenTask();
        TaskController task = TaskController.Instance;
        // The project browser is shown, as the knowledge base shows it.
        Object.FindObjectOfType<ProjectFileManager>(true).gameObject.SetActive(true);
        Player.RunFrames(2);

        task.TaskProceduresList.OnClickAdd();
        var picker = Object.FindObjectOfType<SelectProcedurePrefab>(true);
        Assert.True(picker.GetComponent<Panel>().IsPanelOpen);

        // The seal procedure is picked in the project browser.
        var row = new GameObject("Procedure Row").AddComponent<ProcedureListItem>();
        row.ThisProcedure = session.Backend.Store.Find("published", found => (string)found["ProcedureIdentifier"] == "i-seal").ToObject<Procedure>();
        Object.FindObjectOfType<ProjectFileManager>(true).onProcedureSelected(row);
        Assert.True(Player.RunUntil(() => task.TaskProceduresList.GetAttachedProceduresIdentifiers().Contains("i-seal"), 3000));
        Assert.Contains("i-seal", session.Backend.Store.Find("tasks", found => (string)found["TaskDataIdentifier"] == "t-seal").ToString());
    }
}
