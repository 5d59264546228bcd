/*
 * Connects one component to an MQTT topic through the shared MQTTManager and turns each received
 * message into a run of a user script. After a one-second delay, Start registers with the manager,
 * which calls OnConnected once the host's client is connected. OnConnected then subscribes to
 * TopicName, binds this component into the shared Jint engine and raises OnConnectedEvent. Each
 * message is decoded as Sparkplug B metrics or as UTF-8 text, stripped to printable ASCII and
 * queued, and Compute later runs OnMessageCompute with the payload field set. SetText, SetNumber,
 * SetValidEvent and SetInvalidEvent raise the matching UnityEvents and can be called from scripts
 * through the bound object.
 */
using System.Text.RegularExpressions;
using BestMQTT;
using BestMQTT.Packets.Builders;
using BestMQTT.Packets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using System.Text;

public class MQTT : MonoBehaviour
{
    public string payload = "";
    /// <summary>
    /// Holds sanitized payloads in arrival order until Compute takes them; each OnMessage adds one
    /// and schedules one Compute.
    /// </summary>
    private readonly Queue<string> pendingPayloads = new Queue<string>();

    public string UserName;
    public string Password;
    public string ServerId= "127.0.0.1";
    public int Port = 1883;
    public string BrokerName;
    public string TopicName;
    public bool UseTLS;
    public SupportedProtocolVersions ProtocolVersion = SupportedProtocolVersions.MQTTv311;
    MQTTClient client;
    public UnityEvent OnConnectedEvent = new UnityEvent();
    public UnityEvent OnDisconnectedEvent = new UnityEvent();
    public UnityEvent<string> OnStringEvent = new UnityEvent<string>();
    public UnityEvent<float> OnNumberEvent = new UnityEvent<float>();
    public UnityEvent OnValidatedEvent = new UnityEvent();
    public UnityEvent OnInvalidatedEvent = new UnityEvent();
    [TextArea(3, 30)]
    public string OnMessageCompute;
    /// <summary>
    /// Tracks validation state so OnValidatedEvent and OnInvalidatedEvent fire only on a change:
    /// calling SetValidEvent twice in a row raises the event once.
    /// </summary>
    public bool IsValidated;
    public bool IsSparkplugB;
    public void SetValidEvent()
    {
        if(!IsValidated)
        {
            IsValidated = true;
            OnValidatedEvent.Invoke();
        }
    }

    public void SetInvalidEvent()
    {
        if (IsValidated)
        {
            IsValidated = false;
            OnInvalidatedEvent.Invoke();
        }
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);

