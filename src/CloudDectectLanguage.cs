/*
 * Maps a language detection JSON response: a data object whose detections are a list of lists,
 * each entry giving a language code, a confidence and a reliability flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class CloudDetectLanguage
{
    [JsonProperty("data")]
    public DetectLanguageData Data { get; set; }
}

public class DetectLanguageData
{
    [JsonProperty("detections")]
    public List<List<Detection>> Detections { get; set; }
}

public class Detection
{
    [JsonProperty("confidence")]
    public double Confidence { get; set; }

    [JsonProperty("isReliable")]
    public bool IsReliable { get; set; }

    [JsonProperty("language")]
    public string Language { get; set; }
}
