/// <summary>
/// The content of a room chat message, for messages that carry no MessageDataType string.
/// </summary>
public enum RoomChatMessageType
{
    text,
    file
}
