/*
 * Each frame, adds the filtered fingers' pinch to a stored value, clamps it and reports it through
 * a float event.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Touch;

/// <summary>
/// Serializable so the event can be set up in the Inspector.
/// </summary>
[System.Serializable] public class UnityEventFloat : UnityEngine.Events.UnityEvent<float> {}

public class LeanEventPinch : MonoBehaviour
{
    public LeanFingerFilter Use = new LeanFingerFilter(true);
    [Tooltip("The sensitivity of the scaling.\n\n1 = Default.\n2 = Double.")]
    public float Sensitivity = 1.0f;

    public float MaxValue = 1.0f;
    public float MinValue = 1.0f;
    public UnityEventFloat OnPinchEvent;
    public float Value = 1.0f;
    /// <summary>
    /// The finger count must exceed this, so the default of 1 needs two fingers.
    /// </summary>
    public int MinRequiredFingers = 1;

    public float pinchScale;

    void Start()
    {
    }

    void Update()
    {
        // Get the fingers we want to use
        var fingers = Use.GetFingers();

        //2本以上の指をチェックして拡大縮小重視にする
        if(fingers.Count > MinRequiredFingers)
        {
            // Get the pinch scale of these fingers
            pinchScale = LeanGesture.GetPinchScale(fingers);

            // Turns the frame's pinch ratio into a delta: a ratio of 1.1 with sensitivity 2 gives
            // 0.21, and no pinch gives 0.
            pinchScale = Mathf.Pow(pinchScale, Sensitivity) - 1;

            Value += pinchScale;

            // Keeps the running total in range before it is reported.
            Value = Mathf.Clamp(Value,MinValue,MaxValue);

            OnPinchEvent.Invoke(Value);
        }
    }
}
