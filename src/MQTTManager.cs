/*
 * Keeps one MQTT client per host and fans its events out to the MQTT components that use it.
 * Clients is a static map from host to MQTTClientHolder; components remove themselves from it when
 * destroyed. ConnectToClient creates and starts a client only for the first component that names a
 * host. Later components join the listener list and are told at once if the client is already
 * connected. On connection every listener subscribes through SubscribeToTopic, which sends one
 * subscription per topic, and OnMessage delivers each message to that topic's listeners.
 */
using UnityEngine;
using BestMQTT;
using BestMQTT.Packets;
using BestMQTT.Packets.Builders;
using System.Collections.Generic;

public class MQTTManager: SingletonMonoBehavior<MQTTManager>, ISingletonLifeCycle
{
    /// <summary>
    /// Keyed by host: ConnectToClient uses its ServerId argument and the callbacks use
    /// client.Options.Host, so both must name the host the same way.
    /// </summary>
    public static Dictionary<string, MQTTClientHolder> Clients = new();
    
    void OnConnected(MQTTClient client)
    {
        // A host with no holder gets one here, without credentials, so that its connection state
        // and listeners have a place.
        if(Clients.ContainsKey(client.Options.Host))
        {
            Clients[client.Options.Host].client = client;
        }
        else
        {
            Clients.Add(client.Options.Host, new MQTTClientHolder()
            {
                client = client,
                ServerId = client.Options.Host,
                Port = client.Options.Port,
                UseTLS = client.Options.UseTLS,
                
            });
        }
        // Marking the host connected makes later ConnectToClient calls for it notify their
        // component immediately instead of waiting.
        Clients[client.Options.Host].IsConnected = true;
        // Each listener then subscribes to its own topic from its OnConnected.
        Clients[client.Options.Host].Listners.ForEach(x=>x.OnConnected(client));
    }
    public void ConnectToClient(string ServerId, int Port, bool UseTLS, string UserName, string Password, SupportedProtocolVersions ProtocolVersion, MQTT MQTT)
    {
        // A host already in the map is never connected a second time; the component is only added
        // as a listener.
        if (Clients.ContainsKey(ServerId))
        {
            Clients[ServerId].Listners.Add(MQTT);
            // If the holder exists but is not connected, nothing more happens here; the component
            // is notified when OnConnected fires for the host.
            if(Clients[ServerId].IsConnected == true)
            {
                MQTT.OnConnected(Clients[ServerId].client);
                return;
            }
        }
        else
        {
            Clients.Add(ServerId, new MQTTClientHolder()
            {
                ServerId = ServerId,
                Port = Port,
                UseTLS = UseTLS,
                UserName = UserName,
                Password = Password,
                ProtocolVersion = ProtocolVersion
            });
            Clients[ServerId].Listners.Add(MQTT);

            // Connection options follow the holder's settings: TCP to ServerId and Port, TLS when
            // requested, then the protocol version.
            var connectionOptionsBuilder = new ConnectionOptionsBuilder()
                                            .WithTCP(ServerId, Port);

            if (UseTLS)
            {
                connectionOptionsBuilder = connectionOptionsBuilder.WithTLS();
            }

            connectionOptionsBuilder = connectionOptionsBuilder.WithProtocolVersion(ProtocolVersion);

            // The manager's own handlers are registered, so events reach components only through
            // its fan-out.
            var client = new MQTTClientBuilder()
                            .WithOptions(connectionOptionsBuilder)
                            .WithEventHandler(OnConnected)
                            .WithEventHandler(OnDisconnected)
                            .WithEventHandler(OnStateChanged)
                            .WithEventHandler(OnError)
                            .CreateClient();

            // The holder added above receives the new client.
            if (Clients.ContainsKey(ServerId))
            {
                Clients[ServerId].client = client;
            }
            else
            {
                Clients.Add(ServerId, new MQTTClientHolder()
                {
                    client = client,
                    ServerId = ServerId,
                    Port = Port,
                    UseTLS = UseTLS,
                    UserName = UserName,
                    Password = Password
                });
            }
            
            // Credentials are supplied while the connect packet is built, by
            // ConnectPacketBuilderCallback.
            client.BeginConnect(ConnectPacketBuilderCallback);
        }
    }

