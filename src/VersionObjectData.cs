/*
 * Version number and change notes, with the notes serialized under the key releaseNotes.
 */
using Newtonsoft.Json;

public class VersionObjectData
{
    [JsonProperty(PropertyName = "versionNumber")] public string VersionNumber;
    [JsonProperty(PropertyName = "releaseNotes")] public string ChangeNotes;
}
