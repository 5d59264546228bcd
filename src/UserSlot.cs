/*
 * Shows one user as a list row. Set fills the avatar, name label and GameObject name from the user
 * and wires the e-mail invitation button. Pointer enter shows the call and invitation buttons on a
 * tinted background, and pointer exit hides them and restores white. Disabling the slot applies
 * the same hidden state as pointer exit.
 */
using System;
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{    
    [SerializeField] Image avatar;
    [SerializeField] TextMeshProUGUI userName;
    [SerializeField] FrontlineButton callButton;
    [SerializeField] FrontlineButton emailInvitationButton;
    [SerializeField] TextMeshProUGUI userAcronyms;
    [SerializeField] Image background;
    public AppUser user;

    /// <summary>
    /// This is read back from the label, so it holds the full-name-or-guest text written by Set.
    /// </summary>
    public string Name => userName.text;
    public void Set(AppUser user, Action<AppUser> OnClick = null)
    {
        userAcronyms.text = "";
        this.user = user;
        Functions.SetAvatar(user, avatar, userAcronyms);
        userName.text = user.GetFullNameOrGuest();       
        gameObject.name = $"User Slot - {userName.text}";
        emailInvitationButton.ResetEvents();
        emailInvitationButton.clicked += OnSendEmailClicked;
        // When a click handler is passed, it replaces the e-mail subscription made above.
        if (OnClick != null)
        {            
            emailInvitationButton.ResetEvents();
            // The lambda captures this call's user, so the handler passes the user the slot held
            // when Set ran.
            emailInvitationButton.clicked += () => OnClick(user);
        }
            
    }

    private void OnSendEmailClicked()
    {
        SupportARMeetingManager.Instance.SendInvitationLink(user);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        callButton.gameObject.SetActive(true);
        emailInvitationButton.gameObject.SetActive(true);
        background.color = new Color(0.84f, 0.86f, 0.93f, 1);
    }

    void OnDisable()
    {
        // The buttons are hidden when the slot is disabled, so it does not come back in the
        // hovered state.
        Disable();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Disable();
    }
    
    private void Disable()
    {
        callButton.gameObject.SetActive(false);
        emailInvitationButton.gameObject.SetActive(false);
        background.color = Color.white;
    }
}
