/*
 * Finds the shared send-logs event invoker by its name on Awake, overwriting the serialized
 * reference, and fires it when SendLogs is called.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using UnityEngine;

public class SendLogsButton : MonoBehaviour
{
    [SerializeField] private ScriptableEventInvoker requestSendLogsEvent;

    void Awake()
    {
        GlobalScriptableData.TryToGetScriptableEventInvoker("Request Send Logs Event", out requestSendLogsEvent);
    }

    public void SendLogs()
    {
        requestSendLogsEvent.Invoke();
    }
}
