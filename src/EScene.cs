/// <summary>
/// The scenes SceneConnector.ChangeScene loads, by their build index: the workspaces scene is the
/// one after the login (index 1, where LoginManager and SwitchWorkspacePanel go).
/// </summary>
public enum EScene
{
    Workspaces = 1
}
