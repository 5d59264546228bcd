// Stand-in for LiveSwitch's VideoFormat: a video stream's encoding (compressed) or pixel layout (raw).
namespace FM.LiveSwitch
{
    public sealed class VideoFormat
    {
        private VideoFormat(string name, bool isCompressed, int bytesPerPixelTimesTwo)
        {
            Name = name;
            IsCompressed = isCompressed;
            BytesPerPixelTimesTwo = bytesPerPixelTimesTwo;
        }

        public static VideoFormat Vp8 { get; } = new VideoFormat("VP8", true, 0);

        public static VideoFormat H264 { get; } = new VideoFormat("H264", true, 0);

        public static VideoFormat Rgb { get; } = new VideoFormat("RGB", false, 6);

        public static VideoFormat Rgba { get; } = new VideoFormat("RGBA", false, 8);

        public static VideoFormat Bgra { get; } = new VideoFormat("BGRA", false, 8);

        public static VideoFormat Argb { get; } = new VideoFormat("ARGB", false, 8);

        public static VideoFormat I420 { get; } = new VideoFormat("I420", false, 3);

        public static VideoFormat Nv12 { get; } = new VideoFormat("NV12", false, 3);

        public string Name { get; private set; }

        public bool IsCompressed { get; private set; }

        /// <summary>Twice the bytes a pixel takes (I420 and NV12 take one and a half).</summary>
        internal int BytesPerPixelTimesTwo { get; private set; }

        /// <summary>The bytes of a raw frame of that size; 0 for a compressed format.</summary>
        internal int FrameLength(int width, int height)
        {
            return width * height * BytesPerPixelTimesTwo / 2;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
