/*
 * Serializable data types describe operation buttons, each either a plain press event or a toggle
 * with on and off events and a group number. InteractionModule holds these buttons together with
 * activate and deactivate events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ButtonEvent
{
    public UnityEvent OnPressed;
}
[Serializable]
public class ToggleEvents
{
    public UnityEvent OnToggleOn;
    public UnityEvent OnToggleOff;
    public MonoBehaviour SyncToScript;
    public string VarName;
}
[Serializable]
public class CustomButtonR
{
    public string Name;
    public bool IsToggle;
    public int ToggleGroup;
    public bool DefaultOn;
    public ButtonEvent ButtonEvent;
    public ToggleEvents ToggleEvents;
}



public class InteractionModule : MonoBehaviour
{
    /// <summary>
    /// DeviceManager.SetOperationModuleState invokes one of these two events.
    /// </summary>
    public UnityEvent OnMoudleActivate;
    public UnityEvent OnMoudleDeactivate;


    public bool UseToggleGroups = true;

    public CustomButtonR[] OperationButtons;

    // Start is called before the first frame update
    void Start()
    {



    }

    // Update is called once per frame
    void Update()
    {

    }


}
