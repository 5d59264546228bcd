/*
 * Holds chat data in two shapes. Conversation and ChatMessage keep senders as string ids and media
 * as FileSchema lists. The Schema classes nest full AppUser objects and keep media as a string.
 * Conversation.Update derives the last-update time and preview text from the final message,
 * looking up the sender when that message has no text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using Microsoft.CognitiveServices.Speech;

[Serializable]
public class Conversation
    {
        public string ConversationName;
        public string Owner;
        public string ConversationSharedGuid;
        public string ConversationGuid;
        public string[] AdminRef;
        public List<string> Users;
        public List<ChatMessage> ChatMessages;
        public DateTime LastUpdate;
        public string LastMessageText;

        public void Update()
        {
            // An empty message list leaves LastUpdate and LastMessageText unchanged.
            if (ChatMessages.Count > 0)
            {
                ChatMessage lastChatMessage = ChatMessages[ChatMessages.Count - 1];
                LastUpdate = lastChatMessage.MessageReceivedTime;
                // Only an empty string counts as a media message here.
                if (lastChatMessage.MessageText != "")
                {
                    LastMessageText = lastChatMessage.MessageText;
                }
                else
                {
                    // This runs asynchronously, so LastMessageText keeps its old value until the
                    // user lookup resolves, and nothing is set if it never does.
                    UserNetworkManager.GetUserById(lastChatMessage.Sender).Then(user =>
                    {
                        LastMessageText = GetLastMessageString(user, lastChatMessage);
                    });
                }
            }
        }

        /// <summary>
        /// Only the first attachment is checked: FileType "video" gives "Video", "image" gives
        /// "Image", and any other type gives "Document".
        /// </summary>
        public string GetLastMessageString(AppUser user, ChatMessage lastMessage)
        {
            switch (lastMessage.MessageMedia[0].FileType.ToString())
            {
                case "video":
                    return "Video";
                case "image":
                    return "Image";
            }

            return "Document";
        }
    } 
    
    [Serializable]
    public class ChatMessage
{
    public string ConversationGuid;
    public int MessageType;
    public string Sender;
    public string Recipient;
    
    public string MessageText;
    public DateTime MessageSentTime;
    public DateTime MessageReceivedTime;
    public List<FileSchema> MessageMedia;
    
    public bool WasRead;
}

[Serializable]
public class ConversationSchema 
{
    public string Owner;
    public string ConversationName;
    public string ConversationSharedGuid;
    public string ConversationGuid;
    public List<string> AdminRef;
    public List<AppUser> Users;
    public List<ChatMessageSchema> ChatMessages;
    public List<LastReadSchema> LastReadSchema;
    public DateTime LastUpdate;

    /// <summary>
    /// Returns the first user for whom IsActiveUser is false, or null when every user is active.
    /// </summary>
    public AppUser GetOtherUser()
    {
        return Users.FirstOrDefault(user => !user.IsActiveUser());
    }
}

[Serializable]
public class ChatMessageSchema
{
    public string _id;
    public string ConversationGuid;
    public int MessageType;
    public AppUser Sender;
    public string Recipient;
    public string MessageText;
    public DateTime MessageSentTime;
    public DateTime MessageReceivedTime;
    /// <summary>
    /// A single string here, unlike the FileSchema list in ChatMessage.
    /// </summary>
    public string MessageMedia;
    public string LastMessageText;
}

[Serializable]
public class LastReadSchema
{
    public string UserId;
    /// <summary>
    /// Holds a whole ChatMessageSchema rather than an id string.
    /// </summary>
    public ChatMessageSchema MessageId;
}
