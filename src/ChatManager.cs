/*
 * Singleton MonoBehaviour that runs a one-to-one chat panel. StartChat stores the conversation,
 * resets the child sections, shows the other user's name and avatar, opens the Panel and asks
 * ChatSocketManager to open the chat. The On... methods handle connection and message results:
 * they switch the loading, status, messages, error and comment sections and pass messages to
 * MessagesManager. Send and GetOlderMessages pass user actions to ChatSocketManager.
 */
using System.Collections.Generic;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

public class ChatManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so whichever instance wakes last becomes the global one.
    /// </summary>
    public static ChatManager Instance;

    public TextMeshProUGUI Name;

    public TextMeshProUGUI Initials;
    public Image Avatar;

    public GameObject Loading;
    public GameObject Status;
    public GameObject Messages;
    public GameObject Error;
    public GameObject AddComment;

    public MessagesManager MessagesManager;

    public ChatSocketManager ChatSocketManager;

    public ConversationSchema Conversation;

    void Awake()
    {
        Instance = this;
    }

    public void StartChatWith(AppUser contact)
    {
        // Builds a two-member conversation with an empty guid, holding the contact and the active
        // user.
        var conversation = new ConversationSchema { ConversationGuid = "", Users = new List<AppUser>() };
        conversation.Users.Add(contact);
        conversation.Users.Add(ApplicationConfig.ActiveUser);

        StartChat(conversation);
    }

    public void StartChat(ConversationSchema conversation)
    {
        Conversation = conversation;

        // Reset before connecting, so sections from the last conversation are hidden and the
        // comment box is shown again.
        ResetComponent();
        SetData(conversation.GetOtherUser());

        GetComponent<Panel>().OpenPanel();
        // Loading stays visible until OnConnectedToChat or OnFailedToConnect hides it.
        Loading.SetActive(true);

        ChatSocketManager.OpenChat();
    }

    public void ResetComponent()
    {
        Status.SetActive(false);
        Messages.SetActive(false);
        Error.SetActive(false);
        AddComment.SetActive(true);
        MessagesManager.ResetComponent();
    }

    public void SetData(AppUser contact)
    {
        Name.text = contact.GetFullName();
        Functions.SetAvatar(contact, Avatar, Initials);
    }

    public void Send(string message)
    {
        ChatSocketManager.Send(message);
    }

    /// <summary>
    /// The spinner takes the place of the load-more button until OnGotOlderMessages restores it.
    /// </summary>
    public void GetOlderMessages()
    {
        ChatSocketManager.GetOlderMessages();
        MessagesManager.Spinner.SetActive(true);
        MessagesManager.Button.SetActive(false);
    }

    public void OnGotOlderMessages(List<ChatMessageSchema> messages)
    {
        MessagesManager.AddMessages(messages);
        MessagesManager.Spinner.SetActive(false);
        MessagesManager.Button.SetActive(true);
    }

    public void SetConnectivity(bool isConnected)
    {
        Status.GetComponent<TextMeshProUGUI>().text = isConnected ? "Connected" : "Not Connected";
    }

    public void OnFailedToConnect()
    {
        // On failure only the error section is shown, and commenting is disabled.
        Loading.SetActive(false);
        Error.SetActive(true);
        AddComment.SetActive(false);
    }

    public void OnConnectedToChat(List<ChatMessageSchema> messages, string conversationGuid)
    {
        // Status and messages are only revealed once connected. Error stays as ResetComponent left
        // it.
        Loading.SetActive(false);
        Status.SetActive(true);
        Messages.SetActive(true);

        MessagesManager.AddMessages(messages);
    }

    public void OnMessageAdded(ChatMessageSchema message)
    {
        MessagesManager.AddMessages(message);
    }
}
