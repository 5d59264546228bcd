using System;
using System.Collections.Generic;
using Frontline.Data;

/// <summary>
/// A speech-to-text and translation service for the captions of a remote-support call: it listens
/// to the local microphone while the state function says Recording, and hands each recognised
/// phrase, translated into the call's languages, to its listeners on the main thread.
/// </summary>
public interface ISpeechToTextService
{
    void AddTranslationsReceivedListener(Action<Participant, Dictionary<string, string>> listener);
    void AddOnLanguageDetectedListener(Action<string> listener);
    void SetGetStateFunction(Func<SpeechToTextState> getState);
    bool IsServiceWorking();
    void StartService(string token, string region, Dictionary<string, string> languages);
    void StopService(bool isResetLanguage = false);
    void UpdateToken(string newToken);
    void UpdateState();
    void ChangeLanguage(string language);
}
