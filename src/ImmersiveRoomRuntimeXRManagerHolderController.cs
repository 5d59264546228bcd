/*
 * Shows or hides every direct child of this object together, following a shared boolean. Start
 * subscribes to changes of the variable and then applies its current value once, so the children
 * match it before any change arrives.
 */
#nullable enable
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;

public class ImmersiveRoomRuntimeXRManagerHolderController : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomRuntimeXrManagerOpen;

    private void Start()
    {
        isImmersiveRoomRuntimeXrManagerOpen.Connect(this, SetImmersiveRoomRuntimeXrManagerState);
        SetImmersiveRoomRuntimeXrManagerState(isImmersiveRoomRuntimeXrManagerOpen.Value);
    }

    private void SetImmersiveRoomRuntimeXrManagerState(bool state)
    {
        //child state fix, since after place sync trigger, child state will be reset
        foreach (Transform t in transform)
            t.gameObject.SetActive(state);
    }
}
