using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's digital twin runtime, in the twin scene as its start builds it: the orbit camera,
/// the model's parts with their zero state, hiding and showing through the undoable commands, the
/// devices and their locations, the parts tree.
/// </summary>
public class Part037TwinRuntimeTests
{
    /// <summary>The global variables the twin scene's scripts look up by name.</summary>
    private static ScriptableObject[] TwinGlobals()
    {
        var block = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        block.name = "Block Camera Movement";
        var procedureOpen = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        procedureOpen.name = "Is Procedure Open Variable";
        var score = ScriptableObject.CreateInstance<Frontline.ScriptableData.Variables.ScriptableIntVariable>();
        score.name = "Active Procedure Score";
        return new ScriptableObject[] { block, procedureOpen, score };
    }

    /// <summary>The orbit rig: its pivot at the origin with the view camera ten units behind it.</summary>
    private static SELVEVIK.RuntimeManagment.camera NewCameraRig()
    {
        Player.SetScreen(800, 600);
        var pivot = new GameObject("Camera Rig");
        pivot.SetActive(false);
        var view = new GameObject("Main Camera") { tag = "MainCamera" };
        view.transform.SetParent(pivot.transform, false);
        view.transform.localPosition = new Vector3(0, 0, -10);
        var rig = pivot.AddComponent<SELVEVIK.RuntimeManagment.camera>();
        rig.MainCamera = view.AddComponent<Camera>();
        rig.LayerMaskOptions = new LayerMask[0];
        rig.ClearFlagsOption = new CameraClearFlags[0];
        rig.ZoomGraph = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        rig.zoom_speed = 1;
        rig.turnspeed = 5;
        rig.yawspeed = 5;
        rig.rightMouseMoveLimit = 1;
        rig.canmove = true;
        Part037Host.WireAssets(rig);
        pivot.SetActive(true);
        return rig;
    }

    [Fact]
    public void TheCameraZoomsWithTheWheel_OrbitsWithTheLeftButton_PansWithTheRight_AndFliesToALocation()
    {
        using var host = new Part037Host(false, TwinGlobals());
        var rig = NewCameraRig();
        Transform view = rig.MainCamera.transform;
        Player.SetMouse(new Vector2(400, 300));
        Player.Step();
        Assert.True(rig.canmove);

        Player.Scroll(new Vector2(0, 5));
        Player.RunFrames(20);
        Assert.True(view.localPosition.z > -10 && view.localPosition.z < -1, "zoomed in: " + view.localPosition.z);

        Player.PressMouseButton(0);
        Player.Step();
        Player.SetMouse(new Vector2(500, 300));
        Player.RunFrames(3);
        Player.ReleaseMouseButton(0);
        Player.RunFrames(20);
        Assert.NotEqual(0f, rig.transform.eulerAngles.y);
        Assert.Equal(Vector3.zero, rig.transform.position);

        Player.PressMouseButton(1);
        Player.Step();
        Player.SetMouse(new Vector2(400, 400));
        Player.RunFrames(10);
        Player.ReleaseMouseButton(1);
        Player.Step();
        Assert.NotEqual(Vector3.zero, rig.transform.position);

        bool arrived = false;
        rig.MoveToLocation(new Vector3(2, 1, 0), new Vector3(20, 90, 0), 3, 0.5f, true, () => arrived = true);
        Assert.False(rig.canmove);
        Assert.True(Player.RunUntil(() => arrived, 120));
        Assert.Equal(new Vector3(2, 1, 0), rig.transform.position);
        Assert.Equal(-3f, view.localPosition.z, 3);
        Assert.True(rig.canmove);
    }

    /// <summary>A part of the model: a unit cube with its own material, under its parent.</summary>
    private static GameObject Part(string name, Transform parent, Vector3 position)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent, false);
        part.transform.localPosition = position;
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };
        part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
        return part;
    }

    [Fact]
    public void TheModelsZeroStateIsCaptured_AndAResetPutsMovedHiddenRepaintedPartsBack()
    {
        using var host = new Part037Host(false, TwinGlobals());
        var model = new GameObject("Pump");
        Transform housing = Part("Housing", model.transform, Vector3.zero).transform;
        Transform seal = Part("Seal", housing, new Vector3(0, 1, 0)).transform;
        Material sealMaterial = seal.GetComponent<MeshRenderer>().sharedMaterial;
        var zero = Part037Host.Add<ZeroStateManager>("Zero State", ("ResetOnStart", false));
        zero.transform.SetParent(null);
        model.transform.SetParent(zero.transform, false);
        zero.RuntimeSetup();
        Player.Step();
        Assert.Equal(new[] { "Zero State", "Pump", "Housing", "Seal" }, zero.AllChildInteractableObject.Select(io => io.name));
        Assert.NotNull(seal.GetComponent<MeshCollider>());
        Assert.Same(zero, ZeroStateManager.ActiveZeroStateManager);

        seal.localPosition = new Vector3(3, 0, 0);
        seal.localEulerAngles = new Vector3(0, 45, 0);
        seal.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "X-Ray" };
        seal.GetComponent<MeshRenderer>().enabled = false;
        seal.gameObject.layer = 9;
        housing.gameObject.SetActive(false);

        ZeroStateManager.ResetAllStates();
        Assert.True(housing.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1, 0), seal.localPosition);
        Assert.Equal(Vector3.zero, seal.localEulerAngles);
        Assert.Same(sealMaterial, seal.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(seal.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0, seal.gameObject.layer);
        Assert.True(seal.GetComponent<InteractableObject>().TestState());
    }
}
