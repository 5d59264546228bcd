/*
 * Handles a request to close the XR procedure. It clears the session's uploaded images and raises
 * the close-procedure event. Then it either pops pages, leaves the procedure page group, or exits
 * the digital twin, depending on which views were open.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Frontline.PagesSystem;
using System.Collections.Generic;
using UnityEngine;

public class ProcedureClosingController : MonoBehaviour {

    [Header("Basic Node Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<Dictionary<Node, Sprite>> sessionUploadedImages;

    [Header("Basic Node Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener requestCloseXRProcedureEvent;

    private void Awake() {
        requestCloseXRProcedureEvent.Connect(this, OnProcedureCloseClicked);
    }

    private void OnProcedureCloseClicked() {
        sessionUploadedImages.Value?.Clear();
        // Captured before the close event fires, so the later branch uses the state from before
        // closing, whatever the event's listeners change.
        bool shouldGoBack = isProcedureOpen.Value;
        closeProcedureEvent.Invoke();

        // With no digital twin open, two pages are popped. Inside the twin, a procedure that was
        // open leaves only its page group; otherwise the twin itself is exited.
        if(!isDigitalTwinOpen.Value) {
            PagesService.GoBack();
            PagesService.GoBack();
            return;
        }

        if(shouldGoBack) {
            PagesService.GoBack(PageGroup.Procedure);
            return;
        }
        exitDigitalTwinEvent.Invoke();
    }
}
