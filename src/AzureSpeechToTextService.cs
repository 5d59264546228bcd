/*
 * Streams speech from the default audio input to Azure Speech and hands the translated text to
 * listeners. StartService checks its inputs and runs ServiceLoopAsync on a pool thread. That loop
 * first detects the spoken language when none is stored, then polls the state function to start or
 * stop a TranslationRecognizer. The cancellation source doubles as the running flag, so
 * StopService, UpdateToken and ChangeLanguage restart the loop by cancelling and recreating it.
 * Recognized results and detected languages are queued through the Battlehub dispatcher before the
 * events fire, instead of being raised on the speech SDK's callback threads.
 */
using Frontline.Data;
using Frontline.PagesSystem;
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;
using Microsoft.CognitiveServices.Speech.Translation;

using FluffyUnderware.DevTools.Extensions;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using SELVEVIK.Static;

public class AzureSpeechToTextService : ISpeechToTextService
{
    /// <summary>
    /// Polled every 100 ms by the state loop; while it is unset, the loop reads the state as Off.
    /// </summary>
    private Func<SpeechToTextState> GetState;
    private string token;
    private string region;
    /// <summary>
    /// Recognition language for the translation recognizer. When it is null or empty, the next loop
    /// runs language detection first. Detection sets it, ChangeLanguage sets it directly, and
    /// StopService(true) clears it.
    /// </summary>
    private string speechLanguage;
    /// <summary>
    /// Only the values are read: they are the language tags passed to auto-detection and turned
    /// into two-letter translation targets.
    /// </summary>
    private Dictionary<string, string> languages; // iso to language
    /// <summary>
    /// Non-null exactly while a loop is meant to run; IsServiceWorking reports this, and
    /// StartService refuses a second loop while it is set.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource;

    /// <summary>
    /// Raised with a participant built from the active user and a map from target language code to
    /// translated text.
    /// </summary>
    private event Action<Participant, Dictionary<string, string>> OnTranslationsReceived;
    private event Action<string> OnLanguageDetected;

    public void AddTranslationsReceivedListener(Action<Participant, Dictionary<string, string>> listener)
    {
        OnTranslationsReceived += listener;
    }

    public void AddOnLanguageDetectedListener(Action<string> listener)
    {
        OnLanguageDetected += listener;
    }

    public void SetGetStateFunction(Func<SpeechToTextState> getState)
    {
        this.GetState = getState;
    }

    public bool IsServiceWorking()
    {
        return cancellationTokenSource != null;
    }

    /// <summary>
    /// Any null or empty argument logs and returns without changing the stored values. Valid
    /// arguments are stored even when a loop is already running, so they take effect only at the
    /// next start; UpdateToken and ChangeLanguage stop first for that reason.
    /// </summary>
    public void StartService(string token, string region, Dictionary<string, string> languages)
    {
        if (languages == null || languages.Count == 0)
        {
            Debug.Log("Failed to start Azure STT service: languages is null or empty");
            return;
        }

        if (string.IsNullOrEmpty(token))
        {
            Debug.Log("Failed to start Azure STT service: token is null or empty");
            return;
        }

        if (string.IsNullOrEmpty(region))
        {
            Debug.Log("Failed to start Azure STT service: region is null or empty");
            return;
        }

        this.token = token;
        this.region = region;
        this.languages = languages;

        if (cancellationTokenSource != null)
        {
            return;
        }

        cancellationTokenSource = new CancellationTokenSource();
        Task.Run(() => ServiceLoopAsync(cancellationTokenSource.Token));
    }

    /// <summary>
    /// Cancelling the token ends the loop at its next Task.Delay or detection wait. The source is
    /// then disposed and cleared so IsServiceWorking turns false. Passing true also clears the
    /// language, so the next start detects it again. When the service is already stopped, nothing
    /// happens beyond the log.
    /// </summary>
    public void StopService(bool isResetLanguage = false)
    {
        Debug.Log("Stopping Azure STT service");

        if (cancellationTokenSource == null)
        {
            return;
        }

        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = null;

        if (isResetLanguage)
        {
            speechLanguage = null;
        }
    }

