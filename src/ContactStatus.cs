/// <summary>
/// The state of a chat contact link, as the chat server sends it with each Contact.
/// </summary>
public enum ContactStatus
{
    Pending,
    Accepted,
    Blocked
}
