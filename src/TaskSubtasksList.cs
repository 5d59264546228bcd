/*
 * Builds the subtask section of a task view: Populate replaces all rows with one TaskSubtaskLine
 * per given task, updates the count in the title and rebuilds the layout. taskController must be
 * set before Populate, since each row builds its icons and opens subtasks through it.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskSubtasksList : MonoBehaviour
{
    [SerializeField]
    private TaskSubtaskLine linePrefab;

    [SerializeField]
    private Transform linesContainer;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private Transform expandCollapseBtnImg;

    [SerializeField]
    private Button addSubTaskBtn;

    public TaskController taskController { get; set; }

    private List<TaskSubtaskLine> lines = new List<TaskSubtaskLine>();

    public void Populate(List<TaskData> tasksData)
    {
        //clear
        foreach (var line in lines)
        {
            Destroy(line.gameObject);
        }
        lines.Clear();

        //populate
        foreach (var task in tasksData)
        {
            var tLine = Instantiate(linePrefab, linesContainer);
            // The back-reference must be set before SetFromTask, which uses it.
            tLine.subtasksList = this;
            tLine.SetFromTask(task);
            lines.Add(tLine);
        }

        title.text = string.Format("Sub Tasks ({0})", tasksData.Count);

        // The layout is rebuilt over the next two frames, content first, so destroyed rows are
        // gone and new ones are sized.
        StartCoroutine(UpdateView());
    }

    System.Collections.IEnumerator UpdateView()
    {
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(linesContainer as RectTransform);
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void OnCollapseExpandClick()
    {
        linesContainer.gameObject.SetActive(!linesContainer.gameObject.activeSelf);
        expandCollapseBtnImg.localScale = new Vector3(expandCollapseBtnImg.localScale.x, -expandCollapseBtnImg.localScale.y, expandCollapseBtnImg.localScale.z);

        // Hiding or showing the rows changes the section height, so the layout is rebuilt here
        // too.
        StartCoroutine(UpdateView());
    }

    public void OnSubtaskCreateClick()
    {
        // Passes the controller's ActiveTask to the create dialog.
        CreateTaskController.Instance.Open(taskController.ActiveTask);
    }

    public void SetEditable(bool editable)
    {
        addSubTaskBtn.interactable = editable;
    }
}
