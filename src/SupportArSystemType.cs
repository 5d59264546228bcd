/// <summary>
/// What kind of device sends a remote-support video feed; it decides how the receiver shows the
/// frames (flipped, mirrored) and which marking tools apply.
/// </summary>
public enum SupportArSystemType
{
    NONE,
    ImageOnly,
    MobileAR,
    ARWithHistory,
    ARHeadset,
    A6,
    Application,
    BackCamera,
    FrontCamera
}
