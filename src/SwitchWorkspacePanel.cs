/*
 * Lets a signed-in user move to another workspace. Each time the panel is enabled it requests the
 * user's domains and lists the active ones other than the current workspace, plus the expired
 * ones; a choice goes to OnSelectDomainInPopup. That method makes the choice active at once,
 * remembers the previous workspace, and leaves the outcome to LoginManager. On success the user
 * logs in again and scene 1 reloads; an expired or failed workspace restores the previous one and
 * fetches the list again. On mobile the panel's layout helpers are removed and its rects are
 * expanded through MainSceneLayoutController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.NetworkManagement.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BestHTTP;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Tools;
using SELVEVIK.Static;

public class SwitchWorkspacePanel : DomainChooseScreen
{
    private string selectedDomain;
    
    public event Action OnPanelClosed;
    public event Action OnWorkspaceChanged;
    
    public GameObject expiredDomainPopup;
    [SerializeField] private FrontlineButton closeButton;
    
    /// <summary>
    /// Workspace that was active before the last selection; ResetDomainPanel restores it when the
    /// selection is rejected.
    /// </summary>
    private Workspace previousDomain;

    [SerializeField]
    private RectTransform panelTransform;
    
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;

    private Coroutine getDomainTimeoutCo;
    
    protected void OnEnable()
    {
        base.OnEnable();
        // Runs on every enable, so reopening the panel after ClosePopup fetches a fresh domain
        // list.
        GetDomain();
    }

    private void Start()
    {
        closeButton.ResetEvents();
        closeButton.clicked += ClosePopup;

        if (SELVEVIK.Static.ApplicationConfig.IsMobile())
        {
            SetMobileView();
        }
    }

    
    public void ClosePopup()
    {
        OnPanelClosed?.Invoke();
        this.gameObject.SetActive(false);
    }


    void SetMobileView()
    {
        var copyRectSizeScript = panelTransform.GetComponent<CopyRectSize>();
        if (copyRectSizeScript)
        {
            // DestroyImmediate removes the component now rather than at the end of the frame, so
            // it is gone before the expansion that follows.
            DestroyImmediate(copyRectSizeScript);
        }

        MainSceneLayoutController.ExpandRectTransform(GetComponent<RectTransform>());

        var contentSizeFitter = panelTransform.GetComponent<ContentSizeFitter>();
        if (contentSizeFitter)
        {
            DestroyImmediate(contentSizeFitter);
        }

        MainSceneLayoutController.ExpandRectTransform(panelTransform);

        var frontlineImage = panelTransform.GetComponent<FrontlineImage>();
        if (frontlineImage)
        {
            frontlineImage.Radius = UIRadiuses.Type.None;
        }
    }
    
    private IEnumerator DoInSecs(float seconds, UnityAction action)
    {
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }

    //------------ Handle domain change
    private void GetDomain()
    {
        // The timeout only logs an error and does not cancel the request; the handle is stopped in
        // the Finally block of SwitchWorkspace.
        getDomainTimeoutCo = StartCoroutine(DoInSecs(5, () => { Debug.LogError("Get domains timed out"); }));

        var userData = new LoginNetworkManager.DomainGetData();
        userData.email = ApplicationConfig.ActiveUser.Email;
        userData.password = null;

        LoginNetworkManager.GetDomains(userData).Then((res) =>
            {
                // A missing or empty list returns without calling SetDomains, so the list already
                // shown is left unchanged.
                if (res.domainsDisplayedNames == null || res.domainsDisplayedNames.Count == 0)
                    return;

                
                var activeWorkspaces = new List<Workspace>();
                // Status 0 counts as active and 1 as expired; any other status is left out of both
                // lists. The current workspace is dropped from the active list by a
                // case-insensitive name match, e.g. "Team" matches "team".
                foreach (var data in res.domainsDisplayedNames.Where(data => data.Statues == 0))
                {
                    if (data.Workspace.ToLower() != activeWorkspace.Value.Name.ToLower())
                    {
                        activeWorkspaces.Add(new Workspace(data.Workspace, data.WorkspaceDisplayedName));
                    }
                }
                
                var expiredWorkspaced = res.domainsDisplayedNames
                    .Where(data => data.Statues == 1)
                    .Select(data => new Workspace(data.Workspace, data.WorkspaceDisplayedName))
                    .ToList();

                
                SetDomains(activeWorkspaces, expiredWorkspaced, OnSelectDomainInPopup, null, userData.email);
            }).Fail(() => { })
            .Finally(() =>
            {
            });
    }

    private void SwitchWorkspace()
    {
        if (Singleton<RemoteConnectionManager>.HasInstance)
        {
            Singleton<RemoteConnectionManager>.Instance.EndCall();
        }

        // Login runs with empty credentials; the Finally block reloads scene 1, stops the timeout
        // coroutine and closes the panel whether the login succeeds or fails.
        LoginNetworkManager.Login("", "", false).
            Then((response) =>
            {
                // The new workspace is written to PlayerPrefs only when login succeeds.
                PlayerPrefs.SetString("LastDomain", activeWorkspace.Value.Name);
                PlayerPrefs.SetString("LastDomainDisplay", activeWorkspace.Value.DisplayName);
                PlayerPrefs.Save();

                OnWorkspaceChanged?.Invoke();
            })
            .Fail((response) => { Debug.LogError(((HTTPResponse) response).Message); })
            .Finally(() =>
            {
                SceneConnector.Instance.ChangeScene(1, false, null, false, null, null, true);
                StopCoroutine(getDomainTimeoutCo);

                isSettingsPanelOpen.Value = false;
                gameObject.SetActive(false);
            });
    }


    private void OnFailedToGetDomain()
    {
        Debug.Log("Problem getting domain");
        ResetDomainPanel();
    }

    private void OnSelectedExpiredWorkspace()
    {
        PopupWindowsManager.OpenMessagePopup("Workspace Expired",
            "It seems that your workspcace has expired. If you would like to re-activate it, please contact us", null);
        Debug.Log("expired workspace");
        ResetDomainPanel();
    }

    private void ResetDomainPanel()
    {
        Debug.Log("Reseting panel");
        // Undoes the changes made in OnSelectDomainInPopup, then requests the list again.
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = previousDomain.Name;
        ApplicationConfig.ActiveDomain = previousDomain.Name;
        activeWorkspace.Value = previousDomain;
        GetDomain();
    }

    //sets it as the active domain
    private void OnSelectDomainInPopup(Workspace workspace, UnityAction action)
    {
        selectedDomain = workspace.Name;
        // previousDomain must be captured before activeWorkspace is overwritten, or a rejected
        // selection could not be undone.
        previousDomain = activeWorkspace.Value;
        activeWorkspace.Value = workspace;
        Functions.instance.SaveWorkspace(workspace);
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = workspace;
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = selectedDomain;
        ApplicationConfig.ActiveDomain = selectedDomain;
        
        UnityAction OnSuccess = () => { SwitchWorkspace(); };

        UnityAction OnFailed = () => { OnFailedToGetDomain(); };

        UnityAction OnExpiredWorkspace = () => { OnSelectedExpiredWorkspace(); };

        // The three callbacks are handed to LoginManager, which decides which outcome applies.
        LoginManager.Instance.OnWorkspaceSelected(OnSuccess, OnExpiredWorkspace, OnFailed);
    }
}
