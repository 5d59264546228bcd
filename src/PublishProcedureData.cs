/*
 * Publish request body that wraps the version object under the JSON key versionObj.
 */
using Newtonsoft.Json;

public class PublishProcedureData
{
    [JsonProperty(PropertyName = "versionObj")] public VersionObjectData VersionObject;

}
