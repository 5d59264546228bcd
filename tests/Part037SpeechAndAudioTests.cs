using System.IO;
using Frontline.ScriptableData.Variables;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037: speech in the main menu the start builds: an instruction read aloud through the speech
/// service, its clip kept on disk and played from there the next time; the battery indicator's low
/// and critical announcements.
/// </summary>
public class Part037SpeechAndAudioTests
{
    private static string LoadMainMenu()
    {
        Player.Reset();
        string data = FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        return data;
    }

    [Fact]
    public void Speech_AnInstructionIsSpokenAndItsClipKept_AndTheKeptClipIsPlayedWithoutTheService()
    {
        string data = LoadMainMenu();
        var speech = CloudTTSManager.Instance;
        var state = Program.Asset<ScriptableVariable<CloudTTSManager.TTSState>>("procedureButtonsState");
        Program.Asset<ScriptableVariable<bool>>("isTTSActive").Value = true;
        const string step = "Close both <b>valves</b> first.";

        Player.RunFrames(2);
        speech.SayText(step);
        Assert.True(Player.RunUntil(() => state.Value == CloudTTSManager.TTSState.Play, 3000));
        Assert.True(speech.AudioSource.isPlaying);
        string key = CloudTTSManager.GetFileIdentifier("Close both valves first.", MultiLanguage.Language.ENGLISH_US);
        Assert.True(File.Exists(Path.Combine(data, key)) && File.Exists(Path.Combine(data, key + "_data")));
        int samples = speech.AudioSource.clip.samples;

        // Offline: the speech service is gone, the kept clip plays.
        Object.DestroyImmediate(SpeechManager.Instance);
        speech.DisableTTS();
        Program.Asset<ScriptableVariable<bool>>("isTTSActive").Value = true;
        Player.RunFrames(2);
        speech.SayText(step);
        Assert.True(Player.RunUntil(() => state.Value == CloudTTSManager.TTSState.Play, 3000));
        Assert.True(speech.AudioSource.isPlaying);
        Assert.Equal(samples, speech.AudioSource.clip.samples);
    }

    [Fact]
    public void Battery_ShowsItsLevel_WarnsOnceBelowTwentyPercent_AndAgainWhenCritical()
    {
        LoadMainMenu();
        var battery = Object.FindObjectOfType<BatteryIcon>();
        AudioSource announcements = SystemAudioManager.Instance.SystemAudio;
        BatteryIcon.Did15PercentNotice = BatteryIcon.Did5PercentNotice = false;

        Player.BatteryLevel = 0.18f;
        Player.RunFrames(5 * 60 + 2);
        Assert.Equal("18%", battery.BatteryTextindicator.text);
        Assert.True(BatteryIcon.Did15PercentNotice);
        Assert.True(Player.RunUntil(() => announcements.isPlaying, 3000));
        announcements.Stop();

        Player.BatteryLevel = 0.04f;
        Player.RunFrames(5 * 60 + 2);
        Assert.True(BatteryIcon.Did5PercentNotice);
        Assert.True(Player.RunUntil(() => announcements.isPlaying, 3000));
        Player.BatteryLevel = 0;
    }
}
