/*
 * Serializable, Inspector-assignable event whose listeners receive two ARTrackingMode values.
 */
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventChangedTrackingState : UnityEvent<ARTrackingMode, ARTrackingMode>
{
}
