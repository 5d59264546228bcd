using System.Net.NetworkInformation;
using Ping = System.Net.NetworkInformation.Ping;
using System.Threading.Tasks;
using UnityEngine;

public static class NetworkConnection
{
    /// <summary>
    /// Returns true only when a single ping answers within 1000 ms; any exception, such as ping
    /// being unsupported, yields false.
    /// </summary>
    public static async Task<bool> HaveInternetConnection()
    {
        try
        {
            Ping myPing = new Ping();
            string host = "8.8.8.8";
            int timeout = 1000;

            PingReply reply = await myPing.SendPingAsync(host, timeout);
            
            
            return reply.Status==IPStatus.Success;
        }
        catch (System.Exception e)
        {
            return false;
        }
    }
}
