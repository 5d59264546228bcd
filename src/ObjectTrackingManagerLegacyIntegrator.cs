/*
 * Configures an ObjectTrackingManager from an ObjectTargetItem and keeps a shared registry entry
 * that maps the item's id to this integrator. Assigning a new, non-null item clears the earlier
 * part copies and raises an event whose listener attaches fresh copies through SetTargetParts. It
 * then copies camera, preview image and tracking settings onto the manager and raises a second
 * event whose listener sets the root transform through the public
 * SetObjectTrackingManagerRootTransform. ActivateTracking later starts tracking according to the
 * shared AR and procedure flags.
 */
using System.Collections.Generic;
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;

public class ObjectTrackingManagerLegacyIntegrator : MonoBehaviour
{
    /// <summary>
    /// Shared map from item id to integrator. This class adds, moves and removes its own entry.
    /// </summary>
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>> allObjectTargetLegacyIntegrators;
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isTargetSelectionEnabled;
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isAROpen;
    [Header("Scriptable Events Invokers")]
    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventInvoker<List<string>, ObjectTrackingManagerLegacyIntegrator>
        requestTargetPartsIdCreationEvent;

    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventInvoker<List<string>, ObjectTrackingManagerLegacyIntegrator>
        requestAffectedPartsGetEvent;

    public ObjectTrackingManager MyObjectTrackingManager => myObjectTrackingManager;

    [SerializeField] private ObjectTrackingManager myObjectTrackingManager;
    [SerializeField] public string myObjectTargetItemId;
    [SerializeField] private ObjectTargetItem myObjectTargetItem;
    /// <summary>
    /// Holds the part copies handed over by SetTargetParts. Its renderers decide the default camera
    /// offset.
    /// </summary>
    [SerializeField] private GameObject targetPartsParent;

    public ObjectTargetItem MyObjectTargetItem
    {
        get => myObjectTargetItem;
        set
        {
            // A null item or the same item again only logs an error and nothing is rebuilt, so
            // settings are reapplied only when a different item is assigned.
            if (value == null)
            {
                Debug.LogError("Object Target Item is null!");
                return;
            }

            if (myObjectTargetItem == value)
            {
                Debug.LogError("Object Target Item is the same! " + value.ObjectTargetItemId);
                return;
            }

            myObjectTargetItem = value;

            InitObjectTrackingManager(myObjectTargetItem);
        }
    }


    private void InitObjectTrackingManager(ObjectTargetItem objectTargetItem)
    {
        // Old part copies are cleared first; they are detached before Destroy, so they are no
        // longer children while the rest of this method runs.
        CleanChildren(targetPartsParent);
        
        // The listener in ObjectTargetInteractableObjectIntegrator answers with SetTargetParts.
        // GetCenter, called from InitData, sees only the copies already attached under
        // targetPartsParent.
        requestTargetPartsIdCreationEvent.Invoke(objectTargetItem.TargetPartsId, this);
        SetTrackerName(myObjectTargetItem.ObjectTargetName); 
        InitData(objectTargetItem);
        
        
        SetObjectTrackingManagerRootTransform(objectTargetItem.AffectedPartsId);
        ResetMyObjectTrackingManager();
        // The old id's entry is removed only while it still points to this instance, so an
        // integrator that has since claimed the same id keeps its entry.
        if (!string.IsNullOrEmpty(myObjectTargetItemId) &&
            allObjectTargetLegacyIntegrators.Value.TryGetValue(myObjectTargetItemId, out var registered) &&
            registered == this)
        {
            allObjectTargetLegacyIntegrators.Value.Remove(myObjectTargetItemId);
        }
        myObjectTargetItemId = objectTargetItem.ObjectTargetItemId;
        // An item without an id leaves this integrator unregistered, because its previous entry
        // was already removed above.
        if (string.IsNullOrEmpty(myObjectTargetItemId))
        {
            Debug.LogError("myObjectTargetItemId is null or empty!", this);
            return;
        }

        allObjectTargetLegacyIntegrators.Value[myObjectTargetItemId] = this;
    }

    private void InitData(ObjectTargetItem objectTargetItem)
    {
        SetupObjectTrackingManagerCameraSettings(objectTargetItem);
        SetupObjectTrackingManagerTexture(objectTargetItem);
        SetupObjectTrackingManagerProperties(objectTargetItem);
    }


    private void SetupObjectTrackingManagerProperties(ObjectTargetItem objectTargetItem)
    {
        EnsureObjectTrackingAutoPlacementInitialState();
        myObjectTrackingManager.IsMainTracker = objectTargetItem.DefaultTracker;
        myObjectTrackingManager.IsLegacyTarget = false;
    }

    private void EnsureObjectTrackingAutoPlacementInitialState()
    {
        myObjectTrackingManager.DoAutoPlace = true;
    }


