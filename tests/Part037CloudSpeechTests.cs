using System;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: a step's text spoken by the cloud speech service, here its stand-in in the backend's
/// process (the setting FRONTLINE_TTS_URL points the service at it).
/// </summary>
public class Part037CloudSpeechTests
{
    [Fact]
    public void SpeakingAText_BringsBackTheServicesClipForIt_AndAFasterRateMakesItShorter()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        string before = Environment.GetEnvironmentVariable("FRONTLINE_TTS_URL");
        Environment.SetEnvironmentVariable("FRONTLINE_TTS_URL", backend.Address);
        try
        {
            var speech = new GameObject("Google Cloud Network Manager").AddComponent<GoogleCloudNetworkManager>();
            var voice = new VoiceConfig { languageCode = "en-US", name = "en-US-Wavenet-D" };
            AudioClip clip = null;
            float fastLength = 0;

            speech.SyntisizeVoice("Close both valves", MultiLanguage.Language.ENGLISH_US, voice).Then(spoken => clip = spoken);
            speech.GetVoiceLength("Close both valves first", MultiLanguage.Language.ENGLISH_US, voice, speakingRate: 2).Then(length => fastLength = length);

            Assert.True(Player.RunUntil(() => clip != null && fastLength > 0, 3000));
            // Three words of the stand-in's 0.4 s each, at the 16 kHz asked for; four words at twice the rate.
            Assert.Equal((16000, 1.2f), (clip.frequency, (float)Math.Round(clip.length, 2)));
            Assert.Equal(0.8f, (float)Math.Round(fastLength, 2));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FRONTLINE_TTS_URL", before);
        }
    }
}
