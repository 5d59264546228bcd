using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, a procedure's steps read aloud in the main menu the start builds: with text-to-speech
/// on, ProcedureTTSController hands the cloud speech manager the step's header and text when a step
/// opens, and its warning popup's text while the popup is open.
/// </summary>
public class Part029ProcedureSpeechTests
{
    [Fact]
    public void ProcedureTTSController_ReadsTheOpenedStepWithItsHeader_AndThePopupOverIt()
    {
        using var session = new SignedInSession();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var speech = CloudTTSManager.Instance;
        var state = Program.Asset<ScriptableVariable<CloudTTSManager.TTSState>>("procedureButtonsState");
        Program.Asset<ScriptableVariable<bool>>("isTTSActive").Value = true;
        Program.Asset<ScriptableVariable<ProcedureSettingsData>>("activeProcedureSettings").Value = new ProcedureSettingsData { SayNodeTitle = true };
        Player.RunFrames(2);

        // The flow controller opens a step.
        Program.Asset<ScriptableVariable<Node>>("activeProcedureNode").Value = new Node { StepHeader = "Step 1", StepText = "Close both valves first." };

        Assert.Equal("Step 1.\nClose both valves first.", Get<string>(speech, "lastText"));
        Assert.True(Player.RunUntil(() => state.Value == CloudTTSManager.TTSState.Play, 3000));

        // The step's warning popup opens over it.
        Program.Asset<ScriptableVariable<bool>>("isProcedureNodePopupOpen").Value = true;
        Program.Asset<ScriptableVariable<Node>>("activeProcedureNodePopup").Value = new Node { StepText = "Wear gloves before you open the cover." };

        Assert.Equal("Wear gloves before you open the cover.", Get<string>(speech, "lastText"));
    }
}
