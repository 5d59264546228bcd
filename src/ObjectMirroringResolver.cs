/*
 * Flips the object's local X scale so it presents to the main camera. Whenever the camera, the
 * object's position or its rotation differs from the last recorded values, it records them and
 * mirrors the object when the camera lies on its forward side.
 */
using Frontline.ScriptableData.Variables;

using UnityEngine;

public class ObjectMirroringResolver : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Transform> cachedCameraTransform;
    private Vector3 lastCameraPosition = Vector3.zero;
    private Vector3 lastPosition = Vector3.zero;
    private Quaternion lastRotation = Quaternion.identity;

    private void Awake()
    {
        // Looks up the camera variable by name in the global scriptable data; as an out argument
        // it replaces the serialized value.
        Frontline.ScriptableData.GlobalScriptableData
            .TryToGetScriptableVariable("Immersive Room Main Camera", out cachedCameraTransform);
    }
    // Update is called once per frame
    void Update()
    {
        if (!CameraPositionChanged() && !PositionChanged() && !RotationChanged()) return;
        CacheTransform();
        HandleMirroring();
    }

    private bool CameraPositionChanged() =>
        cachedCameraTransform.Value != null && lastCameraPosition != cachedCameraTransform.Value.position;

    private bool PositionChanged() => lastPosition != transform.position;
    private bool RotationChanged() => lastRotation != transform.rotation;

    private void CacheTransform()
    {
        if (cachedCameraTransform.Value != null) lastCameraPosition = cachedCameraTransform.Value.position;
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }

    private void HandleMirroring()
    {
        // Uses the recorded camera position. If the variable holds no camera, this keeps its last
        // value, which starts at zero.
        var directionToCamera = (lastCameraPosition - transform.position);
        Mirror(Vector3.Dot(transform.forward, directionToCamera) > 0);
    }

    private void Mirror(bool isMirrored)
    {
        var x = isMirrored ? -1 : 1;
        var localScale = transform.localScale;
        // Abs keeps the magnitude, so repeated calls only set the sign, e.g. a scale of -2 or 2
        // both become -2 when mirrored.
        localScale.x = Mathf.Abs(localScale.x) * x;
        transform.localScale = localScale;
    }
}
