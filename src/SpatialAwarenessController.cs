/*
 * Switches MRTK spatial awareness observers on and off in response to a boolean scriptable event.
 * Awake connects the event and clears IsObserverOn, and Start fetches the system from
 * CoreServices. SetState ignores requests that match the current flag; otherwise ToggleObservers
 * flips the flag and either suspends the observers and clears their observations, or resumes them.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Microsoft.MixedReality.Toolkit.SpatialAwareness;
using UnityEngine;

/// <summary>
/// Controls the spatial awareness sync start and end. In order to EnableDisable SpatialAwareness Update functions for better performance.
///
/// </summary>
public class SpatialAwarenessController : MonoBehaviour
{
    /// Global Var
    public bool IsObserverOn = true;
    /// <summary>
    /// Null when no spatial awareness system is registered; ToggleObservers then does nothing and
    /// the flag stays unchanged.
    /// </summary>
    public IMixedRealitySpatialAwarenessSystem MySpatialAwarenessSystem;
   
    /// Serializable
    [SerializeField] private ScriptableEventListener<bool> toggleSpatialAwarenessEvent;
    
    /// functions
    private void Awake()
    {
        toggleSpatialAwarenessEvent.Connect(this, SetState);
        
        // This overrides the inspector default, so the first SetState(true) resumes the observers.
        IsObserverOn = false;
    }

    public void Start()
    {
        
        MySpatialAwarenessSystem = Microsoft.MixedReality.Toolkit.CoreServices.SpatialAwarenessSystem;
        
        Debug.Log((MySpatialAwarenessSystem != null ? "Go SpatialAwarenessSystem" : "No SpatialAwarenessSystem"));
    }
    
    public void SetState(bool state)
    {
        if (state == IsObserverOn)
            return;
        
       ToggleObservers();
    }

    public void ToggleObservers()
    {
        Debug.Log($"setting observer {MySpatialAwarenessSystem} IsObserverOn {!IsObserverOn}");
        if (MySpatialAwarenessSystem != null)
        {
            if (IsObserverOn)
            {
                IsObserverOn = false;
                MySpatialAwarenessSystem.SuspendObservers();
                // Clearing after suspending removes the meshes already observed, not just further
                // updates.
                MySpatialAwarenessSystem.ClearObservations();
            }
            else
            {
                IsObserverOn = true;
                MySpatialAwarenessSystem.ResumeObservers();
            }
        }
    }
}
