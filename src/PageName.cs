/// <summary>
/// The main pages the pages controller switches between; the side bar and the side panel draw the
/// selected one. Stored in PlayerPrefs by name.
/// </summary>
public enum PageName
{
    KnowledgeBase,
    RemoteSupport,
    VirtualRoom
}
