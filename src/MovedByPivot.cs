/*
 * Marks an object as one that a MoveablePivot moves, and stores its group id. The Pivot getter
 * instantiates the prefab on first use and binds it with the saved relative transform. MoveTo
 * keeps the pivot's offset from the object: it records the pivot relative to the object, applies
 * the target transform, then restores the pivot at the same offset, except on objects tagged Tool.
 */
using SELVEVIK.Tools;

using Michsky.UI.ModernUIPack;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using UnityEngine;

public class MovedByPivot : MonoBehaviour
{
    private MoveablePivot pivot;
    public SerializedTransform pivotRelativePosition;

    private int groupId = PivotsManager.NO_GROUP_ID;

    /// <summary>
    /// Reads the field without creating a pivot, unlike the Pivot getter.
    /// </summary>
    public bool HasPivot => pivot != null;

    public int GroupId 
    {
        get
        {
            return groupId;
        }
        set
        {
            groupId = value;
        }
    }

    public MoveablePivot Pivot
    {
        get
        {
            if (pivot == null)
            {
                pivot = Instantiate(SceneRefs.instance.pivotsManager.pivotPrefab);
                pivot.SetObject(this, pivotRelativePosition);
            }
            return pivot;
        }
    }

    public SerializedTransform GetPivotRelativePos()
    {
        var relativePos = new SerializedTransform();
        // Uses the pivot field directly, so a pivot must already exist; SetPivotFromRelativePos
        // relies on the same.
        relativePos.position.setVector(transform.InverseTransformPoint(pivot.transform.position));

        var rot = Quaternion.Inverse(transform.rotation) * pivot.transform.rotation;
        relativePos.euler.setVector(rot.eulerAngles);

        return relativePos;
    }

    public void SetPivotFromRelativePos(SerializedTransform relativePos)
    {
        var pos = transform.TransformPoint(relativePos.position.getVector());
        var rot = transform.rotation * Quaternion.Euler(relativePos.euler.getVector());
        pivot.MoveWithoutMovingObjects(pos, rot);
    }

    public void MoveTo(SerializedTransform targetTransform)
    {
        SerializedTransform relativePos = null;
        if (pivot)
        {
            relativePos = GetPivotRelativePos();
        }

        targetTransform.SetToTransform(transform);

        // relativePos is non-null here because it was set under the same pivot check.
        if (pivot && !gameObject.CompareTag("Tool"))
        {
            SetPivotFromRelativePos(relativePos);
        }
    }

    /// <summary>
    /// Returns object's rotation, the way it would look in editor player
    /// </summary>
    public Quaternion GetRotationWithoutOffset()
    {
        Quaternion posOffsetRot = pivot.Controller.PosOffset.rot;
        // Combines the pivot's local rotation with the rotation of the controller's position
        // offset.
        return pivot.transform.localRotation * posOffsetRot;
    }

    public void ResetGroup()
    {
        groupId = PivotsManager.NO_GROUP_ID;
        // Moves the pivot back onto the object; the manager's group lists are not changed here.
        pivot.MoveWithoutMovingObjects(transform.position, transform.rotation);
    }

    /// <summary>
    /// Clear ALL pivots in scene
    /// </summary>
    public static void ClearAllPivots()
    {
        // The true argument includes inactive objects.
        foreach (var movedByPivot in FindObjectsOfType<MovedByPivot>(true))
        {
            if (movedByPivot.pivot != null)
            {
                Destroy(movedByPivot.pivot.gameObject);
            }
            Destroy(movedByPivot);
        }
    }
}
