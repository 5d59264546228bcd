/*
 * Serializable groups of UnityEvents for the inspector, plus an Events component. The component
 * fires its run-cycle events and turns changes of the global "Is Procedure Open Variable" into
 * procedure open and close events. Each instance adds itself to the static AllEvents list in Awake
 * and removes itself in OnDestroy, so the list, shared by all instances, holds the live ones.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Utils;

namespace SELVEVIK
{
    [System.Serializable]
    public class RunCycleEvents
    {
        public UnityEvent OnStart;
        public UnityEvent OnAwake;        
    }

    [System.Serializable]
    public class ProcedureEvents
    {
        public UnityEvent OnProcedureOpen;
        public UnityEvent OnProcedureClose;        
    }

    [System.Serializable]
    public class SlicerEvents
    {
        public UnityEvent OnSlicerActivate;
        public UnityEvent OnSlicerDeactivate;
    }

    [System.Serializable]
    public class XREvents
    {
        public UnityEvent OnARActivate;
        public UnityEvent OnARDeactivate;
        public UnityEvent OnARPlacement;
        public UnityEvent OnARDisplacement;
        public UnityEvent OnVRActivate;
        public UnityEvent OnVRDeactivate;
        public UnityEvent OnObjectDetectionActivate;
        public UnityEvent OnObjectDetectionDeactivate;
        public UnityEvent OnMRActivate;
        public UnityEvent OnMRDeactivate;
    }

    [System.Serializable]
    public class TrackingEvents
    {
        public UnityEvent OnTracking;
        public UnityEvent OnTrackingLost;
    }

    public class Events : MonoBehaviour
    {
        public static List<Events> AllEvents = new List<Events>();

        public TrackingEvents OnTrackingLost = new TrackingEvents();

        public RunCycleEvents RunEvents;

        public ProcedureEvents ProcedureEvents;

        public SlicerEvents SlicerEvents;

        public XREvents XREvents;     

        private ScriptableVariable<bool> isProcedureOpen;
        
        private void Awake()
        {
            AllEvents.Add(this);
            GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);
            RunEvents?.OnAwake?.Invoke();
        }

        private void Start()
        {
            RunEvents?.OnStart?.Invoke();
            // Subscribing here rather than in Awake means a change before Start raises no
            // procedure event. The handler reacts only to later changes, not to the value current
            // at subscription.
            isProcedureOpen.OnValueChanged += OnProcedureOpen;
        }
        
        public void OnDestroy()
        {
            // Removing a handler that was never added does nothing with C# events, which covers a
            // component destroyed before its Start ran.
            isProcedureOpen.OnValueChanged -= OnProcedureOpen;
            AllEvents.Remove(this);
        }

        private void OnProcedureOpen(bool state)
        {
            if (state)
            {
                ProcedureEvents.OnProcedureOpen.Invoke();
            }
            else
            {
                ProcedureEvents.OnProcedureClose.Invoke();
            }
        }
    }
}
