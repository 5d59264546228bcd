// Stand-in for BestMQTT's ApplicationMessage and the buffer segment its payload is read from.
using BestMQTT.Packets;

namespace BestMQTT
{
    /// <summary>A slice of a byte array: Count bytes from Offset.</summary>
    public struct BufferSegment
    {
        public BufferSegment(byte[] data, int offset, int count)
        {
            Data = data;
            Offset = offset;
            Count = count;
        }

        public byte[] Data { get; }

        public int Offset { get; }

        public int Count { get; }
    }

    /// <summary>A message published on a topic.</summary>
    public sealed class ApplicationMessage
    {
        internal ApplicationMessage(string topic, byte[] payload, QoSLevels qos, bool retain)
        {
            Topic = topic;
            Payload = new BufferSegment(payload, 0, payload.Length);
            QoS = qos;
            Retain = retain;
        }

        public string Topic { get; private set; }

        public BufferSegment Payload { get; private set; }

        public QoSLevels QoS { get; private set; }

        public bool Retain { get; private set; }
    }

    /// <summary>A subscription's topic filter as it was given.</summary>
    public sealed class TopicFilter
    {
        internal TopicFilter(string filter)
        {
            OriginalFilter = filter;
        }

        public string OriginalFilter { get; private set; }

        /// <summary>Whether a topic name matches the filter ('+' one level, '#' the rest).</summary>
        internal bool IsMatching(string topic)
        {
            string[] filterLevels = OriginalFilter.Split('/');
            string[] topicLevels = topic.Split('/');
            for (int i = 0; i < filterLevels.Length; i++)
            {
                if (filterLevels[i] == "#")
                {
                    return true;
                }
                if (i >= topicLevels.Length || (filterLevels[i] != "+" && filterLevels[i] != topicLevels[i]))
                {
                    return false;
                }
            }
            return filterLevels.Length == topicLevels.Length;
        }
    }

    /// <summary>A subscription of the client: its filter and callbacks.</summary>
    public sealed class SubscriptionTopic
    {
        internal SubscriptionTopic(string filter, SubscriptionMessageDelegate messageCallback)
        {
            Filter = new TopicFilter(filter);
            MessageCallback = messageCallback;
        }

        public TopicFilter Filter { get; private set; }

        internal SubscriptionMessageDelegate MessageCallback { get; private set; }
    }
}
