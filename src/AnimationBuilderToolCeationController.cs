using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;

using Debug = UnityEngine.Debug;

/// <summary>
/// Manages the creation of interaction tools in 3D space.
/// </summary>
public class AnimationBuilderToolCeationController : MonoBehaviour
{
    /// <summary>
    /// Caps the count of distinct addressable tools held in interactionTools; the tool that would
    /// exceed it is deleted again.
    /// </summary>
    private const int MAX_TOOLS_AMOUNT = 20;

    [SerializeField] private ScriptableEventInvoker<ToolsCreationData> animationBuilderToolAddedEvent; // Event invoked after a tool is added in play mode.
    [SerializeField] private ScriptableEventInvoker<ToolsCreationData> animationBuilderToolRemovedEvent; // Event invoked after a tool is removed in play mode.
    [SerializeField] private ScriptableEventInvoker<GameObject> interactableToolCreatedEvent; // Event invoked after a tool is placed in play mode.
    [SerializeField] private ScriptableEventInvoker<string, string> createAddressable3DSceneObjectEvent; // Event invoked to create a 3D scene object.
    [SerializeField] private ScriptableEventInvoker toolsDoneLoadingEvent; //event to invoke after all tools are loaded
    [SerializeField] private ScriptableEventInvoker<GameObject> editToolStartingLocationEvent; // Event invoked to set the starting location for a tool.

    [SerializeField] private ScriptableVariable<CustomInteractionData> currentCustomInteractionData; // Current custom interaction data.
    [SerializeField] private ScriptableVariable<Dictionary<string, CustomInteractionToolsData>> customInteractionToolsData; // Custom interaction tool data dictionary.
    [SerializeField] private ScriptableVariable<Transform> cachedCameraTransform; // Cached camera transform.
    [SerializeField] private ScriptableVariable<bool> allowCustomUploadBoolVariable; // Boolean variable indicating if custom upload is allowed.

    [SerializeField] private ScriptableEventListener<AddressableSceneObjectData> sceneObject3DCreatedEvent; // Listener for the event when a 3D scene object is created.
    [SerializeField] private ScriptableEventListener<AddressableSceneObjectData> sceneObject3DDeletedEvent; // Listener for the event when a 3D scene object is deleted.

    private Dictionary<string, AddressableSceneObjectData> interactionTools = new (); // Dictionary of interaction tools.
    private Dictionary<GameObject, ToolsCreationData> toolsCreationData = new (); // Creation data of each placed tool.
    private HashSet<string> usedTools = new (); // Tools loaded through the external json

    private int amountOfToolsToCreate = 0;
    private int amountOfToolsCreatedCounter = 0;

    private InteractableObjectHolder toolsParentHolder; // Root object holder
    
    private void Awake()
    {
        // Starts each session with an empty dictionary; later code indexes into Value and expects
        // it to be non-null.
        customInteractionToolsData.Value = new Dictionary<string, CustomInteractionToolsData>();
        sceneObject3DCreatedEvent += OnSceneObject3DCreated;
        sceneObject3DDeletedEvent += OnSceneObject3DDeleted;
        currentCustomInteractionData.OnValueChanged += OnCustomInteractionDataChanged;
    }
    
    private void Start()
    {
        // Reset in Start, after every Awake has run, so this value wins over one set during other
        // objects' Awake.
        allowCustomUploadBoolVariable.Value = false;
        toolsParentHolder = null;
    }

    private void OnDestroy()
    {
        sceneObject3DCreatedEvent -= OnSceneObject3DCreated;
        sceneObject3DDeletedEvent -= OnSceneObject3DDeleted;
        currentCustomInteractionData.OnValueChanged -= OnCustomInteractionDataChanged;
    }

