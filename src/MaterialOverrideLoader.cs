/*
 * Loads the material editor data for the active digital twin and spreads it over shared scriptable
 * dictionaries: workspace materials and local overrides keyed by Guid, local overrides keyed by
 * their Material, and the library. A load runs at start, whenever the active twin changes and
 * whenever the unpublished-view flag changes. It fetches unpublished data while the parts catalog
 * is being edited or unpublished data is being viewed, and published data otherwise.
 * isMaterialEditorDoneLoading stays false until a fetch ends, and onMaterialDataLoaded fires after
 * every dictionary is filled.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Static;
using UnityEngine;
using uPromise;

public class MaterialOverrideLoader : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<Dictionary<string, LocalMaterialData>> localMaterialDataDictionary;
    
    [SerializeField]
    private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;
    
    [SerializeField]
    private ScriptableVariable<Dictionary<Material, LocalMaterialData>> materialToMaterialDataDictionary;

    [SerializeField] 
    private ScriptableVariable<LibraryMaterialsData> libraryMaterialDataDictionary;

    [SerializeField]
    private ScriptableVariable<bool> isEditingPartsCatalog;


    [SerializeField] 
    private ScriptableVariable<bool> viewUnpublishedData;

    [SerializeField] 
    private ScriptableVariable<Procedure> activeDigitalTwin;

    [SerializeField] 
    private ScriptableVariable<bool> isMaterialEditorDoneLoading;

    [SerializeField] 
    private ScriptableEventInvoker onMaterialDataLoaded;
    
    private void Awake()
    {
        // Reset here, before any fetch; OnMaterialDataLoadingEnded sets it to true whether the
        // fetch succeeded or failed.
        isMaterialEditorDoneLoading.Value = false;
        activeDigitalTwin.OnValueChanged += LoadMaterialData;
        viewUnpublishedData.Connect(this, _ =>
        {
            //Currently isEditingPartsCatalog is not needed to listen as it should
            //only be changed onClick() for the editor open in online mode
            LoadMaterialData();
        });
    }

    private void OnDestroy()
    {
        activeDigitalTwin.OnValueChanged -= LoadMaterialData;
        ClearDictionaries();
    }

    private void ClearDictionaries()
    {
        localMaterialDataDictionary.Value.Clear();
        workSpaceMaterialDataDictionary.Value.Clear();
        libraryMaterialDataDictionary.Value = new LibraryMaterialsData();
        materialToMaterialDataDictionary.Value.Clear();
    }

    private void Start()
    {
        // New containers are assigned before the first load, because ClearDictionaries and
        // OnMaterialDataLoaded change Value in place.
        localMaterialDataDictionary.Value = new Dictionary<string, LocalMaterialData>();
        workSpaceMaterialDataDictionary.Value = new Dictionary<string, LocalMaterialData>();
        libraryMaterialDataDictionary.Value = new LibraryMaterialsData();
        materialToMaterialDataDictionary.Value = new Dictionary<Material, LocalMaterialData>();
        LoadMaterialData();
        activeDigitalTwin.Connect(this, LoadMaterialData);
    }

    private void LoadMaterialData(Procedure procedure)
    {
        LoadMaterialData();
    }
    
    private void LoadMaterialData()
    {
        // With no twin selected there is nothing to load, and the existing dictionaries stay as
        // they are.
        if (activeDigitalTwin.Value == null)
        {
            return;
        }

        string importedFromWorkspace = activeDigitalTwin.Value.importedFromWorkspace;
        // A twin imported from another workspace reads from that workspace; otherwise the active
        // workspace is used.
        string workspaceId = !string.IsNullOrEmpty(importedFromWorkspace)
            ? importedFromWorkspace
            : ApplicationConfig.ActiveWorkspace;
        
        if (isEditingPartsCatalog.Value || viewUnpublishedData.Value)
        {
            MaterialEditorNetworkManager.GetUnpublishMaterialEditorRemoteData(workspaceId,
                    activeDigitalTwin.Value.ProcedureIdentifier)
                .Then(OnMaterialDataLoaded)
                .Fail(OnGetFailed)
                .Finally(OnMaterialDataLoadingEnded);
        }
        else
        {
            MaterialEditorNetworkManager.GetPublishMaterialEditorRemoteData(workspaceId,
                    activeDigitalTwin.Value.ProcedureIdentifier)
                .Then(OnMaterialDataLoaded)
                .Fail( OnGetFailed)
                .Finally(OnMaterialDataLoadingEnded);
        }
    }

    private void OnMaterialDataLoadingEnded()
    {
        isMaterialEditorDoneLoading.Value = true;
    }

    private void OnGetFailed()
    {
        Debug.LogError("Failed to override material");
    }

    private void OnMaterialDataLoaded(MaterialEditorRemoteData obj)
    {
        // Clearing first makes a reload replace the data rather than merge with it; a later entry
        // with the same Guid overwrites an earlier one.
        ClearDictionaries();
        // Workspace materials are filled first, because local entries of type
        // LocalWorkspaceMaterialData look them up by workspaceMaterialID.
        foreach (var workspaceMaterialData in obj.WorkspaceMaterialDataList)
        {
            workSpaceMaterialDataDictionary.Value[workspaceMaterialData.Guid] = workspaceMaterialData;
        }
        foreach (var localMaterialData in obj.LocalMaterialDataList)
        {

            // The type must match exactly, so subclasses of LocalWorkspaceMaterialData are handled
            // as plain local data.
            if (localMaterialData.GetType() == typeof(LocalWorkspaceMaterialData))
            {
                if (!workSpaceMaterialDataDictionary.Value.TryGetValue(
                        ((LocalWorkspaceMaterialData)localMaterialData).workspaceMaterialID,
                        out LocalMaterialData localMatData))
                {
                    // A local entry that points at a missing workspace material is left out of
                    // every dictionary.
                    continue;
                }
                ((LocalWorkspaceMaterialData)localMaterialData).UpdateMaterial(localMatData.GetMaterial());
            }
                        
            localMaterialDataDictionary.Value[localMaterialData.Guid] = localMaterialData;
        }
        // Built from the local dictionary only, so each Material maps to the override that uses
        // it; if two overrides share one Material, the later one in iteration order wins.
        CreateMaterialToMaterialDataDictionary();
        // These dictionaries were filled in place, so their listeners are notified explicitly; the
        // library, by contrast, is reassigned through Value.
        localMaterialDataDictionary.Notify();
        workSpaceMaterialDataDictionary.Notify();
        libraryMaterialDataDictionary.Value = obj.LibraryMaterialDataDictionary;
        onMaterialDataLoaded.Invoke();
    }

    private void CreateMaterialToMaterialDataDictionary()
    {
        foreach (var pair in localMaterialDataDictionary.Value)
        {
            materialToMaterialDataDictionary.Value[pair.Value.GetMaterial()] = pair.Value;
        }
    }
}
