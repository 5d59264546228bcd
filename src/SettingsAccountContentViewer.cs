/*
 * Account page of the settings panel. Each time the page is enabled, it hides the manage-account
 * button and the workspace-switch holder for guest logins. It then shows the active user's name,
 * email and avatar. Both buttons only raise scriptable events; the work of managing the account or
 * logging out is done by whatever listens to those events.
 */
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Events;

public class SettingsAccountContentViewer : SettingsCategory
{
    [Header("Account")]
    [SerializeField] private TeldazoText accountNameText;
    [SerializeField] private TeldazoText accountEmailText;
    [SerializeField] private TeldazoText accountNameInitials;
    [SerializeField] private TeldazoCustomImage accountAvatarImage;

    [SerializeField] private TeldazoButton manageAccountButton;

    [SerializeField] private TeldazoButton logoutButton;

    [SerializeField] private GameObject switchWorkspaceHolder;

    [SerializeField] private ScriptableEventInvoker onManageAccountClicked;
    [SerializeField] private ScriptableEventInvoker onLogoutClicked;

    protected override void Awake()
    {
        base.Awake();
        InitEvents();
    }

    private void OnEnable()
    {
        // Visibility is re-evaluated on every enable, so a change between guest and full login
        // shows up the next time the page opens.
        manageAccountButton.gameObject.SetActive(!ApplicationConfig.IsLoggedAsGuest);
        switchWorkspaceHolder.SetActive(!ApplicationConfig.IsLoggedAsGuest);
        AppUser user = ApplicationConfig.ActiveUser;

        // A user with an empty name leaves the name, email and avatar from the previous display
        // unchanged.
        if (string.IsNullOrEmpty(user.Name))
        {
            return;
        }

        accountNameText.text = user.Name;
        accountEmailText.text = user.Email;

        // Functions.SetAvatar receives both the image and the initials text and fills them from
        // the user.
        Functions.SetAvatar(user, accountAvatarImage, accountNameInitials);
    }

    private void InitEvents()
    {
        // The handlers are attached once in Awake. The SetActive calls in OnEnable do not attach
        // them again.
        manageAccountButton.clicked += onManageAccountClicked.Invoke;
        logoutButton.clicked += LogOut;
    }

    private void LogOut()
    {
        onLogoutClicked.Invoke();
    }
}
