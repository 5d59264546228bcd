/*
 * Loads the project list, keeps an active project chosen, and forwards project events to the
 * loading pipeline and the page system. FetchProjects starts the local cache and network requests
 * at once. Each result that arrives goes through OnGetAllProjectsSuccess, which keeps the current
 * active project when its identifier is still present and otherwise picks the first one. A network
 * result is also saved locally. Changing viewUnpublishedData reloads the active project through
 * the same path as openProjectEvent.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using Frontline.PagesSystem;

public class KnowledgeBaseProjectsController : MonoBehaviour
{
    /// <summary>
    /// activeProject is replaced on each fetch by the fetched instance with the same identifier.
    /// </summary>
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<Dictionary<string, Project>> allProjects;
    
    [SerializeField] private ScriptableVariable<Dictionary<string, Folder>> activeProjectFolders;
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;

    [Header("Scriptable Events")] 
    [SerializeField] private ScriptableEventListener<Project> openProjectEvent;
    [SerializeField] private ScriptableEventListener<Project> projectSelectedEvent;
    [SerializeField] private ScriptableEventListener fetchingProjectItemsStartEvent;

    [SerializeField] private ScriptableEventInvoker fetchingProjectsStartEvent;
    [SerializeField] private ScriptableEventInvoker fetchingProjectsSuccessEvent;
    [SerializeField] private ScriptableEventInvoker fetchingProjectsFailEvent;
    
    [Header("Services")]
    [SerializeField] private KnowledgeBaseNetworkService networkService;
    [SerializeField] private KnowledgeBaseLocalService localService;
    [SerializeField] private KnowledgeBaseProjectLoadingPipeline projectLoadingPipeline;
    
    [Header("Pages")] 
    [SerializeField] private SELVEVIK.Data.Page knowledgeBasePage;
    
    private void Start()
    {
        // Fetching starts before the event handlers are added.
        FetchProjects();
        
        InitEvents();
    }

    private void OnDestroy()
    {
        DeinitEvents();
    }

    private void InitEvents()
    {
        viewUnpublishedData.OnValueChanged += OnViewUnpublishedDataChanged;
        openProjectEvent += OnOpenProjectEvent;
        projectSelectedEvent += OnProjectSelectedEvent;
        fetchingProjectItemsStartEvent += OnFetchingProjectItemsStart;
    }
    
    private void DeinitEvents()
    {
        viewUnpublishedData.OnValueChanged -= OnViewUnpublishedDataChanged;
        openProjectEvent -= OnOpenProjectEvent;
        projectSelectedEvent -= OnProjectSelectedEvent;
        fetchingProjectItemsStartEvent -= OnFetchingProjectItemsStart;
    }

    private void OnViewUnpublishedDataChanged(bool obj)
    {
        // Nothing is reloaded while no project is active.
        if (activeProject.Value == null) return;
        
        OnOpenProjectEvent(activeProject.Value);
    }

    private void OnFetchingProjectItemsStart()
    {
        PagesService.SwitchPage(knowledgeBasePage);
    }

    private void OnProjectSelectedEvent(Project project)
    {
        // Both the static ApplicationConfig and the variable are set, so the two stay in step.
        ApplicationConfig.ActiveProject = project;
        activeProject.Value = project;
    }

    private void FetchProjects()
    {
        fetchingProjectsStartEvent.Invoke();
        // The local list can be applied before the network reply replaces it. A local failure is
        // only logged.
        localService.GetAllProjects()
            .Then(OnGetAllProjectsSuccess)
            .Fail(Debug.LogError);
        
        // On network success, the list is applied, the success event fires, and the list is then
        // saved locally. A failure fires the fail event.
        networkService.GetAllProjects()
            .Then(OnGetAllProjectsSuccess)
            .Then((projects) => fetchingProjectsSuccessEvent.Invoke())
            .Then(localService.SaveAllProjects)
            .Fail(OnGetAllProjectsFailed);
    }
    
    private void OnGetAllProjectsSuccess(Dictionary<string, Project> result)
    {
        // A null or empty result counts as a failure, which also guarantees that First() below has
        // a value to return.
        if (result == null || result.Count == 0)
        {
            Debug.LogError("No projects found");
            fetchingProjectsFailEvent.Invoke();
            return;
        }
        
        HandleActiveProjectAfterFetching(result);
        
        allProjects.Value = result;
    }
    
    private void OnGetAllProjectsFailed(object err)
    {
        Debug.LogError(err);
        fetchingProjectsFailEvent.Invoke();
    }

    private void HandleActiveProjectAfterFetching(Dictionary<string, Project> result)
    {
        if (activeProject.Value == null || !result.TryGetValue(activeProject.Value.ProjectIdentifier, out var project))
        {
            // Example: with active project "A" and a result holding only "B" and "C", the active
            // project becomes whichever value the dictionary enumerates first.
            activeProject.Value = result.Values.First();
        }
        else
        {
            activeProject.Value = project;
        }
    }

    private void OnOpenProjectEvent(Project project)
    {
        projectLoadingPipeline.LoadProject(project);
    }
}
