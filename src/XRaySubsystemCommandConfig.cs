/*
 * Carries the active device and whether X-ray is on for an X-ray command.
 */
using SELVEVIK.RuntimeManagment;

public struct XRaySubsystemCommandConfig
{
    public Device activeDevice;
    public bool isXRayOn;
}
