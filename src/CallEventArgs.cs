using System;

/// <summary>
/// What happened in a call room, as RemoteSupportManager hands it to ConferenceApp.Call_CallEvent.
/// </summary>
public enum CallEventType
{
    CallAccepted,
    CallEnded,
    Message,
    DataMessage
}

/// <summary>
/// An event of the call room about one peer.
/// </summary>
public abstract class CallEventArgs : EventArgs
{
    public CallEventType Type { get; }
    public ConnectionId ConnectionId { get; }

    protected CallEventArgs(CallEventType type, ConnectionId connectionId)
    {
        Type = type;
        ConnectionId = connectionId;
    }
}

/// <summary>
/// A peer joined the room.
/// </summary>
public class CallAcceptedEventArgs : CallEventArgs
{
    public CallAcceptedEventArgs(ConnectionId connectionId) : base(CallEventType.CallAccepted, connectionId)
    {
    }
}

/// <summary>
/// A peer left the room.
/// </summary>
public class CallEndedEventArgs : CallEventArgs
{
    public CallEndedEventArgs(ConnectionId connectionId) : base(CallEventType.CallEnded, connectionId)
    {
    }
}

/// <summary>
/// A text (JSON) message from a peer.
/// </summary>
public class MessageEventArgs : CallEventArgs
{
    public string Content { get; }

    public MessageEventArgs(ConnectionId connectionId, string content, bool reliable) : base(CallEventType.Message, connectionId)
    {
        Content = content;
    }
}

/// <summary>
/// A binary message from a peer; its first byte tells its kind (4: a high-resolution frame).
/// </summary>
public class DataMessageEventArgs : CallEventArgs
{
    public byte[] Content { get; }
    public double TimeStamp;

    public DataMessageEventArgs(ConnectionId connectionId, byte[] content, bool reliable) : base(CallEventType.DataMessage, connectionId)
    {
        Content = content;
    }
}
