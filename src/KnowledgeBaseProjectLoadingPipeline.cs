/*
 * Loads a selected project into shared scriptable variables by running the same three requests,
 * for items, folders and digital-twin maps, first against the local cache and then against the
 * network service. Each run writes results into the active variables as they arrive, then
 * initialises folders. Only the network run writes the results back to the cache and raises the
 * success and fail events. The previously active project is remembered and restored when a
 * procedure or digital twin closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using uPromise;

[CreateAssetMenu(menuName = "Scriptable Services/Knowledge Base Project Loading Pipeline")]
public class KnowledgeBaseProjectLoadingPipeline : ScriptableObject
{
    [Header("Serialized Variables")]
    [SerializeField] private ScriptableVariable<Dictionary<string, Folder>> activeProjectFolders;

    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<Project> initialProjectVariable;
    [SerializeField] private ScriptableVariable<int> projectLoadingProgress;
    [SerializeField] private ScriptableVariable<Folder> currentFolder;
    [SerializeField] private ScriptableVariable<Dictionary<string, FrontlineDigitalTwinMap>> activeProjectDigitalTwinMaps;

    [SerializeField] private Page knowledgeBasePage;

    [Header("Serialized Events")]
    [SerializeField] private ScriptableEventInvoker fetchingProjectItemsStartEvent;
    [SerializeField] private ScriptableEventInvoker fetchingProjectItemsSuccessEvent;
    [SerializeField] private ScriptableEventInvoker fetchingProjectItemsFailEvent;
    [SerializeField] private ScriptableEventListener exitDigitalTwinEvent;


    [Header("Sub Services")]
    [SerializeField] private KnowledgeBaseLocalService localService;

    [SerializeField] private KnowledgeBaseNetworkService networkService;
    [SerializeField] private KnowledgeBaseFoldersService foldersService;

    private void OnExitDigitalTwin()
    {
        OnExitDigitalTwinTask().Forget();
    }

    private async UniTaskVoid OnExitDigitalTwinTask()
    {
        // Switches back to the knowledge-base page first, then waits two frames and until the 3D
        // scene has finished closing before restoring the previous project.
        PagesService.SwitchPage(knowledgeBasePage);
        await UniTask.DelayFrame(2);
        await UniTask.WaitWhile(() => ApplicationConfig.IsClosing3DScene);
        if (HaveInitialProject())
        {
            activeProject.Value = initialProjectVariable.Value;
            initialProjectVariable.Value = null;
        }
    }

    private bool HaveInitialProject()
    {
        return initialProjectVariable.Value != null &&
               !initialProjectVariable.Value.ProjectIdentifier.IsNullOrEmpty();
    }


    private void OnEnable()
    {
        // Ensures the map dictionary exists before SaveLocalData reads its Count; each
        // subscription here is removed in OnDisable.
        activeProjectDigitalTwinMaps.Value ??= new Dictionary<string, FrontlineDigitalTwinMap>();
        exitDigitalTwinEvent += OnExitDigitalTwin;
        isProcedureOpen.OnValueChanged += OnProcedureOpenChanged;
    }


    private void OnDisable()
    {
        exitDigitalTwinEvent -= OnExitDigitalTwin;
        isProcedureOpen.OnValueChanged -= OnProcedureOpenChanged;
    }

    private void OnProcedureOpenChanged(bool isOpen)
    {
        // Restores only when a procedure has just closed, no digital twin is still open (closing
        // one goes through OnExitDigitalTwinTask), and a previous project was stored.
        if (isOpen || isDigitalTwinOpen.Value || !HaveInitialProject())
            return;
        activeProject.Value = initialProjectVariable.Value;
        initialProjectVariable.Value = null;
    }

    public void LoadProject(Project project)
    {
        // Both loads start without waiting for each other and write the same variables, so
        // whichever settles later overwrites the other's results. With no cache, the local load
        // only logs its rejection.
        OpenLocalProject(project);
        OpenRemoteProject(project);
    }

    private void OpenLocalProject(Project project)
    {
        // Keeps the project being replaced; a second LoadProject before it is restored overwrites
        // the stored one.
        initialProjectVariable.Value = activeProject.Value;
        activeProject.Value = project;
        fetchingProjectItemsStartEvent.Invoke();
        OpenProject(project, localService);
    }

    private void OpenRemoteProject(Project project)
    {
        fetchingProjectItemsStartEvent.Invoke();
        var onSuccess = new Action(fetchingProjectItemsSuccessEvent.Invoke);
        OpenProject(project, networkService, fetchingProjectItemsFailEvent.Invoke, onSuccess);
    }

    private void OpenProject(Project project, IKnowledgeBaseStorageService service, Action onFail = null, Action onSuccess = null)
    {
        // Each handler assigns its variable as soon as its own request resolves, so old and new
        // project data can mix until all three finish; progress comes from the item load only.
        var itemsPromise = service.GetAllItemsInProject(project.ProjectIdentifier)
            .Then(OnItemLoadedSuccess)
            .Progress(progress => projectLoadingProgress.Value = (int)progress);

        var foldersPromise = service.GetAllFoldersInProject(project.ProjectIdentifier)
            .Then(OnFolderLoadedSuccess);
        
        var digitalTwinMapsPromise = service.GetAllDigitalTwinMapsInProject(project.ProjectIdentifier)
            .Then(OnDigitalTwinMapsLoadedSuccess);

        // Folders are initialised only after all three succeed. Any rejection skips initialising,
        // saving and onSuccess, and goes to Fail.
        Promise.All(itemsPromise, foldersPromise, digitalTwinMapsPromise)
            .Then(InitFolders(onFail))
            .Then(SaveLocalData(project, service))
            .Then(() => onSuccess?.Invoke())
            .Fail(err =>
            {
                Debug.LogError(err);
                onFail?.Invoke();
            });
    }

    private System.Action SaveLocalData(Project project, IKnowledgeBaseStorageService service)
    {
        return () =>
        {
            // Data just read from the cache is never written back; only the network run saves.
            if (service as KnowledgeBaseNetworkService != networkService)
                return;
            localService.SaveAllProjectFolders(project.ProjectIdentifier, activeProjectFolders.Value);
            localService.SaveAllProjectItems(project.ProjectIdentifier, activeProjectItems.Value);
            // An empty map set is not written, leaving any earlier map file for this project in
            // place.
            if (activeProjectDigitalTwinMaps.Value.Count > 0)
            {
                localService.SaveAllDigitalTwinMaps(project.ProjectIdentifier, activeProjectDigitalTwinMaps.Value);
            }
        };
    }

    private void OnItemLoadedSuccess(Dictionary<string, Procedure> loadedItems)
    {
        // Procedures failing ItemsFilter are dropped before publishing; the loaded keys are kept.
        activeProjectItems.Value = loadedItems
            .Where(pair => ItemsFilter(pair.Value))
            .ToDictionary(pair => pair.Key, pair => pair.Value);
    }

    private void OnFolderLoadedSuccess(Dictionary<string, Folder> loadedFolders)
    {
        activeProjectFolders.Value = loadedFolders;
    }
    
    private void OnDigitalTwinMapsLoadedSuccess(Dictionary<string, FrontlineDigitalTwinMap> loadedMaps)
    {
        // An empty result clears the maps, so none of the previous project's stay.
        activeProjectDigitalTwinMaps.Value = loadedMaps;
    }
    
    public bool ItemsFilter(Procedure item)
    {
        // Fusion procedures are kept only if they have an WELSANIA or Windows 3D files attached. All
        // other types always pass.
        return item.ProcedureType != ProcedureTypeEnum.Fusion || item.WELSANIA != null || item.ThreeDFilesWin != null;
    }

    private System.Action InitFolders(System.Action onFail)
    {
        // Exceptions are caught here and reported through onFail, so they never reach the chain's
        // Fail handler.
        return () =>
        {
            try
            {
                // Cleared before rebuilding so that no folder from the previous project stays
                // selected.
                currentFolder.Value = null;
                foldersService.InitFolders();
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Error while loading project folders");
                Debug.LogError(e);
                onFail?.Invoke();
            }
        };
    }
}
