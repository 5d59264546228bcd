/*
 * Holds a serialized list of wanted permissions and a layer mask whose raw value can be logged
 * from the context menu. Awake destroys the host object, so the component does not outlive its
 * first frame.
 */
using System.Collections.Generic;
using UnityEngine.XR.MagicLeap;
using UnityEngine;
using UnityEngine.Serialization;


public class ML2PermissionManager : MonoBehaviour
{
    public List<WantedPermission> wantedPermissions = new List<WantedPermission>();
    public LayerMask layerMask;

    [ContextMenu("get")]
    public void GetLM()
    {
        Debug.Log(layerMask.value);
    }

    private void Awake()
    {
        Destroy(gameObject);
    }
}

[System.Serializable]
public class WantedPermission
{
    public PermissionType permission;
    public string reason;
    public string OnDeniedMessage;
    public bool granted;
    public bool shouldShowRequestPermissionRationale;
}
