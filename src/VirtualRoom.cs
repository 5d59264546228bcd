/// <summary>
/// Data record for a virtual room holding its ids, name, password settings, project reference and a
/// raw data string.
/// </summary>
public class VirtualRoom
{
    public string _id;
    public string RoomName;
    public string RoomGuid;
    public bool PasswordRequired;
    public string Password;
    public string ProjectRef;
    public string Data;
}
