/*
 * Abstract base for a VR runtime rig. It holds the hand, camera and player references and exposes
 * hand click events and an open-menu callback. It also defines the lifecycle that subclasses
 * implement. Initialize activates the rig and can match its cameras to the main camera, and
 * Dispose deactivates it.
 */
using SELVEVIK.Static;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Scripting;
using UnityEngine.XR;

public abstract class VRSystem : MonoBehaviour
{
    public GameObject LeftHand;
    public GameObject RightHand;
    public GameObject UICamera;

    public Camera[] VrCameras;

    public GameObject Player;
    /// <summary>
    /// Both points start at zero: only the right one has an explicit initializer, and the left one
    /// takes the Vector3 default.
    /// </summary>
    public Vector3 leftHandPoint, rightHandPoint = Vector3.zero;
    [SerializeField] private bool copyCamSettings = true;


    [SerializeField] private string DeviceName;


    //Input Actions
    public event Action<GameObject> OnRightHandClick;
    public event Action<GameObject> OnLeftHandClick;
    /// <summary>
    /// SetOpenMenuEvent stores this callback so that subclasses can invoke it.
    /// </summary>
    protected Action<bool?> openMenuEvent;


    public abstract void SetManipulateExtractEvent(UnityEvent<float, float> ManipulateExtractEvent);

    public abstract void OnInstantiate(Transform parent, float scale);

    public abstract void ResetPlayerLocation();
    public virtual string GetDeviceName() => DeviceName;
    /// <summary>
    /// Virtual so that a subclass can act as soon as the callback arrives.
    /// </summary>
    public virtual void SetOpenMenuEvent(Action<bool?> openMenuEvent) => this.openMenuEvent = openMenuEvent;

    public virtual void Initialize()
    {
        gameObject.SetActive(true);
        if (copyCamSettings)
        {
            CopyCamSettings();
        }
    }
    public virtual void Dispose()
    {
        gameObject.SetActive(false);
    }

    public void TriggerRightHandClick(GameObject hit)
    {
        OnRightHandClick?.Invoke(hit);
    }

    public void TriggerLeftHandClick(GameObject hit)
    {
        OnLeftHandClick?.Invoke(hit);
    }

    /// <summary>
    /// Requires a camera tagged MainCamera, because Camera.main is read for every VR camera. Its
    /// clear flags and background colour are copied to each of them.
    /// </summary>
    private void CopyCamSettings()
    {
        foreach (Camera cam in VrCameras)
        {
            cam.clearFlags = Camera.main.clearFlags;
            cam.backgroundColor = Camera.main.backgroundColor;
        }
    }

    public virtual void SetAvatarPointState_RightHand(bool state) { }
    public virtual void SetAvatarPointState_LeftHand(bool state) { }
}
