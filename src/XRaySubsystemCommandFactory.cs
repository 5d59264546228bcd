/// <summary>
/// Makes the x-ray command for a subsystem, so that switching x-ray on a device goes through the
/// undo history.
/// </summary>
public class XRaySubsystemCommandFactory : URBaseCommandFactory<XRaySubsystemCommandFactory, XRaySubsystemCommand, XRaySubsystemCommandConfig>
{
    protected override XRaySubsystemCommand CreateCommand(XRaySubsystemCommandConfig config)
    {
        return new XRaySubsystemCommand(config);
    }
}
