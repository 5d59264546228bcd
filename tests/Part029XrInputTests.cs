using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 029, XR input on the headset's stand-in: the controller's ray (Controller) and the gaze
/// (ControllerRaycaster) hover, press and release what they point at with the engine's mouse
/// messages, and the gaze cursor (Cursur3D) sits where the camera looks.
/// </summary>
public class Part029XrInputTests
{
    /// <summary>A scene object's script that takes the mouse messages.</summary>
    public sealed class MouseMessages : MonoBehaviour
    {
        public readonly List<string> Received = new List<string>();

        private void OnMouseEnter() => Received.Add("Enter");

        private void OnMouseExit() => Received.Add("Exit");

        private void OnMouseDown() => Received.Add("Down");

        private void OnMouseUp() => Received.Add("Up");
    }

    private static MouseMessages NewTarget(Vector3 position)
    {
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.transform.position = position;
        return cube.AddComponent<MouseMessages>();
    }

    [Fact]
    public void Controller_ItsRayHoversWhatItPointsAtAndATapPressesAndReleasesIt()
    {
        Player.Reset();
        MouseMessages valve = NewTarget(new Vector3(0, 0, 3));
        var controller = new GameObject("Controller").AddComponent<Controller>();
        controller.IsMain = true;
        controller.AvailabeLayerMasks = new LayerMask[] { ~0 };
        controller.LazerPointer = new GameObject("Laser").transform;
        Player.Step();
        Assert.Same(controller, Controller.Instance);
        Assert.Equal(new[] { "Enter" }, valve.Received);
        Assert.Equal(2.5f, controller.LazerPointer.localScale.z, 3);

        controller.OnTap();
        Player.Step();
        Assert.Equal(new[] { "Enter", "Down" }, valve.Received);
        Player.RunFrames(40);
        Assert.Equal(new[] { "Enter", "Down", "Up" }, valve.Received);

        controller.transform.eulerAngles = new Vector3(0, 90, 0);
        Player.Step();
        Assert.Equal("Exit", valve.Received[^1]);
        Assert.Null(controller.MouseOverGO);
        Assert.Equal(controller.MaxRayDistance, controller.LazerPointer.localScale.z);
    }

    [Fact]
    public void ControllerRaycaster_TheGazeHoversAndClicksWhatTheCameraLooksAt()
    {
        Player.Reset();
        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        MouseMessages panel = NewTarget(new Vector3(0, 0, 4));
        var raycaster = new GameObject("Gaze").AddComponent<ControllerRaycaster>();
        raycaster.RaycastUI = false;
        raycaster.LayerMaskOptions = new LayerMask[] { ~0 };
        raycaster.RaycastedEndpoint = new GameObject("Endpoint");
        Player.Step();
        Assert.Equal(new[] { "Enter" }, panel.Received);
        Assert.Equal(new Vector3(0, 0, 3.5f), raycaster.RaycastedEndpoint.transform.position);
        Assert.Equal(0.35f, raycaster.RaycastedEndpoint.transform.localScale.x, 3);

        raycaster.OnTap();
        Player.RunFrames(10);
        Assert.Equal(new[] { "Enter", "Down", "Up" }, panel.Received);
    }

    [Fact]
    public void Cursur3D_TheCursorSitsOnWhatTheCameraLooksAtAndFloatsAheadOnAMiss()
    {
        Player.Reset();
        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        NewTarget(new Vector3(0, 0, 5));
        var cursor = new GameObject("Cursor").AddComponent<Cursur3D>();
        cursor.transform.SetParent(cameraObject.transform, false);
        cursor.RaycastUI = false;
        cursor.LayerMaskOptions = new LayerMask[] { ~0 };
        Player.Step();
        Assert.Equal(new Vector3(0, 0, 4.5f), cursor.transform.position);

        cameraObject.transform.eulerAngles = new Vector3(0, 180, 0);
        Player.Step();
        Assert.Equal(new Vector3(0, 0, 10), cursor.transform.localPosition);
    }
}