    /// <summary>
    /// Called when the custom interaction data changes. loads custom tools
    /// </summary>
    /// <param name="obj"></param>
    private void OnCustomInteractionDataChanged(CustomInteractionData obj)
    {
        if (obj == null)
        {
            return;
        }
        
        // Counters reset per interaction, so tools-done fires once per load.
        usedTools.Clear();
        amountOfToolsToCreate = 0;
        amountOfToolsCreatedCounter = 0;

        InteractionBaseData interactionBaseData = obj.GetData();

        if (interactionBaseData == null)
        {
            return;
        }
        
        foreach (CustomInteractionToolsData toolsData in interactionBaseData.GetInteraction().GetInteractionToolsData())
        {
            foreach (string guid in toolsData.toolInstanceGUIDs)
            {
                // Skips a GUID only when the tool already registered under this addressable has
                // that same scene GUID; interactionTools keeps one entry per addressable, so
                // repeats of an addressable are requested again.
                if (!interactionTools.TryGetValue(toolsData.toolAddressableID, out AddressableSceneObjectData data) || data.SceneObjectGuid != guid)
                {
                    // Marked as reused before creation so AddToolToInteraction skips
                    // first-placement steps for tools coming from saved data.
                    usedTools.Add(guid);
                    createAddressable3DSceneObjectEvent.Invoke(toolsData.toolAddressableID, guid);
                    amountOfToolsToCreate++;
                }
            }
        }

        // With nothing to create, no creation callback will arrive, so completion is raised here.
        if (amountOfToolsToCreate == 0)
        {
            toolsDoneLoadingEvent.Invoke();
        }
    }

    /// <summary>
    /// Called when a 3D scene object is deleted.
    /// </summary>
    /// <param name="obj">The <see cref="AddressableSceneObjectData"/> object.</param>
    private void OnSceneObject3DDeleted(AddressableSceneObjectData obj)
    {
        if (obj == null)
        {
            Debug.LogError("AddressableSceneObjectData is null!");
            return;
        }
        
        if (string.IsNullOrEmpty(obj.AddressableGuid))
        {
            Debug.LogError("AddressableGUID is empty");
            return;
        }
        
        if (interactionTools.ContainsKey(obj.AddressableGuid))
        {
            interactionTools.Remove(obj.AddressableGuid);
        }
        
        // Keeps the saved tool list in step with the scene so the deleted instance is not written
        // back.
        if (customInteractionToolsData.Value.ContainsKey(obj.AddressableGuid))
        {
            customInteractionToolsData.Value[obj.AddressableGuid].toolInstanceGUIDs.Remove(obj.SceneObjectGuid);
        }

        if (obj.AddressableObject.CompareTag("Tool"))
        {
            RemoveInteractableFromPartsCatalogList(obj.AddressableObject);
        }
    }

    /// <summary>
    /// Called when a 3D scene object is created.
    /// </summary>
    /// <param name="sceneObjectData">The 3D scene object data.</param>
    private void OnSceneObject3DCreated(AddressableSceneObjectData sceneObjectData)
    {
        if (sceneObjectData != null)
        {
            AddToolToInteraction(sceneObjectData);
        }
        
        // Counted even when the data is null or the tool is rejected by the cap, so loading still
        // reaches its total, e.g. 3 requested and 3 callbacks fire the event once.
        amountOfToolsCreatedCounter++;

        // Equality, not >=, so the event fires once; tools created outside a load also raise the
        // count and may miss or pass the target.
        if (amountOfToolsCreatedCounter == amountOfToolsToCreate)
        {
            toolsDoneLoadingEvent.Invoke();
        }
    }
    