    /// <summary>
    /// Restarts with the stored region and languages; if StartService never stored them, its null
    /// checks reject the restart.
    /// </summary>
    public void UpdateToken(string newToken)
    {
        StopService();
        StartService(newToken, region, languages);
    }
    public void UpdateState()
    {
    }

    /// <summary>
    /// The new language is used only when the loop is rebuilt, so a running service is restarted,
    /// and a stopped one picks it up at its next start.
    /// </summary>
    public void ChangeLanguage(string language)
    {
        this.speechLanguage = language;
        if (IsServiceWorking())
        {
            StopService();
            StartService(token, region, languages);
        }
    }

    /// <summary>
    /// Cancellation surfaces as OperationCanceledException from the detection wait or Task.Delay
    /// and is only logged. Any other failure stops the service unless it was already cancelled,
    /// which clears the cancellation source so StartService can run again.
    /// </summary>
    private async Task ServiceLoopAsync(CancellationToken ct)
    {
        try
        {
            // 1) If we don’t have a language, detect it first
            if (string.IsNullOrEmpty(speechLanguage) && !ct.IsCancellationRequested)
            {
                await RunLanguageDetectionAsync(ct);
            }

            // 2) Now that speechLanguage is known, loop over active/inactive
            if (!ct.IsCancellationRequested)
            {
                await RunStateDrivenLoopAsync(ct);
            }
        }
        catch (OperationCanceledException)
        {
            Debug.Log("Azure STT service loop cancelled");
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            if (!ct.IsCancellationRequested)
            {
                StopService();
            }
        }
    }

    /// <summary>
    /// Runs continuous auto-detect recognition over the configured language tags until the first
    /// recognized utterance reports a language, then stops. The TaskCompletionSource bridges the
    /// SDK event to this await. Because the token is registered to cancel it, a stop during
    /// detection throws here and skips the stop call, while the using declaration still disposes
    /// the detector.
    /// </summary>
    private async Task RunLanguageDetectionAsync(CancellationToken ct)
    {
        Debug.Log("Starting language detection");

        var config = SpeechTranslationConfig.FromAuthorizationToken(token, region);
        var autoDetectConfig = AutoDetectSourceLanguageConfig.FromLanguages(languages.Values.ToArray());
        using var detector = new SpeechRecognizer(config, autoDetectConfig);

        var taskCompletionSource = new TaskCompletionSource<bool>();

        // recognized language
        detector.Recognized += (s, e) =>
        {
            // Only final recognized speech is used; any other result reason leaves detection
            // waiting.
            if (e.Result.Reason != ResultReason.RecognizedSpeech)
            {
                return;
            }

            var langResult = AutoDetectSourceLanguageResult.FromResult(e.Result);
            if (string.IsNullOrEmpty(langResult.Language))
            {
                return;
            }

            speechLanguage = langResult.Language;
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(
                () => OnLanguageDetected?.Invoke(speechLanguage));
            // TrySetResult keeps later utterances, which can arrive before recognition stops, from
            // throwing on an already completed task.
            taskCompletionSource.TrySetResult(true);
        };

        // initialize the continuous recognition
        await detector.StartContinuousRecognitionAsync().ConfigureAwait(false);

        await using (ct.Register(() => taskCompletionSource.TrySetCanceled()))
        {
            await taskCompletionSource.Task.ConfigureAwait(false);
        }

        await detector.StopContinuousRecognitionAsync().ConfigureAwait(false);

        Debug.Log($"Detected language: {speechLanguage}");
    }

