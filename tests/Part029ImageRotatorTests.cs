using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 029: the image rotator, turning a picture a quarter turn either way.
/// </summary>
public class Part029ImageRotatorTests
{
    [Fact]
    public void ImageRotatorTurnsAPictureAQuarterTurnEitherWay()
    {
        Player.Reset();
        var picture = new Texture2D(3, 2, TextureFormat.RGBA32, false);
        var pixels = new Color32[6];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = new Color32((byte)(i * 40), 0, 0, 255);
        }
        picture.SetPixels32(pixels);
        picture.Apply();

        Texture2D left = ImageRotator.rotateTexture(picture, true);
        Texture2D right = ImageRotator.rotateTexture(picture, false);

        Assert.Equal((2, 3), (left.width, left.height));
        Assert.Equal((2, 3), (right.width, right.height));
        // Row-major, bottom row first: the pixel at (x, y) goes to (h-1-y, x) turning left and to
        // (y, w-1-x) turning right.
        Assert.Equal(new byte[] { 120, 0, 160, 40, 200, 80 }, Array.ConvertAll(left.GetPixels32(), p => p.r));
        Assert.Equal(new byte[] { 80, 200, 40, 160, 0, 120 }, Array.ConvertAll(right.GetPixels32(), p => p.r));
    }
}
