using SELVEVIK;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's ways of moving the user's view: flying the desktop camera with the keys
/// (FreeFlight), turning the headset's rig in steps about the head (VrPlayerRotator), and keeping
/// a camera's part of the screen across when something else changes it (VrCameraExtender).
/// </summary>
public class Part037MovingTheViewTests
{
    [Fact]
    public void HeldKeysFlyTheCameraRigForward_ButNotWhileAFieldHasTheFocus()
    {
        Player.Reset();
        var rig = new GameObject("Camera Rig");
        var view = new GameObject("Main Camera") { tag = "MainCamera" };
        view.transform.SetParent(rig.transform, false);
        view.AddComponent<Camera>();
        var events = new GameObject("Event System").AddComponent<EventSystem>();
        new GameObject("Free Flight").AddComponent<FreeFlight>();

        Player.PressKey(KeyCode.W);
        Player.RunFrames(30);
        Player.ReleaseKey(KeyCode.W);
        Player.RunFrames(2);
        Vector3 flown = rig.transform.position;
        Assert.True(flown.z > 0.1f, flown.ToString());
        Assert.Equal(0f, flown.x, 4);

        events.SetSelectedGameObject(new GameObject("Search Field"));
        Player.PressKey(KeyCode.W);
        Player.RunFrames(30);
        Player.ReleaseKey(KeyCode.W);
        Assert.Equal(flown, rig.transform.position);
    }

    [Fact]
    public void HoldingTheTurnTurnsTheRigAboutTheHeadInSteps_UntilThatDirectionIsLetGo()
    {
        Player.Reset();
        var rig = new GameObject("MRTK Camera Rig");
        var head = new GameObject("VR Camera");
        head.transform.SetParent(rig.transform, false);
        head.transform.localPosition = new Vector3(1, 1.7f, 0);
        var rotator = new GameObject("VR Player Rotator").AddComponent<VrPlayerRotator>();
        rotator.UserHead = head.transform;
        rotator.VRPlayer = rig.transform;
        rotator.RotateAmount = 30;
        rotator.RotateTime = 0.2f;
        rotator.OnRoatate = new UnityEvent();
        rotator.OnRoatateState = new UnityEventBool();
        Player.Step();

        rotator.OnRotateStart(1);
        Player.RunFrames(16);
        rotator.OnRorateEnd(-1);
        Assert.True(rotator.IsRotateing);
        rotator.OnRorateEnd(1);
        Player.RunFrames(30);

        Assert.Equal(60f, rig.transform.eulerAngles.y, 1);
        Assert.Equal(new Vector3(1, 1.7f, 0), head.transform.position);
        Assert.Null(rig.transform.parent);
    }

    [Fact]
    public void ACamerasKeptRectIsPutBackWhenItsSideOrWidthIsChanged_ButNotForItsHeight()
    {
        Player.Reset();
        var camera = new GameObject("VR Camera").AddComponent<Camera>();
        var keeper = camera.gameObject.AddComponent<VrCameraExtender>();
        keeper.RectToKeep = new Rect(0.5f, 0, 0.5f, 1);
        keeper.ForceRect = true;
        Player.Step();
        Assert.Equal(keeper.RectToKeep, camera.rect);

        camera.rect = new Rect(0, 0, 1, 1);
        Player.Step();
        Assert.Equal(keeper.RectToKeep, camera.rect);

        camera.rect = new Rect(0.5f, 0, 0.5f, 0.5f);
        Player.Step();
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 0.5f), camera.rect);
    }
}
