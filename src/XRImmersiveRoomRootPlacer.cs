/*
 * Start passes a helper a check on SceneRoot.Instance, together with the step that opens the
 * runtime XR manager. That step sets the manager open only when the digital twin is not open. When
 * the object target placed event fires, the code waits one frame and then tells the last stored
 * main model sync data that data was received, skipping this when none is stored.
 */
#nullable enable
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using SELVEVIK.XR;
using UnityEngine;

public class XRImmersiveRoomRootPlacer : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomRuntimeXrManagerOpen;
    
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen;
    
    [SerializeField]
    private ScriptableVariable<IPersistentSyncData> lastMainModelInteractableSyncData;
    
    [SerializeField]
    private ScriptableEventListener objectTargetPlacedEvent;
    
    private bool isCopyingDigitalTwinRoot => isDigitalTwinOpen.Value;

    private void Start()
    {
        Functions.instance.ExecuteByCondition(() => SceneRoot.Instance, OpenRuntimeXrManager, 20f);
        
        objectTargetPlacedEvent.Connect(this, OnObjectTargetPlaced);
    }

    private void OpenRuntimeXrManager()
    {
        isImmersiveRoomRuntimeXrManagerOpen.Value = !isCopyingDigitalTwinRoot;
    }

    private void OnObjectTargetPlaced()
    {
        this.In(1).Frames().Call(() =>
        {
            lastMainModelInteractableSyncData.Value?.OnDataReceived();
        });
    }
}
