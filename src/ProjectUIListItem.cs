/*
 * Shows one project as a list row: its name, shortened description, procedure count, last-update
 * time and, on big layouts, a cover thumbnail. The row is filled either from a Project already put
 * in ProjectRef or by fetching a project by reference, and in the second case it also registers
 * that project with the manager. The thumbnail comes from an ES3 cache when present and is
 * otherwise downloaded and cached. Selecting the row passes ProjectRef to a ProjectUIManager, and
 * pointer hover toggles the outline.
 */
using SELVEVIK.Data;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELVEVIK.Tools;
using SELVEVIK.Static;
using SELVEVIK.NetworkManager;

public class ProjectUIListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Project ProjectRef;
    public TextMeshProUGUI ProjectId;
    public TextMeshProUGUI ProjectName;
    public TextMeshProUGUI ProjectTags;
    public TextMeshProUGUI IsOwner;
    public TextMeshProUGUI ProjectLastUpdate;
    public TextMeshProUGUI ProjectProcedureCount;
    public Image ProjectCoverImage;
    public ProjectUIManager ProjectUiManager;
    [SerializeField] Outline outline;
    private int maxDescLen = 500;
    public bool InvokeLoadOnSelect = true;

    bool projectImageFetched = false;
    /// <summary>
    /// ProjectRef must already be set before this overload is called, as CreateListItem and
    /// PopulateProjectList do.
    /// </summary>
    public void Init(string role = "")
    {
        IsOwner.text = role;
       
        InitData();
    }

    private void InitData()
    {
        ProjectName.text = ProjectRef.ProjectName;

        //Limit the amount of string to desc
        if (ProjectRef.ProjectDescription.Length > maxDescLen)
        {
            // This shortens the description stored in ProjectRef itself, not just the label text.
            ProjectRef.ProjectDescription = ProjectRef.ProjectDescription.Substring(0, maxDescLen);
        }

        ProjectTags.text = ProjectRef.ProjectDescription;
        if (ProjectProcedureCount)
            ProjectProcedureCount.text = ProjectRef.NumberOfProcedures.ToString() + " Procedures";

        double unixTimeStamp = 0;
        // If parsing fails the timestamp stays 0.
        double.TryParse(ProjectRef.ProjectLastUpdate, out unixTimeStamp);

        // The stored value is in milliseconds, so "5000" becomes 5 seconds.
        unixTimeStamp = unixTimeStamp / 1000;

        // "hh" is a 12-hour clock and the format has no AM/PM marker.
        ProjectLastUpdate.text = Functions.UnixToDateTime(unixTimeStamp).ToString("dd/MM/yy hh:mm");

        if (ApplicationConfig.IsBigLayout && ProjectCoverImage)
        {
            if (!string.IsNullOrEmpty(ProjectRef.ProjectCoverImageThumb) && ProjectCoverImage)
            {
                // Takes the 10 characters that start 14 from the end and uses them as the cache
                // key. A thumbnail string shorter than 14 characters makes Substring throw.
                string path = ProjectRef.ProjectCoverImageThumb.Substring(ProjectRef.ProjectCoverImageThumb.Length - 14, 10);
                if (ES3.FileExists(path))
                {
                    try
                    {
                        ProjectCoverImage.sprite = Functions.ToSprite(ES3.Load<Texture2D>(path, path));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                else if(!projectImageFetched)
                {
                    NetworkManager.GetFileFromServer(ProjectRef.ProjectCoverImageThumb).Then(delegate (byte[] img) {

                        projectImageFetched = true;
                        ProjectCoverImage.sprite = Functions.ToSprite(img, 1024);

                        ProjectCoverImage.gameObject.SetActive(true);

                        // Saved under the same key and file name that the ES3.Load above reads.
                        ES3.Save(path, ProjectCoverImage.sprite.texture, path);
                        if (ProjectCoverImage.GetComponent<AspectRatioFitter>())
                            ProjectCoverImage.GetComponent<AspectRatioFitter>().aspectRatio =
                                (float)ProjectCoverImage.sprite.texture.width / (float)ProjectCoverImage.sprite.texture.height;
                    });
                }
            }
            else
            {
                if (ProjectCoverImage)
                    ProjectCoverImage.gameObject.SetActive(false);
            }
        }
    }

    public void Init(string projectRef, string role = "")
    {
            // The row stays empty until the project arrives, but the role label below is set at
            // once.
            ProjectNetworkManager.GetProject(projectRef).Then(delegate (Project project) {

            ProjectRef = project;
                InitData();
                RefrenceProjectUiManager();
                // This path adds the project to AllDomainProjects itself, because
                // CreateCollaboratorListItem does not.
                ProjectUiManager.AllDomainProjects.Add(project);
            ProjectUiManager.UpdateVoiceCommands();
        });
        IsOwner.text = role;
        
    }
    void RefrenceProjectUiManager()
    {
        // Lookup order is the inspector value, then a parent ProjectUIManager, then the static
        // Instance.
        if (!ProjectUiManager)
        {
            ProjectUiManager = GetComponentInParent<ProjectUIManager>();
            if (!ProjectUiManager)
            {
                ProjectUiManager = ProjectUIManager.Instance;
            }
        }
    }
    public void OnSelected()
    {
        RefrenceProjectUiManager();
        ProjectUiManager.LoadProject(ProjectRef, InvokeLoadOnSelect);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (outline)
            outline.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (outline)
            outline.enabled = false;
    }
}
