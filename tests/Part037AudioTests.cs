using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using FrostweepGames.VoicePro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's sound: spoken announcements in the language's voice and interface sounds on their
/// own channels (SystemAudioManager, GlobalAudioPlayer, SupportedVoiceConfigs), the volume button,
/// the speech toggle following the shared flag, and the desktop microphone's recorder up to where
/// the sound card would answer.
/// </summary>
public class Part037AudioTests
{
    [Fact]
    public void AnAnnouncementIsSpokenInTheVoiceOfItsLanguage_AndCutsTheInterfaceSound_WhileASystemSoundCutsTheAnnouncement()
    {
        Player.Reset();
        AppManagers();
        SceneObject<CloudTTSManager>("Cloud TTS Manager", tts => tts.gameObject.AddComponent<AudioSource>());
        var system = SceneObject<SystemAudioManager>("System Audio", manager => manager.SystemAudio = manager.gameObject.AddComponent<AudioSource>());
        var click = AudioClip.Create("Click", 800, 1, 16000, false);
        var match = AudioClip.Create("Match", 1600, 1, 16000, false);
        var sounds = SceneObject<GlobalAudioPlayer>("Global Audio Player", player =>
        {
            player.audioSource = player.gameObject.AddComponent<AudioSource>();
            player.AudioLibrary = new List<AudioLibrary>
            {
                new AudioLibrary { name = "Click", Audio = click },
                new AudioLibrary { name = "Match Outline", Audio = match, IsSystemAudio = true },
            };
        });
        Player.Step();

        GlobalAudioPlayer.Instance.PlaySound("click", sounds.gameObject);
        Assert.Same(click, sounds.audioSource.clip);
        Assert.True(sounds.audioSource.isPlaying);
        Assert.Equal(0f, sounds.audioSource.spatialBlend);

        SystemAudioManager.Say("Downloading the digital twin");
        Assert.True(Player.RunUntil(() => system.SystemAudio.isPlaying, 3000));
        Assert.Equal(SupportedVoiceConfigs.GetConfig(MultiLanguage.Language.ENGLISH_US).AzureVoice.ToString(), system.SystemAudio.clip.name);
        Assert.False(sounds.audioSource.isPlaying);

        GlobalAudioPlayer.Instance.PlaySound("Match Outline", sounds.gameObject, true);
        Assert.Same(match, sounds.audioSource.clip);
        Assert.Equal(1f, sounds.audioSource.spatialBlend);
        Assert.False(system.SystemAudio.isPlaying);
    }

    [Fact]
    public void TheVolumeButtonStepsTheVolumeUpAndRoundAgain_LightingItsSegments()
    {
        Player.Reset();
        AudioListener.volume = 0.5f;
        var said = new List<string>();
        var volume = SceneObject<VolumeIndicator>("Volume", indicator =>
        {
            indicator.VolumeObjects = Enumerable.Range(0, 4).Select(i => TestHost.Child("Segment " + i, indicator.transform)).ToArray();
            indicator.AudioLevels = new[] { 0.01f, 0.25f, 0.5f, 0.75f };
            indicator.OnVolumeChange = new UnityEventString();
        });
        volume.OnVolumeChange.AddListener(said.Add);
        Player.Step();
        Assert.Equal(new[] { true, true, true, false }, volume.VolumeObjects.Select(segment => segment.activeSelf));

        volume.OnClick();
        Player.Step();
        Assert.Equal(0.75f, AudioListener.volume);
        volume.OnClick();
        Player.Step();
        Assert.Equal(1f, AudioListener.volume);
        Assert.All(volume.VolumeObjects, segment => Assert.True(segment.activeSelf));
        volume.OnClick();
        Player.Step();
        Assert.Equal(0f, AudioListener.volume);
        Assert.All(volume.VolumeObjects, segment => Assert.False(segment.activeSelf));
        Assert.Equal(new[] { "50", "75", "100", "00" }, said.Distinct());
    }

    [Fact]
    public void TheSpeechToggle_FollowsTheSharedSpeechFlag_WithoutWritingItBack()
    {
        Player.Reset();
        AppManagers();
        var speech = Asset<ScriptableVariable<bool>>("isTTSActive");
        speech.Value = true;
        var icon = SceneObject<TTSIcon>("TTS Icon", tts => tts.UitToggle = null);
        int written = 0;
        icon.ToggleRef.onValueChanged.AddListener(_ => written++);
        Player.Step();
        Assert.True(icon.ToggleRef.isOn);

        speech.Value = false;
        Assert.False(icon.ToggleRef.isOn);
        Assert.Equal(0, written);
    }

    [Fact]
    public void TheDesktopRecorder_SetsUpEchoCancellationAndAsksTheSoundCardFor16kMono_AndStopsCleanWhenThereIsNone()
    {
        Player.Reset();
        List<string> errors = TestHost.CollectErrors();
        var recorder = SceneObject<StandaloneMicRecorder>("Mic Recorder");
        var heard = new List<byte[]>();
        recorder.OnDataAvailable += heard.Add;

        recorder.StartRecording();

        Assert.True(recorder.IsRecording);
        Assert.Equal((16000, 16000, 1, 100, 20), (EchoCancellation.SampleRate, EchoCancellation.SampleRatePlayback, EchoCancellation.Channels, EchoCancellation.ChunkTime, EchoCancellation.ChunkTimePlayBack));
        // No microphone and no speakers: the sound card answers with none.
        Assert.Equal(2, errors.Count);
        recorder.StopRecording();
        Assert.False(recorder.IsRecording);
        Player.RunFrames(5);
        Assert.Empty(heard);
    }
}
