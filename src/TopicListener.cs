/*
 * Pairs one subscribed topic name with the components receiving its messages.
 */
using System.Collections.Generic;

[System.Serializable]
public class TopicListener
{
    public string Topic;
    public List<MQTT> Listeners = new List<MQTT>();
}
