// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro): NetworkRouter, which
// carries voice over a game network (Photon PUN 2 or Mirror). Those networks are cloud and server
// services that are not here: a registered actor stays unconnected and no voice data is sent.
namespace FrostweepGames.VoicePro
{
    public class NetworkRouter
    {
        private static NetworkRouter _instance;

        public static NetworkRouter Instance => _instance ?? (_instance = new NetworkRouter());

        public INetworkActor Actor { get; private set; }

        public Enumerators.NetworkType NetworkType { get; private set; }

        public void Register(int id, string name, Enumerators.NetworkType networkType)
        {
            Actor = new NetworkActor(id, name);
            NetworkType = networkType;
        }

        public string GetNetworkState() => "Disconnected";

        public string GetConnectionToServer() => "None";

        public string GetCurrentRoomName() => string.Empty;

        /// <summary>How a voice packet is to be sent.</summary>
        public class NetworkParameters
        {
        }

        private class NetworkActor : INetworkActor
        {
            public NetworkActor(int id, string name)
            {
                Id = id;
                Name = name;
            }

            public int Id { get; }

            public string Name { get; }
        }
    }
}
