/*
 * A serializable chat payload that keeps, for each requested language tag, the text the speech
 * service returned for it, plus the sender's device id and name.
 */
using Frontline.Data;
using System;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class TranslationMessage
{
    public int MessageId = 10; // need to match to Device chat
    public Dictionary<string, string> Translations;
    public ChatSender Sender;

    public TranslationMessage() { }

    /// <summary>
    /// Each tag is looked up by its two-letter code, for example "es-ES" by "es", and Chinese "zh"
    /// is looked up as "zh-Hans". Tags with no translation are left out, and the result stays keyed
    /// by the full tag.
    /// </summary>
    public TranslationMessage(Participant participant,
                              IReadOnlyDictionary<string, string> translations,
                              IEnumerable<string> languageKeys)
    {
        Translations = new Dictionary<string, string>();
        foreach (var iso in languageKeys)
        {
            var lang = CultureInfo.GetCultureInfoByIetfLanguageTag(iso).TwoLetterISOLanguageName;
            if (lang == "zh-CN" || lang == "zh") lang = "zh-Hans";
            // only add if the service gave one back
            if (translations.TryGetValue(lang, out var text))
            {
                Translations[iso] = text;
            }

        }
        
        Sender = new ChatSender
        {
            id = participant.DeviceID,
            Name = participant.Name,
            LastName = participant.LastName
        };
    }
}
