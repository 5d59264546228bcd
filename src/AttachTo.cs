using UnityEngine;

/// <summary>
/// This Script attach the current object to an other object
/// </summary>
[ExecuteInEditMode]
public class AttachTo : MonoBehaviour {

  

    /// <summary>
    /// Only IsAttach gates LateUpdate below.
    /// </summary>
    public bool Attach;
    public bool IsAttach = true;
    /// <summary>
    /// the object to attach to
    /// </summary>
    public Transform AttachedToObject=null;
    /// <summary>
    /// Check for attach the position
    /// </summary>
    public bool AttachPos;
    /// <summary>
    /// Check for attach the rotation
    /// </summary>
    public bool AttachRot;
    /// <summary>
    /// rotation data as defined by user (in reference to the object it is attach to)
    /// </summary>

    public Vector3 RotationOffset;
    /// <summary>
    /// position data as defined by user (in reference to the object it is attach to)
    /// </summary>
    public Vector3 PositionOffset;
    // how much the object need to attach to the target orita positon;
    public Vector3 Multy;
    // Check for enable or disable world attach
    public bool IsWorldSpace = true;
    /// <summary>
    /// Checked first, so MultiExternal is ignored while this is on.
    /// </summary>
    public bool MultyEnable = false;
    // check for enable multyControl
    public bool MultiExternal = false;
    //check  for enable or disable the x value
    public bool XEnable = true;
    //check  for enable or disable the y  value
    public bool YEnable = true;
    //check for enable or disable the Z  value
    public bool ZEnable = true;

    // check if to accumalated the angle or set to defult value
    public bool Accumalated = false;

    /// <summary>
    /// Last seen target angles for the accumulated mode; they start at zero, so the first frame's
    /// difference equals the target's full angle.
    /// </summary>
    public Vector3 AccumalatedDiff;

    /// <summary>
    /// Max Value to check when moving the rotation
    /// </summary>
    public float MaxValue = 5;

    /// <summary>
    /// Working copy of the angles so one assignment updates all enabled axes at once.
    /// </summary>
    Vector3 NewState;

    void Start()
    {
    }


    /// <summary>
    /// LateUpdate runs after the target has moved in Update; with ExecuteInEditMode it also runs in
    /// the editor.
    /// </summary>
    void LateUpdate()
    {
        if (IsAttach && AttachedToObject)
            UpdateTransforms();
    }

    /// <summary>
    /// Used for rotate the object transform
    /// </summary>
    public void UpdateTransforms()
    {
        if (AttachPos)
        {
            if (IsWorldSpace)
            {
                // In world space the offset is added unrotated; otherwise it is taken in the
                // target's local space.
                transform.position = (AttachedToObject.transform.position);
                transform.position += PositionOffset;
            }
            else
                transform.position = AttachedToObject.transform.TransformPoint(PositionOffset);

        }
        if (AttachRot)
        {
            if (MultyEnable)
            { 
                // Each enabled axis builds on the angles the earlier ones set, so every enabled axis
                // keeps its multiplier.
                NewState = AttachedToObject.transform.eulerAngles;
                if (XEnable)
                    transform.eulerAngles = NewState = new Vector3(NewState.x * Multy.x, NewState.y, NewState.z);
                if (YEnable)
                    transform.eulerAngles = NewState = new Vector3(NewState.x, NewState.y * Multy.y, NewState.z);
                if (ZEnable)
                    transform.eulerAngles = NewState = new Vector3(NewState.x, NewState.y, (((NewState.z / 360) * 360) * Multy.z));
        
            }
            else if (MultiExternal)
            {
                if (Accumalated)
                {
                    if (XEnable)
                    {
                        float XCurrent = AttachedToObject.transform.eulerAngles.x - AccumalatedDiff.x;
                        AccumalatedDiff.x = AttachedToObject.transform.eulerAngles.x;

                        // Changes at or above MaxValue are skipped, e.g. a wrap from 359 to 1
                        // gives -358 and is not applied.
                        if (Mathf.Abs(XCurrent) < MaxValue)
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x + (XCurrent * Multy.x), transform.eulerAngles.y, transform.eulerAngles.z);
                    }

                    if (YEnable)
                    {
                        float YCurrect = AttachedToObject.transform.eulerAngles.y - AccumalatedDiff.y;
                        AccumalatedDiff.y = AttachedToObject.transform.eulerAngles.y;
                        if (Mathf.Abs(YCurrect) < MaxValue)
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + (YCurrect * Multy.y), transform.eulerAngles.z);
                    }

                    if (ZEnable)
                    {
                        float ZCurrent = AttachedToObject.transform.eulerAngles.z - AccumalatedDiff.z;
                        AccumalatedDiff.z = AttachedToObject.transform.eulerAngles.z;
                        if (Mathf.Abs(ZCurrent) < MaxValue)
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + (ZCurrent * Multy.z));
                    }
                }
                else
                    {
                    NewState = AttachedToObject.transform.eulerAngles;
                    if (XEnable)
                        transform.eulerAngles = NewState = new Vector3(NewState.x * Multy.x, NewState.y, NewState.z);
                    if (YEnable)
                        transform.eulerAngles = NewState = new Vector3(NewState.x, NewState.y * Multy.y, NewState.z);
                    // Z is set to the fixed sum of Multy.z and RotationOffset.z, not derived from
                    // the target.
                    if (ZEnable)
                        transform.eulerAngles = NewState = new Vector3(NewState.x, NewState.y,  Multy.z + RotationOffset.z);
                                                                                                                                                        
                }
            }
            else
            {
                // Disabled axes keep this object's own angles; enabled ones copy the target's.
                NewState = transform.eulerAngles;
                if (XEnable)
                    NewState.x = AttachedToObject.transform.eulerAngles.x;
                if (YEnable)
                    NewState.y = AttachedToObject.transform.eulerAngles.y;
                if (ZEnable)
                    NewState.z = AttachedToObject.transform.eulerAngles.z;
                transform.eulerAngles = NewState;
               
            }
        }
            
        
    }




}
