// Stand-in for LiveSwitch's media pipes (image converters, encoders, decoders): their life cycle and
// the frames they take. No codec runs here: the stand-in's pipes carry no picture (see each pipe).
namespace FM.LiveSwitch
{
    public enum MediaPipeState
    {
        New,
        Initialized,
        Destroying,
        Destroyed
    }

    public abstract class MediaPipe
    {
        public MediaPipeState State { get; protected set; } = MediaPipeState.Initialized;

        public bool Destroy()
        {
            if (State != MediaPipeState.Initialized)
            {
                return false;
            }
            State = MediaPipeState.Destroyed;
            return true;
        }

        public abstract Future<VideoBuffer> ProcessBuffer(VideoBuffer buffer);
    }

    /// <summary>A video encoder: raw frames in, compressed frames out.</summary>
    public abstract class VideoEncoder : MediaPipe
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsStarted { get; private set; }

        /// <summary>Bitrates in kbps.</summary>
        public int Bitrate { get; set; }

        public int MinBitrate { get; set; }

        public int MaxBitrate { get; set; }

        public int TargetBitrate { get; set; }

        public int TargetOutputBitrate => TargetBitrate;

        public bool StaticOutputBitrate { get; set; }

        /// <summary>From 0 (lowest) to 1 (highest).</summary>
        public double Quality { get; set; } = 0.5;

        /// <summary>Makes the next frame a key frame.</summary>
        public bool ForceKeyFrame { get; set; }

        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }

    /// <summary>A video decoder: compressed frames in, raw frames out.</summary>
    public abstract class VideoDecoder : MediaPipe
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsStarted { get; private set; }

        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
