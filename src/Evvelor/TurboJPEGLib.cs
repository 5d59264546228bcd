using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Debug = UnityEngine.Debug;

namespace Evvelor
{
    /// <summary>
    /// This class provides access to the TurboJPEG library (https://github.com/libjpeg-turbo/libjpeg-turbo) for
    /// Unity scripts for the Microsoft HoloLens 2. It can encode or decode one or multiple images asynchronously.
    /// 
    /// Make sure to use the right 
    /// architecture to the dll files.
    ///</summary>
    /// 
    public class TurboJPEGLib
    {
        /// <summary>
        /// Defines the color space of an uncompressed RGB image. I recommend to only use RGB24.
        /// </summary>
        public enum COLORSPACE
        {
            /// <summary>
            /// These numbers are passed straight to the native library, as an int for compression
            /// and as the enum for decompression, so they must keep their TurboJPEG pixel-format
            /// values.
            /// </summary>
            TJPF_RGB = 0,
            TJPF_BGR = 1,
            TJPF_RGBX = 2,
            TJPF_BGRX = 3,
            TJPF_XBGR = 4,
            TJPF_XRGB = 5,
            TJPF_GRAY = 6,
            TJPF_RGBA = 7,
            TJPF_BGRA = 8,
            TJPF_ABGR = 9,
            TJPF_ARGB = 10,
            TJPF_CMYK = 11,
            TJPF_UNKNOWN = -1
        };

        /// <summary>
        /// Pointer to a method to be invoked when a (de-)compression request is finished.
        /// </summary>
        public delegate void CompressionFinishedCallback(byte[] data, int id);

        /// <summary>
        /// Pointer to a method to be invoked when a (de-)compression request is finished.
        /// </summary>
        public delegate void DecompressionFinishedCallback(byte[] data, int id, int width, int height, COLORSPACE colorspace);

        /// <summary>
        /// The class holds the settings used for 
        /// (de-)compressions asynchronously and 
        /// the function pointer to the completion callback.
        /// </summary>
        public class CompressionProperties
        {
            public COLORSPACE ColorSpace;
            public bool FlipUpDown;
            public int Quality;
            public CompressionFinishedCallback CallBack;

            /// <summary>
            /// Defaults are RGB input, no flip, quality 75 and no callback.
            /// </summary>
            public CompressionProperties()
            {
                ColorSpace = COLORSPACE.TJPF_RGB;
                FlipUpDown = false;
                Quality = 75;
                CallBack = null;
            }
        }

        /// <summary>
        /// The class holds the settings used for 
        /// (de-)compressions asynchronously and the function pointer 
        /// to the completion callback.
        /// </summary>
        public class DecompressionProperties
        {
            public bool FlipUpDown;
            public COLORSPACE DesiredOutputColorSpace;
            public DecompressionFinishedCallback CallBack;

            /// <summary>
            /// Defaults are RGB output, no flip and no callback.
            /// </summary>
            public DecompressionProperties()
            {
                DesiredOutputColorSpace = COLORSPACE.TJPF_RGB;
                FlipUpDown = false;
                CallBack = null;
            }
        }

        /// <summary>
        /// The native library name used to resolve all DllImport entry points below.
        /// </summary>
        private const string exlibn = "turbojpegwrapper";


        #region ext.dll wrappers
        /// <summary>
        /// The Boolean return uses the default interop marshalling for bool, a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(exlibn, EntryPoint = "TurboJPEG_getImageSize")]
        static extern Boolean TurboJPEG_getImageSize(IntPtr srcbuf, int srcsize, ref int width, ref int height, ref COLORSPACE cspc);

        [DllImport(exlibn, EntryPoint = "TurboJPEG_compress")]
        static extern int TurboJPEG_compress(IntPtr srcbuf, int srcsize, IntPtr dstbuf, int dstsize, int width, int height, int quality, int cspace);

        [DllImport(exlibn, EntryPoint = "TurboJPEG_decompress")]
        static extern int TurboJPEG_decompress(IntPtr srcbuf, int srcsize, IntPtr dstbuf, int dstsize, COLORSPACE dstspace);
        #endregion