    /// <summary>
    /// Gets called after a tool object is created.
    /// Perform steps to bind the sceneObject as a tool interaction.
    /// </summary>
    /// <param name="sceneObjectData">The scene object (tool) that has been created.</param>
    private void AddToolToInteraction(AddressableSceneObjectData sceneObjectData)
    {
        var toolGO = sceneObjectData.AddressableObject;
        // The tag is how OnSceneObject3DDeleted recognises objects to drop from the parts list.
        toolGO.tag = "Tool";
        
        var addressableGUID = sceneObjectData.AddressableGuid;
        // Read before the cap check and before this GUID is added below.
        var isReusedTool = usedTools.Contains(sceneObjectData.SceneObjectGuid);
        
        // Placing a new instance of an addressable already in the dictionary also counts against
        // the cap, since the count is taken before overwriting.
        if (interactionTools.Count >= MAX_TOOLS_AMOUNT)
        {
            sceneObjectData.OnDelete?.Invoke();
            ToastManager.Show($"Max amount of {MAX_TOOLS_AMOUNT} tools reached", null);
            Debug.Log("Max amount of tools reached in animation builder");
            return;
        }
        
        interactionTools[addressableGUID] = sceneObjectData;
        
        // Position it forward to camera

        toolGO.transform.position = GetToolPosition();
        // Scale is forced to one so saved and new tools look the same size.
        toolGO.transform.localScale = Vector3.one;

        InteractableObject interactableObject = toolGO.AddComponent<InteractableObject>();
        
        // In-scene tool logic.
        var toolGUID = sceneObjectData.SceneObjectGuid;
        AddInteractionToolData(addressableGUID, toolGUID); // For interaction json.
        SetInteractableToolData(toolGO, interactableObject, toolGUID);
        AddInteractableToPartsCatalogList(toolGO, interactableObject); // For search

        // Only freshly placed tools get a GUID pushed back, the created event, and a
        // starting-location edit; reused tools keep their saved state.
        if (!isReusedTool)
        {
            usedTools.Add(toolGUID);
            sceneObjectData.SetGuid?.Invoke(toolGUID);
            interactableToolCreatedEvent.Invoke(toolGO);
            // Delayed one frame so the tool's components and parenting are set up before editing
            // starts.
            this.In(1f).Frames().Call(()=> editToolStartingLocationEvent.Invoke(toolGO));
        }
    }

    /// <summary>
    /// Adds interaction tool data to the custom interaction tools data dictionary.
    /// </summary>
    /// <param name="addressableGUID">The addressable GUID.</param>
    /// <param name="toolGUID">The tool GUID.</param>
    private void AddInteractionToolData(string addressableGUID, string toolGUID)
    {
        if (!customInteractionToolsData.Value.ContainsKey(addressableGUID))
        {
            // One entry per addressable, holding every instance GUID of that tool.
            customInteractionToolsData.Value[addressableGUID] = new CustomInteractionToolsData(addressableGUID);
        }

        customInteractionToolsData.Value[addressableGUID].toolInstanceGUIDs.Add(toolGUID);
    }

