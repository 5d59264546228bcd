/*
 * Drives the remote support page: Draw shows the device ID in three groups and, for guest
 * sessions, restyles the action buttons as disabled. Clicks on join and on the users list go
 * straight to RemoteSupportPageEvents. Call, create and schedule clicks first pass a guest check
 * and then a PermissionsManager check, and show a popup instead of raising the event when either
 * fails. wasLoggedInAsGuest is read again at each click, so a guest is blocked even if the styling
 * has not been refreshed since the last Draw.
 */
using System;
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.Input;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using InnovationJam.UI.ScriptableData;

/// <summary>
/// Callbacks the page raises; each is invoked with ?. so any of them may be left unassigned.
/// </summary>
public class RemoteSupportPageEvents
{
    public Action OnRemoteSupportJoinMeetingClick;
    public Action OnRemoteSupportCallADeviceClick;
    public Action OnRemoteSupportCreateMeetingClick;
    public Action OnScheduleMeeting;
    public Action OnOpenUsersListClicked;
}

public class RemoteSupportPageViewer : Viewer<RemoteSupportPageData, RemoteSupportPageEvents>
{
    [SerializeField] private FrontlineButton RemoteSupportJoinMeeting;
    [SerializeField] private FrontlineButton RemoteSupportCallADevice;
    [SerializeField] private FrontlineButton RemoteSupportCreateMeeting;
    [SerializeField] private FrontlineButton scheduleMeetingButton;
    [SerializeField] private FrontlineButton UsersListButton;
    [SerializeField] private FrontlineText DeviceIdText;
    [SerializeField] private PopupsService popupsService;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;

    /// <summary>
    /// Not serialized; Start looks it up as the FrontlineButton on or above DeviceIdText, so the
    /// whole device ID label works as a copy button.
    /// </summary>
    private FrontlineButton DeviceIdButton;

    void Start()
    {
        DeviceIdButton = DeviceIdText.GetComponentInParent<FrontlineButton>();
        // Copies the shown ID without the grouping spaces, e.g. "123 456 789" becomes "123456789".
        DeviceIdButton.clicked += () => { GUIUtility.systemCopyBuffer = DeviceIdText.text.Replace(" ", ""); };
        // Unity defers Destroy to the end of the frame, and afterwards the field compares equal to
        // null, which the null check in InitEvents relies on.
        Destroy(UsersListButton.gameObject);
    }

    public override void Draw(RemoteSupportPageData data)
    {
        // DeviceId must have at least 9 characters or Substring throws, and anything after the
        // ninth character is not shown. Example: "123456789" is displayed as "123 456 789".
        DeviceIdText.text = data.DeviceId.Substring(0, 3) + " " +
                            data.DeviceId.Substring(3, 3) + " " +
                            data.DeviceId.Substring(6, 3);

        // Guest styling is reapplied on every Draw, after the ID text is set.
        SetGuestInterface();
    }

    protected override void InitEvents()
    {
        RemoteSupportJoinMeeting.clicked += () => events.OnRemoteSupportJoinMeetingClick?.Invoke();
        RemoteSupportCallADevice.clicked += OnCallADeviceClicked;
        // Uses Unity's bool conversion on the object, so an unassigned button is skipped.
        if (RemoteSupportCreateMeeting)
        {
            RemoteSupportCreateMeeting.clicked += OnStartMeetingClicked;
        }

        scheduleMeetingButton.clicked += OnScheduleMeetingClicked;
        if (UsersListButton != null)
        {
            UsersListButton.clicked += () => events.OnOpenUsersListClicked?.Invoke();
        }
    }

    /// <summary>
    /// Only the look changes: the buttons stay interactable, and the click handlers below are what
    /// actually stop a guest. Nothing here restores the normal style for a non-guest session.
    /// </summary>
    private void SetGuestInterface()
    {
        if (!wasLoggedInAsGuest.Value)
        {
            return;
        }

        // May run after Start has destroyed this button, so it is only hidden while it still
        // exists.
        if (UsersListButton != null)
        {
            UsersListButton.gameObject.SetActive(false);
        }
        SetButtonDisabledStyle(RemoteSupportCallADevice);
        // Unlike the call and schedule buttons, this one is optional, so it is only styled when it
        // is assigned in the scene.
        if (RemoteSupportCreateMeeting)
        {
            SetButtonDisabledStyle(RemoteSupportCreateMeeting);
        }
        SetButtonDisabledStyle(scheduleMeetingButton);
    }

    private void SetButtonDisabledStyle(FrontlineButton button)
    {
        // The colour is written into the button's on style, and ApplyStyle is called afterwards so
        // the new background takes effect.
        button.onStyle.BackgroundColor = ColorPalette.Type.DisabledUnselected;
        button.ApplyStyle();
    }

    void OnScheduleMeetingClicked()
    {
        // The guest check comes first, so a guest sees the sign-in popup rather than a permission
        // message.
        if (wasLoggedInAsGuest.Value)
        {
            ShowCantCreatePopup();

            return;
        }

        if (PermissionsManager.CanScheduleRemoteSupportMeeting())
        {
            events.OnScheduleMeeting?.Invoke();
        }
        else
        {
            popupsService.ShowMessage("Permission required",
                "You don't have permissions to call a device");
        }
    }

    void OnCallADeviceClicked()
    {
        if (wasLoggedInAsGuest.Value)
        {
            ShowCantCreatePopup();

            return;
        }

        if (PermissionsManager.CanCallADevice())
        {
            events.OnRemoteSupportCallADeviceClick?.Invoke();
        }
        else
        {
            popupsService.ShowMessage("Permission required",
                "You don't have permissions to call a device");
        }
    }

    void OnStartMeetingClicked()
    {
        if (wasLoggedInAsGuest.Value)
        {
            ShowCantCreatePopup();

            return;
        }

        if (PermissionsManager.CanCreateRemoteSupportMeeting())
        {
            events.OnRemoteSupportCreateMeetingClick?.Invoke();
        }
        else
        {
            popupsService.ShowMessage("Permission required",
                "You don't have permissions to create a meeting");
        }
    }

    /// <summary>
    /// The "Contactus" label is the same key the description passes to AddLinks. Clicking the link
    /// opens the tuple's second item, the URL, through Application.OpenURL.
    /// </summary>
    private void ShowCantCreatePopup()
    {
        var data = new SELVEVIK.Data.PopupData()
        {
            Title = "Unlock Full Access",
            Description = GetShowCantCreatePopupDescription(),
            Links = new List<(string label, string url)> { ("Contactus", "https://company.example/contact/") },
            OnLinkClicked = link => Application.OpenURL(link.Item2)
        };

        popupsService.ShowPopup(data);
    }

    private static string GetShowCantCreatePopupDescription()
    {
        // AddLinks receives the key "Contactus" with the display text "Contact us"; the
        // description text contains a <link> placeholder.
        return UIStringUtils.AddLinks("To create a meeting you need to be logged in.\nDon't have a user? <link>",
            ("Contactus", "Contact us"));
    }
}
