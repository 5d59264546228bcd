/*
 * Runs the remote support page. When the page opens it sends the top bar data and, for guest
 * logins, restyles the call and create-meeting buttons. Guests who press those buttons get a popup
 * asking them to log in instead of the action, while joining a meeting is open to everyone.
 * Creating a meeting first opens the call panel if it is closed, then raises the create event.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using Frontline.PagesSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using Page = SELVEVIK.Data.Page;

public class XRRemoteSupportPageViewer : MonoBehaviour {
    [Header("UI Elements")]
    [SerializeField] private GameObject remoteSupportPagePanel;
    [SerializeField] private FrontlineButton joinMeetingButton;
    [SerializeField] private FrontlineButton createMeetingButton;
    [SerializeField] private FrontlineButton callUserButton;

    [Header("Other")]
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportCallPanelOpen;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    [SerializeField] private PopupsService popupsService;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker openJoinCallPopupEvent;
    [SerializeField] private ScriptableEventInvoker openCallDevicePopupEvent;
    [SerializeField] private ScriptableEventInvoker createMeetingEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;

    private void Awake() {
        InitButtons();
        // The page visibility viewer is expected on the same GameObject; its event fires on every
        // page open, so the top bar is redrawn each time.
        GetComponent<Frontline.PagesSystem.PageVisibilityViewer>().PageOpenedEvent += OnPageOpened;
    }

    private void InitButtons() {
        joinMeetingButton.clicked += OnJoinMeetingButtonClicked;
        createMeetingButton.clicked += OnCreateMeetingButtonClicked;
        callUserButton.clicked += OnCallUserButtonClicked;
    }

    private void OnPageOpened() {
        DrawTopBar();
        SetGuestInterface();
    }

    private void OnCallUserButtonClicked() {
        if(wasLoggedInAsGuest.Value) {
            ShowCantCreatePopup();
            return;
        }

        openCallDevicePopupEvent.Invoke();
    }

    private void OnCreateMeetingButtonClicked() {
        if(wasLoggedInAsGuest.Value) {
            ShowCantCreatePopup();
            return;
        }

        // The panel flag is set before the create event is raised, and only when it is false, so
        // listeners see the panel open and an already open panel is not written again.
        if(!isRemoteSupportCallPanelOpen.Value) {
            isRemoteSupportCallPanelOpen.Value = true;
        }
        createMeetingEvent.Invoke();
    }


    private void OnJoinMeetingButtonClicked() {
        openJoinCallPopupEvent.Invoke();
    }

    private void SetGuestInterface() {
        if(!wasLoggedInAsGuest.Value) {
            return;
        }

        // Only the look changes: the buttons stay clickable, and their click handlers check the
        // guest flag again.
        SetButtonDisabledStyle(callUserButton);
        SetButtonDisabledStyle(createMeetingButton);
    }

    private void SetButtonDisabledStyle(FrontlineButton button) {
        button.onStyle.BackgroundColor = ColorPalette.Type.MaterialBlue280;
        button.ApplyStyle();
    }

    private void DrawTopBar() {
        drawXRTopBarEvent.Invoke(new XRTopBarData {
            Title = "Remote Support",
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowBack = true,
            OnReturnClicked = () => {
                // The back arrow pops one page from the page stack.
                PagesService.GoBack();
            }
        });
    }

    private void ShowCantCreatePopup() {
        PopupData popupData = new() {
            Title = "Unlock Full Access",
            Description = GetShowCantCreatePopupDescription(),
            Links = new List<(string text, string url)> { ("Contactus", "https://vendor.example/contact/") },
            OnLinkClicked = (data) => {
                Application.OpenURL(data.url);
            }
        };

        popupsService.ShowPopup(popupData);
    }

    private static string GetShowCantCreatePopupDescription() {
        // Uses the same "Contactus" key as the link list in ShowCantCreatePopup, so the text and
        // the link entry refer to one link, shown as "Contact us".
        return UIStringUtils.AddLinks(
            "To create a meeting you need to be logged in.\n" +
            "Don't have a user? <link>",

            ("Contactus", "Contact us")
        );
    }
}
