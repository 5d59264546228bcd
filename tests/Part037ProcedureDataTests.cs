using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json;
using SELVEVIK.Procedure;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's procedure data and editing aids: the position editor's three number sliders on a
/// part, a recorded transform that another object keeps its offset from, a waypoint row's two-step
/// delete, the scene's static interactions handed to the procedure runtime, and a procedure mode's
/// feature flags as the server sends them.
/// </summary>
public class Part037ProcedureDataTests
{
    private static NumberSlider Axis(string name, Transform parent)
    {
        GameObject axis = TestHost.Child(name, parent, false);
        TestHost.SetField(axis.AddComponent<NumberSlider>(), "text", TestHost.Child("Text", axis.transform).AddComponent<TMP_InputField>());
        axis.SetActive(true);
        return axis.GetComponent<NumberSlider>();
    }

    [Fact]
    public void ThePositionSliders_ShowThePartsPlace_MoveItToATypedValue_AndFollowItWhenItMoves()
    {
        Player.Reset();
        var part = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
        part.localPosition = new Vector3(1, 2, 3);
        var editor = SceneObject<Vector3Slider>("Position", sliders =>
        {
            foreach (string axis in new[] { "x", "y", "z" })
            {
                TestHost.SetField(sliders, axis + "Slider", Axis(axis, sliders.transform));
            }
        });
        int changes = 0;
        editor.onValueChanged += () => changes++;

        editor.MainTarget = part;
        Assert.Equal(new Vector3(1, 2, 3), editor.GetVector());
        Assert.Equal("2.00", editor.transform.Find("y/Text").GetComponent<TMP_InputField>().text);
        Assert.Equal(0, changes);

        // The user types 5 in the x field and leaves it.
        editor.transform.Find("x/Text").GetComponent<TMP_InputField>().onEndEdit.Invoke("5");
        Assert.Equal(new Vector3(5, 2, 3), part.localPosition);
        Assert.Equal(1, changes);

        editor.SetFollowTarget(true);
        part.localPosition = new Vector3(-1, 0, 4);
        Player.Step();
        Assert.Equal(new Vector3(-1, 0, 4), editor.GetVector());
        Assert.Equal(1, changes);
    }

    [Fact]
    public void AnObjectKeepsItsOffsetFromTheRecordedTransform_OnTheDevicesItIsOnFor()
    {
        Player.Reset();
        var recorded = Asset<ScriptableVariable<Transform>>("Main Model Transform");
        var model = SceneObject<TransformRecorderOnce>("Model", recorder => TestHost.SetField(recorder, "transformToRecord", recorded)).transform;
        SceneObject<TransformRecorderOnce>("Second Model", recorder => TestHost.SetField(recorder, "transformToRecord", recorded));
        Assert.Same(model, recorded.Value);

        var label = SceneObject<TransformPositionSetter>("Label", setter =>
        {
            TestHost.SetField(setter, "recordedTransform", recorded);
            TestHost.SetField(setter, "positionToSet", new Vector3(0, 1, 0));
            TestHost.SetField(setter, "desktop", true);
        }).transform;
        var phoneOnly = SceneObject<TransformPositionSetter>("Phone Label", setter =>
        {
            TestHost.SetField(setter, "recordedTransform", recorded);
            TestHost.SetField(setter, "mobilePhone", true);
        });
        model.position = new Vector3(2, 0, 0);
        Player.RunFrames(2);

        Assert.Equal(new Vector3(2, 1, 0), label.position);
        Assert.True(phoneOnly == null, "a setter not on for desktops is removed");
        model.position = new Vector3(2, 0, 5);
        Player.Step();
        Assert.Equal(new Vector3(2, 1, 5), label.position);
    }

