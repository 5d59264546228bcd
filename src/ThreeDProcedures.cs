/*
 * Describes a named mode for 3D procedures and the feature switches it carries, with defaults that
 * apply whenever JSON leaves a value out. Default is one shared instance named Default with every
 * feature at its initializer value.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class ThreeDProceduresMod
{
    public string Name = "";

    public FeaturesData Features = new FeaturesData();

    /// <summary>
    /// One shared static object; changing its Features changes them for every user of Default.
    /// </summary>
    public static readonly ThreeDProceduresMod Default = new ThreeDProceduresMod() {
        Name = "Default",
        Features = new FeaturesData()
        };


}

/// <summary>
/// Fields without an initializer start false; the rest start true or at the numbers shown.
/// </summary>
[Serializable]
public class FeaturesData
{
    /// <summary>
    /// On read a JSON null here is skipped, so the field keeps its initializer; the same holds for
    /// each field below.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool IS_TEST;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool SHOW_CUE = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool AWAIT_USER_INPUT = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool ALLOW_NEXT_SKIP = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool ALLOW_BACK = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool SHOW_HIGHLIGHT = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool SHOW_WRONG_PRESS;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool MOVE_CAMERA_TO_LOCATION = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int SHOW_HINT_AFTER_X_TRIES = 3;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public float FAIL_SCORE = 55;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public float DEFAULT_PENALTY_FOR_WRONG_ANSWER = 5;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool SHOW_SCORE_TO_USER;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool END_PROCEDURE_ON_CRITICAL_MISTAKE;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool SHOW_SCORE_ON_END_NODE;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool DISABLE_LOWER_CONTROL_PANEL;

    /// <summary>
    /// Unlike the others, this field is read and written under the JSON key isUnselectable, not
    /// IS_UNSELECTABLE.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "isUnselectable")]
    public bool IS_UNSELECTABLE;

}
