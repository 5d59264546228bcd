/*
 * Turns the z Euler angle of a tracked transform, which Unity wraps into 0 to 360, into a running
 * total that keeps counting past a full turn, assuming the rotation moves one way as set by
 * downDirection. Init sets the transform, the start angle and the last seen angle that Update
 * reads. Each Update adds that frame's change to diff. GetValueZ returns the start angle plus that
 * total.
 */
using UnityEngine;

/// <summary>
/// attach to rigged object to get euler angle changed after getting out of animation.
/// </summary>
[ExecuteInEditMode]
public class AccumulateValue : MonoBehaviour
{
    private float diff = 0;

    private float initialValue;

    private Transform attachedObject;
    
    //check if object is going clockwise or not
    public bool downDirection;
    
    private float LastFrameValue;
    
    public void Init(Transform attachedObject)
    {
        initialValue = attachedObject.transform.eulerAngles.z;
        this.attachedObject = attachedObject;
        LastFrameValue = initialValue;
    }

    private void Update()
    {
        // When turning down, an angle that rose since last frame is read as crossing 0. With last
        // 10 and now 350, diff drops by 10 - (350 - 360) = 20 rather than rising by 340.
        if (downDirection)
        {
            if (LastFrameValue < attachedObject.transform.eulerAngles.z)
            {
                diff -= LastFrameValue - (attachedObject.transform.eulerAngles.z - 360f);
            }
            else
            {
                diff -= LastFrameValue - attachedObject.transform.eulerAngles.z;
            }
        }
        else
        {
            // When turning up, an angle that fell is read as crossing 360. With last 350 and now
            // 10, diff grows by (10 + 360) - 350 = 20.
            if (LastFrameValue > attachedObject.transform.eulerAngles.z)
            {
                diff += (attachedObject.transform.eulerAngles.z + 360f) - LastFrameValue;
            }
            else
            {
                diff += attachedObject.transform.eulerAngles.z - LastFrameValue;
            }
        }

        LastFrameValue = attachedObject.transform.eulerAngles.z;
    }

    /// <summary>
    /// Not limited to 0 to 360. Starting at 350 and turning up 30 degrees returns 380.
    /// </summary>
    public float GetValueZ()
    {
        return initialValue + diff;
    }
}
