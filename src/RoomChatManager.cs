using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Lists;
using UnityEngine;

/// <summary>
/// The chat of a call room: shows the messages peers send, counts those that arrive while the
/// chat is closed, and hands on the clicks on the project items they carry.
/// </summary>
public class RoomChatManager : MonoBehaviour
{
    public static RoomChatManager Instance;

    [Header("Lists")]
    [SerializeField] private ChatMessageListViewer messageList;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isChatOpen;
    [SerializeField] private ScriptableVariable<int> missedMessagesCount;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener resetMissedChatMessagesEvent;

    public Action<ChatProjectItemData> OnProjectItemClicked;
    public Action<ChatProjectItemData> OnAddItemToFavorites;
    public Action<ChatProjectItemData> OnRemoveItemFromFavorites;

    private void Awake()
    {
        Instance = this;

        messageList.OnProjectItemClicked += item => OnProjectItemClicked?.Invoke(item);
        messageList.OnAddItemToFavorites += item => OnAddItemToFavorites?.Invoke(item);
        messageList.OnRemoveItemFromFavorites += item => OnRemoveItemFromFavorites?.Invoke(item);
        resetMissedChatMessagesEvent += ResetMissedMessages;
    }

    private void OnDestroy()
    {
        resetMissedChatMessagesEvent -= ResetMissedMessages;
    }

    /// <summary>
    /// A message from a peer; it counts as missed while the chat is closed.
    /// </summary>
    public void GetNewMessage(RoomChatMessageData message)
    {
        messageList.AddMessage(message);

        if (!isChatOpen.Value)
        {
            missedMessagesCount.Value++;
        }
    }

    public void Clear()
    {
        messageList.AllMessages.Clear();
        missedMessagesCount.Value = 0;
    }

    public void ClosePanel()
    {
        isChatOpen.Value = false;
    }

    private void ResetMissedMessages()
    {
        missedMessagesCount.Value = 0;
    }
}
