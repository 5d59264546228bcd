using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the digital twin viewer's own UI, in the twin scene the start builds (loaded over the
/// main menu): the main menu's panel toggles, the corner buttons, the tools panel, extract mode, the
/// twin's editor buttons, the help and survey panels, the AR/VR switch and the subsystem exit. The
/// test loads the scenes as the program does, then clicks and presses keys as the user.
/// </summary>
public class Part037DigitalTwinViewerTests
{
    private static ScriptableVariable<bool> Flag(string name) => Program.Asset<ScriptableVariable<bool>>(name);

    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);

    private static void LoadTwin()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
    }

    private static void Press(KeyCode key)
    {
        Player.PressKey(key);
        Player.Step();
        Player.ReleaseKey(key);
        Player.Step();
    }

    /// <summary>A part of the twin's model: a box the pointer can hit, with its parts-list holder.</summary>
    private static InteractableObjectHolder Part(string name, Vector3 position)
    {
        var part = new GameObject(name);
        part.transform.position = position;
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
        part.AddComponent<MeshRenderer>();
        part.AddComponent<BoxCollider>();
        part.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = name;
        return InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
    }

    [Fact]
    public void MainMenu_TheToggleOpensThePartsList_EscapeClosesIt_ItsHotkeyOpensIt_AndAResetRedrawsTheMenu()
    {
        LoadTwin();
        var menu = Find<DigitalTwinMainMenuViewer>();
        var partsCatalog = Get<FrontlineButton>(menu, "partsCatalogToggle");
        var hotSpots = Get<FrontlineButton>(menu, "hotSpotsToggle");
        Flag("displayPartsList").Value = true;
        Assert.True(partsCatalog.gameObject.activeSelf);

        partsCatalog.Click();
        Assert.True(Flag("isPartsListOpen").Value);
        Press(KeyCode.Escape);
        Assert.False(Flag("isPartsListOpen").Value);
        Press(KeyCode.L);
        Assert.True(Flag("isPartsListOpen").Value);

        // A device's hotspots shown without notice come into the menu with the scene's reset.
        Flag("displayHotSpots").SetWithoutNotify(true);
        Assert.False(hotSpots.gameObject.activeSelf);
        Get<FrontlineButton>(Find<DigitalTwinOptionsViewer>(), "resetSceneButton").Click();
        Assert.True(hotSpots.gameObject.activeSelf);
    }

    [Fact]
    public void CornerButtons_OpenTheMoreOptionsPanelAtTheButton_TurnArOn_AndThenOpenTheArPanel()
    {
        LoadTwin();
        var buttons = Find<DigitalTwinMainButtonsViewer>();
        FrontlineButton more = Get<FrontlineButton>(buttons, "moreOptionsButton");
        FrontlineButton ar = Get<FrontlineButton>(buttons, "arToggle");
        var opened = new List<RectTransform>();
        Program.Asset<ScriptableEvent<RectTransform>>("openMoreOptionsPanelEvent").Event += opened.Add;
        Program.Asset<ScriptableEvent<RectTransform>>("openArPanelEvent").Event += opened.Add;

        more.Click();
        Assert.Same(more.transform, opened.Single());
        // The AR/VR switch finds no AR here; a device that has it shows the AR button.
        Assert.False(ar.gameObject.activeSelf);
        Flag("supportAR").Value = true;
        Assert.True(ar.gameObject.activeSelf);

        ar.Click();
        Assert.True(Flag("isAROpen").Value);
        Assert.True(Player.RunUntil(() => SELVEVIK.RuntimeManagment.VR.RuntimeXrManager.Instance.IsArActive, 120));
        ar.Click();
        Assert.Same(ar.transform, opened.Last());
    }

    [Fact]
    public void ToolsPanel_TheTogglesPickTheTool_ExtractModeFallsBackToSelection_AndResetAsksToResetTheMovedParts()
    {
        LoadTwin();
        var panel = Find<DigitalTwinToolsPanelViewer>();
        var tool = Program.Asset<ScriptableVariable<int>>("currentTool");
        int resets = 0;
        Program.Asset<ScriptableEvent>("onResetEditedParts").Event += () => resets++;
        Assert.True(panel.gameObject.activeSelf);

        Get<FrontlineButton>(panel, "moveToolToggle").Click();
        Assert.Equal(1, tool.Value);
        Get<FrontlineButton>(panel, "rotateToolToggle").Click();
        Assert.Equal(2, tool.Value);
        Assert.False(Get<FrontlineButton>(panel, "moveToolToggle").isOn);

        Get<FrontlineButton>(panel, "extractModeToggle").Click();
        Assert.True(Flag("isExtractModeActive").Value);
        Assert.Equal(0, tool.Value);

        Assert.False(Get<FrontlineButton>(panel, "resetButton").interactable);
        Flag("isPartsMoved").Value = true;
        Get<FrontlineButton>(panel, "resetButton").Click();
        Assert.Equal(1, resets);
    }

    [Fact]
    public void ExtractMode_APartDraggedOnThePlaneFacingTheCameraMoves_AndUndoPutsItBack()
    {
        LoadTwin();
        InteractableObjectHolder pump = Part("pump", new Vector3(0, 0, 5));
        Player.Step();
        Camera camera = Camera.main;
        Vector2 onPump = camera.WorldToScreenPoint(pump.GameObjectRef.transform.position);

        Press(KeyCode.X);
        Assert.True(Flag("isExtractModeActive").Value);
        Player.SetMouse(onPump);
        Player.PressMouseButton(0);
        Player.Step();
        Assert.True(Flag("blockCameraMovement").Value);
        Player.SetMouse(onPump + new Vector2(40, 0));
        Player.Step();
        Player.ReleaseMouseButton(0);
        Assert.True(Player.RunUntil(() => UndoRedoManager.Instance.CanUndo, 60));

        Vector3 moved = pump.GameObjectRef.transform.position;
        Assert.True(moved.x > 0.1f);
        Assert.Equal(5f, camera.WorldToScreenPoint(moved).z, 3);
        Assert.True(Flag("isPartsMoved").Value);
        Assert.False(Flag("blockCameraMovement").Value);

        UndoRedoManager.Instance.Undo();
        Assert.Equal(new Vector3(0, 0, 5), pump.GameObjectRef.transform.position);
        Assert.False(Flag("isPartsMoved").Value);
    }

    [Fact]
    public void SelectionBridge_PartsAskedForBySomeoneElseAreSelected_AndTheirObjectsAndMaterialsArePublished()
    {
        LoadTwin();
        InteractableObjectHolder pump = Part("pump", Vector3.zero);
        Part("valve", Vector3.right * 2);
        Player.Step();
        var selected = Program.Asset<ScriptableVariable<Dictionary<string, GameObject>>>("selectedPartsGameObject");

        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "pump" });
        Assert.Same(pump.GameObjectRef, selected.Value.Single(entry => entry.Key == "pump").Value);
        Assert.Contains("pump", Program.Asset<ScriptableVariable<Dictionary<string, List<Material>>>>("selectedPartsMaterials").Value.Keys);

        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "valve" });
        Assert.Equal(new[] { "valve" }, selected.Value.Keys);
    }

    [Fact]
    public void ArVr_AskingForVrWithoutADeviceSaysSoAndStaysOff()
    {
        LoadTwin();
        Assert.False(Flag("supportVR").Value);

        Flag("isVROpen").Value = true;
        Assert.False(Flag("isVROpen").Value);
        Assert.Contains(MaterialUI.ToastManager.Toasts, toast => toast.content.StartsWith("No VR device found"));
    }

    [Fact]
    public void GeneralUi_HidesWhileArIsPlaced_AndTheSubsystemExitShowsInASubsystemAndLeavesIt()
    {
        LoadTwin();
        var group = Find<DigitalTwinGeneralUIViewer>().GetComponent<CanvasGroup>();
        Flag("isPlacingAr").Value = true;
        Assert.Equal((0f, false), (group.alpha, group.blocksRaycasts));
        Flag("isPlacingAr").Value = false;
        Assert.Equal((1f, true), (group.alpha, group.blocksRaycasts));

        var exit = Get<FrontlineButton>(Find<ExitSubsytemsController>(), "exitSubsystemButton");
        var exits = new List<bool>();
        Program.Asset<ScriptableEvent<bool>>("exitSubsystemEvent").Event += exits.Add;
        Flag("isNoDeviceOpen").Value = true;
        Assert.False(exit.gameObject.activeSelf);
        Flag("isNoDeviceOpen").Value = false;
        exit.Click();
        Assert.Equal(new[] { true }, exits);
    }

    [Fact]
    public void HelpPanel_OpensOnItsFirstAllowedTab_ATabShowsItsPanel_AndEscapeClosesIt()
    {
        LoadTwin();
        var help = Find<DigitalTwinHelpPanelViewer>();
        var tabs = Get<List<DigitalTwinHelpPanelViewer.ButtonPanelPair>>(help, "otherButtonPanelPairs");
        Assert.False(help.gameObject.activeSelf);

        Flag("isHelpPanelOpen").Value = true;
        Assert.True(help.gameObject.activeSelf);
        Assert.True(tabs[0].button.isOn && tabs[0].panel.activeSelf);
        Assert.False(tabs[1].button.gameObject.activeSelf);

        Press(KeyCode.Escape);
        Assert.False(help.gameObject.activeSelf);
        Assert.False(Flag("isHelpPanelOpen").Value);

        // In the twin's editor its tab is offered too.
        Flag("isDigitalTwinEditorOpen").Value = true;
        Flag("isHelpPanelOpen").Value = true;
        tabs[1].button.Click();
        Assert.True(tabs[1].panel.activeSelf);
    }

    [Fact]
    public void Survey_AsksItsTwoQuestionsInPortrait_TheStarsGiveTheRating_AndSubmitSendsIt()
    {
        LoadTwin();
        var survey = Find<DigitalTwinSurveryPanelViewer>();
        var answers = Program.Asset<ScriptableVariable<Dictionary<string, int>>>("procedureSurveyAnsweredQuestions");
        int submitted = 0;
        Program.Asset<ScriptableEvent>("submitSurveyEvent").Event += () => submitted++;

        Flag("isProcedureSurveyVisible").Value = true;
        Assert.True(Get<GameObject>(survey, "contentHolder").activeSelf);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        DigitalTwinSurveyQuestionViewer[] questions = survey.GetComponentsInChildren<DigitalTwinSurveyQuestionViewer>();
        Assert.Equal(2, questions.Length);

        questions[1].slider.value = 5;
        Assert.Equal(5, answers.Value["Are the procedure instructions easy to follow?"]);
        Get<FrontlineButton>(survey, "submitButton").Click();
        Assert.Equal(1, submitted);
        Assert.False(Get<GameObject>(survey, "contentHolder").activeSelf);
    }

    [Fact]
    public void FullscreenMedia_ShowsWhileFullscreen_AndASecondClickSoonAfterLeavesIt()
    {
        LoadTwin();
        var viewer = Find<FullscreenMediaViewer>();
        var fullscreen = Flag("isMediaInFullscreenVariable");
        fullscreen.Value = true;
        Assert.True(Get<GameObject>(viewer, "contentHolder").activeSelf);

        var click = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = viewer.GetComponent<RectTransform>().position };
        Player.RunFrames(300);
        viewer.OnPointerClick(click);
        Assert.True(fullscreen.Value);
        Player.RunFrames(30);
        viewer.OnPointerClick(click);
        Assert.False(fullscreen.Value);
        Assert.False(Get<GameObject>(viewer, "contentHolder").activeSelf);
    }
}
