using SELVEVIK;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// Part 037's pointer on the twin's parts in the twin scene as the start builds it: the headset's
/// extract panel turns extraction on through the extract manager, a held part follows the pointer,
/// and the panel's return button puts the parts back (ExtractManager, ExtractTool); a hovered part
/// names itself in the tooltip (ToolTipManager).
/// </summary>
public class Part037PartsPointerTests
{
    /// <summary>The start's twin scene with a model of a housing and a seal loaded into it.</summary>
    private static GameObject LoadTwinWithSeal()
    {
        TestHost.LoadTwinScene();
        Player.SetScreen(800, 600);
        // The twin's loading puts the model in the scene with its zero state, as the importer does.
        var zero = Part037Host.Add<ZeroStateManager>("Pump", ("ResetOnStart", false));
        Part037TwinRuntimeTests.Part("Housing", zero.transform, Vector3.zero);
        GameObject seal = Part037TwinRuntimeTests.Part("Seal", zero.transform, new Vector3(0, 1, 0));
        zero.RuntimeSetup();
        Object.FindObjectOfType<SceneObjectsLoader>().GetAllSceneManagers();
        UIData.Instance.SceneData.MainModel = zero.gameObject;
        Player.RunFrames(3);
        return seal;
    }

    [Fact]
    public void TheExtractPanelTurnsExtractOn_AHeldPartFollowsThePointer_AndReturnAllPutsItBack()
    {
        GameObject seal = LoadTwinWithSeal();

        // The headset's menu: its extract toggle opens the extract panel, whose toggle turns extract on.
        VRManager.Instance.ShowVRMenu(true);
        var panel = Object.FindObjectOfType<XRExtractPanelViewer>();
        Object.FindObjectOfType<XRDigitalTwinMainMenuViewer>().transform.Find("extractToggle").GetComponent<FrontlineButton>().Click();
        TestHost.Get<FrontlineButton>(panel, "toggleExtractButton").Click();
        Player.Step();
        Assert.True(ExtractManager.Instance.IsExtractEnabled);
        Assert.True(seal.GetComponent<InteractableObject>().CanExtract);

        // Hovered, pressed and dragged with the mouse: the seal follows the pointer on its plane.
        Player.SetMouse(new Vector2(400, 300));
        seal.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        Player.RunFrames(2);
        Player.PressMouseButton(0);
        seal.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        Player.RunFrames(3);
        Player.SetMouse(new Vector2(500, 300));
        Player.RunFrames(3);
        Player.ReleaseMouseButton(0);
        seal.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        Player.RunFrames(3);
        Assert.True(seal.transform.localPosition.x > 0.1f, seal.transform.localPosition.ToString());
        Assert.Same(seal.GetComponent<ExtractTool>(), ExtractManager.Instance.ActiveDragPart);

        TestHost.Get<FrontlineButton>(panel, "returnAllButton").Click();
        Player.RunFrames(2);
        Assert.Equal(new Vector3(0, 1, 0), seal.transform.localPosition);
        Assert.Null(ExtractManager.Instance.ActiveDragPart);
    }

    [Fact]
    public void AHoveredPartNamesItselfInTheTooltipAtThePointer_AndLeavingItClearsIt()
    {
        GameObject seal = LoadTwinWithSeal();
        var tooltip = SELVEVIK.RuntimeManagment.ToolTipManager.Instance;
        // The 3D settings' tooltips switched on (the settings panel starts them off while no twin is open).
        Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isTooltipActive").Value = true;

        Player.SetMouse(new Vector2(420, 310));
        seal.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        Player.Step();
        Assert.Equal("Seal", tooltip.TooltipHolder.text);
        Assert.True(tooltip.TooltipHolder.gameObject.activeSelf);
        Assert.Equal(new Vector3(420, 310, 0), tooltip.transform.position);

        seal.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        Player.Step();
        Assert.Equal("", tooltip.TooltipHolder.text);
        Assert.False(tooltip.TooltipHolder.gameObject.activeSelf);
    }
}
