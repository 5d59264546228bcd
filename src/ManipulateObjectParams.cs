/*
 * Serializable manipulation settings: two speeds and a stopping distance, plus a runtime pivot and
 * up axis hidden in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ManipulateObjectParams
{
    [HideInInspector] public Vector3 ActiveDragPartPivot; // The pivot point to rotate around.
    public float manipulateSpeedX = 1f;
    public float manipulateSpeedY = 0.01f;
    public float stoppingDistance = 0.1f;

    [HideInInspector] public Vector3 AxisUP;
}
