/*
 * Makes a digital twin the active one and announces it to the listeners of openDigitalTwinEvent.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Digital Twin Opening Service")]
public class DigitalTwinOpeningService : ScriptableObject, IItemOpeningService
{
    [SerializeField] private ScriptableEventInvoker<Procedure> openDigitalTwinEvent;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    
    public void OpenItem(Procedure digitalTwin)
    {
        // The variable is set before the event fires, so handlers already see the new active twin.
        activeDigitalTwin.Value = digitalTwin;
        openDigitalTwinEvent.Invoke(digitalTwin);
    }
}
