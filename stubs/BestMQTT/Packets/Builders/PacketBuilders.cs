// Stand-in for BestMQTT's packet builders: what a connect, subscribe or disconnect sends, set up by
// chained calls and started with Begin...
using BestMQTT.Packets;

namespace BestMQTT.Packets.Builders
{
    public sealed class ConnectPacketBuilder
    {
        internal ConnectPacketBuilder(MQTTClient client)
        {
            Client = client;
        }

        internal MQTTClient Client { get; private set; }

        internal string UserName { get; private set; }

        internal string Password { get; private set; }

        public ConnectPacketBuilder WithUserName(string userName)
        {
            UserName = userName;
            return this;
        }

        public ConnectPacketBuilder WithPassword(string password)
        {
            Password = password;
            return this;
        }
    }

    public sealed class SubscribePacketBuilder
    {
        private readonly MQTTClient m_Client;
        private readonly string m_TopicFilter;
        private SubscriptionMessageDelegate m_MessageCallback;
        private SubscriptionAcknowledgementDelegate m_AcknowledgementCallback;
        private QoSLevels m_MaximumQoS = QoSLevels.ExactlyOnceDelivery;

        internal SubscribePacketBuilder(MQTTClient client, string topicFilter)
        {
            m_Client = client;
            m_TopicFilter = topicFilter;
        }

        /// <summary>Called on the main thread for each message on a matching topic.</summary>
        public SubscribePacketBuilder WithMessageCallback(SubscriptionMessageDelegate callback)
        {
            m_MessageCallback = callback;
            return this;
        }

        /// <summary>Called on the main thread with the broker's answer to the subscription.</summary>
        public SubscribePacketBuilder WithAcknowledgementCallback(SubscriptionAcknowledgementDelegate callback)
        {
            m_AcknowledgementCallback = callback;
            return this;
        }

        public SubscribePacketBuilder WithMaximumQoS(QoSLevels qos)
        {
            m_MaximumQoS = qos;
            return this;
        }

        public void BeginSubscribe()
        {
            m_Client.Subscribe(new SubscriptionTopic(m_TopicFilter, m_MessageCallback), m_MaximumQoS, m_AcknowledgementCallback);
        }
    }

    public sealed class DisconnectPacketBuilder
    {
        private readonly MQTTClient m_Client;
        private DisconnectReasonCodes m_ReasonCode = DisconnectReasonCodes.NormalDisconnection;
        private string m_ReasonString;

        internal DisconnectPacketBuilder(MQTTClient client)
        {
            m_Client = client;
        }

        public DisconnectPacketBuilder WithReasonCode(DisconnectReasonCodes reasonCode)
        {
            m_ReasonCode = reasonCode;
            return this;
        }

        public DisconnectPacketBuilder WithReasonString(string reason)
        {
            m_ReasonString = reason;
            return this;
        }

        public void BeginDisconnect()
        {
            m_Client.Disconnect(m_ReasonCode, m_ReasonString);
        }
    }
}
