/*
 * Per-host record shared by MQTT components: the single client, its connection settings,
 * connection flag, listeners and subscribed topics.
 */
using BestMQTT;
using System.Collections.Generic;

[System.Serializable]
public class MQTTClientHolder
{
    public MQTTClient client;
    public string ServerId;
    public int Port;
    public bool UseTLS;
    public string Password;
    public string UserName;
    public SupportedProtocolVersions ProtocolVersion;
    public bool IsConnected;
    public List<MQTT> Listners = new List<MQTT>();
    public Dictionary<string,TopicListener> Topics = new Dictionary<string, TopicListener>();
}
