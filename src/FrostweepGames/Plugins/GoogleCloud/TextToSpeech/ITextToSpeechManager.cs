/*
 * Declares an event-driven text-to-speech client. GetVoices and Synthesize take request objects
 * and report back through matching success events or string failure events, and PrepareLanguage
 * turns a language code into a string.
 */
using System;

using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    public interface ITextToSpeechManager
    {
        event Action<GetVoicesResponse> GetVoicesSuccessEvent;
        event Action<PostSynthesizeResponse> SynthesizeSuccessEvent;
        event Action<string> GetVoicesFailedEvent;
        event Action<string> SynthesizeFailedEvent;

        string PrepareLanguage(Enumerators.LanguageCode lang);
        void GetVoices(GetVoicesRequest getVoicesRequest);

        void Synthesize(PostSynthesizeRequest synthesizeRequest);
    }
}
