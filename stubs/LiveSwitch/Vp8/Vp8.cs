// Stand-in for LiveSwitch's VP8 encoder and decoder. No codec runs: the encoder turns each raw frame
// into an empty VP8 frame (its two data buffers hold no bytes), and the decoder turns each VP8 frame
// into a black I420 frame of the decoder's size (of the frame's size when the decoder has none).
using FM.LiveSwitch.Vpx;

namespace FM.LiveSwitch.Vp8
{
    public class Encoder : VideoEncoder
    {
        private EncoderConfig m_CodecConfig = new EncoderConfig();

        /// <summary>A copy of the codec settings; SetCodecConfig applies a changed one.</summary>
        public EncoderConfig CodecConfig => new EncoderConfig { EndUsageMode = m_CodecConfig.EndUsageMode, BitDepth = m_CodecConfig.BitDepth };

        /// <summary>0 when the settings were taken.</summary>
        public int SetCodecConfig(EncoderConfig config)
        {
            m_CodecConfig = config;
            return 0;
        }

        public override Future<VideoBuffer> ProcessBuffer(VideoBuffer buffer)
        {
            ForceKeyFrame = false;
            return new Future<VideoBuffer>(new VideoBuffer(buffer.Width, buffer.Height, new[] { DataBuffer.Allocate(0), DataBuffer.Allocate(0) }, VideoFormat.Vp8));
        }
    }

    public class Decoder : VideoDecoder
    {
        public override Future<VideoBuffer> ProcessBuffer(VideoBuffer buffer)
        {
            int width = Width > 0 ? Width : buffer.Width;
            int height = Height > 0 ? Height : buffer.Height;
            return new Future<VideoBuffer>(new VideoBuffer(width, height, DataBuffer.Allocate(VideoFormat.I420.FrameLength(width, height)), VideoFormat.I420));
        }
    }
}