        // The manager adds this component as a listener for the host; if that host's client is
        // already connected it calls OnConnected at once, otherwise when the connection comes up.
        SingletonMonoBehavior<MQTTManager>.Instance.ConnectToClient(ServerId, Port, UseTLS, UserName, Password, ProtocolVersion, this);
    }

    public void OnConnected(MQTTClient client)
    {
        SingletonMonoBehavior<MQTTManager>.Instance.SubscribeToTopic(client, TopicName,this);
        // Binds under the same S-prefixed name that ParseCode substitutes for _this., so scripts
        // run by Compute resolve _this to this component.
        FLCodeEngineManager.JintEngine.SetValue($"S{this.GetInstanceID()}".Replace("-", ""), Jint.Native.JsValue.FromObject(FLCodeEngineManager.JintEngine, this));
        OnConnectedEvent.Invoke();
    }
    public void SetText(string msg)
    {
        OnStringEvent.Invoke(msg);
    }
    public void SetNumber(float msg)
    {
        OnNumberEvent.Invoke(msg);
    }
    

    public void OnMessage(MQTTClient client, SubscriptionTopic topic, string topicName, ApplicationMessage message)
    {

        if(this.IsSparkplugB)
        {
            // Copies only Count bytes starting at Offset, because the payload is a slice of Data;
            // the copy is then parsed as a Sparkplug B protobuf Payload.
            var payloadBytes = new byte[message.Payload.Count];
            System.Buffer.BlockCopy(message.Payload.Data, message.Payload.Offset, payloadBytes, 0, message.Payload.Count);
            var parsedInput = Org.Eclipse.Tahu.Protobuf.Payload.Parser.ParseFrom(payloadBytes);

            // Only the metrics list is kept, in its text form; the payload's other fields are
            // dropped.
            payload = parsedInput.Metrics.ToString();
        }
        else
        {
            payload = Encoding.UTF8.GetString(message.Payload.Data, message.Payload.Offset, message.Payload.Count);

            Debug.Log($"Got a message on topic '{topicName}' and payload: {Encoding.UTF8.GetString(message.Payload.Data, message.Payload.Offset, message.Payload.Count)} {payload}");

        }
        payload = SanitizeJsonString(payload); // bad charaters remover
        pendingPayloads.Enqueue(payload);
        // Compute runs 0.1 s later and takes this message's payload from the queue, in order.
        Invoke("Compute",0.1f);
        
    }
    public void Compute()
    {
        // With an empty queue the previous payload stays in place and the script runs on it again.
        if (pendingPayloads.Count > 0)
            payload = pendingPayloads.Dequeue();
        // The script is rewritten on every run, turning each _this. into this component's bound
        // name.
        string ComputeScript = ParseCode(OnMessageCompute);
        Debug.Log($"msg received" + payload + "\n" + ComputeScript, this.gameObject);
        FLCodeEngineManager.JintEngine.Execute(ComputeScript);

    }

    public string ParseCode(string s)
    {
        return s.Replace("_this.", $"S{this.GetInstanceID()}.".Replace("-", ""));
    }

    public static string SanitizeJsonString(string json)
    {
        // Removes every run of characters outside space through tilde (printable ASCII), so tabs,
        // newlines and non-ASCII letters vanish: a, tab, b becomes ab.
        return Regex.Replace(json, @"[^\u0020-\u007E]+", string.Empty);
    }
    void OnSubscriptionAcknowledged(MQTTClient client, SubscriptionTopic topic, SubscribeAckReasonCodes reasonCode)
    {
        // Reason codes up to GrantedQoS2 are the granted QoS levels 0 to 2; any higher code is a
        // refusal.
        if (reasonCode <= SubscribeAckReasonCodes.GrantedQoS2)
        {
            Debug.Log($"Successfully subscribed with topic filter '{topic.Filter.OriginalFilter}'. QoS granted by the server: {reasonCode}");
        }
        else
        {
            Debug.Log($"Could not subscribe with topic filter '{topic.Filter.OriginalFilter}'! Error code: {reasonCode}");
        }
    }

    void OnDestroy()
    {
        // The shared clients outlive this component, so it leaves their listener and topic lists.
        foreach (MQTTClientHolder holder in MQTTManager.Clients.Values)
        {
            holder.Listners.Remove(this);
            foreach (TopicListener topic in holder.Topics.Values) topic.Listeners.Remove(this);
        }
        client?
            .CreateDisconnectPacketBuilder()
            .WithReasonCode(DisconnectReasonCodes.NormalDisconnection)
            .WithReasonString("Bye")
            .BeginDisconnect();
    }

    ConnectPacketBuilder ConnectPacketBuilderCallback(MQTTClient client, ConnectPacketBuilder builder)
    {
        builder.WithPassword(Password);
        builder.WithUserName(UserName);

        return builder;
    }

    public void OnStateChanged(MQTTClient client, ClientStates oldState, ClientStates newState)
    {
        Debug.Log($"{oldState} => {newState}");
    }

    /// <summary>
    /// Called by the manager for every listener of the host when the shared client disconnects.
    /// </summary>
    public void OnDisconnected(MQTTClient client, DisconnectReasonCodes code, string reason)
    {
        Debug.Log($"OnDisconnected - code: {code}, reason: '{reason}'");
        OnDisconnectedEvent.Invoke();
    }

    public void OnError(MQTTClient client, string reason)
    {
        Debug.Log($"OnError reason: '{reason}'");
    }

    [ContextMenu("CallJS")]
    public void CallJS()
    {
        // Runs the script as written, without the _this. substitution that ParseCode performs.
        FLCodeEngineManager.JintEngine.Execute(OnMessageCompute);
    }
}
