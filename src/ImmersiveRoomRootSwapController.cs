/*
 * Whenever the digital twin root variable points at a transform other than the immersive room
 * root, that transform's children are reparented under the immersive room root and the variable is
 * reassigned to it. The swap runs on each change through Connect and once more three frames after
 * Start.
 */
using System.Linq;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

/// <summary>
/// Moves the digital twin root's children under ImmersiveSceneRoot and makes it the digital twin root.
/// </summary>
public class ImmersiveRoomRootSwapController : MonoBehaviour
{
    [SerializeField] ScriptableVariable<Transform> immersiveRoomRootTransform;
    
    [SerializeField] ScriptableVariable<Transform> digitalTwinRootTransform;

    void Start()
    {
        this.In(3).Frames().Call(() =>
        {
            OnDigitalTwinRootTransformChanged(digitalTwinRootTransform.Value);
        });
        digitalTwinRootTransform.Connect(this, OnDigitalTwinRootTransformChanged);
    }
    
    void OnDigitalTwinRootTransformChanged(Transform newRoot)
    {
        // Assigning Value at the end can raise this handler again, and the equality check makes
        // that call return.
        if (newRoot == null || digitalTwinRootTransform.Value == immersiveRoomRootTransform.Value)
        {
            return;
        }
        
        SetChildrenUnderImmersiveSceneRoot(digitalTwinRootTransform.Value);
        digitalTwinRootTransform.Value = immersiveRoomRootTransform.Value;
    }

    void SetChildrenUnderImmersiveSceneRoot(Transform oldRoot)
    {
        // The children are copied to a list first because SetParent removes them from oldRoot
        // while they are being looped over.
        var children = oldRoot.Cast<Transform>().ToList();
        foreach (var child in children)
        {
            child.SetParent(immersiveRoomRootTransform.Value);
        }
    }
}
