// Stand-in for NatCorder (NatSuite.Recorders): nothing is encoded. An MP4 recorder counts the frames
// committed to it and, when finished, writes a plain empty file at a temporary path and hands back
// that path. The fixed-interval clock gives evenly spaced timestamps.
using System;
using System.IO;
using System.Threading.Tasks;

namespace NatSuite.Recorders
{
    public sealed class MP4Recorder
    {
        private int m_FrameCount;
        private bool m_Finished;

        public MP4Recorder(int width, int height, float frameRate, int sampleRate = 0, int channelCount = 0, int videoBitRate = 10_000_000, int keyframeInterval = 2)
        {
            frameSize = (width, height);
        }

        public (int width, int height) frameSize { get; }

        /// <summary>Frames committed so far.</summary>
        public int FrameCount => m_FrameCount;

        public void CommitFrame<T>(T[] pixelBuffer, long timestamp) where T : unmanaged
        {
            if (m_Finished)
            {
                throw new InvalidOperationException("The recorder has finished writing");
            }
            m_FrameCount++;
        }

        public Task<string> FinishWriting()
        {
            m_Finished = true;
            string path = Path.Combine(Path.GetTempPath(), $"recording_{Guid.NewGuid():N}.mp4");
            File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult(path);
        }
    }
}

namespace NatSuite.Recorders.Clocks
{
    /// <summary>Timestamps (in nanoseconds) one frame interval apart; with autoTick each read moves on one frame.</summary>
    public sealed class FixedIntervalClock
    {
        private readonly double m_Interval;
        private readonly bool m_AutoTick;
        private int m_Ticks;

        public FixedIntervalClock(float framerate, bool autoTick = true)
        {
            m_Interval = 1.0 / framerate;
            m_AutoTick = autoTick;
        }

        public long timestamp
        {
            get
            {
                long time = (long)(m_Ticks * m_Interval * 1e9);
                if (m_AutoTick)
                {
                    m_Ticks++;
                }
                return time;
            }
        }
    }
}
