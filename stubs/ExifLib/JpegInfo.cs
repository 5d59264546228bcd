// Stand-in for ExifLib (JpegInfo, ExifOrientation): reads a JPEG's EXIF orientation tag (0x0112 of
// IFD0 in the APP1 "Exif" segment, either byte order). Undefined when the image has none. Not the
// real library.
using System;

namespace ExifLib
{
    public enum ExifOrientation
    {
        Undefined = 0,
        Horizontal = 1,
        MirrorHorizontal = 2,
        Rotate180 = 3,
        MirrorVertical = 4,
        MirrorHorizontalAndRotateLeft = 5,
        RotateRight = 6,
        MirrorHorizontalAndRotateRight = 7,
        RotateLeft = 8,
    }

    public class JpegInfo
    {
        private const int OrientationTag = 0x0112;

        public ExifOrientation Orientation = ExifOrientation.Undefined;

        public static JpegInfo ReadJpeg(byte[] data, string name)
        {
            JpegInfo info = new JpegInfo();
            int exif = FindExif(data);
            if (exif >= 0)
            {
                info.Orientation = ReadOrientation(data, exif);
            }
            return info;
        }

        /// <summary>The offset of the TIFF header inside the APP1 Exif segment, else -1.</summary>
        private static int FindExif(byte[] data)
        {
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return -1;
            }
            int position = 2;
            while (position + 4 <= data.Length && data[position] == 0xFF)
            {
                byte marker = data[position + 1];
                int length = (data[position + 2] << 8) | data[position + 3];
                if (marker == 0xDA || marker == 0xD9)
                {
                    break;
                }
                int body = position + 4;
                if (marker == 0xE1 && body + 6 <= data.Length
                    && data[body] == (byte)'E' && data[body + 1] == (byte)'x' && data[body + 2] == (byte)'i' && data[body + 3] == (byte)'f')
                {
                    return body + 6;
                }
                position += 2 + length;
            }
            return -1;
        }

        private static ExifOrientation ReadOrientation(byte[] data, int tiff)
        {
            if (tiff + 8 > data.Length)
            {
                return ExifOrientation.Undefined;
            }
            bool little = data[tiff] == (byte)'I';
            int ifd = tiff + (int)Read32(data, tiff + 4, little);
            if (ifd + 2 > data.Length)
            {
                return ExifOrientation.Undefined;
            }
            int count = Read16(data, ifd, little);
            for (int i = 0; i < count; i++)
            {
                int entry = ifd + 2 + i * 12;
                if (entry + 12 > data.Length)
                {
                    break;
                }
                if (Read16(data, entry, little) == OrientationTag)
                {
                    int value = Read16(data, entry + 8, little);
                    return Enum.IsDefined(typeof(ExifOrientation), value) ? (ExifOrientation)value : ExifOrientation.Undefined;
                }
            }
            return ExifOrientation.Undefined;
        }

        private static int Read16(byte[] data, int offset, bool little)
        {
            return little ? data[offset] | (data[offset + 1] << 8) : (data[offset] << 8) | data[offset + 1];
        }

        private static uint Read32(byte[] data, int offset, bool little)
        {
            return little
                ? (uint)(data[offset] | (data[offset + 1] << 8) | (data[offset + 2] << 16) | (data[offset + 3] << 24))
                : (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);
        }
    }
}
