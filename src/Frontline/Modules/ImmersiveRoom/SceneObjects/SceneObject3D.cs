/*
 * Shows one 3D scene object: it loads a model from an addressable path or instantiates a custom
 * prefab, parents it under this transform with a scale-up tween, and announces it through the
 * global 'Scene Object 3D Created Event'. A tap with a select key held selects it. The selection
 * is shared through the global 'Selected Scene Object' variable, and selecting claims an edit lock
 * by writing this device's GUID into the data and syncing it. While selected, a coroutine copies
 * the transform into the data and syncs it, and the runtime editor's Move tool is attached.
 * Deselection removes the highlight, releases the lock and syncs again. Awake must run before
 * OnInit, since the model-creation path reads the globals Awake resolves.
 */
using System;
using System.Collections;
using DG.Tweening;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Managers;
using SELVEVIK.Modules.ImmersiveRoom;
using static SELVEVIK.Tools.Functions;
using Lean.Touch;
using SELVEVIK_Battlehub.RTCommon;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
  public class SceneObject3D : SceneObject<SceneObject3DData>
  {
    /// <summary>
    /// True only when some device holds the edit lock and it is not this one. A null or empty
    /// EditByDeviceGuid means nobody is editing.
    /// </summary>
    private bool IsEditByOtherDevice => !string.IsNullOrEmpty(data.EditByDeviceGuid) &&
                                        data.EditByDeviceGuid != deviceGUID.Value;

    private BoxCollider collider;
    private LeanSelectable leanSelectable;
    private ScriptableVariable<SceneObjectData> selectedSceneObject;

    private ScriptableEventListener exitDigitalTwinEvent;

    private bool isSelected;

    private bool IsDragging;
    private Vector3 draggingOffset;

    private GameObject loadedObject;
    private LeanPinchScale leanPinchScale;
    private LeanFinger activeFinger;
    private ScriptableVariable<bool> blockCameraMovement;
    private ScriptableVariable<Color> selectionColor;
    private ScriptableVariable<string> deviceGUID;
    private ScriptableVariable<bool> isAnimationBuilderOpen;
    /// <summary>
    /// Stays a default, invalid handle when the model comes from customPrefab, which is why
    /// ReleaseHandle checks IsValid.
    /// </summary>
    private AsyncOperationHandle<GameObject> loadModelHandle;
    /// <summary>
    /// Throttle for transform syncs: with 0.2 s, an object that is moved continuously syncs about
    /// five times per second at most.
    /// </summary>
    private const float syncTickTime = 0.2f; // seconds
    private float lastUserSyncTime;
    private AddressableSceneObjectData addressableSceneObjectData;
    private bool wasDeslectedLocally;

    protected override void OnInit(SceneObject3DData data)
    {
      // Keeps a repeated init from spawning a second model. It returns once a model exists or
      // while an addressable load is still running.
      if (loadedObject != null || (loadModelHandle.IsValid() && !loadModelHandle.IsDone))
      {
        return;
      }

      if (!data.modelAddressablePath.IsNullOrEmpty())
      {
        loadModelHandle =
          Addressables.LoadAssetAsync<GameObject>(data.modelAddressablePath);
        loadModelHandle.Completed += OnLoadModelCompleted;
      }
      else
      {
        Create3DObject(data.customPrefab);
      }
    }

    private void OnLoadModelCompleted(AsyncOperationHandle<GameObject> handle)
    {
      if (handle.Status == AsyncOperationStatus.Succeeded)
      {
        Create3DObject(handle.Result);
      }
      else
      {
        Debug.LogError("Failed to load 3D model addressable.");
        // Listeners still receive the created event on failure, with a null payload in place of
        // the object data.
        GlobalScriptableData.GetScriptableEventInvoker<AddressableSceneObjectData>(
            "Scene Object 3D Created Event")
          .Match(
            variable =>
            {
              variable.Invoke(null);
            },
            () => { Debug.LogError("'Scene Object 3D Created Event' variable not found in 'Global Scriptable Data'"); });
      }
    }


    private void Create3DObject(GameObject item)
    {
      // When another object is the shared selection, any previous model loses its highlight before
      // a new one is instantiated.
      if (selectedSceneObject.Value != data)
      {
        if (loadedObject != null)
        {
          UnhighlightObject(loadedObject);
        }
      }

      loadedObject = Instantiate(item, transform);
      loadedObject.name = item.name;
      loadedObject.SetActive(true);

      loadedObject.CheckForShaderChanges();

      // Starting from zero, the model grows to scale one over 0.5 s, overshooting slightly with
      // OutBack before it settles.
      loadedObject.transform.localScale = Vector3.zero;
      loadedObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
      // An object created on this device auto-selects once, and forceSelect skips the select-key
      // check. Clearing WasLocallyCreated keeps later re-creations from selecting again. This is
      // skipped while the animation builder is open.
      if (data.WasLocallyCreated && selectedSceneObject.Value != data && !isAnimationBuilderOpen.Value)
      {
        StartCoroutine(OnSelectIe(activeFinger, true));
        data.WasLocallyCreated = false;
      }

      InvokeSceneObjectCreated();
    }

    private void InvokeSceneObjectCreated()
    {
      var sceneObjectData = new AddressableSceneObjectData
      {
        AddressableGuid = data.modelAddressablePath,
        SceneObjectGuid = data.SceneObjectIdentifier,
        AddressableObject = loadedObject,
        OnDelete = DeleteObject,
        SetGuid = (guid) => { this.data.SceneObjectIdentifier = guid; }
      };
      // Kept in a field so OnDestroy can send the same instance with the deleted event. SetGuid
      // lets a listener overwrite this object's identifier.
      addressableSceneObjectData = sceneObjectData;
      GlobalScriptableData.GetScriptableEventInvoker<AddressableSceneObjectData>("Scene Object 3D Created Event")
        .Match(
          variable =>
          {
            variable.Invoke(sceneObjectData);
          },
          () => { Debug.LogError("'Scene Object 3D Created Event' variable not found in 'Global Scriptable Data'"); });
    }

    private void Awake()
    {
      // Both components are expected on this GameObject, because leanSelectable is used right away
      // with no null check.
      TryGetComponent(out leanSelectable);
      TryGetComponent(out leanPinchScale);

      leanSelectable.OnSelect.AddListener(OnSelect);
      leanSelectable.OnSelectUpdate.AddListener(OnSelectUpdate);

      GlobalScriptableData.GetScriptableVariable<SceneObjectData>("Selected Scene Object")
        .Match(
          variable => { selectedSceneObject = variable; },
          () => { Debug.LogError("Selected Scene Object variable not found in 'Global Scriptable Data'"); });

      selectedSceneObject.OnValueChanged += OnSelectedSceneObjectChanged;
      GlobalScriptableData.GetScriptableVariable<Color>("Digital Twin Selection Color")
        .Match(
          variable => { selectionColor = variable; },
          () => { Debug.LogError("Digital Twin Selection Color variable not found in 'Global Scriptable Data'"); });

      GlobalScriptableData.GetScriptableVariable<bool>("Block Camera Movement")
        .Match(
          variable => { blockCameraMovement = variable; },
          () => { Debug.LogError("Block Camera Movement variable not found in 'Global Scriptable Data'"); });

      GlobalScriptableData.GetScriptableVariable<string>("Device GUID")
        .Match(
          variable => { deviceGUID = variable; },
          () => { Debug.LogError("Device GUID variable not found in 'Global Scriptable Data'"); });
      GlobalScriptableData.GetScriptableEventListener("Exit Digital Twin Event").Match(
        listener => { exitDigitalTwinEvent = listener; },
        () => { Debug.LogError("Exit Digital Twin Event listener not found in 'Global Scriptable Data'"); });
      GlobalScriptableData.GetScriptableVariable<bool>("Is Animation Builder Open Variable").Match(variable =>
        {
          isAnimationBuilderOpen = variable;
        },
        () => { Debug.LogError("Is Animation Builder Open Variable not found in 'Global Scriptable Data'"); });
      exitDigitalTwinEvent += OnExitDigitalTwin;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (RTEBase.IsSelected(gameObject))
      {
        RTEBase.Select(null);
      }

      selectedSceneObject.OnValueChanged -= OnSelectedSceneObjectChanged;
      // The deleted event is sent only while the animation builder is open, the same condition
      // OnExitDigitalTwin acts on.
      if (isAnimationBuilderOpen.Value)
      {
        GlobalScriptableData.GetScriptableEventInvoker<AddressableSceneObjectData>("Scene Object 3D Deleted Event")
          .Match(
            variable =>
            {
              variable.Invoke(addressableSceneObjectData);
            },
            () => { Debug.LogError("'Scene Object 3D Deleted Event' variable not found in 'Global Scriptable Data'"); });
      }

      ReleaseHandle(loadModelHandle);
      exitDigitalTwinEvent -= OnExitDigitalTwin;
    }

    private void OnExitDigitalTwin()
    {
      // Acts only while the animation builder is open. It keeps the component across a scene load,
      // releases the model handle and destroys the GameObject five frames later, which in turn
      // runs OnDestroy.
      if (!isAnimationBuilderOpen.Value)
      {
        return;
      }

      DontDestroyOnLoad(this);
      ReleaseHandle(loadModelHandle);
      this.In(5)
        .Frames()
        .Call(() => { Destroy(gameObject); });
    }

    private static void ReleaseHandle(AsyncOperationHandle<GameObject> handle)
    {
      if (handle.IsValid())
      {
        Addressables.Release(handle);
      }
    }

    private void DeleteObject()
    {
      Destroy(gameObject);
      data.IsDeleted = true;
    }

    private static void IncludeRendererBounds(
      Transform transform,
      ref Bounds bounds,
      ref bool boundsInitialized)
    {
      var renderer = transform.GetComponent<Renderer>();
      if (renderer != null)
      {
        // The first renderer found seeds the box. Encapsulating into a default Bounds would
        // stretch it to the world origin: a mesh spanning x 10..12 would give 0..12.
        if (!boundsInitialized)
        {
          bounds = renderer.bounds;
          boundsInitialized = true;
        }
        else
        {
          bounds.Encapsulate(renderer.bounds);
        }
      }

      // Recurses into every child, active or not, so the box covers the whole hierarchy under the
      // root.
      foreach (Transform child in transform)
      {
        IncludeRendererBounds(child, ref bounds, ref boundsInitialized);
      }
    }

    private void OnSelectedSceneObjectChanged(SceneObjectData selectedObject)
    {
      // deselect any other object selected once you selected another object
      if (selectedObject != data)
      {
        OnDeSelect();
      }
    }

    private void OnSelect(LeanFinger f)
    {
      // A rejected tap also clears LeanSelectable's own selection, so that it stays in step with
      // isSelected.
      if (!VirtualMeetingRoomManager.Instance.CanInteract || !CanEdit)
      {
        leanSelectable.Deselect();
        return;
      }

      if (isSelected || IsEditByOtherDevice)
      {
        leanSelectable.Deselect();
        return;
      }

      activeFinger = f;
      // Stopping first ensures that only one SelectionUpdate loop is running.
      StopAllCoroutines();
      StartCoroutine(OnSelectIe(f));
    }

    private void HighlightObject(GameObject g)
    {
      HighlightOptions options = new()
      {
        implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.PETUNIO, copyMaterialData = true, alpha = 1.0f
      };
      SELVEVIK.Managers.HighlightManager.Instance.HighlightObject(
        g, selectionColor.Value, options, 0);
    }

    private void UnhighlightObject(GameObject g)
    {
      SELVEVIK.Managers.HighlightManager.Instance.UnHighlightObject(g, false);
    }

    public void OnLeanDeSelect()
    {
      if (!isSelected)
      {
        return;
      }

      // Deselects by click only while a select key is held; otherwise the click is ignored.
      if (!HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object) &&
          !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object_With_Right_PinchA))
      {
        return;
      }

      isSelected = false;
      // Lets the following OnDeSelect from the selection change skip its teardown once when no
      // select key is held.
      wasDeslectedLocally = true;
      if (selectedSceneObject.Value == data)
      {
        selectedSceneObject.Value = null;
      }

      // The teardown is called directly as well, so it runs even when the shared selection held
      // some other object and no change fired.
      OnDeSelect();
    }

    private IEnumerator OnSelectIe(LeanFinger finger, bool forceSelect = false)
    {
      if (!forceSelect)
      {
        if (!HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object) &&
            !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object_With_Right_PinchA))
        {
          yield break;
        }
      }

      // The first selection records this device as the editor and syncs it. OnSelect on any device
      // whose GUID differs from a non-empty EditByDeviceGuid then rejects taps.
      if (!isSelected)
      {
        isSelected = true;
        data.EditByDeviceGuid = deviceGUID.Value;
        data.Sync();
      }

      if (selectedSceneObject.Value != data)
      {
        selectedSceneObject.Value = data;
      }

      blockCameraMovement.Value = false;
      Handle3DPlacement();

      HighlightObject(loadedObject);

      // Control stays in this loop until StopAllCoroutines ends it on deselection or reselection.
      yield return SelectionUpdate();
    }

    public void OnSelectUpdate(LeanFinger a)
    {
      if (!isSelected)
      {
        return;
      }

      // In billboard mode outside 3D placement, LookAt points the forward axis at the camera and
      // the 180° yaw then reverses it. This is applied on every select update.
      if (VirtualMeetingRoomManager.Instance.PlacementType != PlacementType.ThreeD &&
          ObjectControlsManager.Instance.RotationTyp == RotationType.TowardsCamera)
      {
        transform.LookAt(Camera.main.transform);
        transform.Rotate(new Vector3(0, 180, 0), Space.Self);
      }
    }

    private IEnumerator SelectionUpdate()
    {
      while (true)
      {
        if (HotkeyManager.IsKeyDown(HotKey.LocateSelection))
        {
          FocusOnMedia();
        }

        // Syncs only when the transform differs from the stored data and more than 0.2 s have
        // passed. Continuous dragging for one second therefore sends about five updates.
        if (Time.time - lastUserSyncTime > syncTickTime && IsTransformChanged())
        {
          UpdateData();
          lastUserSyncTime = Time.time;
        }

        yield return null;

        //when you click in space around the 3d object
        if (Input.GetMouseButtonDown(0))
        {
          OnLeanDeSelect();
        }
      }
    }

    private bool IsTransformChanged()
    {
      // Unity's Vector3 equality is approximate, so differences below about 1e-5 do not count as a
      // change.
      return transform.localPosition != data.LocalPosition ||
             transform.localEulerAngles != data.LocalEulerAngles ||
             transform.localScale != data.Scale;
    }

    private void FocusOnMedia()
    {
      var bounds = new Bounds();
      var bBox = false;
      IncludeRendererBounds(transform, ref bounds, ref bBox);
      if (bBox)
      {
        VirtualMeetingRoomManager.Instance.cameraRig.MoveToLocation(
          bounds.center,
          Vector3.forward,
          GetZDistance(bounds),
          0.5f
        );
      }
    }

    private void UpdateData()
    {
      data.LocalPosition = transform.localPosition;
      data.LocalEulerAngles = transform.localEulerAngles;
      data.Scale = transform.localScale;
      data.OnDataReceived();
      data.Sync();
    }


    private void OnDeSelect()
    {
      // Skips teardown once after a local deselect when no select key is held, then clears
      // the flag.
      if (wasDeslectedLocally && !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object) &&
          !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object_With_Right_PinchA))
      {
        wasDeslectedLocally = false;
        return;
      }

      wasDeslectedLocally = false;
      // Each external deselect call is wrapped, so an exception is logged and the rest of the
      // teardown, including releasing the edit lock, still runs.
      try
      {
        if (RTEBase.IsSelected(gameObject))
        {
          RTEBase.Select(null);
        }
      }
      catch (Exception e)
      {
        Debug.LogError(e);
      }

      StopAllCoroutines();

      try
      {
        if (leanSelectable.IsSelected)
        {
          leanSelectable.Deselect();
        }
      }
      catch (Exception e)
      {
        Debug.LogError(e);
      }

      // The highlight stays while the shared selection still points at this object's data.
      if (selectedSceneObject.Value != data)
      {
        UnhighlightObject(loadedObject);
      }

      isSelected = false;
      IsDragging = false;
      blockCameraMovement.Value = false;
      // Only clears a lock held by this device. A lock held by another device is left in place.
      if (data.EditByDeviceGuid == deviceGUID.Value)
      {
        data.EditByDeviceGuid = null;
      }

      data.Sync();
    }

    private void Handle3DPlacement()
    {
      // Deferred by one frame. If the runtime editor already has this object selected it does
      // nothing; otherwise it selects only this object and switches to the Move tool.
      this.In(1)
        .Frames()
        .Call(() =>
        {
          if (RTEBase.IsSelected(gameObject))
          {
            return;
          }

          RTEBase.Select(null, new UnityEngine.Object[] { gameObject });
          RTEBase.SetMovementTool(RuntimeTool.Move);
        });
    }

    private float GetZDistance(Bounds bounds)
    {
      // Fits the largest side in view, then adds half that side as margin. Example: maxSize 2 with
      // a 60° field of view gives 4 / (2·tan 30°) ≈ 3.46, plus 1 ≈ 4.46.
      var size = bounds.max - bounds.min;
      var maxSize = Mathf.Max(size.x, size.y, size.z);
      var angle = VirtualMeetingRoomManager.Instance.cameraRig.MainCamera.fieldOfView * Mathf.Deg2Rad;
      var distance = 2 * maxSize / (2 * Mathf.Tan(0.5f * angle));
      return distance + 0.5f * maxSize;
    }
  }
}
