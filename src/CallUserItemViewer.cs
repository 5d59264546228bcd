/*
 * Shows one user row with name, avatar, workspace label and call and email buttons, and forwards
 * button clicks with the drawn user. Draw refreshes a shared UserIconData instance before handing
 * it to the icon viewer. It also decides button visibility from the device type and the hover
 * state kept by the pointer handlers.
 */
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class CallUserItemEvents
{
    public Action<AppUser> OnCallUserClicked;
    public Action<AppUser> OnSendMailClicked;
}

public class CallUserItemViewer : Viewer<AppUser, CallUserItemEvents>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] FrontlineText userName;
    [SerializeField] FrontlineButton callButton;
    [SerializeField] FrontlineButton emailInvitationButton;   
    [SerializeField] Viewer<UserIconData, NoEvents> userIcon;
    [SerializeField] GameObject userWorkspaceHolder;
    [SerializeField] FrontlineText userWorkspaceText;
    
    
    private string userId;
    private AppUser myUser;
    public bool showEmailInvitationButton = false;
    /// <summary>
    /// Set by the pointer handlers, so a redraw while the pointer is over the row keeps the buttons
    /// shown.
    /// </summary>
    private bool isHover;
    /// <summary>
    /// Made with the item, since the list draws an item as soon as it makes it, before its Start.
    /// </summary>
    private UserIconData userIconData = new();
    
    public override void Draw(AppUser data)
    {
        myUser = data;
        userId = data.id;
        userName.text = data.GetFullName();
        gameObject.name = userName.text;

        UpdateIconData(data);
        userIcon.Draw(userIconData);

        DrawUserWorkspace(data);
        
        // On a headset the buttons always stay visible; elsewhere they are visible only while the
        // pointer is over the row.
        if (ApplicationConfig.IsHeadset())
        {
            ShowButtons();
            return;
        }

        if (isHover)
        {
            ShowButtons();
            return;
        }

        HideButtons();
    }

    private void UpdateIconData(AppUser data)
    {
        userIconData.Initials = data.GetInitials();
        userIconData.HasOnlineIndication = data.HasOnlineData;
        userIconData.IsOnline = data.IsOnline;
        userIconData.IsGuest = ApplicationConfig.IsLoggedAsGuest;
        userIconData.BackgroundColor = data.AvatarBackground.GetColor();
        userIconData.IconUrl = data.UserIcon;
        userIconData.UserId = userId;
        userIconData.OnlineStatusColor = GetStatusColor(data);
        // Writes a new icon URL back into the drawn AppUser object, so later draws of that same
        // user use it.
        userIconData.ChangeUrlCallback = newUrl =>
        {
            data.UserIcon = newUrl;
        };
    }

    /// <summary>
    /// Offline users get the offline palette colour; online users get the online success colour.
    /// </summary>
    private Color GetStatusColor(AppUser data)
    {
        if (!data.IsOnline)
        {
            return UIThemeManager.GetColorPaletteItem(ColorPalette.Type.OfflineUser).Normal.Color;
        }

        return UIThemeManager.GetColorPaletteItem(ColorPalette.Type.OnlineSuccess).Normal.Color;
    }

    private void DrawUserWorkspace(AppUser data)
    {
        // The label is hidden when the user has no workspace or is in the active domain, so it
        // shows only for users from another workspace.
        if (String.IsNullOrEmpty(data.Workspace) || data.Workspace == ApplicationConfig.ActiveDomain)
        {
            userWorkspaceHolder.SetActive(false);
            return;
        }

        userWorkspaceHolder.SetActive(true);
        userWorkspaceText.text = data.Workspace;
    }

    protected override void InitEvents()
    {
        // The handlers read myUser when clicked, so they always send the user from the latest
        // Draw.
        callButton.clicked += () => { events.OnCallUserClicked?.Invoke(myUser); };
        emailInvitationButton.clicked += () => { events.OnSendMailClicked?.Invoke(myUser); };
    }

    private void ShowButtons()
    {
        callButton.gameObject.SetActive(true);
        // The email button appears only when showEmailInvitationButton is set; the call button
        // appears whenever buttons are shown.
        emailInvitationButton.gameObject.SetActive(showEmailInvitationButton);
    }

    private void HideButtons()
    {
        callButton.gameObject.SetActive(false);
        emailInvitationButton.gameObject.SetActive(false);
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = true;
        ShowButtons();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = false;
        HideButtons();
    }
}
