/*
 * Holds one process-wide parts catalog, a dictionary from object GUID to item data, and moves it
 * between the model hierarchy, JSON, local files and the server. Data comes from the server
 * through GetAllLists, from a local file, or is built from the InteractableObject components under
 * a model. SetAllLists then waits for loading to end, writes names and numbers back into the
 * objects, links grouped children to their group parent, chooses whether the CAD list is shown and
 * saves the collection locally. IsCADList is shared state read by the grouping, initialization and
 * lookup code, so it has to be set before InitializeObjectByList runs. Local file names are built
 * from mainModelIdentifier, which must be set before any save or load.
 */
using BestHTTP;
using Newtonsoft.Json;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using CollectionsOperations = SELVEVIK.FunctionalPatterns.CollectionsOperations;

public static class PartsCatalogLists
{
    /// <summary>
    /// Cached handle to the scriptable variable named "Active Workspace", looked up lazily on the
    /// first read of ActiveWorkspace.
    /// </summary>
    private static ScriptableVariable<Workspace> activeWorkspace;
    private static Workspace ActiveWorkspace
    {
        get
        {
            if (activeWorkspace != null)
                return activeWorkspace.Value;

            // The lambda stores the found variable so later reads skip the lookup; while it stays
            // null the getter returns default and repeats the lookup on the next read.
            Option.Do(GlobalScriptableData.GetScriptableVariable<Workspace>("Active Workspace"),
                      ws => activeWorkspace = ws);

            return activeWorkspace != null ? activeWorkspace.Value : default;
        }
    }
    /// <summary>
    /// Prefix of every cache file name below; a null value is concatenated as an empty string,
    /// giving names such as " Data.json".
    /// </summary>
    public static string mainModelIdentifier;

    /// <summary>
    /// The getter never returns null because it creates an empty dictionary on demand. Assigning a
    /// non-null dictionary rewrites each item's Identifier to its key. Assigning null leaves the
    /// field null until the next read replaces it.
    /// </summary>
    public static Dictionary<string, PartsCatalogItemData> DataCollection
    {
        get => dataCollection ?? (dataCollection = new Dictionary<string, PartsCatalogItemData>());
        set
        {
            dataCollection = value;
            if (value != null)
            {
                FixDataCollection();
            }
        }
    }
    /// <summary>
    /// Set to true by GetAllLists until its request returns; SetAllLists polls it.
    /// </summary>
    public static bool isLoading { get; private set; } = false;
    /// <summary>
    /// When true, the plain CAD hierarchy is shown instead of the catalog. Grouping then counts
    /// only while editing, and the initialization walk clears every groupParent.
    /// </summary>
    public static bool IsCADList { get; private set; } = false;
    public static bool AreGroupsInteractable = false;

    private static Dictionary<string, PartsCatalogItemData> dataCollection = new Dictionary<string, PartsCatalogItemData>();

    /// <summary>
    /// Copies each key into its item's Identifier, so an item found by key reports that same key
    /// even if the JSON carried a different or missing Identifier.
    /// </summary>
    private static void FixDataCollection()
    {
        foreach (KeyValuePair<string, PartsCatalogItemData> item in dataCollection)
        {
            item.Value.Identifier = item.Key;
        }
    }

    /// <summary>
    /// Editor cache folder under Unity's persistentDataPath. For example, with mainModelIdentifier
    /// "M1", CashedEditedDataCollectionPath is "&lt;persistentDataPath&gt;/PartsCatalogEditor/M1
    /// FPC Data Cash.json".
    /// </summary>
    private static string EditorCashFolder => Path.Combine(Application.persistentDataPath, "PartsCatalogEditor");
    private static string CashedEditedFPCFile => mainModelIdentifier + " FPC Cash.json";
    private static string CashedEditedDataCollectionFile => mainModelIdentifier + " FPC Data Cash.json";
    public static string CashedEditedFPCPath => Path.Combine(EditorCashFolder, CashedEditedFPCFile);
    public static string CashedEditedDataCollectionPath => Path.Combine(EditorCashFolder, CashedEditedDataCollectionFile);
    /// <summary>
    /// Used by SaveListsLocally and LoadListsLocally directly in persistentDataPath, not in the
    /// editor folder, and without a procedure prefix.
    /// </summary>
    public static string CashedDataCollectionFile => mainModelIdentifier + " Data.json";

