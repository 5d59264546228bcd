/*
 * Verifies the user's email with a code and then opens the workspace picker. On success, the
 * workspaces in the response become the invited list passed to DomainChooseScreen, with no active
 * list. Join and create on that screen call back here, which records the chosen workspace and
 * finishes registration.
 */
using BestHTTP;
using SELVEVIK.Data;
using MaterialUI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SELVEVIK.Static;

public class VerifyMailScreen : MonoBehaviour
{
    public TMP_InputField verifyCodeInput;
    public TMP_InputField emailCodeInput;
    public DomainChooseScreen domainChooseScreen;
    public RegisteManager registerManager;
    public FrontlineButton verifyButton;

    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<Workspace> activeWorkspace;

    public void onOpen()
    {
        // Prefills the email from the registration data collected earlier.
        emailCodeInput.text = registerManager.registerUser.email;
    }
    public void onVerifyBtnClick()
    {
        verifyMail();
    }

    public void onDomainJoinClick(Workspace domain, UnityAction action)
    {
        // The active domain and workspace are set before registration, so they hold the chosen
        // workspace whatever doFinalRegister does.
        ApplicationConfig.ActiveDomain = domain.Name;
        activeWorkspace.Value = domain;
        // The false flag marks an existing workspace; the action, which re-enables the picker
        // buttons, is passed on to doFinalRegister.
        registerManager.doFinalRegister(domain.Name, false, action);
        Debug.Log("Clicked domain " + (string)domain);
        
    }


    public void onDomainCreateClick(Workspace domain, UnityAction action)
    {
        ApplicationConfig.ActiveDomain = domain.Name;
        activeWorkspace.Value = domain;
        // Same as joining, but the true flag marks a newly created workspace.
        registerManager.doFinalRegister(domain.Name, true, action);
    }

    void verifyMail()
    {
        LoginNetworkManager.VerifyData data = new LoginNetworkManager.VerifyData();
        data.email = registerManager.registerUser.email;
        data.verificationCode = verifyCodeInput.text;

        // Disabled for the request and re-enabled in Finally after both success and failure.
        verifyButton.interactable = false;
        LoginNetworkManager.VerifyEmail(data)
            .Then(res =>
            {
                // Each returned entry becomes a Workspace built from its name and displayed name.
                List<Workspace> invitedDomains = res.domainsDisplayedNames.Select(w => new Workspace(w.Workspace, w.WorkspaceDisplayedName)).ToList<Workspace>();

                // Null for active domains, so only invited workspaces are listed; this screen's
                // own handlers become the join and create callbacks.
                domainChooseScreen.SetDomains(null, invitedDomains, onDomainJoinClick, onDomainCreateClick, registerManager.registerUser.email);
                LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.DOMAIN_CHOOSE, true);
            })
            .Fail(() =>
            {
                ToastManager.Show("Verification Failed", null);
            })
            .Finally(() =>
            {
                verifyButton.interactable = true;
            });
    }

    public void onBackClick()
    {
        LoginPagesManager.instance.LoadBack();
    }
}
