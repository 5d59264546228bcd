/// <summary>
/// One peer of a remote-support call: SID is the peer's socket id on the media socket server, id
/// its number in the conference app (-2 until the conference app gives it one; the frame handler
/// drops frames of such a peer). Local stands for this device itself.
/// </summary>
public class ConnectionId
{
    public static readonly ConnectionId Local = new ConnectionId("Local", -1);

    public string SID;
    public int id;

    public ConnectionId(string sid, int id)
    {
        SID = sid;
        this.id = id;
    }

    public override string ToString()
    {
        return SID + ":" + id;
    }
}
