using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's procedure page on the headset in the twin scene as the start builds it: closed when
/// the headset's menus come up, and out of the way while the model is placed in AR during a
/// procedure (XRProcedurePageViewer).
/// </summary>
public class Part037XrProcedurePageTests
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
}
