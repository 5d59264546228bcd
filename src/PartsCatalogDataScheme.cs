/*
 * Declares the JSON-serializable records for a parts catalog: each item pairs metadata with view
 * data, and the scheme holds two catalog trees plus per-part data keyed by string.
 */
using SELVEVIK.NetworkManagement.Core;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PartsCatalogItemData
{
    /// <summary>
    /// Excluded from JSON, so deserialized items have a null Identifier until code sets it.
    /// </summary>
    [JsonIgnore]
    public string Identifier;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public PartsCatalogMetaData MetaData = new PartsCatalogMetaData();

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public PartsCatalogViewData ViewData = new PartsCatalogViewData();
}

public class CADDataScheme
{
    public PartsCatalogNode OriginalPartsCatalog;
    public PartsCatalogNode FieldPartsCatalog;
    public Dictionary<string, PartsCatalogItemData> PartsData;
}
