/*
 * Holds procedure playback flags as public fields; the booleans start false and camera speed
 * starts at 2.
 */
using Newtonsoft.Json;

public class ProcedureSettingsData
{
    public bool VideoAutoPlay;
    public bool ClickToSelect;
    public bool AutoTTS;
    public bool AllowNotes;
    public bool AllowSkipStep;
    public bool SayNodeTitle;
    public bool WaitTTSToEndBeforeNext;
    public bool ShowProcedureSummary;
    public bool ShowIndicationArrows = false;

    /// <summary>
    /// A JSON null here is skipped on read, so the field keeps 2.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public float CameraMovementSpeedBetweenStep = 2f;
}