        /// <summary>
        /// Helper function which computes the amount of bytes per pixel 
        /// depending on the color space.
        /// </summary>
        static int TurboJPEG_getNumComponentsForColorSpace(COLORSPACE csp)
        {
            int NumComponents;
            switch (csp)
            {
                case COLORSPACE.TJPF_RGBX:
                case COLORSPACE.TJPF_BGRX:
                case COLORSPACE.TJPF_XBGR:
                case COLORSPACE.TJPF_XRGB:
                case COLORSPACE.TJPF_RGBA:
                case COLORSPACE.TJPF_BGRA:
                case COLORSPACE.TJPF_ABGR:
                case COLORSPACE.TJPF_ARGB:
                case COLORSPACE.TJPF_CMYK:
                    NumComponents = 4;
                    break;
                case COLORSPACE.TJPF_RGB:
                case COLORSPACE.TJPF_BGR:
                    NumComponents = 3;
                    break;
                case COLORSPACE.TJPF_GRAY:
                    NumComponents = 1;
                    break;
                default:
                    NumComponents = 0;
                    break;
            }
            return NumComponents;
        }

        /// <summary>
        /// Helper function which computes the size in bytes of an uncompressed image
        /// with the given dimensions and color space. Returns -1 if the dimensions
        /// are not positive or the size does not fit into a managed buffer.
        /// </summary>
        private static int TurboJPEG_getOutputBufferSize(int width, int height, COLORSPACE csp)
        {
            int numComponents = TurboJPEG_getNumComponentsForColorSpace(csp);
            // Zero components means TJPF_UNKNOWN or an unlisted value. Returning -1 here makes the
            // callers' "> 0" test fail, so no native buffer is allocated.
            if (width <= 0 || height <= 0 || numComponents <= 0)
                return -1;
            // The multiplication is done in long so that large dimensions cannot wrap around
            // before the check. For example, 40000 x 40000 x 3 = 4,800,000,000 exceeds
            // int.MaxValue, so -1 is returned.
            long size = (long)width * height * numComponents;
            if (size > int.MaxValue)
                return -1;
            return (int)size;
        }

        /// <summary>
        /// Helper function which computes the worst-case size in bytes of a JPEG image with
        /// the given dimensions: both dimensions padded to 16-pixel blocks, 6 bytes per pixel,
        /// plus 2048 bytes for headers.
        /// </summary>
        private static int TurboJPEG_getCompressBufferSize(int width, int height)
        {
            long size = (((long)width + 15) & ~15L) * (((long)height + 15) & ~15L) * 6 + 2048;
            return (int)Math.Min(size, int.MaxValue);
        }

