/// <summary>
/// The source of a video feed offered in a remote-support call: a camera, the desktop or a screen
/// of it, a phone's screen, an application window, or none.
/// </summary>
public enum FeedType
{
    None,
    Camera,
    Desktop,
    Screen,
    MobileScreen,
    Application
}
