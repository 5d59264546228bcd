// Stand-in for LiveSwitch's VideoBuffer: one video frame, its size, format and data (one buffer, or
// one per plane).
namespace FM.LiveSwitch
{
    public sealed class VideoBuffer
    {
        public VideoBuffer(int width, int height, DataBuffer dataBuffer, VideoFormat format)
            : this(width, height, new[] { dataBuffer }, format)
        {
        }

        public VideoBuffer(int width, int height, DataBuffer[] dataBuffers, VideoFormat format)
        {
            Width = width;
            Height = height;
            DataBuffers = dataBuffers;
            Format = format;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public VideoFormat Format { get; private set; }

        public DataBuffer[] DataBuffers { get; private set; }

        /// <summary>The first (or only) data buffer.</summary>
        public DataBuffer DataBuffer => DataBuffers.Length > 0 ? DataBuffers[0] : null;

        public bool IsFreed { get; private set; }

        /// <summary>Gives the frame's memory back; the frame is not used after.</summary>
        public void Free()
        {
            IsFreed = true;
        }
    }
}
