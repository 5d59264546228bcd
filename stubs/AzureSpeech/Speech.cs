// Stand-in for the Azure Speech SDK's recognition (Microsoft.CognitiveServices.Speech): the service is
// in Microsoft's cloud and listens to a microphone, neither of which is here. Configurations hold
// their values; recognizers start and stop, stay idle and recognize nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.CognitiveServices.Speech
{
    public enum CancellationReason
    {
        Error = 1,
        EndOfStream = 2,
        CancelledByUser = 3
    }

    public enum ResultReason
    {
        NoMatch = 0,
        RecognizedSpeech = 3
    }

    public class SpeechConfig
    {
        protected SpeechConfig(string authorizationToken, string region)
        {
            AuthorizationToken = authorizationToken;
            Region = region;
        }

        public string AuthorizationToken { get; set; }

        public string Region { get; private set; }

        /// <summary>The language spoken, as a BCP-47 tag ("en-US").</summary>
        public string SpeechRecognitionLanguage { get; set; } = "en-US";
    }

    public sealed class AutoDetectSourceLanguageConfig
    {
        private AutoDetectSourceLanguageConfig(string[] languages)
        {
            Languages = languages;
        }

        /// <summary>The languages the speech may be in.</summary>
        public IReadOnlyList<string> Languages { get; private set; }

        public static AutoDetectSourceLanguageConfig FromLanguages(string[] languages)
        {
            return new AutoDetectSourceLanguageConfig(languages);
        }
    }

    public class RecognitionResult
    {
        internal RecognitionResult(string text, string language)
        {
            Text = text;
            Language = language;
            Reason = string.IsNullOrEmpty(text) ? ResultReason.NoMatch : ResultReason.RecognizedSpeech;
        }

        public ResultReason Reason { get; private set; }

        public string Text { get; private set; }

        internal string Language { get; private set; }
    }

    public class SpeechRecognitionResult : RecognitionResult
    {
        internal SpeechRecognitionResult(string text, string language)
            : base(text, language)
        {
        }
    }

    public sealed class AutoDetectSourceLanguageResult
    {
        private AutoDetectSourceLanguageResult(string language)
        {
            Language = language;
        }

        /// <summary>The language the speech was recognized in.</summary>
        public string Language { get; private set; }

        public static AutoDetectSourceLanguageResult FromResult(RecognitionResult result)
        {
            return new AutoDetectSourceLanguageResult(result.Language);
        }
    }

    public class SessionEventArgs : EventArgs
    {
        public string SessionId { get; protected set; } = Guid.NewGuid().ToString("N");
    }

    public class SpeechRecognitionEventArgs : SessionEventArgs
    {
        public SpeechRecognitionResult Result { get; protected set; }
    }

    /// <summary>Base of the recognizers: continuous recognition that starts and stops.</summary>
    public abstract class Recognizer : IDisposable
    {
        public event EventHandler<SessionEventArgs> SessionStarted;

        public event EventHandler<SessionEventArgs> SessionStopped;

        /// <summary>Whether continuous recognition is on.</summary>
        public bool IsRecognizing { get; private set; }

        public Task StartContinuousRecognitionAsync()
        {
            if (!IsRecognizing)
            {
                IsRecognizing = true;
                SessionStarted?.Invoke(this, new SessionEventArgs());
            }
            return Task.CompletedTask;
        }

        public Task StopContinuousRecognitionAsync()
        {
            if (IsRecognizing)
            {
                IsRecognizing = false;
                SessionStopped?.Invoke(this, new SessionEventArgs());
            }
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            IsRecognizing = false;
        }
    }

    public sealed class SpeechRecognizer : Recognizer
    {
        public SpeechRecognizer(SpeechConfig speechConfig, AutoDetectSourceLanguageConfig autoDetectSourceLanguageConfig)
        {
            SpeechConfig = speechConfig;
            AutoDetectSourceLanguageConfig = autoDetectSourceLanguageConfig;
        }

        public SpeechConfig SpeechConfig { get; private set; }

        public AutoDetectSourceLanguageConfig AutoDetectSourceLanguageConfig { get; private set; }

        /// <summary>Raised for each phrase recognized (never, here).</summary>
        public event EventHandler<SpeechRecognitionEventArgs> Recognized;
    }
}
