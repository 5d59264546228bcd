/// <summary>
/// The categories of the media library, one tab each; CustomItems holds the user's own uploads.
/// </summary>
public enum MediaCategoryType
{
    Indicators,
    Tools,
    HandGestures,
    UsedTools,
    CustomItems
}
