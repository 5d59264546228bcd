/*
 * OpenVR rig built on VRSystem. It replaces base initialization with a no-op and always reports a
 * fixed device name. It invokes the open-menu callback with true as soon as the callback is set
 * and with false on Dispose.
 */
using UnityEngine;
using UnityEngine.Events;

public class ValveSystem : VRSystem
{
    private UserAvatarValveVRController userAvatarController;

    /// <summary>
    /// The empty override skips the base activation and the camera settings copy.
    /// </summary>
    public override void Initialize()
    {

    }

    public override void Dispose()
    {
        base.Dispose();
        openMenuEvent?.Invoke(false);
    }

    public override void OnInstantiate(Transform parent, float scale)
    {
    }

    /// <summary>
    /// Resets the player to the parent's origin with zero rotation.
    /// </summary>
    public override void ResetPlayerLocation()
    {
        Player.transform.localPosition = Vector3.zero;
        Player.transform.localEulerAngles = Vector3.zero;
    }

    public override string GetDeviceName()
    {
        return "OpenVR";
    }

    public override void SetOpenMenuEvent(System.Action<bool?> OpenMenuEvent)
    {
        base.SetOpenMenuEvent(OpenMenuEvent);
        OpenMenuEvent?.Invoke(true);
    }

    public override void SetManipulateExtractEvent(UnityEvent<float, float> ManipulateExtractEvent)
    {
    }

    public override void SetAvatarPointState_RightHand(bool state)
    {
    }

    public override void SetAvatarPointState_LeftHand(bool state)
    {
    }

}