        /// <summary>
        /// Compresses the given image data buffer (srcbuf) using the given width, 
        /// height and (de-) compression properties.
        /// 
        /// Blocks until the compression is finished!
        /// </summary>
        /// 
        /// <returns>
        /// A jpeg-compressed image data buffer. Returns null on error.
        /// </returns>
        public static byte[] TurboJPEG_compress(byte[] srcbuf, int width, int height, CompressionProperties props = null)
        {
            if (props == null)
                props = new CompressionProperties();

            // The flip writes directly into srcbuf, so the caller's array is left vertically
            // flipped after this call, whether or not compression later succeeds.
            if (props.FlipUpDown)
            {
                if (props.ColorSpace == COLORSPACE.TJPF_RGB)
                {
                    int bytesPerLine = 3 * width;
                    byte[] swapBuff = new byte[bytesPerLine];
                    // Only half the rows are visited, since each step swaps a top row with its
                    // mirrored bottom row. With height 5, rows 0<->4 and 1<->3 are swapped and the
                    // middle row 2 stays where it is.
                    for (int lineIndex = 0; lineIndex < (height >> 1); lineIndex++)
                    {
                        System.Buffer.BlockCopy(srcbuf, lineIndex * bytesPerLine, swapBuff, 0, bytesPerLine);
                        // The mirrored row index is height - lineIndex - 1. With height 480, row 0
                        // pairs with row 479.
                        System.Buffer.BlockCopy(srcbuf, (((height - lineIndex) - 1) * bytesPerLine), srcbuf, lineIndex * bytesPerLine, bytesPerLine);
                        System.Buffer.BlockCopy(swapBuff, 0, srcbuf, (((height - lineIndex) - 1) * bytesPerLine), bytesPerLine);
                    }
                }
                else
                {
                    Debug.LogWarning("FlipUpDown functionality is only available for RGB24 images! Ignored...");
                }
            }

            // The buffer must hold exactly width * height * bytes per pixel. For example, 640 x
            // 480 RGB needs 921,600 bytes. An unknown color space gives 0 bytes per pixel, so it
            // never matches a non-empty buffer.
            if ((width * height * TurboJPEG_getNumComponentsForColorSpace(props.ColorSpace)) != srcbuf.Length)
            {
                Debug.LogError("Source buffer does not have correct size for specified color space!");
                return null;
            }

            IntPtr srcbufptr = Marshal.AllocHGlobal(srcbuf.Length);
            Marshal.Copy(srcbuf, 0, srcbufptr, srcbuf.Length);
            // The destination buffer holds the worst-case JPEG size for the given dimensions, and
            // its size is passed to the native call as dstsize.
            int dstsize = TurboJPEG_getCompressBufferSize(width, height);
            IntPtr dstbufptr = Marshal.AllocHGlobal(dstsize);

            // The native call returns the compressed length in bytes. A value of zero or less is
            // treated as failure.
            int jpgsize = TurboJPEG_compress(srcbufptr, srcbuf.Length, dstbufptr, dstsize, width, height, props.Quality, (int)props.ColorSpace);

            // The native copy of the source is no longer needed once the call returns, so it is
            // freed on both the success and failure paths.
            Marshal.FreeHGlobal(srcbufptr);

            if (jpgsize > 0)
            {
                var jpgbuf = new byte[jpgsize];
                // The JPEG bytes are copied into managed memory before the native buffer is freed,
                // so the returned array stays valid.
                Marshal.Copy(dstbufptr, jpgbuf, 0, jpgsize);
                Marshal.FreeHGlobal(dstbufptr);
                return jpgbuf;
            }
            else
            {
                Marshal.FreeHGlobal(dstbufptr);
                Debug.LogError("JPEG compression failed for an unknown reason!");
                return null;
            }
        }

        /// <summary>
        /// Decompresses the given JPEG-compressed image data buffer (srcbuf) using the given decompression properties.
        /// 
        /// Blocks until the compression is finished!
        /// </summary>
        /// 
        /// <param name="width">Is set to the width of the decompressed image on success.</param>
        /// <param name="height">Is set to the height of the decompressed image on success.</param>
        /// 
        /// <returns>
        /// A raw image data buffer. Returns null on error.
        /// </returns>
        public static byte[] TurboJPEG_decompress(byte[] srcbuf, out int width, out int height, DecompressionProperties props = null)
        {
            if (props == null)
                props = new DecompressionProperties();

            COLORSPACE csp = COLORSPACE.TJPF_UNKNOWN;
            // Width and height stay -1 on every failure path, so callers can tell a failed decode
            // from a real size.
            width = -1;
            height = -1;

            IntPtr srcbufptr = Marshal.AllocHGlobal(srcbuf.Length);
            Marshal.Copy(srcbuf, 0, srcbufptr, srcbuf.Length);

            int outputbufsize = -1;
            // Short-circuit order matters. The output size is computed only after the header has
            // been read successfully and width and height hold real values. Otherwise
            // outputbufsize stays -1.
            if (TurboJPEG_getImageSize(srcbufptr, srcbuf.Length, ref width, ref height, ref csp)
                && (outputbufsize = TurboJPEG_getOutputBufferSize(width, height, props.DesiredOutputColorSpace)) > 0)
            {
                IntPtr outputbufptr = Marshal.AllocHGlobal(outputbufsize);
                int outputbuflen = TurboJPEG_decompress(srcbufptr, srcbuf.Length, outputbufptr, outputbufsize, props.DesiredOutputColorSpace);
                // The reported length must be positive and no larger than the allocated buffer
                // before it is used as the managed copy length.
                if (outputbuflen > 0 && outputbuflen <= outputbufsize)
                {
                    byte[] outputdata = new byte[outputbuflen];
                    Marshal.Copy(outputbufptr, outputdata, 0, outputbuflen);
                    // Both native buffers are released before the flip, because the flip works
                    // only on the managed copy in outputdata.
                    Marshal.FreeHGlobal(srcbufptr);
                    Marshal.FreeHGlobal(outputbufptr);

                    if (props.FlipUpDown)
                    {
                        if (props.DesiredOutputColorSpace == COLORSPACE.TJPF_RGB)
                        {
                            int bytesPerLine = 3 * width;
                            byte[] swapBuff = new byte[bytesPerLine];
                            for (int lineIndex = 0; lineIndex < (height >> 1); lineIndex++)
                            {
                                System.Buffer.BlockCopy(outputdata, lineIndex * bytesPerLine, swapBuff, 0, bytesPerLine);
                                System.Buffer.BlockCopy(outputdata, (((height - lineIndex) - 1) * bytesPerLine),
                                    outputdata, lineIndex * bytesPerLine, bytesPerLine);
                                System.Buffer.BlockCopy(swapBuff, 0, outputdata, (((height - lineIndex) - 1) * bytesPerLine), bytesPerLine);
                            }
                        }
                        else
                        {
                            Debug.LogWarning("FlipUpDown functionality is only available for RGB24 images! Ignored...");
                        }
                    }
                    return outputdata;
                }
                else
                {
                    Marshal.FreeHGlobal(outputbufptr);
                }
            }

            // Reached on every failure. The output buffer, if one was allocated, was already freed
            // in the branch above, so only the source remains to release.
            Marshal.FreeHGlobal(srcbufptr);
            Debug.LogError("JPEG decompression failed for an unknown reason!");
            return null;
        }

