using System.Net.NetworkInformation;
using Ping = System.Net.NetworkInformation.Ping;
using System.Threading.Tasks;
using UnityEngine;

public static class NetworkConnection
{
    /// <summary>
    /// Returns true only when a single ping answers within 1000 ms; any exception, such as ping
    /// being unsupported, yields false. The setting FRONTLINE_PING_HOST points the ping at another
    /// host (this machine, for the runs and tests here).
    /// </summary>
    public static async Task<bool> HaveInternetConnection()
    {
        try
        {
            Ping myPing = new Ping();
            string host = System.Environment.GetEnvironmentVariable("FRONTLINE_PING_HOST") ?? "8.8.8.8";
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
