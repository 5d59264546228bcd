/*
 * Serializable view settings for a catalog part; Json.NET reads and writes IsGrouped under the key
 * "Collapsed".
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class PartsCatalogViewData
{
    public VisibilityType Visibility;
    [JsonProperty("Collapsed")]
    public bool IsGrouped;

    public enum VisibilityType : int
    {
        Displayed = 0,
        InModelOnly = 1,
        Hidden = 2
    }
}
