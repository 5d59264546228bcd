/*
 * Maps a translation response's JSON: a data object holding a list of translations, each with the
 * translated text and the source language the service detected.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class CloudTranslateResponse
{
    [JsonProperty("data")]
    public TranslateResponseData Data { get; set; }
}

public class TranslateResponseData
{
    [JsonProperty("translations")]
    public List<Translation> Translations { get; set; }
}

public class Translation
{
    [JsonProperty("translatedText")]
    public string TranslatedText { get; set; }

    [JsonProperty("detectedSourceLanguage")]
    public string DetectedSourceLanguage { get; set; }
}
