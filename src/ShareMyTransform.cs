/*
 * Publishes this object's transform into a shared scriptable variable in Awake and puts it back
 * whenever the variable is set to null. OnDestroy unsubscribes and clears the variable. Awake runs
 * before hideOnAwake deactivates the object, so a hidden object is still shared.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;
public class ShareMyTransform : MonoBehaviour
{
    [SerializeField] ScriptableVariable<Transform> sharedTransform;
    [SerializeField] bool hideOnAwake = false;

    private void Awake()
    {
        sharedTransform.Value = transform;
        sharedTransform.OnValueChanged += AssignMeIfNull;
        if (hideOnAwake)
        {
            gameObject.SetActive(false);
        }
    }

    private void AssignMeIfNull(Transform obj)
    {
        if (obj == null)
        {
            sharedTransform.Value = transform;
        }
    }

    private void OnDestroy()
    {
        sharedTransform.OnValueChanged -= AssignMeIfNull;
        sharedTransform.Value = null;
    }
}
