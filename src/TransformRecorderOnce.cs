/*
 * Publishes this object's transform to a shared scriptable variable on Awake, unless one is
 * already set.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class TransformRecorderOnce : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Transform> transformToRecord;

    private void Awake()
    {
        RecordTransform();
    }

    private void RecordTransform()
    {
        // The first recorder to wake wins.
        if (transformToRecord.Value != null)
            return;
        
        transformToRecord.Value = transform;
    }
}
