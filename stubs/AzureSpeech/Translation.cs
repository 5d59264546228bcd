// Stand-in for the Azure Speech SDK's translation (Microsoft.CognitiveServices.Speech.Translation):
// the configuration holds its values; the recognizer starts and stops, and translates nothing (no
// microphone, no cloud service here).
using System;
using System.Collections.Generic;

namespace Microsoft.CognitiveServices.Speech.Translation
{
    public sealed class SpeechTranslationConfig : SpeechConfig
    {
        private readonly List<string> m_TargetLanguages = new List<string>();

        private SpeechTranslationConfig(string authorizationToken, string region)
            : base(authorizationToken, region)
        {
        }

        public static SpeechTranslationConfig FromAuthorizationToken(string authorizationToken, string region)
        {
            return new SpeechTranslationConfig(authorizationToken, region);
        }

        public void AddTargetLanguage(string language)
        {
            if (!m_TargetLanguages.Contains(language))
            {
                m_TargetLanguages.Add(language);
            }
        }
    }

    public sealed class TranslationRecognitionResult : RecognitionResult
    {
        internal TranslationRecognitionResult(string text, string language, IReadOnlyDictionary<string, string> translations)
            : base(text, language)
        {
            Translations = translations;
        }

        /// <summary>The translations by target language.</summary>
        public IReadOnlyDictionary<string, string> Translations { get; private set; }
    }

    public class TranslationRecognitionEventArgs : SessionEventArgs
    {
        public TranslationRecognitionResult Result { get; protected set; }
    }

    public sealed class TranslationRecognitionCanceledEventArgs : TranslationRecognitionEventArgs
    {
        public CancellationReason Reason { get; private set; }

        public string ErrorDetails { get; private set; }
    }

    public sealed class TranslationRecognizer : Recognizer
    {
        public TranslationRecognizer(SpeechTranslationConfig config)
        {
            Config = config;
        }

        public SpeechTranslationConfig Config { get; private set; }

        /// <summary>Raised for each phrase translated (never, here).</summary>
        public event EventHandler<TranslationRecognitionEventArgs> Recognized;

        /// <summary>Raised when recognition stops on an error (never, here).</summary>
        public event EventHandler<TranslationRecognitionCanceledEventArgs> Canceled;
    }
}
