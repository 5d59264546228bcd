// Stand-in for LiveSwitch's VP8 encoder and decoder. No codec runs: the encoder turns each raw frame
// into a VP8 frame that holds only its header (RFC 6386 9.1: a key frame, with the start code and the
// frame's size, first and whenever one is asked for; an inter frame else), and the decoder turns each
// VP8 frame into a black I420 frame of the decoder's size (of the frame's size when the decoder has
// none).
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

        private bool m_Started;

        public override Future<VideoBuffer> ProcessBuffer(VideoBuffer buffer)
        {
            bool key = ForceKeyFrame || !m_Started;
            m_Started = true;
            ForceKeyFrame = false;
            // The frame tag: bit 0 clear for a key frame, show_frame set, an empty first partition.
            byte[] header = key
                ? new byte[] { 0x10, 0, 0, 0x9d, 0x01, 0x2a, (byte)buffer.Width, (byte)((buffer.Width >> 8) & 0x3f), (byte)buffer.Height, (byte)((buffer.Height >> 8) & 0x3f) }
                : new byte[] { 0x11, 0, 0 };
            return new Future<VideoBuffer>(new VideoBuffer(buffer.Width, buffer.Height, DataBuffer.Wrap(header), VideoFormat.Vp8));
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
