/*
 * Publishes this object's transform to a shared scriptable variable on Awake; later recordings
 * overwrite earlier ones.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class TransformRecorder : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Transform> transformToRecord;
    
    private void Awake()
    {
        RecordTransform();
    }
    
    public void RecordTransform()
    {
        transformToRecord.Value = transform;
    }
}
