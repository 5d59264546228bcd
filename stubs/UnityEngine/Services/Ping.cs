// Stand-in for the Unity engine (UnityEngine.Ping): one ICMP echo through .NET, sent when the object is
// made; isDone turns true when it answers or fails, time is the round trip in ms (-1 on failure).
namespace UnityEngine
{
    public sealed class Ping
    {
        private volatile bool done;
        private int roundTrip = -1;

        public Ping(string address)
        {
            Send(address);
        }

        public bool isDone => done;
        public int time => roundTrip;

        /// <summary>Releases the ping; the answer, when it comes, is no longer read.</summary>
        public void DestroyPing()
        {
        }

        private async void Send(string address)
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    var reply = await ping.SendPingAsync(address, 5000).ConfigureAwait(false);
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                    {
                        roundTrip = (int)reply.RoundtripTime;
                    }
                }
            }
            catch (System.Exception)
            {
                roundTrip = -1;
            }
            done = true;
        }
    }
}
