/*
 * Tracks the VR controller and head transforms supplied by a ValveSystem, plus the local user's
 * combined hand-pointing state for the virtual room. SetValveComponenet caches the transforms and
 * raises OnSetValveComponent, and the accessor methods hand them out. SetHandPointState folds
 * per-hand pointing changes into one enum value, then tells VirtualRoomManager the hands changed.
 * A listener on RuntimeXrManager keeps isVROn current.
 */
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using System;
using UnityEngine;
using Object = System.Object;

public class VirtualRoomVRManager : MonoBehaviour
{
    public static VirtualRoomVRManager Instance;

    private Transform leftHandControllerTransform;
    private Transform rightHandControllerTransform;
    private Transform cameraTransform;
    public ValveSystem valveSystem;
    public event Action OnSetValveComponent;
    private bool isVROn;

    public UserAvatarManager.AvatarHandsPointState handPointState = UserAvatarManager.AvatarHandsPointState.None;


    /// <summary>
    /// Each new instance overwrites Instance. OnDestroy clears it whichever instance is destroyed.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        RuntimeXrManager.Instance.OnVrEventBool.AddListener((state) =>
        {
            isVROn = state;
        });
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void SetValveComponenet(ValveSystem valve)
    {
        valveSystem = valve;
        // A missing hand leaves its previously cached transform unchanged.
        if (valveSystem.LeftHand)
        {
            leftHandControllerTransform = valveSystem.LeftHand.transform;
        }
        if (valveSystem.RightHand)
        {
            rightHandControllerTransform = valveSystem.RightHand.transform;
        }
        // Only the first VR camera is used. An absent or empty camera array leaves any earlier
        // camera transform in place.
        if (valveSystem.VrCameras != null && valveSystem.VrCameras.Length > 0)
        {
            cameraTransform = valveSystem.VrCameras[0].transform;
        }
        // Nothing is notified if nobody has subscribed yet.
        OnSetValveComponent?.Invoke();
    }

    public Transform LeftHandControllerTransform()
    {
        if (leftHandControllerTransform == null)
        {
            return null;
        }
        
        // A controller still at zero local position and rotation is treated as not tracked and
        // reported as null, as is an unset one.
        if ((leftHandControllerTransform.localPosition != Vector3.zero) ||
            (leftHandControllerTransform.localEulerAngles != Vector3.zero))
        {
            return leftHandControllerTransform;            
        }

        return null;
    }

    public Transform RightHandControllerTransform()
    {
        if (rightHandControllerTransform == null)
        {
            return null;
        }

        if ((rightHandControllerTransform.localPosition != Vector3.zero) ||
            (rightHandControllerTransform.localEulerAngles != Vector3.zero))
        {
            return rightHandControllerTransform;
        }
        return null;
    }

    /// <summary>
    /// May return null until a ValveSystem with at least one camera has been set.
    /// </summary>
    public Transform CameraTransform()
    {
        return cameraTransform;
    }

    public void SetLeftHandPoint(bool state)
    {
        if (!gameObject.activeInHierarchy)
        {
            //in case there is an event after camera was destroyed
            return;
        }
        SetHandPointState(UserAvatarManager.AvatarHandsPointState.LeftHand, state);
    }

    public void SetRightHandPoint(bool state)
    {
        if (!gameObject.activeInHierarchy)
        {
            //in case there is an event after camera was destroyed
            return;
        }
        SetHandPointState(UserAvatarManager.AvatarHandsPointState.RightHand, state);
    }

    /// <summary>
    /// Combines the two hands into None, LeftHand, RightHand or Both. For example, None plus left
    /// on gives LeftHand, then right on gives Both, then left off gives RightHand. Repeating a
    /// hand's current state changes nothing, and passing Both or None as hand changes nothing but
    /// still notifies.
    /// </summary>
    public void SetHandPointState(UserAvatarManager.AvatarHandsPointState hand, bool state)
    {
        if (hand == UserAvatarManager.AvatarHandsPointState.LeftHand)
        {
            if (state)
            {
                if (handPointState == UserAvatarManager.AvatarHandsPointState.None)
                    handPointState =  UserAvatarManager.AvatarHandsPointState.LeftHand;
                if (handPointState == UserAvatarManager.AvatarHandsPointState.RightHand)
                    handPointState = UserAvatarManager.AvatarHandsPointState.Both;
            }
            else
            {
                if (handPointState == UserAvatarManager.AvatarHandsPointState.LeftHand)
                    handPointState = UserAvatarManager.AvatarHandsPointState.None;
                if (handPointState == UserAvatarManager.AvatarHandsPointState.Both)
                    handPointState = UserAvatarManager.AvatarHandsPointState.RightHand;
            }
        }

        if (hand == UserAvatarManager.AvatarHandsPointState.RightHand)
        {
            if (state)
            {
                if (handPointState == UserAvatarManager.AvatarHandsPointState.None)
                    handPointState = UserAvatarManager.AvatarHandsPointState.RightHand;
                if (handPointState == UserAvatarManager.AvatarHandsPointState.LeftHand)
                    handPointState = UserAvatarManager.AvatarHandsPointState.Both;
            }
            else
            {
                if (handPointState == UserAvatarManager.AvatarHandsPointState.RightHand)
                    handPointState = UserAvatarManager.AvatarHandsPointState.None;
                if (handPointState == UserAvatarManager.AvatarHandsPointState.Both)
                    handPointState = UserAvatarManager.AvatarHandsPointState.LeftHand;
            }
        }

        // VirtualRoomManager is notified on every call, even when the state did not change.
        if (VirtualRoomManager.Instance)
        {
            VirtualRoomManager.Instance.OnVRHandChange();
        }
    }
}