    #region Getting Data
    /// <summary>
    /// Unknown identifiers return false. For a known part the stored IsGrouped flag is passed
    /// through the filter below. For example, with IsCADList true, isEditing false and IsGrouped
    /// true, the result is false.
    /// </summary>
    public static bool IsPartGrouped(string identifier, bool isEditing = false)
    {
        // Checks the backing field rather than the property, so asking about a cleared collection
        // does not replace null with an empty dictionary.
        if (dataCollection == null)
            return false;

        return CollectionsOperations.LookUp(DataCollection, identifier)
                                    .Select(data => data.ViewData.IsGrouped)
                                    .Match(IsPartGrouped(isEditing), () => false);
    }

    /// <summary>
    /// Builds the filter applied to the stored IsGrouped flag. Outside CAD mode the flag passes
    /// through unchanged.
    /// </summary>
    private static Func<bool, bool> IsPartGrouped(bool isEditing)
    {
        return (isGrouped) =>
        {
            return IsCADList ? (isEditing && isGrouped) : isGrouped;
        };
    }

    /// <summary>
    /// Only VisibilityType.Hidden counts as hidden; Displayed, InModelOnly and unknown identifiers
    /// all return false.
    /// </summary>
    public static bool IsPartHidden(string identifier)
    {
        if (dataCollection == null)
            return false;

        return CollectionsOperations.LookUp(DataCollection, identifier)
                                    .Select(data => data.ViewData.Visibility)
                                    .Match(visibility => visibility == PartsCatalogViewData.VisibilityType.Hidden,
                                           () => false);
    }

    /// <summary>
    /// Replaces any existing entry for the identifier, which resets its view data to Displayed and
    /// ungrouped.
    /// </summary>
    public static void AddDataToCollection(string identifier, InteractableObject interactableObject)
    {
        DataCollection[identifier] = CreateDataFromInteractable(identifier, interactableObject);
    }

    /// <summary>
    /// Unlike CreateItemDataFromInteractableObjectData, this keeps a null AdditionalInformation as
    /// null and ignores whether the object is active.
    /// </summary>
    public static PartsCatalogItemData CreateDataFromInteractable(string identifier, InteractableObject interactableObject)
    {
        return new PartsCatalogItemData()
        {
            Identifier = identifier,
            MetaData = new PartsCatalogMetaData()
            {
                AssemblyName = interactableObject.ObjectData.Name,
                CatalogID = interactableObject.ObjectData.Number,
                IsItSparePart = interactableObject.ObjectData.IsSparePart,
                AdditionalInformation = interactableObject.ObjectData.AdditionalInformation
            },
            ViewData = new PartsCatalogViewData()
            {
                Visibility = PartsCatalogViewData.VisibilityType.Displayed,
                IsGrouped = false
            }
        };
    }

    /// <summary>
    /// Visits every InteractableObject under root, inactive ones included because of the true
    /// argument, and keys each by its GameobjectGUID. A later object with the same GUID replaces an
    /// earlier one. Returns null, not an empty dictionary, when root is null or no object has data.
    /// </summary>
    public static Dictionary<string, PartsCatalogItemData> GenerateDataCollectionFromObject(GameObject root)
    {
        if (root == null)
            return null;

        InteractableObject[] objects = root.gameObject.GetComponentsInChildren<InteractableObject>(true);
        Dictionary<string, PartsCatalogItemData> result = new Dictionary<string, PartsCatalogItemData>();
        foreach (InteractableObject interactableObject in objects)
        {
            InteractableObject.InteractibleObjectData objectData = interactableObject.ObjectData;
            if (objectData == null)
                continue;

            
            result[objectData.GameobjectGUID] = CreateItemDataFromInteractableObjectData(objectData, interactableObject);
        }

        return result.Count == 0 ? null : result;
    }
    private static PartsCatalogItemData CreateItemDataFromInteractableObjectData(InteractableObject.InteractibleObjectData data,
                                                                                 InteractableObject interactableObject)
    {
        // Visibility is taken from scene state: an inactive object is Hidden, an active one with
        // ShowOnPartsList is Displayed, and any other active one is InModelOnly. IsGrouped keeps
        // its default and a null AdditionalInformation becomes "".
        return new PartsCatalogItemData()
        {
            Identifier = data.GameobjectGUID,
            MetaData = new PartsCatalogMetaData()
            {
                AssemblyName = data.Name,
                CatalogID = data.Number,
                IsItSparePart = data.IsSparePart,
                AdditionalInformation = data.AdditionalInformation ?? ""
            },
            ViewData = new PartsCatalogViewData()
            {
                Visibility = interactableObject.gameObject.activeSelf ?
                                    (interactableObject.ShowOnPartsList ? PartsCatalogViewData.VisibilityType.Displayed
                                                                        : PartsCatalogViewData.VisibilityType.InModelOnly)
                                    : PartsCatalogViewData.VisibilityType.Hidden
            }
        };
    }
    #endregion

