/*
 * A rotation variant of Vector3Slider that displays the tracker's start rotation turned by
 * fullAngle about rotationAxis, multiplied by the rotation offset, instead of the target's own
 * rotation. Writing sets the tracker transform's local rotation from the offset-adjusted vector.
 * The FullRotationTracker on MainTarget is fetched lazily and cached once found.
 */
using UnityEngine;

public class Vector3FullRotationSlider : Vector3Slider
{
    private FullRotationTracker fullRotation;
    private FullRotationTracker FullRotation 
    {
        get
        {
            if(fullRotation==null && MainTarget!=null)
                fullRotation= MainTarget.GetComponent<FullRotationTracker>();
            return fullRotation;
        }
    }

    const float maxStepSize = 0.5f;


    protected override void SetRotationsValuesToTarget()
    {
        FullRotation.transform.localRotation = Quaternion.Euler(GetVectorWithOffset());        
    }

    protected override void UpdateRotationValuesFromTarget()
    {          
        Quaternion q = FullRotation.startRotation * Quaternion.AngleAxis(FullRotation.fullAngle, 
            FullRotation.rotationAxis) * rotationOffset;
        SetVector(q.eulerAngles);
    }

    int GetStepsCount(Vector3 from, Vector3 to)
    {
        return (int)(Mathf.Max(Mathf.Abs(from.x - to.x), Mathf.Abs(from.y - to.y), Mathf.Abs(from.z - to.z)) / maxStepSize)
            + 1;
    }
}
