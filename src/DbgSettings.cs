/// <summary>
/// Debug switches that the debug menu (LoggerMgr) turns on and off at run time; all start off.
/// </summary>
public static class DbgSettings
{
    /// <summary>
    /// The updater shows its window and the application stays open after an update is installed.
    /// </summary>
    public static bool dbgUpdater;

    /// <summary>
    /// PostLoginManager does not start polling the server for data after login.
    /// </summary>
    public static bool disableDataPoll;
}