    #region Initializing Data
    /// <summary>
    /// Rebuilds groupParent links across the model from the grouping flags. It returns without
    /// touching the scene when the model is null or the static collection is empty.
    /// </summary>
    public static void InitializeObjectByList(GameObject gameObject, Dictionary<string, PartsCatalogItemData> dataCollection)
    {
        if (gameObject == null || DataCollection?.Count == 0)
            return;

        InitializedObjectByListRecursive(gameObject, dataCollection, null);
    }
    /// <summary>
    /// Depth-first walk. Each InteractableObject receives the incoming parent, and if its own entry
    /// is grouped it becomes the parent passed to its descendants. For A(grouped) &gt; B &gt; C,
    /// both B and C get A, unless B is also grouped, in which case C gets B.
    /// </summary>
    private static void InitializedObjectByListRecursive(GameObject gameObject,
                                                         Dictionary<string, PartsCatalogItemData> dataCollection,
                                                         InteractableObject parent = null)
    {
        // Without a collection the walk only continues in CAD mode, where it still runs so that
        // links are cleared.
        if (dataCollection == null && !IsCADList)
            return;

        // In CAD mode every object is given a null groupParent, so no grouping survives.
        if (IsCADList)
            parent = null;
        
        if (gameObject.TryGetComponent(out InteractableObject interactableObject))
        {
            interactableObject.groupParent = parent;
            if (interactableObject.ObjectData != null)
            {
                // An object counts as grouped only if it has an entry whose ViewData exists and
                // has IsGrouped set; the == true comparison turns a missing ViewData into false.
                bool isGrouped = dataCollection != null && dataCollection.ContainsKey(interactableObject.ObjectData.GameobjectGUID)
                                 && dataCollection[interactableObject.ObjectData.GameobjectGUID].ViewData?.IsGrouped == true;
                foreach (Transform subTransform in gameObject.transform)
                {
                    InitializedObjectByListRecursive(subTransform.gameObject, dataCollection, isGrouped ? interactableObject : parent);
                }
                // The children were already visited with the chosen parent, so returning here
                // keeps the loop below from visiting them a second time.
                return;
            }
        }
        // Objects with no InteractableObject, or with one that has no ObjectData, pass the
        // incoming parent on unchanged.
        foreach (Transform subTransform in gameObject.transform)
        {
            InitializedObjectByListRecursive(subTransform.gameObject, dataCollection, parent);
        }
    }
    #endregion

    #region Getting Data From Jsons
    /// <summary>
    /// Returns an empty string, not "{}", when there is nothing to serialize.
    /// </summary>
    public static string CreateDataCollectionJson()
    {
        if (DataCollection == null || DataCollection.Count == 0)
            return "";

        return JsonConvert.SerializeObject(DataCollection);
    }

    public static void GetDataCollectionFromJson(string json)
    {
        Dictionary<string, PartsCatalogItemData> newDataCollection = null;

        // Invalid JSON is logged and leaves newDataCollection null, so the collection is cleared.
        // Valid JSON goes through the setter, which syncs the identifiers.
        try
        {
            newDataCollection = JsonConvert.DeserializeObject<Dictionary<string, PartsCatalogItemData>>(json);
        }
        catch (Exception e)
        {
            Debug.Log($"Parts Catalog Data Dictionary Json is not valid.\nError message:\n{e}");
        }

        DataCollection = newDataCollection;
    }
    #endregion

