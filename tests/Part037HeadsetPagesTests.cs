using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's pages on the headset: the procedure page in the twin scene as the start builds it,
/// closed when the headset's menus come up and out of the way while the model is placed in AR
/// during a procedure (XRProcedurePageViewer); the VR menu's subsystems content, brought up piece
/// by piece the first time (VRMenu).
/// </summary>
public class Part037HeadsetPagesTests
{
    [Fact]
    public void TheHeadsetsProcedurePageStartsClosed_AndPlacingTheModelDuringAProcedureHidesItUntilPlaced()
    {
        TestHost.LoadTwinScene();
        VRManager.Instance.ShowVRMenu(true);
        Player.Step();
        var page = TestHost.Get<RectTransform>(Object.FindObjectOfType<XRProcedurePageViewer>(), "content").gameObject;
        Assert.False(page.activeSelf);
        Program.Asset<ScriptableVariable<bool>>("isProcedureOpen").Value = true;
        Program.Asset<ScriptableVariable<bool>>("isProcedurePageOpen").Value = true;
        Assert.True(page.activeSelf);

        var placing = Program.Asset<ScriptableVariable<bool>>("isPlacingAr");
        placing.Value = true;
        Assert.False(page.activeSelf);
        placing.Value = false;
        Assert.True(page.activeSelf);
    }

    [Fact]
    public void TheVRMenusSubsystemsComeUpAChildAFrameTheFirstTime_AndAtOnceAfterThat()
    {
        Player.Reset();
        new GameObject("Functions").AddComponent<SELVEVIK.Tools.Functions>();
        GameObject content = TestHost.Child("Subsystems Content", null, false);
        GameObject pump = TestHost.Child("Pump", content.transform);
        GameObject valve = TestHost.Child("Valve", content.transform);
        var menu = new GameObject("VR Menu").AddComponent<VRMenu>();
        TestHost.SetField(menu, "subSystemsContent", content);

        menu.SetSubsystemsContent(true);
        Assert.True(content.activeSelf);
        Assert.False(pump.activeSelf || valve.activeSelf);
        Player.RunFrames(3);
        Assert.True(pump.activeSelf && valve.activeSelf);

        menu.SetSubsystemsContent(false);
        Assert.False(content.activeSelf);
        menu.SetSubsystemsContent(true);
        Assert.True(content.activeSelf && pump.activeSelf);
    }
}
