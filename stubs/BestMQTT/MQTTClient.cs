// Stand-in for BestMQTT's MQTTClient, over MQTTnet. The code names its broker's host; the stand-in
// connects to the broker of the settings instead: BrokerHost (FRONTLINE_MQTT_HOST, 127.0.0.1 when
// unset) at the code's port, or at BrokerPort (FRONTLINE_MQTT_PORT) when set. Connecting, subscribing
// and disconnecting run on worker threads; state changes, messages, acknowledgements, errors and
// disconnections reach their callbacks on the main thread at the next frame.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Extensions;
using BestMQTT.Packets;
using BestMQTT.Packets.Builders;
using MQTTnet;
using MQTTnet.Formatter;
using MQTTnet.Protocol;

namespace BestMQTT
{
    public sealed class MQTTClient
    {
        private readonly IMqttClient m_Client;
        private readonly List<SubscriptionTopic> m_Subscriptions = new List<SubscriptionTopic>();
        private DisconnectReasonCodes? m_ClosingReason;

        internal MQTTClient(ConnectionOptions options)
        {
            Options = options;
            m_Client = new MqttClientFactory().CreateMqttClient();
            m_Client.ApplicationMessageReceivedAsync += OnMessageReceived;
            m_Client.DisconnectedAsync += OnDisconnected;
        }

        /// <summary>The broker's host that every client connects to (setting FRONTLINE_MQTT_HOST).</summary>
        public static string BrokerHost { get; set; } = Environment.GetEnvironmentVariable("FRONTLINE_MQTT_HOST") ?? "127.0.0.1";

        /// <summary>The broker's port, when it is not the one the code gives (setting FRONTLINE_MQTT_PORT).</summary>
        public static int? BrokerPort { get; set; } = int.TryParse(Environment.GetEnvironmentVariable("FRONTLINE_MQTT_PORT"), out int port) ? port : (int?)null;

        public ConnectionOptions Options { get; private set; }

        public ClientStates State { get; private set; } = ClientStates.Initial;

        public event OnConnectedDelegate OnConnected;

        public event OnDisconnectDelegate OnDisconnect;

        public event OnStateChangedDelegate OnStateChanged;

        public event OnErrorDelegate OnError;

        /// <summary>Connects; the callback may add the user name and password to the connect packet.</summary>
        public void BeginConnect(ConnectPacketBuilderDelegate connectPacketBuilderCallback)
        {
            if (State != ClientStates.Initial && State != ClientStates.Disconnected)
            {
                return;
            }
            var builder = new ConnectPacketBuilder(this);
            if (connectPacketBuilderCallback != null)
            {
                builder = connectPacketBuilderCallback(this, builder);
            }

            var options = new MqttClientOptionsBuilder()
                .WithTcpServer(BrokerHost, BrokerPort ?? Options.Port)
                .WithProtocolVersion(Options.ProtocolVersion == SupportedProtocolVersions.MQTTv5 ? MqttProtocolVersion.V500 : MqttProtocolVersion.V311)
                .WithClientId(Guid.NewGuid().ToString("N"));
            if (!string.IsNullOrEmpty(builder.UserName) || !string.IsNullOrEmpty(builder.Password))
            {
                options = options.WithCredentials(builder.UserName, builder.Password);
            }
            if (Options.UseTLS)
            {
                options = options.WithTlsOptions(tls => tls.UseTls());
            }

            m_ClosingReason = null;
            SetState(ClientStates.TransportConnecting);
            Task.Run(async () =>
            {
                try
                {
                    await m_Client.ConnectAsync(options.Build(), CancellationToken.None).ConfigureAwait(false);
                    SetState(ClientStates.Connected);
                    MainThread.Post(() => OnConnected?.Invoke(this));
                }
                catch (Exception exception)
                {
                    string reason = exception.Message;
                    MainThread.Post(() => OnError?.Invoke(this, reason));
                    SetState(ClientStates.Disconnected);
                    MainThread.Post(() => OnDisconnect?.Invoke(this, DisconnectReasonCodes.UnspecifiedError, reason));
                }
            });
        }

