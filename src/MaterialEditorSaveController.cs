/*
 * Saves material editor changes when the save event fires. Each dirty workspace material is
 * posted, each deleted one is deleted, and all local materials are posted together in one request
 * for the active digital twin. Counters shared by the asynchronous callbacks track when every
 * request has completed, and then one of two events reports overall success or failure.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Static;
using UnityEngine;

public class MaterialEditorSaveController : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<Dictionary<string, LocalMaterialData>> localMaterialDataDictionary;

    [SerializeField]
    private ScriptableVariable<Dictionary<string, LocalMaterialData>> workspaceMaterialDataDictionary;

    [SerializeField]
    private ScriptableVariable<Procedure> activeDigitalTwin;

    [SerializeField]
    private ScriptableEventInvoker digitalTwinComponentSaveFinishedEvent;
    
    [SerializeField]
    private ScriptableEventInvoker digitalTwinSaveFailedEvent;
    
    [SerializeField]
    private ScriptableEventListener materialEditorSaveChangesEvent;

    private bool closeEditorAfterSuccess = false;
    private bool didFail = false;
    /// <summary>
    /// Total number of completions expected for the current save. It is fixed before any request
    /// starts, so an early completion cannot reach it too soon.
    /// </summary>
    private int amountOfRequests = 0;
    private int amountofRequestsFinished = 0;

    private void Start()
    {
        InitializeEvents();
    }

    private void OnDestroy()
    {
        UninitializeEvenets();
    }

    private void UninitializeEvenets()
    {
        materialEditorSaveChangesEvent -= SaveChanges;
    }

    private void InitializeEvents()
    {
        materialEditorSaveChangesEvent += SaveChanges;
    }

    private void SaveChanges()
    {
        didFail = false;
        // Reset for each save. Example: two dirty entries and one deleted entry, plus the local
        // post, give 2 + 1 + 1 = 4 requests, and the result event fires on the fourth completion.
        amountofRequestsFinished = 0;
        //plus one for local.
        amountOfRequests = workspaceMaterialDataDictionary.Value.Count(x => x.Value.IsDirty || x.Value.IsDeleted) + 1;
        
        foreach (var entry in workspaceMaterialDataDictionary.Value)
        {
            // Dirty is checked first, so an entry that is both dirty and deleted is posted, not
            // deleted; either way it was counted only once.
            if (entry.Value.IsDirty)
            {
                MaterialEditorNetworkManager.PostWorkspaceMaterialData(entry.Value, ApplicationConfig.ActiveWorkspace)
                    .Fail(OnSaveFailed)
                    .Finally(OnSaveFinish);
            }
            else if (entry.Value.IsDeleted)
            {
                MaterialEditorNetworkManager.DeleteWorkspaceMaterialData(entry.Value, ApplicationConfig.ActiveWorkspace)
                    .Fail(OnSaveFailed)
                    .Finally(OnSaveFinish);
            }
        }
     
        MaterialEditorNetworkManager.PostLocalMaterialData(localMaterialDataDictionary.Value.Values.ToArray(), ApplicationConfig.ActiveWorkspace, activeDigitalTwin.Value.ProcedureIdentifier)
            .Fail(OnSaveFailed)
            .Finally(OnSaveFinish);
    }

    private void OnSaveFinish()
    {
        amountofRequestsFinished++;
        // Equality rather than >= makes the result fire once per save; failed requests still
        // count, because completion is hooked with Finally.
        if (amountOfRequests == amountofRequestsFinished)
        {
            if (!didFail)
            {
                digitalTwinComponentSaveFinishedEvent.Invoke();
            }
            else
            {
                digitalTwinSaveFailedEvent.Invoke();
            }
        }
    }

    private void OnSaveFailed()
    {
        didFail = true;
    }
}
