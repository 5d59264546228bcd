/*
 * Keeps the shared scriptable variables holding a project's procedures and folders in step with
 * the knowledge base. A refresh runs on Start, on the refresh event, when viewUnpublishedData
 * changes, and when activeProject changes to a project with an identifier. It loads everything
 * remotely and hands the result to UpdateScriptableData, which rewrites the folder map, merges the
 * procedure map, mirrors both into ApplicationConfig and notifies listeners. It also narrows
 * supportProcedures to whether any procedure is connected to the active model. When the model is
 * cleared, it restores that flag and the project that was active before an outside project change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.Utils.KnowledgeBase;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;
using Option = SELVEVIK.FunctionalPatterns.Option;

public class DigitalTwinProceduresPanelController : MonoBehaviour
{
    [SerializeField] private ProceduresAndFoldersFilter proceduresAndFoldersFilter;
    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<Procedure> activeModel;
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> projectItems;
    [SerializeField] private ScriptableVariable<Dictionary<string, Folder>> projectFolders;
    [SerializeField] private ScriptableVariable<bool> isFetchingProcedures;
    [SerializeField] private ScriptableVariable<bool> supportProcedures;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableVariable<NetworkSignalConnectionStatus>
        currentNetworkSignalConnectionStatus;
    [Header("Events")]
    [SerializeField] private ScriptableEventListener onRefreshProceduresList;
    [SerializeField] private ScriptableEventInvoker<Procedure> procedureSelectedEvent;
    private Project initialActiveProject;

    private void Awake()
    {
        onRefreshProceduresList.Connect(this, RefreshData);
        viewUnpublishedData.Connect<bool>(this, RefreshData);
        isFetchingProcedures.Value = false;

        activeModel.Connect<Procedure>(this, OnActiveModelChanged);
        activeModel.SetWithoutNotify(null);

        activeProject.Connect<Project>(this, RefreshDataOnProjectChange);

        ApplicationConfig.OnActiveProjectChanged += OnActiveProjectChanged;


    }

    private void Start()
    {
        InitSupportProcedures();
        RefreshData();
    }

    private void RefreshDataOnProjectChange(Project project)
    {
        // Ignores a null project or one whose identifier is null or empty.
        if (project?.ProjectIdentifier is null or "")
        {
            return;
        }
        RefreshData();
    }

    private void OnActiveProjectChanged(Project obj)
    {
        // Remembers the project in use before replacing it, so OnActiveModelChanged can put it
        // back once the active model is cleared.
        initialActiveProject = activeProject.Value;
        activeProject.Value = obj;
    }

    private void OnDestroy()
    {
        ApplicationConfig.OnActiveProjectChanged -= OnActiveProjectChanged;
    }

    /// <summary>
    /// Static, so it is shared by every instance. Null means the setting has not been recorded yet;
    /// once set it is never cleared here, so InitSupportProcedures records it only once.
    /// </summary>
    private static bool? supportProceduresInitialValue;
    private void UpdateSupportProcedure()
    {
        if(supportProceduresInitialValue is not null)
            supportProcedures.Value = supportProceduresInitialValue.Value;
    }


    private void OnActiveModelChanged(Procedure model)
    {
        // A model whose interaction data has not been loaded gets it fetched. A null model instead
        // restores supportProcedures and, if one was saved, the earlier project.
        if(model is not null && model.customInteractionsData is null)
        {
            KnowledgebaseUtils.GetAnimationBuilderInteractions(model);
        }
        if (model == null)
        {
            UpdateSupportProcedure();
            if (initialActiveProject != null)
            {
                activeProject.Value = initialActiveProject;
            }
        }
    }


    private void RefreshData(bool value)
    {
        RefreshData();
    }
    private void RefreshData()
    {
        if (activeProject.Value?.ProjectIdentifier is null or "")
        {
            return;
        }

        // Set to true only when the network reports a connection (a status nothing has handed its
        // check counts as none). onFinal always resets it.
        isFetchingProcedures.Value = currentNetworkSignalConnectionStatus.Value?.IsConnected?.Invoke() == true;

        KnowledgebaseUtils.LoadAllItemsAndFolderRemotely(
            new KnowledgebaseUtils.LoadItemsAndFoldersConfig
            {
                ProjectIdentifier = activeProject.Value.ProjectIdentifier,
                OnLoadedRemotely = UpdateScriptableData,
                onFinal = () =>
                {
                    isFetchingProcedures.Value = false;
                },
                loadUnpublished = viewUnpublishedData.Value,
                calculateFoldersItemsCount = true
            });
    }

    /// <summary>
    /// Folders are stored first because PopulateItemsDictionary also copies projectFolders into
    /// ApplicationConfig.ProjectFolders. The procedure map is changed in place, not reassigned, so
    /// listeners are told through Notify.
    /// </summary>
    private void UpdateScriptableData(List<Folder> folders, List<Procedure> procedures)
    {
        PopulateFoldersDictionary(folders);

        PopulateItemsDictionary(procedures);
        InitSupportProcedures();

        projectItems.Notify();

        KnowledgebaseUtils.GetAnimationBuilderInteractions(activeModel.Value);
    }

    /// <summary>
    /// Merges in place: each fetched procedure replaces or adds its entry, and any identifier that
    /// was not fetched is removed. With stored A and B and fetched B and C, B is replaced, C is
    /// added and A is removed. A null map is left alone and ApplicationConfig is not updated.
    /// </summary>
    private void PopulateItemsDictionary(List<Procedure> procedures)
    {
        if (projectItems.Value == null)
        {
            return;
        }

        var existingItemsIds = new HashSet<string>(projectItems.Value.Keys);


        foreach (var item in procedures)
        {
            // Runs before the entry is overwritten, while the stored procedure with this
            // identifier is still in the map.
            CopyNodeCustomInteractionData(item);
            projectItems.Value[item.ProcedureIdentifier] = item;
            existingItemsIds.Remove(item.ProcedureIdentifier);
        }

        foreach (var id in existingItemsIds)
        {
            projectItems.Value.Remove(id);
        }

        ApplicationConfig.ProjectProcedures = projectItems.Value.Values.ToList();
        ApplicationConfig.ProjectFolders = projectFolders.Value.Values.ToList();
    }

    /// <summary>
    /// When a procedure is already stored under the same identifier, each incoming nested node
    /// takes the custom interaction of the stored node with the same Identifier. This keeps that
    /// data across a refresh; nodes with no stored match stay as fetched.
    /// </summary>
    private void CopyNodeCustomInteractionData(Procedure procedure)
    {
        if (procedure == null)
        {
            return;
        }

        if (procedure?.NestedNodes is not { Count: > 0 })
        {
            return;
        }

        CollectionsOperations.LookUp(projectItems.Value, procedure.ProcedureIdentifier)
            .Do((existingProcedure) =>
            {
                var existingNodesDictionary = existingProcedure.NestedNodes
                    .ToDictionary(node => node.Identifier, node => node);

                foreach (var node in procedure.NestedNodes)
                {
                    existingNodesDictionary
                        .LookUp(node.Identifier)
                        .Do((existingNode) =>
                        {
                            node.CopyCustomInteraction(existingNode);
                        });
                }
            });
    }

    private void PopulateFoldersDictionary(List<Folder> folders)
    {
        if (projectFolders.Value == null)
        {
            return;
        }

        // Unlike procedures, folders are rebuilt from scratch; if a FolderIdentifier repeats, the
        // last folder is kept.
        projectFolders.Value.Clear();

        foreach (var folder in folders)
        {
            projectFolders.Value[folder.FolderIdentifier] = folder;
        }
    }

    private bool ItemsFilter(Procedure item)
    {
        // True only for procedures whose ThreeDModelsConnected lists the active model's
        // identifier.
        return HaveActiveModel() &&
               item.ThreeDModelsConnected.Contains(activeModel.Value.ProcedureIdentifier);
    }

    private bool HaveActiveModel()
    {
        return activeModel.Value != null && !activeModel.Value.ProcedureIdentifier.IsNullOrEmpty();
    }

    private void InitSupportProcedures()
    {
        // Runs once, and only after an active model with an identifier exists. Example: with
        // supportProcedures true and no procedure connected to the model, true is recorded and the
        // variable becomes false; UpdateSupportProcedure later sets it back to true.
        if (supportProceduresInitialValue != null || !HaveActiveModel())
        {
            return;
        }

        supportProceduresInitialValue = supportProcedures.Value;
        supportProcedures.Value = supportProceduresInitialValue == true
                                && proceduresAndFoldersFilter.HasItems(ItemsFilter);
    }

}
