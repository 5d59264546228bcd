/*
 * Serializable room chat message: sender, text, optional file, type tags, UTC timestamp and
 * project item. MessageId defaults to ChatMessage.
 */
using System;
using SELVEVIK.Data;
using UnityEngine;

[Serializable]
public class RoomChatMessageData
{
    public ChatSender Sender;
    public string MessageText;
    public FileSchema AttachedFile;
    public RoomChatMessageType messageType;
    public string MessageDataType;
    public DateTime UTCTimestamp;
    public ChatProjectItemData ProjectItemData;
    public SupportARMessageType MessageId = SupportARMessageType.ChatMessage;

}