        public SubscribePacketBuilder CreateSubscriptionBuilder(string topicFilter)
        {
            return new SubscribePacketBuilder(this, topicFilter);
        }

        public DisconnectPacketBuilder CreateDisconnectPacketBuilder()
        {
            return new DisconnectPacketBuilder(this);
        }

        internal void Subscribe(SubscriptionTopic topic, QoSLevels maximumQoS, SubscriptionAcknowledgementDelegate acknowledgementCallback)
        {
            lock (m_Subscriptions)
            {
                m_Subscriptions.Add(topic);
            }
            var options = new MqttClientSubscribeOptionsBuilder()
                .WithTopicFilter(topic.Filter.OriginalFilter, (MqttQualityOfServiceLevel)maximumQoS)
                .Build();
            Task.Run(async () =>
            {
                SubscribeAckReasonCodes code;
                try
                {
                    MqttClientSubscribeResult result = await m_Client.SubscribeAsync(options, CancellationToken.None).ConfigureAwait(false);
                    MqttClientSubscribeResultItem item = result.Items.FirstOrDefault();
                    code = item == null ? SubscribeAckReasonCodes.UnspecifiedError : ToReasonCode(item.ResultCode.ToString(), SubscribeAckReasonCodes.UnspecifiedError);
                }
                catch (Exception exception)
                {
                    string reason = exception.Message;
                    MainThread.Post(() => OnError?.Invoke(this, reason));
                    code = SubscribeAckReasonCodes.UnspecifiedError;
                }
                MainThread.Post(() => acknowledgementCallback?.Invoke(this, topic, code));
            });
        }

        internal void Disconnect(DisconnectReasonCodes reasonCode, string reasonString)
        {
            if (State != ClientStates.Connected)
            {
                return;
            }
            m_ClosingReason = reasonCode;
            SetState(ClientStates.Disconnecting);
            var options = new MqttClientDisconnectOptionsBuilder()
                .WithReason(ToReasonCode(reasonCode.ToString(), MqttClientDisconnectOptionsReason.NormalDisconnection))
                .WithReasonString(reasonString)
                .Build();
            Task.Run(() => m_Client.DisconnectAsync(options, CancellationToken.None));
        }

        private Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs e)
        {
            MqttApplicationMessage received = e.ApplicationMessage;
            var message = new ApplicationMessage(received.Topic, received.Payload.ToArray(), (QoSLevels)received.QualityOfServiceLevel, received.Retain);
            SubscriptionTopic[] matching;
            lock (m_Subscriptions)
            {
                matching = m_Subscriptions.Where(topic => topic.Filter.IsMatching(received.Topic)).ToArray();
            }
            foreach (SubscriptionTopic topic in matching)
            {
                MainThread.Post(() => topic.MessageCallback?.Invoke(this, topic, message.Topic, message));
            }
            return Task.CompletedTask;
        }

        private Task OnDisconnected(MqttClientDisconnectedEventArgs e)
        {
            if (!e.ClientWasConnected)
            {
                return Task.CompletedTask;
            }
            DisconnectReasonCodes code = m_ClosingReason ?? ToReasonCode(e.Reason.ToString(), DisconnectReasonCodes.UnspecifiedError);
            string reason = e.ReasonString ?? e.Exception?.Message ?? string.Empty;
            SetState(ClientStates.Disconnected);
            MainThread.Post(() => OnDisconnect?.Invoke(this, code, reason));
            return Task.CompletedTask;
        }

        private void SetState(ClientStates state)
        {
            ClientStates old = State;
            State = state;
            MainThread.Post(() => OnStateChanged?.Invoke(this, old, state));
        }

        private static T ToReasonCode<T>(string name, T fallback) where T : struct
        {
            T code;
            return Enum.TryParse(name, true, out code) ? code : fallback;
        }
    }
}
