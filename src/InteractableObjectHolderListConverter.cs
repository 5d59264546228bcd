/*
 * Writes a list of InteractableObjectHolder as an object whose guids array holds one guid entry
 * per holder, using the interactable's Identifier. It reads that same shape back by resolving each
 * guid to its object's HolderRef.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;
using SELVEVIK;
using SELVEVIK.Tools;
using Object = UnityEngine.Object;


public class InteractableObjectHolderListConverter : JsonConverter
{
    [Preserve]
    public InteractableObjectHolderListConverter() { }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var list = (List<InteractableObjectHolder>)value;
        var jsonObject = new JObject();
        var arrayJson = new JArray();
        foreach (var holder in list)
        {
            var objJobject = new JObject();
            // For holders with identifiers a and b, the output is
            // {"guids":[{"guid":"a"},{"guid":"b"}]}.
            objJobject.Add("guid", holder.interactable.Identifier);
            arrayJson.Add(objJobject);
        }

        jsonObject.Add("guids", arrayJson);

        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        // The input is expected to have exactly the shape WriteJson produces, with a guids array
        // of objects that each carry a guid key.
        var guids = (JArray)jsonObject["guids"];
        List<InteractableObjectHolder> result = new List<InteractableObjectHolder>();
        foreach (var guid in guids)
        {
            var io = InteractableObject.Get(guid["guid"].ToString());
            if (io == null)
            {
                // Identifiers that no longer resolve are skipped. The remaining holders keep their
                // order, and a holder listed twice is added twice.
                continue;
            }

            result.Add(io.HolderRef);
        }


        return result;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(List<InteractableObjectHolder>);
    }
}
