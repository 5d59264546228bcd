// Stand-in for BestMQTT's callback delegates.
using BestMQTT.Packets;
using BestMQTT.Packets.Builders;

namespace BestMQTT
{
    public enum ClientStates
    {
        Initial,
        TransportConnecting,
        TransportConnected,
        Connected,
        Disconnecting,
        Disconnected
    }

    public delegate void OnConnectedDelegate(MQTTClient client);

    public delegate void OnDisconnectDelegate(MQTTClient client, DisconnectReasonCodes reasonCode, string reasonMessage);

    public delegate void OnStateChangedDelegate(MQTTClient client, ClientStates oldState, ClientStates newState);

    public delegate void OnErrorDelegate(MQTTClient client, string error);

    public delegate ConnectPacketBuilder ConnectPacketBuilderDelegate(MQTTClient client, ConnectPacketBuilder builder);

    public delegate void SubscriptionMessageDelegate(MQTTClient client, SubscriptionTopic topic, string topicName, ApplicationMessage message);

    public delegate void SubscriptionAcknowledgementDelegate(MQTTClient client, SubscriptionTopic topic, SubscribeAckReasonCodes reasonCode);
}
