/*
 * Picks which loading indicator the login scene shows and whether the main UI accepts input.
 * Checking-for-updates and getting-domains requests store the state and draw it, but while a toast
 * is active the drawing waits in one coroutine until the toast closes; later requests during the
 * wait only change the stored state, so the latest one is drawn. The login indicator draws at once
 * without touching the stored state, and hiding it cancels any wait and returns to the
 * waiting-for-user state.
 */
using System.Collections;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

public class LoginSceneLoadingController : FrontlineUIController
{
    private Viewer<LoginSceneState, NoEvents> viewer;
    [SerializeField] private CanvasGroup      mainUICanvasGroup;
    private LoginSceneState currentState;
    private Coroutine       drawCoroutine;

    private void Start()
    {
        viewer = GetViewer<LoginSceneLoadingViewer>();
    }
    
    public void ShowCheckingForUpdatesIndicator()
    {
        currentState = LoginSceneState.CheckingForUpdates;
        Draw();
    }
    public void ShowGetDomainsIndicator()
    {
        currentState = LoginSceneState.GettingDomains;
        Draw();
    }
    public void ShowLoginIndicator()
    {
        // Drawn immediately and not stored, so a deferred draw still pending shows the stored
        // state instead.
        viewer.Draw(LoginSceneState.LoggingIn);
        SetUIInteractableState(false);
    }
    public void HideLoginIndicator()
    {
        if(drawCoroutine !=null)
        {
            StopCoroutine(drawCoroutine);
            drawCoroutine = null;
        }
        currentState = LoginSceneState.WaitingForUser;
        DrawCurrentState();
    }

    private void DrawCurrentState()
    {
        viewer.Draw(currentState);

        // The UI only accepts input in the waiting-for-user state; every indicator state blocks
        // it.
        bool isUiInteractable = currentState == LoginSceneState.WaitingForUser;
        SetUIInteractableState(isUiInteractable);
    }
    
    private void Draw()
    {
        if (ToastManager.HasInstance && ToastManager.Instance.m_IsActive)
        {
            if (drawCoroutine == null)
            {
                drawCoroutine = StartCoroutine(DrawEnumerator());
            }
        }
        else
        {
            // When a deferred draw is still pending, nothing is drawn now; the pending coroutine
            // draws the stored state.
            if (drawCoroutine == null)
            {
                DrawCurrentState();
            }
        }
        
    }

    IEnumerator DrawEnumerator()
    {
        // The condition is checked every frame and also ends the wait when the toast manager no
        // longer exists.
        yield return new WaitWhile(() => ToastManager.HasInstance && ToastManager.Instance.m_IsActive);
        DrawCurrentState();
        // Cleared after drawing, so the next Draw call can start a new wait.
        drawCoroutine = null;
    }

    private void SetUIInteractableState(bool isInteractable)
    {
        mainUICanvasGroup.interactable = isInteractable;
        // Turning off raycast blocking as well stops pointer events from reaching the group's
        // children.
        mainUICanvasGroup.blocksRaycasts = isInteractable;
    }
}
