/*
 * Shows the active user's avatar, name and a dropdown of account actions, and redraws whenever the
 * shared active user variable changes. Awake wires each button only if it is assigned, hides the
 * dropdown, draws the current user and subscribes to later changes. The voice commands toggle and
 * the isVoiceCommandsPanelOpen variable feed each other. The toggle writes the variable, and a
 * change of the variable sets the toggle without notification, so no loop arises. Each dropdown
 * action first closes the dropdown.
 */
using Frontline.PagesSystem;
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using TMPro;

public class UserIconUi : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] FrontlineText userInitials = default;
    [SerializeField] FrontlineCustomImage userImage = default;
    [SerializeField] GameObject guestIcon;
    [SerializeField] GameObject dropdownHolder;
    [SerializeField] FrontlineText UserName;
    [SerializeField] FrontlineButton logOutButton;
    [SerializeField] FrontlineButton exitAppButton;
    [SerializeField] FrontlineButton settingsButton;
    [SerializeField] FrontlineButton userButton;
    [SerializeField] FrontlineButton voiceCommandsButton;
    [SerializeField] FrontlineButton helpButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> isVoiceCommandsPanelOpen;

    private void Awake()
    {
        InitEvents();

        if (logOutButton)
        {
            logOutButton.clicked += CallLogOut;
        }

        if (exitAppButton)
        {
            exitAppButton.clicked += ExitApp;
        }

        if (settingsButton)
        {
            settingsButton.clicked += OpenSettingsPanel;
        }

        if (userButton)
        {
            userButton.clicked += OnClick;
        }

        if (helpButton)
        {
            helpButton.clicked += OnHelpClicked;
        }

        if (voiceCommandsButton)
        {
            voiceCommandsButton.onValueChanged += (val) =>
            {
                isVoiceCommandsPanelOpen.Value = val;
            };
        }

        if (dropdownHolder)
        {
            dropdownHolder.SetActive(false);
        }

        // Draws once now, because the subscription alone would only react to later changes.
        Draw(activeUser.Value);
        activeUser.OnValueChanged += Draw;
    }
    
    private void OnHelpClicked()
    {
        // Opens a fixed help page in the system browser.
        Application.OpenURL("https://helpdesk.example");
    }

    private void InitEvents()
    {
        isVoiceCommandsPanelOpen.Connect(this, OnVoiceCommandsPanelStateChanged);
    }

    private void OnDestroy()
    {
        if (logOutButton)
        {
            logOutButton.clicked -= CallLogOut;
        }

        if (exitAppButton)
        {
            exitAppButton.clicked -= ExitApp;
        }

        if (settingsButton)
        {
            settingsButton.clicked -= OpenSettingsPanel;
        }

        if (userButton)
        {
            userButton.clicked -= OnClick;
        }

        activeUser.OnValueChanged -= Draw;
    }

    public void Draw(AppUser userDetails)
    {
        // SetAvatar fills the image and initials from the user; the visibility of each is set
        // below.
        Functions.SetAvatar(userDetails, userImage, userInitials);

        if (UserName)
        {
            UserName.text = userDetails.GetFullName();
        }

        // Guest state is read from the shared active user, not from the parameter, so drawing
        // another user still follows the active user's guest flag.
        if (activeUser.Value.IsGuest)
        {
            guestIcon.gameObject.SetActive(true);
            userInitials.gameObject.SetActive(false);
            userImage.gameObject.SetActive(false);
            
            if (userButton)
            {
                // Guests show a fixed tooltip instead of an email.
                userButton.SetTooltipOnAndOff("Guest");
            }
        }
        else
        {
            if (userButton)
            {
                userButton.SetTooltipOnAndOff(userDetails.Email);
            }
            
            guestIcon.gameObject.SetActive(false);
            userInitials.gameObject.SetActive(true);
            userImage.gameObject.SetActive(true);
        }

        // Resyncs the toggle on every draw without raising onValueChanged.
        OnVoiceCommandsPanelStateChanged(isVoiceCommandsPanelOpen.Value);
    }

    private void OnVoiceCommandsPanelStateChanged(bool state)
    {
        if (voiceCommandsButton)
        {
            // With notification, the toggle's handler would write the same value back into the
            // variable.
            voiceCommandsButton.SetIsOnWithoutNotify(state);
        }
    }

    private void OnClick()
    {
        dropdownHolder.SetActive(!dropdownHolder.activeSelf);
    }

    private void CallLogOut()
    {
        dropdownHolder.SetActive(false);
        // Logging out sends the app back to the loading scene through the PostLoginManager
        // singleton.
        PostLoginManager.Instance.GotoLoadingScene();
    }

    private void ExitApp()
    {
        dropdownHolder.SetActive(false);
        Application.Quit();
    }

    private void OpenSettingsPanel()
    {
        dropdownHolder.SetActive(false);
        isSettingsPanelOpen.Value = true;
    }
}
