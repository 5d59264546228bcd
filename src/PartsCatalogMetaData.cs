/*
 * Catalog metadata for one part, serialized with Newtonsoft.Json; null string fields are left out
 * of the JSON, while the bool is always written.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class PartsCatalogMetaData
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public string AssemblyName;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public string CatalogID;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public bool IsItSparePart;
    
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public string AdditionalInformation;
}
