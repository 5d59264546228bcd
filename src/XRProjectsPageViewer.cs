/*
 * Runs the projects page: an info panel with the selected project's name, description and cover
 * image, plus a launch button. Selections arrive through a project-selected event, and opening the
 * page redraws the top bar and then the panel for whatever is stored in activeProject. Launching
 * raises the open-project event with the current activeProject value, so the selection must
 * already have been written there. The cover image is fetched by URL, shown at once when a URL
 * exists, and hidden again if the load fails or yields no sprite.
 */
using System.Collections.Generic;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;

public class XRProjectsPageViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject projectsPage;

    [SerializeField] private FrontlineText projectNameText;
    [SerializeField] private FrontlineText projectDescriptionText;
    [SerializeField] private FrontlineCustomImage projectCoverImage;
    [SerializeField] private FrontlineButton launchProjectButton;
    [SerializeField] private GameObject LoadingDataUI;
    [SerializeField] private GameObject infoHolder;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Dictionary<string, Project>> allProjects;
    [SerializeField] private ScriptableVariable<Project> activeProject;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<Project> openProjectEvent;
    [SerializeField] private ScriptableEventListener<Project> onProjectSelectedEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;

    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
    
    private void Awake()
    {
        InitButtons();
        InitEvents();
        
        // Assumes a PageVisibilityViewer on the same GameObject.
        GetComponent<PageVisibilityViewer>().PageOpenedEvent += PageOpened;
    }

    private void InitButtons()
    {
        launchProjectButton.clicked += OnProjectLaunched;
    }
    
    private void OnProjectLaunched()
    {
        // Sends the shared activeProject value rather than whatever the panel last drew.
        openProjectEvent.Invoke(activeProject.Value);
    }

    private void InitEvents()
    {
        onProjectSelectedEvent += OnSelectedProjectChanged;
    }

    private void PageOpened()
    {
        DrawTopBar();
        
        OnSelectedProjectChanged(activeProject.Value);
    }
    
    private void OnDestroy()
    {
        onProjectSelectedEvent -= OnSelectedProjectChanged;
    }

    private void OnSelectedProjectChanged(Project project)
    {
        // A null project leaves the panel showing its previous contents.
        if(project == null) return;
        
        DrawInfoPanel(project);
    }

    private void DrawInfoPanel(Project project)
    {
        bool active = project != null;
        infoHolder.SetActive(active);
        if(!active) return;

        projectNameText.text = project.ProjectName;
        projectDescriptionText.text = project.ProjectDescription;
        
        // The image loads asynchronously; the line after it shows the image slot right away, and
        // OnImageLoaded or OnImageLoadFail later adjust it.
        Functions.LoadImageFromUrl(project.ProjectCoverImage, OnImageLoaded, OnImageLoadFail, 512);
        projectCoverImage.gameObject.SetActive(!project.ProjectCoverImage.IsNullOrEmpty());
    }
    
    private void OnImageLoadFail()
    {
        projectCoverImage.gameObject.SetActive(false);
    }
    
    private void OnImageLoaded((Sprite, string) data)
    {
        projectCoverImage.sprite = data.Item1;
        
        // A load that returns no sprite keeps the image slot hidden.
        projectCoverImage.gameObject.SetActive(projectCoverImage.sprite != null);
    }

    private void DrawTopBar()
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData
        {
            Title = activeWorkspace.Value.DisplayName + " Projects",
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowBack = true,
            OnReturnClicked = () => PagesService.GoBack()
        });
    }
}
