// Stand-in for the mobile screen-bars plug-in (ScreenBars): there is no phone status bar here, so
// the visibility the code sets is only held.
public static class ScreenBars
{
    public static bool statusBarVisible { get; set; } = true;
}
