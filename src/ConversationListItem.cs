using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Tools;

/// <summary>
/// One row in the conversation list; it keeps its conversation so that it can be opened again.
/// </summary>
public class ConversationListItem : MonoBehaviour
{
    public TextMeshProUGUI Initials;
    public TextMeshProUGUI UserName;
    public Image Avatar;
    public TextMeshProUGUI LastMessage;
    public TextMeshProUGUI Time;

    private ConversationSchema conversation;

    //Init All the details needed to be shown to the user in this user's list item
    public void Init(ConversationSchema conversation)
    {
        this.conversation = conversation;

        //Set Avatar Color & letter
        Functions.SetAvatar(conversation.GetOtherUser(), Avatar, Initials);

        //Set User Name
        UserName.text = conversation.GetOtherUser().GetFullName(true);

        LastMessage.text = "asdf";

        Time.text = "12:34";
    }

    public void StartChat()
    {
        ContactsManager.Instance.StartChat(conversation);
    }
}
