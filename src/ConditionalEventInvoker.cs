/*
 * Fires a scriptable event once every boolean variable in the list is true, re-checking whenever
 * any of them reports a change. Handlers are subscribed in Start and removed in OnDestroy; with
 * invokeOnce set, the component destroys itself after the first firing, so the event fires at most
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class ConditionalEventInvoker : MonoBehaviour
{
    [SerializeField] private bool invokeOnce;
    [SerializeField] private List<ScriptableVariable<bool>> conditions;
    [SerializeField] private ScriptableEventInvoker eventToInvoke;

    // Start is called before the first frame update
    void Start()
    {
        InitializeEvents();
    }
    private void OnDestroy()
    {
        UninitializeEvents();
    }

    private void InitializeEvents()
    {
        foreach (var condition in conditions)
        {
            condition.OnValueChanged += OnConditionChange;
        }
    }

    private void UninitializeEvents()
    {
        foreach (var condition in conditions)
        {
            condition.OnValueChanged -= OnConditionChange;
        }
    }

    private bool AreAllConditionsMet()
    {
        return conditions.All(c => c.Value);
    }

    private void OnConditionChange(bool value)
    {
        // A change to false can never complete the set, so it returns before scanning; otherwise
        // All must find every variable true, including the one that just changed.
        if (!value || !AreAllConditionsMet()) 
            return;
        
        eventToInvoke.Invoke();
        
        if(invokeOnce)
            Destroy(this);
    }
}
