/// <summary>
/// Names five XR system kinds, numbered 0 to 4 with ImageOnly first.
/// </summary>
public enum SupportXrSystemType
{
    ImageOnly,
    A6,
    MobileAR,
    ARWithHistory,
    Hololens
}
