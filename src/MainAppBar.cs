/*
 * Builds the main top bar: it shows the active user's name and generated icon, picks which logo
 * and buttons are visible from ApplicationConfig, and routes button clicks to their managers.
 * Start builds a list of dropdown actions ordered by position. CustomizeSettings then removes
 * options from the dropdown and from that list together, so OnDropdownOptionSelected runs the
 * action at the same index as the chosen option.
 */
using String = System.String;

using SELVEVIK.Data.Users;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using MaterialUI;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;

public class MainAppBar : MonoBehaviour
{
    public bool showLogo;

    [SerializeField] private TextMeshProUGUI userText;
    [SerializeField] private Transform iconContainer;
    [SerializeField] private MaterialDropdown dropdown;
    [SerializeField] private Button recorderBtn;
    [SerializeField] private Button notificationsBtn;
    [SerializeField] private TextMeshProUGUI titleText;

    public bool useUpperCase;

    [SerializeField] private GameObject logoLong;
    [SerializeField] private GameObject logoShort;
    /// <summary>
    /// Kept in step with dropdown.optionDataList by remdropdownOption, which removes the same index
    /// from both.
    /// </summary>
    private List<Action> dropDownActions;

    [SerializeField] ScriptableEventInvoker requestSendLogsEvent;

    public Dictionary<int, Action> dropdownEvents = new Dictionary<int, Action>();

    private void Start()
    {
        // The out argument replaces any inspector-assigned invoker with the looked-up one before
        // its Invoke is captured below.
        GlobalScriptableData.TryToGetScriptableEventInvoker("Request Send Logs Event", out requestSendLogsEvent);

        dropdownEvents[0] = OpenAcountSettings;
        dropdownEvents[1] = RefsHolder.instance.versionUi.ShowVer;
        dropdownEvents[2] = requestSendLogsEvent.Invoke;
        dropdownEvents[3] = PostLoginManager.Instance.ChangeWorkspaceWithPopup;
        dropdownEvents[4] = PostLoginManager.Instance.exitApp;
        dropdownEvents[5] = PostLoginManager.Instance.GotoLoadingScene;
        // Built before CustomizeSettings runs, since that removes entries from this list by index.
        dropDownActions = dropdownEvents.Values.ToList();

        SetFromUser();
        CustomizeSettings();

        // This permission check and CustomizeSettings both only hide the recorder button, so it
        // stays visible only when both allow it.
        if (!ApplicationConfig.ActiveUser.HavePermission("view_recorder"))
        {
            recorderBtn.gameObject.SetActive(false);
        }

        // logo
        if (showLogo)
        {
            // IsBigLayout switches the long and short variants in opposite directions, so with
            // both assigned only one shows.
            if (logoLong != null)
            {
                logoLong.SetActive(ApplicationConfig.IsBigLayout);
            }
            if (logoShort != null)
            {
                logoShort.SetActive(!ApplicationConfig.IsBigLayout);
            }
        }
        else
        {
            logoLong.SetActive(false);
            logoShort.SetActive(false);
        }
    }


    private void CustomizeSettings()
    {
        if (!ApplicationConfig.ShowRecordingTool)
        {
            recorderBtn.gameObject.SetActive(false);
        }

        if (!ApplicationConfig.ShowExitBtns)
        {
            remdropdownOption("Quit App");
        }

        if (ApplicationConfig.IsLoggedAsGuest)
        {
            notificationsBtn.gameObject.SetActive(false);
            remdropdownOption("Account Settings");
            remdropdownOption("Switch Workspace");
        }
    }

    /// <summary>
    /// Finds the first option whose text matches exactly and takes its index before removing it.
    /// Example: with the match at position 4, the dropdown and dropDownActions both lose entry 4,
    /// and the former entry 5 moves to 4 in each. A missing option only logs a warning.
    /// </summary>
    private void remdropdownOption(string optName)
    {
        OptionData recorderOption = dropdown.optionDataList.options.FirstOrDefault(opt => opt.text == optName);
        int index = dropdown.optionDataList.options.IndexOf(recorderOption);
        if (recorderOption != null)
        {
            dropdown.RemoveData(recorderOption);
            dropDownActions.RemoveAt(index);
        }
        else
        {
            Debug.LogWarning("Can't find Recorder option");
        }
    }

    private void SetFromUser()
    {
        userText.text = ApplicationConfig.ActiveUser.GetFullName(true);
        var user = ApplicationConfig.ActiveUser;

        // Anchors stretched to 0..1 with zero size and position make the generated icon fill
        // iconContainer.
        RectTransform rectTransf = (RectTransform)TaskController.Instance.GenUserIcon(user, iconContainer, null).transform;

        rectTransf.anchoredPosition = Vector2.zero;
        rectTransf.anchorMin = Vector2.zero;
        rectTransf.anchorMax = Vector2.one;
        rectTransf.sizeDelta = Vector2.zero;
    }

    public void OnNotificationClick()
    {
        RefsHolder.instance.notificationsManager.OpenWindow(true);
    }

    public void OnRecorderClick()
    {
        RefsHolder.instance.recordingManager.onRecordingPanelToggle();
    }
    public void OnHelpdeskClick()
    {
        HelpdeskManager.ShowHelpdesk(true);
    }

    public void OnDropdownOptionSelected(int opt)
    {
        // Indexes outside the remaining actions are ignored.
        if (opt >= 0 && opt < dropDownActions.Count)
        {
            dropDownActions[opt]();
        }

    }

    public void SetTitle(string title)
    {
        titleText.text = title;
        if (useUpperCase)
        {
            titleText.text = titleText.text.ToUpper();
        }
    }

    private void OpenAcountSettings()
    {
        // Chooses the dev or production login host, then opens its account-settings page through
        // Application.OpenURL with the device id and application token as query parameters.
        String loginDomain = ApplicationConfig.IsDev() ? "login.dev.portal.example" : "login.portal.example";
        Application.OpenURL("https://" + loginDomain + "/account-settings?hideTop=1&deviceId_v2=" + ApplicationConfig.DeviceId +
            "&token=" + ApplicationConfig.ApplicationToken);
    }
}
