/*
 * Answers two scriptable events that an ObjectTrackingManagerLegacyIntegrator raises, each
 * carrying a list of interactable object ids and the integrator itself. One request points the
 * integrator's tracking manager root at the scene object of the first id. The other builds a new
 * parent at the first affected part's pose and fills it with world-pose copies of the listed
 * objects. It strips the copies down to mesh data, moves the parent to the origin while keeping
 * its rotation as a placement offset, and hands the parent to the integrator. Handlers are
 * subscribed in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

public class ObjectTargetInteractableObjectIntegrator : MonoBehaviour 
{
    [SerializeField] private Frontline.ScriptableData.Services.InteractableObjectsIntegrationService interactableObjectsIntegrationService;
    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventListener<List<string>, ObjectTrackingManagerLegacyIntegrator>
        requestAffectedPartsGetEvent;

    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventListener<List<string>, ObjectTrackingManagerLegacyIntegrator>
        requestTargetPartsIdCreationEvent;
    /// <summary>
    /// Each target-parts request overwrites this with the parent it has just built.
    /// </summary>
    public GameObject partsGameObjectParent;
    private void Awake()
    {
        InitEvents();
    }


    private void InitEvents()
    {
        requestAffectedPartsGetEvent += OnRequestAffectedPartsCreation;
        requestTargetPartsIdCreationEvent += OnRequestTargetPartsIdCreation;
    }

    private void DeInitEvents()
    {
        requestAffectedPartsGetEvent -= OnRequestAffectedPartsCreation;
        requestTargetPartsIdCreationEvent -= OnRequestTargetPartsIdCreation;
    }

    private void OnRequestAffectedPartsCreation(List<string> interactableObjectIds,
        ObjectTrackingManagerLegacyIntegrator legacyIntegrator)
    {
        // An empty list or a first id with no InteractableObject does nothing. Otherwise only the
        // first id picks the root and later ids are ignored.
        if (interactableObjectIds.Count == 0 ||
            SELVEVIK.Tools.InteractableObject.Get(interactableObjectIds[0]) == null) return;
        legacyIntegrator.SetObjectTrackingManagerRootTransform(SELVEVIK.Tools.InteractableObject.Get(interactableObjectIds[0]).transform);
    }

    private void OnRequestTargetPartsIdCreation(List<string> interactableObjectIds,
        ObjectTrackingManagerLegacyIntegrator legacyIntegrator)
    {
        // The order matters: copies are placed while the parent sits at the part's pose, then
        // stripped, and only then is the parent moved to the origin before it passes to the
        // integrator.
        var (pos, rot) = GetAffectedPartPositionAndRotation(legacyIntegrator);
        var targetPartsParent = GenerateParentGameObject("TargetPartsParent", pos, rot);
        DuplicateInteractableObjects(interactableObjectIds, targetPartsParent.transform); 
        CleanGameObjects(targetPartsParent);
        ApplyRotationOffset(legacyIntegrator, targetPartsParent, rot);
        legacyIntegrator.SetTargetParts(targetPartsParent);
    }

    private static void ApplyRotationOffset(ObjectTrackingManagerLegacyIntegrator legacyIntegrator,
        GameObject partsGameObjectParent, Quaternion rot)
    {
        // Only the position is reset and the rotation stays. Example: with the part at (1,2,3)
        // rotated 90° about Y, zeroing the parent shifts every copy by (-1,-2,-3), and the 90°
        // remains on the parent and as PlacementRotationOffset (0,90,0).
        partsGameObjectParent.transform.position = Vector3.zero;
        legacyIntegrator.MyObjectTrackingManager.DoSetRootationOffset = true;
        legacyIntegrator.MyObjectTrackingManager.PlacementRotationOffset = rot.eulerAngles;
    }

    private (Vector3 pos,Quaternion rot) GetAffectedPartPositionAndRotation(ObjectTrackingManagerLegacyIntegrator legacyIntegrator)
    {
        var affectedPartsId = legacyIntegrator.MyObjectTargetItem.AffectedPartsId;
        // Falls back to the origin with identity rotation when the item has no affected parts.
        // Reduce gives the same fallback when the service finds no object for the first id.
        if (affectedPartsId == null || affectedPartsId.Count == 0) return (Vector3.zero, Quaternion.identity);
        var option = interactableObjectsIntegrationService.GetGameObject(
            affectedPartsId.First())
            .Select(obj => (obj.transform.position, obj.transform.rotation));
        return option.Reduce(() => (Vector3.zero, Quaternion.identity));
    }

    private void DuplicateInteractableObjects(List<string> interactableObjectIds, Transform parent)
    {
        foreach (string objectId in interactableObjectIds)
        {
            SELVEVIK.Tools.InteractableObject interactableObject = SELVEVIK.Tools.InteractableObject.Get(objectId);
            if (interactableObject == null) continue;
            // With worldPositionStays true the copy keeps its world pose when parented. The pose
            // is then written again from the source.
            GameObject instantiate = Instantiate(interactableObject.gameObject, parent, true);
            instantiate.transform.position = interactableObject.transform.position;
            instantiate.transform.rotation = interactableObject.transform.rotation;
        }
    }

    private void CleanGameObjects(GameObject partsGameObjectParent)
    {
        // disable meshRenderers
        MeshRenderer[] meshRendererComponents = partsGameObjectParent.GetComponentsInChildren<MeshRenderer>(true);
        // Renderers are disabled, not removed, so the copies keep the MeshFilters that
        // SetTargetParts later collects as sub-meshes.
        for (int i = 0; i < meshRendererComponents.Length; i++)
        {
            meshRendererComponents[i].enabled = false;
        }
        
        // remove meshColliderComponents
        MeshCollider[] meshColliderComponents = partsGameObjectParent.GetComponentsInChildren<MeshCollider>(true);
        for (int i = 0; i < meshColliderComponents.Length; i++)
        {
            // Destroy takes effect only at the end of the frame, so these colliders still exist
            // for the rest of this call.
            Destroy(meshColliderComponents[i]);
        }
        
        // remove interactableObjectComponents
        SELVEVIK.Tools.InteractableObject[] iteractableObjectComponents =
            partsGameObjectParent.GetComponentsInChildren<SELVEVIK.Tools.InteractableObject>(true);
        for (int i = 0; i < iteractableObjectComponents.Length; i++)
        {
            var interactableObject = iteractableObjectComponents[i];
            // The component lingers until the end of the frame, so giving it blank ObjectData
            // first means it no longer holds the source object's data in the meantime.
            interactableObject.ObjectData= new SELVEVIK.Tools.InteractableObject.InteractibleObjectData();
            Destroy(interactableObject);
        }
    }
    
    private GameObject GenerateParentGameObject(string name, Vector3 position, Quaternion rotation)
    {
        // Sets the shared field as well as returning the new object.
        partsGameObjectParent = new GameObject(name);
        partsGameObjectParent.transform.position = position;
        partsGameObjectParent.transform.rotation = rotation;
        return partsGameObjectParent;
    }

    private void OnDestroy()
    {
        // Removes the handlers that Awake added, so the events no longer reach this destroyed
        // component.
        DeInitEvents();
    }
}
