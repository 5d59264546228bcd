// Stand-in for Frostweep Games' Google Cloud text-to-speech plug-in's VoiceConfig: one language's
// voice, with the fields its callers read. Not the real plug-in.
using System;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators;

namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    /// <summary>
    /// One language's voice: the Google Cloud voice (language code, voice name, gender) and the
    /// Azure neural voice that speaks the same language.
    /// </summary>
    [Serializable]
    public class VoiceConfig
    {
        public string languageCode;
        public string languageCodeShort;
        public string name;
        public CognitiveServicesTTS.VoiceName AzureVoice;
        public SsmlVoiceGender gender;
    }
}
