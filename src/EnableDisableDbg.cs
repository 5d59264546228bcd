/*
 * Logs this GameObject's name as an error each time it is enabled or disabled.
 */
using UnityEngine;

public class EnableDisableDbg : MonoBehaviour
{
    void OnEnable()
    {
        Debug.LogError("Enable " + gameObject.name);
    }

    private void OnDisable()
    {
        Debug.LogError("Disable " + gameObject.name);
    }
}