    private void SetupObjectTrackingManagerTexture(ObjectTargetItem objectTargetItem)
    {
        // Each assignment waits through After until the image is non-null, so an image that
        // arrives later still reaches the manager.
        this.After(() => objectTargetItem.AffectedPartsPreviewImage != null, 5).Call(() =>
        {
            myObjectTrackingManager.TrackingTutorialBackground =
                ConvertTextureToSprite(objectTargetItem.AffectedPartsPreviewImage);
        });
        this.After(() => objectTargetItem.TargetPreviewImage != null, 5).Call(() =>
        {
            myObjectTrackingManager.TrackingTutorialOutline =
                ConvertTextureToSprite(objectTargetItem.TargetPreviewImage);
        });
    }

    private void SetupObjectTrackingManagerCameraSettings(ObjectTargetItem objectTargetItem)
    {
        // The distance is forced negative and written back to the item: 2.5 and -2.5 both become
        // -2.5.
        objectTargetItem.ViewDistance = -Mathf.Abs(objectTargetItem.ViewDistance);
        myObjectTrackingManager.TrackingCameraDistance = objectTargetItem.ViewDistance;
        myObjectTrackingManager.DefaultTrackingCameraRotation = objectTargetItem.InitialCameraViewRotation;
        myObjectTrackingManager.DefaultTrackingCameraPosOffset = GetCenter(targetPartsParent.transform);
    }

    private Vector3 GetCenter(Transform modelToGetCenterOf)
    {
        var renderers = modelToGetCenterOf.GetComponentsInChildren<Renderer>(true);
        // Inactive renderers are included, and with none the transform's own position is used.
        // Example: bounds centred at (0,0,0) and (4,0,0), each 2 wide on X, merge to span -1..5,
        // giving the centre (2,0,0).
        if (renderers.Length == 0) return modelToGetCenterOf.position;

        var bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }

        return bounds.center;
    }


    private void ResetMyObjectTrackingManager()
    {
        myObjectTrackingManager.ActivateBounds();
    }

    public void ActivateTracking(bool isActivate)
    {
        // Passing false is ignored and does not stop tracking. AR must be open; if a procedure is
        // open, only sub-object tracking is switched on, otherwise this manager becomes the active
        // tracker.
        if (!isActivate) return;
        if (!isAROpen.Value)
        {
            Debug.LogWarning("AR is not open! Cannot activate tracking!", this);
            return;
        }

        if (isProcedureOpen.Value)
        {
            myObjectTrackingManager.SetSubObjectTrackingState(true);
            return;
        }

        myObjectTrackingManager.SetThisAsActiveTracker();
    }


    private void CleanChildren(GameObject parent)
    {
        // The loop runs backwards because each SetParent(null) removes a child from the list, and
        // forward indices would skip children.
        for (int i = parent.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.transform.GetChild(i);
            child.SetParent(null, false);
            Destroy(child.gameObject);
        }
    }

    private void SetTrackerName(string trackerName = null)
    {
        // The ?? fallback applies only to null, so an empty name is used as given.
        gameObject.name = trackerName ?? "Tracker_" + myObjectTargetItemId;
    }

    public void SetObjectTrackingManagerRootTransform(Transform affectedGameObjectsTransform)
    {
        // A missing transform logs an error and falls back to the scene root, the same root used
        // when there are no affected parts.
        if (affectedGameObjectsTransform == null)
        {
            Debug.LogError("Affected Game Object Transform is null!");
            myObjectTrackingManager.RootTransform = SELVEVIK.XR.SceneRoot.Instance.transform;
            return;
        }

        myObjectTrackingManager.RootTransform = affectedGameObjectsTransform;
    }
    
    private void SetObjectTrackingManagerRootTransform(List<string> affectedPartsId)
    {
        if (affectedPartsId == null || affectedPartsId.Count == 0)
        {
            myObjectTrackingManager.RootTransform = SELVEVIK.XR.SceneRoot.Instance.transform;
            return;
        }

        // Sends myObjectTargetItem's list, which is the argument's list when called from
        // InitObjectTrackingManager. The listener uses only the first id.
        requestAffectedPartsGetEvent.Invoke(myObjectTargetItem.AffectedPartsId, this);

    }
    public void SetTargetParts(GameObject partsGameObjectParent)
    {
        // Reparents while keeping the world pose. The default GetComponentsInChildren skips
        // inactive objects, so SubMeshes gets only the MeshFilters of active children.
        partsGameObjectParent.transform.SetParent(targetPartsParent.transform, true);
        myObjectTrackingManager.SubMeshes = partsGameObjectParent.GetComponentsInChildren<MeshFilter>();
    }

    private static Sprite ConvertTextureToSprite(Texture2D texture, float pixelsPerUnit = 100.0f)
    {
        if (texture == null)
        {
            Debug.LogError("Texture is null!");
            return null;
        }

        // Uses the whole texture with a centred pivot. At 100 pixels per unit, a texture 512
        // pixels wide spans 5.12 units.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }
  
    private void OnDestroy()
    {
        // Drops the registry entry stored under the current id when this component is destroyed.
        allObjectTargetLegacyIntegrators.Value.Remove(myObjectTargetItemId);
    }
}