    #region Populating Data
    /// <summary>
    /// Overwrites each matching object's name, number, spare-part flag and additional information
    /// with catalog values. It also sets groupParent, but unlike the initialization walk it ignores
    /// CAD mode and keeps descending past every object.
    /// </summary>
    public static void PopulateObjectsData(GameObject gameObject, InteractableObject parent = null)
    {
        InteractableObject interactableObject = gameObject.GetComponent<InteractableObject>();
        if (interactableObject != null)
        {
            // groupParent is set for every InteractableObject, including those without a catalog
            // entry.
            interactableObject.groupParent = parent;
        }
        if (interactableObject != null && interactableObject.ObjectData != null && DataCollection != null &&
                                          DataCollection.ContainsKey(interactableObject.ObjectData.GameobjectGUID))
        {
            PartsCatalogItemData data = DataCollection[interactableObject.ObjectData.GameobjectGUID];
            interactableObject.ObjectData.Name = data.MetaData.AssemblyName;
            interactableObject.ObjectData.Number = data.MetaData.CatalogID;
            interactableObject.ObjectData.IsSparePart = data.MetaData.IsItSparePart;
            interactableObject.ObjectData.AdditionalInformation = data.MetaData.AdditionalInformation;

            // A grouped entry becomes the parent for every descendant of this object.
            if (data.ViewData.IsGrouped)
                parent = interactableObject;
        }

        foreach (Transform subTransform in gameObject.transform)
        {
            PopulateObjectsData(subTransform.gameObject, parent);
        }
    }
    #endregion

    #region Local Storage
    /// <summary>
    /// When an active procedure exists, its id prefixes the file name. The save, load and clear
    /// methods below use the same rule, so they must run under the same procedure to reach the same
    /// file. For example, procedure "p7" with model "M1" gives "p7 M1 FPC Cash.json".
    /// </summary>
    public static void ClearCashedFPC()
    {
        string fileName = CashedEditedFPCFile;
        if (ApplicationConfig.ActiveProcedure != null)
            fileName = ApplicationConfig.ActiveProcedure.id + " " + fileName;

        string fpcPath = Path.Combine(EditorCashFolder, fileName);
        if (Directory.Exists(EditorCashFolder) && File.Exists(fpcPath))
        {
            File.Delete(fpcPath);
        }
    }

    /// <summary>
    /// Returns false if the collection could not be written; the error is logged.
    /// </summary>
    public static bool SaveDataCollectionLocally()
    {
        string fileName = CashedEditedDataCollectionFile;
        if (ApplicationConfig.ActiveProcedure != null)
            fileName = ApplicationConfig.ActiveProcedure.id + " " + fileName;

        return SaveData(EditorCashFolder, fileName, DataCollection, "Cannot save CAD data.");
    }

    /// <summary>
    /// Returns null when the file is missing or empty.
    /// </summary>
    public static Dictionary<string, PartsCatalogItemData> LoadDataCollectionLocally()
    {
        string fileName = CashedEditedDataCollectionFile;
        if (ApplicationConfig.ActiveProcedure != null)
            fileName = ApplicationConfig.ActiveProcedure.id + " " + fileName;

        return LoadData(EditorCashFolder, fileName, json => JsonConvert.DeserializeObject<Dictionary<string, PartsCatalogItemData>>(json),
                        "Cannot load CAD data file.");
    }

    public static void ClearCashedDataCollection()
    {
        string fileName = CashedEditedDataCollectionFile;
        if (ApplicationConfig.ActiveProcedure != null)
            fileName = ApplicationConfig.ActiveProcedure.id + " " + fileName;

        string listPath = Path.Combine(EditorCashFolder, fileName);
        if (Directory.Exists(EditorCashFolder) && File.Exists(listPath))
        {
            File.Delete(listPath);
        }
    }

    /// <summary>
    /// Null data writes nothing and returns false. The folder is created when missing, and an
    /// existing file is overwritten.
    /// </summary>
    private static bool SaveData(string folder, string fileName, object data, string errorMessage = "Cannot save file.")
    {
        if (data == null)
            return false;

        try
        {
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            File.WriteAllText(Path.Combine(folder, fileName), JsonConvert.SerializeObject(data));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError($"{errorMessage}\nError message:\n{e}");
            return false;
        }
    }

    /// <summary>
    /// Returns default(T) when the folder or file is missing, reading fails, the content is empty
    /// or no parser is given.
    /// </summary>
    private static T LoadData<T>(string folder, string fileName, Func<string, T> parsingMethod,
                                 string errorMessage = "Cannot load file.")
    {
        string filePath = Path.Combine(folder, fileName);

        if (!Directory.Exists(folder) || !File.Exists(filePath))
            return default;

        string content = "";
        try
        {
            content = File.ReadAllText(filePath);
        }
        catch (Exception e)
        {
            Debug.LogError($"Cannot load FPC cash file.\nError message:\n{e}");
            return default;
        }

        if (string.IsNullOrEmpty(content) || parsingMethod == null)
            return default;

        // The parser runs outside the try block, so any exception it throws reaches the caller.
        return parsingMethod(content);
    }
    #endregion

