/*
 * Fills one project row in a task-creation list with the project's name, description, procedure
 * count and last-update date, and keeps a callback that OnClick passes the stored project to.
 */
using SELVEVIK.Data;
using SELVEVIK.Tools;
using System;
using TMPro;
using UnityEngine;

public class CreateTaskProjectItem : MonoBehaviour
{
    public Project Project;
    public TextMeshProUGUI ProjectId;
    public TextMeshProUGUI ProjectName;
    public TextMeshProUGUI ProjectTags;
    public TextMeshProUGUI IsOwner;
    public TextMeshProUGUI ProjectLastUpdate;
    public TextMeshProUGUI ProjectProcedureCount;

    public UnityEngine.UI.Image ProjectCoverImage;

    public Action<Project> OnClicked;

    public void SetData(Project project, Action<Project> onClicked)
    {
        Project = project;
        OnClicked = onClicked;
        ProjectName.text = project.ProjectName;
        ProjectTags.text = project.ProjectDescription;
        // The procedure count label is optional: "1 Procedure" for one and "3 Procedures" for
        // three. Zero gives "0 Procedure", because the plural needs a count above 1.
        if (ProjectProcedureCount)
        {
            ProjectProcedureCount.text = $"{project.NumberOfProcedures} Procedure" 
                + (project.NumberOfProcedures > 1 ? "s" : "");
        }
        
        long lastUpdated = 0;
        // If the value does not parse, TryParse leaves lastUpdated at 0, so the label shows the
        // date that Functions.UnixToDateTime gives for 0.
        long.TryParse(project.ProjectLastUpdate, out lastUpdated);
        
        lastUpdated = lastUpdated / 10000;
        
        ProjectLastUpdate.text = Functions.UnixToDateTime(lastUpdated).ToString("d");

    }

    public void OnClick()
    {
        OnClicked?.Invoke(Project);
    }
}
