using UnityEngine;
using SELVEVIK.RuntimeManagment.VR;

/// <summary>
/// Empty component; it has no startup or per-frame behaviour of its own.
/// </summary>
public class StandaloneARManager : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
