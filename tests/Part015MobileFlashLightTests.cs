using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 015: the flashlight service asset a call view asks before it shows its torch button. Here
/// the part stands in for the device's torch: none is reported, and switching it does nothing.
/// </summary>
public class Part015MobileFlashLightTests
{
    [Fact]
    public void TheDeviceReportsNoTorchAndTogglingChangesNothing()
    {
        Player.Reset();
        Frontline.ScriptableData.Services.MobileFlashLightService service =
            ScriptableObject.CreateInstance<SELVEVIK.Modules.MobileFlashLight.MobileFlashLightService>();

        Assert.False(service.FlashLightSupported());
        service.ToggleFlashLight(true);
        Assert.False(service.FlashLightSupported());
    }
}
