using Frontline.ScriptableData.Variables;
using UnityEngine;

/// <summary>
/// Records the camera transform on awake, using the immersive room's camera as the main camera reference,
/// and the cachedCameraTransform var so that they will be enabled in the XR version as well.
/// Useful since the main camera is generated only at the immersive room.
/// </summary>
public class XRCameraTransformRecorder : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Transform> cachedCameraTransform;
    [SerializeField] private ScriptableVariable<Transform> immersiveRoomMainCamera;

    /// <summary>
    /// Both variables point to this object's transform, so code reading either one gets the same
    /// camera.
    /// </summary>
    private void Awake()
    {
        cachedCameraTransform.Value = immersiveRoomMainCamera.Value = transform;
    }
}
