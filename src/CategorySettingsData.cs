/*
 * Finds the subclass's instance fields whose type declares an OnValueChanged event and treats each
 * one as a ScriptableObject holding settings. InitListeners subscribes a method that the caller
 * chooses to each of those events. Serialize turns each object into Unity JSON, keys it by field
 * name, and writes the dictionary with Newtonsoft. Deserialize reverses this by overwriting the
 * existing objects in place and then calling their Notify method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public abstract class CategorySettingsData
{
    protected CategorySettingsData() { }

    public void InitListeners(Func<Type, MethodInfo> getInvokeSaveData, object caller)
    {
        FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        // enumerate data fields that are events
        foreach (FieldInfo field in fields)
        {
            try
            {
                EventInfo eventInfo = field.FieldType.GetEvent("OnValueChanged");
                if (eventInfo == null)
                    continue;
                Type delegateType = eventInfo.EventHandlerType;
                // The event's delegate type must be generic, so Action<float> yields float. A
                // non-generic type has no arguments, so the index throws and the catch below logs
                // the error.
                Type valueType = delegateType.GetGenericArguments()[0]; 

                MethodInfo swcliOnChangedMethod = getInvokeSaveData(valueType);
                // Binds the returned method to caller as an instance method, so that method's
                // signature must match the event's delegate type.
                Delegate invokeSaveDataDelegate = Delegate.CreateDelegate(delegateType, caller, swcliOnChangedMethod);

                //add invoke as value changed listener
                if (field.GetValue(this) != null)
                {
                    eventInfo.AddEventHandler(field.GetValue(this), invokeSaveDataDelegate);
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

        }
    }

    public string Serialize()
    {
        FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        Dictionary<string, string> jsonByField = new Dictionary<string, string>();
        foreach (FieldInfo field in fields)
        {
            if (field.FieldType.GetEvent("OnValueChanged") == null)
                continue;
            ScriptableObject t = field.GetValue(this) as ScriptableObject;
            string fieldJson = JsonUtility.ToJson(t);
            jsonByField[field.Name] = fieldJson;
        }
        return Newtonsoft.Json.JsonConvert.SerializeObject(jsonByField);
    }

    public void Deserialize(string json)
    {
        Dictionary<string, string> jsonByField = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (FieldInfo field in fields)
        {

            // Fields that have no key in the JSON keep their current values.
            if (jsonByField.TryGetValue(field.Name, out string fieldJson))
            {
                if (field.FieldType.GetEvent("OnValueChanged") == null)
                    continue;

                ScriptableObject dataSO = field.GetValue(this) as ScriptableObject;
                // The existing instance is overwritten rather than replaced, so listeners added by
                // InitListeners stay attached.
                if (dataSO == null)
                    continue;
                JsonUtility.FromJsonOverwrite(json: fieldJson, objectToOverwrite: dataSO);
                // Notify is invoked after overwriting so listeners see the loaded values.
                dataSO.GetType().GetMethod("Notify", BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Instance).Invoke(dataSO, null) ;               
            }
        }
    }
}
