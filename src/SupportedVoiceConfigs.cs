/*
 * Holds the fixed table of voices, one VoiceConfig per supported Language, and GetConfig is its
 * only lookup, reached through CloudTTSManager.GetVoiceConfig. Each entry sets a full locale code,
 * a short code, a neural voice for the AzureVoice field and a gender, and some also set a voice
 * name.
 */
using System.Collections.Generic;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators;
using static MultiLanguage;
using UnityEngine;

public static class SupportedVoiceConfigs
{

    /// <summary>
    /// Fourteen languages are listed. Only six (ENGLISH_US, FRENCH, ITALIAN, SPANISH_ES, JAPANESE,
    /// RUSSIAN) set name; the other eight leave it at its default. Six use an unspecified gender.
    /// Both Chinese entries keep the region in languageCodeShort ("zh-CN", "zh-HK"), while the
    /// others use two letters only. Adding a language means adding a row here, or GetConfig throws
    /// for it.
    /// </summary>
    static Dictionary<Language, VoiceConfig> allVoiceConfigs = new()
    {
        {Language.ENGLISH_US, new VoiceConfig{languageCode = "en-US", languageCodeShort = "en", name = "en-US-Wavenet-F", AzureVoice = CognitiveServicesTTS.VoiceName.enUSJennyMultilingualNeural, gender = SsmlVoiceGender.FEMALE}},
        {Language.ENGLISH_GB, new VoiceConfig{languageCode = "en-GB", languageCodeShort = "en", AzureVoice = CognitiveServicesTTS.VoiceName.enGBLibbyNeural , gender = SsmlVoiceGender.SSML_VOICE_GENDER_UNSPECIFIED}},

        {Language.FRENCH, new VoiceConfig {languageCode = "fr-FR", languageCodeShort = "fr", name = "fr-FR-Wavenet-C", AzureVoice = CognitiveServicesTTS.VoiceName.frFRBrigitteNeural, gender = SsmlVoiceGender.FEMALE } },
        {Language.ITALIAN, new VoiceConfig {languageCode = "it-IT", languageCodeShort = "it", name = "it-IT-Standard-A", AzureVoice = CognitiveServicesTTS.VoiceName.itITElsaNeural, gender = SsmlVoiceGender.FEMALE } },
        {Language.GERMAN, new VoiceConfig { languageCode = "de-DE", languageCodeShort = "de", AzureVoice = CognitiveServicesTTS.VoiceName.deDEElkeNeural, gender = SsmlVoiceGender.SSML_VOICE_GENDER_UNSPECIFIED } },

        {Language.SPANISH_ES, new VoiceConfig {languageCode = "es-ES", languageCodeShort = "es", name = "es-ES-Wavenet-C", AzureVoice = CognitiveServicesTTS.VoiceName.esESElviraNeural, gender = SsmlVoiceGender.FEMALE } },
        {Language.SPANISH_MX, new VoiceConfig { languageCode = "es-MX", languageCodeShort = "es", AzureVoice = CognitiveServicesTTS.VoiceName.esMXDaliaNeural, gender = SsmlVoiceGender.SSML_VOICE_GENDER_UNSPECIFIED } },

        {Language.PORTUGUESE_BR, new VoiceConfig {languageCode = "pt-BR", languageCodeShort = "pt", AzureVoice = CognitiveServicesTTS.VoiceName.ptBRFranciscaNeural, gender = SsmlVoiceGender.SSML_VOICE_GENDER_UNSPECIFIED } },
        {Language.PORTUGUESE_PT, new VoiceConfig { languageCode = "pt-PT", languageCodeShort = "pt", AzureVoice = CognitiveServicesTTS.VoiceName.ptPTFernandaNeural, gender = SsmlVoiceGender.SSML_VOICE_GENDER_UNSPECIFIED } },

        {Language.JAPANESE, new VoiceConfig { languageCode = "ja-JP", languageCodeShort = "ja", name = "ja-JP-Neural2-B", AzureVoice = CognitiveServicesTTS.VoiceName.jaJPNanamiNeural, gender = SsmlVoiceGender.FEMALE } },
        {Language.KOREAN, new VoiceConfig { languageCode = "ko-KR", languageCodeShort = "ko", AzureVoice = CognitiveServicesTTS.VoiceName.koKRJiMinNeural, gender = SsmlVoiceGender.SSML_VOICE_GENDER_UNSPECIFIED } },

        {Language.CHINESE_CN, new VoiceConfig { languageCode = "zh-CN", languageCodeShort = "zh-CN", AzureVoice = CognitiveServicesTTS.VoiceName.zhCNXiaoxiaoNeural, gender = SsmlVoiceGender.FEMALE } },
        {Language.CHINESE_HK, new VoiceConfig { languageCode = "zh-HK", languageCodeShort = "zh-HK", AzureVoice = CognitiveServicesTTS.VoiceName.zhHKHiuGaaiNeural, gender = SsmlVoiceGender.FEMALE } },

        {Language.RUSSIAN, new VoiceConfig { languageCode = "ru-RU", languageCodeShort = "ru", name = "ru-RU-Wavenet-C", AzureVoice = CognitiveServicesTTS.VoiceName.ruRURussianNeural, gender = SsmlVoiceGender.FEMALE } },
    };

    /// <summary>
    /// A Language without a row throws instead of returning a default. Nothing in SayText,
    /// GetAudioClip or GetVoicelength catches it, so the exception reaches their callers.
    /// </summary>
    public static VoiceConfig GetConfig(Language language)
    {
        if (allVoiceConfigs.TryGetValue(language, out var voiceConfig))
            return voiceConfig;
        throw new System.Exception("Language key not found");
    }

}
