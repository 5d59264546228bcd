/*
 * Stand-in for the native "turbojpegwrapper" library that part 006 (Evvelor.TurboJPEGLib) calls
 * through P/Invoke: its three entry points, written here over the system's libjpeg-turbo (TurboJPEG
 * API, Debian package libturbojpeg0-dev). The build compiles it into libturbojpegwrapper.so
 * (TurboJpeg.targets). Pixel formats are TurboJPEG's own (TJPF_*), as the managed COLORSPACE enum
 * numbers them. Buffers are the caller's; a result that does not fit is a failure.
 */
#include <stdio.h>
#include <string.h>
#include <turbojpeg.h>

static void report(const char *what, tjhandle handle)
{
    fprintf(stderr, "turbojpegwrapper: %s: %s\n", what, tjGetErrorStr2(handle));
}

static int valid_format(int format)
{
    return format >= 0 && format < TJ_NUMPF;
}

/*
 * Reads the JPEG header: the image size, and the pixel format that holds its colours (grey, CMYK
 * or RGB). Returns 1 (true) on success, 0 on failure.
 */
int TurboJPEG_getImageSize(const unsigned char *srcbuf, int srcsize, int *width, int *height, int *cspc)
{
    int subsamp, colorspace, ok;
    tjhandle handle = tjInitDecompress();
    if (handle == NULL)
        return 0;
    ok = tjDecompressHeader3(handle, srcbuf, (unsigned long)srcsize, width, height, &subsamp, &colorspace) == 0;
    if (ok)
        *cspc = colorspace == TJCS_GRAY ? TJPF_GRAY : (colorspace == TJCS_CMYK || colorspace == TJCS_YCCK) ? TJPF_CMYK : TJPF_RGB;
    else
        report("header", handle);
    tjDestroy(handle);
    return ok;
}

/*
 * Compresses width x height pixels of the given format at the given quality (1 to 100) into dstbuf.
 * Returns the JPEG size in bytes, or -1 when the input does not match or the JPEG does not fit.
 */
int TurboJPEG_compress(const unsigned char *srcbuf, int srcsize, unsigned char *dstbuf, int dstsize, int width, int height, int quality, int cspace)
{
    unsigned char *jpeg = NULL;
    unsigned long jpegsize = 0;
    int result = -1;
    tjhandle handle;

    if (!valid_format(cspace) || width <= 0 || height <= 0 || (long)width * height * tjPixelSize[cspace] != srcsize)
        return -1;
    handle = tjInitCompress();
    if (handle == NULL)
        return -1;
    if (tjCompress2(handle, srcbuf, width, 0, height, cspace, &jpeg, &jpegsize,
                    cspace == TJPF_GRAY ? TJSAMP_GRAY : TJSAMP_420, quality, 0) != 0)
        report("compress", handle);
    else if (jpegsize <= (unsigned long)dstsize)
    {
        memcpy(dstbuf, jpeg, jpegsize);
        result = (int)jpegsize;
    }
    else
        fprintf(stderr, "turbojpegwrapper: compress: %lu bytes do not fit in %d\n", jpegsize, dstsize);
    tjFree(jpeg);
    tjDestroy(handle);
    return result;
}

/*
 * Decompresses a JPEG into dstbuf as pixels of the given format, rows top to bottom. Returns the
 * number of bytes written, or -1 on failure or when they do not fit.
 */
int TurboJPEG_decompress(const unsigned char *srcbuf, int srcsize, unsigned char *dstbuf, int dstsize, int dstspace)
{
    int width, height, subsamp, colorspace;
    int result = -1;
    long needed;
    tjhandle handle;

    if (!valid_format(dstspace))
        return -1;
    handle = tjInitDecompress();
    if (handle == NULL)
        return -1;
    if (tjDecompressHeader3(handle, srcbuf, (unsigned long)srcsize, &width, &height, &subsamp, &colorspace) != 0)
        report("header", handle);
    else if ((needed = (long)width * height * tjPixelSize[dstspace]) > dstsize)
        fprintf(stderr, "turbojpegwrapper: decompress: %ld bytes do not fit in %d\n", needed, dstsize);
    else if (tjDecompress2(handle, srcbuf, (unsigned long)srcsize, dstbuf, width, 0, height, dstspace, 0) != 0)
        report("decompress", handle);
    else
        result = (int)needed;
    tjDestroy(handle);
    return result;
}
