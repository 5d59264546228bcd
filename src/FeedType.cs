/// <summary>
/// The source of a video feed offered in a remote-support call: a camera, a screen of the desktop
/// (Screen is the same, under the name the call's screen picker uses), a phone's screen, an
/// application window, or none.
/// </summary>
public enum FeedType
{
    None,
    Camera,
    Desktop,
    MobileScreen = 4,
    Application = 5,
    Screen = Desktop
}