        /// <summary>
        /// Compresses the given image data buffer (srcbuf) asynchronously 
        /// using the given width, height and (de-) compression properties.
        /// 
        /// </summary> 
        public static void TurboJPEG_compressAsync(byte[] srcbuf, int id, int width, int height, CompressionProperties props = null)
        {
            if (props == null)
                props = new CompressionProperties();

            // Without a callback the work still runs, but its result is never delivered.
            if (props.CallBack == null)
                Debug.LogWarning("CompressionProperties has no callback set! Result will be discarded without further notification!");

            // All work, including the flip and the size check, runs inside the task, so the caller
            // returns immediately. The bool result is never read, so failures are visible only
            // through the log.
            Task.Factory.StartNew<bool>(() =>
            {
                // The flip happens on the background task while the caller may still hold srcbuf.
                // The array is modified in place.
                if (props.FlipUpDown)
                {
                    if (props.ColorSpace == COLORSPACE.TJPF_RGB)
                    {
                        int bytesPerLine = 3 * width;
                        byte[] swapBuff = new byte[bytesPerLine];
                        for (int lineIndex = 0; lineIndex < (height >> 1); lineIndex++)
                        {
                            System.Buffer.BlockCopy(srcbuf, lineIndex * bytesPerLine, swapBuff, 0, bytesPerLine);
                            System.Buffer.BlockCopy(srcbuf, (((height - lineIndex) - 1) * bytesPerLine), srcbuf, lineIndex * bytesPerLine, bytesPerLine);
                            System.Buffer.BlockCopy(swapBuff, 0, srcbuf, (((height - lineIndex) - 1) * bytesPerLine), bytesPerLine);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("FlipUpDown functionality is only available for RGB24 images! Ignored...");
                    }
                }

                if ((width * height * TurboJPEG_getNumComponentsForColorSpace(props.ColorSpace)) != srcbuf.Length)
                {
                    Debug.LogError("Source buffer does not have correct size for specified color space!");
                    // On failure the callback is not invoked at all.
                    return false;
                }

                IntPtr srcbufptr = Marshal.AllocHGlobal(srcbuf.Length);
                Marshal.Copy(srcbuf, 0, srcbufptr, srcbuf.Length);
                int dstsize = TurboJPEG_getCompressBufferSize(width, height);
                IntPtr dstbufptr = Marshal.AllocHGlobal(dstsize);

                int jpgsize = TurboJPEG_compress(srcbufptr, srcbuf.Length, dstbufptr, dstsize, width, height, props.Quality, (int)props.ColorSpace);

                Marshal.FreeHGlobal(srcbufptr);

                if (jpgsize > 0)
                {
                    var jpgbuf = new byte[jpgsize];
                    Marshal.Copy(dstbufptr, jpgbuf, 0, jpgsize);
                    // The callback runs on the task's thread, not on the thread that called this
                    // method. It receives a managed copy, so freeing the native buffer afterwards
                    // does not affect jpgbuf.
                    props.CallBack?.Invoke(jpgbuf, id);
                    Marshal.FreeHGlobal(dstbufptr);

                    return true;
                }
                else
                {
                    Debug.LogError("JPEG compression failed for an unknown reason!");
                    Marshal.FreeHGlobal(dstbufptr);
                    return false;
                }
            });
        }

        /// <summary>
        /// Decompresses the given JPEG-compressed image data buffer (srcbuf) asynchronously 
        /// using the given decompression properties.
        /// 
        /// </summary>
        public static void TurboJPEG_decompressAsync(byte[] srcbuf, int id, DecompressionProperties props = null)
        {
            if (props == null)
                props = new DecompressionProperties();

            if (props.CallBack == null)
                Debug.LogWarning("DecompressionProperties has no callback set! Result will be discarded without further notification!");

            // Each task keeps its own width, height and buffers, so concurrent requests do not
            // share state. The id is only passed through so callers can match results to requests.
            Task.Factory.StartNew(() =>
            {
                COLORSPACE csp = COLORSPACE.TJPF_UNKNOWN;
                int width = -1;
                int height = -1;

                IntPtr srcbufptr = Marshal.AllocHGlobal(srcbuf.Length);
                Marshal.Copy(srcbuf, 0, srcbufptr, srcbuf.Length);

                int outputbufsize = -1;
                if (TurboJPEG_getImageSize(srcbufptr, srcbuf.Length, ref width, ref height, ref csp)
                    && (outputbufsize = TurboJPEG_getOutputBufferSize(width, height, props.DesiredOutputColorSpace)) > 0)
                {
                    IntPtr outputbufptr = Marshal.AllocHGlobal(outputbufsize);
                    // Same bounds rule as the blocking version: the length must be positive and
                    // fit the allocated buffer before it is copied.
                    int outputbuflen = TurboJPEG_decompress(srcbufptr, srcbuf.Length, outputbufptr, outputbufsize, props.DesiredOutputColorSpace);
                    if (outputbuflen > 0 && outputbuflen <= outputbufsize)
                    {
                        byte[] outputdata = new byte[outputbuflen];
                        Marshal.Copy(outputbufptr, outputdata, 0, outputbuflen);

                        if (props.FlipUpDown)
                        {
                            if (props.DesiredOutputColorSpace == COLORSPACE.TJPF_RGB)
                            {
                                int bytesPerLine = 3 * width;
                                byte[] swapBuff = new byte[bytesPerLine];
                                for (int lineIndex = 0; lineIndex < (height >> 1); lineIndex++)
                                {
                                    System.Buffer.BlockCopy(outputdata, lineIndex * bytesPerLine, swapBuff, 0, bytesPerLine);
                                    System.Buffer.BlockCopy(outputdata, (((height - lineIndex) - 1) * bytesPerLine),
                                        outputdata, lineIndex * bytesPerLine, bytesPerLine);
                                    System.Buffer.BlockCopy(swapBuff, 0, outputdata, (((height - lineIndex) - 1) * bytesPerLine), bytesPerLine);
                                }
                            }
                            else
                            {
                                Debug.LogWarning("FlipUpDown functionality is only available for RGB24 images! Ignored...");
                            }
                        }

                        // The callback fires only on success. Header, size or decode failures end
                        // silently, with no callback and no log entry.
                        props.CallBack?.Invoke(outputdata, id, width, height, props.DesiredOutputColorSpace);
                    }

                    // The output buffer is freed after the callback returns. This is safe because
                    // the callback only sees the managed outputdata.
                    Marshal.FreeHGlobal(outputbufptr);
                }

                Marshal.FreeHGlobal(srcbufptr);
            });
        }
    };
}
