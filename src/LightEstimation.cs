/*
 * Only stores inspector-set fields: two toggles, a starting intensity and a Light.
 */
using UnityEngine;

public class LightEstimation : MonoBehaviour
{
    public bool ChangeBrightness = false;
    
    public float InitialIntensity = 0;
    
    public bool ChangeColor = false;
    
    public Light LightRef = null;
}
