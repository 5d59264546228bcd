/// <summary>
/// The kind of a SocketMessage sent between the members of a room: call signalling, the media
/// socket's control messages, chat and synchronized data.
/// </summary>
public enum MessageId
{
    Init,
    RequestKeyframe,
    ChatMessage,
    UserLeft,
    HeartBeat,
    CallRequested,
    CallStarted,
    CallRejected,
    CallEnded,
    SyncData,
    ChangeUserName
}
