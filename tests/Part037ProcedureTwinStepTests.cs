using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037, a procedure step in the twin scene the start builds: the camera service moves the
/// camera where a device asks while a procedure runs, and the animation controller plays a step's
/// interactions one after another and asks for the next step at its end.
/// </summary>
public class Part037ProcedureTwinStepTests
{

    [Fact]
    public void WhileAProcedureRuns_ADevicesMoveGoesThroughTheCameraService_AndTheCameraFliesThere()
    {
        LoadTwinScene();
        GameObject view = new GameObject("Pump View");
        view.transform.position = new Vector3(4, 1, 6);
        GameObject deviceObject = new GameObject("Pump");
        deviceObject.SetActive(false);
        var device = deviceObject.AddComponent<Device>();
        device.MainLocation = new Device.Location { Name = "Main", Position = view, ZDistance = 2, CameraSpeedTime = 0.5f };
        deviceObject.SetActive(true);
        Player.RunFrames(2);
        Program.Asset<ProcedureCameraService>("procedureCameraService").SetCameraLocked(true);
        Program.Asset<ScriptableVariable<bool>>("Is Procedure Open Variable").SetWithoutNotify(true);

        device.MoveToMainLocation();
        var paused = Program.Asset<ScriptableVariable<bool>>("isAnimationPausedForCameraTween");
        Assert.True(paused.Value);
        Assert.True(Player.RunUntil(() => !paused.Value, 3000));

        Transform pivot = Program.Asset<ScriptableVariable<SELVEVIK.RuntimeManagment.camera>>("mainCameraManager").Value.transform;
        Assert.True(Vector3.Distance(pivot.position, view.transform.position) < 0.01f);
    }

    [Fact]
    public void PlayingAStep_RunsItsInteractionsInTurn_AndAsksForTheNextStepAtTheEnd()
    {
        LoadTwinScene();
        var node = new Node
        {
            Identifier = "n-seal",
            ContinueOnComplete = true,
            NodeInteractionItems = new List<InteractionItem> { new InteractionItem { InteractionTime = 0.3f }, new InteractionItem { InteractionTime = 0.3f } }
        };
        Program.Asset<ScriptableVariable<bool>>("isActiveNodePlayingInteractionOnly").Value = true;
        var index = Program.Asset<ScriptableVariable<int>>("activeInteractionIndex");
        index.Value = 0;
        Program.Asset<ScriptableVariable<Node>>("activeProcedureNode").Value = node;
        int cameraMoves = 0, nextRequests = 0;
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent>("moveCameraToInteractionEvent").Event += () => cameraMoves++;
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent>("Request Next Procedure Node Event").Event += () => nextRequests++;
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent>("updateActiveNodeAnimationTimeEvent").Event.Invoke();
        Assert.Equal(0.6f, Program.Asset<ScriptableVariable<float>>("activeNodeTotalAnimationTime").Value, 3);

        Program.Asset<ScriptableVariable<bool>>("isProcedureAnimationPlaying").Value = true;
        Assert.True(Player.RunUntil(() => nextRequests == 1, 3000));

        Assert.Equal(1, index.Value);
        Assert.Equal(1, cameraMoves);
        Assert.False(Program.Asset<ScriptableVariable<bool>>("isProcedureAnimationPlaying").Value);
    }