    public void SubscribeToTopic(MQTTClient client, string TopicName, MQTT listener)
    {
        // A client whose host has no holder subscribes to nothing.
        if (Clients.ContainsKey(client.Options.Host))
        {
            MQTTClientHolder holder = Clients[client.Options.Host];

            // A topic already subscribed for this host only gains another listener; no second
            // subscribe request is sent.
            if (holder.Topics.ContainsKey(TopicName))
            {
                holder.Topics[TopicName].Listeners.Add(listener);
                return;
            }
            //Subscribe when its the first time
            ConnectToTopic(client, TopicName);

            holder.Topics.Add(TopicName, new TopicListener()
            {
                Topic = TopicName,
                Listeners = new List<MQTT>() { listener }
            });
            
        }
    }

     void ConnectToTopic(MQTTClient client, string TopicName)
    {
        var subscribeBuilder = client.CreateSubscriptionBuilder(TopicName);
        
        // Messages for the topic go to the manager's OnMessage, not to a component directly.
        subscribeBuilder = subscribeBuilder.WithMessageCallback(OnMessage);
        subscribeBuilder = subscribeBuilder.WithAcknowledgementCallback(OnSubscriptionAcknowledged);
        // Asks for at most QoS 2, exactly-once delivery; the broker may grant less, which
        // OnSubscriptionAcknowledged reports.
        subscribeBuilder = subscribeBuilder.WithMaximumQoS(QoSLevels.ExactlyOnceDelivery);

        subscribeBuilder.BeginSubscribe();
    }

    void OnSubscriptionAcknowledged(MQTTClient client, SubscriptionTopic topic, SubscribeAckReasonCodes reasonCode)
    {
        if (reasonCode <= SubscribeAckReasonCodes.GrantedQoS2)
        {
            Debug.Log($"Successfully subscribed with topic filter '{topic.Filter.OriginalFilter}'. QoS granted by the server: {reasonCode}");
        }
        else
        {
            Debug.Log($"Could not subscribe with topic filter '{topic.Filter.OriginalFilter}'! Error code: {reasonCode}");
        }
    }

    public void OnMessage(MQTTClient client, SubscriptionTopic topic, string topicName, ApplicationMessage message)
    {
        if (Clients.ContainsKey(client.Options.Host))
        {
            MQTTClientHolder holder = Clients[client.Options.Host];

            // A message is delivered only when its topic name exactly equals a stored topic key;
            // otherwise it is dropped.
            if (holder.Topics.ContainsKey(topicName))
            {
                holder.Topics[topicName].Listeners.ForEach(y => {
                    y.OnMessage(client,topic,topicName,message);
                });
            }
        }

        


    }

    ConnectPacketBuilder ConnectPacketBuilderCallback(MQTTClient client, ConnectPacketBuilder builder)
    {
        // Reads the user name and password stored in the holder when ConnectToClient created it.
        MQTTClientHolder holder = Clients[client.Options.Host];

        builder.WithPassword(holder.Password);
        builder.WithUserName(holder.UserName);

        return builder;
    }

    private void OnStateChanged(MQTTClient client, ClientStates oldState, ClientStates newState)
    {
        Debug.Log($"{oldState} => {newState}");
        if (Clients.ContainsKey(client.Options.Host))
        {
            Clients[client.Options.Host].Listners.ForEach(x => x.OnStateChanged(client, oldState, newState));
        }
    }

    private void OnDisconnected(MQTTClient client, DisconnectReasonCodes code, string reason)
    {
        Debug.Log($"OnDisconnected - code: {code}, reason: '{reason}'");
        if (Clients.ContainsKey(client.Options.Host))
        {
            // Clearing the flag makes components that arrive later wait for a fresh OnConnected
            // instead of being told they are connected.
            Clients[client.Options.Host].IsConnected = false;
            Clients[client.Options.Host].Listners.ForEach(x => x.OnDisconnected(client, code, reason));
        }
    }

    private void OnError(MQTTClient client, string reason)
    {

        Debug.Log($"OnError reason: '{reason}'");
        if (Clients.ContainsKey(client.Options.Host))
        {
            Clients[client.Options.Host].Listners.ForEach(x => x.OnError(client, reason));
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
}
