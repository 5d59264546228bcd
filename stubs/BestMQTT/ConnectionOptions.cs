// Stand-in for BestMQTT's connection options and their builder: where the client connects and how.
namespace BestMQTT
{
    public enum SupportedProtocolVersions : byte
    {
        MQTTv311,
        MQTTv5
    }

    public sealed class ConnectionOptions
    {
        /// <summary>The broker's host as the code names it (the stand-in connects to MQTTClient.BrokerHost).</summary>
        public string Host { get; internal set; }

        public int Port { get; internal set; } = 1883;

        public bool UseTLS { get; internal set; }

        public SupportedProtocolVersions ProtocolVersion { get; internal set; } = SupportedProtocolVersions.MQTTv5;
    }

    public sealed class ConnectionOptionsBuilder
    {
        private readonly ConnectionOptions m_Options = new ConnectionOptions();

        public ConnectionOptionsBuilder WithTCP(string host, int port)
        {
            m_Options.Host = host;
            m_Options.Port = port;
            return this;
        }

        public ConnectionOptionsBuilder WithTLS()
        {
            m_Options.UseTLS = true;
            return this;
        }

        public ConnectionOptionsBuilder WithProtocolVersion(SupportedProtocolVersions version)
        {
            m_Options.ProtocolVersion = version;
            return this;
        }

        public ConnectionOptions Build()
        {
            return m_Options;
        }
    }
}
