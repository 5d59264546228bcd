// Stand-in for LiveSwitch's image converter (libyuv): changes a frame's pixel layout and scale. No
// pixels are converted: the output is a black frame of the output format at the scaled size (even
// width and height), or the frame itself when nothing would change.
using System;

namespace FM.LiveSwitch.Yuv
{
    public class ImageConverter : MediaPipe
    {
        public ImageConverter(VideoFormat outputFormat)
            : this(null, outputFormat)
        {
        }

        public ImageConverter(VideoFormat inputFormat, VideoFormat outputFormat)
        {
            InputFormat = inputFormat;
            OutputFormat = outputFormat;
        }

        public VideoFormat InputFormat { get; private set; }

        public VideoFormat OutputFormat { get; private set; }

        public double TargetScale { get; set; } = 1.0;

        public double MinScale { get; set; } = 1.0;

        public double MaxScale { get; set; } = 1.0;

        /// <summary>The largest scale the output takes: TargetScale kept within MinScale and MaxScale.</summary>
        public double MaxOutputScale => Math.Min(Math.Max(TargetScale, MinScale), MaxScale);

        public override Future<VideoBuffer> ProcessBuffer(VideoBuffer buffer)
        {
            double scale = MaxOutputScale;
            if (buffer.Format == OutputFormat && scale == 1.0)
            {
                return new Future<VideoBuffer>(buffer);
            }
            int width = (int)(buffer.Width * scale) & ~1;
            int height = (int)(buffer.Height * scale) & ~1;
            return new Future<VideoBuffer>(new VideoBuffer(width, height, DataBuffer.Allocate(OutputFormat.FrameLength(width, height)), OutputFormat));
        }
    }
}
