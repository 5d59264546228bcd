/*
 * Stores and loads lists of object target items as indented JSON files on the device, with one
 * folder per model id under the persistent data path. Scriptable event listeners drive it. A save
 * event writes the list under the active digital twin id. Load requests read either that folder or
 * the folder for a given model id, then raise the receive event with the result or log a warning.
 * The root folder is chosen from two mode flags on every access, so editor and player data stay
 * apart. Start must run first, because the handlers need the folder paths and serializer settings
 * it sets up.
 */
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Runtime.JsonUtils;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.FunctionalPatterns;

public class ObjectTargetLocalDataManager : MonoBehaviour
{
    
    #region Scriptable Events
	[Header("Scriptable Events")]
    
    
    
    
    [Header("Scriptable Events Listeners")]
    
    [SerializeField] private ScriptableEventListener<string> requestObjectTargetItemsByIDEvent;
    [SerializeField] private ScriptableEventListener<ObjectTargetItem> requestDataByObjectTargetItemEvent;
    [SerializeField] private ScriptableEventListener<List<ObjectTargetItem>> sendLocalDataEvent;
    
    [Header("Scriptable Events Invokers")]
    [SerializeField] private ScriptableEventInvoker<List<ObjectTargetItem>> receiveLocalDataEvent;
    #endregion
    
    #region Scriptable Variables
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;

    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;
    [SerializeField] private ScriptableVariable<bool> isEditorMode;
    #endregion

    /// <summary>
    /// Built once in Start and used by every read and write, so files are read back with the same
    /// converters that wrote them; it stays null until Start has run.
    /// </summary>
    private JsonSerializerSettings _JsonSettings;

    private string BaseFolderPathForPlayer;
    private string BaseFolderPathForEditor;
    
    private const string DEFAULT_FILE_NAME = "ObjectTargets.Json";

    /// <summary>
    /// Evaluated again on each access, so flipping a mode flag between a save and a load points
    /// them at different root folders.
    /// </summary>
    private string BaseFolderPath => GetBaseFolderPath();

    private void Start()
    {
        InitializeEvents();
        InitializeFolderPath();
        InitializeSettings();
    }
    
    private void InitializeSettings()
    {
        _JsonSettings = new JsonSerializerSettings();
        
        _JsonSettings.Converters.Add(new Texture2DConverter());
        _JsonSettings.Converters.Add(new Vector3Converter());
        _JsonSettings.Formatting = Formatting.Indented;
        _JsonSettings.NullValueHandling = NullValueHandling.Ignore;
    }

    private void OnDestroy()
    {
        DeinitializeEvents();
        
        // Clears the shared active id when this object is destroyed, so other users of the
        // variable see no active twin afterwards.
        activeDigitalTwinId.Value = null;
    }

    #region Scriptable Event
    private void InitializeEvents()
    {
        requestObjectTargetItemsByIDEvent += LoadDataByModelId;
        requestDataByObjectTargetItemEvent += LoadDataByObjectTargetItem;
        sendLocalDataEvent += SaveDataToLocal;
    }

    private void DeinitializeEvents()
    {
        requestObjectTargetItemsByIDEvent -= LoadDataByModelId;
        requestDataByObjectTargetItemEvent -= LoadDataByObjectTargetItem;
        sendLocalDataEvent -= SaveDataToLocal;
    }
    #endregion

    private void SaveDataToLocal(List<ObjectTargetItem> upStreamDataListToSave)
    {
        // The folder must exist before SaveData writes into it; both steps build the path from the
        // active id, so that id has to stay the same between them.
        InitializeFolder(activeDigitalTwinId.Value);
        SaveData(upStreamDataListToSave);
    }

    [ContextMenu("LoadDataByObjectTargetItem")]
    public void LoadDataByObjectTargetItem(ObjectTargetItem objectTargetItem = null)
    {
        if (objectTargetItem == null)
        {
            // With no item given, this loads the active twin's default file; a non-null item
            // returns without loading anything.
            LoadDataOption<List<ObjectTargetItem>>(DEFAULT_FILE_NAME).Match(OnLoadDataSuccess, OnLoadDataFail);
            return;
        }
    }
    
