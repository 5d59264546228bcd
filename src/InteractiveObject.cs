/*
 * Forwards Unity mouse callbacks to UnityEvents, but lets the down event fire only once per
 * enable. OnMouseDown clears IsEnabled, and only OnEnable sets it back. OnEnable turns the
 * collider on again only in Interact system mode.
 */
using UnityEngine;
using UnityEngine.Events;
using SELVEVIK.Static;

public class InteractiveObject : MonoBehaviour
{

    public bool TurnOffColliderOnDown = true;


    public Collider ColliderRef;

    public UnityEvent OnTouchEnterEvent;
    public UnityEvent OnTouchExitEvent;
    public UnityEvent OnTouchDownEvent;
    public UnityEvent OnTouchUpEvent;
    public UnityEvent OnEnabledEvent;


    public int RequiredTool;

    public bool IsEnabled;

    public void OnMouseEnter()
    {
        OnTouchEnterEvent.Invoke();
    }
    public void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable ColliderRef is still null here unless
        // it was assigned in the inspector.
        if (ColliderRef && ApplicationConfig.SystemMode == SystemMode.Interact)
        {
            ColliderRef.enabled = true;
        }

        OnEnabledEvent.Invoke();
        IsEnabled = true;
    }
    public void OnMouseExit()
    {
        OnTouchExitEvent.Invoke();
    }

    public void OnMouseDown()
    {
        // The collider is disabled before the IsEnabled check, so this happens even when the down
        // event is suppressed.
        if (ColliderRef)
        {
            if (TurnOffColliderOnDown)
            {
                ColliderRef.enabled = false;
            }

        }

        if (!IsEnabled)
        {
            return;
        }
        IsEnabled = false;
        OnTouchDownEvent.Invoke();



    }

    public void OnMouseUp()
    {
        OnTouchUpEvent.Invoke();
    }

    // Use this for initialization
    void Start()
    {
        if (!ColliderRef)
        {
            ColliderRef = transform.GetComponent<Collider>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
