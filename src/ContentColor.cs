/// <summary>
/// Indicates the color a piece of content should be
/// </summary>
public enum ContentColor
{
    /// <summary>
    /// This content should be bright so that it can be seen against a dark background
    /// </summary>
    Bright,

    /// <summary>
    /// This content should be dark so that it can be seen against a bright background.
    /// </summary>
    Dark,

    /// <summary>
    /// This content should be displayed in a disabled color
    /// </summary>
    Disabled,
    
    /// <summary>
    /// Intended for content styled as a link.
    /// </summary>
    Link,
    
    /// <summary>
    /// This content should be displayed in yellow color.
    /// </summary>
    LeaveDeleteNew,

    /// <summary>
    /// Content that warns of a destructive action, such as delete.
    /// </summary>
    Danger,

    /// <summary>
    /// This content should be displayed in red color.
    /// </summary>
    Red,

    /// <summary>
    /// Content of lesser weight, shown muted.
    /// </summary>
    Secondary,

    /// <summary>
    /// Content shown over a bright colour (high perceived brightness).
    /// </summary>
    High,

    /// <summary>
    /// Content shown over a dark colour (low perceived brightness).
    /// </summary>
    Low,

    /// <summary>
    /// Content shown over the theme's background.
    /// </summary>
    OnBackground,
    
    /// <summary>
    /// Set explicitly to -1 so it stays out of the ordinal range used by the other values.
    /// </summary>
    OriginalColor = -1,
}
