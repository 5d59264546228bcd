/*
 * Drives object target tracking for the player from scriptable events and variables. Incoming
 * local or network lists of ObjectTargetItem feed objectTargetItemList, and each change there
 * creates or updates one legacy tracker integrator per item under TargetsParent. Node activation,
 * user selection or a null fallback sets activeObjectTargetItem, whose change handler turns on
 * tracking for the matching integrator. Before a node activation makes an item active, the part
 * poses are recorded in the history service, and that history is cleared when AR closes, the
 * procedure closes or a restart finishes. Handlers are subscribed in Awake, detached while editor
 * mode is on and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Data.ObjectTarget;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PlayerObjectTargetController : MonoBehaviour
{
    #region Inspector

    [Header("Scriptable Events For Data flow")]
    #region Scriptable Events Invokers
        [Header("Scriptable Events Invokers")]
        [SerializeField] private ScriptableEventInvoker<string> requestObjectTargetItemsByIDEvent;
        [SerializeField] private ScriptableEventInvoker<List<ObjectTargetItem>> sendLocalDataEvent;
    #endregion
    #region Scriptable Events Listeners
        [Header("Scriptable Events Listeners")]
        [SerializeField] private ScriptableEventListener<List<ObjectTargetItem>> receiveLocalDataEvent;
        [SerializeField] private ScriptableEventListener<List<ObjectTargetItem>> receiveNetworkDataEvent;
        [SerializeField] private ScriptableEventListener<string> ObjectTargetNodeActivatedEvent;
        [SerializeField] private ScriptableEventListener revertLastObjectTargetNodeEvent;
        [SerializeField] private ScriptableEventListener restartProcedureFinishedEvent;
    #endregion
    #region Global Events
        [Header("global events")]
        [Header("Scriptable Events Listeners")]
        [SerializeField] private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestSelectObjectTargetItemEvent;
        #region Scriptable Events Invokers
        [Header("Scriptable Events Invokers")]
        [SerializeField] private ScriptableEventInvoker<ResetSceneConfig> requestResetSceneEvent;
        [SerializeField] private ScriptableEventInvoker requestReplayNodeHistoryEvent;
        #endregion
    #endregion
    #endregion

    #region Inspector - Variables

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
    [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> defaultObjectTargetList;
    [SerializeField] private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;
    [SerializeField] private ScriptableVariable<bool> isEditorMode;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> isTargetSelectionEnabled;
    [SerializeField] private ScriptableVariable<bool> requiresPlacementTutorial;
    [SerializeField] private ScriptableVariable<bool> isMainModelPlacedInAR;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<Transform> mainModelTransform;
    #endregion

    #region Inspector - Services

    [Header("Services")]
    [SerializeField] private InteractableObjectsIntegrationService interactableObjectIntegrationService;
    [SerializeField] private ObjectTargetHistoryService objectTargetHistoryService;
    
    #endregion

    #region Script

    /// <summary>
    /// Subscriptions and legacy containers are set up here so they exist before Start sends the
    /// data request.
    /// </summary>
    private void Awake()
    {
        InitEvents();
        InitEditorEvents();
        InitLegacyData();
    }

    private void Start()
    {
        // Runs after every Awake, so the request below goes out only once this component's
        // handlers are attached.
        InitData();
    }

    private void InitData()
    {
        // Seeds the AR state cache from the variable, which lets OnARStateChanged ignore a change
        // to the same value.
        currentARState = isAROpen.Value;
        isMainModelPlacedInAR.Value = false;
        
        // The digital twin id picks which object target items are requested.
        requestObjectTargetItemsByIDEvent.Invoke(activeDigitalTwinId.Value);
    }
    
    private void DeInitData()
    {
        // Clears the stored list in place instead of replacing it, so any other holder of the same
        // list instance sees it empty.
        objectTargetItemList.Value.Clear();
        activeObjectTargetItem.Value = null;
    }
    
    private void InitEvents()
    {
        requestSelectObjectTargetItemEvent += OnSelectObjectTargetItem;
        ObjectTargetNodeActivatedEvent += OnObjectTargetNodeActivatedEvent;
        
        receiveLocalDataEvent += OnNewDownStreamLocalData;
        receiveNetworkDataEvent += OnNewDownStreamNetworkData;
        
        isAROpen.OnValueChanged += OnARStateChanged;
        
        objectTargetItemList.OnValueChanged += OnObjectTargetItemsChanged;
        activeObjectTargetItem.OnValueChanged += OnActiveObjectTargetItemChanged;

        isProcedureOpen.OnValueChanged += isProcedureOpenChanged;
        
        restartProcedureFinishedEvent += ClearObjectTargetHistory;
        revertLastObjectTargetNodeEvent += RevertLastObjectTarget;
    }

    private void DeInitEvents()
    {
        requestSelectObjectTargetItemEvent -= OnSelectObjectTargetItem;
        receiveLocalDataEvent -= OnNewDownStreamLocalData;
        receiveNetworkDataEvent -= OnNewDownStreamNetworkData;
        ObjectTargetNodeActivatedEvent -= OnObjectTargetNodeActivatedEvent;
        restartProcedureFinishedEvent -= ClearObjectTargetHistory;
        revertLastObjectTargetNodeEvent -= RevertLastObjectTarget;
        
        isProcedureOpen.OnValueChanged -= isProcedureOpenChanged;
        
        isAROpen.OnValueChanged -= OnARStateChanged;
        
        objectTargetItemList.OnValueChanged -= OnObjectTargetItemsChanged;
        activeObjectTargetItem.OnValueChanged -= OnActiveObjectTargetItemChanged;
    }

    private void InitEditorEvents()
    {
        // The flag is reset before the handler is attached, so this reset does not run
        // OnEditorModeChanged.
        isEditorMode.Value = false;
        isEditorMode.OnValueChanged += OnEditorModeChanged;
    }

    private void DeInitEditorEvents()
    {
        isEditorMode.OnValueChanged -= OnEditorModeChanged;
    }
    
    /// <summary>
    /// Entering editor mode detaches every runtime handler and leaving it attaches them again. The
    /// editor mode subscription itself stays, so the component can switch back.
    /// </summary>
    private void OnEditorModeChanged(bool enterEditingMode)
    {
        if (enterEditingMode)
        {
            DeInitEvents();
        }
        else
        {
            InitEvents();
        }
    }
    
    private void InitLegacyData()
    {
        ValidateTargetsParent();
        // Starts both maps empty. The integrator map is shared through a scriptable variable, so
        // this replaces whatever another component left in it.
        objectTargetIdToGameObjectsDictionary = new Dictionary<string, GameObject>();
        allObjectTargetLegacyIntegrators.Value = new Dictionary<string, ObjectTrackingManagerLegacyIntegrator>();
    }
    
    private void ValidateTargetsParent()
    {
        
        if (TargetsParent == null)
        {
            // Created at the scene root when no parent exists yet; new tracker instances are
            // parented under it.
            TargetsParent = new GameObject("TargetsParent");
        }
    }

    private void DeInitLegacyData()
    {
        objectTargetIdToGameObjectsDictionary.Clear();
        allObjectTargetLegacyIntegrators.Value.Clear();
    }
    
    /// <summary>
    /// Entering AR only updates the cached state. Leaving AR resets placement, clears history and
    /// requests a scene reset.
    /// </summary>
    private void OnARStateChanged(bool state)
    {
        //early return if state is the same
        if (state == currentARState)
        {
            Debug.LogWarning($"in {nameof(OnARStateChanged)}, state is the same as {nameof(currentARState)}{currentARState}");
            return;
        }
        
        currentARState = state;
        
        if (!state)
        {
            ExitAR();
            return;
        }
    }
    
    private void ExitAR()
    {
        isMainModelPlacedInAR.Value = false;
        ClearObjectTargetHistory();
        // The config asks for camera, AR and undo/redo to be reset and all panels closed, with
        // InvokeOnReset off.
        requestResetSceneEvent.Invoke(new ResetSceneConfig
        {
            InvokeOnReset = false,
            ResetCamera = true,
            ResetAR = true,
            ResetUndoRedo = true,
            CloseAllPanels = true
            
        });
    }
    
    private void OnObjectTargetNodeActivatedEvent(string newObjectTargetItemId)
    {
        Debug.Log($"{nameof(OnObjectTargetNodeActivatedEvent)} with {nameof(newObjectTargetItemId)}: {newObjectTargetItemId}");
        // The lookup is by id against the current list. An unknown id logs an error and changes
        // nothing, so neither history nor the active item is touched.
        var newActiveObjectTargetItem = objectTargetItemList.Value.Find(x => x.ObjectTargetItemId == newObjectTargetItemId);
        if (newActiveObjectTargetItem.IsNull())
        {
            Debug.LogError($"new Active Object Target Item is null at {nameof(OnObjectTargetNodeActivatedEvent)}");
            return;
        }

        // History is recorded before the item becomes active, so the snapshot holds the part poses
        // from before this activation.
        SaveObjectTargetHistory(newActiveObjectTargetItem);
        activeObjectTargetItem.Value = newActiveObjectTargetItem;
        isTargetSelectionEnabled.Value = false;
        // After activation, manual target selection is turned off and the placement tutorial is
        // flagged as needed.
        requiresPlacementTutorial.Value = true;
    }

    private void SaveObjectTargetHistory(ObjectTargetItem newActiveObjectTargetItem)
    {
        // Only nodes whose type is ObjectTarget add history. Activations from other node types
        // leave the undo stack unchanged.
        if (activeProcedureNode.Value.NodeType == (int)Node.Type.ObjectTarget)
        {
            objectTargetHistoryService.RecordObjectTargetItem(newActiveObjectTargetItem);
        }
    }

    private void RevertLastObjectTarget()
    {
        objectTargetHistoryService.RevertLastObjectTarget();
    }

    private void isProcedureOpenChanged(bool isOpen)
    {
        // Only closing the procedure clears history. Opening it keeps what is there.
        if (!isOpen)
        {
            ClearObjectTargetHistory();
        }
    }
    
    private void ClearObjectTargetHistory()
    {
        objectTargetHistoryService.ResetService();
    }

    private void OnObjectTargetItemsChanged(List<ObjectTargetItem> newObjectTargetItemList)
    {
        // Created on demand because this handler can fire before InitLegacyData has set the map.
        if (objectTargetIdToGameObjectsDictionary is null)
        {
            objectTargetIdToGameObjectsDictionary = new Dictionary<string, GameObject>();
        }
        
        if(newObjectTargetItemList.IsNull())
        {
            return;
        }
        
        // Demoting legacy main trackers and sorting come before the loop, so new trackers are
        // created in sorted order, with default trackers first.
        FindAndRemoveLegacyMainTracker();
        SortObjectTargetItemList();
        
        foreach (var objectTargetItem in newObjectTargetItemList)
        {
            // An existing integrator holding a different item gets the new item; an equal one
            // is left as is.
            allObjectTargetLegacyIntegrators.Value
                .LookUp(objectTargetItem.ObjectTargetItemId)
                .Match(
                    relatedObject =>
                    {
                        if (!relatedObject.MyObjectTargetItem.Equals(objectTargetItem))
                        {
                            SetTargetItem(objectTargetItem, relatedObject);
                        }
                    },
                    () =>
                    {
                        CreateNewObjectTracker(objectTargetItem);
                    });
        }
    }
    
    private void CreateNewObjectTracker(ObjectTargetItem objectTargetItem)
    {
        // The prefab comes from the library under DEFAULT_PREFAB_NAME. The instance is named after
        // the item and parented under TargetsParent.
        var newObjectTracker =  Instantiate(objectTargetsPrefabLibrary.GetPrefab(DEFAULT_PREFAB_NAME), TargetsParent.transform);
        newObjectTracker.name = objectTargetItem.ObjectTargetName;
        var trackerComponent = newObjectTracker.GetComponent<ObjectTrackingManagerLegacyIntegrator>();
        
        // Dictionary.Add throws if the id is already a key, so an id must not reach this method
        // twice while the map keeps it.
        objectTargetIdToGameObjectsDictionary.Add(objectTargetItem.ObjectTargetItemId, newObjectTracker);
        trackerComponent.MyObjectTargetItem = objectTargetItem;
    }
    
    private static void SetTargetItem(ObjectTargetItem objectTargetItem, ObjectTrackingManagerLegacyIntegrator relatedObject)
    {
        // Replaces the item held by an existing integrator, logging both ids so that mismatches
        // can be traced.
        Debug.LogWarning(" Object Target Item is not the same! "+ objectTargetItem.ObjectTargetItemId +" relatedObject "+relatedObject.MyObjectTargetItem.ObjectTargetItemId);
        relatedObject.MyObjectTargetItem = objectTargetItem;
    }

    /// <summary>
    /// A null list becomes empty. Local data is applied only while no items are loaded, so it never
    /// overwrites a list that is already filled.
    /// </summary>
    private void OnNewDownStreamLocalData(List<ObjectTargetItem> newObjectTargetItemList)
    {
        if (newObjectTargetItemList is null)
        {
            newObjectTargetItemList = new List<ObjectTargetItem>();
        }

        List<ObjectTargetItem> oldOT = objectTargetItemList.Value;
        if (oldOT is null || oldOT.Count == 0)
        {
            SetObjectTargetItems(newObjectTargetItemList);
        }
    }

    private void SetDefaultItemsById(string id)
    {
        defaultObjectTargetList.Value = GetObjectTargetItemsFilteredById(id);
    }
    
    /// <summary>
    /// Keeps the items whose AffectedPartsId contains the given part id. For example, with items
    /// {A: ["p1"], B: ["p2"]} and id "p1", only A is kept.
    /// </summary>
    private List<ObjectTargetItem> GetObjectTargetItemsFilteredById(string id)
    {
        return objectTargetItemList.Value
            .Where(item => item.AffectedPartsId.Contains(id))
            .ToList();
    }

    private void OnNewDownStreamNetworkData(List<ObjectTargetItem> newObjectTargetItemList)
    {
        // An empty or null network reply clears the items and is not sent on to local storage, so
        // an empty response does not overwrite the stored local data.
        if (newObjectTargetItemList is null || newObjectTargetItemList.Count == 0)
        {
            SetObjectTargetItems(new List<ObjectTargetItem>());
            return;
        }
        SetObjectTargetItems(newObjectTargetItemList);
        // Sends on the stored value after it is set, not the incoming argument.
        sendLocalDataEvent.Invoke(objectTargetItemList.Value);
    }
    
    private void OnActiveObjectTargetItemChanged(ObjectTargetItem newTargetItem)
    {
        // A null active item falls back to a default target instead of leaving tracking unset.
        if (newTargetItem.IsNull())
        {
            Debug.LogWarning("Object Target Item is null!");
            SetToDefaultTarget();
            return;
        }

        allObjectTargetLegacyIntegrators.Value
            .LookUp(newTargetItem.ObjectTargetItemId)
            .Match(
                helper => helper.ActivateTracking(true),
                () => Debug.LogError($"Object Tracking Manager Legacy Helper not found! id :{newTargetItem.ObjectTargetItemId}")
                );
    }
    
    private void SetToDefaultTarget()
    {
        // With no items loaded there is nothing to fall back to, so the active item stays as it
        // is.
        if (objectTargetItemList.Value is null || objectTargetItemList.Value.Count <= 0)
        {
            return;
        }
        
        // Prefers the first item flagged DefaultTracker. If none is flagged, an error is logged
        // and the first item in the list is used.
        activeObjectTargetItem.Value = objectTargetItemList.Value.FirstOrDefault(item => item.DefaultTracker);
        
        if (activeObjectTargetItem.Value is null)
        {
            Debug.LogError($"Object Target no default tracker found!");
            activeObjectTargetItem.Value = objectTargetItemList.Value.FirstOrDefault();
        }
    }
    
    /// <summary>
    /// Clears IsMainTracker on every main tracker that has a parent without an
    /// ObjectTrackingManagerLegacyIntegrator. Main trackers with no parent, or under an integrator,
    /// keep the flag.
    /// </summary>
    private void FindAndRemoveLegacyMainTracker()
    {
        var mainTrackers = allObjectTrackingManagers.Value.Where(manager => manager.IsMainTracker).ToList();
        
        //Log main trackers count
        Debug.Log($"Main Trackers Count: {mainTrackers.Count}");
        
        foreach (var manager in mainTrackers)
        {
            if (
                manager.transform.parent != null &&
                !manager.transform.parent.TryGetComponent(out ObjectTrackingManagerLegacyIntegrator _))
            {
                manager.IsMainTracker = false;
                Debug.Log($"Legacy Main Tracker Found. Legacy Main Tracker Id: {manager.gameObject.name} is not Main Tracker anymore!");
            }
        }
    }
    
    private void SortObjectTargetItemList()
    {
        // Negating the bool comparison puts true before false. For example, with x.DefaultTracker
        // true and y false, true.CompareTo(false) is 1, negated to -1, so x sorts first. List.Sort
        // is not stable, so items with equal flags may change their relative order.
        Comparison<ObjectTargetItem> sortFunction = (x, y) => -x.DefaultTracker.CompareTo(y.DefaultTracker);
        
        objectTargetItemList.Value.Sort(sortFunction);
        defaultObjectTargetList.Value.Sort(sortFunction);
    }
    
    private void OnSelectObjectTargetItem(ObjectTargetItemPropertyChangeData changeData)
    {
        if (changeData.DataToChange.IsNull())
        {
            activeObjectTargetItem.Value = null;
            Debug.LogError("Object Target Item is null!");
            return;
        }
        
        // Only items already in the loaded list can be selected, with membership decided by the
        // items' equality. Anything else logs an error and leaves the active item unchanged.
        if (objectTargetItemList.Value.Contains(changeData.DataToChange))
        {
            // Outside a procedure, a user selection clears the last manually placed tracker on
            // ObjectTrackingManager.
            if(!isProcedureOpen.Value)
            {
                ObjectTrackingManager.LastManuallyPlacedTracker = Option.None;
            }
            
            activeObjectTargetItem.Value = changeData.DataToChange;
        }
        else
        {
            Debug.LogError("Object Target Item is not in the list!");
        }
    }

    private void OnDestroy()
    {
        // Handlers are removed before the data is cleared, so clearing the list and active item
        // does not run this component's handlers.
        DeInitEvents();
        DeInitData();
        DeInitEditorEvents();
        DeInitLegacyData();
    }
    
    #endregion
    
    #region Management Variables of ObjectTrackingManagerLegacyIntegratorsController
    
    [Header("Additional Variables (Merged from ObjectTrackingManagerLegacyIntegratorsController)")]
    [SerializeField] private ScriptablePrefabLibraryVariable objectTargetsPrefabLibrary;
    /// <summary>
    /// Shared map from item id to its tracker integrator. It decides whether
    /// OnObjectTargetItemsChanged updates an existing tracker or creates a new one, and activation
    /// looks up the integrator here.
    /// </summary>
    [SerializeField] private ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>> allObjectTargetLegacyIntegrators;
    /// <summary>
    /// Shared list of tracking managers, read when demoting legacy main trackers.
    /// </summary>
    [SerializeField] private ScriptableVariable<List<ObjectTrackingManager>> allObjectTrackingManagers;
    
    private GameObject TargetsParent;
    
    // Dictionary: Key: ObjectTargetId, Value: GameObject
    private Dictionary<string, GameObject> objectTargetIdToGameObjectsDictionary;

    private const string DEFAULT_PREFAB_NAME = "ObjectTrackingManager";
    
    /// <summary>
    /// Last AR state seen, used to drop duplicate change notifications.
    /// </summary>
    private bool currentARState;
    
    #endregion
}
