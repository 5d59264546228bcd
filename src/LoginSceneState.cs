/// <summary>
/// The login scene's loading states, each drawn by LoginSceneLoadingViewer as the loading toast's
/// text; only WaitingForUser leaves the login UI usable.
/// </summary>
public enum LoginSceneState
{
    WaitingForUser,
    CheckingForUpdates,
    GettingDomains,
    LoggingIn
}
