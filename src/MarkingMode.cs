/// <summary>
/// The marking tool a screen press uses in a remote-support call; SetMarkingType takes its number.
/// </summary>
public enum MarkingMode
{
    Pin,
    Beacon,
    Draw,
    Photo
}
