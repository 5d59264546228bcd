/*
 * Accumulates an unbounded rotation angle for this object's local rotation about a tracked axis,
 * measured from a stored start rotation, so turns past 180 degrees keep counting instead of
 * wrapping. Awake captures the start through ReSetTracker. Update folds each frame's angle change
 * into fullAngle. LateUpdate clears wasReset, so that flag reads true only during the frame of a
 * reset. previousAngle and rotationAxis carry state between frames, and SetFullAxisAngle and
 * CopyFullRotation overwrite that state from outside.
 */
using UnityEngine;

public class FullRotationTracker : MonoBehaviour
{
    public Quaternion startRotation;

    public Vector3 rotationAxis;
    public float fullAngle;
    private float previousAngle;

    private Quaternion localStartRotation;

    public bool wasReset { get; private set; }

    private void Awake()
    {
        ReSetTracker();
    }

    [ContextMenu("Reset Tracker")]
    public void ReSetTracker()
    {
        startRotation = transform.localRotation;
        fullAngle = 0;
        previousAngle = 0;
        rotationAxis = Vector3.right;
        wasReset = true;
    }

    private void Update()
    {
        UpdateAxisAngle();
    }

    private void LateUpdate()
    {
        if (wasReset)
            wasReset = false;
    }

    public void UpdateAxisAngle()
    {
        // The change is expressed relative to startRotation; ToAngleAxis yields an angle and an
        // axis whose direction can flip between frames, which the factor below undoes.
        Quaternion deltaRotation = (Quaternion.Inverse(startRotation) * transform.localRotation);
        deltaRotation.ToAngleAxis(out var angle, out var axis);
        // An axis holding infinity or NaN cannot give a direction, so the frame is skipped and
        // previousAngle is left unchanged.
        if (AxisUndefined(axis))
            return;
        // If the new axis points away from the stored one, both the axis and the angle's sign are
        // flipped, keeping rotationAxis and the sign of fullAngle continuous.
        int factor = AxisInSameDirection(axis) ? 1 : -1;
        rotationAxis = factor * axis;

        float delta = factor * GetActualDelta(previousAngle, angle);
        previousAngle = angle;
        // previousAngle has already advanced, so a change of more than 30 degrees is dropped
        // without being accumulated, and the next frame measures from the new angle.
        if (Mathf.Abs(delta) > 30)
            return;

        fullAngle += delta;

        CorrectFullAngle(angle, factor);
    }

    private bool AxisInSameDirection(Vector3 axis)
    {
        return Vector3.Dot(axis, rotationAxis) >= 0;
    }

    private bool AxisUndefined(Vector3 axis)
    {
        return float.IsInfinity(axis.x) || float.IsNaN(axis.x) || float.IsInfinity(axis.y) || float.IsNaN(axis.y) || float.IsInfinity(axis.z) || float.IsNaN(axis.z);
    }

    /// <summary>
    /// Both angles are brought into -180..180 first; a difference outside that band means the wrap
    /// point was crossed. For example, previous 170 and current -170 give -340, and since current
    /// is smaller the result is +20.
    /// </summary>
    private float GetActualDelta(float previous, float current)
    {
        previous = AngleTo180Range(previous);
        current = AngleTo180Range(current);

        float delta = current - previous;

        if (AngleNotJumped(delta))
            return delta;

        if (current > previous)
            return delta - 360;

        return delta + 360;
    }

    private void CorrectFullAngle(float currentAngle, int direction)
    {
        float accumulatedClamped = fullAngle;
        while (accumulatedClamped > 180) accumulatedClamped -= 360;
        while (accumulatedClamped < -180) accumulatedClamped += 360;

        // fullAngle is wrapped to -180..180 and pulled toward the measured angle. For example, a
        // fullAngle of 372 wraps to 12; with a current angle of 13 the offset is 1 and fullAngle
        // becomes 373.
        float offset = (direction * AngleTo180Range(currentAngle) - accumulatedClamped) % 360;

        fullAngle += offset;
    }

    private bool AngleNotJumped(float delta)
    {
        return delta < 180 && delta > -180;
    }

    private float AngleTo180Range(float angle)
    {
        // Only one 360 shift is applied, so inputs must lie within -540..540.
        if (angle > +180)
            return angle - 360;
        if (angle < -180)
            return angle + 360;
        return angle;
    }

    private float SmoothAngle(float prevAngle, float currAngle)
    {
        while (Mathf.Abs(currAngle - prevAngle) > 180)
        {
            if (currAngle < prevAngle)
                currAngle += 360;
            else
                currAngle -= 360;
        }
        return currAngle;
    }

    /// <summary>
    /// Places the object at startRotation turned angle degrees about axis and stores those values
    /// as the tracked state; previousAngle is left as it was.
    /// </summary>
    public void SetFullAxisAngle(Quaternion startRotation, float angle, Vector3 axis)
    {
        fullAngle = angle;
        rotationAxis = axis;
        transform.localRotation = startRotation * Quaternion.AngleAxis(angle, axis);
        localStartRotation = transform.localRotation;
        this.startRotation = startRotation;
    }

    private void OnDrawGizmosSelected()
    {
        if (!enabled)
            return;

        Gizmos.color = Color.green;
        Vector3 v1 = rotationAxis.normalized; // axis
        Gizmos.DrawLine(transform.position, transform.position + v1);
        // v2 has a zero dot product with the axis and v3 completes the basis, giving the plane in
        // which the arc is drawn.
        Vector3 v2 = new Vector3(v1.z, 0, -v1.x);
        Vector3 v3 = Vector3.Cross(v1, v2).normalized;
        v2 = v2.normalized;
        Vector3? start = null;

        Gizmos.color = Color.blue;
        // One segment is drawn per degree of fullAngle, with a radius growing from 0.01 to 0.02,
        // so a negative fullAngle draws no arc.
        for (float r = 0; r <= fullAngle; r++)
        {
            float distance = 0.01f * (1 + r / fullAngle);
            Vector3 end = transform.position + distance * Mathf.Cos(r * Mathf.Deg2Rad) * v2 + distance * Mathf.Sin(r * Mathf.Deg2Rad) * v3;
            if (start.HasValue)
                Gizmos.DrawLine(start.Value, end);
            start = end;
        }
    }

    /// <summary>
    /// Copies the other tracker's full state, including its world rotation and enabled flag, so
    /// both report the same fullAngle.
    /// </summary>
    public void CopyFullRotation(FullRotationTracker mirrorPivotRotationTracker)
    {
        fullAngle = mirrorPivotRotationTracker.fullAngle;
        startRotation = mirrorPivotRotationTracker.startRotation;
        transform.rotation = mirrorPivotRotationTracker.transform.rotation;
        rotationAxis = mirrorPivotRotationTracker.rotationAxis;
        previousAngle = mirrorPivotRotationTracker.previousAngle;
        localStartRotation = mirrorPivotRotationTracker.localStartRotation;
        enabled = mirrorPivotRotationTracker.enabled;
    }
}
