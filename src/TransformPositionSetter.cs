/*
 * Keeps this object at a fixed offset from a transform shared through a scriptable variable,
 * updated every frame. In Start, the component removes itself if nothing is recorded or if the
 * device class isn't enabled.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;

public class TransformPositionSetter : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Transform> recordedTransform;
    [SerializeField] private Vector3 positionToSet;

    [SerializeField] private bool mobilePhone;
    [SerializeField] private bool tablet;
    [SerializeField] private bool desktop;
    [SerializeField] private bool headset;
    
    // Start is called before the first frame update
    private void Start()
    {
        if (recordedTransform == null || recordedTransform.Value == null)
        {
            Debug.LogError($"TransformPositionSetter: recordedTransform is null or has no value");
            Destroy(this);
            return;
        }

        // Each flag enables one device class; on a tablet with tablet unchecked, the component is
        // destroyed. Desktop means any non-mobile platform.
        if ((!mobilePhone && ApplicationConfig.IsSmallMobile())
            || (!tablet && ApplicationConfig.IsTablet())
            || (!desktop && !ApplicationConfig.IsMobile())
            || (!headset && ApplicationConfig.IsHeadset()))
            Destroy(this);
    }

    // Update is called once per frame
    private void Update()
    {
        transform.position = recordedTransform.Value.position + positionToSet;
    }
}