    #region Communication With Server
    /// <summary>
    /// Reads the workspace from the scriptable variable and uses its Name directly, so that
    /// variable must resolve. A null response body is treated as failure. On success the collection
    /// is replaced and onSuccess runs.
    /// </summary>
    public static void GetPartsCatalogData(string modelId, Action onSuccess = null, Action onFail = null)
    {
        string path = $"ProcedureManagment/{ActiveWorkspace.Name}/get-cad-data/{modelId}";
        GenericNetwork<Dictionary<string, PartsCatalogItemData>>.Get(result =>
        {
            if (result == null)
            {
                onFail?.Invoke();
                return;
            }

            DataCollection = result;
            foreach (KeyValuePair<string, PartsCatalogItemData> item in DataCollection)
            {
                item.Value.Identifier = item.Key;
            }

            onSuccess?.Invoke();
        },
        result =>
        {
            Debug.LogError($"Failed to get parts catalog data. Model id = {modelId}");
            // A null result matches neither case, so only the general failure line is logged.
            switch (result?.StatusCode)
            {
                case 532:
                    Debug.LogError($"Model with id '{modelId}' does not exists.");
                    break;
                case 533:
                    Debug.LogError($"Permission denied. User {ApplicationConfig.ActiveUser} is not advanced content creator.");
                    break;
            }
            onFail?.Invoke();
        },
        path, true);
    }

    /// <summary>
    /// Unlike GetPartsCatalogData, this uses the workspace string from ApplicationConfig and fails
    /// at once when that string is null or empty.
    /// </summary>
    public static void GetPublishedPartsCatalogData(string modelId, Action onSuccess = null, Action onFail = null)
    {
        if (ApplicationConfig.ActiveWorkspace.IsNullOrEmpty())
        {
            Debug.LogError("Cannot get published parts catalog data. No active workspace is set.");
            onFail?.Invoke();
            return;
        }

        string path = $"ProcedureManagment/{ApplicationConfig.ActiveWorkspace}/get-published-cad-data/{modelId}";
        GenericNetwork<Dictionary<string, PartsCatalogItemData>>.Get(result =>
        {
            if (result == null)
            {
                onFail?.Invoke();
                return;
            }

            DataCollection = result;
            foreach (KeyValuePair<string, PartsCatalogItemData> item in DataCollection)
            {
                item.Value.Identifier = item.Key;
            }

            // An empty published list switches to CAD mode; a non-empty one sets IsCADList back to
            // false.
            IsCADList = DataCollection.Count == 0;
            onSuccess?.Invoke();
        },
        result =>
        {
            Debug.LogError($"Failed to get parts catalog data. Model id = {modelId}");
            if (result != null)
            {
                switch (result.StatusCode)
                {
                    case 532:
                        Debug.LogError($"Model with id '{modelId}' does not exists.");
                        break;
                    case 533:
                        Debug.LogError($"Permission denied. User {ApplicationConfig.ActiveUser} is not advanced content creator.");
                        break;
                }
            }
            onFail?.Invoke();
        },
        path, true);
    }

    /// <summary>
    /// Posts the whole current collection, with the model id as procedureId.
    /// </summary>
    public static void UpdatePartsCatalogData(string modelId, Action onSuccess = null, Action<string[]> onFail = null)
    {
        PostCADData data = new PostCADData()
        {
            procedureId = modelId,
            cadData = DataCollection
        };

        GenericNetwork<HTTPResponse>.Post(temp =>
        {
            Debug.Log("Parts catalog data was saved successfully.");
            onSuccess?.Invoke();
        },
        res =>
        {
            switch (res?.StatusCode)
            {
                case 532:
                    Debug.LogError($"Model with id '{modelId}' does not exists.");
                    onFail?.Invoke(null);
                    return;
                case 553:
                    Debug.LogError($"Permission denied. User {ApplicationConfig.ActiveUser} is not advanced content creator.");
                    onFail?.Invoke(null);
                    return;
                case 534:
                    Debug.LogError("Illegal action. Hierarchy is different between previous and current CAD.");
                    // For 534 the response body is parsed as a string array and handed to onFail.
                    // Every other failure passes null.
                    string[] visibilityLevels = JsonConvert.DeserializeObject<string[]>(res.DataAsText);
                    onFail?.Invoke(visibilityLevels);
                    return;
            }
            onFail?.Invoke(null);
        },
        $"ProcedureManagment/{ApplicationConfig.ActiveWorkspace}/edit-cad-data", data);
    }
    #endregion

