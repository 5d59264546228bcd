/*
 * Saves a ScriptableVariable<T> as {"value": text}, where the text is the value already serialized
 * to JSON. On load it parses that text into the global variable found under the name given at
 * construction and returns that same instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using SELVEVIK;

public class ScriptableVariableConverter<T> : JsonConverter
{
    /// <summary>
    /// Read only by ReadJson for the global lookup; the parameterless constructor leaves it unset.
    /// </summary>
    private string name;

    [Preserve]
    public ScriptableVariableConverter() { }

    [Preserve]
    public ScriptableVariableConverter(string name)
    {
        this.name = name;
    }



    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var val = ((ScriptableVariable<T>)value).Value;
        // Because the value is nested as a string, 5 is written as {"value":"5"} and parsed back
        // from "5" with default JsonConvert settings.
        var val_string = JsonConvert.SerializeObject(val);

        var jsonObject = new JObject();
        jsonObject.Add("value", val_string);

        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Loading first moves the reader past this token, even when no variable is found and null
        // is returned.
        var jsonObject = JObject.Load(reader);

        var varRef = GlobalScriptableData.GetScriptableVariable<T>(name).Reduce(() => null);
        if (varRef == null)
        {
            return null;
        }
        varRef.Value = JsonConvert.DeserializeObject<T>(jsonObject["value"].ToString());

        return varRef;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Dictionary<InteractableObjectHolder, bool>);
    }
}