    /// <summary>
    /// A step the user starts by clicking its part: the saved animation marks its part as the
    /// step's activator, the flow controller turns the activators on (lit), and a click on the
    /// part plays the step.
    /// </summary>
    [Fact]
    public void AnActivatorStep_MakesItsPartTheActivator_LitWhenTheFlowTurnsActivatorsOn_AndAClickOnItPlaysTheStep()
    {
        LoadTwinScene();
        var errors = CollectErrors();
        var valve = GameObject.CreatePrimitive(PrimitiveType.Cube);
        valve.AddComponent<SELVEVIK.Tools.InteractableObject>().ObjectData.GameobjectGUID = "valve";
        SELVEVIK.InteractableObjectHolder.CreateHolderFromInteractableObject(valve.transform);
        Player.Step();
        var light = new InteractionHighlightData { type = InteractionHighlightData.HighlightType.CONSTANT, startTime = 0, endTime = 1, target = new SELVEVIK.Tools.SerializedGameobject() };
        light.target.SetGameobject(valve);
        string saved = new InteractionCompoundData { interactionsData = { light } }.Serialize();
        var step = new InteractionCompoundSeqData { interactionName = "n-valve" };
        // The step's item marks its animation as the step's activator.
        step.interactionsData.Add(new CustomInteractionData { InteractiveStepID = "n-valve", InteractionData = saved, isActivator = true }.GetData());
        step.GetInteraction().ProcessTime(0);

        var activator = valve.GetComponent<SELVEVIK.InteractionObject>();
        Assert.Equal(new[] { activator }, Program.Asset<ScriptableVariable<List<SELVEVIK.InteractionObject>>>("activeProcedureActivators").Value);
        var flow = Object.FindObjectOfType<ProcedureFlowController>();
        Get<Frontline.ScriptableData.Events.ScriptableEventInvoker<bool>>(flow, "procedureInteractionActivatorEventInvoker").Invoke(true);
        Assert.True(activator.IsEnabled);
        Assert.Contains(valve, SELVEVIK.Managers.HighlightManager.Instance.HighlightedGameObjects);
        Program.Asset<ScriptableVariable<Node>>("activeProcedureNode").Value = new Node { Identifier = "n-valve" };
        var playing = Program.Asset<ScriptableVariable<bool>>("isActiveNodePlayingInteractionOnly");
        playing.Value = false;

        Player.SetMouse(new Vector2(Screen.width / 2f, Screen.height / 2f));
        activator.OnMouseDown();
        Assert.True(playing.Value);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TheReadAloudToggle_PausesTheStepsSpeech_EndingTheStepsWait_AndPlaysItAgain()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var state = Program.Asset<ScriptableVariable<CloudTTSManager.TTSState>>("procedureButtonsState");
        Program.Asset<ScriptableVariable<bool>>("isTTSActive").Value = true;
        Player.RunFrames(2);
        CloudTTSManager.Instance.SayText("Close both valves first.");
        Assert.True(Player.RunUntil(() => state.Value == CloudTTSManager.TTSState.Play, 3000));
        var toggle = Get<FrontlineButton>(Object.FindObjectOfType<PlayTTSViewer>(), "playToggle");
        Assert.True(toggle.gameObject.activeSelf && toggle.isOn);

        var waitingForSpeech = Program.Asset<ScriptableVariable<bool>>("isStepWaitingForTts");
        waitingForSpeech.Value = true;

        toggle.isOn = false;
        Player.RunFrames(3);
        // The clip's end reaches the flow controller: with no warning popup open, the step stops waiting.
        Assert.False(waitingForSpeech.Value);
        Assert.Equal((CloudTTSManager.TTSState.Stop, false), (state.Value, CloudTTSManager.Instance.AudioSource.isPlaying));
        Assert.False(CloudTTSManager.Instance.AudioSource.isPlaying);

        toggle.isOn = true;
        Assert.True(Player.RunUntil(() => state.Value == CloudTTSManager.TTSState.Play, 3000));
        Assert.True(CloudTTSManager.Instance.AudioSource.isPlaying);
    }

    [Fact]
    public void TheTwinsProcedureList_SearchShowsMatchesFlat_ClearingGoesBackToTheTree_AndTheArrowOpensAFolder()
    {
        LoadTwinScene();
        var list = Object.FindObjectOfType<DigitalTwinProceduresList>(true);
        list.SetProceduresList(new List<Folder> { new Folder { FolderIdentifier = "f-daily", FolderName = "Daily checks", NumberOfItems = 1 } },
            new List<Procedure> { new Procedure { ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ParentFolder = "f-daily", ProcedureType = ProcedureTypeEnum.REGULAR },
                new Procedure { ProcedureIdentifier = "i-oil", ProcedureName = "Check oil", ProcedureType = ProcedureTypeEnum.REGULAR } });
        Program.Asset<ScriptableVariable<bool>>("isProceduresPanelOpen").Value = true;
        Player.RunFrames(3);
        string[] Rows() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(list.GetComponentsInChildren<DigitalTwinProcedureItemViewer>(), row => row.name));
        Assert.Equal(new[] { "Daily checks", "Check oil" }, Rows());

        var search = Get<TMPro.TMP_InputField>(list, "searchInput");
        search.text = "Pump Seal";
        Player.RunFrames(3);
        var found = list.GetComponentInChildren<DigitalTwinProcedureItemViewer>().GetComponentInParent<RecyclableItemHolderViewer>();
        Assert.Equal(new[] { "Replace the pump seal" }, Rows());
        Assert.False(Get<FrontlineButton>(found, "collapseToggle").gameObject.activeSelf);

        search.text = "";
        Player.RunFrames(3);
        Assert.Equal(new[] { "Daily checks", "Check oil" }, Rows());
        var folder = list.GetComponentsInChildren<DigitalTwinProcedureItemViewer>()[0].GetComponentInParent<RecyclableItemHolderViewer>();
        Get<FrontlineButton>(folder, "collapseToggle").isOn = !Get<FrontlineButton>(folder, "collapseToggle").isOn;
        Player.RunFrames(3);
        Assert.Equal(new[] { "Daily checks", "Replace the pump seal", "Check oil" }, Rows());
    }
}
