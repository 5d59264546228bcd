/*
 * Maps each login-scene state to a loading toast. Start looks up the shared toast viewer. Draw
 * fills one reused data object with a message, shows or hides the toast through SetData, then
 * redraws it. States the switch does not list leave the previous text and visibility in place.
 */
using UnityEngine;

public class LoginSceneLoadingViewer : Viewer<LoginSceneState, NoEvents>
{
    private Viewer<LoadingToastPopupData, LoadingToastPopupEvents> loadingPanelViewer;
    private LoadingToastPopupData data;

    // Start is called before the first frame update
    void Start()
    {
        loadingPanelViewer = ViewersManager.GetViewer<LoadingToastPopupViewer>();
    }

    public override void Draw(LoginSceneState state)
    {
        // The data object is created on the first Draw and reused afterwards, so SetData changes
        // the same instance that is later passed to the toast's Draw.
        if(data == null)
        {
            data = new LoadingToastPopupData();
        }
        switch (state)
        {
            case LoginSceneState.CheckingForUpdates:
                SetData("Checking for Updates", true);
                break;
            case LoginSceneState.WaitingForUser:
                // WaitingForUser clears the text and hides the toast, since no loading is in
                // progress.
                SetData("", false);
                break;
            case LoginSceneState.GettingDomains:
                SetData("Loading Available Workspaces", true);
                break;
            case LoginSceneState.LoggingIn:
                SetData("Signing in, please wait", true);
                break;
        }
        // Unity's object truth check skips the redraw when the toast viewer is null or destroyed.
        if (loadingPanelViewer)
        {
            loadingPanelViewer.Draw(data);
        }
    }

    private void SetData(string text, bool isVisible)
    {
        data.Text = text;

        if (loadingPanelViewer)
        {
            loadingPanelViewer.gameObject.SetActive(isVisible);
        }
    }

    protected override void InitEvents()
    {
    }

    public override NoEvents GetEvents()
    {
        return NoEvents.NONE;
    }
}
