/*
 * Validates a proposed workspace name as it is typed, then asks the server whether it can be
 * created. The request data sits in the public data field, which DomainChooseScreen later reads
 * when creation is approved. On a positive answer it fills the verification text with the user
 * email and workspace and opens the verification page. On a negative answer it shows a toast
 * instead.
 */
using System.Text.RegularExpressions;
using SELVEVIK.Data;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewDomainScreen : MonoBehaviour
{
    public TMP_InputField domainNameInput;
    public RegisteManager registeManager;
    public TextMeshProUGUI verificationText;
    public TextMeshProUGUI errText;
    public DomainChooseScreen domainChooseScreen;
    public Button createDomainBtn;

    public LoginNetworkManager.CheckDomainData data = new LoginNetworkManager.CheckDomainData();

    private const string validErr = "Workspace must contain numbers or letter only, and must start with a letter.";
    private const string shortErr = "Workspace must be atleast 3 characters long.";

    public void onDomainTextChange(string domain)
    {
        bool valid = true;
        // The length check comes first, so "ab" gets the short error even though it also fails the
        // pattern.
        if (domain.Length < 3)
        {
            errText.text = shortErr;
            valid = false;
        }
        else if (!Regex.IsMatch(domain, "^[a-zA-Z][a-zA-Z0-9]+$"))
        {
            errText.text = validErr;
            valid = false;
        }

        errText.gameObject.SetActive(!valid);
        // Create stays disabled while the current text is invalid.
        createDomainBtn.interactable = valid;
    }

    public void onCreateBtnClick()
    {
        // Stored in the shared data object, so DomainChooseScreen.onDomainCreateApproveClicked
        // uses this same workspace.
        data.domain = new Workspace(domainNameInput.text);
        data.isNewDomain = true;
        // Disabled for the request; in the empty-name branch it stays disabled until the text
        // changes and onDomainTextChange runs again.
        createDomainBtn.interactable = false;

        // 1 - check empty
        if (!string.IsNullOrEmpty(data.domain.Name))
        {
            // 2 - check domain exists
            LoginNetworkManager.CheckDomain(data)
                .Then(res =>
                {
                    // The server answer is compared as raw text, so only the exact string "false"
                    // counts as refusal.
                    if (res.DataAsText == "false")
                    {
                        ToastManager.Show(string.Format("Unable to create workspace {0}", data.domain), null);
                    }
                    else
                    {
                        string text = "Email: " + domainChooseScreen.domainUser + "\n\n";
                        text += "Workspace: " + (string)data.domain;
                        
                        verificationText.text = text;

                        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.CREATE_NEW_DOMAIN_VERIFICATION, true);
                    }
                })
                .Fail(() =>
                {
                    Debug.LogError("Failed to create domain");
                })
                .Finally( () =>
                {
                    // Runs after both success and failure, so the button is always usable again
                    // once the request ends.
                    createDomainBtn.interactable = true;
                });
        }
        else
        {
            ToastManager.Show("Please enter workspace name", null);
        }
    }

    public void onBackClick()
    {
        LoginPagesManager.instance.LoadBack();
    }

}
