using System.IO;
using ExifLib;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// The photo at the path, turned upright by its EXIF orientation: a quarter turn either
        /// way or a half turn. As ApplicationConfig.GetExifOrinantation does, the mirrored
        /// orientations are turned as their unmirrored neighbours and not mirrored back.
        /// </summary>
        public static Texture2D RotateImageByExif(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            var texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);

            switch (JpegInfo.ReadJpeg(bytes, Path.GetFileName(path)).Orientation)
            {
                case ExifOrientation.Rotate180:
                case ExifOrientation.MirrorVertical:
                    return ImageRotator.rotateTexture(ImageRotator.rotateTexture(texture, true), true);
                case ExifOrientation.RotateRight:
                case ExifOrientation.MirrorHorizontalAndRotateLeft:
                    return ImageRotator.rotateTexture(texture, false);
                case ExifOrientation.RotateLeft:
                case ExifOrientation.MirrorHorizontalAndRotateRight:
                    return ImageRotator.rotateTexture(texture, true);
                default:
                    return texture;
            }
        }
    }
}
