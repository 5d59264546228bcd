using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Tools;

/// <summary>
/// One row in the contact list; it keeps its user so that search and the chat and call buttons can
/// work from it.
/// </summary>
public class ContactListItem : MonoBehaviour
{
    public TextMeshProUGUI Initials;
    public TextMeshProUGUI UserName;
    public TextMeshProUGUI UserEmail;
    public Image Avatar;

    public AppUser Contact;

    //Init All the details needed to be shown to the user in this user's list item
    public void Init(AppUser thisContactInfo)
    {
        Contact = thisContactInfo;

        //Set Avatar Color & letter
        Functions.SetAvatar(thisContactInfo, Avatar, Initials);

        //Set User Name
        UserName.text = thisContactInfo.GetFullName(true);

        //Set User Email
        UserEmail.text = thisContactInfo.Email;
    }

    /// <summary>
    /// Hands the chat off to ContactsManager, which passes it on to the chat view.
    /// </summary>
    public void StartChat()
    {
        ContactsManager.Instance.StartChatWith(Contact);
    }

    public void StartCall()
    {
        RemoteConnectionManager.Instance.CallUser(Contact);
    }
}