    /// <summary>
    /// Returns the position of the tool if it were to be placed in front of the camera.
    ///
    /// If the ray hits something, the position will be at the hit point.
    /// </summary>
    /// <returns>Position to place tool at</returns>
    private Vector3 GetToolPosition()
    {
        // The tool goes at the first hit within 2 units in front of the camera, or otherwise 2
        // units straight ahead.
        var distanceFromCamera = 2f;
        
        // Raycast to determine position
        Transform cameraTransform = cachedCameraTransform.Value;
        if (cameraTransform == null)
        {
            // Falls back to the main camera when no transform is cached.
            cameraTransform = Camera.main.transform;
        }

        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out var hit, distanceFromCamera))
        {
            return hit.point;
        }

        return cameraTransform.forward * distanceFromCamera + cameraTransform.position;
    }

    /// <summary>
    /// Sets the GUID, name and search field of the tool and binds its child meshes to it.
    /// </summary>
    /// <param name="toolGO">The game object to set data too.</param>
    /// <param name="interactableObject">The <see cref="InteractableObject"/> script on <c>toolGO</c>.</param>
    /// <param name="guid">The GUID to set <paramref name="interactableObject"/>'s data as.</param>
    public static void SetInteractableToolData(GameObject toolGO, InteractableObject interactableObject, string guid)
    {
        interactableObject.ObjectData.GameobjectGUID = guid;
        interactableObject.ObjectData.Name = toolGO.name;
        // The search key comes from the component's object name, lowercased so lookups can match
        // regardless of case.
        interactableObject.ObjectData.searchField = interactableObject.name.ToLower();

        AddInteractableObjectToChildren(toolGO, interactableObject);
    }

    /// <summary>
    /// Takes this tool Object and wraps it in another component called InteractableObjectHolder which holds a reference
    /// to the interactable object holder's data and its corresponding interactable object component.
    ///
    /// The Interactable Object Holder is added to the toolParentHolder.
    /// </summary>
    /// <param name="toolGO">The tool GameObject that was added</param>
    private void AddInteractableToPartsCatalogList(GameObject toolGO, InteractableObject interactableObject)
    {
        if (toolsParentHolder == null)
        {
            CreateToolParentHolder();
        }
        
        // The tool's grandparent link is moved, so the tool is expected to sit under a wrapper
        // object that goes under the shared Tools root.
        toolGO.transform.parent.parent = toolsParentHolder?.GameObjectRef.transform;
        var interactableObjectHolder = InteractableObjectHolder.CreateHolderFromInteractableObject(toolGO.transform);
        toolsParentHolder?.InteractableObjectChildren.Add(interactableObjectHolder);
        var toolsCreationData = new ToolsCreationData()
        {
            /// Base gameobject of tool
            toolGO = toolGO,
            /// The holder of everyting below
            toolHolder = interactableObjectHolder,
            /// ToolHolder
            parentHolder = toolsParentHolder
        };
        // Keyed by the tool object so the delete handler can find its holder later.
        this.toolsCreationData[toolGO] = toolsCreationData;
        
        animationBuilderToolAddedEvent.Invoke(toolsCreationData);
    }
    
    /// <summary>
    /// Removes a tool from the catalog list.
    /// This method attempts to find the tool in the list of tools created and removes it if found.
    /// </summary>
    /// <param name="toolGo">The tool game object to be removed.</param>
    private void RemoveInteractableFromPartsCatalogList(GameObject toolGo)
    {
        toolsCreationData.LookUp(toolGo).Do((creationData) =>
        {
            // Detaches the holder from its parent's child list before the entry is dropped, then
            // listeners are told.
            toolsCreationData[toolGo].parentHolder.InteractableObjectChildren.Remove(creationData.toolHolder);
            toolsCreationData.Remove(toolGo);
            animationBuilderToolRemovedEvent.Invoke(creationData);
        });
    }

    /// <summary>
    /// Creates a tool parent holder and initializes it.
    /// </summary>
    private void CreateToolParentHolder()
    {
        var rootObject = new GameObject("Tools");
        var interactableObject = rootObject.AddComponent<InteractableObject>();
        // The root gets a fresh random GUID each time it is created.
        interactableObject.ObjectData.GameobjectGUID = Guid.NewGuid().ToString();
        interactableObject.ObjectData.searchField = rootObject.name.ToLower();
        toolsParentHolder = InteractableObjectHolder.CreateHolderFromInteractableObject(rootObject.transform);
        toolsParentHolder.interactable.ObjectData.Name = "Tools";
    }

    /// <summary>
    /// Adds an interactable object component to all child objects of this one.
    /// </summary>
    /// <param name="obj">The game object</param>
    /// <param name="interactableObject"><see cref="InteractableObject"/> script</param>
    private static void AddInteractableObjectToChildren(GameObject obj, InteractableObject interactableObject)
    {
        // Set groupParent to the tool so that the tool can be used as a 'parent' that the user can move around
        foreach (Component subComponent in obj.transform.GetComponentsInChildren(typeof(MeshRenderer)))
        {
            // Only child meshes get an InteractableObject, pointing to the tool as group parent so
            // selecting a part moves the whole tool.
            if (subComponent.gameObject != obj) // Don't run GetOrAddComponent on itself as it already has one
            {
                subComponent.gameObject.GetOrAddComponent<InteractableObject>().groupParent = interactableObject;
            }
        }
    }
}
