/*
 * Holds inspector-editable remoting settings: a target IPv4 address and a connect retry count.
 */
using UnityEngine;

public class HolographicRemotingManager : MonoBehaviour
{
    public  string  IpV4RemotingAddress   = "127.0.0.1";
    public  int     ConnectRetryCount     = 5;
}