    [Fact]
    public void AWaypointIsDeletedOnlyOnceTheDeleteIsConfirmed()
    {
        Player.Reset();
        AppManagers();
        var row = SceneObject<WaypointViewer>("Waypoint", viewer =>
        {
            TestHost.SetField(viewer, "deleteButton", Toggle("Delete", viewer.transform));
            TestHost.SetField(viewer, "editButton", Toggle("Edit", viewer.transform));
            TestHost.SetField(viewer, "numberTicker", SceneObject<NumberTicker>("Duration", null, viewer.transform));
            FrontlineInputField name = TestHost.Child("Name", viewer.transform).AddComponent<FrontlineInputField>();
            name.placeholder = TestHost.Child("Placeholder", name.transform).AddComponent<FrontlineText>();
            TestHost.SetField(viewer, "nameInputField", name);
        });
        int deleted = 0;
        var names = new List<string>();
        WaypointEvents events = row.GetEvents();
        events.OnDeleteWaypoint += () => deleted++;
        events.OnNameChanged += names.Add;
        row.Draw(new WaypointData { Name = "Lift cover", PlaceholderName = "Waypoint 1", duration = 2f });
        var confirm = TestHost.Get<FrontlineButton>(row, "deleteConfirmationButton");
        Assert.False(confirm.gameObject.activeSelf);
        Assert.Empty(names);

        TestHost.Get<FrontlineButton>(row, "deleteButton").Click();
        Assert.True(confirm.gameObject.activeSelf);
        Assert.Equal(0, deleted);
        TestHost.Get<FrontlineButton>(row, "deleteButton").Click();
        Player.RunFrames(30);
        Assert.False(confirm.gameObject.activeSelf);

        TestHost.Get<FrontlineButton>(row, "deleteButton").Click();
        confirm.Click();
        Assert.Equal(1, deleted);
    }

    [Fact]
    public void TheScenesStaticInteractions_AreHandedToTheProcedureAsStepsOfTheirIds()
    {
        Player.Reset();
        TestHost.FreshDataFolder();
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.ThreeDSceneName);
        Player.RunFrames(3);
        ApplicationConfig.RuntimeProjectRef = "p-pump";
        int opened = 0;
        var openValve = new UnityEvent();
        openValve.AddListener(() => opened++);
        // The scene's list, as its author filled it in.
        StaticInteractions statics = StaticInteractions.Instance;
        statics.StaticInteractionsList.Add(new StaticInteraction { name = "Open valve", ID = "open-valve", OnActivate = openValve, OnDeactivate = new UnityEvent() });
        statics.StaticInteractionsList.Add(new StaticInteraction { name = "Close valve", ID = "close-valve", OnActivate = new UnityEvent(), OnDeactivate = new UnityEvent() });

        List<InteractiveIOUI> steps = StaticInteractions.Instance.AddStaticInteractions();

        Assert.Equal(new[] { ("Open valve", "open-valve"), ("Close valve", "close-valve") }, steps.Select(step => (step.InteractiveIORef.ActionName, step.InteractiveIORef.InteractiveStepID)));
        Assert.All(steps, step => Assert.Same(statics.transform, step.transform.parent));
        Assert.Equal(ApplicationConfig.ProjectKey, steps[0].InteractiveIORef.ProjectRef);
        steps[0].OnActivate.Invoke();
        Assert.Equal(1, opened);
    }

    [Fact]
    public void AProceduresModeFromTheServer_KeepsTheDefaultOfEveryFlagItLeavesOut()
    {
        var mode = JsonConvert.DeserializeObject<ThreeDProceduresMod>("{\"Name\":\"Exam\",\"Features\":{\"IS_TEST\":true,\"ALLOW_BACK\":false,\"isUnselectable\":true,\"FAIL_SCORE\":70}}");

        Assert.Equal("Exam", mode.Name);
        Assert.True(mode.Features.IS_TEST);
        Assert.False(mode.Features.ALLOW_BACK);
        Assert.True(mode.Features.IS_UNSELECTABLE);
        Assert.Equal(70f, mode.Features.FAIL_SCORE);
        Assert.True(mode.Features.SHOW_CUE);
        Assert.Equal(3, mode.Features.SHOW_HINT_AFTER_X_TRIES);
        Assert.Contains("\"isUnselectable\":true", JsonConvert.SerializeObject(mode.Features));
        Assert.True(ThreeDProceduresMod.Default.Features.AWAIT_USER_INPUT);
    }
}
