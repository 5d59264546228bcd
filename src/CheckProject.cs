/*
 * Copies the workspace and project token from fusionInfo into ApplicationConfig at start, then
 * gates scene loading on project access. Check shows a progress dialog and fetches every project
 * the network layer returns. It loads sceneToLoad through loginManager only when one project has a
 * ProjectIdentifier equal to the token. Otherwise, or when the request fails, it writes a message
 * to the login manager's error text, and the final callback hides the dialog whichever branch ran.
 */
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.Static;
using MaterialUI;
using UnityEngine;

public class CheckProject : MonoBehaviour
{
    public LoginManager loginManager;
    public int sceneToLoad;
    public bool debug;
    public FusionInfo fusionInfo;
    
    void Start()
    {
        ApplicationConfig.RuntimeWorkspace = fusionInfo.Workspace;
        ApplicationConfig.RuntimeProjectRef = fusionInfo.ProjectToken;
        
        // In the editor with debug set, the access check is skipped and the scene loads right at
        // start.
        if (debug && Application.isEditor)
        {
            loginManager.LoadScene(sceneToLoad);
        }
    }
    
    public void Check()
    {
        var dialog = DialogManager.ShowProgressLinear("Loading...!", "Loading",
                                                      MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false);
        SELVEVIK.NetworkManager.ProjectNetworkManager.GetAllProjects()
                                                .Then((List<Project> projects) =>
                                                 {
                                                     if (HasAccessToProject(projects))
                                                     {
                                                         loginManager.LoadScene(sceneToLoad);
                                                     }
                                                     else
                                                     {
                                                         PrintToScreen("Failed to access the project");
                                                     }
                                                 })
                                                .Fail(() =>
                                                 {
                                                     PrintToScreen("Error retrieving projects");
                                                 })
                                                .Finally(() =>
                                                 {
                                                     dialog.Hide();
                                                 });
    }

    private void PrintToScreen(string message)
    {
        // With no login manager or no error text assigned, the message is dropped.
        if (loginManager && loginManager.ErrorText)
        {
            loginManager.ErrorText.text = message;
        }
    }

    private bool HasAccessToProject(List<Project> projects)
    {
        // An empty project list yields false, which is reported the same way as no matching
        // project.
        return projects.Any((project) => project.ProjectIdentifier == fusionInfo.ProjectToken);
    }
}
