using SELVEVIK.RuntimeManagment;

/// <summary>
/// Turns x-ray on or off for one device through its material manager. Undo puts back the x-ray
/// state the device had before Do.
/// </summary>
public class XRaySubsystemCommand : URBaseCommand
{
    private readonly Device device;
    private readonly bool isXRayOn;
    private bool wasXRayOn;

    public XRaySubsystemCommand(XRaySubsystemCommandConfig config)
    {
        device = config.activeDevice;
        isXRayOn = config.isXRayOn;
    }

    public override void Do()
    {
        wasXRayOn = device.DeviceMaterialManager.IsXrayOn();
        device.DeviceMaterialManager.SetXrayTo(isXRayOn);
    }

    public override void Undo()
    {
        device.DeviceMaterialManager.SetXrayTo(wasXRayOn);
    }
}