    /// <summary>
    /// CAD mode is chosen when isItFPC is false or the collection is empty. The method then
    /// rebuilds groupParent links, refreshes the loader's managers and part count, and runs
    /// onFinished. Only after that, and only when hosting a running virtual room, it sends the flag
    /// !isItFPC rather than IsCADList.
    /// </summary>
    public static void SetActiveList(bool isItFPC, GameObject model, SceneObjectsLoader loader, Action onFinished = null)
    {
        IsCADList = !isItFPC || DataCollection?.Count == 0;
        InitializeObjectByList(model, DataCollection);

        loader.GetAllSceneManagers();
        loader.CalculateTotalParts();

        onFinished?.Invoke();

        if (VirtualRoomManager.IsVirtualRoomRunning() && VirtualRoomManager.Instance.isHost)
        {
            VirtualRoomManager.Instance.SendPartsListState(!isItFPC);
        }
    }

    public static void SaveListsLocally()
    {
        SaveData(
            folder: Application.persistentDataPath,
            fileName: CashedDataCollectionFile,
            data: DataCollection,
            errorMessage: "Cannot save FPC list locally"
        );
    }

    /// <summary>
    /// A missing or unreadable file yields an empty dictionary, so DataCollection is non-null
    /// afterwards.
    /// </summary>
    public static void LoadListsLocally()
    {
        DataCollection =
            LoadData(
                folder: Application.persistentDataPath,
                fileName: CashedDataCollectionFile,
                parsingMethod: x => JsonConvert.DeserializeObject<Dictionary<string, PartsCatalogItemData>>(x),
                errorMessage: "Cannot load data collection locally"
            ) ?? new Dictionary<string, PartsCatalogItemData>();

        foreach (KeyValuePair<string, PartsCatalogItemData> item in DataCollection)
        {
            item.Value.Identifier = item.Key;
        }
    }

    /// <summary>
    /// isLoading stays true until the request returns; SetAllLists waits on it. On failure the
    /// local cache is loaded before onFinished is called.
    /// </summary>
    public static void GetAllLists(string modelId, Action onFinished = null)
    {
        isLoading = true;
        GetPublishedPartsCatalogData(modelId,
            onSuccess: () => // Success
            {
                isLoading = false;
                onFinished?.Invoke();
            },
            onFail: () =>  // Fail
            {
                isLoading = false;
                // Must be set before LoadListsLocally, because it names the file that is read.
                mainModelIdentifier = modelId;
                LoadListsLocally();
                onFinished?.Invoke();
            }
        );
    }

    /// <summary>
    /// Coroutine meant to run after GetAllLists starts. It polls isLoading once per frame. If
    /// loading runs past 10 seconds of accumulated Time.deltaTime, it forces CAD mode and exits
    /// without populating, initializing, saving or calling onFinished.
    /// </summary>
    public static IEnumerator SetAllLists(string modelId, GameObject model, SceneObjectsLoader loader, Action onFinished = null, bool forceCAD = false)
    {
        float counter = 0;
        while (isLoading)
        {
            counter += Time.deltaTime;
            if (counter > 10)
            {
                isLoading = false;
                IsCADList = true;
                yield break;
            }
            yield return null;
        }

        mainModelIdentifier = modelId;
        // An empty server result falls back to the locally saved file.
        if (DataCollection?.Count == 0)
        {
            LoadListsLocally();
        }

        PopulateObjectsData(model);
        // forceCAD takes priority; otherwise an empty collection selects CAD mode.
        if (forceCAD)
            IsCADList = true;
        else
            IsCADList = DataCollection?.Count == 0;

        InitializeObjectByList(model, DataCollection);
        // SetActiveList recomputes IsCADList from !IsCADList and the collection, so the choice
        // above holds. It also runs InitializeObjectByList again.
        SetActiveList(!IsCADList, model, loader);
        // Rewrites the local file from the current collection, including data that was just loaded
        // from it.
        SaveListsLocally();
        onFinished?.Invoke();
    }

    /// <summary>
    /// Sets the field to null; the next read of DataCollection creates a fresh empty dictionary.
    /// </summary>
    public static void ClearListsFromMemory()
    {
        DataCollection = null;
    }

    /// <summary>
    /// Request body posted by UpdatePartsCatalogData to edit-cad-data.
    /// </summary>
    private class PostCADData
    {
        public string procedureId;
        public Dictionary<string, PartsCatalogItemData> cadData;
    }
}
