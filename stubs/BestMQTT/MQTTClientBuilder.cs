// Stand-in for BestMQTT's MQTTClientBuilder: makes a client with its options and event handlers.
namespace BestMQTT
{
    public sealed class MQTTClientBuilder
    {
        private ConnectionOptions m_Options = new ConnectionOptions();
        private OnConnectedDelegate m_OnConnected;
        private OnDisconnectDelegate m_OnDisconnect;
        private OnStateChangedDelegate m_OnStateChanged;
        private OnErrorDelegate m_OnError;

        public MQTTClientBuilder WithOptions(ConnectionOptionsBuilder builder)
        {
            m_Options = builder.Build();
            return this;
        }

        public MQTTClientBuilder WithEventHandler(OnConnectedDelegate onConnected)
        {
            m_OnConnected += onConnected;
            return this;
        }

        public MQTTClientBuilder WithEventHandler(OnDisconnectDelegate onDisconnect)
        {
            m_OnDisconnect += onDisconnect;
            return this;
        }

        public MQTTClientBuilder WithEventHandler(OnStateChangedDelegate onStateChanged)
        {
            m_OnStateChanged += onStateChanged;
            return this;
        }

        public MQTTClientBuilder WithEventHandler(OnErrorDelegate onError)
        {
            m_OnError += onError;
            return this;
        }

        public MQTTClient CreateClient()
        {
            var client = new MQTTClient(m_Options);
            client.OnConnected += m_OnConnected;
            client.OnDisconnect += m_OnDisconnect;
            client.OnStateChanged += m_OnStateChanged;
            client.OnError += m_OnError;
            return client;
        }
    }
}
