/// <summary>
/// Describes a remote peer by name and the AR capability it reports.
/// </summary>
public class RemotePeerSettings
{
    public enum ArCapabilities
    {
        Raycast,
        Plain,
    }
    
    public string PeerName;
    public ArCapabilities PeerArCapabilities;
}
