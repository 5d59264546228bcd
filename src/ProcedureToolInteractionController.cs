/*
 * Spawns the tool objects a procedure needs and ties interaction guids to them. When
 * instantiateToolObjectsEvent fires, it clears earlier guid registrations and works out, per
 * addressable id, how many tool instances are needed and which guids belong to each. It then loads
 * each addressable asynchronously, instantiates the copies under the digital twin root, makes each
 * interactable, connects its guids, and raises finishedInitiatingToolsEvent once every load
 * completes. Closing the procedure destroys the tool objects, leaving the digital twin releases
 * the load handles, and the destroy tools event does both plus the guid reset.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using System;

public class ProcedureToolInteractionController : MonoBehaviour {
    [SerializeField] private ScriptableVariable<Transform> digitalTwinRootTransform = default;
    [SerializeField] private ScriptableEventListener<List<CustomInteractionData>> instantiateToolObjectsEvent = default;
    [SerializeField] private ScriptableEventInvoker finishedInitiatingToolsEvent = default;
    [SerializeField] private ScriptableEventListener closingProcedureEvent = default;
    [SerializeField] private ScriptableEventListener onExitDigitalTwin = default;
    [SerializeField] private ScriptableEventListener destroyProcedureToolsEvent = default;
    /// <summary>
    /// Spawned tool objects per addressable id; DestroyAllTools destroys them but leaves the lists,
    /// which the next InstantiateAllTools replaces.
    /// </summary>
    private Dictionary<string, List<GameObject>> interactionTools = new Dictionary<string, List<GameObject>>();
    private ProcedureToolsGuidsCollection guidsToConnectToTools = new ProcedureToolsGuidsCollection();
    /// <summary>
    /// Every load handle started, kept so ReleaseAllHandles can release them.
    /// </summary>
    private List<AsyncOperationHandle<GameObject>> toolHandles = new List<AsyncOperationHandle<GameObject>>();

    /// <summary>
    /// Counts finished loads, successful or not, toward the finished event.
    /// </summary>
    private int loadedAddressablesCount;
    
    private static void LinkerWorkaround() {
        var crash = System.Type.GetType("UnityEngine.ResourceManagement.AsyncOperations.GroupOperation, Unity.ResourceManager") != null;
    }

    private void Awake() {
        destroyProcedureToolsEvent.Connect(this, CleanProcedureTools);
    }

    private void Start() {
        instantiateToolObjectsEvent += InstantiateInteractionTools;
        closingProcedureEvent += DestroyAllTools;
        onExitDigitalTwin += ReleaseAllHandles;
    }

    /// <summary>
    /// Handles are not released here; release happens only through ReleaseAllHandles.
    /// </summary>
    private void OnDestroy() {
        ResetGuidsToConnect();
        DestroyAllTools();

        instantiateToolObjectsEvent -= InstantiateInteractionTools;
        closingProcedureEvent -= DestroyAllTools;
        onExitDigitalTwin -= ReleaseAllHandles;
    }

    private void CleanProcedureTools() {
        ReleaseAllHandles();
        ResetGuidsToConnect();
        DestroyAllTools();
    }

    private void DestroyAllTools() {
        foreach (List<GameObject> tools in interactionTools.Values) {
            foreach(GameObject tool in tools) {
                Destroy(tool);
            }
        }
    }

    /// <summary>
    /// Removes every recorded guid from InteractableObject's static registry before forgetting
    /// them, so guids of the previous procedure no longer map to interactables.
    /// </summary>
    private void ResetGuidsToConnect() {
        foreach(string guid in guidsToConnectToTools) {
            InteractableObject.RemoveGuidFromInteractableObjectDictionary(guid);
        }
        guidsToConnectToTools.Clear();
    }

    private void ReleaseAllHandles() {
        for(int i = toolHandles.Count - 1; i >= 0; i--) {
            Addressables.Release(toolHandles[i]);
        }
        toolHandles.Clear();
    }

    private void InstantiateInteractionTools(List<CustomInteractionData> allInteractionInProcedure) {
        // Earlier guids are unregistered first; tools already spawned are not destroyed here.
        ResetGuidsToConnect();
        Dictionary<string, int> toolInstanceCount = new Dictionary<string, int>();
        foreach (var interaction in allInteractionInProcedure) {
            CountAndRecordGuidsForInteraction(interaction, toolInstanceCount);
        }
        InstantiateAllTools(toolInstanceCount);
    }

    private void CountAndRecordGuidsForInteraction(CustomInteractionData interaction, Dictionary<string, int> toolInstanceCount) {
        foreach (var toolData in interaction.GetData().GetInteraction().GetInteractionToolsData()) {
            guidsToConnectToTools.AddGuids(toolData.toolAddressableID, toolData.toolInstanceGUIDs);
            // The instance count per tool is the largest guid list among interactions using it;
            // e.g. two interactions using the same tool with 2 and 3 guids yield 3 instances.
            if (!toolInstanceCount.ContainsKey(toolData.toolAddressableID) || toolInstanceCount[toolData.toolAddressableID] < toolData.toolInstanceGUIDs.Count) {
                toolInstanceCount[toolData.toolAddressableID] = toolData.toolInstanceGUIDs.Count;
            }
        }
    }

    private void InstantiateAllTools(Dictionary<string, int> toolInstanceCount) {
        loadedAddressablesCount = 0;
        // With no tools the finished event fires at once, since no load callback would raise it.
        if (toolInstanceCount.Count == 0) {
            finishedInitiatingToolsEvent.Invoke();
        }
        foreach (var instanceAmount in toolInstanceCount) {
            interactionTools[instanceAmount.Key] = new List<GameObject>();
            // Each callback captures its own key and count; a failed load creates no instances but
            // is still counted.
            LoadInteractionTool(instanceAmount.Key).Completed += toolAsset => {
                if (toolAsset.Status == AsyncOperationStatus.Succeeded) {
                    OnAssetLoaded(toolAsset, instanceAmount.Key, instanceAmount.Value);
                }
                // The event fires when the completed count reaches the number of distinct tools,
                // e.g. on the third completion of three.
                if (++loadedAddressablesCount >= toolInstanceCount.Count) {
                    finishedInitiatingToolsEvent.Invoke();
                }
            };
        }
    }

    private void OnAssetLoaded(AsyncOperationHandle<GameObject> toolAsset, string addressableID, int instanceAmount) {
        for (int i = 0; i < instanceAmount; i++) {
            GameObject tool = Instantiate(toolAsset.Result, digitalTwinRootTransform.Value);
            // Appends the instance index, so copies of one tool get names ending in _0, _1 and so
            // on; the Tool tag must be defined in the project's tags.
            tool.name = string.Format("{0}_{1}", tool.name, i);
            tool.tag = "Tool";
            interactionTools[addressableID].Add(tool);
            MakeToolInteractable(tool, addressableID, i);
            // Deactivation is deferred through the scheduler, so the tool is still active during
            // the shader check below.
            this.In(1f).Frames().Call( () => tool.SetActive(false) );
            SELVEVIK.Tools.Functions.CheckForShaderChanges(tool);
        }
    }

    private AsyncOperationHandle<GameObject> LoadInteractionTool(string toolAddressableID) {
        AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(toolAddressableID);
        toolHandles.Add(handle);
        return handle;
    }

    private void MakeToolInteractable(GameObject tool, string addressableID, int i) {
        tool.SetActive(true);
        var interactable = tool.GetOrAddComponent<InteractableObject>();
        // Each instance gets a new random guid, and the guids recorded for instance index i are
        // then connected to it; a missing index is logged as an error.
        AnimationBuilderToolCeationController.SetInteractableToolData(tool, interactable, Guid.NewGuid().ToString());
        guidsToConnectToTools.TryGetGuids(addressableID, i)
            .Match(ConnectGuids(interactable), e => {Debug.LogError($"Failed to connect guids to interactable object: {e}");});
    }

    /// <summary>
    /// Maps each guid to the same interactable in InteractableObject's registry.
    /// </summary>
    private System.Action<IEnumerable<string>> ConnectGuids(InteractableObject interactable) =>
        guids => {
            foreach(var guid in guids) {
                InteractableObject.ConnectGuidToInteractableObjectDictionary(guid, interactable);
            }
        };
}
