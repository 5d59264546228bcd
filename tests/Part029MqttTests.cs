using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Google.Protobuf;
using MQTTnet;
using MQTTnet.Server;
using Org.Eclipse.Tahu.Protobuf;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 029: the MQTT component, subscribed to its topic on a broker on this machine, handing each
/// message (plain text or a Sparkplug B payload) to its compute script.
/// </summary>
public class Part029MqttTests
{
    #region MQTT

    private const string Topic = "spBv1.0/plant/DDATA/edge/pump";


    /// <summary>
    /// Runs a broker on this machine, and a scene with the code engine and an MQTT component on the
    /// topic whose compute script hands the payload to OnStringEvent; returns once it is subscribed.
    /// </summary>
    private static async Task<(MqttServer Broker, MQTT Mqtt)> StartBrokerAndSubscriber(bool sparkplugB)
    {
        Player.Reset();
        MQTTManager.Clients.Clear();
        int port = TestHost.FreePort();
        BestMQTT.MQTTClient.BrokerPort = port;
        var broker = new MqttServerFactory().CreateMqttServer(
            new MqttServerOptionsBuilder().WithDefaultEndpoint().WithDefaultEndpointPort(port).Build());
        bool subscribed = false;
        broker.ClientSubscribedTopicAsync += e =>
        {
            subscribed = true;
            return Task.CompletedTask;
        };
        await broker.StartAsync();

        new GameObject("FLCode").AddComponent<FLCodeEngineManager>();
        var mqtt = new GameObject("Sensor").AddComponent<MQTT>();
        mqtt.ServerId = "127.0.0.1";
        mqtt.Port = port;
        mqtt.TopicName = Topic;
        mqtt.IsSparkplugB = sparkplugB;
        mqtt.OnMessageCompute = "_this.SetText(_this.payload);";
        Assert.True(Player.RunUntil(() => subscribed, 3000));
        return (broker, mqtt);
    }

    /// <summary>Publishes the payloads in order over one connection, so the broker keeps their order.</summary>
    private static async Task Publish(int port, params byte[][] payloads)
    {
        using var publisher = new MqttClientFactory().CreateMqttClient();
        await publisher.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build());
        foreach (byte[] payload in payloads)
        {
            await publisher.PublishAsync(new MqttApplicationMessageBuilder().WithTopic(Topic).WithPayload(payload).Build());
        }
        await publisher.DisconnectAsync();
    }

    [Fact]
    public async Task Mqtt_SparkplugBMessage_ReachesTheComputeScriptAsItsMetricsJson()
    {
        var (broker, mqtt) = await StartBrokerAndSubscriber(sparkplugB: true);
        try
        {
            string received = null;
            mqtt.OnStringEvent.AddListener(text => received = text);
            var message = new Payload { Seq = 3 };
            message.Metrics.Add(new Payload.Types.Metric { Name = "pressure", Datatype = 10, DoubleValue = 2.5 });

            await Publish(mqtt.Port, message.ToByteArray());

            Assert.True(Player.RunUntil(() => received != null, 3000));
            Assert.Equal("[ { \"name\": \"pressure\", \"datatype\": 10, \"doubleValue\": 2.5 } ]", received);
        }
        finally
        {
            BestMQTT.MQTTClient.BrokerPort = null;
            await broker.StopAsync();
            broker.Dispose();
        }
    }

    [Fact]
    public async Task Mqtt_PlainMessage_LosesWhatIsNotPrintableAscii()
    {
        var (broker, mqtt) = await StartBrokerAndSubscriber(sparkplugB: false);
        try
        {
            string received = null;
            mqtt.OnStringEvent.AddListener(text => received = text);

            await Publish(mqtt.Port, System.Text.Encoding.UTF8.GetBytes("{\"valve\": \"Grüße\"}\n"));

            Assert.True(Player.RunUntil(() => received != null, 3000));
            Assert.Equal("{\"valve\": \"Gre\"}", received);

            // Two messages in a row each reach the script with their own payload, in order.
            var texts = new System.Collections.Generic.List<string>();
            mqtt.OnStringEvent.AddListener(texts.Add);
            Task.Run(() => Publish(mqtt.Port, System.Text.Encoding.UTF8.GetBytes("1.5"), System.Text.Encoding.UTF8.GetBytes("2.5"))).Wait();
            Assert.True(Player.RunUntil(() => texts.Count == 2, 3000));
            Assert.Equal(new[] { "1.5", "2.5" }, texts);
        }
        finally
        {
            BestMQTT.MQTTClient.BrokerPort = null;
            await broker.StopAsync();
            broker.Dispose();
        }
    }

    /// <summary>
    /// A second model on the same broker joins the first one's client and topic: one connection,
    /// one subscription, and the message reaches both scripts; a number in range raises the
    /// number and the valid events.
    /// </summary>
    [Fact]
    public async Task MqttManager_ModelsOnOneHostShareItsClientAndEachRunsItsScript()
    {
        var (broker, first) = await StartBrokerAndSubscriber(sparkplugB: false);
        try
        {
            var second = new GameObject("Gauge").AddComponent<MQTT>();
            second.ServerId = "127.0.0.1";
            second.Port = first.Port;
            second.TopicName = Topic;
            second.OnMessageCompute = "var v = parseFloat(_this.payload); _this.SetNumber(v); if (v < 5) { _this.SetValidEvent(); } else { _this.SetInvalidEvent(); }";
            float? number = null;
            bool valid = false;
            second.OnNumberEvent.AddListener(value => number = value);
            second.OnValidatedEvent.AddListener(() => valid = true);
            string text = null;
            first.OnStringEvent.AddListener(value => text = value);
            Assert.True(Player.RunUntil(() => MQTTManager.Clients["127.0.0.1"].Topics[Topic].Listeners.Count == 2, 3000));

            // Sent from a worker, since the frames run on this thread.
            Task.Run(() => Publish(first.Port, System.Text.Encoding.UTF8.GetBytes("2.5"))).Wait();

            Assert.True(Player.RunUntil(() => text != null && number != null, 3000));
            Assert.Equal("2.5", text);
            Assert.Equal(2.5f, number);
            Assert.True(valid && second.IsValidated);
            Assert.Single(MQTTManager.Clients);
            Assert.Equal(new[] { first, second }, MQTTManager.Clients["127.0.0.1"].Listners);

            // The first model is destroyed: it leaves the shared lists, and the next message
            // still reaches the second one.
            Object.Destroy(first.gameObject);
            Player.RunFrames(1);
            number = null;
            Task.Run(() => Publish(second.Port, System.Text.Encoding.UTF8.GetBytes("3.5"))).Wait();
            Assert.True(Player.RunUntil(() => number != null, 3000));
            Assert.Equal(3.5f, number);
            Assert.Equal(new[] { second }, MQTTManager.Clients["127.0.0.1"].Listners);
            Assert.Equal(new[] { second }, MQTTManager.Clients["127.0.0.1"].Topics[Topic].Listeners);
        }
        finally
        {
            BestMQTT.MQTTClient.BrokerPort = null;
            await broker.StopAsync();
            broker.Dispose();
        }
    }

    #endregion
}
