/*
 * Declares a network transport that is initialised with an actor and sends bytes with router
 * parameters. It raises an event carrying an actor and bytes, and it reports its state as strings.
 */
using System;

namespace FrostweepGames.VoicePro
{
    public interface INetworkProvider
    {
        event Action<INetworkActor, byte[]> NetworkDataReceivedEvent;

        void Init(INetworkActor networkActor);
        void Dispose();
        void SendNetworkData(NetworkRouter.NetworkParameters parameters, byte[] bytes);
        string GetNetworkState();
        string GetConnectionToServer();
        string GetCurrentRoomName();
    }
}
