/*
 * A ScriptableObject service that finds InteractableObject components by string id through
 * InteractableObject.Get and returns their GameObjects and names, mostly as Option values. It also
 * duplicates, deletes, groups by material and selects them. OnEnable registers the asset as
 * GetService, so callers holding the base type reach this instance. Every id lookup goes through
 * the private GetInteractableObject(string), which returns None for a null or empty id or when no
 * object matches. Duplication clears GameobjectGUID on the whole source hierarchy just for the
 * Instantiate call, then puts the old values back.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Services;
using SELVEVIK;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/InteractableObjectsIntegrationService")]
public class InteractableObjectIntegrationServiceImplementation : InteractableObjectsIntegrationService
{
    private void OnEnable()
    {
        // Set only when Unity enables the asset; until then this class has not registered anything
        // as GetService.
        GetService = () => this;
    }
    
    public override Option<GameObject> GetGameObject(string id)
    {
        return GetInteractableObject(id).Select(interactableObject => interactableObject.gameObject);
    }

    public override Option<string> GetName(string id)
    {
        return GetInteractableObject(id).Select(interactableObject => interactableObject.ObjectData.Name);
    }
    
    public override Option<string> GetId(GameObject gameObject)
    {
        // gameObject must not be null here, whereas GetInteractableId further down returns None
        // for null.
        if (!gameObject.TryGetComponent(out InteractableObject interactableObject))
            return Option.None;

        // The string Identifier is turned into an Option implicitly; a missing component gives
        // None instead.
        return interactableObject.Identifier;
    }
    
    public override Option<List<GameObject>> GetGameObjects(IEnumerable<string> ids)
    {
        return ids.Bind(GetGameObject).ToList();
    }

    public override Option<List<string>> GetNames(IEnumerable<string> ids)
    {
        return ids.Bind(GetName).ToList();
    }

    public override List<GameObject> DuplicateGameObjects(IEnumerable<string> ids, bool keepOriginalName = false)
    {
        // Each id is resolved through the string lookup, and each object found is copied by the
        // function that DuplicateInteractableObject builds.
        return ids
            .Bind(GetInteractableObject)
            .Select(DuplicateInteractableObject(keepOriginalName))
            .ToList();
    }

    private System.Func<InteractableObject, GameObject> DuplicateInteractableObject(bool keepOriginalName)
    {
        return interactableObject =>
        {
            // GetComponentsInChildren includes the root object itself and, with true, inactive
            // children too.
            var originalInteractableObjects = GetAllInteractableObjects(interactableObject);
            // Taken before the reset and in the same order as the array, so
            // RestoreInteractableObjectsIds can pair each object with its own old id by index.
            var originalIds = GetAllInteractableObjectsIds(originalInteractableObjects);
            
            // Cleared before Instantiate so the clone is created from empty GUID values rather
            // than the originals'. The restore right after gives the source hierarchy its ids
            // back.
            ResetInteractableObjectsIds(originalInteractableObjects);
            // The clone gets the same parent as the source, so it sits beside it in the hierarchy.
            var newGameObject = Instantiate(interactableObject.gameObject, interactableObject.transform.parent);
            RestoreInteractableObjectsIds(originalInteractableObjects, originalIds);
            
            // The name comes from ObjectData.Name, not from the source GameObject's name; for
            // example "Pump" becomes "Pump_Copy" unless keepOriginalName is true.
            newGameObject.name = interactableObject.ObjectData.Name;

            if (!keepOriginalName)
            {
                newGameObject.name += "_Copy";    
            }
            
            // Only the clone's root component loses its holder reference; child components keep
            // whatever Instantiate copied.
            newGameObject.GetComponent<InteractableObject>().HolderRef = null;
            return newGameObject;
        };
    }

    private string[] GetAllInteractableObjectsIds(InteractableObject[] interactableObjects)
    {
        return interactableObjects.Select(interactable => interactable.Identifier).ToArray();
    }

    private InteractableObject[] GetAllInteractableObjects(InteractableObject interactableObject)
    {
        // We don't want to add IDs to Identifier parts, so we will only restore the guid after
        // Also, we still need to add new Ids to inactive child parts
        return interactableObject.GetComponentsInChildren<InteractableObject>(true);
    }

    private void ResetInteractableObjectsIds(InteractableObject[] allInteractableObjects)
    {
        foreach (var interactableObject in allInteractableObjects)
        {
            interactableObject.ObjectData.GameobjectGUID = "";
        }
    }

    private void RestoreInteractableObjectsIds(InteractableObject[] allInteractableObjects, string[] originalIds)
    {
        foreach (var interactableObject in allInteractableObjects)
        {
            // IndexOf finds this object's position in the same array that originalIds was built
            // from, so the values line up one to one.
            interactableObject.ObjectData.GameobjectGUID = originalIds[System.Array.IndexOf(allInteractableObjects, interactableObject)];
        }
    }

    public override Option<GameObject> DeleteGameObjects(IEnumerable<string> ids)
    {
        // Keeps only the most recent GameObject found, and that becomes the return value.
        GameObject lastDeletedObject = null;
        
        foreach (var id in ids)
        {
            GetInteractableObject(id)
                .Match(interactableObject =>
                    {
                        lastDeletedObject = interactableObject.gameObject;
                        // Unity's Destroy takes effect later in the frame, so the reference is
                        // still usable for the return value.
                        Destroy(lastDeletedObject);
                    },
                    () => Debug.LogWarning("No interactable object found with id: " + id));
        }

        // For example, ids [a, unknown, b] warn once and return b's GameObject; if none of the ids
        // resolve, the result is None.
        return lastDeletedObject != null ? lastDeletedObject : Option.None;
    }

    public override void RemoveInteractableObject(GameObject gameObject)
    {
        if (gameObject.TryGetComponent<InteractableObject>(out var interactableObject))
        {
            // Removes only the component; the GameObject and its other components stay in the
            // scene.
            Destroy(interactableObject);
        }
    }

    public override Option<Dictionary<Material, List<string>>> GetAllMaterials()
    {
        // Maps each material to the Identifiers of the objects whose CurrentMaterial is that
        // material.
        var materials = new Dictionary<Material, List<string>>();
        
        InteractableObject.RunOnAllObjects(obj =>
        {
            // if the object has a sub-mesh, we need to find its parent with the InteractableObject component
            var parent = obj.transform.FindParentWithComponent<InteractableObject>();
            // From here on obj is the resolved object, so the Identifier recorded is that
            // object's, not the sub-mesh's.
            obj = parent == null ? obj : parent.GetComponent<InteractableObject>();

            if (obj.gameObject.TryGetComponent(out ColorableObject _))
            {
                AddOrUpdateMaterialList(obj.CurrentMaterial, guidList => guidList.Add(obj.Identifier));
            }
            else
            {
                // Parts without ColorableObject have no material key and are not listed.
                AddOrUpdateMaterialList(null, guidList => guidList.Add(obj.Identifier));
            }

            // Local function that captures the current obj. A new key is seeded with
            // obj.Identifier directly; updateFunction runs only for a key that already exists. For
            // example, A and B sharing material M give M: [A, B].
            void AddOrUpdateMaterialList(Material material,  System.Action<List<string>> updateFunction)
            {
                // Dictionary keys cannot be null, so a null material is skipped here.
                if (material == null)
                    return;

                if (materials.ContainsKey(material))
                {
                    updateFunction(materials[material]);
                    return;
                }

                materials.Add(material, new List<string>()
                {
                    obj.Identifier
                });
            }
        });

        return materials;
    }

    public override void SelectParts(IEnumerable<string> guids)
    {
        // obj?. skips ids that InteractableObject.Get does not resolve, as well as objects with no
        // holder.
        var holders = guids.Select(InteractableObject.Get)
            .Where(obj => obj?.HolderRef != null)
            .Select(obj => obj.HolderRef)
            .ToList();

        new SelectionChangedCommand(holders).Execute();
    }

    public override void SelectBySharedMesh(HashSet<Mesh> meshesToSelect)
    {
        var interactableObjects = new List<InteractableObjectHolder>();
        // Matches on the MeshFilter's sharedMesh by reference; objects without a MeshFilter are
        // skipped.
        InteractableObject.RunOnAllObjects((obj) =>
        {
            if (obj.gameObject.TryGetComponent<MeshFilter>(out var meshFilter) &&
                meshesToSelect.Contains(meshFilter.sharedMesh))
            {
                interactableObjects.Add(obj.HolderRef);
            }
        });

        new SelectionChangedCommand(interactableObjects).Execute();
        
        // A single match means no other part shares the mesh, so the toast is shown with a
        // duration argument of 2.
        if (interactableObjects.Count == 1)
        {
            MaterialUI.ToastManager.ShowInstantly("No similar parts found", 2);
        }
    }

    public override Option<List<GameObject>> GetSelectedParts()
    {
        // Without a ShowInPartsListManager instance there is no clicked-item list to read, so the
        // result is None.
        if (ShowInPartsListManager.Instance != null)
        {
            return ShowInPartsListManager.Instance.clickedItems.Select(item => item.interactable.gameObject).ToList();
        }

        return Option.None;
    }
    /// <summary>
    /// Null-safe overload for GameObjects, used by SetStartMaterials.
    /// </summary>
    private Option<InteractableObject> GetInteractableObject(GameObject gameObject)
    {
        if (gameObject == null || !gameObject.TryGetComponent(out InteractableObject interactableObject))
            return Option.None;

        return interactableObject;
    }
    
    private Option<InteractableObject> GetInteractableObject(string id)
    {
        // Null or empty ids return None before InteractableObject.Get is called.
        if (id.IsNullOrEmpty())
            return Option.None;
        
        var interactableObject = InteractableObject.Get(id);
        
        // Unity's overloaded != also treats a destroyed component as null, so a destroyed object
        // gives None.
        return interactableObject != null ? interactableObject : Option.None;
    }

    public override Option<GameObject> GetMainModelGameObject()
    {
        // Each link of the chain is checked so that a missing UIData instance, scene data or main
        // model gives None rather than an exception.
        if (UIData.HasInstance && UIData.Instance.SceneData != null && UIData.Instance.SceneData.MainModel != null)
        {
            return UIData.Instance.SceneData.MainModel;
        }

        return Option.None;
    }

    public override Option<string> GetInteractableId(GameObject gameObject)
    {
        if (gameObject == null || !gameObject.TryGetComponent(out InteractableObject interactableObject))
            return Option.None;
        
        return interactableObject.Identifier;
    }

    public override Option<IEnumerable<GameObject>> GetAllGameObjects(bool includeInactive = false)
    {
        // Always wrapped in Some, even when no objects are found.
        return FindObjectsOfType<InteractableObject>(includeInactive)
            .Select(interactable => interactable.gameObject)
            .Some();
    }

    public override bool HasInteractableObject(GameObject gameObject)
    {
        return gameObject.TryGetComponent<InteractableObject>(out _);
    }

    public override void SetStartMaterials(GameObject gameObject, Material[] materials)
    {
        // Does nothing when the GameObject is null or has no InteractableObject.
        GetInteractableObject(gameObject)
            .Do(interactable => interactable.StartMaterials = materials);
    }
}
