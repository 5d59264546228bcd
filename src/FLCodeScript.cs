using FM.LiveSwitch;
using FM.LiveSwitch.Unity;
using Jint.Native.Json;
using Jint.Native;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Events;
using System;

/// <summary>
/// Runs designer JavaScript on the shared Jint engine once at Start and then every frame. "_this."
/// in a script refers to this component.
/// </summary>
public class FLCodeScript : MonoBehaviour
{

    
	
	[TextArea(10, 30)]
	public string OnScriptStart = "log('Hello World');";
	[TextArea(10, 30)]
	public string OnScriptUpdate = "log('Hello World');";

    public UnityEventString OnStringEvent = new();

    public List<UnityEvent> OnEvents = new();

    private void Start()
    {
        // The component is bound as "S" plus its instance ID with the minus sign removed, e.g. ID
        // -1234 becomes S1234. This happens before OnScriptStart runs, so that script can use _this.
        FLCodeEngineManager.JintEngine.SetValue($"S{this.GetInstanceID()}".Replace("-",""), JsValue.FromObject(FLCodeEngineManager.JintEngine, this));
        if(!OnScriptStart.IsNullOrEmpty())
        {
            FLCodeEngineManager.JintEngine.Execute(ParseCode(OnScriptStart));
        }
        
    } 

    public string ParseCode(string s) {
        return s.Replace("_this.", $"S{this.GetInstanceID()}.".Replace("-",""));
    }

    private void Update()
    {
        if (!OnScriptUpdate.IsNullOrEmpty())
        {
            FLCodeEngineManager.JintEngine.Execute(ParseCode(OnScriptUpdate));
        }
    }

    public void ExecuteEvent(int index)
    {
        // The index must be within OnEvents, or ArgumentOutOfRangeException is thrown.
        OnEvents[index].Invoke();
    }
    public void ExecuteStringEvent(string data)
    {
        OnStringEvent.Invoke(data);
    }
}
