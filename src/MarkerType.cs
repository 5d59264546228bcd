/// <summary>
/// The kind of a placed remote-support marker, as MarkerInfo.MarkerType holds it: the index of its
/// prefab in SupportARManager.MarkerPrefabs (pin 0, beacon 1, drawing 2, text 3).
/// </summary>
public enum MarkerType
{
    Pin,
    Beacon,
    Draw,
    Text
}
