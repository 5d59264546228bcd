using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ImageRef is exposed but not yet used by any shown code.
/// </summary>
public class WebcamTest : MonoBehaviour
{
    public RawImage ImageRef;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
