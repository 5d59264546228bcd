/*
 * Links a tool's addressable ID to its instance GUIDs, and Newtonsoft deserializes it through the
 * marked constructor.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class CustomInteractionToolsData
{
    public string toolAddressableID;
    public List<string> toolInstanceGUIDs = new List<string>();

    [JsonConstructor]
    public CustomInteractionToolsData(string toolAddressableID)
    {
        this.toolAddressableID = toolAddressableID;
    }
}
