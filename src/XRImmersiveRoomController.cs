/*
 * While this component lives, the main XR UI is hidden and the immersive room light is set to the
 * inverse of the digital twin flag. Destroying the component shows the main UI again.
 */
#nullable enable
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class XRImmersiveRoomController : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<bool> isXrMainUiVisible;
    
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomLightOpen;
    
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen;
    
    private void Start()
    {
        isXrMainUiVisible.Value = false;
        OnDigitalTwinOpenChanged(isDigitalTwinOpen.Value);
        
        isDigitalTwinOpen.Connect(this, OnDigitalTwinOpenChanged);
    }

    private void OnDigitalTwinOpenChanged(bool value)
    {
        // For example, opening the digital twin (true) turns the light off.
        isImmersiveRoomLightOpen.Value = !value;
    }

    private void OnDestroy()
    {
        isXrMainUiVisible.Value = true;
    }
}