    [ContextMenu("LoadDataByObjectTargetItem")]
    public void LoadDataByObjectTargetItem()
    {
        LoadDataOption<List<ObjectTargetItem>>(DEFAULT_FILE_NAME).Match(OnLoadDataSuccess, OnLoadDataFail);
    }

    private void LoadDataByModelId(string modelId)
    {
        // Reads from the folder named by the given id rather than the active one, so any model's
        // file can be loaded without changing the active id.
        LoadDataOptionByModelId<List<ObjectTargetItem>>(modelId).Match(OnLoadDataSuccess, OnLoadDataFail);
    }

    private void OnLoadDataSuccess(List<ObjectTargetItem> downStreamDataList)
    {
        receiveLocalDataEvent.Invoke(downStreamDataList);
    }

    private void OnLoadDataFail()
    {
        Debug.LogWarning("No data found");
    }

    private string GetBaseFolderPath()
    {
        // Either flag selects the editor root; for example, editing the parts catalog gives
        // persistentDataPath/Digital Twin Editor/ObjectTargetDatabase.
        if (isEditingPartsCatalog.Value || isEditorMode.Value)
        {
            return BaseFolderPathForEditor;
        }
        return BaseFolderPathForPlayer;
    }

    private void InitializeFolderPath()
    {
        BaseFolderPathForPlayer = Path.Combine(Application.persistentDataPath, "ObjectTargetDatabase");
        BaseFolderPathForEditor = Path.Combine(Application.persistentDataPath, "Digital Twin Editor", "ObjectTargetDatabase");
    }

    private void InitializeFolder(string modelId)
    {
        string folderPath = Path.Combine(BaseFolderPath, modelId);
        
        // An existing folder is left as is, so saving repeatedly under the same id just overwrites
        // the file inside it.
        if (!UnifiedIO.Directory.Exists(folderPath)) UnifiedIO.Directory.Create(folderPath);
    }

    private void SaveData<T>(T data, string fileName = DEFAULT_FILE_NAME)
    {
        string folderPath = Path.Combine(BaseFolderPath, activeDigitalTwinId.Value);
        string filePath = Path.Combine(folderPath, fileName);
        
        try
        {
            // Serialization or write errors are logged and swallowed here; no event tells the
            // sender that the save did not happen.
            string jsonData = JsonConvert.SerializeObject(data, _JsonSettings);
            UnifiedIO.File.WriteAllText(filePath, jsonData);
            Debug.Log("Data saved to " + filePath);
        }
        catch (Exception e)
        {
            Debug.LogError("Error while saving data: " + e.Message);
        }
    }

    public Option<T> LoadDataOption<T>(string fileName = DEFAULT_FILE_NAME)
    {
        try
        {
            string folderPath = Path.Combine(BaseFolderPath, activeDigitalTwinId.Value); 
            string filePath = Path.Combine(folderPath, fileName);
            
            // A missing file is not treated as an error: it logs a warning and returns None, which
            // Match routes to OnLoadDataFail.
            if (File.Exists(filePath))
            {
                string jsonData = UnifiedIO.File.ReadAllText(filePath);
                // The deserialized value is returned as an option; any read or parse exception
                // falls into the catch below and also yields None.
                return JsonConvert.DeserializeObject<T>(jsonData, _JsonSettings);
            }
            else
            {
                Debug.LogWarning("File not found: " + filePath);
                return Option.None;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error while loading data: " + e.Message);
            return Option.None;
        }
    }
    
    public Option<T> LoadDataOptionByModelId<T>(string modelId)
    {
        // Unlike LoadDataOption, there is no try/catch here, so a read or JSON exception
        // propagates to the caller instead of becoming None.
        string folderPath = Path.Combine(BaseFolderPath, modelId);
        string filePath = Path.Combine(folderPath, DEFAULT_FILE_NAME);
            
        if (File.Exists(filePath))
        {
            string jsonData = UnifiedIO.File.ReadAllText(filePath);
            return JsonConvert.DeserializeObject<T>(jsonData, _JsonSettings);
        }
        else
        {
            Debug.LogWarning("File not found: " + filePath);
            return Option.None;
        }
    }
}
