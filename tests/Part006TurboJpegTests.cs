using System;
using System.Threading;
using Evvelor;
using Xunit;

/// <summary>
/// Part 006: Evvelor.TurboJPEGLib compresses camera frames to JPEG and back through the native
/// turbojpegwrapper (stubs/TurboJpeg over libjpeg-turbo), blocking or on a task with a callback,
/// optionally flipping the rows.
/// </summary>
public class Part006TurboJpegTests
{
    private const int Width = 64;
    private const int Height = 32;
    private static readonly byte[] Red = { 200, 30, 30 };
    private static readonly byte[] Blue = { 30, 30, 200 };

    /// <summary>
    /// An RGB frame, its upper half red and its lower half blue (the first row is the top).
    /// </summary>
    private static byte[] Frame()
    {
        byte[] aFrame = new byte[Width * Height * 3];
        for (int aRow = 0; aRow < Height; aRow++)
        {
            byte[] aColor = aRow < Height / 2 ? Red : Blue;
            for (int aColumn = 0; aColumn < Width; aColumn++)
            {
                Buffer.BlockCopy(aColor, 0, aFrame, (aRow * Width + aColumn) * 3, 3);
            }
        }
        return aFrame;
    }

    private static void AssertPixel(byte[] theColor, byte[] thePixels, int theRow, int theColumn)
    {
        int anOffset = (theRow * Width + theColumn) * 3;
        for (int i = 0; i < 3; i++)
        {
            Assert.InRange(thePixels[anOffset + i], theColor[i] - 12, theColor[i] + 12);
        }
    }

    [Fact]
    public void AFrameCompressesToJpegAndDecompressesToItsPixels()
    {
        byte[] aFrame = Frame();

        byte[] aJpeg = TurboJPEGLib.TurboJPEG_compress(aFrame, Width, Height, new TurboJPEGLib.CompressionProperties { Quality = 90 });
        byte[] aPixels = TurboJPEGLib.TurboJPEG_decompress(aJpeg, out int aWidth, out int aHeight);

        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { aJpeg[0], aJpeg[1] });
        Assert.Equal(new byte[] { 0xFF, 0xD9 }, new[] { aJpeg[aJpeg.Length - 2], aJpeg[aJpeg.Length - 1] });
        Assert.True(aJpeg.Length < aFrame.Length);
        Assert.Equal((Width, Height), (aWidth, aHeight));
        Assert.Equal(aFrame.Length, aPixels.Length);
        AssertPixel(Red, aPixels, 4, 10);
        AssertPixel(Blue, aPixels, Height - 4, 50);

        // A small frame at full quality, whose JPEG (headers included) is larger than its pixels.
        byte[] aSmallJpeg = TurboJPEGLib.TurboJPEG_compress(new byte[8 * 8 * 3], 8, 8, new TurboJPEGLib.CompressionProperties { Quality = 100 });
        Assert.NotNull(aSmallJpeg);
        Assert.True(aSmallJpeg.Length > 8 * 8 * 3);
    }

    [Fact]
    public void TheAsyncCallsCallBackWithTheirIdAndFlipTheRows()
    {
        byte[] aFrame = Frame();
        byte[] aJpeg = null;
        int aCompressedId = 0;
        byte[] aPixels = null;
        int aDecompressedId = 0;
        int aWidth = 0;
        using ManualResetEventSlim aCompressed = new ManualResetEventSlim();
        using ManualResetEventSlim aDecompressed = new ManualResetEventSlim();

        TurboJPEGLib.TurboJPEG_compressAsync(aFrame, 3, Width, Height, new TurboJPEGLib.CompressionProperties
        {
            FlipUpDown = true,
            Quality = 90,
            CallBack = (theData, theId) => { aJpeg = theData; aCompressedId = theId; aCompressed.Set(); }
        });
        Assert.True(aCompressed.Wait(TimeSpan.FromSeconds(10)));
        TurboJPEGLib.TurboJPEG_decompressAsync(aJpeg, 7, new TurboJPEGLib.DecompressionProperties
        {
            FlipUpDown = true,
            CallBack = (theData, theId, theWidth, theHeight, theColorSpace) => { aPixels = theData; aDecompressedId = theId; aWidth = theWidth; aDecompressed.Set(); }
        });
        Assert.True(aDecompressed.Wait(TimeSpan.FromSeconds(10)));

        // The frame was flipped in place before compressing; the flip on decompressing turns it back.
        AssertPixel(Blue, aFrame, 0, 0);
        Assert.Equal((3, 7, Width), (aCompressedId, aDecompressedId, aWidth));
        AssertPixel(Red, aPixels, 4, 10);
        AssertPixel(Blue, aPixels, Height - 4, 50);
    }

    [Fact]
    public void AFrameOfTheWrongSizeAndBytesThatAreNoJpegGiveNull()
    {
        byte[] aShortFrame = new byte[Width * Height * 3 - 3];

        Assert.Null(TurboJPEGLib.TurboJPEG_compress(aShortFrame, Width, Height));
        Assert.Null(TurboJPEGLib.TurboJPEG_decompress(aShortFrame, out int aWidth, out int aHeight));
        Assert.Equal((-1, -1), (aWidth, aHeight));
    }
}
