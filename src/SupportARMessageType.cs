/// <summary>
/// The MessageId of the data messages exchanged in a remote-support call; the receiver peeks at it
/// to pick the record to deserialize. The numbered records (MarkerInfo 2, DrawMarkerMessage 3,
/// CommandMessage 4, the frame list 8, TranslationMessage 10) carry these values.
/// </summary>
public enum SupportARMessageType
{
    CameraFeed = 1,
    ARData = CameraFeed,
    Marker = 2,
    DrawMarker = 3,
    Command = 4,
    ChatMessage = 5,
    HighResFeedSnap = 6,
    RemotePeerSettings = 7,
    MultiSupportARFrameInformation = 8,
    MultiARData = MultiSupportARFrameInformation,
    Freeze = 9,
    TranscriptionMessage = 10
}

/// <summary>
/// MessageId values that records of another class take on: a MarkerInfo sent as a drawing.
/// </summary>
public static class MessageType
{
    public const int CreateDraw = (int)SupportARMessageType.DrawMarker;
}
