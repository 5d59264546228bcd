// Stand-in for Frostweep Games' Google Cloud Text-to-Speech plug-in
// (FrostweepGames.Plugins.GoogleCloud.TextToSpeech): its enumerations, numbered as the Google Cloud
// Text-to-Speech API numbers them (JSON carries them as numbers).
namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators
{
    public enum AudioEncoding
    {
        AUDIO_ENCODING_UNSPECIFIED = 0,
        LINEAR16 = 1,
        MP3 = 2,
        OGG_OPUS = 3,
    }

    public enum SsmlVoiceGender
    {
        SSML_VOICE_GENDER_UNSPECIFIED = 0,
        MALE = 1,
        FEMALE = 2,
        NEUTRAL = 3,
    }

    /// <summary>The languages a voice list can be asked for; the project names none.</summary>
    public enum LanguageCode
    {
    }
}
