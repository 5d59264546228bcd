/*
 * Shows a chat history newest first, with date rows. AddMessages merges the messages already shown
 * with the new ones and drops duplicate ids. It then clears the list and rebuilds it by send time,
 * adding a date row whenever the day changes. During the rebuild it tracks the oldest message,
 * whose id GetOldestMessageId supplies for loading older pages. After each rebuild the button and
 * spinner are moved to the end of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using SELVEVIK.Tools;

public class MessagesManager : MonoBehaviour
{
    public GameObject MessagePrefab;
    public GameObject DatePrefab;
    public RectTransform ContentList;
    public Color MyColor;
    public Color OthersColor;
    public DateTime LastInstantiatedDate;

    public GameObject Button;
    public GameObject Spinner;
    public ChatMessageSchema OldestMessage;

    public void ClearMessages()
    {
        // Destroys only children tagged ChatListContent, and leaves other objects under
        // ContentList in place.
        ContentList
            .GetComponentsInChildren<Transform>()

            //each one has tag and it isn't a sprite mask
            .Where(t => t.tag == "ChatListContent")
            .ToList()
            .ForEach(t => Destroy(t.gameObject));

        // MaxValue makes the first message added after a clear always get a date row.
        LastInstantiatedDate = DateTime.MaxValue;

        OldestMessage = null;
    }

    public void AddMessages(ChatMessageSchema newMessageList)
    {
        AddMessages(new List<ChatMessageSchema> { newMessageList });
    }

    public void AddMessages(List<ChatMessageSchema> newMessageList)
    {
        if (newMessageList.Count > 0 && !Button.activeSelf)
        {
            Button.SetActive(true);
        }

        // Example: shown A and B plus new B and C gives A, B, C, and the second B logs an error.
        var fullMessageList = new List<ChatMessageSchema>();
        ContentList
            .GetComponentsInChildren<MessageData>()
            .Select(m => m.Message)
            .Concat(newMessageList)
            .ToList()
            .ForEach(m => AddMessageToList(m, fullMessageList));

        ClearMessages();

        // OrderBy followed by Reverse gives newest first, so each date row lands just before that
        // day's messages.
        fullMessageList
            .OrderBy(m => m.MessageSentTime)
            .Reverse()
            .ToList()
            .ForEach(m => AddMessage(m));

        //Send Buttons back to the top of the list
        Button.transform.SetAsLastSibling();
        Spinner.transform.SetAsLastSibling();
    }

    void AddMessageToList(ChatMessageSchema message, List<ChatMessageSchema> messageList)
    {
        // Matches on _id and keeps the first copy, which is the one already displayed.
        if (!messageList.Exists((lastMassage) => lastMassage._id == message._id))
        {
            messageList.Add(message);
        }
        else
        {
            Debug.LogError("Duplicated Message ID");
        }
    }

    private void AddMessage(ChatMessageSchema message)
    {
        SetDatePrefab(message.MessageSentTime);
        SetOldestMessage(message);

        var newMessage = GameObject.Instantiate(MessagePrefab, ContentList).GetComponent<MessageData>();
        newMessage.Set(message);
    }

    public void SetOldestMessage(ChatMessageSchema message)
    {
        if (OldestMessage == null || message.MessageSentTime < OldestMessage.MessageSentTime)
        {
            OldestMessage = message;
        }
    }

    void SetDatePrefab(DateTime messageSentTime)
    {
        // Adds a row only when the day is earlier than the last row's day, so with newest-first
        // input each day gets exactly one row.
        if (messageSentTime.Date < LastInstantiatedDate)
        {
            var date = GameObject.Instantiate(DatePrefab, ContentList).GetComponent<TextMeshProUGUI>();
            date.text = Functions.GetDate(messageSentTime);
            LastInstantiatedDate = messageSentTime.Date;
        }
    }

    public string GetOldestMessageId()
    {
        // Returns an empty string when no message is shown, which GetOlderMessages treats as
        // nothing to load.
        return OldestMessage != null? OldestMessage._id : "";
    }

    public void ResetComponent()
    {
        Button.SetActive(false);
        Spinner.SetActive(false);
        ClearMessages();
    }
}