    /// <summary>
    /// Polls the state every 100 ms and acts only on changes. Because lastState starts as Off, an
    /// Off state at entry just waits, and only a change into Off stops recognition and the whole
    /// service. Recording starts continuous recognition, Waiting stops it while keeping the loop
    /// alive, and any other value leaves the recognizer as it is. For example, the sequence Off,
    /// Recording, Waiting, Off waits, starts, pauses and then ends the service.
    /// </summary>
    private async Task RunStateDrivenLoopAsync(CancellationToken ct)
    {
        Debug.Log("Entering translation/state loop");

        var cfg = CreateSpeechConfig(token, region, languages, speechLanguage);
        using var recognizer = new TranslationRecognizer(cfg);

        InitRecognizerEvents(recognizer);

        SpeechToTextState lastState = SpeechToTextState.Off;
        bool isRunning = false;

        while (!ct.IsCancellationRequested)
        {
            var currentState = GetState?.Invoke() ?? SpeechToTextState.Off;
            if (currentState == lastState)
            {
                // no change; wait a bit and loop
                await Task.Delay(100, ct).ConfigureAwait(false);
                continue;
            }

            // handle state transition
            switch (currentState)
            {
                case SpeechToTextState.Off:
                    // explicit Off handling
                    if (isRunning)
                    {
                        await recognizer.StopContinuousRecognitionAsync().ConfigureAwait(false);
                        isRunning = false;
                    }

                    lastState = SpeechToTextState.Off;
                    if (!ct.IsCancellationRequested)
                    {
                        // StopService cancels the token this loop runs on; the check skips it when
                        // a stop is already under way, and the return leaves without reaching the
                        // final stop below.
                        StopService();
                    }

                    return;

                case SpeechToTextState.Recording:
                    if (!isRunning)
                    {
                        await recognizer.StartContinuousRecognitionAsync().ConfigureAwait(false);
                        isRunning = true;
                    }

                    break;

                case SpeechToTextState.Waiting:
                    if (isRunning)
                    {
                        await recognizer.StopContinuousRecognitionAsync().ConfigureAwait(false);
                        isRunning = false;
                    }

                    break;

                default:
                    // no recording
                    break;
            }

            lastState = currentState;
            // avoid a hot spin
            await Task.Delay(100, ct).ConfigureAwait(false);
        }

        // Reached only when cancellation is seen at the loop condition; a cancel during Task.Delay
        // throws instead, and the using declaration disposes the recognizer.
        if (isRunning)
        {
            await recognizer.StopContinuousRecognitionAsync().ConfigureAwait(false);
        }
    }

    private void InitRecognizerEvents(TranslationRecognizer recognizer)
    {
        // The payload is built on the dispatcher instead of the SDK thread. The active user is
        // copied into a Participant tagged with this device's id, and the translations are copied
        // into a new dictionary keyed by target language code.
        recognizer.Recognized += (s, e) =>
        {
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
            {
                var participant = Participant.CopyFromUser(ApplicationConfig.ActiveUser);
                participant.DeviceID = ApplicationConfig.DeviceId;

                var translations = e.Result.Translations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                OnTranslationsReceived?.Invoke(participant, translations);
            });
        };

        recognizer.SessionStarted += (_, __) => Debug.Log("Translation session started");
        recognizer.SessionStopped += (_, __) => Debug.Log("Translation session stopped");
        recognizer.Canceled += (_, e) =>
        {
            Debug.LogError($"Canceled: {e.Reason} / {e.ErrorDetails}");
            // Any recognizer cancellation stops the service and clears the language, so the next
            // start runs detection again.
            StopService(true);
        };
    }

    /// <summary>
    /// Each language tag becomes a two-letter target, for example "de-DE" becomes "de", so two tags
    /// of one language give the same target. The default "en-US" applies only when the argument is
    /// omitted, not when null is passed.
    /// </summary>
    private static SpeechTranslationConfig CreateSpeechConfig(
        string token, string region,
        Dictionary<string, string> languages, string speechLanguage = "en-US")
    {
        var cfg = SpeechTranslationConfig.FromAuthorizationToken(token, region);

        languages.Values.ForEach(langTag =>
        {
            var iso = CultureInfo.GetCultureInfoByIetfLanguageTag(langTag).TwoLetterISOLanguageName;
            cfg.AddTargetLanguage(iso);
        });

        cfg.SpeechRecognitionLanguage = speechLanguage;
        return cfg;
    }
}
