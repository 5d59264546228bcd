/*
 * While the pointer is shown, a coroutine checks each frame for a mouse click that was not a drag.
 * On a click it raycasts from the room camera, skipping the ignored layers. The hit is stored in
 * the digital twin root's local space when that root is set, and the local pointer is moved to the
 * stored value.
 */
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData.Variables;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;

/// <summary>
/// Sets <see cref="pointerPosition"/> to the raycasted 3D position.
/// </summary>
public class ImmersiveRoomPointersController : MonoBehaviour
{
    [SerializeField] ScriptableVariable<bool> isPointerShowing;
    
    [SerializeField] ScriptableVariable<Vector3> pointerPosition;
    
    [SerializeField] ScriptableVariable<Transform> immersiveRoomMainCamera;
    
    [SerializeField] ScriptableVariable<Transform> digitalTwinRootTransform;
    
    [SerializeField] Transform localPointer;
    
    [SerializeField] LayerMask ignoreLayerMask;

    Camera immersiveRoomCamera;

    Vector3 mouseDownPosition;

    bool isDragging;

    /// <summary>
    /// Measured in screen pixels, since it is compared with the distance between
    /// Input.mousePosition values.
    /// </summary>
    const float dragThreshold = 5;
    
    
    void Start()
    {
        // If the transform has no Camera, immersiveRoomCamera stays null.
        immersiveRoomMainCamera.Value.TryGetComponent<Camera>(out immersiveRoomCamera);
        isPointerShowing.OnValueChanged += OnIsPointerShowingChanged;
    }

    void OnDestroy()
    {
        isPointerShowing.OnValueChanged -= OnIsPointerShowingChanged;
    }

    void OnIsPointerShowingChanged(bool isPointerShowing)
    {
        localPointer.gameObject.SetActive(isPointerShowing);

        if (isPointerShowing)
        {
            StartCoroutine(ShowPointer());
        }
        else
        {
            // Stops every coroutine on this component, including the ShowPointer loop.
            StopAllCoroutines();
        }
    }

    System.Collections.IEnumerator ShowPointer()
    {
        while (true)
        {
            SetPointerPosition();
            // Applied every frame, so on frames without a click the pointer keeps the last stored
            // position.
            localPointer.transform.localPosition = pointerPosition.Value;
            yield return null;
        }
    }

    void SetPointerPosition()
    {
        if (WasClicked())
        {
            RaycastPointer().Do(position =>
            {
                // Example: a root at (0,0,5) with no rotation or scale turns a hit at (1,0,5) into
                // (1,0,0); without a root the world point is kept.
                pointerPosition.Value = digitalTwinRootTransform.Value ? digitalTwinRootTransform.Value.InverseTransformPoint(position) : position;
            });
        }
    }
    
    void SetPointerPositionInAR()
    {
        var pointer = PointerUtils.GetPointer<IMixedRealityPointer>(Handedness.Both);

        if (pointer?.Result == null)
        {
            return;
        }

        var focusDetails = pointer.Result.Details;
        if (focusDetails.Object != null && ((1 << focusDetails.Object.layer) & ignoreLayerMask.value) != 0)
        {
            return;
        }
        var point = focusDetails.Point;
        pointerPosition.Value = digitalTwinRootTransform.Value ? digitalTwinRootTransform.Value.InverseTransformPoint(point) : point;
    }

    /// <summary>
    /// A click is a button release whose drag never exceeded 5 pixels. A press at (100,100) that
    /// moves to (103,104) is exactly 5 away, which is not more than the threshold, so it still
    /// counts. Moving to (106,100) marks a drag.
    /// </summary>
    bool WasClicked()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseDownPosition = Input.mousePosition;
            isDragging = false;
            return false;
        }

        if (Input.GetMouseButton(0))
        {
            var dragDistance = (Input.mousePosition - mouseDownPosition).magnitude;
            if (dragDistance > dragThreshold)
            {
                isDragging = true;
                return false;
            }
        }

        if (Input.GetMouseButtonUp(0) && !isDragging)
        {
            return true;
        }

        return false;
    }

    public Option<Vector3> RaycastPointer()
    {
        var ray = immersiveRoomCamera.ScreenPointToRay(Input.mousePosition);
        
        // Inverting the mask makes the raycast hit every layer except the ignored ones.
        var layerMaskValue = ~ignoreLayerMask.value;
        
        if (Physics.Raycast(ray, out var hit, float.PositiveInfinity, layerMaskValue))
        {
            return hit.point;
        }

        return Option<Vector3>.None;
    }
}
