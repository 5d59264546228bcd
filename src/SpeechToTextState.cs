/// <summary>
/// What the speech-to-text service should do now: nothing (not in a call), wait (muted), or record.
/// </summary>
public enum SpeechToTextState
{
    Off,
    Waiting,
    Recording
}
