using System;
using System.Collections.Generic;
using System.Linq;
using Backend;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037: the animation builder in the twin scene the start builds: opening it and the checks
/// its save makes, leaving it with a save or discard prompt and restoring the procedure, the tools
/// placed in the scene, the editor's state, its panels, and the angle trackers rigs use (an
/// animation saved on a step and a taken name refused are the start's procedure test).
/// </summary>
public class Part037AnimationBuilderTests : IDisposable
{
    public void Dispose()
    {
        Player.Reset();
    }

    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);

    private static ScriptableVariable<bool> Flag(string name) => Program.Asset<ScriptableVariable<bool>>(name);

    private static void LoadTwin(Action beforeLoad = null)
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        beforeLoad?.Invoke();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
        TwinLoaded();
        // The twin the builder animates, as its loading leaves it.
        ApplicationConfig.LoadedProcedure = new Procedure { ProcedureIdentifier = "i-twin", ProjectRef = "p-pumps" };
    }

    private static string SaveReason(AnimationBuilderMainPanelViewer panel)
    {
        Player.RunFrames(2);
        return Get<FrontlineButton>(panel, "saveInteractionButton").disabledStyle.Tooltip;
    }

    [Fact]
    public void Builder_OpensFromTheMainUiSwitch_AndSavingWaitsForTheViewAndALegalName()
    {
        LoadTwin();
        var builder = Find<CustomInteractionEditor>();
        Assert.False(builder.gameObject.activeSelf);

        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        Player.RunFrames(3);
        Assert.True(builder.gameObject.activeSelf);
        Assert.True(CustomInteractionEditor.IsAnimationBuilderRunning);
        Assert.True(Flag("isAnimationBuilderOpen").Value);
        var panel = Find<AnimationBuilderMainPanelViewer>();
        Assert.Equal("Please save camera view", SaveReason(panel));

        Get<FrontlineButton>(Find<AnimationBuilderCameraEditorViewer>(), "editPointOfViewButton").Click();
        Player.RunFrames(3);
        Assert.True(builder.cameraEditor.HasPreview);
        Assert.Equal("Please enter animation name", SaveReason(panel));

        var name = Get<FrontlineInputField>(panel, "interactionNameInputField");
        name.text = "Open/close valve";
        Assert.Equal("Animation name contains illegal characters", SaveReason(panel));
        Assert.True(Get<GameObject>(panel, "warningPanel").activeSelf);
        name.text = "Open the valve";
        Assert.Equal("", SaveReason(panel));
        Assert.False(Get<GameObject>(panel, "warningPanel").activeSelf);
    }

    [Fact]
    public void Leaving_WithChangesAsksToSaveOrDiscard_AndDiscardingRestartsThenRestoresTheProcedure()
    {
        // The procedure's restore is heard first, before the procedure runtime takes it.
        var restored = new List<RestoreProcedureData>();
        LoadTwin(() => Program.Asset<ScriptableEvent<RestoreProcedureData>>("restoreProcedureEvent").Event += restored.Add);
        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        var shown = new List<PopupData>();
        Program.Asset<ScriptableEvent<PopupData>>("showChoiceMessagePopupEvent").Event += shown.Add;
        int saves = 0;
        Program.Asset<ScriptableEvent>("saveAnimationEvent").Event += () => saves++;
        Program.Asset<ScriptableEvent>("restartProcedureEvent").Event += () => Program.Asset<ScriptableEvent>("restartProcedureFinishedEvent").Event.Invoke();
        var node = new Node { Identifier = "n-off" };
        Program.Asset<ScriptableVariable<Node>>("activeProcedureNode").Value = node;
        Program.Asset<ScriptableVariable<Stack<NestedProcedureData>>>("nestedProcedureStack").Value = new Stack<NestedProcedureData>();
        Program.Asset<ScriptableVariable<Stack<NodeHistoryData>>>("activeProcedureHistory").Value = new Stack<NodeHistoryData>();
        Program.Asset<AnimationBuilderProcedureService>("animationBuilderProcedureService").ToggleAnimationBuilderVariables(true);

        Program.Asset<ScriptableEvent<bool>>("goBackToProcedureFromAnimationBuilderEvent").Event.Invoke(true);
        PopupData prompt = shown.Single();
        Assert.Equal(new[] { "Discard", "Save" }, prompt.Options.Select(option => option.Option));

        ((PopupOption)prompt.Options[1]).OnClick();
        Assert.Equal(1, saves);
        Assert.True(Program.Asset<AnimationBuilderProcedureService>("animationBuilderProcedureService").SavedByPrompt);

        ((PopupOption)prompt.Options[0]).OnClick();
        Assert.False(Flag("isEditingProcedureAnimation").Value);
        Assert.False(ApplicationConfig.interactionEditMode);
        Assert.True(Player.RunUntil(() => restored.Count == 1, 3000));
        Assert.Same(node, restored.Single().LastNode);
    }

    /// <summary>A tool the media library made: its model under the scene object that holds it.</summary>
    private static AddressableSceneObjectData Tool(string addressable, List<string> deleted)
    {
        var holder = new GameObject(addressable + " Scene Object");
        var model = new GameObject(addressable);
        model.transform.SetParent(holder.transform);
        return new AddressableSceneObjectData { AddressableGuid = addressable, SceneObjectGuid = null, AddressableObject = model, OnDelete = () => deleted.Add(addressable) };
    }

    [Fact]
    public void Tools_APlacedToolIsAPartUnderTheToolsRoot_InFrontOfTheCamera_AndTheTwentyFirstIsTakenAway()
    {
        LoadTwin();
        var created = Program.Asset<ScriptableEvent<AddressableSceneObjectData>>("sceneObject3DCreatedEvent");
        var edited = new List<GameObject>();
        Program.Asset<ScriptableEvent<GameObject>>("editToolStartingLocationEvent").Event += edited.Add;
        var deleted = new List<string>();
        Transform camera = Camera.main.transform;

        AddressableSceneObjectData wrench = Tool("wrench", deleted);
        created.Event.Invoke(wrench);
        Player.Step();
        Assert.Equal("Tool", wrench.AddressableObject.tag);
        Assert.Equal("Tools", wrench.AddressableObject.transform.parent.parent.name);
        Assert.Equal(camera.position + camera.forward * 2, wrench.AddressableObject.transform.position);
        InteractableObject part = wrench.AddressableObject.GetComponent<InteractableObject>();
        Assert.Equal(new[] { part.ObjectData.GameobjectGUID }, Program.Asset<ScriptableVariable<Dictionary<string, CustomInteractionToolsData>>>("customInteractionToolsData").Value["wrench"].toolInstanceGUIDs);
        Assert.Same(wrench.AddressableObject, edited.Single());

        for (int i = 1; i < 20; i++)
        {
            created.Event.Invoke(Tool("tool " + i, deleted));
        }
        Assert.Empty(deleted);
        created.Event.Invoke(Tool("one too many", deleted));
        Assert.Equal(new[] { "one too many" }, deleted);
        Assert.Contains(MaterialUI.ToastManager.Toasts, toast => toast.content == "Max amount of 20 tools reached");
    }

    [Fact]
    public void EditorState_HiddenAndIsolatedPartsAndGroupsAreSampled_AndComeBackWhenTheEditorStarts()
    {
        LoadTwin();
        InteractableObjectHolder Holder(string id, Transform parent, int layer)
        {
            var part = new GameObject(id) { layer = layer };
            part.transform.SetParent(parent);
            part.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = id;
            return InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
        }
        InteractableObjectHolder pump = Holder("pump", null, 29);
        pump.InteractableObjectChildren.Add(Holder("impeller", pump.GameObjectRef.transform, 0));
        Player.Step();
        var metadata = Program.Asset<ScriptableVariable<AnimationBuilderMetadata>>("animationBuilderEditorMetadata");
        metadata.Value = new AnimationBuilderMetadata();
        var groups = new List<AnimationGroupData> { new AnimationGroupData { GroupName = "Rotor", Parts = new List<string> { "impeller" } } };

        Program.Asset<ScriptableEvent<List<InteractableObjectHolder>>>("sampleHiddenPartsEvent").Event.Invoke(new List<InteractableObjectHolder> { pump });
        Program.Asset<ScriptableEvent<List<AnimationGroupData>>>("sampleGroupsEvent").Event.Invoke(groups);
        Assert.Equal(new[] { "pump" }, metadata.Value.HiddenParts);
        Assert.Equal(new[] { "impeller" }, metadata.Value.IsolatedParts);
        Assert.Equal("Rotor", metadata.Value.AnimationGroups.Single().GroupName);

        var loaded = new List<AnimationBuilderMetadata>();
        var initGroups = new List<List<AnimationGroupData>>();
        Program.Asset<ScriptableEvent<AnimationBuilderMetadata>>("loadAnimationBuilderStateEvent").Event += loaded.Add;
        Program.Asset<ScriptableEvent<List<AnimationGroupData>>>("initGroupsEvent").Event += initGroups.Add;
        Program.Asset<ScriptableVariable<CustomInteractionData>>("currentCustomInteractionData").Value = new CustomInteractionData();
        Program.Asset<ScriptableEvent>("setEditorStartStateEvent").Event.Invoke();
        Assert.True(Player.RunUntil(() => initGroups.Count == 1, 3000));
        Assert.Same(metadata.Value, loaded.Single());
        Assert.Equal("Rotor", initGroups.Single().Single().GroupName);
    }

    [Fact]
    public void PreviewPanel_SpacePlaysTheAnimationToItsEnd_AndThePanelReturnsToTheStartPaused()
    {
        LoadTwin();
        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        Player.RunFrames(3);
        var panel = Find<AnimationBuilderPreviewPanelViewer>();
        var processed = new List<float>();
        panel.GetEvents().OnProcessAnimation += processed.Add;
        int finished = 0;
        Program.Asset<ScriptableEvent>("finishedAnimationPreviewEvent").Event += () => finished++;
        panel.Draw(new AnimationBuilderPreviewPanelData { IsVisible = true, Duration = 0.5f, waypointsTimes = new List<float> { 0.2f, 0.8f } });
        Assert.Equal(2, Get<RectTransform>(panel, "waypointsIndicatorsHolder").childCount);
        Assert.Equal("0.0/0.5", Get<FrontlineText>(panel, "timeText").text);

        Player.PressKey(KeyCode.Space);
        Player.Step();
        Player.ReleaseKey(KeyCode.Space);
        Assert.False(Get<FrontlineButton>(panel, "playPauseToggle").isOn);
        Assert.True(Player.RunUntil(() => finished > 0 && Get<FrontlineButton>(panel, "playPauseToggle").isOn, 3000));
        Assert.Equal(0.5f, processed.Max());
        Assert.Equal(0f, Get<UnityEngine.UI.Slider>(panel, "progressBar").value);
    }

    [Fact]
    public void Groups_TwoCheckedPartsAreGroupedUnderOnePivotAtTheirCentre_WhichTheMovementControlsEdit_RenamedFromItsMenu_AndUngroupedAgain()
    {
        LoadTwin();
        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        Player.RunFrames(3);
        InteractableObject Part(string id, Vector3 position)
        {
            var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
            part.name = id;
            part.transform.position = position;
            part.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = id;
            return part.GetComponent<InteractableObject>();
        }
        InteractableObject gear = Part("gear", new Vector3(-1, 0, 4)), shaft = Part("shaft", new Vector3(3, 0, 4)), valve = Part("valve", new Vector3(0, 2, 4));
        Player.Step();
        // The parts picked in the scene join the animation's parts list.
        foreach (string part in new[] { "gear", "shaft", "valve" })
        {
            Program.Asset<ScriptableEvent<string>>("onPartSelectedEvent").Event.Invoke(part);
        }
        Player.RunFrames(2);
        var list = Find<InteractionSelectedPartsList>();

        // Grouping mode checks every part; the valve is unchecked.
        Get<FrontlineButton>(list, "groupingModeButton").Click();
        list.lines[valve.GetComponent<MovedByPivot>()].toggleCheckbox.Click();
        Get<FrontlineButton>(list, "groupPartsButton").Click();
        Player.RunFrames(2);
        AnimationBuilderSelectionGroup group = list.selectionGroups.Value.Single();
        Assert.Equal("Group 0", group.groupTitleText.text);
        Assert.Equal(2, group.items.Count);
        Assert.All(group.items, line => Assert.Same(group.transform, line.transform.parent));
        MovedByPivot gearMover = gear.GetComponent<MovedByPivot>(), shaftMover = shaft.GetComponent<MovedByPivot>();
        Assert.Equal(group.GroupId, gearMover.GroupId);
        Assert.Equal(group.GroupId, shaftMover.GroupId);
        Assert.Equal(PivotsManager.NO_GROUP_ID, valve.GetComponent<MovedByPivot>().GroupId);
        Assert.Equal(new Vector3(1, 0, 4), gearMover.Pivot.transform.position);

        // Editing the group's pivot: the movement controls pick the handle and its pivot mode.
        group.editPivotButton.Click();
        Player.RunFrames(2);
        var movement = Find<AnimationBuilderMovementControlsViewer>();
        Get<FrontlineButton>(movement, "rotateToggle").Click();
        Assert.Equal((int)SELVEVIK_Battlehub.RTCommon.RuntimeTool.Rotate, Program.Asset<ScriptableVariable<int>>("currentTool").Value);
        Get<FrontlineButton>(movement, "pivotModeToggle").Click();
        Assert.Equal(SELVEVIK_Battlehub.RTCommon.RuntimePivotMode.Object, SceneRefs.instance.RteBase.Tools.PivotMode);
        group.editPivotButton.Click();
        Player.RunFrames(2);

        Get<FrontlineButton>(group, "openContextMenuButton").Click();
        Player.RunFrames(2);
        Object.FindObjectsOfType<ContextMenuItemViewer>().Single(item => item.name == "Rename Option").GetComponentInChildren<FrontlineButton>().Click();
        Player.Step();
        var title = Get<FrontlineInputField>(group, "groupTitleInputField");
        Assert.True(title.gameObject.activeSelf);
        title.text = "Gear #2!";
        title.onEndEdit.Invoke(title.text);
        Assert.Equal("Gear 2", group.groupTitleText.text);
        Assert.False(title.gameObject.activeSelf);

        // The main panel's search finds the animation's parts and groups by name, whatever the case.
        var search = Get<FrontlineInputField>(Find<AnimationBuilderMainPanelViewer>(), "animatedPartsSearchField");
        GameObject valveLine = list.lines[valve.GetComponent<MovedByPivot>()].gameObject;
        search.text = "GEAR";
        Player.Step();
        Assert.True(group.gameObject.activeSelf);
        Assert.False(valveLine.activeSelf);
        search.text = "Valv";
        Player.Step();
        Assert.False(group.gameObject.activeSelf);
        Assert.True(valveLine.activeSelf);
        search.text = "";
        Player.Step();
        Assert.True(group.gameObject.activeSelf);

        group.ungroupButton.Click();
        Player.RunFrames(2);
        Assert.Empty(list.selectionGroups.Value);
        Assert.Equal(PivotsManager.NO_GROUP_ID, gearMover.GroupId);
        Assert.All(list.lines.Values, line => Assert.Same(Get<Transform>(list, "linesHolder"), line.transform.parent));
        // A new animation starts with an empty parts list.
        Program.Asset<ScriptableEvent>("setEditorStartStateEvent").Event.Invoke();
        Player.Step();
        Assert.Empty(list.lines);
    }

    [Fact]
    public void Highlight_ThePartsAddedToTheAnimationLightUpAsThePanelSays_SteadyThenFlashing_ForTheAnimationsLength()
    {
        LoadTwin();
        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        Player.RunFrames(3);
        foreach (string id in new[] { "gear", "shaft" })
        {
            var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
            part.name = id;
            part.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = id;
            InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
        }
        Player.Step();
        var builder = Find<CustomInteractionEditor>();

        // The parts picked in the scene are added to the animation.
        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "gear", "shaft" });
        Get<FrontlineButton>(builder.partsSelectEditor, "selectPartButton").Click();
        Player.RunFrames(4);
        Assert.False(builder.HighlightEditor.IsSet());

        var panel = Find<AnimationBuilderHighlightPanelViewer>();
        Get<FrontlineButton>(panel, "enableHighlightToggle").Click();
        var highlights = ((InteractionCompoundData)builder.HighlightEditor.GetInteractionData()).interactionsData.Cast<InteractionHighlightData>().ToList();
        Assert.Equal(new[] { "gear", "shaft" }, highlights.Select(highlight => highlight.target.guid));
        Assert.All(highlights, highlight => Assert.Equal(InteractionHighlightData.HighlightType.CONSTANT, highlight.type));
        Assert.True(builder.HighlightEditor.IsSet());

        Get<FrontlineButton>(panel, "highlightFlashingToggle").Click();
        Assert.All(highlights, highlight => Assert.Equal(InteractionHighlightData.HighlightType.FLASHING, highlight.type));
        // The parts move over a waypoint given a length: their highlight lasts the whole animation.
        Get<FrontlineButton>(builder.moveEditor, "addWaypointsButton").Click();
        Player.RunFrames(8);
        InteractionMoveWaypointEditor waypoint = Program.Asset<ScriptableVariable<InteractionMoveWaypointEditor>>("currentWaypointEditorsVariable").Value;
        var ticker = Get<NumberTicker>(waypoint.GetComponent<WaypointViewer>(), "numberTicker");
        Get<FrontlineButton>(ticker, "increaseButton").Click();
        Get<FrontlineButton>(ticker, "increaseButton").Click();
        float total = Program.Asset<ScriptableVariable<List<InteractionMoveWaypointEditor>>>("waypointEditorsVariableList").Value.Sum(editor => editor.GetDuration());
        Assert.True(total > 0f);
        highlights = ((InteractionCompoundData)builder.HighlightEditor.GetInteractionData()).interactionsData.Cast<InteractionHighlightData>().ToList();
        Assert.All(highlights, highlight => Assert.Equal((0f, total), (highlight.startTime, highlight.endTime)));
        // A new animation starts with an empty parts list (its lines gone before the scene is).
        Program.Asset<ScriptableEvent>("setEditorStartStateEvent").Event.Invoke();
        Player.Step();
    }

    [Fact]
    public void CameraControls_TheViewIsRecordedAtALaterWaypoint_AndRemovedAgain()
    {
        LoadTwin();
        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        Player.RunFrames(3);
        var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
        part.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = "gear";
        InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
        Player.Step();
        var builder = Find<CustomInteractionEditor>();
        Get<FrontlineButton>(Find<AnimationBuilderCameraEditorViewer>(), "editPointOfViewButton").Click();
        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "gear" });
        Get<FrontlineButton>(builder.partsSelectEditor, "selectPartButton").Click();
        Player.RunFrames(4);

        // The first move adds the start and a waypoint to edit.
        Get<FrontlineButton>(builder.moveEditor, "addWaypointsButton").Click();
        Player.RunFrames(8);
        var controls = Find<AnimationBuilderCameraControlsViewer>();
        FrontlineButton record = Get<FrontlineButton>(controls, "recordWayPointViewButton"), remove = Get<FrontlineButton>(controls, "removeWayPointViewButton");
        InteractionMoveWaypointEditor waypoint = Program.Asset<ScriptableVariable<InteractionMoveWaypointEditor>>("currentWaypointEditorsVariable").Value;
        Assert.Equal(2, Program.Asset<ScriptableVariable<List<InteractionMoveWaypointEditor>>>("waypointEditorsVariableList").Value.Count);
        Assert.True(record.gameObject.activeSelf && record.interactable);
        Assert.False(remove.gameObject.activeSelf);

        record.Click();
        Assert.True(waypoint.CameraDataSegment.IsCameraMove);
        Assert.True(remove.gameObject.activeSelf);
        remove.Click();
        Assert.False(waypoint.CameraDataSegment.IsCameraMove);
        Assert.False(remove.gameObject.activeSelf);

        // The start opened from its row and the part turned with the rotation handle (the pivot
        // turned between the handle's begin-drag and drop), then the waypoint duplicated: leaving
        // the start rebuilds the waypoint's turn from the start's new pose, and the copy keeps its own.
        List<InteractionMoveWaypointEditor> waypoints = Program.Asset<ScriptableVariable<List<InteractionMoveWaypointEditor>>>("waypointEditorsVariableList").Value;
        InteractionMoveWaypointEditor start = waypoints[0];
        Get<FrontlineButton>(start.GetComponent<WaypointViewer>(), "editButton").Click();
        Player.RunFrames(2);
        Assert.Same(start, Program.Asset<ScriptableVariable<InteractionMoveWaypointEditor>>("currentWaypointEditorsVariable").Value);
        (float angle, Vector3 axis) = (waypoint.objectLocations[part].angle, waypoint.objectLocations[part].axis.getVector());
        SceneRefs.instance.rteRotationHandle.ActualBeginDrag.Invoke();
        builder.PivotsManager.SelectedPivot.transform.localRotation = Quaternion.Euler(0, 90, 0);
        Player.Step();
        SceneRefs.instance.rteRotationHandle.Drop.Invoke(SceneRefs.instance.rteRotationHandle);
        Get<FrontlineButton>(waypoint.GetComponent<WaypointViewer>(), "duplicateButton").Click();
        Player.RunFrames(3);
        InteractionMoveWaypointEditor copy = waypoints[2];
        Assert.Same(copy, Program.Asset<ScriptableVariable<InteractionMoveWaypointEditor>>("currentWaypointEditorsVariable").Value);
        Assert.NotEqual(angle, waypoint.objectLocations[part].angle);
        Assert.Equal((angle, axis), (copy.objectLocations[part].angle, copy.objectLocations[part].axis.getVector()));

        // A new animation starts with an empty parts list (its lines gone before the scene is).
        Program.Asset<ScriptableEvent>("setEditorStartStateEvent").Event.Invoke();
        Player.Step();
    }

    [Fact]
    public void AngleTrackers_AFullTurnAndAHalfIsCounted_TheUnwrappedAngleKeepsGoing_AndAnAttachedObjectFollows()
    {
        Player.Reset();
        var wheel = new GameObject("wheel");
        var tracker = wheel.AddComponent<FullRotationTracker>();
        var needle = new GameObject("needle");
        var accumulator = new GameObject("gauge").AddComponent<AccumulateValue>();
        accumulator.Init(needle.transform);
        var follower = new GameObject("pointer").AddComponent<AttachTo>();
        follower.AttachedToObject = wheel.transform;
        follower.AttachPos = follower.AttachRot = true;
        follower.PositionOffset = new Vector3(0, 1, 0);
        wheel.transform.position = new Vector3(2, 0, 0);

        for (int step = 1; step <= 54; step++)
        {
            wheel.transform.localRotation = Quaternion.AngleAxis(step * 10f, Vector3.right);
            needle.transform.localRotation = Quaternion.AngleAxis(step * 10f, Vector3.forward);
            Player.Step();
        }
        Assert.Equal(540f, tracker.fullAngle, 1);
        Assert.Equal(540f, accumulator.GetValueZ(), 1);
        Assert.Equal(new Vector3(2, 1, 0), follower.transform.position);
        Assert.Equal(wheel.transform.eulerAngles, follower.transform.eulerAngles);
        // With multipliers on, every enabled axis keeps its own.
        follower.MultyEnable = true;
        follower.Multy = new Vector3(2, 3, 1);
        wheel.transform.rotation = Quaternion.Euler(10, 20, 0);
        Player.Step();
        Assert.True(Vector3.Distance(new Vector3(20, 60, 0), follower.transform.eulerAngles) < 0.01f);
    }
}
